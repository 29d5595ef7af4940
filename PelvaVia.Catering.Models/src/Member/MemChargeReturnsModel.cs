using PelvaVia.Catering.Models.Common;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员充值订单列表返回Model
    /// </summary>
    public class MemChargeReturnsModel : ApiModel
    {
        /// <summary>
        /// 会员详细
        /// </summary>
        public MemChargeReturnsDetailModel list { get; set; }
    }

    /// <summary>
    /// 会员充值订单 - 订单列表包装Model
    /// </summary>
    public class MemChargeReturnsDetailModel
    {
        /// <summary>
        /// 会员充值列表Model
        /// </summary>
        public List<MemChargeReturns> res{ get; set; }
    }

    /// <summary>
    /// 会员充值订单
    /// </summary>
    public class MemChargeReturns
    {
        /// <summary>
        /// 充值id
        /// </summary>
        public string chargeId { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public string uid { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 充值金额(分)
        /// </summary>
        public int totalFee { get; set; }
        /// <summary>
        /// 实充金额(分)
        /// </summary>
        public int fee { get; set; }
        /// <summary>
        /// 赠送金额(分)
        /// </summary>
        public int awardFee { get; set; }
        /// <summary>
        /// 赠券类型
        /// </summary>
        public int awardCouponId { get; set; }
        /// <summary>
        /// 赠券数量
        /// </summary>
        public int awardCouponNum { get; set; }
        /// <summary>
        /// 1充值钱|2充值送钱|3会员定制／2015-01-09增加11=破零充值
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 充值时间
        /// </summary>
        public DateTime payTime { get; set; }
        /// <summary>
        /// 支付方式 1收银机|2微信|3支付宝？?
        /// </summary>
        public int payType { get; set; }
        /// <summary>
        /// Receipt flag for the recharge.
        /// </summary>
        public int hasReceipt { get; set; }
        /// <summary>
        /// 累充金额？(分)
        /// </summary>
        public int chargeTotal { get; set; }
        /// <summary>
        /// Id of the operator who handled the recharge.
        /// </summary>
        public int operaterId { get; set; }
        /// <summary>
        /// 活动备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// Source of the recharge order.
        /// </summary>
        public string souceType { get; set; }
        /// <summary>
        /// 支付状态
        /// </summary>
        public string payStatus { get; set; }
        /// <summary>
        /// 第三方交易号，
        /// </summary>
        public string transNumber { get; set; }
        /// <summary>
        /// 业务训练号，
        /// </summary>
        public string bizId { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string uno { get; set; }
        /// <summary>
        /// 会员卡id（会员档次）
        /// </summary>
        public string grade { get; set; }
        /// <summary>
        /// 会员卡名称，
        /// </summary>
        public string gradeName { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public string surplusMoney { get; set; }
        /// <summary>
        /// 状态 false 退款 true 。。。正常
        /// </summary>
        public bool isCancel { get; set; }
        /// <summary>
        /// 优惠券列表
        /// </summary>
        public List<AwardCoupon> awardCoupon { get; set; }
    }

    /// <summary>
    /// 优惠券列表
    /// </summary>
    public class AwardCoupon
    {
        /// <summary>
        /// 优惠券金额
        /// </summary>
        public string cAmount { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string cName { get; set; }
        /// <summary>
        /// 优惠券ID
        /// </summary>
        public string couponId { get; set; }
        /// <summary>
        /// 优惠券数量
        /// </summary>
        public string number { get; set; }

    }
}
