using System;
using System.IO;
using System.Text;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileUtil
    {
        public static bool FileIsExist(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// 读取文件内容 (UTF-8)
        /// </summary>
        public static string FileToString(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// 创建并写入文件: creates the folder when missing and replaces the file's text.
        /// </summary>
        public static void CreateAndWriteText(string path, string text)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        /// <summary>
        /// 删除本地账单 (现金零头): log\bill\{billNo}.bill under the program folder; a missing file or
        /// a delete error is ignored.
        /// </summary>
        public static void DeletePayment(string billNo)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + $"log\\bill\\{billNo}.bill";
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
            }
        }
    }
}
