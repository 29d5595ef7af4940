using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Card reader setups in the shared response wrapper.
    /// </summary>
    public class ReadCardDeviceClassModel : ApiModel
    {
        public List<ReadCardDeviceClass> list { get; set; }
    }

    /// <summary>
    /// Card reader setup. It inherits one sector read setting and also carries a list of them, so
    /// one reader can read several areas.
    /// </summary>
    public  class ReadCardDeviceClass:ReadCardDeviceSectorAndareaClass
    {
        /// <summary>
        /// 读卡品牌
        /// </summary>
        public int readingcardbrand { get; set; }
        /// <summary>
        /// 读卡类型
        /// </summary>
        public int readingcardtype { get; set; }
        /// <summary>
        /// 端口类型
        /// </summary>
        public short porttype { get; set; }
        /// <summary>
        /// 模式
        /// </summary>
        public int pattern { get; set; }
        /// <summary>
        /// 波特率
        /// </summary>
        public int portbaudrate { get; set; }
        /// <summary>
        /// 扇区信息
        /// </summary>
        public List<ReadCardDeviceSectorAndareaClass> SectorAndareaList { get; set; }
    }


    /// <summary>
    /// Where and how to read one card area: sector, area, start and length, with key and affixes.
    /// </summary>
    public class ReadCardDeviceSectorAndareaClass
    {
        /// <summary>
        /// 扇区
        /// </summary>
        public int sectornumber { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public int areanumber { get; set; }
        /// <summary>
        /// 区域开始位置
        /// </summary>
        public int areanumberstart { get; set; }
        /// <summary>
        /// 区域读取长度
        /// </summary>
        public int areabumberlength { get; set; }
        /// <summary>
        /// 秘钥
        /// </summary>
        public string password{ get; set; }
        /// <summary>
        /// 读取类型
        /// </summary>
        public int readingtype { get; set; }
        /// <summary>
        /// 前缀
        /// </summary>
        public string prefix { get; set; }
        /// <summary>
        /// 后缀
        /// </summary>
        public string suffix { get; set; }

    }
}
