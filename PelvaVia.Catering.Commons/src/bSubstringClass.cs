namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 按字节截取字符串: start and length count bytes as the GBK printers do (a Chinese or other
    /// non-ASCII character is two bytes), so a cut never splits a character.
    /// </summary>
    public static class bSubstringClass
    {
        public static string bSubstring(this string str, int startIndex, int length)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            int pos = 0;
            int begin = str.Length;
            for (int i = 0; i < str.Length; i++)
            {
                if (pos >= startIndex)
                {
                    begin = i;
                    break;
                }
                pos += str[i] > 127 ? 2 : 1;
            }
            int bytes = 0;
            int end = begin;
            while (end < str.Length)
            {
                int w = str[end] > 127 ? 2 : 1;
                if (bytes + w > length)
                    break;
                bytes += w;
                end++;
            }
            return str.Substring(begin, end - begin);
        }
    }
}
