/*
 * A serializable link record pairing a pgid with a pvid, both int?. Each instance holds one pair,
 * and the class itself blocks neither null values nor duplicate pairs.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class groupprivilege
    {
        public groupprivilege()
        { }
        #region Model
        private int? _pgid;
        private int? _pvid;
        /// <summary>
        /// 权限组ID
        /// </summary>
        public int? pgid
        {
            set { _pgid = value; }
            get { return _pgid; }
        }
        /// <summary>
        /// 权限ID
        /// </summary>
        public int? pvid
        {
            set { _pvid = value; }
            get { return _pvid; }
        }
        #endregion Model

    }
}
