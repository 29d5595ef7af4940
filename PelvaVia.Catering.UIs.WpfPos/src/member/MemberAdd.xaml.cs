/*
 * Registers a new member card: the operator enters a card number, an optional numeric password of
 * at least six characters typed twice, a name, gender, birthday and an 11-character phone number,
 * and the form goes to employeeService as an open-card request. BtnOK_Click runs in two stages: it
 * first validates the form and asks User_Check whether the server wants an SMS code. When the
 * answer is "1" it swaps grd_panel for the SpYZM code panel and starts a 59-second resend
 * countdown (Fun, DisTimer_Tick), and the next OK press submits the request with the code. Card
 * numbers arrive three ways: a background thread polling an IC card reader, a character stream
 * from ';' to '?' buffered in txtMemberNo_TextChanged, or the on-screen keypads. When
 * Public.isFullKeyboard is false a popup soft keyboard opens under clicked text boxes; otherwise
 * Enter and Esc are bound to OK and Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Threading;
using System.IO.Ports;
using PelvaVia.Catering.Service.User;
using System.Windows.Threading;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Common;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Models.Member;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    /// <summary>
    /// MemberAdd.xaml 的交互逻辑
    /// </summary>
    public partial class MemberAdd : Window
    {
        /// <summary>
        /// Thread running FindICCard. TxtMemberNo_GotFocus starts it on each focus of txtMemberNo
        /// when Public.IsStartFindICCard is set, and TxtMemberNo_LostFocus and BtnCancel_Click stop
        /// it by clearing setthreaddLogin and calling Abort.
        /// </summary>
        private Thread threadFindCard;
        /// <summary>
        /// Popup holding the soft keyboard. It is only created when Public.isFullKeyboard is false,
        /// so each use first checks for null or the keyboard mode, and Window_Unloaded drops it.
        /// </summary>
        private Popup popupKeyboards;
        /// <summary>
        /// Last answer from User_Check. "1" means a code was sent and the code panel must be shown;
        /// for "2" the resend label reports that no code is needed; null or empty means the check
        /// failed and the submission stops.
        /// </summary>
        private string uflg = "0";
        private List<Models.Member.MemberGradeInfo> memgradelist = new List<Models.Member.MemberGradeInfo>();

        /// <summary>
        /// Reader used by FindICCard, always against the first entry of Public.ReadCardDeviceCls.
        /// </summary>
        private PelvaVia.Catering.Commons.ICCardReaderClass ICCardReader = new ICCardReaderClass();
        EmployeeService employeeService = new EmployeeService();
        private TextBox focusedTextBox;
        private TextBox tbname;
        /// <summary>
        /// Password sent with the open-card request. The first stage of BtnOK_Click assigns it from
        /// the confirmation box, and the second stage reuses that value unchanged.
        /// </summary>
        private string Password = "";
        /// <summary>
        /// Buffer for character-stream input in txtMemberNo. Text beginning with ';' is collected
        /// here while the box is kept empty, until the buffer ends with '?'; the card number is
        /// then cut out and the buffer reset to empty.
        /// </summary>
        private string realmemcode = "";
        /// <summary>
        /// Timer for the resend countdown on LblJSQ. Fun replaces it with a fresh instance each
        /// time a code is sent, and BtnCancel_Click stops it when leaving the code panel.
        /// </summary>
        private DispatcherTimer disTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left on LblJSQ; DisTimer_Tick shows it, then decrements it, and treats 0 as the
        /// end of the countdown.
        /// </summary>
        private int countSecond = 59;

        /// <summary>
        /// 构造方法
        /// </summary>
        public MemberAdd()
        {
            //初始化控件
            InitializeComponent();
            //禁用调整大小
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            //设置宽度
            this.Width = SystemParameters.PrimaryScreenWidth;

            // Fills the gender list and registration date; it runs after InitializeComponent
            // because it sets named controls.
            InitMemAdd();

            // Input is only enabled after the first render, through DishesWindow_ContentRendered.
            ContentRendered += new EventHandler(DishesWindow_ContentRendered);

            txtMemberNo.Focus();

            // With a hardware keyboard, Esc and Enter act as Cancel and OK. In soft-keyboard mode
            // these bindings are not set and the popup is built instead.
            if (Public.isFullKeyboard)
            {
                btn_cancel.IsCancel = true;
                btn_ok.IsDefault = true;
            }

            if (!Public.isFullKeyboard)
            {
                // The popup keyboard is created once, bound to txtMemberName; OpenKeyboards later
                // moves it under whichever box was clicked.
                CreateKeyboards(txtMemberName);
            }
        }
        /// <summary>
        /// 查找会员卡
        /// </summary>
        private void FindICCard()
        {
            // Runs on threadFindCard rather than the UI thread, so every control access goes
            // through Dispatcher.Invoke. The loop polls once per second and ends when no reader is
            // configured (toast, then stop), when a non-empty card ID is read (written to
            // txtMemberNo, with focus moved to the password box), or when another handler clears
            // setthreaddLogin.
            try
            {
                PelvaVia.Catering.UIs.PublicForms.PublicClass.SoundPlayer(3);
                // Raised before the loop starts. Clearing it from the UI thread is how other
                // handlers ask this loop to end.
                Models.Returns.getfromWindowFlagClass.setthreaddLogin = true;
                while (true)
                {
                    if (Models.Returns.getfromWindowFlagClass.setthreaddLogin)
                    {
                        // The wait comes before each read, so the first attempt happens one second
                        // after the thread starts.
                        Thread.Sleep(1000);
                        if (Public.ReadCardDeviceCls.Count == 0)
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
                            }));
                            break;
                        }
                        string errMsg = "";
                        // A non-empty errMsg means the read failed: a toast is shown and polling
                        // continues. An empty ID with no error means no card yet, and the loop
                        // keeps waiting.
                        string ReadCardID = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out  errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                Toast.makeText(gdMemberAdd, errMsg).show();
                            }));
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(ReadCardID))
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    txtMemberNo.Text = ReadCardID;
                                    pwbUserPwd.Focus();
                                }));
                                break;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // Cleared on every normal exit, including after a successful read, so the flag
                // does not stay raised once the loop ends.
                Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
            }
            catch (Exception ex)
            {
                // Exceptions only reach the log, written on the UI thread; no message is shown to
                // the operator.
                Dispatcher.Invoke(new Action(() =>
                {
                    WriteLog("FindCard出错" + ex.Message + ex.StackTrace);
                }));
            }
        }
        /// <summary>
        /// 初始化会员信息
        /// </summary>
        private void InitMemAdd()
        {
            WriteLog(Application.Current.TryFindResource("str_Basicinformationloading").ToString());
            LblBirthday.Content = "";
            // Gender choices reuse the brand model, with brandno as the value and brandname as the
            // displayed text. The order matters because BtnOK_Click sends
            // comboBoxSex.SelectedIndex as the gender: 0 for the placeholder, 1 for male and 2 for
            // female.
            List<Models.brand> ListStore = new List<Models.brand>();
            Models.brand s = new Models.brand();
            s.brandno = "0";
            s.brandname = Application.Current.TryFindResource("str_strPleaseselectgender").ToString();
            ListStore.Add(s);
            s = new Models.brand();
            s.brandno = "1";
            s.brandname = Application.Current.TryFindResource("str_Male").ToString();
            ListStore.Add(s);
            Models.brand S1 = new Models.brand();
            S1.brandno = "2";
            S1.brandname = Application.Current.TryFindResource("str_Female").ToString();
            ListStore.Add(S1);
            comboBoxSex.ItemsSource = ListStore;
            comboBoxSex.DisplayMemberPath = "brandname";
            comboBoxSex.SelectedValuePath = "brandno";
            comboBoxSex.SelectedValue = 0;

            // Today's date in the current culture's short format; this box is not part of the
            // open-card request.
            txtMemberReg.Text = DateTime.Today.ToShortDateString();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Cancel on the code panel only steps back to the form: it hides the panel, clears the
            // typed code, and stops and resets the countdown, so the next OK press runs the code
            // check again. Cancel on the form stops card polling and closes the window.
            if (SpYZM.Visibility == Visibility.Visible)
            {
                SpYZM.Visibility = Visibility.Collapsed;
                grd_panel.Visibility = Visibility.Visible;
                txtMemYzm.Text = "";
                disTimer.Stop();
                LblJSQ.Content = Application.Current.TryFindResource("str_Retryafter60seconds").ToString();
                countSecond = 59;
            }
            else
            {
                // Clearing the flag lets FindICCard leave its loop, and Abort also ends it while
                // it sleeps; any exception from Abort is ignored.
                if (threadFindCard != null)
                {
                    Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
                    try
                    {
                        threadFindCard.Abort();
                    }
                    catch (Exception) { }
                }
                Close();
            }
        }
        /// <summary>
        /// User_Check
        /// </summary>
        /// <returns></returns>
        private string User_Check()
        {
            // Asks the server, through GetUserCheckCard with the card number, trimmed phone and
            // store-card setting, whether opening this card needs an SMS code. It returns
            // res.is_send_code when the response code is "0" and carries a result, and null when
            // list or res is missing. For a non-zero code or an exception it first shows a modal
            // message box, then returns null.
            WriteLog(Application.Current.TryFindResource("str_Mobilephoneverificationcode").ToString());
            try
            {
                // Local variable only; the callers store the returned value in the uflg field
                // themselves.
                string uflg = "0";
                UserCheckRequest userCheckRequest = new UserCheckRequest();
                //必填位置 会员号
                userCheckRequest.acno = txtMemberNo.Text.ToString();
                //必填位置 手机号
                userCheckRequest.phone = txtMemberTel.Text.ToString().Trim();
                //必填位置 开启储蓄卡
                userCheckRequest.isstorecard = Public.OpenSshStoreCard;
                string msg = "";
                string code = "";
                WeiLiveModel returnApi = employeeService.GetUserCheckCard(userCheckRequest, true);
                // A null service response leaves code empty, so it is handled like a server error
                // with an empty message.
                if (returnApi != null)
                {
                    msg = returnApi.msg;
                    code = returnApi.code;
                }
                if (code == "0")
                {
                    WeiLiveModelList lis = returnApi.list;
                    if (lis != null)
                    {
                        WeiLiveModelResult res = lis.res;
                        if (res != null)
                        {
                            uflg = res.is_send_code;
                            return uflg;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    }.ShowDialog();
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An exception, including one from the service call, is shown as text in a modal
                // box owned by this window and logged with its stack trace.
                MsgBox m = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), ex + "", MsgBoxButton.OK);
                WriteLog(ex.StackTrace + ex.Message + ex.InnerException);
                m.Owner = this;
                m.ShowInTaskbar = false;
                m.ShowDialog();
                return null;
            }
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Second stage, with the code panel visible: the only local check is that a code was
            // typed, then the open-card request is sent.
            if (SpYZM.Visibility == Visibility.Visible)
            {
                if (!string.IsNullOrEmpty(txtMemYzm.Text.ToString()))
                {
                    //OpenCardRequest
                    OpenCardRequest openCardRequest = new OpenCardRequest();
                    //必填位置 会员号
                    openCardRequest.acno = txtMemberNo.Text.ToString();
                    //必填位置 手机号
                    openCardRequest.phone = txtMemberTel.Text.ToString().Trim();
                    //必填位置 验证码
                    openCardRequest.code = txtMemYzm.Text.ToString().Trim();
                    openCardRequest.username = txtMemberName.Text.ToString().Trim();
                    openCardRequest.gender = comboBoxSex.SelectedIndex;
                    // The birthday is only sent once one has been picked from the calendar; until
                    // then the label stays empty.
                    if (!string.IsNullOrEmpty(LblBirthday.Content.ToString()))
                    {
                        openCardRequest.birthday = LblBirthday.Content.ToString();
                    }
                    openCardRequest.password = Password;
                    //必填位置 开启储蓄卡
                    openCardRequest.isstorecard = Public.OpenSshStoreCard;
                    string msg = "";
                    string code = "";
                    WeiLiveModel returnApi = employeeService.GetUserOpenCard(openCardRequest, true);
                    if (returnApi != null)
                    {
                        msg = returnApi.msg;
                        code = returnApi.code;
                    }
                    // Success needs both response code "0" and result "SUCCESS", and only then
                    // does the window close. Every other outcome shows the server message, which
                    // is empty when the service returned nothing, and leaves the window open for
                    // another try.
                    if (code == "0")
                    {
                        WeiLiveModelList lis = returnApi.list;
                        if (lis != null)
                        {
                            WeiLiveModelResult res = lis.res;
                            if (res != null)
                            {
                                if (res.result == "SUCCESS")
                                {
                                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Successfulcardopening").ToString(), MsgBoxButton.OK)
                                    {
                                        Owner = this,
                                        ShowInTaskbar = false
                                    }.ShowDialog();
                                    Close();
                                }
                                else
                                {
                                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                                    {
                                        Owner = this,
                                        ShowInTaskbar = false
                                    }.ShowDialog();
                                }
                            }
                            else
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false
                                }.ShowDialog();
                            }
                        }
                        else
                        {
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            }.ShowDialog();
                        }
                    }
                    else
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        }.ShowDialog();
                    }
                    return;
                }
                else
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_pleaseenterverificationcode").ToString()).show();
                    return;
                }
            }
            else
            {
                // First stage: validate the form. Passwords may be left empty, but a non-empty one
                // needs at least six characters after trimming and both boxes must match. The card
                // number must be non-empty and the trimmed phone exactly 11 characters long.
                WriteLog(Application.Current.TryFindResource("str_Clicktoaddamember").ToString());
                string pwd1 = pwbUserPwd.Password.Trim().ToString();
                string pwd2 = pwbReUserPwd.Password.Trim().ToString();
                // Stored before validation; a failed check returns before the value is ever sent.
                Password = pwd2;
                if (pwd1.Length > 0 && pwd1.Length < 6)
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_ThenumberoftradingpasswordsisnotenoughPleasereenter").ToString()).show();
                    pwbUserPwd.Focus();
                    // The rejected box is cleared and focused so the operator types it again from
                    // scratch.
                    pwbUserPwd.Password = "";
                    return;
                }
                if (pwd2.Length > 0 && pwd2.Length < 6)
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Thenumberofconfirmedpasswordsisnotenoughpleasereenter").ToString()).show();
                    pwbReUserPwd.Focus();
                    pwbReUserPwd.Password = "";
                    return;
                }

                if (pwbReUserPwd.Password.Trim().ToString() != pwbUserPwd.Password.Trim().ToString())
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Inconsistenttwicepasswordentered").ToString()).show();
                    pwbUserPwd.Focus();
                    pwbUserPwd.Password = "";
                    pwbReUserPwd.Password = "";
                    return;
                }

                if (string.IsNullOrEmpty(txtMemberNo.Text.ToString()))
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Pleaseswipeyourcardorenteryourmembercardnumber").ToString()).show();
                    return;
                }

                if (string.IsNullOrEmpty(txtMemberTel.Text.ToString().Trim()))
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Pleaseenterphonenumber").ToString()).show();
                    return;
                }
                else
                {
                    // Only the length is checked here; digits are enforced while typing by
                    // TxtMemberTel_TextChanged.
                    if (txtMemberTel.Text.ToString().Trim().Length != 11)
                    {
                        Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_pleaseenterthecorrectphonenumber").ToString()).show();
                        return;
                    }
                }
                // A full six-character code already in the box skips the check and submits
                // directly. Otherwise User_Check decides: null or empty stops here, "1" switches
                // to the code panel and starts the countdown, and any other value falls through to
                // open the card without a code.
                if (txtMemYzm.Text.ToString().Trim().Length != 6)
                {
                    uflg = User_Check();
                    if (String.IsNullOrEmpty(uflg))
                    {
                        return;
                    }
                    if (uflg == "1")
                    {
                        SpYZM.Visibility = Visibility.Visible;
                        grd_panel.Visibility = Visibility.Collapsed;
                        Fun();
                        return;
                    }
                }
                OpenCardRequest openCardRequest = new OpenCardRequest();
                //必填位置 会员号
                openCardRequest.acno = txtMemberNo.Text.ToString();
                //必填位置 手机号
                openCardRequest.phone = txtMemberTel.Text.ToString().Trim();
                //必填位置 验证码
                openCardRequest.code = txtMemYzm.Text.ToString().Trim();
                openCardRequest.username = txtMemberName.Text.ToString().Trim();
                openCardRequest.gender = comboBoxSex.SelectedIndex;
                // Unlike the second stage, the birthday is always sent here, as an empty string
                // when none was picked.
                openCardRequest.birthday = LblBirthday.Content.ToString();
                openCardRequest.password = Password;
                //必填位置 开启储蓄卡
                openCardRequest.isstorecard = Public.OpenSshStoreCard;
                string msg = "";
                string code = "";
                WeiLiveModel returnApi = employeeService.GetUserOpenCard(openCardRequest, true);
                if (returnApi != null)
                {
                    msg = returnApi.msg;
                    code = returnApi.code;
                }
                // Same result handling as the second stage: close only on "0" plus "SUCCESS",
                // otherwise show msg and stay open.
                if (code == "0")
                {
                    WeiLiveModelList lis = returnApi.list;
                    if (lis != null)
                    {
                        WeiLiveModelResult res = lis.res;
                        if (res != null)
                        {
                            if (res.result == "SUCCESS")
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Successfulcardopening").ToString(), MsgBoxButton.OK)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false
                                }.ShowDialog();
                                Close();
                            }
                            else
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false
                                }.ShowDialog();
                            }
                        }
                        else
                        {
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            }.ShowDialog();
                        }
                    }
                    else
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        }.ShowDialog();
                    }
                }
                else
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    }.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 验证码数字验证
        /// 1-6位数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMemYzm_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A non-numeric code only shows a toast and leaves the text as typed. A code longer
            // than six characters is cut to its first six, which raises this handler again with
            // the shortened text.
            if (!Patterns.IsNumber(txtMemYzm.Text.ToString().Trim()))
            {
                Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Theverificationcodeformatisincorrect").ToString()).show();
                return;
            }
            if (txtMemYzm.Text.ToString().Trim().Length > 6)
            {
                txtMemYzm.Text = txtMemYzm.Text.ToString().Trim().Substring(0, 6);
                Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Verificationcodeerror").ToString()).show();
                return;
            }
        }

        /// <summary>
        /// 验证码获取光标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMemYzm_GotFocus(object sender, RoutedEventArgs e)
        {
            // Makes the code box the target that CalYZM_NumClick edits.
            tbname = txtMemYzm;
        }

        private void TxtMemberTel_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Non-empty, non-numeric phone text is discarded whole rather than trimmed back; empty
            // text is allowed so the box can be cleared.
            if (!Patterns.IsNumber(txtMemberTel.Text.ToString().Trim()) && txtMemberTel.Text.ToString().Trim().Length > 0)
            {
                Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Thememberphoneformatisincorrect").ToString()).show();
                txtMemberTel.Text = "";
                txtMemberTel.Focus();
                return;
            }
        }

        private void TxtMemberTel_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a field closes an open birthday calendar; the other GotFocus and click
            // handlers do the same.
            if (CalBirthDay.Visibility == Visibility.Visible)
            {
                CalBirthDay.Visibility = Visibility.Collapsed;
            }
            TextBox textBox = sender as TextBox;
            // Uid marks the box with the keyboard mode: "0" with a hardware keyboard, "1" with the
            // soft keyboard.
            if (Public.isFullKeyboard)
            {
                textBox.Uid = "0";
            }
            else
            {
                textBox.Uid = "1";
            }
        }

        private void TxtMemberNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the card-number box ends polling: the cleared flag stops the loop, Abort
            // interrupts a sleeping thread, and failures from Abort are swallowed.
            if (threadFindCard != null)
            {
                Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
                try
                {
                    threadFindCard.Abort();
                }
                catch (Exception) { }
            }
            if (cal_no.Visibility == Visibility.Visible)
            {
                cal_no.Visibility = Visibility.Collapsed;
            }
        }

        private void TxtMemberNo_GotFocus(object sender, RoutedEventArgs e)
        {
            // A new polling thread starts on every focus; it is TxtMemberNo_LostFocus that stops
            // the previous one.
            if (Public.IsStartFindICCard)
            {
                threadFindCard = new System.Threading.Thread(new System.Threading.ThreadStart(FindICCard));
                threadFindCard.Start();
            }
            if (CalBirthDay.Visibility == Visibility.Visible)
            {
                CalBirthDay.Visibility = Visibility.Collapsed;
            }
            // The box is emptied on every focus, so returning to it always starts a new card
            // number.
            txtMemberNo.Text = "";
            if (Public.isFullKeyboard)
            {
                cal_no.Visibility = Visibility.Hidden;
            }
            else
            {
                // The on-screen number keypad is shown only in soft-keyboard mode, and only for
                // operators holding the PreEnterMemberNumber privilege.
                if (APICommons.ValidatePrivilege("PreEnterMemberNumber"))
                {
                    cal_no.Visibility = Visibility.Visible;
                }
                else
                {
                    cal_no.Visibility = Visibility.Hidden;
                }
            }
        }

        private void txtMemberNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
               TextBox tb = sender as TextBox;

                // Stream input ends when the buffer ends with '?' and holds more than two
                // characters. For 19 characters or fewer, the first and last are dropped:
                // ';1234567890?' (12 characters) gives meslength 10 and '1234567890'. Longer input
                // containing '=' keeps the text between the first character and '=': in
                // ';1111222233334444=5555?' the '=' is at index 17, so 16 characters are taken.
                // Longer input without '=' takes 16 characters starting at index 3.
                if (realmemcode.EndsWith("?") && realmemcode.Length > 2)
                {
                    if (realmemcode.Length > 19)
                    {
                        if (realmemcode.Contains('='))
                        {
                            int meslength = realmemcode.IndexOf('=') - 1;
                            tb.Text = realmemcode.Substring(1, meslength);
                            // The caret is placed at the end of the extracted number.
                            tb.Select(meslength, 0);
                            realmemcode = string.Empty;
                        }
                        else
                        {
                            tb.Text = realmemcode.Substring(3, 16);
                            tb.Select(16, 0);
                            realmemcode = string.Empty;
                        }
                    }
                    else
                    {
                        int meslength = realmemcode.Length - 2;
                        tb.Text = realmemcode.Substring(1, meslength);
                        tb.Select(meslength, 0);
                        realmemcode = string.Empty;
                    }
                }
                else if (tb.Text.StartsWith(";") || realmemcode.Length > 0)
                {
                    realmemcode += tb.Text;
                    tb.Text = "";
                }
                else if (tb.Text.Length > 50)
                {
                    string oldstr = tb.Text;
                    Toast.makeText(grd_panel, Application.Current.TryFindResource("str_EnterUpToFifty").ToString()).show();
                    tb.Text = oldstr.Remove(oldstr.Length - 1);
                    tb.Select(tb.Text.Length, 0);
                }


                // Only the first change is checked. When the new text fails ValidateUtil.IsVipNO,
                // the insertion is undone: at offset 0 one character is removed; elsewhere the
                // whole added length is removed and the caret returns to the insertion point.
                // Example: typing 'x' after '123' at offset 3, if '123x' is rejected, removes one
                // character at index 3 and leaves '123' with the caret at 3.
                TextChange[] changes = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(changes, 0);
                int intiExaltation = changes[0].Offset;

                if (changes[0].AddedLength > 0 && tb.Text.Length > 0)
                {
                    if (!PelvaVia.Catering.Commons.ValidateUtil.IsVipNO(tb.Text))
                    {
                        if (intiExaltation == 0)
                        {
                            tb.Text = tb.Text.Remove(intiExaltation, 1);
                        }
                        else
                        {
                            tb.Text = tb.Text.Remove(intiExaltation, changes[0].AddedLength);
                            tb.Select(intiExaltation, 0);
                        }
                    }
                }
            }
        }

        private void TxtMemberName_GotFocus(object sender, RoutedEventArgs e)
        {
            if (CalBirthDay.Visibility == Visibility.Visible)
            {
                CalBirthDay.Visibility = Visibility.Collapsed;
            }
            // Same calendar closing and Uid marking as TxtMemberTel_GotFocus.
            TextBox textBox = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                textBox.Uid = "0";
            }
            else
            {
                textBox.Uid = "1";
            }
        }

        /// <summary>
        /// 当窗口完全加载完成后执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesWindow_ContentRendered(object sender, EventArgs e)
        {
            //设置为可输入
            IsEnabled = true;
        }

        private void WriteLog(string content)
        {
            // Every log line from this window goes to the shared Api log under the text of
            // resource str_Newmember.
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Newmember").ToString(), content);
        }


        /// <summary>
        /// 文本框点击触发软键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // A click opens the soft keyboard under the box only when the keyboard is closed; an
            // open keyboard stays where it is.
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing first and then reopening after PlacementTarget changes is what repositions
            // the popup under the new box. StaysOpen is true only while that box has keyboard
            // focus; otherwise a click outside the popup closes it.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }
        private void CreateKeyboards(TextBox textBox)
        {
            //创建Popup软键盘
            popupKeyboards = new Popup();
            // Transparent popup that slides in below its target; it stays closed until
            // OpenKeyboards opens it.
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            // The keyboard control is built with the given box, and its Close event closes the
            // popup.
            PelvaVia.Catering.WpfControls.KeyBoards keyboards = new WpfControls.KeyBoards(textBox);
            keyboards.Close += this.KeyBoards_Close;
            popupKeyboards.Child = keyboards;

            // The popup is added to the WindowShowDialog panel so it sits in this window's tree;
            // Window_Unloaded clears that panel.
            WindowShowDialog.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// 会员卡号数字键盘触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cal_no_NumClick(object sender, CalculatorArgs e)
        {
            string newNum = e.Num;
            // Keys with an empty Num are ignored before their key type is read.
            if (string.IsNullOrEmpty(newNum))
                return;

            CalculatorKeyType t = e.KeyType;
            switch (t)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    {
                        // A digit, '00' or point replaces the current selection at the caret.
                        // Example: text '1234', caret at 2, no selection, key '5' gives
                        // '12'+'5'+'34' = '12534' with the caret moved to 3; '00' moves it by 2
                        // instead.
                        int position = txtMemberNo.SelectionStart;

                        txtMemberNo.Text = txtMemberNo.Text.Substring(0, position) + newNum + txtMemberNo.Text.Substring(position + txtMemberNo.SelectedText.Length);

                        if (newNum.Equals("00"))
                            position += 2;
                        else
                            position += 1;

                        txtMemberNo.Focus();
                        txtMemberNo.Select(position, 0);
                        break;
                    }
                case CalculatorKeyType.Delete:
                    {
                        // Delete removes the selection if there is one, otherwise the character
                        // before the caret: '12534' with the caret at 3 gives rePostion 2 and
                        // '1234' with the caret at 2. At position 0 with nothing selected, nothing
                        // changes.
                        int position = txtMemberNo.SelectionStart;

                        int rePostion = txtMemberNo.SelectedText.Length > 0 ? position : position - 1;
                        if (position != 0 || txtMemberNo.SelectedText.Length > 0)
                        {
                            txtMemberNo.Text = txtMemberNo.Text.Substring(0, rePostion) + txtMemberNo.Text.Substring(position + txtMemberNo.SelectedText.Length);

                            txtMemberNo.Focus();
                            txtMemberNo.Select(rePostion, 0);
                        }
                        break;
                    }
                case CalculatorKeyType.DeleteAll:
                    txtMemberNo.Text = "";
                    break;
            }


        }

        private void cal_no_SubmitClick(object sender, EventArgs e)
        {
            // Submitting hides the keypad and parks focus on txt_focus.
            cal_no.Visibility = Visibility.Hidden;
            txt_focus.Focus();
        }

        private void Image_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Clicking the birthday icon toggles the calendar. Before showing it, focus moves to
            // txt_focus, taking it off any text box.
            if (CalBirthDay.Visibility == Visibility.Visible)
            {
                CalBirthDay.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                txt_focus.Focus();
                CalBirthDay.Visibility = Visibility.Visible;
            }
        }

        private void Label_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Same toggle as Image_MouseDown, for the birthday label.
            if (CalBirthDay.Visibility == Visibility.Visible)
            {
                CalBirthDay.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                txt_focus.Focus();
                CalBirthDay.Visibility = Visibility.Visible;
            }
        }

        private void CalBirthDay_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // The picked date is stored as yyyy-MM-dd, the form sent as the birthday, and picking
            // a date closes the calendar.
            LblBirthday.Content = CalBirthDay.SelectedDate.Value.ToString("yyyy-MM-dd");
            CalBirthDay.Visibility = Visibility.Collapsed;
        }

        private void WindowShowDialog_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Only clicks whose source is a Grid close the calendar; clicks on other controls
            // leave it open.
            if (e.Source is Grid)
            {
                if (CalBirthDay.Visibility == Visibility.Visible)
                {
                    CalBirthDay.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void ComboBoxSex_MouseDown(object sender, RoutedEventArgs e)
        {
            if (CalBirthDay.Visibility == Visibility.Visible)
            {
                CalBirthDay.Visibility = Visibility.Collapsed;
            }
        }

        private void CalYZM_NumClick(object sender, CalculatorArgs e)
        {
            // tbname falls back to the code box when no box has been focused yet. Editing follows
            // the same caret rules as cal_no_NumClick.
            if (tbname == null)
            {
                tbname = txtMemYzm;
            }
            string newNum = e.Num;
            if (string.IsNullOrEmpty(newNum))
                return;

            CalculatorKeyType t = e.KeyType;
            switch (t)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    {
                        int position = tbname.SelectionStart;

                        tbname.Text = tbname.Text.Substring(0, position) + newNum + tbname.Text.Substring(position + tbname.SelectedText.Length);

                        if (newNum == "00")
                            position += 2;
                        else
                            position += 1;

                        tbname.Focus();
                        tbname.Select(position, 0);
                        break;
                    }
                case CalculatorKeyType.Delete:
                    {
                        int position = tbname.SelectionStart;

                        int rePostion = tbname.SelectedText.Length > 0 ? position : position - 1;
                        if (position != 0 || tbname.SelectedText.Length > 0)
                        {
                            tbname.Text = tbname.Text.Substring(0, rePostion) + tbname.Text.Substring(position + tbname.SelectedText.Length);

                            tbname.Focus();
                            tbname.Select(rePostion, 0);
                        }
                        break;
                    }
                // Clear does nothing on this keypad.
                case CalculatorKeyType.DeleteAll:

                    break;


            }
        }

        public void Fun()
        {
            //从59秒开始倒数
            disTimer = new DispatcherTimer();//实例化计时器
            // One tick per second, with the counter reset to 59 before the start, so each sent
            // code restarts the full countdown.
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);//设置计时器的时间间隔
            disTimer.Tick += DisTimer_Tick;//添加事件执行方法
            countSecond = 59;
            disTimer.Start();//启动计时器
        }

        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // The label shows 59 down to 1, one value per tick. On the tick that finds 0, about 60
            // seconds after Fun, the timer stops, the label becomes a resend button, and click and
            // touch handlers are attached. Every counting tick detaches them first, so the label
            // cannot be pressed during the countdown and never carries the handlers twice.
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblJSQ.Content = Application.Current.TryFindResource("str_Receiveverificationcode").ToString();
                LblJSQ.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F09C2A"));
                LblJSQ.MouseLeftButtonDown += new MouseButtonEventHandler(LblJSQ_MouseDown);
                LblJSQ.TouchDown += new EventHandler<TouchEventArgs>(LblJSQ_MouseDown);
                return;
            }
            else
            {
                LblJSQ.MouseLeftButtonDown -= new MouseButtonEventHandler(LblJSQ_MouseDown);
                LblJSQ.TouchDown -= new EventHandler<TouchEventArgs>(LblJSQ_MouseDown);
                LblJSQ.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#B9B9B9"));
                // The tick runs on the dispatcher that created the timer, so the direct branch is
                // the normal path; BeginInvoke covers a call from another thread.
                if (LblJSQ.Dispatcher.CheckAccess())
                {
                    LblJSQ.Content = countSecond + Application.Current.TryFindResource("str_Retryinseconds").ToString();
                    countSecond--;
                }
                else
                {
                    LblJSQ.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        LblJSQ.Content = countSecond + Application.Current.TryFindResource("str_Retryinseconds").ToString();
                        countSecond--;
                    }));
                }
            }
        }

        private void LblJSQ_MouseDown(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            // A resend does nothing once a six-character code is typed, and it needs a card number
            // and an 11-character phone. A "1" from User_Check shows a toast and restarts the
            // countdown, "2" shows a toast that no code is needed, and any other result does
            // nothing more.
            if (txtMemYzm.Text.ToString().Trim().Length != 6)
            {
                if (txtMemberNo.Text.ToString().Trim().Length == 0)
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Pleaseswipeyourcardorenteryourmembercardnumber").ToString()).show();
                    return;
                }
                if (txtMemberTel.Text.ToString().Trim().Length != 11)
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Pleaseenteramemberphonenumber").ToString()).show();
                    return;
                }
                uflg = User_Check();
                if (uflg == "1")
                {
                    Toast.makeText(SpYZM, Application.Current.TryFindResource("str_Theverificationcodehasbeensentpleasecheck").ToString()).show();
                    Fun();
                    return;
                }
                else if (uflg == "2")
                {
                    Toast.makeText(SpYZM, Application.Current.TryFindResource("str_Noneedtosendaverificationcodeforthisoperation").ToString()).show();
                    return;
                }
            }
        }

        private void PwbUserPwd_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            PasswordBox passwordbx = sender as PasswordBox;
            // Enter steps through the password boxes. A non-empty password shorter than six
            // characters is cleared. From the first box, focus moves to the emptied confirmation
            // box. From the confirmation box, a mismatch clears both and returns to the first,
            // while a match moves on to the name box.
            if (e.Key == System.Windows.Input.Key.Enter || e.Key == Key.Return)
            {
                if (passwordbx.Password.Trim().Length > 0 && (passwordbx.Password.Trim().Length < 6))
                {
                    Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Thenumberofpasswordsisnotenoughpleasereenter").ToString()).show();
                    passwordbx.Focus();
                    passwordbx.Password = "";
                    return;
                }
                else
                {
                    if (passwordbx.Name == "pwbUserPwd")
                    {
                        pwbReUserPwd.Focus();
                        pwbReUserPwd.Password = "";
                        return;
                    }
                    else
                    {
                        if (pwbReUserPwd.Password.Trim().ToString() != pwbUserPwd.Password.Trim().ToString())
                        {
                            Toast.makeText(gdMemberAdd, Application.Current.TryFindResource("str_Inconsistenttwicepasswordentered").ToString()).show();
                            pwbUserPwd.Focus();
                            pwbUserPwd.Password = "";
                            pwbReUserPwd.Password = "";
                            return;
                        }
                        txtMemberName.Focus();
                        return;
                    }
                }
            }
            else if (e.Key == System.Windows.Input.Key.Space)
            {
                // Space is swallowed so it never reaches the password.
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }
        }

        private void PwbUserPwd_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text that ValidateUtil.IsNumber rejects is marked handled and never reaches
            // the password box.
            if (!ValidateUtil.IsNumber(e.Text))
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving a box closes the soft keyboard; CloseKeyboards does nothing in full-keyboard
            // mode.
            CloseKeyboards();
        }

        /// <summary>
        /// Unload主窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases the popup and empties the panel it was added to; errors during teardown
                // are ignored.
                popupKeyboards = null;
                focusedTextBox = null;
                WindowShowDialog.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Touching a field gives it focus, which runs that field's GotFocus handler.
        /// </summary>
        private void TxtMemberTel_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void PwbReUserPwd_TouchDown(object sender, TouchEventArgs e)
        {
            // Unlike the other touch handlers, this one marks the touch as handled so it is not
            // routed further.
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as PasswordBox).Focus();
        }

        private void ComboBoxSex_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as ComboBox).Focus();
        }

        private void TxtMemberNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        private void TxtMemYzm_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtMemberName_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
