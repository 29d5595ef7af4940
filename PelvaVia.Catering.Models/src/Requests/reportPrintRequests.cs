/*
 * Printable report query. It filters by employees, shifts, ratings, dish number, id and mnemonic,
 * time range, bill ids and type, and categories, with flags for practice, recommend, package and
 * topping, the business type and the client IP.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class reportPrintRequests
    {
        /// <summary>
        /// Each List property starts null, so a filter left unassigned is sent as null rather than
        /// as an empty list.
        /// </summary>
        public List<int> epIds { get; set; }
        public List<int> openShifts { get; set; }
        public int committype { get; set; }
        public int type { get; set; }
        public List<int> rcids { get; set; }
        public string dishesno { get; set; }
        public int dishesid { get; set; }
        public string mnemonic { get; set; }
        public string starttime { get; set; }
        public string endtime { get; set; }
        public List<int> shifts { get; set; }
        public int shift { get; set; }
        public string epno { get; set; }
        /// <summary>
        /// printtype and computerip are the two fields this query adds to those of reportsRequests,
        /// and it lacks only dishesname.
        /// </summary>
        public int printtype { get; set; }
        public string computerip { get; set; }
        public List<int> blids { get; set; }
        public int billtype { get; set; }
        public List<int> cdids { get; set; }
        public int ispractice { get; set; }
        public int isrecommend { get; set; }
        public int ispackageflag { get; set; }
        public int querymode { get; set; }
        public int businesstype { get; set; }
        public List<int> practiceids { get; set; }
        public List<int> storecategoryids { get; set; }
        public int istopping { get; set; }
        public string backremark { get; set; }
        public string epnoKey { get; set; }
    }
}
