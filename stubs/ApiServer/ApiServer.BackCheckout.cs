// Stand-in for the cloud server's back checkout (the maker's server): "counterCheckout" reopens a
// bill that "checkOut" settled (ApiServer.Table.cs keeps settled bills in PaidBills, and hands each
// settled bill with its checkout to BillSettled) and answers the payments it was settled with, for
// the caller to refund; it refuses a bill that is not settled. "getBillName" gives the table names
// of the bills settled on a pay date that contain the typed text (042's search box).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubSettledBill
        {
            public string TableName;
            public JArray Payments;
            public DateTime PaidAt = DateTime.Now;
        }

        /// <summary>Bill id → the settled bill's table and payments.</summary>
        private readonly Dictionary<string, StubSettledBill> settledBills = new Dictionary<string, StubSettledBill>();

        /// <summary>Reopened bills (bill id, reason), in order.</summary>
        public List<KeyValuePair<string, string>> ReopenedBills { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>Called by "checkOut" once a bill is settled.</summary>
        private void BillSettled(StubBill bill, JObject checkOut)
        {
            string name;
            tables.TryGetValue(bill.TableNo, out name);
            settledBills[bill.BillId] = new StubSettledBill { TableName = name ?? bill.TableNo, Payments = checkOut["paymentlist"] as JArray ?? new JArray() };
            TakeDeposit(bill, checkOut);
        }

        void RegisterBackCheckout()
        {
            Handle("counterCheckout", biz =>
            {
                string billId = (string)biz["billid"] ?? "";
                if (string.IsNullOrEmpty((string)biz["epno"]))
                    return new { code = "4021", msg = "no operator" };
                int paid = PaidBills.FindIndex(b => b.Key == billId);
                StubSettledBill settled;
                if (paid < 0 || !settledBills.TryGetValue(billId, out settled))
                    return new { code = "4020", msg = "bill " + billId + " is not settled" };
                PaidBills.RemoveAt(paid);
                settledBills.Remove(billId);
                ReopenedBills.Add(new KeyValuePair<string, string>(billId, (string)biz["remark"]));
                return new { code = "0", msg = "", paymentlist = settled.Payments };
            });

            Handle("getBillName", biz =>
            {
                DateTime day;
                if (!DateTime.TryParse((string)biz["paydate"], out day))
                    return new { code = "4022", msg = "paydate is required" };
                string text = (string)biz["tableName"] ?? "";
                var names = settledBills.Values.Where(b => b.PaidAt.Date == day.Date && b.TableName.Contains(text)).Select(b => b.TableName).Distinct().ToList();
                return new { code = "0", msg = "", list = names };
            });
        }
    }
}
