/*
 * Print request for a start and end date range at one client IP.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class printBRequest
    {
        public string startdate { get; set; }
        public string enddate { get; set; }
        public string computerip { get; set; }
    }
}
