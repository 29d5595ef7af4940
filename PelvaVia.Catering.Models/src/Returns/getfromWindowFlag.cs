namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Which window opens PayWindow (PayWindowSource.PayTypeInfo): 0/1 settling a bill, 2 a
    /// member payment (recharge, grade change), which MobilePay checks.
    /// </summary>
    public enum getfromWindowFlag
    {
        Member = 2
    }
}
