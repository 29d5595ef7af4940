/*
 * Wraps DES in ECB mode with PKCS7 padding for strings and adds MD5 hex digests. Each DES method
 * takes the first 8 characters of KEY and IV, encodes them as UTF-8 and builds a fresh provider,
 * so nothing is shared between calls. Encryption output is Base64 or dash-free uppercase hex,
 * while decryption reads its cipher bytes directly from a byte array or from the string's bytes
 * under coder. Every DES method catches its own exceptions and returns input-derived text instead
 * of throwing, so a result may be the unprocessed input.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DataSecurity
{
    public class DataSecurity
    {
        public static string DefaultKey
        {
            get { return "PLACEKEY"; }
        }

        public static string DefaultIV
        {
            get { return "PLACE_IV"; }
        }
        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="encryptString">被加密的字符串</param>
        /// <returns>加密后的Base64编码的字符串</returns>
        public static string DESEncrypt(string encryptString, string KEY, string IV)
        {
            try
            {
                // Substring throws if KEY or IV has fewer than 8 characters, and non-ASCII
                // characters make the UTF-8 key longer than the 8 bytes DES needs; either failure
                // lands in the catch and the plaintext comes back unchanged.
                byte[] rgbKey = Encoding.UTF8.GetBytes(KEY.Substring(0, 8));
                byte[] rgbIV = Encoding.UTF8.GetBytes(IV.Substring(0, 8));
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                // PKCS7 always adds padding: a 5-byte input becomes one 8-byte block, and an
                // 8-byte input becomes 16 bytes, which Base64 turns into 24 characters.
                dCSP.Padding = PaddingMode.PKCS7;
                dCSP.Mode = CipherMode.ECB;
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch (Exception)
            {
                return encryptString;
            }
        }
        /// <summary>
        /// DES 16进制加密
        /// </summary>
        /// <param name="encryptString"></param>
        /// <returns></returns>
        public static string DESEncrypt(string encryptString, string KEY, string IV,Encoding coder)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(KEY.Substring(0, 8));
                byte[] rgbIV = Encoding.UTF8.GetBytes(IV.Substring(0, 8));
                // Plaintext bytes come from coder rather than UTF-8, while key and IV stay UTF-8;
                // the result has two uppercase hex digits per byte, so one 8-byte block gives 16
                // characters.
                byte[] inputByteArray = coder.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                dCSP.Padding = PaddingMode.PKCS7;
                dCSP.Mode = CipherMode.ECB;
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                string hexResult = BitConverter.ToString(mStream.ToArray());
                hexResult = hexResult.Replace("-","");
                return hexResult;
            }
            catch (Exception)
            {
                return encryptString;
            }
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="decryptString"></param>
        /// <param name="KEY"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static string DESDecrypt(string decryptString, string KEY, string IV,Encoding coder)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(KEY.Substring(0, 8));
                byte[] rgbIV = Encoding.UTF8.GetBytes(IV.Substring(0, 8));
                // The cipher bytes are the string's own bytes under coder; input that is not
                // exactly the raw ciphertext in that encoding fails the block-length or padding
                // checks, and the input string is returned.
                byte[] inputByteArray = coder.GetBytes(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                DCSP.Mode = System.Security.Cryptography.CipherMode.ECB;
                DCSP.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                ICryptoTransform DESDecrypt = DCSP.CreateDecryptor(rgbKey, rgbIV);
                byte[] Text = DESDecrypt.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
                return coder.GetString(Text);
            }
            catch
            {
                return decryptString;
            }
        }
        public static string DESDecrypt(byte[] decryptString, string KEY, string IV, Encoding coder)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(KEY.Substring(0, 8));
                byte[] rgbIV = Encoding.UTF8.GetBytes(IV.Substring(0, 8));
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                DCSP.Mode = System.Security.Cryptography.CipherMode.ECB;
                DCSP.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                ICryptoTransform DESDecrypt = DCSP.CreateDecryptor(rgbKey, rgbIV);
                byte[] Text = DESDecrypt.TransformFinalBlock(decryptString, 0, decryptString.Length);
                return coder.GetString(Text);
            }
            catch
            {
                // On failure the input bytes are decoded as text with coder, treating them as
                // already plain.
                return coder.GetString( decryptString );
            }
        }
        public static string MD5_16(string decryptString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Takes hash bytes 4 through 11, the middle 8 of the 16 MD5 bytes, giving 16 uppercase
            // hex digits once dashes are removed.
            string sOutPut = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(decryptString)), 4, 8);
            sOutPut = sOutPut.Replace("-","");
            return sOutPut;
        }
        public static string MD5_32(string decryptString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Formats all 16 hash bytes, giving 32 uppercase hex digits.
            string sOutPut = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(decryptString)));
            sOutPut = sOutPut.Replace("-", "");
            return sOutPut;
        }
    }
}
