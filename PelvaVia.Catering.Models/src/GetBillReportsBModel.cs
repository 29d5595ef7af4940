/*
 * Wraps a list of getBillReportsB rows in a Common.ApiModel type. Each row keeps ids, numbers and
 * pay fields as strings and five amounts as double; nothing here checks that totalprice relates to
 * price, consume or noconsume.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class GetBillReportsBModel : Common.ApiModel
    {
        public List<getBillReportsB> list { get; set; }
    }
    public class getBillReportsB
    {
        public string billid { get; set; }
        public string billno { get; set; }
        public string tableid { get; set; }
        public string tableno { get; set; }
        public double price { get; set; }
        public double totalprice { get; set; }
        public double consume { get; set; }
        public double noconsume { get; set; }
        public double excellent { get; set; }
        public string payname { get; set; }
        public string payptid { get; set; }
    }
}
