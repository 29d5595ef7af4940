/*
 * Carries four values, two ids, a name and a price, with the same names and types as in
 * billdetailedlist. It adds dishesname, which that class lacks. As there, every property only
 * stores and returns its field, and all values start null.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billdetailedtmp:实体类
    /// </summary>
    [Serializable]
    public class billdetailedtmp
    {
        public billdetailedtmp()
        { }
        #region Model
        private string _billdetailedid;
        private int? _dishesid;
        private string _dishesname;
        /// <summary>
        /// price is double?, so a null price and a price of 0.0 remain distinguishable.
        /// </summary>
        private double? _price;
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
