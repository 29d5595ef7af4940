/*
 * Adds two string fields, action and retry_flag, to the ApiModel base type.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
   public class AliCancelTradeModel : ApiModel
    {
        public string action { get; set; }

        public string retry_flag { get; set; }
    }
}
