/*
 * Two-level API return: the outer ApiModel's list is itself an ApiModel whose content holds an
 * integer bizCode and a string bizMsg, so reaching them takes list.content.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class qrpayordercancelReturnsClass : PelvaVia.Catering.Models.Common.ApiModel
    {
        public QrPayOrderCancelReturns list { get; set; }
    }

    public class QrPayOrderCancelReturns : ApiModel
    {
        public QrPayOrderCancelReturnsContent content { get; set; }
    }

    public class QrPayOrderCancelReturnsContent
    {
        public int bizCode { get; set; }
        public string bizMsg { get; set; }
    }
}
