/*
 * Wraps a CancelResult, a message string plus an integer result code, inside an ApiModel response.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class CancelResultModel: ApiModel
    {
        public CancelResult info { get; set; }
    }
    public class CancelResult {
        public string message { get; set; }
        public int result { get; set; }
    }
}
