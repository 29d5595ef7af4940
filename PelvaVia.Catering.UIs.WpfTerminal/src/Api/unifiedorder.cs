namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 微信/ code 生成接口
    /// </summary>
    public class unifiedorder: BaseApi
    {
        /// <summary>
        /// Generates a payment code. code_WXurl carries the resulting link.
        /// </summary>
        public bool post(XJWXZFB1PayBizContent bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            return WXPostApi(bizContent, cmd, out msg, out code, out code_WXurl);
        }
        /// <summary>
        /// 微信/code生成接口传值类
        /// </summary>
        public class XJWXZFB1PayBizContent
        {
            /// <summary>
            /// 商品描述，需传入应用市场上的APP名字-实际商品名称-socket分割-pad号(数据误差)
            /// </summary>
            public string body { get; set; }
            /// <summary>
            /// 交易订单号
            /// </summary>
            public string out_trade_no { get; set; }
            /// <summary>
            /// 账单金额，单位分
            /// </summary>
            public int total_fee { get; set; }
        }
    }
}
