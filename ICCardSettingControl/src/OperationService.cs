/*
 * Reads and writes appSettings keys in the running program's configuration file, which EditControl
 * uses to keep the reader settings between sessions.
 */
using System.Collections.Generic;
using System.Configuration;

namespace ICCardSettingControl
{
    class OperationService
    {
        #region 从appSetting中读取
        /// <summary>
        /// 从appSetting中读取System.Configuration.ConfigurationManager.AppSettings[Key]值，如果没有则用默认值。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetConfigValue(string key, string defaultValue)
        {
            // Any exception while reading the section also yields defaultValue.
            try
            {
                if (System.Configuration.ConfigurationManager.AppSettings[key] != null)
                {
                    return System.Configuration.ConfigurationManager.AppSettings[key].ToString();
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
        /// Opens the executable's configuration file on each call, replaces the key, saves the file
        /// and refreshes the cached section so that GetConfigValue sees the new value at once.
        /// Returns 1 on success and -1 if any step throws.
        /// </summary>
        public static int SetConfigValue(string key, string value)
        {
            try
            {
                //写入<add key="ClientId" value="6"></add>
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                // The existing entry is removed first so that the key ends up holding only the new
                // value.
                if (System.Configuration.ConfigurationManager.AppSettings[key] != null)
                {
                    config.AppSettings.Settings.Remove(key);
                }
                config.AppSettings.Settings.Add(key, value);
                config.Save();
                // Without this refresh, ConfigurationManager.AppSettings would keep returning the
                // values cached before the save.
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                return 1;
            }
            catch
            {
                return -1;
            }
        }
        #endregion
    }
}
