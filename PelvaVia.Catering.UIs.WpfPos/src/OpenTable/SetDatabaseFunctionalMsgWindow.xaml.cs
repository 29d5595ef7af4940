/*
 * Confirms and runs one of four store database operations chosen by an integer mode: backup (1),
 * restore (2), data cleanup (3) or executing a user-entered SQL script (4). The constructor fills
 * the title, two message lines and the confirm button for the mode, and mode 4 also enlarges the
 * window and shows the script editor and file picker. Confirming builds a databaseClass request,
 * switches the window to a progress view with an animated GIF, and starts a worker thread that
 * sends the request through TableService. The worker posts a success or failure icon and message
 * back to the UI thread, then shows a close button that returns DialogResult true. Cancelling
 * instead returns false, and most exceptions are only written to the log.
 */
using CSWPFAnimatedGIF;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// SetDatabaseFunctionalMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetDatabaseFunctionalMsgWindow : Window
    {
        /// <summary>
        /// Worker thread that runs PostdatabaseOperation. It is created and started in
        /// queding_Click and not otherwise referenced.
        /// </summary>
        Thread threaddd;
        /// <summary>
        /// Selected mode, from 1 to 4; any other value leaves the XAML defaults and sends no
        /// operation-specific setup. Window_Unloaded resets it to 0.
        /// </summary>
        int PrFunctionType = 0;
        /// <summary>
        /// Request for the current operation. queding_Click builds a new one on each confirm, the
        /// worker thread reads it once at its start, and Window_Unloaded drops it.
        /// </summary>
        private databaseClass databaseCls = null;
        /// <summary>
        /// latestdates is used only in mode 2, where it is shown as the time of the last backup.
        /// The other modes ignore it.
        /// </summary>
        public SetDatabaseFunctionalMsgWindow(int FunctionType,string latestdates)
        {
            try
            {
                this.InitializeComponent();
                PrFunctionType = FunctionType;//1 备份数据库，2 还原数据库，3 清理数据，4 执行脚本

                switch (PrFunctionType)
                {
                    case 1:
                        // TryFindResource returns null for a missing key, so ToString would throw
                        // here. The catch below then ends setup early with the labels partly
                        // filled.
                        this.lblTitle.Content = Application.Current.TryFindResource("str_Databasebackup").ToString();
                        this.lblMsg1.Text = Application.Current.TryFindResource("str_AfterstartingthebackupallthePOSofstorewilllogoutIfthedatabasetobebackedupislargeitmaytakesometimeAreyousureyouwanttostartthebackupnow").ToString();
                        this.lblMsg2.Text = "";
                        this.queding.Content = Application.Current.TryFindResource("str_Startbackup").ToString();
                        break;
                    case 2:
                        this.lblTitle.Content = Application.Current.TryFindResource("str_Restoredatabase").ToString();
                        // The backup time is appended directly after the resource text, followed
                        // by a full-width semicolon.
                        this.lblMsg1.Text = Application.Current.TryFindResource("str_1AftertherestoreisstartedthecurrentlyuseddatabasewillbeemptiedandrestoredtothelastbackupstateBackuptime").ToString() + latestdates + "；";
                        this.lblMsg2.Text = Application.Current.TryFindResource("str_2AftertherestorationallthePOSofstorewilllogoutIfthedatabasetoberestoredislargeitmaytakesometimeAreyousureyouwanttostarttherestorenow").ToString();
                        this.queding.Content = Application.Current.TryFindResource("str_Startrestore").ToString();
                        break;
                    case 3:
                        this.lblTitle.Content = Application.Current.TryFindResource("str_Cleanupdata").ToString();
                        this.lblMsg1.Text = Application.Current.TryFindResource("str_1Aftercleaningupthedataallbusinessdataandbasicdatasavedinthestorewillbecleared").ToString();
                        this.lblMsg2.Text = Application.Current.TryFindResource("str_2AfterstartingcleanupallPOSofstorewilllogoutAreyousureyouwanttostartcleaningupnow").ToString();
                        this.queding.Content = Application.Current.TryFindResource("str_Startcleaningup").ToString();
                        break;
                    case 4:
                        this.lblTitle.Content = Application.Current.TryFindResource("str_Fillinthescriptcontent").ToString();
                        // Script mode enlarges the window to 700x540 and the text panel to 620.
                        // dataFunctionStart shrinks them back to 500x400 and 380 once the
                        // operation starts.
                        this.grdwin.Width = 700;
                        this.grdwin.Height = 540;
                        this.sp1234.Width = 620;

                        this.lbljiaoben.Visibility = Visibility.Visible;
                        this.btnSelect.Visibility = Visibility.Visible;
                        this.txbneirong.Visibility = Visibility.Visible;

                        this.lblMsg1.Text = Application.Current.TryFindResource("str_Note1AllPOSofstorewilllogoutafterstartingexecutethescript").ToString();
                        // Both script-mode notes are drawn in red, left-aligned at size 18.
                        // dataFunctionStart resets them to #333333, centred, at size 20.
                        Color color1 = (Color)ColorConverter.ConvertFromString("#d54c3d");
                        this.lblMsg1.Foreground = new SolidColorBrush(color1);
                        this.lblMsg1.HorizontalAlignment = HorizontalAlignment.Left;
                        this.lblMsg1.MaxWidth = 620;
                        this.lblMsg1.FontSize = 18;
                        this.lblMsg1.Margin = new Thickness(0,10,0,0);
                        this.lblMsg2.Text = Application.Current.TryFindResource("str_Note2Iftheexecutedscriptislargeitmayrequireacertainexecutiontimepleasebepatient").ToString();
                        this.lblMsg2.Foreground = new SolidColorBrush(color1);
                        this.lblMsg2.HorizontalAlignment = HorizontalAlignment.Left;
                        this.lblMsg2.MaxWidth = 620;
                        this.lblMsg2.FontSize = 18;

                        this.imgGTH.Visibility = Visibility.Hidden;
                        this.queding.Content = Application.Current.TryFindResource("str_Beginexecution").ToString();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged. The window still opens, possibly with empty
                // labels.
                WriteLog("SetDatabaseFunctionalMsgWindow出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Cancel. Setting DialogResult closes a window opened with ShowDialog, but throws
        /// InvalidOperationException if the window was not shown modally, so the catch closes it
        /// anyway.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                WriteLog("quxiao_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                this.Close();
            }
        }

        public void staticApiTestNet()
        {
        }

        /// <summary>
        /// Switches the window from its confirmation layout to the progress layout and shows lblmsg
        /// as the wait text. It uses Dispatcher.Invoke, so it runs synchronously on the UI thread
        /// whichever thread calls it; queding_Click calls it from the UI thread.
        /// </summary>
        private void dataFunctionStart(string lblmsg)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Hides gd2 and the icon so the confirm and cancel controls can't start a
                    // second operation while one runs.
                    this.gd2.Visibility = Visibility.Hidden;
                    this.imgGTH.Visibility = Visibility.Hidden;

                    this.grdwin.Width = 500;
                    this.grdwin.Height = 400;
                    this.sp1234.Width = 380;

                    // Undoes the script-mode layout, so every mode shows the same progress view.
                    this.lbljiaoben.Visibility = Visibility.Hidden;
                    this.btnSelect.Visibility = Visibility.Hidden;
                    this.txbneirong.Visibility = Visibility.Hidden;

                    Color color1 = (Color)ColorConverter.ConvertFromString("#333333");
                    this.lblMsg1.Foreground = new SolidColorBrush(color1);
                    this.lblMsg1.HorizontalAlignment = HorizontalAlignment.Center;
                    this.lblMsg1.MaxWidth = 380;
                    this.lblMsg1.FontSize = 20;
                    this.lblMsg1.Margin = new Thickness(0, 10, 0, 0);
                    this.lblMsg1.Text = "";

                    this.lblMsg2.Foreground = new SolidColorBrush(color1);
                    this.lblMsg2.HorizontalAlignment = HorizontalAlignment.Center;
                    this.lblMsg2.MaxWidth = 380;
                    this.lblMsg2.FontSize = 20;
                    this.lblMsg2.Text = lblmsg;

                    this.dataFunction.Visibility = Visibility.Visible;
                    // Loads the GIF into the dataFunction control before starting it; StartAnimate
                    // follows the load.
                    this.dataFunction.AnimatedGIFControlLoaded(2);
                    this.dataFunction.StartAnimate();
                }));
            }
            catch (Exception ex)
            {
                WriteLog("dataFunctionStart出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 确定开始数据库操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                // Clears a shared flag before the operation starts. Its readers are outside this
                // window.
                getfromWindowFlagClass.PostOrGetSwitchBool = false;
                // A fresh request is built on each confirm, so fields from an earlier click don't
                // carry over.
                databaseCls = new databaseClass();
                switch (PrFunctionType)
                {
                    case 1:
                        this.dataFunctionStart(Application.Current.TryFindResource("str_Backingupthedatabasepleasewait").ToString());
                        break;
                    case 2:
                        // Only restore sets type; backup, cleanup and script leave it at the
                        // databaseClass default.
                        databaseCls.type = 2;
                        this.dataFunctionStart(Application.Current.TryFindResource("str_Restoringdatabasepleasewait").ToString());
                        break;
                    case 3:
                        this.dataFunctionStart(Application.Current.TryFindResource("str_Cleaningupdatapleasewait").ToString());
                        break;
                    case 4:
                        // An empty editor shows a toast and returns before any request is sent,
                        // leaving the window in its input view. Text made only of spaces passes
                        // this check and becomes a blank script after Trim.
                        if (this.txbneirong.Text.Length == 0)
                        {
                            Toast.makeText(this.grdwin, Application.Current.TryFindResource("str_Pleaseenterthescriptcontent").ToString()).show();
                            return;
                        }
                        string sqltext = "";
                        // The text is trimmed, then split only on CRLF. btnSelect_Click always
                        // joins file lines with CRLF, so loaded files split per line.
                        string[] v = this.txbneirong.Text.ToString().Trim().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        for (int i = 0; i < v.Length; i++)
                        {
                            string vstr = v[i];
                            // Text from a "--" marker to the end of the line is dropped, and any
                            // SQL before the marker is kept. The lines are joined with a space,
                            // so "SELECT a\r\n-- x\r\nFROM t" keeps "SELECT a" and "FROM t" apart.
                            int commentIndex = vstr.IndexOf("--");
                            if (commentIndex >= 0)
                            {
                                vstr = vstr.Substring(0, commentIndex);
                            }
                            // Each kept line is followed by one space. For example, "SELECT
                            // 1\r\nFROM t" becomes "SELECT 1 FROM t " with a trailing space.
                            sqltext = sqltext + vstr + " ";
                        }
                        databaseCls.executesql = sqltext.Replace("\r\n", "");
                        this.dataFunctionStart(Application.Current.TryFindResource("str_Executingscriptpleasewait").ToString());
                        break;
                    default:
                        break;
                }
                // Set after the switch for every mode, including values outside 1 to 4.
                // requesttype mirrors the mode chosen when the window was built.
                databaseCls.epno = Public.LoginNo;
                databaseCls.requesttype = PrFunctionType;

                try
                {
                    // Thread defaults to a foreground thread, so the process stays alive until the
                    // request returns. Only the UI work is handed back through the dispatcher.
                    threaddd = new Thread(PostdatabaseOperation);
                    threaddd.Start();
                }
                catch (Exception ex)
                {
                    WriteLog("staticApiTestNet出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                    return;
                }
            }
            catch (Exception ex)
            {
                WriteLog("queding_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Runs on the worker thread. It sends the request built in queding_Click and logs the
        /// serialized reply, then reports the result through Dispatcher.BeginInvoke, because the
        /// controls belong to the UI thread.
        /// </summary>
        private void PostdatabaseOperation()
        {
            try
            {
                TableService m = new TableService();
                var tempDataBase = m.GetDatabaseOperation(databaseCls, false);

                WriteLog("database.operation内容:" + JsonConvert.SerializeObject(tempDataBase));

                string tempcode = "";
                string tempmsg = "";
                // A null reply is treated as code "1". Only a code exactly equal to "0" counts as
                // success, and any other code, including null, falls to the failure branch.
                if (tempDataBase != null)
                {
                    tempcode = tempDataBase.code;
                    tempmsg = tempDataBase.msg;
                }
                else
                    tempcode = "1";

                if (tempcode == "0")
                {
                    // BeginInvoke queues the UI update without waiting, so the worker thread
                    // finishes right after queuing it.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.imgGTH.Visibility = Visibility.Visible;
                        this.imgGTH.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/duigou.png", UriKind.Relative));
                        this.imgGTH.Margin = new Thickness(0, 40, 0, 0);

                        // The close button appears on both success and failure. It is the only
                        // path to DialogResult true, so true means the operation finished, not
                        // that it succeeded.
                        this.quedingClse.Visibility = Visibility.Visible;
                        this.dataFunction.StopAnimate();
                        this.dataFunction.Visibility = Visibility.Hidden;
                        // The outcome text goes in lblMsg2, and lblMsg1 is emptied so only one
                        // message line shows.
                        this.lblMsg1.Text = "";
                        switch (PrFunctionType)
                        {
                            case 1:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Databasebackupcompleted").ToString();
                                break;
                            case 2:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Databaserestorecompleted").ToString();
                                break;
                            case 3:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Datacleanupcompleted").ToString();
                                break;
                            case 4:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Scriptexecutioncompleted").ToString();
                                break;
                            default:
                                break;
                        }
                    }));
                }
                else
                {
                    // Same layout as the success branch, but with the failure image and the
                    // per-mode failure text.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.imgGTH.Visibility = Visibility.Visible;
                        this.imgGTH.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/shibai.png", UriKind.Relative));
                        this.imgGTH.Margin = new Thickness(0, 40, 0, 0);

                        this.quedingClse.Visibility = Visibility.Visible;
                        this.dataFunction.StopAnimate();
                        this.dataFunction.Visibility = Visibility.Hidden;
                        this.lblMsg1.Text = "";
                        switch (PrFunctionType)
                        {
                            case 1:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Databasebackupfailedpleasetryagain").ToString();
                                break;
                            case 2:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Databaserestorefailedpleasetryagain").ToString();
                                break;
                            case 3:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Datacleanupfailedpleasetryagain").ToString();
                                break;
                            case 4:
                                this.lblMsg2.Text = Application.Current.TryFindResource("str_Scriptexecutionfailedpleasetryagain").ToString();
                                break;
                            default:
                                break;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // The BeginInvoke call is the last step of each branch, so an exception caught
                // here came before any UI update was queued. The progress view then stays up with
                // the animation running and no close button.
                WriteLog("queding_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Close button shown after the operation ends. Like cancel, it still closes the window if
        /// setting DialogResult throws, and it logs after closing.
        /// </summary>
        private void quedingClse_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                this.Close();
                WriteLog("quedingClse_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Resets the mode, drops the request and nulls the fields that refer to named controls,
        /// then clears both grids and stops the animation. dataFunction is not nulled, so
        /// StopAnimate can still reach it after the grids are cleared.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PrFunctionType = 0;
                databaseCls = null;
                lblTitle = null;
                imgGTH = null;
                lbljiaoben = null;
                btnSelect = null;
                txbneirong = null;
                lblMsg1 = null;
                lblMsg2 = null;
                quedingClse = null;
                quxiao = null;
                queding = null;

                this.gd2.Children.Clear();
                this.grdwin.Children.Clear();
                this.dataFunction.StopAnimate();
            }
            catch (Exception ex)
            {
                // If a step above throws, the animation is still stopped before logging, so the
                // GIF timer doesn't keep running after unload.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.dataFunction.StopAnimate();
                }));
                WriteLog("Window_Unloaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            try
            {
                // The category name comes from a resource, so all entries from this window share
                // one category.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Databaseoperationinterface").ToString(), content);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
                fileDialog.Title = Application.Current.TryFindResource("str_Selectthefile").ToString();
                // The filter string comes from a resource. FilterIndex 1 selects its first entry.
                fileDialog.Filter = Application.Current.TryFindResource("str_Allfiles|").ToString();
                fileDialog.FileName = string.Empty;
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;
                // Cancel returns without changing the editor text.
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                //页面上显示文件内容
                StringBuilder contenStrBulide = new StringBuilder();
                // The file is read as UTF-8. ReadLine accepts LF, CR or CRLF endings, and each
                // line is re-joined with CRLF, so a file with LF-only lines still splits into
                // lines in queding_Click.
                using (StreamReader stream = new StreamReader(fileDialog.FileName, Encoding.UTF8))
                {
                    // Peek returns -1 at end of file, which ends the loop.
                    while (stream.Peek() > 0)
                    {
                        contenStrBulide.Append(stream.ReadLine());
                        contenStrBulide.Append("\r\n");
                    }
                }
                this.txbneirong.Text = contenStrBulide.ToString();
            }
            catch (Exception)
            {
                // Any read failure, such as a locked or missing file, empties the editor instead
                // of showing an error.
                this.txbneirong.Text = "";
            }
        }
    }
}
