namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 快餐信息类
    /// </summary>
    public static class FastFoodClass
    {
        /// <summary>
        /// 外卖单号：0000
        /// </summary>
        public static string KCtableNo = "0000";

        /// <summary>
        /// 是否需要输入金额的支付方式
        /// </summary>
        public static int[] MoneysPmtypeArray = { 1, 3, 6, 7, 9, 10, 12, 13 };
    }
}
