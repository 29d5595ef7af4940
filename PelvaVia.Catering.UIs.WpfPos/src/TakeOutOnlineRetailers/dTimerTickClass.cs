/*
 * Polls the takeout service on a 15-second dispatcher timer and raises prompts on the current POS
 * window for new takeout orders, partial refunds and Eco refund requests. GetInstance lazily
 * builds the single instance, and its constructor starts the static timer only if
 * TakeOutFoodEnable is already true. Each tick records the current window in WindowStatic, checks
 * the network, and then handles partial refunds, the takeout bill list and, when Eco is online,
 * Eco refund requests. TakeOutFoodTimeFind then loads pending orders into the shared static list,
 * and TakeOutFoodTime picks the popup from the window, a count and a message-type flag. Failures
 * in the constructor, tick, TakeOutFoodTimeFind and TakeOutFoodTime clear the singleton and set
 * EcoTimeStat to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    public class dTimerTickClass
    {
        /// <summary>
        /// Pending takeout orders shared across the class; TakeOutFoodTimeFind overwrites it each
        /// time it runs, and TakeOutFoodTime reads it instead of taking a list parameter.
        /// </summary>
        public static List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist = new List<setwaimaiorderReturnsClass>();
        /// <summary>
        /// Read only when the instance is constructed, so setting it to true after the singleton
        /// exists starts no timer until dtclass is cleared and rebuilt.
        /// </summary>
        public static bool TakeOutFoodEnable = false;
        public Window Window;
        /// <summary>
        /// The window that was current at the start of the latest tick; TakeOutFoodTime and
        /// OpenTakeOutFoodSectionChargebackmgs attach their popups to it, and it stays null until
        /// the first tick runs.
        /// </summary>
        Window WindowStatic;
        private string winDowTitleName { get; set; }
        /// <summary>
        /// Filled by TakeOutFoodApiClass.dTimer10sTick together with the order list; new-order
        /// prompts are raised only when it is 0.
        /// </summary>
        public static int AutoreceiveFlag;
        Service.TakeOutFood.TakeOutFoodService takeOutFoodService = new Service.TakeOutFood.TakeOutFoodService();
        /// <summary>
        /// Static, so the timer outlives a replaced singleton; the constructor stops any previous
        /// timer before it creates the new one.
        /// </summary>
        static DispatcherTimer dTimer10s;
        static dTimerTickClass dtclass;
        List<getbackordersReturnsClass> getbackordersReturnsClslist;
        setupdateordernoticeClass setupdateordernoticeCls;

        /// <summary>
        /// Returns the lazily created singleton. Because construction swallows its own errors, an
        /// instance is returned even when its timer failed to start.
        /// </summary>
        public static dTimerTickClass GetInstance()
        {
            try
            {
                if (dtclass == null)
                    dtclass = new dTimerTickClass();
                return dtclass;
            }
            catch (Exception)
            {
                // Reached only if construction throws past its own catch; callers then receive
                // null, and EcoTimeStat records that polling is off.
                dtclass = null;
                getfromWindowFlagClass.EcoTimeStat = false;
                return dtclass;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="dTimerTickClass"/> class.
        /// </summary>
        private dTimerTickClass()
        {
            try
            {
                if (TakeOutFoodEnable)
                {
                    if (dTimer10s != null)
                        dTimer10s.Stop();
                    // A fresh timer per instance; each one ticks on the UI dispatcher thread, so
                    // the tick handler can touch windows directly.
                    dTimer10s = new DispatcherTimer();

                    dTimer10s.Tick += new EventHandler(dTimer10s_Tick);
                    // 15000 milliseconds, so the handler fires every 15 seconds.
                    dTimer10s.Interval = new TimeSpan(0, 0, 0, 0, 15000);
                    dTimer10s.Start();
                    getfromWindowFlagClass.EcoTimeStat = true;
                }
            }
            catch (Exception ex)
            {
                dtclass = null;
                getfromWindowFlagClass.EcoTimeStat = false;
                TakeOutFoodApiClass.WriteLog(@"dTimerTickClass出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Handles the Tick event of the dTimer10s control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>

        public void dTimer10s_Tick(object sender, EventArgs e)
        {
            try
            {
                // Captured before the guard below, so WindowStatic reflects the current window
                // even on ticks that go on to do nothing.
                WindowStatic = Global.GetCurrentWindow(true);
                winDowTitleName = WindowStatic.Name.ToLower();
                // Polling is skipped while the login window is showing, while DeblockingBool is
                // set, or when PostOrGetSwitchBool is false.
                if (WindowStatic.GetType() != typeof(LoginWindow) && BasicsStaticInformationClass.DeblockingBool == false && getfromWindowFlagClass.PostOrGetSwitchBool == true)
                {// 当前窗口不是LoginWindow窗口，且当前没有处于解锁状态

                    if (BasicsStaticInformationClass.ApiTestNet().code == "0")
                    {
                        // Any partial-refund or refund popup left open from an earlier tick is
                        // closed first, so this round can open a fresh one.
                        if (TakeOutFoodPopuSectionChargebackClass.TakeOutFoodPopupSectionChargeback != null)
                            TakeOutFoodPopuSectionChargebackClass.PopupIsOpenFalse();// 如果弹窗窗口没有关闭 则关闭窗口
                        if (TakeOutFoodPopupChargebackClass.TakeOutFoodPopupChargeback != null)
                            TakeOutFoodPopupChargebackClass.PopupIsOpenFalse();// 如果弹窗窗口没有关闭 则关闭窗口

                        BasicsStaticInformationClass.setTopFrom(2);
                        // retData is passed by ref to both API calls below, so the second call
                        // receives whatever the first call left in it.
                        string retData = "";
                        List<setwaimaiorderReturnsClass> aReturnCls;
                        #region  获取外卖部分退款消息
                        // Partial-refund problems are swallowed here, so a failure at this step
                        // never blocks the order and refund checks that follow.
                        try
                        {
                            getWaiMaiSectionBackClass WaiMaiSectionBackCls = TakeOutFoodApiClass.GetWaiMaiSectionBack(ref retData, false);
                            if (WaiMaiSectionBackCls != null)
                            {
                                // DeblockingBool is checked again because it may have changed
                                // during the API call above.
                                if (BasicsStaticInformationClass.DeblockingBool == false)
                                {
                                    OpenTakeOutFoodSectionChargebackmgs(WaiMaiSectionBackCls);
                                }
                            }

                        }
                        catch
                        {

                        }

                        #endregion  获取外卖部分退款消息

                        aReturnCls = TakeOutFoodApiClass.GetTakeOutBillList(ref retData, -11);
                        // A null bill list skips the Eco and new-order checks entirely and only
                        // refreshes the prompt state with a zero count.
                        if (aReturnCls != null)
                        {
                            if (Commons.Public.ecoisonline == 1)
                            {
                                bool USecoidSuccess = false;
                                // Requests the Eco refund orders; a null reply or a code other
                                // than "0" shows an error box, and that tick then ends without
                                // loading new orders.
                                ApiModel<getbackordersReturnsClass> EcoModes = takeOutFoodService.GetEcoBackOrder(false);
                                if (EcoModes != null && EcoModes.code == "0")
                                {
                                    USecoidSuccess = true;
                                }
                                else if (EcoModes == null || EcoModes.code != "0")
                                {
                                    USecoidSuccess = false;
                                    BasicsStaticInformationClass.MsgBoxErrLoadingvoid(Application.Current.TryFindResource("str_Systemnote").ToString(), EcoModes != null ? EcoModes.msg : "", MsgBoxButton.OK, 1);
                                }

                                if (USecoidSuccess == true)
                                {
                                    if (EcoModes.code == "0")
                                    {
                                        getbackordersReturnsClslist = EcoModes.list;
                                        // Entries of type 4 are dropped before matching; only the
                                        // first remaining refund request is handled per tick, and
                                        // later ones wait for later ticks.
                                        getbackordersReturnsClslist.RemoveAll(o => o.type == 4);
                                        if ((getbackordersReturnsClslist.Count) > 0 && aReturnCls.Count > 0)//Eco退订
                                        {
                                            TakeOutFoodApiClass.WriteLog("发现Eco退单请求" + getbackordersReturnsClslist[0].outorderid + " id:" + getbackordersReturnsClslist[0].id);
                                            // Matches the refund by outorderid against the local
                                            // bill list. For example, a request for order X is
                                            // prompted only if X is in aReturnCls; otherwise the
                                            // backend is notified.
                                            setwaimaiorderReturnsClass TakeOutFoodCls = aReturnCls
                                     .Where(o => o.outorderid == getbackordersReturnsClslist[0].outorderid)
                                     .FirstOrDefault();
                                            if (TakeOutFoodCls != null)
                                            {
                                                if ((Commons.Public.isTakeOutFoodVoice && APICommons.ValidatePrivilege("dealapplication")))
                                                    PublicForms.PublicClass.SoundPlayer(11, null);//外卖语音提示
                                                // The Eco refund id replaces the bill's id so that
                                                // the refund popup carries the id the Eco request
                                                // uses.
                                                TakeOutFoodCls.id = getbackordersReturnsClslist[0].id;
                                                TakeOutFoodTime(1, 1, TakeOutFoodCls);//提示退单即可
                                                // New-order checking still runs after the refund
                                                // prompt, so one tick can raise both prompts.
                                                TakeOutFoodTimeFind();
                                            }
                                            else
                                            {

                                                // No local bill matches this refund, so the backend
                                                // is told about the request by its id.
                                                setupdateordernoticeCls = new setupdateordernoticeClass();
                                                setupdateordernoticeCls.id = getbackordersReturnsClslist[0].id;
                                                string msg = "", code = "";
                                                if (takeOutFoodService.GetUpdateordernotice(setupdateordernoticeCls, false) != null)//告诉后台退单信息订单已经找到
                                                {
                                                    msg = ((PelvaVia.Catering.Models.Common.ApiModel)(EcoModes)).msg;
                                                    code = ((PelvaVia.Catering.Models.Common.ApiModel)(EcoModes)).code;
                                                }
                                                // ECOErrNum counts consecutive failed rounds and
                                                // resets to 0 on success; if the notice call returns
                                                // null, code stays empty and the counter goes up.
                                                if (code != "0")
                                                {
                                                    getfromWindowFlagClass.ECOErrNum++;
                                                }
                                                else
                                                {
                                                    getfromWindowFlagClass.ECOErrNum = 0;
                                                }

                                                PelvaVia.Catering.Models.Common.ApiModel returnCls = takeOutFoodService.UpdateEcoBackOrder(setupdateordernoticeCls, false);//告诉后台退单信息订单已经找到
                                                if (returnCls == null || returnCls.code != "0")
                                                {
                                                    BasicsStaticInformationClass.MsgBoxErrLoadingvoid(Application.Current.TryFindResource("str_Systemnote").ToString(), returnCls != null ? returnCls.msg : "", MsgBoxButton.OK, 1);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            TakeOutFoodTimeFind();
                                        }
                                    }
                                    else
                                    {
                                        TakeOutFoodTimeFind();
                                    }
                                }
                                else
                                {
                                    TakeOutFoodTimeFind();
                                }
                            }
                            else
                            {
                                TakeOutFoodTimeFind();
                            }
                        }
                        else
                        {
                            TakeOutFoodTime(0, 0, null);//其他窗口需要出现外卖提示按钮
                        }
                    }
                    else
                    {
                        TakeOutFoodApiClass.WriteLog("当前窗口Title名称" + winDowTitleName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing dtclass lets a later GetInstance build a new instance, which stops
                // the old timer before it starts its own.
                dtclass = null;
                getfromWindowFlagClass.EcoTimeStat = false;
                TakeOutFoodApiClass.WriteLog(@"dTimer10s_Tick出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void TakeOutFoodTimeFind()
        {
            try
            {
                TakeOutFoodApiClass.dTimer10sTick(out setwaimaiorderReturnslist, out AutoreceiveFlag);
                // New-order prompts need both a non-empty list and AutoreceiveFlag 0; otherwise
                // the zero-count call below refreshes the prompt state instead.
                if (setwaimaiorderReturnslist != null && setwaimaiorderReturnslist.Count > 0 && AutoreceiveFlag == 0)
                {
                    // If the user holds neither the Single nor the Reject privilege, no call is
                    // made at all, so no prompt appears.
                    if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))// 拥有收银菜单权限
                    {
                        // Passes the order count with flag 0, meaning new orders, and the first
                        // order; the popup itself receives the whole static list.
                        TakeOutFoodTime(setwaimaiorderReturnslist.Count, 0, setwaimaiorderReturnslist[0]);
                    }
                }
                else
                {
                    TakeOutFoodTime(0, 0, null);//其他窗口需要出现外卖提示按钮
                }
            }
            catch (Exception ex)
            {
                dtclass = null;
                getfromWindowFlagClass.EcoTimeStat = false;
                TakeOutFoodApiClass.WriteLog(@"TakeOutFoodTimeFind出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <param name="TakeOutFoodListCount">需要操作的数量</param>
        /// <param name="countOrChargebackFlag">消息类型：0-外卖收单/取单;1-外卖退单</param>
        public void TakeOutFoodTime(int TakeOutFoodListCount, int countOrChargebackFlag, setwaimaiorderReturnsClass setwaimaiorderReturnsCls)
        {
            try
            {
                // With no window recorded by a tick there is nothing to attach a popup to, so the
                // call is logged and ignored.
                if (WindowStatic == null)
                {
                    TakeOutFoodApiClass.WriteLog(@"TakeOutFoodTime-window = null,return");
                    return;
                }

                // The window name is compared case-insensitively with PosSetMenu; on that window a
                // popup opens only for a positive count and only if the window is a MainWindow.
                if (WindowStatic.Name.ToLower() == "PosSetMenu".ToLower())
                {
                    var window = WindowStatic as MainWindow;
                    if (window != null && TakeOutFoodListCount > 0)
                    {
                        if (setwaimaiorderReturnslist != null)
                        {
                            int AutoreceiveType = TakeOutFoodApiClass.AutoreceiveType;
                        }

                        // New-order popups open only when AutoreceiveType is 0; refund popups
                        // (flag 1) open whatever that setting is.
                        if (countOrChargebackFlag == 0 && TakeOutFoodApiClass.AutoreceiveType == 0)
                        {
                            if (OpenTakeOutFoodmgs(window, setwaimaiorderReturnslist))
                            {
                            }
                        }
                        else if (countOrChargebackFlag == 1)
                        {
                            if (OpenTakeOutFoodChargebackmgs(window, setwaimaiorderReturnsCls))
                            {
                            }
                        }
                    }
                }
                else if (WindowStatic != null && BasicsStaticInformationClass.DeblockingBool == false)
                {
                    if (setwaimaiorderReturnslist != null && setwaimaiorderReturnslist.Count > 0)
                    {
                        if (countOrChargebackFlag == 0 && TakeOutFoodApiClass.AutoreceiveType == 0)
                        {
                            if (OpenTakeOutFoodmgs(WindowStatic, setwaimaiorderReturnslist))
                            {
                            }
                        }
                        else if (countOrChargebackFlag == 1)
                        {
                            if (OpenTakeOutFoodChargebackmgs(WindowStatic, setwaimaiorderReturnsCls))
                            {
                            }
                        }
                    }
                    else if (countOrChargebackFlag == 1)
                    {
                        OpenTakeOutFoodChargebackmgs(WindowStatic, setwaimaiorderReturnsCls);
                    }
                }
            }
            catch (Exception ex)
            {
                dtclass = null;
                getfromWindowFlagClass.EcoTimeStat = false;
                TakeOutFoodApiClass.WriteLog(@"TakeOutFoodTime出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
            return;
        }
        /// <summary>
        /// The parameter hides the static field of the same name. It returns true even when showing
        /// the popup throws, and callers ignore the result.
        /// </summary>
        public bool OpenTakeOutFoodmgs(Window windowFrom, List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist)
        {
            try
            {
                TakeOutFoodPopupClass.Show(windowFrom, setwaimaiorderReturnslist);
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }
        public bool OpenTakeOutFoodChargebackmgs(Window windowFrom, setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            try
            {
                // Without the dealapplication privilege, the popup is skipped but the method still
                // returns true.
                if (APICommons.ValidatePrivilege("dealapplication"))
                {
                    TakeOutFoodPopupChargebackClass.Show(windowFrom, setwaimaiorderReturnslist);
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// Returns false when no window has been recorded or the user lacks dealapplication, and
        /// true once the popup is shown. An exception is logged and also returns true.
        /// </summary>
        public bool OpenTakeOutFoodSectionChargebackmgs(getWaiMaiSectionBackClass WaiMaiSectionBackCls)
        {
            try
            {
                if (WindowStatic != null)
                {
                    if (APICommons.ValidatePrivilege("dealapplication"))
                    {
                        TakeOutFoodPopuSectionChargebackClass.Show(WindowStatic, WaiMaiSectionBackCls);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                TakeOutFoodApiClass.WriteLog(@"OpenTakeOutFoodSectionChargebackmgs出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return true;
            }
        }
        /// <summary>
        /// Walks up the Parent chain until it finds a Window. An element whose Parent is null
        /// yields null before the Window check is reached, even if that element is itself a Window.
        /// </summary>
        void FindWindow(FrameworkElement e, out Window w)
        {
            w = null;
            if (e.Parent == null) return;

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
            // Recurses on the parent. A parent that is not a FrameworkElement is passed in as
            // null, and reading its Parent then throws.
            FindWindow(e.Parent as FrameworkElement, out w);
        }
    }
}
