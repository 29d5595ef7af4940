/*
 * A password-change dialog that checks the employee number and passwords, sends them to the
 * operate service and shows the server's message. If the change succeeds while a user is logged
 * in, it releases the table held by the owning window and returns to login. The public fields msg
 * and code hold the outcome; code stays "-9" until a request overwrites it. The focus handlers tag
 * each input's Uid according to the keyboard mode, and the touch handlers move focus to the
 * touched box.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// ChangePwdWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePwdWindow : Window
    {
        /// <summary>
        /// Holds the message from the last change request, or the localized retry text when the
        /// code is "-9".
        /// </summary>
        public string msg;
        /// <summary>
        /// 返回状态 0成功 -9失败
        /// </summary>
        public string code = "-9";
        public ChangePwdWindow()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // The dialog has a fixed size and spans the full width of the primary screen.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
        }

        /// <summary>
        /// 修改密码验证
        /// </summary>
        private bool ValidateChgNull()
        {
            // Returns true only when the employee number, old password and new password are not
            // blank and the confirmation equals the new password exactly. Otherwise it shows a
            // toast for the first failed check in order. For example, if both the employee number
            // and the old password are blank, only the employee-number toast appears.
            bool isEnd = false;
            if (!string.IsNullOrWhiteSpace(txt_epno.Text)
                && !string.IsNullOrWhiteSpace(pb_oldPwd.Password)
                && !string.IsNullOrWhiteSpace(pb_newPwd.Password)
                && pb_reNewPwd.Password.ToString() == pb_newPwd.Password.ToString())
            {
                isEnd = true;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(txt_epno.Text))
                {
                    Toast.makeText(st_changePwd, Application.Current.TryFindResource("str_TheEmployeeNOcannotbeempty").ToString()).show();
                    isEnd = false;
                }
                else if (string.IsNullOrWhiteSpace(pb_oldPwd.Password))
                {
                    Toast.makeText(st_changePwd, Application.Current.TryFindResource("str_Theoriginalpasswordcannotbeempty").ToString()).show();
                    isEnd = false;
                }
                else if (string.IsNullOrWhiteSpace(pb_newPwd.Password))
                {
                    Toast.makeText(st_changePwd, Application.Current.TryFindResource("str_Thenewpasswordcannotbeempty").ToString()).show();
                    isEnd = false;
                }
                else if (string.IsNullOrWhiteSpace(pb_reNewPwd.Password) ||
                    pb_reNewPwd.Password.ToString() != pb_newPwd.Password.ToString())
                {
                    Toast.makeText(st_changePwd, Application.Current.TryFindResource("str_Thetwicepasswordinputisinconsistent").ToString()).show();
                    isEnd = false;
                }
                else
                {
                    isEnd = false;
                }
            }
            return isEnd;

        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (ValidateChgNull())
            {
                String epno = this.txt_epno.Text;//员工号
                // The new password is read from the confirmation box, which validation has already
                // required to equal pb_newPwd.
                String pwd = this.pb_reNewPwd.Password;//新密码
                String oldPwd = this.pb_oldPwd.Password;//原密码

                ChangePwdRequest changePwdRequest = new ChangePwdRequest();
                changePwdRequest.epno = epno;
                changePwdRequest.pwd = pwd;
                changePwdRequest.oldPwd = oldPwd;
                // The bool returned by ChangePwd is ignored, and the outcome is taken from the
                // code out-value.
                ChangePwd(changePwdRequest, out msg, out code);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Only "-9" swaps in the localized retry text. Any other non-zero code shows
                    // the server's own message.
                    if (code == "-9")
                    {
                        msg = Application.Current.TryFindResource("str_Pleasetryagainlater").ToString(); ;
                    }
                    MsgBox msg1 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                    msg1.Owner = this;
                    msg1.ShowInTaskbar = false;
                    // The follow-up runs only when the message box returns true.
                    if (msg1.ShowDialog().Value)
                    {
                        // The dialog logs out only when the change succeeded (code "0") and
                        // LoginNo is non-empty. In every other case it just closes.
                        if (Commons.Public.LoginNo != null && Commons.Public.LoginNo != "")
                        {
                            if (!string.IsNullOrEmpty(code) && code == "0")
                            {
                                // Passing null event args works because the handler checks e
                                // before marking it handled.
                                BtnCancel_Click(null, null);
                                Exit();
                                return;
                            }
                        }
                        BtnCancel_Click(null, null);
                    }
                }));
            }
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="pwdRequest">修改密码请求</param>
        /// <param name="msg">消息值</param>
        /// <param name="code">返回状态</param>
        private bool ChangePwd(ChangePwdRequest pwdRequest, out string msg, out string code)
        {
            // Copies msg and code from the service response and returns true only for code "0".
            var resMoldel = new OperateService().GetChangePwdService(pwdRequest);
            msg = resMoldel.msg;
            //0成功 -9失败
            code = resMoldel.code;
            if (code == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void txt_epno_GotFocus(object sender, RoutedEventArgs e)
        {

            // Every GotFocus handler follows the same rule: Uid is "0" under the full keyboard and
            // "1" otherwise.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                this.txt_epno.Uid = "0";
            }
            else
            {
                this.txt_epno.Uid = "1";
            }
        }

        private void pb_oldPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                this.pb_oldPwd.Uid = "0";
            }
            else
            {
                this.pb_oldPwd.Uid = "1";
            }
        }

        private void pb_newPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                this.pb_newPwd.Uid = "0";
            }
            else
            {
                this.pb_newPwd.Uid = "1";
            }
        }

        private void pb_reNewPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Commons.Public.isFullKeyboard)
            {
                this.pb_reNewPwd.Uid = "0";
            }
            else
            {
                this.pb_reNewPwd.Uid = "1";
            }
        }

        private void Exit()
        {
            // Chooses the table to release from the owner's Name, compared case-insensitively:
            // "DishesOrder" means a DishesWindow, "PreKnot" a PreviewBillWindow, and
            // "SettleAccounts" a SettleAccountsMain.
            Window own = this.Owner;
            if (own.Name.ToLower() == ("DishesOrder").ToLower())
            {
                DishesWindow dw = own as DishesWindow;
                // If the order grid still holds dishes that have not been placed, the user is
                // asked what to do. Only an explicit false discards them, by clearing the batch
                // remark, resetting the counter label to "0 / 0.00" and emptying the grid. True or
                // a null result places the order instead.
                if (dw.gdOrder != null && dw.gdOrder.Children.Count > 0)
                {
                    MsgBoxBill h = new MsgBoxBill(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Youhaveoptionwhichhasnotplacedanorder").ToString(), MsgBoxButton.OkAndCancel);
                    h.ShowInTaskbar = false;
                    h.Owner = own;
                    h.ShowDialog();
                    if (h.DialogResult == false)
                    {
                        dw.ClsBatchremarkZheng();
                        dw.lblCpCou.Content = "0 / 0.00";
                        dw.gdOrder.Children.Clear();
                    }
                    else
                    {
                        dw.placeOrder_Click(null, null);
                    }
                }
                // The table number comes from the Tag of lblFtNo. In every branch the table is
                // released with useflag 0 and an empty group and computer name.
                BillTableUsing(dw.lblFtNo.Tag.ToString(), "", Commons.Public.LoginNo, "", 0);
            }
            else if (own.Name.ToLower() == ("PreKnot").ToLower())
            {
                PreviewBillWindow p = own as PreviewBillWindow;
                BillTableUsing(p.tableNo, "", Commons.Public.LoginNo, "", 0);
            }
            else if (own.Name.ToLower() == ("SettleAccounts").ToLower())
            {
                SettleAccountsMain s = own as SettleAccountsMain;
                BillTableUsing(s.TableNo, "", Commons.Public.LoginNo, "", 0);
            }
            // The return to login happens whatever the owner's name is, even when no branch
            // matched.
            Global.BackToLogin(false);




        }
        /// <summary>
        /// 修改账台占用状态
        /// </summary>
        /// <param name="tableno">账台号</param>
        /// <param name="group">分组</param>
        /// <param name="useepno">当前使用员工</param>
        /// <param name="computername">当前使用账台名</param>
        /// <param name="useflag">使用状态</param>
        /// <returns></returns>
        private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
        {
            // Sends the table-usage change together with this machine's IPv4 address. It returns
            // true only for code "0"; otherwise it shows a message box owned by this window's
            // owner and returns false.
            BillTableUsingRequestsClass requestModel = new BillTableUsingRequestsClass
            {
                tableno = tableno,
                group = group,
                useepno = useepno,
                computername = computername,
                useflag = useflag,
                computerip = Commons.Public.LocalIpV4HostIP
            };
            var resMoldel = new TableService().SetUseTable(requestModel);
            if (resMoldel == null)
            {
                MsgBox msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), resMoldel?.msg, MsgBoxButton.OK);
                msg.Owner = this.Owner;
                msg.ShowInTaskbar = false;
                msg.ShowDialog();
                return false;
            }
            else
            {
                if (resMoldel.code == "0")
                {

                    //返回正确
                    return true;
                }
                else
                {
                    MsgBox msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), resMoldel?.msg, MsgBoxButton.OK);
                    msg.Owner = this.Owner;
                    msg.ShowInTaskbar = false;
                    msg.ShowDialog();
                    //返回错误
                    return false;
                }
            }
        }
        /// <summary>
        /// 递归找window
        /// </summary>
        /// <param name="e">FrameworkElement</param>
        /// <param name="w">返回Window</param>
        private void FindWindow(FrameworkElement e, out Window w)
        {
            // An element with no Parent yields null. Otherwise the method walks up Parent links
            // until the element or its parent is a Window.
            w = null;
            if (e.Parent == null)
            {
                return;
            }

            if (e is Window)
            {
                w = e as Window;
                return;
            }
            if (e.Parent is Window)
            {
                w = e.Parent as Window;
                return;
            }
            FindWindow(e.Parent as FrameworkElement, out w);
        }

        private void Txt_epno_TouchDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Touching the box gives it focus, and any exception from the cast or the focus call
            // is swallowed.
            try
            {
                ((TextBox)sender).Focus();
            }
            catch (Exception)
            {


            }
        }

        private void Pb_oldPwd_TouchDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Works like the employee-number handler, but for the old-password box.
            try
            {
                ((PasswordBox)sender).Focus();
            }
            catch (Exception)
            {


            }
        }
    }
}
