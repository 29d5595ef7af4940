/*
 * Payment method list query filtered by one type string.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class getPaymentRequest
    {
        public string type { get; set; }
    }
}
