using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Models.Requests;
using PelvaVia.Catering.Stubs;
using PrintFormat;
using PrintHelper;
using WinPrintSrv;
using Xunit;

namespace PelvaVia.Catering.Tests.PrintService
{
    /// <summary>
    /// The print service's path from a task of the server to the printer: the task is formatted
    /// with its template (PrintFormat, as PrintThread.CreatePrintBytes does), TaskManager hands it
    /// to its printer's PrintManager, whose thread sends it and reports the result to the server.
    /// FrmMain's constructor stops at the licence check (no licence, nothing passes), so the
    /// window is taken without it, holding what its Load would have set. PrintThread itself is
    /// left out: it reads templates from the program folder (Application.StartupPath), which under
    /// the test host is the SDK's folder.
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

        [Fact]
        public void TaskOfTheServerIsSentToItsPrinterAndReportedPrinted()
        {
            using (PrinterListener printer = new PrinterListener())
            {
                PrintTask task = PrinterWithTask(printer.Address, 0);
                FrmMain frm = StartService(new DataTable());
                try
                {
                    Assert.True(frm.tm.AddTask(task));
                    Assert.False(frm.tm.AddTask(task));
                    Assert.True(WaitUntil(() => server.PrintTaskStatus(task.TaskID) == 1, 15000), "task not reported printed");
                    string printed = Encoding.Default.GetString(printer.Received);
                    Assert.Contains("Ａ８" + new string(' ', 16), printed);
                    Assert.Contains("红烧肉" + new string(' ', 14) + "\r\n", printed);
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
    }
}
