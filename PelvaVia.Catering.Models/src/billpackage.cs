/*
 * An eight-value record linking the string billid and billdetailedid to an int? rcid and three
 * double? numbers. billpackageid is an int that starts at 0, and every other member starts null.
 * Properties store and return fields without checks.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billpackage:实体类
    /// </summary>
    [Serializable]
    public class billpackage
    {
        public billpackage()
        { }
        #region Model
        private int _billpackageid;
        private string _billid;
        private string _billdetailedid;
        private int? _rcid;
        /// <summary>
        /// fatherid is an int?, the same underlying type as billpackageid, so it can hold another
        /// instance's key, but nothing here checks that such an instance exists.
        /// </summary>
        private int? _fatherid;
        private double? _amount;
        private double? _amounta;
        /// <summary>
        /// percentage is a double? with no range check, so whether values look like 0.15 or 15
        /// depends entirely on the caller.
        /// </summary>
        private double? _percentage;
        public int billpackageid
        {
            set { _billpackageid = value; }
            get { return _billpackageid; }
        }
        public string billid
        {
            set { _billid = value; }
            get { return _billid; }
        }
        public string billdetailedid
        {
            set { _billdetailedid = value; }
            get { return _billdetailedid; }
        }
        public int? rcid
        {
            set { _rcid = value; }
            get { return _rcid; }
        }
        public int? fatherid
        {
            set { _fatherid = value; }
            get { return _fatherid; }
        }
        public double? amount
        {
            set { _amount = value; }
            get { return _amount; }
        }
        public double? amounta
        {
            set { _amounta = value; }
            get { return _amounta; }
        }
        public double? percentage
        {
            set { _percentage = value; }
            get { return _percentage; }
        }
        #endregion Model
    }
}
