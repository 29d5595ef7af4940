// Stand-in for the cloud server's back checkout (the maker's server): "counterCheckout" reopens a
// bill that "checkOut" settled (ApiServer.Table.cs keeps settled bills in PaidBills) and refuses a
// bill that is not settled. The checkout keeps no payments, so the reopened bill lists none to refund.
using System.Collections.Generic;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Reopened bills (bill id, reason), in order.</summary>
        public List<KeyValuePair<string, string>> ReopenedBills { get; } = new List<KeyValuePair<string, string>>();

        void RegisterBackCheckout()
        {
            Handle("counterCheckout", biz =>
            {
                string billId = (string)biz["billid"] ?? "";
                if (string.IsNullOrEmpty((string)biz["epno"]))
                    return new { code = "4021", msg = "no operator" };
                int paid = PaidBills.FindIndex(b => b.Key == billId);
                if (paid < 0)
                    return new { code = "4020", msg = "bill " + billId + " is not settled" };
                PaidBills.RemoveAt(paid);
                ReopenedBills.Add(new KeyValuePair<string, string>(billId, (string)biz["remark"]));
                return new { code = "0", msg = "", paymentlist = new object[0] };
            });
        }
    }
}
