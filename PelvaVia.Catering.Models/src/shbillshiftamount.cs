/*
 * Serializable record pairing a shift id with a pmid and an amount, each a pass-through property
 * over a private field.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shbillshiftamount
    {
        private string _shbillshiftamountno;
        private int? _ognid;
        private string _billshiftid;
        /// <summary>
        /// pmid is a nullable double here, while shbillpay declares pmid as int?, so moving a value
        /// from here to there needs an explicit cast.
        /// </summary>
        private double? _pmid;
        private double? _amount;

        /// <summary>
        /// shbillshiftamountno 
        /// </summary>
        public string shbillshiftamountno
        {
            set { _shbillshiftamountno = value; }
            get { return _shbillshiftamountno; }
        }
        /// <summary>
        /// ognid 
        /// </summary>
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        /// <summary>
        /// billshiftid 
        /// </summary>
        public string billshiftid
        {
            set { _billshiftid = value; }
            get { return _billshiftid; }
        }
        /// <summary>
        /// pmid 
        /// </summary>
        public double? pmid
        {
            set { _pmid = value; }
            get { return _pmid; }
        }
        /// <summary>
        /// amount 
        /// </summary>
        public double? amount
        {
            set { _amount = value; }
            get { return _amount; }
        }
    }
}
