/*
 * Shift handover amounts response typed on HandoverModel, plus an integer nobillcount.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;

namespace PelvaVia.Catering.Models.Shifts
{
    public class BookAmountModel:ApiModel<HandoverModel>
    {
        public int nobillcount { get; set; }
    }

}
