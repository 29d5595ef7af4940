/*
 * Runs a cash-drawer window that lets a till open the cash box or record a withdrawal of a large
 * sum, both gated behind a two-person check by an operator and an authorizer. The check runs in
 * one of two modes, chosen at load or by tab: typed employee numbers and passwords (usetype 0), or
 * card swipes and fingerprints (usetype 1), which stepflag walks through as step 1 and then step
 * 2. Every path ends in Accredit. When it succeeds, the window switches to amount entry and fills
 * the payment-method pager built by LoadPayMent. The Tag of BtnRaiseBills and BtnOpanCash starts
 * as "1" and is flipped to 0 after verification, and it decides whether a click verifies, opens
 * the box, records the withdrawal or closes the window.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Accredit;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using ElectronicEquipment.Fingerprint;
using System.Windows.Input;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models.Fingerprint;
using Bitmap = System.Drawing.Bitmap;
using Keys = System.Windows.Forms.Keys;


namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// RaiseBills.xaml 的交互逻辑
    /// </summary>
    public partial class RaiseBills : Window
    {

        /// <summary>
        /// The input that most recently got focus through Pwd_GotFocus or Txt_GotFocus. The
        /// on-screen keypad types into it only while it still holds focus. It stays null until one
        /// of those handlers has run.
        /// </summary>
        private UIElement Pwd;
        /// <summary>
        /// Payment methods with pmtype 1, reloaded by every LoadPayMent call. GetPayMentID falls
        /// back to its first entry when the pager holds at most one child.
        /// </summary>
        private List<payment> pmList = new List<payment>();
        /// <summary>
        /// 用户验证(操作或授权员工信息)
        /// </summary>
        UserValidateReturn empUser = new UserValidateReturn();

        /// <summary>
        /// 用户验证(操作或授权员工信息)
        /// </summary>
        UserValidateReturn grantUser = new UserValidateReturn();

        /// <summary>
        /// 0 for typed numbers and passwords, 1 for card or fingerprint verification. It is set by
        /// Window_Loaded and the two mode tabs, and read by both action buttons and the fingerprint
        /// callback.
        /// </summary>
        private int usetype;
        /// <summary>
        /// index is the zero-based page of the payment pager and pageCount the number of four-item
        /// pages. rbnPayMent_Click wraps index back to 0 after the last page.
        /// </summary>
        private int index = 0,pageCount;
        private OperateService operateService = new OperateService();

        /// <summary>
        /// Used only by Accredit, which sends each authorization check through GetAccredit.
        /// </summary>
        private AccreditService accreditService = new AccreditService();
        /// <summary>
        /// A scratch reference reused for every radio button LoadPayMent creates. After the loop it
        /// points at the last button built.
        /// </summary>
        private RadioButton rbnPayMent;

        /// <summary>
        /// 授权请求类
        /// </summary>
        AuthorizationRequestsClass AuthorizationRequestsCls;

        #region 模拟键盘点击
        /// <summary>
        /// 模拟 键盘点击
        /// </summary>
        /// <param name="bVk"></param>
        /// <param name="bScan"></param>
        /// <param name="dwFlags"></param>
        /// <param name="dwExtralnfo"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        private static extern int keybd_event(
            Keys bVk, //虚拟键值 ESC键对应的是27
            byte bScan, // 0             
            int dwFlags,   // 0             
            int dwExtralnfo// 0 

            );

        #endregion
        /// <summary>
        /// 1为指纹操作，2为指纹授权员工
        /// </summary>
        private int stepflag;

        /// <summary>
        /// Time of the previous non-Enter key in the swipe box. Txt_Swipecard_KeyDown compares
        /// against it to tell a fast card-reader burst from slow typing.
        /// </summary>
        private DateTime dtLastInputTime;

        /// <summary>
        /// Operator number found by fingerprint. When it is set, empUser.epno is blanked, and the
        /// cash-box, withdrawal and authorization requests pick whichever of the two is non-empty.
        /// A successful card swipe in step 1 clears it again.
        /// </summary>
        private string fpEpno;

        /// <summary>
        /// Sizes the window to the full primary-screen width with resizing turned off. Focus is
        /// first asked for txtZtCode and then moved to txtUserNo once the content has rendered, so
        /// typing lands in the operator number box when the window opens.
        /// </summary>
        public RaiseBills()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Closed += RaiseBills_Closed;
            txtZtCode.Focus();
            this.ContentRendered += (s, e) =>
            {
                txtUserNo.Focus();
            };
        }

        /// <summary>
        /// Detaches this window from the shared FingerprintService.Instance, the counterpart of the
        /// subscription in Window_Loaded; without it the service's event would keep holding and
        /// calling into the closed window. The handler then drops the named control references, and
        /// any exception during this cleanup is swallowed.
        /// </summary>
        private void RaiseBills_Closed(object sender, System.EventArgs e)
        {
            try
            {
                FingerprintService.Instance.doWorkEvent -= Instance_doWorkEvent;
                //注销事件
                txtAccreditNo = null;
                txtbQtBz = null;
                txtbQtBzx = null;
                txtZtCode = null;
                txtUserNo = null;
                pwbAccreditPwd = null;
                pwbUserPwd = null;
                Pwd = null;
                ImgClose = null;
                FormTitleName = null;
                GrdMsgShow = null;
                GrdQDC = null;
                calculator1 = null;
                lbl1 = null;
                lbl2 = null;
                lbl3 = null;
                lbl4 = null;
                SpValidatePWD = null;
                BtnOpanCash = null;
                BtnRaiseBills = null;
                btnStepSwipecard = null;
                btnRetry = null;
                lblStepInfo = null;
                lblFailurInfo = null;
                lblSuccess = null;
                lblUserInfo = null;
                lbl_swipecard = null;
                lbl_useno = null;
                SpValidateFailur = null;
                SpUserValidate = null;
                SpValidateSuccess = null;
                calcash = null;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 显示弹出框
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private bool ShowMessageWindow(string title, string content)
        {
            // A null or empty title falls back to the str_Systemnote resource. The dialog is a
            // maximized, borderless window owned by this one, and its black background at 70%
            // opacity acts as a shade over the whole screen.
            MessageWindow messageWindow = new MessageWindow(string.IsNullOrEmpty(title) ? Application.Current.TryFindResource("str_Systemnote").ToString() : title, content)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,//居中显示
                Background = (Brush)new BrushConverter().ConvertFromString("#000000"),//遮挡层颜色
                WindowStyle = WindowStyle.None,//窗口样式为无  
                AllowsTransparency = true,//设置窗口是否支持透明 
                WindowState = WindowState.Maximized,
                //设置父子窗体及任务栏是否显示 
                Owner = this,
                ShowInTaskbar = false
            };
            messageWindow.Background.Opacity = 0.7;//遮挡层透明度
            return (bool)messageWindow.ShowDialog();
        }

        /// <summary>
        /// 显示弹出框
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private bool ShowMessageWindow(string content)
        {
            // The same dialog with the default system-note title.
            return ShowMessageWindow(string.Empty, content);
        }

        /// <summary>
        /// Filters each piece of typed text before it reaches the amount box. Anything
        /// ValidateUtil.IsMoney2 rejects is dropped with a toast.
        /// </summary>
        private void TxtZtCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateUtil.IsMoney2(e.Text))
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                e.Handled = true;
                return;
            }
            // Reached only when IsMoney2 accepted the text, so a lone minus sign is refused here
            // separately to keep amounts from going negative.
            if ("-".Equals(e.Text))
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theenteredvaluebegreaterthan0").ToString()).show();
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// Rechecks the whole amount after every change. When the text fails the money format or
        /// exceeds 1000000, the last character is removed and the caret moves to the end; for
        /// example, "1000001" becomes "100000". Setting Text raises this handler again, so the
        /// shortened value is checked the same way.
        /// </summary>
        private void txtZtCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            string tp = txtZtCode.Text.ToString();
            if (!string.IsNullOrEmpty(tp.Trim()))
            {
                if (!ValidateUtil.IsMoney2(tp.Trim()))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theamountformatisincorrect").ToString()).show();
                    txtZtCode.Text = tp.Remove(tp.Length - 1);
                    txtZtCode.Select(txtZtCode.Text.Length, 0);
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else
                {
                    // The length test skips single characters, which cannot exceed the limit.
                    if (tp.Length > 1 && Convert.ToDouble(tp) > 1000000)
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Themaximumamountyoucanenteris1000000").ToString()).show();
                        txtZtCode.Text = tp.Remove(tp.Length - 1);
                        txtZtCode.Select(txtZtCode.Text.Length, 0);
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        return;
                    }
                }
            }




        }

        #region 授权账号验证方法
        /// <summary>
        /// 授权账号验证
        /// </summary>
        /// <param name="req"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private bool Accredit(AuthorizationRequestsClass req, out string code, out string msg)
        {
            msg = "";
            code = "";
            var accreditReturns = accreditService.GetAccredit(req, true);
            if (accreditReturns != null)
            {
                msg = accreditReturns.msg;
                code = accreditReturns.code;
            }
            if (code == "0")
            {
                msg = "";
                code = "";
                // This mutates the caller's request object. After success,
                // AuthorizationRequestsCls holds the accreditNo from the first reply, and
                // BtnOpanCash_Click later sends that value as grantepno.
                req.accreditNo = accreditReturns.accreditNo;
                req.accreditType = 2;
                var accreditReturns1 = accreditService.GetAccredit(req, true);
                if (accreditReturns1 != null)
                {
                    msg = accreditReturns1.msg;
                    code = accreditReturns1.code;
                }
                if (code == "0")
                    return true;
                return false;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Handles the on-screen keypad. Digits are sent as synthetic key presses through
        /// keybd_event, so they land in whichever box has keyboard focus, a PasswordBox as much as
        /// a TextBox. Nothing is sent unless the last focused input, Pwd, still has focus.
        /// </summary>
        private void Calclt_NumClick(object sender, CalculatorArgs e)
        {
            if (string.IsNullOrEmpty(e.Num)) return;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    //键盘数字
                    if (Pwd.IsFocused)
                    {
                        // A single digit sends only a key-down (flags 0). "00" sends a key-down
                        // and a key-up (flag 2) twice to type two zeros. A Point key reaches this
                        // switch but has no case, so it sends no character.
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
                            case "00":
                                keybd_event(Keys.D0, 0, 0, 0);
                                keybd_event(Keys.D0, 0, 2, 0);
                                keybd_event(Keys.D0, 0, 0, 0);
                                keybd_event(Keys.D0, 0, 2, 0);
                                break;
                        }
                    }
                    break;
                // Delete sends one Backspace. DeleteAll empties the focused box directly instead
                // of sending keys.
                case CalculatorKeyType.Delete:
                    if (Pwd.IsFocused)
                        keybd_event(Keys.Back, 0, 0, 0);
                    break;
                case CalculatorKeyType.DeleteAll:
                    if (Pwd.IsFocused)
                    {
                        if (Pwd is TextBox)
                        {
                            (Pwd as TextBox).Clear();
                        }
                        if (Pwd is PasswordBox)
                        {
                            (Pwd as PasswordBox).Clear();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The large-sum button has two roles, chosen by its Tag. While Tag is "1" it verifies the
        /// operator and the authorizer and then switches to amount entry. After that both buttons
        /// get Tag 0, and this button acts as Cancel and closes the window.
        /// </summary>
        private void BtnRaiseBills_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Tag is compared as text: "1" before verification, and the integer 0 (reading "0")
            // afterwards.
            if (BtnRaiseBills.Tag.ToString() == "1")
            {
                if (usetype == 0)
                {
                    // The authorizer field may hold a three-part value split on '_', shaped like
                    // "sj_<number>_<seconds>". In that form the middle part is the authorizer and
                    // the last part is a timestamp in seconds.
                    var arlen = this.txtAccreditNo.Text.Trim().Split('_');
                    if (string.IsNullOrEmpty(txtUserNo.Text.ToString()))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheoperationusernumber").ToString()).show();
                        txtUserNo.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(pwbUserPwd.Password.ToString()))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheoperatinguserpassword").ToString()).show();
                        pwbUserPwd.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(txtAccreditNo.Text.ToString()))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_PleaseentertheauthorizedEmployeeNO").ToString()).show();
                        txtAccreditNo.Focus();
                        return;
                    }
                    // An authorizer password is demanded only when the split gives a count other
                    // than three and its first part is not "sj".
                    if (arlen.Length != 3 && arlen[0] != "sj")
                    {
                        if (string.IsNullOrEmpty(pwbAccreditPwd.Password.ToString()))
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheauthorizeduserpassword").ToString()).show();
                            pwbAccreditPwd.Focus();
                            return;
                        }
                    }
                    // Type 1 validates the operator by number and password. UserValidate leaves
                    // empUser null when the reply carries no user.
                    UserValidateRequest validateReq = new UserValidateRequest();
                    validateReq.type = 1;
                    validateReq.epno = txtUserNo.Text.ToString();
                    validateReq.password = pwbUserPwd.Password.ToString();
                    empUser = new UserValidateReturn();
                    string code;
                    string msg;
                    UserValidate(validateReq, out code, out msg, out empUser);
                    if (code != "0")
                    {
                        Toast.makeText(GrdMsgShow, msg).show();
                        return;
                    }
                    AuthorizationRequestsCls = new AuthorizationRequestsClass();
                    // An "sj" value older than 60 seconds, measured against
                    // DateTimeHelper.GetTimeStampForSeconds, is refused and the field is cleared.
                    // For example, a stamp of 1000 read at 1061 gives 61 and is rejected, while
                    // 1060 gives 60 and passes. Otherwise the request uses type 3 and the middle
                    // part as accreditNo, with no password.
                    if (arlen.Length == 3 && arlen[0] == "sj")
                    {
                        if (DateTimeHelper.GetTimeStampForSeconds() - long.Parse(arlen[2]) > 60)
                        {
                            new SimpleReminder(Application.Current.FindResource("m_202202071036").ToString(), 2).ShowDialog();
                            txtAccreditNo.Text = "";
                            return;
                        }
                        AuthorizationRequestsCls.type = 3;
                        AuthorizationRequestsCls.accreditNo = arlen[1];
                    }
                    else
                    {
                        AuthorizationRequestsCls.accreditNo = this.txtAccreditNo.Text.Trim().ToString();
                        AuthorizationRequestsCls.accreditPwd = this.pwbAccreditPwd.Password.ToString();
                    }
                    // pvno "TakeBigMoney" with accreditType 1 forms the first of the two checks
                    // Accredit runs.
                    AuthorizationRequestsCls.epno = empUser.epno;
                    AuthorizationRequestsCls.accreditType = 1;
                    AuthorizationRequestsCls.pvno = "TakeBigMoney";
                    // On success, the panel switches from credentials to amount entry. Both button
                    // Tags become 0, so the next clicks cancel the window or confirm the
                    // withdrawal, and the payment pager is built.
                    if (Accredit(AuthorizationRequestsCls, out code, out msg))
                    {
                        FormTitleName.BorderThickness = new Thickness(0, 0, 0, 1);
                        FormTitleName.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("Gray"));
                        GrdQDC.Visibility = Visibility.Visible;
                        SpValidatePWD.Visibility = Visibility.Collapsed;
                        gdFunction.Visibility = Visibility.Collapsed;
                        FormTitleName.Content = Application.Current.TryFindResource("str_Withdrawlargesumbanknote1").ToString();
                        BtnRaiseBills.Content = Application.Current.TryFindResource("str_Cancel").ToString();
                        BtnRaiseBills.Tag = 0;
                        BtnOpanCash.Content = Application.Current.TryFindResource("str_Confirm").ToString();
                        BtnOpanCash.Tag = 0;
                        txtZtCode.Focus();
                        LoadPayMent();
                    }
                    else
                    {
                        Toast.makeText(GrdMsgShow, msg).show();
                    }
                }
                else
                {
                    // In card mode the buttons are made visible only after step 2 has passed
                    // Accredit and called LoadPayMent, so only the layout is switched here.
                    SpValidateSuccess.Visibility = Visibility.Collapsed;
                    GrdQDC.Visibility = Visibility.Visible;
                    SpValidatePWD.Visibility = Visibility.Collapsed;
                    gdFunction.Visibility = Visibility.Collapsed;
                    FormTitleName.Content = Application.Current.TryFindResource("str_Withdrawlargesumbanknote").ToString();
                    BtnRaiseBills.Content = Application.Current.TryFindResource("str_Cancel").ToString();
                    BtnRaiseBills.Tag = 0;
                    BtnOpanCash.Content = Application.Current.TryFindResource("str_Confirm").ToString();
                    BtnOpanCash.Tag = 0;
                    txtZtCode.Focus();
                }

            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// 加载付款方式列表
        /// </summary>
        private void LoadPayMent()
        {
            try
            {
                this.pmList = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(o => o.pmtype == 1).ToList();
                int pmlen = pmList.Count;
                if (pmlen > 1)
                {
                    grdPayMent.Children.Clear();
                    // Ceiling division: 8 methods give 2 pages and 9 give 3. Page index 2 of 9
                    // shows pmList[8] and three placeholders.
                    pageCount = pmlen % 4 == 0 ? pmlen / 4 : (pmlen / 4) + 1;
                    for (int i = 0; i < 4; i++)
                    {
                        if (i + (index * 4) < pmlen)
                        {
                            rbnPayMent = new RadioButton();
                            rbnPayMent.Content = pmList[i + (index * 4)].pmname;
                            rbnPayMent.Tag = pmList[i + (index * 4)].pmid;
                            rbnPayMent.Style = (Style)FindResource("rad_PayMent");
                            // Both Click and TouchDown lead to rbnPayMent_Click, which reads the
                            // Tag as a number.
                            rbnPayMent.Click += new RoutedEventHandler(rbnPayMent_Click);
                            rbnPayMent.TouchDown += new EventHandler<TouchEventArgs>(rbnPayMent_Click);
                            this.grdPayMent.Children.Add(rbnPayMent);
                            Grid.SetColumn(rbnPayMent, i);
                        }
                        else
                        {
                            // Placeholders get no handlers and Tag "", which CheckPayMent reads as
                            // no method chosen.
                            rbnPayMent = new RadioButton();
                            rbnPayMent.Content = "";
                            rbnPayMent.Tag = "";
                            rbnPayMent.Style = (Style)FindResource("rad_PayMentNull");
                            this.grdPayMent.Children.Add(rbnPayMent);
                            Grid.SetColumn(rbnPayMent, i);
                        }
                        if (i > 0)
                        {
                            // The -1 left margin overlaps the borders of neighbouring buttons.
                            rbnPayMent.Margin = new Thickness(-1, 0, 0, 0);
                        }
                    }
                    // The pager button carries Tag "0", which rbnPayMent_Click takes as a request
                    // to page rather than to select a method.
                    if (pageCount > 1)
                    {
                        rbnPayMent = new RadioButton();
                        rbnPayMent.Content = ">";
                        rbnPayMent.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#1fae92"));
                        rbnPayMent.Tag = "0";
                        rbnPayMent.Click += new RoutedEventHandler(rbnPayMent_Click);
                        rbnPayMent.TouchDown += new EventHandler<TouchEventArgs>(rbnPayMent_Click);
                        rbnPayMent.Style = (Style)FindResource("rad_PayMent");
                        this.grdPayMent.Children.Add(rbnPayMent);
                        Grid.SetColumn(rbnPayMent, 5);
                        rbnPayMent.Margin = new Thickness(-1, 0, 0, 0);
                    }
                    else
                    {
                        rbnPayMent = new RadioButton();
                        rbnPayMent.Content = "";
                        rbnPayMent.Tag = "";
                        rbnPayMent.Style = (Style)FindResource("rad_PayMentNull");
                        this.grdPayMent.Children.Add(rbnPayMent);
                        Grid.SetColumn(rbnPayMent, 5);
                        rbnPayMent.Margin = new Thickness(-1, 0, 0, 0);
                    }
                    (this.grdPayMent.Children[0] as RadioButton).IsChecked = true;
                    grdPayMent.Visibility = Visibility.Visible;
                }
                else
                {
                    grdPayMent.Visibility = Visibility.Collapsed;
                }



            }
            catch (Exception ex)
            {
                // The failure text and stack trace go to Api.WriteLog.
                string errorMessage = "autoTableStatusTimer_Elapsed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                Api.WriteLog(Application.Current.TryFindResource("str_Tableinterface").ToString(), errorMessage);
            }

        }

        /// <summary>
        /// Selects the clicked method, or pages when its Tag converts to 0. In that case the pager
        /// button unchecks itself and index advances, wrapping to 0 after the last page (with 3
        /// pages: 0, 1, 2, 0), and then the pager is rebuilt. Focus returns to the amount box
        /// either way.
        /// </summary>
        private void rbnPayMent_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton button = sender as RadioButton;
            button.IsChecked = true;
            if (button != null && Convert.ToInt32(button.Tag) == 0)//翻页功能
            {
                button.IsChecked = false;
                try
                {
                    if (index + 1 < pageCount)
                        index++;
                    else
                        index = 0;
                    LoadPayMent();
                }
                catch (Exception)
                {
                    throw;
                }
            }
            txtZtCode.Focus();
        }

        /// <summary>
        /// With Tag "1" this button opens the cash box. In password mode it first runs the same
        /// operator and authorizer checks as BtnRaiseBills_Click. In card mode it opens the box
        /// directly, because that mode shows the buttons only after both steps pass. With Tag 0,
        /// set when BtnRaiseBills_Click enters amount entry, it records the large-sum withdrawal.
        /// </summary>
        private void BtnOpanCash_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (BtnOpanCash.Tag.ToString() == "1")
            {
                if (usetype == 0)
                {
                    // Same credential checks and "sj" handling as in BtnRaiseBills_Click.
                    var arlen = this.txtAccreditNo.Text.Trim().Split('_');
                    if (string.IsNullOrEmpty(txtUserNo.Text.ToString()))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheoperationusernumber").ToString()).show();
                        txtUserNo.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(pwbUserPwd.Password.ToString()))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheoperatinguserpassword").ToString()).show();
                        pwbUserPwd.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(txtAccreditNo.Text.ToString()))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_PleaseentertheauthorizedEmployeeNO").ToString()).show();
                        txtAccreditNo.Focus();
                        return;
                    }
                    if (arlen.Length != 3 && arlen[0] != "sj")
                    {
                        if (string.IsNullOrEmpty(pwbAccreditPwd.Password.ToString()))
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheauthorizeduserpassword").ToString()).show();
                            pwbAccreditPwd.Focus();
                            return;
                        }
                    }

                    UserValidateRequest validateReq = new UserValidateRequest();
                    validateReq.type = 1;
                    validateReq.epno = txtUserNo.Text.ToString();
                    validateReq.password = pwbUserPwd.Password.ToString();
                    empUser = new UserValidateReturn();
                    string code;
                    string msg;
                    UserValidate(validateReq, out code, out msg, out empUser);
                    if (code != "0")
                    {
                        Toast.makeText(GrdMsgShow, msg).show();
                        return;
                    }
                    AuthorizationRequestsCls = new AuthorizationRequestsClass();
                    // The request type starts at 0 here and becomes 3 for an "sj" value.
                    AuthorizationRequestsCls.type = 0;
                    if (arlen.Length == 3 && arlen[0] == "sj")
                    {
                        if (DateTimeHelper.GetTimeStampForSeconds() - long.Parse(arlen[2]) > 60)
                        {
                            new SimpleReminder(Application.Current.FindResource("m_202202071036").ToString(), 2).ShowDialog();
                            txtAccreditNo.Text = "";
                            return;
                        }
                        AuthorizationRequestsCls.type = 3;
                        AuthorizationRequestsCls.accreditNo = arlen[1];
                    }
                    else
                    {
                        AuthorizationRequestsCls.accreditNo = this.txtAccreditNo.Text.Trim().ToString();
                        AuthorizationRequestsCls.accreditPwd = this.pwbAccreditPwd.Password.ToString();
                    }                    
                    AuthorizationRequestsCls.epno = empUser.epno;
                    AuthorizationRequestsCls.accreditType = 1;
                    AuthorizationRequestsCls.pvno = "TakeBigMoney";
                    if (Accredit(AuthorizationRequestsCls, out code, out msg))
                    {
                        // Once authorized, the cash-box request is sent with this machine's IPv4
                        // address and Public.LoginNo as epno, rather than the operator number just
                        // validated. Success closes the window, and failure shows the reply text
                        // in a message box.
                        openCashBoxRequestClass openCashBox = new openCashBoxRequestClass();
                        openCashBox.computerip = Public.LocalIpV4HostIP;
                        openCashBox.epno = Public.LoginNo;
                        var msgm = operateService.GetOpenCashBox(openCashBox, true);
                        if (msgm != null)
                        {
                            msg = msgm.msg;
                            code = msgm.code;
                        }
                        if (code == "0")
                        {
                            this.Close();
                        }
                        else
                        {

                            MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Info);
                            msgbox.Owner = this;
                            msgbox.ShowInTaskbar = false;
                            msgbox.ShowDialog();
                        }
                    }
                    else
                    {
                        Toast.makeText(GrdMsgShow, msg).show();
                    }
                }
                else
                {
                    string code1 = "";
                    string msg1 = "";                    
                    openCashBoxRequestClass openCashBox = new openCashBoxRequestClass();
                    openCashBox.computerip = Public.LocalIpV4HostIP;
                    // Card mode: the operator is empUser.epno after a card swipe, or fpEpno after
                    // a fingerprint, because the fingerprint path blanks empUser.epno.
                    openCashBox.epno = string.IsNullOrEmpty(empUser.epno) ? fpEpno : empUser.epno;
                    var msgm = operateService.GetOpenCashBox(openCashBox, true);
                    if (msgm != null)
                    {
                        msg1 = msgm.msg;
                        code1 = msgm.code;
                    }
                    if (code1 == "0")
                    {
                        this.Close();
                    }
                    else
                    {

                        MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg1, MsgBoxButton.OK, MsgBoxImage.Info);
                        msgbox.Owner = this;
                        msgbox.ShowInTaskbar = false;
                        msgbox.ShowDialog();
                    }
                }
            }
            else
            {
                // Withdrawal branch. When Api.CarryoversFlag returns 1, the withdrawal is blocked
                // with a prompt to close the shift, and nothing is sent.
                var pday = Api.CarryoversFlag();
                if (pday == 1)
                {
                    Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString()).show();
                    return;
                }
                // CheckPayMent returns true when the checked pager slot is a placeholder, meaning
                // no method is chosen.
                if (this.CheckPayMent())
                {
                    Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_PleaseChoosePaymentMethod").ToString()).show();
                    this.txtZtCode.Focus();
                    return;
                }
                RaiseBillClass requestData = new RaiseBillClass();
                string pvLoseMoney = this.txtZtCode.Text.ToString().Trim();
                // Amount rules, in order: not empty and not a lone ".", valid money format, at
                // most 1000000, and above 0. They are checked again here at submit time.
                if (pvLoseMoney.Length < 1 || pvLoseMoney == ".")
                {
                    Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheamountoflargesumbanknotewithdrawn").ToString()).show();
                    this.txtZtCode.Focus();
                    return;
                }
                if (!ValidateUtil.IsMoney2(txtZtCode.Text.ToString().Trim()))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theamountformatisincorrect").ToString()).show();
                    txtZtCode.Focus();
                    return;
                }
                if (Convert.ToDouble(txtZtCode.Text.ToString().Trim()) > 1000000)
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Themaximumamountyoucanenteris1000000").ToString()).show();
                    txtZtCode.Focus();
                    return;
                }
                if (Convert.ToDouble(txtZtCode.Text.ToString().Trim()) <= 0)
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseentertheamountoflargesumbanknotewithdrawn").ToString()).show();
                    txtZtCode.Focus();
                    return;
                }
                // The request records the operator, wmtype 1, the selected payment id, the shift,
                // the amount, Public.paydate as yyyy-MM-dd and this machine's IP. grantepno comes
                // from the last authorization request, whose accreditNo Accredit may have replaced
                // with the one returned by the service.
                requestData.waiterepid =  string.IsNullOrEmpty(empUser.epno) ? fpEpno : empUser.epno;
                requestData.wmtype = 1;
                requestData.pmid = GetPayMentID();
                requestData.payshift = int.Parse(Public.Shift);
                requestData.amount = double.Parse(pvLoseMoney);
                requestData.date = Public.paydate.ToString("yyyy-MM-dd");
                requestData.computerip = Public.LocalIpV4HostIP;
                requestData.grantepno = AuthorizationRequestsCls.accreditNo;
                string result = string.Empty;
                string code = string.Empty;
                // A null reply leaves code empty and counts as failure. Either way the reply text
                // is shown, and only success closes the window.
                ApiModel msgm = operateService.GetAddWithDrawMoneyService(requestData, true);
                if (msgm != null)
                {
                    result = msgm.msg;
                    code = msgm.code;
                }
                if (code.Equals("0"))
                {
                    MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result, MsgBoxButton.OK, MsgBoxImage.Info);
                    msgbox.Owner = this;
                    msgbox.ShowInTaskbar = false;
                    msgbox.ShowDialog();
                    this.Close();
                }
                else
                {
                    MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result, MsgBoxButton.OK, MsgBoxImage.Info);
                    msgbox.Owner = this;
                    msgbox.ShowInTaskbar = false;
                    msgbox.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 获取付款方式ID
        /// </summary>
        /// <returns></returns>
        private int GetPayMentID()
        {
            int pmid = 0;
            int pmlen = this.grdPayMent.Children.Count;
            if (pmlen > 1)
            {
                for (int i = 0; i < pmlen; i++)
                {
                    RadioButton pm = (this.grdPayMent.Children[i] as RadioButton);
                    if (pm != null)
                    {
                        if (pm.IsChecked == true)
                        {
                            pmid = Convert.ToInt32(pm.Tag);
                            break;
                        }
                    }
                }
            }
            else
            {
                pmid = pmList[0].pmid;
            }
            return pmid;
        }


        /// <summary>
        /// 检查是否有付款方式被选中
        /// </summary>
        /// <returns>如果有，返回true;如果没有，返回false</returns>
        private bool CheckPayMent()
        {
            bool result = false;
            int pmlen = this.grdPayMent.Children.Count;
            if (pmlen > 1)
            {
                for (int i = 0; i < pmlen; i++)
                {
                    RadioButton pm = (this.grdPayMent.Children[i] as RadioButton);
                    if (pm != null)
                    {


                        if (pm.IsChecked.Value == true && pm.Tag.ToString() == "")
                        {
                            result = true;
                            break;
                        }



                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Closes the window without sending any request.
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Close();
        }

        /// <summary>
        /// Remembers the focused password box for the keypad. A sender of another type leaves Pwd
        /// null.
        /// </summary>
        private void Pwd_GotFocus(object sender, RoutedEventArgs e)
        {
            Pwd = sender as PasswordBox;
        }

        /// <summary>
        /// Remembers the focused text box for the keypad, in the same way.
        /// </summary>
        private void Txt_GotFocus(object sender, RoutedEventArgs e)
        {
            Pwd = sender as TextBox;
        }

        /// <summary>
        /// Switches to card mode. It restyles the two tabs, shows the step 1 prompt, hides the
        /// password panel and the action buttons, and readies the swipe box. stepflag is reset to
        /// 1, so a half-finished two-step check starts over. The fingerprint callback also calls
        /// this with null arguments, which the null check allows.
        /// </summary>
        private void Lbl_Swipecard_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            usetype = 1;
            lbl_useno.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#f8f8f8"));
            lbl_useno.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#999999"));
            lbl_useno.BorderThickness = new Thickness(1, 1, 1, 1);
            lbl_swipecard.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#ffffff"));
            lbl_swipecard.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#333333"));
            lbl_swipecard.BorderThickness = new Thickness(0, 1, 1, 0);
            stepflag = 1;
            SpUserValidate.Visibility = Visibility.Visible;
            SpValidateSuccess.Visibility = Visibility.Collapsed;
            SpValidateFailur.Visibility = Visibility.Collapsed;
            lblStepInfo.Content = Application.Current.TryFindResource("str_Step1Pleaseasktheoperatortoswipecard").ToString();
            SpValidatePWD.Visibility = Visibility.Collapsed;
            grdButtons.Visibility = Visibility.Collapsed;
            txt_swipecard.Clear();
            txt_swipecard.Focus();

        }

        /// <summary>
        /// Switches back to typed credentials, shows the buttons and clears all four credential
        /// fields. stepflag is left as it was.
        /// </summary>
        private void Lbl_Useno_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            usetype = 0;
            lbl_useno.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#ffffff"));
            lbl_useno.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#333333"));
            lbl_useno.BorderThickness = new Thickness(1, 1, 1, 0);
            lbl_swipecard.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#f8f8f8"));
            lbl_swipecard.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#999999"));
            lbl_swipecard.BorderThickness = new Thickness(0, 1, 1, 1);
            SpValidatePWD.Visibility = Visibility.Visible;
            grdButtons.Visibility = Visibility.Visible;
            SpUserValidate.Visibility = Visibility.Collapsed;
            SpValidateSuccess.Visibility = Visibility.Collapsed;
            SpValidateFailur.Visibility = Visibility.Collapsed;
            txtUserNo.Focus();
            txtUserNo.Clear();
            txtAccreditNo.Clear();
            pwbUserPwd.Clear();
            pwbAccreditPwd.Clear();
        }
        #region 用户验证(操作或授权员工信息)
        /// <summary>
        /// 用户验证(操作或授权员工信息)
        /// </summary>
        /// <param name="req"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <param name="userData"></param>
        private void UserValidate(UserValidateRequest req, out string code, out string msg, out UserValidateReturn userData)
        {
            code = "";
            msg = "";
            userData = new UserValidateReturn();
            UserValidateReturnModel userValidateReturnModel = operateService.GetUserValidateService(req, true);
            if (userValidateReturnModel != null)
            {
                code = userValidateReturnModel.code;
                msg = userValidateReturnModel.msg;
                if (userValidateReturnModel.list != null && userValidateReturnModel.list.Count > 0)
                {
                    userData = userValidateReturnModel.list[0];
                }
                else
                {
                    userData = null;
                }
            }
            else
            {
                userData = null;
            }
        }
        #endregion

        /// <summary>
        /// Reports any command routed here as unavailable and marks the query handled.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Enter submits the swipe box for the current step. stepflag 1 validates the operator's
        /// card (type 2, by card number) into empUser. stepflag 2 validates the authorizer's card
        /// into grantUser and then runs Accredit with that card number.
        /// </summary>
        private void Txt_Swipecard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                switch (stepflag)
                {
                    case 1:
                        UserValidateRequest validateReq = new UserValidateRequest();
                        validateReq.type = 2;
                        validateReq.cardno = txt_swipecard.Text.ToString();
                        string code;
                        string msg;
                        UserValidate(validateReq, out code, out msg, out empUser);
                        if (code != "0")
                        {
                            SpUserValidate.Visibility = Visibility.Collapsed;
                            SpValidateFailur.Visibility = Visibility.Visible;
                            lblFailurInfo.Content = msg;
                            return;
                        }
                        SpUserValidate.Visibility = Visibility.Collapsed;
                        SpValidateSuccess.Visibility = Visibility.Visible;
                        lblSuccess.Content = Application.Current.TryFindResource("str_Thefirststepswipingcardsuccessfully").ToString();
                        btnStepSwipecard.Visibility = Visibility.Visible;
                        lblSuccess.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#666666"));
                        lblUserInfo.Content = string.Format(Application.Current.TryFindResource("str_Operator01").ToString(), empUser.epno, empUser.epname);
                        // Clearing fpEpno makes later requests use the card-validated
                        // empUser.epno.
                        fpEpno = "";
                        break;
                    case 2:
                        //授权员工验证
                        var userValidateReturn = new UserValidateRequest();
                        userValidateReturn.type = 2;
                        userValidateReturn.cardno = txt_swipecard.Text.ToString();
                        UserValidate(userValidateReturn, out code, out msg, out grantUser);
                        if (code == "0")
                        {
                            //授权验证
                            AuthorizationRequestsCls = new AuthorizationRequestsClass();
                            AuthorizationRequestsCls.pvno = "TakeBigMoney";
                            AuthorizationRequestsCls.accreditType = 1;
                            // The operator is the card-validated empUser.epno, or fpEpno after a
                            // fingerprint step 1. Type 1 is used here, with the authorizer
                            // identified by accreditCardNo rather than accreditNo.
                            AuthorizationRequestsCls.epno = string.IsNullOrEmpty(empUser.epno) ? fpEpno : empUser.epno;
                            AuthorizationRequestsCls.type = 1;
                            AuthorizationRequestsCls.accreditCardNo = grantUser.epcardno;
                            // The bool result is not used. The code from the last GetAccredit call
                            // decides the outcome.
                            Accredit(AuthorizationRequestsCls, out code, out msg);
                            if (code == "0")
                            {
                                // Success shows the buttons and builds the payment pager, so
                                // either button can now be used.
                                FormTitleName.BorderThickness = new Thickness(0, 0, 0, 1);
                                FormTitleName.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("Gray"));
                                //进入现金盒状态
                                SpValidateSuccess.Visibility = Visibility.Visible;
                                SpUserValidate.Visibility = Visibility.Collapsed;
                                grdButtons.Visibility = Visibility.Visible;
                                lblSuccess.Content = Application.Current.TryFindResource("str_Successfulcardverification").ToString();
                                lblSuccess.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#fa535f"));
                                lblUserInfo.Content = Application.Current.TryFindResource("str_Pleaseoperatethecashboxortakelargesumbanknotes").ToString();
                                btnStepSwipecard.Visibility = Visibility.Collapsed;
                                txtZtCode.Focus();
                                LoadPayMent();
                            }
                            else
                            {
                                SpValidateFailur.Visibility = Visibility.Visible;
                                lblFailurInfo.Content = msg;
                                SpUserValidate.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            SpValidateFailur.Visibility = Visibility.Visible;
                            lblFailurInfo.Content = msg;
                            SpUserValidate.Visibility = Visibility.Collapsed;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Other keys: a card reader types its characters in quick succession. So a key
                // arriving more than 100 ms after the previous one, while the box already holds
                // text, empties the box first. For example, keys 10 ms apart accumulate, but a key
                // 2 s after leftover text starts the box over.
                var sourceTextBox = sender as TextBox;
                DateTime nowTime = DateTime.Now;//获取button的按下时间
                if (nowTime.Subtract(dtLastInputTime).TotalMilliseconds > 100 && !string.IsNullOrEmpty(sourceTextBox.Text))
                {
                    sourceTextBox.Text = "";
                    e.Handled = true;
                }
                // Updated on every non-Enter key, including the one that cleared the box.
                dtLastInputTime = nowTime;
            }
        }

        /// <summary>
        /// Moves from the operator step to the authorizer step. With stepflag at 2, the next Enter
        /// in the swipe box, and the next fingerprint in card mode, go to authorization.
        /// </summary>
        private void BtnStepSwipecard_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            SpUserValidate.Visibility = Visibility.Visible;
            SpValidateSuccess.Visibility = Visibility.Collapsed;
            lblStepInfo.Content = Application.Current.TryFindResource("str_Step2Asktheauthorizedpersontoswipethecard").ToString();
            stepflag = 2;
            txt_swipecard.Clear();
            txt_swipecard.Focus();
        }

        /// <summary>
        /// After a failure, shows the swipe prompt for the current step again. stepflag is not
        /// changed, so the retried swipe is handled by the same step.
        /// </summary>
        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            SpValidateFailur.Visibility = Visibility.Collapsed;
            SpUserValidate.Visibility = Visibility.Visible;
            if (stepflag == 1)
            {
                lblStepInfo.Content = Application.Current.TryFindResource("str_Step1Pleaseasktheoperatortoswipecard").ToString();
            }
            else
            {
                lblStepInfo.Content = Application.Current.TryFindResource("str_Step2Asktheauthorizedpersontoswipethecard").ToString();
            }
            txt_swipecard.Clear();
            txt_swipecard.Focus();
        }

        /// <summary>
        /// Only stops the TextChanged event from routing further; no validation happens here.
        /// </summary>
        private void txtUserNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter anywhere in the window moves focus to the next element, like Tab, and is marked
        /// handled before the base class sees it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);

                UIElement keyboardFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
                if (e != null)
                {
                    e.Handled = true;
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Subscribes to fingerprint reads, which RaiseBills_Closed undoes, and picks the starting
        /// mode from Public.orglogintype. A value of 1 starts card mode at step 1 with gdFunction,
        /// the password panel and the buttons hidden. Any other value starts password mode.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FingerprintService.Instance.doWorkEvent += Instance_doWorkEvent;
            if (Public.orglogintype == 1)
            {
                usetype = 1;
                gdFunction.Visibility = Visibility.Collapsed;
                SpValidatePWD.Visibility = Visibility.Collapsed;
                grdButtons.Visibility = Visibility.Collapsed;
                SpUserValidate.Visibility = Visibility.Visible;
                FormTitleName.BorderThickness = new Thickness(0, 0, 0, 1);
                txt_swipecard.Clear();
                txt_swipecard.Focus();
                stepflag = 1;
            }
            else
            {
                usetype = 0;
                gdFunction.Visibility = Visibility.Visible;
                SpValidatePWD.Visibility = Visibility.Visible;
                grdButtons.Visibility = Visibility.Visible;
                SpUserValidate.Visibility = Visibility.Collapsed;
                FormTitleName.BorderThickness = new Thickness(0);
            }
        }
        /// <summary>
        /// Touch input focuses the touched box, so Txt_GotFocus records it for the keypad.
        /// </summary>
        private void TxtUserNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        private void TxtAccreditNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// Same for the password boxes, through Pwd_GotFocus. A failure to focus is ignored.
        /// </summary>
        private void PwbUserPwd_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                (sender as PasswordBox).Focus();
            }
            catch (Exception)
            {
            }
        }
        private void PwbAccreditPwd_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                (sender as PasswordBox).Focus();
            }
            catch (Exception)
            {
            }
        }

        #region 指纹开钱箱
        /// <summary>
        /// Handles a fingerprint read from the shared service. The work is queued onto the window's
        /// dispatcher because it touches UI elements. The surrounding catch covers only the
        /// queuing, not the queued delegate.
        /// </summary>
        private void Instance_doWorkEvent(Bitmap image, byte[] data, int len)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Chooses the step. Any stepflag other than 2 treats the print as the
                    // operator's (step 1), even in password mode. stepflag 2 counts as the
                    // authorizer only in card mode; in password mode the print is ignored.
                    int step = 0;
                    bool success = false;
                    if (stepflag != 2)
                    {
                        success = true;
                        step = 1;
                    }
                    else
                    {
                        if (usetype == 1 && stepflag == 2)
                        {
                            success = true;
                            step = 2;
                        }
                    }
                    if (!success)
                        return;
                    // Keeps only the first len bytes, the length reported with the read.
                    data = data.Take(len).ToArray();
                    // Matching needs the cached fingerprint list with code "0" and at least one
                    // entry in its first list. Otherwise the read has no effect.
                    if (PublicClass.fingerprintListResponseModel != null && PublicClass.fingerprintListResponseModel.code == "0" && PublicClass.fingerprintListResponseModel.list != null && PublicClass.fingerprintListResponseModel.list.Any() && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists != null && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Count > 0)
                    {
                        // The matcher is emptied and reloaded on every read. Each stored template
                        // gets a running number starting at 1, and fptemp maps that number to the
                        // employee id. With two prints for employee 7 and one for employee 9,
                        // numbers 1 and 2 map to 7 and number 3 maps to 9.
                        int fpNo = 0;
                        List<Tuple<int, int>> fptemp = new List<Tuple<int, int>>();
                        FingerprintService.Instance.Clear();
                        foreach (var item in PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists)
                        {
                            // Entries whose fingerPrintCount is 0 are skipped.
                            if (item.fingerPrintCount != 0)
                            {
                                foreach (var user in item.fingerPrints)
                                {
                                    fpNo++;
                                    fptemp.Add(new Tuple<int, int>(fpNo, user.epid));
                                    FingerprintService.Instance.Add(FingerprintService.Instance.Base64ToByte(user.fingerprint), fpNo);
                                }
                            }
                        }
                        int epNo = 0;
                        // A result above 0 is taken as a match. Any other result shows a reminder
                        // instead.
                        fpNo = FingerprintService.Instance.Identify(data);
                        if (fpNo > 0)
                        {
                            // Maps the match number to an employee id through fptemp, then the
                            // employee id to the list entry that holds epno and epname.
                            epNo = fptemp.Where(s => s.Item1 == fpNo).First().Item2;
                            FingerprintList_Info_List fpitem = PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Where(s => s.epid == epNo).FirstOrDefault();
                            if (fpitem != null)
                            {
                                if (step == 1)
                                {
                                    //操作员
                                    Lbl_Swipecard_MouseUp(null, null);
                                    SpUserValidate.Visibility = Visibility.Collapsed;
                                    SpValidateSuccess.Visibility = Visibility.Visible;
                                    lblSuccess.Content = Application.Current.TryFindResource("str_Thefirststepswipingcardsuccessfully").ToString();
                                    btnStepSwipecard.Visibility = Visibility.Visible;
                                    lblSuccess.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#666666"));
                                    lblUserInfo.Content = string.Format(Application.Current.TryFindResource("str_Operator01").ToString(), fpitem.epno, fpitem.epname);
                                    fpEpno = fpitem.epno;
                                    // empUser can be null after a failed card validation, so a
                                    // fresh one is created before its epno is blanked.
                                    if (empUser == null) empUser = new UserValidateReturn();
                                    empUser.epno = "";
                                }
                                else if (step == 2)
                                {
                                    //授权员工验证
                                    string code;
                                    string msg; 
                                    AuthorizationRequestsCls = new AuthorizationRequestsClass();
                                    AuthorizationRequestsCls.pvno = "TakeBigMoney";
                                    AuthorizationRequestsCls.accreditType = 1;
                                    // Step 2: the operator is fpEpno, or empUser.epno when there
                                    // was no fingerprint step 1. The authorizer is the matched
                                    // employee, sent as accreditNo with type 2.
                                    AuthorizationRequestsCls.epno = string.IsNullOrEmpty(fpEpno) ? empUser.epno : fpEpno;
                                    AuthorizationRequestsCls.type = 2;
                                    AuthorizationRequestsCls.accreditNo = fpitem.epno;
                                    Accredit(AuthorizationRequestsCls, out code, out msg);
                                    // Success shows the buttons and builds the pager, as after a
                                    // card step 2. Failure shows the reply message.
                                    if (code == "0")
                                    {
                                        FormTitleName.BorderThickness = new Thickness(0, 0, 0, 1);
                                        FormTitleName.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("Gray"));
                                        //进入现金盒状态
                                        SpValidateSuccess.Visibility = Visibility.Visible;
                                        SpUserValidate.Visibility = Visibility.Collapsed;
                                        grdButtons.Visibility = Visibility.Visible;
                                        lblSuccess.Content = Application.Current.TryFindResource("str_Successfulcardverification").ToString();
                                        lblSuccess.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom("#fa535f"));
                                        lblUserInfo.Content = Application.Current.TryFindResource("str_Pleaseoperatethecashboxortakelargesumbanknotes").ToString();
                                        btnStepSwipecard.Visibility = Visibility.Collapsed;
                                        txtZtCode.Focus();
                                        LoadPayMent();
                                    }
                                    else
                                    {
                                        SpValidateFailur.Visibility = Visibility.Visible;
                                        lblFailurInfo.Content = msg;
                                        SpUserValidate.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No template matched the print.
                            new SimpleReminder(Application.Current.FindResource("m_202112070946").ToString(), 2).ShowDialog();
                        }
                    }

                }));
            }
            catch
            {

            }
        }
        #endregion
    }
}
