/*
 * Describes a reply as an ApiModel holding a list of detail rows, each tying a dish line to its
 * bill, table, waiter, counts, prices, times and remarks.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    public class getReportsDetailsModel : Common.ApiModel
    {
        public List<getReportsDetails> list { get; set; }
    }
    public class getReportsDetails
    {
        public string waiterepname { get; set; }

        public string billno { get; set; }

        public string tableno { get; set; }

        public string dishesno { get; set; }

        public string dishesname { get; set; }

        public double count { get; set; }

        public double price { get; set; }

        public double totalprice { get; set; }

        /// <summary>
        /// All time fields here are strings, not DateTime, so any parsing or ordering by time is
        /// left to the code that reads them.
        /// </summary>
        public string ordertime { get; set; }

        public string detailstatustime { get; set; }

        public string pretime { get; set; }

        public string backtime { get; set; }

        public string backremark { get; set; }

        public string epname { get; set; }

        public string remark { get; set; }

        public int isnoweighing { get; set; }

        public double czcount { get; set; }

        public double counta { get; set; }

        public double practiceamount { get; set; }

        public int invoiceflag { get; set; }

        /// <summary>
        /// ognid is a string here while Billpays holds ognid as an int, so values need converting
        /// when the two are matched.
        /// </summary>
        public string ognid { get; set; }

        public string billid { get; set; }
    }
}
