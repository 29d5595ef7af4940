/*
 * Takeout bill search by keyword, with codes for order source, order status and payment type.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TakeOutFoodgetBillClass
    {
        public string keyvalue { get; set; }
        public int orderSource { get; set; }
        public int orderStatus { get; set; }
        public int payType { get; set; }
    }
}
