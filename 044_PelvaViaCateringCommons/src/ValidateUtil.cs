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
        public static bool IsNumber(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.IsMatch(str, "^[0-9]+$");
        }
    }
}
