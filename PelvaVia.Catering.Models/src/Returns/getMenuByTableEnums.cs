namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// getMenuByTableMenuListItem.buyagainflag: 2 marks the benefited (加价) dish of a buy-again offer.
    /// </summary>
    public enum getMenuByTableExtBuyAgainStatus
    {
        TasteUp = 2
    }

    /// <summary>
    /// ContentType of MemberCardPayCheckMutualpmidWindow: 1 asks to choose between the dish's
    /// other activity and the dish coupon.
    /// </summary>
    public enum getMenuByTable_ExceptionFlag
    {
        CheckPreferentialType = 1
    }
}
