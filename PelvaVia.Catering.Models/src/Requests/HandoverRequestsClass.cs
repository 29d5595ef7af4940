/*
 * Shift handover request: employee number, shift id, client IP and a manager flag, plus the
 * checked amount for each payment method.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class HandoverRequestsClass
    {
        public string epno { get; set; }
        public string billshiftid { get; set; }
        public string computerip { get; set; }
        public int ismang { get; set; }
        /// <summary>
        /// paymentdetails is a field with no initializer, so it is null until a list is assigned.
        /// </summary>
        public List<paymentdetailsListItemForShiftPrint> paymentdetails;
    }
    public class paymentdetailsListItemForShiftPrint
    {
        public int pmid { get; set; }
        public double chackamount { get; set; }
        public int pmtype { get; set; }
    }
}
