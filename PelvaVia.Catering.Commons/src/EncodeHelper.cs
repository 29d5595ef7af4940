using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 加解密: the DES format of the POS's data files (Pos.dat, SiteIp.dat, ServerIP.dat, the
    /// terminal's files) and the MD5 used to see whether downloaded lists changed.
    /// DES: key and IV are the first 8 bytes of the key (ASCII), CBC, PKCS7; the cipher text is
    /// Base64.
    /// </summary>
    public static class EncodeHelper
    {
        private const string DefaultKey = "CHANGEME";

        public static string DesEncrypt(string text)
        {
            return DesEncrypt(text, DefaultKey);
        }

        public static string DesEncrypt(string text, string key)
        {
            using (DESCryptoServiceProvider des = CreateDes(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string DesDecrypt(string text)
        {
            return DesDecrypt(text, DefaultKey);
        }

        /// <summary>
        /// Throws on text that is not DES cipher text of this key.
        /// </summary>
        public static string DesDecrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text.Trim());
            using (DESCryptoServiceProvider des = CreateDes(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static DESCryptoServiceProvider CreateDes(string key)
        {
            byte[] keyBytes = Encoding.ASCII.GetBytes(key.PadRight(8).Substring(0, 8));
            return new DESCryptoServiceProvider { Key = keyBytes, IV = keyBytes, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 };
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string MD5EncryptHashHex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Base64 of UTF-8 text (the inner layer of the POS data files).
    /// </summary>
    public static class Base64Util
    {
        public static string Encrypt(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
