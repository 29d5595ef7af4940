/*
 * Sets the weighed quantity czCount on one bill detail entry.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class weighingDishesRequestsClass
    {
        public double czCount { get; set; }
        public string billdetailedId { get; set; }
    }
}
