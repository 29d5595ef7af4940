using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 付款窗口传入参数
    /// </summary>
    public class PayWindowSource
    {
        /// <summary>
        /// Starts as an empty string rather than null, so goods_tag reads as empty until a value is
        /// set.
        /// </summary>
        private String _goods_tag = "";
        /// <summary>
        /// 如果该字段有值，就该当前订单号进行结算（反结账）
        /// </summary>
        public string gzBillid { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public int isStoreCard { get; set; }

        /// <summary>
        /// 储值金额
        /// </summary>
        public double depositMoney { get; set; }

        /// <summary>
        /// 是否收取押金
        /// </summary>
        public int IsCollectDeposit { get; set; }

        /// <summary>
        /// 储值金額是否限制输入會員卡開卡時的消費金額
        /// </summary>
        public int IsLimitMoney { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public string BillId { get; set; }

        /// <summary>
        /// 微信返利
        /// </summary>
        public int IsWeiXinGain { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public payment PmModel { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public object Params { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public double Money { get; set; }

        /// <summary>
        /// 优惠卷金额
        /// </summary>
        public double membercouponspriceYouhuiMoney { get; set; }

        /// <summary>
        /// 输入的金额
        /// </summary>
        public double InputMoney { get; set; }

        /// <summary>
        /// 是否允许编辑金额
        /// </summary>
        public bool CanEditMoney { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public PaymentType PmType { get; set; }

        /// <summary>
        /// 支付宝交易号
        /// </summary>
        public string Tradeno { get; set; }

        /// <summary>
        /// 支付宝金额
        /// </summary>
        public double AlipayPrice { get; set; }

        /// <summary>
        /// 优惠券金额
        /// </summary>
        public double CouponsPrice { get; set; }

        /// <summary>
        /// 会员优惠券金额
        /// </summary>
        public double MemberCouponsPrice { get; set; }

        /// <summary>
        /// 订单时间
        /// </summary>
        public string BillTime { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string Billno { get; set; }

        /// <summary>
        /// 菜品
        /// </summary>
        public List<GoodInfo> Goods { get; set; }


        /// <summary>
        /// 支付方式
        /// </summary>
        public int[] Pmids { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string MemberCard { get; set; }

        /// <summary>
        /// 相关支付参数
        /// </summary>
        public int PayTypeInfo { get; set; }

        /// <summary>
        /// 微信支付宝传入菜品
        /// </summary>
        public String goods_tag
        {
            // Returns the backing field unchanged; assigning null here makes later reads return
            // null.
            get { return _goods_tag; }
            set { _goods_tag = value; }
        }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<PelvaVia.Catering.Models.Returns.benefitList> benefitLists { get; set; }
    }
}
