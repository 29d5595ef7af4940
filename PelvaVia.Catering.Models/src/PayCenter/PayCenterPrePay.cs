namespace PelvaVia.Catering.Models.PayCenter
{
    /// <summary>
    /// 预下单
    /// </summary>
    [System.Serializable]
    public class PayCenterPrePay
    {
        /// <summary>
        /// 预下单 机器ip
        /// </summary>
        public string clientip { get; set; }
        /// <summary>
        /// 预下单 场景类型
        /// 条码支付：SC_BARCODE_SUBMIT; 预下单二维码：SC_ORDER_SUBMIT;预下单H5支付：SC_WAP_SUBMIT;
        /// </summary>
        public string scene { get; set; }
        /// <summary>
        /// 预下单  业务系统附加信息
        /// </summary>
        public string bizAttach { get; set; }
        /// <summary>
        /// 预下单  付款码内容
        /// </summary>
        public string authCode { get; set; }
        /// <summary>
        /// 预下单 扫码用户场景码，支付宝必填
        /// user_present_pages：指用户停留在卡券列表页打开扫一扫的场景，
        /// user_in_store:指用户在二级门店内打开扫一扫的场景，若为该类型，支付宝的行业填门店行业
        /// </summary>
        public string mchScanUserScene { get; set; }
        /// <summary>
        /// 预下单金额(分)
        /// </summary>
        public int amount { get; set; }
        /// <summary>
        /// 预下单 业务系统订单号
        /// </summary>
        public string bizOrderNo { get; set; }
        /// <summary>
        /// 预下单 订单详情
        /// </summary>
        public object detail { get; set; }
        /// <summary>
        /// 预下单 可打折金额
        /// </summary>
        public int discountableAmount { get; set; }
        /// <summary>
        /// 支付方式类型
        /// =2则为会员自己的卡
        /// =4会员卡，则上面支付宝传，科目号=3102(内部接口);微信传 s1 = '3102';（内部接口）
        /// =13则为授权运营商收款
        /// 支付宝传 . 科目号 - 3107（内部接口）
        /// </summary>
        public int pay_type_info { get; set; }
        /// <summary>
        /// 优惠规则ID | 定制化红包的误差值
        /// </summary>
        public string baId { get; set; }
        /// <summary>
        /// 商品标题
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 商户出账流水号
        /// </summary>
        public string out_bill_no { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public string operNo { get; set; }
    }

    /// <summary>
    /// 预下单返回
    /// </summary>
    public class PayCenterPrePayReturnModel : PelvaVia.Catering.Models.Common.ApiModel
    {
        /// <summary>
        /// 支付中心返回的json字符串
        /// </summary>
        public string bizData { get; set; }
        /// <summary>
        /// 转化类
        /// </summary>
        public PayCenterPrePayReturn bizDataModel { get; set; }
    }

    /// <summary>
    /// Parsed form of bizData in PayCenterPrePayReturnModel. amount is in fen, so 12.34 yuan is
    /// sent as 1234.
    /// </summary>
    [System.Serializable]
    public class PayCenterPrePayReturn
    {
        /// <summary>
        /// 请求id
        /// </summary>
        public string requestId { get; set; }
        /// <summary>
        /// Transaction status as a string.
        /// </summary>
        public string transStatus { get; set; }
        /// <summary>
        /// Pay-centre order number.
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// Final order number. It is kept separate from orderNo.
        /// </summary>
        public string finalOrderNo { get; set; }
        /// <summary>
        /// 业务系统订单号
        /// </summary>
        public string bizOrderNo { get; set; }
        /// <summary>
        /// 渠道号
        /// </summary>
        public int payChannel { get; set; }
        /// <summary>
        /// 实收
        /// </summary>
        public int receiptAmount { get; set; }
        /// <summary>
        /// 优惠方案
        /// </summary>
        public string promotionDetail { get; set; }
        /// <summary>
        /// 交易金额(分)
        /// </summary>
        public int amount { get; set; }
    }
}
