/*
 * Provides file logging and directory clean-up. WriteLog appends one line to an hourly text file
 * under log\yyyyMM\dd\ below the application base directory, creating the folders when needed.
 * DelectDir empties a folder. Both methods swallow every exception, so a logging or delete failure
 * never reaches the caller.
 */
using System;
using System.Reflection;
using System.Text;

namespace DbEngine
{
    public class WriteLogClass
    {
        /// <summary>
        /// 记录日志文件
        /// </summary>
        /// <param name="content">内容</param>
        public static void WriteLog(string module, string content)
        {
            // Nothing is written for null or empty content, even when a module name is given.
            if (string.IsNullOrEmpty(content)) return;
            try
            {
                // Each line reads "HH:mm:ss.fff version module content", where version is the
                // entry assembly's version, and ends in CRLF.
                string msg = Assembly.GetEntryAssembly().GetName().Version.ToString();
                content = string.Format("{0} {1} {2} {3}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), msg, module,
                    content);
                string path = AppDomain.CurrentDomain.BaseDirectory + "log\\" +
                              string.Format("{0}{1}\\{2}\\", DateTime.Now.Year,
                                  DateTime.Now.Month.ToString().PadLeft(2, '0'),
                                  DateTime.Now.Day.ToString().PadLeft(2, '0'));
                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
                // The file name carries the hour (yyyyMMddHH.txt), so a new file starts every hour
                // inside the day folder.
                path += string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));
                // Append creates the file if it is missing. FileShare.ReadWrite lets other threads
                // or processes keep the same log open while this write happens.
                using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Append,
                    System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite,
                    1024, false))
                {
                    byte[] bs = Encoding.UTF8.GetBytes(content);
                    fs.Write(bs, 0, bs.Length);
                    fs.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 删除文件夹目录及文件
        /// </summary>
        /// <param name="srcPath"></param>
        public static void DelectDir(string srcPath)
        {
            // Deletes everything inside srcPath but keeps srcPath itself. The first failure, such
            // as a locked file, stops the loop and leaves the remaining entries in place.
            try
            {
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(srcPath);
                System.IO.FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                foreach (System.IO.FileSystemInfo i in fileinfo)
                {
                    if (i is System.IO.DirectoryInfo) //判断是否文件夹 
                    {
                        System.IO.DirectoryInfo subdir = new System.IO.DirectoryInfo(i.FullName);
                        subdir.Delete(true); //删除子目录和文件
                    }
                    else
                    {
                        System.IO.File.Delete(i.FullName); //删除指定文件
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
