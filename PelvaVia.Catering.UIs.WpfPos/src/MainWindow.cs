/*
 * Keeps the main POS table screen in step with the server and handles its startup and
 * business-area navigation. A threading timer callback stops itself while it runs, reads the name
 * of the top window on the UI thread, and on six of every sixty ticks looks for flagged bills,
 * opening an abnormal-order dialog or a reminder followed by checkout. It then polls table status
 * and redraws the grid only when the hash of the returned list changes. Loaded sizes and pages the
 * business-area buttons, and ContentRendered runs the shift, standby-cash and first table load. A
 * card-reader callback matches a card id to a table, opens it if idle and moves on to ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Print;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, PelvaVia.Catering.Plugger.IPluginHost
    {
        #region 微信状态提示开始

        /// <summary>
        /// 桌台状态同步定时器Tick
        /// </summary>
        /// <param name="sender"></param>
        private void autoTableStatusTimer_Elapsed(object sender)
        {
            #region 桌台状态同步定时器Tick
            // Any exception in this stop check is swallowed. When isStop is set, the timer is
            // disposed, the field is nulled and the callback returns without re-arming, so polling
            // ends.
            try
            {
                if (isStop)
                {
                    autoTableStatusTimer.Dispose();
                    autoTableStatusTimer = null;
                    WriteLog("autoTableStatusTimer_Elapsed-isStop=true");
                    return;
                }
            }
            catch
            {

            }
            string msg = string.Empty;
            string code = string.Empty;
            try
            {
                // A due time of -1 (Timeout.Infinite) stops further firing while this callback
                // runs, so ticks never overlap. Every exit path below re-arms the timer with
                // Change(2000, 1000).
                autoTableStatusTimer.Change(-1, 2000);
                Dispatcher.Invoke(new Action(() =>
                {
                    // Application.Current.Windows may only be read on the UI thread, hence
                    // Dispatcher.Invoke. The last entry is treated as the current window, and its
                    // lowercased Name decides which of the checks below run.
                    MainWindowStatic = Application.Current.Windows[Application.Current.Windows.Count - 1];
                    MainwinDowTitleName = MainWindowStatic.Name.ToLower();

                }), null);// 主窗口
                Dispatcher.Invoke(new Action((() =>
                {
                    // countWrite counts ticks from 1 to 60. At 60 it resets to 0, and the return
                    // leaves only this dispatched action: the code after Invoke still runs.
                    // Example: tick 59 runs the checks, tick 60 resets, and the next tick sees 1.
                    countWrite++;

                    if (countWrite == 60)
                    {
                        countWrite = 0;
                        return;
                    }

                    // The checks run on counts 10, 20, 30, 40, 50 and 59, which is six times in
                    // each sixty-tick cycle.
                    if (countWrite == 10 || countWrite == 20 || countWrite == 30 || countWrite == 40 || countWrite == 50 || countWrite == 59)
                    {

                        WriteLog("Title：" + MainwinDowTitleName);

                        // This return also leaves only the dispatched action. The outer callback
                        // goes on and re-arms the timer again later.
                        if (BasicsStaticInformationClass.tableList == null || BasicsStaticInformationClass.tableList.Count == 0)
                        {
                            autoTableStatusTimer.Change(2000, 1000);
                            WriteLog("autoTableStatusTimer_Elapsed-tableList.Count=0");
                            return;
                        }

                        // The broadcast is sent when any table in the first group has isweix == 1,
                        // the current window is not SystemLogin and DeblockingBool is false. The
                        // payload is "weixorder.receive", a fresh GUID and the local IPv4 address,
                        // joined by semicolons, so each broadcast carries a distinct id.
                        if (BasicsStaticInformationClass.tableList[0].list.Where(o => o.isweix == 1).Count() > 0 && MainwinDowTitleName.ToLower() != "SystemLogin".ToLower() && BasicsStaticInformationClass.DeblockingBool == false)
                        {
                            new PelvaVia.Catering.Service.Common.CommonService().RequestSocketBroadcast("weixorder.receive;" + Guid.NewGuid().ToString() + ";" + Public.LocalIpV4HostIP, false);
                        }


                        // tableStatusRequestCls still holds the list from the previous poll,
                        // because this tick's refresh happens later in
                        // autoTableStatusTimerElapsedvoid. Only the first entry with iserror == 1
                        // is looked up on each check.
                        if (tableStatusRequestCls.ToList().Where(o => o.iserror == 1).ToList().Count > 0 && MainwinDowTitleName.ToLower() != "SystemLogin".ToLower() && MainwinDowTitleName.ToLower() != "AbnormalOrder".ToLower() && BasicsStaticInformationClass.DeblockingBool == false)
                        {

                            string billID = tableStatusRequestCls.Find(o => o.iserror == 1).billid;
                            req = new WeixOrderFindWrongRequest();
                            req.billid = billID;
                            // If the service returns null, msg and code stay empty, and neither
                            // branch below runs.
                            WeixOrderFindWrongReturnsModel _WeixOrderFindWrongReturnsModel = weiXinService.GetWeixorderFindWrong(req, false);
                            if (_WeixOrderFindWrongReturnsModel != null)
                            {
                                msg = _WeixOrderFindWrongReturnsModel.msg;
                                code = _WeixOrderFindWrongReturnsModel.code;
                            }
                            // Code "0" with a list opens the abnormal-order dialog. Code "4021"
                            // shows a reminder and then goes to checkout. Any other code is
                            // ignored.
                            if (code == "0")
                            {
                                if (_WeixOrderFindWrongReturnsModel.list != null)
                                {
                                    weixOrderFindWrong = new WeixOrderFindWrongReturns();

                                    int i = 0;
                                    // i is the open-source flag that AbnormalOrderOpen documents
                                    // (0 automatic, 1 manual). It is 0 unless the current window
                                    // is PosSetMenu, SystemHints, FuPingWindowName or
                                    // TakeawayOrder, or has an empty name.
                                    if (MainwinDowTitleName.ToLower() != "PosSetMenu".ToLower() && MainwinDowTitleName != "" && MainwinDowTitleName != null && MainwinDowTitleName.ToLower() != "SystemHints".ToLower() &&
                                        MainwinDowTitleName.ToLower() != "FuPingWindowName".ToLower() && MainwinDowTitleName.ToLower() != "TakeawayOrder".ToLower())
                                    {
                                        i = 0;
                                    }
                                    else
                                    {
                                        i = 1;
                                    }
                                    weixOrderFindWrong = _WeixOrderFindWrongReturnsModel.list;
                                    if (weixOrderFindWrong != null)
                                    {
                                        AbnormalOrderOpen(weixOrderFindWrong, i, false);
                                    }
                                    // The field is cleared once the dialog has closed, so it does
                                    // not keep the last result between ticks.
                                    weixOrderFindWrong = null;
                                }
                            }
                            else if (code == "4021")
                            {
                                if (_WeixOrderFindWrongReturnsModel.list != null)
                                {
                                    if (Public.isAutoCOReminding)
                                    {
                                        // The sound plays only when Public.isAutoCOReminding is
                                        // set.
                                        PublicClass.SoundPlayer(8);
                                    }
                                    // Dispatcher.Invoke is synchronous, so this modal reminder
                                    // blocks both the UI thread and the timer callback until it is
                                    // closed. The timer is already stopped, so no further ticks
                                    // queue up meanwhile.
                                    OmpOrderAbnormalReminder o = new OmpOrderAbnormalReminder(_WeixOrderFindWrongReturnsModel.list.tableno, _WeixOrderFindWrongReturnsModel.list.tablename) { Owner = this };
                                    o.ShowDialog();
                                    //结算
                                    if (APICommons.ValidatePrivilege("CheckingOuting"))
                                    {
                                        // Checkout goes ahead only if the CheckingOuting privilege
                                        // passes and BillTableUsing, called with mode 3, returns
                                        // true. This path passes true as the last argument, where
                                        // the automatic dialog path passes false.
                                        if (BillTableUsing(_WeixOrderFindWrongReturnsModel.list.tableno, "", Public.LoginNo, "", 3))
                                        {
                                            //结算
                                            PreCheckOutOrPayCheckOutToAlreadyOrder(_WeixOrderFindWrongReturnsModel.list.tableno, _WeixOrderFindWrongReturnsModel.list.tablename, 3, true);
                                        }
                                    }
                                }
                            }

                        }
                    }
                })), null); ;
                // The message is checked here and again inside the dispatched action. It is shown
                // once as a toast, then cleared, and autoTableStatusStarOrStop is set back to
                // true.
                if (!string.IsNullOrEmpty(Public.CheckoutMsg))
                {
                    Dispatcher.Invoke(new Action((() =>
                    {
                        if (!string.IsNullOrEmpty(Public.CheckoutMsg))
                        {
                            Toast.makeText(grdDesk, Public.CheckoutMsg).show();
                            getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                            Public.CheckoutMsg = null;
                        }

                    })), null);

                }
                // Polling is skipped when the current window is outside the set {PosSetMenu,
                // SystemHints, FuPingWindowName, TakeawayOrder, empty name} and either
                // autoTableStatusStarOrStop is false, the window is SystemLogin, or
                // PostOrGetSwitchBool is false. Example: with TakeawayOrder on top the refresh
                // always runs. With any other window and autoTableStatusStarOrStop false, it is
                // skipped.
                if ((MainwinDowTitleName.ToLower() != "PosSetMenu".ToLower() && MainwinDowTitleName != "" && MainwinDowTitleName != null && MainwinDowTitleName.ToLower() != "SystemHints".ToLower()
                    && MainwinDowTitleName.ToLower() != "FuPingWindowName".ToLower() && MainwinDowTitleName.ToLower() != "TakeawayOrder".ToLower())
                    && (getfromWindowFlagClass.autoTableStatusStarOrStop == false || MainwinDowTitleName.ToLower() == "SystemLogin".ToLower() || getfromWindowFlagClass.PostOrGetSwitchBool == false))
                {
                    autoTableStatusTimer.Change(2000, 1000);
                    WriteLog("autoTableStatusTimer_Elapsed-autoTableStatusStarOrStop=" + getfromWindowFlagClass.autoTableStatusStarOrStop + " MainwinDowTitleName=" + MainwinDowTitleName.ToLower() + " PostOrGetSwitchBool=" + getfromWindowFlagClass.PostOrGetSwitchBool);
                    return;
                }
                // The status fetch and any redraw happen before re-arming, so the two-second delay
                // counts from the end of this work.
                autoTableStatusTimerElapsedvoid();
                autoTableStatusTimer.Change(2000, 1000);
            }
            catch (Exception EX)
            {
                // After any exception the timer is re-armed. If the field is null, a new timer is
                // created that fires at once with a 3000 ms period, until its first callback
                // resets that period through Change.
                WriteLog("autoTableStatusTimer_Elapsed出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);

                if (autoTableStatusTimer != null)
                {
                    autoTableStatusTimer.Change(2000, 1000);
                }
                else
                {
                    WriteLog("autoTableStatusTimer=null");
                    autoTableStatusTimer = new System.Threading.Timer(new TimerCallback(autoTableStatusTimer_Elapsed), null, 0, 3000);
                }

            }
            #endregion

        }

        #endregion 微信状态提示结束
        #region 异常单处理界面入口
        /// <summary>
        /// 异常单处理界面入口
        /// </summary>
        /// <param name="WeixOrderFindWrongRe"></param>
        /// <param name="btnMsgI">打开来源0.POS系统自动 1.手动;</param>
        void AbnormalOrderOpen(WeixOrderFindWrongReturns WeixOrderFindWrongRe, int btnMsgI, bool isBlock)
        {
            // The same Loaded and Unloaded handlers are attached here, in ShowShifeToClose and in
            // OpenHandoverWindow, so each of these modal windows runs them as it opens and closes.
            AbnormalOrder AbnormalWin = new AbnormalOrder(WeixOrderFindWrongRe, btnMsgI) { ShowInTaskbar = false };
            AbnormalWin.Loaded += autoTableStatusStarOrStop_Loaded;
            AbnormalWin.Unloaded += autoTableStatusStarOrStop_Unloaded;
            AbnormalWin.Owner = this;
            // Checkout follows only when the dialog returns true. It then needs the CheckingOuting
            // privilege and a true result from BillTableUsing in mode 3, and passes isBlock
            // through.
            if (AbnormalWin.ShowDialog().Value)
            {
                //结算
                if (APICommons.ValidatePrivilege("CheckingOuting"))
                {
                    if (BillTableUsing(WeixOrderFindWrongRe.tableno, "", Public.LoginNo, "", 3))
                    {
                        //结算
                        PreCheckOutOrPayCheckOutToAlreadyOrder(WeixOrderFindWrongRe.tableno, WeixOrderFindWrongRe.tablename, 3, isBlock);
                    }
                }
            }
        }
        #endregion



        #region autoTableStatus

        /// <summary>
        /// The grid is redrawn only when the status hash differs from the last one seen. On failure
        /// AutoTableStatus yields the error code or "", so the first failure after a success counts
        /// as a change, while the same failure repeated does not. Example: the hash of the list,
        /// then "500", triggers one reload; a second "500" triggers none.
        /// </summary>
        public void autoTableStatusTimerElapsedvoid()
        {
            AutoTableStatus(out md5values);
            if (md5valuesold != md5values)
            {
                Dispatcher.Invoke(new Action((() =>
                {

                    TableLoad(tablePageSize, tableCurentPage, tablestatusId, currentBusinessLoc);

                    // When rb_opneTableFlag is set, the open-table handler runs once and the grid
                    // is loaded again. The flag is then cleared so this happens only once.
                    if (getfromWindowFlagClass.rb_opneTableFlag == true)
                    {
                        rb_openTable_Click(null, null);
                        TableLoad(tablePageSize, tableCurentPage, tablestatusId, currentBusinessLoc);
                        getfromWindowFlagClass.rb_opneTableFlag = false;
                    }


                })), null);

                // md5valuesold is updated only after the synchronous Invoke has finished the
                // redraw.
                md5valuesold = md5values;
            }
        }
        #endregion

        #region 主窗口加载后事件
        /// <summary>
        /// The login window is closed first. If the unclosed-shift prompt did not open a handover,
        /// the shift-type dialog runs when shiftflag &gt;= 1 and stid == 0. Cancelling it returns
        /// early, which skips the table load and the card-reader event calls below. The
        /// standby-cash window then opens when OpenShiftType is 1 and byjflag is 1, and byjflag
        /// becomes 2 so it opens only once.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                Global.ShutdownWindow(typeof(WpfPos.LoginWindow));
                if (!ShowShifeToClose())
                {
                    if (Public.shiftflag >= 1 && Public.stid == 0)
                    {
                        if (OpenWorkType() == false)
                        {
                            return;
                        }
                        try
                        {
                            // A failure while updating the title bar is ignored and does not stop
                            // startup.
                            new WindowTitleControlService().SetUserLoginNameAndWorkType(BasicsStaticInformationClass.GetLoginNameAndWorkType());
                        }
                        catch
                        {

                        }

                    }
                    if (Public.OpenShiftType == 1)
                    {
                        if (Public.byjflag == 1)
                        {
                            OpenStandbyGold();
                            Public.byjflag = 2;
                        }
                    }
                }

                // The first load uses page 1, status filter 99 and business area 0, the same
                // filter and area the "All" button selects.
                TableLoad(tablePageSize, 1, 99, 0);
                reduceDoGetIntelligenceWorkEvent();
                addDoGetIntelligenceWorkEvent();
            }
            catch (Exception EX)
            {
                WriteLog("MainWindow_ContentRendered出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
        }


        #endregion
        #region 打开班次弹框
        /// <summary>
        /// Returns the dialog result, and ContentRendered stops its startup sequence when that
        /// result is false.
        /// </summary>
        bool OpenWorkType()
        {
            WorkType WindowShifetType = new WorkType(Public.shiftflag) { Topmost = true, Background = { Opacity = 0.7 }, ShowInTaskbar = false };
            return WindowShifetType.ShowDialog().Value;
        }
        #endregion
        #region 开启备用金窗口
        /// <summary>
        /// 开启备用金窗口
        /// </summary>
        void OpenStandbyGold()
        {
            WpfPos.dishes.StandbyGold openGold = new WpfPos.dishes.StandbyGold() { Background = { Opacity = 0.7 }, Topmost = true, ShowInTaskbar = false };
            openGold.ShowDialog();
        }
        #endregion

        #region 主窗口加载事件
        /// <summary>
        /// Worked example: with menuControl.ActualHeight 820 the panel is 530 high, which fits 10
        /// slots of 50. The leftover 30 gives locSpace 3 per button, and locCount becomes 9 because
        /// one slot is taken by the "All" button.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            #region 营业区加载
            try
            {
                double locsppanelheight = (menuControl.ActualHeight - 290);
                locCount = ((int)locsppanelheight) / 50;
                locsp.Height = locsppanelheight;
                locSpace = (locsppanelheight - (locCount * 50)) / locCount;
                locCount = locCount - 1;

                GetLocSelectList = new List<businessloc>();
                // GetSelectLocs holds space-separated area ids. Each id is parsed and matched
                // against businesslocList, and ids with no match are dropped. An empty or blank
                // setting uses every area.
                if (Public.GetSelectLocs != null && Public.GetSelectLocs.Trim() != "")
                {
                    string[] locs = Public.GetSelectLocs.Split(' ');
                    for (int i = 0; i < locs.Length; i++)
                    {
                        string lociStr = locs[i];
                        businessloc loci = BasicsStaticInformationClass.businesslocList.Where(o => o.blid == int.Parse(lociStr)).FirstOrDefault();
                        if (loci != null)
                        {
                            GetLocSelectList.Add(loci);
                        }
                        loci = null;
                    }
                }
                else
                {
                    GetLocSelectList = BasicsStaticInformationClass.businesslocList;
                }

                // OrderBy(...).ToList() builds a new list, so the shared businesslocList is not
                // reordered even when it was assigned directly above.
                GetLocSelectList = GetLocSelectList.OrderBy(o => o.order).ToList();

                int busCount = GetLocSelectList.Count;
                if (busCount > 0)
                {
                    // This is ceiling division. Example: 20 areas with locCount 9 gives 20 / 9 =
                    // 2, remainder 2, so 3 pages.
                    LocPages = ((busCount % locCount) == 0) ? (busCount / locCount) : ((busCount / locCount) + 1);
                    // Passing true also selects the "All" button, which loads the tables for every
                    // area.
                    LoadGridButtonControl(true);
                }

                #endregion

                Global.ServiceWindow.DoWorkEvent += new ServiceWindow._DoWorkEvent(udpmsg);
                #region 快捷间按钮1-15  按钮模式加载

                // In full-keyboard mode the quick keys are initialized before the buttons are
                // filled with the true flag. Otherwise the existing list is used with false.
                if (Public.isFullKeyboard)
                {
                        InitQuickKeys();
                        RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, true);
                }
                else
                {
                        RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, false);
                }
                #endregion

            }
            catch (Exception EX)
            {
                WriteLog("MainWindow_Loaded出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
            #endregion

        }



        #region 智能获取获取台卡信息
        /// <summary>
        /// 智能获取餐台台卡信息
        /// </summary>
        /// <param name="status">0:获取成功 1失败</param>
        /// <param name="data">成功为台卡信息，失败为错误消息</param>
        private void IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent(int status, string[] data)
        {
            // BeginInvoke queues the work without blocking the reader's callback thread. The event
            // is ignored unless MainWindow is the current window.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //智能事件回调时，判断当前界面是否为首页
                if (Global.GetCurrentWindow(true).GetType() != typeof(MainWindow))
                {
                    return;
                }

                if (status == 0)
                {
                    Tables tableinfo = null;
                    if (BasicsStaticInformationClass.tableList != null && BasicsStaticInformationClass.tableList.Count > 0 && BasicsStaticInformationClass.tableList[0].list != null && BasicsStaticInformationClass.tableList[0].list.Count > 0)
                    {

                        foreach (string item in data)
                        {
                            // Each item's first 16 characters, trimmed and lowercased, are
                            // compared with each table's tablecardid. The first item that matches
                            // any table decides which table is used.
                            string cardId = bSubstringClass.bSubstring(item, 0, 16).Trim().ToLower();
                            if (BasicsStaticInformationClass.tableList[0].list.Where(o => o.tablecardid.Trim().ToLower() == cardId).Count() > 0)
                            {
                                tableinfo = BasicsStaticInformationClass.tableList[0].list.Where(o => o.tablecardid.Trim().ToLower() == cardId).FirstOrDefault();
                                break;
                            }

                        }


                    }

                    if (tableinfo != null)
                    {
                        deskCls = setDeskClass(tableinfo);
                        deskCls.data = data;

                        // An idle table (status 0) is opened with the logged-in user as waiter. On
                        // success the out value of OpenTable replaces strTableNo before ordering
                        // starts in mode 1. A failure is only logged.
                        if (tableinfo.tablestatus == 0)//包含空台状态下立刻开台
                        {
                            string openerror = "";
                            if (OpenTable(Public.LoginNo, deskCls.strTableNo, deskCls.contain, 1, Public.LoginNo, "", "", "", out openerror, false))
                            {
                                WaiterNos.openFlag = 1;
                                WaiterNos.WaiterNo = Public.LoginNo;
                                WaiterNos.WaiterName = Public.loginName;
                                deskCls.strTableNo = openerror;
                                CanPanOpenDishiesOrder("", deskCls, 1);
                                return;
                            }
                            else
                            {
                                WriteLog("台卡所在桌台" + deskCls.strTableNo + "，开台失败");
                                return;
                            }
                        }
                        else
                        {
                            // Status 4 is logged and skipped. Any other status that is not idle
                            // goes to ordering in mode 0.
                            if (deskCls.TStatus == 4)
                            {
                                WriteLog("台卡所在桌台" + deskCls.strTableNo + "状态--脏台");
                                return;
                            }

                            //已开台的品种
                            CanPanOpenDishiesOrder("", deskCls, 0);
                        }
                    }
                    else
                    {
                        WriteLog("餐盘未读到台卡，请检查");
                    }
                }
                else
                {
                    // For a non-zero status, data[0] holds the error message and is shown as a
                    // toast.
                    Toast.makeText(grdDesk, data[0]).show();
                }
            }));
        }
        #endregion

        #region 交班提示
        /// <summary>
        /// 交班提示
        /// </summary>
        public bool ShowShifeToClose()
        {
            // Returns true only when the unclosed-shift prompt was confirmed and the handover
            // window opened. In every other case, including any exception, it returns false, and
            // ContentRendered then continues with the shift-type and standby-cash steps.
            try
            {
                if (Public.ExistShiftToClose)
                {
                    MsgBox HandoverMsgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(),
                                                    App.Current.TryFindResource("str_Ifyouhaveunclosedshiftspleaseclosetheshift").ToString(),
                                                    MsgBoxButton.OK, 0) { Owner = this, ShowInTaskbar = false };
                    HandoverMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                    HandoverMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    if (HandoverMsgBox.ShowDialog().Value)
                    {
                        OpenHandoverWindow();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                WriteLog("ShowShifeToClose出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }

        }
        #endregion

        #region 打开交班窗口 OpenHandoverWindow();


        /// <summary>
        /// 打开交班窗口
        /// </summary>
        void OpenHandoverWindow()
        {
            // The handover window opens modally with the 下班交班 type and the same Loaded and
            // Unloaded handlers as the other dialogs.
            Handover.HandoverWindow handoverWin = new Handover.HandoverWindow(HandOverType.下班交班) { IsEnabled = true, Owner = this, ShowInTaskbar = false };
            handoverWin.Loaded += autoTableStatusStarOrStop_Loaded;
            handoverWin.Unloaded += autoTableStatusStarOrStop_Unloaded;
            handoverWin.ShowDialog();
        }
        #endregion

        #region  营业区

        #region 加载营业区
        /// <summary>
        /// 加载当前页按钮
        /// </summary>
        private void LoadGridButtonControl(bool loadAll = true)
        {
            // The panel is rebuilt from scratch. An "All" button with id 0 comes first, then the
            // current page slice. Example: page 2 with locCount 9 skips 9 areas and takes the next
            // 9. The button whose id equals currentBusinessLoc is drawn pressed, and both
            // mouse-down and touch-down go to the same handler.
            try
            {
                locsp.Children.Clear();
                if (GetLocSelectList.Count > 0)
                {
                    ButtonsControl ctr = new ButtonsControl(new ButtonControlClass() { Buttonid = 0, Buttonname = Application.Current.TryFindResource("str_All").ToString() })
                    {
                        Height = 50,
                        Width = 100,
                        Margin = new Thickness(0, 0, 0, locSpace),

                    };
                    ctr.MouseLeftButtonDown += new MouseButtonEventHandler(ctrbuttoncon_MouseLeftButtonUp);
                    ctr.TouchDown += new EventHandler<TouchEventArgs>(ctrbuttoncon_MouseLeftButtonUp);
                    if (currentBusinessLoc == 0)
                    {
                        ctr.ButtonCtlDownColor(buttoncon);
                    }

                    locsp.Children.Add(ctr);

                    List<businessloc> GetLoclist = GetLocSelectList.Skip((LocCurrentPage - 1) * locCount).Take(locCount).ToList();
                    for (int i = 0; i < GetLoclist.Count(); i++)
                    {
                        var con = new ButtonsControl(new ButtonControlClass() { Buttonid = GetLoclist[i].blid, Buttonname = GetLoclist[i].blname })
                        {
                            Height = 50,
                            Width = 100,
                            Margin = new Thickness(0, 0, 0, locSpace),

                        };
                        con.MouseLeftButtonDown += new MouseButtonEventHandler(ctrbuttoncon_MouseLeftButtonUp);
                        con.TouchDown += new EventHandler<TouchEventArgs>(ctrbuttoncon_MouseLeftButtonUp);
                        if (currentBusinessLoc == GetLoclist[i].blid)
                        {
                            con.ButtonCtlDownColor(buttoncon);
                        }
                        locsp.Children.Add(con);
                    }
                    if (loadAll == true)
                    {
                        // Calling the handler directly with a null event selects "All" and loads
                        // its tables.
                        ctrbuttoncon_MouseLeftButtonUp(ctr, null);
                    }
                }
            }
            catch (Exception EX)
            {
                WriteLog("LoadGridButtonContro出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
        }
        #endregion
        #region 营业区点击事件菜单查询
        /// <summary>
        /// 菜单查询，点击响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ctrbuttoncon_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // e is null when the handler is called from code, so Handled is set only for real
            // input events.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog("营业区点击事件");
                focus.Focus();
                ButtonsControl temdeskctr = sender as ButtonsControl;
                // The sender must be a ButtonsControl, and its Buttonid becomes the current area,
                // with 0 meaning all areas. Every visible button is recoloured, and only the
                // clicked one is drawn pressed.
                currentBusinessLoc = temdeskctr.buttoncr.Buttonid;
                for (int i = 0; i < locsp.Children.Count; i++)
                {
                    ButtonsControl con = locsp.Children[i] as ButtonsControl;
                    if (con.Visibility == Visibility.Visible)
                    {
                        if (currentBusinessLoc != con.buttoncr.Buttonid)
                        {
                            con.ButtonCtlColor(temdeskctr);
                        }
                        else
                        {

                            temdeskctr.ButtonCtlDownColor(temdeskctr);
                        }
                    }
                }

                // Changing area always returns to table page 1 with status filter 99.
                tableCurentPage = 1;
                tablestatusId = 99;

                TableLoad(tablePageSize, tableCurentPage, tablestatusId, currentBusinessLoc);

            }
            catch (Exception EX)
            {
                WriteLog("ctrbuttoncon_MouseLeftButtonUp出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }


        }
        #endregion

        #region 桌台信息加载
        /// <summary>
        /// The page is clamped to the range 1 to tablePages, lower bound first. If tablePages is 0,
        /// the upper clamp runs last and the page becomes 0.
        /// </summary>
        public void Binding(int number, int currentPage)
        {
            try
            {
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                if (currentPage >= tablePages)
                {
                    currentPage = tablePages;
                }
                tableCurentPage = currentPage;
                TableLoad(number, currentPage, tablestatusId, currentBusinessLoc);
            }
            catch (Exception EX)
            {
                WriteLog("Binding出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }

        }
        #endregion

        #endregion
        /// <summary>
        /// Copies status fields from the last poll onto entries in the first table group whose
        /// trimmed tableno matches. The first match ends the inner search, and tables with no match
        /// keep their old values. Nothing happens if the first group is empty.
        /// </summary>
        public void AutoTableStatusLoad()
        {
            try
            {
                if (BasicsStaticInformationClass.tableList.Count > 0)
                {

                    for (int j = 0; j < BasicsStaticInformationClass.tableList[0].list.Count; j++)
                    {
                        for (int x = 0; x < tableStatusRequestCls.Count; x++)
                        {
                            if (BasicsStaticInformationClass.tableList[0].list[j].tableno.Trim() == tableStatusRequestCls[x].tableno.Trim())
                            {
                                BasicsStaticInformationClass.tableList[0].list[j].yidingconfirm = tableStatusRequestCls[x].yidingconfirm;//预订确认" //0未确认 1已确认
                                BasicsStaticInformationClass.tableList[0].list[j].tablestatus = tableStatusRequestCls[x].tablestatus;//当前状态" +"0空闲 1开台 2预订 3已结 4脏台 5转台6请勿打剂
                                BasicsStaticInformationClass.tableList[0].list[j].member = tableStatusRequestCls[x].member;//就餐人数",
                                BasicsStaticInformationClass.tableList[0].list[j].shareflag = tableStatusRequestCls[x].shareflag;//共享台号",
                                BasicsStaticInformationClass.tableList[0].list[j].nobillcount = tableStatusRequestCls[x].nobillcount;//未打单",
                                BasicsStaticInformationClass.tableList[0].list[j].consume = tableStatusRequestCls[x].consume;//消费金额",
                                BasicsStaticInformationClass.tableList[0].list[j].dishescount = tableStatusRequestCls[x].dishescount;//菜品数量",
                                BasicsStaticInformationClass.tableList[0].list[j].printflag = tableStatusRequestCls[x].printflag;//是否出品",
                                // The message field is filled from remarkflag.
                                BasicsStaticInformationClass.tableList[0].list[j].message = tableStatusRequestCls[x].remarkflag;//单据留言",
                                BasicsStaticInformationClass.tableList[0].list[j].opentime = tableStatusRequestCls[x].opentime;//开台时间",
                                BasicsStaticInformationClass.tableList[0].list[j].openMinute = tableStatusRequestCls[x].openMinute;//开台时间格式化",
                                BasicsStaticInformationClass.tableList[0].list[j].islock = tableStatusRequestCls[x].islock;//是否锁台 0正常 1锁台",
                                BasicsStaticInformationClass.tableList[0].list[j].isweix = tableStatusRequestCls[x].isweix;//是否有微信订单 0不正常 1含有",
                                BasicsStaticInformationClass.tableList[0].list[j].groupno = tableStatusRequestCls[x].groupno;//并台时，提供并台编号 开台为0",
                                // A null jointables is stored as an empty list.
                                BasicsStaticInformationClass.tableList[0].list[j].jointables = tableStatusRequestCls[x].jointables != null ? tableStatusRequestCls[x].jointables : new List<JoinTablesInfo>();//["D301/D301","D302/D302"]台位------并台的全部台号 没有并台为空",
                                BasicsStaticInformationClass.tableList[0].list[j].tableid = tableStatusRequestCls[x].tableid;//台位号",
                                BasicsStaticInformationClass.tableList[0].list[j].resv_order = tableStatusRequestCls[x].resv_order;//订单编号--非预订台为空",
                                BasicsStaticInformationClass.tableList[0].list[j].yudingtime = tableStatusRequestCls[x].yudingtime;//yyyy-mm-dd--非预订台为空",
                                BasicsStaticInformationClass.tableList[0].list[j].yudingphone = tableStatusRequestCls[x].yudingphone;//联系方式--非预订台为空",
                                BasicsStaticInformationClass.tableList[0].list[j].yudingname = tableStatusRequestCls[x].yudingname;//预订名称--非预订台为空",
                                BasicsStaticInformationClass.tableList[0].list[j].yudingtables = tableStatusRequestCls[x].yudingtables;//台位号------预订台位数--,
                                BasicsStaticInformationClass.tableList[0].list[j].yudingmembers = tableStatusRequestCls[x].yudingmembers;//预订人数--非预订台为空",
                                BasicsStaticInformationClass.tableList[0].list[j].billmessage = tableStatusRequestCls[x].billmessage;//整单备注",
                                BasicsStaticInformationClass.tableList[0].list[j].totalconsume = tableStatusRequestCls[x].totalconsume;//单据总额",
                                BasicsStaticInformationClass.tableList[0].list[j].owedamount = tableStatusRequestCls[x].owedamount;//欠菜金额",
                                BasicsStaticInformationClass.tableList[0].list[j].handlechangeamount = tableStatusRequestCls[x].handlechangeamount;//加收金额",
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception EX)
            {
                WriteLog("AutoTableStatusLoad出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }

        }
        /// <summary>
        /// On a null result or a code other than "0", tableStatusRequestCls keeps its previous list
        /// and md5values is set to the code, or "" when the result is null.
        /// </summary>
        private void AutoTableStatus(out string md5values)
        {
            try
            {
                ApiModel<TableStatusReturnClass> tablereturn = tableService.GetTableStatus(false);
                if (tablereturn == null || tablereturn.code != "0")
                {
                    WriteLog("tablestatus接口出错" + tablereturn?.msg);
                    md5values = tablereturn != null ? tablereturn.code : "";
                    return;
                }
                if (tablereturn.code == "0")
                {
                    tableStatusRequestCls = tablereturn.list;
                }
                // The list is sorted by tableid before being serialized and hashed, so the same
                // statuses returned in a different order give the same hash and cause no redraw.
                md5values = EncodeHelper.MD5EncryptHashHex(JsonConvert.SerializeObject(tablereturn.list.OrderBy(s => s.tableid).ToList()));
            }
            catch (Exception EX)
            {
                // After an exception the hash is "". A run of such failures therefore matches
                // itself and does not keep reloading the grid.
                md5values = "";
                WriteLog("AutoTableStatus出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
        }



    }
}
