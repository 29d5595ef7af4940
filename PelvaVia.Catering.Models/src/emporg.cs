/*
 * A serializable link record pairing an epid with an ognid. Both are int?, so either side can be
 * null, and nothing here checks that the ids exist.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class emporg
    {
        public emporg()
        { }
        #region Model
        private int? _epid;
        private int? _ognid;
        /// <summary>
        /// 员工编号
        /// </summary>
        public int? epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// 组织编号
        /// </summary>
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        #endregion Model

    }
}
