// Stand-in for the cloud server's bill report (the maker's server): "getBillReport" lists the
// bills it holds. Open bills (committype 2) come from the tables' open bills (ApiServer.Table.cs);
// settled bills (committype 1) from those the "checkOut" call settled, each kept with its request
// (table, payments), time and shift (ApiServer.Shift.cs), while it stays in PaidBills.
// A bill's takings are its payments less the change given back. History bills (type 3) are kept
// to the starttime..endtime range, the shift's bills (type 1) to the shift numbered "shift".
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        void RegisterReport()
        {
            Handle("getBillReport", biz =>
            {
                string tableNo = (string)biz["tableno"];
                if ((int?)biz["committype"] == 2)
                {
                    var open = bills.Values.Where(b => string.IsNullOrEmpty(tableNo) || b.TableNo == tableNo).Select(b => new
                    {
                        billid = b.BillId,
                        billno = b.BillNo,
                        tableno = b.TableNo,
                        price = b.Total,
                        consume = b.Total,
                        consumeamount = b.Total,
                        paymentList = new object[0]
                    });
                    return new { code = "0", msg = "", list = open.ToList() };
                }
                DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
                int type = (int?)biz["type"] ?? 0;
                if (type == 3 && (string.IsNullOrWhiteSpace((string)biz["starttime"]) || !Range(biz, "starttime", "endtime", out from, out to)))
                    return new { code = "5101", msg = "history bills need starttime and endtime, the first not after the second" };
                var list = SettledBills().Where(s => (string.IsNullOrEmpty(tableNo) || (string)s.CheckOut["tableno"] == tableNo)
                                                     && s.PaidAt >= from && s.PaidAt <= to
                                                     && (type != 1 || s.Shift != null && s.Shift.No == (int?)biz["shift"]))
                    .Select(s =>
                    {
                        var pays = s.Payments.Select(p => new
                        {
                            pmid = (int?)p["pmid"] ?? 0,
                            pmname = (string)p["pmname"],
                            price = Takings(p),
                            paymode = 1
                        }).ToList();
                        return new
                        {
                            billid = s.BillId,
                            billno = s.Bill.BillNo,
                            tableno = (string)s.CheckOut["tableno"],
                            price = s.Total,
                            consume = s.Total,
                            consumeamount = s.Total,
                            pmid = pays.Count > 0 ? pays[0].pmid : 0,
                            pmname = string.Join(",", pays.Select(p => p.pmname)),
                            payprice = Takings(s),
                            totalcollection = Takings(s),
                            paytime = s.PaidAt.ToString("yyyy-MM-dd HH:mm:ss"),
                            paymentList = pays
                        };
                    }).ToList();
                return new { code = "0", msg = "", list };
            });
        }

        private class StubSettled
        {
            public string BillId;
            public double Total;
            public JObject CheckOut;
            public DateTime PaidAt;
            public StubBill Bill;
            public StubShift Shift;
            /// <summary>The payment lines the checkout sent.</summary>
            public JArray Payments { get { return (JArray)CheckOut["paymentlist"] ?? new JArray(); } }
        }

        private readonly List<StubSettled> settled = new List<StubSettled>();

        /// <summary>Keeps a bill settled for total, among PaidBills and in the shift of the operator who settled it (or opened it).</summary>
        private void KeepSettled(StubBill bill, JObject checkOut, double total)
        {
            string epno = (string)checkOut["epno"] ?? bill.EpNo;
            bool fresh;
            PaidBills.Add(new KeyValuePair<string, double>(bill.BillId, total));
            settled.Add(new StubSettled
            {
                BillId = bill.BillId, Total = total, CheckOut = checkOut, PaidAt = DateTime.Now, Bill = bill,
                Shift = string.IsNullOrEmpty(epno) ? null : OpenShift(epno, out fresh)
            });
        }

        /// <summary>The settled bills still in PaidBills (a back checkout takes a bill out), in order.</summary>
        private List<StubSettled> SettledBills()
        {
            return settled.Where(s => PaidBills.Any(p => p.Key == s.BillId)).ToList();
        }

        /// <summary>The takings of a payment line: what was paid less the change given back.</summary>
        private static double Takings(JToken payment)
        {
            return ((double?)payment["price"] ?? 0) - ((double?)payment["changeamount"] ?? 0);
        }

        private static double Takings(StubSettled bill)
        {
            return Math.Round(bill.Payments.Sum(Takings), 2);
        }
    }
}
