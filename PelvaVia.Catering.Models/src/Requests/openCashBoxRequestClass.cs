/*
 * Request to open the cash drawer for an employee at a client IP.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class openCashBoxRequestClass
    {
        public string epno;
        public string computerip;
    }
}
