using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using DbEngine;
using DbEngine.Service;
using Models.Requests;
using Models.Returns;
using Newtonsoft.Json;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Stubs;
using PrintFormat;
using PrintHelper;
using PrinterSettingsControl;
using printerdevice = PrinterSettingsControl.printerdevice;
using WinPrintSrv;
using Xunit;
using RegisterSeriale = Common.Utils.RegisterSeriale;

namespace PelvaVia.Catering.Tests.PrintService
{
    /// <summary>
    /// The print service's path from a task of the server to the printer: the task is formatted
    /// with its template (PrintThread's rendering), TaskManager hands it to its printer's
    /// PrintManager, whose thread sends it and reports the result to the server. FrmMain's
    /// constructor stops at the licence check (no licence, nothing passes), so the window is taken
    /// without it, holding what its Load would have set. PrintThread's own loop is left out: it
    /// reads templates from the program folder (Application.StartupPath), which under the test host
    /// is the SDK's folder; its pass is taken step by step instead, with the template from
    /// template/ beside the tests, where 049's build puts it too.
    /// </summary>
    [Collection("Api")]
    public class PrintServiceTests
    {
        private const string Station = "127.0.0.1";
        private const string Template =
            "<Rows><Row><RowType>Row_Type_Const</RowType><Ingore>False</Ingore><HideEmptyVar>False</HideEmptyVar><Cols>" +
            "<Col><ColType>Col_Type_Variant</ColType><SizeOver>SIZEOVER_FULL_ROW</SizeOver><Align>ALIGN_LEFT</Align><MaxSize>50</MaxSize><Text>tablename</Text><Font><isDefault>1</isDefault></Font></Col>" +
            "<Col><ColType>Col_Type_Variant</ColType><SizeOver>SIZEOVER_FULL_ROW</SizeOver><Align>ALIGN_LEFT</Align><MaxSize>50</MaxSize><Text>dishesname</Text><Font><isDefault>1</isDefault></Font></Col>" +
            "</Cols></Row></Rows>";

        private readonly ApiServer server;

        public PrintServiceTests(ApiFixture api)
        {
            server = api.Server;
            // The service reads api_url once (APICommons.ApiURL): read it before anything loads
            // System.Web's JavaScriptSerializer, after which Mono answers no appSettings.
            Assert.NotNull(APICommons.ApiURL);
            PublicClass.ServerIP = new Uri(server.Url).Host;
            PublicClass.mComputerIP = Station;
            NetPrinter.SocketReceiveTimeout = 500;
        }

        /// <summary>A printer of this station (as FrmMain.GetPrinterSetting loads them) and a task the server holds for it, formatted.</summary>
        private PrintTask PrinterWithTask(string port, int isnostatus)
        {
            Guid pd = Guid.NewGuid();
            string pib = Guid.NewGuid().ToString();
            server.AddPrinter(pd, 1, "厨房", Station, port, isnostatus: isnostatus);
            PublicClass.printerdevicesList = new List<printerdevicesClass>
            {
                new printerdevicesClass { pdguid = pd.ToString(), pdno = "1", pdname = "厨房", port = port, porttype = 2, printbrand = 5, isnostatus = isnostatus, computerip = Station }
            };
            string head = "{\"tablename\":\"A8\",\"time\":\"2026-12-13 11:00:00\"}", dishes = "[{\"dishesname\":\"红烧肉\"}]";
            int id = server.AddPrintTask(pd, pib, head, dishes, cuttype: 2);
            CommPrintInfo cpi = new CommPrintInfo(Template, false, "bill.xml");
            cpi.FillTemInfo(new Dictionary<string, string> { { "tablename", "A8" }, { "dishesname", "红烧肉" } });
            PrintTask task = new PrintTask(id, pd, port, 1, DateTime.Now, 1, pib, 1, head, dishes, 2, "厨房", "", 1, 5);
            task.PrintData = cpi.ProducePrintStringToList(pib, 5, 0);
            task.InfoCount = 1;
            return task;
        }

        /// <summary>FrmMain as its Load leaves it (printer grid table, TaskManager with a print thread per printer).</summary>
        private static FrmMain StartService(DataTable printers)
        {
            FrmMain frm = (FrmMain)FormatterServices.GetUninitializedObject(typeof(FrmMain));
            Set(frm, "_running", true);
            Set(frm, "dtPrinter", printers);
            frm.tm = new TaskManager(Station, frm);
            return frm;
        }

        /// <summary>As FrmMain closes: the print threads are told to stop and given time to end before the rest is dropped.</summary>
        private static void Stop(FrmMain frm)
        {
            frm.tm.NotifyThreadWillStop();
            WaitUntil(() => frm.tm.GetActiveThreadCount() == 0, 10000);
            frm.tm.StopTaskDeal();
        }

        private static void Set(object o, string field, object value)
        {
            typeof(FrmMain).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        }

        private static bool WaitUntil(Func<bool> done, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) Thread.Sleep(100);
            return done();
        }

        /// <summary>
        /// PrintThread's pass for this station's task on printer pd: the tasks waiting (operation 9),
        /// the template the task's bill type names for the printer (operation 12), then
        /// CreateTaskData's rendering (PrintThread.ConvertStringToDic and CreatePrintBytes).
        /// </summary>
        private static PrintTask PrintThreadTask(FrmMain frm, printerdevicesClass pd)
        {
            PrinterService service = new PrinterService();
            DataRow row = APICommons.JsonToDataTable(service.GetDbforprinter<DbforprinterServiceNine>(
                new DbforprinterServiceClass { operationtype = 9, senderguid = Station }).printerinfos.ToString()).Select("pdguid = '" + pd.pdguid + "'").Single();
            DataRow link = APICommons.JsonToDataTable(service.GetDbforprinter<DbforprinterServiceTwelve>(
                new DbforprinterServiceClass { operationtype = 12 }).printerdevicetypebills.ToString())
                .Select(string.Format("pibguid = '{0}' and pdguid = '{1}'", row["pibguid"], pd.pdguid)).Single();
            PrintTask task = new PrintTask(Convert.ToInt32(row["printerinfoid"]), new Guid(pd.pdguid), pd.port, int.Parse(pd.pdno), DateTime.Now, 1,
                row["pibguid"].ToString(), Convert.ToInt32(row["printercount"]), row["headdata"].ToString(), row["dishesdata"].ToString(),
                Convert.ToInt32(row["cuttype"]), pd.pdname, "", 1, pd.printbrand);
            PrintThread pt = new PrintThread(Station, frm);
            PrintHeadData head = JsonConvert.DeserializeObject<PrintHeadData>(task.sHeadData);
            var keys = new Dictionary<string, string>();
            Call(pt, "ConvertStringToDic", new[] { typeof(PrintHeadData), keys.GetType(), typeof(bool) }, head, keys, false);
            keys.Add("infocreatedate", DateTime.Parse(head.time).ToString("yyyy-MM-dd HH:mm:ss"));
            keys.Add("command_var_printernum_t", task.PrinterName);
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "template", link["format"].ToString());
            object[] args = { template, task.iCutType, JsonConvert.DeserializeObject<List<PrintDishesData>>(task.sDishData), keys, 1, 1, task };
            task.PrintData = (List<byte[]>)Call(pt, "CreatePrintBytes", args.Select(a => a.GetType()).Select((t, i) => i == 4 || i == 5 ? t.MakeByRefType() : t).ToArray(), args);
            task.InfoCount = 1;
            return task;
        }

        private static object Call(object o, string method, Type[] types, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, types, null).Invoke(o, args);
        }

        [Fact]
        public void DishesOrderedAtThePosArePrintedOnTheStationsPrinter()
        {
            using (PrinterListener printer = new PrinterListener())
            {
                // The printer settings (016) add a network printer of this station, as printerlistcontrol
                // sends the dialog's printer, and list it back.
                TradeService settings = new TradeService();
                Assert.Equal("0", settings.DbforprinterService(new printerdevice
                {
                    operationtype = 21, pdno = "8", pdname = "热菜", porttype = 2, printbrand = 5, port = printer.Address, baudrate = 9600, computerip = Station
                }).code);
                Assert.Single(settings.DbforprinterService(new printerdevice { operationtype = 20 }).printerdevices, p => p.port == printer.Address);

                // The POS opens a table and orders on it, as MainWindow.OpenTable and DishesWindow.placeOrders do.
                server.AddTable("PS-A", "八号桌");
                server.AddDish("PS1", "红烧肉", 38, "热菜");
                server.AddDish("PS2", "米饭", 2, "主食");
                Assert.Equal("0", new TableService().OpenTable(new OpenTableRequestsClass
                {
                    epno = "1001", member = 2, tableno = "PS-A", tables = 1, userepno = "1001", message = "", ptid = 0, memberno = "", devicetype = 1, usingtype = 1, resv_order = ""
                }, false).code);
                Assert.Equal("0", PosSteps.Order("PS-A", PosSteps.Line("PS1", 1, "少辣"), PosSteps.Line("PS2", 2)).code);

                // The print service: this station's printers as FrmMain.GetPrinterSetting loads them
                // (operation 5), a print thread for each, and the order's task.
                PublicClass.printerdevicesList = Classloc.DeserializeJsonToObject<List<printerdevicesClass>>(new PrinterService()
                    .GetDbforprinter<DbforprinterServiceFive>(new DbforprinterServiceClass { operationtype = 5, computerip = Station }).printerdevices.ToString());
                FrmMain frm = StartService(new DataTable());
                try
                {
                    PrintTask task = PrintThreadTask(frm, PublicClass.printerdevicesList.Single(p => p.port == printer.Address));
                    Assert.True(frm.tm.AddTask(task));
                    Assert.False(frm.tm.AddTask(task));
                    Assert.True(WaitUntil(() => server.PrintTaskStatus(task.TaskID) == 1, 15000), "task not reported printed");
                    // The ticket of the shipped template, 40 columns, each column led by brand 5's font
                    // commands: the table, a line a dish with its remark under it (none for the rice), a cut.
                    string printed = Encoding.Default.GetString(printer.Received).Replace("\u001br\0\u001c&\u001c!\0\u001b!\0", "");
                    Assert.StartsWith(new string(' ', 17) + "点菜单" + new string(' ', 17) + "\r\n桌台:   八号桌" + new string(' ', 26) + "\r\n", printed);
                    Assert.Contains("\r\n红烧肉" + new string(' ', 32) + "１\r\n" + new string(' ', 20) + "少辣" + new string(' ', 16) + "\r\n米饭" + new string(' ', 34) + "２\r\n\u001dV\u0001", printed);
                    Assert.EndsWith("\u001dV\u0001", printed);
                    Assert.False(frm.tm.ExistTask(task.TaskID));
                }
                finally
                {
                    Stop(frm);
                }
            }
        }

        [Fact]
        public void PrinterThatDoesNotAnswerIsShownUnknownAndNothingIsPrinted()
        {
            using (PrinterListener printer = new PrinterListener())
            {
                PrintTask task = PrinterWithTask(printer.Address, 1);
                // The printer grid's table, as GetPrinterSetting builds it.
                DataTable shown = APICommons.JsonToDataTable(Newtonsoft.Json.JsonConvert.SerializeObject(PublicClass.printerdevicesList));
                shown.Columns.Remove("status");
                shown.Columns.Add("status");
                FrmMain frm = StartService(shown);
                try
                {
                    Assert.True(frm.tm.AddTask(task));
                    // The status query (DLE EOT 2) goes out; the printer keeps silent.
                    Assert.True(WaitUntil(() => printer.Received.Length >= 3 && printer.Received[0] == 0x10, 15000), "no status query");
                    Assert.True(WaitUntil(() => !frm.tm.ExistTask(task.TaskID), 5000), "task not let go");
                    frm.GetPrinterStatus();
                    Assert.Equal("Unknown", shown.Rows[0]["status"]);
                    Assert.Equal(0, server.PrintTaskStatus(task.TaskID));
                    Assert.DoesNotContain("红烧肉", Encoding.Default.GetString(printer.Received));
                }
                finally
                {
                    Stop(frm);
                }
            }
        }

        [Fact]
        public void DishSentWithoutRemarkPrintsNoRemarkOfTheDishBefore()
        {
            // The order ticket's dishes as the server sends them; the rice comes with its remark null.
            FrmMain frm = (FrmMain)FormatterServices.GetUninitializedObject(typeof(FrmMain));
            PrintThread pt = new PrintThread(Station, frm);
            var keys = new Dictionary<string, string> { { "tablename", "八号桌" }, { "billno", "B1" }, { "infocreatedate", "2026-12-13 11:00:00" }, { "command_var_printernum_t", "厨房" } };
            List<PrintDishesData> dishes = JsonConvert.DeserializeObject<List<PrintDishesData>>(
                "[{\"dishesname\":\"红烧肉\",\"count\":1,\"remark\":\"少辣\"},{\"dishesname\":\"米饭\",\"count\":2,\"remark\":null}]");
            PrintTask task = new PrintTask(1, Guid.NewGuid(), "", 1, DateTime.Now, 1, "1", 1, "", "", 1, "厨房", "", 1, 5);
            object[] args = { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "template", "点菜单.xml"), 1, dishes, keys, 1, 1, task };
            var bytes = (List<byte[]>)Call(pt, "CreatePrintBytes", args.Select(a => a.GetType()).Select((t, i) => i == 4 || i == 5 ? t.MakeByRefType() : t).ToArray(), args);
            string printed = Encoding.Default.GetString(bytes.SelectMany(b => b).ToArray()).Replace("\u001br\0\u001c&\u001c!\0\u001b!\0", "");
            Assert.Contains("\r\n红烧肉" + new string(' ', 32) + "１\r\n" + new string(' ', 20) + "少辣" + new string(' ', 16) + "\r\n米饭" + new string(' ', 34) + "２\r\n\u001dV\u0001", printed);
        }

        /// <summary>The forwarding listener (NetMessageSrv) of a started service, on a free port.</summary>
        private static NetMessageSrv StartForwardingListener(out FrmMain frm, out int port)
        {
            frm = (FrmMain)FormatterServices.GetUninitializedObject(typeof(FrmMain));
            frm.pt = new PrintThread(Station, frm);
            NetMessageSrv srv = (NetMessageSrv)FormatterServices.GetUninitializedObject(typeof(NetMessageSrv));
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            foreach (var f in new Dictionary<string, object> { { "_parentWin", frm }, { "listerPort", port }, { "msgBuff", new byte[990240] },
                { "m_LogSW", StreamWriter.Null }, { "WatcherThread", new Thread(() => { }) } })
                typeof(NetMessageSrv).GetField(f.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(srv, f.Value);
            srv.NetWatcher();
            return srv;
        }

        [Fact]
        public void TaskForwardedInTwoSegmentsIsTakenFromTheOtherStation()
        {
            FrmMain frm;
            int port;
            NetMessageSrv srv = StartForwardingListener(out frm, out port);
            try
            {
                // The frame NetMsgClient.ConnectToSrv sends (six digits of length, then the task), arriving in two segments.
                PrintTask task = new PrintTask(4711, Guid.NewGuid(), "127.0.0.1", 1, DateTime.Now, 1, "1", 1, "{\"tablename\":\"A8\"}", "[{\"dishesname\":\"红烧肉\"}]", 1, "厨房", "", 1, 5);
                task.PrintData = new List<byte[]>();
                byte[] data = RegisterSeriale.ToBin(task);
                byte[] frame = Encoding.Default.GetBytes(data.Length.ToString("000000")).Concat(data).ToArray();
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    NetworkStream stream = client.GetStream();
                    stream.Write(frame, 0, frame.Length / 2);
                    Thread.Sleep(300);
                    stream.Write(frame, frame.Length / 2, frame.Length - frame.Length / 2);
                    // The answer, up to the close that follows the task's hand-over to the print thread.
                    byte[] answer = new byte[10];
                    int n = 0, k;
                    while ((k = stream.Read(answer, n, answer.Length - n)) > 0) n += k;
                    Assert.Equal("OK", Encoding.Default.GetString(answer, 0, n));
                }
                // The task waits for the print thread; the same task again is refused.
                Assert.False(frm.pt.AddReceiveTask(task));
            }
            finally
            {
                srv.StopWatcher();
            }
        }

        /// <summary>An object of a type that is no print task; counts how often one is built from a frame.</summary>
        [Serializable]
        public class NotAPrintTask
        {
            public static int Built;

            [OnDeserialized]
            private void Done(StreamingContext context)
            {
                Built++;
            }
        }

        [Fact]
        public void ForwardingListenerBuildsNothingButAPrintTask()
        {
            FrmMain frm;
            int port;
            NetMessageSrv srv = StartForwardingListener(out frm, out port);
            try
            {
                // A frame as NetMsgClient.ConnectToSrv sends it, holding an object of another type.
                byte[] data = RegisterSeriale.ToBin(new NotAPrintTask());
                byte[] frame = Encoding.Default.GetBytes(data.Length.ToString("000000")).Concat(data).ToArray();
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    client.ReceiveTimeout = 2000;
                    client.GetStream().Write(frame, 0, frame.Length);
                    // Waits for the listener to take the frame: up to the close, or the timeout where no answer comes.
                    try
                    {
                        while (client.GetStream().Read(new byte[10], 0, 10) > 0)
                        {
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
                Assert.Equal(0, NotAPrintTask.Built);
            }
            finally
            {
                srv.StopWatcher();
            }
        }

        [Fact]
        public void PrinterPortThatRefusesTheConnectionIsNotReachable()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IPEndPoint ep = (IPEndPoint)listener.LocalEndpoint;
            Assert.True(TimeOutSocket.Connect(ep, 1000));
            listener.Stop();

            Assert.False(TimeOutSocket.Connect(ep, 1000));
        }
    }
}
