namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 餐台
    /// </summary>
    public class RangeTableReturns
    {
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int tableid { get; set; }

        /// <summary>
        /// 区域ID
        /// </summary>
        public int blid { get; set; } 

        /// <summary>
        /// 餐台类型ID
        /// </summary>
        public int rtid { get; set; }
        /// <summary>
        /// 机构ID
        /// </summary>
        public int ognid { get; set; }

        /// <summary>
        /// 餐台编号
        /// </summary>
        public string tableno { get; set; }

        /// <summary>
        /// 餐台名称
        /// </summary>
        public string tablename { get; set; }

        /// <summary>
        /// 餐台状态 0：空闲，1：使用
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 餐台状态 0：空闲(未开台)，1：使用(已开台) 做了限制：未开台、已开台
        /// </summary>
        public int tablestatus { get; set; }

        /// <summary>
        /// 服务费模式 0：按餐台，1：按人数，2：按菜品
        /// </summary>
        public int value2 { get; set; }

        /// <summary>
        /// 低消
        /// </summary>
        public double minimum { get; set; }

        /// <summary>
        /// 茶位费模式 0：按餐台，1：按人数，2：按菜品
        /// </summary>
        public int value3 { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public double quotaservice { get; set; }

        /// <summary>
        /// 服务费名称
        /// </summary>
        public string servicename { get; set; }

        /// <summary>
        /// 茶位费模式 0：按餐台，1：按人数，2：按菜品
        /// </summary>
        public int value1 { get; set; }

        /// <summary>
        /// 茶位费
        /// </summary>
        public double tea { get;set; }

        /// <summary>
        /// 茶位费名称
        /// </summary>
        public string teaname { get; set; }

        /// <summary>
        /// 不可开台
        /// </summary>
        public int isnoopentable { get; set; }

        /// <summary>
        /// 不可预定
        /// </summary>
        public int isnobanquet { get; set; }

        /// <summary>
        /// 可容量
        /// </summary>
        public int contain { get; set; }

        /// <summary>
        /// 注意是否s显示
        /// </summary>
        public int order { get; set; }

        /// <summary>
        /// 是否下载
        ///  0:表示未下载，1：表示已下载
        /// </summary>
        public int isdownload { get; set; }

        /// <summary>
        /// 区域菜品信息
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// 父级区域
        /// </summary>
        public int fatherid { get; set; }
    }
}
