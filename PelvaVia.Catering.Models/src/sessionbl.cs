/*
 * Serializable session row that ties a device number and a user login number to an optional time,
 * all through plain pass-through properties.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: session表</para>
    /// <para>Create Date: 2016/11/21 星期一 15:58:10</para>
    /// </summary>	
    [Serializable]
    public class sessionbl
    {
        private string _deviceno;
        /// <summary>
        /// 终端编号
        /// </summary>
        public string deviceno
        {
            get { return _deviceno; }
            set { _deviceno = value; }
        }
        private string _userno;
        /// <summary>
        /// 用户登录编号
        /// </summary>
        public string userno
        {
            get { return _userno; }
            set { _userno = value; }
        }
        /// <summary>
        /// Nullable, so a row can exist without a recorded time; code that compares these times
        /// must handle null first.
        /// </summary>
        private DateTime? _dltime;
        public DateTime? dltime
        {
            get { return _dltime; }
            set { _dltime = value; }
        }
    }
}
