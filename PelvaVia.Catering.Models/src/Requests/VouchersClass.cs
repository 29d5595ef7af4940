/*
 * Voucher template row whose seven values, template_id through limitcou, are all public string
 * fields.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class VouchersClass
    {
        public string template_id;
        public string title;
        public string type;
        public string deno;
        public string failure_time;
        public string limitations;
        public string limitcou;
    }
}
