/*
 * Request carrying a type code, waiter, shift, date, amount, client IP, authorizing employee and
 * payment method id.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class RaiseBillClass
    {
        public int wmtype { get; set; }
        public string waiterepid { get; set; }
        public int payshift { get; set; }
        public string date { get; set; }
        public double amount { get; set; }
        public string computerip { get; set; }
        public string grantepno { get; set; }
        public int pmid { get; set; }
    }
}
