// Stand-in for the cloud server's print log (the maker's server): the printers with the bill types
// each prints ("getPrintqueryinfo") and the print tasks left for them (ApiServer.Printer.cs) of a
// printer, a bill type or one task between starttime and endtime ("getPrintinfos"), with their head
// and dishes as the print service reads them and their state (0 waiting, 1 and 2 printed, -1 failed).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private static string BillTypeName(string pibguid)
        {
            return pibguid == OrderBillType ? "点菜单" : pibguid;
        }

        void RegisterPrintLog()
        {
            Handle("getPrintqueryinfo", biz =>
            {
                Func<JObject, object> link = b => new { pdguid = (string)b["pdguid"], pibguid = (string)b["pibguid"], pitguid = (string)b["format"], pibaliasname = BillTypeName((string)b["pibguid"]), pitaliasname = (string)b["format"] };
                return new
                {
                    code = "0",
                    msg = "",
                    list = printDevices.Select(p => new
                    {
                        ognid = 1, pdguid = (string)p["pdguid"], pdno = (string)p["pdno"], pdname = (string)p["pdname"], printbrand = (int?)p["printbrand"] ?? 0,
                        porttype = (int?)p["porttype"] ?? 0, port = (string)p["port"], papertype = (int?)p["papertype"] ?? 0, notice = (int?)p["notice"] ?? 0, status = (int?)p["status"] ?? 0,
                        printerdevicetypebillList = printBills.Where(b => string.Equals((string)b["pdguid"], (string)p["pdguid"], StringComparison.OrdinalIgnoreCase)).Select(link).ToList()
                    }).ToList(),
                    printerinfobill = printBills.Select(link).ToList()
                };
            });

            Handle("getPrintinfos", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "starttime", "endtime", out from, out to))
                    return BadDates;
                string pdguid = (string)biz["pdguid"], pibguid = (string)biz["pibguid"], id = (string)biz["printerinfoid"];
                var list = printInfos.Where(t => (string.IsNullOrEmpty(pdguid) || string.Equals((string)t["pdguid"], pdguid, StringComparison.OrdinalIgnoreCase))
                                                 && (string.IsNullOrEmpty(pibguid) || (string)t["pibguid"] == pibguid)
                                                 && (string.IsNullOrEmpty(id) || (string)t["printerinfoid"] == id)
                                                 && DateTime.Parse((string)t["createdate"]) >= from && DateTime.Parse((string)t["createdate"]) <= to)
                    .Select(t =>
                    {
                        var printer = PrinterById(t).FirstOrDefault();
                        int status = (int)t["status"];
                        return new
                        {
                            printerinfoid = (int)t["printerinfoid"], pdguid = (string)t["pdguid"], pibguid = (string)t["pibguid"], printername = printer == null ? "" : (string)printer["pdname"],
                            printercount = (int?)t["printercount"] ?? 1, cuttype = (int?)t["cuttype"] ?? 1, createdate = (string)t["createdate"], status,
                            statusStr = status == -1 ? "failed" : status == 0 ? "waiting" : "printed", printerType = "2",
                            headdata = JObject.Parse((string)t["headdata"] ?? "{}"), dishesdata = JArray.Parse((string)t["dishesdata"] ?? "[]")
                        };
                    }).ToList();
                return new { code = "0", msg = "", list };
            });
        }
    }
}
