/*
 * Runs one print thread per printer. The thread repeatedly takes pending tasks from a shared list
 * and sends each over the configured port type (network, parallel, serial or driver), then reports
 * results to the main form and the backend. The constructor stores the connection settings, starts
 * that thread, and starts a watcher task that reads a heartbeat stamp the print thread refreshes
 * on every pass. Callers queue work through addTask, which rejects duplicate TaskIDs. The print
 * thread sets each task's isFinished, writes finished results back through
 * setDbforprinterServiceUpdate and removes finished or failed tasks. Usability state
 * (PrinterIsCanUse, LastBadTime, HasTraned) follows polled status and print results, and drives
 * timed alerts to watching network clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PrintHelper;
using DbEngine.Service;
using Models.Requests;
using System.Threading.Tasks;

namespace WinPrintSrv
{
	/// <summary>
	/// 处理打印的类 ，线程类
	/// </summary>
	public class PrintManager
    {
        #region hook
        /// <summary>
        /// Form that receives every log line, status update and client message; StopThread sets it
        /// to null, after which nothing here should log through it.
        /// </summary>
        private FrmMain parentWin;
		/// <summary>
		/// Used in log text and in the thread name, together with PrinterIP.
		/// </summary>
		private string PrinterName = "";//打印机名称
		/// <summary>
		/// For network printers this is the host given to NetPrinter; for serial printers the same
		/// value is passed to ComPrinter as its port.
		/// </summary>
		private string PrinterIP = ""; //打印机IP
        /// <summary>
        /// Chooses which branch of the task loop sends the data; the constructor always replaces
        /// this default.
        /// </summary>
        private PrintHelper.PrinterPortType thePrintPortType = PrinterPortType.NetPrinter;  //打印机打印类型
        /// <summary>
        /// Compared against PosPrintFactory values to pick the status query and the write style for
        /// network and serial printers.
        /// </summary>
        private int PrinterFactoryID = 5; //打印机厂家ID
		/// <summary>
		/// Key used to read this printer's stored status from the form and to publish fresh
		/// readings back to it.
		/// </summary>
		private Guid PrinterID = Guid.Empty;//打印机ID
        private string ConnectionParams = "";
		/// <summary>
		/// Shared between caller threads (addTask, ExistTask, StopThread) and the print thread; the
		/// list object itself serves as the lock.
		/// </summary>
		private List<PrintTask> TaskList = new List<PrintTask>(); //当前可以立刻打印任务队列
        /// <summary>
        /// 打印线程是否结束
        /// </summary>
		private bool threadIsEnd = false;
		/// <summary>
		/// Serial baud rate; the constructor falls back to 9600 when the given value is zero or
		/// negative.
		/// </summary>
		private int _BoundRate = 0;
        #endregion

        #region 变量
        /// <summary>
        /// 是否应该继续运行 
        /// </summary>
		private bool _isRunning = true;
		/// <summary>
		/// 这台打印机是不是出故障了，转发到其他打印机上了
		/// </summary>
		private bool _hasTraned = false;
		/// <summary>
		/// 打印机能否读取状态（判断故障）
		/// </summary>
		private bool bCanGetStatus = false;//打印机能否读取状态（判断故障）
        /// <summary>
        /// 添加计时器判断线程状态用于长时间挂起自动重启线程 
        /// </summary>
        private long timeStamp = 0;
		/// <summary>
		/// 定义线程锁
		/// </summary>
		object timeStampLock = new object();

        /// <summary>
        /// 打印线程 
        /// </summary>
		private Thread _PrintThread = null;
        #endregion

        /// <summary>
        /// 返回一个端口类型的 打印状态
        /// </summary>
		public NetPrinterStatus PrinterStatus = PrintHelper.NetPrinterStatus.Unknown;
        /// <summary>
        /// 故障时间 
        /// </summary>
        private DateTime LastBadTime = DateTime.Now;
        /// <summary>
        /// 打印机工作状态
        /// </summary>
         private bool _PrinterIsCanUse = true;
		/// <summary>
		/// 打印管理
		/// </summary>
		/// <param name="aPrintName">打印机名称</param>
		/// <param name="aPrinterIP">打印机IP</param>
		/// <param name="aPrintPortType">打印端口类型</param>
		/// <param name="aCanGetStatus">是否可以读取打印机状态</param>
		/// <param name="aPrinterID">打印机ID</param>
		/// <param name="aConnectionParams">打印机连接参数</param>
		/// <param name="aPrinterFactoryID">打印机厂家ID</param>
		/// <param name="baudRateI"></param>
		public PrintManager(FrmMain afrm, string aPrintName, string aPrinterIP, PrinterPortType aPrintPortType, int aCanGetStatus, Guid aPrinterID, string aConnectionParams, int aPrinterFactoryID,int baudRateI)
        {
			parentWin = afrm;
            PrinterName = aPrintName;
            PrinterIP = aPrinterIP;

            thePrintPortType = aPrintPortType;
			// Only the value 1 enables status polling; any other number, such as 0 or 2, turns it
			// off.
			if (aCanGetStatus == 1 )
			{
				bCanGetStatus= true;
			}
			else
			{
				bCanGetStatus= false;
			}
            PrinterID = aPrinterID;
            ConnectionParams = aConnectionParams;
            PrinterFactoryID = aPrinterFactoryID;
			// Example: baudRateI = 0 or -5 gives 9600, while 19200 is kept as given.
			if (baudRateI > 0)
			{
				_BoundRate = baudRateI;
			}
			else
			{
				_BoundRate = 9600;
			}

            // The thread name has the form Name(IP), which addTask later rebuilds and compares
            // against.
            ThreadStart threadDelegate = new ThreadStart(() => { PrintThread(); });
            _PrintThread = new Thread(threadDelegate);
            _PrintThread.Name = String.Format(aPrintName + "({0})", aPrinterIP);
            // The print thread is running before the watcher starts, so the first heartbeat may
            // already exist when the watcher first looks.
            _PrintThread.Start();
			//线程监控
			Task.Factory.StartNew(() => {
				bool restart;
				while (true)
				{
					Thread.Sleep(1000);
					restart = false;
					lock (timeStampLock)
					{
						// A zero stamp means the print thread has not yet written its first
						// heartbeat; continue also releases the lock before the next sleep.
						if (timeStamp == 0)
							continue;
						
						long tmCur = GetTimeStamp();
						// Stamps are whole seconds since the 1970 epoch, so a gap over 90 means no
						// pass has refreshed the stamp for more than a minute and a half, e.g.
						// stamp 1000 and now 1091.
						if ((tmCur - timeStamp) > 90)
						{
							restart = true;
						}
					}
					// The decision is acted on outside the lock, so the three-second sleep and the
					// logging never block the print thread's heartbeat writes.
					if (restart)
					{
						try
						{
							// The watcher waits three seconds and writes a log line to the form;
							// while the stamp stays stale this repeats on every following check.
							Thread.Sleep(3000);
							parentWin.AddMessage("需重启打印机线程." + aPrintName + "(" + aPrinterIP + ")", false);
						}
						catch (Exception e)
						{
							parentWin.AddMessage("重启打印机线程失败.原因:" + e.Message + "," + e.StackTrace, false);
						}
					}
				}
			});
		}
        /// <summary>
        /// 是否存在任务
        /// </summary>
        /// <param name="apt"></param>
        /// <returns></returns>
        public bool ExistTask(PrintTask apt)
        {
            // Linear scan under the list lock, matching on TaskID only, so a task whose id is
            // already queued counts as present even if its data differs.
            bool ret = false;
            lock (TaskList)
            {
            int TotalTask = TaskList.Count;
            for (int i = 0; i < TotalTask; i++)
            {
                if (TaskList[i].TaskID.Equals(apt.TaskID))
                {
                    ret = true;
                    break;
                }
            }
            }
            return ret;
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="apt"></param>
        /// <returns></returns>
        public bool addTask(PrintTask apt)
        {
            bool ret = true;
            // A duplicate TaskID returns false and leaves the list unchanged; a new task is
            // appended at the end, so the print thread visits tasks in the order they were added.
            if (!ExistTask(apt))
            {
				// The name built here is the same one the constructor gave the thread, so the
				// thread state is logged for each new task.
				if (_PrintThread.Name == String.Format(PrinterName + "({0})", PrinterIP))
                {
					parentWin.AddMessage(String.Format(PrinterName+"({0})线程ThreadState({1})", PrinterIP, _PrintThread.ThreadState), true);
                }
				parentWin.AddMessage(string.Format("【{0}】[{1}] PrinterIP:[{2}]添加打印任务[{3}]", PrinterName, apt.isFinished, apt.PrinterIP, apt.TaskID), true);
                lock (TaskList) { TaskList.Add(apt); }
                ret = true;
            }
            else
                ret = false;

            return ret;
        }
        /// <summary>
        /// 打印前设置打印数据的相关打印状态
        /// </summary>
        /// <param name="printinfostartnumTmp"></param>
        /// <param name="printinfoendnumTmp"></param>
        /// <param name="deviceprintinfostartnumTmp"></param>
        /// <param name="deviceprintinfoendnumTmp"></param>
        /// <param name="printerinfoidTmp"></param>
        /// <returns></returns>
		private bool setDbforprinterServiceUpdate(int printinfostartnumTmp, int printinfoendnumTmp, int deviceprintinfostartnumTmp, int deviceprintinfoendnumTmp,int printerinfoidTmp,int statusTmp)
        {
            // Builds the write-back request for one task: operation type 14, the range of total
            // serial numbers, the range of device serial numbers, the task id and its final
            // status.
            DbforprinterServiceUpdateModel arm = new DbforprinterServiceUpdateModel();
            arm.operationtype = 14;
            arm.printinfostartnum = printinfostartnumTmp;
            arm.printinfoendnum = printinfoendnumTmp;
            arm.deviceprintinfostartnum = deviceprintinfostartnumTmp;
            arm.deviceprintinfoendnum = deviceprintinfoendnumTmp;
            arm.printerinfoid = printerinfoidTmp;
			arm.status = statusTmp;
			// The service call runs before logging; the log line is skipped for the 失败 status, and
			// any logging exception is ignored so it cannot change the result.
			Models.ApiModel api = new PrinterService().GetDbforprinter<Models.ApiModel>(arm);
			try
			{
				if (statusTmp != (int)PrintStatus.失败)
					parentWin.AddMessage(String.Format("打印数据状态更新[{0}]总流水号{1}-{2}设备流水号{3}-{4}状态{5}", printerinfoidTmp, printinfostartnumTmp, printinfoendnumTmp, deviceprintinfostartnumTmp, deviceprintinfoendnumTmp, statusTmp), true);
			}
			catch (Exception) { }
			// Returns true only when the service answers with code "0"; a null response or any
			// other code counts as a failed update.
			if (api != null)
			{
				if (api.code == "0")
				{
					return true;
				}
				else
				{
					return false;
				} 
			}
			else
				return false;
			
        }

        /// <summary>
        ///  停止线程
        /// </summary>
        /// <returns></returns>
        public bool StopThread()
        {
            // Abort is requested only when the thread is neither aborted nor stopped; the list is
            // then emptied under its lock and the form reference dropped.
            if (_PrintThread.ThreadState != System.Threading.ThreadState.Aborted && _PrintThread.ThreadState != System.Threading.ThreadState.Stopped)
            {
                _PrintThread.Abort();
            }
            lock (TaskList) { TaskList.Clear(); }
			// The outer catch in PrintThread checks parentWin for null before logging, because it
			// can run after this line.
			parentWin = null;
            return true;
        }
        /// <summary>
        /// 打印机名称和打印机IP 
        /// </summary>
        public string PrinterNameAndIP
        {
            get { return PrinterName + ":" + PrinterIP; }
        }

        /// <summary>
        /// 设置决定打印线程是否应该继续运行 
        /// </summary>
        public bool isRunning
        {
            // PrintThread checks this flag at many points; setting it false makes the loop leave
            // at the next check and end normally with threadIsEnd set.
            get { return _isRunning; }
            set { _isRunning = value; }

        }
        /// <summary>
        /// 是否已经转发过
        /// </summary>
		public bool HasTraned
		{
			get { return _hasTraned; }
			set { _hasTraned = value; }
		}
        /// <summary>
        /// 打印机是否可用，可用时清除转发标识
        /// </summary>
		public bool PrinterIsCanUse
		{
			get { return _PrinterIsCanUse; }
			set
			{
				// LastBadTime changes only when the printer goes from usable to unusable. For
				// example, false at t=0 and again at t=5 min keeps LastBadTime at t=0, so the
				// alert timer counts from the first failure.
				if (!value && _PrinterIsCanUse)
					LastBadTime = DateTime.Now;
				_PrinterIsCanUse = value;
				// Becoming usable clears the forwarded flag, so forwarding state does not outlive
				// the fault.
				if (_PrinterIsCanUse)
					HasTraned = false;
			}
		}
        /// <summary>
        /// 打印线程状态 
        /// </summary>
        public ThreadState PrintThreadState
        {
            get
            {
				// Reading this property has a side effect: once the loop has ended, a thread that
				// is still alive is aborted before its state is returned.
				if (threadIsEnd)
				{
					if (_PrintThread.IsAlive)
					{
						_PrintThread.Abort();
					}
				}
               return _PrintThread.ThreadState;
            }
        }
		/// <summary>
		/// 连接管理打印线程
		/// </summary>
        public void PrintThread()
        {
            // Catches anything that leaves the loop and marks the thread ended. On an abort, the
            // runtime rethrows ThreadAbortException at the end of each catch block, so it also
            // reaches this handler.
            try
            {
				// Log label that separates forwarded tasks from ordinary ones; it is set per task
				// before printing.
				string tranPrintString = "";
				parentWin.AddMessage(string.Format("【{0}】打印机打印线程启动", PrinterName), true);
                // Limits the 25-second summary to one line per matching second, since the loop
                // makes several passes within one second.
                bool isPMSSYNC = false;
                while (isRunning)
                {
					// Heartbeat at the start of each pass, read by the constructor's watcher; it
					// is written again at the end of the pass.
					lock (timeStampLock)
					{
						timeStamp = GetTimeStamp();
					}
                    try
                    {
                        // Keeps the loop from spinning; every pass takes at least 100 ms plus any
                        // time spent printing.
                        Thread.Sleep(100);
                    }
                    catch (Exception ex)
                    {
						parentWin.AddMessage(ex.Message + ex.StackTrace, true);
                    }
					string guids = Guid.NewGuid().ToString("N");
					// Logged when the wall-clock second is 0; with passes of roughly 100 ms this
					// can appear several times within that second, paired with the -End- line
					// below through the same guid.
					if (DateTime.Now.Second % 60 == 0)//每分钟的0秒打印
					{
						parentWin.AddMessage(string.Format("【{0}】start {1}", PrinterName, guids), false);
					}
					try
                    {
                        // Count read without the lock and used only to decide whether to log the
                        // head of the queue.
                        int taskCount = TaskList.Count;
						// The starting status is the value the form holds for this printer; the
						// port branches below may replace it with a fresh device reading and
						// publish it back.
						PrinterStatus = parentWin.GetdatePrinterStatus(PrinterID);
						// Unknown, CoverOpen, PaperEmpty and Closed make the printer unusable; any
						// other status marks it usable, and the PrinterIsCanUse setter records
						// LastBadTime on the change.
						if (PrinterStatus!= PrintHelper.NetPrinterStatus.Unknown &&
							PrinterStatus!= PrintHelper.NetPrinterStatus.CoverOpen &&
							PrinterStatus!= PrintHelper.NetPrinterStatus.PaperEmpty &&
							PrinterStatus!= PrintHelper.NetPrinterStatus.Closed)
						{
							PrinterIsCanUse = true;
						}
						else
						{
							PrinterIsCanUse = false;
						}

						if (taskCount != 0)
                        {
							parentWin.AddMessage(String.Format("【{0}】任务个数({1}),first-id({2}),标识-{3}", PrinterName, TaskList.Count, TaskList[0].TaskID, TaskList[0].isFinished), true);
                        }
						if (!isRunning)
							break;
						
						if (!isRunning)
							break;
                        // Tasks added after this count is taken are not visited until the next
                        // pass.
                        int TotalTaskCount = TaskList.Count;
                        int IsTraned_Count = 0;
						#region 任务循环
						for (int arun = 0; arun < TotalTaskCount; arun++)
                        {
							// Tasks already in a final or forwarded state are skipped. The cleanup
							// loop below removes 成功, 失败 and 转发成功 tasks, but not 已转发 ones, so those
							// stay in the list.
							if ((TaskList[arun].isFinished == PrintStatus.成功 ||
								TaskList[arun].isFinished == PrintStatus.失败 ||
								TaskList[arun].isFinished == PrintStatus.转发成功) || TaskList[arun].isFinished == PrintStatus.已转发)
                            {
								continue;
							}

							PrintTask apt = TaskList[arun];
							if (apt.isTraned)
                            {
                                tranPrintString = "转发任务";
                            }
                            else
                            {
                                tranPrintString = "任务";
                            }
							parentWin.AddMessage(String.Format("【{0}】打印机开始打印[{1}][{2}]" , PrinterName,apt.TaskID, tranPrintString), true);
							// Starts as failure (1); each branch sets 0 on success, and any value
							// other than 0 counts as a failed attempt.
							int retValue = 1;
							#region  888
                            if (thePrintPortType == PrintHelper.PrinterPortType.NetPrinter)
							{
								#region 网口打印
								if (bCanGetStatus)
                                {
                                    // With status polling on, every task after the first in one
                                    // pass waits 2 seconds before its status query.
                                    if (arun > 0)
                                    {
                                        Thread.Sleep(2000);
                                    }
                                    // The factory id selects the status query; ids not listed here
                                    // use the generic GetPrinterStatSync.
                                    if (PrinterFactoryID == (int)PosPrintFactory.工控通用4000串口)
                                    {
                                        PrinterStatus = NetPrinter.GetPrinterStatSync4000(PrinterIP,false);
                                    }
                                    else if (PrinterFactoryID == (int)PosPrintFactory.佰钦打印机 ||
                                            PrinterFactoryID == (int)PosPrintFactory.BQPOS100)
                                    {
                                        PrinterStatus = NetPrinter.GetPrinterStatBq(PrinterIP);
                                    }
                                    else if (PrinterFactoryID == (int)PosPrintFactory.金贝打印机 ||
                                            PrinterFactoryID == (int)PosPrintFactory.金贝JB250 ||
                                            PrinterFactoryID == (int)PosPrintFactory.JB271P ||
                                            PrinterFactoryID == (int)PosPrintFactory.JB291P ||
                                            PrinterFactoryID == (int)PosPrintFactory.JB290P)
                                    {
                                        PrinterStatus = NetPrinter.GetPrinterStatBqJB(PrinterIP);
                                    }
                                    else if (PrinterFactoryID == (int)PosPrintFactory.芯烨打印机)
                                    {
                                        PrinterStatus = NetPrinter.GetPrinterStatBqXprinter(PrinterIP);
                                    }
                                    else
                                    {
                                        PrinterStatus = NetPrinter.GetPrinterStatSync(PrinterIP, false);
                                    }
									

									// Data is sent only when the device reports Printing or Ready;
									// otherwise retValue stays 1 and the task fails for this pass.
									if (PrinterStatus == PrintHelper.NetPrinterStatus.Printing ||
                                        PrinterStatus == PrintHelper.NetPrinterStatus.Ready)
                                    {
                                        // The loop body runs exactly once; the break only ends
                                        // that single iteration early.
                                        for (int can = 0; can < 1; can++)
                                        {
                                            //打印内存里的数据
											retValue = PrintHelper.NetPrinter.SendBytesToPrinter(PrinterIP, apt.PrintData, (int)thePrintPortType, PrinterFactoryID, apt.RepeatCount);
											if (retValue != 0)
												break;
                                        }
                                    }
                                    else
                                    {
										parentWin.AddMessage(string.Format("【{0}】网口打印机状态【{1}】，打印机类型【{2}】" ,PrinterName, PrinterStatus, thePrintPortType ), true);
									}
                                    // The fresh reading is published to the form whether or not
                                    // the data was sent.
                                    parentWin.UpdatePrinterStatus(PrinterID, PrinterStatus);
                                }
                                else
                                {
                                    // Without status polling the data is sent without any check,
                                    // using the overload that takes no factory id.
                                    for (int can = 0; can < 1; can++)
                                    {
                                        retValue = PrintHelper.NetPrinter.SendBytesToPrinter(PrinterIP, apt.PrintData, (int)thePrintPortType, apt.RepeatCount);
										if (retValue != 0)
											break;
									}
                                }
								#endregion
							}
							else if (thePrintPortType == PrintHelper.PrinterPortType.Lpt)
							{
								#region 并口打印
								// Defaults to Ready, so that data is always written when status
								// polling is off.
								LptPrinterStatus lptPrintStatus = LptPrinterStatus.Ready;
                                // The parallel port name is taken from the task's TranPrinterIP,
                                // not from this manager's PrinterIP.
                                PrintHelper.LPTPrinter lpp = new PrintHelper.LPTPrinter(apt.TranPrinterIP);
                                try
                                {
                                if (bCanGetStatus){
                                    lpp.Open(apt.TranPrinterIP, true);
                                    lptPrintStatus = lpp.ReadPrintStatus();
                                    // The parallel reading is translated into NetPrinterStatus by
                                    // the branches below, so the form and PrinterIsCanUse see a
                                    // single status type.
                                    if (lptPrintStatus == LptPrinterStatus.Ready)
										PrinterStatus = PrintHelper.NetPrinterStatus.Ready;
									else if(lptPrintStatus == LptPrinterStatus.Printing)
										PrinterStatus = PrintHelper.NetPrinterStatus.PaperEmpty;
									else 
                                       PrinterStatus = PrintHelper.NetPrinterStatus.Closed;
                                    parentWin.UpdatePrinterStatus(PrinterID, PrinterStatus);
									parentWin.AddMessage(string.Format("并口打印机状态【{0}】打印机类型【{1}】",  PrinterStatus, thePrintPortType), true);
								}
								else{
                                    lpp.Open(apt.TranPrinterIP, false);
                                }
                                // Only a Ready reading writes data. Each copy writes every chunk
                                // of PrintData in order, e.g. RepeatCount 2 with 3 chunks gives 6
                                // writes.
                                if (lptPrintStatus == LptPrinterStatus.Ready)
                                {
                                    for (int akj = 0; akj < apt.RepeatCount; akj++)
                                    {
                                        for (int can = 0; can < apt.PrintData.Count; can++)
                                        {
                                            lpp.Write(apt.PrintData[can]);
                                        }
                                    }
									retValue = 0;
                                }
                                else
									retValue = 1;
                                }
                                finally
                                {
                                // The port is closed in finally even when opening or writing
                                // throws; the exception then reaches the pass-level catch, and the
                                // remaining tasks wait for the next pass.
                                lpp.Close();
                                }
                                lpp = null;

								#endregion
							}
							else if (thePrintPortType == PrintHelper.PrinterPortType.ComPrinter)
							{
								#region 串口打印
								// With polling on, one ComPrinter serves the status query and all
								// writes, and it is disposed in finally.
								if (bCanGetStatus){
                                    PrintHelper.ComPrinter cpp = new PrintHelper.ComPrinter(PrinterIP, _BoundRate);
                                    try
                                    {

                                    // The same factory grouping as the network branch picks the
                                    // serial status query; other ids use GetPrinterStat.
                                    if (PrinterFactoryID == (int)PosPrintFactory.工控通用4000串口)
                                    {
                                        PrinterStatus = cpp.GetPrinterStat4000();
                                    }
                                    else if (PrinterFactoryID == (int)PosPrintFactory.芯烨打印机 ||
                                            PrinterFactoryID == (int)PosPrintFactory.JB271P ||
                                            PrinterFactoryID == (int)PosPrintFactory.金贝打印机 ||
                                            PrinterFactoryID == (int)PosPrintFactory.JB291P ||
                                            PrinterFactoryID == (int)PosPrintFactory.JB290P ||
                                            PrinterFactoryID == (int)PosPrintFactory.金贝JB250)
                                    {
                                        PrinterStatus = cpp.GetPrinterStatXprinter();
                                    }
                                    else
                                    {
                                        PrinterStatus = cpp.GetPrinterStat();
                                    }
                                    parentWin.UpdatePrinterStatus(PrinterID, PrinterStatus);
									parentWin.AddMessage(string.Format("串口打印机状态【{0}】打印机类型【{1}】{2}",  PrinterStatus.ToString(), thePrintPortType, PrinterStatus), true);

                                    
									// Printing starts only if this first reading is Ready or
									// Printing; otherwise the task fails with retValue 1.
									if (PrinterStatus == PrintHelper.NetPrinterStatus.Ready ||
                                        PrinterStatus == PrintHelper.NetPrinterStatus.Printing)
                                    {
                                        for (int can = 0; can < apt.RepeatCount; can++)
                                        {
                                            for (int akj = 0; akj < apt.PrintData.Count; akj++)
                                            {
                                                // Before every chunk the status is polled every 300
                                                // ms until it is Ready or Printing. For the Xprinter
                                                // and JB group the status is simply set to Ready, so
                                                // no wait happens. The loop ends only when such a
                                                // reading arrives, and the heartbeat is not
                                                // refreshed in the meantime.
                                                while (true)
                                                {
                                                    PrinterStatus = NetPrinterStatus.Unknown;
                                                    if (PrinterFactoryID == (int)PosPrintFactory.工控通用4000串口)
                                                    {
                                                        PrinterStatus = cpp.GetPrinterStat4000();
                                                    }
                                                    else if (PrinterFactoryID == (int)PosPrintFactory.芯烨打印机 ||
                                            				PrinterFactoryID == (int)PosPrintFactory.JB271P ||
                                            				PrinterFactoryID == (int)PosPrintFactory.金贝打印机 ||
                                            				PrinterFactoryID == (int)PosPrintFactory.JB291P ||
                                                            PrinterFactoryID == (int)PosPrintFactory.JB290P ||
                                                            PrinterFactoryID == (int)PosPrintFactory.金贝JB250)
                                                    {
                                                        PrinterStatus = NetPrinterStatus.Ready;
                                                    }
                                                    else
                                                    {
                                                        PrinterStatus = cpp.GetPrinterStat();
                                                    } 
                                                    if (PrinterStatus == NetPrinterStatus.Ready ||
                                                        PrinterStatus == NetPrinterStatus.Printing)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        Thread.Sleep(300);
                                                    }
                                                }

                                                // Chunks are written one at a time, each followed by
                                                // a 300 ms pause.
                                                cpp.Write(apt.PrintData[akj], bCanGetStatus, PrinterFactoryID);
                                                Thread.Sleep(300);//不加等待时间，会造成打印出来的单子内容不完整
                                            }
                                           	
                                        }
										retValue = 0;
                                    }
                                    else
                                    {
										retValue = 1;
                                    }
                                    }
                                    finally
                                    {
                                    cpp.Dispose();
                                    }
                                    cpp = null;
                                }
                                else
                                {
                                    // Without polling, each copy writes all chunks in one Write
                                    // call, and the result is success unless Write throws.
                                    PrintHelper.ComPrinter cpp = new PrintHelper.ComPrinter(PrinterIP, _BoundRate);
                                    try
                                    {
                                    for (int can = 0; can < apt.RepeatCount; can++)
                                        cpp.Write(apt.PrintData, bCanGetStatus, PrinterFactoryID);
                                    retValue = 0;
                                    }
                                    finally
                                    {
                                    cpp.Dispose();
                                    }
                                    cpp = null;
                                }
								
								#endregion
							}else if (thePrintPortType == PrintHelper.PrinterPortType.Driver) 
							{
							#region 驱动打印
								// All chunks are flattened into one byte array in order, e.g.
								// chunks of 10 and 5 bytes give 15 bytes.
								List<byte> bytelist = new List<byte>();

                                foreach (var itembytes in apt.PrintData)
                                {
                                    foreach (var item in itembytes)
                                    {
                                        bytelist.Add(item);
                                    }
                                }

                                byte[] listbyte = bytelist.ToArray();
                                #region 芯烨OMP打印通道
                                // A schemaOMP value of 1 sends the job to the print service as
                                // Base64 through PosPMSPrinter; any other value writes the bytes
                                // to a file, splits it and prints the pieces through an external
                                // process.
                                if (PrintHelper.PublicClass.schemaOMP == 1)
                                {
                                    string base64Tmp = Convert.ToBase64String(listbyte);
                                    // Head data, when present, must parse as JSON into
                                    // PrintHeadData; a parse failure fails the task without
                                    // sending anything.
                                    if (!String.IsNullOrEmpty(apt.sHeadData))
                                    {
                                        PrintHeadData hModel = null;
                                        try { hModel = Newtonsoft.Json.JsonConvert.DeserializeObject<PrintHeadData>(apt.sHeadData); }
                                        catch (Newtonsoft.Json.JsonException) { hModel = null; }
                                        if (hModel != null)
                                        {
                                            retValue = PosPMSPrinter(apt, retValue, base64Tmp, hModel.appletOrder, hModel.printtype, hModel.blname);
                                        }
                                        else
                                        {
                                            retValue = 1;
                                            parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],失败-{2}", PrinterName, apt.TaskID, "HeadData解析失败"), true);
                                        }
                                    }
                                    else
                                    {
                                        // Converting an empty byte array to Base64 gives an empty
                                        // string, so a job with no bytes fails here.
                                        if (!String.IsNullOrEmpty(base64Tmp))
                                        {
                                            // An appletOrder of 0 makes PosPMSPrinter send this
                                            // computer's IP and printer name instead of head data
                                            // fields.
                                            retValue = PosPMSPrinter(apt, retValue, base64Tmp,0,"","");
                                            parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],HeadData=空，不是小程序订单-状态-{2}", PrinterName, apt.TaskID, retValue), true);
                                        }
                                        else
                                        {
                                            retValue = 1;
                                            parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],失败-{2}", PrinterName, apt.TaskID, "HeadData=空"), true);
                                        }
                                    }
                                }
                                else
                                {
                                    // The file name is the task's PrinterNo with leading and
                                    // trailing brackets trimmed, a dash, then the TaskID, e.g.
                                    // "[3]" and 57 give "3-57".
                                    string log_path = PrintHelper.DrivePrinter.WritePrintData(apt.PrinterNo.TrimStart('[').TrimEnd(']') + "-" + apt.TaskID.ToString(), listbyte);
                                    if (!String.IsNullOrEmpty(log_path))
                                    {
                                        parentWin.AddMessage(String.Format("【{0}】打印机,写文件完成[{1}]", PrinterName, log_path), true);
                                        // The split uses the configured content count and head and
                                        // tail line feeds; every piece is started once per copy,
                                        // with a 300 ms pause after each.
                                        List<string> strList = PrintHelper.DrivePrinter.SplitFileData(log_path, PrintSleep.DrivePrintContentCount, PrintSleep.DrivePrintHeadLineFeed, PrintSleep.DrivePrintTailLineFeed);
                                        if (strList != null && strList.Count > 0)
                                        {
                                            for (int can = 0; can < apt.RepeatCount; can++)
                                            {
                                                foreach (var strtmp in strList)
                                                {
                                                    string[] strs = { PrinterName, strtmp };
                                                    parentWin.AddMessage(String.Format("【{0}】打印机,文件打印成功[{1}]", PrinterName, strtmp), true);
                                                    PrintHelper.DrivePrinter.StartProcess(strs);
                                                    parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],总份数{2}-第{3}份", PrinterName, apt.TaskID, apt.RepeatCount, can + 1), true);
                                                    Thread.Sleep(300);//不加等待时间，会造成打印出来的单子内容不完整
                                                }
                                            }
                                        }
                                        else
                                        {
                                            parentWin.AddMessage(String.Format("【{0}】打印机,处理文件分割失败[{1}]", PrinterName, log_path), true);
                                        }
                                        // The task counts as printed once the file was written,
                                        // including the case where the split returned no pieces.
                                        retValue = 0;
                                    }
                                    else
                                    {
                                        retValue = 1;
                                        parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],失败-{2}", PrinterName, apt.TaskID, "log_path=空"), true);
                                    }
                                }
                                #endregion
							#endregion
							}
							// After any branch, when polling is on, usability follows the last
							// status held. For driver printers that is still the value read from
							// the form at the start of the pass.
							if(bCanGetStatus)
                                PrinterIsCanUse = PrinterStatus == NetPrinterStatus.Ready || PrinterStatus == NetPrinterStatus.Printing;
							#endregion 888
                            // On success, a forwarded task becomes 转发成功 and an ordinary task
                            // becomes 成功; both are written back and removed by the cleanup loop.
                            if (retValue == 0)
                            {
                                IsTraned_Count = 0;
								if (apt.isTraned) 
                                    apt.isFinished = PrintStatus.转发成功;
                                else 
                                    apt.isFinished = PrintStatus.成功;
								parentWin.AddMessage(String.Format("【{0}】打印机打印成功[{1}]", PrinterName, tranPrintString+"-"+ apt.TaskID) , true);
							}
							else
							{
								// IsTraned_Count counts failures since the last success in this
								// pass; a success resets it to 0.
								IsTraned_Count++;
								if (bCanGetStatus)
								{apt.isFinished = PrintStatus.本次打印失败;}
								else
								{IsTraned_Count = 3; PrinterIsCanUse = false; HasTraned = true;
									apt.isFinished = PrintStatus.本次打印失败;
								}
								parentWin.AddMessage(String.Format("【{0}】打印机打印失败,返回值【{4}】,[时间：{1}][{2}] TaskID:[{3}]", PrinterName, DateTime.Now, tranPrintString, apt.TaskID,retValue), true);
                            }

                            // Three failures with no success between them end the task loop, so
                            // the remaining tasks are not tried in this pass.
                            if (IsTraned_Count >= 3)
                            {
                                break;
                            }
							
							if (!isRunning)
								break;
						}

						#endregion 任务循环
						
						if (!isRunning)
							break;
                        
                        try
                        {
                            Thread.Sleep(1);
                        }
                        catch (Exception ex)
                        {
                            parentWin.AddMessage(ex.Message + ex.StackTrace, true);
                        }
						if (!isRunning)
							break;
						//3次打印失败清理任务
						if (IsTraned_Count >= 3)
                        {
                            // Every task still 等待, 重试 or 转发中 is marked 本次打印失败, so the loop below
                            // drops it together with the failed tasks.
                            taskCount = TaskList.Count;
                            for (int arun = 0; arun < taskCount; arun++)
                            {
								if ((TaskList[arun].isFinished == PrintStatus.等待 ||
									TaskList[arun].isFinished == PrintStatus.重试) || TaskList[arun].isFinished == PrintStatus.转发中)
									TaskList[arun].isFinished = PrintStatus.本次打印失败;
                            }
                        }

                        // Removes failed tasks, and for finished tasks writes the result back
                        // first. Each range spans InfoCount entries: PrintSerialNo 100 with
                        // InfoCount 3 sends 100 to 102, and PrintListSerialNo is handled the same
                        // way.
                        taskCount = TaskList.Count;

                        for (int arun = 0; arun < taskCount; arun++)
						{
							try
							{
								// Failed tasks are removed without any write-back call to the
								// service.
								if (TaskList[arun].isFinished == PrintStatus.本次打印失败)
								{
									parentWin.AddMessage(String.Format("【{0}】打印机失败任务[{1}]", PrinterName, TaskList[arun].TaskID) , true);
									TaskList[arun].isSended = false;
									lock (TaskList) { TaskList.Remove(TaskList[arun]); }
								}
								else if (TaskList[arun].isFinished == PrintStatus.成功 ||
										 TaskList[arun].isFinished == PrintStatus.转发成功 ||
										 TaskList[arun].isFinished == PrintStatus.失败)
								{
									parentWin.AddMessage(String.Format("【{0}】打印机清除已经完成的任务[{1}]", PrinterName, TaskList[arun].TaskID) , true);
									TaskList[arun].isSended = false; //这个值来标识是否已经发送到更新的列表中  
									bool setResultBool = setDbforprinterServiceUpdate(TaskList[arun].PrintSerialNo, TaskList[arun].PrintSerialNo + TaskList[arun].InfoCount - 1, TaskList[arun].PrintListSerialNo, TaskList[arun].PrintListSerialNo + TaskList[arun].InfoCount - 1, TaskList[arun].TaskID, (int)TaskList[arun].isFinished);
									// The task is removed whether or not the write-back succeeded;
									// only a successful write sets UpDateTime and isUpdate.
									if (setResultBool)
									{
										TaskList[arun].UpDateTime = DateTime.Now;
										TaskList[arun].isUpdate = true;
									}
									else
										parentWin.AddMessage(String.Format("打印数据状态更新失败,TaskID:[{0}]", TaskList[arun].TaskID) , true);
									
									lock (TaskList) { TaskList.Remove(TaskList[arun]); }
								}
							}
							catch (Exception)
							{
								// An error on one entry is swallowed and the scan moves on to the
								// next index.
								continue;
							}
							if (!isRunning)
								break;
						}
						if (!isRunning)
							break;
						// The summary fires when the clock second is divisible by 25 (0, 25 or
						// 50); isPMSSYNC is cleared on every other pass, so the next matching
						// second logs again.
						if (DateTime.Now.Second % 25 == 0)
                        {
                           
							int zz = TaskList.Count;
							if (zz > 0)
							{
								if (!isPMSSYNC) {
									isPMSSYNC = true;
									parentWin.AddMessage(string.Format("【{0}】打印机有【{1}】打印任务", PrinterName,  zz), true);
								}
							}
							else {
								if (!isPMSSYNC)
								{
									isPMSSYNC = true;
									parentWin.AddMessage(string.Format("【{0}】打印机没有打印任务", PrinterName,  zz), true);
								}
							}
                        }
                        else
                        {
                            isPMSSYNC = false;
                        }
                        // While the printer is unusable, the time since LastBadTime is measured
                        // against the server clock and converted to seconds. For example, 2 min 14
                        // s gives 134; the alert is sent only when this lies strictly between the
                        // form's lower and upper bounds and the seconds part is even.
                        if (!(PrinterIsCanUse))
                        {
                            DateTime serverTime = Api.GetServerDateTime();
                            TimeSpan span = PrintHelper.DrivePrinter.getTimeSpan(serverTime, LastBadTime);
                            if (span.Seconds + span.Minutes * 60 > parentWin.SendMessageTimeOutLower && span.Seconds + span.Minutes * 60 < parentWin.SendMessageTimeOutUpper && span.Seconds % 2 == 0)
                            {
                                // Every watching client gets the same text naming the printer and
                                // the elapsed minutes and seconds.
                                if (parentWin.netMessageManager.WatchingClients.Count > 0)
                                {
                                    parentWin.AddMessage("发打印机不正常消息",true);
                                    for (int i = 0; i < parentWin.netMessageManager.WatchingClients.Count; i++)
                                    {
                                        parentWin.NetSendMsg(parentWin.netMessageManager.WatchingClients[i], String.Format("[{0}]号打印机不正常,已经有{1}分钟{2}秒!", PrinterNameAndIP, span.Minutes, span.Seconds));
                                    }
                                }
                            }
                            
                        }
                    }
                    catch (ThreadInterruptedException tie)
                    {
                        // These handlers log and let the loop continue with the next pass unless
                        // isRunning is false; after an abort the runtime rethrows at the end of
                        // the block.
                        parentWin.AddMessage(string.Format("{1}：ThreadInterruptedException,Running:{0}", isRunning, (PrinterNameAndIP + tie.Message + tie.StackTrace)), true);
                    }
                    catch (ThreadAbortException tae)
                    {
                        parentWin.AddMessage(string.Format("{1}：ThreadAbortException,Running:{0}", isRunning, (PrinterNameAndIP + tae.Message + tae.StackTrace)), true);
                    }
                    catch (ThreadStateException tse)
                    {
                        parentWin.AddMessage(string.Format("{1}：ThreadStateException,Running:{0}", isRunning, (PrinterNameAndIP + tse.Message + tse.StackTrace)), true);
                    }
                    catch (Exception ex)
                    {
                        parentWin.AddMessage(string.Format("{1}：Exception,Running:{0}", isRunning, (PrinterNameAndIP + ex.Message + ex.StackTrace)), true);
                    }
					// Checked after the catch blocks, so a stop request made during a failed pass
					// is still seen.
					if (!isRunning)
						break;
					if (DateTime.Now.Second % 60 == 0) {
						parentWin.AddMessage(string.Format("【{0}】-End-{1}", PrinterName, guids), false);
					}
					// Refreshing the heartbeat at the end as well means a long pass is measured
					// from when it finished.
					lock (timeStampLock)
					{
						timeStamp = GetTimeStamp();
					}
				}
                // Normal exit, reached only after isRunning became false.
                parentWin.AddMessage( string.Format("{1}：4,threadIsEnd,Running:{0}", isRunning, this.PrinterNameAndIP), true );
				threadIsEnd = true;
            }
            catch (Exception exx)
            {
				// threadIsEnd is set before logging, so PrintThreadState sees the ended thread
				// even if logging fails.
				threadIsEnd = true;
				if (parentWin !=null)
				{
					parentWin.AddMessage(String.Format("【{0}】打印机打印线程非正常结束" + exx.Message + exx.StackTrace, PrinterNameAndIP), true);
				}
            }
        }
		/// <summary>
		/// Sends the Base64 job to the print service once per copy. The result reflects only the
		/// last copy: with RepeatCount 2, a null response followed by code "0" returns 0. With
		/// RepeatCount 0 nothing is sent and the incoming retValue is returned as it came.
		/// </summary>
		private int PosPMSPrinter(PrintTask apt, int retValue, string base64Tmp, int appletOrder,string printtype,string blname)
        {
            PMSPrinterModel param = new PMSPrinterModel();
            param.printerinfoid = apt.TaskID;
            param.rawdata = base64Tmp;
            // An appletOrder of 0 sends this computer's IP and printer name with empty type and
            // workstation. Any other value sends the head data's print type and name, with empty
            // IP and printer name.
            if (appletOrder == 0)
            {
                param.computerip = PublicClass.mComputerIP;
                param.printname = PrinterName;
                param.printtype = "";
                param.workstationname = "";
            }
            else
            {
                param.printtype = string.IsNullOrEmpty(printtype) ? "" : printtype;
                param.workstationname = string.IsNullOrEmpty(blname) ? "" : blname;
                param.computerip = "";
                param.printname = "";
            }
            
            for (int can = 0; can < apt.RepeatCount; can++)
            {

                Models.ApiModel api = new PrinterService().GetPMSPrinter(param);
                if (api == null)
                {
                    retValue = 1;
                    parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],失败-{2}", PrinterName, apt.TaskID, "null"), true);
                }
                else if (api != null && api.code != "0")
                {
                    retValue = 1;
                    parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],失败-{2}", PrinterName, apt.TaskID, api.msg), true);
                }
                else
                {
                    retValue = 0;// 成功
                }
                parentWin.AddMessage(String.Format("【{0}】打印机,任务id[{1}],总份数{2}-第{3}份", PrinterName, apt.TaskID, apt.RepeatCount, can + 1), true);
            }
            return retValue;
        }
        /// <summary>    
        /// 获取线程时间戳
        /// </summary>
        /// <returns></returns>
		private long GetTimeStamp()
		{
			// Whole seconds since the 1970 epoch, computed from local time; only the differences
			// between two stamps are used, by the watcher.
			return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
		}

    }
}
