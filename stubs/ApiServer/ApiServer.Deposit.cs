// Stand-in for the cloud server's deposits (押金, the maker's server). A deposit is taken at the
// checkout of a bill the cashier marked for one (the settle window's deposit box sends
// "isNeedCafeterDeposit" 1, 0 unmarks it), from the payment line that carries it (pay_deposit 1,
// deposit_amount): see TakeDeposit, called by the checkout (ApiServer.Table.cs). "getCafeteriaDeposit" lists them (status 0 held, 2 refunded, 3
// forfeited), "isHandleCafeterDeposit" says whether one may still be handled,
// "handleCafeterDeposit" refunds (handleType 0) or forfeits (1) it, "recoverCafeteriaDepositStatus"
// puts a bill's handled deposits back to held (a mobile refund that failed), and
// "printCafeteriaDeposit" prints the slip of a deposit it holds (counted in DepositSlips).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubDeposit
        {
            public int Id, Status, Pmid, Pmtype;
            public string No, BillId, TableNo, Pmname, SerialNo, EpNo, HandledBy;
            public double Amount, Handled;
            public DateTime Time = DateTime.Now;
        }

        private readonly List<StubDeposit> deposits = new List<StubDeposit>();
        private readonly HashSet<string> depositBills = new HashSet<string>();

        /// <summary>Deposit number → slips printed.</summary>
        public Dictionary<string, int> DepositSlips { get; } = new Dictionary<string, int>();

        private void TakeDeposit(StubBill bill, JObject checkOut)
        {
            if (!depositBills.Remove(bill.BillId))
                return;
            var line = ((JArray)checkOut["paymentlist"] ?? new JArray()).FirstOrDefault(p => (int?)p["pay_deposit"] == 1 && ((double?)p["deposit_amount"] ?? 0) > 0);
            if (line == null)
                return;
            int id = deposits.Count + 1;
            deposits.Add(new StubDeposit
            {
                Id = id, No = "YJ" + id.ToString("0000"), BillId = bill.BillId, TableNo = bill.TableNo, EpNo = (string)checkOut["epno"],
                Amount = (double)line["deposit_amount"], Pmid = (int?)line["pmid"] ?? 0, Pmtype = (int?)line["pmtype"] ?? 0,
                Pmname = (string)line["pmname"], SerialNo = (string)line["serialno"]
            });
        }

        private StubDeposit FindDeposit(JObject biz)
        {
            return deposits.FirstOrDefault(d => d.Id == ((int?)biz["id"] ?? 0) || d.No == ((string)biz["depositNo"] ?? (string)biz["depositno"]));
        }

        void RegisterDeposit()
        {
            Handle("isNeedCafeterDeposit", biz =>
            {
                string billId = (string)biz["billid"];
                if (!bills.Values.Any(b => b.BillId == billId))
                    return new { code = "2001", msg = "bill " + billId + " is not open" };
                if ((int?)biz["isNeedDeposit"] == 1) depositBills.Add(billId); else depositBills.Remove(billId);
                return new { code = "0", msg = "" };
            });

            Handle("getCafeteriaDeposit", biz =>
            {
                DateTime from, to;
                if (!DateTime.TryParse((string)biz["startdate"], out from) || !DateTime.TryParse((string)biz["enddate"], out to))
                    return new { code = "7001", msg = "startdate and enddate are required" };
                int status = (int?)biz["status"] ?? -1, limit = (int?)biz["limit"] ?? 0, page = Math.Max(1, (int?)biz["page"] ?? 1);
                string no = (string)biz["depositno"], tableNo = (string)biz["tableno"];
                var found = deposits.Where(d => d.Time.Date >= from.Date && d.Time.Date <= to.Date && (status == -1 || d.Status == status)
                                                && ((int?)biz["ptid"] ?? -1) <= 0
                                                && (string.IsNullOrEmpty(no) && string.IsNullOrEmpty(tableNo) || d.No == no || d.TableNo == tableNo)).ToList();
                var shown = limit > 0 ? found.Skip((page - 1) * limit).Take(limit) : found;
                return new
                {
                    code = "0",
                    msg = found.Count == 0 ? "no deposit found" : "",
                    totalSize = found.Count,
                    totalPage = limit > 0 ? (found.Count + limit - 1) / limit : 1,
                    list = shown.Select(d => new
                    {
                        id = d.Id, depositno = d.No, billid = d.BillId, tableno = d.TableNo, tablename = TableName(d.TableNo),
                        deposit_amount = d.Amount, depositmoney = d.Amount, pmid = d.Pmid, pmname = d.Pmname, pmtype = d.Pmtype, merchant_order_num = d.SerialNo,
                        status = d.Status, datetime = d.Time.ToString("yyyy-MM-dd HH:mm:ss"), paydate = d.Time.ToString("yyyy-MM-dd"),
                        operator_epno = d.HandledBy ?? d.EpNo, operator_amount = d.Handled, payment_amount = d.Status == 2 ? d.Handled : 0, isCheckout = 1
                    }).ToList()
                };
            });

            Handle("isHandleCafeterDeposit", biz =>
            {
                var d = FindDeposit(biz);
                if (d == null || d.Status != 0)
                    return new { code = "7002", msg = "deposit " + biz["depositNo"] + (d == null ? " does not exist" : " is already handled") };
                return new { code = "0", msg = "" };
            });

            Handle("handleCafeterDeposit", biz =>
            {
                var d = FindDeposit(biz);
                int type = (int?)biz["handleType"] ?? -1;
                double amount = (double?)biz["operatorAmount"] ?? 0;
                if (d == null || d.Status != 0)
                    return new { code = "7002", msg = "deposit " + biz["depositno"] + (d == null ? " does not exist" : " is already handled") };
                if ((type != 0 && type != 1) || amount <= 0 || amount > d.Amount + 0.005)
                    return new { code = "7003", msg = "handleType must be 0 or 1 and the amount within " + d.Amount };
                d.Status = type == 0 ? 2 : 3;
                d.Handled = amount;
                d.HandledBy = (string)biz["operatorEpno"];
                return new { code = "0", msg = type == 0 ? "deposit refunded" : "deposit forfeited" };
            });

            Handle("recoverCafeteriaDepositStatus", biz =>
            {
                var handled = deposits.Where(d => d.BillId == (string)biz["billId"] && d.Status != 0).ToList();
                if (handled.Count == 0)
                    return new { code = "7004", msg = "bill " + biz["billId"] + " has no handled deposit" };
                handled.ForEach(d => { d.Status = 0; d.Handled = 0; d.HandledBy = null; });
                return new { code = "0", msg = "" };
            });

            Handle("printCafeteriaDeposit", biz =>
            {
                var d = FindDeposit(biz);
                if (d == null)
                    return new { code = "7002", msg = "deposit " + biz["id"] + " does not exist" };
                int printed;
                DepositSlips.TryGetValue(d.No, out printed);
                DepositSlips[d.No] = printed + 1;
                return new { code = "0", msg = "deposit slip " + d.No + " printed" };
            });
        }
    }
}
