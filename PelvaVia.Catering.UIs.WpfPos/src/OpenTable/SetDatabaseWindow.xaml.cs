/*
 * A WPF dialog where an employee enters a badge number and password, by keyboard or the on-screen
 * keypad, to authorize one of four database operations: backup, restore, clear or script
 * execution. Each operation button passes a function code from 1 to 4 to
 * SetDatabaseFunctionalMsgWinOpen. Restore first asks TableService for the latest backup date and
 * stops if none comes back. The shared method checks the inputs and calls the accredit service
 * twice, with accreditType 1 and then 2. Only when both calls succeed does it open the
 * confirmation window and close this one. Failures appear as toasts and exceptions are logged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service.Accredit;
using TextBox = System.Windows.Controls.TextBox;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// SetDatabaseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetDatabaseWindow : Window
    {
        /// <summary>
        /// Synthesizes key presses for the focused PasswordBox, which has no caret position or text
        /// substring the keypad handler could edit directly, unlike the badge TextBox.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int keybd_event(Keys bVk, byte bScan, int dwFlags, int dwExtralnfo);
        /// <summary>
        /// Text box the keypad edits; set when the badge box gets focus and defaulted to the badge
        /// box by the keypad handler if still null.
        /// </summary>
        private TextBox tbname = null;


        /// <summary>
        /// Request objects are kept as fields only so Window_Unloaded can release them.
        /// </summary>
        private databaseClass databaseCls = null;
        private AuthorizationRequestsClass AuthorizationRequestsCls = null;

        public SetDatabaseWindow()
        {
            InitializeComponent();
            // Starts input on the badge number so keypad presses land there first.
            this.authorizationNo.Focus();
        }


        /// <summary>
        /// Setting DialogResult throws in WPF when the window was not opened with ShowDialog, so
        /// the catch still closes the window after logging.
        /// </summary>
        private void gdClse_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                WriteLog("gdClse_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                this.Close();
            }
        }


        //工牌号码获得焦点
        private void authorizationNo_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = authorizationNo;
            (sender as TextBox).SelectAll();
        }

        //工牌号码已更改时发生
        private void authorizationNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Blank or whitespace text is not checked; a non-numeric entry only raises a toast and
            // the text stays as typed.
            if(!string.IsNullOrEmpty(authorizationNo.Text.Trim()) && !PelvaVia.Catering.Commons.Patterns.IsNumber(authorizationNo.Text.ToString().Trim()))//验证员工号码
            {
                Toast.makeText(this.grd, System.Windows.Application.Current.TryFindResource("str_TheenteredEmployeeNOisnotinthecorrectformat").ToString()).show();//输入的员工号不是正确的格式
                return;
            }
        }


        //工牌密码获得焦点
        private void authorizationPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }


        #region 数据库备份
        //数据库备份
        private void BackupsDatabase_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Backup needs no backup date, so an empty string is passed.
            SetDatabaseFunctionalMsgWinOpen(1, "");
        }
        #endregion

        #region 数据库还原
        //数据库还原
        private void RestoreDatabase_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Before authorization, the restore flow asks the table service for backup
                // information, sending the logged-in employee with request type 2 and type 1.
                databaseCls = new databaseClass();
                databaseCls.epno = Public.LoginNo;
                databaseCls.requesttype = 2;
                databaseCls.type = 1;

                string code = "";
                string msg = "";
                TableService tableService = new TableService();

                // A null result leaves code empty, so the else branch shows an empty message.
                DatabaseOperation operation = tableService.GetDatabaseOperation(databaseCls, true);
                if (operation != null)
                {
                    code = operation.code;
                    msg = operation.msg;
                }
                if (code == "0")
                {
                    string latestdate = operation.latestdate;

                    // A missing or empty latestdate means there is no backup, so authorization is
                    // never requested.
                    if (latestdate != "" && latestdate != null)
                    {
                        // The backup date is carried through to the confirmation window.
                        SetDatabaseFunctionalMsgWinOpen(2, latestdate);
                    }
                    else
                    {
                        Toast.makeText(this.grd, System.Windows.Application.Current.TryFindResource("str_Nobackupfilescannotberestored").ToString()).show();//备份文件不存在，无法还原！

                    }
                }
                else
                {
                    Toast.makeText(this.grd, msg).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("RestoreDatabase_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 数据库清空
        //数据库清空
        private void ClerDatabase_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Clear uses function code 3 and no date.
            SetDatabaseFunctionalMsgWinOpen(3, "");
        }
        #endregion

        #region 数据库脚本执行
        /// <summary>
        /// 数据库脚本执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScriptExe_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Script execution uses function code 4 and no date.
            SetDatabaseFunctionalMsgWinOpen(4, "");
        }
        #endregion


        #region 数据库操作功能确认窗口打开

        /// <summary>
        /// 数据库操作功能确认窗口打开
        /// </summary>
        private void SetDatabaseFunctionalMsgWinOpen(int FunctionType, string latestdates)
        {
            // Shared by all four buttons. The employee number is checked before the password, and
            // focus moves to whichever field is empty. The function code selects the privilege
            // name sent for authorization.
            try
            {
                if (String.IsNullOrEmpty(this.authorizationNo.Text.ToString()))
                {
                    Toast.makeText(this.grd, System.Windows.Application.Current.TryFindResource("str_PleaseenterEmployeeNO").ToString()).show();//请输入员工号
                    this.authorizationNo.Focus();
                    return;
                }
                else if (String.IsNullOrEmpty(this.authorizationPwd.Password.ToString()))
                {
                    Toast.makeText(this.grd, System.Windows.Application.Current.TryFindResource("str_Pleaseenterpassword").ToString()).show();//请输入密码
                    this.authorizationPwd.Focus();
                    return;
                }

                AuthorizationRequestsCls = new AuthorizationRequestsClass();

                AuthorizationRequestsCls.accreditCardNo = "";
                // The badge number and password typed here are sent as the authorizer, while epno
                // carries the logged-in user.
                AuthorizationRequestsCls.accreditNo = this.authorizationNo.Text;
                AuthorizationRequestsCls.accreditPwd = this.authorizationPwd.Password;
                AuthorizationRequestsCls.billdetailedid = "";
                AuthorizationRequestsCls.tableno = "";
                AuthorizationRequestsCls.epno = Public.LoginNo;
                // A code outside 1 to 4 leaves pvno as the object created it, yet the request is
                // still sent.
                switch (FunctionType)
                {
                    case 1:
                        AuthorizationRequestsCls.pvno = "databasebackup";
                        break;
                    case 2:
                        AuthorizationRequestsCls.pvno = "databaserestore";
                        break;
                    case 3:
                        AuthorizationRequestsCls.pvno = "databaseclean";
                        break;
                    case 4:
                        AuthorizationRequestsCls.pvno = "takescript";
                        break;

                }

                AuthorizationRequestsCls.type = 0;
                AuthorizationRequestsCls.accreditType = 1;
                AuthorizationRequestsCls.billType = 0;
                AuthorizationRequestsCls.dsid = -1;

                string code = "";
                string msg = "";

                // First authorization round with accreditType 1; on failure its message is shown
                // and nothing opens.
                if (!Accredit(AuthorizationRequestsCls, out code, out msg))
                {
                    Toast.makeText(this.grd, msg).show();
                    return;
                }

                // The same request object is reused for the second round, with only accreditType
                // changed to 2.
                AuthorizationRequestsCls.accreditType = 2;

                if (Accredit(AuthorizationRequestsCls, out code, out msg))
                {
                    SetDatabaseFunctionalMsgWindow SetDatabaseFunctional = new SetDatabaseFunctionalMsgWindow(FunctionType, latestdates);
                    // Owned by this window's owner, not this window, because this window closes
                    // right after the confirmation dialog returns.
                    SetDatabaseFunctional.Owner = this.Owner;
                    SetDatabaseFunctional.ShowInTaskbar = false;
                    SetDatabaseFunctional.Background.Opacity = 0.7;
                    // ShowDialog blocks until the confirmation window closes; this window then
                    // closes whatever the user chose there.
                    SetDatabaseFunctional.ShowDialog();
                    this.Close();
                }
                else
                {
                    Toast.makeText(this.grd, msg).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("SetDatabaseFunctionalMsgWinOpen出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion


        #region 调用授权
        /// <summary>
        /// Success means the service returned code "0". A null result leaves code and msg empty, so
        /// the method returns false with an empty message.
        /// </summary>
        private bool Accredit(AuthorizationRequestsClass req, out string code, out string msg)
        {
            code = "";
            msg = "";
            AccreditService accreditService = new AccreditService();

            PelvaVia.Catering.Models.Returns.AccreditReturns operation = accreditService.GetAccredit(req, true);

            if (operation != null)
            {
                code = operation.code;
                msg = operation.msg;
            }
            return (code == "0" && code == "0");
        }
        #endregion



        /// <summary>
        /// Routes on-screen keypad presses to whichever field has focus. If neither field is
        /// focused, the press is dropped.
        /// </summary>
        private void calculator1_NumClick(object sender, PelvaVia.Catering.WpfControls.CalculatorArgs e)
        {
            //判断是否为null
            if (tbname == null)
            {
                tbname = authorizationNo;
            }
            int i;
            string num = e.Num;
            // Keys with no text are ignored before the key type is examined.
            if (string.IsNullOrEmpty(num))
            {
                return;
            }
            CalculatorKeyType PosInputer_KeyType = e.KeyType;



            switch (PosInputer_KeyType)
            {
                case CalculatorKeyType.Num://小键盘输入
                case CalculatorKeyType.Point:

                    //员工号获得焦点//笔记本触摸屏光标不会在最后位置
                    if (this.authorizationNo.IsFocused == true)
                    {
                        // The typed key replaces the current selection at the caret. For example,
                        // with "123", the caret at 1 and key "00", the text becomes "10023" and
                        // the caret moves to 3.
                        i = tbname.SelectionStart;
                        tbname.Text = tbname.Text.Substring(0, i) + num + tbname.Text.Substring(i + tbname.SelectedText.Length);
                        // Only "00" inserts two characters; every other key moves the caret by
                        // one.
                        if (num == "00")
                        {
                            i = i + 2;
                        }
                        else
                        {
                            i = i + 1;
                        }

                        // Refocusing before Select puts the caret back after touch input, which
                        // otherwise may not leave it at the insertion point.
                        tbname.Focus();
                        tbname.Select(i, 0);
                    }
                    //密码获得焦点
                    else if (this.authorizationPwd.IsFocused == true)
                    {
                        // Digits go to the PasswordBox as key-down events, letting the box insert
                        // them at its own caret.
                        switch (e.Num)
                        {
                            case "1":
                                keybd_event(Keys.D1, 0, 0, 0);
                                break;

                            case "2":
                                keybd_event(Keys.D2, 0, 0, 0);
                                break;

                            case "3":
                                keybd_event(Keys.D3, 0, 0, 0);
                                break;

                            case "4":
                                keybd_event(Keys.D4, 0, 0, 0);
                                break;

                            case "5":
                                keybd_event(Keys.D5, 0, 0, 0);
                                break;

                            case "6":
                                keybd_event(Keys.D6, 0, 0, 0);
                                break;

                            case "7":
                                keybd_event(Keys.D7, 0, 0, 0);
                                break;

                            case "8":
                                keybd_event(Keys.D8, 0, 0, 0);
                                break;

                            case "9":
                                keybd_event(Keys.D9, 0, 0, 0);
                                break;

                            case "0":
                                keybd_event(Keys.D0, 0, 0, 0);
                                break;
                            // For "00", the press is sent twice with a key-up (flag 2) after each
                            // one, so two separate zeros are produced.
                            case "00":
                                keybd_event(Keys.D0, 0, 0, 0);
                                keybd_event(Keys.D0, 0, 2, 0);
                                keybd_event(Keys.D0, 0, 0, 0);
                                keybd_event(Keys.D0, 0, 2, 0);
                                break;
                        }
                    }


                    break;

                case CalculatorKeyType.Delete://退格

                //员工号获得焦点
                if (this.authorizationNo.IsFocused == true)
                    {
                        // With a selection, j equals the selection start and the whole selection
                        // is removed. Without one, the character before the caret goes. For
                        // example, "1234" with the caret at 2 becomes "134" with the caret at 1.
                        // At position 0 with no selection, nothing changes.
                        i = tbname.SelectionStart;
                        int j = tbname.SelectedText.Length > 0 ? i : i - 1;
                        if (i != 0 || tbname.SelectedText.Length > 0)
                        {
                            tbname.Text = tbname.Text.Substring(0, j) + tbname.Text.Substring(i + tbname.SelectedText.Length);
                            tbname.Focus();
                            tbname.Select(j, 0);
                        }
                    }
                    //密码获得焦点
                    else if (this.authorizationPwd.IsFocused == true)
                    {
                        // The PasswordBox receives a Back key press so it deletes at its own
                        // caret.
                        keybd_event(Keys.Back, 0, 0, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Any exception from the logging call is swallowed, so the catch blocks that call this
        /// method cannot fail a second time.
        /// </summary>
        private void WriteLog(string content)
        {
            try
            {
                // Entries are tagged with the localized database-operation interface name looked
                // up from application resources.
                Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Databaseoperationinterface").ToString(), content);//数据库操作接口
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Clears the request fields and the named XAML elements when the window unloads, logging
        /// rather than raising any error.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                tbname = null;
                databaseCls = null;
                AuthorizationRequestsCls = null;
                 lbl1= null;
                 clse= null;
                 label1= null;
                 authorizationNo= null;
                 label2= null;
                 authorizationPwd= null;
                 calculator1= null;
                 BackupsDatabase= null;
                 RestoreDatabase= null;
                 ClerDatabase= null;
                 ScriptExe= null;
                 lbl3= null;
                 txtb1= null;
            }
            catch (Exception ex)
            {
                WriteLog("Window_Unloaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 员工号码触屏事件
        /// </summary>
        private void AuthorizationNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Moves focus to the password box on touch, and any exception thrown while doing so is
        /// ignored.
        /// </summary>
        private void AuthorizationPwd_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                (sender as PasswordBox).Focus();
            }
            catch (Exception ex)
            { }
        }
    }
}
