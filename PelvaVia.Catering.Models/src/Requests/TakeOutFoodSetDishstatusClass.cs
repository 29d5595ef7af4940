/*
 * Sets one takeout dish online or offline for a given store.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TakeOutFoodSetDishstatusClass
    {
        public string dishsno { get; set; }
        public int is_online { get; set; }
        public string store_id { get; set; }
    }
}
