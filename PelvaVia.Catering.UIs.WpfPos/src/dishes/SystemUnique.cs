using System;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 系统公用方法
    /// </summary>
    public static class SystemUnique
    {
        /// <summary>
        /// 两个时间相差的毫秒数，不分先后（防连击：本次点击时间与上次点击时间之差）
        /// </summary>
        /// <param name="dateBegin">开始时间</param>
        /// <param name="dateEnd">结束时间</param>
        /// <returns>毫秒数</returns>
        public static double ExecDateDiff(DateTime dateBegin, DateTime dateEnd)
        {
            return (dateBegin - dateEnd).Duration().TotalMilliseconds;
        }
    }
}
