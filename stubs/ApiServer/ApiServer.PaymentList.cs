// Stand-in for the cloud server's payments kept on an open bill while it is being settled (the
// maker's server): "updatePaymentList" keeps the settle window's payment lines on the bill,
// "cancelPaymentList" takes the lines of the named payment methods off it (a member's own lines,
// memberPmidList, stay), "handleChangeAmount" keeps the small change wiped off it and
// "cancelYidingdeposit" drops the booking deposit (AddBookingDeposit) the bill was opened with; the
// bill read (getMenuByTable_v2, ApiServer.Table.cs) shows all three. Also the tip of a bill
// ("gratuity.save", Gratuities), and back-office settings no call sets: an operator's largest
// change ("maxChange", SetMaxChange: none set answers an empty list), the largest bill that may be
// let off ("validateFreeCharge", SetFreeChargeLimit: none set lets any off) and one of the payment
// methods of ApiServer.Sync.cs ("getPaymentByPmid").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private readonly Dictionary<string, JArray> billPayments = new Dictionary<string, JArray>();
        private readonly Dictionary<string, double> billChange = new Dictionary<string, double>();
        private readonly Dictionary<string, double> bookingDeposits = new Dictionary<string, double>();
        private readonly Dictionary<string, double> maxChanges = new Dictionary<string, double>();
        private double? freeChargeLimit;

        /// <summary>Tips given on bills: bill id → amount.</summary>
        public Dictionary<string, double> Gratuities { get; } = new Dictionary<string, double>();

        /// <summary>A deposit paid with booking resvOrder; the bill opened with the booking carries it.</summary>
        public void AddBookingDeposit(string resvOrder, double amount)
        {
            lock (sync)
                bookingDeposits[resvOrder] = amount;
        }

        /// <summary>The largest change operator epno may give.</summary>
        public void SetMaxChange(string epno, double amount)
        {
            lock (sync)
                maxChanges[epno] = amount;
        }

        /// <summary>The largest bill that may be let off.</summary>
        public void SetFreeChargeLimit(double amount)
        {
            lock (sync)
                freeChargeLimit = amount;
        }

        private StubBill OpenBill(JObject biz)
        {
            string billId = (string)biz["billId"] ?? (string)biz["billid"];
            return bills.Values.FirstOrDefault(b => b.BillId == billId);
        }

        /// <summary>The payment lines kept on an open bill.</summary>
        private JArray BillPayments(StubBill bill)
        {
            JArray lines;
            return billPayments.TryGetValue(bill.BillId, out lines) ? lines : new JArray();
        }

        private double BillChange(StubBill bill)
        {
            double change;
            return billChange.TryGetValue(bill.BillId, out change) ? change : 0;
        }

        private double BookingDeposit(StubBill bill)
        {
            double deposit;
            return bill.ResvOrder != null && bookingDeposits.TryGetValue(bill.ResvOrder, out deposit) ? deposit : 0;
        }

        void RegisterPaymentList()
        {
            Handle("updatePaymentList", biz =>
            {
                var bill = OpenBill(biz);
                if (bill == null)
                    return new { code = "2001", msg = "bill " + biz["billId"] + " is not open" };
                billPayments[bill.BillId] = biz["paymentlist"] as JArray ?? new JArray();
                return new { code = "0", msg = "" };
            });

            Handle("cancelPaymentList", biz =>
            {
                var bill = OpenBill(biz);
                if (bill == null)
                    return new { code = "2001", msg = "bill " + biz["billId"] + " is not open" };
                var pmids = (biz["pmidList"] as JArray ?? new JArray()).Select(p => (int)p).ToList();
                var memberPmids = (biz["memberPmidList"] as JArray ?? new JArray()).Select(p => (int)p).ToList();
                var lines = BillPayments(bill);
                // The settle window saves its lines (updatePaymentList) before it cancels a method it took off, so none may be left.
                lines.Where(p => pmids.Contains((int?)p["pmid"] ?? 0) && !memberPmids.Contains((int?)p["pmid"] ?? 0)).ToList().ForEach(p => p.Remove());
                return new { code = "0", msg = "" };
            });

            Handle("handleChangeAmount", biz =>
            {
                var bill = OpenBill(biz);
                if (bill == null)
                    return new { code = "2001", msg = "bill " + biz["billId"] + " is not open" };
                double change = (double?)biz["handleChangeAmount"] ?? 0;
                if (change < 0 || change > bill.Total)
                    return new { code = "4012", msg = "change " + change + " is not within the bill's " + bill.Total };
                billChange[bill.BillId] = change;
                return new { code = "0", msg = "" };
            });

            Handle("cancelYidingdeposit", biz =>
            {
                var bill = OpenBill(biz);
                if (bill == null)
                    return new { code = "2001", msg = "bill " + biz["billid"] + " is not open" };
                if (BookingDeposit(bill) <= 0)
                    return new { code = "4013", msg = "bill " + bill.BillId + " has no booking deposit" };
                bookingDeposits.Remove(bill.ResvOrder);
                return new { code = "0", msg = "", list = new double[0] };
            });

            Handle("gratuity.save", biz =>
            {
                string billId = (string)biz["billid"] ?? "";
                double tip = (double?)biz["gratuity"] ?? 0;
                if (!bills.Values.Any(b => b.BillId == billId) && !SettledBills().Any(s => s.BillId == billId))
                    return new { code = "2001", msg = "no bill " + billId };
                if (tip < 0)
                    return new { code = "4014", msg = "a tip must not be below 0" };
                Gratuities[billId] = tip;
                return new { code = "0", msg = "" };
            });

            Handle("maxChange", biz =>
            {
                string epno = (string)biz["epno"] ?? "";
                if (!users.ContainsKey(epno))
                    return new { code = "1003", msg = "no operator " + epno, list = new double[0] };
                double max;
                return new { code = "0", msg = "", list = maxChanges.TryGetValue(epno, out max) ? new[] { max } : new double[0] };
            });

            Handle("validateFreeCharge", biz =>
            {
                double price = (double?)biz["price"] ?? 0;
                if (freeChargeLimit.HasValue && price > freeChargeLimit.Value)
                    return new { code = "4015", msg = "a bill above " + freeChargeLimit.Value + " may not be let off" };
                return new { code = "0", msg = "" };
            });

            Handle("getPaymentByPmid", biz =>
            {
                var method = paymentMethods.FirstOrDefault(p => (int)p["pmid"] == ((int?)biz["pmid"] ?? 0));
                if (method == null)
                    return new { code = "4016", msg = "no payment method " + biz["pmid"], list = new JObject[0] };
                return new { code = "0", msg = "", list = new[] { method } };
            });
        }
    }
}
