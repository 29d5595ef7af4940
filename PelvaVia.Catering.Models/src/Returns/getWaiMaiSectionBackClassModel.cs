using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Refund or cancel callback for a takeout order in the shared response wrapper; list holds one
    /// object, not a collection.
    /// </summary>
    public class getWaiMaiSectionBackClassModel:ApiModel
    {
        public getWaiMaiSectionBackClass list { get; set; }
    }
    /// <summary>
    /// Takeout refund data. The two rates are nullable, so a missing rate stays null rather than
    /// reading as 0, and callers must check HasValue.
    /// </summary>
    public class getWaiMaiSectionBackClass
    {
        /// <summary>
        /// 抽成比率
        /// </summary>
        public double? platformrate { get; set; }
        /// <summary>
        /// 门店比率
        /// </summary>
        public double? shoprate { get; set; }
        /// <summary>
        /// 总抽成
        /// </summary>
        public double totalcommission { get; set; }
        /// <summary>
        /// 第三方订单ID
        /// </summary>
        public string orderid { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string outorderid { get; set; }
        /// <summary>
        /// 门店所得
        /// </summary>
        public double shopfee { get; set; }
        /// <summary>
        /// 取消订单菜品列表
        /// </summary>
        public List<Backtakeoutfoodbilldetailed> partItem { get; set; }
        /// <summary>
        /// 金额类型,1=全单金额 2=部分退款
        /// </summary>
        public int atype { get; set; }
        /// <summary>
        /// 就餐每天的单号
        /// </summary>
        public string dayIndex { get; set; }
        /// <summary>
        /// 订单状态 0:未接单 1:已接单 2:制作完成 3:已配送 4:完成,5:取消；
        /// </summary>
        public int tofbstatur { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public int source { get; set; }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 第三方退款单ID
        /// </summary>
        public string refundId { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public double refundprice { get; set; }
    }

    /// <summary>
    /// Item row in a partial refund, read when atype is 2, with the quantity and refund sum for
    /// that line.
    /// </summary>
    public class Backtakeoutfoodbilldetailed
    {
        /// <summary>
        /// 自增主键
        /// </summary>
        public int itemIntno { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderid { get; set; }
        /// <summary>
        /// 第三方订单号  ***
        /// </summary>
        public string outorderid { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string itemname { get; set; }
        /// <summary>
        /// 菜品备注
        /// </summary>
        public string itemmemo { get; set; }
        /// <summary>
        /// Item nature text as sent by the platform.
        /// </summary>
        public string nature { get; set; }
        /// <summary>
        /// 做法
        /// </summary>
        public string properties { get; set; }
        /// <summary>
        /// 菜品单价
        /// </summary>
        public double originalprice { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double partcount { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string dishsno { get; set; }
        /// <summary>
        /// 退单合计
        /// </summary>
        public double refundprice { get; set; }
    }
}
