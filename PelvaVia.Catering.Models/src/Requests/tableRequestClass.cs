/*
 * Table status request with an int blid and an int table status.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class tableRequestClass
    {
        public int blid { get; set; }
        public int tablestatus { get; set; }
    }
}
