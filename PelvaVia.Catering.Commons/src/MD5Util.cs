using System.Security.Cryptography;
using System.Text;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// MD5 of the API sign (same digest as 029 PrintCommon.Security.GetMD5_32).
    /// </summary>
    public static class MD5Util
    {
        /// <summary>
        /// 32位小写MD5 of the UTF-8 bytes; "" for an empty input.
        /// </summary>
        public static string GetMD5_32(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "";
            using (MD5 md5 = MD5.Create())
            {
                byte[] hashbytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashbytes.Length; i++)
                {
                    sb.Append(hashbytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
