/*
 * Takeout order action request: the order, the operation name, a reason, the client IP and the
 * external order id.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TakeOutOrderServiceClass
    {
        public string orderid { get; set; }
        public string operation { get; set; }
        public string reason { get; set; }
        public string computerip { get; set; }
        public string outorderid { get; set; }
    }
}
