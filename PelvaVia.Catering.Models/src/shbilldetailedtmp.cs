/*
 * Holds a small shbilldetailedtmp row, with a key string, the int? ognid and dishesid, the
 * billdetailedid string, a dish name and a double? price, each read and written straight through
 * its private field. Because dishesname is stored here beside dishesid, the two can disagree;
 * nothing in the class keeps them consistent.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbilldetailedtmp
    {
        public shbilldetailedtmp()
        { }
        #region Model
        private string _shbilldetailedtmpno;
        private int? _ognid;
        private string _billdetailedid;
        private int? _dishesid;
        private string _dishesname;
        private double? _price;
        public string shbilldetailedtmpno
        {
            set { _shbilldetailedtmpno = value; }
            get { return _shbilldetailedtmpno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public string billdetailedid
        {
            set { _billdetailedid = value; }
            get { return _billdetailedid; }
        }
        public int? dishesid
        {
            set { _dishesid = value; }
            get { return _dishesid; }
        }
        public string dishesname
        {
            set { _dishesname = value; }
            get { return _dishesname; }
        }
        public double? price
        {
            set { _price = value; }
            get { return _price; }
        }
        #endregion Model

    }
}
