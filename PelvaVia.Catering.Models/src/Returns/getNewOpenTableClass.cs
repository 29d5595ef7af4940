namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 获取开台值
    /// </summary>
    public static class getNewOpenTableClass
    {
        /// <summary>
        /// 点击桌台传过来的tableid，说明哪一个桌台
        /// </summary>
       public static int tableid { get; set; }

        /// <summary>
        /// 传过来的blid
        /// </summary>
       public static int blid { get; set; }

        /// <summary>
        /// 桌台名
        /// </summary>
       public static string strTableName { get; set; }

        /// <summary>
        /// 桌台编码
        /// </summary>
       public static string strTableNo { get; set; }

        /// <summary>
        /// 全单版本
        /// </summary>
       public static int strvalue1 { get; set; }

        /// <summary>
        /// 加锁版本
        /// </summary>
       public static int strvalue2 { get; set; }

        /// <summary>
        /// 推送接收细节表数据版本
        /// </summary>
       public static int strvalue3 { get; set; }

        /// <summary>
        /// 判定单据是否存在判断变量(用于判定是慢速度查询还是快速度判定)
        /// </summary>
       public static int contain { get; set; }
    }
}
