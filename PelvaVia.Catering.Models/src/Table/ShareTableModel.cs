/*
 * Share-table response extending ApiModel with a single RangeTableReturns payload in data.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Models.Table
{
    public class ShareTableModel  : ApiModel
    {
        public RangeTableReturns data { get; set; }
    }
}
