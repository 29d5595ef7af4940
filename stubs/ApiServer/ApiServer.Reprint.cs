// Stand-in for the cloud server's bill prints and reprints (the maker's server). What it is asked to
// print is kept in Printouts, one entry a print: the pre-bill ("billPre") and the customer's copy
// ("customerPrint") of an open table's bill (ApiServer.Table.cs), a settled or open bill printed
// again or as an invoice, split into amounts that add up to its total ("billPrint"; printtype 1
// counts the reprints), the shift prints of ApiServer.Shift.cs and the sold-out list of ApiServer.SoldOut.cs. The print tasks the print
// service reported failed (status -1 in ApiServer.Printer.cs) are listed ("getExceptionalPrinters"),
// sent again ("reprinting") or dropped ("deleteExceptionalPrinters"); a task of the print log is
// printed again as a new task ("reprintinginfo").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>What the stand-in was asked to print, in order: "kind" is the method, "station" the computer's address.</summary>
        public List<JObject> Printouts { get; } = new List<JObject>();

        /// <summary>The bills' printflag: 1 once the bill's pre-bill ("billPre") was printed.</summary>
        private int PreBillPrinted(string billId)
        {
            return Printouts.Any(p => (string)p["kind"] == "billPre" && (string)p["billid"] == billId) ? 1 : 0;
        }

        private static JObject Printout(string kind, JObject biz, StubBill bill)
        {
            return new JObject
            {
                ["kind"] = kind, ["station"] = biz["computerip"] ?? biz["computerIp"], ["epno"] = biz["epno"],
                ["billid"] = bill.BillId, ["tableno"] = bill.TableNo, ["total"] = bill.Total,
                ["lines"] = new JArray(bill.Items.Select(i => new JObject { ["dishesname"] = i.Name ?? i.Dish.Name, ["count"] = i.Count, ["price"] = i.Price }))
            };
        }

        private JObject FailedTask(int id)
        {
            return printInfos.FirstOrDefault(t => (int)t["printerinfoid"] == id && (int)t["status"] == -1);
        }

        void RegisterReprint()
        {
            Func<string, Func<JObject, object>> openBillPrint = kind => biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                Printouts.Add(Printout(kind, biz, bill));
                return new { code = "0", msg = "" };
            };
            Handle("billPre", openBillPrint("billPre"));
            Handle("customerPrint", openBillPrint("customerPrint"));

            Handle("billPrint", biz =>
            {
                string id = (string)biz["billId"], no = (string)biz["billno"];
                StubSettled paid;
                StubBill bill = AnyBill(id, no, out paid);
                if (bill == null)
                    return new { code = "4030", msg = "no bill " + (id ?? no) };
                var split = biz["splitPriceList"] as JArray;
                if ((int?)biz["invoiceSplit"] == 1 && (split == null || split.Any(p => (double)p <= 0) || Math.Abs(split.Sum(p => (double)p) - bill.Total) > 0.005))
                    return new { code = "4031", msg = "the split amounts must be above 0 and add up to " + bill.Total };
                int copy = Printouts.Count(p => (string)p["kind"] == "billPrint" && (string)p["billid"] == bill.BillId) + 1;
                var printout = Printout("billPrint", biz, bill);
                printout["type"] = biz["type"];
                printout["printtype"] = biz["printtype"];
                printout["copy"] = copy;
                printout["split"] = split;
                Printouts.Add(printout);
                return new { code = "0", msg = (int?)biz["printtype"] == 1 ? "reprint " + (copy - 1) : "" };
            });

            // Failed kitchen prints (the window's printerType "2": printerinfoid above 0).
            Handle("getExceptionalPrinters", biz => new
            {
                code = "0",
                msg = "",
                list = printInfos.Where(t => (int)t["status"] == -1).Select(t =>
                {
                    var printer = printDevices.FirstOrDefault(p => string.Equals((string)p["pdguid"], (string)t["pdguid"], StringComparison.OrdinalIgnoreCase));
                    JObject head = JObject.Parse((string)t["headdata"] ?? "{}");
                    return new
                    {
                        printtitle = printer == null ? "" : (string)printer["pdname"],
                        tablename = (string)head["tablename"],
                        printname = printer == null ? "" : (string)printer["pdname"],
                        printerinfoid = (int)t["printerinfoid"],
                        time = (string)t["createdate"],
                        printerType = "2",
                        printerDishesdetails = JArray.Parse((string)t["dishesdata"] ?? "[]")
                            .Select(d => new { dishesname = (string)d["dishesname"], dnname = (string)d["dnname"], count = (string)d["count"] }).ToList()
                    };
                }).ToList()
            });

            Handle("reprinting", biz =>
            {
                var task = FailedTask((int?)biz["printerinfoid"] ?? 0);
                if (task == null)
                    return new { code = "4040", msg = "no failed print " + biz["printerinfoid"] };
                task["status"] = 0;
                return new { code = "0", msg = "" };
            });

            Handle("deleteExceptionalPrinters", biz =>
            {
                var failed = (biz["printers"] as JArray ?? new JArray()).Select(p => FailedTask((int)p)).Where(t => t != null).ToList();
                if (failed.Count == 0)
                    return new { code = "4040", msg = "no failed print among " + biz["printers"] };
                printInfos.RemoveAll(failed.Contains);
                return new { code = "0", msg = "" };
            });

            Handle("reprintinginfo", biz =>
            {
                var task = printInfos.FirstOrDefault(t => (int)t["printerinfoid"] == ((int?)biz["printerinfoid"] ?? 0));
                if (task == null)
                    return new { code = "4040", msg = "no print " + biz["printerinfoid"] };
                AddPrintTask(Guid.Parse((string)task["pdguid"]), (string)task["pibguid"], (string)task["headdata"], (string)task["dishesdata"], (int)task["printercount"], (int)task["cuttype"]);
                return new { code = "0", msg = "" };
            });
        }
    }
}
