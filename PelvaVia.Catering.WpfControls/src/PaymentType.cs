/*
 * Lists payment methods a payment can use, with NONE meaning none chosen.
 */
namespace PelvaVia.Catering.WpfControls
{
    public enum PaymentType
    {
        NONE,
        MEMBER,
        WEIXIN,
        ALIPAY,
        YDZF,
        XMDTGQ,
        GZXF,
        QUICKCHARGE,
        ICBCEPAY
    }

}
