/*
 * Order status query keyed by a single order id.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class getOrderStatusRequestsClass
    {
        public string orderid { get; set; }
    }
}
