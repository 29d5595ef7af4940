/*
 * Handles the pre-bill, batch-remark and table-operation buttons of the ordering window.
 * Pre-billing takes one of two paths. With a group of joined tables, GetWinType picks a fee or
 * merge-mode dialog, then MergeTable merges the tables and the already-ordered list is reloaded.
 * For a single table, the rows are checked for missing weights and zero prices, the table message
 * is read, and PreviewBillWindow opens. Batch remarks build a list of parent report categories
 * from the rows in gdOrder and show BatchRemark, then copy its whole-order and per-category
 * settings into each row. GetWinType shares the biliService, dingeService, noSameTea and overZero
 * fields, and getFormReturnsCls.gathermode, with DoOpenPreBill and MergeTable.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Table;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Menu;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// 默认主界面
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// Asks TableService for the current table's info and returns its code and first message
        /// through the out values. Code "0" with an empty list gives an empty message. Any other
        /// code, or a null result (code and message then null), shows the server message in a
        /// topmost box. An exception gives "9999" and an empty message. DoOpenPreBill treats every
        /// code other than "0" as a reason to close the window.
        /// </summary>
        private void GetTableMessage(out string tableMessage, out string tableErrCode)
        {
            try
            {
                TableOperationRequestsClass request = new TableOperationRequestsClass();
                // lblFtNo.Tag holds the table number; a null Tag throws here and ends in the catch
                // below.
                request.tableno = this.lblFtNo.Tag.ToString();
                ApiModel<getTableOpeationReturnsClass> result = new TableService().ShowTableInfo(request, true);
                if (result != null && result.code == "0")
                {
                    tableErrCode = result.code;
                    tableMessage = "";
                    // Only the first entry's message is used; any further entries are ignored.
                    if (result.list.Count > 0)
                    {
                        tableMessage = result.list[0].message;
                    }
                }
                else
                {
                    tableErrCode = result?.code;
                    tableMessage = result?.msg;
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK, MsgBoxImage.None)
                    {
                        Topmost = true,
                        ShowInTaskbar = false
                    };
                    msgBox.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // A fixed code other than "0", so a failure here also sends DoOpenPreBill down its
                // close-window path.
                tableErrCode = "9999";
                tableMessage = "";
                WriteLog("GetTableMessage出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #region 预结账按钮
        /// <summary>
        /// Pre-bill button: the click is recorded in setBillintclicked before the privilege check,
        /// so the flag is set even when the user lacks the right; DoOpenPreBill's result is not
        /// used.
        /// </summary>
        private void PreBillbtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // e may be null when the handler is called from code; otherwise the routed event
                // is marked handled so parent elements do not react to it.
                e.Handled = true;
            }
            try
            {
                setBillintclicked.is_clickedYJ = 1;
                WriteLog("PreBillbtn按下事件" + deskClass.strTableNo);

                bool hasPrivilege = APICommons.ValidatePrivilege("PreCheckingOuting");
                if (hasPrivilege)
                {
                    DoOpenPreBill();
                }
                else
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Youhavenopresettlementauthority").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("PreBillbtn_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 获取服务费类型
        /// </summary>
        /// <returns></returns>
        private bool GetWinType()
        {
            // Scans deskClass.jointables to set four shared flags: biliService (any value3 of 1),
            // dingeService (any value3 of 2), overZero (any quotaservice above 0) and noSameTea
            // (any tea differing from the previous entry). It then picks a dialog from them. The
            // loop only ever sets these flags to true; DoOpenPreBill clears them when this method
            // returns false. True lets the merge go ahead; a cancelled dialog, or an exception
            // such as a null jointables, gives false.
            SpecialChargesWindow winSCW;
            // Tea of the previous entry; the i > 0 guard keeps its starting 0 out of the
            // comparison.
            double tea = 0;
            try
            {
                for (int i = 0; i < deskClass.jointables.Count; i++)
                {
                    if (deskClass.strTableNo == deskClass.jointables[i].tableno)
                    {
                        // If no entry matches the current table number, joinTablesInfo keeps
                        // whatever it held before; it is what SpecialChargesWindow receives below.
                        joinTablesInfo = deskClass.jointables[i];
                    }
                    if (deskClass.jointables[i].value3 == 1)
                    {
                        biliService = true; // 必选比率台位
                    }
                    else if (deskClass.jointables[i].value3 == 2)
                    {
                        dingeService = true; // 必选定额台位
                    }
                    if (deskClass.jointables[i].quotaservice > 0)
                    {
                        overZero = true; // 默认服务费大于0
                    }
                    // Comparing each entry with its neighbour is enough: teas 10, 10, 15 differ at
                    // i = 2, while 10, 10, 10 never set the flag.
                    if (i > 0 && tea != deskClass.jointables[i].tea)
                    {
                        noSameTea = true; // 台位茶位不一致
                    }
                    tea = deskClass.jointables[i].tea;
                }
                // The branches are tested in order and the first match wins. Example: teas 10, 10,
                // 15, one table with value3 2, none with 1, and one quotaservice of 5. That sets
                // noSameTea, dingeService and overZero, so it skips the first two branches and
                // reaches the third: fee dialog first, then the merge-mode dialog.
                if (biliService && overZero)
                {
                    // 比率台位 且默认服务费大于0 只显示服务费修改界面
                    winSCW = new SpecialChargesWindow(null, joinTablesInfo, noSameTea, biliService)
                    {
                        Owner = this.Owner,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 }
                    };
                    // Only the fee dialog is shown; its result is the method's result, and
                    // gathermode keeps its current value.
                    return (bool)winSCW.ShowDialog();
                }
                else if (!noSameTea && !biliService && dingeService && overZero)
                {
                    // 茶位费一样 且 有定额台位 且服务费大于0 显示选择并台类型界面
                    CombineTableWindow win = new CombineTableWindow
                    {
                        Owner = this.Owner,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 }
                    };
                    // Subscribed before ShowDialog so the chosen mode lands in
                    // getFormReturnsCls.gathermode, which DoOpenPreBill copies into the merge
                    // request.
                    win.OnSuccessed += delegate (int gathermode) { getFormReturnsCls.gathermode = gathermode; };
                    return (bool)win.ShowDialog();
                }
                else if (noSameTea && dingeService && !biliService)
                {
                    // 茶位不一致 且 有定额台位 只有定额台位(必选定额台位)显示服务费修改界面
                    SpecialChargesWindow specialChargesWindow = new SpecialChargesWindow(null, joinTablesInfo, noSameTea, biliService)
                    {
                        Owner = this.Owner,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 }
                    };
                    // When the fee dialog is confirmed but no default service fee is above 0, the
                    // result is true.
                    bool feeConfirmed = specialChargesWindow.ShowDialog() == true;
                    // The merge mode is asked only when the fee dialog was confirmed and some
                    // table has a default service fee above 0; a cancelled fee dialog returns
                    // false without asking.
                    if (feeConfirmed && overZero)
                    {
                        CombineTableWindow win = new CombineTableWindow
                        {
                            Owner = this.Owner,
                            ShowInTaskbar = false,
                            Background = { Opacity = 0.7 }
                        };
                        win.OnSuccessed += delegate (int gathermode) { getFormReturnsCls.gathermode = gathermode; };
                        return (bool)win.ShowDialog();
                    }
                    else
                    {
                        return feeConfirmed;
                    }
                }
                else if (noSameTea && !dingeService)
                {
                    // 茶位不一致
                    winSCW = new SpecialChargesWindow(null, joinTablesInfo, noSameTea, biliService)
                    {
                        Owner = this.Owner,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 }
                    };
                    // Also reached when biliService is set but overZero is not, because the first
                    // branch needs both.
                    return (bool)winSCW.ShowDialog();
                }
                else
                {
                    // Reached when no branch above matches, for example all teas equal and no
                    // table with a default service fee above 0; no dialog is shown and the merge
                    // proceeds.
                    return true;
                }
            }
            catch (Exception ex)
            {
                BasicsStaticInformationClass.WriteLog("GetWinType出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // False makes DoOpenPreBill reset the shared flags and stop before any merge call.
                return false;
            }
        }
        /// <summary>
        /// 预结账打开
        /// </summary>
        private bool DoOpenPreBill()
        {
            // Returns true only when PreviewBillWindow was shown. With a group of more than one
            // joined table it runs the merge flow and returns false. Otherwise it runs the weight
            // and zero-price checks, then the table-message check, then the preview. Any exception
            // is logged and gives false.
            try
            {
                string tableMessage;
                string tableErrCode;
                int returncode;
                PreviewBillWindow previewBillWindow;
                #region 多合一台
                // Merge path: needs a group number above 0 and at least two joined tables; a
                // single joined table falls through to the ordinary pre-bill.
                if (deskClass.groupno > 0 && deskClass.jointables != null && deskClass.jointables.Count > 1)
                {
                    // tablenos collects the other tables of the same group for the request.
                    // tablenames starts with the current table, so the confirmation lists it
                    // first; each name is shown as 【no】, or as 【no-name】 when a name exists.
                    List<string> tablenos = new List<string>();
                    List<string> tablenames = new List<string>();
                    if (string.IsNullOrEmpty(this.deskClass.strTableName))
                    {
                        tablenames.Add(string.Format("【{0}】", this.deskClass.strTableNo));
                    }
                    else
                    {
                        tablenames.Add(string.Format("【{0}-{1}】", this.deskClass.strTableNo, this.deskClass.strTableName));
                    }

                    foreach (var jotabin in deskClass.jointables)
                    {
                        if (jotabin.groupno == deskClass.groupno && jotabin.tableno != deskClass.strTableNo)
                        {
                            tablenos.Add(jotabin.tableno);
                            if (string.IsNullOrEmpty(jotabin.tablename))
                            {
                                tablenames.Add(string.Format("【{0}】", jotabin.tableno));
                            }
                            else
                            {
                                tablenames.Add(string.Format("【{0}-{1}】", jotabin.tableno, jotabin.tablename));
                            }
                        }
                    }
                    // The user confirms the list of tables to merge; declining returns false with
                    // no server call.
                    if ((bool)new UnionTabelMsg(1, tablenames) { Owner = this, ShowInTaskbar = false }.ShowDialog())
                    {
                        if (!GetWinType())
                        {
                            // Clears the flags GetWinType set, so the next pre-bill press
                            // recomputes them from the table list.
                            biliService = false;
                            dingeService = false;
                            noSameTea = false;
                            overZero = false;
                            return false;
                        }
                        List<getMenuByTableMenuListItem> resultAlready = new List<getMenuByTableMenuListItem>();
                        MergeTableClass request = new MergeTableClass();
                        request.epno = Public.LoginNo;
                        request.tableno = deskClass.strTableNo;
                        request.isplot = 0;
                        request.type = 1;
                        request.mergetablenolist = tablenos;
                        request.gathermode = getFormReturnsCls.gathermode; // 账单模式（用于并台，传递并台模式查询并台账单数据）： 0台位：账单模式，1菜品数量为准，2菜品多次点、消费时间为准（必填）（同一个台位id使用多个编号情况）
                        string code;
                        string msg;
                        // MergeTable resets getFormReturnsCls.gathermode to 0 after this request
                        // has already copied it, so a later merge starts at mode 0 unless a dialog
                        // sets it again.
                        if (MergeTable(request, out code, out msg, out resultAlready) == true)
                        {
                            // With groupno 0, the next pre-bill press skips this merge block and
                            // takes the single-table path; this call still returns false, so no
                            // preview opens now.
                            deskClass.groupno = 0;
                            AlreadyOrder_Load(lblFtNo.Tag.ToString(), 0, 0); // 并台成功，刷新已点菜，用于退出并台（并台退出操作）
                            return false;
                        }
                        else
                        {
                            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.None)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            };
                            msgBox.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                #endregion
                // It logs the two modes and returns true, so its result never stops the flow; an
                // empty tableInfoList throws inside it and ends in this method's catch.
                if (melmarkCheckDetail() == false)
                {
                    return false;
                }

                // Checks each already-ordered row together with the rows after it. Later rows
                // whose backbilldetailedid equals this row's billdetailedid are added into this
                // row's totals, so a linked row with a negative count can bring the total to 0.
                for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
                {
                    AlreadyOrderControl alcon = gdAlreadyOrder.Children[i] as AlreadyOrderControl;
                    MenuClass me = alcon.menuclass;
                    // Rows with isNoWeighing 1 must carry a weighed amount (czCount) before
                    // pre-billing can go on.
                    if (me.isNoWeighing == 1)
                    {
                        double orderCount = 0;
                        double weightCount = 0;
                        orderCount = me.count;
                        weightCount = me.czCount;

                        #region A B只有B
                        // 存在合并菜品 且落单数量大于0 称重数量等于0
                        for (int j = i + 1; j < gdAlreadyOrder.Children.Count; j++)
                        {
                            var oreritm = gdAlreadyOrder.Children[j] as AlreadyOrderControl;
                            MenuClass meOrderer = oreritm.menuclass;
                            // Example: ordered count 2, czCount 0, and a later linked row with
                            // count -2. orderCount becomes 0 and the loop breaks, so no warning.
                            // With -1 instead, 1 stays ordered with weight 0 and the warning
                            // fires.
                            if (meOrderer.backbilldetailedid == me.billdetailedid)
                            {
                                // 不是A数量
                                orderCount += meOrderer.count;
                                weightCount += meOrderer.czCount;
                                if (orderCount == 0)
                                {
                                    break;
                                }
                            }
                            // Identical later rows (same dish, practices, toppings and dnId) are
                            // summed as well, but only when both rows already carry a weighed
                            // amount.
                            if ((meOrderer.dishesId == me.dishesId) && dishesApiClass.CheckEntity(meOrderer.orderPractices, me.orderPractices)
                                && dishesApiClass.CheckEntityToppings(meOrderer.toppingsList, me.toppingsList) && (meOrderer.dnId == me.dnId)
                                && (me.czCount > 0) && (meOrderer.czCount > 0)
                                )
                            {
                                orderCount += meOrderer.count;
                                weightCount += meOrderer.czCount;
                            }
                        }
                        // Warns only when something is still ordered, nothing is weighed in total
                        // and this row itself has no weight.
                        if (orderCount > 0 && weightCount <= 0 && me.isNoWeighing == 1 && me.czCount == 0)
                        {
                            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Somedishesarenotweighed").ToString(), MsgBoxButton.OK, MsgBoxImage.None)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            };
                            // Confirming opens the row as if it had been clicked, so the weight
                            // can be entered; either way this pre-bill attempt stops.
                            if ((bool)msgBox.ShowDialog())
                            {
                                alreadyOrderCrl_MouseDown(alcon, null);
                            }
                            return false;
                        }
                        #endregion
                    }
                    // Zero-priced rows: this row's count is summed with its later linked rows, the
                    // same way as in the weight check.
                    if (me.pricea == 0)
                    {
                        double orderCount2 = 0;
                        orderCount2 += me.count;
                        for (int j = i + 1; j < gdAlreadyOrder.Children.Count; j++)
                        {
                            var oreritm = gdAlreadyOrder.Children[j] as AlreadyOrderControl;
                            MenuClass meOrderer = oreritm.menuclass;
                            if (me.billdetailedid == meOrderer.backbilldetailedid)
                            {
                                // 不是A数量
                                orderCount2 += meOrderer.count;
                            }
                        }
                        if (orderCount2 > 0 && me.packageZfFlag == 0)
                        {
                            // Confirmation is asked only for rows with changnameFlag, isatwillpack
                            // or changpriceflag set to 1. A zero price on other rows passes
                            // silently, as do rows with packageZfFlag other than 0.
                            if (me.changnameFlag == 1 || me.isatwillpack == 1 || me.changpriceflag == 1)
                            {
                                MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), string.Format(Application.Current.TryFindResource("str_0Thepriceofthedishis0yuanPleaseconfirmprecheckout").ToString(), me.dishesname), MsgBoxButton.OkAndCancel, MsgBoxImage.None)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false
                                };
                                msgBox.ShowDialog();
                                // Only an explicit false stops pre-billing; a null DialogResult
                                // lets it continue.
                                if (msgBox.DialogResult == false)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                // Reached only after every row has passed both checks.
                GetTableMessage(out tableMessage, out tableErrCode);
                if (tableErrCode == "0")
                {
                    // A non-empty table message is shown as a notice, and pre-billing continues
                    // after it.
                    if (!string.IsNullOrEmpty(tableMessage))
                    {
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Deskmessage").ToString(), tableMessage, MsgBoxButton.OK, MsgBoxImage.None)
                        {
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        msgBox.ShowDialog();
                    }
                }
                else
                {
                    // Any code other than "0", including "9999" from an exception, takes this
                    // path. It stops the 60-second timer, calls BillTableUsing for this table and
                    // login, closes the window through DialogResult and frees memory; the preview
                    // is not opened.
                    Auto60sTimerStop();
                    BillTableUsing(lblFtNo.Tag.ToString(), "", Public.LoginNo, "", 0);
                    DialogResult = true;
                    WindowCloseFlushMemory();
                    return false;
                }
                // The 60-second timer is stopped before the preview is built and is not restarted
                // in this method.
                Auto60sTimerStop();
                returncode = 0;
                // The constructor reports through returncode. A value of 1 means the preview is
                // not shown: it is closed, any close error is ignored, and the method returns
                // false.
                previewBillWindow = new PreviewBillWindow(lblFtNo.Tag.ToString(), this, out returncode);
                if (returncode == 1)
                {
                    try
                    {
                        previewBillWindow.Close();
                    }
                    catch (Exception)
                    {
                    }
                    return false;
                }
                else
                {
                    // The preview is owned by this window's own Owner, not by this window.
                    previewBillWindow.Owner = Owner;
                    previewBillWindow.ShowInTaskbar = false;
                    previewBillWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                WriteLog("DoOpenPreBill出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the ordering mode and the first table's status to the log and always returns
        /// true. Indexing tableInfoList[0] throws if that list is empty.
        /// </summary>
        bool melmarkCheckDetail()
        {
            WriteLog("点菜模式:" + Public.choosedishesflag);
            WriteLog("账单模式:" + setRequestsClass.tableInfoList[0].status);

            return true;
        }
        /// <summary>
        /// Sends the merge request to TableService and reports success as code "0". code and msg
        /// are null when the service returns null, which counts as failure; resultAlready is null
        /// unless the service returned a list. gathermode is reset to 0 before the call, after
        /// DoOpenPreBill has copied it into req.
        /// </summary>
        private bool MergeTable(MergeTableClass req, out string code, out string msg, out List<getMenuByTableMenuListItem> resultAlready)
        {
            getFormReturnsCls.gathermode = 0;
            var result = new TableService().MergeTable(req, true);
            code = result?.code;
            msg = result?.msg;
            if (result != null && result.resultAlready != null)
            {
                resultAlready = result.resultAlready;
            }
            else
            {
                resultAlready = null;
            }
            return code == "0";
        }
        #endregion
        #region 分页逻辑
        /// <summary>
        /// Clamps currentPage into 1..reportcategoryPages and stores it in reportcategorypage.
        /// Example: with 5 pages, 0 becomes 1 and 7 becomes 5; with 0 pages, the first check gives
        /// 1 and the second pulls it down to 0.
        /// </summary>
        public void Binding(int number, int currentPage)
        {
            try
            {
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                if (currentPage >= this.reportcategoryPages)
                {
                    currentPage = this.reportcategoryPages;
                }
                this.reportcategorypage = currentPage;
            }
            catch (Exception ex)
            {
                this.WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 全单 已做 备注
        /// <summary>
        /// Batch remark button: once BatchRemark is confirmed, it applies the whole-order settings
        /// to every row in gdOrder, then the per-category settings, reading all values from
        /// BatchRemarkFromcls. Cancelling changes nothing.
        /// </summary>
        private void batchRemark_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog("batchRemark按下事件");

                if (batchRemarks())
                {
                    for (int i = 0; i < gdOrder.Children.Count; i++)
                    {
                        OrderEdit or = gdOrder.Children[i] as OrderEdit;
                        MenuClass me = or.menuclass;
                        // 全单 已做
                        if (BatchRemarkFromcls.batchdishesstatusZheng == 1)
                        {
                            // A whole-order done flag of 1 shows the row's done mark and sets
                            // detailStatus 1; any other value hides the mark and sets 0.
                            // detailStatus only changes when the control has an imgPicDeng label.
                            if ((or.FindName("imgPicDeng") as Label) != null)
                            {
                                (or.FindName("imgPicDeng") as Label).Visibility = Visibility.Visible;
                                me.detailStatus = 1;
                            }
                        }
                        else
                        {
                            if ((or.FindName("imgPicDeng") as Label) != null)
                            {
                                (or.FindName("imgPicDeng") as Label).Visibility = Visibility.Collapsed;
                                me.detailStatus = 0;
                            }
                        }
                        // 全单备注
                        if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZheng))
                        {
                            // An empty or null whole-order remark clears the row's remark, so
                            // every row ends up with the dialog's values rather than a mix with
                            // older ones.
                            me.remarkZheng = BatchRemarkFromcls.batchremarkZheng;
                        }
                        else
                        {
                            me.remarkZheng = "";
                        }

                        if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZhengTemp))
                        {
                            me.remarkZhengTemp = BatchRemarkFromcls.batchremarkZhengTemp;
                        }
                        else
                        {
                            me.remarkZhengTemp = "";
                        }

                        // Refreshes the row's remark display from the updated MenuClass before the
                        // practices panel visibility is set.
                        or.DanZhengClRemark(me);
                        // The practices panel is shown only when the dish has practices.
                        if (me.orderPractices.Count == 0)
                        {
                            if (or.FindName("spZuoFa") as StackPanel != null)
                            {
                                (or.FindName("spZuoFa") as StackPanel).Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            if (or.FindName("spZuoFa") as StackPanel != null)
                            {
                                (or.FindName("spZuoFa") as StackPanel).Visibility = Visibility.Visible;
                            }
                        }
                    }
                    // The per-category pass runs after the whole-order pass, so a category done
                    // mark can be added on top of the whole-order result.
                    if (BatchRemarkFromcls.ReportCategoryFidList.Count > 0)
                    {
                        // First branch: the dialog set a category remark or the category done
                        // flag. For each chosen parent id it finds the report categories with that
                        // fatherid, and updates rows whose rcId matches one of them.
                        if (BatchRemarkFromcls.batchremarkCL != "" || BatchRemarkFromcls.batchremarkCLTemp != "" || BatchRemarkFromcls.batchdishesstatusCl == 1)
                        {
                            for (int j = 0; j < BatchRemarkFromcls.ReportCategoryFidList.Count; j++)
                            {
                                for (int cat = 0; cat < BasicsStaticInformationClass.reportcategoryLists.Count; cat++)
                                {
                                    // 做菜类别备注
                                    if (BatchRemarkFromcls.ReportCategoryFidList[j].reportcategoryfid == BasicsStaticInformationClass.reportcategoryLists[cat].fatherid)
                                    {
                                        for (int o = 0; o < gdOrder.Children.Count; o++)
                                        {
                                            OrderEdit or = gdOrder.Children[o] as OrderEdit;
                                            MenuClass me = or.menuclass;
                                            if (or.menuclass.rcId == BasicsStaticInformationClass.reportcategoryLists[cat].rcid)
                                            {
                                                // The category flag can only show the done mark
                                                // here; it never hides one set by the whole-order
                                                // pass.
                                                if (BatchRemarkFromcls.batchdishesstatusCl == 1)
                                                {
                                                    if ((or.FindName("imgPicDeng") as Label) != null)
                                                    {
                                                        (or.FindName("imgPicDeng") as Label).Visibility = Visibility.Visible;
                                                        me.detailStatus = 1;
                                                    }
                                                }
                                                // The category remark replaces the row's previous
                                                // one; an empty value clears it.
                                                if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkCL))
                                                {
                                                    me.remarkCL = BatchRemarkFromcls.batchremarkCL;
                                                }
                                                else
                                                {
                                                    me.remarkCL = "";
                                                }
                                                if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkCLTemp))
                                                {
                                                    me.remarkCLTemp = BatchRemarkFromcls.batchremarkCLTemp;
                                                }
                                                else
                                                {
                                                    me.remarkCLTemp = "";
                                                }
                                                or.DanZhengClRemark(me);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (BatchRemarkFromcls.ReportCategoryFidList.Count > 0 && BatchRemarkFromcls.batchremarkCL == "" && BatchRemarkFromcls.batchremarkCLTemp == "" && BatchRemarkFromcls.batchdishesstatusCl == 0)
                        {
                            // Second branch: nothing was set for the chosen categories. Rows whose
                            // fatherrcid equals a chosen parent id lose their category remarks.
                            // Their done mark is hidden only when the whole-order flag is also 0,
                            // so a whole-order mark stays in place.
                            for (int j = 0; j < BatchRemarkFromcls.ReportCategoryFidList.Count; j++)
                            {
                                for (int o = 0; o < gdOrder.Children.Count; o++)
                                {
                                    OrderEdit or = gdOrder.Children[o] as OrderEdit;
                                    MenuClass me = or.menuclass;
                                    if (me.fatherrcid == BatchRemarkFromcls.ReportCategoryFidList[j].reportcategoryfid)
                                    {
                                        me.remarkCL = "";
                                        me.remarkCLTemp = "";
                                        if (BatchRemarkFromcls.batchdishesstatusZheng == 0)
                                        {
                                            if ((or.FindName("imgPicDeng") as Label) != null)
                                            {
                                                (or.FindName("imgPicDeng") as Label).Visibility = Visibility.Collapsed;
                                                me.detailStatus = 0;
                                            }
                                        }
                                    }
                                    // Runs for every row on each pass over the chosen ids, not
                                    // only for matching rows, and hides the practices panel of
                                    // rows without practices.
                                    or.DanZhengClRemark(me);
                                    if (me.orderPractices.Count == 0)
                                    {
                                        if (or.FindName("spZuoFa") as StackPanel != null)
                                        {
                                            (or.FindName("spZuoFa") as StackPanel).Visibility = Visibility.Collapsed;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("batchRemark_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the list of parent report categories for the rows in gdOrder, one entry per
        /// distinct fatherid, then shows BatchRemark with it and returns whether it was confirmed.
        /// Exceptions are logged and give false.
        /// </summary>
        bool batchRemarks()
        {
            try
            {
                List<OrderReportcategoryClassList> odk = new List<OrderReportcategoryClassList>();
                OrderReportcategoryClassList ordOdk = null;
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    OrderEdit or = gdOrder.Children[i] as OrderEdit;
                    // A new entry is made for each row. Its fields come from the first report
                    // category that matches the row's rcId and whose parent is not yet listed.
                    // Example: rows in categories A and B under parent P1, and C under P2, give
                    // two entries: P1 carrying A's rcid and name, and P2 carrying C's.
                    ordOdk = new OrderReportcategoryClassList();
                    for (int j = 0; j < BasicsStaticInformationClass.reportcategoryLists.Count; j++)
                    {
                        if (or.menuclass.rcId == BasicsStaticInformationClass.reportcategoryLists[j].rcid)
                        {
                            if (odk.Count == 0)
                            {
                                ordOdk.autooutlibrary = BasicsStaticInformationClass.reportcategoryLists[j].autooutlibrary;
                                ordOdk.brandid = BasicsStaticInformationClass.reportcategoryLists[j].brandid;
                                ordOdk.businesstype = BasicsStaticInformationClass.reportcategoryLists[j].businesstype;
                                ordOdk.fatherid = BasicsStaticInformationClass.reportcategoryLists[j].fatherid;
                                ordOdk.fathername = BasicsStaticInformationClass.reportcategoryLists[j].fathername;
                                ordOdk.fatherno = BasicsStaticInformationClass.reportcategoryLists[j].fatherno;
                                ordOdk.isdownload = BasicsStaticInformationClass.reportcategoryLists[j].isdownload;
                                ordOdk.order = BasicsStaticInformationClass.reportcategoryLists[j].order;
                                ordOdk.packflag = BasicsStaticInformationClass.reportcategoryLists[j].packflag;
                                ordOdk.rcid = BasicsStaticInformationClass.reportcategoryLists[j].rcid;
                                ordOdk.rcname = BasicsStaticInformationClass.reportcategoryLists[j].rcname;
                                odk.Add(ordOdk);
                            }
                            else
                            {
                                // Linear search of the entries collected so far for this parent
                                // id; 1 means it is already listed and this row adds nothing.
                                int fatherAlreadyListed = 0;
                                for (int k = 0; k < odk.Count; k++)
                                {
                                    if (BasicsStaticInformationClass.reportcategoryLists[j].fatherid == odk[k].fatherid)
                                    {
                                        fatherAlreadyListed = 1;
                                        break;
                                    }
                                }
                                if (fatherAlreadyListed == 0)
                                {
                                    ordOdk.autooutlibrary = BasicsStaticInformationClass.reportcategoryLists[j].autooutlibrary;
                                    ordOdk.brandid = BasicsStaticInformationClass.reportcategoryLists[j].brandid;
                                    ordOdk.businesstype = BasicsStaticInformationClass.reportcategoryLists[j].businesstype;
                                    ordOdk.fatherid = BasicsStaticInformationClass.reportcategoryLists[j].fatherid;
                                    ordOdk.fathername = BasicsStaticInformationClass.reportcategoryLists[j].fathername;
                                    ordOdk.fatherno = BasicsStaticInformationClass.reportcategoryLists[j].fatherno;
                                    ordOdk.isdownload = BasicsStaticInformationClass.reportcategoryLists[j].isdownload;
                                    ordOdk.order = BasicsStaticInformationClass.reportcategoryLists[j].order;
                                    ordOdk.packflag = BasicsStaticInformationClass.reportcategoryLists[j].packflag;
                                    ordOdk.rcid = BasicsStaticInformationClass.reportcategoryLists[j].rcid;
                                    ordOdk.rcname = BasicsStaticInformationClass.reportcategoryLists[j].rcname;
                                    odk.Add(ordOdk);
                                }
                            }
                        }
                    }
                }

                // The dialog is shown modally; batchRemark_Click reads the chosen values from
                // BatchRemarkFromcls after this returns true.
                BatchRemark batchRemark = new BatchRemark(odk, true, true) { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0.7 } };
                return (bool)batchRemark.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("batchRemarks出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
        #region 台位
        /// <summary>
        /// 修改台位服务费（UpdateTeaFee）
        /// </summary>
        /// <param name="tableNo">修改台位：tableNo</param>
        private void UpdateTeaFee(string tableNo)
        {
            // Writes the fees captured by tableOperation's success handler into the matching
            // joined-table entry, where GetWinType later reads tea and quotaservice. Nothing
            // changes when jointables is null or empty, or when either fee is negative.
            if (deskClass.jointables != null && deskClass.jointables.Count > 0 && teafei >= 0 && servicefei >= 0)
            {
                for (int i = 0; i < deskClass.jointables.Count; i++)
                {
                    if (deskClass.jointables[i].tableno == tableNo)
                    {
                        deskClass.jointables[i].tea = teafei;
                        deskClass.jointables[i].quotaservice = servicefei;
                    }
                }
            }
        }


        /// <summary>
        /// 台位操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void messageSet_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog("messageSet按下事件");
                // Table operation needs the TableOperation privilege; without it only a toast is
                // shown.
                bool hasPrivilege = APICommons.ValidatePrivilege("TableOperation");
                if (hasPrivilege)
                {
                    // checkCount is true when CheckBackDishes reports entries, and it is passed to
                    // the dialog as its check flag.
                    bool checkCount = false;
                    //退菜列表长度>0
                    if (BasicsStaticInformationClass.CheckBackDishes())
                    {
                        checkCount = true;
                    }
                    if (tableOperation(lblFtNo.Tag.ToString(), lblFtName.Content.ToString(), deskClass, checkCount))//台位操作
                    {
                        // Runs only after a confirmed dialog and before the refresh, so the
                        // joined-table entry already holds the new fees when
                        // refreshDishesWindow(0) runs.
                        UpdateTeaFee(lblFtNo.Tag.ToString());
                        // 温馨提示时间及茶位服务费(茶位服务费修改后刷新本界面，不做判断，呼起人数修改)
                        if (!refreshDishesWindow(0))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Youdonothaveauthoritytooperatethetable").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("messageSet_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 台位操作
        /// </summary>
        /// <param name="tableno">台位</param>
        /// <param name="tablename">台位名称</param>
        /// <param name="deskclass">台位对象</param>
        /// <param name="checkCount">拆台检测已点和退菜</param>
        /// <returns></returns>
        bool tableOperation(string tableno, string tablename, DeskClass deskclass, bool checkCount)
        {
            try
            {
                int returnCode = 0;
                // This window's deposit settings are passed in. A returnCode of 1 from the
                // constructor means the dialog is closed unshown and false is returned.
                TableOperation operation = new TableOperation(tableno, tablename, deskclass, checkCount, isOpenDeposit, depositType, depositAmount, depositStatus, deposit_amount, out returnCode)
                {
                    Owner = this,
                    ShowInTaskbar = false,
                    Background = { Opacity = 0.7 }
                };
                // Stores the tea and service fees the dialog reports, for UpdateTeaFee to read
                // after a true result; it is subscribed before ShowDialog so the event is not
                // missed.
                operation.OnSuccessed += delegate (double teaFei, double serviceFei)
                {
                    teafei = teaFei;
                    servicefei = serviceFei;
                };
                if (returnCode == 1)
                {
                    operation.Close();
                    return false;
                }
                bool result = (bool)operation.ShowDialog();
                // A ResultCode above 0 clears gdOrder's rows and refreshes the window here,
                // whatever the dialog result; messageSet_Click refreshes again on a true result.
                if (operation.ResultCode > 0)
                {
                    gdOrder.Children.Clear();
                    refreshDishesWindow(0);
                }
                return result;
            }
            catch (Exception ex)
            {
                WriteLog("messageSet_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
    }
}
