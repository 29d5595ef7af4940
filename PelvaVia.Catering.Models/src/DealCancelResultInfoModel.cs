/*
 * Three-level response: ApiModel plus shop_id holds a DealCancelResultModel with errcode and
 * errmsg, which in turn holds a dealCancelResult carrying one string result.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class DealCancelResultInfoModel: ApiModel
    {
        public string shop_id { get; set; }

        public DealCancelResultModel list { get; set; }
    }
    public class DealCancelResultModel
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
        

        public dealCancelResult res { get; set; }
        
    }
    public class dealCancelResult {
        public string result { get; set; }

    }
}
