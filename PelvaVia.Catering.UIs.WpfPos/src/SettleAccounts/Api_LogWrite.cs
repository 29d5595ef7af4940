/*
 * Appends one timestamped line per call to an hourly text file under the application folder, for
 * every method of the Api partial class. WriteLogForPay forwards to the same writer.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using PelvaVia.Catering.Commons;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public static partial class Api
    {
        #region 写日志
        public static void WriteLog(string module, string content)
        {
            // Empty or null content writes nothing, not even a header line.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            try
            {
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The line holds the time with milliseconds, the assembly version and the login
                // number, then the module with the content attached directly after it, ending in
                // CRLF.
                content = string.Format("{0} {1} {2} {3}{4}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), version, Public.LoginNo, module, content);
                // The path is log\yyyyMM\dd\ under the base directory, with a file per hour. For
                // example, month 7, day 3, hour 14 gives folder ...07\03\ and a file name ending
                // in 070314.txt.
                string path = AppDomain.CurrentDomain.BaseDirectory + "log\\" + string.Format("{0}{1}\\{2}\\",
                    DateTime.Now.Year, DateTime.Now.Month.ToString().PadLeft(2, '0'), DateTime.Now.Day.ToString().PadLeft(2, '0'));
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                path += string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));
                // Append mode with FileShare.ReadWrite lets the file stay open elsewhere while
                // this line is added. Any failure is swallowed, so logging never throws into
                // checkout code.
                using (FileStream fss = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1024, false))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(content);
                    fss.Write(bytes, 0, bytes.Length);
                    fss.Close();
                }
            }
            catch
            {
            }
        }

        public static void WriteLogForPay(string module, string content)
        {
            WriteLog(module, content);
        }
        #endregion
    }
}
