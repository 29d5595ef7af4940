/*
 * Member payment report query: scope and shift codes, a date range as strings, an employee list,
 * member and employee numbers, the recharge type, payment method ids and the client IP.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Requests
{
    public class reportMemberCityPaymentRequest
    {
        public int queryScope { get; set; }
        public int chgshift { get; set; }
        public string startdate { get; set; }
        public string enddate { get; set; }
        public List<string> epnoList { get; set; }
        public string memberno { get; set; }
        public string epno { get; set; }
        public int rechargetype { get; set; }
        public List<int> pmids { get; set; }
        public string computerip { get; set; }

    }
   
}
