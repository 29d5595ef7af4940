/*
 * Holds eight values and has no key of its own. billorderid is a non-nullable int that starts at
 * 0, and nothing in this class stops two instances from carrying the same billorderid and
 * dishesid. All other members start null and are exposed through plain get/set properties.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billorderdetailed:实体类
    /// </summary>
    [Serializable]
    public class billorderdetailed
    {
        public billorderdetailed()
        { }
        #region Model
        /// <summary>
        /// billorderid has the same int type as on billorder, so the two compare directly; an unset
        /// value reads as 0.
        /// </summary>
        private int _billorderid;
        private int? _dishesid;
        private int? _packageflag;
        /// <summary>
        /// packagedetailedid is a string, while packageflag and packagezfflag are int? flags; the
        /// three are set independently.
        /// </summary>
        private string _packagedetailedid;
        private int? _packagezfflag;
        /// <summary>
        /// count is double?, so it accepts fractions and null like the count on billdetailedlist.
        /// </summary>
        private double? _count;
        private int? _dnid;
        private int? _practiceid;
        public int billorderid
        {
            set { _billorderid = value; }
            get { return _billorderid; }
        }
        public int? dishesid
        {
            set { _dishesid = value; }
            get { return _dishesid; }
        }
        public int? packageflag
        {
            set { _packageflag = value; }
            get { return _packageflag; }
        }
        public string packagedetailedid
        {
            set { _packagedetailedid = value; }
            get { return _packagedetailedid; }
        }
        public int? packagezfflag
        {
            set { _packagezfflag = value; }
            get { return _packagezfflag; }
        }
        public double? count
        {
            set { _count = value; }
            get { return _count; }
        }
        public int? dnid
        {
            set { _dnid = value; }
            get { return _dnid; }
        }
        public int? practiceid
        {
            set { _practiceid = value; }
            get { return _practiceid; }
        }
        #endregion Model

    }
}
