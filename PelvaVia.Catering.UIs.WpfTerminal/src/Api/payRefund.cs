/*
 * Requests a WeChat or Alipay refund through BaseApi's WXPostApi with a caller-chosen cmd,
 * returning its result and outputs.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 微信/支付宝退款接口
    /// </summary>
    public class payRefund : BaseApi
    {
        /// <summary>
        /// Both amounts are integer fen: refunding 12.50 of a 30.00 bill sends total_fee 3000 and
        /// refund_fee 1250.
        /// </summary>
        public bool post(WXPayBizContent bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            return WXPostApi(bizContent, cmd, out msg, out code, out code_WXurl);
        }
        /// <summary>
        /// 微信/支付宝退款接口传值
        /// </summary>
        public class WXPayBizContent
        {
            /// <summary>
            /// 交易订单号
            /// </summary>
            public string out_trade_no { get; set; }
            /// <summary>
            /// 账单总金额，单位分
            /// </summary>
            public int total_fee { get; set; }
            /// <summary>
            /// 退款金额，单位分
            /// </summary>
            public int refund_fee { get; set; }
       
        }
    }
}
