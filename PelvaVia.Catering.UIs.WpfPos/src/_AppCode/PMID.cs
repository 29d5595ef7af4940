namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// pmid of the payment methods getPassages routes by: 1 Alipay (9 too), 2 WeChat (10 too), 22 Dalberex
    /// (SettleAccounts' PaymentCode.Dalberex).
    /// </summary>
    public enum PMID
    {
        ALIPAY = 1,
        WECHAT = 2,
        dalberexPay = 22
    }
}
