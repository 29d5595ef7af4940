/*
 * Wraps a list of startdate values in a Common.ApiModel type; the dates stay unparsed strings.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class GetBillQueryStartdateModel : Common.ApiModel
    {
        public List<getBillQueryStartdate> list { get; set; }
    }
    public class getBillQueryStartdate
    {
        public string startdate { get; set; }
    }
}
