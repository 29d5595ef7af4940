/*
 * Lets promotion code write arithmetic as method chains on doubles and numeric strings; each call
 * hands both operands unchanged to the matching ArithHelper method.
 */
namespace PelvaVia.Catering.Promotion.utils
{
    /// <summary>
    /// 算术运算的链式写法(a.add(b)),交给 ArithHelper 计算
    /// </summary>
    public static class ArithExtensions
    {
        public static double add(this double v1, double v2)
        {
            return ArithHelper.add(v1, v2);
        }

        public static double sub(this double v1, double v2)
        {
            return ArithHelper.sub(v1, v2);
        }

        public static double mul(this double v1, double v2)
        {
            return ArithHelper.mul(v1, v2);
        }

        /// <summary>
        /// The strings go to ArithHelper.mul as given; this class does no parsing.
        /// </summary>
        public static double mul(this string v1, string v2)
        {
            return ArithHelper.mul(v1, v2);
        }
    }
}
