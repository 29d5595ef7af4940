using System.Linq;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// Request to redeem or cancel a coupon code; orderAmount is in cents, so 58.50 yuan is 5850.
    /// </summary>
    public class UseCouponCodeClass
    {
        /// <summary>
        /// 券码
        /// </summary>
        public string coupon_code { get; set; }
        /// <summary>
        /// 账单号或点单方式订单号
        /// </summary>
        public string deal_id { get; set; }
        /// <summary>
        /// 收银员ID
        /// </summary>
        public long cashier_id { get; set; }
        /// <summary>
        /// 卷码验证code
        /// </summary>
        public bool is_verification { get; set; }
        /// <summary>
        /// 撤销
        /// </summary>
        public bool repeal { get; set; }
        /// <summary>
        /// 券来源 0-点餐，1-收银，2-逐鹿自有财务系统，3-电子卷，4-逐鹿云打印机，20-- 线上优惠卷，21-- 线上新会员，22-wap-- 线上优惠卷，23-wap-- 线上新会员
        /// </summary>
        public int from { get; set; }
        /// <summary>
        /// 业务ID
        /// </summary>
        public string biz_id { get; set; }
        /// <summary>
        /// 订单总金额（单位：分）
        /// </summary>
        public int orderAmount { get; set; }
    }
}
