/*
 * Static helper that the POS take-out screens call to work with the online-order service: it polls
 * the order list, fetches reminder records, accepts or confirms a single order, and cancels one.
 * GetTakeOutBillList does the polling, and dTimer10sTick wraps it for a timer, also handing back
 * the auto-receive flag that those polls refresh. AcceptbtnClickOrderService turns service return
 * codes into message boxes or follow-up windows. The two private Open...Window helpers show those
 * windows only to users holding the Single or Reject privilege. The static fields keep the last
 * request and response objects, so every caller shares them.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.TakeOutFood;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public class TakeOutFoodApiClass
    {
        /// <summary>
        /// Last order list from the service. It is replaced on each successful fetch and returned
        /// as the same reference, so the caller and this class hold one list instance.
        /// </summary>
        private static List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist = new List<setwaimaiorderReturnsClass>();

        /// <summary>
        /// One service instance shared by every call in this class.
        /// </summary>
        private static TakeOutFoodService takeOutFoodService = new TakeOutFoodService();

        /// <summary>
        /// Auto-receive setting copied from the latest order-list response, including responses
        /// with an error code. It stays 0 until the first non-null response arrives.
        /// </summary>
        public static int AutoreceiveType = 0;

        /// <summary>
        /// Reminder result of the latest GetWaiMaiSectionBack call. It is reset at the start of
        /// each call.
        /// </summary>
        private static getWaiMaiSectionBackClass getWaiMaiSectionBackCls;

        /// <summary>
        /// Request object of the latest GetTakeOutBillList call, rebuilt on every call.
        /// </summary>
        private static TakeOutFoodgetBillClass TakeOutFoodgetBillCls;

        /// <summary>
        /// Timer entry point that polls orders with status 0 and never throws to the timer.
        /// </summary>
        public static void dTimer10sTick(out List<setwaimaiorderReturnsClass> waimaiorderReturnslist, out int Autoreceive)
        {
            try
            {
                string msg = string.Empty;
                // This is read before the fetch, so the caller gets the flag from the previous
                // poll, not from the response this call is about to load.
                Autoreceive = AutoreceiveType;
                waimaiorderReturnslist = GetTakeOutBillList(ref msg, 0);
            }
            catch (Exception)
            {
                // Any exception during the poll yields a null list and auto-receive 0.
                waimaiorderReturnslist = null;
                Autoreceive = 0;
            }
        }

        /// <summary>
        /// 获取外卖订单列表
        /// </summary>
        /// <param name="msg"></param>
        public static List<setwaimaiorderReturnsClass> GetTakeOutBillList(ref string msg, int orderStatuss)
        {

            // The filter is rebuilt each call with fixed keyvalue, source and pay-type values;
            // only the status comes from the caller.
            TakeOutFoodgetBillCls = new TakeOutFoodgetBillClass();
            TakeOutFoodgetBillCls.keyvalue = "";
            TakeOutFoodgetBillCls.orderSource = -11;
            TakeOutFoodgetBillCls.orderStatus = orderStatuss;
            TakeOutFoodgetBillCls.payType = -11;
            TakeOutBillModel takeOutBillModel = takeOutFoodService.GetTakeOutBill(TakeOutFoodgetBillCls, false);
            if (takeOutBillModel != null)
            {
                msg = takeOutBillModel.msg;
                // The auto-receive and online flags are stored before the code check, so an error
                // response still updates them.
                AutoreceiveType = takeOutBillModel.isautoreceive;
                Public.ecoisonline = takeOutBillModel.isonline;
                // Any code other than "0" shows the service message in an error box and returns
                // null. The caller then sees the same result as for an empty list.
                if (takeOutBillModel.code != "0")
                {
                    BasicsStaticInformationClass.MsgBoxErrLoadingvoid(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 1);
                    return null;
                }
                setwaimaiorderReturnslist = takeOutBillModel.list;
                // An empty list also returns null at the end of this block, so callers only ever
                // receive a non-empty list or null.
                if (setwaimaiorderReturnslist.Count > 0)
                {
                    // The new-order sound plays only on status-0 polls, for users with Single or
                    // Reject privilege, and only when take-out voice is on. For example, a poll
                    // for status 1 that returns 3 orders plays nothing.
                    if (orderStatuss == 0 && (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject")) && Public.isTakeOutFoodVoice)
                    {
                        PublicClass.SoundPlayer(AlertSound.newEcoOrder);
                    }
                    return setwaimaiorderReturnslist;
                }

                return null;
            }
            // A null response from the service also gives null.
            return null;
        }



        /// <summary>
        /// 处理催单
        /// </summary>
        /// <returns></returns>
        public static getWaiMaiSectionBackClass GetWaiMaiSectionBack(ref string msg, bool isBlock = true)
        {
            getWaiMaiSectionBackCls = new getWaiMaiSectionBackClass();
            string msgstr = "";
            // isBlock is passed straight to the service call.
            getWaiMaiSectionBackClassModel getWaiMaiSectionBackModel = takeOutFoodService.GetEcopartorder(isBlock);
            if (getWaiMaiSectionBackModel != null)
            {
                string status = getWaiMaiSectionBackModel.code;
                // The message is copied into a local because a lambda cannot capture a ref
                // parameter, and the dispatcher callback below needs it.
                msgstr = msg = getWaiMaiSectionBackModel.msg;
                if (status != "0")
                {
                    // BeginInvoke queues the error box on the UI thread without waiting, so this
                    // method can run off the UI thread and return null at once.
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        BasicsStaticInformationClass.MsgBoxErrLoadingvoid(Application.Current.TryFindResource("str_Systemnote").ToString(), msgstr, MsgBoxButton.OK, 1);


                    }));


                    getWaiMaiSectionBackCls = null;
                }
                else
                {
                    getWaiMaiSectionBackCls = getWaiMaiSectionBackModel.list;
                    if (getWaiMaiSectionBackCls != null)
                    {
                        // The sound plays only when a record came back, voice is on, and the user
                        // holds the dealapplication privilege.
                        if (Public.isTakeOutFoodVoice && APICommons.ValidatePrivilege("dealapplication"))
                        {
                            //开启语音
                            PublicClass.SoundPlayer(1);
                        }
                    }
                    else
                    {
                        getWaiMaiSectionBackCls = null;
                    }

                }
            }
            else
            {
                getWaiMaiSectionBackCls = null;
            }

            // Null covers every failure: a null response, a non-"0" code, or a null record.
            return getWaiMaiSectionBackCls;
        }

        /// <summary>
        /// Operation "19" sends a receive request for the order. Operation "18" asks the order
        /// service for the platform status, then writes status 18 back to the bill. Any other
        /// operation value returns true without calling the service. A false result means the order
        /// was not completed here; a dialog may have been shown instead.
        /// </summary>
        public static bool AcceptbtnClickOrderService(setwaimaiorderReturnsClass setwaimaiorderReturnsCls, string operation, int isForce, int pushDelivery, int guQingFlagType, int pickTime)
        {
            if (operation == "19")
            {
                string Msg = "";
                string dishesExists = "";
                ReceiveEcoOrderRequestModel receiveEco = new ReceiveEcoOrderRequestModel();
                receiveEco.outorderid = setwaimaiorderReturnsCls.outorderid;
                receiveEco.isforce = isForce;
                receiveEco.pushdelivery = pushDelivery;
                receiveEco.picktime = pickTime;
                // guqingflag is "1" only when guQingFlagType is 1; otherwise it is sent as null.
                if (guQingFlagType == 1)
                {
                    receiveEco.guqingflag = "1";
                }
                else
                {
                    receiveEco.guqingflag = null;
                }
                ReceiveEcoOrderModel receiveEcoModel = takeOutFoodService.ReceiveEcoOrder(receiveEco);
                if (receiveEcoModel != null)
                {
                    Msg = receiveEcoModel.msg;
                    if (receiveEcoModel.code == "999")
                    {
                        //返回码=999，表示收到的订单为异常订单，需要您手动确认是否接单
                        bool exists;
                        // Without Single or Reject privilege the confirmation window is not shown,
                        // and the method returns false.
                        if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))
                            exists = new EcoReceiptAbnormalWindow(Msg) { Topmost = true, Background = { Opacity = 0.7 }, ShowInTaskbar = false }.ShowDialog().Value;
                        else
                            return false;

                        if (exists)
                        {
                            // The retry is a fresh request. Only outorderid and pushdelivery carry
                            // over from the first one; guqingflag is fixed to "1" and isforce to
                            // 0.
                            receiveEco = new ReceiveEcoOrderRequestModel();
                            receiveEco.outorderid = setwaimaiorderReturnsCls.outorderid;
                            receiveEco.guqingflag = "1";
                            receiveEco.pushdelivery = pushDelivery;
                            receiveEco.isforce = 0;
                            ReceiveEcoOrderModel receiveEcoUdpate = takeOutFoodService.ReceiveEcoOrder(receiveEco);
                            if (receiveEcoUdpate != null)
                            {
                                Msg = receiveEcoUdpate.msg;
                                // The retry result falls through to return true only on "0". Codes
                                // 888 and 777 go to the follow-up windows below, and any other
                                // code shows the service message.
                                if (receiveEcoUdpate.code != "0" && receiveEcoUdpate.code != "888" && receiveEcoUdpate.code != "777")
                                {
                                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Msg) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                                    return false;
                                }
                                if (receiveEcoUdpate.code == "777")
                                {
                                    // Msg is split on ';', and its first two parts become the
                                    // window title. For example, "A;12;x" gives "A外卖#12".
                                    string[] MsgArray = Msg.Split(';');
                                    OpenTakeOutFoodDeliverybtnMsgWindow(MsgArray[0] + "外卖#" + MsgArray[1], setwaimaiorderReturnsCls.orderid, setwaimaiorderReturnsCls.outorderid);
                                    return false;
                                }
                                // Here the code can only be "888". The third part of Msg and
                                // dishesExists go to the accept window.
                                if (receiveEcoUdpate.code != "0")
                                {
                                    string[] MsgArray = Msg.Split(';');
                                    dishesExists = receiveEcoUdpate.dishesExists.ToString();
                                    // The window's result is not used; this path returns false
                                    // either way.
                                    OpenTakeOutFoodAcceptbtnMsgWindow(MsgArray[0] + "外卖#" + MsgArray[1], MsgArray[2], setwaimaiorderReturnsCls.orderid, dishesExists, setwaimaiorderReturnsCls.outorderid);
                                    return false;
                                }
                            }
                            else
                            {
                                // A null retry response is only logged.
                                WriteLog("dTimerTickClass1出错：AcceptbtnClickOrderService:bodyString=''");
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else if (receiveEcoModel.code == "888")
                    {
                        // A first-attempt 888 also passes topExists, which the retry path does
                        // not.
                        string[] MsgArray = Msg.Split(';');
                        dishesExists = receiveEcoModel.dishesExists.ToString();
                        OpenTakeOutFoodAcceptbtnMsgWindow(MsgArray[0] + "外卖#" + MsgArray[1], MsgArray[2], setwaimaiorderReturnsCls.orderid, dishesExists, setwaimaiorderReturnsCls.outorderid, receiveEcoModel.topExists);
                        return false;
                    }
                    else if (receiveEcoModel.code == "777")
                    {
                        string[] MsgArray = Msg.Split(';');
                        OpenTakeOutFoodDeliverybtnMsgWindow(MsgArray[0] + "外卖#" + MsgArray[1], setwaimaiorderReturnsCls.orderid, setwaimaiorderReturnsCls.outorderid);
                        return false;
                    }
                    else if (receiveEcoModel.code != "0" && receiveEcoModel.code != "999" && receiveEcoModel.code != "888" && receiveEcoModel.code != "777")
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Msg) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    WriteLog("dTimerTickClass出错：AcceptbtnClickOrderService:bodyString=''");
                    return false;
                }
            }
            else if (operation == "18")
            {
                TakeOutOrderServiceClass takeOutOrderServiceCls = new TakeOutOrderServiceClass();
                takeOutOrderServiceCls.orderid = setwaimaiorderReturnsCls.orderid;
                takeOutOrderServiceCls.outorderid = setwaimaiorderReturnsCls.outorderid;
                takeOutOrderServiceCls.operation = operation;
                // The local IPv4 address is sent with the request and later written into the bill.
                takeOutOrderServiceCls.computerip = Public.LocalIpV4HostIP;

                OrderServiceClassModel orderServiceClassModel = takeOutFoodService.GetOrderService(takeOutOrderServiceCls);
                bool exists;
                if (orderServiceClassModel != null)
                {
                    string msg = orderServiceClassModel.msg;
                    if (orderServiceClassModel.code != "0")
                    {
                        // ECOErrNum counts consecutive failed service calls and goes back to 0 on
                        // the first success.
                        getfromWindowFlagClass.ECOErrNum++;
                        exists = false;
                    }
                    else
                    {
                        getfromWindowFlagClass.ECOErrNum = 0;
                        exists = true;
                    }
                    if (!exists)
                    {
                        return false;
                    }
                    else
                    {
                        if (orderServiceClassModel.eco != null)
                        {
                            var success = orderServiceClassModel.eco.success;
                            string orderstatus = orderServiceClassModel.eco.orderstatus;
                            string msg1 = orderServiceClassModel.eco.msg;
                            // success is compared as a lower-cased string. Any value other than
                            // "false" skips the switch and goes on to the bill update.
                            if (success.ToLower() == "false")
                            {
                                switch (orderstatus)
                                {
                                    // For statuses 2 to 7 the user is told the status changed. The
                                    // method then re-runs itself as a receive ("19") with isForce
                                    // 0, pushDelivery 0 and guQingFlagType 1, and returns true
                                    // whatever that call returns.
                                    case "2":
                                    case "3":
                                    case "4":
                                    case "5":
                                    case "6":
                                    case "7":
                                        {
                                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Theorderstatushaschangedpleaseupdate").ToString()) { Topmost = true }.ShowDialog();

                                            AcceptbtnClickOrderService(setwaimaiorderReturnsCls, "19", 0, 0, 1, pickTime);
                                            return true;
                                        }
                                    // Statuses 0 and 8 are treated like success and continue to
                                    // the bill update.
                                    case "0":
                                    case "8":
                                        break;
                                    // Any other status shows the platform's own message and
                                    // returns false.
                                    default:
                                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg1) { Topmost = true }.ShowDialog();
                                        return false;
                                }
                            }
                        }
                        else
                        {
                            // A successful code with no eco section is reported to the user as an
                            // interface error.
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Takeawayecommercereturnsabnormalinterfaceinformationpleasecontacttheadministrator").ToString()) { Topmost = true }.ShowDialog();

                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }

                // The caller's order object itself is changed: its status becomes the operation
                // number (18), it gets this machine's IP, and billno becomes "-1" before it is
                // sent.
                setwaimaiorderReturnsCls.tofbstatur = int.Parse(operation);
                setwaimaiorderReturnsCls.computerip = Public.LocalIpV4HostIP;
                setwaimaiorderReturnsCls.billno = "-1";
                string msg2 = "";
                string status = "";
                ApiModel apiModel = takeOutFoodService.GetUpdateTakeOutBill(setwaimaiorderReturnsCls);
                if (apiModel != null)
                {
                    msg2 = apiModel.msg;
                    status = apiModel.code;
                }
                // status stays "" when the response is null, so a null response shows an empty
                // message box and returns false. Only "0" and "0708" are accepted.
                if (status != "0" && status != "0708")
                {
                    // Invoke waits until the dialog on the UI thread is closed before returning
                    // false.
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg2) { Topmost = true }.ShowDialog();

                    }));
                    return false;
                }
            }
            // Reached by "19" with code "0" on either attempt, by "18" after an accepted update,
            // or by any other operation value.
            return true;
        }

        /// <summary>
        /// 外卖电商单取消订单
        /// </summary>
        /// <returns></returns>
        public static bool TakeOutbillCounterCheckout(string id, string orderid, int orderstatus, string remarkstring, out string message)
        {
            // Sends a cancel request for the order and returns true only when the service code is
            // "0". message receives the service text, or "" on a null response or an exception.
            try
            {
                message = "";
                Api.WriteLog("外卖电商订单", "自动发起取消订单");
                bool status = false;
                string code = "";
                backEcoOrderClass backEcoOrderCls = new backEcoOrderClass();
                backEcoOrderCls.id = id;
                backEcoOrderCls.orderid = orderid;
                // The orderstatus argument is sent as the request's atype.
                backEcoOrderCls.atype = orderstatus;
                backEcoOrderCls.reason = remarkstring;
                ApiModel apiModel = takeOutFoodService.GetBackEcoOrder(backEcoOrderCls);
                if (apiModel != null)
                {
                    code = apiModel.code;
                    message = apiModel.msg;
                }
                // code stays "" when the response is null, so a missing response counts as
                // failure.
                if (code != "0")
                {
                    status = false;
                }
                else
                {
                    status = true;
                }
                if (status)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                message = "";
                return false;
            }
        }



        /// <summary>
        /// 打开外卖电商接单中转窗体
        /// </summary>
        private static bool OpenTakeOutFoodAcceptbtnMsgWindow(string EcoNos, string CouseNames, string orderids, string trueOrFalse, string outorderid, bool topExists = false)
        {
            // Returns the window's dialog result. It returns false without Single or Reject
            // privilege or when the window throws, and the callers above ignore the value.
            try
            {
                if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))
                    return new EcoUdpAutoReceiveWindow(EcoNos, CouseNames, orderids, trueOrFalse, outorderid, topExists) { ShowInTaskbar = false, Topmost = true, Background = { Opacity = 0.7 } }.ShowDialog().Value;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 打开外卖电商接单（配送费）中转窗体
        /// </summary>
        /// <returns></returns>
        private static bool OpenTakeOutFoodDeliverybtnMsgWindow(string EcoNos, string orderids, string outorderid)
        {
            // Same privilege gate and exception handling as the accept window, but for the
            // delivery-fee window.
            try
            {
                if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))
                    return new DeliveryWindow(EcoNos, orderids, outorderid) { ShowInTaskbar = false, Topmost = true, Background = { Opacity = 0.7 } }.ShowDialog().Value;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// All log lines from this class go under one fixed category.
        /// </summary>
        public static void WriteLog(string content)
        {

            Api.WriteLog("外卖API相关", content);

        }
    }
}
