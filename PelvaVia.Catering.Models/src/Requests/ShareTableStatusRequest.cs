/*
 * Shared-table status request with blid, a type string and the client IP.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class ShareTableStatusRequest
    {
        public string blid { get; set; }
        public string type { get; set; }
        public string computerip { get; set; }
    }
}
