/*
 * Runs a background polling thread that turns this station's pending print jobs into raw printer
 * byte streams and hands them to the main window's task manager (parentWin.tm). Each cycle fetches
 * the station's jobs from the printer service (operation 9). It matches each job to a locally
 * cached printer row and template mapping, fills an XML template with header and dish values, and
 * numbers the tickets with running serials. Jobs forwarded from other stations arrive through
 * AddReceiveTask into a locked dictionary and are rendered the same way on the next cycle. Parsed
 * template rows are cached per file so each template is read from disk only once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using PrintFormat;
using PrintHelper;
using System.Xml;
using Models;
using Models.Requests;
using Models.Returns;
using DbEngine.Service;
using Newtonsoft.Json;

namespace WinPrintSrv
{
    /// <summary>
    /// One instance owns one worker thread. The constructor loads the printer and template tables,
    /// Start launches the loop, and Stop or parentWin.Running going false ends it.
    /// </summary>
    public class PrintThread
    {
        /// <summary>
        /// Printers bound to this station's IP. It is loaded in the constructor and reloaded by the
        /// polling loop only while it is null, so printers added later are reported as missing
        /// until a restart.
        /// </summary>
        DataTable dtPrinter;

        #region 转发打印机
        /// <summary>
        /// 添加接收kds的任务
        /// </summary>
        /// <param name="aSendDataParm">发送报文对象</param>
        /// <returns>返回状态</returns>
        public bool AddReceiveTask(PrintTask aSendDataParm)
        {
            // thisLock is shared with the forwarding section of PrintInfo, so a task can't be
            // added while the worker is enumerating or removing entries.
            lock (thisLock)
            {
                // TaskID is the dictionary key, so a second task with the same ID is rejected and
                // logged rather than overwriting the queued one.
                if (ReceiveData.ContainsKey(aSendDataParm.TaskID))
                {
                    parentWin.AddMessage("AddReceiveTask 包含此任务：" + aSendDataParm.TaskID.ToString(), true);
                    return false;
                }

                ReceiveData.Add(aSendDataParm.TaskID, aSendDataParm);
                return true;
            }
        }
        #endregion
        /// <summary>
        /// Created in the constructor but not started until Start is called.
        /// </summary>
        Thread t = null;
        /// <summary>
        /// Loop flag of PrintInfo. It is written by Start, Stop and the loop itself, and read on
        /// the worker thread.
        /// </summary>
        bool bStart = false;
        /// <summary>
        /// Guards ReceiveData only; everything else in the class is touched from the worker thread.
        /// </summary>
        object thisLock = new object();

        /// <summary>
        /// Sent as computerip for operation 11 and as senderguid for operation 9, so it selects
        /// which printers and jobs belong to this station.
        /// </summary>
        string computerIP = string.Empty;

        /// <summary>
        /// Replaced on every poll with the jobs returned by operation 9, or with an empty table
        /// when that call fails.
        /// </summary>
        DataTable dtPrintInfo;

        /// <summary>
        /// Starts empty so that the first successful GetdtPrintInfoType call assigns the whole
        /// table instead of merging into it.
        /// </summary>
        DataTable dtPrintInfoType = new DataTable();

        DateTime LastCheckTime = DateTime.Now.AddMinutes(0);

        FrmMain parentWin = null;

        /// <summary>
        /// Forwarded tasks waiting to be rendered, keyed by TaskID. Entries leave only after
        /// CreateTaskData succeeds for them.
        /// </summary>
        Dictionary<int, PrintTask> ReceiveData = new Dictionary<int, PrintTask>();


        /// <summary>
        /// Loads this station's printers (operation 11) and the template mapping (operation 12)
        /// before the thread starts. If the call fails, dtPrinter stays null and the polling loop
        /// retries the load before processing jobs.
        /// </summary>
        public PrintThread(string aComputerIP, FrmMain aParentWin)
        {
            parentWin = aParentWin;
            computerIP = aComputerIP;
            t = new Thread(new ThreadStart(PrintInfo));


            // Both loads happen before Start, so the first poll already has printer and template
            // data when the service answered.
            GetdtPrinter();

            GetdtPrintInfoType();
        }

        /// <summary>
        /// Loads this station's printers (operation 11); on a failed call dtPrinter keeps its value.
        /// </summary>
        private void GetdtPrinter()
        {
            DbforprinterServiceClass dbClass = new DbforprinterServiceClass();
            dbClass.operationtype = 11; //取本ip下打印机信息
            dbClass.computerip = computerIP;
            DbforprinterServiceEleven objDyn = new PrinterService().GetDbforprinter<DbforprinterServiceEleven>(dbClass);
            if ((objDyn != null))
            {
                if ((objDyn.code == "0"))
                {
                    // Replaces the whole table, so printers no longer returned by the service
                    // disappear on a successful reload.
                    dtPrinter = APICommons.JsonToDataTable(objDyn.devices.ToString());
                }
                else
                {
                    parentWin.AddMessage(string.Format("取本ip下打印机信息【{0}】", objDyn.msg), true);
                }
            }
        }


        /// <summary>
        /// Loads the rows that map a document type (pibguid) and printer (pdguid) to a template
        /// file name (format). CreateTaskData calls it again whenever a template is missing.
        /// </summary>
        private void GetdtPrintInfoType()
        {
            DbforprinterServiceClass dbClass = new DbforprinterServiceClass();
            dbClass.operationtype = 12; //取打印机相关单据
            DbforprinterServiceTwelve objDyn = new PrinterService().GetDbforprinter<DbforprinterServiceTwelve>(dbClass);
            if ((objDyn != null))
            {
                if ((objDyn.code == "0"))
                {
                    // On the first load the table is taken as returned. Later calls only append
                    // pairs not already present, so an existing mapping's format is never updated
                    // by a reload.
                    if (dtPrintInfoType.Rows.Count == 0)
                    {
                        dtPrintInfoType = APICommons.JsonToDataTable(objDyn.printerdevicetypebills.ToString());
                    }
                    else
                    {
                        DataTable dt = APICommons.JsonToDataTable(objDyn.printerdevicetypebills.ToString());
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // For example, if the table already holds the pair (A, P1) and the
                            // reply holds (A, P1) and (B, P1), only the (B, P1) row is appended.
                            DataRow[] existing = dtPrintInfoType.Select(string.Format("pibguid = '{0}' and pdguid = '{1}'", dt.Rows[i]["pibguid"], dt.Rows[i]["pdguid"]));
                            if (existing.Length == 0)
                            {
                                dtPrintInfoType.Rows.Add(dt.Rows[i].ItemArray);
                            }
                        }
                    }
                }
                else
                {
                    parentWin.AddMessage(string.Format("取打印机相关单据【{0}】", objDyn.msg), true);
                }
            }

        }

        public void Start()
        {
            // bStart is set before t.Start, so the while condition in PrintInfo is already true
            // when the thread enters it.
            Thread.Sleep(500);
            bStart = true;
            t.Start();
        }

        public void Stop()
        {
            bStart = false;
            // The flag is cleared first so the loop would also stop at its next check if the abort
            // did not end the thread at once.
            t.Abort();
        }

        public bool isStart
        {
            get
            {
                return bStart;
            }
        }


        /// <summary>
        /// 打印方法  ---此方法需要区分服务器-工作模式--前台模式-只区分 CreateDate
        /// </summary>
        private void PrintInfo()
        {
            // Before the first poll, the main window is asked to refresh printer status.
            parentWin.GetPrinterStatus();


            int PrintSerialNoEnd = 0;
            DbforprinterServiceClass dbClass = new DbforprinterServiceClass();
            // The overall serial starts at one past the largest number the service reports. For
            // example, 41 gives 42 for the first new ticket. If the call fails it starts at 1.
            dbClass.operationtype = 6;//取所有打印任务最大数值
            DbforprinterServiceSix objDyn = new PrinterService().GetDbforprinter<DbforprinterServiceSix>(dbClass);
            if ((objDyn != null))
            {
                if ((objDyn.code == "0"))
                {
                    PrintSerialNoEnd = objDyn.printinfoendnum;
                }
                else
                {
                    parentWin.AddMessage(string.Format("取所有打印任务最大数值【{0}】", objDyn.msg), true);
                }
            }



            PrintSerialNoEnd = (++PrintSerialNoEnd);


            int PrinterSerialNoEnd = 0;
            bool bMsg = false;
            // Each cycle sleeps, fetches jobs, renders new ones, then drains the forwarding queue.
            // An exception is logged and the loop goes on with the next cycle.
            while (bStart)
            {
                try
                {
                    string msgStr = string.Empty;
                    string infoStr = string.Empty;//打印最后信息




                    // The poll interval comes from PrintSleep.ReadPrinterInfoTime and is spent
                    // before every fetch, including the first.
                    Thread.Sleep(PrintSleep.ReadPrinterInfoTime);
                    dbClass = new DbforprinterServiceClass();
                    dbClass.operationtype = 9;//取本站点打印机对应的打印任务
                    dbClass.senderguid = computerIP;
                    DbforprinterServiceNine objDyn9 = new PrinterService().GetDbforprinter<DbforprinterServiceNine>(dbClass);
                    if ((objDyn9 != null))
                    {
                        if ((objDyn9.code == "0"))
                        {
                            dtPrintInfo = APICommons.JsonToDataTable(objDyn9.printerinfos.ToString());
                            // When the service reports a change, the overall serial restarts at 1
                            // for the jobs of this poll.
                            if (objDyn9.ischange == 1)//1已变化
                            {
                                PrintSerialNoEnd = 1;
                            }
                        }
                        else
                        {
                            dtPrintInfo = new DataTable();
                            parentWin.AddMessage(string.Format("取本站点打印机对应的打印任务【{0}】", (objDyn9.code + objDyn9.msg)), true);
                        }
                    }
                    else
                    {
                        dtPrintInfo = new DataTable();
                        parentWin.AddMessage(string.Format("取本站点打印机对应的打印任务【{0}】", ("null")), true);
                    }
                    // Each row is one print job for one printer (pdguid) and one document type
                    // (pibguid).
                    foreach (DataRow dr in dtPrintInfo.Rows)
                    {
                        string pibguid = dr["pibguid"].ToString();
                        string pdguid = dr["pdguid"].ToString();


                        dbClass = new DbforprinterServiceClass();
                        // The per-printer list serial is fetched fresh for every row and
                        // incremented once. For example, 7 becomes 8. If the call fails, the
                        // previous row's value plus one is used.
                        dbClass.operationtype = 7;//取打印机最大数值
                        dbClass.pdguid = pdguid;
                        dbClass.pibguid = pibguid;
                        DbforprinterServiceSeven objDyn7 = new PrinterService().GetDbforprinter<DbforprinterServiceSeven>(dbClass);
                        if ((objDyn7 != null))
                        {
                            if ((objDyn7.code == "0"))
                            {
                                PrinterSerialNoEnd = objDyn7.deviceprintinfoendnum;
                            }
                            else
                            {
                                parentWin.AddMessage(string.Format("取打印机最大数值【{0}】", objDyn7.msg), true);
                            }
                        }

                        PrinterSerialNoEnd = (++PrinterSerialNoEnd);

                        int FronCount = Convert.ToInt32(dr["printercount"].ToString());
                        int TaskID = int.Parse(dr["printerinfoid"].ToString());
                        // Jobs already held by the task manager are skipped, so the same job
                        // returned by later polls is not rendered twice.
                        if (parentWin.tm.ExistTask(TaskID))
                        {
                            continue;
                        }

                        string CreateDate = dr["createdate"].ToString();

                        // The printer table is reloaded lazily only while it is null. When it is
                        // still null the job is skipped for this cycle.
                        if (dtPrinter == null)
                            GetdtPrinter();
                        if (dtPrinter == null)
                            continue;

                        // Only the first printer row matching pdguid is used. A job for a printer
                        // this station does not own is logged and skipped.
                        DataRow[] printerRow = dtPrinter.Select("pdguid = '" + pdguid + "'");
                        if (printerRow.Length == 0)
                        {
                            parentWin.AddMessage(string.Format("【本站点不包括此打印机[{0}]对应的数据】", pdguid), true);
                            continue;
                        }
                        // bypdid names the printer this one forwards to. An empty value leaves
                        // TranPrinterID as Guid.Empty, meaning no forwarding.
                        object aTranPrinterID = printerRow[0]["bypdid"];
                        int PrinterNo = Convert.ToInt32(printerRow[0]["pdno"].ToString());
                        string PrinterPort = printerRow[0]["port"].ToString();
                        string PrinterName = printerRow[0]["pdname"].ToString();
                        int printbrand = Convert.ToInt32(printerRow[0]["printbrand"].ToString());
                        PrinterPortType PrinterType = (PrinterPortType)Convert.ToInt32(printerRow[0]["porttype"].ToString());

                        int PrintStatus = Convert.ToInt32(dr["status"].ToString());

                        // A printer without a port value cannot be reached, so its jobs are logged
                        // and skipped.
                        if (PrinterPort == string.Empty)
                        {
                            parentWin.AddMessage(string.Format("【没有设置{0}打印机的IP】", PrinterName), true);
                            continue;
                        }

                        Guid TranPrinterID = Guid.Empty;
                        if (aTranPrinterID != null && aTranPrinterID.ToString().Length > 0)
                            TranPrinterID = new Guid(aTranPrinterID.ToString());
                        string aheadData = dr["headdata"].ToString();
                        string adishsData = dr["dishesdata"].ToString();
                        int iCutType = int.Parse(dr["cuttype"].ToString());
                        PrintTask task = null;
                        // Both serials are passed by ref. On success they come back advanced by
                        // the number of tickets produced, so the next job continues the numbering.
                        task = CreateTaskData(TaskID, new Guid(pdguid), PrinterPort, PrinterNo, PrinterName,
                            ref PrintSerialNoEnd, DateTime.Parse(CreateDate), FronCount, pibguid, TranPrinterID,
                            aheadData, adishsData, iCutType, ref PrinterSerialNoEnd, printbrand);

                        // A failed render leaves no data on the task. The job is then only logged
                        // and never handed to the task manager.
                        if (task.PrintData == null || task.PrintData.Count == 0)
                        {
                            parentWin.AddMessage(string.Format("添加新任务，[{1}],Task【{0}】没有数据", TaskID, PrinterName), true);
                            continue;
                        }


                        // Only a task the manager accepts is logged as added.
                        if (parentWin.tm.AddTask(task))
                        {
                            parentWin.AddMessage(string.Format("打印机【{0}】添加打印任务---Package_ID:{1}", PrinterName, TaskID), true);
                        }
                    }
                    //处理转发任务
                    lock (thisLock)
                    {
                        List<int> lstKeys = new List<int>();
                        foreach (int i in ReceiveData.Keys)
                        {
                            PrintTask forwardedTask = ReceiveData[i];

                            // -1 tells CreateTaskData to use the serials already stored on the
                            // forwarded task instead of this station's counters.
                            int i1 = -1;
                            int i2 = -1;
                            // A task that fails to render stays in ReceiveData and is tried again
                            // on the next cycle.
                            if (CreateTaskData(forwardedTask, ref i1, ref i2))
                            {
                                parentWin.tm.AddTranTask(forwardedTask);
                                lstKeys.Add(i);
                            }
                            else
                            {
                                parentWin.AddMessage(string.Format("生成转发任务失败，TaskID【{0}】", i), true);
                            }
                        }
                        // Keys are removed after the enumeration because a Dictionary cannot be
                        // modified while it is being enumerated.
                        foreach (int i in lstKeys)
                        {
                            if (ReceiveData.ContainsKey(i))
                                ReceiveData.Remove(i);
                        }
                        lstKeys.Clear();
                    }
                    // The idle message is written only on seconds divisible by 10. bMsg stops it
                    // repeating for later cycles that fall in the same such second.
                    if (DateTime.Now.Second % 10 == 0)
                    {
                        if (!bMsg)
                        {
                            parentWin.AddMessage(string.Format("等待新打印任务"), true);
                            bMsg = true;
                        }

                    }
                    else
                    {
                        bMsg = false;
                    }

                    GC.Collect();

                    // The loop ends by itself once the main window reports it is no longer
                    // running.
                    if (!parentWin.Running)
                    {
                        bStart = false;
                    }
                }
                catch (Exception ex)
                {
                    parentWin.AddMessage("thread err!---" + ex.Message + ex.Source + ex.StackTrace.ToString(), true);
                }

            }
            bStart = false;
            parentWin.AddMessage("thread exit!", true);
        }


        Dictionary<string, string> tempDic = new Dictionary<string, string>();
        Dictionary<string, List<PrintRow>> DicCommPrintInfo = new Dictionary<string, List<PrintRow>>();

        private PrintTask CreateTaskData(int aTaskID, Guid aPrinterID, string aPrinterIP, int aPrinterNo, string aPrinterName,
            ref int iPrintSerialNo, DateTime aCreateTime, int aReportCount, string aPrinterInfoTypeID, Guid aTranPrinterID, string aheadData,
            string adishsData, int aiCutType, ref int iPrintListSerialNo, int printbrand)
        {
            // The task is stamped with the server's clock rather than this machine's.
            DateTime date = Api.GetServerDateTime();

            PrintTask tmp = new PrintTask(aTaskID, aPrinterID, aPrinterIP, aPrinterNo, date, iPrintSerialNo,
                aPrinterInfoTypeID, aReportCount, aheadData, adishsData, aiCutType, aPrinterName, "", iPrintListSerialNo, printbrand);

            // For a forwarding printer, operation 8 finds the site of the target printer. The
            // first site's computerip becomes TranMachineName.
            if (aTranPrinterID != Guid.Empty)
            {
                tmp.TargetPrinterID = aTranPrinterID;


                DataTable dtSite = new DataTable();
                DbforprinterServiceClass dbClass = new DbforprinterServiceClass();
                dbClass.operationtype = 8;//取转移任务的打印机对应的站点信息
                dbClass.pdguid = aTranPrinterID.ToString();
                DbforprinterServiceEight objDyn8 = new PrinterService().GetDbforprinter<DbforprinterServiceEight>(dbClass);
                if ((objDyn8 != null))
                {
                    if ((objDyn8.code == "0"))
                    {
                        dtSite = APICommons.JsonToDataTable(objDyn8.sites.ToString());
                    }
                    else
                    {
                        parentWin.AddMessage(string.Format("取转移任务的打印机对应的站点信息或获取转发打印机信息【{0}】", objDyn8.msg), true);
                    }
                }
                if (dtSite.Rows.Count > 0)
                {
                    tmp.TranMachineName = dtSite.Rows[0]["computerip"].ToString().Trim();
                }
            }
            // The boolean result is not read here. A failure leaves PrintData unassigned, which
            // PrintInfo detects through its null-or-empty check.
            bool b = CreateTaskData(tmp, ref iPrintSerialNo, ref iPrintListSerialNo);
            return tmp;
        }


        /// <summary>
        /// Renders one task into PrintData. For forwarded tasks it first resolves the next hop,
        /// then picks the template, builds the key/value set and produces bytes. It returns false
        /// and logs on any exception.
        /// </summary>
        private bool CreateTaskData(PrintTask aSendDataParm, ref int aPrintSerialNo, ref int aPrintListSerialNo)
        {
            bool bRet = false;
            try
            {
                #region 转发打印机
                // For a forwarded task, TargetPrinterID is resolved through operation 8 into the
                // printer's number, name, port and brand. The task is then re-addressed to it.
                if (aSendDataParm.isTraned)
                {
                    aSendDataParm.CreateDate = Api.GetServerDateTime();
                    Guid aTranPrinterID = Guid.Empty;
                    DataTable dtTmpPrinter = new DataTable();
                    dtTmpPrinter = getDtTmpPrinter(aSendDataParm, dtTmpPrinter);
                    if (dtTmpPrinter.Rows.Count > 0)
                    {
                        // When the task has not yet been re-labelled (TranPrinterNo equals
                        // PrinterNo), only the target fields are set. Otherwise the chain is
                        // prefixed, for example PrinterNo "1" with TranPrinterNo "[2]" becomes
                        // "[2]<---1".
                        if (aSendDataParm.TranPrinterNo == aSendDataParm.PrinterNo)
                        {
                            aSendDataParm.TranPrinterNo = string.Format("[{0}]", Convert.ToInt32(dtTmpPrinter.Rows[0]["pdno"].ToString()));
                            aSendDataParm.TranPrinterName = string.Format("[{0}]", dtTmpPrinter.Rows[0]["pdname"].ToString());
                        }
                        else
                        {
                            aSendDataParm.PrinterNo = aSendDataParm.TranPrinterNo + "<---" + aSendDataParm.PrinterNo;
                            aSendDataParm.TranPrinterNo = string.Format("[{0}]", Convert.ToInt32(dtTmpPrinter.Rows[0]["pdno"].ToString()));

                            aSendDataParm.PrinterName = aSendDataParm.TranPrinterName + "<---" + aSendDataParm.PrinterName;
                            aSendDataParm.TranPrinterName = string.Format("[{0}]", dtTmpPrinter.Rows[0]["pdname"].ToString());
                        }
                        aSendDataParm.TranPrinterID = aSendDataParm.TargetPrinterID;
                        aSendDataParm.TranPrinterIP = dtTmpPrinter.Rows[0]["port"].ToString();
                        aSendDataParm._printbrand = Int32.Parse(dtTmpPrinter.Rows[0]["printbrand"].ToString());
                        dtTmpPrinter = getDtTmpPrinter(aSendDataParm, dtTmpPrinter);
                        if (dtTmpPrinter.Rows.Count > 0)
                        {
                            // The target's own bypdid decides whether the task can travel one hop
                            // further. An empty value clears the target so forwarding stops here.
                            object aByPdID = dtTmpPrinter.Rows[0]["bypdid"];
                            if (aByPdID == null || aByPdID.ToString().Length == 0)
                            {
                                aTranPrinterID = Guid.Empty;
                                aSendDataParm.TargetPrinterID = Guid.Empty;
                                aSendDataParm.TranMachineName = "";
                            }
                            else
                            {
                                aTranPrinterID = new Guid(aByPdID.ToString());
                                // If the current target number already appears inside the
                                // accumulated PrinterNo chain, the task is marked as circling, for
                                // example chain "[2]<---1" with target "[2]".
                                if (aSendDataParm.PrinterNo.Length > aSendDataParm.TranPrinterNo.Length && aSendDataParm.PrinterNo.IndexOf(aSendDataParm.TranPrinterNo) >= 0)
                                {
                                    aSendDataParm.IsTranCircle = true;
                                }
                                aSendDataParm.TargetPrinterID = aTranPrinterID;
                                DataTable dtPrinter = new DataTable();
                                DbforprinterServiceClass dbClass = new DbforprinterServiceClass();
                                // Operation 10 looks up the next-hop printer so its station's
                                // computerip can be stored as TranMachineName.
                                dbClass.operationtype = 10;//取打印机相关信息
                                dbClass.pdguid = aTranPrinterID.ToString();
                                DbforprinterServiceTen objDyn = new PrinterService().GetDbforprinter<DbforprinterServiceTen>(dbClass);
                                if ((objDyn != null))
                                {
                                    if ((objDyn.code == "0"))
                                    {
                                        dtPrinter = APICommons.JsonToDataTable(objDyn.printerdevice.ToString());
                                    }
                                    else
                                    {
                                        parentWin.AddMessage(string.Format("取打印机相关信息【{0}】", objDyn.msg), true);
                                    }
                                }
                                if (dtPrinter.Rows.Count > 0)
                                {
                                    aSendDataParm.TranMachineName = dtPrinter.Rows[0]["computerip"].ToString().Trim();
                                    dtPrinter.Rows.Clear();
                                    dtPrinter = null;
                                }
                            }
                        }
                        else
                        {
                            aSendDataParm.TargetPrinterID = Guid.Empty;
                            aSendDataParm.TranMachineName = "";
                        }
                    }
                    else
                    {
                        // No site row for the target means the task cannot be forwarded further,
                        // so the target and machine name are cleared.
                        aSendDataParm.TargetPrinterID = Guid.Empty;
                        aSendDataParm.TranMachineName = "";
                    }
                    dtTmpPrinter.Rows.Clear();
                    dtTmpPrinter = null;
                    GC.Collect();
                }
                #endregion

                #region 取模板文件
                string tmpTempFile = "";
                string aUserPath = parentWin.AppPath + "\\usertemplate\\";
                string aPath = parentWin.AppPath + "\\template\\";

                // The template file name comes from the (document type, printer) mapping. A
                // missing row leaves it empty.
                DataRow[] mappings = dtPrintInfoType.Select(string.Format("pibguid = '{0}' and pdguid = '{1}'", aSendDataParm.PrintInfoTypeID, aSendDataParm.PrinterID));
                if (mappings.Length > 0)
                {
                    if (mappings[0]["format"] != null)
                        tmpTempFile = mappings[0]["format"].ToString();
                }
                // iCutType selects the layout in CreatePrintBytes: 5 renders labels, 2 makes one
                // ticket per dish, 3 makes one ticket per rcname group, and any other value makes
                // one ticket holding all dishes.
                int splitType = 1;
                splitType = aSendDataParm.iCutType;
                // A missing template triggers a mapping reload and an exception. The task is then
                // not rendered this time.
                if (tmpTempFile == "" || !File.Exists(aPath + tmpTempFile))
                {
                    GetdtPrintInfoType();
                    throw new Exception(string.Format("模板文件【{0}】不存在,开始同步数据！", tmpTempFile));
                }

                // A file of the same name under usertemplate takes precedence over the one under
                // template.
                if (File.Exists(aUserPath + tmpTempFile))
                {
                    tmpTempFile = aUserPath + tmpTempFile;
                }
                else
                {
                    tmpTempFile = aPath + tmpTempFile;
                }
                #endregion

                #region  **************** 组印单打印格式 ***************
                Dictionary<string, string> KeyValues = new Dictionary<string, string>();

                int iDishCount = 0;
                DateTime dtCreateDate = DateTime.Now;

                // The header is deserialized from JSON. Its properties become template keys in
                // lower case, matching how every key in KeyValues is looked up.
                PrintHeadData aphd = JsonConvert.DeserializeObject<PrintHeadData>(aSendDataParm.sHeadData);
                List<PrintDishesData> apdds = new List<PrintDishesData>();
                if (aSendDataParm.sDishData.Length > 0)
                {
                    apdds = JsonConvert.DeserializeObject<List<PrintDishesData>>(aSendDataParm.sDishData);
                }
                else
                {
                    // With no dish data, one empty dish is used so the template still produces one
                    // ticket.
                    apdds.Add(new PrintDishesData());
                }

                // Header values are added without replacing keys, and the dish count stays 0.
                // DishTime comes from the header's time field, or the current time when the header
                // is null.
                if (aphd != null && apdds != null)
                {
                    ConvertStringToDic(aphd, KeyValues, false);
                    iDishCount = 0;
                    dtCreateDate = DateTime.Parse(aphd.time);
                }
                aSendDataParm.InfoCount = iDishCount;
                aSendDataParm.DishTime = dtCreateDate;

                #endregion

                // -1 selects the serial stored on the task, which is the forwarded case. Otherwise
                // this station's running counter is used.
                int printSerialNo = aPrintSerialNo;
                if (aPrintSerialNo == -1)
                    printSerialNo = aSendDataParm.PrintSerialNo;
                else
                    printSerialNo = aPrintSerialNo;

                KeyValues.Add("InfoCreateDate".ToLower(), aSendDataParm.DishTime.ToString("yyyy-MM-dd HH:mm:ss"));
                KeyValues.Add("PrintInfoPackageNum".ToLower(), aSendDataParm.InfoCount.ToString());
                KeyValues.Add("COMMAND_VAR_PRINTERMSGNUM_T".ToLower(), printSerialNo.ToString());

                int printListSerialNo = aPrintListSerialNo;
                if (aPrintListSerialNo == -1)
                    printListSerialNo = aSendDataParm.PrintListSerialNo;
                else
                    printListSerialNo = aPrintListSerialNo;

                KeyValues.Add("COMMAND_VAR_PRINTERLISTSERIALNO".ToLower(), printListSerialNo.ToString());
                // A local task shows its own printer name. A forwarded task shows
                // "target<---source" and records the source in TransmitFromPrinterNo.
                if (!aSendDataParm.isTraned)
                {
                    KeyValues.Add("COMMAND_VAR_PRINTERNUM_T".ToLower(), aSendDataParm.PrinterName.ToString());
                }
                else
                {
                    if (KeyValues.ContainsKey("TransmitFromPrinterNo".ToLower()))
                    {
                        KeyValues["TransmitFromPrinterNo".ToLower()] = aSendDataParm.PrinterName.ToString();
                    }
                    else
                    {
                        KeyValues.Add("TransmitFromPrinterNo".ToLower(), aSendDataParm.PrinterName.ToString());
                    }

                    if (KeyValues.ContainsKey("COMMAND_VAR_PRINTERNUM_T".ToLower()))
                    {
                        KeyValues["COMMAND_VAR_PRINTERNUM_T".ToLower()] = string.Format("{0}<---{1}", aSendDataParm.TranPrinterName, aSendDataParm.PrinterName);
                    }
                    else
                    {
                        KeyValues.Add("COMMAND_VAR_PRINTERNUM_T".ToLower(), string.Format("{0}<---{1}", aSendDataParm.TranPrinterName, aSendDataParm.PrinterName));
                    }
                }

                // Starting values are kept so the number of tickets produced can be computed
                // afterwards as the difference.
                int InfoCount = printSerialNo;
                int InfoListCount = printListSerialNo;
                List<byte[]> sData = CreatePrintBytes(tmpTempFile, splitType, apdds, KeyValues, ref printSerialNo, ref printListSerialNo, aSendDataParm);

                if (sData.Count == 0)
                {
                    throw new Exception("没有打印数据");
                }
                #region 如果打印机打印图片
                // When the header sets picdata to "1", the picture commands from the main window
                // are placed before the ticket bytes.
                if (KeyValues.ContainsKey("picdata") && KeyValues["picdata"] == "1")
                {
                    List<byte[]> listPicData = parentWin.GetPrintPicData();
                    if (listPicData.Count > 0)
                    {
                        List<byte[]> lstCmds = new List<byte[]>();
                        lstCmds.AddRange(listPicData);
                        lstCmds.AddRange(sData);
                        sData = new List<byte[]>();
                        sData.AddRange(lstCmds);
                        lstCmds = null;
                    }
                }
                #endregion
                #region 如果打印机无钱箱也打开
                // When isnocashboxflag is "1", this five-byte command is placed first. With both
                // flags set it ends up ahead of the picture data.
                if (KeyValues.ContainsKey("isnocashboxflag") && KeyValues["isnocashboxflag"] == "1")
                {
                    List<byte[]> lstCmds = new List<byte[]>();
                    List<byte[]> lstCmds1 = new List<byte[]>();
                    byte[] b = new byte[5] { 0x1B, 0x70, 0x00, 0x19, 0xFA };
                    lstCmds.Add(b);
                    lstCmds1.AddRange(lstCmds);
                    lstCmds1.AddRange(sData);
                    sData = new List<byte[]>();
                    sData.AddRange(lstCmds1);
                    lstCmds1 = null;
                }
                #endregion
                aSendDataParm.PrintData = sData;

                // Only local tasks write the advanced serials back to the caller. For example,
                // starting at 10 and producing three tickets gives InfoCount 3 and returns 13.
                if (aSendDataParm.isTraned)
                {
                    aSendDataParm.InfoCount = (printSerialNo - InfoCount);
                    aSendDataParm.isFinished = PrintStatus.重试;
                }
                else
                {
                    aSendDataParm.InfoCount = (printSerialNo - InfoCount);
                    aPrintSerialNo = printSerialNo;
                    aPrintListSerialNo = printListSerialNo;
                    aSendDataParm.isFinished = PrintStatus.等待;
                }

                aSendDataParm.isSended = false;

                bRet = true;
            }
            catch (Exception ex)
            {
                parentWin.AddMessage(string.Format("生成打印数据错误：打印机号{0}，{1}", aSendDataParm.PrinterNo, (ex.Message + ex.StackTrace)), true);
            }
            return bRet;
        }
        /// <summary>
        /// Runs operation 8 for the task's TargetPrinterID and returns its sites table. On a failed
        /// call the table passed in is returned unchanged.
        /// </summary>
        private DataTable getDtTmpPrinter(PrintTask aSendDataParm, DataTable dtTmpPrinter)
        {
            DbforprinterServiceClass dbClass = new DbforprinterServiceClass();
            dbClass.operationtype = 8;//取转移任务的打印机对应的站点信息
            dbClass.pdguid = aSendDataParm.TargetPrinterID.ToString();
            DbforprinterServiceEight objDyn8 = new PrinterService().GetDbforprinter<DbforprinterServiceEight>(dbClass);
            if ((objDyn8 != null))
            {
                if ((objDyn8.code == "0"))
                {
                    dtTmpPrinter = APICommons.JsonToDataTable(objDyn8.sites.ToString());
                }
            }
            return dtTmpPrinter;
        }



        /// <summary>
        /// Produces the command bytes for one task according to aSplitType. aInfoCount and
        /// aInfoListCount are advanced once per ticket produced. aKeyValues is updated in place
        /// with each dish's values.
        /// </summary>
        private List<byte[]> CreatePrintBytes(string aTempFileName, int aSplitType, List<PrintDishesData> aListData, Dictionary<string, string> aKeyValues, ref int aInfoCount, ref int aInfoListCount, PrintTask aSendDataParm)
        {
            // Loads the template XML into tempDic first, because getCommPrintInfomPrintRow reads
            // it from there by file name.
            TempDicAdd(aTempFileName);
            List<byte[]> gs = new List<byte[]>();
            string strAlign = string.Empty;

            if (aSplitType == 5)//标签打印格式4030
            {
                // Errors in the label branch are swallowed and leave gs empty, which
                // CreateTaskData then reports as having no print data.
                try
                {
                    string aTempFileName2 = "T88_直连版标签4030.tnw.xml";
                    // Document types "9" and "49" use a separate label template. All others use
                    // the default label template.
                    if (aSendDataParm.PrintInfoTypeID == "9" || aSendDataParm.PrintInfoTypeID == "49")
                    {
                        aTempFileName2 = "T88_直连版退菜标签.tnw.xml";
                    }
                    string aUserPath = parentWin.AppPath + "\\usertemplate\\";
                    string aPath = parentWin.AppPath + "\\template\\";
                    if (aTempFileName2 == "" || !File.Exists(aPath + aTempFileName2))
                    {
                        parentWin.AddMessage(string.Format("模板文件【{0}】不存在,请上传同步数据！", aTempFileName2), true);
                        throw new Exception("");
                    }

                    if (File.Exists(aUserPath + aTempFileName2))
                    {
                        aTempFileName2 = aUserPath + aTempFileName2;
                    }
                    else
                    {
                        aTempFileName2 = aPath + aTempFileName2;
                    }

                    TempDicAdd(aTempFileName2);
                    // printbrand picks the label helper. Brand 13 is the only one given a margin
                    // of 85, the other brand in that branch gets 0, and brands not listed produce
                    // no bytes.
                    if (aSendDataParm.printbrand == 7)
                        gs.AddRange(LabelPrintHelper.GetSprt5837(aListData, aKeyValues));
                    else if (aSendDataParm.printbrand == 8)
                        gs.AddRange(LabelPrintHelper.GetSprt4030(aListData, aKeyValues, tempDic, aTempFileName2, aSendDataParm.printbrand));
                    else if (aSendDataParm.printbrand == 9 || aSendDataParm.printbrand == 11 || aSendDataParm.printbrand == 12)
                        gs.AddRange(LabelPrintHelper.GetJb4030(aListData, aKeyValues, tempDic, aTempFileName2, aSendDataParm.printbrand));
                    else if (aSendDataParm.printbrand == 10 || aSendDataParm.printbrand == 13)
                    {
                        int margin = 0;
                        if (aSendDataParm.printbrand == 13) margin = 85;
                        gs.AddRange(LabelPrintHelper.GetJb5837(aListData, aKeyValues, margin, tempDic, aTempFileName2, aSendDataParm.printbrand));
                    }
                    else if (aSendDataParm.printbrand == 14)
                        gs.AddRange(LabelPrintHelper.GetXprinter4030(aListData, aKeyValues, tempDic, aTempFileName2, aSendDataParm.printbrand));
                }
                catch (Exception)
                {
                }
            }
            else if (aSplitType == 2)
            {
                foreach (PrintDishesData pd in aListData)
                {
                    // A fresh template copy is taken for each dish, so every dish becomes its own
                    // ticket with its own pair of serials.
                    PrintFormat.CommPrintInfo aCpi = getCommPrintInfomPrintRow(aTempFileName);
                    ConvertStringToDic(pd, aKeyValues, true);
                    aKeyValues["COMMAND_VAR_PRINTERMSGNUM_T".ToLower()] = aInfoCount.ToString();
                    aInfoCount = aInfoCount + 1;
                    aKeyValues["COMMAND_VAR_PRINTERLISTSERIALNO".ToLower()] = aInfoListCount.ToString();
                    aInfoListCount = aInfoListCount + 1;

                    aCpi.FillTemInfo(aKeyValues);

                    List<byte[]> billPrintCmdBytes = aCpi.ProducePrintStringToList(aSendDataParm.PrintInfoTypeID, aSendDataParm.printbrand, GetPrinterDevicesPdType(aSendDataParm.PrinterID.ToString()));
                    gs.AddRange(billPrintCmdBytes);
                }
            }
            else if (aSplitType == 3)
            {
                List<string> lstDish = new List<string>();
                List<PrintDishesData> alstDish = new List<PrintDishesData>();
                List<PrintRow> plrnew = new List<PrintRow>();



                bool _ifUse = true;

                // Dishes are grouped by rcname in first-seen order. For example, dishes A, B, A
                // give two tickets: A with two dish blocks and B with one.
                foreach (PrintDishesData pd in aListData)
                {
                    _ifUse = true;
                    if (_ifUse)
                    {

                        string strDish = pd.rcname;
                        if (!lstDish.Contains(strDish))
                            lstDish.Add(strDish);
                        alstDish.Add(pd);
                    }
                }
                for (int i = 0; i < lstDish.Count; i++)
                {
                    PrintFormat.CommPrintInfo aCpi = getCommPrintInfomPrintRow(aTempFileName);

                    plrnew.Clear();
                    // Record-set rows are cloned before any filling, so each extra dish in the
                    // group receives unfilled copies of the detail rows.
                    for (int rowindex = 0; rowindex < aCpi.mPrintRow.Count; rowindex++)
                    {
                        if (aCpi.mPrintRow[rowindex].RowType == EnumRowType.rowRecordSet)
                        {
                            PrintRow pt = aCpi.mPrintRow[rowindex].Clone();
                            plrnew.Add(pt);
                        }
                    }
                    aKeyValues["COMMAND_VAR_PRINTERMSGNUM_T".ToLower()] = aInfoCount.ToString();
                    aInfoCount = aInfoCount + 1;
                    aKeyValues["COMMAND_VAR_PRINTERLISTSERIALNO".ToLower()] = aInfoListCount.ToString();
                    aInfoListCount = aInfoListCount + 1;
                    int intCount = 0;
                    for (int j = 0; j < alstDish.Count; j++)
                    {
                        string strDish = alstDish[j].rcname;
                        if (strDish == lstDish[i])
                        {
                            ConvertStringToDic(alstDish[j], aKeyValues, true);
                            intCount += 1;
                        }
                        else
                        { continue; }

                        // From the second dish of a group onward, copies of the detail rows are
                        // inserted right after the current last detail row before that dish is
                        // filled.
                        if (intCount > 1)
                        {
                            int rl = GetPosForLastRecordSetRow(aCpi);
                            for (int j1 = 0; j1 < plrnew.Count; j1++)
                            {
                                PrintRow ptnew = plrnew[j1].Clone();
                                aCpi.AddPrintRow(ptnew, rl);
                                rl++;
                            }
                        }
                        // FillTemInfo runs once per dish, while aKeyValues holds that dish's
                        // values, before the next dish overwrites them.
                        aCpi.FillTemInfo(aKeyValues);
                    }
                    List<byte[]> billPrintCmdBytes = aCpi.ProducePrintStringToList(aSendDataParm.PrintInfoTypeID, aSendDataParm.printbrand, GetPrinterDevicesPdType(aSendDataParm.PrinterID.ToString()));
                    gs.AddRange(billPrintCmdBytes);

                }

            }
            else
            {
                List<PrintRow> plr = new List<PrintRow>();
                PrintFormat.CommPrintInfo aCpi = getCommPrintInfomPrintRow(aTempFileName);
                string strDish = string.Empty;
                aKeyValues["COMMAND_VAR_PRINTERMSGNUM_T".ToLower()] = aInfoCount.ToString();
                aInfoCount = aInfoCount + 1;
                aKeyValues["COMMAND_VAR_PRINTERLISTSERIALNO".ToLower()] = aInfoListCount.ToString();
                aInfoListCount = aInfoListCount + 1;

                // Default layout: one ticket and one pair of serials for the whole task, with the
                // detail rows repeated per dish using the same insert-then-fill steps as the
                // grouped layout.
                plr.Clear();
                for (int rowindex = 0; rowindex < aCpi.mPrintRow.Count; rowindex++)
                {
                    if (aCpi.mPrintRow[rowindex].RowType == EnumRowType.rowRecordSet)
                    {
                        PrintRow pt = aCpi.mPrintRow[rowindex].Clone();
                        plr.Add(pt);
                    }
                }
                int rc = 0;
                foreach (PrintDishesData pd in aListData)
                {
                    ConvertStringToDic(pd, aKeyValues, true);
                    rc += 1;
                    if (rc > 1)
                    {
                        int rl = GetPosForLastRecordSetRow(aCpi);
                        for (int j1 = 0; j1 < plr.Count; j1++)
                        {
                            PrintRow pt = plr[j1].Clone();
                            aCpi.AddPrintRow(pt, rl);
                            rl++;
                        }
                    }
                    aCpi.FillTemInfo(aKeyValues);
                }
                List<byte[]> billPrintCmdBytes = aCpi.ProducePrintStringToList(aSendDataParm.PrintInfoTypeID, aSendDataParm.printbrand, GetPrinterDevicesPdType(aSendDataParm.PrinterID.ToString()));
                // An empty result is not added, leaving gs empty so the caller reports that there
                // is no print data.
                if (billPrintCmdBytes.Count > 0)
                    gs.AddRange(billPrintCmdBytes);
            }
            return gs;
        }


        #region New CommPrintInfo
        /// <summary>
        /// Returns a template object with its own cloned rows. The first call for a file parses the
        /// cached XML and stores clones. Later calls rebuild from those clones, so edits made while
        /// filling never reach the cache.
        /// </summary>
        private PrintFormat.CommPrintInfo getCommPrintInfomPrintRow(string aTempFileName)
        {
            PrintFormat.CommPrintInfo aCpi = new CommPrintInfo(aTempFileName);

            if (!DicCommPrintInfo.ContainsKey(aTempFileName))
            {
                // Requires tempDic to already hold this file, which TempDicAdd ensures at the
                // start of CreatePrintBytes.
                aCpi = new CommPrintInfo(tempDic[aTempFileName], false, aTempFileName);
                List<PrintRow> prs = new List<PrintRow>();
                foreach (PrintRow pr in aCpi.mPrintRow)
                {
                    prs.Add(pr.Clone());
                }
                DicCommPrintInfo.Add(aTempFileName, prs);
            }
            else
            {
                foreach (PrintRow pr in DicCommPrintInfo[aTempFileName])
                {
                    aCpi.mPrintRow.Add(pr.Clone());
                }
            }
            return aCpi;
        }
        /// <summary>
        /// Caches each template's XML by full path. A file is read from disk only the first time
        /// its path is seen.
        /// </summary>
        private void TempDicAdd(string aTempFileName)
        {
            if (!tempDic.ContainsKey(aTempFileName))
            {
                XmlDocument doc = new XmlDocument();
                // A missing or malformed file throws here, and the exception propagates to the
                // caller.
                doc.Load(aTempFileName);
                tempDic.Add(aTempFileName, doc.OuterXml);
                doc = null;
            }
        }
        #endregion

        //取最后一个明细行下一行的位置
        private int GetPosForLastRecordSetRow(PrintFormat.CommPrintInfo aCpi)
        {
            bool b = false;
            int ipos = 0;
            // Returns the index of the first non-detail row after the first detail block. For
            // example, rows header, detail, detail, footer give 3. If nothing follows that block,
            // the result is 0.
            for (int rowindex = 0; rowindex < aCpi.mPrintRow.Count; rowindex++)
            {
                if (!b)
                {
                    if (aCpi.mPrintRow[rowindex].RowType == EnumRowType.rowRecordSet)
                        b = true;
                }
                else
                {
                    if (aCpi.mPrintRow[rowindex].RowType != EnumRowType.rowRecordSet)
                    {
                        ipos = rowindex;
                        break;
                    }
                }
            }
            return ipos;
        }

        private void ConvertStringToDic(string strData, Dictionary<string, string> KeyValues, bool bReplace)
        {
            string[] infos = strData.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < infos.Length; i++)
            {
                string[] rows = infos[i].Split(new string[] { "/" }, StringSplitOptions.None);
                if (!KeyValues.ContainsKey(rows[1].Trim().ToLower()))
                    KeyValues.Add(rows[1].Trim().ToLower(), rows[0]);
                else
                {
                    if (bReplace)
                        KeyValues[rows[1].Trim().ToLower()] = rows[0];
                }

            }
        }

        /// <summary>
        /// Copies each header property into KeyValues under its lower-case name. With bReplace
        /// false, as CreateTaskData uses it, keys already present keep their values.
        /// </summary>
        private void ConvertStringToDic(PrintHeadData aphd, Dictionary<string, string> KeyValues, bool bReplace)
        {
            try
            {
                PropertyInfo[] propertyinfos = aphd.GetType().GetProperties();

                for (int i = 0; i < propertyinfos.Length; i++)
                {
                    PropertyInfo pf = propertyinfos[i];
                    // A property whose value is null throws on ToString. That property is skipped
                    // and the rest are still copied.
                    try
                    {
                        if (!KeyValues.ContainsKey(pf.Name.ToLower()))
                            KeyValues.Add(pf.Name.ToLower(), pf.GetValue(aphd, null).ToString());
                        else
                        {
                            if (bReplace)
                                KeyValues[pf.Name.ToLower()] = pf.GetValue(aphd, null).ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        private void ConvertStringToDic(PrintDishesData apdd, Dictionary<string, string> KeyValues, bool bReplace)
        {
            // A null property is copied as an empty string, so no value is carried over from the
            // earlier dish.
            try
            {
                // Called with bReplace true for every dish, so each dish's values replace the
                // previous dish's under the same lower-case keys.
                PropertyInfo[] propertyinfos = apdd.GetType().GetProperties();

                for (int i = 0; i < propertyinfos.Length; i++)
                {
                    PropertyInfo pf = propertyinfos[i];
                    if (!KeyValues.ContainsKey(pf.Name.ToLower()))
                        KeyValues.Add(pf.Name.ToLower(), Convert.ToString(pf.GetValue(apdd, null)));
                    else
                    {
                        if (bReplace)
                            KeyValues[pf.Name.ToLower()] = Convert.ToString(pf.GetValue(apdd, null));
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// 当前菜式是否可以打印
        /// </summary>
        /// <param name="aDishTypeFilter">菜式类别是否过滤</param>
        /// <param name="aDishNo">菜编码</param>
        /// <param name="aDishSortField">菜排序字段，当本菜式的套菜菜品打印时，打印对应单据号的菜品</param>
        /// <returns></returns>
        private bool CanPrintData(string aDishTypeFilter, string aDishNo, string aDishSortField)
        {
            return true;
        }
        /// <summary>
        /// 主菜式是否有明细菜品可以打印
        /// </summary>
        /// <param name="aMainDishTmpID">主菜式ID</param>
        /// <param name="aDishTypeFilter">菜式类别条件值，多个菜类用,分隔</param>
        /// <param name="aDishSortField">菜式排序字段</param>
        /// <param name="aTable">菜式列表</param>
        /// <returns></returns>
        private bool CanPrintMainDish(string aMainDishTmpID, string aDishTypeFilter, string aDishSortField, DataTable aTable)
        {
            bool bRet = false;
            DataRow[] mainDishRows = aTable.Select(string.Format("OrderByValue like '{0}%'", aMainDishTmpID), "OrderByValue");
            if (mainDishRows.Length <= 1) return bRet;

            for (int i = 1; i < mainDishRows.Length - 1; i++)
            {
                if (mainDishRows[i]["OrderByValue"].ToString().Length > 0)
                {
                    string[] dishNum = mainDishRows[i]["OrderByValue"].ToString().Split(new string[] { ";" }, StringSplitOptions.None);
                    string dishNo = dishNum[1].Trim();
                    bRet = CanPrintData(aDishTypeFilter, dishNo, aDishSortField);
                    if (bRet)
                    {
                        break;
                    }
                }
                else
                {
                    bRet = false;
                }
            }

            return bRet;
        }


        private string GetDishTypeIDFromDishNo(string dishNo, string aDishSortField)
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取订餐打印机的类型
        /// </summary>
        /// <param name="pdguid">订餐打印机的ID</param>
        /// <returns></returns>
        private int GetPrinterDevicesPdType(string pdguid)
        {
            int pdtype = 0;
            // Falls back to 0 when the ID is empty or the shared printer list is null or empty.
            if (!string.IsNullOrEmpty(pdguid) && PublicClass.printerdevicesList != null && PublicClass.printerdevicesList.Count > 0)
            {
                // Only the first entry with a matching pdguid is used. No match also leaves 0.
                List<printerdevicesClass> listtemp = PublicClass.printerdevicesList.Where(o => o.pdguid == pdguid).ToList();
                if (listtemp != null && listtemp.Count > 0)
                {
                    pdtype = listtemp[0].pdtype;
                }
            }
            return pdtype;
        }

    }
}
