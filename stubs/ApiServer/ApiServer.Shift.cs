// Stand-in for the cloud server's cashier shifts (the maker's server). An operator works in a shift
// (billshiftid, numbered by "shift") opened at his login or first checkout and closed by the
// hand-over ("shiftPayment"), which opens his next one. A shift's book amounts ("getBookAmount")
// are the takings of the bills settled in it (ApiServer.Report.cs: payments less the change given
// back; table and fast-food checkouts alike) and of the member charges committed in it, less the
// large sums taken out of the drawer and plus the standby cash put in
// ("addWithDrawMoney", wmtype 1 and 2). Also the drawer ("openCashBox"), the work type of a shift
// ("updateBillShiftShifttype"), the manager's check of the day ("getManagerInspect"), a shift's
// figures ("getShiftPaymentInfo") and the shift prints, kept in Printouts (ApiServer.Reprint.cs).
// The day's and a shift's figures count the member charges committed in its shifts as recharge
// (a shift's total received counts them too, as the hand-over does), those refunded since as
// cancelrecharge. The day's booktotalamount is its booking amount (the window's "预订金额", the
// model's table-booking fee): the booking deposits held (AddBookingDeposit, ApiServer.PaymentList.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubShift
        {
            public string Id, EpNo;
            public int No, Stid;
            public DateTime Opened, PayDate;
            public DateTime? Closed;
            public JToken Counted;
            /// <summary>The "addWithDrawMoney" requests of the shift.</summary>
            public List<JObject> Drawer = new List<JObject>();
        }

        private readonly List<StubShift> shifts = new List<StubShift>();

        /// <summary>The operator's open shift; a new one (fresh) when he has none.</summary>
        private StubShift OpenShift(string epno, out bool fresh)
        {
            var shift = shifts.FirstOrDefault(s => s.EpNo == epno && s.Closed == null);
            fresh = shift == null;
            if (fresh)
                shifts.Add(shift = new StubShift { No = shifts.Count + 1, Id = "BS" + (shifts.Count + 1), EpNo = epno, Opened = DateTime.Now, PayDate = DateTime.Today });
            return shift;
        }

        private StubShift FindShift(JObject biz)
        {
            return shifts.FirstOrDefault(s => s.Id == (string)biz["billshiftid"]);
        }

        private static string Money(double value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero).ToString("0.00");
        }

        /// <summary>The settled bills' takings by payment method, with the drawer's sums taken out (wmtype 1) and put in (2).</summary>
        private List<HandoverRow> Book(IEnumerable<StubSettled> paid, IEnumerable<JObject> drawer, IEnumerable<StubCharge> charged = null)
        {
            var rows = new List<HandoverRow>();
            Func<int, HandoverRow> row = pmid =>
            {
                var r = rows.FirstOrDefault(x => x.pmid == pmid);
                if (r == null) rows.Add(r = new HandoverRow { pmid = pmid });
                return r;
            };
            foreach (var p in paid.SelectMany(s => s.Payments))
            {
                var r = row((int?)p["pmid"] ?? 0);
                r.pmname = r.pmname ?? (string)p["pmname"];
                r.pmtype = (int?)p["pmtype"] ?? 0;
                r.amount += Takings(p);
            }
            foreach (var c in charged ?? new StubCharge[0])
            {
                var r = row(c.Pmid);
                var method = paymentMethods.FirstOrDefault(p => (int)p["pmid"] == c.Pmid) ?? new JObject();
                r.pmname = r.pmname ?? (string)method["pmname"];
                r.pmtype = r.pmtype != 0 ? r.pmtype : (int?)method["pmtype"] ?? 0;
                r.amount += c.Amount;
            }
            foreach (var d in drawer)
                row((int?)d["pmid"] ?? 0).amount += ((int?)d["wmtype"] == 1 ? -1 : 1) * ((double?)d["amount"] ?? 0);
            rows.ForEach(r => r.amount = Math.Round(r.amount, 2));
            return rows;
        }

        /// <summary>A row of the hand-over (the POS's HandoverModel); every payment method is to be counted.</summary>
        private class HandoverRow
        {
            public int pmid, pmtype, ismustinput = 1;
            public string pmname;
            public double amount;
        }

        private List<StubSettled> SettledIn(StubShift shift)
        {
            return SettledBills().Where(s => s.Shift == shift).ToList();
        }

        /// <summary>The member charges committed in the shift (a refunded one no longer counts).</summary>
        private List<StubCharge> ChargesIn(StubShift shift)
        {
            return charges.Values.Where(c => c.Shift == shift && c.State == "committed").ToList();
        }

        /// <summary>The member charges committed in the shift and refunded since.</summary>
        private List<StubCharge> RefundedIn(StubShift shift)
        {
            return charges.Values.Where(c => c.Shift == shift && c.State == "refunded").ToList();
        }

        void RegisterShift()
        {
            Handle("openCashBox", biz =>
            {
                if (!users.ContainsKey((string)biz["epno"] ?? ""))
                    return new { code = "1003", msg = "no operator " + biz["epno"] };
                return new { code = "0", msg = "" };
            });

            // A sum taken out of the drawer (wmtype 1) or standby cash put in (2), in the shift numbered payshift.
            Handle("addWithDrawMoney", biz =>
            {
                var shift = shifts.FirstOrDefault(s => s.No == ((int?)biz["payshift"] ?? 0) && s.Closed == null);
                if (shift == null)
                    return new { code = "1501", msg = "shift " + biz["payshift"] + " is not open" };
                if (((double?)biz["amount"] ?? 0) <= 0)
                    return new { code = "1505", msg = "amount must be above 0" };
                shift.Drawer.Add(biz);
                return new { code = "0", msg = "recorded " + Money((double)biz["amount"]) };
            });

            Handle("getBookAmount", biz =>
            {
                var shift = FindShift(biz);
                if (shift == null || shift.EpNo != (string)biz["epno"])
                    return new { code = "1501", msg = "no shift " + biz["billshiftid"] + " of " + biz["epno"] };
                return new
                {
                    code = "0",
                    msg = "",
                    nobillcount = shift.Closed == null ? bills.Values.Count(b => b.EpNo == shift.EpNo) : 0,
                    list = Book(SettledIn(shift), shift.Drawer, ChargesIn(shift))
                };
            });

            // The hand-over: closes the shift with the counted amounts and answers the operator's next shift.
            Handle("shiftPayment", biz =>
            {
                var shift = FindShift(biz);
                if (shift == null || shift.Closed != null || shift.EpNo != (string)biz["epno"])
                    return new { code = "1501", msg = "no open shift " + biz["billshiftid"] + " of " + biz["epno"] };
                shift.Closed = DateTime.Now;
                shift.Counted = biz["paymentdetails"];
                bool fresh;
                var next = OpenShift(shift.EpNo, out fresh);
                return new { code = "0", msg = "", list = new[] { new { billshiftid = next.Id, shift = next.No.ToString(), type = 1, paydate = next.PayDate, dayvalue = next.PayDate } } };
            });

            Handle("updateBillShiftShifttype", biz =>
            {
                var shift = FindShift(biz);
                int stid = (int?)biz["stid"] ?? 0;
                if (shift == null || shift.Closed != null)
                    return new { code = "1501", msg = "no open shift " + biz["billshiftid"] };
                if (stid < 1 || stid > 3)
                    return new { code = "1506", msg = "work type must be 1, 2 or 3" };
                shift.Stid = stid;
                return new { code = "0", msg = "" };
            });

            // The day's shifts and business (todaybusinessmsgwindow).
            Handle("getManagerInspect", biz =>
            {
                var today = SettledBills().Where(s => s.PaidAt.Date == DateTime.Today).ToList();
                double consume = today.Sum(s => s.Total), taken = today.Sum(Takings), openTotal = bills.Values.Sum(b => b.Total);
                int guests = today.Sum(s => s.Bill.Member);
                var day = shifts.Where(s => s.Closed == null || s.Closed.Value.Date == DateTime.Today).ToList();
                var charged = day.SelectMany(ChargesIn).ToList();
                var bsb = new
                {
                    members = guests + bills.Values.Sum(b => b.Member),
                    paymembers = guests,
                    paytables = today.Count,
                    opentables = today.Count + bills.Count,
                    closetables = today.Count,
                    totalconsumes = Money(consume + openTotal),
                    dailytotalconsumes = Money(consume + openTotal),
                    outstandingtables = bills.Count,
                    outstandingamounts = Money(openTotal),
                    payamounts = Money(taken),
                    totalamount = Money(taken),
                    excellent = Money(consume - today.Sum(s => (double?)s.CheckOut["amount"] ?? 0)),
                    memberavg = Money(guests == 0 ? 0 : consume / guests),
                    tableavg = Money(today.Count == 0 ? 0 : consume / today.Count),
                    recharge = Money(charged.Sum(c => c.Amount)),
                    cancelrecharge = Money(day.SelectMany(RefundedIn).Sum(c => c.Amount)),
                    booktotalamount = Money(bookingDeposits.Values.Sum()),
                    billpayList = Book(today, new JObject[0]).Select(r => new { r.pmname, amount = Money(r.amount), colortype = 0 }).ToList()
                };
                var mibList = day.Select(s => new
                {
                    epno = s.EpNo,
                    epname = users.ContainsKey(s.EpNo ?? "") ? users[s.EpNo].Name : "",
                    shift = s.No,
                    active = s.Closed == null ? 1 : 0,
                    intime = s.Opened.ToString("yyyy-MM-dd HH:mm:ss"),
                    outtime = s.Closed == null ? "" : s.Closed.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                    billshiftid = s.Id,
                    datatype = s.Closed == null ? 1 : 3
                }).ToList();
                return new { code = "0", msg = "", list = new[] { new { mibList, bsb } } };
            });

            Handle("getShiftPaymentInfo", biz =>
            {
                var shift = FindShift(biz);
                if (shift == null || shift.EpNo != (string)biz["epno"])
                    return new { code = "1501", msg = "no shift " + biz["billshiftid"] + " of " + biz["epno"] };
                var paid = SettledIn(shift);
                var charged = ChargesIn(shift);
                var refunded = RefundedIn(shift);
                double consume = paid.Sum(s => s.Total), taken = paid.Sum(Takings), chargeTakings = charged.Sum(c => c.Amount);
                int guests = paid.Sum(s => s.Bill.Member);
                Func<int, IEnumerable<double>> drawer = type => shift.Drawer.Where(d => (int?)d["wmtype"] == type).Select(d => (double?)d["amount"] ?? 0);
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            opentables = paid.Count + (shift.Closed == null ? bills.Values.Count(b => b.EpNo == shift.EpNo) : 0),
                            members = guests,
                            billcounts = paid.Count,
                            consumes = Money(consume),
                            totalconsumes = Money(consume),
                            payliness = paid.Sum(s => s.Payments.Count),
                            takelarges = Money(drawer(1).Sum()),
                            takelargecounts = drawer(1).Count(),
                            pettycashs = Money(drawer(2).Sum()),
                            recharge = Money(chargeTakings),
                            rechargecount = charged.Count,
                            cancelrecharge = Money(refunded.Sum(c => c.Amount)),
                            cancelrechargecount = refunded.Count,
                            memberavg = Money(guests == 0 ? 0 : consume / guests),
                            tableavg = Money(paid.Count == 0 ? 0 : consume / paid.Count),
                            memberpayavg = Money(guests == 0 ? 0 : taken / guests),
                            tablepayavg = Money(paid.Count == 0 ? 0 : taken / paid.Count),
                            totalgathering = Money(taken + chargeTakings),
                            excellent = Money(consume - paid.Sum(s => (double?)s.CheckOut["amount"] ?? 0)),
                            totalamount = Money(taken + chargeTakings),
                            payList = Book(paid, new JObject[0], charged).Select(r => new { r.pmname, amount = Money(r.amount) }).ToList(),
                            excList = new object[0]
                        }
                    }
                };
            });

            // The shift bill of a hand-over: its book amounts beside the amounts counted.
            Handle("billShiftPrint", biz =>
            {
                var shift = FindShift(biz);
                if (shift == null)
                    return new { code = "1501", msg = "no shift " + biz["billshiftid"] };
                Printouts.Add(new JObject
                {
                    ["kind"] = "billShiftPrint", ["station"] = biz["computerip"], ["billshiftid"] = shift.Id, ["epno"] = shift.EpNo,
                    ["book"] = JArray.FromObject(Book(SettledIn(shift), shift.Drawer, ChargesIn(shift))), ["counted"] = biz["paymentdetails"] ?? shift.Counted
                });
                return new { code = "0", msg = "" };
            });

            // The summary of the operator's shifts of the day.
            Handle("printerShiftSummary", biz =>
            {
                var mine = shifts.Where(s => s.EpNo == (string)biz["epno"] && (s.Closed == null || s.Closed.Value.Date == DateTime.Today)).ToList();
                if (mine.Count == 0)
                    return new { code = "1501", msg = "no shift of " + biz["epno"] + " today" };
                var paid = SettledBills().Where(s => mine.Contains(s.Shift)).ToList();
                Printouts.Add(new JObject
                {
                    ["kind"] = "printerShiftSummary", ["station"] = biz["computerip"], ["epno"] = biz["epno"],
                    ["shifts"] = new JArray(mine.Select(s => s.Id)), ["book"] = JArray.FromObject(Book(paid, mine.SelectMany(s => s.Drawer), mine.SelectMany(ChargesIn)))
                });
                return new { code = "0", msg = "printed " + mine.Count + " shift(s)" };
            });
        }
    }
}
