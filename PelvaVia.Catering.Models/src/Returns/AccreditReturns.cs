/*
 * Response model holding a discount ceiling, single-item and whole-order give limits, and an
 * accredit number.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class AccreditReturns : ApiModel
    {
        public double discountceiling { get{return _discountceiling;}set { _discountceiling = value; } }
        /// <summary>
        /// Starts at 100 when no value is assigned.
        /// </summary>
        private double _discountceiling = 100;
        public double singlegivelimit { get; set; }
        public double ordergivelimit { get; set; }
        public string accreditNo { get; set; }
    }
}
