/*
 * Reads and writes appSettings entries in the configuration file of the running executable, hiding
 * every exception: GetConfigValue falls back to the given default and SetConfigValue reports 1 for
 * success or -1 for failure. EditControl and MainControl use it to save and restore the five
 * intelligenceType keys.
 */
using System.Collections.Generic;
using System.Configuration;

namespace FensaZo
{
    /// <summary>
    /// 配置项封装
    /// </summary>
    class OperationService
    {
        /// <summary>
        /// 根据key 获取 对应的value, 如果没有该key 或者报异常，则返回 defaultValue 的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetConfigValue(string key, string defaultValue)
        {
            try
            {
                // A key that exists with an empty value returns the empty string, not the default.
                if (ConfigurationManager.AppSettings[key] != null)
                {
                    return ConfigurationManager.AppSettings[key].ToString();
                }
                else
                {
                    return defaultValue;
                }
            }
            catch
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 新增 或者修改一项配置
        /// </summary>
        /// <param name="key">要修改的key</param>
        /// <param name="value">key 对应的value</param>
        public static int SetConfigValue(string key, string value)
        {
            try
            {
                // The change is written to the executable's configuration file on disk;
                // RefreshSection afterwards makes later AppSettings reads, including
                // GetConfigValue, see the new value.
                var cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                if (ConfigurationManager.AppSettings[key] != null)
                {
                    // The key is removed first and then added, so it ends up holding only the new
                    // value.
                    cfa.AppSettings.Settings.Remove(key);
                }
                cfa.AppSettings.Settings.Add(key, value);
                cfa.Save();
                ConfigurationManager.RefreshSection("appSettings");
                return 1;
            }
            catch
            {
                // Any failure, such as an unwritable file, is reported only through the -1 return.
                return -1;//修改异常
            }
        }
    }
}
