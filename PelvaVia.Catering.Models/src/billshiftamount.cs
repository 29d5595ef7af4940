/*
 * Serializable amount per shift and pmid, keyed by a string billshiftid.
 */
using System;
namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billshiftamount
    {
        private string _billshiftid;
        public string billshiftid
        {
            get { return _billshiftid; }
            set { _billshiftid = value; }
        }

        /// <summary>
        /// pmid is double? here, whereas billpay declares pmid as int?, so joining the two needs a
        /// conversion.
        /// </summary>
        private double? _pmid;
        public double? pmid
        {
            get { return _pmid; }
            set { _pmid = value; }
        }

        private double? _amount;
        public double? amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
    }
}
