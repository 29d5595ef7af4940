/*
 * A serializable link record pairing epid with postid, both int?. It holds only the two ids, with
 * no check that they are set or exist.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class eppost
    {
        public eppost()
        { }
        #region Model
        private int? _epid;
        private int? _postid;
        /// <summary>
        /// 员工编号
        /// </summary>
        public int? epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// 职务编号
        /// </summary>
        public int? postid
        {
            set { _postid = value; }
            get { return _postid; }
        }
        #endregion Model

    }
}
