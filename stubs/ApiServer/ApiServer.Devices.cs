// Stand-in for the cloud server's device settings (the maker's server): the card reader, scale,
// fingerprint reader and calling device of a till ("getReadingcard", "getElectronicscale",
// "getFingerPrintDevice", "tablecall.queryconfig": back-office rows, empty until a test adds them
// with AddBackOfficeRow), the operators' fingerprints ("getUserInfoFingerPrintList": none are
// entered), the guests' calls from their tables (AddTableCall; "tablecall.query" lists the waiting
// ones, "tablecall.update" marks one called), the printers of a till ("getPrinter", those of
// ApiServer.Printer.cs on its addresses), a till's word that it received failed prints
// ("exceptionprint.receive"), and what the terminal service writes at its start: the base stations
// of its addresses with their handsets ("getBaseStation"; KDS is on when the station has a KDS
// device, ApiServer.Kds.cs) and the operators of the kitchen display ("getKdsUser").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubBaseStation
        {
            public string No, ComputerIp, Port;
            public int Type, PrintCustomerFlag;
            public List<JObject> Handsets = new List<JObject>();
        }

        private readonly List<StubBaseStation> baseStations = new List<StubBaseStation>();
        /// <summary>Call id → table number of a guest's call not yet answered.</summary>
        private readonly Dictionary<string, string> tableCalls = new Dictionary<string, string>();
        private readonly Dictionary<string, int> kdsUserTypes = new Dictionary<string, int>();
        private int tableCallCount;

        /// <summary>Adds base station no (type 1 BL09, 2 BL11, 3 BL09J, 4 BL09 MeiShiKouDai) on the terminal service of computerIp.</summary>
        public void AddBaseStation(string no, int type, string port, string computerIp, int printCustomerFlag = 0)
        {
            lock (sync)
                baseStations.Add(new StubBaseStation { No = no, Type = type, Port = port, ComputerIp = computerIp, PrintCustomerFlag = printCustomerFlag });
        }

        /// <summary>Adds an ordering handset to base station stationNo.</summary>
        public void AddHandset(string stationNo, string deviceNo, string zdtype = "1", string kdsParameters = "0")
        {
            lock (sync)
            {
                var station = baseStations.First(s => s.No == stationNo);
                station.Handsets.Add(new JObject { ["basestationid"] = baseStations.IndexOf(station) + 1, ["basestationno"] = stationNo, ["basestationdeviceno"] = deviceNo, ["zdtype"] = zdtype, ["kdsparameters"] = kdsParameters });
            }
        }

        /// <summary>Sets an operator's type on the kitchen display (1: logs in to the KDS).</summary>
        public void SetKdsUserType(string loginNo, int usertype)
        {
            lock (sync)
                kdsUserTypes[loginNo] = usertype;
        }

        /// <summary>A guest calls from table tableNo (the calling device); returns the call's id.</summary>
        public string AddTableCall(string tableNo)
        {
            lock (sync)
            {
                string cid = "C" + ++tableCallCount;
                tableCalls[cid] = tableNo;
                return cid;
            }
        }

        private static List<string> Addresses(JObject biz)
        {
            return ((biz["computerip"] as JArray) ?? new JArray()).Select(ip => (string)ip).ToList();
        }

        void RegisterDevices()
        {
            Handle("getReadingcard", RowList("getReadingcard"));
            Handle("getElectronicscale", RowList("getElectronicscale"));
            Handle("getFingerPrintDevice", RowList("getFingerPrintDevice"));
            Handle("tablecall.queryconfig", RowList("tablecall.queryconfig"));

            Handle("getUserInfoFingerPrintList", biz =>
            {
                int page = Math.Max((int?)biz["page"] ?? 1, 1), limit = Math.Max((int?)biz["limit"] ?? 10, 1);
                string epno = (string)biz["epno"];
                var found = users.Values.Where(u => string.IsNullOrEmpty(epno) || u.No == epno).ToList();
                var onPage = found.Skip((int)Math.Min((long)(page - 1) * limit, found.Count)).Take(limit)
                    .Select(u => new { epid = u.Epid, epno = u.No, epname = u.Name, pgname = "", fingerPrintCount = 0, fingerPrints = new object[0] }).ToList();
                return new
                {
                    code = "0", msg = "", page, totalPage = (int)(((long)found.Count + limit - 1) / limit), totalSize = found.Count,
                    list = new[] { new { totalNum = found.Count, enterNum = 0, notEnterNum = found.Count, fingerPrintLists = onPage } }
                };
            });

            Handle("tablecall.query", biz => new { code = "0", msg = "", list = tableCalls.Select(c => new { cid = c.Key, tableno = c.Value }).ToList() });

            Handle("tablecall.update", biz =>
            {
                string cid = (string)biz["cid"] ?? "";
                if (!tableCalls.Remove(cid))
                    return new { code = "1", msg = "no waiting call " + cid };
                return new { code = "0", msg = "" };
            });

            Handle("getPrinter", biz =>
            {
                var addresses = Addresses(biz);
                return new { code = "0", msg = "", list = printDevices.Where(p => addresses.Contains((string)p["computerip"])).ToList() };
            });

            // printerinfoid: the ids of failed print tasks, comma separated.
            Handle("exceptionprint.receive", biz =>
            {
                var ids = ((string)biz["printerinfoid"] ?? "").Split(',').Select(id => { int n; return int.TryParse(id, out n) ? n : 0; }).ToList();
                if (ids.Count == 0 || ids.Any(id => FailedTask(id) == null))
                    return new { code = "4040", msg = "not all of " + biz["printerinfoid"] + " are failed prints" };
                return new { code = "0", msg = "" };
            });

            Handle("getBaseStation", biz =>
            {
                var addresses = Addresses(biz);
                return new
                {
                    code = "0",
                    msg = "",
                    list = baseStations.Where(s => addresses.Contains(s.ComputerIp)).Select(s => new
                    {
                        basestationno = s.No, basestationtype = s.Type, porttype = 1, port = s.Port, printcustomerorrecoverflag = s.PrintCustomerFlag,
                        kdsstartup = kdsDevices.Values.Any(station => station.ToString() == s.No) ? 1 : 0, mealorderlist = s.Handsets
                    }).ToList()
                };
            });

            Handle("getKdsUser", biz => TerminalList(users.Values.OrderBy(u => u.Epid).Select(u => new
            {
                epid = u.Epid, epno = u.No, epname = u.Name, epenname = u.Name, usertype = kdsUserTypes.ContainsKey(u.No) ? kdsUserTypes[u.No] : 0, status = 1, order = u.Epid
            }).ToList()));
        }
    }
}
