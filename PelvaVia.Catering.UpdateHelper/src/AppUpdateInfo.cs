using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UpdateHelper
{
    /// <summary>
    /// Serialized to JSON and passed to the updater, so renaming a property changes the data the
    /// updater receives.
    /// </summary>
    public class AppUpdateInfo: ICloneable
    {
        /// <summary>
        /// 产品类型
        /// </summary>
        public int ProductType { get; set; }
        /// <summary>
        /// 升级方法
        /// </summary>
        public int upgradeMethod { get; set; }
        /// <summary>
        /// 压缩包下载的url
        /// </summary>
        public string UpdateZipUrl { get; set; }
        /// <summary>
        /// api升级Url
        /// </summary>
        public string ApiUpgradeGetUrl { get; set; }
        /// <summary>
        /// 是否升级api
        /// </summary>
        public int IsUpgradeApi { get; set; }
        /// <summary>
        /// 是否为中心
        /// </summary>
        public int IsStation { get; set; }
        /// <summary>
        /// api 服务器IP
        /// </summary>
        public string ApiServerIP { get; set; }
        /// <summary>
        /// 本次升级描述
        /// </summary>
        public string UpdateDescription { get; set; }
        /// <summary>
        /// jdbc.properties文件的位置
        /// </summary>
        public string JdbcPropertiesFilePath { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 产品程序列表
        /// </summary>
        public List<AppInfo> AppList { get; set; }
        /// <summary>
        /// 当前压缩包的版本信息
        /// </summary>
        public string UpdateZipVersion { get; set; }
        public object Clone()
        {
            // MemberwiseClone copies the scalar fields and the list reference; the list is
            // replaced below so edits to the clone's apps do not reach the original.
            AppUpdateInfo au =(AppUpdateInfo) this.MemberwiseClone();
            // A null or empty AppList is left as the shared reference from MemberwiseClone, so an
            // empty list stays the same instance in both objects.
            if (this.AppList!=null&&this.AppList.Count>0)
            {
                List<AppInfo> newList = new List<AppInfo>();
                foreach (AppInfo ai in this.AppList)
                {
                    // Each AppInfo is cloned too, so the copy is deep down to the app level.
                    newList.Add((AppInfo) ai.Clone());
                }
                au.AppList = newList;
            }

            return au; 
        }
    }
}
