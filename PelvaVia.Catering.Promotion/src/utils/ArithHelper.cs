/*
 * Static helpers for money and quantity arithmetic on double: add, sub and mul round each result
 * to 2 decimals, and div to a given scale, 10 by default, all with halves rounded away from zero.
 * String overloads parse with TryParse, so an unparseable or null string counts as 0. The
 * yuanToFen and fenToYuan pairs convert between yuan amounts and integer fen by a factor of 100.
 */
using System;

namespace PelvaVia.Catering.Promotion.utils
{
    /// <summary>
    /// 算术运算,主要解决各种单位换算
    /// </summary>
    public class ArithHelper
    {
        //默认除法运算精度
        private const int DEF_DIV_SCALE = 10;

        //这个类不能实例化
        private ArithHelper()
        {
        }

        /// <summary>
        /// 提供精确的加法运算。
        /// </summary>
        /// <param name="v1">被加数</param>
        /// <param name="v2">加数</param>
        /// <returns>两个参数的和</returns>
        public static double add(double v1, double v2)
        {
            // Rounding absorbs binary float error, e.g. 0.1 + 0.2 gives 0.3 instead of
            // 0.30000000000000004; the triggers also use it for dish quantities, which therefore
            // keep 2 decimals as well.
            return Math.Round(v1 + v2, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 提供精确的减法运算。
        /// </summary>
        /// <param name="v1">被减数</param>
        /// <param name="v2">减数</param>
        /// <returns>两个参数的差</returns>
        public static double sub(double v1, double v2)
        {
            return Math.Round(v1 - v2, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 提供精确的乘法运算。
        /// </summary>
        /// <param name="v1">被乘数</param>
        /// <param name="v2">乘数</param>
        /// <returns>两个参数的积</returns>
        public static double mul(double v1, double v2)
        {
            // A product with more decimals loses them, e.g. 0.5 * 0.25 = 0.125 becomes 0.13.
            return Math.Round(v1 * v2, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 提供精确的乘法运算。
        /// </summary>
        /// <param name="v1">被乘数</param>
        /// <param name="v2">乘数</param>
        /// <returns>两个参数的积</returns>
        public static double mul(String v1, String v2)
        {
            double d1;
            // TryParse leaves 0 in the out value on failure, so a bad string makes the product 0;
            // parsing follows the current culture's number format.
            Double.TryParse(v1, out d1);
            double d2;
            Double.TryParse(v2, out d2);
            return Math.Round(d1 * d2, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 提供（相对）精确的除法运算，当发生除不尽的情况时，精确到小数点以后10位，以后的数字四舍五入
        /// </summary>
        /// <param name="v1">被除数</param>
        /// <param name="v2">除数</param>
        /// <returns>两个参数的商</returns>
        public static double div(double v1, double v2)
        {
            return div(v1, v2, DEF_DIV_SCALE);
        }

        /// <summary>
        /// 提供（相对）精确的除法运算。
        /// 当发生除不尽的情况时，由scale参数指
        /// 定精度，以后的数字四舍五入
        /// </summary>
        /// <param name="v1">被除数</param>
        /// <param name="v2">除数</param>
        /// <param name="scale">表示表示需要精确到小数点以后几位</param>
        /// <returns></returns>
        public static double div(double v1, double v2, int scale)
        {
            if (scale < 0)
            {
                // A negative scale throws NotImplementedException, not an argument exception.
                throw new NotImplementedException(
                    "The scale must be a positive integer or zero");
            }
            // A zero divisor gives infinity or NaN from double division rather than an exception.
            return Math.Round(v1 / v2, scale, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        ///  提供（相对）精确的除法运算。
        /// 当发生除不尽的情况时，由scale参数指
        /// 定精度，以后的数字四舍五入
        /// </summary>
        /// <param name="v1">被除数</param>
        /// <param name="v2">除数</param>
        /// <param name="scale">表示表示需要精确到小数点以后几位</param>
        /// <returns></returns>
        public static double div(String v1, String v2, int scale)
        {
            if (scale < 0)
            {
                throw new NotImplementedException(
                    "The scale must be a positive integer or zero");
            }
            double d1;
            Double.TryParse(v1, out d1);
            double d2;
            Double.TryParse(v2, out d2);
            return Math.Round(d1 / d2, scale, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 提供精确的小数位四舍五入处理。
        /// </summary>
        /// <param name="v">需要四舍五入的数字</param>
        /// <param name="scale">小数点后保留几位</param>
        /// <returns>四舍五入后的结果</returns>
        public static double round(double v, int scale) {
            if (scale < 0)
            {
                throw new NotImplementedException(
                    "The scale must be a positive integer or zero");
            }
            return Math.Round(v, scale, MidpointRounding.AwayFromZero);
        }

        public static int yuanToFen(double yuan) {
            // Convert.ToInt32 rounds to the nearest integer with halves to even, e.g. 0.125 yuan
            // is 12.5 fen and becomes 12; values beyond the int range throw OverflowException.
            return Convert.ToInt32(yuan * 100);
        }

        public static int yuanToFen(decimal yuan) {
            return Convert.ToInt32(yuan * 100);
        }

        public static int yuanToFen(String yuan) {
            // Null or empty gives 0, and so does a string TryParse rejects.
            if (!String.IsNullOrEmpty(yuan)) {
                double dYuan;
                double.TryParse(yuan, out dYuan);
                return yuanToFen(dYuan);
            }
            return 0;
        }

        public static double fenToYuan(int fen, int scale) {
            // Dividing by 100.0 keeps the division in floating point; e.g. 1999 fen gives 19.99.
            return Math.Round(fen / 100.0, scale, MidpointRounding.AwayFromZero);
        }

        public static double fenToYuan(int fen) {
            return fenToYuan(fen, 2);
        }

        public static double fenToYuan(String fen, int scale) {
            int iFen;
            // int.TryParse accepts whole numbers only, so a string such as "2000.5" gives 0.
            int.TryParse(fen, out iFen);
            return fenToYuan(iFen, scale);
        }

    }
}
