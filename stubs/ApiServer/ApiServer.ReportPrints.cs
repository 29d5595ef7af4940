// Stand-in for the cloud server's report prints (the maker's server): each print runs the report's
// own query (ApiServer.Reports.cs, ApiServer.Report.cs, ApiServer.MemberReports.cs) with the print
// request and keeps what it holds in Printouts (ApiServer.Reprint.cs: kind, station, the query and
// its rows); a report that holds nothing is refused (7002). "printReportInfo" prints by reportType
// (1 bill report, 2/3/4 a bill, 5 business income, 6/8/10 sold/returned/given dishes, 11 returned or
// given lines); "takeOutFoodBillCheckOutPrint" prints a take-out order's bill (ApiServer.TakeOut.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Keeps a print of rows in Printouts, or refuses an empty one.</summary>
        private object Print(string kind, JObject biz, IEnumerable<object> rows)
        {
            var printed = JArray.FromObject(rows);
            if (printed.Count == 0)
                return new { code = "7002", msg = "the report holds nothing to print" };
            Printouts.Add(new JObject { ["kind"] = kind, ["station"] = biz["computerip"] ?? biz["computerIp"], ["query"] = biz, ["rows"] = printed });
            return new { code = "0", msg = "" };
        }

        /// <summary>Prints what the query method answers for the request: its list, or what rows picks of it.</summary>
        private object PrintOf(string kind, string query, JObject biz, Func<JObject, IEnumerable<object>> rows = null)
        {
            var answer = JObject.FromObject(handlers[query](biz));
            if ((string)answer["code"] != "0")
                return answer;
            return Print(kind, biz, rows != null ? rows(answer) : (answer["list"] as JArray ?? new JArray()));
        }

        /// <summary>The business income rows: the takings by payment method, when any bill was settled.</summary>
        private static IEnumerable<object> IncomeRows(JObject answer)
        {
            var day = answer["list"][0];
            return (int)day["list4"][0]["billsCount"] == 0 ? new JToken[0] : day["list3"].ToArray();
        }

        void RegisterReportPrints()
        {
            Handle("printBillReport", biz => PrintOf("printBillReport", "getBillReport", biz));
            Handle("printBackOrFreeDishesReport", biz => PrintOf("printBackOrFreeDishesReport", "getBackInfoReport", biz));
            Handle("dishesReportPrint", biz => PrintOf("dishesReportPrint", "getSaleReport", biz));
            Handle("businessIncomePrint", biz => PrintOf("businessIncomePrint", "getBusinessIncome", biz, IncomeRows));
            Handle("printReportMemberCityPayment", biz => PrintOf("printReportMemberCityPayment", "reportMemberCityPayment", biz));
            Handle("printReportMemberShipLevelChg", biz => PrintOf("printReportMemberShipLevelChg", "reportMemberShipLevelChg", biz));

            Handle("printReportInfo", biz =>
            {
                var query = biz["reportQuery"] as JObject ?? new JObject();
                query["computerip"] = biz["computerIp"];
                switch ((int?)biz["reportType"] ?? 0)
                {
                    case 1: return PrintOf("printReportInfo", "getBillReport", query);
                    case 2:
                    case 3:
                    case 4:
                    {
                        string id = (string)query["billId"], no = (string)query["billno"];
                        StubSettled paid;
                        StubBill bill = AnyBill(id, no, out paid);
                        if (bill == null)
                            return new { code = "7003", msg = "no bill " + (id ?? no) };
                        if (bill.Items.Count == 0)
                            return new { code = "7002", msg = "the bill holds nothing to print" };
                        var printout = Printout("printReportInfo", query, bill);
                        printout["reportType"] = biz["reportType"];
                        Printouts.Add(printout);
                        return new { code = "0", msg = "" };
                    }
                    case 5: return PrintOf("printReportInfo", "getBusinessIncome", query, IncomeRows);
                    case 6:
                    case 8:
                    case 10: return PrintOf("printReportInfo", "getSaleReport", query);
                    case 11: return PrintOf("printReportInfo", "getBackInfoReport", query);
                    default: return new { code = "7004", msg = "no report type " + biz["reportType"] };
                }
            });

            Handle("takeOutFoodBillCheckOutPrint", biz =>
            {
                string id = string.IsNullOrEmpty((string)biz["orderid"]) ? (string)biz["billno"] : (string)biz["orderid"];
                var order = ecoOrders.FirstOrDefault(o => o.OrderId == id || o.OutOrderId == id);
                if (order == null)
                    return new { code = "6001", msg = "no order " + id };
                return Print("takeOutFoodBillCheckOutPrint", biz, order.Items.Select(i => new { dishesno = i.Dish.No, dishesname = i.Dish.Name, count = i.Count, price = i.Dish.Price }));
            });
        }
    }
}
