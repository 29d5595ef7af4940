using PelvaVia.Catering.Models.Common;
namespace PelvaVia.Catering.Models.Payment.ShanHui
{
    /// <summary>
    /// 顶层返回类
    /// </summary>
    public class ShanHuiModel<T> : ApiModel
    {
        /// <summary>
        /// 具体对象
        /// </summary>
        public ShanHuiModelData<T> data
        {
            // The payload is nested twice, so callers read response.data.data. This wrapper may be
            // null on a failed call.
            get;
            set;
        }
    }

    /// <summary>
    /// 具体解析对象
    /// </summary>
    public class ShanHuiModelData<T>
    {
        /// <summary>
        /// 具体对象
        /// </summary>
        public T data
        {
            // The typed result, deserialized into T.
            get;
            set;
        }
    }

    /// <summary>
    /// 优惠、实付金额信息
    /// </summary>
    public class AmountInfo
    {
        /// <summary>
        /// 改价后支付优惠
        /// 双方支付优惠点评平台的部分
        /// 优惠金额
        /// eg:10
        /// </summary>
        public double dpActivityAmount { get; set; }
        /// <summary>
        /// 原价
        /// 金额单位：元，精确到小数点后两位
        /// eg:100.00
        /// </summary>
        public double originAmount { get; set; }
        /// <summary>
        /// 用户支付金额
        /// 金额单位：元，精确到小数点后两位
        /// eg:10
        /// </summary>
        public double userPayAmount { get; set; }
        /// <summary>
        /// 改价后支付优惠
        /// 商户支付优惠
        /// 优惠金额
        /// eg:10
        /// </summary>
        public double vendorDiscountAmount { get; set; }
    }
}
