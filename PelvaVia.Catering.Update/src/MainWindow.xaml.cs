/*
 * Runs the updater window and the whole update sequence. The constructor decodes Base64 JSON
 * passed through Application.Current.Properties into the update info aui and the store info ogni.
 * After the window loads, a pool task polls the store server's upgrade endpoint until the package
 * is ready (DoServerDownloadZip, ServerDownloadZip). On station or server machines it may then ask
 * the store server to upgrade its API and wait for the new version (InvokeApiStartUpdateExe), and
 * finally it downloads and applies the zip (DownloadUpdateFile, doUpdate, doRollback). Worker
 * threads change the UI only through Dispatcher.Invoke, and endings are shown by onFinish using
 * CurrentFinishType, which the OK and Cancel handlers read to retry, start the POS or exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceProcess;
using System.Net;
using System.Management;
using PelvaVia.Catering.UpdateHelper;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the decoded update JSON from the json property. InvokeApiStartUpdateExe
        /// deserializes it again to get a separate AppUpdateInfo whose AppList it can prune without
        /// touching aui.
        /// </summary>
        private string unbaseJson;
        //控制是否使用断点续传
        private const bool IS_USE_HttpBreakpointResume = true;
        //全局升级信息
        private AppUpdateInfo aui;
        //全局门店信息
        private OgnInfo ogni;
        //商户名称
        private string merchantName;
        //升级文件存放目录
        private string updateFileDir = string.Empty;
        //门店信息
        private string ognBase64 = "";
        //轮播图定时器
        private System.Windows.Threading.DispatcherTimer imgTimer = new System.Windows.Threading.DispatcherTimer();
        //当前的轮播图资源
        private int imgIndex = 1;
        //轮播图动画
        Storyboard stdStart;
        //测试定时器
        private System.Windows.Threading.DispatcherTimer testTimer = new System.Windows.Threading.DispatcherTimer();
        //下载总字节数
        private long DOWNLOAD_TOTAL_SIZE = 0;
        //当前下载的字节数
        private long CURRENT_DOWNLOAD_SIZE = 0;
        //Dowload服务器检测下载大小未变化的次数
        private int DOWNLOAD_SIZE_UNCHANGED_COUNT = 0;
        //最大下载重试次数
        private int MAX_DOWNLOAD_RETRY_COUNT = 10;
        //当前服务器下载重试次数
        private int CURRENT_SERVER_DOWNLOAD_RETRY_COUNT = 10;
        //是否收到API升级失败消息
        private bool IS_API_UPGRADE_FAILED = false;
        //json含转义符的json
        private string UPDATE_JSON;
        //是否正在循环升级进度文本
        private bool IS_LOOPING_PROGRESS = false;

        //完成类型，升级成功，服务器下载失败，升级失败，服务器下载成功，API升级失败，API升级出错，门店下载失败，门店下载成功, 磁盘空间不足
        private enum FinishType { UpgradeSuccess, ServerDownloadFailed, UpgradeFailed, ServerDownloadSuccess, APIUpgradeFailed, APIUpgradeError, StationDownloadFailed, StationDownloadSuccess, InsufficientDiskSpace, NONE = 99 }

        //当前完成类型
        private FinishType CurrentFinishType = FinishType.NONE;

        //更新被拆分成如下步骤：
        //1、下载更新压缩包 zip文件
        //2、解压压缩包为指定目录下的temp文件夹=>updatepacktemp
        //3、备份当前门店的站点机文件到临时文件夹bak（将要被删除或替换的文件） =>updatepackbak
        //  a、杀当前进程
        //  b、关闭服务（目前是tomcat）
        //4、覆盖站点机指定文件 4<-temp覆盖bak
        //  回滚方式：恢复备份的目录
        //  下载门店服务器程序包，解压门店服务器压缩包然后更新
        public MainWindow()
        {
            // InitializeComponent has to come first, because the storyboard resource and the named
            // controls used below exist only after it.
            InitializeComponent();
            stdStart = (Storyboard)this.Resources["ImgSlide"];
            
            // Every 5 seconds imgTimer_Tick shows the next of three images and replays the
            // ImgSlide storyboard.
            imgTimer.Tick += new EventHandler(imgTimer_Tick);
            imgTimer.Interval = new TimeSpan(0, 0, 5);
            imgTimer.Start();

            // Makes a borderless, transparent, fixed-size 724×424 window that stays on top.
            // Because there is no title bar, dragging is handled by
            // MainWindow_MouseLeftButtonDown.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.BorderThickness = new Thickness(12);
            this.ResizeMode = ResizeMode.NoResize;
            this.Topmost = true;
            this.Width = 724;
            this.Height = 424;
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            // This title version is shown until MainWindow_Loaded replaces it with the result of
            // GetViewVersion.
            string currVersion = "0.0.1";
            // The three properties hold Base64 of UTF-8 JSON: json is the update info, showjson is
            // kept as UPDATE_JSON and later written out as update.json, and ogn is the store info.
            // Only json is tested for presence.
            if (Application.Current.Properties["json"] != null)
            {
                string json = Application.Current.Properties["json"].ToString();
                unbaseJson = Encoding.UTF8.GetString(Convert.FromBase64String(json));

                string showjson = Application.Current.Properties["showjson"].ToString();
                UPDATE_JSON = Encoding.UTF8.GetString(Convert.FromBase64String(showjson));
                // CurrentVersion parses the entry assembly's product version, so a malformed
                // version throws here inside the constructor.
                WriteLog(string.Format("升级程序版本号：{0}", this.CurrentVersion.ToString()));
                WriteLog(string.Format("UPDATE_JSON:{0}", UPDATE_JSON));

                WriteLog(string.Format("首次传入json：{0}", unbaseJson));
                // aui comes back null when the JSON text is the literal null, which leads to the
                // no-update panel in the else branch.
                aui = JsonConvert.DeserializeObject<AppUpdateInfo>(unbaseJson);
                ognBase64 = Application.Current.Properties["ogn"].ToString();
                string ognJson = Encoding.UTF8.GetString(Convert.FromBase64String(ognBase64));
                ogni = JsonConvert.DeserializeObject<OgnInfo>(ognJson);
                if (aui != null)
                {
                    //批量更新是检查站点机的进程
                    if (aui.IsStation == 1)
                    {
                        // On a station machine (IsStation 1), this copy exits at once if another
                        // process with the same name, other than this one, is already running.
                        Process[] processes = Process.GetProcessesByName("PelvaVia.Catering.Update");
                        if (processes.Where(o => o.Id != Process.GetCurrentProcess().Id).Count() > 0)
                        {
                            System.Environment.Exit(0);
                        }
                    }
                    // With no apps the panel is shown with FinishType.NONE, so OK simply exits.
                    // The constructor still continues, and MainWindow_Loaded starts nothing
                    // because it also needs a non-empty AppList.
                    if (aui.AppList == null || aui.AppList.Count() == 0)
                    {
                        WriteLog("无可更新内容,AppList为空");
                        CurrentFinishType = FinishType.NONE;//更新成功
                        onFinish("无可更新内容", "退出", "");
                    }

                    //获取当前程序的文件目录
                    updateFileDir = this.CurrentApplicationDirectory;

                    if (!Directory.Exists(updateFileDir))
                    {
                        Directory.CreateDirectory(updateFileDir);
                    }
                }
                else
                {
                    // NONE makes btnOK_Click call doExit.
                    CurrentFinishType = FinishType.NONE;//参数错误
                    onFinish("无更新内容", "退出", "");
                }
            }
            else
            {
                CurrentFinishType = FinishType.NONE;//参数错误
                onFinish("无更新内容", "退出", "");
            }
            Title = string.Format("门店收款终端 V{0}", currVersion);
            tbTitle.Text = string.Format("门店收款终端 V{0}", currVersion);

            // Work starts from Loaded rather than here, so the controls have been laid out;
            // UpdateProcess sizes the bar from bProcess.ActualWidth.
            this.Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing starts unless there are apps to update and a polling URL. Otherwise the
            // window stays as the constructor left it.
            if (aui != null && aui.AppList != null && aui.AppList.Count() > 0 && !string.IsNullOrWhiteSpace(aui.ApiUpgradeGetUrl))
            {
                string ver = "0.0.1";
                try
                {
                    // GetViewVersion throws when System.Version cannot parse a version string; in
                    // that case the first app's version is shown.
                    ver = GetViewVersion();
                }
                catch
                {
                    ver = aui.AppList[0].AppVersion;
                }

                Title = string.Format("门店收款终端 V{0}", ver);
                tbTitle.Text = string.Format("门店收款终端 V{0}", ver);

                //如果升级门店服务器，那么开启一个线程用来接收升级失败的UDP消息
                if (aui.IsStation != 2)
                {
                    // Every instance except the API-side one (IsStation 2) listens for the UDP
                    // failure message, which InvokeApiStartUpdateExe reads through
                    // IS_API_UPGRADE_FAILED. As a background thread it does not keep the process
                    // alive.
                    Thread receiveThread = new System.Threading.Thread(UdpReceiveData);
                    receiveThread.IsBackground = true;
                    receiveThread.Start();
                }

                Task task = new Task(() =>
                {
                    // downType 0 marks the first start, and DoServerDownloadZip checks free disk
                    // space only for this value.
                    DoServerDownloadZip(0);
                });
                task.Start();
            }
        }

        //获取当前有效的业务程序版本
        private string GetViewVersion()
        {
            string showed = string.Empty;
            string shown = string.Empty;
            // Starts from the first app's version and looks for the API entry (AppType 4) and the
            // POS exe entry. A missing entry counts as 0.0.0.1.
            string ver = aui.AppList[0].AppVersion;
            foreach (var item in aui.AppList)
            {
                if (item.AppType == 4)
                {
                    shown = item.AppVersion;
                }
                if (item.AppType == 1 && item.AppName == "PelvaVia.Catering.UIs.WpfPos.exe")
                {
                    showed = item.AppVersion;
                }
            }
            Version a = new Version(0, 0, 0, 1);
            Version b = new Version(0, 0, 0, 1);
            Version c = new Version(ver);
            if (showed.Length > 0)
            {
                a = new Version(showed);
            }
            if (shown.Length > 0)
            {
                b = new Version(shown);
            }
            // The POS version wins when it is higher than the API version; otherwise the API
            // version wins if it is higher than the first app's. For example, POS 2.1.0 with API
            // 2.0.5 gives 2.1.0, while no POS entry, API 2.0.5 and a first app of 2.0.0 give
            // 2.0.5. When both tests fail, the first app's version stays.
            if (a > b)
            {
                ver = showed;
            }
            else 
            {
                if (b > c)
                {
                    ver = shown;
                }
            }
            return ver;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // After UpgradeFailed, the apps marked IsAutoStart are started again before the
            // updater exits.
            if (CurrentFinishType == FinishType.UpgradeFailed)
            {
                openPos();
            }
            doExit();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK acts on the last ending stored in CurrentFinishType. Success starts the
            // auto-start apps and exits. Download, upgrade and API upgrade failures rerun the
            // whole sequence with downType 3, which skips the disk check. A station download
            // failure or low disk space reruns with 0, which checks the disk again.
            // APIUpgradeError and NONE exit, and other values do nothing.
            if (CurrentFinishType == FinishType.UpgradeSuccess)//升级成功，打开POS
            {
                openPos();
                doExit();
            }
            else if (CurrentFinishType == FinishType.ServerDownloadFailed)
            {
                // onProgress must run first. It brings back the progress panel and resets
                // CURRENT_SERVER_DOWNLOAD_RETRY_COUNT to its maximum, which the polling loop in
                // DoServerDownloadZip needs in order to poll again.
                onProgress();
                //尝试重新下载
                Task task = new Task(() =>
                {
                    DoServerDownloadZip(3);
                });
                task.Start();
            }
            else if (CurrentFinishType == FinishType.UpgradeFailed)
            {
                onProgress();
                //尝试重新升级
                Task task = new Task(() =>
                {
                    DoServerDownloadZip(3);
                });
                task.Start();
            }
            else if (CurrentFinishType == FinishType.APIUpgradeFailed)//重试API升级
            {
                onProgress();
                Task task = new Task(() =>
                {
                    DoServerDownloadZip(3);
                });
                task.Start();
            }
            else if (CurrentFinishType == FinishType.APIUpgradeError)//告诉服务器重启
            {
                doExit();
            }
            else if (CurrentFinishType == FinishType.StationDownloadFailed)
            {
                onProgress();
                Task task = new Task(() =>
                {
                    DoServerDownloadZip(0);
                });
                task.Start();
            }
            else if (CurrentFinishType == FinishType.InsufficientDiskSpace)
            {
                onProgress();
                Task task = new Task(() =>
                {
                    DoServerDownloadZip(0);
                });
                task.Start();
            }
            else if (CurrentFinishType == FinishType.NONE)//退出程序
            {
                doExit();
            }
        }

        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //这行代表拖动
            //e.ButtonState == MouseButtonState.Pressed：鼠标拖动为真，否则为假
            if (e.ButtonState == MouseButtonState.Pressed) this.DragMove();
        }

        private void imgTimer_Tick(object sender, EventArgs e)
        {
            // Cycles 1, 2, 3, 1, and so on: after image 3 the index wraps back to 1.
            if (imgIndex < 3)
            {
                imgIndex++;
            }
            else {
                imgIndex = 1;
            }
            resetIndicator(imgIndex);
            // The images are relative resources img1.png to img3.png under /Images.
            imgs.Source = new BitmapImage(new Uri("/Images/img" + imgIndex + ".png", UriKind.Relative));
            stdStart.Begin();
        }

        /// <summary>
        /// Clears all three indicator dots and fills the current one white. An index outside 1–3
        /// leaves all of them clear.
        /// </summary>
        private void resetIndicator(int imgIndex)
        {
            indicator1.Background = new SolidColorBrush(Colors.Transparent); ;
            indicator2.Background = new SolidColorBrush(Colors.Transparent);
            indicator3.Background = new SolidColorBrush(Colors.Transparent);
            switch (imgIndex)
            {
                case 1: indicator1.Background = new SolidColorBrush(Colors.White); break;
                case 2: indicator2.Background = new SolidColorBrush(Colors.White); break;
                case 3: indicator3.Background = new SolidColorBrush(Colors.White); break;
            }
        }

        //下载升级压缩包
        public void DownloadUpdateFile()
        {
            //向门店服务器下载更新文件
            bool isStationDownloadSuccess = true;
            // UpdateZipUrl is set by ServerDownloadZip once the server reports the package ready.
            // An http prefix means the package has to be downloaded; anything else is taken as a
            // local zip path and applied directly.
            string updateHttp = aui.UpdateZipUrl;
            if (updateHttp.StartsWith("http"))
            {
                string zipFileName = updateHttp.Substring(updateHttp.LastIndexOf("/") + 1);
                // The updatePack.do?version= form would give a file name with a query string, so
                // the fixed name update.zip is used; for example, .../updatePack.do?version=3 is
                // saved as update.zip. clearBakDir derives the same name to delete it, so the two
                // rules must stay alike.
                if (updateHttp.IndexOf("updatePack.do?version=")>-1)
                {
                    zipFileName = "update.zip";
                }
                // Except on a station machine (IsStation 1), the API server IP is replaced by
                // localhost through a plain text Replace on the whole URL.
                if (aui.IsStation != 1)//本地下载地址
                {
                    if (aui.ApiServerIP != null && aui.ApiServerIP.Length > 0)
                    {
                        updateHttp = updateHttp.Replace(aui.ApiServerIP, "localhost");
                    }
                }
                string zipFilePath = Path.Combine(updateFileDir, zipFileName);
                WriteLog(string.Format("IsStation:{0}，从门店服务器下载安装包：{1},zipFileName:{2},zipFilePath:{3}||end", aui.IsStation, updateHttp, zipFileName, zipFilePath));

                // Dispatcher.Invoke is synchronous, so the worker waits until the UI has shown the
                // message.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateProcess(0, 100, "正在准备从门店服务器下载更新包...");
                }));

                // The constant is true, so the resumable download is the path taken. DownloadFile
                // blocks this worker thread while it retries by itself, and it calls back on the
                // same thread; each callback passes its UI change through Dispatcher.Invoke. The
                // file is kept on disk, so a later attempt resumes from what is already there.
                if (IS_USE_HttpBreakpointResume)
                {
                    //使用HttpBreakpointResume类用来断点续传下载
                    HttpBreakpointResume.DownloadFile(updateHttp, zipFilePath, (a) =>
                    {
                        if (a.DownloadState == HttpBreakpointResume.DownloadState.DownloadProcess)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(a.Progress, 100, "正在下载更新包...", false);
                            }));
                        }
                        else if (a.DownloadState == HttpBreakpointResume.DownloadState.DownloadComplete)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(a.Progress, 100, "更新包下载完成，准备更新...");
                            }));
                            isStationDownloadSuccess = true;
                            WriteLog("通过断点续传下载，更新包下载完成");
                        }
                        else if (a.DownloadState == HttpBreakpointResume.DownloadState.DowloadResume)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(a.Progress, 100, "继续下载...", false);
                            }));
                            WriteLog(string.Format("断点续传，继续下载...{0}", a.Message));
                        }
                        else if (a.DownloadState == HttpBreakpointResume.DownloadState.DownloadRetry)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(a.Progress, 100, "正在尝试下载...", false);
                            }));
                            WriteLog(string.Format("更新包无法下载，正在尝试。{0}", a.Message));
                        }
                        else if (a.DownloadState == HttpBreakpointResume.DownloadState.DownloadFailed)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(a.Progress, 100, "更新包下载失败", false);
                                WriteLog(string.Format("更新包下载失败，{0}", a.Message));
                                // The flag is set inside a synchronous Invoke, so it is already
                                // false when DownloadFile returns and the check below skips the
                                // update. The panel then offers a new download.
                                isStationDownloadSuccess = false;
                                CurrentFinishType = FinishType.StationDownloadFailed;
                                onFinish("更新包下载失败", "重新下载", "取消下载");
                            }));
                        }
                    }, 0);
                    if (isStationDownloadSuccess)//下载成功
                    {
                        //下载成功，开始更新
                        try
                        {
                            // Exceptions thrown by doUpdate lead to doRollback. Failures that
                            // doUpdate reports itself end there with their own onFinish and are
                            // not rolled back.
                            doUpdate(zipFilePath);
                        }
                        catch (Exception updateEx)
                        {
                            WriteLog("更新失败，开始回滚，" + updateEx.Message);
                            doRollback();
                        }
                    }
                }
            }
            else//本机文件
            {
                try
                {
                    // A local package path is used as it is.
                    doUpdate(aui.UpdateZipUrl);
                }
                catch (Exception updateEx)
                {
                    WriteLog("更新失败，开始回滚，" + updateEx.Message);
                    doRollback();
                }
            }
        }

        //升级，修改为只有zip压缩包下载完毕才可以操作
        private void doUpdate(string zipFilePath)
        {
            // Only the API-side instance (IsStation 2) adjusts innodb_buffer_pool_size in my.ini.
            // Every step is collected in myinilog and logged once at the end.
            if (aui!=null && aui.IsStation == 2)//下载门店服务器文件
            {
                //修改my.ini
                StringBuilder myinilog = new StringBuilder();
                try
                {
                    myinilog.Append("my.ini path \r\n");
                    myinilog.Append(IniFileUtil.getIniPath());
                    myinilog.Append("\r\n");
                    // A value such as 512M becomes 512 after TrimEnd('M'). A value in other units,
                    // such as 1G, fails int.TryParse and is left alone.
                    string currinnodb_buffer_pool_size = IniFileUtil.ReadIniValue("mysqld", "innodb_buffer_pool_size").TrimEnd('M');
                    if (!string.IsNullOrEmpty(currinnodb_buffer_pool_size))
                    {
                        myinilog.AppendFormat("read my.ini innodb_buffer_pool_size={0}\r\n", currinnodb_buffer_pool_size);
                        int inodbVal = 0;
                        if (int.TryParse(currinnodb_buffer_pool_size, out inodbVal))
                        {
                            // The target is a quarter of physical memory in MB, capped at 1024,
                            // and it is written only when larger than the current value. For
                            // example, 8192 MB gives 2048, capped to 1024, so 512M becomes 1024M;
                            // 2048 MB gives 512, so 512M stays. A memory reading of 0 never
                            // writes.
                            int totalMemory = this.GetPhisicalMemory();
                            int maxInodbVal = totalMemory / 4;
                            myinilog.AppendFormat("phisical memory:{0}/{1}\r\n", totalMemory, maxInodbVal);
                            if (maxInodbVal > 1024)
                            {
                                maxInodbVal = 1024;
                            }
                            if (inodbVal < maxInodbVal)
                            {
                                IniFileUtil.WriteIniValue("mysqld", "innodb_buffer_pool_size", string.Format("{0}M", maxInodbVal));
                                myinilog.AppendFormat("write my.ini innodb_buffer_pool_size={0}\r\n", maxInodbVal);
                            }
                        }
                    }
                    else
                    {
                        myinilog.Append("my.ini innodb_buffer_pool_size not found\r\n");
                    }
                }
                catch (IOException ioex)
                {
                    // Errors here are only logged, and the update goes on with my.ini as it was.
                    myinilog.AppendFormat("rw my.ini error:{0}", ioex.Message);
                }
                catch (Exception ex)
                {
                    myinilog.AppendFormat("rw my.ini error:{0}", ex.Message);
                }
                if (myinilog.Length > 0)
                {
                    WriteLog(myinilog.ToString());
                }
            }

            //开始更新
            Action setProgress = new Action(() =>
            {
                UpdateProcess(0, 100, "正在准备更新...");
            });
            this.Dispatcher.Invoke(setProgress);
            //下载成功，开始更新
            string tempDir = Path.Combine(updateFileDir, "temp");
            WriteLog(string.Format("更新文件临时目录：{0}", tempDir));
            // temp receives the unpacked zip and bak receives copies of the current app folders.
            // Both sit beside the updater and are deleted by clearBakDir after success.
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }
            //备份
            string bakDir = Path.Combine(updateFileDir, "bak");
            if (!Directory.Exists(bakDir))
            {
                Directory.CreateDirectory(bakDir);
            }
            // Nothing has been stopped or changed yet when unpacking fails, so the else branch
            // only sends a mail and offers a new download.
            if (UnZipFile(zipFilePath, tempDir))
            {
                //解压成功
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateProcess(100, 100, "");
                }));
                if (aui != null && aui.AppList != null && aui.AppList.Count() > 0)
                {
                    // This is an integer step with four steps per app; for example, 3 apps give
                    // 100 / 12 = 8. With more than 25 apps the step is 0 and the bar does not
                    // move.
                    int step = 100 / (aui.AppList.Count() * 4);
                    int jd = 0;

                    //倒序排序,让update.exe置后
                    List<AppInfo> appListSort = aui.AppList.OrderByDescending(a => a.AppType).ToList();

                    // Receives the AppDir of the first backed-up app of type 1 or 4 in sorted
                    // order, so an API entry comes before a POS exe. update.json is written into
                    // its parent folder at the end.
                    string hz_app_dir = string.Empty;
                    //关闭程序和服务
                    foreach (var item in appListSort)
                    {
                        // Apps are sorted by AppType in descending order, so services and the API
                        // (2, 4) are stopped before processes (1). Type 1 apps are killed together
                        // with the companion processes in killWxExe, and each stop is followed by
                        // a 2-second wait.
                        if (item.AppType == 1)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(jd = jd + step, 100, string.Format("正在关闭 {0} ...", item.AppDisplayName));
                            }));
                            KillProcess(item.AppName);
                            killWxExe();
                            Thread.Sleep(2000);
                        }
                        else if (item.AppType == 2 || item.AppType == 4)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(jd = jd + step, 100, string.Format("正在停止 {0} ...", item.AppDisplayName));
                            }));
                            StopService(item.ServiceName);
                            if (item.AppType == 4)
                            {
                                // For the API, the web application is also stopped through the
                                // manager URL. If that fails, nothing has been replaced yet, and
                                // the APIUpgradeFailed ending lets OK rerun the whole sequence.
                                if (StopTomcat())
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        UpdateProcess(jd = jd + step, 100, string.Format("已停止 {0} ...", item.AppDisplayName));
                                    }));
                                }
                                else {
                                    SendErrorMessage("开始更新，Tomcat停止失败！");//邮件告知
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        UpdateProcess(jd = jd + step, 100, string.Format(" {0}停止失败 ...", item.AppDisplayName));
                                        CurrentFinishType = FinishType.APIUpgradeFailed;
                                        onFinish("Tomcat停止失败", "重新升级", "取消升级");
                                    }));
                                    return;
                                }
                            }
                            Thread.Sleep(2000);
                        }
                    }
                    // jd starts again at 0 for each phase, so the bar restarts from the left.
                    jd = 0;

                    //数据库更新
                    if (!string.IsNullOrEmpty(aui.JdbcPropertiesFilePath))
                    {
                        // DoServerDownloadZip clears JdbcPropertiesFilePath on station and server
                        // machines, so only the API-side instance runs the database script.
                        string sql_error = "";
                        WriteLog(string.Format("JdbcPropertiesFilePath：{0}", aui.JdbcPropertiesFilePath));
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(jd, 100, "正在更新数据库...");
                        }));
                        string updateScriptFile = Path.Combine(tempDir, @"sql\update.sql");
                        WriteLog(string.Format("数据更新脚本文件：{0}", updateScriptFile));
                        // Returns whether the script ran and puts the error text in sql_error.
                        bool isUpdate = MySqlDb.AutoUpdateMySqlDb(updateScriptFile, aui.JdbcPropertiesFilePath, out sql_error);
                        if (isUpdate)
                        {
                            //更新成功
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(jd, 100, "数据库更新完成。");
                            }));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(jd, 100, "数据库更新失败，准备重启服务...");
                            }));
                            WriteLog("数据库更新失败," + sql_error);
                            Thread.Sleep(2000);
                            //启动服务
                            jd = 0;
                            // When the script fails, no files have been copied yet, so the stopped
                            // services are started again, a mail is sent and the ending is
                            // UpgradeFailed. If restarting the API fails, the ending is
                            // APIUpgradeError instead, whose OK button only exits.
                            foreach (var item in appListSort)
                            {
                                if (item.AppType == 2 || item.AppType == 4)
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        UpdateProcess(jd = jd + step, 100, string.Format("正在启动 {0} ...", item.AppDisplayName));
                                    }));
                                    StartService(item.ServiceName);
                                    if (item.AppType == 4)
                                    {
                                        if (StartTomcat())
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                UpdateProcess(jd, 100, string.Format("已启动 {0} ...", item.AppDisplayName));
                                            }));
                                        }
                                        else {
                                            SendErrorMessage("数据库更新失败，重启Tomcat失败!");//邮件告知
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                UpdateProcess(jd, 100, string.Format(" {0} 启动失败...", item.AppDisplayName));
                                                CurrentFinishType = FinishType.APIUpgradeError;
                                                onFinish("数据库更新失败，重启Tomcat失败，请检查服务器", "退出升级", "");
                                            }));
                                            return;
                                        }
                                    }
                                }
                            }

                            SendErrorMessage("数据库更新失败!" + sql_error);//邮件告知

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                CurrentFinishType = FinishType.UpgradeFailed;
                                onFinish("更新数据库失败，" + sql_error, "重新升级", "取消升级");
                            }));
                            return;
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(jd = jd + step, 100, "");
                        }));
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        // Without a database step the bar still counts one step.
                        jd = jd + step;
                    }
                    jd = 0;

                    //备份并替换文件
                    foreach (var item in appListSort)
                    {
                        // The zip is expected to hold one top-level folder per app, named like the
                        // last segment of AppDir. For example, D:\pos\WpfPos\ gives WpfPos, which
                        // is read from temp\WpfPos and backed up to bak\WpfPos.
                        string itemDirName = item.AppDir.TrimEnd(Path.DirectorySeparatorChar);
                        itemDirName = itemDirName.Substring(itemDirName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        string targetDirTemp = Path.Combine(tempDir, itemDirName);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(jd = jd + step, 100, string.Format("正在备份 {0} ...", item.AppDisplayName));
                        }));
                        Thread.Sleep(2000);
                        // CopyDirectory skips .txt, .log and .db files, so these files are neither
                        // backed up here nor overwritten by the copy below.
                        if (Directory.Exists(item.AppDir))//老目录不存在就不复制
                        {
                            //备份
                            if (!CopyDirectory(item.AppDir, Path.Combine(bakDir, itemDirName)))
                            {
                                SendErrorMessage("备份失败!");//邮件告知
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    CurrentFinishType = FinishType.UpgradeFailed;
                                    onFinish("备份失败", "重新升级", "取消升级");
                                }));
                                return;
                            }
                            if (item.AppType == 1 || item.AppType == 4)
                            {
                                if (hz_app_dir.Length == 0)
                                {
                                    hz_app_dir = item.AppDir;
                                }
                            }
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(jd = jd + step, 100, string.Format("正在更新 {0} ...", item.AppDisplayName));
                        }));
                        //替换文件
                        if (Directory.Exists(targetDirTemp))
                        {
                            // An app with no folder of its own name in the package is left
                            // unchanged.
                            if (!CopyDirectory(targetDirTemp, item.AppDir))
                            {
                                SendErrorMessage("复制文件失败!");//邮件告知
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    CurrentFinishType = FinishType.UpgradeFailed;
                                    onFinish("复制文件失败", "重新升级", "取消升级");
                                }));
                                return;
                            }
                        }
                        Thread.Sleep(2000);
                    }
                    jd = 0;

                    //启动服务
                    foreach (var item in appListSort)
                    {
                        // Services and the API are started again in the same sorted order only
                        // after every file has been replaced. The API is started through the
                        // manager URL, and a failure there ends as APIUpgradeError.
                        if (item.AppType == 2 || item.AppType == 4)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(jd = jd + step, 100, string.Format("正在启动 {0} ...", item.AppDisplayName));
                            }));
                            StartService(item.ServiceName);
                            if (item.AppType == 4)
                            {
                                if (StartTomcat())
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        UpdateProcess(jd, 100, string.Format("已启动 {0} ...", item.AppDisplayName));
                                    }));
                                }
                                else {
                                    SendErrorMessage("更新完成后，Tomcat启动失败！");//邮件告知
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        UpdateProcess(jd, 100, string.Format(" {0} 启动失败...", item.AppDisplayName));
                                        CurrentFinishType = FinishType.APIUpgradeError;
                                        onFinish("Tomcat启动失败，请检查服务器", "退出升级", "");
                                    }));
                                    return;
                                }
                            }
                        }
                    }

                    //新POS包目录
                    try
                    {
                        // update.json goes into the parent of hz_app_dir; for example,
                        // D:\app\WpfPos becomes D:\app. When no app was backed up, hz_app_dir is
                        // empty, Substring throws, and the catch only logs the error.
                        WriteLog(hz_app_dir);
                        WriteLog("POS升级");
                        hz_app_dir = hz_app_dir.TrimEnd(Path.DirectorySeparatorChar);
                        hz_app_dir = hz_app_dir.Substring(0, hz_app_dir.LastIndexOf(Path.DirectorySeparatorChar));
                        WriteLog(hz_app_dir);
                        CreateTxtFile(hz_app_dir, "update.json", UPDATE_JSON);
                    }
                    catch (Exception exSaveJson)
                    {
                        WriteLog("保存update.json失败，" + exSaveJson.Message);
                    }

                    try
                    {
                        string ogn = string.Empty;
                        string msg = string.Empty;
                        if (ogni != null)
                        {
                            ogn = string.Format("{0} {1} {2}{3}", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                            msg = string.Format("升级类型：{0}\r\n门店编号：{1}\r\n门店名称：{2}\r\n升级IP：{3}\r\n升级成功！", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                        }
                        // Sending the success mail is best effort: the finally block cleans up and
                        // reports success whatever the mail does.
                        MailHelper.SendMail(string.Format("门店收款终端升级成功通知-{0}", ogn), ogn + "升级成功!", aui.Email, msg, true);
                    }
                    catch (Exception ExSendMsg)
                    {
                        WriteLog("邮件发送失败，" + ExSendMsg.Message);
                    }
                    finally {
                        //删除升级时备份的文件

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(jd = jd + step, 100, "正在删除临时目录...");
                        }));

                        // Deletes temp, bak and the downloaded zip.
                        clearBakDir();

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(100, 100, "更新完毕!");
                        }));
                        Thread.Sleep(1000);

                        // Must be set before onFinish runs, because onFinish picks the success
                        // icon and colour from it.
                        CurrentFinishType = FinishType.UpgradeSuccess;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            onFinish("升级成功，现在开始体验吧", "开始体验", "");
                        }));
                    }
                }
                else
                {
                    // With an empty list nothing is stopped or copied, and the run still counts as
                    // a success.
                    WriteLog("更新程序列表是空的，没有需要更新的程序");
                    CurrentFinishType = FinishType.UpgradeSuccess;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        onFinish("已升到最新版本", "关闭", "");
                    }));
                }
            }
            else {
                // Unpacking failed. The failure mail carries the full update log from ReadLog.
                WriteLog("解压更新包失败");
                try
                {
                    string ogn = string.Empty;
                    string msg = string.Empty;
                    if (ogni != null)
                    {
                        ogn = string.Format("{0} {1} {2}{3}", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                        msg = string.Format("升级类型：{0}\r\n门店编号：{1}\r\n门店名称：{2}\r\n升级IP：{3}\r\n升级失败！", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                    }
                    MailHelper.SendMail(string.Format("门店收款终端升级失败通知-{0}", ogn), ogn + "升级失败，以下为升级日志。" + ReadLog(), aui.Email, msg, false);
                }
                catch (Exception ExSendMsg)
                {
                    WriteLog("邮件发送失败，" + ExSendMsg.Message);
                }
                finally
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CurrentFinishType = FinishType.ServerDownloadFailed;
                        onFinish("安装包解压失败，请重新下载！", "重新下载", "取消升级");
                    }));
                }
            }
        }

        //更新回滚
        private void doRollback()
        {
            //开始回滚
            Action setProgress = new Action(() =>
            {
                UpdateProcess(0, 100, "正在准备回滚...");
            });
            this.Dispatcher.Invoke(setProgress);
            //备份
            string bakDir = Path.Combine(updateFileDir, "bak");
            // Without bak there is nothing to restore, so the run ends as UpgradeFailed at once.
            if (!Directory.Exists(bakDir))
            {
                WriteLog(string.Format("回滚失败，备份文件夹{0} 不存在", bakDir));
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CurrentFinishType = FinishType.UpgradeFailed;
                    onFinish("升级失败，请尝试重新升级", "重新升级", "取消升级");
                }));
                return;
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                UpdateProcess(100, 100, "");
            }));
            if (aui != null && aui.AppList != null && aui.AppList.Count() > 0)
            {
                // Uses the same step size as doUpdate. Here most updates show 100 minus the
                // accumulated steps, so the bar moves backwards.
                int step = 100 / (aui.AppList.Count() * 4);
                int jd = 0;

                jd = jd + step;

                //倒序排序,让update.exe置后
                List<AppInfo> appListSort = aui.AppList.OrderByDescending(a => a.AppType).ToList();

                foreach (var item in appListSort)
                {
                    if (item.AppType == 1)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(100 - (jd = jd + step), 100, string.Format("正在关闭 {0} ...", item.AppDisplayName));
                        }));
                        KillProcess(item.AppName);
                        killWxExe();
                        Thread.Sleep(2000);
                    }
                    else if (item.AppType == 2 || item.AppType == 4)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(100 - (jd = jd + step), 100, string.Format("正在停止 {0} ...", item.AppDisplayName));
                        }));
                        StopService(item.ServiceName);
                        if (item.AppType == 4)
                        {
                            if (StopTomcat())
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    UpdateProcess(jd = jd + step, 100, string.Format("已停止 {0} ...", item.AppDisplayName));
                                }));
                            }
                            else {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    UpdateProcess(jd = jd + step, 100, string.Format(" {0}停止失败 ...", item.AppDisplayName));
                                }));
                            }
                        }
                        Thread.Sleep(2000);
                    }
                    string itemDirName = item.AppDir.TrimEnd(Path.DirectorySeparatorChar);
                    itemDirName = itemDirName.Substring(itemDirName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    //开始回滚
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateProcess(100 - (jd = jd + step), 100, string.Format("正在回滚 {0} ...", item.AppDisplayName));
                    }));
                    Thread.Sleep(2000);

                    string bakFileDir = Path.Combine(bakDir, itemDirName);
                    //恢复已备份的文件

                    if (Directory.Exists(bakFileDir))//老目录不存在就不复制
                    {
                        // Restoring copies the backup over AppDir. Files added by the update stay
                        // in place, and .txt, .log and .db files are skipped by CopyDirectory.
                        CopyDirectory(bakFileDir, item.AppDir);
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateProcess(100 - (jd = jd + step), 100, string.Format("正在回滚 {0} ...", item.AppDisplayName));
                    }));
                    // Each service is started right after its own folder is restored, so restore
                    // and restart happen app by app instead of in separate phases as in doUpdate.
                    if (item.AppType == 2 || item.AppType == 4)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(100 - (jd = jd + step), 100, string.Format("正在启动 {0} ...", item.AppDisplayName));
                        }));
                        StartService(item.ServiceName);
                        if (item.AppType == 4)
                        {
                            if (StartTomcat())
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    UpdateProcess(jd = jd + step, 100, string.Format("已启动 {0} ...", item.AppDisplayName));
                                }));
                            }
                            else {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    UpdateProcess(jd = jd + step, 100, string.Format(" {0} 启动失败...", item.AppDisplayName));
                                }));
                            }
                        }
                    }
                }
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateProcess(0, 100, "已回滚");
                }));
                Thread.Sleep(1000);

                //发送邮件
                try
                {
                    string ogn = string.Empty;
                    string msg = string.Empty;
                    if (ogni != null)
                    {
                        ogn = string.Format("({0}) {1} {2}{3}", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                        msg = string.Format("升级类型：{0}\r\n门店编号：{1}\r\n门店名称：{2}\r\n升级IP：{3}\r\n升级失败！", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateProcess(0, 100, "正在收集错误信息...");
                    }));
                    // Sends the failure mail with the update log. A send error is only logged, and
                    // the finally block still ends as UpgradeFailed.
                    MailHelper.SendMail(string.Format("门店收款终端升级失败通知-{0}", ogn), ogn + "升级失败，以下为升级日志。" + ReadLog(), aui.Email, msg, false);
                }
                catch (Exception ExSendMsg)
                {
                    WriteLog("邮件发送失败，" + ExSendMsg.Message);
                }
                finally
                {
                    Thread.Sleep(1000);
                    CurrentFinishType = FinishType.UpgradeFailed;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        onFinish("升级失败，请尝试重新升级", "重新升级", "取消升级");
                    }));
                }
            }
            else
            {
                // With no app list there is nothing to roll back, and APIUpgradeError makes OK
                // exit.
                CurrentFinishType = FinishType.APIUpgradeError;
                WriteLog("回滚失败，升级程序列表时空的");
                this.Dispatcher.Invoke(new Action(() =>
                {
                    onFinish("回滚失败，升级程序列表时空的", "关闭", "");
                }));
            }
        }

        //返回门店类型名称
        private string GetStationTypeName(int isStation)
        {
            // Maps IsStation values for mails and logs: 1 is the station machine, 0 the server and
            // 2 the API. Any other value gives an empty name.
            if (isStation == 1)
            {
                return "站点机";
            }
            else if (isStation == 0) { return "服务器"; }
            else if (isStation == 2) { return "API"; }
            return "";
        }

        //删除更新中备份的文件，临时文件，下载的文件
        private void clearBakDir()
        {
            // All three deletions share one try, so a failure while deleting temp leaves bak and
            // the zip in place. Errors are only logged.
            try
            {
                string tempDir = Path.Combine(updateFileDir, "temp");
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                    WriteLog(string.Format("删除临时目录：{0}", tempDir));
                }
                string bakDir = Path.Combine(updateFileDir, "bak");
                if (Directory.Exists(bakDir))
                {
                    Directory.Delete(bakDir, true);
                    WriteLog(string.Format("删除备份目录：{0}", bakDir));
                }
                // Repeats the file-name rule from DownloadUpdateFile to find the downloaded zip. A
                // local package path is not deleted.
                string updateHttp = aui.UpdateZipUrl;
                if (updateHttp.StartsWith("http"))
                {
                    string zipFileName = updateHttp.Substring(updateHttp.LastIndexOf("/") + 1);
                    if (updateHttp.IndexOf("updatePack.do?version=") > -1)
                    {
                        zipFileName = "update.zip";
                    }
                    string zipFilePath = Path.Combine(updateFileDir, zipFileName);
                    if (File.Exists(zipFilePath))
                    {
                        File.Delete(zipFilePath);
                        WriteLog(string.Format("删除更新包文件：{0}", zipFilePath));
                    }
                }
            }
            catch (Exception dirEx)
            {
                WriteLog(string.Format("删除临时目录失败：{0}", dirEx.Message));
            }
        }

        //退出方法
        private void doExit()
        {
            //把控制权移交线程管理
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Runs Close, then Shutdown, then Environment.Exit, which ends the process at once
                // even with background threads and pool tasks still running. The Invoke lets
                // worker threads call this method.
                this.Close();
                App.Current.Shutdown();
                System.Environment.Exit(Environment.ExitCode);//关闭进程
            }));
        }

        private bool showMsg(string msg)
        {
            return this.Dispatcher.Invoke(new Func<bool>(() =>
            {
                return false;
            }));
        }
        /// <summary>
        /// Switches the window from progress view to message view. It touches controls, so workers
        /// reach it through Dispatcher.Invoke, and the caller must set CurrentFinishType before
        /// calling.
        /// </summary>
        private void onFinish(string messageText, string okButtonText, string cancelButtonText)
        {
            imgs.Visibility = Visibility.Hidden;
            spIndicators.Visibility = Visibility.Hidden;
            gProgress.Visibility = Visibility.Hidden;
            spMessage.Visibility = Visibility.Visible;
            imgBottom.Visibility = Visibility.Visible;
            btnOK.Visibility = Visibility.Visible;
            btnCancel.Visibility = Visibility.Visible;
            imgMessageIcon.Visibility = Visibility.Visible;
            tbMessageText.Visibility = Visibility.Visible;
            imgLogo.Source = new BitmapImage(new Uri("/Images/logo_fill.png", UriKind.Relative));
            tbTitle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            btnOK.Content = okButtonText;
            // An empty cancel text hides the second button.
            if (cancelButtonText != null && cancelButtonText.Length > 0)
            {
                btnCancel.Content = cancelButtonText;
            }
            else {
                btnCancel.Visibility = Visibility.Hidden;
            }
            if (CurrentFinishType == FinishType.UpgradeSuccess)
            {
                imgMessageIcon.Source = new BitmapImage(new Uri("/Images/icon_success.png", UriKind.Relative));
                tbMessageText.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BBA0"));
            }
            else
            {
                imgMessageIcon.Source = new BitmapImage(new Uri("/Images/icon_error.png", UriKind.Relative));
                tbMessageText.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D7483E"));
            }

            tbMessageText.Text = messageText;
            // The API-side instance never waits for a button. On any ending other than success it
            // multicasts the failure message to the waiting updater, and it exits in either case.
            if (aui != null && aui.IsStation == 2)
            {
                if (CurrentFinishType != FinishType.UpgradeSuccess)
                {
                    //发送失败消息
                    UdpSendData();
                }
                //成功或失败都关闭
                doExit();
            }
        }
        private void onProgress()
        {
            // Resetting the counter lets a rerun poll the server up to MAX_DOWNLOAD_RETRY_COUNT
            // times again.
            CURRENT_SERVER_DOWNLOAD_RETRY_COUNT = MAX_DOWNLOAD_RETRY_COUNT;
            imgs.Visibility = Visibility.Visible;
            spIndicators.Visibility = Visibility.Visible;
            gProgress.Visibility = Visibility.Visible;
            spMessage.Visibility = Visibility.Hidden;
            imgBottom.Visibility = Visibility.Hidden;
            btnOK.Visibility = Visibility.Hidden;
            btnCancel.Visibility = Visibility.Hidden;
            imgLogo.Source = new BitmapImage(new Uri("/Images/logo.png", UriKind.Relative));
            tbTitle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            imgMessageIcon.Visibility = Visibility.Hidden;
            tbMessageText.Visibility = Visibility.Hidden;
        }

        private void DoServerDownloadZip(int downType)
        {
            // Only downType 0 checks disk space. The drive letter is the text before the first
            // colon of the updater's folder; for example, D:\Update gives D. Less than 500 MB
            // free, or a drive that is not found (reported as 0), stops with
            // InsufficientDiskSpace.
            if (downType == 0)
            {
                string cd = CurrentApplicationDirectory;
                string volume = cd.Substring(0, cd.IndexOf(':'));
                if(GetHardDiskSpace(volume)<500){
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CurrentFinishType = FinishType.InsufficientDiskSpace;
                        onFinish(string.Format("{0}盘空间不足，请清理后再升级",volume), "重试", "取消");
                    }));
                    return;
                }
            }
            // NONE marks that no stage has failed yet, and the continuation below checks it again
            // after InvokeApiStartUpdateExe.
            CurrentFinishType = FinishType.NONE;
            this.Dispatcher.Invoke(new Action(() => { UpdateProcess(0, 100, "开始下载安装包....", false); }));

            // Polls about once a second while CURRENT_SERVER_DOWNLOAD_RETRY_COUNT is positive.
            // ServerDownloadZip resets the counter on every answer and lowers it on every
            // unreachable poll, so the loop ends after 10 unreachable polls in a row, when the
            // server reports status 2 (counter -1), or when the package is ready (true). Only the
            // first poll can carry the given downType; later polls send 1 unless ServerDownloadZip
            // forces 3.
            Task<bool> t = new Task<bool>(() =>
            {
                bool result = false;
                while (CURRENT_SERVER_DOWNLOAD_RETRY_COUNT > 0 && !result)
                {
                    try
                    {
                        result = ServerDownloadZip(CURRENT_SERVER_DOWNLOAD_RETRY_COUNT == MAX_DOWNLOAD_RETRY_COUNT ? downType : 1);
                    }
                    catch (Exception exdownload)
                    {
                        WriteLog(string.Format("下载错误：{0}", exdownload.Message));
                    }
                    downType = 1;
                    Thread.Sleep(1000);
                }
                return result;
            });
            t.Start();
            // This pool thread waits for the polling task, so Result is read only after the loop
            // has finished.
            t.Wait();
            if (t.Result)
            {
                // t has already finished, so the continuation starts at once on a pool thread:
                // first the API upgrade check, then the package download.
                t.ContinueWith(tk =>
                {
                    //开始下载前，需要检测门店服务器升级情况
                    InvokeApiStartUpdateExe();

                    // InvokeApiStartUpdateExe leaves NONE when no API upgrade was needed or it
                    // succeeded. Any failure ending it set stops the POS update here.
                    if (CurrentFinishType == FinishType.NONE)
                    {
                        //开始下载更新
                        if (aui.IsStation < 2)
                        {
                            // On station and server machines the API entries are removed from aui
                            // and the database path is cleared, so doUpdate only replaces the
                            // local apps. The loop runs backwards so that RemoveAt does not skip
                            // entries, and aui stays pruned for any rerun.
                            for (int i = aui.AppList.Count() - 1; i >= 0; i--)
                            {
                                if (aui.AppList[i].AppType == 4)
                                {
                                    aui.AppList.RemoveAt(i);
                                }
                            }
                            aui.JdbcPropertiesFilePath = string.Empty;
                        }
                        DownloadUpdateFile();
                    }
                });
            }
            else
            {
                // The server was unreachable 10 times or reported status 2; the panel offers a
                // rerun, which uses downType 3.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CurrentFinishType = FinishType.ServerDownloadFailed;
                    onFinish("安装包下载失败，请重新下载！", "重新下载", "取消下载");
                }));
            }


        }

        private bool ServerDownloadZip(int downType)
        {
            // -1 is set when the server reports downloadStatus 2.
            if (CURRENT_SERVER_DOWNLOAD_RETRY_COUNT < 0)
            {
                //同步失败
                return false;
            }
            // DOWNLOAD_SIZE_UNCHANGED_COUNT grows while repeated polls report the same partial
            // size. Once it is above 10, the request carries downType 3.
            if (DOWNLOAD_SIZE_UNCHANGED_COUNT > 10)
            {
                //下载大小长时间不变时，强制重新下载，downType=3
                downType = 3;
            }
            // downType is appended as a query string, so the configured URL is expected to carry
            // no query of its own.
            string url = aui.ApiUpgradeGetUrl + "?downType=" + downType;
            WriteLog(url);
            // An empty result means the server could not be reached, because HttpHelper.Get
            // returns an empty string for every exception.
            string result = HttpHelper.Get(url, 5000);
            if (result != null && result.Length > 0)
            {
                WriteLog(string.Format("upgrade/get.do result:{0}", result));
                // Any answer restores the full retry allowance.
                CURRENT_SERVER_DOWNLOAD_RETRY_COUNT = MAX_DOWNLOAD_RETRY_COUNT;
                // A reply that is not a JSON object makes jo null and the next line throw; the
                // loop in DoServerDownloadZip catches the exception and logs it.
                var jo = JsonConvert.DeserializeObject(result) as JObject;
                JToken token = jo["upgradeInfo"];
                // The total defaults to 100 and the downloaded size to 0 when the fields are
                // missing.
                long upgradeFileSize = 100;
                if (jo["upgradeFileSize"] != null)
                {
                    upgradeFileSize = (long)jo["upgradeFileSize"];
                }
                this.DOWNLOAD_TOTAL_SIZE = upgradeFileSize;

                long upgradeFileSize_down = 0;
                if (jo["upgradeFileSize_down"] != null)
                {
                    upgradeFileSize_down = (long)jo["upgradeFileSize_down"];

                    // A partial size equal to the previous one counts as no progress. For example,
                    // 3000 of 10000 twice in a row raises the count to 1, while any change stores
                    // the new size and resets the count.
                    if (upgradeFileSize_down == CURRENT_DOWNLOAD_SIZE && upgradeFileSize_down != upgradeFileSize)
                    {
                        DOWNLOAD_SIZE_UNCHANGED_COUNT++;//下载大小不变+1
                    }
                    else
                    {
                        CURRENT_DOWNLOAD_SIZE = upgradeFileSize_down;
                        DOWNLOAD_SIZE_UNCHANGED_COUNT = 0;
                    }

                    WriteLog(string.Format("当前下载大小：{0}，文件大小：{1}，上次下载大小：{2}，下载文件大小未变化的次数：{3}", upgradeFileSize_down, upgradeFileSize, CURRENT_DOWNLOAD_SIZE, DOWNLOAD_SIZE_UNCHANGED_COUNT));
                }

                // downloadStatus defaults to 1. Status 1 only updates the bar and returns false so
                // the caller polls again. Status 2 sets the counter to -1 to end polling as a
                // failure. Any other value means the package is ready: UpdateZipUrl is set and
                // true is returned.
                int downloadStatus = 1;
                if (jo["downloadStatus"] != null)
                {
                    downloadStatus = (int)jo["downloadStatus"];
                }
                
                if (jo["merchantName"] != null)
                {
                    merchantName = jo["merchantName"].ToString();
                }

              
                if (downloadStatus == 1)//下载中
                {
                    //如果有总字节和已下载字节，那么增加下载进度条
                    if (upgradeFileSize_down > 0)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(upgradeFileSize_down, upgradeFileSize, "正在下载安装包....", false);
                        }));
                    }
                }
                else if (downloadStatus == 2)
                {
                    CURRENT_SERVER_DOWNLOAD_RETRY_COUNT = -1;
                }
                else
                {
                    // The path is read from upgradeInfo under either spelling of the key and is
                    // given a leading slash.
                    if (token != null && token.HasValues)
                    {
                        string updateZipUrl = token.Value<string>("UpdateZipUrl");
                        if (updateZipUrl == null)
                        {
                            updateZipUrl = token.Value<string>("updateZipUrl");
                        }
                        if (updateZipUrl != null)
                        {
                            if (!updateZipUrl.StartsWith("/"))
                            {
                                updateZipUrl = "/" + updateZipUrl;
                            }
                            //双屏机POS，aui.ApiServerIP就是门店服务器IP
                            if (aui.ApiServerIP != null && aui.ApiServerIP.Length > 0 && aui.IsStation==1)
                            {
                                aui.UpdateZipUrl = string.Format("http://{0}:8899{1}", aui.ApiServerIP, updateZipUrl);
                                WriteLog(string.Format("IsStation:{0}，站点机POS:{1}",aui.IsStation,aui.UpdateZipUrl));
                            }
                            else if(jo["updatePath"] != null) {
                                // Otherwise a top-level updatePath, when present, is used as it
                                // is. It may be a URL or a local path, and DownloadUpdateFile
                                // tells the two apart.
                                updateZipUrl = jo["updatePath"].ToString();
                                aui.UpdateZipUrl = updateZipUrl;
                                WriteLog(string.Format("IsStation:{0}，API或服务器POS: {1}", aui.IsStation, aui.UpdateZipUrl));
                            }else{
                                //单屏POS或者API升级时候访问的是 localhost:8899
                                aui.UpdateZipUrl = string.Format("http://localhost:8899{0}", updateZipUrl);
                                WriteLog(string.Format("IsStation:{0}，API或服务器POS: {1}", aui.IsStation, aui.UpdateZipUrl));
                            }
                        }
                    }
                    // Returns true even when upgradeInfo is missing, leaving UpdateZipUrl as it
                    // was.
                    return true;
                }
            }
            else
            {
                // The server was unreachable: one attempt fewer remains, and the bar shows how
                // many are left.
                CURRENT_SERVER_DOWNLOAD_RETRY_COUNT--;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateProcess(CURRENT_DOWNLOAD_SIZE, DOWNLOAD_TOTAL_SIZE, string.Format("无法连接到门店服务器，正在尝试....{0}", CURRENT_SERVER_DOWNLOAD_RETRY_COUNT), true);
                }));
            }
            return false;
        }

        /// <summary>
        /// 通过webservice启动update.exe
        /// </summary>
        private void InvokeApiStartUpdateExe()
        {
            // Both flags are reset so that an ending or a UDP failure message from an earlier
            // attempt does not end this one.
            CurrentFinishType = FinishType.NONE;

            IS_API_UPGRADE_FAILED = false;

            // Adds the merchant name from the last server answer to the front of the store name
            // once; the name is used in mails and in the store info sent to the server.
            if (ogni != null && !string.IsNullOrEmpty(merchantName) && !ogni.OgnName.StartsWith(merchantName))
            {
                ogni.OgnName = string.Format("{0}{1}", merchantName, ogni.OgnName);
                WriteLog(string.Format("带商户名称的门店名称：{0}",ogni.OgnName));
            }
            else {
                WriteLog(string.Format("未加商户名称：{0}", ogni.OgnName));
            }

            AppUpdateInfo temp_ai = JsonConvert.DeserializeObject<AppUpdateInfo>(unbaseJson);//当前门店服务器升级信息

            // Runs only when the update asks for an API upgrade and IsStation is below 2.
            // Otherwise the method only logs and leaves NONE.
            if (temp_ai != null && temp_ai.IsUpgradeApi==1 && temp_ai.IsStation<2)//升级API
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateProcess(0, 100, "正在检测门店服务器版本...", false);
                }));

                string api_version = string.Empty;

                bool hasApiUpgradeInfo = false;
                //移除与API无关的程序
                for (int i = temp_ai.AppList.Count - 1; i >= 0; i--)
                {
                    // Keeps only the API entries (AppType 4). When a database path is set, it is
                    // rebuilt from the API folder; for example, D:\api\ becomes
                    // D:\api\WEB-INF\classes\conf\jdbc.properties. The loop runs backwards, so
                    // api_version ends as the version of the first API entry in list order.
                    if (temp_ai.AppList[i].AppType != 4)
                    {
                        temp_ai.AppList.Remove(temp_ai.AppList[i]);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(temp_ai.JdbcPropertiesFilePath))
                        {
                            if (temp_ai.AppList[i].AppDir.EndsWith("\\"))
                            {
                                temp_ai.AppList[i].AppDir = temp_ai.AppList[i].AppDir.TrimEnd('\\');
                            }
                            temp_ai.JdbcPropertiesFilePath = temp_ai.AppList[i].AppDir + @"\WEB-INF\classes\conf\jdbc.properties";
                        }
                        api_version = temp_ai.AppList[i].AppVersion;
                        hasApiUpgradeInfo = true;
                    }
                }
                if (!hasApiUpgradeInfo)
                {
                    WriteLog("无API升级信息");
                    return;
                }
                // Phase one calls IsApiStarted up to 16 times, 2 seconds apart, until online.do
                // answers with code 0.
                int getCurrentApiVersionRetryCount = 0;
                string current_api_version = string.Empty;
                
                //第一阶段
                while (!IsApiStarted(out current_api_version) && getCurrentApiVersionRetryCount < 15)
                {
                    Thread.Sleep(2000);
                    WriteLog(string.Format("获取API版本(第{0}次)，Version:{1}", ++getCurrentApiVersionRetryCount, current_api_version));
                    

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateProcess(getCurrentApiVersionRetryCount, 15, "正在检测门店服务器版本...", false);
                    }));

                }
                // An empty version after phase one means online.do gave no version. The
                // APIUpgradeFailed ending lets OK rerun the sequence.
                if (current_api_version.Length == 0)
                {
                    WriteLog("未获取到API当前版本，可能API未启动或正在升级。");
                    CurrentFinishType = FinishType.APIUpgradeFailed;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        onFinish("未检测到门店服务器版本信息，可能正在升级", "重新升级", "取消升级");
                    }));
                    return;
                }
                // With the same version no API upgrade is needed, and the POS update continues
                // with NONE.
                if (current_api_version == api_version)
                {
                    WriteLog(string.Format("API当前版本：{0}，无需升级，直接升级POS。", current_api_version));
                    return;
                }
                

                //开始升级
                temp_ai.IsStation = 2;
                // The copy sent to the server runs as the API-side instance (IsStation 2), does
                // not start another API upgrade, and polls its own localhost endpoint.
                temp_ai.IsUpgradeApi = 0;
                temp_ai.ApiServerIP = "";
                temp_ai.ApiUpgradeGetUrl = "http://localhost:8899/pzcatering-api/upgrade/get.do";

                string ognJson = JsonConvert.SerializeObject(ogni);
                // This local ognBase64 hides the field with the same name, and it carries the
                // store name with the merchant prefix.
                string ognBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(ognJson));
                WriteLog(string.Format("api门店信息:{0}", ognJson));


                string updateJson = JsonConvert.SerializeObject(temp_ai);
                string updateBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(updateJson));

                WriteLog(string.Format("api升级信息:{0}", updateJson));

                Dictionary<string, string> dics = new Dictionary<string, string>();
                dics.Add("jsonStr", updateBase64);
                dics.Add("ognStr", ognBase64);

                string invoke_start_url = string.Format("http://{0}:8899/pzcatering-api/upgrade/excute.do", aui.ApiServerIP);
                WriteLog(string.Format("api启动升级程序接口地址:{0}", invoke_start_url));

                // The reply is only logged; phase two starts even when the post failed and
                // returned an empty reply.
                string api_invoke_content = HttpHelper.Post(invoke_start_url, dics, "UTF-8", 5000);
                WriteLog(string.Format("api启动升级程序接口返回:{0}", api_invoke_content));


                int max_retry_api_version = 900;
                getCurrentApiVersionRetryCount = 0;
                
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateProcess(0, max_retry_api_version, "准备升级门店服务器...", true);
                }));
                Thread.Sleep(1000);
                bool isApiStarted = false;
                bool isStartLoopTextNumber = false;
                bool isUpgrading = false;
                // Sets the length of the cycling bar shown while the API is up with the old
                // version.
                int maxWaitCount = 50;
                int waitCount = maxWaitCount;
                // Phase two loops while the API is down, or while it is up with a different
                // non-empty version and isUpgrading is still false. isUpgrading is set once the
                // API has been down for 7 polls in a row. The loop ends on the UDP failure flag,
                // on the target version, on an empty version, or on a different version after
                // isUpgrading. The down counter wraps to 0 at 900, so a down API alone does not
                // end the loop.
                WriteLog(string.Format("isApiStarted:{0},currRetryCount:{1},maxRetryCount:{2},currApiVersion:{3},upgradeApiVersion:{4}", isApiStarted, getCurrentApiVersionRetryCount, max_retry_api_version, current_api_version, api_version));
                //第二阶段，直到收到UDP的<PZ_UPDATE_ERROR>消息失败或者Api版本正确才结束
                while ((!isApiStarted && getCurrentApiVersionRetryCount < max_retry_api_version) || (isApiStarted && (current_api_version.Length > 0 && current_api_version != api_version && !isUpgrading)))
                {
                    if (IS_API_UPGRADE_FAILED)
                    {
                        break;
                    }
                    // Each round polls online.do and then waits 2 seconds.
                    isApiStarted = IsApiStarted(out current_api_version);
                    Thread.Sleep(2000);
                    WriteLog(string.Format("isApiStarted:{0},currRetryCount:{1},maxRetryCount:{2},currApiVersion:{3},upgradeApiVersion:{4}", isApiStarted, getCurrentApiVersionRetryCount, max_retry_api_version, current_api_version, api_version));
                    if (!isApiStarted)
                    {
                        //启动循环进度
                        if (!isStartLoopTextNumber)
                        {
                            // The animated bar starts the first time the API is seen down and runs
                            // until IS_LOOPING_PROGRESS is cleared after the loop.
                            isStartLoopTextNumber = true;
                            IS_LOOPING_PROGRESS = true;
                            loopProgress();
                        }
                        if (getCurrentApiVersionRetryCount > 5)
                        {
                            isUpgrading = true;
                        }
                        if (++getCurrentApiVersionRetryCount >= max_retry_api_version)
                        {
                            getCurrentApiVersionRetryCount = 0;
                        }
                        WriteLog(string.Format("正在升级门店服务器，获取API版本(第{0}次)，Version:{1}", getCurrentApiVersionRetryCount, current_api_version));
                    }
                    else
                    {
                        // While the API is still up with the old version, the bar cycles:
                        // waitCount counts down from 50 to 0 and then restarts at 50, so the bar
                        // fills from 0 to 50/50 and begins again.
                        getCurrentApiVersionRetryCount = 0;

                        if (waitCount > 0)
                        {
                            waitCount--;
                        }
                        else
                        {
                            waitCount = maxWaitCount;

                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateProcess(maxWaitCount - waitCount, maxWaitCount, "正在准备升级门店服务器，请不要关闭升级程序...", false);
                        }));
                    }
                }
                IS_LOOPING_PROGRESS = false;
                // The UDP listener has received the failure message from the API-side updater.
                if (IS_API_UPGRADE_FAILED)//API或门店服务器升级失败
                {
                    WriteLog("API升级失败，收到了API升级程序发送的升级失败消息，详情请查看API升级程序日志。");
                    CurrentFinishType = FinishType.APIUpgradeFailed;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        onFinish("门店服务器升级失败！\n请重新升级或退出升级查看服务器",  "重新升级","退出升级");
                    }));
                }
                else
                {
                    if (current_api_version.Length > 0)
                    {
                        if (current_api_version == api_version)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateProcess(max_retry_api_version, max_retry_api_version, "门店服务器升级成功", false);
                            }));
                            try
                            {
                                if (temp_ai.AppList != null && temp_ai.AppList.Count > 0)
                                {
                                    // On success update.json is written into the API folder
                                    // itself, not into its parent as for the POS.
                                    string updateapi_hz_app_dir = temp_ai.AppList[0].AppDir;
                                    updateapi_hz_app_dir = updateapi_hz_app_dir.TrimEnd(Path.DirectorySeparatorChar);
                                    WriteLog(string.Format("api根目录：{0}", updateapi_hz_app_dir));
                                    
                                    if (string.IsNullOrWhiteSpace(UPDATE_JSON))
                                    {
                                        WriteLog("UPDATE_JSON IS EMPTY");
                                    }
                                    else {
                                        CreateTxtFile(updateapi_hz_app_dir, "update.json", UPDATE_JSON);
                                        WriteLog(UPDATE_JSON);
                                    }
                                }
                                else
                                {
                                    WriteLog("API appList is empty!");
                                }
                            }
                            catch (Exception exSaveJson)
                            {
                                WriteLog("写入升级成功文件失败！" + exSaveJson.Message);
                            }

                            WriteLog(string.Format("API升级成功，当前版本：{0}", current_api_version));
                        }
                        else {
                            // A different version after the API came back is treated as a failure,
                            // and both versions are shown.
                            WriteLog(string.Format("API升级失败，可能回滚到旧版或版本号错误，当前版本：{0}，升级版本：{1}", current_api_version, api_version));
                            CurrentFinishType = FinishType.APIUpgradeFailed;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                onFinish(string.Format("门店服务器升级失败！\n当前版本号：{0}\n最新版本号：{1}", current_api_version, api_version), "重新升级", "取消升级");
                            }));
                        }
                    }
                    else
                    {
                        // Reached when the API answered without a version; APIUpgradeError makes
                        // OK exit.
                        WriteLog("API升级失败，重试多次无法访问API，可能API未启动。");
                        CurrentFinishType = FinishType.APIUpgradeError;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            onFinish("门店服务器升级失败！\n请将服务器关机重启，开机后再重新升级", "退出升级", "");
                        }));
                    }
                }
            }
            else
            {
                WriteLog(string.Format("站点机POS或服务器POS或API无需升级：{0}，{1}", GetStationTypeName(aui.IsStation), aui.IsUpgradeApi == 1 ? "升级API" : "不升级API"));
            }
        }

        //循环显示门店服务器升级进度
        void loopProgress()
        {
            // A pool task redraws the sliding block every 16 ms while IS_LOOPING_PROGRESS is set.
            // current runs from 0 to 300 and then wraps, and the warning text is shown for the
            // first 140 values of each round.
            new Task(() =>
            {
                int current = 0;
                int total = 300;
                while (IS_LOOPING_PROGRESS)
                {
                    if (current > total)
                    {
                        current = 0;
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateProcess(current, total, string.Format("正在升级门店服务器{0}...", current % 300 < 140 ? "，请不要关闭升级程序" : ""), false, true);
                    }));
                    current++;
                    Thread.Sleep(16);
                }
            }).Start();
        }

        private bool IsApiStarted(out string apiversion)
        {
            apiversion = string.Empty;
            bool result = false;
            // Without an API server IP the method returns false with an empty version. Otherwise
            // it asks online.do on port 8899: started means code "0", and the version is returned
            // whenever present, even with another code.
            if (aui != null && aui.ApiServerIP != null && aui.ApiServerIP.Length > 0)
            {
                string apiContent = HttpHelper.Get(string.Format("http://{0}:8899/pzcatering-api/online.do", aui.ApiServerIP), 5000);
                if (apiContent != null && apiContent.Length > 0)
                {
                    var jo = JsonConvert.DeserializeObject(apiContent) as JObject;
                    if (jo["code"] != null && jo["code"].ToString() == "0")
                    {
                        result = true;
                    }
                    if (jo["version"] != null)
                    {
                        apiversion = jo["version"].ToString();
                    }
                }
            }
            return result;
        }

        //启动POS
        private void openPos()
        {
            try
            {
                // Starts every entry marked IsAutoStart, but StartApp launches only AppType 1. The
                // first exception skips the remaining entries and shows a message box.
                foreach (var item in aui.AppList)
                {
                    if (item.IsAutoStart == 1)
                    {
                        StartApp(item);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("启动程序失败！请手动启动", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool UnZipFile(string zipFilePath, string targetDir)
        {
            try
            {
                // FastZip raises progress at most every 100 ms, and each event is passed to the
                // UI. Any exception, such as a broken or partial zip, is logged and makes the
                // method return false.
                FastZip fastZip = new FastZip(new FastZipEvents
                                        {
                                            ProgressInterval = new TimeSpan(0, 0, 0, 0, 100),
                                            Progress = (sender, e) =>
                                            {
                                            this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        UpdateProcess((long)e.PercentComplete, 100, string.Format("正在解压 {0}",e.Name), false);
                                                    }));
                                            }
                                        });
                fastZip.ExtractZip(zipFilePath, targetDir, "");
                WriteLog("更新包解压成功");
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("更新包解压失败，" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Must run on the UI thread. The percentage is current × 100 / total, clamped to 0–100,
        /// with a total of 0 or less taken as 100; for example, 250 of 1000 shows 25%.
        /// </summary>
        public void UpdateProcess(long current, long total, string msg, bool isWriteLog,bool isLoop)
        {
            int percent;
            if (total <= 0) total = 100;
            percent = (int)((current * 100.0f) / total);
            if (percent >= 100)
            {
                percent = 100;
            }
            if (percent <= 0)
            {
                percent = 0;
            }
            if (current < 0) current = 0;

            string percentText = percent.ToString() + "%";
            txtProcess.Text = percentText.Replace("\\r\\n", "");
            // For the normal bar, the filled width is the same fraction of the track width minus 8
            // px, starting 4 px in.
            double current_wid = (((float)current / (float)total) * (bProcess.ActualWidth - 8));
            if (current_wid > bProcess.ActualWidth - 8)
            {
                current_wid = bProcess.ActualWidth - 8;
            }
            // Loop mode draws a 60 px block sliding across a track of ActualWidth + 56. It grows
            // in at the left, stays 60 px wide in the middle and shrinks at the right. For
            // example, ActualWidth 404 gives a track of 460, and 150 of 300 puts current_wid at
            // 230, so the block is 60 px wide at margin 174.
            if (isLoop)
            {
                txtProcess.Text = "";
                double wi = 60;
                double tw = bProcess.ActualWidth + wi - 4;
                current_wid = (((float)current / (float)total) * tw);

                double margin = 0;
                if (current_wid > tw)
                {
                    current_wid = tw;
                }
                if (current_wid < wi)
                {
                    rectProcess.Width = current_wid;
                    margin = 4;

                }
                else if (current_wid+wi >= tw)
                {
                    rectProcess.Width = tw - current_wid;
                    margin = current_wid-wi;
                }
                
                else
                {
                    rectProcess.Width = wi;
                    margin = current_wid - rectProcess.Width + 4;
                }
                rectProcess.Margin = new Thickness(margin, 0, 0, 0);
            }
            else {
                rectProcess.Width = current_wid;
                rectProcess.Margin = new Thickness(4, 0, 0, 0);
            }
            lbStatus.Text = msg;
            if (isWriteLog)
            {
                WriteLog(msg);
            }
        }

        /// <summary>
        /// Draws without the loop animation.
        /// </summary>
        public void UpdateProcess(long current, long total, string msg, bool isWriteLog)
        {
            UpdateProcess(current, total, msg, isWriteLog, false);
        }

        public void UpdateProcess(long current, long total, string msg)
        {
            // The three-argument form also writes the message to the log.
            UpdateProcess(current, total, msg, true);
        }

        #region 通用方法
        public virtual Version CurrentVersion
        {
            get
            {
                // Uses the ProductVersion of the entry assembly file; System.Version throws if
                // that value is not in dotted numeric form.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
                return new Version(versionInfo.ProductVersion);
            }
        }

        //当前程序所在目录
        public virtual string CurrentApplicationDirectory
        {
            // Returns the folder of the entry assembly, which is used as updateFileDir for the
            // zip, temp and bak.
            get { return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location); }
        }

        public Version GetAppVersion(string app)
        {
            string myFilePath = app;
            // An empty path falls back to Notepad.exe in the system directory.
            if (myFilePath.Length == 0)
                myFilePath = System.Environment.SystemDirectory + "\\Notepad.exe";
            FileVersionInfo myFileVersion = FileVersionInfo.GetVersionInfo(myFilePath);
            return new Version(myFileVersion.ProductVersion);
        }

        public bool CheckVersion(AppInfo app)
        {
            return true;
        }

        /// <summary>
        /// 复制文件夹及文件（*很关键，中间要进行备份）。
        /// </summary>
        /// <param name="sourceDirName">原目录 </param>
        /// <param name="destDirName">目标目录</param>
        public bool CopyDirectory(string sourceDirName, string destDirName)
        {
            try
            {
                // Creates a missing target with the source folder's attributes. Files are copied
                // with overwrite, and each copy is set to Normal, which clears read-only. Files
                // ending in .txt, .log or .db (in any case) are skipped, and subfolders are copied
                // recursively.
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                    File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
                }
                // Adds a trailing separator because the file paths below are built by
                // concatenation.
                if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                    destDirName = destDirName + Path.DirectorySeparatorChar;
                string[] files = Directory.GetFiles(sourceDirName);
                foreach (string file in files)
                {
                    if (!file.ToLower().EndsWith(".txt") && !file.ToLower().EndsWith(".log") && !file.ToLower().EndsWith(".db"))
                    {
                        File.Copy(file, destDirName + Path.GetFileName(file), true);
                        File.SetAttributes(destDirName + Path.GetFileName(file), FileAttributes.Normal);
                    }
                }
                string[] dirs = Directory.GetDirectories(sourceDirName);
                foreach (string dir in dirs)
                {
                    CopyDirectory(dir, destDirName + Path.GetFileName(dir));
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception stops the copy where it is. Files already copied stay, and the
                // error is shown on the status line.
                WriteLog(string.Format("复制文件错误，源文件夹：{0}，目标文件夹：{1}，异常信息：{2}", sourceDirName, destDirName, ex.Message));
                this.Dispatcher.Invoke(new Func<bool>(() =>
                    {
                        UpdateProcess(0, 100, "复制文件错误," + ex.Message);
                        return false;
                    }));
                return false;
            }
        }

        //关闭进程
        private void KillProcess(string processName)
        {
            try
            {
                // GetProcessesByName expects the name without extension, so the text from the last
                // dot onwards is dropped: WX.exe becomes WX, and PrintSrv2.0.exe becomes
                // PrintSrv2.0.
                if (!string.IsNullOrEmpty(processName) && processName.LastIndexOf(".") > -1)
                    processName = processName.Substring(0, processName.LastIndexOf("."));
                Process[] processes = Process.GetProcessesByName(processName);
                if (processes.Length != 0)
                {
                    foreach (Process process in processes)
                    {
                        // Kill does not wait for the process to exit, so callers sleep 2 seconds
                        // afterwards. An exception skips the remaining processes and is logged.
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(string.Format("进程{0}关闭失败，{1}", processName, ex.Message));
            }
        }
        //启动进程
        private bool StartApp(AppInfo app)
        {
            if (app.AppType == 1)//启动.exe文件
            {
                // The exe is launched through the shell with AppDir as its working directory.
                // Other app types return true without doing anything.
                ProcessStartInfo psi = new ProcessStartInfo(System.IO.Path.Combine(app.AppDir, app.AppName));

                //以 WIN 命令打开要运行的文件。也就是等价于在控制台或资源管理器中双击该文件，程序自动识别调用相应的程序来启动
                psi.UseShellExecute = true;

                //指定执行此程序时的运行目录
                psi.WorkingDirectory = app.AppDir;
                Process proc = Process.Start(psi);
                if (proc == null)
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        public static bool ISWindowsServiceInstalled(string serviceName)
        {
            try
            {
                // Uses an exact, case-sensitive match on the service name, and any error counts as
                // not installed.
                ServiceController[] services = ServiceController.GetServices();
                foreach (var service in services)
                {
                    if (service.ServiceName == serviceName)
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool ISStart(string serviceName)
        {
            // A service counts as running unless one with this name is Stopped or StopPending, so
            // an unknown name or an error also gives true.
            bool result = true;
            try
            {
                var services = ServiceController.GetServices();
                foreach (var service in services)
                {
                    if (service.ServiceName == serviceName)
                    {
                        if (service.Status == ServiceControllerStatus.Stopped
                            || service.Status == ServiceControllerStatus.StopPending)
                        {
                            result = false;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        //启动服务
        public static void StartService(string serviceName)
        {
        }
        //停止服务
        public static void StopService(string serviceName)
        {
        }
        //停止服务
        private void StopService1(string serviceName)
        {
            // Each helper creates a new controller in the shared _controller field and waits
            // without a time limit for the target state.
            _controller = new ServiceController(serviceName);
            //停止指定的服务并等待其状态设置为Stopped。
            _controller.Stop();
            _controller.WaitForStatus(ServiceControllerStatus.Stopped);
            _controller.Close();
        }

        //启动服务
        private void StartService1(string serviceName)
        {
            _controller = new ServiceController(serviceName);

            _controller.Start();
            _controller.WaitForStatus(ServiceControllerStatus.Running);
            _controller.Close();
        }

        //重置服务（先停止在启动服务）
        private void ResetService(string serviceName)
        {
            _controller = new ServiceController(serviceName);

            _controller.Stop();
            _controller.WaitForStatus(ServiceControllerStatus.Stopped);

            _controller.Start();
            _controller.WaitForStatus(ServiceControllerStatus.Running);

            _controller.Close();
        }

        //开启或停止服务
        public void NetStart(string servicePath, string serviceName, bool isStop)
        {
            Process p = new Process();
            // Runs net.exe stop or start with the service name in quotes. The working directory is
            // set only when servicePath exists. The process is not waited for, its redirected
            // output is not read, and a start error is swallowed.
            p.StartInfo.FileName = "net.exe";
            //服务名作为单独参数传入，不经过命令行解释
            p.StartInfo.Arguments = string.Format("{0} \"{1}\"", isStop ? "stop" : "start", (serviceName ?? string.Empty).Replace("\"", string.Empty));
            if (!string.IsNullOrEmpty(servicePath) && System.IO.Directory.Exists(servicePath))
            {
                p.StartInfo.WorkingDirectory = servicePath;
            }
            p.StartInfo.UseShellExecute = false; //是否使用操作系统shell启动 
            p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息 
            p.StartInfo.RedirectStandardError = true;//重定向标准错误输出 
            p.StartInfo.CreateNoWindow = true;//不显示程序窗口 
            try
            {
                p.Start();//启动程序 
            }
            catch { }
        }

        /// <summary>
        /// Shared by StopService1, StartService1 and ResetService, each of which replaces it.
        /// </summary>
        private ServiceController _controller = null;

        //创建TXT文件.
        private void CreateTxtFile(string path, string filename, String content)
        {
            // Does nothing for empty content, an empty path or a missing folder. Otherwise the
            // file is replaced with the UTF-8 bytes of content, and write errors are swallowed.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            //文件夹是否存在
            if (!System.IO.Directory.Exists(path))
            {
                return;
            }
            try
            {
                path = System.IO.Path.Combine(path, filename);
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 1024, false))
                {
                    Byte[] buffer = System.Text.Encoding.UTF8.GetBytes(content);
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();
                }
            }
            catch
            {
            }
        }
        private void WriteLog(String content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            try
            {
                content = String.Format("{0} {1} \r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), content);
                string UPDATELOG_DIR = AppDomain.CurrentDomain.BaseDirectory + "updatelog\\";

                if (!System.IO.Directory.Exists(UPDATELOG_DIR))
                {
                    System.IO.Directory.CreateDirectory(UPDATELOG_DIR);
                }

                UPDATELOG_DIR = UPDATELOG_DIR + "updatelog.txt";
                using (FileStream fs = new FileStream(UPDATELOG_DIR, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1024, false))
                {
                    Byte[] buffer = System.Text.Encoding.UTF8.GetBytes(content);
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();
                }
            }
            catch
            {
            }
        }

        private static void StaticWriteLog(String content)
        {
            // Uses the same log file and format as WriteLog, for the static manager helpers.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            try
            {
                content = String.Format("{0} {1} \r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), content);
                string UPDATELOG_DIR = AppDomain.CurrentDomain.BaseDirectory + "updatelog\\";

                if (!System.IO.Directory.Exists(UPDATELOG_DIR))
                {
                    System.IO.Directory.CreateDirectory(UPDATELOG_DIR);
                }

                UPDATELOG_DIR = UPDATELOG_DIR + "updatelog.txt";
                using (FileStream fs = new FileStream(UPDATELOG_DIR, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1024, false))
                {
                    Byte[] buffer = System.Text.Encoding.UTF8.GetBytes(content);
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();
                }
            }
            catch
            {
            }
        }


        //读取升级日志 updatelog\updatelog.txt
        private string ReadLog()
        {
            // Returns the whole log for failure mails, or an empty string when the log is missing
            // or cannot be read.
            string UPDATELOG_DIR = AppDomain.CurrentDomain.BaseDirectory + "updatelog\\updatelog.txt";
            string logTxt = string.Empty;
            if (File.Exists(UPDATELOG_DIR))
            {
                try
                {
                    using (FileStream fileStream = new FileStream(UPDATELOG_DIR, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader reader = new StreamReader(fileStream, Encoding.UTF8))
                        {
                            logTxt = reader.ReadToEnd();
                        }
                    }
                }
                catch (IOException)
                {
                    //写入互斥情况下，返回空结果
                }
                catch (Exception) { }
            }
            return logTxt;
        }

        //访问API，启动或关闭tomcat服务
        private static bool StartTomcat(string apiip, int apiport, string username, string password)
        {
            try
            {
                // Calls the manager's text start command for /pzcatering-api with a 5-minute
                // timeout, and success means a reply starting with OK. HTTP errors such as 401
                // arrive as exceptions and give false.
                return Request_WebRequest(string.Format("http://{0}:{1}/manager/text/start?path=/pzcatering-api", apiip, apiport), 300000, null, username, password).StartsWith("OK");
            }
            catch (Exception exTomcat)
            {
                StaticWriteLog(string.Format("启动Tomcat-API失败，{0}", exTomcat.Message));
                return false;
            }
        }

        private static bool StartTomcat()
        {
            // Uses the static apiip, apiport and manager credentials declared at the end of the
            // class.
            return StartTomcat(apiip, apiport, tomcatUserName, tomcatPassword);
        }

        private static bool StopTomcat(string apiip, int apiport, string username, string password)
        {
            try
            {
                // Stop counterpart of StartTomcat, with the same timeout and the same OK test.
                return Request_WebRequest(string.Format("http://{0}:{1}/manager/text/stop?path=/pzcatering-api", apiip, apiport), 300000, null, username, password).StartsWith("OK");
            }
            catch (Exception exTomcat)
            {
                StaticWriteLog(string.Format("停止Tomcat-API失败，{0}", exTomcat.Message));
                return false;
            }
        }
        private static bool StopTomcat()
        {
            return StopTomcat(apiip, apiport, tomcatUserName, tomcatPassword);
        }


        public static string Request_WebRequest(string uri, int timeout, Encoding encoding, string username, string password)
        {
            string result = string.Empty;

            WebRequest webRequest = WebRequest.Create(new Uri(uri));
            // Only when both user name and password are set, a Basic credential is registered for
            // the URI and an Authorization header is also added, so the first request already
            // carries it.
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                webRequest.Credentials = GetCredentialCache(uri, username, password);
                webRequest.Headers.Add("Authorization", GetAuthorization(username, password));
            }
            if (timeout > 0)
            {
                webRequest.Timeout = timeout;
            }

            // GetResponse throws for error status codes, and the callers catch that. With no
            // encoding given, StreamReader reads as UTF-8 with byte-order-mark detection.
            Stream stream = webRequest.GetResponse().GetResponseStream();
            StreamReader streamReader;
            if (encoding == null)
            {
                streamReader = new StreamReader(stream);
            }
            else
            {
                streamReader = new StreamReader(stream, encoding);
            }
            result = streamReader.ReadToEnd();
            streamReader.Close();
            stream.Close();
            return result;
        }

        //创建密码
        private static CredentialCache GetCredentialCache(string uri, string username, string password)
        {
            string upass = string.Format("{0}:{1}", username, password);
            NetworkCredential nc = new NetworkCredential(username, password);
            CredentialCache myCache = new CredentialCache();
            // Binds the Basic credential to this URI prefix.
            myCache.Add(new Uri(uri), "Basic", nc);
            return myCache;
        }

        //生成授权码
        private static string GetAuthorization(string username, string password)
        {
            string upass = string.Format("{0}:{1}", username, password);
            ASCIIEncoding ascii = new ASCIIEncoding();

            // Builds the Basic header value as Base64 of the ASCII bytes of user:password; for
            // example, a:b gives Basic YTpi. Non-ASCII characters become ?.
            byte[] b = ascii.GetBytes(upass);

            string auth = "Basic " + Convert.ToBase64String(b);

            return auth;
        }

        private void killWxExe()
        {
            // Companion processes killed whenever a type 1 app is stopped; each name goes through
            // KillProcess, which drops the extension.
            KillProcess("PrintSrv2.0.exe");
            KillProcess("PelvaVia.Catering.UIs.WpfTerminal.exe");
            KillProcess("WX.exe");
            KillProcess("WXbl-09j.exe");
            KillProcess("WXbl-09MSKD.exe");
        }
        #endregion

        #region 线程方法
        private void UdpSendData()
        {
            try
            {
                System.Net.Sockets.UdpClient udpC = new System.Net.Sockets.UdpClient();
                udpC.EnableBroadcast = false;
                // Sends the failure marker ten times, 200 ms apart, to the fixed multicast group
                // and port that UdpReceiveData listens on; the receiver needs only one copy.
                udpC.JoinMulticastGroup(System.Net.IPAddress.Parse("239.114.114.106"));
                System.Net.IPEndPoint iep = new System.Net.IPEndPoint(System.Net.IPAddress.Parse("239.114.114.106"), 23356);
                byte[] buf = System.Text.Encoding.UTF8.GetBytes("<PZ_UPDATE_ERROR>");
                for (int i = 0; i < 10; i++)
                {
                    udpC.Send(buf, buf.Length, iep);
                    Thread.Sleep(200);
                }
                WriteLog("API生成程序发送了升级失败消息");
            }
            catch (Exception ex)
            {
                WriteLog(string.Format("API升级程序发送消息失败，{0}", ex.Message));
            }
        }
        private void UdpReceiveData()
        {
            try
            {
                // Binds the port, joins the group, then blocks on Receive forever. A datagram
                // equal to the marker sets IS_API_UPGRADE_FAILED, and other content is only
                // logged. If binding fails, for example because the port is taken, the thread logs
                // the error and ends.
                System.Net.Sockets.UdpClient udpc = new System.Net.Sockets.UdpClient(23356);
                udpc.EnableBroadcast = false;
                udpc.JoinMulticastGroup(System.Net.IPAddress.Parse("239.114.114.106"));
                System.Net.IPEndPoint remote = null;
                while (true)
                {
                    byte[] dgram = udpc.Receive(ref remote);

                    string content = System.Text.Encoding.UTF8.GetString(dgram);
                    WriteLog(string.Format("接收到API升级程序发送的数据：{0}", content));

                    if (content == "<PZ_UPDATE_ERROR>")
                    {
                        IS_API_UPGRADE_FAILED = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(string.Format("接收API升级程序发送的数据失败，{0}", ex.Message));
            }
        }
        #endregion

        /// <summary>
        /// 获取某硬盘盘符的可用空间
        /// </summary>
        /// <param name="str_HardDiskName">盘符名称，例如：C</param>
        /// <returns>可用空间大小 单位MB</returns>

        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            // Appends :\ to match DriveInfo.Name, so D becomes D:\. Returns free space in MB, or 0
            // when no drive matches.
            long totalSize = 0;
            str_HardDiskName = str_HardDiskName + ":\\";
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    totalSize = drive.TotalFreeSpace / (1024 * 1024);
                }
            }
            return totalSize;
        }

        //发送邮件
        private void SendErrorMessage(string msg)
        {
            try
            {
                //升级类型（站点机|服务器） 门店编号 门店名称 升级IP 升级失败
                string ogn = string.Empty;
                string msg1 = string.Empty;
                if (ogni != null)
                {
                    // Uses the same mail layout as the other failure mails, with msg added at the
                    // end of the summary. Without store info, the subject suffix and the summary
                    // are empty. Send errors are only logged.
                    ogn = string.Format("{0} {1} {2}{3}", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP);
                    msg1 = string.Format("升级类型：{0}\r\n门店编号：{1}\r\n门店名称：{2}\r\n升级IP：{3}\r\n升级失败！\r\n{4}", GetStationTypeName(aui.IsStation), ogni.OgnNo, ogni.OgnName, ogni.OgnPosIP, msg);
                }
                MailHelper.SendMail(string.Format("门店收款终端升级失败通知-{0}", ogn), ogn + "升级失败，以下为升级日志。" + ReadLog(), aui.Email, msg1, false);
            }
            catch (Exception ExSendMsg)
            {
                WriteLog("邮件发送失败，" + ExSendMsg.Message);
            }
        }

        private int GetPhisicalMemory()
        {
            ManagementObjectSearcher query = new ManagementObjectSearcher();
            // Sums the Capacity in bytes of all Win32_PhysicalMemory entries and returns MB; for
            // example, two 8589934592-byte modules give 16384. A value that cannot be parsed makes
            // the method return 0.
            query.Query = new SelectQuery("Win32_PhysicalMemory ", "", new string[] { "Capacity" });
            ManagementObjectCollection queryCollection = query.Get();
            ManagementObjectCollection.ManagementObjectEnumerator mo = queryCollection.GetEnumerator();
            long capacity = 0;
            while (mo.MoveNext())
            {
                ManagementBaseObject baseObj = mo.Current;
                if (baseObj.Properties["Capacity"].Value != null)
                {
                    try
                    {
                        capacity += long.Parse(baseObj.Properties["Capacity"].Value.ToString());
                    }
                    catch
                    {
                        return 0;
                    }
                }
            }
            return (int)(capacity / 1024 / 1024);
        }

        /// <summary>
        /// Target host, port and credentials for the parameterless StartTomcat and StopTomcat.
        /// </summary>
        private static string apiip = "localhost";
        private static int apiport = 8899;
        private static string tomcatUserName = "<TOMCAT_USER>";
        private static string tomcatPassword = "<TOMCAT_PASSWORD>";
    }
}
