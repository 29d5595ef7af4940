// Stand-in for the cloud server's list of settled bills to take back (the maker's server): the bills
// "checkOut" settled on a pay date and not yet reopened (ApiServer.Report.cs's SettledBills), by table,
// as the back checkout windows read them ("getBill": 026's BackSettleAccountDetail, by table;
// "getBill_v3": 042's list, paged, by bill number, table number or name, member, payments paid with
// (pmids joined by commas), meal periods (ptids; the stand-in keeps none, each bill is of period 0)
// and takings between minprice and maxprice); a bill's notype is 0 for a table's, 1 for a fast-food one, and
// printflag 1 once its pre-bill was printed (ApiServer.Reprint.cs), as 042 reads them for its pre-bill reprint.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private object SettledBillList(JObject biz)
        {
            DateTime day;
            if (!DateTime.TryParse((string)biz["paydate"], out day))
                return new { code = "4022", msg = "paydate is required" };
            Func<string, string> text = f => ((string)biz[f] ?? "").Trim();
            Func<string, string[]> ids = f => text(f).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            double min = (double?)biz["minprice"] ?? 0, max = (double?)biz["maxprice"] ?? 0;
            var found = SettledBills().Where(s => (s.Shift != null ? s.Shift.PayDate.Date : s.PaidAt.Date) == day.Date
                    && (text("tableno") == "" || s.Bill.TableNo == text("tableno"))
                    && (text("billno") == "" || s.Bill.BillNo == text("billno"))
                    && (text("memberno") == "" || s.Bill.MemberNo == text("memberno"))
                    && (text("tableName") == "" || TableName(s.Bill.TableNo).Contains(text("tableName")))
                    && (ids("paytype").Length == 0 || s.Payments.Any(p => ids("paytype").Contains((string)p["pmid"])))
                    && (ids("ptids").Length == 0 || ids("ptids").Contains("0"))
                    && (max <= 0 || Takings(s) >= min && Takings(s) <= max))
                .OrderByDescending(s => s.PaidAt).ToList();
            int limit = (int?)biz["limit"] ?? 0, page = Math.Max(1, (int?)biz["page"] ?? 1);
            var shown = limit > 0 ? found.Skip((page - 1) * limit).Take(limit).ToList() : found;
            return new
            {
                code = "0",
                msg = "",
                currentPage = page,
                totalPage = limit > 0 ? Math.Max(1, (found.Count + limit - 1) / limit) : 1,
                list = shown.GroupBy(s => s.Bill.TableNo).Select(g => new
                {
                    tableno = g.Key,
                    tablename = TableName(g.Key),
                    billlist = g.Select(s =>
                    {
                        var pays = s.Payments;
                        return new
                        {
                            billid = s.BillId, billno = s.Bill.BillNo, tableno = s.Bill.TableNo, tablename = TableName(g.Key),
                            paytime = s.PaidAt, totalconsume = s.Total, realprice = s.Total, totalreceipts = Takings(s), memberno = s.Bill.MemberNo,
                            notype = fastFoods.ContainsKey(s.BillId) ? 1 : 0, printflag = PreBillPrinted(s.BillId), payptid = 0, dningtype = 0, staffmealflag = 1, pmname = string.Join(",", pays.Select(p => (string)p["pmname"])),
                            counterBillPay = pays.Select(p => new { pmid = (int?)p["pmid"] ?? 0, pmtype = (int?)p["pmtype"] ?? 0, checktime = s.PaidAt.ToString("yyyy-MM-dd HH:mm:ss") }).ToList(),
                            billdetailed = s.Bill.Items.Select(i => new
                            {
                                billdetailedid = i.DetailId, dishesid = i.Dish.Id, dishesno = i.Dish.No, dishesname = i.Name ?? i.Dish.Name, dnid = 1, dnname = "份",
                                price = i.Price, count = i.Count, sendtime = i.OrderedAt, useepname = UserName(s.Bill.EpNo) ?? "", remark = i.Remark ?? ""
                            }).ToList()
                        };
                    }).ToList()
                }).ToList()
            };
        }

        void RegisterBillQuery()
        {
            Handle("getBill", SettledBillList);
            Handle("getBill_v3", SettledBillList);
        }
    }
}
