/*
 * User list query: pvno, a type code, a delete flag and kdstype.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class getUserListRequestsClass
    {
        public string pvno { get; set; }
        public int type { get; set; }
        public int deleteFlag { get; set; }
        public int kdstype { get; set; }
    }
}
