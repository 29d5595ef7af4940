// Stand-in for the cloud server's bill report (the maker's server): "getBillReport" lists the
// bills it holds. Open bills (committype 2) come from the tables' open bills (ApiServer.Table.cs);
// settled bills (committype 1) from PaidBills, each joined with the "checkOut" call that settled
// it (its table, payments and timeStamp), since the checkout keeps only bill id and total.
// History bills (type 3) are kept to the starttime..endtime range.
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
                if ((int?)biz["type"] == 3)
                {
                    if (!DateTime.TryParse((string)biz["starttime"], out from) || !DateTime.TryParse((string)biz["endtime"], out to))
                        return new { code = "5101", msg = "history bills need starttime and endtime" };
                    if (((string)biz["endtime"]).Trim().Length <= 10)
                        to = to.AddDays(1).AddTicks(-1);
                    if (to < from)
                        return new { code = "5102", msg = "endtime is before starttime" };
                }
                var list = SettledBills().Where(s => (string.IsNullOrEmpty(tableNo) || (string)s.CheckOut["tableno"] == tableNo)
                                                     && s.PaidAt >= from && s.PaidAt <= to)
                    .Select(s =>
                    {
                        var pays = ((JArray)s.CheckOut["paymentlist"] ?? new JArray()).Select(p => new
                        {
                            pmid = (int?)p["pmid"] ?? 0,
                            pmname = (string)p["pmname"],
                            price = (double?)p["price"] ?? 0,
                            paymode = 1
                        }).ToList();
                        return new
                        {
                            billid = s.BillId,
                            tableno = (string)s.CheckOut["tableno"],
                            price = s.Total,
                            consume = s.Total,
                            consumeamount = s.Total,
                            pmid = pays.Count > 0 ? pays[0].pmid : 0,
                            pmname = string.Join(",", pays.Select(p => p.pmname)),
                            payprice = pays.Sum(p => p.price),
                            totalcollection = pays.Sum(p => p.price),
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
        }

        /// <summary>
        /// Each bill still in PaidBills, joined in order with the next "checkOut" call whose
        /// amount is its total and whose payments cover it (the calls the checkout accepted).
        /// </summary>
        private List<StubSettled> SettledBills()
        {
            var result = new List<StubSettled>();
            int next = 0;
            foreach (var call in Calls.Where(c => c.Key == "checkOut"))
            {
                if (next >= PaidBills.Count) break;
                string content, stamp;
                if (!call.Value.TryGetValue("bizContent", out content) || string.IsNullOrEmpty(content)) continue;
                var biz = JObject.Parse(content);
                double amount = (double?)biz["amount"] ?? 0;
                double paid = ((JArray)biz["paymentlist"] ?? new JArray()).Sum(p => (double?)p["price"] ?? 0);
                if (Math.Abs(amount - PaidBills[next].Value) > 0.005 || paid + 0.005 < amount) continue;
                long seconds;
                call.Value.TryGetValue("timeStamp", out stamp);
                result.Add(new StubSettled
                {
                    BillId = PaidBills[next].Key,
                    Total = PaidBills[next].Value,
                    CheckOut = biz,
                    // The POS's timeStamp counts local seconds from 1970-01-01 (044 WindowCommon).
                    PaidAt = long.TryParse(stamp, out seconds) ? new DateTime(1970, 1, 1).AddSeconds(seconds) : DateTime.MinValue
                });
                next++;
            }
            return result;
        }
    }
}
