using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PrintHelper;
using Models.Requests;

namespace WinPrintSrv
{
    /// <summary>
    /// Hands print tasks to the printers of this station: one PrintManager (with its own print
    /// thread) per printer of PublicClass.printerdevicesList, keyed by pdguid. A task counts as
    /// queued while its isSended is set; its PrintManager clears it when the task leaves the
    /// printer's list (done, or failed this pass and so to be fetched again).
    /// </summary>
    public class TaskManager
    {
        private FrmMain parentWin;
        private string computerIP;
        private Dictionary<Guid, PrintManager> managers = new Dictionary<Guid, PrintManager>();
        private List<PrintTask> tasks = new List<PrintTask>();
        private object tasksLock = new object();

        public TaskManager(string aComputerIP, FrmMain aParentWin)
        {
            parentWin = aParentWin;
            computerIP = aComputerIP;
            foreach (printerdevicesClass p in PublicClass.printerdevicesList)
            {
                if (string.IsNullOrEmpty(p.pdguid)) continue;
                Guid id = new Guid(p.pdguid);
                if (managers.ContainsKey(id)) continue;
                managers.Add(id, new PrintManager(aParentWin, p.pdname, p.port, (PrinterPortType)p.porttype,
                    p.isnostatus, id, p.port, p.printbrand, p.baudrate));
            }
        }

        /// <summary>Tasks still queued (dropping those their printer has let go).</summary>
        private List<PrintTask> Queued()
        {
            lock (tasksLock)
            {
                tasks.RemoveAll(t => !t.isSended);
                return tasks.ToList();
            }
        }

        public bool ExistTask(int aTaskID)
        {
            return Queued().Any(t => t.TaskID == aTaskID);
        }

        public int GetTaskCount()
        {
            return Queued().Count;
        }

        private bool Add(PrintTask aTask, Guid aPrinterID)
        {
            PrintManager pm;
            if (!managers.TryGetValue(aPrinterID, out pm))
            {
                parentWin.AddMessage(string.Format("【本站点没有打印机[{0}]】任务[{1}]", aPrinterID, aTask.TaskID), true);
                return false;
            }
            lock (tasksLock)
            {
                if (ExistTask(aTask.TaskID)) return false;
                aTask.isSended = true;
                if (!pm.addTask(aTask))
                {
                    aTask.isSended = false;
                    return false;
                }
                tasks.Add(aTask);
                return true;
            }
        }

        /// <summary>Queues a task on its printer (PrinterID); false when it is queued already or the printer isn't this station's.</summary>
        public bool AddTask(PrintTask aTask)
        {
            return Add(aTask, aTask.PrinterID);
        }

        /// <summary>Queues a task forwarded from another station on the printer it was forwarded to (TranPrinterID).</summary>
        public bool AddTranTask(PrintTask aTask)
        {
            return Add(aTask, aTask.TranPrinterID);
        }

        /// <summary>Status the printer's thread last read; Unknown for a printer not of this station.</summary>
        public NetPrinterStatus GetPrinterState(Guid aPrinterID)
        {
            PrintManager pm;
            return managers.TryGetValue(aPrinterID, out pm) ? pm.PrinterStatus : NetPrinterStatus.Unknown;
        }

        /// <summary>Tells every print thread to end after its current pass.</summary>
        public void NotifyThreadWillStop()
        {
            foreach (PrintManager pm in managers.Values) pm.isRunning = false;
        }

        /// <summary>Print threads not yet ended.</summary>
        public int GetActiveThreadCount()
        {
            return managers.Values.Count(pm => pm.PrintThreadState != ThreadState.Stopped && pm.PrintThreadState != ThreadState.Aborted);
        }

        /// <summary>Ends every print thread and drops the queued tasks.</summary>
        public void StopTaskDeal()
        {
            foreach (PrintManager pm in managers.Values) pm.StopThread();
            lock (tasksLock) tasks.Clear();
        }
    }
}
