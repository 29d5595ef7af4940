/*
 * Runs the print service's main window. The constructor resolves the server address, adds missing
 * config keys, checks the license and calls the service's OnLine endpoint, and records any failure
 * in bForceToClose. The load handler writes service templates to disk, prunes old logs and picks
 * the first local IPv4 address that has printers registered with the service. It then loads those
 * printers into dtPrinter and the grid, reads tuning values from app.config, and starts
 * NetMessageSrv, TaskManager and PrintThread. AddMessage and UpdatePrinterStatus move onto the UI
 * thread when called from another thread; closing is gated by a password and ends by stopping the
 * workers and killing the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Diagnostics;
using PrintHelper;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using DbEngine;
using Microsoft.VisualBasic;
using PelvaVia.Catering.Licenses;
using PrintFormat;

namespace WinPrintSrv
{
    /// <summary>
    /// FrmMain owns the shared printer table dtPrinter and creates the TaskManager, PrintThread and
    /// NetMessageSrv instances, passing each of them this form. bForceToClose is set by any failed
    /// startup check in the constructor; it makes FrmMain_Load close at once and makes
    /// FromForceToClose do nothing.
    /// </summary>
    public class FrmMain : Form
    {
        /// <summary> 
        /// 需否强制关闭 
        /// </summary> 
        bool bForceToClose = false;


        /// <summary>
        /// 0 手动  1 自动 2 手动没有找到打印机自动启动
        /// </summary>
        int ManualOrAutomatic = 0;


        #region 类内数据定义
        /// <summary>
        /// 线程工作标识
        /// </summary>
        bool _running = true;

        /// <summary>
        /// 是否强制日志写入
        /// </summary>
        bool _ForceLogOn = false;

        /// <summary>
        /// 是否自动运行
        /// </summary>
        bool _AutoStart = false;

        /// <summary>
        /// 网络服务管理
        /// </summary>
        NetMessageSrv _netMessage = null;

        /// <summary>
        /// 最大消息发送时间(秒)
        /// </summary>
        int _SendMessageTimeOutUpper = 600;


        /// <summary>
        /// 最小消息发送时间(秒)
        /// </summary>
        int _SendMessageTimeOutLower = 0;

        /// <summary>
        /// 小票信息等待其它菜品整理时间[毫秒]
        /// </summary>
        int _TranTaskTimeOut = 180;

        /// <summary>
        /// 模板文件
        /// </summary>
        public StreamWriter m_Template = null;
        /// <summary>
        /// 日志文件目录
        /// </summary>
        public string m_LogSWAdr = "";
        /// <summary>
        /// 当前日志目录日期（yyyy-MM-dd）
        /// </summary>
        public string M_LogSWDate = null;

        /// <summary>
        /// 主机名
        /// </summary>
        private string mHostname = string.Empty;

        /// <summary>
        /// 打印机模板配置信息
        /// </summary>
        DataTable dtprinterTemplate = new DataTable();

        /// <summary>
        /// 打印机信息
        /// </summary>
        DataTable dtPrinter = new DataTable();

        /// <summary>
        /// Lookup table for the porttype combo box column, pairing the numbers 1 to 4 with display
        /// names. It is filled in GetPrinterSetting and cleared and released on shutdown.
        /// </summary>
        DataTable dtPrinterType = new DataTable();


        /// <summary>
        /// Lookup table for the printbrand combo box column, pairing factory ids with display
        /// names. btnPrintTest_Click branches on these same ids to choose a status query and a test
        /// page format.
        /// </summary>
        DataTable dtPrinterFactory = new DataTable();
        /// <summary>
        /// Created in FrmMain_Load after the printer table is loaded. GetPrinterStatus and
        /// FromForceToClose call it, so both need Load to have got that far.
        /// </summary>
        public TaskManager tm;
        /// <summary>
        /// Started only when dtPrinter has rows. FromForceToClose stops it only if it exists and
        /// reports itself started.
        /// </summary>
        public PrintThread pt;
        private Panel panelTop;
        /// <summary>
        /// Bound to dtPrinter. UpdatePrinterStatus and btnPrintTest_Click read its cells by index
        /// and by column name, so the column order built in GetPrinterSetting matters.
        /// </summary>
        private DataGridView dgvPrinter;
        private Panel panelDown;
        private Panel panel2;
        /// <summary>
        /// Holds startup and runtime messages, newest first, capped by AddMessage.
        /// </summary>
        private ListBox lbMsg;
        private Panel panel1;
        private Button btnExit;
        private Button btnStop;
        private Button btnStart;
        private Button btnPrintTest;
        private TextBox txtHostName;
        private Label label1;
        private Label label3;
        /// <summary>
        /// Shown only while the form is minimized. FrmMain_SizeChanged and
        /// notifyIcon1_MouseDoubleClick switch between it and the taskbar entry.
        /// </summary>
        private NotifyIcon notifyIcon1;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region 构造方法
        /// <summary>
        /// Runs every startup check before the controls exist. A failure shows a message box and
        /// sets bForceToClose instead of throwing, and FrmMain_Load acts on the flag.
        /// InitializeComponent is called last, so lbMsg and the grid do not exist while these
        /// checks run.
        /// </summary>
        public FrmMain(string[] args)
        {
            // With a command line argument, the first argument is taken as the server address and
            // the run is marked 1. Without one, the address comes from the Server app setting and
            // the run is marked 2, which later decides whether a missing printer is announced with
            // a message box.
            if (args.Length != 0)//如果我们给出了参数 
            {
                //赋值给自定义的全局变量 
                PublicClass.ServerIP = args[0];
                ManualOrAutomatic = 1;

                Thread.Sleep(100);
            }
            else
            {
                ManualOrAutomatic = 2;


                string serverip = System.Configuration.ConfigurationManager.AppSettings["Server"];

                // A missing or empty Server setting does not stop construction. Only the flag
                // records the failure, and ServerIP is still assigned the null or empty value.
                if (serverip == null || serverip.Length == 0)
                {
                    MessageBox.Show("请带参数启动本打印服务或配置服务器IP地址！", "提示");
                    bForceToClose = true;
                }
                PublicClass.ServerIP = serverip;

                Thread.Sleep(100);
            }

            // Writes any missing default keys into the exe's config file before the license and
            // service calls below read configuration.
            apiUrlAddAppSettings();


            //判断授权是否存在、合法和到期
            try
            {
                string msg = string.Empty;
                // CheckLicense returns false with a message for a missing, invalid or expired
                // license. An exception from the license code is caught below and handled the same
                // way, with its message appended.
                if (CheckLicense(out msg))//授权文件（特殊情况不提示）
                {
                    //授权文件合法
                }
                else
                {
                    MessageBox.Show(msg, "提示");
                    bForceToClose = true;
                }
            }
            catch (Exception ep)
            {
                MessageBox.Show("请检查授权文件是否正确或授权文件位置是否正确！" + ep.Message, "提示");
                bForceToClose = true;
            }

            try
            {
                // A null result and an exception both count as a failed connection, and a non-"0"
                // code shows the service's own message. Only on success is schemaOMP stored; 0 is
                // reported as the standard mode and any other value as the OMP mode.
                Models.Returns.OnLineModel json = new DbEngine.Service.PrinterService().OnLine();
                if (json != null)
                {
                    if (json.code != "0")
                    {
                        MessageBox.Show(json.msg, "提示");
                        bForceToClose = true;
                    }
                    else
                    {
                        PublicClass.schemaOMP = json.schemaOMP;

                        AddMessage(string.Format("客户模式：{0}", (PublicClass.schemaOMP == 0 ? "标准" : "OMP模式")), true);
                    }
                }
                else
                {
                    MessageBox.Show("Api接口连接失败,请重试！", "提示");
                    bForceToClose = true;
                }


            }
            catch (Exception) { MessageBox.Show("Api接口连接失败,请重试！", "提示"); bForceToClose = true; }

            // Creates and lays out the controls and attaches the Load, FormClosing and SizeChanged
            // handlers, so FrmMain_Load can run only after this.
            InitializeComponent();
        }
        #endregion
        #region 窗体加载事件
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Startup runs in a fixed order: templates and log cleanup, service-side resets,
            // choosing the local address, loading printers, reading settings, then starting the
            // watcher, task manager and print thread. Later steps depend on earlier ones:
            // GetPrinterSetting needs PublicClass.mComputerIP, GetAppSettings needs _netMessage,
            // and PrintThread needs dtPrinter filled. Any exception shows its message and stack
            // and closes the form.
            try
            {
                // Close raises FormClosing, which still asks for the password because Running is
                // true. Once past that prompt, FromForceToClose does nothing because this flag is
                // set, and none of the workers exist yet.
                if (bForceToClose)
                {
                    this.Close();
                    return;
                }
                HeavyLoadTemplate();//加载模板

                // DeleteLogFiles also sets m_LogSWAdr and M_LogSWDate, so it runs outside the
                // inner try. That try ignores errors from DeleteLog and from clearing temporary
                // print data.
                DeleteLogFiles();
                try
                {
                    DeleteLog();
                    //打印服务启动时，清理所有临时文件
                    DrivePrinter.DeletePrintData();
                }
                catch (Exception)
                {
                }
                //打印服务启动时，清理打印列表
                Models.Requests.DbforprinterServiceClass json = new Models.Requests.DbforprinterServiceClass()
                {
                    operationtype = 15,
                };
                // Operation 15 asks the service to clear the print list. A non-"0" code is only
                // logged and a failed call is ignored, so startup continues either way.
                try
                {
                    Models.ApiModel vmodel = new DbEngine.Service.PrinterService().GetDbforprinter<Models.ApiModel>(json);
                    if (vmodel != null)
                    {
                        if (vmodel.code != "0")
                        {
                            AddMessage(string.Format("清理打印列表失败【{0}】", vmodel.msg), true);
                        }
                    }
                }
                catch (Exception)
                {
                }
                AddMessage("入参ip地址：" + PublicClass.ServerIP, true);

                // The host name is upper-cased before being shown. It is not used to look up
                // printers, which go by IP address below.
                mHostname = Dns.GetHostName().ToUpper();
                txtHostName.Text = mHostname;

                List<string> localIP = GetLocalHostIPList();

                // GetLocalHostIPList returns an empty list when name resolution fails or yields no
                // IPv4 address. Printers are looked up by address, so the form closes here.
                if (localIP.Count == 0)
                {
                    AddMessage("获取本机IP地址错误！！", true);
                    MessageBox.Show("请确认本机IP地址，否则不能进行打印！！", "提示");
                    Close();
                    return;
                }
                AddMessage("本机IP地址个数：" + localIP.Count, true);

                json = new Models.Requests.DbforprinterServiceClass()
                {
                    operationtype = 1,
                };

                // Operation 1 resets the backup printer field on the service side, as the logged
                // message says. Unlike operation 15, this call has no try of its own, so an
                // exception here ends startup through the outer catch.
                Models.ApiModel resetModel = new DbEngine.Service.PrinterService().GetDbforprinter<Models.ApiModel>(json);
                if (resetModel != null)
                {
                    if (resetModel.code != "0")
                    {
                        AddMessage(string.Format("设置备用打印机字段为’’时处理【{0}】", resetModel.msg), true);
                    }
                }
                //根据本机的IP地址来查找名称
                PublicClass.mComputerIP = "";
                // printnum is written only on a "0" reply, so a failed reply leaves it at 0 and
                // the loop moves on to the next address.
                int printnum = 0;

                // Takes the first local IPv4 address, in resolver order, for which the service
                // reports at least one printer. For example, with addresses A and B where A has 0
                // printers and B has 3, mComputerIP becomes B and the loop stops. Addresses after
                // the match are not queried.
                foreach (string localip in localIP)
                {
                    AddMessage("本机IP地址：" + localip + "，开始查找相关联的打印机！", true);
                    //检查此机器的IP地址是否有相关的打印机记录
                    json = new Models.Requests.DbforprinterServiceClass()
                    {
                        operationtype = 2,
                        computerip = localip,
                    };

                    Models.Returns.DbforprinterServiceTwo dbforprinterTwo = new DbEngine.Service.PrinterService().GetDbforprinter<Models.Returns.DbforprinterServiceTwo>(json);
                    if (dbforprinterTwo != null)
                    {
                        if (dbforprinterTwo.code == "0")
                        {
                            printnum = dbforprinterTwo.printnum;
                        }
                        else
                        {
                            AddMessage(string.Format("本机IP地址：有多少台相关打印机【{0}】", dbforprinterTwo.msg), true);
                        }
                    }

                    if (printnum != 0)
                    {
                        PublicClass.mComputerIP = localip;
                        AddMessage("本机IP地址：" + localip + "，有 " + printnum + " 台相关打印机。", true);
                        break;
                    }
                    else
                    {
                        AddMessage("本机IP地址：" + localip + "，未找到相关联的打印机。", true);
                    }
                }
                // No matching address means this machine has no printers to serve. The message box
                // appears only in the run without a command line argument (value 2). In both cases
                // the tables are released and the process is killed directly, which skips
                // FormClosing and its password prompt.
                if (PublicClass.mComputerIP.Length == 0)
                {
                    if (ManualOrAutomatic == 2)
                    {
                        AddMessage("本机IP地址，未找到相关联的打印机！", true);
                        MessageBox.Show("本机IP地址，未找到相关联的打印机！", "提示");

                    }
                    AddMessage("本机IP地址，未找到相关联的打印机,关闭打印服务！", true);
                    Thread.Sleep(1000);
                    tm = null;
                    dtPrinter.Clear();
                    dtPrinterType.Clear();
                    dtPrinterType = null;
                    dtPrinter = null;
                    _netMessage = null;

                    Process.GetCurrentProcess().Kill();

                    return;
                }
                // GetPrinterSetting queries the service by mComputerIP, so it must follow the
                // address loop. _netMessage must exist before GetAppSettings, which adds
                // PrinterAlert_Computers entries to its WatchingClients.
                GetPrinterSetting();
                _netMessage = new NetMessageSrv(this);
                GetAppSettings();

                try
                {
                    // A failure to start the watcher is reported but does not end startup here.
                    // The isStart check below then decides whether the form closes.
                    _netMessage.StartWatcher();
                }
                catch (Exception exp)
                {
                    MessageBox.Show("启动转发服务服务错误，查看端口是否被占用，重新启动打印服务，否则打印服务不能处理转发任务！", "提示");
                    AddMessage("启动转发服务服务错误，查看端口是否被占用，重新启动打印服务，否则打印服务不能处理转发任务！" + exp.Message, true);
                }

                AddMessage("正在启动服务", true);
                // After a one-second pause the watcher's isStart flag is checked. If it is false,
                // the user is told to check the port and Close is called, but the method carries
                // on and still creates the workers.
                Thread.Sleep(1000);

                //提醒网络服务已经启动
                if (!_netMessage.isStart)
                {
                    AddMessage("转发服务启动不正常，不能进行打印转发！！", true);
                    MessageBox.Show("转发服务启动不正常，请退出，检查端口8082，重新启动打印服务，否则不能进行打印转发！！", "提示");
                    Close();
                }
                //开始打印任务(每个任务分配自己的线程)
                tm = new TaskManager(PublicClass.mComputerIP, this);

                // TaskManager has just been created with the chosen address and this form. The
                // pause comes before PrintThread is created with the same address.
                Thread.Sleep(1000);
                //自动打印打开打印线程
                pt = new PrintThread(PublicClass.mComputerIP, this);
                // The print thread starts only when the service returned at least one printer. An
                // empty table closes the form after telling the user to configure printers for
                // this site.
                if (dtPrinter.Rows.Count > 0)
                {
                    pt.Start();
                }
                else
                {
                    AddMessage("没有设置打印机，请设置本站点的打印机后，重新启动！", true);
                    MessageBox.Show("没有设置打印机，请设置本站点的打印机后，重新启动！", "提示");
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("发生错误：" + ex.Message + ex.StackTrace, "提示");
                Close();
            }
            // This line also runs after the Close calls above. Minimizing triggers
            // FrmMain_SizeChanged, which hides the window and shows the tray icon.
            this.WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// 模板文件
        /// </summary>
        private void HeavyLoadTemplate()
        {
            // Operation 3 fetches the uploaded print templates. Each is written to the
            // usertemplate folder under the program directory, using its format value as the file
            // name and tmpcontent as the text. A failed reply leaves the list empty, so no files
            // are written, and any exception is logged rather than thrown.
            try
            {
                string filePath = AppPath + "\\usertemplate\\";
                string  format = "";
                string  tmpcontent = "";

                List<Models.Returns.printerTemplatesClass> printerTemplates = new List<Models.Returns.printerTemplatesClass>();
                Models.Requests.DbforprinterServiceClass json = new Models.Requests.DbforprinterServiceClass()
                {
                    operationtype = 3,
                };

                Models.Returns.DbforprinterServiceThree dbforprinterThree = new DbEngine.Service.PrinterService().GetDbforprinter<Models.Returns.DbforprinterServiceThree>(json);
                if (dbforprinterThree != null)
                {
                    // A "0" code with a null template list is logged like a failure and writes
                    // nothing.
                    if (dbforprinterThree.code == "0" && dbforprinterThree.printerTemplates != null)
                    {
                        printerTemplates = dbforprinterThree.printerTemplates;
                    }
                    else
                    {
                        AddMessage(string.Format("获取上传得打印模板【{0}】", dbforprinterThree.msg), true);
                    }
                }

                foreach (Models.Returns.printerTemplatesClass m in printerTemplates)
                {
                    format = m.format;
                    tmpcontent = m.tmpcontent;

                    // The folder is created only when there is at least one template to write.
                    if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
                    // Both paths are made absolute so the prefix test compares like with like. A
                    // format value such as ..\x.txt resolves outside the folder, fails the test,
                    // and is logged and skipped; plain file names pass.
                    string templateDir = Path.GetFullPath(filePath);
                    string templateFile = Path.GetFullPath(Path.Combine(templateDir, format));
                    if (!templateFile.StartsWith(templateDir, StringComparison.OrdinalIgnoreCase))
                    {
                        AddMessage(string.Format("模板文件名不在模板目录内，已跳过【{0}】", format), true);
                        continue;
                    }
                    // Passing false opens the file for overwrite, so each run replaces the
                    // previous template with the service's copy. WriteLine adds a line break after
                    // the content.
                    m_Template = new StreamWriter(templateFile, false);
                    m_Template.WriteLine(tmpcontent);
                    m_Template.Flush();
                    m_Template.Close();

                    format = "";
                    tmpcontent = "";
                }
                filePath = "";
                dtprinterTemplate = null;
            }
            catch (Exception exp)
            {
                AddMessage("HeavyLoadTemplate：出错" + exp.Message + exp.StackTrace, true);
            }
        }

        #endregion
        #region 类属性定义
        /// <summary>
        /// False only after btnExit_Click has accepted the password, which lets Form1_FormClosing
        /// skip its own prompt.
        /// </summary>
        public bool Running
        {
            get { return _running; }
        }
        /// <summary>
        /// 获取日志目录
        /// </summary>
        private string LogFilePath
        {
            get
            {
                // The log folder sits under the startup folder and ends with a separator, so
                // DeleteLogFiles can use it directly as a directory and as m_LogSWAdr.
                return AppPath + "\\log\\";
            }
        }
        /// <summary>
        /// 获取本程序目录 c:\\program files\\adfadf\\
        /// </summary>
        public string AppPath
        {
            get
            {
                return Application.StartupPath;
            }
        }

        /// <summary>
        /// 获取本程序目录 c:\\program files\\adfadf\\**.exe
        /// </summary>
        public string AppFilePath
        {
            get
            {
                return Application.ExecutablePath;
            }
        }

        /// <summary>
        /// 是否强制写日志
        /// </summary>
        public bool ForceLogOn
        {
            get { return _ForceLogOn; }
            set { _ForceLogOn = value; }
        }
        /// <summary>
        /// 是否自动运行
        /// </summary>
        public bool AutoStart
        {
            get { return _AutoStart; }
            set { _AutoStart = value; }
        }
        /// <summary>
        /// 网络服务管理类
        /// </summary>
        public NetMessageSrv netMessageManager
        {
            get { return _netMessage; }
        }
        /// <summary>
        /// 最大消息发送时间(秒)
        /// </summary>
        public int SendMessageTimeOutUpper
        {
            get { return _SendMessageTimeOutUpper; }
        }

        /// <summary>
        /// 最小消息发送时间(秒)
        /// </summary>
        public int SendMessageTimeOutLower
        {
            get { return _SendMessageTimeOutLower; }
        }
        /// <summary>
        /// 小票信息等待其它菜品整理时间[毫秒]
        /// </summary>
        public int TranTaskTimeOut
        {
            get { return _TranTaskTimeOut; }
        }
        #endregion


        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <returns> 本机IP</returns>
        private static string GetLocalHostIP()
        {
            // Resolves this machine's host name and returns the first IPv4 address in the
            // resolver's list. It returns an empty string if there is none or if resolution
            // throws. GetPhysicsNetworkCardIP uses it as its fallback.
            string sAddr = "";
            try
            {
                string HostName = Dns.GetHostName(); //得到主机名
                IPHostEntry IpEntry = Dns.GetHostEntry(HostName);
                if (IpEntry.AddressList.Length != 0)
                {
                    for (int i = 0; i < IpEntry.AddressList.Length; i++)
                    {
                        //从IP地址列表中筛选出IPv4类型的IP地址
                        //AddressFamily.InterNetwork表示此IP为IPv4,
                        //AddressFamily.InterNetworkV6表示此地址为IPv6类型
                        if (IpEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            sAddr = IpEntry.AddressList[i].ToString();
                            break;
                        }
                    }
                }
            }
            catch { }
            return sAddr;
        }


        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <returns> 本机IP</returns>
        public static string GetPhysicsNetworkCardIP()
        {
            // Prefers a physical adapter. For each interface it opens the adapter's Connection key
            // in the registry and accepts the adapter only if PnpInstanceID starts with PCI or USB
            // and the interface is up. It then takes the first IPv4 unicast address, and found
            // stops the scan after that first hit.
            string sAddr = "";
            bool found = false;
            try
            {
                List<string> ipList = new List<string>();
                NetworkInterface[] NetCards = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface net in NetCards)
                {
                    if (!found)
                    {
                        string KyeName1 = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + net.Id + @"\Connection";
                        RegistryKey Key1 = Registry.LocalMachine.OpenSubKey(KyeName1, false);
                        if (Key1 != null)
                        {
                            string PnpInstanceID = Key1.GetValue("PnpInstanceID", "").ToString();
                            // Flags is read from MediaSubType but plays no part in the selection.
                            int Flags = Convert.ToInt32(Key1.GetValue("MediaSubType", 0));
                            // The length test guards Substring(0, 3), so an id of three characters
                            // or fewer is skipped.
                            if (PnpInstanceID.Length > 3)
                            {
                                if (PnpInstanceID.Substring(0, 3) == "PCI" || PnpInstanceID.Substring(0, 3) == "USB")
                                {
                                    if (net.OperationalStatus.ToString().ToLower() == "up")
                                    {
                                        IPInterfaceProperties ip = net.GetIPProperties();
                                        UnicastIPAddressInformationCollection UnicastIPAddresses = ip.UnicastAddresses;
                                        foreach (UnicastIPAddressInformation UnicastIPAddress in UnicastIPAddresses)
                                        {
                                            if (UnicastIPAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                                            {
                                                sAddr = UnicastIPAddress.Address.ToString();
                                                found = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // When no physical adapter qualifies, the host-name lookup decides, so the result
                // can still be empty. The catch below applies the same fallback if registry or
                // interface access throws partway through.
                if (sAddr == "")
                {
                    sAddr = GetLocalHostIP();
                    found = true;
                }

                return sAddr;
            }
            catch (Exception)
            {
                if (sAddr == "")
                {
                    sAddr = GetLocalHostIP();
                    found = true;
                }
                return sAddr;
            }
        }
        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <returns> 本机IP</returns>
        private static List<string> GetLocalHostIPList()
        {
            // Collects every IPv4 address for the host name in resolver order, and FrmMain_Load
            // tries them in that order. An exception returns the addresses gathered so far,
            // possibly none.
            List<string> lihost = new List<string>();

            try
            {
                string HostName = Dns.GetHostName(); //得到主机名
                IPHostEntry IpEntry = Dns.GetHostEntry(HostName);

                if (IpEntry.AddressList.Length != 0)
                {
                    for (int i = 0; i < IpEntry.AddressList.Length; i++)
                    {
                        //从IP地址列表中筛选出IPv4类型的IP地址
                        //AddressFamily.InterNetwork表示此IP为IPv4,
                        //AddressFamily.InterNetworkV6表示此地址为IPv6类型
                        if (IpEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            lihost.Add(IpEntry.AddressList[i].ToString());
                        }
                    }
                }
            }
            catch { }
            return lihost;
        }

        #region 删除日志
        /// <summary>
        /// 程序日志过日删除
        /// </summary>
        private void DeleteLogFiles()
        {
            // Creates the log folder if needed, then deletes files whose names start with a date
            // from 30 to 40 days back, cnt 0 through 10, eleven days in all. For each of those
            // days it removes files named with the yyyy-MM-dd date followed by anything and .txt,
            // and the same pattern with a NetLog prefix. Files older than 40 days are not matched,
            // so they remain if no run covered their day.
            if (!Directory.Exists(this.LogFilePath))
            {
                Directory.CreateDirectory(this.LogFilePath);
            }
            DirectoryInfo di = new DirectoryInfo(this.LogFilePath);
            for (int cnt = 0; cnt < 11; cnt++)
            {
                FileInfo[] fList = di.GetFiles((DateTime.Now.AddDays(-30 - cnt).ToString("yyyy-MM-dd")) + "*.txt");
                foreach (FileInfo fi in fList)
                {
                    fi.Delete();
                }

                FileInfo[] fLists = di.GetFiles("NetLog" + (DateTime.Now.AddDays(-30 - cnt).ToString("yyyy-MM-dd")) + "*.txt");
                foreach (FileInfo fi in fLists)
                {
                    fi.Delete();
                }
            }
            // These two fields record the active log folder and today's date in yyyy-MM-dd form
            // for use outside this method.
            m_LogSWAdr = LogFilePath;
            M_LogSWDate = DateTime.Now.ToString("yyyy-MM-dd");

        }
        /// <summary>
        /// Cleans the dated folder tree under log in the application base directory. Each top-level
        /// folder's first four characters are read as the year and the next two as the month, and
        /// each subfolder name as the day. Day folders more than 30 days old are deleted with their
        /// contents, and a top-level folder with no subfolders is deleted outright. A folder name
        /// that is too short or does not form a date throws, which stops the cleanup and is written
        /// to the log.
        /// </summary>
        private void DeleteLog()
        {
            try
            {
                string logPath = AppDomain.CurrentDomain.BaseDirectory + "log";

                DirectoryInfo root = new DirectoryInfo(logPath);
                if (root.Exists)
                {
                    var CurrentDate = DateTime.Now.Date;
                    DirectoryInfo[] dirArr = root.GetDirectories();
                    foreach (var dir in dirArr)
                    {
                        var subs = dir.GetDirectories();
                        if (subs.Count() <= 0)
                        {
                            dir.Delete(true);
                            continue;
                        }

                        foreach (DirectoryInfo sub in dir.GetDirectories())
                        {
                            string Date = string.Format("{0}/{1}/{2}", dir.Name.Substring(0, 4), dir.Name.Substring(4, 2), sub.Name);
                            var logDate = Convert.ToDateTime(Date);

                            // Days counts whole days between the two dates, so a folder exactly 30
                            // days old is kept and one 31 days old is removed.
                            if (CurrentDate.Subtract(logDate).Days > 30)//删除30天之前的日志
                            {
                                sub.Delete(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogClass.WriteLog("删除日志出错", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion
        #region 打印机状态处理
        /// <summary>
        /// 获取打印机当前状态。读取打印机状态，并更新打印机在数据表中的状态信息。
        /// </summary>
        public void GetPrinterStatus()
        {
            // For each printer whose isnostatus is 1, asks TaskManager for its state, stores the
            // state as text in the row's status column, refreshes the grid colours through
            // UpdatePrinterStatus and logs it. Rows with any other isnostatus value keep their
            // current status. tm must already exist, so this works only after FrmMain_Load has
            // created it.
            AddMessage("正在检测打印机状态---", true);
            foreach (DataRow row in dtPrinter.Rows)
            {
                if (row["isnostatus"].ToString() == "1")  //启动检测打印机状态
                {
                    Guid gd = new Guid(row["pdguid"].ToString());
                    NetPrinterStatus status = tm.GetPrinterState(gd);
                    row["status"] = status.ToString();
                    UpdatePrinterStatus(gd, status);//修改界面状态
                    WriteLogClass.WriteLog("P", string.Format("{0} [{1}]号打印机  {2}-{3}"
                           , DateTime.Now.ToString(), row["pdno"].ToString(), row["pdname"].ToString(), status.ToString()));
                }
            }
            AddMessage("检测打印机状态结束---", true);
        }
        #endregion
        #region 加载打印机设置
        /// <summary>
        /// 加载打印机设置
        /// </summary>
        private void GetPrinterSetting()
        {
            #region 架设表
            // Builds a fifteen-column schema for dtPrinter, in which pdguid and port are unique
            // and required. When the service call below succeeds, dtPrinter is replaced by a table
            // built from the service's JSON. The schema then only shapes the grid columns, which
            // bind to the new table by column name.
            DataColumn dcol = new DataColumn();
            dcol.Caption = "打印机ID";
            dcol.ColumnName = "pdguid";
            dcol.DataType = System.Type.GetType("System.Guid");
            dcol.Unique = true;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "门店ID";
            dcol.ColumnName = "ognid";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "打印机编号";
            dcol.ColumnName = "pdno";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "打印机名称";
            dcol.ColumnName = "pdname";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.MaxLength = 300;
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "打印机品牌";
            dcol.ColumnName = "printbrand";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "端口类型";
            dcol.ColumnName = "porttype";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "IP或端口";
            dcol.ColumnName = "port";
            dcol.DataType = System.Type.GetType("System.String");
            // A dotted IPv4 address is at most 15 characters: four groups of up to three digits
            // plus three dots.
            dcol.MaxLength = 15;
            dcol.Unique = true;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "纸张类型";
            dcol.ColumnName = "papertype";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "换并转通知单";
            dcol.ColumnName = "notice";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "备用打印机ID";
            dcol.ColumnName = "bypdid";
            dcol.DataType = System.Type.GetType("System.Guid");
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "备用打印机";
            dcol.ColumnName = "bypdname";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "打印机状态";
            dcol.ColumnName = "status";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "站点名称";
            dcol.ColumnName = "computerip";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "是否获取打印机状态";
            dcol.ColumnName = "isnostatus";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "串口波特率";
            dcol.ColumnName = "baudrate";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinter.Columns.Add(dcol);


            dcol = new DataColumn();
            dcol.Caption = "打印机类型ID";
            dcol.ColumnName = "portTypeID";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinterType.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "端口类型";
            dcol.ColumnName = "portTypeName";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinterType.Columns.Add(dcol);

            // These are the port type numbers shown in the porttype combo box. btnPrintTest_Click
            // casts the same number to PrinterPortType.
            dtPrinterType.Rows.Add(1, "串口");
            dtPrinterType.Rows.Add(2, "网口");
            dtPrinterType.Rows.Add(3, "并口");
            dtPrinterType.Rows.Add(4, "驱动");

            dcol = new DataColumn();
            dcol.Caption = "打印机厂家ID";
            dcol.ColumnName = "FactoryID";
            dcol.DataType = System.Type.GetType("System.Int32");
            dcol.Unique = false;
            dcol.AllowDBNull = true;
            dtPrinterFactory.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.Caption = "打印机厂家名称";
            dcol.ColumnName = "FactoryName";
            dcol.DataType = System.Type.GetType("System.String");
            dcol.Unique = false;
            dcol.AllowDBNull = false;
            dtPrinterFactory.Columns.Add(dcol);


            // Factory ids for the printbrand combo box, listed out of numeric order. Ids 15 to 19
            // get placeholder rows below so those values still have a display name.
            dtPrinterFactory.Rows.Add(0, "佳博");
            dtPrinterFactory.Rows.Add(5, "通用");
            dtPrinterFactory.Rows.Add(3, "莹普通");
            dtPrinterFactory.Rows.Add(1, "思普瑞特");
            dtPrinterFactory.Rows.Add(6, "其它");
            dtPrinterFactory.Rows.Add(7, "思普瑞特58X40");
            dtPrinterFactory.Rows.Add(8, "思普瑞特40x30");
            dtPrinterFactory.Rows.Add(9, "佳博40x30");
            dtPrinterFactory.Rows.Add(10, "佳博58X40");
            dtPrinterFactory.Rows.Add(11, "佳博2120TF");
            dtPrinterFactory.Rows.Add(12, "佳博3150TIN40*30");
            dtPrinterFactory.Rows.Add(13, "佳博3150TIN58*40");
            dtPrinterFactory.Rows.Add(14, "芯烨XP350BM40*30");//打印机类型
            for (int nos = 15; nos < 20; nos++)
            {
                dtPrinterFactory.Rows.Add(nos, "未知");
            }
            #endregion
            #region 数据表
            dgvPrinter.AutoGenerateColumns = false;
            dgvPrinter.AllowUserToAddRows = false;
            dgvPrinter.AllowUserToDeleteRows = false;
            dgvPrinter.AllowUserToOrderColumns = false;
            dgvPrinter.Columns.Clear();

            DataGridViewCellStyle dgvcsCenter = new DataGridViewCellStyle();
            dgvcsCenter.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Creates one grid column per schema column, in schema order, so grid column 0 is
            // pdguid and column 11 is status; UpdatePrinterStatus relies on both indexes. porttype
            // and printbrand become combo boxes that show names from the lookup tables while
            // storing the numbers.
            for (int colNo = 0; colNo < dtPrinter.Columns.Count; colNo++)
            {
                if (dtPrinter.Columns[colNo].ColumnName == "porttype")
                {
                    DataGridViewComboBoxColumn dgvTxtCol = new DataGridViewComboBoxColumn();
                    dgvTxtCol.Width = 100;
                    dgvTxtCol.HeaderText = "   " + dtPrinter.Columns[colNo].Caption;
                    dgvTxtCol.Name = dtPrinter.Columns[colNo].ColumnName;
                    dgvTxtCol.DataPropertyName = dtPrinter.Columns[colNo].ColumnName;
                    dgvTxtCol.DefaultCellStyle = dgvcsCenter;
                    dgvTxtCol.Sorted = false;
                    dgvTxtCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                    dgvTxtCol.DataSource = dtPrinterType;
                    dgvTxtCol.DisplayMember = "portTypeName";
                    dgvTxtCol.ValueMember = "portTypeID";
                    dgvTxtCol.ReadOnly = false;

                    dgvPrinter.Columns.Add(dgvTxtCol);
                }
                else if (dtPrinter.Columns[colNo].ColumnName == "printbrand")
                {
                    DataGridViewComboBoxColumn dgvTxtCol = new DataGridViewComboBoxColumn();
                    dgvTxtCol.Width = 100;
                    dgvTxtCol.HeaderText = " " + dtPrinter.Columns[colNo].Caption;
                    dgvTxtCol.Name = dtPrinter.Columns[colNo].ColumnName;
                    dgvTxtCol.DataPropertyName = dtPrinter.Columns[colNo].ColumnName;
                    dgvTxtCol.DefaultCellStyle = dgvcsCenter;
                    dgvTxtCol.DataSource = dtPrinterFactory;
                    dgvTxtCol.DisplayMember = "FactoryName";
                    dgvTxtCol.ValueMember = "FactoryID";
                    dgvTxtCol.ReadOnly = false;
                    dgvPrinter.Columns.Add(dgvTxtCol);
                }
                else
                {
                    DataGridViewTextBoxColumn dgvTxtCol = new DataGridViewTextBoxColumn();
                    dgvTxtCol.Width = 100;
                    dgvTxtCol.HeaderText = " " + dtPrinter.Columns[colNo].Caption;
                    dgvTxtCol.Name = dtPrinter.Columns[colNo].ColumnName;
                    dgvTxtCol.DataPropertyName = dtPrinter.Columns[colNo].ColumnName;
                    dgvTxtCol.DefaultCellStyle = dgvcsCenter;
                    dgvTxtCol.SortMode = DataGridViewColumnSortMode.NotSortable;

                    // Any column whose name contains id is hidden, which covers pdguid, ognid and
                    // bypdid. isnostatus is hidden by its own test.
                    if (dtPrinter.Columns[colNo].ColumnName.IndexOf("id") >= 0) dgvTxtCol.Visible = false;
                    if (dtPrinter.Columns[colNo].ColumnName.IndexOf("ognid") >= 0) dgvTxtCol.Visible = false;
                    if (dtPrinter.Columns[colNo].ColumnName.IndexOf("isnostatus") >= 0) dgvTxtCol.Visible = false;
                    if (dtPrinter.Columns[colNo].ColumnName.IndexOf("bypdid") >= 0) dgvTxtCol.Visible = false;
                    // Only columns named PrinterIP or PrinterName are made editable. None of the
                    // columns built above has those names, so every text column here is read-only,
                    // and the designer also sets the whole grid read-only.
                    if (dtPrinter.Columns[colNo].ColumnName == "PrinterIP" || dtPrinter.Columns[colNo].ColumnName == "PrinterName")
                        dgvTxtCol.ReadOnly = false;
                    else
                        dgvTxtCol.ReadOnly = true;
                    dgvPrinter.Columns.Add(dgvTxtCol);
                }
            }
            dgvPrinter.RowHeadersDefaultCellStyle.ApplyStyle(dgvcsCenter);

            dgvPrinter.AllowUserToAddRows = false;
            dgvPrinter.AutoGenerateColumns = false;
            dgvPrinter.AllowUserToOrderColumns = false;


            // Operation 5 returns the printers registered for the chosen address. The raw JSON is
            // deserialized into PublicClass.printerdevicesList, with an empty payload replaced by
            // {}, and is also converted into the new dtPrinter.
            Models.Requests.DbforprinterServiceClass json = new Models.Requests.DbforprinterServiceClass()
            {
                operationtype = 5,
                computerip = PublicClass.mComputerIP,
            };

            Models.Returns.DbforprinterServiceFive dbforprinterFive = new DbEngine.Service.PrinterService().GetDbforprinter<Models.Returns.DbforprinterServiceFive>(json);
            if (dbforprinterFive != null)
            {
                if (dbforprinterFive.code == "0")
                {
                    PublicClass.printerdevicesList = Classloc.DeserializeJsonToObject<List<Models.Requests.printerdevicesClass>>(string.IsNullOrEmpty(dbforprinterFive.printerdevices.ToString()) ? "{}" : dbforprinterFive.printerdevices.ToString());

                    dtPrinter = APICommons.JsonToDataTable(dbforprinterFive.printerdevices.ToString());

                    // Dropping and re-adding status leaves an empty string column, so any status
                    // text sent by the service is discarded until GetPrinterStatus or
                    // UpdatePrinterStatus fills it. The column moves to the end of the table, but
                    // the grid still finds it through its DataPropertyName.
                    dtPrinter.Columns.Remove("status");
                    dtPrinter.Columns.Add("status");
                }
                else
                {
                    AddMessage(string.Format("获取本机ip所关联的打印机【{0}】", dbforprinterFive.msg), true);
                }
            }
            // On a failed or null reply, dtPrinter keeps the empty schema built above. The grid
            // then shows no rows, and FrmMain_Load later reports that no printer is set.
            dgvPrinter.DataSource = dtPrinter;
            #endregion
        }
        #endregion
        #region 加载“XML设置”配置文件
        /// <summary>
        /// 加载“XML设置”配置文件
        /// </summary>
        private void GetAppSettings()
        {
            // Reads tuning values from appSettings into this form's fields and into static
            // settings on PrintSleep and NetPrinter, applying each key only when it is present and
            // non-empty. A value that cannot be converted throws and jumps to the catch, so that
            // key and every key after it keep their current values.
            XmlDocument cfgDoc = new XmlDocument();

            try
            {
                string value;

                // WaitForPerpare sets _TranTaskTimeOut. PrinterAlert_TimerUpper and
                // PrinterAlert_TimerLower set the send time bounds read through the matching
                // properties.
                value = System.Configuration.ConfigurationManager.AppSettings["WaitForPerpare"];
                if (value != null && value.Length > 0) _TranTaskTimeOut = Convert.ToInt32(value);

                value = System.Configuration.ConfigurationManager.AppSettings["PrinterAlert_TimerUpper"];
                if (value != null && value.Length > 0) _SendMessageTimeOutUpper = Convert.ToInt32(value);

                value = System.Configuration.ConfigurationManager.AppSettings["PrinterAlert_TimerLower"];
                if (value != null && value.Length > 0) _SendMessageTimeOutLower = Convert.ToInt32(value);

                value = System.Configuration.ConfigurationManager.AppSettings["RunSpeedTest_ReadPrinterInfoTime"];
                if (value != null && value.Length > 0)
                {
                    // A stored value of 201 is rewritten to 502 in the exe's config file and used
                    // as 502; any other value is used as stored. RefreshSection makes later reads
                    // of appSettings see the saved file.
                    if (Convert.ToInt32(value) == 201)
                    {
                        System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                        config.AppSettings.Settings["RunSpeedTest_ReadPrinterInfoTime"].Value = "502";
                        config.Save();
                        // 刷新，否则程序读取的还是之前的值（可能已装载）
                        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                        value = "502";
                    }
                    PrintSleep.ReadPrinterInfoTime = Convert.ToInt32(value);
                }

                value = System.Configuration.ConfigurationManager.AppSettings["RunSpeedTest_AllotPrinterTaskTime"];
                if (value != null && value.Length > 0)
                {
                    // Same rewrite pattern as above: 202 is replaced by 503 on disk and in memory.
                    if (Convert.ToInt32(value) == 202)
                    {
                        System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                        config.AppSettings.Settings["RunSpeedTest_AllotPrinterTaskTime"].Value = "503";
                        config.Save();
                        // 刷新，否则程序读取的还是之前的值（可能已装载）
                        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                        value = "503";
                    }
                    PrintSleep.AllotPrinterTaskTime = Convert.ToInt32(value);
                }

                value = System.Configuration.ConfigurationManager.AppSettings["ForceLogOn"];
                if (value != null && value.Length > 0) ForceLogOn = Convert.ToBoolean(value);
                value = System.Configuration.ConfigurationManager.AppSettings["AutoStart"];
                if (value != null && value.Length > 0) AutoStart = Convert.ToBoolean(value);

                value = System.Configuration.ConfigurationManager.AppSettings["PrinterAlert_Computers"];
                if (value != null && value.Length > 0)
                {
                    // The value is a comma-separated list. Empty entries are dropped and names
                    // already in WatchingClients are not added again, so a,b,,a adds a and b once
                    // each.
                    string[] computers = value.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string name in computers)
                    {
                        if (!_netMessage.WatchingClients.Contains(name))
                        {
                            _netMessage.WatchingClients.Add(name);
                        }
                    }
                }
                //////打印机连接超时时间
                value = System.Configuration.ConfigurationManager.AppSettings["SocketReceiveTimeout"];
                if (value != null && value.Length > 0)
                {
                    // Values below 5000 are raised to 5000 and saved, so the default of 4000 added
                    // by apiUrlAddAppSettings becomes 5000 on the first run that reaches this
                    // line. A value of 6000 would be kept.
                    if (Convert.ToInt32(value) < 5000)
                    {
                        System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                        config.AppSettings.Settings["SocketReceiveTimeout"].Value = "5000";
                        config.Save();
                        // 刷新，否则程序读取的还是之前的值（可能已装载）
                        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                        value = "5000";
                    }
                    NetPrinter.SocketReceiveTimeout = Convert.ToInt32(value);
                }
                //////打印机连接超时时间
                value = System.Configuration.ConfigurationManager.AppSettings["SocketSendTimeout"];
                if (value != null && value.Length > 0)
                {
                    // The send timeout gets the same 5000 floor, applied and saved the same way.
                    if (Convert.ToInt32(value) < 5000)
                    {
                        System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                        config.AppSettings.Settings["SocketSendTimeout"].Value = "5000";
                        config.Save();
                        // 刷新，否则程序读取的还是之前的值（可能已装载）
                        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                        value = "5000";
                    }
                    NetPrinter.SocketSendTimeout = Convert.ToInt32(value);
                }
                //////没有任务时，打印机检查状态时间
                value = System.Configuration.ConfigurationManager.AppSettings["NoTaskStateTime"];
                if (value != null && value.Length > 0)
                {
                    // Only the exact value 500 is rewritten, to 8000. Other values, including
                    // smaller ones, are used as stored.
                    if (Convert.ToInt32(value) == 500)
                    {
                        System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                        config.AppSettings.Settings["NoTaskStateTime"].Value = "8000";
                        config.Save();
                        // 刷新，否则程序读取的还是之前的值（可能已装载）
                        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                        value = "8000";
                    }
                    NetPrinter.NoTaskStateTime = Convert.ToInt32(value);
                }
                value = System.Configuration.ConfigurationManager.AppSettings["StatusSimplify"];
                // Convert.ToBoolean accepts true or false in any letter case. Other text throws
                // and ends the method here.
                if (value != null && value.Length > 0) NetPrinter.StatusSimplify = Convert.ToBoolean(value);
                //////超时读取是否打开
                value = System.Configuration.ConfigurationManager.AppSettings["IsOpenSocketSendTimeout"];
                // IsOpenSocketSendTimeout is read as an integer, unlike the boolean StatusSimplify
                // above.
                if (value != null && value.Length > 0) NetPrinter.IsOpenSocketSendTimeout = Convert.ToInt32(value);
                //////微驱打印内容行数参数
                value = System.Configuration.ConfigurationManager.AppSettings["DrivePrintContentCount"];
                if (value != null && value.Length > 0) PrintSleep.DrivePrintContentCount = Convert.ToInt32(value);

                value = System.Configuration.ConfigurationManager.AppSettings["DrivePrintHeadLineFeed"];
                if (value != null && value.Length > 0) PrintSleep.DrivePrintHeadLineFeed = Convert.ToInt32(value);

                value = System.Configuration.ConfigurationManager.AppSettings["DrivePrintTailLineFeed"];
                if (value != null && value.Length > 0) PrintSleep.DrivePrintTailLineFeed = Convert.ToInt32(value);

            }
            catch
            {
                AddMessage("加载系统设置错误【app.config】！", true);
            }
        }
        /// <summary>
        /// 新增appsettings
        /// </summary>
        private static void apiUrlAddAppSettings()
        {
            // Each missing key is added with a default, saved to the exe's config file and
            // refreshed at once. A key added here is therefore visible to every later
            // ConfigurationManager.AppSettings read in this process. Keys that already exist keep
            // their values, even when empty.
            if (System.Configuration.ConfigurationManager.AppSettings["api_url"] == null)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("api_url", "http://printapi.example:8899/catering-api/catering.do");
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["SocketReceiveTimeout"] == null)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("SocketReceiveTimeout", "4000");
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["SocketSendTimeout"] == null)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("SocketSendTimeout", "4000");
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["NoTaskStateTime"] == null)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("NoTaskStateTime", "8000");
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["StatusSimplify"] == null)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("StatusSimplify", "false");
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["IsOpenSocketSendTimeout"] == null)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("IsOpenSocketSendTimeout", "1");
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }
        }

        #endregion
        #region 添加消息
        /// <summary>
        /// 添加消息显示
        /// </summary>
        /// <param name="msg">消息内容</param>
        public void AddMessage(string msg, bool lbMsgItemsBool = true)
        {
            // Can be called from any thread. Off the UI thread it re-enters itself through Invoke,
            // which blocks the caller until the UI thread has handled the message.
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Addmsg(this.AddMessage), msg, lbMsgItemsBool);
                }
                else
                {
                    // When the list has more than 100 items it is emptied before the new item is
                    // added, so it never holds more than 101 lines. The new line always goes to
                    // the top.
                    if (lbMsg.Items.Count > 100) lbMsg.Items.Clear();
                    //前台界面上增加时间
                    if (lbMsgItemsBool)
                    {
                        lbMsg.Items.Insert(0, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + msg);
                    }

                    // The log entry is written whether or not the line is shown, so passing false
                    // logs without updating the list. Any exception, including one from logging,
                    // is swallowed.
                    WriteLogClass.WriteLog("P", string.Format("{0} [{1}]",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        , msg));
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Signature matching AddMessage, used with Invoke.
        /// </summary>
        private delegate void Addmsg(string text, bool lbMsgItemsBool);

        private delegate void DisplayMessage(string msg);

        /// <summary>
        /// Signature matching UpdatePrinterStatus, used with BeginInvoke.
        /// </summary>
        private delegate void UpdateMsg(Guid ID, NetPrinterStatus status);


        #endregion

        #region 业务逻辑
        /// <summary>
        /// 界面上获取打印机状态
        /// </summary>
        /// <param name="printerID"></param>
        /// <returns></returns>
        public NetPrinterStatus GetdatePrinterStatus(Guid printerID)
        {
            // Reads a printer's status from the shared dtPrinter by matching the trimmed text
            // against the names of the known NetPrinterStatus values. Unknown text, an empty
            // status, a missing printer and any exception all give Opened. A printer whose status
            // has not been checked yet therefore reads as Opened.
            NetPrinterStatus status = NetPrinterStatus.Opened;
            try
            {
                // The id is embedded in quotes in a DataTable filter. A Guid's default text form
                // contains only hex digits and dashes.
                DataRow[] rows = dtPrinter.Select("pdguid = '" + printerID.ToString() + "'");
                if (rows.Length != 0)
                {
                    if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.Normal.ToString())
                    {
                        return NetPrinterStatus.Normal;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.NotPaper.ToString())
                    {
                        return NetPrinterStatus.NotPaper;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.Offline.ToString())
                    {
                        return NetPrinterStatus.Offline;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.WriteError.ToString())
                    {
                        return NetPrinterStatus.WriteError;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.Opened.ToString())
                    {
                        return NetPrinterStatus.Opened;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.Servering.ToString())
                    {
                        return NetPrinterStatus.Servering;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.ToaodPaper.ToString())
                    {
                        return NetPrinterStatus.ToaodPaper;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.Warning.ToString())
                    {
                        return NetPrinterStatus.Warning;
                    }
                    else if (rows[0]["status"].ToString().Trim() == NetPrinterStatus.Error.ToString())
                    {
                        return NetPrinterStatus.Error;
                    }
                    else
                    {
                        return NetPrinterStatus.Opened;
                    }
                }
                else
                {
                    return status;
                }
            }
            catch (Exception)
            {}
            return NetPrinterStatus.Opened;
        }
        /// <summary>
        /// 界面上显示打印机状态
        /// </summary>
        /// <param name="printerID"></param>
        /// <param name="status"></param>
        public void UpdatePrinterStatus(Guid printerID, NetPrinterStatus status)
        {
            // Uses BeginInvoke, so a caller on another thread posts the update and returns without
            // waiting, unlike AddMessage.
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new UpdateMsg(this.UpdatePrinterStatus), printerID, status);
                }
                else
                {
                    DataRow[] rows = dtPrinter.Select("pdguid = '" + printerID.ToString() + "'");
                    if (rows.Length != 0)
                    {
                        // The table row is written first. The grid is bound to dtPrinter, so it
                        // then shows the new value in the status column that the loop below reads.
                        if (rows[0]["status"].ToString() != status.ToString()) rows[0]["status"] = status.ToString();
                        string temp = "";
                        for (int i = 0; i < dgvPrinter.Rows.Count; i++)
                        {
                            // Finds the grid row whose column 0, pdguid, contains the id, then
                            // reads column 11, status. Normal or empty text colours columns 1 to 4
                            // black; anything else, such as Offline, colours them red. Only the
                            // first matching row is changed and logged.
                            if (dgvPrinter.Rows[i].Cells[0].Value.ToString().Contains(printerID.ToString()))
                            {
                                temp = dgvPrinter.Rows[i].Cells[11].Value.ToString();
                                if (temp == NetPrinterStatus.Normal.ToString() || temp == "")
                                {
                                    dgvPrinter.Rows[i].Cells[1].Style.ForeColor = Color.Black;
                                    dgvPrinter.Rows[i].Cells[2].Style.ForeColor = Color.Black;
                                    dgvPrinter.Rows[i].Cells[3].Style.ForeColor = Color.Black;
                                    dgvPrinter.Rows[i].Cells[4].Style.ForeColor = Color.Black;
                                }
                                else
                                {
                                    dgvPrinter.Rows[i].Cells[1].Style.ForeColor = Color.Red;
                                    dgvPrinter.Rows[i].Cells[2].Style.ForeColor = Color.Red;
                                    dgvPrinter.Rows[i].Cells[3].Style.ForeColor = Color.Red;
                                    dgvPrinter.Rows[i].Cells[4].Style.ForeColor = Color.Red;
                                }
                                WriteLogClass.WriteLog("P", string.Format("{0} [{1}]号打印机[{2}]--{3}"
                    , DateTime.Now.ToString(), rows[0]["pdno"].ToString(), rows[0]["pdname"].ToString(), status.ToString()));
                                break;
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                AddMessage("更新打印机状态出错" + ex.Message + ex.Source + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Re-invokes itself on the UI thread. A non-empty msg only triggers a fixed notice box,
        /// and the text of msg itself is not shown.
        /// </summary>
        public void DisplayMsg(string msg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DisplayMessage(this.DisplayMsg), msg);
            }
            else
            {
                if (msg.Length > 0)
                {
                    MessageBox.Show("接收到转发消息！");
                }
            }
        }
        /// <summary>
        /// 向目地服务器发送消息
        /// </summary>
        /// <param name="ServerNameOrIP"></param>
        /// <param name="msg"></param>
        public void NetSendMsg(string ServerNameOrIP, string msg)
        {
            // Encoding.Unicode is UTF-16, two bytes per character in the basic range. So "ab"
            // sends four bytes, and the length passed is the byte count, not the character count.
            byte[] sendBytes = Encoding.Unicode.GetBytes(msg);
            //网络发送
            NetMessageSrv.NetMessageBufferSend(null, ServerNameOrIP, null, sendBytes, sendBytes.Length);
        }
        /// <summary>
        /// 获取打印logo
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetPrintPicData()
        {
            // Fetches the brand logo with operation 13 as base64, decodes it into a Bitmap and
            // turns it into ESC/POS byte chunks that print it as a 24-dot column bitmap. An empty
            // reply, a failed call or an image that cannot be decoded returns an empty list, so
            // callers can print without a logo.
            List<byte[]> printData = new List<byte[]>();

            string brandlogo = "";
            Models.Requests.DbforprinterServiceClass json = new Models.Requests.DbforprinterServiceClass()
            {
                operationtype = 13,
            };

            Models.Returns.DbforprinterServiceThirteen dbforprinterThirteen = new DbEngine.Service.PrinterService().GetDbforprinter<Models.Returns.DbforprinterServiceThirteen>(json);
            if (dbforprinterThirteen != null)
            {
                if (dbforprinterThirteen.code == "0")
                {
                    if (!string.IsNullOrEmpty(dbforprinterThirteen.brandlogo))
                    {
                        brandlogo = dbforprinterThirteen.brandlogo;
                    }
                }
                else
                {
                    AddMessage(string.Format("获取品牌logo数据【{0}】", dbforprinterThirteen.msg), true);
                }
            }

            if (string.IsNullOrEmpty(brandlogo)) return printData;

            Bitmap MypicBitmap = null;
            try
            {
                byte[] imageBytes = Convert.FromBase64String(brandlogo);
                MemoryStream ms = new MemoryStream(imageBytes);
                ms.Position = 0;
                Image image = Image.FromStream(ms);
                ms.Close();
                MypicBitmap = new Bitmap(image);
            }
            catch (Exception ex)
            {
                AddMessage(ex.Message + ex.StackTrace, true);
                return printData;
            }

            if (MypicBitmap != null)
            {
                //居中
                byte[] picHeader = new byte[] { 0x1B, 0x61, 1 };
                //左对齐
                byte[] picHeader2 = new byte[] { 0x1B, 0x61, 0 };

                //设置行间距为0
                byte[] picA = { 0x1B, 0x33, 0x0 };
                // ESC 3 with 0 sets the line spacing to zero, so consecutive 24-dot bands print
                // with no gap between them. The footer below restores the spacing with ESC 2.
                printData.Add(picA);

                Color c;

                //设置每行是3个字节 
                byte[] picB = { 0x1B, 0x2A, 0x00, 0, 0 };
                // ESC * takes a mode byte, here 33, followed by the width in dots split into low
                // and high bytes. A logo 300 pixels wide gives nL = 300 % 256 = 44 and nH = 300 /
                // 256 = 1. The same array is reused as the header of every band.
                picB[2] = 33;
                picB[3] = (byte)(MypicBitmap.Width % 256); //nL 
                picB[4] = (byte)(MypicBitmap.Width / 256); //nH 

                //以24Bit一连续来处理
                for (int i = 0; i < MypicBitmap.Height / 24 + 1; i++)
                {
                    //Begin ESC/POS
                    printData.Add(picHeader);

                    // Each band adds the centre command, this header, three bytes per pixel column
                    // and then a line feed. Height / 24 + 1 bands are emitted: a 50-row logo gives
                    // 3 bands, the last holding rows 48 and 49, and a 48-row logo also gives 3,
                    // the last one blank.
                    printData.Add(picB);

                    //Data
                    for (int j = 0; j < MypicBitmap.Width; j++)
                    {

                        //24 dots
                        byte[] cc = new byte[3];
                        // Row k of the band goes to byte k / 8 at bit 128 >> (k % 8), so the top
                        // row sits in the high bit; for example, k = 10 sets 0x20 in the second
                        // byte. A pixel counts as black when its red channel is 0, and rows below
                        // the bitmap's height stay blank.
                        for (int k = 0; k < 24; k++)
                        {
                            if (((i * 24) + k) < MypicBitmap.Height)
                            {
                                c = MypicBitmap.GetPixel(j, ((i * 24) + k));
                                if (c.R == 0)//黑色
                                {
                                    cc[k / 8] += (byte)(128 >> (k % 8));
                                }
                            }
                        }
                        printData.Add(cc);
                    }
                    // GB18030 encodes the line feed as the single byte 0x0A, which ends the band.
                    byte[] gg2 = System.Text.Encoding.GetEncoding("GB18030").GetBytes(("\n"));
                    printData.Add(gg2);
                }

                //测试换行
                byte[] ff = System.Text.Encoding.GetEncoding("GB18030").GetBytes(("\n"));
                printData.Add(ff);

                //左对齐
                byte[] picFooter2 = new byte[] { 0x1B, 0x32, 0 };
                // ESC 2 restores the default line spacing. ESC a 0 then returns to left alignment
                // for whatever prints next.
                printData.Add(picFooter2);
                printData.Add(picHeader2);
            }


            return printData;
        }
        #endregion 业务逻辑

        #region 退出提示实现
        /// <summary>
        /// Runs for every close, including the Close calls in FrmMain_Load. If btnExit_Click has
        /// already cleared Running, teardown runs without a second prompt; otherwise the user must
        /// enter the fixed password. A wrong entry, or an empty one (which is what InputBox returns
        /// on Cancel), keeps the form open; the correct entry goes on to FromForceToClose.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!Running)
                {
                    FromForceToClose();
                }
                else
                {
                    // The prompt's warning text is the same as the red label in the designer.
                    string PassWord = Microsoft.VisualBasic.Interaction.InputBox("注意：打印服务控制收银打印任务，请勿随意退出！", "打印服务退出提示", "请输入密码", -1, -1);
                    if (PassWord == "0000")
                    {
                        e.Cancel = false;
                    }
                    else if (PassWord != "0000" && PassWord != "")
                    {
                        MessageBox.Show("输入的密码不正确", "提示");
                        e.Cancel = true;
                        return;
                    }
                    else if (PassWord == "")
                    {
                        e.Cancel = true;
                        return;
                    }

                    FromForceToClose();
                }
            }
            catch (Exception ex)
            {
                AddMessage(string.Format("Form1_FormClosing出错"), true);
            }
        }
        /// <summary>
        /// Stops the workers in order. First the print thread stops, then TaskManager is told to
        /// stop, and if tasks are still queued FrmStatus is shown modally. Task handling and the
        /// network watcher then stop, and after a one-second pause the tables are released and the
        /// process is killed, so nothing after Kill runs. The method does nothing when
        /// bForceToClose is set, because startup ended before the workers existed.
        /// </summary>
        private void FromForceToClose()
        {
            if (!bForceToClose)
            {
                AddMessage("正在准备结束打印服务1", true);
                if (pt != null && pt.isStart)
                    pt.Stop();
                tm.NotifyThreadWillStop();
                AddMessage("正在准备结束打印服务2", true);
                // count is taken before the wait and again after StopTaskDeal only for the log
                // lines; it decides nothing.
                int count = tm.GetActiveThreadCount();
                if (tm.GetTaskCount() > 0)
                {
                    FrmStatus frm = new FrmStatus();
                    frm.MaxCount = 20;
                    frm.ShowDialog(this);
                }

                AddMessage(string.Format("正在准备结束打印服务:正在运行中{0}", count), true);
                //关闭
                tm.StopTaskDeal();
                AddMessage("关闭1", true);
                _netMessage.StopWatcher();
                AddMessage("关闭2", true);
                count = tm.GetActiveThreadCount();
                AddMessage(string.Format("正在准备结束打印服务:正在运行中{0}", count), true);
                AddMessage("正在结束打印服务4", true);
                Thread.Sleep(1000);

                tm = null;
                dtPrinter.Clear();
                dtPrinterType.Clear();
                dtPrinterType = null;
                dtPrinter = null;
                _netMessage = null;
                //强制关闭
                Process.GetCurrentProcess().Kill();

            }
        }
        /// <summary>
        /// 退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // A correct password clears _running and disables the button before Close, so
            // Form1_FormClosing does not ask again. A wrong password shows a message, and a blank
            // or cancelled entry does nothing.
            string PassWord = Microsoft.VisualBasic.Interaction.InputBox("注意：打印服务控制收银打印任务，请勿随意退出！", "打印服务退出提示", "请输入密码", -1, -1);
            if (PassWord == "0000")
            {
                _running = false;
                btnExit.Enabled = false;
                this.Close();
            }
            else if (PassWord != "0000" && PassWord != "")
            {
                MessageBox.Show("输入的密码不正确", "提示");
                return;
            }
            else if (PassWord == "")
            {
                return;
            }
        }
        /// <summary>
        /// Tests the selected printer. For a network printer with status checking enabled, it
        /// queries and shows the status first. Then, if the user confirms, it builds a test page in
        /// the printer's command format and sends it over the printer's port type. Values are read
        /// from the grid cells by column name, and pdguid is column 0.
        /// </summary>
        private void btnPrintTest_Click(object sender, EventArgs e)
        {
            if (dgvPrinter.SelectedRows.Count == 0)
            {
                MessageBox.Show("请先选择测试打印机", "提示");
                return;
            }

            // porttype holds the number from the dtPrinterType table and is cast straight to
            // PrinterPortType. The switch below handles IPPort, LPT, COM and Drive.
            PrinterPortType gg = (PrinterPortType)Convert.ToInt32(dgvPrinter.SelectedRows[0].Cells["porttype"].Value.ToString());
            int NostatusTemp = Convert.ToInt32(dgvPrinter.SelectedRows[0].Cells["isnostatus"].Value.ToString());
            int brandTemp = Convert.ToInt32(dgvPrinter.SelectedRows[0].Cells["printbrand"].Value.ToString());
            string Hosttemp = dgvPrinter.SelectedRows[0].Cells["port"].Value.ToString();
            int uartTemp = Convert.ToInt32(dgvPrinter.SelectedRows[0].Cells["baudrate"].Value.ToString());
            Guid printId = new Guid(dgvPrinter.SelectedRows[0].Cells[0].Value.ToString());
            // For a network printer the port cell must parse as an IP address; otherwise the user
            // is told and nothing is sent.
            if (gg == PrinterPortType.IPPort)
            {
                try
                {
                    IPAddress IpA = IPAddress.Parse(Hosttemp);
                }
                catch
                {
                    MessageBox.Show("打印机IP设置错误,请重新设置！", "提示");
                    return;
                }
            }

            // The status query is chosen by printbrand: 0, then 7 and 8, then 9 to 13, then 14
            // each have their own call, and every other id uses the generic query with false. The
            // result updates the grid through UpdatePrinterStatus and is shown in a message box.
            if (gg == PrinterPortType.IPPort && NostatusTemp == 1)
            {
                NetPrinterStatus aa = NetPrinterStatus.Opened;
                if (brandTemp == 0)
                {
                    aa = NetPrinter.GetPrinterStatSync4000(Hosttemp, true);
                   
                }
                else if (brandTemp == 7 || brandTemp == 8)
                {
                    aa = NetPrinter.GetPrinterStatBq(Hosttemp);//思普瑞特
                }
                else if (brandTemp == 9 || brandTemp == 10 || brandTemp == 11 || brandTemp == 12 || brandTemp == 13)
                {
                    aa = NetPrinter.GetPrinterStatBqJB(Hosttemp);//佳博新版IP打印机指令
                }
                else if (brandTemp == 14)
                {
                    aa = NetPrinter.GetPrinterStatBqXprinter(Hosttemp);//芯烨，可以用BqJB命令查
                }
                else
                {
                    aa = NetPrinter.GetPrinterStatSync(Hosttemp, false);//普通80mm打印机
                }

                UpdatePrinterStatus(printId, aa);
                MessageBox.Show(aa.ToString(), "打印机状态");
            }
            if (MessageBox.Show("是否打印测试数据？", "提示", MessageBoxButtons.YesNo) == DialogResult.No) return;
            List<byte> printData = new List<byte>();//待打印的字节列表  
            // Ids 14 and 9 to 13 get label command text (SIZE, GAP, CLS, TEXT, PRINT) for a 40 by
            // 29 mm label. The two variants differ in the gap value and in their line endings. All
            // other ids get ESC/POS receipt bytes.
            if (brandTemp == 14)
            {
                string cmdTestPage = "";
                cmdTestPage += "SIZE " + 40 + " mm, " + 29 + " mm";
                cmdTestPage += "EOP\n";
                cmdTestPage += "SPEED 3\n";
                cmdTestPage += "DENSITY 8\n";
                cmdTestPage += "GAP " + 5 + " mm, " + 0 + " mm";
                cmdTestPage += "DIRECTION 1\n";
                cmdTestPage += "SET TEAR ON\n";
                cmdTestPage += "CLS\n";
                cmdTestPage += "TEXT " + 20 + "," + 15 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("打印测试页" + ("\"")) + "\n";
                cmdTestPage += "TEXT " + 20 + "," + 55 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("打印机状态：正常" + ("\"")) + "\n";
                cmdTestPage += "TEXT " + 20 + "," + 90 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("软件供应商：" + ("\"")) + "\n";
                cmdTestPage += "TEXT " + 20 + "," + 120 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("示例科技有限公司" + ("\"")) + "\n";
                cmdTestPage += "TEXT " + 20 + "," + 200 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("服务电话：400-000-0000" + ("\"")) + "\n";
                cmdTestPage += "PRINT 1,1\n";
                cmdTestPage += "EOP\n";
                var testPageCmdByte = Encoding.Default.GetBytes(cmdTestPage);

                printData.AddRange(testPageCmdByte);
            }
            else if (brandTemp == 9 || brandTemp == 10 || brandTemp == 11 || brandTemp == 12 || brandTemp == 13)
            {
                string cmdTestPage = "";
                cmdTestPage += "SIZE " + 40 + " mm, " + 29 + " mm\r\n";
                cmdTestPage += "SPEED 3\r\n";
                cmdTestPage += "DENSITY 8\r\n";
                cmdTestPage += "GAP " + 3 + " mm, " + 0 + " mm\r\n";
                cmdTestPage += "DIRECTION 1\r\n";
                cmdTestPage += "SET TEAR ON\r\n";
                cmdTestPage += "CLS\r\n";
                cmdTestPage += "TEXT " + 20 + "," + 15 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("打印测试页" + ("\"")) + "\r\n";
                cmdTestPage += "TEXT " + 20 + "," + 55 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("打印机状态：正常" + ("\"")) + "\r\n";
                cmdTestPage += "TEXT " + 20 + "," + 90 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("软件供应商：" + ("\"")) + "\n";
                cmdTestPage += "TEXT " + 20 + "," + 120 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("示例科技有限公司" + ("\"")) + "\r\n";
                cmdTestPage += "TEXT " + 20 + "," + 200 + ",\"TSS24.BF2\",0,1,1," + ("\"") + ("服务电话：400-000-0000" + ("\"")) + "\r\n";
                cmdTestPage += "PRINT 1,1\r\n";
                var testPageCmdByte = Encoding.Default.GetBytes(cmdTestPage);

                printData.AddRange(testPageCmdByte);
            }
            else 
            {
                // ESC @ resets the printer, ESC a 1 centres, and GS ! 0x11 doubles width and
                // height for the title. The next two commands return to left alignment and normal
                // size.
                printData.AddRange(new byte[] { 0x1b, 0x40 });//初始化打印机  
                printData.AddRange(new byte[] { 0x1b, 0x61, 0x31 });//设定对齐模式
                printData.AddRange(new byte[] { 0x1d, 0x21, 0x11 });//设定字体大小
                printData.AddRange(System.Text.Encoding.Default.GetBytes("打印测试页\n\n\n"));//打印文字
                printData.AddRange(new byte[] { 0x1b, 0x61, 0x30 });
                printData.AddRange(new byte[] { 0x1d, 0x21, 0x00 });
                string testPageText = "打印机状态：正常\n\n";
                testPageText = testPageText + "打印机名称：";
                testPageText = testPageText + dgvPrinter.SelectedRows[0].Cells["pdname"].Value.ToString() + "\n\n";
                testPageText = testPageText + "端口方式：";
                // FormattedValue gives the combo box's display name from dtPrinterType rather than
                // the stored number.
                testPageText = testPageText + dgvPrinter.SelectedRows[0].Cells["porttype"].FormattedValue.ToString() + "\n\n";
                testPageText = testPageText + "打印机端口号：";
                testPageText = testPageText + dgvPrinter.SelectedRows[0].Cells["port"].Value.ToString() + "\n\n";
                testPageText = testPageText + "纸张类型：";
                testPageText = testPageText + dgvPrinter.SelectedRows[0].Cells["papertype"].Value.ToString() + "\n\n";
                testPageText = testPageText + "软件供应商：示例科技有限公司\n\n";
                testPageText = testPageText + "服务电话：400-000-0000\n\n\n";

                byte[] data = System.Text.Encoding.Default.GetBytes(testPageText);
                // ESC d 5 feeds five lines before the cut command.
                byte[] cmd = new byte[] { 0x1b, 0x64, 5, 0x1b, 0x69, 10 };//切纸
                printData.AddRange(data);
                printData.AddRange(cmd);
            }

            byte[] buf = printData.ToArray();//转换成byte[] 

            // Sends the bytes according to the port type. Network printers get them at the port
            // cell's address, and LPT and COM open the named port, COM using the baudrate cell.
            // Drive writes the bytes to a file and starts a separate process with the printer name
            // and that path; if no path comes back, nothing is printed.
            switch (gg)
            {
                case PrinterPortType.IPPort:
                    {
                        NetPrinter.SendBytesToPrinter(Hosttemp, buf, buf.Length);
                        break;
                    }
                case PrinterPortType.LPT:
                    {
                        //驱动打印机得并口方式
                        LPTPrinter pLPT = new LPTPrinter(Hosttemp);
                        //打开指定端口
                        if (pLPT.Open(Hosttemp, false))
                        {
                        }
                        else
                        {
                        }
                        //写入打印机内容
                        if (pLPT.Write(buf))
                        {
                        }
                        else
                        {
                        }
                        // The results of Open and Write are not acted on, and Close runs either
                        // way.
                        pLPT.Close();
                    } break;
                case PrinterPortType.COM:
                    {
                        #region
                        ComPrinter com = new ComPrinter(Hosttemp, uartTemp);
                        com.Write(buf);
                        // Dispose releases the port after the single write.
                        com.Dispose();
                        break;
                        #endregion
                    }
                case PrinterPortType.Drive:
                    {
                        string filePath = DrivePrinter.WritePrintData("test", buf);

                        if (!string.IsNullOrEmpty(filePath))
                        {
                            string[] args = new string[2]
                            {
                              dgvPrinter.SelectedRows[0].Cells["pdname"].Value.ToString()
,                             filePath
                            };
                            DrivePrinter.StartProcess(args);
                        }
                    }
                    break;
            }



        }
        #endregion
        #region 保留
        /// <summary>
        /// The start and stop buttons are created hidden in the designer, and both handlers are
        /// empty.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 停止打印机状态检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStop_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region 任务栏放置实现
        /// <summary>
        /// 当双击任务栏图标执行的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Restores the window from the tray: shows it, returns it to normal size, hides the
            // tray icon and puts it back on the taskbar.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Show();
                this.WindowState = FormWindowState.Normal;
                notifyIcon1.Visible = false;
                this.ShowInTaskbar = true;
                this.Activate();
            }
        }
        /// <summary>
        /// 窗体大小改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMain_SizeChanged(object sender, EventArgs e)
        {
            // Any minimize, including the one at the end of FrmMain_Load, hides the window and its
            // taskbar entry and shows the tray icon instead.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.ShowInTaskbar = false;
                notifyIcon1.Visible = true;
                this.Hide();
            }
        }
        #endregion
        #region 授权


        /// <summary>
        /// Returns true only when the license file exists, names an organisation and has not
        /// expired. On success it copies the organisation number, name, license and server address
        /// into PublicClass. count selects the message: 1 for a missing file, 2 for an empty
        /// organisation name, 3 for an expired license.
        /// </summary>
        private bool CheckLicense(out string msg)
        {
            msg = string.Empty;
            bool isExistFile = false;
            int count = 0;

            //判断授权文件
            isExistFile = Validates.ValidateLicenseExist();
            if (!isExistFile)
            {
                count = 1;
            }
            else
            {
                Validates.ValidateLicense();
                // ValidateLicense fills the static Licenses fields that these checks read, and an
                // empty organisation name counts as invalid. Only the date parts are compared, so
                // a license whose validity date is today still passes and it fails from the next
                // day.
                if (Licenses.ognname.Equals(""))
                {
                    count = 2;
                }
                else if ((DateTime.Parse(Licenses.validate.ToString("yyyy-MM-dd"))) < (DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"))))
                {
                    count = 3;
                }
                else
                {
                    PublicClass.OgnNo = Licenses.ognno;
                    PublicClass.OgnName = Licenses.ognname;
                    PublicClass.License = Licenses.license;

                    //20160223-修改传递的serverip地址
                    PublicClass.YunServerIP = Licenses.serverip;
                }
            }

            switch (count)
            {
                case 1: msg = "授权文件不存在,打印服务未授权"; break;
                case 2: msg = "授权文件不合法,打印服务未授权"; break;
                case 3: msg = "打印服务已到期"; break;
            }
            return count == 0;
        }

        #endregion

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Writes under the FrmMain category; if the log writer fails, the error goes to Trace
            // instead of being thrown.
            try
            {
                WriteLogClass.WriteLog("FrmMain", content);
            }
            catch (Exception exp)
            {
                Trace.WriteLine("WriteLog出错:" + exp.Source + exp.InnerException + exp.Message + exp.StackTrace);
            }
        }

        /// <summary>
        /// For message 0x502 with a WParam of 1000, the license check runs again. Its result and
        /// message are discarded, but a valid license refreshes the PublicClass fields. Every
        /// message, handled or not, still goes on to the base window procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x502)
            {
                int cmd = m.WParam.ToInt32();

                switch (cmd)
                {
                    case 1000:
                        string msg = "";
                        CheckLicense(out msg);//通知拦截，触发授权验证
                        break;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Disposes the designer's component container, which owns notifyIcon1, and then the form
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the printer grid docked at the top, and below it a button bar above
        /// the message list. The start and stop buttons are created hidden. The handlers for Load,
        /// FormClosing, SizeChanged, the buttons and the tray icon are all attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.panelTop = new Panel();
            this.dgvPrinter = new DataGridView();
            this.panelDown = new Panel();
            this.panel2 = new Panel();
            this.lbMsg = new ListBox();
            this.panel1 = new Panel();
            this.label3 = new Label();
            this.txtHostName = new TextBox();
            this.label1 = new Label();
            this.btnExit = new Button();
            this.btnStop = new Button();
            this.btnStart = new Button();
            this.btnPrintTest = new Button();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrinter)).BeginInit();
            this.panelDown.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.dgvPrinter);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(1055, 213);
            this.panelTop.TabIndex = 0;
            // 
            // dgvPrinter
            // 
            this.dgvPrinter.AllowUserToAddRows = false;
            this.dgvPrinter.AllowUserToDeleteRows = false;
            this.dgvPrinter.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPrinter.Dock = DockStyle.Fill;
            this.dgvPrinter.Location = new Point(0, 0);
            this.dgvPrinter.Name = "dgvPrinter";
            this.dgvPrinter.ReadOnly = true;
            this.dgvPrinter.RowTemplate.Height = 23;
            this.dgvPrinter.Size = new Size(1055, 213);
            this.dgvPrinter.TabIndex = 0;
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.panel2);
            this.panelDown.Controls.Add(this.panel1);
            this.panelDown.Dock = DockStyle.Fill;
            this.panelDown.Location = new Point(0, 213);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new Size(1055, 279);
            this.panelDown.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lbMsg);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 61);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(1055, 218);
            this.panel2.TabIndex = 1;
            // 
            // lbMsg
            // 
            this.lbMsg.Dock = DockStyle.Fill;
            this.lbMsg.FormattingEnabled = true;
            this.lbMsg.ItemHeight = 12;
            this.lbMsg.Location = new Point(0, 0);
            this.lbMsg.Name = "lbMsg";
            this.lbMsg.Size = new Size(1055, 218);
            this.lbMsg.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtHostName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Controls.Add(this.btnStop);
            this.panel1.Controls.Add(this.btnStart);
            this.panel1.Controls.Add(this.btnPrintTest);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1055, 61);
            this.panel1.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = Color.Red;
            this.label3.Location = new Point(570, 25);
            this.label3.Name = "label3";
            this.label3.Size = new Size(376, 16);
            this.label3.TabIndex = 8;
            this.label3.Text = "注意：打印服务控制收银打印任务，请勿随意退出！";
            // 
            // txtHostName
            // 
            this.txtHostName.Location = new Point(87, 22);
            this.txtHostName.Name = "txtHostName";
            this.txtHostName.ReadOnly = true;
            this.txtHostName.Size = new Size(129, 21);
            this.txtHostName.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(27, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "计算机：";
            // 
            // btnExit
            // 
            this.btnExit.Location = new Point(952, 22);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(75, 23);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new Point(804, 22);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new Size(75, 23);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "停止服务";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Visible = false;
            this.btnStop.Click += new EventHandler(this.btnStop_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new Point(697, 22);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(75, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "启动服务";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Visible = false;
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // btnPrintTest
            // 
            this.btnPrintTest.Location = new Point(452, 22);
            this.btnPrintTest.Name = "btnPrintTest";
            this.btnPrintTest.Size = new Size(75, 23);
            this.btnPrintTest.TabIndex = 0;
            this.btnPrintTest.Text = "打印测试";
            this.btnPrintTest.UseVisualStyleBackColor = true;
            this.btnPrintTest.Click += new EventHandler(this.btnPrintTest_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "示例打印服务";
            this.notifyIcon1.MouseDoubleClick += new MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1055, 492);
            this.Controls.Add(this.panelDown);
            this.Controls.Add(this.panelTop);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMain";
            this.Text = "示例打印服务";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new EventHandler(this.FrmMain_Load);
            this.SizeChanged += new EventHandler(this.FrmMain_SizeChanged);
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrinter)).EndInit();
            this.panelDown.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
