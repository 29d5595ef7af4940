/*
 * Member top-up request. It carries the amounts paid and credited, the payment method and mode,
 * the member's identity, business and serial numbers, the shift, a remark, bonus coin and cash,
 * the operator, the salesperson and the client IP.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Requests
{
    public class MemberRechargeClass
    {
        public int isstorecard { get; set; }
        /// <summary>
        /// Any double left unset here is 0, and any string is null.
        /// </summary>
        public double amount { get; set; }
        public double sourceamount { get; set; }
        public double ratio { get; set; }
        public int pmid { get; set; }
        public int paymode { get; set; }
        public string memberno { get; set; }
        public string membername { get; set; }
        public string membertype { get; set; }
        public string businessno { get; set; }
        public string serialno { get; set; }
        public double payamount { get; set; }
        public string payuserid { get; set; }
        public int payshift { get; set; }
        public string chargeremark { get; set; }
        public double freecoin { get; set; }
        /// <summary>
        /// freecash and cashop are strings, while the other money fields are doubles, so these two
        /// are sent as text.
        /// </summary>
        public string freecash { get; set; }
        public string cashop { get; set; }
        public double coinop { get; set; }
        public double storeop { get; set; }
        public string epno { get; set; }
        public string computerip { get; set; }
        public double freecashmoney { get; set; }
        public string phone { get; set; }
        public double freemoney { get; set; }
        public string salespersonno { get; set; }
    }
}
