/*
 * Implements a point-of-sale window that looks up a member account by card number and lets the
 * operator view and edit it. The number can be typed, entered on an on-screen keypad, received as
 * reader text wrapped in ';' and '?', or polled once a second from an IC card reader on a
 * background thread. A lookup calls MemberCommon.GradeRule, then MemberCommon.UserAccount, then
 * drops accounts that are not in effect, and hands the chosen account to LoadMemberInfo.
 * LoadMemberInfo fills the form, builds the grade choices and merges the coupons. It also fills
 * the shared fields that the edit, print and rollback steps read later, so a member must be loaded
 * before editing. Editing a grade runs the GradeChange dialog, then a profile edit and a grade
 * edit, and undoes the grade change if either of those fails.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    /// <summary>
    /// Interaction logic for MemberQuery.xaml
    /// </summary>
    public partial class MemberQuery : Window, IPluginHost
    {
        JArray ja = new JArray();
        /// <summary>
        /// Full grade list from the latest GradeRule call. LoadMemberInfo looks up the member's
        /// current grade order in it, and imgButtonEdit_Click matches the selected grade name
        /// against it to find the new order and recharge reward.
        /// </summary>
        private List<MemberGradeInfo> memgradelist;
        /// <summary>
        /// Grades offered in txtMemGrade, built from memgradelist by LoadMemberInfo according to
        /// Public.yzorwsh.
        /// </summary>
        private List<MemberGradeInfo> memgradeListNew;
        /// <summary>
        /// Grade id of the loaded member, set only when that id appears in memgradelist. While it
        /// is empty, imgButtonEdit_Click treats the grade as unchanged and only edits the profile.
        /// </summary>
        string grades = "";
        /// <summary>
        /// Member points as text, filled by LoadMemberInfo and sent again by Print.
        /// </summary>
        public string credit = "";
        /// <summary>
        /// Merged coupons of the last loaded member, listed on the printout by Print.
        /// </summary>
        List<VouchersClass> vouList = new List<VouchersClass>();
        MenuItem menuItemBack;
        MenuItem menuItemHelp;
        /// <summary>
        /// Reader used only by the FindICCard polling thread.
        /// </summary>
        ICCardReaderClass ICCardReader = new ICCardReaderClass();
        /// <summary>
        /// Created and started only when Public.IsStartFindICCard is set. Otherwise it stays null,
        /// and QuickBack skips stopping it.
        /// </summary>
        Thread threadFindCard;
        MemberService memberService = new MemberService();
        /// <summary>
        /// Static, so one request object is shared by every instance of this window. LoadMemberInfo
        /// sets the member number, name, phone and old grade, and imgButtonEdit_Click adds the new
        /// grade, amount, business number, operator and shift. Fields that a later load does not
        /// reassign keep their earlier values.
        /// </summary>
        public static AddMemberShipLevelRequest addMemberShipLv = new AddMemberShipLevelRequest();
        /// <summary>
        /// Accounts from the last lookup with entries that are not in effect removed. It is passed
        /// to the membership label plugin together with userinfo.
        /// </summary>
        List<UserAccountInfo> userList = new List<UserAccountInfo>();
        /// <summary>
        /// Out flag of GradeRule. When it is false, no account lookup is made and only the returned
        /// message is shown.
        /// </summary>
        bool gradeV;
        EmployeeService employeeService = new EmployeeService();
        /// <summary>
        /// Collects reader text that begins with ';' across several TextChanged events until it
        /// ends with '?', and is then decoded into the member number.
        /// </summary>
        string realmemcode = "";   //读取ID卡为0时使用
        /// <summary>
        /// Order of the loaded member's current grade, parsed from MemberGradeInfo.order. The
        /// default grade filter keeps only grades with an order at least this large, and it is not
        /// reset when a member's grade is missing from the list.
        /// </summary>
        int orders=new int();  //比较此等级和编辑的等级大小 调用不同的等级接口
        /// <summary>
        /// Account picked in MemberSelect or by the card poller. It is passed to the membership
        /// label plugin.
        /// </summary>
        UserAccountInfo userinfo = null;
        /// <summary>
        /// Created by CreateKeyboards only when the full keyboard is off. In full-keyboard mode it
        /// stays null, which is why callers check it before use.
        /// </summary>
        private Popup popupKeyboards;
        private TextBox focusedTextBox;
        /// <summary>
        /// Overwritten by Authorize with whatever the authorization dialog returns.
        /// </summary>
        AuthorizationRequestsClass AuthorizationReturnsCls = new AuthorizationRequestsClass();
        /// <summary>
        /// Default entry point: sets up the form, focuses the number box and starts the optional
        /// card poller.
        /// </summary>
        public MemberQuery()
        {
            InitializeComponent();
            //窗体只能变大
            this.ResizeMode = ResizeMode.NoResize;
            // The width is set to the primary screen width here, and the SizeChanged handler keeps
            // the window maximized afterwards.
            this.Width = SystemParameters.PrimaryScreenWidth;
            if (Public.isFullKeyboard)
            {
                // Escape and F1 shortcuts are bound only in full-keyboard mode.
                InitQuickBack();
            }
            this.windowTitleControl1.logo1.Visibility = Visibility.Visible;
            InitMemQuery();

            // Every resize re-maximizes the window unless it has been minimized.
            this.SizeChanged += new SizeChangedEventHandler(MemberQuery_SizeChanged);
            txtMemberNo.Focus();
            if (Public.IsStartFindICCard)
            {
                // The poller blocks in Thread.Sleep between reads, so it runs on its own thread
                // rather than on the UI thread.
                threadFindCard = new Thread(new ThreadStart(FindICCard));
                threadFindCard.Start();
            }
            // After the first render, the printer exception handling runs on a thread-pool task so
            // the window stays responsive.
            this.ContentRendered += (_cro, _cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }
        /// <summary>
        /// Same setup as the default constructor, but pre-fills the number and searches once the
        /// window has loaded. It does not show the logo or focus the number box.
        /// </summary>
        public MemberQuery(string cardNo)
        {
            InitializeComponent();
            //窗体只能变大
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            if (Public.isFullKeyboard)
            {
                InitQuickBack();
            }
            InitMemQuery();
            this.SizeChanged += new SizeChangedEventHandler(MemberQuery_SizeChanged);
            // Search runs with the card number passed in as soon as the window has loaded, so
            // its dialogs can be owned by this window.
            txtMemberNo.Text = cardNo;
            if (Public.IsStartFindICCard)
            {
                threadFindCard = new Thread(new ThreadStart(FindICCard));
                threadFindCard.Start();
            }
            this.Loaded += (_lo, _le) => ImgButtonSerarch_Click(null, null);
            this.ContentRendered += (_cro, _cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        /// <summary>
        /// Keeps the window maximized by forcing Maximized on every size change except minimizing.
        /// </summary>
        private void MemberQuery_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            if (this.WindowState != WindowState.Minimized)
                this.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Replaces all command bindings with two shortcuts, Escape to QuickBack and F1 to the help
        /// file. Any exception, such as a missing resource string, is swallowed and leaves the
        /// bindings partly built.
        /// </summary>
        private void InitQuickBack()
        {
            try
            {
                // Clear also removes any bindings the window already had, so only these two
                // shortcuts stay active.
                this.CommandBindings.Clear();
                menuItemBack = new MenuItem();
                menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
                menuItemBack.Name = "Return";
                PelvaViaAppCommands Newcommand = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = Newcommand.MyCommand;
                CommandBinding cb = new CommandBinding();
                cb.Command = Newcommand.MyCommand;
                cb.Executed += new ExecutedRoutedEventHandler(CbBack_Executed);
                this.CommandBindings.Add(cb);

                menuItemHelp = new MenuItem();
                menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                PelvaViaAppCommands NewHelpCommand = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = NewHelpCommand.MyCommand;
                CommandBinding NewHelpCb = new CommandBinding();
                NewHelpCb.Command = NewHelpCommand.MyCommand;
                NewHelpCb.Executed += new ExecutedRoutedEventHandler(CbHelp_Executed);
                this.CommandBindings.Add(NewHelpCb);
            }
            catch (Exception)
            {

            }
        }

        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            QuickOpenHelp();
        }
        private void QuickOpenHelp()
        {
            PublicTool.OpenDirection();
        }

        private void CbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            QuickBack();
        }

        /// <summary>
        /// Single exit path, used by Escape, the back button and the edit flow. It clears the
        /// shared flag so the poll loop ends at its next check, tries Abort, and then closes the
        /// window.
        /// </summary>
        private void QuickBack()
        {
            if (threadFindCard != null)
            {
                getfromWindowFlagClass.setthreaddLogin = false;
                try
                {
                    // Any exception from Abort is ignored, and the cleared flag is then what ends
                    // the loop.
                    threadFindCard.Abort();
                }
                catch (Exception)
                {
                }
            }
            this.Close();
        }

        /// <summary>
        /// Fills the gender combo with a placeholder at index 0, male at 1 and female at 2.
        /// UserEdite sends SelectedIndex as the gender, so this order must match the brandno
        /// values.
        /// </summary>
        private void InitMemQuery()
        {
            dpMemBirth.Text = "";
            //性别
            List<brand> combrand = new List<brand>();
            brand b = new brand();
            b.brandno = "0";
            b.brandname = Application.Current.TryFindResource("str_strPleaseselectgender").ToString();
            combrand.Add(b);

            b = new brand();
            b.brandno = "1";
            b.brandname = Application.Current.TryFindResource("str_Male").ToString();
            combrand.Add(b);

            brand b2 = new brand();
            b2.brandno = "2";
            b2.brandname = Application.Current.TryFindResource("str_Female").ToString();
            combrand.Add(b2);
            comboBoxSex.ItemsSource = combrand;
            comboBoxSex.DisplayMemberPath = "brandname";
            comboBoxSex.SelectedValuePath = "brandno";
            comboBoxSex.SelectedValue = 0;
        }

        //读取会员卡信息
        private void FindICCard()
        {

            try
            {
                // Plays a sound once when polling starts, not on each read.
                PublicClass.SoundPlayer(3);
                // QuickBack clears this shared flag to end the loop below.
                getfromWindowFlagClass.setthreaddLogin = true;
                // The loop runs once a second while the flag stays true. Every UI update is
                // marshalled through Dispatcher.BeginInvoke because this method runs off the UI
                // thread; the invalid-card dialog goes through Invoke, so one shows at a time.
                while (getfromWindowFlagClass.setthreaddLogin == true)
                {
                    Thread.Sleep(1000);
                    // With no reader configured, a hint toast is shown every second and nothing is
                    // read.
                    if (Public.ReadCardDeviceCls.Count == 0)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(gdMemberQuery, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
                        }));
                        continue;
                    }
                    string errMsg = null;
                    // Only the first configured reader device is polled.
                    string ReadCardID = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out errMsg);
                    // The number box is filled before the error and empty checks below, so a
                    // non-blank ID is displayed even when the lookup is skipped.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //做对应处理
                        if (ReadCardID.Trim() != "")
                        {
                            txtMemberNo.Text = ReadCardID;
                        }
                    }));
                    //添加检测机制，如果错误信息里出现了其他提示，那么就弹窗提示提示信息
                    if (string.IsNullOrEmpty(errMsg) == false)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            //做对应处理
                            Toast.makeText(gdMemberQuery, errMsg).show();
                        }));

                        continue;
                    }
                    //没有读到卡号时继续等待
                    if (string.IsNullOrEmpty(ReadCardID))
                    {
                        continue;
                    }
                    string msg = "";
                    string code = "";
                    // Grade rules are fetched again on every successful read. Unlike the search
                    // button, the fourth argument is not passed.
                    memgradelist = MemberCommon.GradeRule(out msg, out code, out gradeV);  //gradeV为false时 为禁用会员等级功能
                    if (gradeV == true)
                    {
                        // A code of "0" means the lookup succeeded. Any other code shows msg and
                        // clears the form.
                        userList = MemberCommon.UserAccount(ReadCardID, out msg, out code);
                        if (code == "0")
                        {
                            if (userList != null && userList.Count > 0)
                            {
                                // After inactive accounts are removed, the first remaining one is
                                // loaded. Unlike the search button, there is no selection dialog
                                // when several accounts remain.
                                userList.RemoveAll(u => !u.in_effect);
                                if (userList != null && userList.Count > 0)
                                {
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        userinfo = userList[0];
                                        LoadMemberInfo(userList[0]);
                                    }));

                                }
                                else
                                {
                                    // Invoke, unlike the BeginInvoke calls, blocks the poller
                                    // until the invalid-card dialog is closed, so no new reads
                                    // start meanwhile.
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        InvalidCardHint select = new InvalidCardHint();
                                        select.Owner = this;
                                        select.ShowInTaskbar = false;
                                        select.ShowDialog();
                                        LoadMemberInfo(null);
                                    }));
                                }
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Toast.makeText(gdMemberQuery, msg).show();
                                    LoadMemberInfo(null);
                                }));

                            }
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Toast.makeText(gdMemberQuery, msg).show();
                                LoadMemberInfo(null);
                            }));

                        }
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(gdMemberQuery, msg).show();
                            LoadMemberInfo(null);
                        }));

                    }
                }
            }
            catch (Exception ex)
            {
                // Logging is marshalled to the UI thread because WriteLog reads application
                // resources.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WriteLog("FindCard出错" + ex.Message + ex.StackTrace);
                }));
                // Abort is called on this thread itself, which ends the poller after any
                // exception.
                threadFindCard.Abort();
            }
        }

        #region 事件

        #region 会员查询界面

        private void ImgBackButton_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            QuickBack();
        }
        /// <summary>
        /// Search flow shared by the search button, the keypad submit key and the second
        /// constructor. The latter two pass null arguments, which is why e is checked before use.
        /// </summary>
        private void ImgButtonSerarch_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Hides the numeric keypad panel before searching.
            cal_panel.Visibility = Visibility.Hidden;
            // A blank number only shows a hint and puts the focus back on the box. No request is
            // sent.
            if (string.IsNullOrEmpty(txtMemberNo.Text.ToString()))
            {
                Toast.makeText(gdMemberQuery, Application.Current.TryFindResource("str_Pleaseenteryourmembercardnumber").ToString()).show();
                txtMemberNo.Focus();
                return;
            }
            string msg = "";
            string code = "";
            // Grade rules are loaded first because LoadMemberInfo needs them to resolve the
            // member's grade order and the grade choices.
            memgradelist = MemberCommon.GradeRule(out msg, out code, out gradeV, true);  //gradeV为false时 为禁用会员等级功能
            if (gradeV == true)
            {
                string no = txtMemberNo.Text.ToString().Trim();
                userList = MemberCommon.UserAccount(no, out msg, out code, true);
                if (code.Equals("0"))
                {
                    if (userList != null && userList.Count > 0)
                    {
                        // Accounts that are not in effect are dropped before counting. If none are
                        // left, the invalid-card dialog is shown instead of a member.
                        userList.RemoveAll(u => !u.in_effect);
                        if (userList.Count > 0)
                        {
                            if (userList.Count > 1)
                            {
                                // With several matching accounts, the operator picks one. The
                                // callback stores the pick only when it is not null, and
                                // LoadMemberInfo then uses whatever userinfo holds.
                                MemberSelect memberSelect = new MemberSelect(userList, 1);
                                memberSelect.MemberSelectEvent += (UserAccountInfo user) =>
                                {
                                    if (user != null)
                                    {
                                        userinfo = user;
                                    }
                                };
                                memberSelect.Owner = this;
                                memberSelect.Background.Opacity = 0.7;
                                memberSelect.ShowInTaskbar = false;
                                memberSelect.ShowDialog();
                                if (userinfo != null)
                                    LoadMemberInfo(userinfo);
                            }
                            else
                            {
                                // A single account is loaded directly without changing userinfo.
                                LoadMemberInfo(userList[0]);
                            }
                        }
                        //跑到这里，说明userList.Count==0，无可用会员抛出错误提示
                        else
                        {
                            InvalidCardHint invalidCardHint = new InvalidCardHint();
                            invalidCardHint.Owner = this;
                            invalidCardHint.ShowInTaskbar = false;
                            invalidCardHint.ShowDialog();
                            LoadMemberInfo(null);
                        }
                    }

                    else
                    {
                        Toast.makeText(gdMemberQuery, msg).show();
                        LoadMemberInfo(null);
                    }
                }
                else
                {
                    Toast.makeText(gdMemberQuery, msg).show();
                    LoadMemberInfo(null);
                }
            }
            else
            {
                // With the grade feature disabled, only the message is shown and the form keeps
                // its current contents.
                Toast.makeText(gdMemberQuery, msg).show();
            }
        }
        /// <summary>
        /// Passing null resets the form through InitMemberInfo. Otherwise the form and the shared
        /// request are filled from the account, the grade list and coupons are rebuilt, and button
        /// visibility is set for the current mode.
        /// </summary>
        private void LoadMemberInfo(UserAccountInfo user)
        {
            if (user != null)
            {
                gdSearch.Visibility = Visibility.Visible;
                double balance = user.balance;
                //查询成功，加载会员信息
                if (user.type.Equals("wx") || user.type.Equals("dp") || user.type.Equals("kb"))
                {
                    switch (Public.yzorwsh)
                    {
                        case 7:
                            txtMemberNo.Text = !string.IsNullOrEmpty(user.phone) ? user.phone : user.cno;
                            txtMemCode.Text = !string.IsNullOrEmpty(user.phone) ? user.phone : user.cno;
                            break;
                        default:
                            txtMemberNo.Text = user.cno;
                            txtMemCode.Text = user.cno;
                            break;
                    }
                    // The request always records the identifier, even when the phone number is
                    // displayed.
                    addMemberShipLv.memberno = user.cno;
                }
                else
                {
                    switch (Public.yzorwsh)
                    {
                        case 7:
                            txtMemberNo.Text = !string.IsNullOrEmpty(user.phone) ? user.phone : user.acno;
                            txtMemCode.Text = !string.IsNullOrEmpty(user.phone) ? user.phone : user.acno;
                            break;
                        default:
                            txtMemberNo.Text = user.acno;
                            txtMemCode.Text = user.acno;
                            break;
                    }
                    addMemberShipLv.memberno = user.acno;
                }

                txtMemName.Text = user.name;
                txtMemState.Text = Application.Current.TryFindResource("str_Normal").ToString();
                txtMemTel.Text = user.phone;
                addMemberShipLv.membercellphoneno = user.phone;
                // A member without a birthday leaves the date picker's current text unchanged.
                if (!string.IsNullOrEmpty(user.birthday))
                {
                    dpMemBirth.Text = user.birthday;
                }
                // Selects the gender entry whose brandno matches user.gender.
                comboBoxSex.SelectedValue = user.gender;
                txtMemRegrq.Text = Application.Current.TryFindResource("str_Registrationdate").ToString() + user.registered;   //会员登记日期
                string memgrade = user.grade;  //会员当前等级
                addMemberShipLv.membername = user.name;

                //判断会员等级
                if (memgradelist != null && memgradelist.Count > 0)
                {
                    foreach (MemberGradeInfo grade in memgradelist)
                    {
                        // On a match, the current grade's order is stored and the old-grade fields
                        // of the shared request are filled. int.Parse throws if order is not
                        // numeric.
                        if (grade.id == user.grade)  //当前等级
                        {
                            orders = int.Parse(grade.order);
                            //赋值会员当前等级
                            txtMemGrade.SelectedValue = user.grade;
                            grades = user.grade;

                            addMemberShipLv.mbgidold = orders;
                            addMemberShipLv.mbgnameold = grade.name;
                        }
                    }
                }
                //获取订单列表 和上传修改等级 请求中 等级选择列表处理

                switch (Public.yzorwsh)
                {
                    // Mode 3 offers every grade, so the member can move up or down.
                    case 3:
                        //可以升降级
                        memgradeListNew = memgradelist;
                        break;
                    case 7:
                    case 8:
                        // Modes 7 and 8 offer only the account's own grade, which is built from
                        // grade_name with order "0".
                        memgradeListNew = new List<MemberGradeInfo>();
                        memgradeListNew.Add(new MemberGradeInfo { id = user.grade, name = user.grade_name, order = "0" });
                        break;
                    default:
                        //显示不低于当前等级的等级
                        memgradeListNew = new List<MemberGradeInfo>();
                        foreach (MemberGradeInfo memberinfo in memgradelist)
                        {
                            if (int.Parse(memberinfo.order) >= orders)
                            {
                                MemberGradeInfo memgradeinfos = new MemberGradeInfo();
                                memgradeinfos.id = memberinfo.id;
                                memgradeinfos.name = memberinfo.name;
                                memgradeinfos.order = memberinfo.order;
                                memgradeListNew.Add(memgradeinfos);
                            }
                        }
                        break;
                }

                txtMemGrade.ItemsSource = memgradeListNew;
                txtMemGrade.DisplayMemberPath = "name";
                txtMemGrade.SelectedValuePath = "id";
                // Re-selects the member's grade id after the items source is replaced.
                txtMemGrade.SelectedValue = memgrade;
                //会员余额分转元
                string cU = "0";
                // The balance is stored in cents. For example, 12345 becomes "123.45", and zero or
                // a negative balance shows "0".
                if (balance > 0)
                {
                    cU = (balance / 100).ToString("f2");
                }
                txtMemYc.Text = cU;
                //会员可用储值元
                txtMemJf.Text = user.use_max_credit_money.ToString("F2");
                credit = user.credit.ToString();
                // The str_Integral resource is a format string that receives the points.
                txtCredit.Text = string.Format(Application.Current.TryFindResource("str_Integral").ToString(), credit);
                //获取优惠券数量 把优惠劵合并
                List<Coupon> cps = user.coupons;
                List<VouchersClass> vous = new List<VouchersClass>();
                if (cps != null && cps.Count > 0)
                {
                    for (int i = 0; i < cps.Count; i++)
                    {
                        // Only coupons of type 1 or 2 are listed.
                        if (cps[i].type == 1 || cps[i].type == 2)  //1 可用 2可用不可自动兑换
                        {
                            VouchersClass vc = new VouchersClass();
                            vc.template_id = cps[i].template_id;
                            vc.title = cps[i].title;
                            vc.deno = cps[i].deno.ToString();
                            vc.failure_time = cps[i].failure_time;
                            string[] string_Array = cps[i].limitations;
                            // Up to the first two limitation texts are joined. Any later entries
                            // are ignored.
                            if (string_Array.Count() >= 1 && string_Array[0] != null)
                            {
                                vc.limitations = string_Array[0].ToString();
                            }
                            if (string_Array.Count() >= 2 && string_Array[1] != null)
                            {
                                vc.limitations = vc.limitations + string_Array[1].ToString();
                            }
                            string[] coupon_id = cps[i].coupon_ids;
                            // The count of a coupon row is the number of ids it carries.
                            vc.limitcou = coupon_id.Count().ToString();
                            //遍历添加的优惠券List集合，判断优惠券是否已存在 存在则寄存数量
                            //条件：优惠券ID和失效时间都一致
                            bool isEqual = false;
                            foreach (VouchersClass item in vous)
                            {
                                // Coupons are merged when both the template id and the failure
                                // time match, and their counts are added. For example, rows with 2
                                // and 3 ids become one row with a count of "5".
                                if (item.template_id == vc.template_id && item.failure_time == vc.failure_time)
                                {
                                    isEqual = true;
                                    item.limitcou = (double.Parse(item.limitcou) + double.Parse(vc.limitcou)).ToString();
                                }
                            }
                            //不满足任何一项情况下，追加优惠券
                            if (!isEqual)
                            {
                                vous.Add(vc);
                            }
                        }
                    }
                }

                vouList = vous;
                //赋值优惠劵列表
                gdjzd.Children.Clear();
                for (int i = 0; i < vous.Count(); i++)
                {
                    VouchersClass vc = vous[i];
                    // One grid row and one VouchersControl are added per merged coupon, with the
                    // coupon's index as its row.
                    gdjzd.RowDefinitions.Add(new RowDefinition());
                    VouchersControl grd = new VouchersControl(vc, i);
                    Grid.SetColumn(grd, 0);
                    Grid.SetRow(grd, i);
                    gdjzd.Children.Add(grd);
                }
                // Editing controls are shown or locked according to Public.yzorwsh, after every
                // successful load.
                SetPublicyzorwshVisibility();
                //设置交易视图
                gdTx.Visibility = Visibility.Collapsed;
            }
            else
            {
                //初始化会员信息
                InitMemberInfo();
            }
        }
        #endregion
        //会员信息
        private void InitMemberInfo()
        {
            txtMemCode.Text = "";
            txtMemName.Text = "";
            txtMemTel.Text = "";
            dpMemBirth.Text = "";
            txtMemRegrq.Text = Application.Current.TryFindResource("str_Registrationdate").ToString();//会员登记日期
            txtMemYc.Text = "";
            txtMemJf.Text = "";
            txtMemState.Text = "";
            gdjzd.Children.Clear();//优惠券
            //设置交易视图
            gdTx.Visibility = Visibility.Visible;
            gdSearch.Visibility = Visibility.Collapsed;
            this.imgButtonczmm.Visibility = Visibility.Hidden;
            this.imgButtonEdit.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Saves the edited profile, and the grade as well when it changed. It requires a number in
        /// the box and the ChangingMember privilege, with no authorization fallback.
        /// </summary>
        private void imgButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (txtMemberNo.Text.ToString().Length == 0)
            {
                Toast.makeText(gdMemberQuery, Application.Current.TryFindResource("str_Pleaseenteryourmembercardnumber").ToString()).show();
                return;
            }
            //验证是否有修改权限
            if (APICommons.ValidatePrivilege("ChangingMember"))
            {
                // The grade counts as changed only when a grade was resolved at load time and the
                // selected id now differs from it.
                if (!string.IsNullOrEmpty(grades) && !grades.Equals(txtMemGrade.SelectedValue.ToString()))   //修改了会员等级
                {
                    addMemberShipLv.mbgnamenew = txtMemGrade.Text;
                    int sellNum = 0; //充值金额奖励
                    // The new grade is found by its display name. Its order becomes mbgidnew, and
                    // regulars[1] is read as the reward in cents: 5000 gives a chgamount of 50.0.
                    // A grade without regulars or without key 1 sets sellNum to -1, and no name
                    // match leaves it at 0.
                    foreach (MemberGradeInfo memberGradeInfo in memgradelist)
                    {
                        if (memberGradeInfo.name == txtMemGrade.Text)
                        {
                            addMemberShipLv.mbgidnew = int.Parse(memberGradeInfo.order);
                            if (memberGradeInfo.regulars != null)
                            {
                                if (memberGradeInfo.regulars.ContainsKey(1))
                                {
                                    sellNum = memberGradeInfo.regulars[1];
                                    addMemberShipLv.chgamount = sellNum / 100.00;
                                }
                                else
                                {
                                    sellNum = -1;
                                }
                            }
                            else
                            {
                                sellNum = -1;
                            }
                        }
                    }

                    // Each attempt gets a new 32-digit hex business number.
                    // CancelMemberShipLevelChg uses it to undo this grade change.
                    addMemberShipLv.businessno = Guid.NewGuid().ToString("N");  //交易号
                    addMemberShipLv.chgremark = "";
                    addMemberShipLv.chguserno = Public.LoginNo;   //操作员编号
                    // int.Parse throws if Public.Shift is not numeric.
                    addMemberShipLv.chgshift = int.Parse(Public.Shift);   //班次
                    bool IsSucessBool = false;
                    // The dialog performs the grade change. Its OnSuccessed callback below then
                    // runs the profile edit and the grade edit.
                    GradeChange gradeChange = new GradeChange(addMemberShipLv, sellNum);
                    gradeChange.OnSuccessed += (bool IsSucess, string codes, string msgs) =>
                    {
                        if (IsSucess)
                        {
                            IsSucessBool = IsSucess;

                            // After a successful grade change, both the profile edit and the grade
                            // edit must succeed. If either fails, the grade change is undone by
                            // its business number.
                            bool IsSucess1 = UserEdite(out string msgs1, out string codes1);
                            //再次编辑会员信心，两个都成功，才算编辑成功
                            if (IsSucess1)
                            {

                                bool IsSucess2 = GradeEdit(gradeChange.type, out string msgs2, out string codes2);
                                //两个都成功，才算编辑成功
                                if (IsSucess2)
                                {
                                    //打印
                                    Print((sellNum / 100).ToString());
                                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Membereditedsuccessfully").ToString(), MsgBoxButton.OK);
                                    msgBox.Owner = this;
                                    msgBox.ShowInTaskbar = false;
                                    msgBox.ShowDialog();
                                }
                                else
                                {
                                    //撤销等级修改
                                    CancelMemberShipLevelChg();

                                    //写日志
                                    WriteLog(string.Format(Application.Current.TryFindResource("str_Memberlevelmodificationfailed0").ToString(), msgs2));
                                    //提示，请注意！修改会员等级失败
                                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msgs2, MsgBoxButton.OK);
                                    msgBox.Owner = this;
                                    msgBox.ShowInTaskbar = false;
                                    msgBox.ShowDialog();
                                }
                            }
                            else
                            {
                                CancelMemberShipLevelChg();

                                //写日志
                                WriteLog(string.Format(Application.Current.TryFindResource("str_Membereditfailed0").ToString(), msgs1));
                                //提示，请注意！修改会员信息失败
                                MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msgs1, MsgBoxButton.OK);
                                msgBox.Owner = this;
                                msgBox.ShowInTaskbar = false;
                                msgBox.ShowDialog();
                            }
                        }
                        else
                        {
                            //写日志
                            WriteLog(string.Format(Application.Current.TryFindResource("str_Membereditfailed0").ToString(), msgs));
                            //提示，请注意！修改会员等级失败
                            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msgs, MsgBoxButton.OK);
                            msgBox.Owner = this;
                            msgBox.ShowInTaskbar = false;
                            msgBox.ShowDialog();
                        }

                    };
                    gradeChange.Owner = this;
                    gradeChange.ShowInTaskbar = false;
                    gradeChange.Background.Opacity = 0.7;
                    gradeChange.ShowDialog();

                    //编辑成功 退出界面
                    if (IsSucessBool)
                    {
                        //退出
                        QuickBack();
                    }
                }
                else
                {
                    // Without a grade change, only the profile is saved, and the window closes
                    // whether or not it succeeded.
                    bool success = UserEdite(out string msg, out string code);
                    if (success)
                    {
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Membereditedsuccessfully").ToString(), MsgBoxButton.OK);
                        msgBox.Owner = this;
                        msgBox.ShowInTaskbar = false;
                        msgBox.ShowDialog();
                        //退出
                        QuickBack();
                    }
                    else
                    {
                        //写日志
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Membereditfailed0").ToString(), msg));
                        //提示，请注意！修改会员信息失败
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Membereditfailed") + msg, MsgBoxButton.OK);
                        msgBox.Owner = this;
                        msgBox.ShowInTaskbar = false;
                        msgBox.ShowDialog();
                        //退出
                        QuickBack();
                    }
                }
            }
            else
            {
                //提示，你没有权限执行此操作
                Toast.makeText(this.gdMemberQuery, Application.Current.TryFindResource("str_Youdonthaveauthoritytodothis").ToString()).show();
            }
        }

        /// <summary>
        /// 取消修改会员等级
        /// </summary>
        private void CancelMemberShipLevelChg()
        {
            string code = "";//返回码
            cancelMemberLv cancelMemberLv = new cancelMemberLv();
            cancelMemberLv.businessno = addMemberShipLv.businessno;
            ApiModel weiLiveModel = memberService.GetCancelMemberShipLevelChg(cancelMemberLv);
            if (weiLiveModel != null)
            {
                code = weiLiveModel.code;
            }
            if (code == "0")
            {
                WriteLog(Application.Current.TryFindResource("str_Successfullycanceledthelevelchange").ToString());
            }
            else
            {
                WriteLog(Application.Current.TryFindResource("str_Undolevelchangefailed").ToString());
            }
        }

        //编辑会员信息
        private bool UserEdite(out string msg, out string code)
        {
            string birth = "";
            if (dpMemBirth.SelectedDate.HasValue)
            {
                birth = dpMemBirth.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            UserEditRequest userEdit = new UserEditRequest();
            userEdit.cno = txtMemberNo.Text.ToString();
            userEdit.username = txtMemName.Text.ToString().Trim();
            if (comboBoxSex.SelectedIndex != 0)
            {
                userEdit.gender = comboBoxSex.SelectedIndex.ToString();
            }
            if (!string.IsNullOrEmpty(birth))
            {
                userEdit.birth = birth;
            }
            WeiLiveModel weiLiveModel = employeeService.GetUserEdit(userEdit);

            msg = "";
            code = "";
            if (weiLiveModel != null)
            {
                msg = weiLiveModel.msg;
                code = weiLiveModel.code;
            }
            if (code == "0")
            {
                //API返回的结果不为空
                if (weiLiveModel.list != null)
                {
                    if (weiLiveModel.list.res != null)
                    {
                        if (weiLiveModel.list.res.result == "SUCCESS")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //修改会员等级 
        private bool GradeEdit(int type, out string msg, out string code)
        {
            MemGradeEditRequest memGradeEdit = new MemGradeEditRequest();
            memGradeEdit.cno = txtMemberNo.Text.ToString();
            memGradeEdit.grid = int.Parse(txtMemGrade.SelectedValue.ToString());
            memGradeEdit.type = type; //1手动 2自动

            // Uses a new local service instance rather than the field.
            MemberService memberService = new MemberService();
            GatewayModel<MemberGradeEditModel> weiLiveModel = memberService.EditGradeRule(memGradeEdit);
            msg = weiLiveModel?.msg;
            code = weiLiveModel?.code;
            if (weiLiveModel != null)
            {
                if (code == "0")
                {
                    //API返回的结果不为空
                    if (weiLiveModel.list.res.result == "SUCCESS")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //打印
        private void Print(string sellnum)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            PrintMemberShipLevelChg printMemberShipLevelChg = new PrintMemberShipLevelChg();
            printMemberShipLevelChg.memberno = txtMemberNo.Text;
            printMemberShipLevelChg.membername = txtMemName.Text;
            printMemberShipLevelChg.mbgnamenew = txtMemGrade.Text;
            printMemberShipLevelChg.chgamount = addMemberShipLv.chgamount.ToString();
            printMemberShipLevelChg.chguserno = addMemberShipLv.chguserno;
            printMemberShipLevelChg.coinop = credit; //赠送储值支付积分
            printMemberShipLevelChg.computerip = Public.LocalIpV4HostIP;
            printMemberShipLevelChg.storeop = txtMemYc.Text; //会员可用储值
            printMemberShipLevelChg.chgtype = addMemberShipLv.chgtype;
            string cashopList = "";
            foreach (VouchersClass item in vouList)
            {
                // Each coupon is written as title, a space, its count and the localized unit, with
                // no separator between coupons.
                cashopList = cashopList + item.title + " " + item.limitcou + Application.Current.TryFindResource("str_Piece").ToString();
            }
            // Trim removes only leading and trailing ';' characters.
            cashopList = cashopList.Trim(';');
            printMemberShipLevelChg.cashopList = cashopList; //赠送优惠券List
            string message = "";
            string code = "";
            ApiModel weiLiveModel = memberService.GetPrintMemberShipLevelChg(printMemberShipLevelChg);
            if (weiLiveModel != null)
            {
                message = weiLiveModel.msg;
                code = weiLiveModel.code;
            }
            if (code == "0")
            {
                WriteLog(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
            }
            else
            {
                WriteLog(Application.Current.TryFindResource("str_Printfailed").ToString());
            }
        }

        /// <summary>
        /// Every time the number box gets focus, its text is cleared. The keypad panel is shown
        /// only when the full keyboard is off.
        /// </summary>
        private void TxtMemberNo_GotFocus(object sender, RoutedEventArgs e)
        {
            //会员编码
            txtMemberNo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            txtMemberNo.Text = "";
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                cal_panel.Visibility = Visibility.Hidden;
            }
            else
            {
                cal_panel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles every change to the number box. It logs the text, decodes buffered reader input,
        /// caps the length at 50 and removes characters that ValidateUtil.IsVipNO rejects. Each
        /// Text assignment here raises this handler again.
        /// </summary>
        private void TxtMemberNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
                TextBox textBox = sender as TextBox;
                try
                {
                    WebUtils.WriteLog(this.GetType().Name, textBox.Name + ",会员卡号:" + textBox.Text);
                }
                catch
                { }
                // Decoding starts on the event raised by clearing the box after the '?' arrived.
                // For example, a buffer of ";12345?" becomes "12345".
                if (realmemcode.EndsWith("?") && realmemcode.Length > 2)  //代表是ID卡
                {
                    if (realmemcode.Length > 19)//说明是支付宝二维码
                    {
                        // With an '=', the text between the first character and the '=' is kept.
                        // For example, ";1234567890123456=2512?" becomes "1234567890123456".
                        if (realmemcode.Contains('='))
                        {
                            int index = realmemcode.IndexOf('=');
                            txtMemberNo.Text = realmemcode.Substring(1, index - 1);//截取1到pos-1位  1位5;忽略 ，长度是index-1
                            txtMemberNo.Select(index - 1, 0);
                            realmemcode = string.Empty;
                        }
                        else
                        {
                            // Without an '=', 16 characters are taken starting at index 3.
                            txtMemberNo.Text = realmemcode.Substring(3, 16);  //代表是16位数字
                            txtMemberNo.Select(16, 0);
                            realmemcode = string.Empty;
                        }
                    }
                    else
                    {
                        int alength = realmemcode.Length - 2;
                        txtMemberNo.Text = realmemcode.Substring(1, alength);
                        txtMemberNo.Select(alength, 0);
                        realmemcode = string.Empty;
                    }

                }
                else if (txtMemberNo.Text.StartsWith(";") || realmemcode.Length > 0)
                {
                    realmemcode += txtMemberNo.Text;
                    txtMemberNo.Text = "";
                }
                else if (txtMemberNo.Text.Length > 50)
                {
                    string realtext = txtMemberNo.Text;
                    Toast.makeText(gdMemberQuery, Application.Current.TryFindResource("str_EnterUpToFifty").ToString()).show();
                    txtMemberNo.Text = realtext.Remove(realtext.Length - 1);
                    txtMemberNo.Select(txtMemberNo.Text.Length, 0);
                }
                //判断如果是数字不动 不是数字就删除输入的那个数值
                TextChange[] change = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(change, 0);
                int offset = change[0].Offset;
                // Only the first change is checked. When the new text fails IsVipNO, the added
                // characters are removed, except that an insertion at offset 0 removes only one
                // character.
                if (change[0].AddedLength > 0 && textBox.Text.Length > 0)
                {
                    if (!ValidateUtil.IsVipNO(textBox.Text))
                    {
                        if (offset == 0)
                        {
                            txtMemberNo.Text = textBox.Text.Remove(offset, 1);
                        }
                        else
                        {
                            txtMemberNo.Text = textBox.Text.Remove(offset, change[0].AddedLength);
                            txtMemberNo.Select(offset, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the member's transaction password for the number shown in txtMemCode. The success
        /// rules are the same as in UserEdite.
        /// </summary>
        private bool UserResetTransSecret(out string msg, out string code)
        {
            MembrerResetClass membrerResetClass = new MembrerResetClass();
            membrerResetClass.cno = txtMemCode.Text.ToString();
            msg = "";
            code = "";
            WeiLiveModel weiLiveModel = employeeService.GetUserresetTransSecret(membrerResetClass);
            if (weiLiveModel != null)
            {
                msg = weiLiveModel.msg;
                code = weiLiveModel.code;
            }
            if (code == "0")
            {
                //API返回的结果不为空
                if (weiLiveModel.list != null)
                {
                    if (weiLiveModel.list.res != null)
                    {
                        if (weiLiveModel.list.res.result == "SUCCESS")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 授权  返回true或者false
        /// </summary>
        /// <param name="iAccreditType">授权类型0账单授权 1操作授权</param>
        /// <param name="tablenos">授权台号 操作授权只要传0</param>
        /// <param name="ibillbackdetailed">退单标识</param>
        /// <param name="privilegeno">权限号</param>
        /// <param name="iAccreditbillType">操作类型 0其他操作 1账单操作</param>
        bool Authorize(int iAccreditType, string tablenos, String ibillbackdetailed, String privilegeno, int iAccreditbillType)
        {
            PublicForms.AuthorizationWindow authorizationWindow = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType,
                Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            authorizationWindow.Owner = this;
            authorizationWindow.ShowInTaskbar = false;
            authorizationWindow.Background.Opacity = 0.7;
            // Shows the authorization dialog modally and stores its returned request object before
            // returning the dialog result.
            bool authorized = authorizationWindow.ShowDialog().Value;
            AuthorizationReturnsCls = authorizationWindow.AuthorizationRequestsCls;
            return authorized;
        }

        #endregion

        /// <summary>
        /// Sets the name box's Uid to "0" in full-keyboard mode and to "1" otherwise.
        /// </summary>
        private void TxtMemName_GotFocus(object sender, RoutedEventArgs e)
        {
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                txtMemName.Uid = "0";
            }
            else
            {
                txtMemName.Uid = "1";
            }
        }

        /// <summary>
        /// Writes to the application log under the localized member inquiry category.
        /// </summary>
        private void WriteLog(string content)
        {
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Memberinquiry").ToString(), content);
        }

        /// <summary>
        /// Applies keypad input to the number box. A digit key replaces the selection and moves the
        /// caret after the inserted text, so "00" advances it by two. For example, "1234" with the
        /// caret at 2 and key 5 becomes "12534" with the caret at 3.
        /// </summary>
        private void KeyBoardForCard_NumClick(object sender, CalculatorArgs e)
        {
            int selstart;
            string keyStr = e.Num;
            if (string.IsNullOrEmpty(keyStr))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                    selstart = txtMemberNo.SelectionStart;
                    txtMemberNo.Text = (txtMemberNo.Text.Substring(0, selstart) + keyStr + txtMemberNo.Text.Substring(selstart + (txtMemberNo.SelectedText).Length));
                    if (keyStr.Equals("00"))
                        selstart += 2;
                    else
                        selstart += 1;

                    txtMemberNo.Focus();
                    txtMemberNo.Select(selstart, 0);
                    break;
                case CalculatorKeyType.Delete:
                    selstart = txtMemberNo.SelectionStart;
                    // Delete removes the selection if there is one, otherwise the character before
                    // the caret. For example, "1234" with the caret at 2 becomes "134" with the
                    // caret at 1. At the start with nothing selected, nothing changes.
                    int index = txtMemberNo.SelectedText.Length > 0 ? selstart : selstart - 1;
                    if (selstart != 0 || txtMemberNo.SelectedText.Length > 0)
                    {
                        txtMemberNo.Text = txtMemberNo.Text.Substring(0, index) + txtMemberNo.Text.Substring(selstart + (txtMemberNo.SelectedText).Length);
                        txtMemberNo.Focus();
                        txtMemberNo.Select(index, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    // Clearing the text still raises TxtMemberNo_TextChanged.
                    txtMemberNo.Text = "";
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Submit hides the keypad, runs the search and moves the focus off the number box. The
        /// next time the box gets focus, its GotFocus handler clears it.
        /// </summary>
        private void KeyBoardForCard_SubmitClick(object sender, EventArgs e)
        {
            cal_panel.Visibility = Visibility.Hidden;
            ImgButtonSerarch_Click(null, null);
            txt_focus.Focus();
        }

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            //文本框获取焦点
            (sender as TextBox).Focus();
            // The soft keyboard opens only when the full keyboard is off, the popup exists and the
            // popup is not already open.
            if (!Public.isFullKeyboard && popupKeyboards != null)
            {
                if (popupKeyboards.IsOpen == false)//当软键盘处于关闭状态下，才能打开
                    OpenKeyboards(sender as TextBox);
            }
        }

        //打开软键盘
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing the popup before retargeting makes it open again at the new text box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // 当焦点转换的时候保持是Popup状态,视线看点
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        //关闭软键盘
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                    popupKeyboards.IsOpen = false;
            }
        }

        //创建KeyBoards控件
        private void CreateKeyboards(TextBox textBox)
        {
            // 初始化KeyBoards的Popup控件
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // 创建KeyBoards用户控件
            KeyBoards keyBoards = new KeyBoards(textBox);
            // 订阅KeyBoards用户控件的Close事件
            keyBoards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyBoards;
            // 将KeyBoards用户控件添加到当前窗体容器中           
            GrdMain.Children.Add(popupKeyboards);
        }

        //当单击软键盘上的关闭按钮(字)的时候，关闭软键盘，当单击软键盘上的关闭按钮(箭头) +
        //在Text文本框上单击的时候，关闭软键盘
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// TextBox失去焦点时触发此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        /// <summary>
        /// The popup is created only when the full keyboard is off. In full-keyboard mode,
        /// popupKeyboards stays null.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(txtMemName);
            }

        }

        private void windowTitleControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Moving over the title bar closes the soft keyboard. Any error is ignored.
            try { CloseKeyboards(); } catch (Exception) { }
        }

        /// <summary>
        /// Drops the popup references and removes every child of GrdMain when the window unloads.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                popupKeyboards = null;
                focusedTextBox = null;
                GrdMain.Children.Clear();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Resets the transaction password. With the MemberResetpassword privilege it runs at once;
        /// otherwise an operation authorization for that privilege is requested first, and a
        /// declined authorization does nothing.
        /// </summary>
        private void imgButtonczmm_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            string msg;
            string code;
            //验证是否有重置交易密码权限
            if (APICommons.ValidatePrivilege("MemberResetpassword"))
            {
                bool success = UserResetTransSecret(out msg, out code);
                if (success)
                {
                    Toast.makeText(this.gdMemberQuery, Application.Current.TryFindResource("str_Memberpasswordresetsuccessfully").ToString()).show();
                }
                else
                {
                    WriteLog(string.Format(Application.Current.TryFindResource("str_Memberresetpasswordfailed0").ToString(), msg));
                    Toast.makeText(this.gdMemberQuery, msg).show();
                }
            }
            else
            {
                bool authorized = Authorize(1, "", "", "MemberResetpassword", 0);
                if (authorized == true)
                {
                    bool success = UserResetTransSecret(out msg, out code);
                    if (success)
                    {
                        Toast.makeText(this.gdMemberQuery, Application.Current.TryFindResource("str_Memberpasswordresetsuccessfully").ToString()).show();
                    }
                    else
                    {
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Memberresetpasswordfailed0").ToString(), msg));
                        Toast.makeText(this.gdMemberQuery, msg).show();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the MembershipLabel plugin for the current accounts. Its content control is cast
        /// to a Window, nothing happens when the plugin is absent, and any error is logged.
        /// </summary>
        private void BtnMemberTag_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                IPlugger plugger = Public.GetPluginByType("MembershipLabel");
                if (plugger != null)
                {
                    plugger.Register(new object[] { userList, userinfo });
                    Window win1 = plugger.GetContentControl() as Window;
                    win1.Owner = this;
                    win1.Background.Opacity = 0.3;
                    win1.ShowInTaskbar = false;
                    win1.ShowDialog();
                }
            }
            catch (Exception exOP)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("MemberQuery, BtnMemberTag_Click[错误]:", exOP.Message + exOP.StackTrace);
            }
        }

        private void TxtMemberNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// SetPublicyzorwshVisibility
        /// </summary>
        private void SetPublicyzorwshVisibility()
        {
            switch (Public.yzorwsh)
            {
                case 7:
                case 8:
                    imgButtonczmm.Visibility = System.Windows.Visibility.Hidden;
                    BtnMemberTag.Visibility = System.Windows.Visibility.Hidden;
                    imgButtonEdit.Visibility = System.Windows.Visibility.Hidden;
                    txtMemRegrq.Visibility = System.Windows.Visibility.Hidden;
                    dpMemBirth.IsEnabled = false;
                    txtMemName.IsEnabled = false;
                    comboBoxSex.IsEnabled = false;
                    txtMemGrade.IsEnabled = false;
                    break;
                default:
                    imgButtonczmm.Visibility = System.Windows.Visibility.Visible;
                    BtnMemberTag.Visibility = System.Windows.Visibility.Visible;
                    imgButtonEdit.Visibility = System.Windows.Visibility.Visible;
                    txtMemRegrq.Visibility = Visibility.Visible;
                    dpMemBirth.IsEnabled = true;
                    txtMemName.IsEnabled = true;
                    comboBoxSex.IsEnabled = true;
                    txtMemGrade.IsEnabled = true;
                    break;
            }
        }

        private void TxtMemName_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
