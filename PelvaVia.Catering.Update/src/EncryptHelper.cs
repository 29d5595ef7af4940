using System;
using System.Security.Cryptography;
using System.Text;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// DES for the password kept in the API's jdbc.properties (jdbc_password): Base64 of
    /// DES/ECB/PKCS5 (the Java "DES" default) over the UTF-8 text, under an 8-byte key.
    /// </summary>
    public static class EncryptHelper
    {
        /// <summary>
        /// Key shared with whatever writes jdbc.properties; the code names none, so this is a
        /// placeholder that both sides set alike.
        /// </summary>
        private const string DesKey = "CHANGEME";

        private static DESCryptoServiceProvider CreateDes()
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.UTF8.GetBytes(DesKey.Substring(0, 8));
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }

        /// <summary>
        /// DES解密Base64文本
        /// </summary>
        public static string DesDecrypt(string cipherText)
        {
            using (DESCryptoServiceProvider des = CreateDes())
            {
                byte[] input = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(input, 0, input.Length));
            }
        }
    }
}
