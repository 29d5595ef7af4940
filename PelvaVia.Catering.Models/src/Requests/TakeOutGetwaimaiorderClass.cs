/*
 * Takeout order fetch request with a store id and a limit count.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TakeOutGetwaimaiorderClass
    {
        public string store_id { get; set; }
        public int limit { get; set; }
    }
}
