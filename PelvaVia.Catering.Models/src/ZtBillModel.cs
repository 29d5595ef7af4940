/*
 * A paged ApiModel response: totalPage and currentPage frame the page, and list holds tables, each
 * with tableno, tablename, blid and its own list of bill records.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class ZtBillModel : ApiModel
    {
        public int totalPage { get; set; }

        public int currentPage { get; set; }

        public List<ZtBill> list { get; set; }
    }

    public class ZtBill
    {
        public string tableno { get; set; }

        public string tablename { get; set; }

        public int blid { get; set; }

        public List<bill> billlist { get; set; }
    }
}
