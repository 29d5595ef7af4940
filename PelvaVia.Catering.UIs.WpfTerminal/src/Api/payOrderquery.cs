/*
 * Queries WeChat or Alipay payment status: post sends the trade number with a caller-chosen cmd
 * through BaseApi's WXPostApi and returns its result with msg, code and code_WXurl.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 微信/支付宝状态查询接口
    /// </summary>
    public class payOrderquery : BaseApi
    {
        public bool post(XJWXZFB2PayBizContent bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            return WXPostApi(bizContent, cmd, out msg, out code, out code_WXurl);
        }
        /// <summary>
        /// 微信/支付宝状态查询传值
        /// </summary>
        public class XJWXZFB2PayBizContent
        {
            /// <summary>
            /// 交易订单号
            /// </summary>
            public string out_trade_no { get; set; }
        }
    }
}
