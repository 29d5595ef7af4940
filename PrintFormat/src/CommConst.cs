using System.Text;
using System.Text.RegularExpressions;

namespace PrintFormat
{
    /// <summary>
    /// String helpers of the print formats. Lengths are counted as the printer counts them
    /// (GBK): a character past ASCII takes two bytes, an ASCII character one.
    /// </summary>
    public static class CommConst
    {
        /// <summary>
        /// aFill repeated aCount times; none when aCount is 0 or less.
        /// </summary>
        public static string Space(int aCount, string aFill)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < aCount; i++) sb.Append(aFill);
            return sb.ToString();
        }

        /// <summary>
        /// Printed length in bytes: 2 for each character past ASCII, 1 for the others.
        /// </summary>
        public static int length(string aStr)
        {
            if (aStr == null) return 0;
            int len = 0;
            foreach (char c in aStr) len += c > 127 ? 2 : 1;
            return len;
        }

        /// <summary>
        /// Number of Chinese characters (CJK U+4E00–U+9FA5) in aStr.
        /// </summary>
        public static int GetHanziNumFromString(string aStr)
        {
            if (string.IsNullOrEmpty(aStr)) return 0;
            return Regex.Matches(aStr, "[\u4e00-\u9fa5]").Count;
        }

        /// <summary>
        /// Half-width to full-width (SBC): the space becomes U+3000, the other printable ASCII
        /// characters move by 65248 into the full-width block.
        /// </summary>
        public static string ToSBC(string aStr)
        {
            if (aStr == null) return aStr;
            char[] c = aStr.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 32) c[i] = (char)12288;
                else if (c[i] > 32 && c[i] < 127) c[i] = (char)(c[i] + 65248);
            }
            return new string(c);
        }
    }

    /// <summary>
    /// Substring by printed bytes (see CommConst.length): the characters whose last byte lies in
    /// [aStart, aStart + aLength); a two-byte character is never split.
    /// </summary>
    public static class bSubstringClass
    {
        public static string bSubstring(string aStr, int aStart, int aLength)
        {
            if (string.IsNullOrEmpty(aStr)) return string.Empty;
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            foreach (char c in aStr)
            {
                int end = pos + (c > 127 ? 2 : 1);
                if (end > aStart && end <= aStart + aLength) sb.Append(c);
                pos = end;
            }
            return sb.ToString();
        }
    }
}
