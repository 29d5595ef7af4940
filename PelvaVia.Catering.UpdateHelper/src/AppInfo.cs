using System;

namespace PelvaVia.Catering.UpdateHelper
{
    /// <summary>
    /// Describes one program in an update package; cloned by AppUpdateInfo.Clone for each list
    /// entry.
    /// </summary>
    public class AppInfo: ICloneable
    {
        /// <summary>
        /// 显示名称
        /// </summary>
        public string AppDisplayName { get; set; }
        /// <summary>
        /// 程序名称
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// 服务进程名称
        /// </summary>
        public string ServiceName { get; set; }
        /// <summary>
        /// 程序位置，绝对路径
        /// </summary>
        public string AppDir { get; set; }
        /// <summary>
        /// 程序版本号
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// 程序类型 1 wpf,2 console
        /// </summary>
        public int AppType { get; set; }
        /// <summary>
        /// 是否随服务器自动启动 1 是 0 不是
        /// </summary>
        public int IsAutoStart { get; set; }
        /// <summary>
        /// Shallow copy is enough because every member is a string or int, so the clone shares no
        /// mutable state with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
