using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员充值预览返回Model类
    /// </summary>
    public class ChargePreviewReturnsModel : ApiModel
    {
        /// <summary>
        /// 会员详情
        /// </summary>
        public ChargePreviewReturnsList list { get; set; }
    }

    /// <summary>
    /// 会员充值预览详情返回Model类
    /// </summary>
    public class ChargePreviewReturnsList
    {
        /// <summary>
        /// 会员详情
        /// </summary>
        public ChargePreviewReturns res { get; set; }
    }

    /// <summary>
    /// 会员充值预览返回Model类
    /// </summary>
    public class ChargePreviewReturns
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// Total recharged, returned as a string; money and deno also arrive as string cents and
        /// must be parsed before any arithmetic.
        /// </summary>
        public string charge_total { get; set; }
        /// <summary>
        /// 金钱赠送（单位：分）
        /// </summary>
        public string money { get; set; }
        /// <summary>
        /// 赠券
        /// </summary>
        public string gift { get; set; }
        /// <summary>
        /// 优惠券有效期
        /// </summary>
        public string expired { get; set; }
        /// <summary>
        /// 业务ID
        /// </summary>
        public string biz_id { get; set; }
        /// <summary>
        /// 电子单
        /// </summary>
        public string deal_id { get; set; }
        /// <summary>
        /// 赠券列表
        /// </summary>
        public List<AwardCoupons> award_coupons { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
        public int award_credit { get; set; }
        /// <summary>
        /// 是否DIY 1-是 0-否
        /// </summary>
        public bool is_diy { get; set; }
    }

    /// <summary>
    /// 赠券列表
    /// </summary>
    public class AwardCoupons
    {
        /// <summary>
        /// 优惠券ID
        /// </summary>
        public string coupon_id { get; set; }
        /// <summary>
        /// 赠券数量
        /// </summary>
        public string count { get; set; }
        /// <summary>
        /// 券ID
        /// </summary>
        public string aid { get; set; }
        /// <summary>
        /// 券标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 券的总金额，单位：分：如果是抵用券这个地方不为空
        /// </summary>
        public string deno { get; set; }
        /// <summary>
        /// 优惠券类型，1-抵用,2-折扣,3-免单,4-满减
        /// </summary>
        public int type { get; set; }
    }
}
