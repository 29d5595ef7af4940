/*
 * Runs the main window's pre-checkout and checkout flows, plus several smaller handlers for
 * paging, focus, authorization, table opening and a pending-order panel. CheckTableCourses scans a
 * table's ordered lines. It stops the flow through BillTableUsing when a weighing line has no
 * weight or a zero-priced special line is not confirmed. If every line passes, PreOrPayFlag picks
 * the next step: the settlement window, the preview bill (DoOpenPreBill) or a quick pre-print
 * (rbquickPrint then PreCheckOut). Almost every dialog opened here gets the same
 * autoTableStatusStarOrStop Loaded/Unloaded handler pair. The pending-order handlers all act on
 * the first entry of getweixorderqueryCls and close the panel through WeiXOkClickTrue.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Buffet;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Table;
using static PelvaVia.Catering.Models.Tables;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.WeiXin;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Menu;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.PreCheckOut;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : Window, IPluginHost
    {
        /// <summary>
        /// 桌台校验
        /// </summary>
        /// <param name="AlreadyOrderlist"></param>
        private void CheckTableCourses(List<getMenuByTableMenuListItem> AlreadyOrderlist, string tableno, string tablename, int PreOrPayFlag, 
            getMenuByTableModel TableAlreadyOrderReturnCls, bool isBlock = true)
        {
            // Works through the ordered lines in list order and runs up to two checks on each. If
            // a check is cancelled, the method calls BillTableUsing and returns at once, so no
            // settlement, preview or print step runs. Only when the loop finishes does
            // PreOrPayFlag choose the next step: 3 opens settlement, 2 opens the preview bill and
            // 4 runs the quick pre-print. Any other value ends the method with no further action.
            try
            {
                // Related lines are only looked for at indexes after i. A return line or matching
                // line is therefore counted only when it comes after the line it refers to.
                for (int i = 0; i < AlreadyOrderlist.Count; i++)
                {
                    var AlreadyOrderReturnCls = AlreadyOrderlist[i];
                    // Only lines flagged isnoweighing == 1 go through the weighing check; the
                    // special-dish check below runs for every line.
                    if (AlreadyOrderReturnCls.isnoweighing == 1)
                    {
                        // 记录退菜加菜的菜
                        double nocount = 0;// 数量
                        // Both totals start from this line and grow with two kinds of later lines.
                        // The first kind is a return line whose backbilldetailedid equals this
                        // line's billdetailedid. The second is a line with the same dish, dnid,
                        // practices and toppings, where neither line has isNoCzCountFlag set.
                        double noczcount = 0;// 称重数量
                        nocount += AlreadyOrderReturnCls.count;
                        noczcount += AlreadyOrderReturnCls.czcount;
                        // 查询已点单数量
                        for (int j = i + 1; j < AlreadyOrderlist.Count; j++)
                        {
                            var returnCls = AlreadyOrderlist[j];
                            // Return lines carry negative or offsetting counts. Example: this line
                            // has count 2 and a later return line has count -2, so nocount reaches
                            // 0 and the scan stops.
                            if (returnCls.backbilldetailedid == AlreadyOrderReturnCls.billdetailedid)
                            {
                                nocount += returnCls.count;
                                noczcount += returnCls.czcount;
                                // Once the net count is zero the dish is fully returned, so no
                                // later line is added. The prompt condition below then fails
                                // because nocount is not above 0.
                                if (nocount == 0)
                                {
                                    break;
                                }
                            }

                            // 查询已点单数量
                            if (returnCls.dishesid == AlreadyOrderReturnCls.dishesid
                                && dishesApiClass.CheckEntity(returnCls.orderPractices, AlreadyOrderReturnCls.orderPractices)
                                && dishesApiClass.CheckEntityToppings(returnCls.toppings, AlreadyOrderReturnCls.toppings)
                                && returnCls.dnid == AlreadyOrderReturnCls.dnid
                                && AlreadyOrderReturnCls.isNoCzCountFlag == 0
                                && returnCls.isNoCzCountFlag == 0)
                            {
                                // A line that meets both this condition and the return condition
                                // above is added to the totals in both places.
                                nocount += returnCls.count;
                                noczcount += returnCls.czcount;
                            }
                        }
                        // Prompts only when some quantity is still ordered, no weight has been
                        // recorded across the grouped lines, and this line's own czcount is 0.
                        // Example: count 1, czcount 0 and no related lines gives nocount 1 and
                        // noczcount 0, so the prompt shows.
                        if (nocount > 0 && noczcount <= 0
                            && AlreadyOrderReturnCls.isnoweighing == 1 && AlreadyOrderReturnCls.czcount == 0)
                        {
                            // An OK-only notice. Only a true dialog result leads on to the dish
                            // operation dialog; any other result lets the loop go on to the
                            // special-dish check.
                            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Somedishesarenotweighed").ToString(), MsgBoxButton.OK, 0)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            };
                            // Every dialog in this file that gets these handlers attaches both of
                            // them before ShowDialog, so they run around the modal session.
                            msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                            msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                            bool? result = msgBox.ShowDialog();
                            if (result.Value)
                            {
                                // Replaces the window's gdAlreadyOrderCon field with a new
                                // control. Its menuclass carries a copy of the unweighed line into
                                // the dish operation dialog.
                                gdAlreadyOrderCon = new AlreadyOrderControl();

                                // Field-by-field copy from the API line model to the MenuClass
                                // shape that the dish operation dialog takes.
                                MenuClass menuclass = new MenuClass();
                                menuclass.dishesId = AlreadyOrderReturnCls.dishesid;
                                menuclass.dishesNo = AlreadyOrderReturnCls.dishesno;
                                menuclass.dnId = AlreadyOrderReturnCls.dnid;
                                menuclass.dnname = AlreadyOrderReturnCls.dnname;
                                menuclass.freeflag = AlreadyOrderReturnCls.freeflag;
                                menuclass.lengthtime = AlreadyOrderReturnCls.lengthtime;
                                menuclass.isNoWeighing = AlreadyOrderReturnCls.isnoweighing;
                                menuclass.lowestFlag = AlreadyOrderReturnCls.lowestflag;
                                menuclass.menuid = AlreadyOrderReturnCls.menuid;
                                menuclass.mnemonic = AlreadyOrderReturnCls.mnemonic;
                                menuclass.orderPractices = new List<disheprice>();
                                menuclass.orderPractices = AlreadyOrderReturnCls.orderPractices;
                                menuclass.toppingsList = new List<Toppings>();
                                menuclass.toppingsList = AlreadyOrderReturnCls.toppings;
                                menuclass.orderPrice = AlreadyOrderReturnCls.orderprice;
                                menuclass.packing = AlreadyOrderReturnCls.packing;
                                menuclass.price = AlreadyOrderReturnCls.price;
                                menuclass.pricea = AlreadyOrderReturnCls.pricea;
                                menuclass.ratedcost = AlreadyOrderReturnCls.ratedcost;
                                menuclass.rcId = AlreadyOrderReturnCls.rcid;
                                menuclass.remark = AlreadyOrderReturnCls.remark;
                                menuclass.packageFlag = AlreadyOrderReturnCls.packageflag;
                                menuclass.packageZfFlag = AlreadyOrderReturnCls.packagezfflag;
                                menuclass.rpdid = AlreadyOrderReturnCls.rpdid;
                                menuclass.rpjiajiaAmount = AlreadyOrderReturnCls.rpjiajiaamount;
                                menuclass.sendtime = AlreadyOrderReturnCls.sendtime;
                                menuclass.serviceFlag = AlreadyOrderReturnCls.serviceflag;
                                menuclass.takeawayPrice = AlreadyOrderReturnCls.takeawayprice;
                                menuclass.discount = AlreadyOrderReturnCls.discount;
                                menuclass.detailStatus = AlreadyOrderReturnCls.detailstatus;
                                menuclass.deliveryPrice = AlreadyOrderReturnCls.deliveryprice;
                                menuclass.dandiscountflag = AlreadyOrderReturnCls.dandiscountflag;
                                menuclass.czCount = AlreadyOrderReturnCls.czcount;
                                menuclass.count = AlreadyOrderReturnCls.count;
                                menuclass.chefPrice = AlreadyOrderReturnCls.chefprice;
                                menuclass.chefEpId = AlreadyOrderReturnCls.chefepid;
                                menuclass.changpriceflag = AlreadyOrderReturnCls.changepirceflag;
                                menuclass.isatwillpack = AlreadyOrderReturnCls.isatwillpack;
                                menuclass.startnum = AlreadyOrderReturnCls.startnum;
                                menuclass.sumnum = AlreadyOrderReturnCls.sumnum;
                                menuclass.changnameFlag = AlreadyOrderReturnCls.changenameflag;
                                // The name goes into only one of the two fields: dishesname when
                                // the name is unchanged (flag 0), otherwise changDishesName. The
                                // other field is left unset.
                                if (AlreadyOrderReturnCls.changenameflag == 0)
                                {
                                    menuclass.dishesname = AlreadyOrderReturnCls.dishesname;
                                }
                                else
                                {
                                    menuclass.changDishesName = AlreadyOrderReturnCls.dishesname;
                                }

                                // The bill detail ids are copied so the dialog can refer back to
                                // this exact bill line.
                                menuclass.billdetailedid = AlreadyOrderReturnCls.billdetailedid;
                                menuclass.backbilldetailedid = AlreadyOrderReturnCls.backbilldetailedid;
                                menuclass.weighdnid = AlreadyOrderReturnCls.weighdnid;
                                menuclass.weighdnname = AlreadyOrderReturnCls.weighdnname;
                                gdAlreadyOrderCon.menuclass = menuclass;

                                // The loop continues only if the dialog returned true and
                                // DishesOperationRemarkFromcls records operation type 4. A
                                // cancelled dialog or any other operation type ends the whole
                                // check.
                                if (!dishesOperation(tableno, tablename, gdAlreadyOrderCon.menuclass)
                                    || DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag != 4)
                                {
                                    // Abort path, shared by every cancellation in this method:
                                    // BillTableUsing is called with the table and the login
                                    // number, then the method returns before any checkout step.
                                    BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                                    return;
                                }
                            }
                        }
                    }

                    // 特殊菜
                    if (AlreadyOrderReturnCls.pricea == 0)
                    {
                        // Special-dish check for lines with pricea 0. It only nets out later
                        // return lines that point back to this line; it does not group lines of
                        // the same dish.
                        double SpecialCount = 0;
                        SpecialCount += AlreadyOrderReturnCls.count;
                        for (int j = i + 1; j < AlreadyOrderlist.Count; j++)
                        {
                            var getMenuByTableMenu = AlreadyOrderlist[j];
                            if (AlreadyOrderReturnCls.billdetailedid == getMenuByTableMenu.backbilldetailedid)
                            {
                                SpecialCount += getMenuByTableMenu.count;
                            }
                        }

                        // Asks for confirmation only when quantity remains, packagezfflag is 0,
                        // and the line has a changed name, a changed price or the isatwillpack
                        // flag. Example: count 1 with a later return of -1 gives 0, so no prompt
                        // is shown.
                        if (SpecialCount > 0 && AlreadyOrderReturnCls.packagezfflag == 0
                            && (AlreadyOrderReturnCls.changenameflag == 1
                                || AlreadyOrderReturnCls.changepirceflag == 1
                                || AlreadyOrderReturnCls.isatwillpack == 1))
                        {
                            // OK/Cancel prompt, with the dish name formatted into the localized
                            // text.
                            var res = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                                    string.Format(Application.Current.TryFindResource("str_0Thepriceofthedishis0yuanPleaseconfirmprecheckout").ToString(),
                                    AlreadyOrderReturnCls.dishesname), MsgBoxButton.OkAndCancel, 0)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            };
                            res.Loaded += autoTableStatusStarOrStop_Loaded;
                            res.Unloaded += autoTableStatusStarOrStop_Unloaded;
                            res.ShowDialog();
                            // Only an explicit false aborts. A null DialogResult does not equal
                            // false, so the loop goes on.
                            if (res.DialogResult == false)
                            {
                                BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                                return;
                            }
                        }
                    }
                }

                // Flag 3: shows the table message if one exists, then opens settlement. The
                // message box is only a notice; its result does not block settlement.
                if (PreOrPayFlag == 3)
                {
                    // Each GetTableMessage call sends its own ShowTableInfo request. If a request
                    // fails, the error box inside GetTableMessage shows and an empty string comes
                    // back, which skips this notice.
                    if (GetTableMessage(tableno, isBlock) != null && GetTableMessage(tableno, isBlock) != "")
                    {
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Deskmessage").ToString(),
                               GetTableMessage(tableno, isBlock), MsgBoxButton.OK, 0)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                        msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        msgBox.ShowDialog();
                    }

                    // The coupon list holds at most one id, the table's expandid, and is empty
                    // when expandid is null or empty.
                    List<string> CouponIds = new List<string>();
                    if (!string.IsNullOrEmpty(TableAlreadyOrderReturnCls.expandid))
                    {
                        CouponIds.Add(TableAlreadyOrderReturnCls.expandid);
                    }

                    // The settlement window gets the table number, the member type id as a string,
                    // the coupon and expand info taken from the table model, and this window.
                    SettleAccounts.SettleAccountsMain settle = new SettleAccounts.SettleAccountsMain(tableno
                                    , TableAlreadyOrderReturnCls.membertypeid.ToString(), 
                                    new CouponExpandInfo
                                    { 
                                        CouponIds = CouponIds, 
                                        TemplateId = TableAlreadyOrderReturnCls.expandtempletid,
                                        ExpandDishes = TableAlreadyOrderReturnCls.expanddishs, 
                                        ExpandDiscount = TableAlreadyOrderReturnCls.expanddiscount, 
                                        expandscope = TableAlreadyOrderReturnCls.expandscope
                                    }
                                    , this);
                    settle.Owner = this;
                    settle.ShowInTaskbar = false;
                    settle.Loaded += autoTableStatusStarOrStop_Loaded;
                    // Settlement is modal; the next line runs only after it closes, whatever its
                    // result.
                    settle.ShowDialog();
                    // Calls the open-table button handler directly, with a null sender and null
                    // arguments.
                    rb_openTable_Click(null, null);
                }
                //二次结账
                else if (PreOrPayFlag == 2)
                {
                    // Flag 2: if the table has a message, the preview opens only when that message
                    // box returns true. With no message, the preview opens straight away.
                    if (GetTableMessage(tableno) != null && GetTableMessage(tableno) != "")
                    {
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Deskmessage").ToString(),
                                    GetTableMessage(tableno), MsgBoxButton.OK, 0)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                        msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        var res = msgBox.ShowDialog();
                        if (res.Value)
                        {
                            // Returning here ends the method; nothing follows in this branch, so
                            // it has the same effect as falling through.
                            if (DoOpenPreBill(tableno))
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (DoOpenPreBill(tableno))
                        {
                            return;
                        }
                    }
                }
                else if (PreOrPayFlag == 4)
                {
                    //操作消息提示
                    if (GetTableMessage(tableno, true) != null && GetTableMessage(tableno, true) != "")
                    {
                        // Flag 4 has the same shape as flag 2 but runs the quick pre-print. When a
                        // message exists, the print runs only if the message box returns true.
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Deskmessage").ToString(),
                             GetTableMessage(tableno, true), MsgBoxButton.OK, 0)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                        msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        var result = msgBox.ShowDialog();
                        if (result.Value)
                        {
                            if (rbquickPrint(tableno, TableAlreadyOrderReturnCls))
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        // With no table message the quick pre-print always runs, and its result is
                        // not used.
                        rbquickPrint(tableno, TableAlreadyOrderReturnCls);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with source, inner exception, message and stack trace.
                // The caller sees a normal return, and BillTableUsing is not called on this path.
                WriteLog("CheckTableCourses出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true only when the preview window was shown modally and the open-table handler
        /// ran afterwards. It returns false when the window asks to be dropped or construction
        /// throws.
        /// </summary>
        private bool DoOpenPreBill(string tableno)
        {
            try
            {
                //打印
                int RbprintStatus = 0;
                // The constructor reports a print status through the out parameter before the
                // window is shown.
                PreviewBillWindow gdPreviewBillCls = new PreviewBillWindow(tableno,this, out RbprintStatus);
                // Status 1 means the window is never shown: it is closed at once and false is
                // returned, so the open-table handler does not run.
                if (RbprintStatus == 1)
                {
                    try
                    {
                        // Failures in Close are ignored, so false is still returned.
                        gdPreviewBillCls.Close();
                    }
                    catch (Exception)
                    {
                    }
                    return false;
                }
                gdPreviewBillCls.Owner = this;
                gdPreviewBillCls.ShowInTaskbar = false;
                gdPreviewBillCls.Loaded += autoTableStatusStarOrStop_Loaded;
                gdPreviewBillCls.ShowDialog();
                rb_openTable_Click(null, null);

                return true;
            }
            catch (Exception ex)
            {
                WriteLog("DoOpenPreBill出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Builds a bill request from the table model, optionally asks for a print language, works
        /// out the deposit, then hands the request to PreCheckOut and returns its result. A
        /// cancelled language choice or an exception returns false after BillTableUsing.
        /// </summary>
        private bool rbquickPrint(string tableno, getMenuByTableModel TableAlreadyOrderReturnCls)
        {
            try
            {
                billRequestClass billQueryRequestCls = new billRequestClass();
                billQueryRequestCls.computerip = Public.LocalIpV4HostIP;
                billQueryRequestCls.epno = Public.LoginNo;
                billQueryRequestCls.tableno = tableno;
                // A null or empty discount reason is sent as an empty string, never null.
                if (!(string.IsNullOrEmpty(TableAlreadyOrderReturnCls.discountreason)))
                {
                    billQueryRequestCls.discountreason = TableAlreadyOrderReturnCls.discountreason;
                }
                else
                {
                    billQueryRequestCls.discountreason = "";
                }
                billQueryRequestCls.dsid = TableAlreadyOrderReturnCls.discountid;
                billQueryRequestCls.dstype = TableAlreadyOrderReturnCls.dstype;
                // expandid is always the fixed value "history", whatever expandid the table model
                // carries.
                billQueryRequestCls.expandid = "history";
                // Member fields are copied only when the table has a member number. Otherwise they
                // are blanked and the type id is 0, while memberphone keeps the request's default.
                if (!(string.IsNullOrEmpty(TableAlreadyOrderReturnCls.memberno)))
                {
                    billQueryRequestCls.membergrade = TableAlreadyOrderReturnCls.membertype;
                    billQueryRequestCls.membername = TableAlreadyOrderReturnCls.membername;
                    billQueryRequestCls.memberno = TableAlreadyOrderReturnCls.memberno;
                    billQueryRequestCls.memberphone = TableAlreadyOrderReturnCls.memberphone;
                    billQueryRequestCls.membertypeid = TableAlreadyOrderReturnCls.membertypeid;
                }
                else
                {
                    billQueryRequestCls.membergrade = "";
                    billQueryRequestCls.membername = "";
                    billQueryRequestCls.memberno = "";
                    billQueryRequestCls.membertypeid = 0;
                }

                // When preprinttype is 2, the user picks a print language first. The choice
                // arrives through the OnSuccessed event, which the lambda stores in languageID.
                if (Public.preprinttype == 2)
                {
                    int languageID = 0;
                    PublicForms.LanguageChoice gdLanguageChoice = new PublicForms.LanguageChoice(Public.preprintlanguage);
                    gdLanguageChoice.Owner = this;
                    gdLanguageChoice.OnSuccessed += (languageid) =>
                    {
                        languageID = languageid;
                    };
                    gdLanguageChoice.Background.Opacity = 0.7;
                    gdLanguageChoice.ShowInTaskbar = false;

                    // A true result sends languageID, which stays 0 if OnSuccessed never fired.
                    // Any other result cancels the print through BillTableUsing.
                    if (gdLanguageChoice.ShowDialog().Value)
                    {
                        billQueryRequestCls.printlanguageid = languageID;
                    }
                    else
                    {
                        BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                        return false;
                    }
                }
                billQueryRequestCls.discountInfos = TableAlreadyOrderReturnCls.discountInfos;

                // The head count starts from the table model. It is replaced by the buffet query's
                // nopaynum only when the query succeeds, returns at least one entry, and that
                // first entry has status 2.
                int memberCount=TableAlreadyOrderReturnCls.member;
                ApiModel<buffettablebillqueryClass> personInfoApiModel= new BuffetService().TablebillQuery(new TableOperationRequestsClass() { tableno=TableAlreadyOrderReturnCls.tableno});
                if (personInfoApiModel!=null && personInfoApiModel.code=="0" && personInfoApiModel.list!=null && personInfoApiModel.list.Count>0 && personInfoApiModel.list[0].status==2)
                {
                    memberCount = personInfoApiModel.list[0].nopaynum;
                }

                billQueryRequestCls.collect_deposit = TableAlreadyOrderReturnCls.collect_deposit;
                billQueryRequestCls.deposittype = TableAlreadyOrderReturnCls.deposittype;
                billQueryRequestCls.depositmoney = TableAlreadyOrderReturnCls.depositmoney;
                // The deposit is decided in this order: any paylines gives 0; deposit_status 1
                // uses the stored deposit_amount; deposittype 0 uses depositmoney as a flat sum;
                // anything else charges per person. Example: deposittype 1, depositmoney 20 and
                // memberCount 4 gives 80.
                if (TableAlreadyOrderReturnCls.paylines > 0)
                {
                    billQueryRequestCls.deposit_amount = 0;
                }
                else if (TableAlreadyOrderReturnCls.deposit_status == 1)
                {
                    billQueryRequestCls.deposit_amount = TableAlreadyOrderReturnCls.deposit_amount;
                }
                else if (TableAlreadyOrderReturnCls.deposittype == 0)
                {
                    billQueryRequestCls.deposit_amount = TableAlreadyOrderReturnCls.depositmoney;
                }
                else
                {
                    billQueryRequestCls.deposit_amount = memberCount * TableAlreadyOrderReturnCls.depositmoney;
                }

                return this.PreCheckOut(tableno, billQueryRequestCls);
            }
            catch (Exception ex)
            {
                // On an exception, BillTableUsing still runs before the error is logged and false
                // is returned.
                BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                WriteLog("rbquickPrint出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sends the pre-payment request. Code "0" marks success; code "4021" opens a dialog and
        /// then resends; any other code or a null reply counts as failure. BillTableUsing runs on
        /// both the success and the failure paths.
        /// </summary>
        private bool PreCheckOut(string tableNumber, billRequestClass requestModel)
        {
            var apiModel = this.tableService.PrePayment(requestModel);
            if (apiModel != null && apiModel.code == "0")
            {
                BillTableUsing(tableNumber, "", Public.LoginNo, "", 0);
                // Sets the shared rb_opneTableFlag on getfromWindowFlagClass, and only after a
                // successful pre-payment.
                getfromWindowFlagClass.rb_opneTableFlag = true;
                return true;
            }
            else if(apiModel!=null && apiModel.code == "4021")
            {
                // Both answers resend the same request object. A false answer first sets
                // printmeituanallinpaycode to 1 on it. Each further "4021" reply opens the dialog
                // again, so this repeats until another code comes back.
                MeiTuanZhiHeYiTiChaoShi meiTuanZhiHeYiTiChaoShi = new MeiTuanZhiHeYiTiChaoShi() { Owner = this };
                if (meiTuanZhiHeYiTiChaoShi.ShowDialog().Value)
                {
                    return this.PreCheckOut(tableNumber, requestModel);
                }
                else
                {
                    requestModel.printmeituanallinpaycode = 1;
                    return this.PreCheckOut(tableNumber, requestModel);
                }
            }
            else
            {
                BillTableUsing(tableNumber, "", Public.LoginNo, "", 0);
                return false;
            }
        }

        /// <summary>
        /// 根据编号查询消息
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        private string GetTableMessage(string tableno, bool isBlock = true)
        {
            // Returns the first entry's message on success, or an empty string when the list is
            // empty. On a failed or null reply it shows that reply's msg in an error box and
            // returns an empty string. Exceptions are logged and also give an empty string.
            string msg = "";
            try
            {
                TableOperationRequestsClass requestModel = new TableOperationRequestsClass();
                requestModel.tableno = tableno;
                // isBlock is passed through unchanged to the table service.
                var apiModel = tableService.ShowTableInfo(requestModel, isBlock);
                if (apiModel != null && apiModel.code == "0")
                {
                    if (apiModel.list.Count > 0)
                    {
                        msg = apiModel.list[0].message;
                    }
                }
                else
                {
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                       apiModel?.msg, MsgBoxButton.OK, 0)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                    msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    msgBox.ShowDialog();
                }
                return msg;
            }
            catch (Exception ex)
            {
                WriteLog("GetTableMessage出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return msg;
            }
        }

        private bool dishesOperation(string tableno, string tablename, MenuClass alreadyOrderControlCls)
        {
            try
            {
                // Opens the dish operation dialog for one ordered line, with mode argument 0. Its
                // dialog result is the return value.
                DishesOperation gdDishesOperation = new DishesOperation(tableno, tablename, alreadyOrderControlCls, 0);
                gdDishesOperation.Owner = this;
                gdDishesOperation.ShowInTaskbar = false;
                gdDishesOperation.Loaded += autoTableStatusStarOrStop_Loaded;
                gdDishesOperation.Unloaded += autoTableStatusStarOrStop_Unloaded;
                gdDishesOperation.Background.Opacity = 0.7;

                bool? result = gdDishesOperation.ShowDialog();
                // A null dialog result makes this cast throw, and the catch turns that into false.
                return (bool)result;
            }
            catch (Exception ex)
            {
                WriteLog("dishesOperation出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private void windowTitleControl1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Every mouse move over the title control sends keyboard focus to the focus
                // element.
                focus.Focus();
            }
            catch (Exception ex)
            {
                WriteLog("windowTitleControl1_MouseMove出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void PosSetMenu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // A preview handler, so it runs before child controls see the key. In
                // full-keyboard mode, with the zhezhao overlay not visible, any key sends focus to
                // the table search box. Handled is not set, so the key still reaches the focused
                // control.
                if (Public.isFullKeyboard && zhezhao.Visibility != Visibility.Visible)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("PosSetMenu_PreviewKeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void ImgOrder_MouseDown(object sender, RoutedEventArgs e)
        {
            // The event is marked handled before the try block, so it stops bubbling even when
            // CarryoversFlag blocks the action.
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // The user operation window opens only when CarryoversFlag returns true.
                if (!CarryoversFlag())
                {
                    return;
                }

                MenuUserOperWindow menuUserOperWindow = new MenuUserOperWindow { Owner = Window.GetWindow(this), ShowInTaskbar = false };
                menuUserOperWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("ImgOrder_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void rb_quickPrint_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Checks the button in code and, in full-keyboard mode, moves focus back to the
                // table search box so a table number can be typed next.
                rb_quickPrint.IsChecked = true;
                if (Public.isFullKeyboard)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("rb_quickPrint_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void LocNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Shows the pressed image on mouse down; LocNext_MouseUp swaps it back.
                LocNext.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/next-on.png", UriKind.Relative));
                // With a single page there is nothing to page to, so the grid is not reloaded.
                if (LocPages == 1)
                {
                    return;
                }
                // Paging wraps around. Example: with 3 pages, page 3 goes to page 1, and page 2
                // goes to page 3.
                if (LocCurrentPage + 1 > LocPages)
                {
                    LocCurrentPage = 1;
                }
                else
                {
                    LocCurrentPage++;
                }

                LoadGridButtonControl(false);
            }
            catch (Exception ex)
            {
                WriteLog("LocNext_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void LocNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Restores the normal image after the press.
            LocNext.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/next.png", UriKind.Relative));

        }

        /// <summary>
        /// Shows the authorization dialog and returns its result. The window's
        /// AuthorizationRequestsClass field is set from the dialog whether it succeeded or not.
        /// </summary>
        private bool Authorize(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            try
            {
                AuthorizationWindow gdAuthorizationWindow = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
                gdAuthorizationWindow.Owner = this;
                gdAuthorizationWindow.ShowInTaskbar = false;
                gdAuthorizationWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                gdAuthorizationWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                gdAuthorizationWindow.Background.Opacity = 0.7;
                bool? sresult = gdAuthorizationWindow.ShowDialog();
                // If the dialog result is null, this cast throws. The field below is then left
                // unchanged and false is returned from the catch.
                bool result = (bool)sresult;
                this.AuthorizationRequestsClass = gdAuthorizationWindow.AuthorizationRequestsCls;

                return result;
            }
            catch (Exception ex)
            {
                WriteLog("Authorize出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private void OpenTable(DeskClass DeskCls)
        {
            // Opens the open-table dialog in mode 1. Only a true result goes on to ordering in the
            // same mode and then runs the open-table handler. There is no try block here, so
            // exceptions reach the caller.
            WpfPos.OpenTable.OpenTableWindow gdOpenTableWindow = new WpfPos.OpenTable.OpenTableWindow(DeskCls, 1);
            gdOpenTableWindow.Background.Opacity = 0.7;
            gdOpenTableWindow.Loaded += autoTableStatusStarOrStop_Loaded;
            gdOpenTableWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
            gdOpenTableWindow.Owner = this;
            gdOpenTableWindow.ShowInTaskbar = false;
            bool result = (bool)gdOpenTableWindow.ShowDialog();
            if (result)
            {
                this.OpenDishiesOrder(DeskCls, 1);
                rb_openTable_Click(null, null);
            }
        }

        private bool OpenTable(string OperationNo, string TableNo, int MemberCount, int Tables, string WaiterNo, string Message, string memberno, string resv_order,out string tableNoChild, bool isBlock = true)
        {
            try
            {
                // Builds the open-table request. ptid is fixed at 0, devicetype at 1 and usingtype
                // at 1, and the local IPv4 address is added.
                OpenTableRequestsClass requestModel = new OpenTableRequestsClass();
                requestModel.epno = OperationNo;
                requestModel.member = MemberCount;
                requestModel.tableno = TableNo;
                requestModel.tables = Tables;
                requestModel.userepno = WaiterNo;
                requestModel.message = Message;
                requestModel.ptid = 0;
                requestModel.memberno = memberno;
                requestModel.devicetype = 1;
                requestModel.usingtype = 1;
                requestModel.resv_order = resv_order;
                requestModel.computerip = Public.LocalIpV4HostIP;

                var apiModel = tableService.OpenTable(requestModel, isBlock);
                // A null reply or a non-zero code shows the reply's msg and fails. tableNoChild is
                // still set, because an out parameter must be assigned on every path.
                if (apiModel == null || apiModel.code != "0")
                {
                    MsgBox gdMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                        apiModel?.msg, MsgBoxButton.OK, 0)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    gdMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                    gdMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    gdMsgBox.ShowDialog();
                    tableNoChild = TableNo;
                    return false;
                }
                // When the service returns a table number, the caller gets that number; otherwise
                // it gets the one it passed in.
                if (apiModel.tableno != null)
                {
                    tableNoChild = apiModel.tableno;
                }
                else
                {
                    tableNoChild = TableNo;
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("OpenTable出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                tableNoChild = TableNo;
                return false;
            }
        }

        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Hides the order panel and the zhezhao overlay together. Any exception here is
                // swallowed without logging.
                WeiXinOrderWindows.Visibility = Visibility.Collapsed;
                zhezhao.Visibility = Visibility.Collapsed;
            }
            catch (Exception) { }
        }
        private void WeiXPrint_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // When the button's Tag is "4", only a reminder is shown and no print request is
                // sent. A null Tag throws and is logged below.
                if (setweixorder.Tag.ToString() == "4")
                {
                    SimpleReminder reminder = new SimpleReminder(Application.Current.FindResource("m_202103020908").ToString(), 2);
                    reminder.ShowDialog();
                }
                else
                {
                    setweixorderprintClass requestModel = new setweixorderprintClass();
                    // Prints the first pending order in getweixorderqueryCls, sending its id and
                    // the local IPv4 address.
                    requestModel.id = getweixorderqueryCls[0].id;
                    requestModel.computerIp = Public.LocalIpV4HostIP;
                    // msg and code start empty, so a null reply fails the "0" check and shows an
                    // empty message.
                    string msg = "";
                    string code = "";

                    var apiModel = weiXinService.GetWeixorderPrint(requestModel);
                    if (apiModel != null)
                    {
                        msg = apiModel.msg;
                        code = apiModel.code;
                    }
                    if (code == "0")
                    {
                        WeiXOkClickTrue();
                    }
                    else
                    {
                        MsgBox gdMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                          msg, MsgBoxButton.OK, 0)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        gdMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                        gdMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        gdMsgBox.ShowDialog();
                        // The panel is closed and the status refresh runs whether the request
                        // succeeded or failed; a failure only adds the message box first.
                        WeiXOkClickTrue();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("WeiXPrint_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void WeiXOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Any exception thrown inside WeiXOkClick, which has no try block of its own, is
                // logged here.
                WeiXOkClick();
            }
            catch (Exception ex)
            {
                WriteLog("WeiXOK_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void WeiXOkClick()
        {
            // Confirms the first pending order as it is: weixitem is null and editflag 0. Table,
            // people count and memo are taken from the queried order, with the logged-in employee
            // and device type 1.
            setweixorderprintClass requestModel = new setweixorderprintClass();
            requestModel.id = getweixorderqueryCls[0].id;
            requestModel.tableno = getweixorderqueryCls[0].tableno;
            requestModel.weixitem = null;
            requestModel.editflag = 0;
            requestModel.people = getweixorderqueryCls[0].people;
            requestModel.ordermemo = getweixorderqueryCls[0].ordermemo;
            requestModel.epno = Public.LoginNo;
            requestModel.devicetype = 1;
            string msg = "";
            string code = "";

            var apiModel = weiXinService.GetWeixorderOk(requestModel);
            if (apiModel != null)
            {
                msg = apiModel.msg;
                code = apiModel.code;
            }
            if (code == "0")
            {
                WeiXOkClickTrue();
            }
            else
            {
                MsgBox gdMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                  msg, MsgBoxButton.OK, 0)
                {
                    Owner = this,
                    ShowInTaskbar = false
                };
                gdMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                gdMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                gdMsgBox.ShowDialog();
                // As with printing, a failed confirm still closes the panel after the error is
                // shown.
                WeiXOkClickTrue();
            }
        }

        /// <summary>
        /// 确认完毕后
        /// </summary>
        private void WeiXOkClickTrue()
        {
            // Hides the panel and overlay, then calls the table status timer routine directly.
            WeiXinOrderWindows.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
            autoTableStatusTimerElapsedvoid();
        }

        private void deleteweixorder_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Deletes the first pending order by id and table number. On success, or after
                // showing the error, the panel closes through WeiXOkClickTrue.
                setweixorderprintClass requestModel = new setweixorderprintClass();
                requestModel.id = getweixorderqueryCls[0].id;
                requestModel.tableno = getweixorderqueryCls[0].tableno;
                string msg = "";
                string code = "";
                var apiModel = weiXinService.GetWeixorderDelete(requestModel);
                if (apiModel != null)
                {
                    msg = apiModel.msg;
                    code = apiModel.code;
                }
                if (code == "0")
                {
                    WeiXOkClickTrue();
                }
                else
                {
                    MsgBox gdMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                      msg, MsgBoxButton.OK, 0)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    gdMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                    gdMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    gdMsgBox.ShowDialog();
                    WeiXOkClickTrue();
                }
            }
            catch (Exception ex)
            {
                WriteLog("WeiXOK_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
