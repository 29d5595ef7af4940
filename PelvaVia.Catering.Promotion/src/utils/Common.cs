using System;

namespace PelvaVia.Catering.Promotion.utils
{
    /// <summary>
    /// 公共工具类
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 生成UUID
        /// </summary>
        /// <returns></returns>
        public static String getUUID() {
            // The "N" format is 32 hex digits without dashes, so it contains no "|" and the prefix
            // split stays unambiguous.
            return Guid.NewGuid().ToString("N");
        }
    }
}
