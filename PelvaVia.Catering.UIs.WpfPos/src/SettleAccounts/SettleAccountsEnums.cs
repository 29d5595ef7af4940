namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 是否 (the 0/1 flags of the dish and bill models: alreadyorderdishes, specialOffer,
    /// isNoWeighing, InvoiceFlag, IsCollectDeposit, IsWeiXinGain)
    /// </summary>
    public enum YesOrNoEnum
    {
        No = 0,
        Yes = 1
    }

    /// <summary>
    /// 快餐功能键 codes that SettleAccountsKCMain passes to orderEditMouseFuntion and
    /// CheckgettxtQuantitynoAmountOrdernoLength (数量 0, 台卡号 1, 挂账/结算 11, 删除 20, 单号 21).
    /// </summary>
    public enum KCFuntionTypeEnum
    {
        EditQuantityButton = 0,
        TableCardNumberButton = 1,
        ChangeThePriceButton = 11,
        /// <summary>No caller passes this code; it only has its own branch.</summary>
        BossRole = 12,
        DeleteDishesButton = 20,
        QuantitynoOfNumeroEnterFunction = 21
    }

    /// <summary>
    /// 就餐方式 of the fast-food screen (KCType.Tag / KCInOrOut): 堂食 1, 外卖 3.
    /// </summary>
    public enum DiningDiskTypeEnum
    {
        SELFSERVICE = 1,
        TAKEOUT = 3
    }

    /// <summary>
    /// MainFunctionType of SettleAccountsKCMain: 1 is the fast-food screen.
    /// </summary>
    public enum MainFunctionTypeEnum
    {
        KCMain = 1
    }

    /// <summary>
    /// 后台类型 values of Public.backgroundType that the statement treats alike (1 and 2).
    /// </summary>
    public enum PosType
    {
        Megagroup = 1,
        City = 2
    }

    /// <summary>
    /// TypeFlag of SAM_MenuModelEqualcheckOutPreview / memberpricetype: 0 asks the server for a
    /// new preview (normal price), 2 keeps the bill model just taken.
    /// </summary>
    public enum MemberPricetypeEnum
    {
        MEMBER_PRICE_NORMAL = 0,
        MEMBER_PRICE_MEMBERDISCOUNT = 2
    }

    /// <summary>
    /// pmid of payment methods: 11 the QR method rejected through ICBCQrcodeReject, 22 Dalberex.
    /// </summary>
    public enum PaymentCode
    {
        Ccb_QR = 11,
        Dalberex = 22
    }

    /// <summary>
    /// passages of the Dalberex method that are refunded in full.
    /// </summary>
    public enum DalberexPayType
    {
        yifubao = 1,
        wechat = 2
    }

    /// <summary>
    /// 自助餐账单 status: 1 开台.
    /// </summary>
    public enum enumBillUser
    {
        mold = 1
    }

    /// <summary>
    /// Public.yzorwsh: 7 shows the member's phone in place of the card number.
    /// </summary>
    public enum YZorWSHenum
    {
        ShouYin = 7
    }

    /// <summary>
    /// Public.yzorwsh: 7 sends a biz_id with the coupon calls.
    /// </summary>
    public enum JiekouProject
    {
        JIEKOU_HANGUP = 7
    }

    /// <summary>
    /// Public.yzorwsh: 7 sends a biz_id with the coupon calls.
    /// </summary>
    public enum CommonPrices
    {
        CompanyDotId = 7
    }

    /// <summary>
    /// PayWindowSource.PayTypeInfo: 1 a bill payment.
    /// </summary>
    public enum PayMethodTypeEnum
    {
        PayTypOne = 1
    }

    /// <summary>
    /// PayWindowSource.PayTypeInfo values (an int property, so constants): 1 a bill payment.
    /// </summary>
    public static class PayTypeInfo
    {
        public const int Pay = 1;
    }

    public static class TableClass
    {
        /// <summary>
        /// type of the GetMenuByTable request: 1 the bill being paid.
        /// </summary>
        public enum TableStatus
        {
            PlacingAnOrder = 1
        }
    }
}
