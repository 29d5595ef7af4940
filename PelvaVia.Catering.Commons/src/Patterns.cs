using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    ///  分析用户请求的常用函数
    /// </summary>
    public static class Patterns
    {
        /// <summary>
        /// 获取随机字符串
        /// </summary>
        public static string BuildRandomStr(int length)
        {
            // A new Random is built on every call, seeded from a new Guid so that calls in the same
            // millisecond differ. Next() returns 0 to int.MaxValue - 1, so there are at most 10
            // digits; longer lengths come from padding with random digits.
            Random random = new Random(Guid.NewGuid().GetHashCode());

            //生成一个随机数   
            int randomNumber = random.Next();

            //把随机数转换为字符串   
            string randomStr = randomNumber.ToString();

            //如果生成的随机数长度小于要求的长度，那么就在随机数的前面补随机数字，补足长度  
            if (randomStr.Length > length)
            {
                // Keeps the leading digits: length 6 with randomNumber 1234567890 gives "123456".
                randomStr = randomStr.Substring(0, length);
            }
            else if (randomStr.Length < length)
            {
                // Adds one random digit in front per missing character: length 6 with randomNumber
                // 123 gives three random digits and "123", e.g. "584123".
                for (int i = length - randomStr.Length; i > 0; i--)
                {
                    randomStr = randomStr.Insert(0, random.Next(10).ToString());
                }
            }
            return randomStr;
        }


        /// <summary>
        /// 是否为中文
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsChinese(string str)
        {
            Regex regex = new Regex(@"[\u4e00-\u9fa5]");
            return regex.IsMatch(str);
        }
        /// <summary>
        /// 是否为18位身份证号完整性检查
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsCode(string str)
        {
            // Accepts any all-digit string of 15 to 18 characters, with nothing else allowed.
            Regex regex = new Regex("^[0-9]{15,18}$");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否为时间型字符串
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsDateTime(string str)
        {
            // Checks only the shape "y-M-d H:m:s" with spaces allowed around parts; value ranges
            // are not checked, so month 19 passes.
            Regex regex = new Regex(@"^[ ]*[012 ]?[0-9]?[0-9]{2}[ ]*[-]{1}[ ]*[01]?[0-9]{1}[ ]*[-]{1}[ ]*[0123]?[0-9]{1}[ ]*[012]?[0-9]{1}[ ]*[:]{1}[ ]*[012345]?[0-9]{1}[ ]*[:]{1}[ ]*[012345]?[0-9]{1}[ ]*$");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否包含双字节字符
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsDoubleByteChar(string str)
        {
            Regex regex = new Regex(@"[^\x00-\xff]");
            return regex.IsMatch(str);
        }
        /// <summary>
        /// 是否为E_mail地址格式
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsEMail(string str)
        {
            // Not anchored, so any text containing an address somewhere matches.
            Regex regex = new Regex(@"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否为FLOAT类型数字
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsFloat(string str)
        {
            Regex regex = new Regex(@"^[0-9]*(\.)?[0-9]+$", RegexOptions.IgnoreCase);
            // Trim runs before the match, so a null argument throws here.
            return regex.IsMatch(str.Trim());
        }

        /// <summary>
        /// 是否为INT类型数字
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsInt(string str)
        {
            // Needs at least one digit and allows no sign.
            Regex regex = new Regex(@"^[0-9]+$");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否为完整IP地址
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsIPAddress(string str)
        {
            // Not anchored and the parts are unbounded, so any text containing four dot-joined
            // digit runs matches.
            Regex regex = new Regex(@"\d+\.\d+\.\d+\.\d+");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否为数字
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsNumber(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            // Every part of the pattern is optional, so the empty check above is what rejects "";
            // a lone "+" or "." still passes.
            Regex regex = new Regex(@"^[+-]?[0-9]*[.]?[0-9]*$");
            return regex.IsMatch(str);

        }


        public static bool IsNumberNoSign(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            Regex regex = new Regex(@"^[0-9]*[.]?[0-9]*$");
            return regex.IsMatch(str);

        }

        /// <summary>
        /// 检测是否只由英文和数字构成
        /// </summary>
        /// <param name="toVerified">字符串</param>
        /// <returns>bool</returns>
        public static bool IsOnlyLetterAndDigit(string toVerified)
        {
            Regex regex = new Regex(@"^[a-zA-Z0-9-]*$");
            // Leading and trailing spaces are ignored, the hyphen is allowed, and an empty string
            // passes.
            return regex.IsMatch(toVerified.Trim(), 0);
        }

        /// <summary>
        /// 是否为固定电话固定电话号：中间用“-”连接 如：号码最多8位
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsPhoneNumber(string str)
        {
            // Not anchored, so a long enough digit run anywhere in the text matches.
            Regex regex1 = new Regex(@"((\d{3,4})|\d{3,4}-)?\d{7,8}(-\d{3})*");
            return regex1.IsMatch(str);
        }

        /// <summary>
        /// 是否为邮政编码
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsPostCode(string str)
        {
            // Exactly six digits.
            Regex regex = new Regex(@"^[0-9]{6}$");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否为URL地址
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsURLAddress(string str)
        {
            Regex regex = new Regex(@"[a-zA-z]+://[^s]*");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否为正整数否则返回默认值
        /// </summary>
        /// <param name="str">字符</param>
        /// <param name="values">默认值</param>
        /// <returns>int</returns>
        public static int ReInt(string str, int values)
        {
            int result;
            if (Patterns.IsInt(str) && int.TryParse(str, out result))
            {
                // IsInt does not limit length, so TryParse turns away more digits than an int can
                // hold.
                return result;
            }
            return values;
        }

        /// <summary>
        /// 剔除HTML检测特殊字符(尖括号)
        /// </summary>
        /// <param name="toEvaluate">字符串</param>
        /// <returns>string</returns>
        public static string RemoveHtmlTags(string toEvaluate)
        {
            // The lazy ".+?" ends each match at the nearest ">", so "<b>x</b>" becomes "x" rather
            // than losing the text between tags.
            Regex regex = new Regex(@"<.+?>", RegexOptions.IgnoreCase);
            return regex.Replace(toEvaluate, "");
        }
    }




}
