/*
 * Ties a discount reason and a double discount to one bill detail id.
 */
namespace PelvaVia.Catering.Models
{
    public class DiscountReasonClass
    {
        public string discountreason { get; set; }
        public string billdetailedId { get; set; }
        public double discount { get; set; }
    }
}
