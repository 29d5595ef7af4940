namespace PelvaVia.Catering.Service.Dishes
{
    /// <summary>
    /// Codes the server uses for the till type, the bill discount type (dstype) and the store
    /// rounding rule (chineseFoodJejdValue).
    /// </summary>
    public static class Enums
    {
        /// <summary>Public.backgroundType: 2 is the fast-food till.</summary>
        public enum backgroundType
        {
            快餐收银 = 2,
            快餐自助点餐 = 3
        }

        /// <summary>dstype of a bill: 1 whole-bill discount, 3 member price.</summary>
        public enum DiscountTypeControl
        {
            整单手动 = 1
        }

        public enum DiscountTypeOperating
        {
            会员价 = 3
        }

        /// <summary>Rounding of the bill total: 1 up to the yuan, 2 down to the yuan, 3 half up to
        /// the yuan, 4 half up to one decimal, 5 half up to two decimals, 7 down to one decimal.</summary>
        public enum unitNetPrice
        {
            全部进位 = 1,
            全部舍去 = 2,
            四舍五入到个位 = 3,
            四舍五入到拾位 = 4,
            四舍五入到角 = 5,
            舍去角至元 = 7
        }
    }
}
