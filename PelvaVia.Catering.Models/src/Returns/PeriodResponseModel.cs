using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Time period response. Each row carries up to five time slots in numbered fields.
    /// </summary>
    public class PeriodResponseModel : Common.ApiModel
    {
        /// <summary>
        /// timeperiod表示主键Id，保存
        /// </summary>
        public int ptid { get; set; }
        /// <summary>
        /// Null when the response carries no periods.
        /// </summary>
        public List<GetPeriodTimeReturn> list { get; set; }
    }

    /// <summary>
    /// 获取时段列表
    /// </summary>
    public class GetPeriodTimeReturn
    {
        /// <summary>
        /// 获取时段列表及时段时间段归属的时段Id，保存
        /// </summary>
        public int pstid { get; set; }

        /// <summary>
        /// 获取时段列表及时段时间段归属的时段编码，保存
        /// </summary>
        public string pstno { get; set; }

        /// <summary>
        /// 获取时段列表及时段时间段归属的时段名称，保存
        /// </summary>
        public string pstname { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        public string dayvalue { get; set; }

        /// <summary>
        /// 获取时段列表及归属具体的时间段Id
        /// </summary>
        public int ptid { get; set; }

        /// <summary>
        /// 时间段名称
        /// </summary>
        public string ptname { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int isnoenable { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string ptstarttime { get; set; }

        /// <summary>
        /// 获取时段列表及归属具体的时间段Id TWO
        /// </summary>
        public int ptid2 { get; set; }

        /// <summary>
        /// 时间段名称
        /// </summary>
        public string ptname2 { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int isnoenable2 { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string ptstarttime2 { get; set; }

        /// <summary>
        /// 获取时段列表及归属具体的时间段Id THREE
        /// </summary>
        public int ptid3 { get; set; }

        /// <summary>
        /// 时间段名称THREE
        /// </summary>
        public string ptname3 { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int isnoenable3 { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string ptstarttime3 { get; set; }

        /// <summary>
        /// 获取时段列表及归属具体的时间段Id FOUR
        /// </summary>
        public int ptid4 { get; set; }

        /// <summary>
        /// 时间段名称FOUR
        /// </summary>
        public string ptname4 { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int isnoenable4 { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string ptstarttime4 { get; set; }

        /// <summary>
        /// 获取时段列表及归属具体的时间段Id FIVE
        /// </summary>
        public int ptid5 { get; set; }

        /// <summary>
        /// 时间段名称FIVE
        /// </summary>
        public string ptname5 { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int isnoenable5 { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string ptstarttime5 { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }

        /// <summary>
        /// 是否已下载
        /// </summary>
        public int isdownload { get; set; }

        /// <summary>
        /// 标示
        /// </summary>
        public string md5 { get; set; }
    }
}
