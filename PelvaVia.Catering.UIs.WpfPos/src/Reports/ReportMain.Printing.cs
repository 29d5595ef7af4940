/*
 * Prints and drills into the reports shown in this window. A single print handler reads queryflag
 * to find the report on screen, builds a request from that report's filter fields and labels, and
 * passes it to a helper. Each helper calls the service and shows a toast when code is "0" or a
 * modal MsgBox otherwise. The grid selection handlers open the bill behind a row through billnos,
 * billInvoiceflag and GetBillInfoReport, and change queryflag so the next print click picks a
 * different case. The detail query stores tcmxreq and zcmxreq, and the dish grid stores zdcxreq,
 * in fields that print cases 4, 5 and 31 send later, so those prints follow the last query that
 * built them.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.User;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        /// <summary>
        /// 打印点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_print_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets the handler run with no event argument; marking a routed event
            // handled stops it from routing on to parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // queryflag is set by the query and selection handlers, for example 31 after the
                // dish grid drill-down and 41 or 51 after a return or gift detail row. Cases 1, 10
                // and 11, and any value with no case such as 41 or 51, leave the switch without
                // printing.
                switch (queryflag)
                {
                    case 1: break;//断网模式-顶部菜单打印功能
                    case 2: //营业日报打印
                        {
                            // The daily report request is filled from the yyrb_* selection fields
                            // and the local IPv4 address, and it uses businessTypeYyrb as its
                            // business type.
                            BusinessDailyRequests businessReq = new BusinessDailyRequests();
                            businessReq.blidname = yyrb_blidname;
                            businessReq.businesstype = businessTypeYyrb;//查询业务时段一定不要和cpxs_businesstype混用
                            businessReq.blids = yyrb_blids;
                            businessReq.computerip = Public.LocalIpV4HostIP;
                            businessReq.querymode = querymode;
                            // querymode decides which name and id lists are sent: 1 uses
                            // yyrb_ctnames and yyrbct_stid, and 2 uses yyrb_ptname and yyrb_ptids.
                            // Any other mode leaves ptname and ptids unset on the new request.
                            if (querymode == 1)
                            {
                                businessReq.ptname = yyrb_ctnames;
                                businessReq.ptids = yyrbct_stid;
                            }
                            if (querymode == 2)
                            {
                                businessReq.ptname = yyrb_ptname;
                                businessReq.ptids = yyrb_ptids;
                            }
                            businessReq.searchType = yyrb_type;
                            // Only searchType 1 sends a time range, read as text from the two
                            // label Contents. Other search types send no start or end time.
                            if (businessReq.searchType == 1)
                            {
                                businessReq.beginTime = lbl_yyrbTimeStart.Content.ToString();
                                businessReq.endTime = lbl_yyrbTimeEnd.Content.ToString();
                            }
                            // BusinessIncomeReportPrint shows its own success or failure feedback,
                            // so the case returns straight after it.
                            BusinessIncomeReportPrint(businessReq);
                            e.Handled = true;
                            return;
                        }
                    case 3://菜品销售报表打印
                        {
                            // The dish sales print request is built from the cpxs_* filter fields
                            // and the logged-in operator, with committype 1 and printtype 1.
                            // int.Parse on Public.Shift throws on non-numeric text, and the outer
                            // catch below logs that exception.
                            reportPrintRequests req = new reportPrintRequests();
                            req.blids = cpxs_blids;
                            req.cdids = cpxs_cdids;
                            req.rcids = cpxs_rcids;
                            req.practiceids = cpxs_practiceid;
                            req.storecategoryids = cpxs_shopshowid;
                            req.committype = 1;
                            req.computerip = Public.LocalIpV4HostIP;
                            req.dishesno = "";
                            req.epno = Public.LoginNo;
                            req.shift = int.Parse(Public.Shift);
                            req.printtype = 1;
                            req.billtype = cpxs_billtype;
                            req.querymode = querymode;
                            // querymode 1 sends cpxsct_stid as shifts, 2 sends cpxs_shifts, and
                            // any other mode sends null.
                            if (req.querymode == 1)
                            {
                                req.shifts = cpxsct_stid;
                            }
                            else if (req.querymode == 2)
                            {
                                req.shifts = cpxs_shifts;
                            }
                            else
                            {
                                req.shifts = null;
                            }
                            // A dish filter is sent only when the text box is non-empty and its
                            // Tag is set; the Tag is cast to DishesForReport to read the number
                            // and id. If the text was cleared, dishesno stays the empty string set
                            // above.
                            if (txt_cpxsDishes.Tag != null && txt_cpxsDishes.Text != "")
                            {
                                req.dishesno = ((DishesForReport)txt_cpxsDishes.Tag).dishesno;
                                req.dishesid = ((DishesForReport)txt_cpxsDishes.Tag).dishesid;
                            }
                            //这里如果是重新报表，直接查看账单列表并且可搜索时间且打印则不能搜索时间  只能用选择的时间
                            if (req.billtype == 1)
                            {
                                // For billtype 1 the request uses type 3 with the label time
                                // range, and businesstype comes from the checked RadioButton. For
                                // other bill types it is type 1 with businesstype -1.
                                req.starttime = lbl_cpxsTimeStart.Content.ToString();
                                req.endtime = lbl_cpxsTimeEnd.Content.ToString();
                                req.type = 3;
                                // Children that are not RadioButtons are skipped. Each checked
                                // button overwrites businesstype with its Tag converted to int, so
                                // the last checked one wins, and if none is checked businesstype
                                // stays unset.
                                foreach (object c in wp_cpxsbusinesstype.Children)
                                {
                                    if (c is RadioButton)
                                    {
                                        RadioButton rb = c as RadioButton;
                                        if (rb.IsChecked.Value)
                                        {
                                            req.businesstype = Convert.ToInt32(rb.Tag);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                req.type = 1;
                                //当天的只返回早中晚
                                req.businesstype = -1;
                            }
                            // Each check box becomes a 1 or 0 flag. Reading IsChecked.Value
                            // requires the box to be in a checked or unchecked state, not null.
                            if (cb_ispractice.IsChecked.Value)
                            {
                                req.ispractice = 1;
                            }
                            else
                            {
                                req.ispractice = 0;
                            } 
                            if (cb_isrecommend.IsChecked.Value)
                            {
                                req.isrecommend = 1;
                            }
                            else
                            {
                                req.isrecommend = 0;
                            }
                            // The package and topping flags come from window fields, and
                            // backremark is always empty for this report.
                            req.ispackageflag = ispackageflag;
                            req.istopping = isToppingflag;
                            req.backremark = "";
                            //获取收银员
                            List<int> retval = new List<int>();
                            // Every child of wp_cpxs_user is cast to CheckBox, so the panel must
                            // hold only check boxes. A checked box tagged "-1" is skipped; other
                            // tags are cast to GetCanOpenShiftResponseModel for their epId. For
                            // example, checking the "-1" box plus boxes with epId 5 and 9 gives
                            // epIds [5, 9].
                            foreach (CheckBox Item in wp_cpxs_user.Children)
                            {
                                if (Item.IsChecked.Value)
                                {
                                    if (Item.Tag.ToString() != "-1")
                                    {
                                        retval.Add((((PelvaVia.Catering.Models.User.GetCanOpenShiftResponseModel)(Item.Tag))).epId);
                                    }
                                }
                            }
                            req.epIds = retval;
                            //获取班次
                            List<int> openShift = new List<int>();
                            // Shifts are read the same way, but the number is parsed from the
                            // check box's Content text, not from its Tag. A box tagged "-1" is
                            // left out, so its Content need not be numeric.
                            foreach (CheckBox Item in wp_cpxs_shift.Children)
                            {
                                if (Item.IsChecked.Value)
                                {
                                    if (Item.Tag.ToString() != "-1")
                                    {
                                        openShift.Add(int.Parse(Item.Content.ToString()));
                                    }
                                }
                            }
                            req.openShifts = openShift;
                            DishesReportPrint(req);
                            e.Handled = true;
                            return;
                        }
                    case 4://退菜明细打印
                        // Cases 4 and 5 send the stored tcmxreq and zcmxreq built by
                        // Lbl_tjmx_MouseDown. The printout therefore uses the filters of the last
                        // detail query that built them.
                        PrintBackOrFreeDishesReport(tcmxreq);
                        e.Handled = true;
                        return;
                    case 5://赠菜明细打印
                        PrintBackOrFreeDishesReport(zcmxreq);
                        e.Handled = true;
                        return;
                    case 6://退菜汇总打印
                        {
                            // The return summary request first sets billtype 1 and empty id lists,
                            // then overwrites billtype with tcmx_billtype. committype 2 and
                            // printtype 2 mark this print.
                            reportPrintRequests req = new reportPrintRequests();
                            req.billtype = 1;
                            req.committype = 2;
                            req.blids = new List<int>();
                            req.cdids = new List<int>();
                            req.shifts = new List<int>();
                            req.rcids = new List<int>();
                            req.computerip = Public.LocalIpV4HostIP;
                            req.epno = Public.LoginNo;
                            req.dishesno = "";
                            req.mnemonic = "";
                            req.printtype = 2;
                            req.type = tcmx_type;
                            req.billtype = tcmx_billtype;
                            // The time range from the tctj labels is sent only for type 3.
                            if (req.type == 3)
                            {
                                req.starttime = lbl_tctjTimeStart.Content.ToString();
                                req.endtime = lbl_tctjTimeEnd.Content.ToString();
                            }
                            req.businesstype = -1;
                            req.backremark = tcmx_backRemarks;
                            req.istopping = checkIstopping;
                            req.epnoKey = tcmx_epnos;
                            DishesReportPrint(req);
                            e.Handled = true;
                            return;
                        }
                    case 7://赠菜汇总打印
                        {
                            // Built like case 6 but with committype 3, printtype 3, the zcmx_*
                            // filters, and istopping fixed at 1 instead of checkIstopping.
                            reportPrintRequests req = new reportPrintRequests();
                            req.billtype = 1;
                            req.committype = 3;
                            req.blids = new List<int>();
                            req.cdids = new List<int>();
                            req.shifts = new List<int>();
                            req.rcids = new List<int>();
                            req.computerip = Public.LocalIpV4HostIP;
                            req.epno = Public.LoginNo;
                            req.dishesno = "";
                            req.mnemonic = "";
                            req.printtype = 3;
                            req.type = zcmx_type;
                            req.billtype = zcmx_billtype;
                            if (req.type == 3)
                            {
                                req.starttime = lbl_zctjTimeStart.Content.ToString();
                                req.endtime = lbl_zctjTimeEnd.Content.ToString();
                            }
                            req.businesstype = -1;
                            req.backremark = zcmx_giveRemarks;
                            req.istopping = 1;
                            req.epnoKey = zcmx_epnos;
                            DishesReportPrint(req);
                            e.Handled = true;
                            return;
                        }
                    case 8://会员充值报表打印
                        // Cases 8, 9, 12 and 31 hand stored request fields, or nothing, to their
                        // print helpers. Case 31 reprints zdcxreq, the bill query built by the
                        // dish grid drill-down in Dg_cpxs_SelectionChanged.
                        PrintReportMemberCityPayment(reporthycz);
                        e.Handled = true;
                        return;
                    case 9://会员等级变更明细打印
                        PrintReportMemberShipLevelChg(reportdjbg);
                        e.Handled = true;
                        return;
                    case 12://财品小票销售统计打印
                        PrintCpsdxsReport();
                        e.Handled = true;
                        return;
                    case 10:
                        break;
                    case 11:
                        break;
                    case 31://账单明细打印
                        PrintBillReport(zdcxreq);
                        e.Handled = true;
                        return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while building a request are only logged, so the user sees no
                // message from this handler. The print helpers catch their own service errors
                // before they reach this point.
                WriteLog(Application.Current.TryFindResource("str_Clicktheprintbuttonabnormal").ToString() + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 通过网路打印报表
        /// 
        /// </summary>
        /// <param name="req"></param>
        private void DishesReportPrint(reportPrintRequests req)
        {
            try
            {
                ApiModel print = reportService.DishesReportPrint(req, true);
                // A null response leaves both msg and code null. Because null != "0", the failure
                // dialog is then shown with a null message.
                string msg = print?.msg, code = print?.code;
                if (code != "0")
                {
                    // Setting Owner and turning off ShowInTaskbar ties the dialog to this window,
                    // and ShowDialog blocks until the user closes it.
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Dishesprintingfailed").ToString() + ex.Message + ex.StackTrace);
                // Exceptions from the service call end here: the error is logged and a toast asks
                // the user to retry, so nothing reaches the print handler.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc,
                        Application.Current.TryFindResource("str_Printingfailedpleasetryagain").ToString()).show();
            }
        }

        /// <summary>
        /// 气泡提示框
        /// </summary>
        /// <param name="msgStr"></param>
        private void ToastOpenMsg(string msgStr)
        {
            // Toasts are attached to gd_desc, the same host the failure toasts in this file use.
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc,
                        msgStr).show();
        }


        /// <summary>
        /// 通过请求退菜明细的接口来打印
        /// </summary>
        /// <param name="req"></param>
        private void PrintBackOrFreeDishesReport(reportsDetailsRequests req)
        {
            try
            {
                // The result is handled the same way as in DishesReportPrint, but this call sends
                // the reportsDetailsRequests built for return or gift details.
                ApiModel print = reportService.PrintBackOrFreeDishesReport(req, true);
                string msg = print?.msg, code = print?.code;
                if (code != "0")
                {
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Dishesprintingfailed").ToString() + ex.Message + ex.StackTrace);
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc,
                        Application.Current.TryFindResource("str_Printingfailedpleasetryagain").ToString()).show();
            }
        }

        /// <summary>
        /// Sends the daily business report request to the print service. msg and code start as
        /// empty strings, so a null response shows the failure dialog with an empty message instead
        /// of a null one.
        /// </summary>
        private void BusinessIncomeReportPrint(BusinessDailyRequests businessReq)
        {
            try
            {
                string msg = "", code = "";
                ApiModel print = reportService.GetBusinessIncomePrint(businessReq, true);
                if (print != null)
                {
                    msg = print.msg;
                    code = print.code;
                }
                if (code != "0")
                {
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                // This path uses different resource keys for its log and toast text than the dish
                // print helpers.
                WriteLog(Application.Current.TryFindResource("str_Operationsummaryprintingfailed").ToString() + ex.Message + ex.StackTrace);
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc,
                        Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
            }
        }

        /// <summary>
        /// 退菜明细或赠菜明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_tjmx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // lbl_tjmx.Tag works as a mode switch: "1" runs a summary query through GetSaleReport
            // and "0" runs a detail query through GetBackAndGiveDetails. Each branch also checks
            // queryflag, so any other combination does nothing.
            if (lbl_tjmx.Tag.ToString() == "1") //退菜统计
            {
                // With Tag "1", queryflag 4 builds the return summary (committype 2,
                // checkIstopping). queryflag 5 builds the gift summary (committype 3, istopping
                // 1), with the same fields as print cases 6 and 7.
                if (queryflag == 4)
                {
                    reportsRequests req = new reportsRequests();
                    req.billtype = tcmx_billtype;
                    req.blids = new List<int>();
                    req.cdids = new List<int>();
                    req.shifts = new List<int>();
                    req.committype = 2;
                    req.dishesno = "";
                    req.epno = Public.LoginNo;
                    req.mnemonic = "";
                    req.type = tcmx_type;
                    req.businesstype = -1;
                    req.istopping = checkIstopping;
                    req.backremark = tcmx_backRemarks;
                    req.epnoKey = tcmx_epnos;
                    // As in the print cases, the time labels are read only for type 3.
                    if (req.type == 3)
                    {
                        req.starttime = lbl_tctjTimeStart.Content.ToString();
                        req.endtime = lbl_tctjTimeEnd.Content.ToString();
                    }
                    GetSaleReport(req);


                }
                else if (queryflag == 5)//销售赠菜统计
                {
                    reportsRequests req = new reportsRequests();
                    req.billtype = zcmx_billtype;
                    req.blids = new List<int>();
                    req.cdids = new List<int>();
                    req.shifts = new List<int>();
                    req.committype = 3;
                    req.dishesno = "";
                    req.epno = Public.LoginNo;
                    req.mnemonic = "";
                    req.type = zcmx_type;
                    req.businesstype = -1;
                    req.istopping = 1;
                    req.backremark = zcmx_giveRemarks;
                    req.epnoKey = zcmx_epnos;
                    if (req.type == 3)
                    {
                        req.starttime = lbl_zctjTimeStart.Content.ToString();
                        req.endtime = lbl_zctjTimeEnd.Content.ToString();
                    }
                    GetSaleReport(req);
                }
            }
            else if (lbl_tjmx.Tag.ToString() == "0") //退菜明细
            {
                // With Tag "0", queryflag 6 builds tcmxreq and 7 builds zcmxreq. Both are kept in
                // fields so that print cases 4 and 5 can send the same filters.
                if (queryflag == 6)
                {
                    // Unlike the summary branch, the detail request always copies the start and
                    // end labels whatever the type. It also adds printerepno and computerip for
                    // printing.
                    tcmxreq = new reportsDetailsRequests();
                    tcmxreq.committype = 1;
                    tcmxreq.dnid = -1;
                    tcmxreq.starttime = lbl_tctjTimeStart.Content.ToString();
                    tcmxreq.endtime = lbl_tctjTimeEnd.Content.ToString();
                    tcmxreq.shifts = tcmx_shifts;
                    tcmxreq.type = tcmx_type;
                    tcmxreq.billtype = tcmx_billtype;
                    tcmxreq.isweight = 2;
                    //退菜代码中如果提交菜名编号就会无法查询
                    if (!string.IsNullOrEmpty(tcdish) && tcdishid != 0)
                    {
                        tcmxreq.dishesid = tcdishid;
                        tcmxreq.dishesno = tcdish;
                    }
                    else
                    {
                        tcmxreq.dishesno = "";
                    }
                    tcmxreq.epno = tcmx_epnos;
                    tcmxreq.backremark = tcmx_backRemarks;
                    tcmxreq.printerepno = Public.LoginNo;
                    tcmxreq.computerip = Public.LocalIpV4HostIP;
                    tcmxreq.istopping = checkIstopping;
                    tcmxreq.backremark = tcmx_backRemarks;
                    // The return branch passes 2 to GetBackAndGiveDetails, and the gift branch
                    // below passes 3.
                    GetBackAndGiveDetails(tcmxreq, 2);
                }
                else if (queryflag == 7)//销售赠菜统计
                {
                    // The gift detail request is built like the return one, but with committype 2,
                    // no shifts list, and istopping fixed at 1.
                    zcmxreq = new reportsDetailsRequests();
                    zcmxreq.committype = 2;
                    zcmxreq.dnid = -1;
                    zcmxreq.starttime = lbl_zctjTimeStart.Content.ToString();
                    zcmxreq.endtime = lbl_zctjTimeEnd.Content.ToString();
                    zcmxreq.type = zcmx_type;
                    zcmxreq.billtype = zcmx_billtype;
                    zcmxreq.isweight = 2;
                    // As in the return branch, the dish filter needs both zcdish non-empty and
                    // zcdishid non-zero.
                    if (!string.IsNullOrEmpty(zcdish) && zcdishid != 0)
                    {
                        zcmxreq.dishesid = zcdishid;
                        zcmxreq.dishesno = zcdish;
                    }
                    else
                    {
                        zcmxreq.dishesno = "";
                    }
                    zcmxreq.epno = zcmx_epnos;
                    zcmxreq.backremark = zcmx_giveRemarks;
                    zcmxreq.printerepno = Public.LoginNo;
                    zcmxreq.computerip = Public.LocalIpV4HostIP;
                    zcmxreq.istopping = 1;
                    zcmxreq.backremark = zcmx_giveRemarks;
                    GetBackAndGiveDetails(zcmxreq, 3);
                }
            }

        }
        /// <summary>
        /// 查看账单详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_zdcx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem at the end of this handler runs it again with no selection,
            // and this early return handles that second call.
            if (dg_zdcx.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }
            // The row's bill number and invoice flag feed GetBillInfoReport, and the reprint
            // buttons later read billnos for their requests.
            billnos = ((billReportBind)dg_zdcx.SelectedItem).billno;
            billInvoiceflag = ((billReportBind)dg_zdcx.SelectedItem).invoiceflag;
            GetBillInfoReport(billnos);
            // queryflag becomes 11, which prints nothing. The exception is when the list came from
            // the dish grid drill-down: 31 is kept there, so the print button still sends zdcxreq.
            if (queryflag != 31)
            {
                queryflag = 11;
            }
            // Resetting the selection lets the user pick the same row again; it fires this handler
            // once more, and the null check above returns.
            dg_zdcx.SelectedItem = null;
            e.Handled = true;
        }

        /// <summary>
        /// 本次营业再结账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_byyj_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The OnSuccessed lambda captures languageID, and the value is copied into the
                // request only when the dialog returns true.
                int languageID = 0;
                BillPrintRequests req = new BillPrintRequests();
                req.computerip = Public.LocalIpV4HostIP;
                req.epno = Public.LoginNo;
                req.billno = billnos;
                req.billtype = billtype;
                req.type = 1; //买单
                req.printtype = 0; //再结账
                // A print language is asked for only when Public.preprinttype is 2. Cancelling
                // that dialog returns before anything is printed; other print types send no
                // printlanguageid.
                if (Public.preprinttype == 2)
                {
                    PelvaVia.Catering.UIs.WpfPos.dishes.LanguageChoice languageChoice = new PelvaVia.Catering.UIs.WpfPos.dishes.LanguageChoice(Public.preprintlanguage);
                    languageChoice.Owner = this;
                    languageChoice.Background.Opacity = 0.7;
                    languageChoice.ShowInTaskbar = false;
                    languageChoice.OnSuccessed += (languageid) =>
                        {
                            languageID = languageid;
                        };
                    if (languageChoice.ShowDialog().Value)
                    {
                        req.printlanguageid = languageID;
                    }
                    else
                    {
                        return;
                    }
                }
                // A bill number whose first character is "2" goes to the takeout checkout print.
                // That request carries only the bill number, an empty orderid and the IP, so the
                // language and type set above are not sent on that path.
                if (billnos.Substring(0, 1) == "2")
                {
                    TakeOutFoodPrintAMealbtnClass outreq = new TakeOutFoodPrintAMealbtnClass();
                    outreq.orderid = "";
                    outreq.billno = billnos;
                    outreq.computerip = Public.LocalIpV4HostIP;
                    DoBillPrint(outreq, "takeOutFoodBillCheckOutPrint");
                }
                else
                {
                    // Any other bill number is sent as the BillPrintRequests built above.
                    DoBillPrint(req, "billPrint");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 本次结账单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_byjz_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                //权限中没有补打发票的权限时
                if (Public.PrivilegeList.Where(o => o.pvno == "reprintBill").Count() <= 0)
                {
                    // Without a "reprintBill" entry in Public.PrivilegeList, the user must pass
                    // Authorizations for that privilege. A false result returns before any request
                    // is built.
                    if (Authorizations("", "", "reprintBill") == false)
                    {
                        return;
                    }
                }
                int languageID = 0;
                BillPrintRequests req = new BillPrintRequests();
                req.billtype = billtype;
                req.computerip = Public.LocalIpV4HostIP;
                req.billno = billnos;
                req.epno = Public.LoginNo;
                // Apart from the privilege check, this request differs from Btn_byyj_Click only in
                // type 2 and in using checkprinttype and checkprintlanguage for the language
                // prompt.
                req.type = 2;
                req.printtype = 0; //再结账
                if (Public.checkprinttype == 2)
                {
                    PelvaVia.Catering.UIs.WpfPos.dishes.LanguageChoice languageChoice = new PelvaVia.Catering.UIs.WpfPos.dishes.LanguageChoice(Public.checkprintlanguage);
                    languageChoice.Owner = this;
                    languageChoice.Background.Opacity = 0.7;
                    languageChoice.ShowInTaskbar = false;
                    languageChoice.OnSuccessed += (languageid) =>
                    {
                        languageID = languageid;
                    };
                    if (languageChoice.ShowDialog().Value)
                    {
                        req.printlanguageid = languageID;
                    }
                    else
                    {
                        return;
                    }
                }
                // Bills are routed to the takeout or regular print by their first character, the
                // same way as in Btn_byyj_Click.
                if (billnos.Substring(0, 1) == "2")
                {
                    TakeOutFoodPrintAMealbtnClass outreq = new TakeOutFoodPrintAMealbtnClass();
                    outreq.orderid = "";
                    outreq.billno = billnos;
                    outreq.computerip = Public.LocalIpV4HostIP;
                    DoBillPrint(outreq, "takeOutFoodBillCheckOutPrint");
                }
                else
                {
                    DoBillPrint(req, "billPrint");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 再结账方法
        /// </summary>
        /// <param name="objecttype"></param>
        private void DoBillPrint(object objecttype, string methodtype)
        {
            try
            {
                string msg = "", code = "";
                // methodtype picks both the service and the runtime type objecttype must have.
                // "billPrint" casts to BillPrintRequests for OperateService; any other string
                // casts to TakeOutFoodPrintAMealbtnClass for TakeOutFoodService. A mismatched
                // object throws InvalidCastException, which the catch below logs.
                if (methodtype == "billPrint")
                {
                    BillPrintRequests req = (BillPrintRequests)objecttype;
                    // A new service instance is created on each call.
                    ApiModel print = new Service.Operate.OperateService().GetBillPrintService(req, true);
                    if (print != null)
                    {
                        msg = print.msg;
                        code = print.code;
                    }
                }
                else
                {
                    TakeOutFoodPrintAMealbtnClass req = (TakeOutFoodPrintAMealbtnClass)objecttype;
                    Models.Common.ApiModel print = new Service.TakeOutFood.TakeOutFoodService().TakeOutFoodBillCheckOutPrint(req, true);
                    if (print != null)
                    {
                        msg = print.msg;
                        code = print.code;
                    }
                }
                // A null response leaves code as "", which fails the "0" test. An empty msg is
                // replaced with the generic try-again text, so the dialog always has a message.
                if (code != "0")
                {
                    MsgBox msgBox = null;
                    if (string.IsNullOrEmpty(msg))
                    {
                        msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                        Application.Current.TryFindResource("str_Pleasetryagainlater").ToString(), MsgBoxButton.OK);
                    }
                    else
                    {
                        msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                    }
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                }
                else
                {
                    // Only a response with code "0" reaches the success toast.
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc,
                        Application.Current.TryFindResource("str_Reprintsuccessfully").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the cast or the service call is logged, and a toast asks the
                // user to retry the reprint.
                WriteLog(Application.Current.TryFindResource("str_Reprintfailed").ToString() + ex.Message + ex.StackTrace);
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc,
                        Application.Current.TryFindResource("str_Reprintfailedpleasetryagain").ToString())
                        .show();
            }
        }

        /// <summary>
        /// 退菜明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_Tcmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dg_tcmx.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }
            // This grid's invoiceflag is numeric and is turned into the localized Yes/No text: 0
            // maps to No and any other value maps to Yes. The bill grid copies its invoiceflag
            // value directly.
            billnos = ((getReportsDetails)dg_tcmx.SelectedItem).billno;
            if (((getReportsDetails)dg_tcmx.SelectedItem).invoiceflag == 0)
            {
                billInvoiceflag = Application.Current.TryFindResource("str_No").ToString();
            }
            else
            {
                billInvoiceflag = Application.Current.TryFindResource("str_Yes").ToString();
            }
            GetBillInfoReport(billnos);
            // queryflag is set to 41 unconditionally, and 41 has no print case, so the print
            // button does nothing while this bill is shown.
            queryflag = 41;
            dg_tcmx.SelectedItem = null;
            e.Handled = true;
        }

        /// <summary>
        /// 赠菜明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_zcmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dg_zcmx.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }
            // Same steps as the return grid; here queryflag ends up as 51.
            billnos = ((getReportsDetails)dg_zcmx.SelectedItem).billno;
            if (((getReportsDetails)dg_zcmx.SelectedItem).invoiceflag == 0)
            {
                billInvoiceflag = Application.Current.TryFindResource("str_No").ToString();
            }
            else
            {
                billInvoiceflag = Application.Current.TryFindResource("str_Yes").ToString();
            }
            GetBillInfoReport(billnos);
            queryflag = 51;
            dg_zcmx.SelectedItem = null;
            e.Handled = true;
        }

        /// <summary>
        /// 菜品销售报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_cpxs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dg_cpxs.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }

            getReports selectCpxs = dg_cpxs.SelectedItem as getReports;
            // Rows whose fatherrcname contains the localized subtotal text open nothing, and the
            // selection is left as it is.
            if (selectCpxs.fatherrcname.Contains(Application.Current.TryFindResource("str_Subtotal").ToString()))
            {
                e.Handled = true;
                return;
            }

            string dishesname = selectCpxs.dishesname;
            string dnname = selectCpxs.dnname;
            string dishesno = selectCpxs.dishesno;
            // The drill-down request is kept in zdcxreq so that print case 31 can send it again.
            zdcxreq = new billReportsRequests();
            zdcxreq.dishesname = selectCpxs.dishesname;
            zdcxreq.dnname = selectCpxs.dnname;
            zdcxreq.dnid = selectCpxs.dnid;
            zdcxreq.changnameflag = selectCpxs.changnameflag;

            zdcxreq.dishesid = selectCpxs.dishesid;
            // When the window's ispractice field is 1, the practice id is sent empty; otherwise
            // the row's practiceid is sent.
            zdcxreq.practiceid = ispractice == 1 ? "" : selectCpxs.practiceid;
            zdcxreq.source = -1;
            zdcxreq.epno = Public.LoginNo;
            zdcxreq.blids = cpxs_blids;
            zdcxreq.dishesno = dishesno;
            zdcxreq.packageflag = selectCpxs.packageflag;//判断是否套餐
            // The business type comes from businessTypeCpxs, not from the radio buttons the print
            // handler reads.
            zdcxreq.businesstype = businessTypeCpxs;
            zdcxreq.shift = int.Parse(Public.Shift);
            zdcxreq.pmids = new List<int>();
            //这里需要根据是账单明细还是当日交易还是当前营业来判断
            //如果当前营业中是查不到账单明细的
            if (cpxs_billtype == 1)
            {
                // cpxs_billtype 1 queries with committype 1, type 3 and the label time range.
                // Other bill types use committype 2 and type 0 with no times.
                zdcxreq.committype = 1;
                zdcxreq.type = 3;
                zdcxreq.starttime = lbl_cpxsTimeStart.Content.ToString();
                zdcxreq.endtime = lbl_cpxsTimeEnd.Content.ToString();
            }
            else
            {
                zdcxreq.committype = 2;
                zdcxreq.type = 0;
            }
            zdcxreq.shifts = cpxs_shifts;
            zdcxreq.computerip = Public.LocalIpV4HostIP;
            zdcxreq.cdids = cpxs_cdids;
            zdcxreq.ispackageflag = ispackageflag;
            zdcxreq.querymode = querymode;
            zdcxreq.rcids = cpxs_rcids;
            zdcxreq.isrecommend = isrecommend;
            zdcxreq.ispractice = ispractice;
            zdcxreq.storecategoryid = selectCpxs.storecategoryid;
            zdcxreq.datasource = selectCpxs.datasource;
            // The page index is reset before the query so the bill list starts from its first
            // page.
            pageindex_zdcx = 0;//账单账单查询应该重置page索引
            // queryflag becomes 31 only when GetBillReport returns a positive count. With no rows,
            // the previous queryflag and its print target stay in place.
            if (GetBillReport(zdcxreq) > 0)
            {
                queryflag = 31;
            }
            // Clearing the selection fires this handler again, and the null check at the top
            // returns.
            dg_cpxs.SelectedItem = null;

        }

        /// <summary>
        /// 搜索菜名
        /// </summary>
        /// <param name="dishesStr">搜索的菜品编号或助记符</param>
        private List<DishesForReport> SearchDishes(string dishesStr, ListBox listbox)
        {
            // Returns null when listDishes has not been loaded; otherwise it returns the matches,
            // which may be an empty list.
            List<DishesForReport> searchResult = new List<DishesForReport>();
            if (listDishes != null)
            {
                // A dish matches when its mnemonic, number or name contains the search text, using
                // case-sensitive String.Contains. For example, "12" matches dish numbers 12 and
                // 312, and an empty search string matches every dish.
                searchResult = listDishes.FindAll((DishesForReport d) => d.mnemonic.Contains(dishesStr) ||
                            d.dishesno.Contains(dishesStr) ||
                            d.dishesname.Contains(dishesStr));
                // The ListBox is rebound only when there is at least one match, so with no matches
                // it keeps showing its previous items.
                if (searchResult.Count() > 0)
                {
                    listbox.ItemsSource = searchResult;
                    // The list shows dish names, while its selected value is the dish number.
                    listbox.SelectedValuePath = "dishesno";
                    listbox.DisplayMemberPath = "dishesname";
                    return searchResult;
                }
                else
                {
                    return searchResult;
                }
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 获取菜品销售的菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_cpxsDishes_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The null checks cover date pickers that have not been created yet; when they exist,
            // both are hidden before the dish list is shown.
            if (cld_timeStart != null)
            {
                //关闭时间弹窗 判断是否已经从后台加载出
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // Clearing the text on focus drops the dish filter from the dish sales print, which
            // needs non-empty text, even though the Tag still holds the previous dish.
            txt_cpxsDishes.Text = "";
            lst_cpxsDishes.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// 获取退菜统计的菜名菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_tcmxDishes_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (cld_timeStart != null)
            {
                //关闭时间弹窗 判断是否已经从后台加载出
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // The same focus handling for the return dish box. tcdish and tcdishid, which the
            // detail query uses, are not reset here.
            txt_tcmxDishes.Text = "";
            lst_tcmxDishes.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 获取销售赠菜统计的菜名菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_zcmxDishes_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (cld_timeStart != null)
            {
                //关闭时间弹窗 判断是否已经从后台加载出
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // The same focus handling for the gift dish box. zcdish and zcdishid keep their
            // previous values.
            txt_zcmxDishes.Text = "";
            lst_zcmxDishes.Visibility = Visibility.Visible;
        }

    }
}
