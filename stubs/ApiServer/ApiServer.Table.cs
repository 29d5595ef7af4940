// Stand-in for the cloud server's tables and bills (the maker's server): opening a table it holds
// ("openTable"), the bill of an open table with its ordered dishes, their remarks and practices
// ("getMenuByTable_v2"), and the
// checkout, which totals what was ordered and closes the table ("checkOut").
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
            public double Count;
            public string DetailId;
            public string Remark;
            public JArray Practices;
        }

        private class StubBill
        {
            public string BillId, BillNo, TableNo, EpNo;
            public int Member;
            public List<StubItem> Items = new List<StubItem>();
            public double Total { get { return Math.Round(Items.Sum(i => i.Count * i.Dish.Price), 2); } }
        }

        private readonly Dictionary<string, string> tables = new Dictionary<string, string>();
        private readonly Dictionary<string, StubBill> bills = new Dictionary<string, StubBill>();
        private int billCount;

        /// <summary>Checked-out bills, in order.</summary>
        public List<KeyValuePair<string, double>> PaidBills { get; } = new List<KeyValuePair<string, double>>();

        /// <summary>Adds a table that "openTable" can open.</summary>
        public void AddTable(string tableNo, string name)
        {
            lock (sync)
                tables[tableNo] = name;
        }

        void RegisterTable()
        {
            Handle("openTable", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                if (bills.ContainsKey(tableNo))
                    return new { code = "3002", msg = "table " + tableNo + " is already open" };
                if (((int?)biz["member"] ?? 0) <= 0)
                    return new { code = "3003", msg = "number of guests must be above 0" };
                billCount++;
                var bill = new StubBill
                {
                    BillId = "B" + billCount,
                    BillNo = DateTime.Now.ToString("yyyyMMdd") + billCount.ToString("0000"),
                    TableNo = tableNo,
                    EpNo = (string)biz["epno"],
                    Member = (int)biz["member"]
                };
                bills[tableNo] = bill;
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
                            useepno = bill.EpNo,
                            consume = bill.Total,
                            totalconsume = bill.Total,
                            list = bill.Items.Select(i => new
                            {
                                billdetailedid = i.DetailId,
                                dishesid = i.Dish.Id,
                                dishesno = i.Dish.No,
                                dishesname = i.Dish.Name,
                                count = i.Count,
                                price = i.Dish.Price,
                                pricea = i.Dish.Price,
                                rcid = i.Dish.Rcid,
                                remark = i.Remark,
                                orderPractices = i.Practices
                            })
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
                if (paid + 0.005 < amount)
                    return new { code = "4002", msg = "paid " + paid + " is less than " + amount };
                bills.Remove(tableNo);
                PaidBills.Add(new KeyValuePair<string, double>(bill.BillId, bill.Total));
                KeepSettled(bill, biz);
                BillSettled(bill, biz);
                return new { code = "0", msg = "" };
            });
        }
    }
}
