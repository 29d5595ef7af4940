/*
 * Extension helpers for strings: encoding a string under a named code page, normalising a date
 * string to "yyyy-MM-dd HH:mm:ss", and measuring a string's length in bytes.
 */
using System;
using System.Text;

namespace WinPrintSrv
{
    public static  class ExString
    {
        /// <summary>
        /// 获取字符串的byte数组表示
        /// </summary>
        /// <param name="str">要转换的字符串</param>
        /// <param name="charSet"></param>
        /// <returns>转换后的byte数组</returns>
        public static byte[] getBytes(this string str,string charSet)
        {
            // Encoding.GetEncoding throws an ArgumentException for a code page name it does not
            // know.
            return Encoding.GetEncoding(charSet).GetBytes(str);
        }

        /// <summary>
        /// 日期标准格式转换
        /// </summary>
        /// <returns></returns>
        public static string GetDateTime(this string o)
        {
            // A null or empty input, or text that Convert.ToDateTime cannot parse under the
            // current culture, yields the current local time rather than an error.
            if (o != null && !o.ToString().Equals(""))
            {
                try
                {
                    DateTime dDate = Convert.ToDateTime(o.ToString());
                    return dDate.ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    DateTime dDate = DateTime.Now;
                    return dDate.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            else
            {
                DateTime dDate = DateTime.Now;
                return dDate.ToString("yyyy-MM-dd HH:mm:ss");
            }

        }

        /// <summary>
        /// 获取长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int LengthByte(this string str)
        {
            // The count depends on the machine's default code page. Under a double-byte code page
            // a Chinese character counts as 2, so "桌A" gives 3.
            return Encoding.Default.GetBytes(str).Length;
        }

    }
}
