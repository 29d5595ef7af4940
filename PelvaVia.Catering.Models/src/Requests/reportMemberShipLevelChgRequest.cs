/*
 * Member level change report query. It has the same fields as the member payment query except
 * rechargetype, and its lists stay null until assigned.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Requests
{
    public class reportMemberShipLevelChgRequest
    {
        public int queryScope { get; set; }
        public int chgshift { get; set; }
        public string startdate { get; set; }
        public string enddate { get; set; }
        public List<string> epnoList { get; set; }
        public string memberno { get; set; }
        public string epno { get; set; }
        public List<int> pmids { get; set; }
        public string computerip { get; set; }

    }
   
}
