/*
 * Runs a WPF window that works as a bridge to an external wx.exe driver. Requests and replies
 * travel as text files in a TXT folder, and each exchange is signalled by a custom window message
 * in both directions. On load, the window caches the user list, restarts wx.exe and passes it this
 * window's handle. The first custom message that arrives stores the driver's handle. Later
 * messages carry a slot or control code in lParam: slots 1 to 8 read a request file, run the
 * matching business class, write a reply file and echo the same code back. Closing or exit buttons
 * tell the driver to stop and then end the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;

using PelvaVia.Catering.UIs.WpfTerminal.Api;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;

namespace PelvaVia.Catering.UIs.WpfTerminal
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Custom message id, 1024 + 256 = 1280, used both for messages received in WndProc and for
        /// every notification sent to the driver.
        /// </summary>
        private const int WM_H = 1024 + (1 << 8);

        /// <summary>
        /// Driver window handle. It stays 0 until the first custom message arrives, and the exit
        /// and down buttons do nothing while it is 0.
        /// </summary>
        int Wx_Handle = 0;
        /// <summary>
        /// Folder holding the exchange files, the application base directory plus "TXT\". It is set
        /// in MainWindow_Loaded, so file methods must not run before that.
        /// </summary>
        private static String sPath;

        /// <summary>
        /// Win32 SendMessage with int handle and parameters. It is called synchronously, so each
        /// notification returns only after the driver window has processed it.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        public MainWindow()
        {
            InitializeComponent();

            // Loaded starts the driver and Closed shuts it down; the message hook is attached
            // earlier, in OnSourceInitialized.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.Closed += new EventHandler(MainWindow_Closed);
        }

        private void win_SourceInitialized(object sender, EventArgs e)
        {
            // The HwndSource exists only once the native window is created, which is why this runs
            // from OnSourceInitialized and not the constructor.
            HwndSource HWndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (HWndSource != null)
            {
                HWndSource.AddHook(new HwndSourceHook(this.WndProc));
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Installs the hook right after the native window is created, before Loaded launches
            // wx.exe, so the driver's first message cannot be missed.
            win_SourceInitialized(this, e);
        }

        /// <summary>
        /// Handles only the custom message id; every other message passes through untouched,
        /// because handled is never set and zero is returned.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            if (msg == WM_H)
            {
                // Handshake: the first custom message is not a request, its lParam is the driver's
                // handle. It is stored and not acknowledged.
                if (Wx_Handle == 0)
                {
                    Wx_Handle = lParam.ToInt32();
                    return IntPtr.Zero;
                }

                // After the handshake lParam is a code: 1 to 8 selects request file Tn.txt and
                // reply file Rn.txt; 10 and 11 are control codes; any other value gets no reply.
                int iIndex = lParam.ToInt32();
                if (iIndex >= 1 && iIndex <= 8)
                {
                    string cmd = "";
                    string[] str = null;
                    // If the request file is missing, empty or unreadable, nothing is written and
                    // no acknowledgement is sent for this slot.
                    if (GetRequest(ref str, ref cmd, iIndex))
                    {
                        switch (cmd)
                        {
                            // Each case writes Rn.txt first and then sends the same code back, so
                            // the driver is told only after the reply file exists.
                            case "DL": { ExecLogin(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "DC": { ExecDC(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            // DX sends no slot acknowledgement; ExecDX instead writes DX.txt and
                            // signals the driver with lParam 0.
                            case "DX": { ExecDX(str, iIndex); break; }
                            case "XGMM": { ExecXGMM(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "KT": { ExecKT(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "HT": { ExecHT(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "BT": { ExecBT(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "XGTT": { ExecXGTT(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "YDDD": { ExecYDDD(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "DJZD": { ExecDJZD(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "TC": { ExecTC(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            case "ZDCX": { ExecZDCX(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                            // Any unrecognised command is echoed back unchanged by ExecYSC, so the
                            // driver still gets a reply for the slot.
                            default: { ExecYSC(str, iIndex); SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32()); break; }
                        }
                    }
                }
                else
                {
                    if (iIndex == 10)//驱动启动参数
                    {
                        // Code 10 handles the DL.txt operator file, then acknowledges with the
                        // same code.
                        ExecOperatorLogin();
                        SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32());
                    }

                    if (iIndex == 11)
                    {
                        // Code 11 is only acknowledged; no file is touched.
                        SendMessage(Wx_Handle, WM_H, 0, lParam.ToInt32());
                    }
                }

            }
            else { }
            return IntPtr.Zero;
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The user cache is filled before the driver starts, since ExecLogin looks users up in
            // it.
            cacheUserList();

            // sPath must be set before ExecBootWX, because wx.exe can send requests as soon as it
            // runs.
            sPath = AppDomain.CurrentDomain.BaseDirectory + "TXT\\";
            ExecBootWX();
        }

        private void ExecBootWX()
        {
            //首先，关闭wx.exe驱动程序;然后，再启动驱动程序
            closeProc("WX");

            string epth = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');

            ProcessStartInfo psi = new ProcessStartInfo();
            //wx.exe桌建程序的启动目录
            psi.FileName = epth + "\\wx.exe";

            if (System.IO.File.Exists(psi.FileName))
            {
                // This window's native handle is passed as the only command-line argument, in
                // decimal form.
                psi.Arguments = new System.Windows.Interop.WindowInteropHelper(this).Handle.ToString(); //wx.exe启动的dll句柄
                psi.WorkingDirectory = epth;  //wx.exe启动程序的目录
                System.Diagnostics.Process proc;
                // If the start throws, the user gets a message box and the whole process exits
                // with code 0; the same happens when wx.exe is not found.
                try { proc = System.Diagnostics.Process.Start(psi); }
                catch
                {
                    MessageBox.Show("驱动接口软件失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    Environment.Exit(0);
                }
            }
            else
            {
                MessageBox.Show("找不到接口软件WX.exe，请确认已正确安装！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Builds the login request from the request lines and replies with the first request line
        /// plus "1 " and the user's name on success, or "0 " and the error code and message on
        /// failure.
        /// </summary>
        private void ExecLogin(string[] str, int iIndex)
        {
            var loginbizcontent = Api.Common.GetLoginBizContent(str);
            string errcode, errmsg;
            string[] res = null;
            if (new login().get(loginbizcontent, out errcode, out errmsg))
            {
                // The name comes from the cached list matched on EpNo; if there is no match, the
                // reply is "1 " with an empty name.
                var user = Common.AllEpUserList.Where(o => o.EpNo == loginbizcontent.loginNo).FirstOrDefault();
                res = new string[] { str[0].Trim(), "1 " + (user != null ? user.EpName : "") };

                // On success the entered password is kept on the cached user object.
                if (user != null)
                    user.UserPwd = loginbizcontent.password;
            }
            else
            {
                res = new string[] { str[0].Trim(), string.Format("0 ERRCODE:{1},ERRORMSG:{0}", errcode, errmsg) };
            }

            this.SetFeedback(res, iIndex);
        }

        /// <summary>
        /// Turns a call request into a line in DX.txt. The prefix is characters 5 to 7 of the first
        /// request line, taken through Cut so short lines give an empty prefix, not an exception.
        /// </summary>
        private void ExecDX(string[] str, int iIndex)
        {
            string strfilepath = sPath + "DX.txt";
            FileStream fs = new FileStream(strfilepath, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            string line0 = Line(str, 0).Trim();
            string line1 = Line(str, 1).Trim();
            // A second line starting with "200" picks a fixed alert: characters 4 and 5 equal to
            // "01" (for example "200 01") give the first message, anything else gives the second.
            // Other lines are forwarded as written.
            if (Cut(line1, 0, 3) == "200")
            {
                if (Cut(line1, 4, 2) == "01")
                {
                    sw.WriteLine(Cut(line0, 5, 3) + " 005 请领班速来!!");
                }
                else
                {
                    sw.WriteLine(Cut(line0, 5, 3) + " 005 紧急,请老板速来!!");
                }
            }
            else
            {
                sw.WriteLine(Cut(line0, 5, 3) + " " + line1);
            }
            sw.Close();
            fs.Close();
            // lParam 0 tells the driver that DX.txt has new content; this is separate from the
            // per-slot acknowledgement.
            SendMessage(Wx_Handle, WM_H, 0, 0);
        }

        /// <summary>
        /// Runs the DC business class, then builds the reply from its lines with the first request
        /// line and a status text inserted at positions 0 and 1.
        /// </summary>
        private void ExecDC(string[] str, int iIndex)
        {
            string[] res = null;
            Api.orderDishes.orderDishesBizContent bizcontent;
            List<string> _res;
            DC d = new DC();
            if (d.Exec(str, out _res, out bizcontent))
            {
                // The checkbox only chooses which of two success texts goes in the reply; the
                // order is processed the same either way.
                if (checkBox1.IsChecked == true)
                {
                    _res.Insert(0, str[0].Trim());
                    _res.Insert(1, "点菜成功!");
                    res = _res.ToArray();
                }
                else
                {
                    _res.Insert(0, str[0].Trim());
                    _res.Insert(1, "点菜完成!");
                    res = _res.ToArray();
                }
            }
            else
            {
                _res.Insert(0, str[0].Trim());
                _res.Insert(1, "点菜失败!");
                res = _res.ToArray();
            }
            SetFeedback(res, iIndex);

            // Runs after the reply file is written. It passes the reply and request joined with
            // CRLF, plus the order content, to SetInfoKey under the content's infokey.
            d.SetInfoKey(bizcontent.infokey, string.Join("\r\n", _res), string.Join("\r\n", str), bizcontent);
        }

        /// <summary>
        /// Fallback reply: the request lines are written back unchanged to the reply file.
        /// </summary>
        private void ExecYSC(string[] str, int iIndex)
        {
            string[] res = str;
            SetFeedback(res, iIndex);
        }

        /// <summary>
        /// Reads DL.txt and, if it has at least one line, splits the first line into a 5-character
        /// operator ID and the trimmed rest, then rewrites the file to contain just "1".
        /// </summary>
        private void ExecOperatorLogin()
        {

            string strOperatorID = "";

            string strMaccode = "";

            try
            {

                string strfilepath = sPath + "DL.txt";

                if (!File.Exists(strfilepath))
                    return;

                // A first line shorter than five characters makes Substring throw; the empty catch
                // then leaves DL.txt unchanged.
                string[] aRsult = File.ReadAllLines(strfilepath.Trim(), Encoding.Default);

                if (aRsult.Length > 0)
                {

                    strOperatorID = aRsult[0].Substring(0, 5).Trim();

                    if (aRsult[0].Length > 5)

                        strMaccode = aRsult[0].Substring(5, aRsult[0].Length - 5).Trim();

                    else

                        strMaccode = "";

                    // FileMode.Create truncates, so the old content is fully replaced by the
                    // single line "1".
                    FileStream fs = new FileStream(strfilepath, FileMode.Create, FileAccess.Write);

                    StreamWriter sw = new StreamWriter(fs, Encoding.Default);

                    sw.WriteLine("1");

                    sw.Close();

                    fs.Close();

                }

            }

            catch { }
        }

        /// <summary>
        /// Loads Tn.txt for the slot into str and returns its first four characters, trimmed, as
        /// the command. For example, the line "KT  0012" gives "KT".
        /// </summary>
        private bool GetRequest(ref string[] str, ref string cmd, int iIndex)
        {
            try
            {
                string strfilepath = sPath + "T" + iIndex.ToString() + ".txt";
                if (!File.Exists(strfilepath)) return false;
                str = File.ReadAllLines(strfilepath.Trim(), Encoding.Default);
                if (str.Length > 0)
                {
                    // A first line shorter than four characters throws here; the catch turns that
                    // into false, so the slot gets no reply.
                    cmd = str[0].Substring(0, 4).Trim();
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Safe line access that returns "" for a null array, an index out of range or a null
        /// entry, so callers can pass the result straight to Cut.
        /// </summary>
        private static string Line(string[] lines, int index)
        {
            if (lines == null || index < 0 || index >= lines.Length || lines[index] == null)
                return "";
            return lines[index];
        }

        /// <summary>
        /// Substring that never runs past the end. Cut("ABCDEFG", 5, 3) gives "FG", and a start at
        /// or beyond the length gives "".
        /// </summary>
        private static string Cut(string s, int start, int length)
        {
            if (s == null || start >= s.Length)
                return "";
            return s.Substring(start, Math.Min(length, s.Length - start));
        }

        /// <summary>
        /// Writes each line to Rn.txt, replacing any earlier reply. An empty array writes nothing
        /// but still returns true, and any exception, for example a null array, returns false.
        /// </summary>
        private bool SetFeedback(string[] str, int iIndex)
        {
            try
            {
                int iLen = str.Length;
                if (iLen > 0)
                {
                    string strfilepath = sPath + "R" + iIndex.ToString() + ".txt";
                    FileStream fs = new FileStream(strfilepath, FileMode.Create, FileAccess.Write);
                    // Replies are written in gb2312, while requests are read with
                    // Encoding.Default.
                    StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding("gb2312"));
                    for (int i = 0; i < iLen; i++)
                        sw.WriteLine(str[i]);
                    sw.Close();
                    fs.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Password change: the reply line is "1 " or "0 " followed by the first eight characters
        /// of the second request line, trimmed.
        /// </summary>
        private void ExecXGMM(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new XGMM().Exec(str, out response))
                res = new string[] { str[0], "1 " + Cut(Line(str, 1), 0, 8).Trim() };
            else
                res = new string[] { str[0], "0 " + Cut(Line(str, 1), 0, 8).Trim() };
            SetFeedback(res, iIndex);
        }

        /// <summary>
        /// Table-open reply: the first four characters of line two are the table number. On failure
        /// the first line of the business response is added as a third reply line.
        /// </summary>
        private void ExecKT(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new KT().Exec(str, out response))
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + " 台开台正常" };
            else
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + " 台开台失败", response[0] };
            SetFeedback(res, iIndex);
        }

        private void ExecHT(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new HT().Exec(str, out response))
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + " 换台正常" };
            else
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + " 换台失败", response[0] };
            SetFeedback(res, iIndex);
        }

        /// <summary>
        /// Merge reply joins two table numbers taken from line two at characters 0 to 3 and 8 to
        /// 11. For example, "A01     B02" gives "A01+B02".
        /// </summary>
        private void ExecBT(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new BT().Exec(str, out response))
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + "+" + Cut(Line(str, 1), 8, 4).Trim() + " 并台成功" };
            else
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + "+" + Cut(Line(str, 1), 8, 4).Trim() + " 并台失败", response[0] };
            SetFeedback(res, iIndex);
        }

        private void ExecXGTT(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new XGTT().Exec(str, out response))
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + " 台修改台头成功" };
            else
                res = new string[] { str[0], Cut(Line(str, 1), 0, 4).Trim() + " 台修改台头失败", response[0] };
            SetFeedback(res, iIndex);
        }

        /// <summary>
        /// The business response is written as the reply whether Exec succeeds or not; TC, ZDCX and
        /// DJZD below follow the same pattern.
        /// </summary>
        private void ExecYDDD(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new YDDD().Exec(str, out response))
                res = response.ToArray();
            else
                res = response.ToArray();
            SetFeedback(res, iIndex);
        }

        private void ExecTC(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new TC().Exec(str, out response))
                res = response.ToArray();
            else
                res = response.ToArray();
            SetFeedback(res, iIndex);
        }

        private void ExecZDCX(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new ZDCX().Exec(str, out response))
                res = response.ToArray();
            else
                res = response.ToArray();
            SetFeedback(res, iIndex);
        }

        private void ExecDJZD(string[] str, int iIndex)
        {
            string[] res = str;
            List<string> response;
            if (new DJZD().Exec(str, out response))
                res = response.ToArray();
            else
                res = response.ToArray();
            SetFeedback(res, iIndex);
        }

        /// <summary>
        /// Shutdown is driven only when the handshake happened: message 16 goes to the driver
        /// window, then the application shuts down and the process exits. The two exit button
        /// handlers do the same.
        /// </summary>
        void MainWindow_Closed(object sender, EventArgs e)
        {
            if (Wx_Handle > 0)
            {
                SendMessage(Wx_Handle, 16, 0, 0);
                System.Windows.Application.Current.Shutdown();
                Environment.Exit(Environment.ExitCode);
            }
        }

        private void btnExit_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Wx_Handle > 0)
            {
                SendMessage(Wx_Handle, 16, 0, 0);
                System.Windows.Application.Current.Shutdown();
                Environment.Exit(Environment.ExitCode);
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            if (Wx_Handle > 0)
            {
                SendMessage(Wx_Handle, 16, 0, 0);
                System.Windows.Application.Current.Shutdown();
                Environment.Exit(Environment.ExitCode);
            }
        }

        /// <summary>
        /// Sends the control code 12 to the driver as a notification; no reply file is written
        /// here. The click handler below does the same.
        /// </summary>
        private void btnDown_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Wx_Handle > 0)
            {
                SendMessage(Wx_Handle, WM_H, 0, 12);
            }
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (Wx_Handle > 0)
            {
                SendMessage(Wx_Handle, WM_H, 0, 12);
            }
        }

        /// <summary>
        /// Writes a manual message to DX.txt as sender number, receiver number and text, then
        /// signals the driver with lParam 0.
        /// </summary>
        private void btnFSDX_Click(object sender, RoutedEventArgs e)
        {
            string strfilepath = sPath + "DX.txt";
            FileStream fs = new FileStream(strfilepath, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            // Both number boxes must hold at least three characters after trimming, because
            // Substring(0, 3) throws otherwise.
            sw.WriteLine(txtFSNo.Text.Trim().Substring(0, 3) + " " + txtJSNo.Text.Trim().Substring(0, 3) + " " + txtFSNR.Text.Trim());
            sw.Close();
            fs.Close();
            SendMessage(Wx_Handle, WM_H, 0, 0);
        }

        /// <summary>
        /// Returns true if any process had the given name. For each match it first asks the main
        /// window to close and kills the process only when that request cannot be sent.
        /// </summary>
        private bool closeProc(String ProcName)
        {
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();//获取进程数组;
            String strProName = "";
            bool closedAny = false;
            ArrayList al = new ArrayList();
            foreach (Process ps in processes)
            {
                strProName = ps.ProcessName;  //获取进程名字;
                al.Add(strProName);
                if (strProName == ProcName) //用来判断项目启动的时候关闭已经启动的进程;
                {
                    if (!ps.CloseMainWindow())//调用方法关闭进程;
                        ps.Kill();
                    closedAny = true;
                }
            }
            return closedAny;
        }

        private void cacheUserList()
        {
            // A non-empty cache is kept as is, and in that case the dish list is not reloaded
            // either.
            if (Common.AllEpUserList != null && Common.AllEpUserList.Count > 0)
                return;
            string data, errorCode;
            // Fetched users are copied into AllEpUserListItem entries that also carry a hashed
            // EpNo.
            List<getUserlist.UserListItem> result = new getUserlist().get(out data, out errorCode);
            List<AllEpUserListItem> epUserList = new List<AllEpUserListItem>();
            foreach (var o in result)
                epUserList.Add(new AllEpUserListItem
                {
                    EpName = o.epname,
                    EpNo = o.epno,
                    HashEpNo = Common.HashEpNo(o.epno),
                    EpId = o.epid
                });
            // The user list is stored before the dish list is loaded.
            Common.AllEpUserList = epUserList;
            Common.AllDishesList = Common.GetAllDishesList();
        }


        /// <summary>
        /// Writes content to sPath plus the name plus ".txt" using Common.ENCODING. Empty content
        /// writes nothing and returns true; an exception, such as null content, returns false.
        /// </summary>
        private bool CreateTxtFile(string fileName, string fileContent)
        {
            try
            {
                int iLen = fileContent.Length;
                if (iLen > 0)
                {
                    string strfilepath = sPath + fileName + ".txt";
                    FileStream fs = new FileStream(strfilepath, FileMode.OpenOrCreate, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs, Common.ENCODING);
                    sw.Write(fileContent);
                    sw.Close();
                    fs.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The four out values from CreateDishesFileContent are discarded; only the returned
        /// content is written.
        /// </summary>
        private bool CreateDishes()
        {
            var fileContent = new getMenu().CreateDishesFileContent(out _, out _, out _, out _);
            return CreateTxtFile("菜品表", fileContent);
        }

        private bool CreateDishesCategory()
        {
            string error;
            var fileContent = new getMenuCategory().CreateDishesCategoryFileContent(out error);
            return CreateTxtFile("菜品类别表", fileContent);
        }

        private bool CreateTables()
        {
            string error;
            var fileContent = new getTableByBlid().CreateTablesFileContent(out error, out _);
            return CreateTxtFile("包房名称表", fileContent);
        }

        /// <summary>
        /// Unlike the other generators, this one checks the error text: the file is written only
        /// when it is empty, and otherwise a modal MessageWindow shows the error and false is
        /// returned.
        /// </summary>
        private bool CreateKHYQ()
        {
            string error;
            var fileContent = new getByDntype().GetCustomersRequirementFileContent(out error);

            if (error.Length == 0)
                return CreateTxtFile("客户要求表", fileContent);
            else
            {
                var win = new MessageWindow("生成客户要求表失败", error, 14);
                win.ShowDialog();
                return false;
            }
        }

        private bool CreateTCLY()
        {
            string error;
            var fileContent = new getByDntype().GetFoodBackReasonFileContent(out error);
            return CreateTxtFile("退菜理由表", fileContent);
        }



        /// <summary>
        /// Regenerates the five lookup files in a fixed order. Their results are not checked, so
        /// this always returns true even if some files were not written.
        /// </summary>
        private bool DownLoadFiles()
        {
            CreateDishes();
            CreateDishesCategory();
            CreateTables();
            CreateKHYQ();
            CreateTCLY();

            return true;
        }

        /// <summary>
        /// Manual trigger for the file regeneration. It shows "OK" once all five generators have
        /// run, whatever they returned.
        /// </summary>
        private void btnCreateDishes_Click(object sender, RoutedEventArgs e)
        {
            DownLoadFiles();
            MessageBox.Show("OK");
        }
    }
}
