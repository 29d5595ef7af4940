/*
 * Collects a second employee's authorization for a privileged action on a bill and reports the
 * outcome through DialogResult. Four routes end in the same server check: employee number with
 * password, a staff card read into txt_swipcard, a fingerprint matched against
 * PublicClass.fingerprintListResponseModel, and an "sj_" code entered in the number box. Each
 * route fills AuthorizationRequestsCls from the constructor's table, bill detail, privilege and
 * promotion values and calls AccreditService.GetAccredit. On code "0" the returned limits go into
 * Public, a "Give" request may still be refused by a plug-in, and the window closes with
 * DialogResult true.
 */
using ElectronicEquipment.Fingerprint;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Fingerprint;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Accredit;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Image = System.Windows.Controls.Image;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using TextBox = System.Windows.Controls.TextBox;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// AuthorizationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizationWindow : Window
    {
        /// <summary>
        /// Optional caller data for the "Give" check: para[0] is handed to the plug-in as the
        /// triggering object, and para[1] is read as the OrderDishesListClasss whose limits and
        /// GiveBool the plug-in works on.
        /// </summary>
        object[] para;


        /// <summary>
        /// Employee found by the last card validation. UserValidate overwrites it on every card
        /// attempt and may leave it null, in which case the card request carries a null accreditNo.
        /// </summary>
        UserValidateReturn user = new UserValidateReturn();
        OperateService operateService = new OperateService();
        /// <summary>
        /// One instance sends both the authorization request and the follow-up record request that
        /// is made after a success.
        /// </summary>
        AccreditService accreditService = new AccreditService();
        #region 模拟键盘输入

        /// <summary>
        /// Win32 call that injects a key event into the system input queue. Calculator1_NumClick
        /// needs it for the password box, because a PasswordBox exposes no Text or caret position
        /// to splice into. Flag 1 sends a press with no release, and flag 2 (KEYEVENTF_KEYUP) sends
        /// a release.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int keybd_event(System.Windows.Forms.Keys bVk, byte bScan, int dwFlags, int dwExtralnfo);

        #endregion
        private string Authorizationtableno; //当前操作反结较台的台号或外卖单号
        private string Authorizationbillbackdetailed; //当前操作反结较的品项明细ID，
        private string privilegenos; //当前需要授权的权限编号
        private int iAccreditType; //2正餐外卖的授权2逐单授权
        private int ibillType; //单据类型
        int dsid;//优惠活动ID
        private System.Windows.Controls.TextBox tbname; //当前焦点输入框名
        public AuthorizationRequestsClass AuthorizationRequestsCls;
        /// <summary>
        /// 0 means employee number and password, 1 means card swipe. Window_Loaded and the two mode
        /// tabs set it, and Btn_Confirm_Click reads it to choose the request type.
        /// </summary>
        private int usetype;
        /// <summary>
        /// Requests carry this bean's pid, grade and rule_name with handleType 1 only when pid is
        /// above 0. Otherwise they carry dsid with handleType 0. Only the ManualPromotionBean
        /// constructor replaces it.
        /// </summary>
        ManualPromotionBean manualPromotionBean = new ManualPromotionBean();

        /// <summary>
        /// Base constructor: the dsid and ManualPromotionBean constructors run this body first and
        /// only then set their own field, so everything done here sees dsid 0 and the default bean.
        /// </summary>
        public AuthorizationWindow(int accreditTypeFlag, string vtableno, string ibillbackdetailed, string privilegeno, int accreditbillType, string FormTitleString, object[] para = null)
        {
            this.para = para;

            // Must come before any named control is used, because the fields below are only filled
            // by InitializeComponent.
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // The window spans the primary screen's full width and cannot be resized.
            this.Width = SystemParameters.PrimaryScreenWidth;
            authorizationNo.Focus();
            Authorizationtableno = vtableno;
            Authorizationbillbackdetailed = ibillbackdetailed;
            privilegenos = privilegeno;
            iAccreditType = accreditTypeFlag;
            ibillType = accreditbillType;
            FormTitle.Content = FormTitleString;
            // Lets a scanned "sj_" code in the number box authorize on Enter, apart from the
            // confirm button.
            authorizationNo.KeyDown += AuthorizationNo_KeyDown;

            if (Public.isFullKeyboard)
            {
                // Both keyboard modes end up with the same setup: Esc activates btn_cancel and
                // Enter activates btn_confirm.
                btn_cancel.IsCancel = true;
                btn_confirm.IsDefault = true;
            }
            else
            {
                btn_cancel.IsCancel = true;
                btn_confirm.IsDefault = true;
            }
            // The fingerprint handler is attached only once the window has rendered and is
            // detached in Closing. Scans therefore reach this window only while it is open, and
            // the shared FingerprintService instance does not keep holding a closed window through
            // its event.
            ContentRendered += (s, e) =>
            {
                //指纹
                FingerprintService.Instance.doWorkEvent += Instance_doWorkEvent;

            };
            this.Closing += (s, e) =>
            {
                //指纹
                FingerprintService.Instance.doWorkEvent -= Instance_doWorkEvent;

            };
        }



        /// <summary>
        /// Handles a scanned authorization code on Enter. The trimmed text must split on '_' into
        /// exactly three parts with "sj" first, e.g. "sj_1024_T". Here 1024 becomes accreditNo and
        /// T is a Unix time in seconds. Any other text is ignored by this handler.
        /// </summary>
        private void AuthorizationNo_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter && !string.IsNullOrEmpty(authorizationNo.Text.Trim()))
                {
                    var s = authorizationNo.Text.Trim().Split('_');
                    if (s.Length == 3 && s[0] == "sj")
                    {
                        // Codes older than 60 seconds are refused: if now is N, T = N-60 passes
                        // and T = N-61 is rejected. A non-numeric third part makes long.Parse
                        // throw, which the catch below logs.
                        if (DateTimeHelper.GetTimeStampForSeconds() - long.Parse(s[2]) > 60)
                        {
                            new SimpleReminder(System.Windows.Application.Current.FindResource("m_202202071036").ToString(), 3).ShowDialog();
                            // Clearing the box lets the next scan start from empty text.
                            authorizationNo.Text = "";
                            return;
                        }

                        AuthorizationRequestsCls = new AuthorizationRequestsClass();
                        // Request type 3 marks this scanned-code route. Btn_Confirm_Click uses 0
                        // for number and password, 1 for card and 2 for fingerprint.
                        AuthorizationRequestsCls.type = 3;
                        AuthorizationRequestsCls.accreditNo = s[1];
                        AuthorizationRequestsCls.billdetailedid = Authorizationbillbackdetailed;
                        AuthorizationRequestsCls.tableno = Authorizationtableno;
                        // This route takes the logged-in operator number as given, with none of
                        // the fallbacks Btn_Confirm_Click applies when LoginNo is empty.
                        AuthorizationRequestsCls.epno = Public.LoginNo;
                        AuthorizationRequestsCls.pvno = privilegenos;
                        AuthorizationRequestsCls.accreditType = iAccreditType;
                        AuthorizationRequestsCls.billType = ibillType;
                        if (manualPromotionBean != null && manualPromotionBean.pid > 0)
                        {
                            AuthorizationRequestsCls.dsid = manualPromotionBean.pid;
                            AuthorizationRequestsCls.dsidGrade = manualPromotionBean.grade;
                            AuthorizationRequestsCls.dsName = manualPromotionBean.rule_name;
                            AuthorizationRequestsCls.handleType = 1;
                        }
                        else
                        {
                            AuthorizationRequestsCls.dsid = dsid;
                            AuthorizationRequestsCls.handleType = 0;
                        }
                        // Sent straight away, without the CommonService().OnLine check that
                        // Btn_Confirm_Click makes first.
                        AccreditReturns returns = accreditService.GetAccredit(AuthorizationRequestsCls, true);
                        if (returns != null)
                        {
                            if (returns.code == "0")
                            {
                                // For a "Give" request opened with para, the
                                // CheckTheAmountOfGiveControl plug-in judges the gift against the
                                // limits just returned. It signals refusal by setting GiveBool
                                // true, in which case this route returns quietly and leaves the
                                // window open.
                                if (privilegenos == "Give" && para != null)
                                {
                                    var checkTheAmountOfGiveControl = Public.GetPluginByName("CheckTheAmountOfGiveControl");
                                    if (checkTheAmountOfGiveControl != null)
                                    {
                                        object sender1 = para[0];
                                        OrderDishesListClasss orderDish = para[1] as OrderDishesListClasss;
                                        orderDish.ordergivelimit = returns.ordergivelimit;
                                        orderDish.singlegivelimit = returns.singlegivelimit;
                                        // Resetting both fields before the call means only this
                                        // check's verdict is read afterwards.
                                        orderDish.GiveBool = false;//默认通过
                                        orderDish.GiveMsg = "";//默认通过
                                        // Register has to run before Execute so that "checkGive"
                                        // works on this orderDish.
                                        checkTheAmountOfGiveControl.Register(new object[] { sender1, orderDish });//注册事件触发的窗体对象
                                        checkTheAmountOfGiveControl.Execute("checkGive");//调用插件
                                        if (orderDish.GiveBool)
                                        {
                                            return;
                                        }
                                    }
                                }
                                // The scanned number is replaced with the accreditNo the server
                                // returned, so a caller reading AuthorizationRequestsCls sees the
                                // server's value. Btn_Confirm_Click keeps the entered value
                                // instead.
                                AuthorizationRequestsCls.accreditNo = returns.accreditNo;
                                // The authorizer's discount ceiling and give limits are left in
                                // Public for the code that opened the window.
                                Public.AuthorizationMaxdiscount = returns.discountceiling;
                                Public.AuthorizationOrdergivelimit = returns.ordergivelimit;
                                Public.AuthorizationSinglegivelimit = returns.singlegivelimit;
                                #region 权限使用在权限明细记录表中添加一条数据
                                // Away from the fast-food table number, the same request is sent
                                // again with accreditType switched to 2, except for "WipeZero".
                                // Its answer is not checked, so a failure here does not stop the
                                // authorization. accreditType stays 2 in AuthorizationRequestsCls
                                // afterwards.
                                if (AuthorizationRequestsCls.tableno != FastFoodClass.KCtableNo)
                                {
                                    AuthorizationRequestsCls.accreditType = 2;
                                    if (AuthorizationRequestsCls.pvno != "WipeZero")
                                    {
                                        AccreditReturns returns1 = accreditService.GetAccredit(AuthorizationRequestsCls, true);
                                    }
                                }
                                #endregion
                                // Setting DialogResult works only on a window opened with
                                // ShowDialog. Otherwise WPF throws InvalidOperationException,
                                // which the catch below logs.
                                DialogResult = true;
                                this.Close();
                            }
                            else
                            {
                                // A refusal shows the server's msg in gMsg and keeps the window
                                // open for another try.
                                ToastControlsClass.makeText(gMsg, returns?.msg).show();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in this handler, such as a malformed timestamp or a service
                // exception, ends up only in this log entry, and the window stays open.
                WebUtils.WriteLog("授权", "AuthorizationNo_KeyDown错误：" + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 指纹回调
        /// </summary>
        /// <param name="image"></param>
        /// <param name="data"></param>
        /// <param name="len"></param>
        private void Instance_doWorkEvent(Bitmap image, byte[] data, int len)
        {
            try
            {
                // The scan can arrive off the UI thread, so all work is queued on the window's
                // dispatcher. Exceptions thrown inside the queued lambda surface later on the
                // dispatcher, not in the empty catch here.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only the first len bytes of the buffer belong to this scan, so they are
                    // copied out before identification.
                    data = data.Take(len).ToArray();
                    // The stored templates are used only when the list answer succeeded and its
                    // first entry has at least one group. If not, the scan is ignored without any
                    // message.
                    if (PublicClass.fingerprintListResponseModel != null && PublicClass.fingerprintListResponseModel.code == "0" && PublicClass.fingerprintListResponseModel.list != null && PublicClass.fingerprintListResponseModel.list.Any() && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists != null && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Count > 0)
                    {
                        int i = 0;
                        List<Tuple<int, int>> ef = new List<Tuple<int, int>>();
                        // The matcher is rebuilt from the current list on every scan, so templates
                        // left over from an earlier scan cannot produce a match.
                        FingerprintService.Instance.Clear();
                        foreach (var item in PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists)
                        {
                            // Groups whose fingerPrintCount is 0 are skipped, and their
                            // fingerPrints are not read.
                            if (item.fingerPrintCount != 0)
                            {
                                foreach (var item1 in item.fingerPrints)
                                {
                                    // Local ids start at 1 because Identify uses values above 0
                                    // for a match. Example: three templates for epid 7 and then
                                    // one for epid 9 get ids 1, 2, 3 → 7 and 4 → 9, so Identify
                                    // returning 4 resolves to epid 9.
                                    i++;
                                    ef.Add(new Tuple<int, int>(i, item1.epid));
                                    FingerprintService.Instance.Add(FingerprintService.Instance.Base64ToByte(item1.fingerprint), i);
                                }
                            }
                        }
                        var localid = 0;
                        int res;
                        localid = res = FingerprintService.Instance.Identify(data);

                        if (res > 0)
                        {
                            // localid is reused to hold the employee id found in ef for the
                            // matched local id.
                            localid = ef.Where(s => s.Item1 == localid).First().Item2;
                            // The first group with that epid supplies the employee number. If no
                            // group has it, the match leads to nothing.
                            var epno = PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Where(s => s.epid == localid).FirstOrDefault();
                            if (epno != null)
                            {
                                // A synthetic employees sender selects the fingerprint route (type
                                // 2) in Btn_Confirm_Click. The null e skips the Handled step.
                                Btn_Confirm_Click(new employees { epno = epno.epno }, null);
                            }
                        }
                        else
                        {
                            // No template matched the scan.
                            new SimpleReminder(System.Windows.Application.Current.FindResource("m_202112070946").ToString(), 3).ShowDialog();

                        }
                    }
                }));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Promotion-activity variant: dsid is set after the base constructor and is sent with
        /// handleType 0 while the bean's pid is not above 0.
        /// </summary>
        public AuthorizationWindow(int accreditTypeFlag, string vtableno, string ibillbackdetailed, string privilegeno, int accreditbillType, int dsids, string FormTitleString) : this(accreditTypeFlag, vtableno, ibillbackdetailed, privilegeno, accreditbillType, FormTitleString)
        {
            dsid = dsids;
        }
        /// <summary>
        /// Manual-promotion variant. dsid copies the bean's pid, so a bean with pid 0 sends dsid 0
        /// with handleType 0.
        /// </summary>
        public AuthorizationWindow(int accreditTypeFlag, string vtableno, string ibillbackdetailed, string privilegeno, int accreditbillType, ManualPromotionBean manualPromotionBeanTmp, string FormTitleString) : this(accreditTypeFlag, vtableno, ibillbackdetailed, privilegeno, accreditbillType, FormTitleString)
        {
            manualPromotionBean = manualPromotionBeanTmp;
            dsid = manualPromotionBeanTmp.pid;
        }

        /// <summary>
        /// 虚拟键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {
            // Feeds the on-screen keypad into whichever of the two boxes has focus. A key whose
            // Num is empty is ignored whatever its type, delete keys included. Nothing happens
            // when neither box is focused.
            int location;
            // tbname only ever refers to authorizationNo. It is set here or in
            // AuthorizationNo_GotFocus.
            if (tbname == null)
            {
                tbname = authorizationNo;
            }

            string num = e.Num;
            if (string.IsNullOrEmpty(num))
            {
                return;
            }

            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    if (authorizationNo.IsFocused)
                    {
                        location = tbname.SelectionStart;
                        // Any selection is replaced by the digits. Example: with "123", caret 1
                        // and no selection, "5" gives "1523" with the caret at 2. With "23"
                        // selected (start 1, length 2), "5" gives "15" with the caret at 2.
                        tbname.Text = tbname.Text.Substring(0, location) + num + tbname.Text.Substring(location + tbname.SelectedText.Length);
                        // "00" inserts two characters, so the caret moves two places. Digits and
                        // the point move it one.
                        if (num == "00")
                        {
                            location += 2;
                        }
                        else
                        {
                            location++;
                        }

                        tbname.Focus();
                        tbname.Select(location, 0);
                    }
                    else if (authorizationPwd.IsFocused)
                    {

                        switch (e.Num)
                        {
                            case "1":
                                // Single digits send only the press (flag 1). "00" sends press and
                                // release twice.
                                keybd_event(System.Windows.Forms.Keys.D1, 0, 1, 0);
                                break;
                            case "2":
                                keybd_event(System.Windows.Forms.Keys.D2, 0, 1, 0);
                                break;
                            case "3":
                                keybd_event(System.Windows.Forms.Keys.D3, 0, 1, 0);
                                break;
                            case "4":
                                keybd_event(System.Windows.Forms.Keys.D4, 0, 1, 0);
                                break;
                            case "5":
                                keybd_event(System.Windows.Forms.Keys.D5, 0, 1, 0);
                                break;
                            case "6":
                                keybd_event(System.Windows.Forms.Keys.D6, 0, 1, 0);
                                break;
                            case "7":
                                keybd_event(System.Windows.Forms.Keys.D7, 0, 1, 0);
                                break;
                            case "8":
                                keybd_event(System.Windows.Forms.Keys.D8, 0, 1, 0);
                                break;
                            case "9":
                                keybd_event(System.Windows.Forms.Keys.D9, 0, 1, 0);
                                break;
                            case "0":
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 1, 0);
                                break;
                            case "00":
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 1, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 1, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                                break;
                        }
                    }
                    break;
                case CalculatorKeyType.Delete:
                    if (authorizationNo.IsFocused)
                    {
                        location = tbname.SelectionStart;
                        // With a selection, the selection is removed and the caret stays at its
                        // start. Otherwise the character before the caret is removed. Example:
                        // "1523" with the caret at 2 and no selection becomes "123" with the caret
                        // at 1.
                        var len = tbname.SelectedText.Length > 0 ?
                            location : location - 1;
                        // Caret at 0 with nothing selected: there is nothing before it to delete.
                        if (location == 0 && tbname.SelectedText.Length <= 0)
                        {
                            break;
                        }
                        tbname.Text = tbname.Text.Substring(0, len) +
                                        tbname.Text.Substring(location +
                                                              tbname.SelectedText.Length);
                        tbname.Focus();
                        tbname.Select(len, 0);
                    }
                    else if (authorizationPwd.IsFocused)
                    {
                        // The password box is edited through an injected Backspace, because its
                        // text cannot be spliced here.
                        keybd_event(System.Windows.Forms.Keys.Back, 0, 1, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    if (authorizationNo.IsFocused)
                    {
                        // DeleteAll empties only the box that has focus.
                        authorizationNo.Clear();
                    }
                    else if (authorizationPwd.IsFocused)
                    {
                        authorizationPwd.Clear();
                    }

                    break;
            }
        }


        /// <summary>
        /// All text is selected on focus, so the next digit replaces it. The press-swallowing
        /// handler is detached while the box is focused, so clicks inside it place the caret
        /// normally. AuthorizationNo_LostFocus attaches it again.
        /// </summary>
        private void AuthorizationNo_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = authorizationNo;
            TextBox txt = (TextBox)sender;
            txt.SelectAll();
            txt.PreviewMouseDown -= AuthorizationNo_PreviewMouseDown;
        }

        /// <summary>
        /// As with the number box, a newly focused password box selects its content so new input
        /// replaces it.
        /// </summary>
        private void AuthorizationPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            PasswordBox txt = (PasswordBox)sender;
            txt.SelectAll();
        }

        /// <summary>
        /// Non-numeric text only raises a toast in gdAuthorization. The text is kept, and
        /// submission is not blocked here.
        /// </summary>
        private void AuthorizationNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(authorizationNo.Text.Trim()))
            {
                if (!Patterns.IsNumber(authorizationNo.Text.ToString().Trim()))
                {
                    ToastControlsClass.makeText(gdAuthorization, Application.Current.TryFindResource("str_TheenteredEmployeeNOisnotinthecorrectformat").ToString()).show();
                }
            }
        }
        #region 确定

        /// <summary>
        /// 确定
        /// </summary>
        private void Btn_Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Main authorization path, reached from the confirm button, from Enter in the card box
            // (null, null) and from a fingerprint match (employees sender, null). The sender's
            // type is tested before usetype, so a fingerprint match goes as type 2 even in card
            // mode. If the OnLine check fails, no GetAccredit call is made.
            if (e != null) { e.Handled = true; }

            // A fresh request for each attempt keeps values from an earlier attempt, such as a
            // previous password, out of this one.
            AuthorizationRequestsCls = new AuthorizationRequestsClass();
            if (sender?.GetType() == typeof(employees))
            {
                var emp = sender as employees;
                AuthorizationRequestsCls.type = 2;
                AuthorizationRequestsCls.accreditNo = emp.epno;

            }
            else if (usetype == 0)
            {
                //判断当前授权员工编号为空就不让提交
                if (string.IsNullOrEmpty(authorizationNo.Text.ToString()))
                {
                    ToastControlsClass.makeText(gMsg, Application.Current.TryFindResource("str_PleaseentertheauthorizedEmployeeNO").ToString()).show();
                    authorizationNo.Focus();
                    return;
                }
                //判断当前授权员工密码为空就不让提交
                if (string.IsNullOrEmpty(authorizationPwd.Password.ToString()))
                {
                    ToastControlsClass.makeText(gMsg, Application.Current.TryFindResource("str_Pleaseentertheauthorizeduserpassword").ToString()).show();
                    authorizationPwd.Focus();
                    return;
                }
                AuthorizationRequestsCls.type = 0;
                AuthorizationRequestsCls.accreditNo = authorizationNo.Text;
                AuthorizationRequestsCls.accreditPwd = authorizationPwd.Password;

            }
            else
            {
                // Card route: the card number is validated first (request type 2) to find its
                // owner, and only then is the authorization sent as type 1.
                UserValidateRequest request = new UserValidateRequest();
                request.type = 2;
                request.cardno = txt_swipcard.Text.ToString();
                var usercode = "";
                string usermsg;
                UserValidate(request, out usercode, out usermsg, out user);
                // Any code other than "0" counts as failure, including the "" UserValidate reports
                // when the service returns null. The box is cleared and the server's msg is shown
                // beside the card panel.
                if (usercode != "0")
                {
                    txt_swipcard.Clear();
                    ToastControlsClass.makeText(sp_swipecard, usermsg).show();
                    return;
                }

                AuthorizationRequestsCls.type = 1;
                AuthorizationRequestsCls.accreditCardNo = txt_swipcard.Text.ToString();
                // user is null when validation returned no employee, and then accreditNo is sent
                // as null.
                AuthorizationRequestsCls.accreditNo = user?.epno;
                txt_swipcard.Clear();
            }

            AuthorizationRequestsCls.billdetailedid = Authorizationbillbackdetailed;
            AuthorizationRequestsCls.tableno = Authorizationtableno;
            // The logged-in operator is recorded when there is one. Otherwise the authorizer
            // stands in: the fingerprint employee, the typed number, or null on the card route.
            if (string.IsNullOrEmpty(Public.LoginNo))
            {
                if (sender?.GetType() == typeof(employees))
                {
                    AuthorizationRequestsCls.epno = (sender as employees).epno;
                }
                else if (usetype == 0)
                {
                    AuthorizationRequestsCls.epno = authorizationNo.Text;
                }
                else
                {
                    AuthorizationRequestsCls.epno = null;
                }
            }
            else
            {
                AuthorizationRequestsCls.epno = Public.LoginNo;
            }
            AuthorizationRequestsCls.pvno = privilegenos;
            AuthorizationRequestsCls.accreditType = iAccreditType;
            AuthorizationRequestsCls.billType = ibillType;
            if (manualPromotionBean != null && manualPromotionBean.pid > 0)
                    {
                AuthorizationRequestsCls.dsid = manualPromotionBean.pid;
                AuthorizationRequestsCls.dsidGrade = manualPromotionBean.grade;
                AuthorizationRequestsCls.dsName = manualPromotionBean.rule_name;
                AuthorizationRequestsCls.handleType = 1;
            }
            else
            {
                AuthorizationRequestsCls.dsid = dsid;
                AuthorizationRequestsCls.handleType = 0;
            }

            // Server reachability is checked before the request. If this fails, the else branch
            // below only reports it.
            var onlineModel = new CommonService().OnLine(false);
            if (onlineModel != null && onlineModel.code == "0")
            {


                AccreditReturns returns = accreditService.GetAccredit(AuthorizationRequestsCls, true);
                if (returns != null)
                {
                    if (returns.code == "0")
                    {
                        // Same "Give" plug-in check as the scanned-code route, but here a refusal
                        // is announced in a reminder before returning with the window still open.
                        if(privilegenos == "Give" && para!=null)
                        {
                            var checkTheAmountOfGiveControl = Public.GetPluginByName("CheckTheAmountOfGiveControl");
                            if (checkTheAmountOfGiveControl != null)
                            {
                                object sender1 = para[0];
                                OrderDishesListClasss orderDish = para[1] as OrderDishesListClasss;
                                orderDish.ordergivelimit = returns.ordergivelimit;
                                orderDish.singlegivelimit = returns.singlegivelimit;
                                orderDish.GiveBool=false;//默认通过
                                orderDish.GiveMsg = "";//默认通过
                                checkTheAmountOfGiveControl.Register(new object[] { sender1,orderDish });//注册事件触发的窗体对象
                                checkTheAmountOfGiveControl.Execute("checkGive");//调用插件
                                if (orderDish.GiveBool)
                                {
                                    new SimpleReminder(System.Windows.Application.Current.FindResource("str_Youdonothaveauthoritytooperate").ToString(), 3).ShowDialog();
                                    return ;
                                }
                            }
                        }
                        // Unlike the scanned-code route, accreditNo keeps the entered value rather
                        // than the server's.
                        Public.AuthorizationMaxdiscount = returns.discountceiling;
                        Public.AuthorizationOrdergivelimit = returns.ordergivelimit;
                        Public.AuthorizationSinglegivelimit = returns.singlegivelimit;
                        // Same follow-up request as the scanned-code route: accreditType becomes
                        // 2, "WipeZero" is skipped, and the answer is ignored.
                        if (AuthorizationRequestsCls.tableno != FastFoodClass.KCtableNo)
                        {
                            AuthorizationRequestsCls.accreditType = 2;
                            if (AuthorizationRequestsCls.pvno != "WipeZero")
                            {
                                AccreditReturns returns1 = accreditService.GetAccredit(AuthorizationRequestsCls, true);
                            }
                            if (usetype == 1)
                            {
                                if (sender?.GetType() != typeof(employees))
                                {
                                    AuthorizationRequestsCls.accreditNo = user?.epno;
                                }
                            }
                        }

                        DialogResult = true;
                        this.Close();

                    }
                    else
                    {
                        // Code "0402" on the card route puts focus back in the card box for
                        // another swipe. The server's msg is shown in either case.
                        if (returns?.code == "0402" && usetype == 1)
                        {
                            Application.Current.TryFindResource("str_Invalidemployeecard").ToString();
                            txt_swipcard.Focus();
                        }

                        ToastControlsClass.makeText(gMsg, returns?.msg).show();
                    }
                }
            }
            else
            {
                // If OnLine answered, its msg is shown, even when that msg is null. Only when
                // there was no answer at all does the local not-responding text appear.
                string msg = Application.Current.TryFindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString();
                if (onlineModel != null)
                {
                    msg = onlineModel?.msg;
                }

                ToastControlsClass.makeText(gMsg, msg).show();
            }
        }
        #endregion

        #region 取消
        /// <summary>
        /// 取消
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false also ends ShowDialog, so the caller sees a
            // cancellation.
            if (e != null) { e.Handled = true; }
            DialogResult = false;
            this.Close();
        }

        #endregion

        private void AuthorizationNo_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox txt = (TextBox)sender;
            txt.Focus();
        }

        private void AuthorizationNo_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            txt.PreviewMouseDown += AuthorizationNo_PreviewMouseDown;
        }

        /// <summary>
        /// 禁止输入框的粘贴操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reporting false and marking the event handled stops the routed command both from
            // running and from reaching any other CanExecute handler.
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Time of the previous key in the card box. It starts at DateTime.MinValue, so the first
        /// key always sees a large gap.
        /// </summary>
        DateTime dtLastInputTime;

        /// <summary>
        /// Enter submits the card. Any other key that comes more than 100 ms after the previous
        /// one, while the box already has text, clears the box and is dropped. A reader typing at
        /// 20 ms intervals passes whole. Someone typing "8", waiting 300 ms, then "8" ends with an
        /// empty box.
        /// </summary>
        private void Txt_swipcard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                Btn_Confirm_Click(null, null);
                if (e != null) { e.Handled = true; }
            }
            else
            {
                TextBox txt = sender as TextBox;

                //记录键盘输入时间
                var inputTime = DateTime.Now;
                if (inputTime.Subtract(dtLastInputTime).TotalMilliseconds > 100 && !string.IsNullOrEmpty(txt.Text))
                {
                    txt.Text = "";
                    //拦截高速的键盘输入，过滤掉不是通过刷卡器的Text内容，并清空输入
                    //这里的时间可以适当的调整
                    e.Handled = true;
                }
                //记录当前键盘时间
                dtLastInputTime = inputTime;
            }

        }

        #region 员工卡刷卡选项

        /// <summary>
        /// 点击刷卡授权
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_Swipecard_MouseUp(object sender, RoutedEventArgs e)
        {
            // Card mode: usetype 1 sends the next confirmation through card validation. The number
            // panel and its buttons are hidden, and the card box gets focus.
            if (e != null) { e.Handled = true; }
            usetype = 1;
            lbl_useno.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
            lbl_useno.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            lbl_useno.BorderThickness = new Thickness(1);

            lbl_swipecard.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            lbl_swipecard.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_swipecard.BorderThickness = new Thickness(0, 1, 1, 0);

            sp_swipecard.Visibility = Visibility.Visible;
            grdBtn.Visibility = Visibility.Hidden;
            gdAuthorization.Visibility = Visibility.Hidden;
            txt_swipcard.Focus();
        }

        /// <summary>
        /// 点击工号授权
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_Useno_MouseUp(object sender, RoutedEventArgs e)
        {
            // Number mode. Both boxes are cleared so that a half-typed number or password does not
            // survive the switch between modes.
            if (e != null) { e.Handled = true; }
            usetype = 0;
            lbl_useno.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            lbl_useno.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_useno.BorderThickness = new Thickness(1, 1, 1, 0);

            lbl_swipecard.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
            lbl_swipecard.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            lbl_swipecard.BorderThickness = new Thickness(0, 1, 1, 1);

            sp_swipecard.Visibility = Visibility.Hidden;
            grdBtn.Visibility = Visibility.Visible;
            gdAuthorization.Visibility = Visibility.Visible;
            authorizationNo.Focus();
            authorizationNo.Clear();
            authorizationPwd.Clear();

        }

        /// <summary>
        /// code and msg stay "" when the service returns null. user is the first list entry, or
        /// null when there is no answer or the list is empty. The out parameter shadows the field
        /// of the same name, and the caller passes that field.
        /// </summary>
        private void UserValidate(UserValidateRequest request, out string code, out string msg, out UserValidateReturn user)
        {
            code = "";
            msg = "";
            user = new UserValidateReturn();
            var returnsmodel = operateService.GetUserValidateService(request, true);
            if (returnsmodel != null)
            {
                code = returnsmodel.code;
                msg = returnsmodel.msg;
                if (returnsmodel.list != null && returnsmodel.list.Count > 0)
                {
                    user = returnsmodel.list[0];
                }
                else
                {
                    user = null;
                }
            }
            else
            {
                user = null;
            }

        }


        #endregion

        /// <summary>
        /// Drops this window's field references to its named controls once it is unloaded. Any
        /// failure while doing so is swallowed.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                authorizationNo = null;
                authorizationPwd = null;
                sp_swipecard = null;
                grdBtn = null;
                btn_cancel = null;
                btn_confirm = null;
                label1 = null;
                lbl_swipecard = null;
                lbl_useno = null;
                label2 = null;
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// An orglogintype of 1 forces card-only mode: the mode tabs and number panel are hidden,
        /// the close area is shown, the card panel moves up 150 units and takes focus. Because this
        /// runs after the constructor focused authorizationNo, focus ends in the card box. Any
        /// other value gives number-and-password mode with the tabs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Public.orglogintype == 1)
            {
                usetype = 1;
                gdChoiceWay.Visibility = Visibility.Hidden;
                gdAuthorization.Visibility = Visibility.Hidden;
                grdBtn.Visibility = Visibility.Hidden;
                sp_swipecard.Visibility = Visibility.Visible;
                gdClse.Visibility = Visibility.Visible;
                bgTitle.BorderThickness = new Thickness(0, 0, 0, 1);
                bgTitle.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
                txt_swipcard.Clear();
                txt_swipcard.Focus();
                sp_swipecard.Margin = new Thickness(0, -150, 0, 0);
            }
            else
            {
                usetype = 0;
                gdChoiceWay.Visibility = Visibility.Visible;
                gdAuthorization.Visibility = Visibility.Visible;
                grdBtn.Visibility = Visibility.Visible;
                sp_swipecard.Visibility = Visibility.Hidden;
                gdClse.Visibility = Visibility.Hidden;
                bgTitle.BorderThickness = new Thickness(0);
            }
        }

        #region 重写方法

        /// <summary>
        /// 重写的KeyDown的方法用来监听keydown键盘事件
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter moves focus to the next element in tab order and is marked handled. The number
            // box's own KeyDown handler sits lower in the bubbling route, so it has already seen
            // the Enter for scanned codes.
            if (e.Key == Key.Enter)
            {

                FocusNavigationDirection focusDirection = FocusNavigationDirection.Next;
                TraversalRequest request = new TraversalRequest(focusDirection);
                UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                if (elementWithFocus != null)
                {
                    elementWithFocus.MoveFocus(request);
                }
                if (e != null) { e.Handled = true; }
            }

            base.OnKeyDown(e);
        }

        #endregion

        /// <summary>
        /// Closes without setting DialogResult, unlike Btn_Cancel_Click, which sets it to false.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A touch gives the box focus, so keypad input and AuthorizationNo_GotFocus apply to it.
        /// </summary>
        private void AuthorizationNo_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox txtprice = (TextBox)sender;
            txtprice.Focus();
        }

        /// <summary>
        /// A touch gives the password box focus, so the keypad's injected key events go to it.
        /// </summary>
        private void AuthorizationPwd_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                PasswordBox txtprice = (PasswordBox)sender;
                txtprice.Focus();
            }
            catch (Exception)
            {
            }
        }
    }
}
