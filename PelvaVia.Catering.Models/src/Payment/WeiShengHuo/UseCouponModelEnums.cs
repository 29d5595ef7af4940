namespace PelvaVia.Catering.Models.Payment.WeiShengHuo
{
    /// <summary>
    /// UseCouponModel.mix_use, 能否混合使用: 1=此券优惠活动优先 2=此券与下列代金券不可混用 3=只可与下列优惠券混用
    /// </summary>
    public enum UseCouponModel_CouponMix_use
    {
        One = 1,
        Two = 2,
        Three = 3
    }

    /// <summary>
    /// UseCouponModel.limit_type: 0 = one threshold (满 enable_amount), 1 = once per whole threshold (每满 enable_amount).
    /// </summary>
    public enum UseCouponModel_CouponLimit_type
    {
        Full = 0,
        Multiple = 1
    }
}
