/*
 * Provides reversible text scrambling with a base-62 encoding, a serial-number format built on it,
 * and an MD5 helper. Encrypt swaps bytes, XORs them with 0x0b, and frames the result with a 4-byte
 * length and a 3-byte sum. It swaps again and writes each 4-byte word as six base-62 characters.
 * Decrypt reverses these steps and rejects text whose sum does not match. GetSn packs licence
 * fields into zero-separated bytes and encrypts them; lfnSeperateSn decrypts them, unpacks the
 * fields in the same order and classifies the expiry date.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace PrintCommon
{
    /// <summary>
    /// 加密算法
    /// 
    /// </summary>
    public class Security
    {		
        //将非法的密文直接返回的字符串
        private const string cnstWrongEncryptText = "非法字符串！";

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex digits. Null or empty input
        /// returns "" instead of the hash of empty input.
        /// </summary>
        public static string GetMD5_32(string input)
        {
            MD5 md5 = MD5.Create();
            if (input != null && input != "")
            {
                byte[] hashbytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashbytes.Length; i++)
                {
                    sb.Append(hashbytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 此函数用于：
        ///  加密字符串，并将加密后的字符串转换为62进制
        /// 参数：
        ///  str：源字符串
        /// 返回值：
        ///  加密字符串，62进制的可读字符串
        /// </summary>
        public static string Encrypt(string str)
        {
            string result = "";
            byte temp = 0;
            int sum = 0;
            int len = 0;
            byte[] strBytes;
            byte[] bLen;
            int sD2 = 0;        //Half Scope
            int i = 0;
            // Empty input is replaced by Chr(1)+Chr(2) plus the current time, so the output is
            // never empty. Decrypt recognises that prefix and returns "".
            if (str == "")
                str = Chr(1) + Chr(2) + DateTime.Now.ToString("yyyy年MM月dd日 hh时mm分ss秒");
            // Encoding.Default depends on the machine and runtime, so Decrypt must run with the
            // same encoding to get the original text back.
            strBytes = Encoding.Default.GetBytes(str);
            len = strBytes.Length;
            // Swaps byte i with i+sD2 for even i below sD2. For len 7, sD2 is 3, so bytes 0↔3 and
            // 2↔5 swap. The pairs never overlap, so running the same loop again, as Decrypt does,
            // restores the order.
            sD2 = (len - 1) / 2;
            for (i = 0; i < sD2; i += 2)
            {
                //交换前后各一半
                temp = strBytes[i];
                strBytes[i] = strBytes[i + sD2];
                strBytes[i + sD2] = temp;
            }

            for (i = 0; i < len; i++)
            {
                //每一个与0b进行异或运算
                strBytes[i] = (byte)(strBytes[i] ^ 0x0b);
            }

            // Rounds len up to the next multiple of 4, adding a whole 4 when len is already a
            // multiple, then adds 4 bytes for the length and 4 for the sum. For len 7 this gives
            // 16 bytes: 0-3 length, 4-10 data, 11 zero, 12-14 sum, 15 zero. For len 8 it gives 20.
            sD2 = 4 - len % 4 + len + 8;//8=字符长度整数(4字节,加密后字符串前6位)+"密文整数和"(4字节,加密后字符串后4位)	
            bLen = new byte[sD2];
            for (i = 0; i < sD2; i++) bLen[i] = 0;

            // The length is written in machine byte order, and Decrypt reads it back with
            // BitConverter.ToInt32.
            byte[] intBytes = IntToByte(len);

            for (i = 0; i < 4; i++)
            {
                bLen[i] = intBytes[i];
            }

            for (i = 0; i < len; i++)
            {
                bLen[i + 4] = strBytes[i];
            }

            sum = 0;
            // Sums every byte before the last four: length, data and zero padding. Only the low
            // three bytes of the sum are stored, and Decrypt rebuilds it from those three.
            for (i = 0; i < sD2 - 4; i++)
            {
                sum += bLen[i];
            }

            intBytes = IntToByte(sum);

            bLen[sD2 - 4] = intBytes[0];
            bLen[sD2 - 3] = intBytes[1];
            bLen[sD2 - 2] = intBytes[2];

            // sD2 is always a multiple of 4, so len = (sD2-1)/2 is odd and the pairs (i, i+len)
            // never overlap. For sD2 16, len is 7 and bytes 0↔7, 2↔9, 4↔11 and 6↔13 swap; Decrypt
            // repeats the same loop to undo it.
            len = (sD2 - 1) / 2;
            for (i = 0; i <= len; i += 2)
            {
                //交换前后各一半
                temp = bLen[i];
                bLen[i] = bLen[i + len];
                bLen[i + len] = temp;
            }

            // Each 4-byte word becomes six base-62 characters, so the output has sD2/4*6
            // characters; 16 bytes give 24.
            for (i = 0; i <= sD2 - 4; i += 4)
            {
                sum = BitConverter.ToInt32(bLen, i);
                result = result + lfn10to62(sum);
            }
            return result;
        }

        /// <summary>
        /// 此函数用于：
        ///  将输入数字转换为字节数组
        /// 参数：
        ///  intValue：要转换的数字
        /// 返回值：
        ///  intValue的字节数组
        /// </summary>
        public static byte[] IntToByte(int intValue)
        {
            // BitConverter returns the four bytes in machine byte order.
            byte[] retBytes = BitConverter.GetBytes(intValue);
            return retBytes;
        }

        /// <summary>
        /// 此函数用于：
        ///  将62进制的字符串还原为加密前的原始字符串
        /// 参数：
        ///  asText：加密字符串
        /// 返回值：
        ///  加密前原始字符串（非法时返回"非法字符串！"）
        /// </summary>
        public static string Decrypt(string asText)
        {
            byte[] btArray, btPassword;
            byte iX;
            int sum, i, len, l2 = 0;

            // Empty text, or a length that is not a multiple of six, gets the fixed error string
            // without any decoding.
            if (asText == "") return cnstWrongEncryptText;
            len = asText.Length;
            if (len % 6 != 0) return cnstWrongEncryptText;
            // Every six characters decode to one Int32, or four bytes, so 24 characters give 16
            // bytes.
            btArray = new byte[len * 2 / 3];
            i = 0;
            for (l2 = 0; l2 <= len - 6; l2 += 6)
            {
                sum = lfn62to10(asText.Substring(l2, 6));
                byte[] tmpA = IntToByte(sum);
                btArray[i] = tmpA[0];
                btArray[i + 1] = tmpA[1];
                btArray[i + 2] = tmpA[2];
                btArray[i + 3] = tmpA[3];
                i = i + 4;
            }

            // Here i equals Encrypt's (sD2-1)/2, so this loop swaps exactly the pairs Encrypt's
            // second swap did and restores their order.
            len = btArray.Length - 1;
            i = len / 2;
            for (l2 = 0; l2 <= i; l2 += 2)
            {
                //交换前后各一半
                iX = btArray[l2];
                btArray[l2] = btArray[l2 + i];
                btArray[l2 + i] = iX;
            }

            // Rebuilds the stored sum from the three bytes before the last one and subtracts every
            // earlier byte. Any non-zero remainder means the text was altered or was not produced
            // by Encrypt.
            sum = btArray[len - 3];
            sum = sum + (btArray[len - 2] << 8);
            sum = sum + (btArray[len - 1] << 16);
            for (l2 = 0; l2 <= len - 4; l2++)
            {
                sum = sum - btArray[l2];
            }

            if (sum != 0) return cnstWrongEncryptText;

            // The length prefix tells how many data bytes follow offset 4; the padding after them
            // is ignored.
            sum = BitConverter.ToInt32(btArray, 0);
            btPassword = new byte[sum];
            for (l2 = 0; l2 < sum; l2++)
            {
                btPassword[l2] = btArray[l2 + 4];
            }

            for (l2 = 0; l2 < sum; l2++)
            {
                btPassword[l2] = (byte)(btPassword[l2] ^ 0x0b);
            }

            // Uses the same half length as Encrypt's first swap, so the same pairs swap back.
            len = (sum - 1) / 2;
            for (l2 = 0; l2 < len; l2 += 2)
            {
                iX = btPassword[l2];
                btPassword[l2] = btPassword[l2 + len];
                btPassword[l2 + len] = iX;
            }

            string result = Encoding.Default.GetString(btPassword);
            // A result starting with Chr(1)Chr(2) came from Encrypt's empty-input placeholder, so
            // it is reported as "".
            if (result.Length >= 2)
                if (result.Substring(0, 2) == Chr(1) + Chr(2)) result = "";
            return result;
        }

        /// <summary>
        /// Runs the same steps as the string overload but returns the raw bytes, or null where that
        /// overload returns the error text, and skips the placeholder check. lfnSeperateSn uses it
        /// so that binary fields are not passed through a text encoding.
        /// </summary>
        public static byte[] Decrypt(string asText, bool bReturnByte)
        { //解密为字节
            byte[] btArray, btPassword;
            byte iX;
            int sum, i, len, l2 = 0;

            if (asText == "") return null;
            len = asText.Length;
            if (len % 6 != 0) return null;
            btArray = new byte[len * 2 / 3];
            i = 0;
            for (l2 = 0; l2 <= len - 6; l2 += 6)
            {
                sum = lfn62to10(asText.Substring(l2, 6));
                byte[] tmpA = IntToByte(sum);
                btArray[i] = tmpA[0];
                btArray[i + 1] = tmpA[1];
                btArray[i + 2] = tmpA[2];
                btArray[i + 3] = tmpA[3];
                i = i + 4;
            }

            len = btArray.Length - 1;
            i = len / 2;
            for (l2 = 0; l2 <= i; l2 += 2)
            {
                //交换前后各一半
                iX = btArray[l2];
                btArray[l2] = btArray[l2 + i];
                btArray[l2 + i] = iX;
            }
            sum = btArray[len - 3];
            sum = sum + (btArray[len - 2] << 8);
            sum = sum + (btArray[len - 1] << 16);
            for (l2 = 0; l2 <= len - 4; l2++)
            {
                sum = sum - btArray[l2];
            }

            if (sum != 0) return null;

            sum = BitConverter.ToInt32(btArray, 0);
            btPassword = new byte[sum];
            for (l2 = 0; l2 < sum; l2++)
            {
                btPassword[l2] = btArray[l2 + 4];
            }

            for (l2 = 0; l2 < sum; l2++)
            {
                btPassword[l2] = (byte)(btPassword[l2] ^ 0x0b);
            }

            len = (sum - 1) / 2;
            for (l2 = 0; l2 < len; l2 += 2)
            {
                iX = btPassword[l2];
                btPassword[l2] = btPassword[l2 + len];
                btPassword[l2 + len] = iX;
            }
            return btPassword;

        }
        ///<summary>
        ///此函数用于：
        ///  将62进制字串转换为10进制数值
        ///参数：
        ///  as62：62进制字串
        ///返回值：
        ///  与as62对应的10进制数值
        ///</summary>
        private static int lfn62to10(string as62)
        {
            // Reads digits right to left with weights 62^i into a long; for example "000010" gives
            // 62. Any exception leaves the result at 0.
            int stringLen = 0, i = 0;

            stringLen = as62.Length;
            int ret = 0;
            long lLong = 0;
            try
            {
                for (i = 0; i < stringLen; i++)
                {
                    lLong = lLong + lfn62to10i(as62.Substring(stringLen - 1 - i, 1)) * (long)System.Math.Pow(62, i);
                }
                // A value above int.MaxValue can only come from lfn10to62's negative form.
                // Subtracting the same constant with lfnDec62 and negating turns it back into the
                // negative int.
                if (lLong > 2147483647)
                {
                    string tmp = lfnDec62(as62, "2LKcb1");
                    ret = -1 * lfn62to10(tmp);
                }
                else
                    ret = (int)lLong;
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Maps '0'-'9' to 0-9, 'A'-'Z' to 10-35 and 'a'-'z' to 36-61. Any other character gives 0.
        /// </summary>
        private static int lfn62to10i(string asc62)
        {
            int asccode = Asc(asc62);
            int ret = 0;

            if (asccode >= 48 && asccode <= 57)
            {
                ret = asccode - 48;
            }
            else if (asccode >= Asc("A") && asccode <= Asc("Z"))
            {
                ret = asccode - Asc("A") + 10;
            }
            else if (asccode >= Asc("a") && asccode <= Asc("z"))
            {
                ret = asccode - Asc("a") + 36;
            }
            return ret;
        }

        /// <summary>
        /// Subtracts digit by digit from the right over the shorter length and borrows 62 when a
        /// digit goes negative. For example "000011" minus "000002" gives "00000z", which is 61. A
        /// borrow left after the top digit is dropped, so the result wraps modulo 62^minLen.
        /// </summary>
        private static string lfnDec62(string as62A, string as62B)
        {//func sub
            int i = 0;
            int minLen = 0;
            int len62A = 0;
            int len62B = 0;
            string resultpre = "";
            string reverse62 = "";
            int tmpResult = 0;
            string strResult = "";

            len62A = as62A.Length;
            len62B = as62B.Length;
            minLen = (len62A > len62B ? len62B : len62A);
            if (len62A > len62B)
            {//补位长度
                minLen = len62B;
                reverse62 = as62A.Substring(0, len62A - minLen);
            }
            else
            {
                minLen = len62A;
                reverse62 = as62B.Substring(0, len62B - minLen);
            }
            resultpre = "0";
            for (i = 0; i <= minLen - 1; i++)
            {
                tmpResult = lfn62to10i(as62A.Substring(len62A - 1 - i, 1)) - lfn62to10i(as62B.Substring(len62B - 1 - i, 1)) - lfn62to10i(resultpre);
                if (tmpResult >= 0)
                {
                    strResult = lfn10to62c(tmpResult) + strResult;
                    resultpre = "0";
                }
                else
                {
                    tmpResult = 62 + lfn62to10i(as62A.Substring(len62A - 1 - i, 1)) - lfn62to10i(as62B.Substring(len62B - 1 - i, 1)) - lfn62to10i(resultpre);
                    strResult = lfn10to62c(tmpResult) + strResult;
                    resultpre = "1";
                }
            }
            return strResult;
        }

        /// <summary>
        /// Adds digit by digit from the right. Each digit sum is run through lfn10to62, whose
        /// six-character result gives the digit as its last character and the carry as its fifth.
        /// For example 'z'+'1' is 62, which becomes "000010": digit '0', carry '1'.
        /// </summary>
        private static string lfnAdd62(string as62A, string as62B)
        {
            int i = 0;
            int minLen = 0;
            int len62A = 0;
            int len62B = 0;
            string resultpre = "";
            string reverse62 = "";
            int tmpResult = 0;
            string strResult = "";

            len62A = as62A.Length;
            len62B = as62B.Length;
            minLen = (len62A > len62B ? len62B : len62A);
            if (len62A > len62B)
            {//补位长度
                minLen = len62B;
                reverse62 = as62A.Substring(0, len62A - minLen);
            }
            else
            {
                minLen = len62A;
                reverse62 = as62B.Substring(0, len62B - minLen);
                // For equal-length operands, as in lfn10to62's call, reverse62 becomes "0", so a
                // final carry adds one more leading digit.
                if (reverse62 == "") reverse62 = "0";
            }
            resultpre = "0";
            for (i = 0; i < minLen; i++)
            {
                tmpResult = lfn62to10i(as62A.Substring(len62A - 1 - i, 1)) + lfn62to10i(as62B.Substring(len62B - 1 - i, 1)) + lfn62to10i(resultpre);
                resultpre = lfn10to62(tmpResult);
                strResult = resultpre.Substring(resultpre.Length - 1, 1) + strResult;
                if (resultpre.Length > 1)
                    resultpre = resultpre.Substring(4, 1);
                else
                    resultpre = "0";
            }
            minLen = reverse62.Length;
            // When the carry is "0", the extra leading digits of the longer operand are not copied
            // into the result.
            if (minLen != 0 && resultpre != "0")
            {//小数的位数为多出来的 ， 并且没有可以作为最高置位的进位
                for (i = 0; i < minLen; i++)
                {
                    tmpResult = lfn62to10i(reverse62.Substring(minLen - 1 - i, 1)) + lfn62to10i(resultpre);
                    resultpre = lfn10to62(tmpResult);
                    strResult = resultpre.Substring(resultpre.Length - 1, 1) + strResult;
                    if (resultpre.Length > 1)
                        resultpre = resultpre.Substring(0, 1);
                    else
                        resultpre = "0";
                }
            }
            else if (minLen == 0 && resultpre != "0")
            {
                strResult = resultpre + strResult;
            }

            return strResult;
        }

        private static string lfn10to62(int ai10)
        {
            string result = "";
            int origin1 = 0;
            string origin62 = "";
            int a = 0;

            // Works on the magnitude; zero returns "000000" straight away.
            if (ai10 > 0)
            {
                origin1 = ai10;
            }
            else if (ai10 < 0)
            {
                origin1 = -1 * ai10;
            }
            else
                return "000000";

            // Repeated division by 62 builds the digits from the right, so 62 becomes "10". 62^6
            // is larger than int.MaxValue, so any positive int fits in six digits.
            do
            {
                origin62 = lfn10to62c(origin1 % 62) + origin62;
                a = origin1;
                origin1 = origin1 / 62;
            } while (origin1 != 0);
            if (ai10 > 0)
            {
                string strTemp = "000000";
                result = strTemp.Substring(0, 6 - origin62.Length) + origin62;
            }
            else
            {
                string strTemp = "000000";
                // A negative value is written as its padded magnitude plus the constant "2LKcb1"
                // through lfnAdd62. lfn62to10 spots the resulting value above int.MaxValue and
                // reverses the step.
                result = lfnAdd62(strTemp.Substring(0, 6 - origin62.Length) + origin62, "2LKcb1");
            }
            return result;
        }

        private static string lfn10to62c(int ai10)
        {
            string result = "";
            // 0-9 give digits and 10-35 give 'A'-'Z'. The separate check below maps 36 upward from
            // 'a', and a negative value gives "".
            if (ai10 >= 0 && ai10 <= 9)
                result = Chr(Asc("0") + ai10);
            else if (ai10 >= 10 && ai10 <= 35)
                result = Chr(Asc("A") + ai10 - 10);
            if (ai10 >= 36 && ai10 <= 71)
                result = Chr(Asc("a") + ai10 - 36);

            return result;
        }

        /// <summary>
        /// Converts the specified character to its ASCII-Code.
        /// </summary>
        /// <returns>ASCII-Code of the specified character</returns>
        /// <param name="character">Character to be converted in to its ASCII-Code</param>
        public static int Asc(string character)
        {
            //Returns the ASCII-Code of the specified character
            if (character.Length == 1)
            {
                // ASCIIEncoding turns any non-ASCII character into '?', so its code is 63, and
                // lfn62to10i then reads it as digit 0.
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = asciiEncoding.GetBytes(character);
                int intAsciiCode = (int)byteArray[0];
                return (intAsciiCode);
            }
            else
            {
                throw new System.Exception("Character is not valid.");
            }

        }

        /// <summary>
        /// Converts (Unicode) value to its character
        /// </summary>
        /// <returns>Specified Unicode-Value as its character</returns>
        /// <param name="asciiCode">(Unicode)-Value that shall be converted in to its character</param>
        public static string Chr(int asciiCode)
        {
            if (asciiCode >= 0 && asciiCode <= 255)
            {
                // ASCIIEncoding decodes bytes above 127 as '?', so only codes 0-127 come back as
                // their own character.
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)asciiCode };
                string str = asciiEncoding.GetString(byteArray);
                return (str);
            }
            else
            {
                throw new System.Exception("ASCII Code is not valid.");
            }

        }

        /// <summary>
        /// 此函数用于：
        ///  生成序列号
        /// 参数：
        ///  asCompany：公司名
        ///  asAddress：地址
        ///  asTel：电话
        ///  alModule：模块
        ///  alMonth：月数
        ///  alWorkStations：工作站数量
        ///  adExpireDate：过期日期，为空时取当前日期后50天
        /// 返回值：
        ///  序列号字符串
        /// </summary>
        public static string GetSn(string asCompany, string asAddress, string asTel, int alModule, int alMonth, int alWorkStations, string adExpireDate)
        {
            byte[] bTmp;
            int i = 0;
            DateTime dExpireDate = DateTime.Now;
            List<byte> bResult = new List<byte>();

            // NUL separates the fields in the packed record, so each text field is cut at its
            // first NUL and then trimmed. Text without a NUL is left untrimmed.
            i = asCompany.IndexOf(Chr(0));
            if (i >= 0)
            {
                asCompany = asCompany.Substring(0, i).Trim();
            }

            i = asAddress.IndexOf(Chr(0));
            if (i >= 0)
            {
                asAddress = asAddress.Substring(0, i).Trim();
            }

            i = asTel.IndexOf(Chr(0));
            if (i >= 0)
            {
                asTel = asTel.Substring(0, i).Trim();
            }

            // An empty expiry means today at midnight plus 50 days. Any other value is parsed by
            // Convert.ToDateTime with the current culture and throws if it cannot be parsed.
            if (adExpireDate == "")
            {
                DateTime tmpD = DateTime.Now;
                tmpD = Convert.ToDateTime(tmpD.ToString("yyyy-MM-dd"));
                dExpireDate = tmpD.AddDays(50);
            }
            else
                dExpireDate = Convert.ToDateTime(adExpireDate);
            // The record is laid out as company, 0, module Int32, address, 0, month byte, tel, 0,
            // workstation Int32, then the expiry as an 8-byte OLE Automation double. lfnSeperateSn
            // reads it back in this order.
            bTmp = Encoding.Default.GetBytes(asCompany);  //Result 第二行 公司名字
            bResult.AddRange(bTmp);
            bResult.Add(0);
            byte[] intTest = IntToByte(alModule);
            bResult.AddRange(intTest);
            bTmp = Encoding.Default.GetBytes(asAddress);//Result 第二行 公司地址
            bResult.AddRange(bTmp);
            bResult.Add(0);
            // The byte cast keeps only the low 8 bits, so -1 is stored as 255 and 300 as 44.
            bResult.Add((byte)alMonth);   //-1应该是无限的意思月数 没用到该项
            bTmp = Encoding.Default.GetBytes(asTel);  //DAT.P1.TEL
            bResult.AddRange(bTmp);
            bResult.Add(0);
            intTest = IntToByte(alWorkStations);
            bResult.AddRange(intTest);
            double obj = dExpireDate.ToOADate();
            byte[] intT = BitConverter.GetBytes(obj);
            bResult.AddRange(intT);
            // The packed bytes go through Encoding.Default to a string, and Encrypt turns that
            // string back into bytes with the same encoding.
            string strTest = Encrypt(Encoding.Default.GetString(bResult.ToArray()));
            return strTest;
        }
        /// <summary>
        /// 
        /// 此函数用于：
        ///  拆解序列号
        /// 参数：
        ///  strSn：序列号
        ///  CompanyName：公司名
        ///  Address：公司地址
        ///  mvarTel: 电话
        ///  mvarMonths：使用月数
        ///  mvarModule：可授权模块
        ///  mvarExpireDate: 过期日期
        ///  mvarWorkStation: 工作站数目
        /// 返回值：
        ///  0 正常，1 已过期，2 序列号无效，3 即将过期
        /// </summary>
        public static int lfnSeperateSn(string strSn, ref string CompanyName, ref string Address, ref string mvarTel, ref int mvarMonths, ref int mvarModule, ref string mvarExpireDate, ref int mvarWorkStation)
        {
            // Decrypts the serial to bytes and scans them. Non-zero bytes build up in bResult
            // until a zero closes a field, and wStep counts which field that zero closed.
            List<byte> bResult = new List<byte>();
            bool blnTestWorkstation = false;
            int Result = 0;
            bool blngRe = false;

            // An empty serial skips decoding and sets mvarMonths to 1. The result then depends
            // only on the mvarExpireDate value the caller passed in.
            if (strSn.Length > 0)
            {
                byte[] intT = Decrypt(strSn, true);
                string strTest = "";
                int wStep = 0;

                // A checksum or length failure in Decrypt returns 2 at once.
                if (intT == null) return 2;

                for (int i = 0; i < intT.Length; i++)
                {
                    if (intT[i] == 0)
                    {
                        switch (wStep)
                        {
                            case 0:
                                strTest = System.Text.Encoding.Default.GetString(bResult.ToArray());
                                // Only the text before the first '&' becomes CompanyName.
                                string[] spl = strTest.Split(new string[] { "&" }, StringSplitOptions.None);
                                if (spl.Length < 2)
                                {
                                    CompanyName = strTest;
                                    blngRe = false;
                                }
                                else
                                {
                                    CompanyName = spl[0];
                                    blngRe = (spl[1] != "0");
                                }
                                blnTestWorkstation = true;
                                // The module Int32 follows the separator directly and may contain
                                // zero bytes. Moving i forward by 4 keeps the scan from treating
                                // those bytes as separators.
                                mvarModule = BitConverter.ToInt32(intT, i + 1);

                                bResult.Clear();
                                i = i + 4;
                                wStep = wStep + 1;
                                break;
                            case 1:
                                Address = Encoding.Default.GetString(bResult.ToArray());
                                // Months is read back as one byte in the range 0-255.
                                mvarMonths = intT[i + 1];
                                bResult.Clear();
                                i = i + 1;
                                wStep = wStep + 1;
                                break;
                            case 2:
                                mvarTel = Encoding.Default.GetString(bResult.ToArray());
                                mvarWorkStation = intT[i + 1];
                                mvarWorkStation = mvarWorkStation + (intT[i + 2] << 8);
                                mvarWorkStation = mvarWorkStation + (intT[i + 3] << 8);
                                mvarWorkStation = mvarWorkStation + (intT[i + 4] << 8);

                                bResult.Clear();
                                // Everything after the four workstation bytes is taken as the
                                // expiry double and formatted yyyy-MM-dd. Moving i forward by 20
                                // pushes it past the end, which ends the scan.
                                for (int j = i + 5; j < intT.Length; j++) bResult.Add(intT[j]);
                                byte[] intT1 = bResult.ToArray();
                                double transValue = BitConverter.ToDouble(intT1, 0);
                                DateTime d = DateTime.FromOADate(transValue);
                                mvarExpireDate = d.ToString("yyyy-MM-dd");
                                i = i + 4 + 16;
                                break;
                        }
                    }
                    else
                    {
                        bResult.Add(intT[i]);
                    }
                }
            }
            else
            {
                blnTestWorkstation = true;
                mvarMonths = 1;
            }

            // A months value of -1 skips the date check. Otherwise an unparseable expiry date
            // gives 2.
            if (mvarMonths != -1)
            {
                try
                {
                    DateTime ExpireDate = Convert.ToDateTime(mvarExpireDate);
                    TimeSpan ts = ExpireDate - DateTime.Now;
                    // TimeSpan.Days truncates toward zero. With expiry 4.5 days away, Days is 4
                    // and the result is 3; at 10 or more days, or when Days is 0, the result is 0.
                    if (ts.Days < 0) Result = 1;
                    else if (ts.Days < 10 && ts.Days > 0) Result = 3;
                    else Result = 0;
                }
                catch
                {
                    Result = 2;
                }
            }
            // The flag is set only by an empty serial or by reaching the first separator. A
            // decoded serial with no zero byte therefore ends as 2.
            if (!blnTestWorkstation) Result = 2;
            return Result;
        }

    }

}
