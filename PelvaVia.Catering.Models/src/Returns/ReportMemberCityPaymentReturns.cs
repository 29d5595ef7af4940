using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Member recharge report rows for the date range in startdate and enddate.
    /// </summary>
    public class ReportMemberCityPaymentReturnsModel : ApiModel
    {
        public List<ReportMemberCityPaymentReturns> list { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string startdate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string enddate { get; set; }
    }

    /// <summary>
    /// Recharge report row. totalamount is sent next to amount and freemoney, not worked out here.
    /// </summary>
    public class ReportMemberCityPaymentReturns
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string membercardstr { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberno { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public string membertype { get; set; }
        /// <summary>
        /// 充值类型
        /// </summary>
        public string rechargetype { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public double freemoney { get; set; }
        /// <summary>
        /// 合计金额
        /// </summary>
        public double totalamount { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string epname { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string paytime { get; set; }
        /// <summary>
        /// 显示或隐藏
        /// </summary>
        public Visibility show { get; set; }
        /// <summary>
        /// Business number of the recharge.
        /// </summary>
        public string businessno { get; set; }
        /// <summary>
        /// 推荐人
        /// </summary>
        public string refereename { get; set; }
        /// <summary>
        /// 充值备注
        /// </summary>
        public string chargeremark { get; set; }
        /// <summary>
        /// 发票标记
        /// </summary>
        public int invoiceflag { get; set; }
        /// <summary>
        /// Invoice text shown when invoiceshow is Visible.
        /// </summary>
        public string invoiceValue { get; set; }
        /// <summary>
        /// WPF visibility of the invoice text, held in the data for binding.
        /// </summary>
        public Visibility invoiceshow { get; set; }
        /// <summary>
        /// Cancel flag for the recharge, given without a legend here.
        /// </summary>
        public int iscancle { get; set; }
        /// <summary>
        /// Extra text for the row, with no set format.
        /// </summary>
        public string CustomData { get; set; }
    }
}
