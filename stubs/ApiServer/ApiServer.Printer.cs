// Stand-in for the cloud server's print service data (the maker's server): the printers of each
// station, the print templates and which template a printer uses for a bill type, the print
// tasks ("printerinfos") the POS leaves for the print service, and the results the print service
// reports back — all through "DbforprinterService" (by operationtype) and "PMSPrinter" (the
// cloud print channel). The printer settings (016) list, add, edit and delete printers; a printer
// added there prints the order ticket with the template 049 ships (template/点菜单.xml), and each
// order ("orderDishes") leaves an order ticket task for every printer linked to it. Tests may also
// add printers and tasks with the Add* methods. No uploaded template is kept (operation 3 answers none).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private readonly List<JObject> printDevices = new List<JObject>();
        private readonly List<JObject> printTemplates = new List<JObject>();
        private readonly List<JObject> printBills = new List<JObject>();
        private readonly List<JObject> printInfos = new List<JObject>();
        private int printInfoEndNum;
        private readonly Dictionary<string, int> printDeviceEndNum = new Dictionary<string, int>();
        private string brandLogo = "";

        /// <summary>The order ticket's bill type (pibguid) and the template file it prints with, in 049's template/ folder.</summary>
        private const string OrderBillType = "1", OrderTemplate = "点菜单.xml";

        /// <summary>Data sent through the cloud print channel ("PMSPrinter"), in order.</summary>
        public List<JObject> PmsPrints { get; } = new List<JObject>();

        /// <summary>
        /// Adds a printer of station computerIp; port is its address ("ip" or "ip:port"), porttype
        /// 1 serial, 2 network, 3 parallel, 4 driver; isnostatus 1 when its status can be read.
        /// </summary>
        public void AddPrinter(Guid pdguid, int pdno, string pdname, string computerIp, string port,
            int porttype = 2, int printbrand = 5, int isnostatus = 0, string bypdid = "")
        {
            lock (sync)
                printDevices.Add(new JObject
                {
                    ["pdguid"] = pdguid.ToString(), ["ognid"] = 1, ["pdno"] = pdno.ToString(), ["pdname"] = pdname,
                    ["printbrand"] = printbrand, ["porttype"] = porttype, ["port"] = port, ["papertype"] = 0,
                    ["notice"] = 0, ["bypdid"] = bypdid, ["status"] = 0, ["order"] = pdno, ["isdownload"] = 0,
                    ["computerip"] = computerIp, ["baudrate"] = 9600, ["isnostatus"] = isnostatus,
                    ["localorremoteflag"] = 0, ["pdtype"] = 0
                });
        }

        /// <summary>
        /// Leaves a print task for printer pdguid (bill type pibguid): headdata is the JSON of the
        /// bill head, dishesdata the JSON list of its dishes. Returns its printerinfoid.
        /// </summary>
        public int AddPrintTask(Guid pdguid, string pibguid, string headdata, string dishesdata, int printercount = 1, int cuttype = 1)
        {
            lock (sync)
            {
                int id = printInfos.Count == 0 ? 1 : printInfos.Max(t => (int)t["printerinfoid"]) + 1;
                printInfos.Add(new JObject
                {
                    ["printerinfoid"] = id, ["pibguid"] = pibguid, ["pdguid"] = pdguid.ToString(),
                    ["printercount"] = printercount, ["createdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["status"] = 0, ["headdata"] = headdata, ["dishesdata"] = dishesdata, ["cuttype"] = cuttype
                });
                return id;
            }
        }

        /// <summary>Status the print service reported for a task: 0 waiting, 1 printed, 2 printed after forwarding, -1 failed.</summary>
        public int PrintTaskStatus(int printerinfoid)
        {
            lock (sync)
                return (int)printInfos.First(t => (int)t["printerinfoid"] == printerinfoid)["status"];
        }

        /// <summary>An order ticket for each printer linked to the order ticket: the table's head and the dishes just ordered.</summary>
        private void AddOrderPrintTasks(StubBill bill, List<StubItem> items)
        {
            string head = new JObject
            {
                ["guid"] = bill.BillId, ["tableno"] = bill.TableNo, ["tablename"] = TableName(bill.TableNo), ["billno"] = bill.BillNo,
                ["epno"] = bill.EpNo ?? "", ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["taskname"] = "点菜单"
            }.ToString();
            string lines = new JArray(items.Select((i, n) => new JObject
            {
                ["ditailno"] = n + 1, ["dishesno"] = i.Dish.No, ["dishesname"] = i.Dish.Name, ["count"] = i.Count,
                ["price"] = i.Dish.Price.ToString("0.00"), ["amount"] = (i.Count * i.Dish.Price).ToString("0.00"), ["remark"] = i.Remark ?? "",
                ["rcname"] = CategoryOf(i.Dish).Name ?? "",
                ["practiceName"] = string.Join(",", (i.Practices ?? new JArray()).Select(p => (string)p["practicename"]))
            })).ToString();
            foreach (JObject link in printBills.Where(b => (string)b["pibguid"] == OrderBillType).ToList())
                AddPrintTask(new Guid((string)link["pdguid"]), OrderBillType, head, lines);
        }

        /// <summary>A printer as the printer settings send it, without the operation, with "" for what they leave empty (049 reads every column).</summary>
        private static JObject PrinterOf(JObject biz)
        {
            JObject p = (JObject)biz.DeepClone();
            p.Remove("operationtype");
            foreach (JProperty f in p.Properties().Where(f => f.Value.Type == JTokenType.Null)) f.Value = "";
            return p;
        }

        private IEnumerable<JObject> PrintersOf(JObject biz)
        {
            string ip = (string)biz["computerip"];
            return printDevices.Where(p => (string)p["computerip"] == ip);
        }

        private IEnumerable<JObject> PrinterById(JObject biz)
        {
            string id = (string)biz["pdguid"];
            return printDevices.Where(p => string.Equals((string)p["pdguid"], id, StringComparison.OrdinalIgnoreCase));
        }

        void RegisterPrinter()
        {
            Handle("PMSPrinter", biz =>
            {
                PmsPrints.Add(biz);
                return new { code = "0", msg = "" };
            });
            Handle("DbforprinterService", biz =>
            {
                int op = (int?)biz["operationtype"] ?? 0;
                switch (op)
                {
                    case 1: // 备用打印机字段置空
                        foreach (JObject p in printDevices) p["bypdid"] = "";
                        return new { code = "0", msg = "" };
                    case 2: // 本机IP有多少台打印机
                        return new { code = "0", msg = "", printnum = PrintersOf(biz).Count() };
                    case 3: // 打印模板
                        return new { code = "0", msg = "", printerTemplates = new JArray(printTemplates.Select(t => (JObject)t.DeepClone())) };
                    case 4: // 服务器时间
                        return new { code = "0", msg = "", mysqldate = DateTime.Now };
                    case 5: // 本机IP的打印机（界面）
                        return new { code = "0", msg = "", printerdevices = new JArray(PrintersOf(biz)) };
                    case 6: // 所有打印任务最大流水号
                        return new { code = "0", msg = "", printinfoendnum = printInfoEndNum };
                    case 7: // 打印机最大流水号
                    {
                        int n;
                        printDeviceEndNum.TryGetValue(((string)biz["pdguid"] ?? "").ToLower(), out n);
                        return new { code = "0", msg = "", deviceprintinfoendnum = n };
                    }
                    case 8: // 打印机所在站点
                        return new { code = "0", msg = "", sites = new JArray(PrinterById(biz).Select(p => new JObject { ["computerip"] = p["computerip"] })) };
                    case 9: // 本站点打印机的待打印任务
                    {
                        string ip = (string)biz["senderguid"];
                        var mine = new HashSet<string>(printDevices.Where(p => (string)p["computerip"] == ip).Select(p => ((string)p["pdguid"]).ToLower()));
                        var waiting = printInfos.Where(t => (int)t["status"] == 0 && mine.Contains(((string)t["pdguid"]).ToLower()));
                        return new { code = "0", msg = "", printerinfos = new JArray(waiting), ischange = 0 };
                    }
                    case 10: // 打印机信息
                        return new { code = "0", msg = "", printerdevice = new JArray(PrinterById(biz)) };
                    case 11: // 本机IP的打印机
                        return new { code = "0", msg = "", devices = new JArray(PrintersOf(biz)) };
                    case 12: // 打印机与单据的模板
                        return new { code = "0", msg = "", printerdevicetypebills = new JArray(printBills) };
                    case 13: // 品牌logo
                        return new { code = "0", msg = "", brandlogo = brandLogo };
                    case 14: // 打印结果
                    {
                        int id = (int?)biz["printerinfoid"] ?? 0;
                        JObject task = printInfos.FirstOrDefault(t => (int)t["printerinfoid"] == id);
                        if (task == null) return new { code = "1", msg = "no print task " + id };
                        task["status"] = biz["status"];
                        printInfoEndNum = Math.Max(printInfoEndNum, (int?)biz["printinfoendnum"] ?? 0);
                        string pd = ((string)task["pdguid"]).ToLower();
                        int n;
                        printDeviceEndNum.TryGetValue(pd, out n);
                        printDeviceEndNum[pd] = Math.Max(n, (int?)biz["deviceprintinfoendnum"] ?? 0);
                        return new { code = "0", msg = "" };
                    }
                    case 15: // 清理打印列表: drops the tasks already printed
                        printInfos.RemoveAll(t => (int)t["status"] != 0);
                        return new { code = "0", msg = "" };
                    case 20: // 打印机列表 (016)
                        return new { code = "0", msg = "", printerdevices = new JArray(printDevices) };
                    case 21: // 新增打印机: it prints the order ticket
                    {
                        JObject p = PrinterOf(biz);
                        p["pdguid"] = Guid.NewGuid().ToString();
                        printDevices.Add(p);
                        printBills.Add(new JObject { ["pdguid"] = p["pdguid"], ["pibguid"] = OrderBillType, ["format"] = OrderTemplate });
                        return new { code = "0", msg = "" };
                    }
                    case 22: // 修改打印机
                    {
                        JObject p = PrinterById(biz).FirstOrDefault();
                        if (p == null) return new { code = "1", msg = "no printer " + biz["pdguid"] };
                        p.Merge(PrinterOf(biz));
                        return new { code = "0", msg = "" };
                    }
                    case 23: // 删除打印机, with its template links
                    {
                        string id = ((string)biz["pdguid"] ?? "").ToLower();
                        if (printDevices.RemoveAll(p => ((string)p["pdguid"]).ToLower() == id) == 0)
                            return new { code = "1", msg = "no printer " + biz["pdguid"] };
                        printBills.RemoveAll(b => ((string)b["pdguid"]).ToLower() == id);
                        return new { code = "0", msg = "" };
                    }
                    default:
                        return new { code = "1", msg = "unknown operationtype " + op };
                }
            });
        }
    }
}
