namespace PelvaVia.Catering.Models.Payment.ShanHui
{
    /// <summary>
    /// 闪惠订单确认模型
    /// </summary>
    public class OrderConfirmModel
    {
        /// <summary>
        /// 校验信息（不一定有）
        /// 用户信息json string
        /// eg:Pass
        /// </summary>
        public string verifyMsg
        {
            // May be absent, so check for null before reading it.
            get;
            set;
        }

        /// <summary>
        /// 二维码校验状态
        /// 返回0: 成功, 返回1: 失败
        /// </summary>
        public int verifyStatus
        {
            // 0 means the QR code check passed and 1 means it failed. The value is an int, not a
            // bool.
            get;
            set;
        }

        /// <summary>
        /// 改价优惠信息（不一定有）
        /// 金额相关信息
        /// </summary>
        public AmountInfo amountInfo
        {
            // May be null when the order carries no price-change discount.
            get;
            set;
        }
    }
}
