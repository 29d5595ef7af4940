using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 打印机打印添菜单子类
    /// </summary>
    public class setweixorderprintClass
    {
        /// <summary>
        /// 平板端状态标识 0：未发送，1：发送，2：完成 3.反结账
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 菜台号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 计算机ip 
        /// </summary>
        public string computerIp { get; set; }
        /// <summary>
        /// 点单人
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 平板端菜品信息 
        /// </summary>
        public List<orderinfo> weixitem { get; set; }
        /// <summary>
        /// 主单 判定
        /// </summary>
        public int editflag { get; set; }
        /// <summary>
        /// 订单备注 
        /// </summary>
        public string ordermemo { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public int people { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public int devicetype { get; set; }
    }
}
