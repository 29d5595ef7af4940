/*
 * Walks up from the application base directory a given number of levels and returns that path
 * without a trailing separator.
 */
using System;
using System.IO;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 目录工具
    /// </summary>
    public static class DirectoryUtil
    {
        /// <summary>
        /// 程序目录往上第 level 级的目录（不带结尾的分隔符）；0 为程序目录本身，到根目录为止。
        /// </summary>
        public static string GetAppParentPath(int level)
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
            // The walk stops at the root, so a level deeper than the path returns the root.
            for (int i = 0; i < level && dir.Parent != null; i++)
            {
                dir = dir.Parent;
            }
            // A root such as "C:\" comes back as "C:".
            return dir.FullName.TrimEnd('\\', '/');
        }
    }
}
