/*
 * Response model wrapping a list of calling-device settings, each giving brand, type, connection
 * method and port baud rate as integer codes.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class GetCallingDeviceClassModel : ApiModel
    {
        //叫号集合
        public List<getCallingDeviceClass> list { get; set; }
    }
    /// <summary>
    /// 获取叫号器
    /// </summary>
    public class getCallingDeviceClass
    {
        //叫号器品牌
        public int beeperbrand { get; set; }
        //叫号器类型
        public int beepertype { get; set; }
        //连接方式
        public int beeperporttype { get; set; }
        // 网口参数
        public int portbaudrate { get; set; }
    }
}
