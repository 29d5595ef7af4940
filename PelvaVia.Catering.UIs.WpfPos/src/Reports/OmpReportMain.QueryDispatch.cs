/*
 * Runs the report query for whichever report panel is active, as chosen by the shared queryflag
 * field, and contains the bill-report print path. Each branch first checks that the user picked a
 * scope or type. It then requires either the user's own privilege or a successful Authorize
 * prompt, using a separate privilege key for each scope. It then builds a request object from the
 * panel's controls, the session values in Commons.Public and fields already filled by the filter
 * pickers. The request is kept in a field such as zdcxreq or cpxsreq and handed to the matching
 * Get… method. GetSearchTime turns the stored hour and minute fields into today's time window for
 * the print-log query. PrintBillReport sends a bill request to reportService and reports the
 * outcome through a dialog or a toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Common;
using Newtonsoft.Json;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class OmpReportMain : System.Windows.Window
    {
        #region Initial   
        /// <summary>
        /// 报表查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_Query_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler run with no event argument. Marking a real event
            // handled stops it from bubbling further.
            if (e != null)
            {
                e.Handled = true;
            }
            // queryflag picks the branch. Values 1, 2, 3, 4, 5, 8, 9, 10 and 12 each have a
            // branch, and any other value makes the handler do nothing.
            if (queryflag == 1)
            {
                // At least one bill-type radio must be checked. Otherwise a toast appears over
                // gd_desc and no request is built.
                if (rb_alreadyBill_zdcx.IsChecked == false && rb_history_zdcx.IsChecked == false && rb_notBill_zdcx.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthebilltypetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                // The account's own privilege is tried first, and Authorize is called only when it
                // is missing. The query goes on when either one succeeds. Each bill type has its
                // own key: NOBill, DutyAlreadyBill or AlreadyBill.
                if (rb_notBill_zdcx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("NOBill") && !Authorize("NOBill"))
                        return;
                }
                else if (rb_alreadyBill_zdcx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("DutyAlreadyBill") && !Authorize("DutyAlreadyBill"))
                        return;
                }
                else if (rb_history_zdcx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("AlreadyBill") && !Authorize("AlreadyBill"))
                        return;
                }


                // A fresh request is built on every query, so filter values from an earlier run
                // cannot leak in. It is stored in the zdcxreq field rather than a local variable.
                zdcxreq = new Models.Requests.billReportsRequests();
                if (rb_notBill_zdcx.IsChecked.Value)
                {
                    // The not-billed case sends committype 2, type 0 and an empty pmids list. It
                    // sets no start or end time, so any previous payment-method selection is
                    // ignored.
                    zdcx_commottype = 2;
                    zdcx_type = 0;
                    zdcxreq.pmids = new List<int>();
                }
                else if (rb_alreadyBill_zdcx.IsChecked.Value)
                {
                    zdcx_commottype = 1;
                    zdcx_type = 1;
                    // For already-billed bills the start and end are both Commons.Public.paydate
                    // as yyyy-MM-dd, which limits the query to that single business day.
                    // zdcx_pmids carries the chosen payment methods.
                    zdcxreq.starttime = Commons.Public.paydate.ToString("yyyy-MM-dd");
                    zdcxreq.endtime = Commons.Public.paydate.ToString("yyyy-MM-dd");
                    zdcxreq.pmids = zdcx_pmids;
                }
                else if (rb_history_zdcx.IsChecked.Value)
                {
                    zdcx_commottype = 1;
                    zdcx_type = 3;
                    // For history bills the range is read as text from the two date labels, with
                    // no parsing or order check here.
                    zdcxreq.starttime = lbl_zdcxTimeStart.Content.ToString();
                    zdcxreq.endtime = lbl_zdcxTimeEnd.Content.ToString();
                    zdcxreq.pmids = zdcx_pmids;
                }
                // Bill, member and table numbers are copied untrimmed. A blank box sends an empty
                // string.
                zdcxreq.billno = txt_billno.Text.ToString();
                zdcxreq.memberno = txt_vipno.Text.ToString();
                zdcxreq.tableno = txt_tableno.Text.ToString();
                zdcxreq.epno = Commons.Public.LoginNo;
                zdcxreq.omp_epid = Commons.Public.omp_epid;
                zdcxreq.committype = zdcx_commottype;
                zdcxreq.type = zdcx_type;
                // int.Parse throws a FormatException if Commons.Public.Shift is not numeric, and
                // this handler does not catch it.
                zdcxreq.shift = int.Parse(Commons.Public.Shift);
                zdcxreq.blids = zdcx_blids;
                // shifts is always an empty list, storecategoryid is always 0 and packageflag is
                // always -1 for this query.
                zdcxreq.shifts = new List<int>();
                zdcxreq.source = this.billSourseType;
                zdcxreq.businesstype = this.businessTypeZdcx;
                zdcxreq.computerip = Commons.Public.LocalIpV4HostIP;
                zdcxreq.storecategoryid = 0;
                zdcxreq.packageflag = -1;
                // The page index goes back to 0 so a new query starts on its first page.
                pageindex_zdcx = 0;
                List<int> ptids = new List<int>();
                // The first child of wp_zdxcpt acts as an "all" box, and when it is checked ptids
                // is sent empty. Otherwise every later box that is checked adds its Tag as an int.
                // For example, [all unchecked, Tag 3 checked, Tag 7 unchecked, Tag 9 checked]
                // gives ptids [3, 9]. If the panel has no children, ptids is never assigned on the
                // request.
                if (wp_zdxcpt.Children.Count > 0)
                {
                    CheckBox dev = wp_zdxcpt.Children[0] as CheckBox;
                    if (dev.IsChecked.Value)
                    {
                        zdcxreq.ptids = ptids;
                    }
                    else
                    {
                        for (int i = 1; i < wp_zdxcpt.Children.Count; i++)
                        {
                            CheckBox chk = wp_zdxcpt.Children[i] as CheckBox;
                            if (chk.IsChecked.Value)
                            {
                                ptids.Add(int.Parse(chk.Tag.ToString()));
                            }
                        }
                        zdcxreq.ptids = ptids;
                    }
                }
                GetBillReport(zdcxreq);
                return;
            }
            else if (queryflag == 2)
            {
                // Daily business report: the scope is today or history, with the privilege keys
                // TodayDailyBusiness and HistoryDailyBusiness.
                if (rb_todayYyrb.IsChecked == false && rb_historyYyrb.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                if (rb_todayYyrb.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("TodayDailyBusiness") && !Authorize("TodayDailyBusiness"))
                        return;
                }
                else if (rb_historyYyrb.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("HistoryDailyBusiness") && !Authorize("HistoryDailyBusiness"))
                        return;
                }

                yyrbreq = new Models.Requests.BusinessDailyRequests();
                yyrbreq.beginTime = lbl_yyrbTimeStart.Content.ToString();
                yyrbreq.endTime = lbl_yyrbTimeEnd.Content.ToString();
                // Today's date replaces the label dates for the today report, whether the
                // privilege is held directly or granted through the Authorize prompt.
                if (rb_todayYyrb.IsChecked.Value)
                {
                    yyrbreq.beginTime = DateTime.Today.ToString("yyyy-MM-dd");
                    yyrbreq.endTime = DateTime.Today.ToString("yyyy-MM-dd");
                }
                yyrbreq.computerip = Commons.Public.LocalIpV4HostIP;
                yyrbreq.searchType = yyrb_type;
                yyrbreq.blidname = yyrb_blidname;
                yyrbreq.businesstype = this.businessTypeYyrb;
                yyrbreq.blids = yyrb_blids;
                yyrbreq.ptname = yyrb_ptname;
                // The first checked radio in wp_yyrbst supplies querymode from its Tag and copies
                // it to the querymode field, and the loop then breaks. If no radio is checked, the
                // request keeps its default querymode.
                foreach (object obje in wp_yyrbst.Children)
                {
                    if (obje is RadioButton)
                    {
                        RadioButton rb = (obje as RadioButton);
                        if (rb.IsChecked.Value)
                        {
                            yyrbreq.querymode = Convert.ToInt32(rb.Tag);
                            querymode = yyrbreq.querymode;
                            break;
                        }
                    }
                }
                // querymode 1 sends yyrbct_stid as ptids and querymode 2 sends yyrb_ptids. Any
                // other mode sends null, so no id filter applies.
                if (yyrbreq.querymode == 1)
                {
                    yyrbreq.ptids = yyrbct_stid;
                }
                else if (yyrbreq.querymode == 2)
                {
                    yyrbreq.ptids = yyrb_ptids;
                }
                else
                    yyrbreq.ptids = null;

                // The cb_shss checkbox becomes a 1/0 flag on IsViewReceiptAmount.
                yyrbreq.IsViewReceiptAmount = cb_shss.IsChecked.Value ? 1 : 0;

                GetBusinessIncome(yyrbreq);
                return;
            }
            else if (queryflag == 3)
            {
                // cpxs_ispractice is set to a localized label before the type check. It therefore
                // changes even when the query stops at the next step.
                if (cb_ispractice.IsChecked.Value)
                {
                    cpxs_ispractice = Application.Current.TryFindResource("str_Mergerpractice").ToString();
                }
                else
                {
                    cpxs_ispractice = Application.Current.TryFindResource("str_Nomergerpractice").ToString();
                }

                if (rb_Yj.IsChecked == false && rb_Wj.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetypetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                // rb_Wj maps to the DodayDishesSaleReport privilege and rb_Yj maps to
                // HistoryDishesSaleReport.
                if (rb_Wj.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("DodayDishesSaleReport") && !Authorize("DodayDishesSaleReport"))
                        return;
                }
                else if (rb_Yj.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("HistoryDishesSaleReport") && !Authorize("HistoryDishesSaleReport"))
                        return;
                }


                // The category-name text and cpxs_rcids are rebuilt from the checked boxes in
                // wp_secondType on each query.
                if (wp_secondType != null)
                {
                    cpxs_dtypenames = "";
                    cpxs_rcids = new List<int>();
                    if (wp_secondType.Children.Count > 0)
                    {
                        foreach (object obj in wp_secondType.Children)
                        {
                            if (obj is CheckBox)
                            {
                                CheckBox rb = (obj as CheckBox);
                                if (rb.IsChecked.Value)
                                {

                                    // The "all" box is recognized only when its content equals the
                                    // localized str_All text and its name is cb_allSecond.
                                    if (rb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && rb.Name == "cb_allSecond")
                                    {
                                        idNes = new List<int>();
                                        cpxs_dtypenames = "";
                                        // The all box's Tag holds comma-separated parent ids, with
                                        // any trailing comma removed first. Each listCaiLei entry
                                        // whose fatherid matches one of those ids adds its rcid.
                                        // For example, Tag "4,6," becomes idNes [4, 6], and every
                                        // category whose parent is 4 or 6 is added.
                                        if (rb.Tag != null && rb.Tag.ToString() != "")
                                        {
                                            string strLbTag = rb.Tag.ToString();
                                            if (strLbTag.EndsWith(","))
                                            {
                                                strLbTag = strLbTag.Remove(strLbTag.Length - 1);
                                            }
                                            string[] idTag = strLbTag.Split(',');
                                            for (int i = 0; i < idTag.Length; i++)
                                            {
                                                string strThisL = idTag[i];
                                                idNes.Add(int.Parse(strThisL.ToString()));
                                            }
                                            foreach (int tagId in idNes)
                                            {
                                                foreach (Models.reportcategory rc in listCaiLei)
                                                {
                                                    if (rc.fatherid == tagId)
                                                    {
                                                        cpxs_rcids.Add(rc.rcid);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Every other checked box appends its content and a comma
                                        // to cpxs_dtypenames, so boxes A and B give "A,B,". Commas
                                        // are stripped from its Tag before parsing, so Tag "12,"
                                        // gives rcid 12.
                                        cpxs_dtypenames += rb.Content.ToString() + ",";
                                        int tag = int.Parse(rb.Tag.ToString().Replace(",", ""));
                                        cpxs_rcids.Add(tag);
                                    }
                                }

                            }
                        }
                    }
                }

                cpxsreq = new Models.Requests.reportsRequests();
                cpxsreq.billtype = cpxs_billtype;
                // Only when cpxs_billtype is 1 does the request get type 3 and the label start and
                // end times. Otherwise these keep their defaults.
                if (cpxs_billtype == 1)
                {
                    cpxsreq.type = 3;
                    cpxsreq.starttime = lbl_cpxsTimeStart.Content.ToString();
                    cpxsreq.endtime = lbl_cpxsTimeEnd.Content.ToString();
                }
                cpxsreq.committype = 1;
                cpxsreq.epno = Commons.Public.LoginNo;
                cpxsreq.shift = int.Parse(Commons.Public.Shift);
                cpxsreq.blids = cpxs_blids;
                cpxsreq.businesstype = this.businessTypeCpxs;
                cpxsreq.cdids = cpxs_cdids;
                cpxsreq.rcids = cpxs_rcids;
                cpxsreq.practiceids = cpxs_practiceid;
                cpxsreq.storecategoryids = cpxs_shopshowid;
                cpxsreq.backremark = "";
                // The dish filter applies only when the box holds both a Tag and text. The Tag is
                // cast to DishesForReport for the number and id, and the typed text is sent as
                // mnemonic only when billtype is 1.
                if (txt_cpxsDishes.Tag != null && txt_cpxsDishes.Text != "")
                {
                    cpxsreq.dishesno = (txt_cpxsDishes.Tag as PelvaVia.Catering.Models.Returns.DishesForReport).dishesno;
                    cpxsreq.dishesid = (txt_cpxsDishes.Tag as PelvaVia.Catering.Models.Returns.DishesForReport).dishesid;
                    if (cpxs_billtype == 1)
                    {
                        cpxsreq.mnemonic = txt_cpxsDishes.Text;
                    }
                }
                if (cb_ispractice.IsChecked.Value)
                {
                    // The chained assignment keeps the request flag and the ispractice field
                    // equal, so both hold 1 or 0.
                    cpxsreq.ispractice = ispractice = 1;
                }
                else
                {
                    cpxsreq.ispractice = ispractice = 0;
                }

                if (cb_isrecommend.IsChecked.Value)
                {
                    cpxsreq.isrecommend = isrecommend = 1;
                }
                else
                {
                    cpxsreq.isrecommend = isrecommend = 0;
                }

                // When neither package radio is checked, the request keeps its default
                // ispackageflag and the field keeps its last value.
                if (rb_ispackageflag.IsChecked.Value)
                {
                    cpxsreq.ispackageflag = 1;
                    ispackageflag = 1;
                }
                else if (rb_ispackageflagDet.IsChecked.Value)
                {
                    cpxsreq.ispackageflag = 0;
                    ispackageflag = 0;
                }

                // The mapping here is rb_isToppingflag to 0 and rb_isToppingflagDet to 1, and
                // isToppingflag mirrors the value sent.
                if (rb_isToppingflag.IsChecked.Value)
                {
                    cpxsreq.istopping = 0;
                    isToppingflag = 0;
                }
                else if (rb_isToppingflagDet.IsChecked.Value)
                {
                    cpxsreq.istopping = 1;
                    isToppingflag = 1;
                }

                // Same radio scan as the daily report. querymode 1 sends cpxsct_stid as shifts,
                // querymode 2 sends cpxs_shifts, and any other mode sends null.
                foreach (object obje in wp_cpxsst.Children)
                {
                    if (obje is RadioButton)
                    {
                        RadioButton rb = (obje as RadioButton);
                        if (rb.IsChecked.Value)
                        {
                            cpxsreq.querymode = Convert.ToInt32(rb.Tag);
                            querymode = cpxsreq.querymode;
                            break;
                        }
                    }
                }
                if (cpxsreq.querymode == 1)//堂次
                {
                    cpxsreq.shifts = cpxsct_stid;
                }
                else if (cpxsreq.querymode == 2)//班次
                {
                    cpxsreq.shifts = cpxs_shifts;
                }
                else
                    cpxsreq.shifts = null;
                GetSaleReport(cpxsreq);
            }
            else if (queryflag == 4)
            {
                // lbl_tjmx is made visible before validation, so it stays shown even when the
                // query stops at a check below.
                lbl_tjmx.Visibility = Visibility.Visible;

                if (rb_todayTcmx.IsChecked == false && rb_historyTcmx.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                if (rb_todayTcmx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("DodayReturnDishesReport") && !Authorize("DodayReturnDishesReport"))
                        return;
                }
                else if (rb_historyTcmx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("HistoryReturnDishesReport") && !Authorize("HistoryReturnDishesReport"))
                        return;
                }

                // Return-dish details use committype 1, dnid -1 and isweight 2, and the time range
                // comes from the tctj labels. tcmx_shifts, tcmx_type and tcmx_billtype come from
                // the filter pickers.
                tcmxreq = new Models.Requests.reportsDetailsRequests();
                tcmxreq.committype = 1;
                tcmxreq.dnid = -1;
                tcmxreq.starttime = lbl_tctjTimeStart.Content.ToString();
                tcmxreq.endtime = lbl_tctjTimeEnd.Content.ToString();
                tcmxreq.shifts = tcmx_shifts;
                tcmxreq.type = tcmx_type;
                tcmxreq.billtype = tcmx_billtype;
                tcmxreq.isweight = 2;//退菜默认类型
                if (txt_tcmxDishes.Tag != null && txt_tcmxDishes.Text != "")
                {
                    tcmxreq.dishesno = (txt_tcmxDishes.Tag as PelvaVia.Catering.Models.Returns.DishesForReport).dishesno;
                    tcmxreq.dishesid = (txt_tcmxDishes.Tag as PelvaVia.Catering.Models.Returns.DishesForReport).dishesid;
                    tcmxreq.dishesname = txt_tcmxDishes.Text;

                    // The chosen dish number and id are also kept in tcdish and tcdishid. They are
                    // set only when a dish is selected, so otherwise they keep earlier values.
                    tcdish = tcmxreq.dishesno;
                    tcdishid = tcmxreq.dishesid;
                }

                // The topping radios map as in the sale report: rbTC_isToppingflag sends 0 and the
                // Det radio sends 1, and checkIstopping mirrors the value sent.
                if (rbTC_isToppingflag.IsChecked.Value)
                {
                    tcmxreq.istopping = checkIstopping = 0;
                }
                else if (rbTC_isToppingflagDet.IsChecked.Value)
                {
                    tcmxreq.istopping = checkIstopping = 1;
                }
                tcmxreq.epno = tcmx_epnos;
                tcmxreq.backremark = tcmx_backRemarks;
                tcmxreq.printerepno = Commons.Public.LoginNo;
                tcmxreq.computerip = Commons.Public.LocalIpV4HostIP;
                // The second argument is 2 here and 3 in the queryflag 5 branch. Both branches
                // share GetBackAndGiveDetails.
                GetBackAndGiveDetails(tcmxreq, 2);
            }
            else if (queryflag == 5)
            {
                lbl_tjmx.Visibility = Visibility.Visible;

                if (rb_todayZcmx.IsChecked == false && rb_historyZcmx.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                if (rb_todayZcmx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("DodayGiveDishesReport") && !Authorize("DodayGiveDishesReport"))
                        return;
                }
                else if (rb_historyZcmx.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("HistoryGiveDishesReport") && !Authorize("HistoryGiveDishesReport"))
                        return;
                }

                // Give-dish details differ from return details: committype is 2, istopping is
                // always 1 and no shifts are sent.
                zcmxreq = new Models.Requests.reportsDetailsRequests();
                zcmxreq.committype = 2;
                zcmxreq.dnid = -1;
                zcmxreq.starttime = lbl_zctjTimeStart.Content.ToString();
                zcmxreq.endtime = lbl_zctjTimeEnd.Content.ToString();
                zcmxreq.type = zcmx_type;
                zcmxreq.billtype = zcmx_billtype;
                zcmxreq.isweight = 2;//赠菜默认类型
                zcmxreq.istopping = 1;
                if (txt_zcmxDishes.Tag != null && txt_zcmxDishes.Text != "")
                {
                    zcmxreq.dishesno = (txt_zcmxDishes.Tag as PelvaVia.Catering.Models.Returns.DishesForReport).dishesno;
                    zcmxreq.dishesid = (txt_zcmxDishes.Tag as PelvaVia.Catering.Models.Returns.DishesForReport).dishesid;

                    zcdish = zcmxreq.dishesno;
                    zcdishid = zcmxreq.dishesid;
                }
                // dishesname is set outside the Tag check, so text typed without choosing a dish
                // is still sent while dishesno and dishesid stay unset.
                zcmxreq.dishesname = txt_zcmxDishes.Text;
                zcmxreq.epno = zcmx_epnos;
                zcmxreq.backremark = zcmx_giveRemarks;
                zcmxreq.printerepno = Commons.Public.LoginNo;
                zcmxreq.computerip = Commons.Public.LocalIpV4HostIP;
                GetBackAndGiveDetails(zcmxreq, 3);
            }
            else if (queryflag == 8)
            {
                if (rb_todayRecord.IsChecked == false && rb_AllRecord.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                if (rb_todayRecord.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("TodayMemberRecord") && !Authorize("TodayMemberRecord"))
                        return;
                }
                else if (rb_AllRecord.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("AllMemberRecord") && !Authorize("AllMemberRecord"))
                        return;
                }

                // In the member recharge query, epnoList always has exactly one entry, hycz_epnos,
                // even when that string is empty or null.
                reporthycz = new Models.Requests.reportMemberCityPaymentRequest();
                reporthycz.queryScope = queryScope;
                reporthycz.chgshift = int.Parse(Commons.Public.Shift);
                reporthycz.startdate = lbl_hyczTimeStart.Content.ToString();
                reporthycz.enddate = lbl_hyczTimeEnd.Content.ToString();
                reporthycz.rechargetype = this.rechargetype;
                List<string> epnoList = new List<string>();
                epnoList.Add(hycz_epnos);
                reporthycz.epnoList = epnoList;
                // Whitespace-only text sends an empty memberno. Otherwise the original untrimmed
                // text is sent.
                if (txthycz_cardno.Text.ToString().Trim() != "")
                {
                    reporthycz.memberno = txthycz_cardno.Text;
                }
                else
                    reporthycz.memberno = "";


                reporthycz.epno = Commons.Public.LoginNo;
                reporthycz.pmids = hycz_pmids;
                // The recharge page index is reset so results start at the first page.
                pageindex_hycz = 0;
                GetMemberCityPament(reporthycz);
            }
            else if (queryflag == 9)
            {
                if (rb_todayChange.IsChecked == false && rb_AllChange.IsChecked == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                if (rb_todayChange.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("TodayGradeChange") && !Authorize("TodayGradeChange"))
                        return;
                }
                else if (rb_AllChange.IsChecked.Value)
                {
                    if (!APICommons.ValidatePrivilege("AllGradeChange") && !Authorize("AllGradeChange"))
                        return;
                }

                // The level-change query has the same shape as the recharge query, without
                // rechargetype and without a page reset.
                reportdjbg = new Models.Requests.reportMemberShipLevelChgRequest();
                reportdjbg.queryScope = queryScope;
                reportdjbg.chgshift = int.Parse(Commons.Public.Shift);
                reportdjbg.startdate = lbl_djbgTimeStart.Content.ToString();
                reportdjbg.enddate = lbl_djbgTimeEnd.Content.ToString();
                List<string> epnoList = new List<string>();
                epnoList.Add(djbg_epnos);
                reportdjbg.epnoList = epnoList;
                if (txtdjbg_cardno.Text.ToString().Trim() != "")
                {
                    reportdjbg.memberno = txtdjbg_cardno.Text;
                }
                else
                    reportdjbg.memberno = "";

                reportdjbg.epno = Commons.Public.LoginNo;
                reportdjbg.pmids = djbg_pmids;
                GetMemberLvChg(reportdjbg);
            }
            else if (queryflag == 10)
            {
                // In the print-log query, the first checked radio in each panel gives a guid from
                // its Tag and a display name. If none is checked, pdguid or pibguid is not set,
                // and pname or dtname keeps its previous value.
                rplr = new Models.Requests.ReportPrintLogRequest();
                if (wp_dyrzPrint.Children.Count > 0)
                {
                    foreach (object obj in wp_dyrzPrint.Children)
                    {
                        if (obj is RadioButton)
                        {
                            RadioButton rb = (obj as RadioButton);
                            if (rb.IsChecked.Value)
                            {
                                rplr.pdguid = rb.Tag.ToString();
                                pname = rb.Content.ToString();
                                break;
                            }
                        }
                    }
                }
                if (wp_dyrzDocumentType.Children.Count > 0)
                {
                    foreach (object obj in wp_dyrzDocumentType.Children)
                    {
                        if (obj is RadioButton)
                        {
                            RadioButton rb = (obj as RadioButton);
                            if (rb.IsChecked.Value)
                            {
                                rplr.pibguid = rb.Tag.ToString();
                                dtname = rb.Content.ToString();
                                break;
                            }
                        }
                    }
                }

                // The time window is validated before the privilege check, so a bad window stops
                // the query before any Authorize prompt appears.
                if (GetSearchTime(rplr) == false)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_SearchTime").ToString()).show();
                    return;
                }

                if (!APICommons.ValidatePrivilege("printLogQuery") && !Authorize("printLogQuery"))
                    return;
                GetPrintLogReport(rplr, pname, dtname);
            }
            else if (queryflag == 12)
            {
                // The date labels are parsed with DateTime.Parse, and a start date later than the
                // end date opens a modal reminder.
                if (DateTime.Parse(cpsdxs_timeStart.Content.ToString()) > DateTime.Parse(cpsdxs_timeEnd.Content.ToString()))
                {
                    PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder reminder = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(
                        Application.Current.FindResource("str_lbl_qureyDate").ToString() +
                        Application.Current.FindResource("str_Starttimecannotbelaterthanendtime").ToString(), 2);
                    reminder.ShowDialog();
                    return;
                }
                else
                {
                    // The hour is the text before the first ':' of the selected value, so "08:00"
                    // gives 8.
                    int startTime = int.Parse(cpsdxs_hourStart.SelectedValue.ToString().Split(':')[0]);
                    int endTime = int.Parse(cpsdxs_hourEnd.SelectedValue.ToString().Split(':')[0]);

                    // A start hour after the end hour is rejected unless the end hour is 0. For
                    // example, start 22 with end 00:00 passes, while start 22 with end 06:00 is
                    // refused.
                    if (startTime > endTime && endTime != 0)
                    {
                        PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder reminder = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(
                        Application.Current.FindResource("reportMain_2").ToString() +
                        Application.Current.FindResource("str_Starttimecannotbelaterthanendtime").ToString(), 2);
                        reminder.ShowDialog();
                        return;
                    }
                    if (!APICommons.ValidatePrivilege("DishesTimeSaleReport") && !Authorize("DishesTimeSaleReport"))
                        return;
                    // The dishes-by-time report opens only after both checks pass and the
                    // DishesTimeSaleReport privilege is held or authorized.
                    OpenCpsdxsbb();
                }
            }
        }
        /// <summary>
        /// 获取查询时间段
        /// </summary>
        /// <param name="rplReq"></param>
        /// <returns></returns>
        private bool GetSearchTime(Models.Requests.ReportPrintLogRequest rplReq)
        {
            string startTime = "";			//查询开始时间
            string endTime = "";			//查询结束时间

            StringBuilder stringBuilder = new StringBuilder();
            // Each bound is built as today's yyyy-MM-dd, a space, the hour and minute fields and
            // ":00". For example, startHour 9 and startMinute 30 give "<today> 9:30:00".
            stringBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd") + " ");
            stringBuilder.Append(startHour);
            stringBuilder.Append(':');
            stringBuilder.Append(startMinute);
            stringBuilder.Append(":00");
            startTime = stringBuilder.ToString();

            // The builder is cleared and reused for the end bound, which also falls on today's
            // date, so the window cannot span midnight.
            stringBuilder.Clear();
            stringBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd") + " ");
            stringBuilder.Append(endHour);
            stringBuilder.Append(':');
            stringBuilder.Append(endMinute);
            stringBuilder.Append(":00");
            endTime = stringBuilder.ToString();

            // A start later than the end returns false and leaves the request untouched. Equal
            // times pass.
            if (Convert.ToDateTime(startTime) > Convert.ToDateTime(endTime))
                return false;

            // The times are written only after the order check, so a caller that gets false finds
            // no new times on the request.
            rplReq.starttime = startTime;
            rplReq.endtime = endTime;


            return true;
        }

        private void PrintBillReport(Models.Requests.billReportsRequests requests)
        {
            try
            {
                //执行打印
                string returnMsg = "";
                string returnCode = "";
                ApiModel baseResult = null;
                // committype 1, set by the already-billed and history branches, prints through
                // reportService.Print with reportType 1. fileOSSUrl comes from the first printList
                // tuple whose Item1 is 1, or null when there is none. committype 2, the not-billed
                // case, uses GetPrintBillReport instead.
                if (requests.committype == 1)
                {
                    baseResult = reportService.Print(new Omp_Print_Report_RequestModel()
                    {
                        reportType = 1,
                        computerIp = Commons.Public.LocalIpV4HostIP,
                        fileOSSUrl = printList.Where(s => s.Item1 == 1).FirstOrDefault()?.Item2,
                        reportQuery = requests
                    }, true);
                }
                else
                {
                    baseResult = reportService.GetPrintBillReport(requests, true);
                }
                // A null result leaves returnCode empty. Because that is not "0", the dialog below
                // appears with an empty message.
                if (baseResult != null)
                {
                    returnMsg = baseResult.msg;
                    returnCode = baseResult.code;
                }
                // Only code "0" counts as success and shows a toast. Any other code opens a modal
                // MsgBox owned by this window with the returned message.
                if (returnCode != "0")
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), returnMsg,
                                                        MsgBoxButton.OK, 0)
                    { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }
                else
                {
                    this.ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with their message and stack trace, and the user sees a
                // retry toast. The exception is not rethrown.
                WriteLog(Application.Current.TryFindResource("str_Billingqueryprintfailed").ToString() + ex.Message + ex.StackTrace);
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
                return;
            }
        }

        #endregion
    }
}
