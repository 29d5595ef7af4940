/*
 * Shows a borderless, near-transparent, maximized "more operations" menu over the POS screen and
 * turns each button press into a table, cash-box, shift or member action. The constructor sets the
 * visibility of the sharing, joint and copy buttons from shared Public flags, adds an optional
 * plugin panel, and starts the member-level query. bdButton_Click picks a handler by the clicked
 * Border's Name; most handlers close this menu and open a modal dialog owned by this window's
 * owner. Dialogs shown this way carry Loaded/Unloaded handlers that switch
 * getfromWindowFlagClass.autoTableStatusStarOrStop off while they are up and back on when they
 * unload.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Deposit;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.Menu
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class MenuUserOperWindow : Window, IPluginHost
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        MsgBox msgBox = null;

        /// <summary>
        /// 是否允许关闭当前窗体
        /// </summary>
        private bool isCloseWindow = true;

        /// <summary>
        ///  委托
        /// </summary>
        private delegate void DelegateGetQueryMemberLevelOrderNum();

        /// <summary>
        /// 会员等级信息
        /// </summary>
        private List<MemberLevel> memberLevels = new List<MemberLevel>();

        /// <summary>
        /// 会员操作业务
        /// </summary>
        private MemberService memberService = new MemberService();

        /// <summary>
        /// 对象构造函数
        /// </summary>
        public MenuUserOperWindow()
        {
            // Named XAML elements such as bdTablesharing and morePanel only exist after
            // InitializeComponent, so every later step in the constructor depends on it running
            // first.
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
           
            // The window is also maximized further down, so this width mainly applies before the
            // maximized state takes effect.
            Width = SystemParameters.PrimaryScreenWidth;

            //窗口初始位置设置：位于屏幕中心
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            
            //此处设置透明背景
            Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            // The brush is almost invisible but not null, so WPF still hit-tests the background
            // and clicks on empty space reach Window_MouseUp.
            Background.Opacity = 0.01;

            //窗口模式
            WindowStyle = System.Windows.WindowStyle.None;
            // WPF only accepts AllowsTransparency = true on a window whose WindowStyle is None,
            // which is why the style is set just above.
            AllowsTransparency = true;
            //窗口初始状态：最大化显示
            WindowState = System.Windows.WindowState.Maximized;
          

            // This is a first pass only; the choosedishesflag block below can override it. For
            // example, shareflag 0 with choosedishesflag 0 and choosepayment 0 ends with the
            // sharing button visible.
            if (PelvaVia.Catering.Commons.Public.shareflag == 1)
            {
                bdTablesharing.Visibility = Visibility.Visible;
            }
            else
            {
                bdTablesharing.Visibility = Visibility.Collapsed;
            }

            //加载自定义功能区域
            LoadFunctionPanel();

            // choosedishesflag 0 with choosepayment 0 shows the sharing, joint and copy buttons.
            // Any other choosepayment, or choosedishesflag 1 or 2, hides all three. Any other
            // choosedishesflag value leaves the result of the shareflag check as it stands.
            if(Public.choosedishesflag == 0)
            {
                if(Public.choosepayment == 0)//先点单，在支付
                {
                    bdTablesharing.Visibility=Visibility.Visible;
                    bdJointtable.Visibility = Visibility.Visible;
                    bdCopyTable.Visibility=Visibility.Visible;
                }
                else
                {
                    BdCollapsed();
                }
            }
            else if(Public.choosedishesflag == 1 || Public.choosedishesflag == 2)
            {
                BdCollapsed();
            }

            // Runs after LoadFunctionPanel, so the member-services button is set up last.
            LoadMemberServices();
        }

        /// <summary>
        /// 会员权益加载
        /// </summary>
        public void LoadMemberServices()
        {
            // Stays false when the plugin lookup throws, which makes a failed lookup hide the
            // button just like a missing plugin.
            bool hasstatus = false;
            try
            {
                try
                {
                    //插件已注册
                    hasstatus = PelvaVia.Catering.Commons.Public.GetPluginByName("MemberServicesContorl") != null;
                }
                catch (Exception ex)
                {
                    Api.WriteLog("MenuUserOperWindow, LoadMemberServices[错误]:", ex.Message + ex.StackTrace);
                }
                // A missing plugin returns before the query is queued, so memberLevels stays
                // empty. Otherwise BeginInvoke queues the level query on the UI dispatcher, so the
                // constructor returns before the query runs and the label is filled in later.
                if (hasstatus)
                {
                    bdTableMemberServices.Visibility = Visibility.Visible;
                }
                else
                {
                    //如果插件未注册则隐藏
                    bdTableMemberServices.Visibility = Visibility.Collapsed;
                    return;
                }

                //获取会员等级信息
                Dispatcher.BeginInvoke(new DelegateGetQueryMemberLevelOrderNum(GetQueryMemberLevelOrderNumVoid));
            }
            catch (Exception ex)
            {
                Api.WriteLog("获取会员等级信息出错", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 获取会员等级信息方法
        /// </summary>
        private void GetQueryMemberLevelOrderNumVoid()
        {
            // The button label is built from memberLevels, and the same list is later handed to
            // the member window by MemberServices.
            try
            {
                string code = string.Empty;

                // Passes false to the service; its meaning is defined in MemberService.
                MemberLevelModel model = memberService.GetQueryMemberLevelOrderNum(false);         
                if (model != null)
                {
                    code = model.code;
                }
                // memberLevels is replaced only when the reply code is "0". A null model leaves
                // code empty, and any other code keeps the previous list, which starts as an empty
                // list.
                if (code == "0")
                {
                    memberLevels = model.list;
                }
                // A successful reply with a null list also shows 0. For example, code "0" with
                // three levels formats the resource string with 3.
                if (memberLevels == null || memberLevels.Count == 0)
                {
                    // TryFindResource returns null for a missing key, and ToString on it throws.
                    // The catch below logs that and leaves the label unchanged.
                    lblTableMemberServices.Content = string.Format(Application.Current.TryFindResource("str_MemberServices").ToString(), 0);
                }
                else
                {
                    lblTableMemberServices.Content = string.Format(Application.Current.TryFindResource("str_MemberServices").ToString(), memberLevels.Count);
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("获取会员等级信息出错", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 匹配模式时的处理方式
        /// </summary>
        private void BdCollapsed()
        {
            // Used by the constructor whenever the dish/payment mode does not show the sharing,
            // joint and copy buttons.
            bdJointtable.Visibility = Visibility.Collapsed;
            bdTablesharing.Visibility = Visibility.Collapsed;
            bdCopyTable.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Window_MouseUp事件
        /// </summary>
        private void Window_MouseUp(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler be called from code without event arguments.
            if (e != null)
            {
                e.Handled = true;
            }
            // bdButton_Click leaves the flag false after a button runs. The next mouse-up then
            // resets it to true instead of closing, and a mouse-up after that closes the menu.
            if (isCloseWindow)
            {
                Close();
            }
            else
            {
                isCloseWindow = true;
            }
        }

        /// <summary>
        /// 操作按钮事件
        /// </summary>
        private void bdButton_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling on to the window's own handlers.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Reset to true first, so if a handler throws, the flag stays true and the next
                // mouse-up closes the window.
                isCloseWindow = true;
                // A sender that is not a Border makes the cast throw, and the catch below logs it.
                // A name with no matching case does nothing but still reaches the line that sets
                // the flag to false.
                switch (((Border)sender).Name)
                {
                    //开钱箱
                    case "bdopenCashBox":   
                        OpenCashBox();
                        break;

                    //取消桌台
                    case "bdCancelTable":  
                       CancelTable();
                        break;                  

                    //换桌
                    case "bdSwitchTable": 
                        SwitchTable();
                        break;

                    //桌台共享
                    case "bdTablesharing":
                        Tablesharing();
                        break;

                    //拼台
                    case "bdJointtable":
                        Jointtable();
                        break;

                    //并台
                    case "bdCombineTable":   
                       CombineTable();
                        break;

                    //复制桌 
                    case "bdCopyTable":     
                        CopyTable();
                        break;

                    //刷新桌台
                    case "bdTableRefresh":   
                        TableRefresh();
                        break;

                    //会员服务
                    case "bdTableMemberServices":
                        MemberServices();
                        break;

                    //交班
                    case "bdZuoJiaZhang":
                        ZuoJiaZhang();
                        break;
                    //押金管理
                    case "yjgl":
                        // The case label "yjgl" must match the Border's Name in XAML exactly.
                        bdYaJinGuanLi();
                        break;

                }
                // Handlers that use ShowDialog block until their dialog closes, so this line runs
                // only after the whole action has finished.
                isCloseWindow = false;
            }
            catch (Exception ex)
            {
                Api.WriteLog("更多菜单点击事件", "Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 押金管理
        /// </summary>
        private void bdYaJinGuanLi()
        {
            // Unlike the other actions, the deposit dialog is owned by this menu, and the menu
            // closes only after the dialog returns.
            DepositQueryWindow win = new DepositQueryWindow();
            win.Owner = this;
            win.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// 做交班
        /// </summary>
        private void ZuoJiaZhang()
        {
            // Loads the dishes menu for the fast-food table number before opening settlement. If
            // that load fails, a warning is shown and the menu stays open.
            try
            {
                //使用未合单的数据
                if (!PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo, "", 1, true, 1))
                {
                    // The message box is owned by the window that contains this menu, so it stays
                    // in front of it.
                    MsgBox mg = new MsgBox(
                        Application.Current.TryFindResource("str_Systemnote").ToString(),
                        Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(),
                        MsgBoxButton.OK,
                        MsgBoxImage.Warning
                    );
                    mg.Owner = Window.GetWindow(this);
                    mg.ShowDialog();
                    return;
                }

                // The settlement window is shown modeless. Setting Topmost to true and then back
                // to false brings it to the front without pinning it above other windows.
                SettleAccountsKCMain settle = new SettleAccountsKCMain(false, 1, 1);
                settle.Topmost = true;
                settle.Show();
                settle.Topmost = false;

                // The menu closes first, then the main window is shut down through Global, leaving
                // the settlement window in charge of the shift handover.
                this.Close();

                //快餐交班
                Global.ShutdownWindow(typeof(MainWindow));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public void OpenCashBox()
        {
            // When CarryoversFlag returns 1, the cash box is not opened. A warning appears
            // instead, and confirming it opens the handover window.
            if (Api.CarryoversFlag() == 1)
            {
                    msgBox =new MsgBox(
                    Application.Current.TryFindResource("str_Systemnote").ToString(), 
                    Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(),
                    MsgBoxButton.OK,
                    MsgBoxImage.Warning
                );
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                // Auto refresh of table status stays paused while the warning is open.
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                // ShowDialog returns a nullable bool, and .Value reads the dialog result; true
                // means the warning was confirmed.
                if (msgBox.ShowDialog().Value)
                {
                    OpenHandoverWindow();
                }
                // Clears the field so it no longer refers to a closed dialog.
                msgBox = null; 
                return;
            }

            // RaiseBills is owned by this menu's owner, so it can stay open after this menu closes
            // just before ShowDialog.
            RaiseBills raiseBills = new RaiseBills();
            raiseBills.Background.Opacity = 0.70;
            raiseBills.Owner = this.Owner;
            raiseBills.ShowInTaskbar = false;
            this.Close();
            raiseBills.Loaded += autoTableStatusStarOrStop_Loaded;
            raiseBills.Unloaded += autoTableStatusStarOrStop_Unloaded;
            raiseBills.ShowDialog();
        }


        /// <summary>
        /// 交接班界面
        /// </summary>
        private void OpenHandoverWindow()
        {
            // Opens the handover window in the ZDPD handover mode, owned by the menu's owner.
            // Callers reach here after confirming the carryover warning.
            HandoverWindow window = new HandoverWindow(HandOverType.ZDPD);
            window.IsEnabled = true;
            window.Owner = this.Owner;
            window.Loaded += autoTableStatusStarOrStop_Loaded;
            window.Unloaded += autoTableStatusStarOrStop_Unloaded;
            window.ShowInTaskbar = false;
            window.ShowDialog();
        }

        /// <summary>
        /// Pauses auto refresh of table status while the dialog this handler is attached to is
        /// loaded.
        /// </summary>
        private void autoTableStatusStarOrStop_Loaded(object sender, RoutedEventArgs e)
        {
            getfromWindowFlagClass.autoTableStatusStarOrStop = false;
        }

        /// <summary>
        /// Restores auto refresh once the attached dialog unloads. A dialog opened without these
        /// handlers leaves the flag as it is.
        /// </summary>
        private void autoTableStatusStarOrStop_Unloaded(object sender, RoutedEventArgs e)
        {
             getfromWindowFlagClass.autoTableStatusStarOrStop = true;
        }

        /// <summary>
        ///作废
        /// </summary>
        public void CancelTable()
        {
            // Cancelling a table needs the "BussingTables" privilege. Without it, an authorization
            // dialog must return true first. Both branches open the same CancelTable dialog.
            if (APICommons.ValidatePrivilege("BussingTables"))
            {
                CancelTable cancelTable = new CancelTable();
                cancelTable.Owner = this.Owner;
                cancelTable.ShowInTaskbar = false;
                this.Close();
                cancelTable.Loaded += autoTableStatusStarOrStop_Loaded;
                cancelTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                cancelTable.Background.Opacity = 0.70;
                cancelTable.ShowDialog();
            }
            else
            {
                AuthorizationRequestsClass OutModel;
                // OutModel is filled by the authorization dialog but not used by this action.
                if (AuthorizationsAuthorizations(1, "", "", "BussingTables", out OutModel))
                {
                    CancelTable cancelTable = new CancelTable();
                    cancelTable.Owner = this.Owner;
                    cancelTable.ShowInTaskbar = false;
                    this.Close();
                    cancelTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    cancelTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    cancelTable.Background.Opacity = 0.70;
                    cancelTable.ShowDialog();                    
                }
            }
        }

        /// <summary>
        /// 授权方法
        /// 权限验证
        /// </summary>
        /// <param name="iAccreditType">访问类型</param>
        /// <param name="tablenos">桌台编号</param>
        /// <param name="ibillbackdetailed">注册账单退菜明细Json串</param>
        /// <param name="privilegeno">需功能权限编号</param>
        /// <returns></returns>
        private bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno,out AuthorizationRequestsClass OutModel, int accreditbillType = 0)
        {
            // Shows an authorization dialog for the given privilege number and returns its dialog
            // result. Callers in this window always pass access type 1 and empty table and detail
            // strings.
            AuthorizationWindow AuthorizationWin = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, accreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            AuthorizationWin.Owner = this;
            AuthorizationWin.ShowInTaskbar = false;
            AuthorizationWin.Background.Opacity = 0.70;
            AuthorizationWin.Loaded += autoTableStatusStarOrStop_Loaded;
            AuthorizationWin.Unloaded += autoTableStatusStarOrStop_Unloaded;

            // Blocks until the authorization dialog closes.
            bool Cking = AuthorizationWin.ShowDialog().Value;

            // The authorization model is copied out whatever the result, so callers must check the
            // returned bool before relying on it.
            OutModel = AuthorizationWin.AuthorizationRequestsCls;

            return Cking;
        }

        /// <summary>
        /// 换桌
        /// </summary>
        public void SwitchTable()
        {
            // Same pattern as CancelTable, with the "ChangeTables" privilege and the SwitchTable
            // dialog.
            if (APICommons.ValidatePrivilege("ChangeTables"))
            {
                SwitchTable switchtTable = new SwitchTable();
                switchtTable.Background.Opacity = 0.70;
                switchtTable.Owner = this.Owner;
                switchtTable.ShowInTaskbar = false;
                this.Close();
                //定时刷新关闭
                switchtTable.Loaded += autoTableStatusStarOrStop_Loaded;
                switchtTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                switchtTable.ShowDialog();               
            }
            else
            {
                AuthorizationRequestsClass OutModel;
                if (AuthorizationsAuthorizations(1, "", "", "ChangeTables", out OutModel))
                {
                    SwitchTable switchtTable = new SwitchTable();
                    switchtTable.Background.Opacity = 0.70;
                    switchtTable.Owner = this.Owner;
                    switchtTable.ShowInTaskbar = false;
                    this.Close();
                    //定时刷新关闭
                    switchtTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    switchtTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    switchtTable.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 桌台共享
        /// </summary>
        public void Tablesharing()
        {
            // The carryover check comes before the privilege check, so once CarryoversFlag is 1 no
            // privilege prompt appears at all.
            if (Api.CarryoversFlag() == 1)
            {
                msgBox = new MsgBox(
                Application.Current.TryFindResource("str_Systemnote").ToString(),
                Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(),
                MsgBoxButton.OK,
                MsgBoxImage.Warning
                );
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                bool? blResult = msgBox.ShowDialog();
                if (blResult.Value)
                {
                    OpenHandoverWindow();
                }
                msgBox = null; 
                return;
            }
            // With the "TableWithOthers" privilege, RangeTable opens without an authorization
            // model.
            if (APICommons.ValidatePrivilege("TableWithOthers"))
            {
                RangeTable rangeTable = new RangeTable();
                rangeTable.Owner = this.Owner;
                rangeTable.ShowInTaskbar = false;
                this.Close();
                rangeTable.Loaded += autoTableStatusStarOrStop_Loaded;
                rangeTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                rangeTable.Background.Opacity = 0.70;
                rangeTable.ShowDialog();
            }
            else
            {
                AuthorizationRequestsClass OutModel;
                if (AuthorizationsAuthorizations(1, "", "", "TableWithOthers", out OutModel))
                {
                    // After authorization, the model from the authorization dialog is passed into
                    // RangeTable, which is the only action here that hands it on.
                    RangeTable rangeTable = new RangeTable(OutModel);
                    rangeTable.Owner = this.Owner;
                    rangeTable.ShowInTaskbar = false;
                    this.Close();
                    rangeTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    rangeTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    rangeTable.Background.Opacity = 0.70;
                    rangeTable.ShowDialog();
                }                
            }
        }

        /// <summary>
        /// 拼台
        /// </summary>
        public void Jointtable()
        {
            // Same carryover gate as Tablesharing. A confirmed warning opens the handover window
            // and skips the joint-table dialog.
            if (Api.CarryoversFlag() == 1)
            {
                msgBox = new MsgBox(
                Application.Current.TryFindResource("str_Systemnote").ToString(), 
                Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(),
                MsgBoxButton.OK,
                MsgBoxImage.Warning
                );

                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                bool? blResult = msgBox.ShowDialog();
                if (blResult.Value)
                {
                    OpenHandoverWindow();
                }
                msgBox = null; 
                return;
            }
            // Joining tables needs the "TableJoint" privilege or a successful authorization. Both
            // branches open the UnionTable dialog without an authorization model.
            if (APICommons.ValidatePrivilege("TableJoint"))
            {
                UnionTable unionTable = new UnionTable();
                unionTable.Owner = this.Owner;
                unionTable.ShowInTaskbar = false;
                this.Close();
                unionTable.Loaded += autoTableStatusStarOrStop_Loaded;
                unionTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                unionTable.Background.Opacity = 0.70;
                unionTable.ShowDialog();
            }
            else
            {
                AuthorizationRequestsClass OutModel;
                if (AuthorizationsAuthorizations(1, "", "", "TableJoint", out OutModel))
                {
                    UnionTable unionTable = new UnionTable();
                    unionTable.Owner = this.Owner;
                    unionTable.ShowInTaskbar = false;
                    this.Close();
                    unionTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    unionTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    unionTable.Background.Opacity = 0.70;
                    unionTable.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 并台
        /// </summary>
        public void CombineTable()
        {
            // Both the privilege path and the authorization path run the same two-step combine
            // flow in OpenCombineTableVoid.
            if (APICommons.ValidatePrivilege("UnionTables"))
            {
                OpenCombineTableVoid();
            }
            else
            {
                AuthorizationRequestsClass OutModel;
                if (AuthorizationsAuthorizations(1, "", "", "UnionTables", out OutModel))
                {
                    OpenCombineTableVoid();
                }              
            }
        }

        /// <summary>
        /// 打开并台窗口
        /// </summary>
        private void OpenCombineTableVoid()
        {
            // These locals are captured by the OnSuccessed delegate below, which is how the
            // selection dialog hands its main table code and bill to the second dialog.
            string ztcode = "";//主台号
            TableStatusReturnClass model = new TableStatusReturnClass();//主台对应的账单
            CombineTable combineTable = new CombineTable();
            combineTable.Owner = this.Owner;
            combineTable.ShowInTaskbar = false;

            this.Close();
            combineTable.Loaded += autoTableStatusStarOrStop_Loaded;
            combineTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
            combineTable.Background.Opacity = 0.70;
            // If the dialog returns true without raising OnSuccessed, the second dialog gets an
            // empty code and a fresh TableStatusReturnClass.
            combineTable.OnSuccessed += delegate(string ztcodeTmp, TableStatusReturnClass modelTmp)
            {
                ztcode = ztcodeTmp;
                model = modelTmp;//主台对应的账单
            };
            // The second step opens only when the first dialog returns true. It is not given the
            // Loaded/Unloaded refresh handlers.
            if (combineTable.ShowDialog().Value)
            {
                CombineTableOriginal combineTableOriginal = new CombineTableOriginal(ztcode, model);
                combineTableOriginal.Owner = this.Owner;
                combineTableOriginal.ShowInTaskbar = false;
                combineTableOriginal.Background.Opacity = 0.70;
                combineTableOriginal.ShowDialog();
            }
        }

        /// <summary>
        /// 复制桌
        /// </summary>
        public void CopyTable()
        {
            // Opens without a carryover or privilege check. The selected source tables come back
            // as one string through OnSuccessed.
            string rad_tables = "";
            CopyTable copyTable = new CopyTable();
            copyTable.Background.Opacity = 0.70;
            copyTable.Owner = this.Owner;
            copyTable.ShowInTaskbar = false;
            this.Close();
            copyTable.Loaded += autoTableStatusStarOrStop_Loaded;
            copyTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
            copyTable.OnSuccessed += delegate(string rad_tablesTmp)
            {
                rad_tables = rad_tablesTmp;
            };
            // On a true result, the captured string is passed to CopyTableTarget, where the target
            // tables are chosen.
            if (copyTable.ShowDialog().Value)
            {
                CopyTableTarget copyTar = new CopyTableTarget(rad_tables);
                copyTar.Owner = this.Owner;
                copyTar.ShowInTaskbar = false;
                copyTar.Background.Opacity = 0.70;
                copyTar.ShowDialog();
            }
        }

        /// <summary>
        /// 刷新桌台
        /// </summary>
        public void TableRefresh()
        {
            // The refresh selection dialog is owned by the menu's owner and shown modally after
            // this menu closes. Its result is read but not acted on here.
            RefreshSelectWindow refreshSelectWindow = new RefreshSelectWindow();
            refreshSelectWindow.Owner = this.Owner;
            refreshSelectWindow.ShowInTaskbar = false;
            refreshSelectWindow.Loaded += autoTableStatusStarOrStop_Loaded;
            refreshSelectWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
            refreshSelectWindow.Background.Opacity = 0.70;
            this.Close();
            bool? blResult = refreshSelectWindow.ShowDialog();
        }        

        /// <summary>
        /// 点菜界面打开会员界面
        /// </summary>
        public void MemberServices()
        {   
            //原始窗口关闭
            this.Close();

            //会员服务界面窗口打开               
            MainControlWindow win = new MainControlWindow("MemberServicesContorl", -1, new object[] { memberLevels });
            // The member window receives memberLevels in an object array. If the queued level
            // query has not run yet, this is still the initial empty list.
            win.Loaded += autoTableStatusStarOrStop_Loaded;
            win.Unloaded += autoTableStatusStarOrStop_Unloaded;
            win.Topmost = true;
            win.ShowInTaskbar = true;
            win.Show();

            //原始窗口关闭
            this.Owner.Close();
            // By this point the menu's owner window has already been closed. Clearing Topmost
            // after Show leaves the member window in front without pinning it there.
            win.Topmost = false;
        }

        /// <summary>
        /// 自定义操作指示区域
        /// </summary>
        private void LoadFunctionPanel()
        {
            // The payment-confirmation plugin is added only when Public.needPayConfirm is set and
            // the plugin is registered. Any failure is logged, and the menu opens without it.
            try
            {
                if (Public.needPayConfirm)
                {
                    IPlugger pPlugger = Public.GetPluginByName("ScanCodeToConfirmPaymentControl");
                    if (pPlugger != null)
                    {
                        // The plugin's control goes into morePanel first. It is then registered
                        // twice: once with this window as its IPluginHost, and once with the
                        // business location list wrapped in an object array.
                        morePanel.Children.Add(pPlugger.GetContentControl());
                        pPlugger.Register(this);
                        pPlugger.Register(new object[] { BasicsStaticInformationClass.businesslocList });
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("MenuUserOperWindow, LoadFunctionPanel[错误]:", ex.Message + ex.StackTrace);
            }
        }
    }
}
