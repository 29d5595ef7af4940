/*
 * Requests an Alipay QR code for a trade through BaseApi's WXPostApi with a caller-chosen cmd,
 * returning its result with msg, code and code_WXurl.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 支付宝二维码接口
    /// </summary>
    public class precreateTrade : BaseApi
    {
        /// <summary>
        /// total_fee is documented in fen but typed double here, so 25.80 is sent as 2580, not as
        /// 25.8.
        /// </summary>
        public bool post(ZFB1PayBizContent bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            return WXPostApi(bizContent, cmd, out msg, out code, out code_WXurl);
        }
        /// <summary>
        /// 支付宝二维码接口传值
        /// </summary>
        public class ZFB1PayBizContent
        {
            /// <summary>
            /// 商品描述，需传入应用市场上的APP名字-实际商品名称
            /// </summary>
            public string body { get; set; }
            /// <summary>
            /// 交易订单号
            /// </summary>
            public string out_trade_no { get; set; }
            /// <summary>
            /// 账单总金额，单位分
            /// </summary>
            public double total_fee { get; set; }
        }
    }
}
