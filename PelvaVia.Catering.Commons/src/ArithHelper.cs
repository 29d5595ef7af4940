using System;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 算术运算,主要解决各种单位换算: the unit conversion 034 TiktokCouponsPay names as
    /// PelvaVia.Catering.Commons.ArithHelper (014 Promotion keeps its own, fuller helper). Tiktok
    /// answers amounts in fen.
    /// </summary>
    public class ArithHelper
    {
        /// <summary>
        /// 分转元, rounded to 2 decimals: 1999 fen gives 19.99.
        /// </summary>
        public static double fenToYuan(int fen)
        {
            return Math.Round(fen / 100.0, 2, MidpointRounding.AwayFromZero);
        }
    }
}
