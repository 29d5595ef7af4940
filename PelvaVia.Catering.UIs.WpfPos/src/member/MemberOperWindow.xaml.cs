using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.WeiLiveSearch;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// MemberOperWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberOperWindow : Window, IPluginHost
    {
        /// <summary>
        /// Escape ("return") menu item built by InitQuickBack; it stays null unless
        /// Public.isFullKeyboard is set.
        /// </summary>
        MenuItem menuItemBack;
        /// <summary>
        /// F1 help menu item built by InitQuickBack alongside menuItemBack, under the same
        /// full-keyboard condition.
        /// </summary>
        MenuItem menuItemHelp;
        /// <summary>
        /// Current panel mode, set by LoadCardInput: 1 means recharge and 2 means recharge cancel;
        /// every lookup path branches on it, and any other value makes them do nothing after the
        /// lookup.
        /// </summary>
        private int WinFlags;
        /// <summary>
        /// Background loop that polls the IC card reader; LoadCardInput starts a new one each time
        /// Public.IsStartFindICCard is set, so the field always refers to the newest thread.
        /// </summary>
        Thread threadFindCard;
        /// <summary>
        /// Card number passed to the one-argument constructor. While it is non-null, finishing or
        /// cancelling the panel closes the whole window (with a DialogResult after a recharge)
        /// instead of just hiding the panel.
        /// </summary>
        private string InCardNo;
        /// <summary>
        /// Target of the on-screen keypad, replaced by whichever box raises TxtCardNo_GotFocus; it
        /// starts as a detached TextBox so keypad presses before any focus do not hit null.
        /// </summary>
        TextBox txtInput = new TextBox();
        /// <summary>
        /// Reader wrapper used only by FindICCard, always against the first configured device in
        /// Public.ReadCardDeviceCls.
        /// </summary>
        ICCardReaderClass ICCardReader = new ICCardReaderClass();
        /// <summary>
        /// Claimed before a member dialog opens and released on every exit path; volatile because
        /// FindICCard sets and clears it from a worker thread while the UI thread reads it.
        /// </summary>
        private volatile bool isOpenWindow = false;//是否正在打开查询会员信息的窗体
        /// <summary>
        /// Lock guarding the check-and-set of isOpenWindow so that a button click and a card read
        /// cannot both claim it.
        /// </summary>
        private object openWindowLock = new object();
        /// <summary>
        /// Set from MemberCharge.OnSuccessed; when InCardNo is set it becomes the DialogResult of
        /// this window.
        /// </summary>
        private bool isCharge = false;//是否充值
        /// <summary>
        /// Public result for callers: the cno of the account whose recharge raised OnSuccessed most
        /// recently.
        /// </summary>
        public string cardNumber;//会员卡号
        /// <summary>
        /// Buffer that collects a swiped track string typed into TxtCardNo, from the leading ';'
        /// until it ends with '?', at which point TxtCardNo_TextChanged parses it.
        /// </summary>
        private string realmemcode = "";
        /// <summary>
        /// Entry used to recharge a known card; unlike the parameterless constructor it does not
        /// set the shortcut-menu window or hook menuControl.ChangeMenu, and it alone registers the
        /// Loaded handler that submits the number.
        /// </summary>
        public MemberOperWindow(string cno)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // Width is forced to the primary screen, and the SizeChanged handler below keeps the
            // window maximized.
            this.Width = SystemParameters.PrimaryScreenWidth;
            if (Public.isFullKeyboard)
                InitQuickBack();
            this.SizeChanged += MemberOperWindow_SizeChanged;
            // InCardNo must be stored before Loaded fires, because MemberOperWindow_Loaded and
            // LoadCardInput read it.
            InCardNo = cno;
            // Tiles are built from Public.yzorwsh before the window is shown; see SetbdChild.
            SetbdChild();
            this.Loaded += MemberOperWindow_Loaded;
            // After the first render, the printer handling runs on a thread-pool task so the UI
            // thread is not held up; it is given null sender and arguments.
            this.ContentRendered += (cro,cre) => 
            {
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        /// <summary>
        /// Both branches open the panel in recharge mode; with a preset number, LoadCardInput has
        /// already copied it into TxtCardNo, so BtnOK_Click can submit it at once. Null arguments
        /// are accepted because BtnOK_Click checks e before using it.
        /// </summary>
        void MemberOperWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(InCardNo))
            {
                LoadCardInput(1);
                BtnOK_Click(null, null);
            }
            else
                LoadCardInput(1);
        }

        /// <summary>
        /// Default entry from the menu: it records shortcut-menu window 5 before
        /// InitializeComponent and listens for shortcut-menu switches so that the reader thread can
        /// be stopped.
        /// </summary>
        public MemberOperWindow()
        {
            _AppCode.ShortcutMenu.CurrentShortcutMenuWindow = 5;
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.menuControl.ChangeMenu += MenuControlChangeMenuEvent;
            if (Public.isFullKeyboard)
                InitQuickBack();
            this.SizeChanged += MemberOperWindow_SizeChanged;
            SetbdChild();
            ContentRendered += (cro, cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        /// <summary>
        /// 快捷菜单操作控制
        /// </summary>
        private bool MenuControlChangeMenuEvent()
        {
            if (threadFindCard != null)
            {
                getfromWindowFlagClass.setthreaddLogin = false;
                try
                {
                    threadFindCard.Abort();
                }
                catch (Exception)
                {
                }
            }
            return true;
        }

        /// <summary>
        /// Every size change except minimizing snaps back to Maximized, so the window can be
        /// minimized but never left at a smaller restored size.
        /// </summary>
        private void MemberOperWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState != System.Windows.WindowState.Minimized)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        #region 右键菜单按钮,增加菜单及快捷键
        /// <summary>
        /// 自定义快捷键
        /// </summary>
        void InitQuickBack()
        {
            try
            {
                // Clearing first drops any bindings declared elsewhere on the window, including
                // ones in XAML.
                CommandBindings.Clear();
                #region 退出快捷键
                menuItemBack = new MenuItem();
                menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
                menuItemBack.Name = "Return";
                PelvaViaAppCommands cbBack = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = cbBack.MyCommand;
                CommandBinding commandBinding1 = new CommandBinding();
                commandBinding1.Command = cbBack.MyCommand;
                commandBinding1.Executed += CbBack_Executed;
                this.CommandBindings.Add(commandBinding1);
                #endregion

                #region 帮助快捷键
                menuItemHelp = new MenuItem();
                menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                PelvaViaAppCommands cbHelp = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = cbHelp.MyCommand;
                CommandBinding commandBinding2 = new CommandBinding();
                commandBinding2.Command = cbHelp.MyCommand;
                commandBinding2.Executed += CbHelp_Executed;
                this.CommandBindings.Add(commandBinding2);
                #endregion
            }
            catch (Exception) { };
        }

        private void CbHelp_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            QuickOpenHelp();
        }

        /// <summary>
        /// 快捷操作-开启帮助
        /// </summary>
        private void QuickOpenHelp()
        {
            PublicTool.OpenDirection();
        }

        /// <summary>
        /// Escape key handler; all logic is in QuickBack.
        /// </summary>
        private void CbBack_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            QuickBack();
        }

        /// <summary>
        /// 快捷操作-开启退回（包括退回点餐界面，和退回录入卡号窗体）
        /// </summary>
        private void QuickBack()
        {
            if (GrdCardInput.Visibility == System.Windows.Visibility.Visible)
            {
                BtnCancel_Click(null, null);
            }
            else
            {
                if (threadFindCard != null)
                {
                    getfromWindowFlagClass.setthreaddLogin = false;
                    try
                    {
                        threadFindCard.Abort();
                    }
                    catch (Exception) { }
                }
                if (Public.strLoginbyDefault == "0")
                {
                    MainWindow frm = new MainWindow();
                    frm.Show();
                }
                else
                {
                    new SettleAccountsKCMain().Show();
                }
                // Closing comes after the next screen is shown, so the application keeps an open
                // window throughout.
                this.Close();
            }
        }
        //若在混台那边跳转到此处，把存储的当前类保存的判断值改为true。
        private static void SetautoTableStatusStarOrStopBooltrue()
        {
            getfromWindowFlagClass.autoTableStatusStarOrStop = true;
        }
        #endregion

        /// <summary>
        /// Wired to both mouse-down and touch-down, hence the RoutedEventArgs parameter; marking
        /// the event handled stops it bubbling further. The NewMember privilege gates the add
        /// dialog, and a denial shows a toast in GrdMsgShow.
        /// </summary>
        private void ImgZx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (APICommons.ValidatePrivilege("NewMember"))
                OpenAddMember();
            else
                Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Youhavenoauthoritytoaddnewmember").ToString()).show();
        }

        private void OpenAddMember()
        {
            // The add dialog is modal and owned by this window, with a semi-transparent
            // background.
            var winAddmember = new MemberAdd() { Background = { Opacity = 0.7 }, Owner = this, ShowInTaskbar = false };
            winAddmember.ShowDialog();
        }

        /// <summary>
        /// Query tile: needs the MemberSearch privilege and opens MemberQuery modally with no
        /// preset card number.
        /// </summary>
        private void ImgCx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (APICommons.ValidatePrivilege("MemberSearch"))
            {
                MemberQuery query = new MemberQuery() { Owner = this, ShowInTaskbar = false };
                query.ShowDialog();
            }
            else
            Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Youhavenoauthorityofmemberinquiry").ToString()).show();
        }
        
        /// <summary>
        /// Recharge tile. The carry-over check comes before the privilege check: when
        /// Api.CarryoversFlag() returns 1 the user is told to close the shift, the handover window
        /// opens if they confirm, and the panel is never shown in that case.
        /// </summary>
        private void ImgCz_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (Api.CarryoversFlag() == 1)
            {
                MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                // ShowDialog returns a nullable bool; Value reads true only when the box was
                // confirmed.
                if (msgBox.ShowDialog().Value)
                    OpenHandoverWindow();
                return;
            }
            // Only with the MemberRecharge privilege does the panel open in mode 1.
            if (APICommons.ValidatePrivilege("MemberRecharge"))
            {
                int winflag = 1;
                LoadCardInput(winflag);
            }
            else
                Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Youhavenoauthorityofmemberrecharge").ToString()).show();
        }

        /// <summary>
        /// Recharge-cancel tile: the same carry-over gate as recharge, but no privilege check
        /// before the panel opens in mode 2.
        /// </summary>
        private void ImgCzcx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (Api.CarryoversFlag() == 1)
            {
                MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                if (msgBox.ShowDialog().Value)
                    OpenHandoverWindow();
                return;
            }
            int winflag = 2;
            LoadCardInput(winflag);
        }

        /// <summary>
        /// Opens the start-of-shift handover dialog modally over this window.
        /// </summary>
        private void OpenHandoverWindow()
        {
            var win = new HandoverWindow(HandOverType.StartWork) { IsEnabled = true, Owner = this, ShowInTaskbar = false };
            win.ShowDialog();

        }

        /// <summary>
        /// Resets and shows the card panel for a mode. When Public.IsStartFindICCard is set, a
        /// reader thread starts first, so a swipe can arrive while the panel is still being
        /// prepared.
        /// </summary>
        public void LoadCardInput(int winFlag)
        {
            if (Public.IsStartFindICCard)
            {
                threadFindCard = new Thread(FindICCard);
                threadFindCard.Start();
            }
            GrdCardInput.Visibility = System.Windows.Visibility.Visible;
            // The panel background is made semi-transparent on every call, not only the first.
            GrdCardInput.Background.Opacity = 0.7;
            GrdCardInput.IsEnabled = true;
            // Both entry boxes are emptied so that nothing from the previous lookup is carried
            // into the new mode.
            TxtCardNo.Text = "";
            TxtHideCardNo.Text = "";
            WinFlags = winFlag;
            if (WinFlags == 1)
            {
                LblTitle.Content = Application.Current.TryFindResource("str_Memberrecharge").ToString();//"会员充值";
            }
            else if (WinFlags == 2)
            {
                LblTitle.Content = Application.Current.TryFindResource("str_Rechargewithdraw").ToString();//"充值撤销";
            }
            // The PreEnterMemberNumber privilege chooses the entry style: with it, the visible
            // typed box with OK and Cancel; without it, only the hidden swipe box and a close
            // icon, with OK disabled.
            if (APICommons.ValidatePrivilege("PreEnterMemberNumber"))
            {
                SpShow.Visibility = System.Windows.Visibility.Visible;
                ImgHideCard.Visibility = System.Windows.Visibility.Collapsed;
                ImgClose.Visibility = System.Windows.Visibility.Collapsed;
                BtnCancel.Visibility = System.Windows.Visibility.Visible;
                BtnOK.Visibility = System.Windows.Visibility.Visible;
                BtnOK.IsEnabled = true;
                // Focus comes before the preset number is written, because TxtCardNo_GotFocus
                // clears the box that receives focus.
                TxtCardNo.Focus();
                if (!string.IsNullOrEmpty(InCardNo))
                    TxtCardNo.Text = InCardNo;
            }
            else
            {
                SpShow.Visibility = System.Windows.Visibility.Collapsed;
                ImgHideCard.Visibility = System.Windows.Visibility.Visible;
                ImgClose.Visibility = System.Windows.Visibility.Visible;
                BtnCancel.Visibility = System.Windows.Visibility.Collapsed;
                BtnOK.Visibility = System.Windows.Visibility.Collapsed;
                BtnOK.IsEnabled = false;
                TxtHideCardNo.Focus();
                // The preset number goes into TxtCardNo here too, although the hidden box holds
                // the focus.
                if(!string.IsNullOrEmpty(InCardNo))
                    TxtCardNo.Text = InCardNo;
            }
        }

        /// <summary>
        /// Logs every change of the swipe box with the box name and its full text; logging errors
        /// are swallowed.
        /// </summary>
        private void TxtHideCardNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox txt = sender as TextBox;
                WebUtils.WriteLog("MemberOperWindow", txt.Name + ",会员卡号:" + txt.Text);
            }
            catch { }
        }
        /// <summary>
        /// Time of the last non-Enter key in the swipe box; the gap to the next key tells a fast
        /// reader burst from a later, separate input.
        /// </summary>
        private DateTime dtLastInputTime;//避免输入刷卡输入框漏掉刷的卡前面的内容
        /// <summary>
        /// 会员信息查询
        /// </summary>
        private void TxtHideCardNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox txt = sender as TextBox;
                string cno = txt.Text.Trim().ToString();
                if (!string.IsNullOrEmpty(cno))
                {
                    string cnoStr;
                    // A track string framed by ';' and '?' is cut down to the card number.
                    // Examples: ";12345678?" (length 10, not over 19) gives Substring(1, 8) =
                    // "12345678"; a longer string with '=' keeps everything between ';' and '='; a
                    // longer one without '=' takes 16 characters from index 3, so
                    // ";1234567890123456789?" gives "3456789012345678".
                    if (cno.StartsWith(";") && cno.EndsWith("?"))
                    {
                        if (cno.Length > 19)
                        {
                            if (cno.Contains('='))
                            {
                                // IndexOf('=') minus one is the count of characters between the
                                // leading ';' and '='; for example, '=' at index 20 gives
                                // Substring(1, 19).
                                int index = cno.IndexOf('=') - 1;
                                cnoStr = cno.Substring(1, index);
                            }
                            else
                            {
                                cnoStr = cno.Substring(3, 16);
                            }
                        }
                        else
                        {
                            int index = cno.Length - 2;
                            cnoStr = cno.Substring(1, index);
                        }

                    }
                    else
                        cnoStr = cno;

                    List<UserAccountInfo> listUser = new List<UserAccountInfo>();
                    List<MemberGradeInfo> listMemberGrade = new List<MemberGradeInfo>();
                    List<MemberGradeInfo> listMemberGradeOk = new List<MemberGradeInfo>();
                    List<UserAccountInfo> listUserOrder = new List<UserAccountInfo>();
                    bool check = false;//是否不允许充值
                    string msg = "", msgUser = "", code = "", codeUser = "";
                    bool isNoChargeGrade;
                    // Grade rules and accounts are both fetched as blocking calls before either
                    // result is checked; a grade-rule error takes precedence and leaves the box as
                    // it is.
                    listMemberGrade = MemberCommon.GradeRule(out msg, out code, out isNoChargeGrade, true);
                    listUser = MemberCommon.UserAccount(cnoStr, out msgUser, out codeUser, true);
                    if (code != "0")
                    {
                        Toast.makeText(GrdCard, msg).show();
                        return;
                    }
                    // An account lookup error clears and refocuses the swipe box so that the next
                    // swipe starts empty.
                    if (codeUser != "0")
                    {
                        Toast.makeText(GrdCard, msgUser).show();
                        txt.Text = "";
                        txt.Focus();
                        return;
                    }
                    if (listUser != null && listUser.Count > 0)
                    {
                        // Inactive accounts are removed; if none remain, the second check fails
                        // and the invalid-card dialog is shown.
                        listUser.RemoveAll(u => u.in_effect == false);
                    }
                    if (listUser != null && listUser.Count > 0)
                    {

                        // With one account, CheckUserGrade rejects a grade whose charge_flag is
                        // "0" (and shows its own toast), in both modes. With several, it only
                        // copies grade flags and sorts a copy that this path does not use;
                        // MemberSelect below receives listUser in its original order.
                        CheckUserGrade(listUser, listMemberGrade, out listUserOrder, out check);
                        if (check)
                            return;
                        // Clearing the flag without aborting lets the reader loop leave at its
                        // next check, within about a second.
                        if (threadFindCard != null)
                        {
                            getfromWindowFlagClass.setthreaddLogin = false;
                        }

                        if (WinFlags == 1)
                        {
                            // Several accounts share the number: MemberSelect (mode 0) reports the
                            // chosen account, or null on cancel, which empties the box for a new
                            // swipe.
                            if (listUser.Count > 1)
                            {
                                UserAccountInfo user = null;
                                MemberSelect win1 = new MemberSelect(listUser, 0);
                                win1.MemberSelectEvent += (UserAccountInfo userTmp) =>
                                {
                                    if (userTmp != null)
                                        user = userTmp;
                                    else
                                    {
                                        txt.Text = "";
                                        txt.Focus();
                                    }
                                };
                                win1.Owner = this;
                                win1.ShowInTaskbar = false;
                                win1.ShowDialog();
                                if (user != null)
                                {
                                    bool IsNoChargeGrade;
                                    // MemberCharge reports through its out argument whether the
                                    // grade has a storage rule; when it does not, the dialog is
                                    // closed unshown and a toast names the grade.
                                    MemberCharge memchage = new MemberCharge(user, out IsNoChargeGrade);
                                    memchage.Owner = this;
                                    memchage.OnSuccessed += (bool success, string msgs) =>
                                    {
                                        this.cardNumber = user.cno;
                                        this.isCharge = success;
                                        Toast.makeText(this.GrdMsgShow, msgs).show();
                                    };
                                    memchage.Background.Opacity = 0;
                                    memchage.ShowInTaskbar = false;
                                    if (!IsNoChargeGrade)
                                    {
                                        memchage.Close();
                                        Toast.makeText(GrdMsgShow, string.Format(Application.Current.TryFindResource("str_Leveldoesnotsetstoragerules").ToString(), user.grade_name)).show();
                                        return;
                                    }
                                    // The success callback sets cardNumber and isCharge before
                                    // ShowDialog returns, so the checks below see the outcome.
                                    memchage.ShowDialog();
                                }
                                // Reached even when selection was cancelled: with a preset card
                                // the window closes with DialogResult false; otherwise the panel
                                // is hidden. In WPF, setting DialogResult closes the window and
                                // needs it to have been opened with ShowDialog.
                                if (this.InCardNo != null)
                                {
                                    if (this.isCharge)
                                        this.DialogResult = true;
                                    else
                                        this.DialogResult = false;
                                    this.Close();
                                }
                                else
                                {
                                    GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                    GrdCardInput.IsEnabled = false;
                                }
                            }
                            else
                            {
                                // Single account: the same charge flow without a selection step.
                                bool IsNoChargeGrade;
                                MemberCharge memchage = new MemberCharge(listUser[0], out IsNoChargeGrade);
                                memchage.OnSuccessed += (bool success, string Chargemsgs) =>
                                {
                                    this.cardNumber = listUser[0].cno;
                                    this.isCharge = success;
                                    Toast.makeText(this.GrdMsgShow, Chargemsgs).show();
                                };
                                memchage.Owner = this;
                                memchage.Background.Opacity = 0;
                                memchage.ShowInTaskbar = false;
                                if (!IsNoChargeGrade)
                                {
                                    memchage.Close();
                                    Toast.makeText(GrdMsgShow, string.Format(Application.Current.TryFindResource("str_Leveldoesnotsetstoragerules").ToString(), listUser[0].grade_name)).show();
                                    return;
                                }
                                memchage.ShowDialog();
                                if (this.InCardNo != null)
                                {
                                    if (this.isCharge)
                                        this.DialogResult = true;
                                    else
                                        this.DialogResult = false;
                                    this.Close();
                                }
                                else
                                {
                                    GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                    GrdCardInput.IsEnabled = false;
                                }
                            }
                        }
                        else if (WinFlags == 2)
                        {
                            // userInfo starts as an empty object so that a cancelled selection
                            // leaves acno and cno null, which the check below treats as "nothing
                            // chosen".
                            UserAccountInfo userInfo = new UserAccountInfo();
                            if (listUser.Count > 1)
                            {
                                MemberSelect win1 = new MemberSelect(listUser, 1);
                                win1.MemberSelectEvent += (UserAccountInfo user) =>
                                {
                                    if (user != null)
                                        userInfo = user;
                                    else
                                    {
                                        txt.Text = "";
                                        txt.Focus();
                                    }
                                };
                                win1.Owner = this;
                                win1.ShowInTaskbar = false;
                                win1.ShowDialog();
                                // The panel is hidden once selection ends, whether or not an
                                // account was picked.
                                this.GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                this.GrdCardInput.IsEnabled = false;
                            }
                            else
                            {
                                userInfo = listUser[0];
                            }
                            string msg1 = "", code1 = "";
                            if (userInfo.acno == null && userInfo.cno == null)
                            {
                                txt.Text = "";
                                txt.Focus();
                                return;
                            }
                            // Only today's cancellable recharges of this account come back; null
                            // stands for both "none" and failure, so count and code are checked
                            // separately.
                            List<MemChargeReturns> listResults = GetChargeList(userInfo, out msg1, out code1, true);
                            if (code1 == "0")
                            {
                                if (listResults != null && listResults.Count > 0)
                                {
                                    // The cancel dialog opens only when there is something to
                                    // revoke; the panel is hidden first so that it is not left
                                    // behind the dialog.
                                    MemberChargeCancel win2 = new MemberChargeCancel(userInfo, listResults);
                                    win2.Owner = this;
                                    win2.ShowInTaskbar = false;
                                    GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                    GrdCardInput.IsEnabled = false;
                                    win2.ShowDialog();
                                }
                                else
                                {
                                    Toast.makeText(GrdCard, Application.Current.TryFindResource("str_Thememberhasnorevocablerechargerecord").ToString()).show();
                                }
                            }
                            else
                            {
                                Toast.makeText(GrdCard, msg1).show();
                                txt.Text = "";
                                txt.Focus();
                            }
                        }
                    }
                    else
                    {
                        // No active accounts remain: a modal invalid-card hint is shown, then the
                        // box is cleared for the next attempt.
                        InvalidCardHint win3 = new InvalidCardHint();
                        win3.Owner = this;
                        win3.ShowInTaskbar = false;
                        win3.ShowDialog();
                        txt.Text = "";
                        txt.Focus();
                    }
                }
            }
            else
            {
                // Non-Enter keys: if more than 100 ms passed since the previous key and the box
                // already has text, the box is cleared and this key is swallowed; keys closer
                // together are kept. Example: a leftover "123" followed by a key 2 s later leaves
                // the box empty.
                TextBox txt = sender as TextBox;
                DateTime dt = DateTime.Now;
                if ((dt.Subtract(this.dtLastInputTime)).TotalMilliseconds > 100 && !string.IsNullOrEmpty(txt.Text))
                {
                    txt.Text = "";
                    e.Handled = true;
                }
                this.dtLastInputTime = dt;
            }
        }

        /// <summary>
        /// Handles the typed-entry box: it logs the text, diverts swiped track text into
        /// realmemcode until the closing '?', limits length to 50, and strips newly added
        /// characters that fail ValidateUtil.IsVipNO.
        /// </summary>
        private void TxtCardNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
                TextBox txt = sender as TextBox;
                try
                {
                    WebUtils.WriteLog("VipInputWindow", txt.Name + ",会员卡号:" + txt.Text);
                }
                catch { }
                // The buffer is parsed with the same rules as the swipe box. The closing '?' is
                // added by the branch below; clearing the box there raises this handler again, and
                // that nested call finds the completed buffer here.
                if (realmemcode.EndsWith("?") && realmemcode.Length > 2)
                {
                    if (realmemcode.Length > 19)
                    {
                        if (realmemcode.Contains('='))
                        {
                            int index = realmemcode.IndexOf('=') - 1;
                            txt.Text = realmemcode.Substring(1, index);
                            // The caret is put after the written number; index equals the length
                            // of the extracted number in each branch.
                            txt.Select(index, 0);
                            realmemcode = string.Empty;
                        }
                        else
                        {
                            txt.Text = realmemcode.Substring(3, 16);
                            txt.Select(16, 0);
                            realmemcode = string.Empty;
                        }
                    }
                    else
                    {
                        int index = realmemcode.Length - 2;
                        txt.Text = realmemcode.Substring(1, index);
                        txt.Select(index, 0);
                        realmemcode = string.Empty;
                    }
                }
                else if (txt.Text.StartsWith(";") || realmemcode.Length > 0)
                {
                    realmemcode += txt.Text;
                    txt.Text = "";
                }
                else if (txt.Text.Length > 50)
                {
                    string tooLongText = txt.Text;
                    Toast.makeText(GrdCardInput, Application.Current.TryFindResource("str_EnterUpToFifty").ToString()).show();
                    txt.Text = tooLongText.Remove(tooLongText.Length - 1);
                    txt.Select(txt.Text.Length, 0);
                }
                // Only the first change of this event is checked. When characters were added and
                // the whole text fails IsVipNO, the added characters are cut at their offset; at
                // offset 0 only one character is removed and the handler returns.
                TextChange[] change = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(change, 0);
                int offset = change[0].Offset;
                if (change[0].AddedLength > 0)
                {
                    if (txt.Text.Length > 0 && !ValidateUtil.IsVipNO(txt.Text))
                    {
                        if (offset == 0)
                        {
                            txt.Text = txt.Text.Remove(offset, 1);
                            return;
                        }
                        txt.Text = txt.Text.Remove(offset, change[0].AddedLength);
                        txt.Select(offset, 0);
                    }
                }
            }
        }

        /// <summary>
        /// The focused box becomes the keypad target and is emptied, so focusing the box, by touch
        /// for example, discards what it held.
        /// </summary>
        private void TxtCardNo_GotFocus(object sender, RoutedEventArgs e)
        {
            txtInput = sender as TextBox;
            txtInput.Text = "";
        }

        /// <summary>
        /// Reader loop for LoadCardInput: it plays the swipe prompt, sets the shared loop flag, and
        /// polls the first configured reader about once a second. All UI work is sent to the
        /// dispatcher, while lookups run on this thread with non-blocking calls.
        /// </summary>
        void FindICCard()
        {
            try
            {
                PublicClass.SoundPlayer(3);//播放循环刷会员卡的提示音
                getfromWindowFlagClass.setthreaddLogin = true;
                while (true)
                {
                    // The claim is released at the start of every pass, so a failed or finished
                    // pass does not leave isOpenWindow set for the next one.
                    isOpenWindow = false;
                    if (!getfromWindowFlagClass.setthreaddLogin)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                    // With no reader configured, a toast is shown and the loop keeps polling
                    // rather than ending.
                    if (Public.ReadCardDeviceCls.Count == 0)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
                        }));
                        continue;
                    }
                    string errMsg = null;
                    string ReadCardID = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(GrdCard, errMsg).show();
                        }));
                    }
                    else if (!string.IsNullOrEmpty(ReadCardID))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Writing the number into TxtCardNo on the UI thread sends it through
                            // TxtCardNo_TextChanged like typed input.
                            TxtCardNo.Text = ReadCardID;
                        }));
                        // If BtnOK_Click already holds the claim, the loop ends instead of opening
                        // a second dialog for the same card.
                        lock (this.openWindowLock)
                        {
                            if (this.isOpenWindow)
                                break;
                            this.isOpenWindow = true;
                        }
                        List<UserAccountInfo> listUser = new List<UserAccountInfo>();
                        string msg;
                        string code;
                        // Non-blocking lookup with the store-card option; an error releases the
                        // claim and polling goes on.
                        listUser = MemberCommon.UserAccount(ReadCardID, out msg, out code, false, Public.OpenSshStoreCard);
                        if (code != "0")
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Toast.makeText(GrdCard, msg).show();
                            }));
                            this.isOpenWindow = false;
                            continue;
                        }
                        if (listUser != null && listUser.Count > 0)
                        {
                            listUser.RemoveAll(u => u.in_effect == false);
                            if (listUser != null && listUser.Count > 0)
                            {
                                // Recharge mode clears the loop flag first. Without a phone number
                                // the loop ends at its next pass, and with one it breaks right
                                // after scheduling the dialog.
                                if (WinFlags == 1)
                                {
                                    getfromWindowFlagClass.setthreaddLogin = false;
                                    // An account without a phone number is sent to NoPhoneMsg;
                                    // confirming opens MemberQuery for that card, owned by this
                                    // window's owner, and declining with a preset card closes the
                                    // window.
                                    if (string.IsNullOrEmpty(listUser[0].phone))
                                    {
                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            NoPhoneMsg msg1 = new NoPhoneMsg(1);
                                            msg1.Owner = this;
                                            var saveFlag = msg1.ShowDialog();
                                            if (!saveFlag.Value && this.InCardNo != null)
                                            {
                                                this.Close();
                                            }
                                            if (saveFlag.Value)
                                            {
                                                GrdCardInput.Visibility = System.Windows.Visibility.Hidden;
                                                GrdCardInput.IsEnabled = false;
                                                var query = new MemberQuery(listUser[0].cno);
                                                query.Owner = this.Owner;
                                                query.ShowInTaskbar = false;
                                                query.ShowDialog();
                                            }
                                            else
                                            {
                                                GrdCardInput.Visibility = System.Windows.Visibility.Hidden;
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            bool IsNoChargeGrade;
                                            MemberCharge memchage = new MemberCharge(listUser[0], out IsNoChargeGrade);
                                            memchage.OnSuccessed += (bool success, string msgs) =>
                                            {
                                                this.cardNumber = listUser[0].cno;
                                                this.isCharge = success;
                                                Toast.makeText(this.GrdMsgShow, msgs).show();
                                            };
                                            memchage.Owner = this;
                                            memchage.Background.Opacity = 0;
                                            memchage.ShowInTaskbar = false;
                                            // A missing storage rule releases the claim and
                                            // returns from the dispatched action without opening
                                            // the charge dialog.
                                            if (!IsNoChargeGrade)
                                            {
                                                memchage.Close();
                                                Toast.makeText(GrdMsgShow, string.Format(Application.Current.TryFindResource("str_Leveldoesnotsetstoragerules").ToString(), listUser[0].grade_name)).show();
                                                this.isOpenWindow = false;
                                                return;
                                            }
                                            // OK is hidden while the charge dialog is open.
                                            BtnOK.Visibility = System.Windows.Visibility.Hidden;
                                            memchage.ShowDialog();
                                            this.isOpenWindow = false;
                                            // The DialogResult and close logic is the same as the
                                            // typed path: a preset card ends the window, otherwise
                                            // only the panel is hidden.
                                            if (this.InCardNo != null)
                                            {
                                                if (this.isCharge)
                                                    this.DialogResult = true;
                                                else
                                                    this.DialogResult = false;
                                                this.Close();
                                            }
                                            else
                                            {
                                                GrdCardInput.Visibility = System.Windows.Visibility.Hidden;
                                                GrdCardInput.IsEnabled = false;
                                            }
                                        }));
                                        break;
                                    }
                                }
                                else if (WinFlags == 2)
                                {
                                    string msg1 = "", code1 = "";
                                    List<MemChargeReturns> listCharge = GetChargeList(listUser[0], out msg1, out code1, false, Public.OpenSshStoreCard);
                                    if (code1 == "0")
                                    {
                                        if (listCharge != null && listCharge.Count > 0)
                                        {
                                            Thread.Sleep(500);
                                            this.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                MemberChargeCancel win2 = new MemberChargeCancel(listUser[0], listCharge);
                                                win2.Owner = this;
                                                win2.ShowInTaskbar = false;
                                                GrdCardInput.Visibility = System.Windows.Visibility.Hidden;
                                                GrdCardInput.IsEnabled = false;
                                                win2.ShowDialog();
                                                this.isOpenWindow = false;
                                            }));
                                            // Leaving the loop after scheduling the cancel dialog
                                            // ends the reader thread; LoadCardInput has to start a
                                            // new one.
                                            break;
                                        }
                                        else
                                        {
                                            this.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                Toast.makeText(GrdCard, Application.Current.TryFindResource("str_Thememberhasnorevocablerechargerecord").ToString()).show();
                                                this.isOpenWindow = false;
                                            }));
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            Toast.makeText(GrdCard, msg1).show();
                                            this.isOpenWindow = false;
                                        }));
                                        continue;
                                    }
                                }
                                this.isOpenWindow = false;
                            }
                            else
                            {
                                // Every account on the card is inactive: the invalid-card hint is
                                // shown and polling continues.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    InvalidCardHint win3 = new InvalidCardHint();
                                    win3.Owner = this;
                                    win3.ShowInTaskbar = false;
                                    win3.ShowDialog();
                                    this.isOpenWindow = false;
                                }));
                                continue;
                            }
                        }
                        else
                        {
                            // The lookup succeeded but returned no accounts: its message is shown
                            // and polling continues.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Toast.makeText(GrdCard, msg).show();
                                this.isOpenWindow = false;
                            }));
                            continue;
                        }
                        this.isOpenWindow = false;
                    }
                    else
                        continue;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Needs at least one account in listUser. With several, each account takes charge_flag
        /// from the grade whose id matches its grade and is then sorted by that string in
        /// descending order, so check stays false. With one, check becomes true (with a toast) when
        /// its grade's charge_flag is "0".
        /// </summary>
        private void CheckUserGrade(List<UserAccountInfo> listUser, List<MemberGradeInfo> listMemberGrade, out List<UserAccountInfo> listUserOrder, out bool check)
        {
            listUserOrder = new List<UserAccountInfo>();
            check = false;
            if (listUser.Count > 1)
            {
                for (int i = 0; i < listUser.Count; i++)
                {
                    for (int j = 0; j < listMemberGrade.Count; j++)
                    {
                        if (listUser[i].grade == listMemberGrade[j].id)
                        {
                            listUser[i].charge_flag = listMemberGrade[j].charge_flag;
                            break;
                        }
                    }
                }
                // Example: grade 3 has flag "1" and grade 5 has flag "0"; accounts of grades 5 and
                // 3 come out as [3, 5]. Accounts with no matching grade keep their previous
                // charge_flag, and a null one sorts last.
                listUserOrder = listUser.OrderByDescending(a => a.charge_flag).ToList();
            }
            else
            {
                for (int i = 0; i < listMemberGrade.Count; i++)
                {
                    if (listUser[0].grade == listMemberGrade[i].id)
                        if (listMemberGrade[i].charge_flag == "0")
                        {
                            Toast.makeText(GrdCard, Application.Current.TryFindResource("str_NoRecharge").ToString()).show();
                            check = true;
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Typed-number submit. It claims isOpenWindow, validates the format, runs the same lookup
        /// as the swipe box, and adds a phone check before recharging. Every return releases the
        /// claim; the final lines clear the keypad target and release it on the normal path.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // A second click, or a card already being handled by FindICCard, returns here without
            // doing anything.
            lock (this.openWindowLock)
            {
                if (this.isOpenWindow)
                    return;
                this.isOpenWindow = true;
            }
            List<UserAccountInfo> listUser = new List<UserAccountInfo>();
            List<MemberGradeInfo> listMemberGrade = new List<MemberGradeInfo>();
            List<MemberGradeInfo> listMemberGradeOk = new List<MemberGradeInfo>();
            List<UserAccountInfo> listUserOrder = new List<UserAccountInfo>();
            bool check = false;//是否不允许充值
            bool isNoChargeGrade = false;
            string msg, msgUser, code, codeUser;
            string txtmemCode = TxtCardNo.Text.ToString();
            // A number that fails IsVipNO never reaches the server; only a toast is shown.
            if (ValidateUtil.IsVipNO(txtmemCode))
            {
                // Both lookups pass Public.OpenSshStoreCard, unlike the swipe-box path, which uses
                // the default value.
                listMemberGrade = MemberCommon.GradeRule(out msg, out code, out isNoChargeGrade, true, Public.OpenSshStoreCard);
                listUser = MemberCommon.UserAccount(txtmemCode, out msgUser, out codeUser, true, Public.OpenSshStoreCard);
                if (code != "0")
                {
                    Toast.makeText(GrdCard, msg).show();
                    this.isOpenWindow = false;
                    return;
                }
                if (codeUser != "0")
                {
                    Toast.makeText(GrdCard, msgUser).show();
                    this.isOpenWindow = false;
                    return;
                }
                if (listUser != null && listUser.Count > 0)
                {
                    listUser.RemoveAll(u => u.in_effect == false);
                    if (listUser != null && listUser.Count > 0)
                    {
                        CheckUserGrade(listUser, listMemberGrade, out listUserOrder, out check);
                        if (check)
                        {
                            this.isOpenWindow = false;
                            return;
                        }
                        if (threadFindCard != null)
                        {
                            getfromWindowFlagClass.setthreaddLogin = false;
                        }

                        if (WinFlags == 1)
                        {
                            // Recharge with several accounts offers them in the order from
                            // CheckUserGrade, so chargeable grades, flag "1", come first.
                            if (listUserOrder.Count > 1)
                            {
                                UserAccountInfo user = null;
                                MemberSelect win1 = new MemberSelect(listUserOrder, 0);
                                win1.MemberSelectEvent += (UserAccountInfo userTmp) =>
                                {
                                    if (userTmp != null)
                                        user = userTmp;
                                    else
                                    {
                                        TxtCardNo.Text = "";
                                    }
                                };
                                win1.Owner = this;
                                win1.ShowInTaskbar = false;
                                win1.ShowDialog();
                                if (user != null)
                                {
                                    // A chosen account without a phone number goes to NoPhoneMsg
                                    // instead of recharge; the result decides between opening
                                    // MemberQuery and clearing the box.
                                    if (string.IsNullOrEmpty(user.phone))
                                    {
                                        var saveFlag = new NoPhoneMsg(1) { Owner = this }.ShowDialog();
                                        if (!saveFlag.Value && this.InCardNo != null)
                                        {
                                            this.Close();
                                        }
                                        if (saveFlag.Value)
                                        {
                                            GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                            GrdCardInput.IsEnabled = false;
                                            new MemberQuery(user.cno){Owner = this.Owner, ShowInTaskbar = false}.ShowDialog();
                                        }
                                        else
                                        {
                                            GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                            TxtCardNo.Text = "";
                                        }
                                        this.isOpenWindow = false;
                                        return;
                                    }
                                    bool IsNoChargeGrade;
                                    MemberCharge memchage = new MemberCharge(user, out IsNoChargeGrade);
                                    memchage.Owner = this;
                                    memchage.OnSuccessed += (bool success, string msgs) =>
                                    {
                                        this.cardNumber = user.cno;
                                        this.isCharge = success;
                                        Toast.makeText(this.GrdMsgShow, msgs).show();
                                    };
                                    memchage.Background.Opacity = 0;
                                    memchage.ShowInTaskbar = false;
                                    if (!IsNoChargeGrade)
                                    {
                                        memchage.Close();
                                        // Here a missing storage rule is reported in a modal
                                        // MsgBox; the single-account branch below uses a toast for
                                        // the same case.
                                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), string.Format(Application.Current.TryFindResource("str_Leveldoesnotsetstoragerules").ToString(), user.grade_name), 1, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0.3 } }.ShowDialog();
                                        this.isOpenWindow = false;
                                        return;
                                    }
                                    // OK is collapsed before the charge dialog opens, so it cannot
                                    // be pressed again behind it; LoadCardInput shows it again.
                                    BtnOK.Visibility = System.Windows.Visibility.Collapsed;
                                    memchage.ShowDialog();
                                }
                                if (this.InCardNo != null)
                                {
                                    if (this.isCharge)
                                        this.DialogResult = true;
                                    else
                                        this.DialogResult = false;
                                    this.Close();
                                }
                                else
                                {
                                    GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                    GrdCardInput.IsEnabled = false;
                                }
                            }
                            else
                            {
                                // Single-account recharge repeats the phone check, with
                                // MemberQuery owned by this window.
                                if (string.IsNullOrEmpty(listUser[0].phone))
                                {
                                    var saveFlag = new NoPhoneMsg(1) { Owner = this }.ShowDialog();
                                    if (!saveFlag.Value && this.InCardNo != null)
                                    {
                                        this.Close();
                                    }
                                    if (saveFlag.Value)
                                    {
                                        GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                        GrdCardInput.IsEnabled = false;
                                        var query = new MemberQuery(listUser[0].cno);
                                        query.Owner = this;
                                        query.ShowInTaskbar = false;
                                        query.ShowDialog();
                                    }
                                    else
                                    {
                                        GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                        TxtCardNo.Text = "";
                                    }
                                    this.isOpenWindow = false;
                                    return;
                                }
                                bool IsNoChargeGrade;
                                MemberCharge memchage = new MemberCharge(listUser[0], out IsNoChargeGrade);
                                memchage.OnSuccessed += (bool success, string Chargemsgs) =>
                                {
                                    this.cardNumber = listUser[0].cno;
                                    this.isCharge = success;
                                    Toast.makeText(this.GrdMsgShow, Chargemsgs).show();
                                };
                                memchage.Owner = this;
                                memchage.Background.Opacity = 0;
                                memchage.ShowInTaskbar = false;
                                if (!IsNoChargeGrade)
                                {
                                    memchage.Close();
                                    Toast.makeText(GrdMsgShow, string.Format(Application.Current.TryFindResource("str_Leveldoesnotsetstoragerules").ToString(), listUser[0].grade_name)).show();
                                    this.isOpenWindow = false;
                                    return;
                                }
                                BtnOK.Visibility = System.Windows.Visibility.Collapsed;
                                memchage.ShowDialog();
                                if (this.InCardNo != null)
                                {
                                    if (this.isCharge)
                                        this.DialogResult = true;
                                    else
                                        this.DialogResult = false;
                                    this.Close();
                                }
                                else
                                {
                                    GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                    GrdCardInput.IsEnabled = false;
                                }
                            }
                        }
                        else if (WinFlags == 2)
                        {
                            UserAccountInfo userInfo = new UserAccountInfo();
                            // Recharge cancel with several accounts: the count comes from listUser
                            // but the list shown is the sorted copy; both hold the same accounts.
                            if (listUser.Count > 1)
                            {
                                MemberSelect win1 = new MemberSelect(listUserOrder, 1);
                                win1.MemberSelectEvent += (UserAccountInfo user) =>
                                {
                                    if (user != null)
                                        userInfo = user;
                                    else
                                    {
                                        TxtCardNo.Text = "";
                                        this.isOpenWindow = false;
                                    }
                                };
                                win1.Owner = this;
                                win1.ShowInTaskbar = false;
                                win1.ShowDialog();
                                this.GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                this.GrdCardInput.IsEnabled = false;
                            }
                            else
                            {
                                userInfo = listUser[0];
                            }
                            string msg1 = "", code1 = "";
                            // Both keys still null means the selection was cancelled, so focus
                            // returns to the box and nothing is fetched.
                            if (userInfo.acno == null && userInfo.cno == null)
                            {
                                TxtCardNo.Focus();
                                this.isOpenWindow = false;
                                return;
                            }
                            List<MemChargeReturns> listResults = GetChargeList(userInfo, out msg1, out code1, true, Public.OpenSshStoreCard);
                            if (code1 == "0")
                            {
                                if (listResults != null && listResults.Count > 0)
                                {
                                    MemberChargeCancel win2 = new MemberChargeCancel(userInfo, listResults);
                                    win2.Owner = this;
                                    win2.ShowInTaskbar = false;
                                    this.GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                                    this.GrdCardInput.IsEnabled = false;
                                    win2.ShowDialog();
                                }
                                else
                                {
                                    Toast.makeText(GrdCard, Application.Current.TryFindResource("str_Thememberhasnorevocablerechargerecord").ToString()).show();
                                }
                            }
                            else
                            {
                                Toast.makeText(GrdCard, msg1).show();
                            }
                        }
                    }
                    else
                    {
                        // All accounts inactive: the invalid-card hint is shown modally.
                        InvalidCardHint win3 = new InvalidCardHint();
                        win3.Owner = this;
                        win3.ShowInTaskbar = false;
                        win3.ShowDialog();
                        this.isOpenWindow = false;
                    }
                }
                else
                {
                    // The lookup returned code "0" but no accounts; its message is shown as the
                    // reason.
                    Toast.makeText(GrdCard, msgUser).show();
                    this.isOpenWindow = false;
                    return;
                }
            }
            else
            {
                Toast.makeText(GrdCard, Application.Current.TryFindResource("str_Pleaseenterthecorrectmembercardnumber").ToString()).show();
            }
            txtInput.Text = "";
            this.isOpenWindow = false;
        }

        /// <summary>
        /// Builds a request for today's charge records (begin and end both today, page 1 only,
        /// store id parsed from Public.OgnNo) and keeps this member's records that are marked
        /// cancellable. It returns null when there are none or on any failure, and code and msg
        /// stay empty when the service returns nothing.
        /// </summary>
        private List<MemChargeReturns> GetChargeList(UserAccountInfo info, out string msg, out string code, bool isBlock = true, int isstorecard = 0)
        {
            try
            {
                List<MemChargeReturns> listResults = new List<MemChargeReturns>();
                MemChargeRequests chargeRequest = new MemChargeRequests();
                chargeRequest.begin_date = DateTime.Today.ToString("yyyy-MM-dd"); ;
                chargeRequest.end_date = DateTime.Today.ToString("yyyy-MM-dd");
                chargeRequest.page = 1;
                chargeRequest.sid = Int32.Parse(Public.OgnNo);
                chargeRequest.isstorecard = isstorecard;
                msg = "";
                code = "";
                MemChargeReturnsModel search = new WeiLiveSearchService().GetChargeList(chargeRequest, isBlock);
                if (search != null)
                {
                    msg = search.msg;
                    code = search.code;
                }
                if (code == "0")
                {
                    if (search.list != null)
                    {
                        if (search.list.res != null)
                        {
                            listResults = search.list.res;
                            if (listResults.Count > 0)
                            {
                                List<MemChargeReturns> listCharge = new List<MemChargeReturns>();
                                string uno = "";
                                // Accounts of type "wx", "dp" or "kb" are matched on cno; all
                                // other types are matched on acno.
                                if (info.type == "wx" || info.type == "dp" || info.type == "kb")
                                {
                                    uno = info.cno;
                                }
                                else
                                {
                                    uno = info.acno;
                                }
                                foreach (MemChargeReturns item in listResults)
                                {
                                    if (item.uno == uno)
                                    {
                                        if (item.isCancel == true)
                                        {
                                            listCharge.Add(item);
                                        }
                                    }
                                }
                                // An empty filtered list becomes null, so callers cannot tell "no
                                // records" from failure by the list alone.
                                if (listCharge.Count > 0)
                                {
                                    return listCharge;
                                }
                                else
                                    return null;
                            }
                            else
                                return null;
                        }
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                WriteLog("获取充值记录出错：" + ex.StackTrace + ex.Message + ex.InnerException);
                code = "44444";
                msg = Application.Current.TryFindResource("str_Thememberhasnorevocablerechargerecord").ToString();
                return null;
            }
        }


        /// <summary>
        /// Cancel stops the reader thread and then either closes the window (when a preset card was
        /// given) or hides the panel, the same as ImgClose_MouseDown.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (threadFindCard != null)
            {
                getfromWindowFlagClass.setthreaddLogin = false;
                try
                {
                    threadFindCard.Abort();
                }
                catch (Exception) { }
            }
            if (this.InCardNo != null)
            {
                this.Close();
            }
            else
            {
                GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                GrdCardInput.IsEnabled = false;
            }
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Applies on-screen keypad keys to txtInput at the caret. Example: text "123" with the
        /// caret at 1 and key "9" gives "1923" with the caret at 2; Delete at caret 2 gives "123"
        /// with the caret at 1.
        /// </summary>
        private void KeyBoardForMember_KeyClick(object sender, CalculatorArgs e)
        {
            if (txtInput != null)
            {
                int index;
                string str = e.Num;
                // Keys with empty Num text are ignored before the switch, so DeleteAll and Delete
                // also act only when Num is non-empty.
                if (string.IsNullOrEmpty(str))
                    return;
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Letter:
                    case CalculatorKeyType.Point:
                        index = txtInput.SelectionStart;
                        txtInput.Text = txtInput.Text.Substring(0, index) + str + txtInput.Text.Substring(index);
                        index = index + str.Length;
                        txtInput.Select(index, 0);
                        break;
                    case CalculatorKeyType.DeleteAll:
                        txtInput.Clear();
                        break;
                    case CalculatorKeyType.Delete:
                        index = txtInput.SelectionStart;
                        // Delete removes the character before the caret, so it does nothing at
                        // position 0.
                        if (index == 0)
                            return;
                        txtInput.Text = txtInput.Text.Substring(0, index - 1) + txtInput.Text.Substring(index);
                        index = index - 1;
                        txtInput.Select(index, 0);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Close icon shown in swipe-only mode; it does the same as BtnCancel_Click.
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (threadFindCard != null)
            {
                getfromWindowFlagClass.setthreaddLogin = false;
                try
                {
                    threadFindCard.Abort();
                }
                catch (Exception) { }
            }
            if (this.InCardNo != null)
            {
                this.Close();
            }
            else
            {
                GrdCardInput.Visibility = System.Windows.Visibility.Collapsed;
                GrdCardInput.IsEnabled = false;
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Memberoperation").ToString(), content);
        }

        /// <summary>
        /// Opens the membership-label plugin for the account matching the typed card or phone
        /// number. Unlike the recharge paths, inactive accounts are not removed, and a lookup that
        /// returns no accounts is reported as "member does not exist" before its code is checked.
        /// </summary>
        private void BtnMemberTag_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                bool IsMoreMember = false;
                UserAccountInfo userinfo = null;
                if (string.IsNullOrEmpty(TxtCardNo.Text.Trim()))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_PleaseEnterTheCardNumberOrMobileNumber").ToString()).show();
                    return;
                }
                string msg;
                string code;
                List<UserAccountInfo> listUser = MemberCommon.UserAccount(TxtCardNo.Text.ToString().Trim(), out msg, out code, true, Public.OpenSshStoreCard);
                if (listUser == null || listUser.Count == 0)
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_MemberDoesNotExist").ToString()).show();
                    return;
                }
                if (code == "0")
                {
                    // With several accounts, the plugin opens only when MemberSelect returns true;
                    // a single account is used directly.
                    if (listUser.Count > 1)
                    {
                        MemberSelect win1 = new MemberSelect(listUser, 1);
                        win1.MemberSelectEvent += (UserAccountInfo user) =>
                        {
                            userinfo = user;
                        };
                        win1.Owner = this;
                        win1.ShowInTaskbar = false;
                        if (win1.ShowDialog().Value)
                            IsMoreMember = true;
                    }
                    else
                    {
                        userinfo = listUser[0];
                        IsMoreMember = true;
                    }
                    if (IsMoreMember)
                    {
                        try
                        {
                            IPlugger plugger = Public.GetPluginByType("MembershipLabel");
                            if (plugger != null)
                            {
                                // The plugin receives every matched account together with the
                                // chosen one, and its content control is shown as a modal Window.
                                plugger.Register(new object[] { listUser, userinfo});
                                Window win = plugger.GetContentControl() as Window;
                                win.Owner = this;
                                win.Background.Opacity = 0.3;
                                win.ShowInTaskbar = false;
                                win.ShowDialog();
                            }
                        }
                        catch (Exception ex)
                        {
                            Api.WriteLog("插件[错误]:", ex.Message + ex.StackTrace);
                        }
                    }
                }
                else
                {
                    Toast.makeText(GrdMsgShow, msg).show();
                    TxtCardNo.Text = "";
                    TxtCardNo.Focus();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Teardown on unload: it empties the main grid, drops the menu items, reader and lock, and
        /// aborts any reader thread; errors are ignored.
        /// </summary>
        private void MemberOperName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdMain.Children.Clear();
                menuItemBack = null;
                menuItemHelp = null;
                txtInput = new TextBox();
                ICCardReader = null;
                openWindowLock = null;
                if (threadFindCard != null)
                    threadFindCard.Abort();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Touch focuses the box, which through TxtCardNo_GotFocus also clears it and makes it the
        /// keypad target.
        /// </summary>
        private void TxtCardNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Public.yzorwsh picks the tile set: 7 gives only the query tile and hides the tag button;
        /// 8 gives recharge, query and cancel; any other value gives add, recharge, query and
        /// cancel. Hidden, unlike Collapsed, keeps the button's layout space.
        /// </summary>
        private void SetbdChild()
        {
            switch (Public.yzorwsh)
            {
                case 7:
                    bd1.Child = MemberInquiry();
                    BtnMemberTag.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 8:
                    bd1.Child = MemberRecharge();
                    bd2.Child = MemberInquiry();
                    bd3.Child = Cancelrecharge();
                    BtnMemberTag.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    bd1.Child = MemberAdd();
                    bd2.Child = MemberRecharge();
                    bd3.Child = MemberInquiry();
                    bd4.Child = Cancelrecharge();
                    BtnMemberTag.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Each tile factory returns a Label styled from a window resource and wires both left
        /// mouse-down and touch-down to the same handler; FindResource throws if the style key is
        /// missing.
        /// </summary>
        private Label MemberAdd()//添加会员按钮
        {
            Label OK = new Label
            {
                Style = (Style)FindResource("lblMemberAdd")
            };
            OK.MouseLeftButtonDown += ImgZx_MouseDown;
            OK.TouchDown += ImgZx_MouseDown;
            return OK;
        }
        /// <summary>
        /// Recharge tile; its handler checks the carry-over state and the MemberRecharge privilege
        /// before showing the panel.
        /// </summary>
        private Label MemberRecharge()//会员充值按钮
        {
            Label OK = new Label
            {
                Style = (Style)FindResource("lblMemberRecharge")
            };
            OK.MouseLeftButtonDown += ImgCz_MouseDown;
            OK.TouchDown += ImgCz_MouseDown;
            return OK;
        }
        /// <summary>
        /// Query tile; its handler checks the MemberSearch privilege.
        /// </summary>
        private Label MemberInquiry()//会员查询
        {
            Label OK = new Label
            {
                Style = (Style)FindResource("lblMemberInquiry")
            };
            OK.MouseLeftButtonDown += ImgCx_MouseDown;
            OK.TouchDown += ImgCx_MouseDown;
            return OK;
        }
        /// <summary>
        /// Recharge-cancel tile; its handler checks only the carry-over state before opening the
        /// panel in mode 2.
        /// </summary>
        private Label Cancelrecharge()//充值撤销
        {
            Label OK = new Label
            {
                Style = (Style)FindResource("lblMemberCancelrecharge")
            };
            OK.MouseLeftButtonDown += ImgCzcx_MouseDown;
            OK.TouchDown += ImgCzcx_MouseDown;
            return OK;
        }

    }
}
