// Stand-in for the cloud server's back checkout (the maker's server): "counterCheckout" reopens a
// bill that "checkOut" settled (kept with its checkout by KeepSettled, ApiServer.Report.cs) and
// answers the payments it was settled with, for the caller to refund; it refuses a bill that is not settled. "getBillName" gives the table names
// of the bills settled on a pay date that contain the typed text (042's search box).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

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
                var paid = SettledBills().FirstOrDefault(b => b.BillId == billId);
                if (paid == null)
                    return new { code = "4020", msg = "bill " + billId + " is not settled" };
                PaidBills.RemoveAll(b => b.Key == billId);
                ReopenedBills.Add(new KeyValuePair<string, string>(billId, (string)biz["remark"]));
                return new { code = "0", msg = "", paymentlist = paid.Payments };
            });

            Handle("getBillName", biz =>
            {
                DateTime day;
                if (!DateTime.TryParse((string)biz["paydate"], out day))
                    return new { code = "4022", msg = "paydate is required" };
                string text = (string)biz["tableName"] ?? "";
                var names = SettledBills().Where(b => b.PaidAt.Date == day.Date).Select(b => TableName(b.Bill.TableNo))
                    .Where(name => name.Contains(text)).Distinct().ToList();
                return new { code = "0", msg = "", list = names };
            });
        }
    }
}
