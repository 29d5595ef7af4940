using System.Collections.Generic;
/// <summary>
/// 共享台头部（共享台子项接口返回）
/// </summary>
namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Table that may be shared, with its own bill and the list of shared tables under it.
    /// </summary>
    public class ShareTableStatusReturns
    {
        /// <summary>
        /// 区域ID
        /// </summary>
        public int blid { get; set; }
        /// <summary>
        /// Parent area id.
        /// </summary>
        public int fatherid { get; set; }
        /// <summary>
        /// 不可开台
        /// </summary>
        public int isnoopentable { get; set; }
        /// <summary>
        /// 共享标识
        /// </summary>
        public int shareflag { get; set; }
        /// <summary>
        /// 账单信息子项
        /// </summary>
        public ShareTableBill sharetablebill { get; set; }
        /// <summary>
        /// 所有共享台子项
        /// </summary>
        public List<Sharetable> sharetablelist { get; set; }
        /// <summary>
        /// Status code kept beside tablestatus.
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int tableid { get; set; }
        /// <summary>
        /// Table name.
        /// </summary>
        public string tablename { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 当前餐台状态
        /// </summary>
        public int tablestatus { get; set; }
        /// <summary>
        /// 餐台名称集合
        /// </summary>
        public string tablenames { get; set; }
        /// <summary>
        /// 餐台编号集合
        /// </summary>
        public string tablenos { get; set; }
    }

    /// <summary>
    /// Bill for a shared table with its dishes and who sent it to print.
    /// </summary>
    public class ShareTableBill
    {
        /// <summary>
        /// 账单编号
        /// </summary>
        public string  billno { get; set; }
        /// <summary>
        /// 消费总金额
        /// </summary>
        public double consume { get; set; }
        /// <summary>
        /// 启用自定义打印
        /// </summary>
        public int customPrint { get; set; }
        /// <summary>
        /// 开台时间
        /// </summary>
        public string datetime { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public int member { get; set; }
        /// <summary>
        /// 餐单ID
        /// </summary>
        public int menuid { get; set; }
        /// <summary>
        /// 台头菜品列表
        /// </summary>
        public List<getMenuByTableMenuListItem> orderDishesList { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary>
        public int printlines { get; set; }
        /// <summary>
        /// 打印人ID
        /// </summary>
        public int senduserid { get; set; }
        /// <summary>
        /// 打印人名称
        /// </summary>
        public string sendusername { get; set; }
        /// <summary>
        /// 打印人编号
        /// </summary>
        public string senduserno { get; set; }
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int tableid { get; set; }
        /// <summary>
        /// Table name.
        /// </summary>
        public string tablename { get; set; }
        /// <summary>
        /// 餐台编号
        /// </summary>
        public string tableno { get; set; }

    }

    /// <summary>
    /// Shared table under the main table; it has its own bill but no nested list.
    /// </summary>
    public class Sharetable
    {
        /// <summary>
        /// Area and parent area ids.
        /// </summary>
        public int blid { get; set; }
        public int fatherid { get; set; }
        /// <summary>
        /// 不可开台
        /// </summary>
        public int isnoopentable { get; set; }
        /// <summary>
        /// 共享标识
        /// </summary>
        public int shareflag { get; set; }
        /// <summary>
        /// Bill for this shared table; null when there is none.
        /// </summary>
        public ShareTableBill sharetablebill { get; set; }
        /// <summary>
        /// Status code kept beside tablestatus.
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int tableid { get; set; }
        /// <summary>
        /// Table name.
        /// </summary>
        public string tablename { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 当前餐台状态
        /// </summary>
        public int tablestatus { get; set; }
    }
}
