/*
 * Takeout meal print request: order id, client IP, bill number and a type code.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TakeOutFoodPrintAMealbtnClass
    {
        public string orderid { get; set; }
        public string computerip { get; set; }
        public string billno { get; set; }
        public int type { get; set; }
    }
}
