/*
 * Finds the MySQL configuration file through the service entries in the registry, and reads or
 * writes single values with the Win32 profile functions. Each read or write calls getIniPath
 * again, so the registry is scanned on every call. When no service matches, the path is an empty
 * string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// Reads and writes the store server's MySQL my.ini (Windows profile API). The file is the one
    /// named by --defaults-file in the MySQL service's command line.
    /// </summary>
    public static class IniFileUtil
    {
        /// <summary>
        /// CharSet.Unicode binds the wide-character versions of the profile functions.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// my.ini路径：MySQL服务命令行里的 --defaults-file，否则为mysqld.exe上一级目录下的my.ini
        /// </summary>
        public static string getIniPath()
        {
            // Looks through every service key under HKLM\SYSTEM\CurrentControlSet\Services.
            using (RegistryKey services = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services"))
            {
                foreach (string name in services.GetSubKeyNames())
                {
                    // The first service whose key name starts with MySQL (in any case) and whose
                    // ImagePath contains mysqld decides the path; the remaining services are not
                    // looked at.
                    if (!name.StartsWith("MySQL", StringComparison.OrdinalIgnoreCase))
                        continue;
                    using (RegistryKey service = services.OpenSubKey(name))
                    {
                        string imagePath = service?.GetValue("ImagePath") as string;
                        if (string.IsNullOrEmpty(imagePath) || imagePath.IndexOf("mysqld", StringComparison.OrdinalIgnoreCase) < 0)
                            continue;
                        const string option = "--defaults-file=";
                        int i = imagePath.IndexOf(option, StringComparison.OrdinalIgnoreCase);
                        if (i >= 0)
                        {
                            string rest = imagePath.Substring(i + option.Length).TrimStart();
                            // A quoted value runs to the next quote, otherwise to the first space.
                            // For example, --defaults-file="C:\My SQL\my.ini" gives C:\My
                            // SQL\my.ini.
                            return rest.StartsWith("\"") ? rest.Substring(1, rest.IndexOf('"', 1) - 1) : rest.Split(' ')[0];
                        }
                        string exe = imagePath.StartsWith("\"") ? imagePath.Substring(1, imagePath.IndexOf('"', 1) - 1) : imagePath.Split(' ')[0];
                        // Without the option, the exe path is taken and the folder two levels up
                        // is used. For example, C:\mysql\bin\mysqld.exe gives C:\mysql\my.ini.
                        return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(exe)), "my.ini");
                    }
                }
            }
            // No matching MySQL service was found.
            return string.Empty;
        }

        /// <summary>
        /// 读取my.ini的值，没有时返回空串
        /// </summary>
        public static string ReadIniValue(string section, string key)
        {
            // The buffer holds 1024 characters. The empty default makes a missing section or key
            // come back as "".
            StringBuilder value = new StringBuilder(1024);
            GetPrivateProfileString(section, key, string.Empty, value, value.Capacity, getIniPath());
            return value.ToString();
        }

        /// <summary>
        /// 写入my.ini的值
        /// </summary>
        public static void WriteIniValue(string section, string key, string value)
        {
            // The API reports failure through its return value, which is turned into an
            // IOException here so callers can catch it.
            if (!WritePrivateProfileString(section, key, value, getIniPath()))
            {
                throw new IOException(string.Format("写入my.ini失败：[{0}] {1}", section, key));
            }
        }
    }
}
