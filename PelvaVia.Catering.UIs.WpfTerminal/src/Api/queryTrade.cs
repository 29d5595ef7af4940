/*
 * Posts a trade number with a caller-chosen cmd through BaseApi's WXPostApi; the comments here
 * describe it as the WeChat/Alipay cancel request, unlike the class name.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 微信/支付宝撤销接口
    /// </summary>
    public class queryTrade : BaseApi
    {
        public bool post(ZFB2PayBizContent bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            return WXPostApi(bizContent, cmd, out msg, out code, out code_WXurl);
        }
        /// <summary>
        /// :微信/支付宝撤销传值
        /// </summary>
        public class ZFB2PayBizContent
        {
            /// <summary>
            /// 交易订单号
            /// </summary>
            public string out_trade_no { get; set; }
        }
    }
}
