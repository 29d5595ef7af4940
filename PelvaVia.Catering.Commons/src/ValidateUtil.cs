using System.Text.RegularExpressions;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// Checks of text typed or read before it is converted.
    /// </summary>
    public static class ValidateUtil
    {
        /// <summary>
        /// 是否为数字: only the digits 0-9, at least one (what int.Parse then takes).
        /// </summary>
        public static bool IsNumber(this string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "^[0-9]+$");
        }

        /// <summary>
        /// 金额(两位小数): digits, then at most one point and two decimals; a trailing point passes,
        /// so a box checked on every keystroke can take "12." on the way to "12.5".
        /// </summary>
        public static bool IsMoney2(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "^[0-9]+([.][0-9]{0,2})?$");
        }

        /// <summary>
        /// 重量(三位小数): as IsMoney2 with up to three decimals.
        /// </summary>
        public static bool IsMoney3(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "^[0-9]+([.][0-9]{0,3})?$");
        }

        /// <summary>
        /// 是否含有中文: at least one CJK character (a dish name rather than a code).
        /// </summary>
        public static bool IsHasCHZN(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "[\u4e00-\u9fa5]");
        }

        /// <summary>
        /// 会员号: only the digits 0-9, at least one; a member-number box drops any other
        /// character as it is typed (判断如果是数字不动 不是数字就删除输入的那个数值).
        /// </summary>
        public static bool IsVipNO(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "^[0-9]+$");
        }

        /// <summary>
        /// 是否为小数: digits, one point, then at least one digit ("12.5"); a whole number is
        /// checked with IsNumber.
        /// </summary>
        public static bool IsDecimal(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "^[0-9]+[.][0-9]+$");
        }
    }
}
