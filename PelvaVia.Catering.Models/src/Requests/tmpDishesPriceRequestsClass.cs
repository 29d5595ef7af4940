/*
 * Temporary dish price request keyed by the dish number.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class tmpDishesPriceRequestsClass
    {
        public string dishesno { get; set; }
    }
}
