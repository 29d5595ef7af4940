namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 付款方式, under the several names the payment screens, PaymentHelper and the pay services
    /// give each. A wallet member is the server's pmid of that wallet (the code compares pmid with
    /// (int)member, and CreateTradeNo must give each a refund number, so each shares the number of
    /// a member that has a prefix there); a member compared with pmtype is that pmtype. Members the
    /// code gives no number stand above 900, clear of both.
    /// </summary>
    public enum PaymentType
    {
        // Nothing found: PaymentHelper's and getPaymentType's default.
        Cash = 0,
        // pmid 1 支付宝 (PaymentHelper maps pmid 1 to Zhifubao; the pay windows look pmid 1 up for these).
        Alipay = 1, AliPay = 1, ALiPay = 1, Ali = 1, Zhifubao = 1, ZhiFuBao = 1, ZhfbPay = 1, MobilePay = 1, 支付宝 = 1, BookMoney = 1,
        // pmid 2 微信; the Dalberex (aomi) plugin takes Wechat's refund number in the older copy.
        WeChat = 2, Wechat = 2, WeiPay = 2, WeChatpayment = 2, WechatPay = 2, WxPay = 2, WeiXin = 2, WeiXinPay = 2, MobilePay_WechatPay = 2, 微信 = 2,
        Dalberex_Pay = 2, aomipay = 2,
        // pmid 9 and 10, the second Alipay and WeChat pmids.
        支付宝扫码 = 9, 微信扫码 = 10,
        // pmid 11, bank pmtype 7: ICBC card and QR (KC pmid 11 opens UnionPay).
        UnionPay = 11, YinLian = 11, WeiShengHuo = 11, ICBCePay = 11, ICBC_Epay = 11, 工银e支付 = 11, 工行智能刷卡 = 11,
        // pmid 24 云闪付 (its codes start with 62, BestPay's prefix; MemberCharge maps CaiFuTong to 24).
        GZYlYsfPay = 24, HMPlatformpayment = 24, MobilePay_CloudFlashPayment = 24, FastPay = 24, FlashPurchasePay = 24, CaiFuTong = 24, BestPay = 24, PelvaViaCode = 24,
        // pmids 100004 翼支付, 100005 和包, 100006 and 100007 (m_202208091512/513); SHYYDyh's codes
        // start with 51 and SHYYLvyouka's with 81, GuangYinTong's and AllinPayYunLU's prefixes.
        SHYYDyh = 100004, GuangYinTong = 100004, Wingpay = 100004, WingPay = 100004, MobilePay_WingPayment = 100004, 翼支付 = 100004, PZtencent = 100004,
        SHYYLvyouka = 100005, AllinPayYunLU = 100005, HeBaopayment = 100005, HeBaopay = 100005, MobilePay_HeBaosdfs = 100005, 和包线上 = 100005, PZBankPay = 100005,
        WeShanghai = 100006, ShaYinTong = 100006, OnlineQRpayment = 100006, MobilePay_douyin = 100006, ScancodePay = 100006, XYKpay = 100006, PZUnionPay = 100006,
        MemberWeShanghai = 100007, CiBTong = 100007, OnlineQRWechatpayment = 100007, MobilePay_kuaishou = 100007, LeshuaPay = 100007, YKTpay = 100007, PZOnlinePay = 100007,
        // Group-buy pmids of pmtype 4: Pmid7 团购, Pmid21 美团闪惠, Pmid26 抖音券.
        Coupon = 7, Deal = 7, 新美团闪惠 = 7, WxcxPay = 7,
        MeiTuan = 21, 美团闪惠 = 21,
        TiktokPay = 26, TiktokCoupons = 26, 抖音团购支付 = 26,
        // pmtypes: 6 挂账, 13 快充, -2 the fast-food member entry (MEMBEREKC_TYPE_ID).
        CreditAccount = 6, CreditPayment = 6, 挂账消费 = 6,
        RapidChargecard = 13, QuickCharge = 13, 快充付款 = 13,
        Member = -2, Membercards = -2, 释放现金 = -2,
        // The pmtypes that collect a deposit (1, 3, 7, 12 in SettleAccountsMain's IsCollectDeposited).
        CustomerAccount = 1, Prepay = 3, FaceOrder = 7, OptionalPayment = 12,
        // Api.GetPaymentList filters on these pmtypes/pmids.
        alipayzhifu2 = 2,
        weixinzhifu3 = 3,
        zaixianzhifu7 = 7,
        unionpayzhifu9 = 9,
        yufukuan11 = 11,
        weixinzhifu11Order = 11,
        alipayzhifu22Order = 22,
        unionpayzhifu23Order = 23,
        // No number in the code.
        Unknown = 901, UnknownPayment, NULL, MobilePayment, HYvipFoodies, 微信自定义, City, AllinPay,
        Transaction, Customize, POSAlipay, POSWechart, POSJungu, POSCard, IntestinalPoint, NoMoney,
        BIZ, CardPay, MemberCardSwipePayment, 储值卡支付, XMDXZ
    }
}
