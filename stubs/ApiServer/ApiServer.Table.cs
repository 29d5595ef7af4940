// Stand-in for the cloud server's tables and bills (the maker's server): the tables it holds, each
// in a floor area; opening a table ("openTable"), with the table's booking (ApiServer.Bookings.cs)
// when it has one; the bill of an open table with its ordered dishes as the POS reads them
// ("getMenuByTable_v2"); and the checkout, which totals what was ordered and closes the table
// ("checkOut": what is paid covers the total less the change wiped off it, ApiServer.PaymentList.cs),
// leaving it to be cleared when the shop clears tables after checkout (ApiServer.TableClean.cs). A bill line is priced at its own price (the menu's, a temporary dish's typed one, or
// a changed one) times its count or weighed weight, plus its practices, at its discount; a given
// (free) line counts 0.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubItem
        {
            public StubDish Dish;
            public string Name, DetailId, Remark, FreeMemo, DiscountReason;
            public double Count, Price, Discount = 100;
            public double? Weight;
            public JArray Practices, Toppings;
            /// <summary>detailStatus 1: waiting to be called up ("openDishes").</summary>
            public int Wait, Urged;
            /// <summary>The crowd of a meal-mark line (ApiServer.MealMark.cs).</summary>
            public int Crowd;
            public bool Free, MealMark;
            /// <summary>A set meal's head line (ApiServer.SetMeal.cs); the head of a dish taken with a set meal.</summary>
            public bool Package;
            public StubItem PackageOf;
            public DateTime OrderedAt = DateTime.Now;

            public double Amount
            {
                get
                {
                    if (Free) return 0;
                    double weight = Weight ?? Count;
                    double practices = (Practices ?? new JArray()).Sum(p => ((double?)p["practiceamount"] ?? 0) * ((int?)p["practicetype"] == 0 ? Count : weight));
                    return (Price * weight + practices) * Discount / 100;
                }
            }

            public StubItem Copy(string detailId, double count)
            {
                var copy = (StubItem)MemberwiseClone();
                copy.DetailId = detailId;
                copy.Count = count;
                copy.Weight = null;
                return copy;
            }
        }

        private class StubBill
        {
            public string BillId, BillNo, TableNo, EpNo, Message, OrderTag, ResvOrder;
            /// <summary>The member the table was opened for: card, name, grade id and name.</summary>
            public string MemberNo, MemberName, MemberTypeId, MemberGrade;
            public int Member, Tables;
            public DateTime OpenedAt = DateTime.Now;
            public List<StubItem> Items = new List<StubItem>();
            /// <summary>Free tables merged into the bill ("mergeTable" type 0).</summary>
            public List<string> Joined = new List<string>();
            private int lines;
            public double Total { get { return Math.Round(Items.Sum(i => i.Amount), 2); } }
            public string NextDetailId() { return BillId + "-" + ++lines; }
        }

        private readonly Dictionary<string, string> tables = new Dictionary<string, string>();
        /// <summary>Table number → its floor area; the areas in order of first use.</summary>
        private readonly Dictionary<string, string> tableAreas = new Dictionary<string, string>();
        private readonly List<string> areas = new List<string>();
        private readonly Dictionary<string, StubBill> bills = new Dictionary<string, StubBill>();
        private int billCount;

        /// <summary>Checked-out bills, in order.</summary>
        public List<KeyValuePair<string, double>> PaidBills { get; } = new List<KeyValuePair<string, double>>();

        /// <summary>Adds a table that "openTable" can open, in a floor area made on first use.</summary>
        public void AddTable(string tableNo, string name, string area = "Hall")
        {
            lock (sync)
            {
                tables[tableNo] = name;
                tableAreas[tableNo] = area;
                if (!areas.Contains(area)) areas.Add(area);
            }
        }

        /// <summary>The open bill a free table was merged into, or null.</summary>
        private StubBill JoinedBill(string tableNo)
        {
            return bills.Values.FirstOrDefault(b => b.Joined.Contains(tableNo));
        }

        private int AreaId(string tableNo)
        {
            return areas.IndexOf(tableAreas[tableNo]) + 1;
        }

        private StubBill NewBill(string tableNo, int member, string epNo)
        {
            billCount++;
            var bill = new StubBill
            {
                BillId = "B" + billCount,
                BillNo = "0" + DateTime.Now.ToString("yyyyMMdd") + billCount.ToString("0000"), // the POS reads a number starting with "2" as a take-out bill's
                TableNo = tableNo,
                EpNo = epNo,
                Member = member,
                Tables = 1
            };
            bills[tableNo] = bill;
            return bill;
        }

        /// <summary>A bill line as the POS's getMenuByTableMenuListItem reads it.</summary>
        private static object PosLine(StubBill bill, StubItem i)
        {
            return new
            {
                billdetailedid = i.DetailId, dishesid = i.Dish.Id, dishesno = i.Dish.No, dishesname = i.Name, rcid = i.Dish.Rcid, menuid = 1,
                count = i.Count, czcount = i.Weight ?? i.Count, isnoweighing = i.Weight.HasValue ? 1 : 0, dnid = 1, dnname = "份",
                price = i.Price, pricea = i.Price, originalprice = i.Dish.Price, changepirceflag = i.Price != i.Dish.Price && i.PackageOf == null ? 1 : 0,
                changenameflag = i.Name != i.Dish.Name ? 1 : 0, remark = i.Remark, orderPractices = i.Practices ?? new JArray(),
                toppings = i.Toppings ?? new JArray(), freeflag = i.Free ? 1 : 0, freememo = i.FreeMemo,
                discount = i.Discount, discountflag = i.Discount < 100 ? 1 : 0, dandiscountreason = i.DiscountReason,
                detailstatus = i.Wait, urgedishcount = i.Urged, ismealmark = i.MealMark ? 1 : 0, sourcetableno = bill.TableNo, sendtime = i.OrderedAt,
                packageflag = i.Package ? 1 : 0, packagezfflag = i.PackageOf == null ? 0 : 1, packageitemid = i.PackageOf?.DetailId ?? "",
                packagedetailedid = i.Package ? i.DetailId : i.PackageOf?.DetailId ?? ""
            };
        }

        void RegisterTable()
        {
            Handle("openTable", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "", resv = (string)biz["resv_order"];
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                if (bills.ContainsKey(tableNo) || JoinedBill(tableNo) != null)
                    return new { code = "3002", msg = "table " + tableNo + " is already open" };
                if (uncleared.Contains(tableNo))
                    return new { code = "3009", msg = "table " + tableNo + " is not cleared yet" };
                if (((int?)biz["member"] ?? 0) <= 0)
                    return new { code = "3003", msg = "number of guests must be above 0" };
                // A booked table opens with its booking; a booking named must be this table's.
                var booking = bookings.FirstOrDefault(b => string.IsNullOrEmpty(resv) ? b.TableNo == tableNo : b.Order == resv);
                if (!string.IsNullOrEmpty(resv) && (booking == null || booking.TableNo != tableNo))
                    return new { code = "3005", msg = "no booking " + resv + " of table " + tableNo };
                // A buffet table opens with its standard's guests by crowd (OpenTableWindow's mealmarkdishes).
                Action<StubBill> buffet = null;
                object refused = biz["mealmarkdishes"] is JObject ? MealMarkDishes(biz["mealmarkdishes"], out buffet) : null;
                if (refused != null)
                    return refused;
                var bill = NewBill(tableNo, (int)biz["member"], (string)biz["epno"]);
                bill.Tables = Math.Max(1, (int?)biz["tables"] ?? 1);
                bill.Message = (string)biz["message"];
                bill.OrderTag = (string)biz["orderTag"];
                bill.MemberNo = (string)biz["memberno"];
                bill.MemberName = (string)biz["membername"];
                bill.MemberTypeId = (string)biz["membertypeid"];
                bill.MemberGrade = (string)biz["membergrade"];
                if (booking != null)
                {
                    bill.ResvOrder = booking.Order;
                    bookings.Remove(booking);
                }
                buffet?.Invoke(bill);
                return new { code = "0", msg = "", billid = bill.BillId, billno = bill.BillNo, tableno = tableNo, tablename = tables[tableNo] };
            });

            Handle("getMenuByTable_v2", biz =>
            {
                StubBill bill;
                string tableNo = (string)biz["tableno"] ?? "";
                if (!bills.TryGetValue(tableNo, out bill))
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            tableno = tableNo,
                            tablename = tables[tableNo],
                            billid = bill.BillId,
                            billno = bill.BillNo,
                            member = bill.Member,
                            tables = bill.Tables,
                            useepno = bill.EpNo,
                            billmessage = bill.Message,
                            datetime = bill.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss"),
                            menuid = 1,
                            consume = bill.Total,
                            totalconsume = bill.Total,
                            paymentlist = BillPayments(bill),
                            handlechangeamount = BillChange(bill),
                            deposit = BookingDeposit(bill),
                            meituanAllinPayId = payOrders.Values.Count(o => o.Channel == "meituan" && o.BillNo == bill.BillNo && !o.Closed),
                            gratuity = Gratuities.ContainsKey(bill.BillId) ? Gratuities[bill.BillId] : 0,
                            list = bill.Items.Select(i => PosLine(bill, i))
                        }
                    }
                };
            });

            Handle("checkOut", biz =>
            {
                StubBill bill;
                string tableNo = (string)biz["tableno"] ?? "";
                if (!bills.TryGetValue(tableNo, out bill))
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                double amount = (double?)biz["amount"] ?? 0;
                if (Math.Abs(amount - bill.Total) > 0.005)
                    return new { code = "4001", msg = "amount " + amount + " differs from the bill total " + bill.Total };
                double paid = ((JArray)biz["paymentlist"] ?? new JArray()).Sum(p => Takings(p));
                if (paid + BillChange(bill) + 0.005 < amount)
                    return new { code = "4002", msg = "paid " + paid + " is less than " + amount };
                bills.Remove(tableNo);
                if (clearAfterCheckout) uncleared.Add(tableNo);
                KeepSettled(bill, biz, bill.Total);
                TakeDeposit(bill, biz);
                return new { code = "0", msg = "" };
            });
        }
    }
}
