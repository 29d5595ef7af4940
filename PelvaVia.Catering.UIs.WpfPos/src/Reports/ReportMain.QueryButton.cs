/*
 * Runs the report window's query button: the window field queryflag picks which report page is
 * active, and each branch checks that page's radio selections and a privilege, then builds a
 * request from the page's controls and window fields and passes it to that page's loader. Each
 * built request is kept in a window field (zdcxreq, yyrbreq, cpxsreq, tcmxreq and others), and
 * some chosen options are also copied into fields such as querymode, ispractice, isToppingflag and
 * tcdish so other window code can read them later. GetSearchTime fills the print-log time range
 * from the window's hour and minute fields. GetBillReport runs the bill query on a worker task
 * while a wait page is shown, then handles the result on the UI thread.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using Newtonsoft.Json;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        #region 查询按钮的点击事件
        /// <summary>
        /// Handles every report page through one handler, branching on queryflag (1 bills, 2 daily
        /// business, 3 dish sales, 4 returned dishes, 5 given dishes, 8 member consumption, 9
        /// member grade change, 10 print log, 12 recent-day sales); any other value does nothing.
        /// </summary>
        private void Lbl_Query_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets code call this handler directly with a null event argument, not
            // only from a click.
            if (e != null)
            {
                e.Handled = true;
            }
            // Runs before any checks, so it happens even when the query is then rejected.
            CloseKeyboards();

            //账单查询
            if (queryflag == 1)
            {
                // With no bill type chosen the query stops here, and zdcxreq keeps the request
                // from the previous query.
                if (rb_alreadyBill_zdcx.IsChecked == false
                    && rb_history_zdcx.IsChecked == false
                    && rb_notBill_zdcx.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthebilltypetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }
                // Privilege pattern used on every page: Authorize is only called when
                // ValidatePrivilege fails, and the query is dropped only when both return false.
                if (this.rb_notBill_zdcx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("NOBill") && !Authorize("NOBill")) return;
                }
                else if (this.rb_alreadyBill_zdcx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("DutyAlreadyBill") && !Authorize("DutyAlreadyBill")) return;
                }
                else if (this.rb_history_zdcx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("AlreadyBill") && !Authorize("AlreadyBill")) return;
                }
                // A fresh request on each click stops filters from an earlier query from carrying
                // over.
                zdcxreq = new billReportsRequests();

                // Bill type mapping: not billed gives committype 2, type 0 and an empty pmids
                // list; already billed gives committype 1, type 1 and zdcx_pmids; history gives
                // committype 1, type 3, zdcx_pmids and the start and end times. Only history sends
                // a time range.
                if (rb_notBill_zdcx.IsChecked == true)
                {
                    zdcx_commottype = 2;
                    zdcx_type = 0;
                    zdcxreq.pmids = new List<int>();
                }
                else if (rb_alreadyBill_zdcx.IsChecked == true)
                {
                    zdcx_commottype = 1;
                    zdcx_type = 1;
                    zdcxreq.pmids = zdcx_pmids;
                }
                else if (rb_history_zdcx.IsChecked == true)
                {
                    zdcx_commottype = 1;
                    zdcx_type = 3;
                    zdcxreq.starttime = lbl_zdcxTimeStart.Content.ToString();
                    zdcxreq.endtime = lbl_zdcxTimeEnd.Content.ToString();
                    zdcxreq.pmids = zdcx_pmids;
                }
                zdcxreq.billno = txt_billno.Text.ToString(); //账单号
                zdcxreq.memberno = txt_vipno.Text.ToString(); //会员卡号
                zdcxreq.tableno = txt_tableno.Text.ToString(); //桌台号
                zdcxreq.epno = Public.LoginNo; //员工编号
                zdcxreq.committype = zdcx_commottype; //提交类型：1已提交，2未提交
                zdcxreq.type = zdcx_type; //查询类型 0未结账单 1班次账单 2所有在厅账单 3历史账单
                // Int32.Parse throws if Public.Shift is not a whole number, and this handler does
                // not catch it.
                zdcxreq.shift = Int32.Parse(Public.Shift); //班次
                zdcxreq.blids = zdcx_blids;
                zdcxreq.shifts = new List<int>();
                zdcxreq.source = billSourseType; //来源1点菜(默认) 2游客模式
                zdcxreq.businesstype = businessTypeZdcx;//0堂食 1外卖 2外带 空查全部
                zdcxreq.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;

                //新版餐厅里面默认已改为门店（原为全部,0为全部,1对应堂食,2对应外卖）
                zdcxreq.storecategoryid = 0;

                //账单查询的标识 0单品 1套餐 2混合 -1全部
                zdcxreq.packageflag = -1; //套餐标识符

                //最开始的页码
                pageindex_zdcx = 0;

                // The first child of wp_zdxcpt is treated as the "all" box: when it is checked an
                // empty ptids list is sent. Otherwise the Tag ids of the checked boxes after it
                // are collected. If the panel has no children, ptids is never set.
                List<int> idsis = new List<int>();
                if (wp_zdxcpt.Children.Count > 0)
                {
                    CheckBox zdcxpt = wp_zdxcpt.Children[0] as CheckBox;
                    if (zdcxpt.IsChecked == true)
                    {
                        zdcxreq.ptids = idsis;
                    }
                    else
                    {
                        for (int i = 1; i < wp_zdxcpt.Children.Count; i++)
                        {
                            CheckBox zdcxypt = wp_zdxcpt.Children[i] as CheckBox;
                            if (zdcxypt.IsChecked == true)
                            {
                                // Example: children [all unchecked, box Tag "3" checked, box Tag
                                // "5" unchecked] give ptids [3]. Each Tag must parse as an int.
                                idsis.Add(int.Parse(zdcxypt.Tag.ToString()));
                            }
                        }
                        zdcxreq.ptids = idsis;
                    }
                }
                // The row count that GetBillReport returns is not used here.
                GetBillReport(zdcxreq);
            }
            //营业日报
            else if (queryflag == 2)
            {
                if (rb_todayYyrb.IsChecked == false
                    && rb_historyYyrb.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }
                if (this.rb_todayYyrb.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("TodayDailyBusiness") && !Authorize("TodayDailyBusiness")) return;
                }
                else if (this.rb_historyYyrb.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("HistoryDailyBusiness") && !Authorize("HistoryDailyBusiness")) return;
                }
                // The times read from the labels are only kept for a historical query.
                yyrbreq = new BusinessDailyRequests();
                yyrbreq.beginTime = lbl_yyrbTimeStart.Content.ToString();
                yyrbreq.endTime = lbl_yyrbTimeEnd.Content.ToString();

                //根据业务类型来判断是今天还是历史
                if (rb_todayYyrb.IsChecked == true)
                {
                    // For today both ends are set to today's date in yyyy-MM-dd form, so the
                    // report covers a single day whatever the labels show.
                    yyrbreq.beginTime = DateTime.Today.ToString("yyyy-MM-dd");
                    yyrbreq.endTime = DateTime.Today.ToString("yyyy-MM-dd");
                }
                yyrbreq.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;
                yyrbreq.searchType = yyrb_type; //界面类型
                yyrbreq.blidname = yyrb_blidname; //门店名称
                yyrbreq.businesstype = businessTypeYyrb;//0堂食 1外卖 2外带 空查全部
                yyrbreq.blids = yyrb_blids;//门店id

                yyrbreq.ptname = yyrb_ptname;//餐型名字
                // The first checked RadioButton in wp_yyrbst supplies querymode from its Tag, and
                // the value is also copied to the window field querymode. If none is checked, the
                // request keeps its starting querymode.
                foreach (var item in wp_yyrbst.Children)
                {
                    if (item is RadioButton)
                    {
                        RadioButton rbs = item as RadioButton;
                        if (rbs.IsChecked == true)
                        {
                            yyrbreq.querymode = Convert.ToInt32(rbs.Tag);
                            querymode = yyrbreq.querymode;
                            break;
                        }
                    }
                }
                // querymode 1 sends yyrbct_stid as ptids and 2 sends yyrb_ptids. Any other mode
                // sends null.
                if (yyrbreq.querymode == 1)
                {
                    yyrbreq.ptids = yyrbct_stid;
                }
                else if (yyrbreq.querymode == 2)
                {
                    yyrbreq.ptids = yyrb_ptids;
                }
                else
                {
                    yyrbreq.ptids = null;
                }
                GetBusinessIncome(yyrbreq);
            }
            //菜品销售
            else if (queryflag == 3)
            {
                // Stores the localized merge or no-merge text that matches the practice checkbox.
                if (cb_ispractice.IsChecked == true)
                {
                    cpxs_ispractice = Application.Current.TryFindResource("str_Mergerpractice").ToString();
                }
                else
                {
                    cpxs_ispractice = Application.Current.TryFindResource("str_Nomergerpractice").ToString();
                }
                if (rb_Yj.IsChecked == false
                    && rb_Wj.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetypetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }
                // rb_Wj is checked against the today dish-sales privilege and rb_Yj against the
                // history one.
                if (this.rb_Wj.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("DodayDishesSaleReport") && !Authorize("DodayDishesSaleReport")) return;
                }
                else if (this.rb_Yj.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("HistoryDishesSaleReport") && !Authorize("HistoryDishesSaleReport")) return;
                }
                // Category filters are rebuilt from scratch on each query from the checked boxes
                // in wp_secondType.
                if (wp_secondType != null)
                {
                    cpxs_dtypenames = "";
                    cpxs_rcids = new List<int>();
                    if (wp_secondType.Children.Count > 0)
                    {
                        foreach (var item in wp_secondType.Children)
                        {
                            if (item is CheckBox)
                            {
                                CheckBox rbs = item as CheckBox;
                                if (rbs.IsChecked == true)
                                {
                                    // The "all" box is recognised by both its localized content
                                    // and its name cb_allSecond. Other checked boxes add their own
                                    // category.
                                    if (rbs.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && rbs.Name == "cb_allSecond")
                                    {
                                        // idNes is a window field, so this reset also clears the
                                        // parent ids left by the last query.
                                        idNes = new List<int>();
                                        // This clears names collected from boxes earlier in the
                                        // loop, but their rcids stay in cpxs_rcids.
                                        cpxs_dtypenames = "";
                                        if (rbs.Tag.ToString() != "")
                                        {
                                            // Tag holds comma-separated parent ids, sometimes with
                                            // a trailing comma. Example: "4,7," trims to "4,7" and
                                            // gives idNes [4,7]; then every listCaiLei entry whose
                                            // fatherid is 4 or 7 adds its rcid.
                                            string ids = rbs.Tag.ToString();
                                            if (ids.EndsWith(","))
                                            {
                                                ids = ids.Remove(ids.Length - 1);
                                            }
                                            string[] id = ids.Split(',');
                                            for (int i = 0; i < id.Length; i++)
                                            {
                                                string item1 = id[i];
                                                idNes.Add(Int32.Parse(item1.ToString()));
                                            }

                                            foreach (int ids1 in idNes)
                                            {
                                                foreach (reportcategory cat in listCaiLei)
                                                {
                                                    if (cat.fatherid == ids1)
                                                    {
                                                        cpxs_rcids.Add(cat.rcid);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Each single category adds its name plus a comma to
                                        // cpxs_dtypenames.
                                        cpxs_dtypenames += rbs.Content.ToString() + ",";
                                        // All commas are removed before parsing, so Tag "12,"
                                        // gives 12. Tag must hold one id, because "1,2" would
                                        // parse as 12.
                                        int rcid = Int32.Parse(rbs.Tag.ToString().Replace(",", ""));
                                        cpxs_rcids.Add(rcid);
                                    }
                                }
                            }
                        }
                    }
                }

                cpxsreq = new reportsRequests();
                cpxsreq.billtype = cpxs_billtype; //账单类型  1已结账单,2未结账单
                // Only billtype 1 sets type 3 and the time range. For other bill types, type and
                // both times keep the request's starting values.
                if (cpxs_billtype == 1)
                {
                    cpxsreq.type = 3; //菜品查询类型 1未结账单 2在经账单 3已结账单 4班次账单
                    cpxsreq.starttime = lbl_cpxsTimeStart.Content.ToString();
                    cpxsreq.endtime = lbl_cpxsTimeEnd.Content.ToString();
                }
                cpxsreq.committype = 1; //提交类型：1已提交，2未提交
                cpxsreq.epno = Public.LoginNo;
                cpxsreq.shift = Int32.Parse(Public.Shift);
                cpxsreq.blids = cpxs_blids;
                cpxsreq.businesstype = businessTypeCpxs;//0堂食 1外卖 2外带 空查全部
                cpxsreq.cdids = cpxs_cdids;
                cpxsreq.rcids = cpxs_rcids;
                cpxsreq.practiceids = cpxs_practiceid; //作法编号，用逗号连接（22,11）
                cpxsreq.storecategoryids = cpxs_shopshowid;//营业点,1堂食，2外卖，传2代表查询外卖的数据，若查全部就传空
                cpxsreq.backremark = "";
                // The dish filter applies only when a dish object is stored in Tag and the text
                // box is not empty. Tag must hold a DishesForReport.
                if (txt_cpxsDishes.Tag != null && txt_cpxsDishes.Text != "")
                {
                    cpxsreq.dishesno = (txt_cpxsDishes.Tag as DishesForReport).dishesno;
                    cpxsreq.dishesid = (txt_cpxsDishes.Tag as DishesForReport).dishesid;
                }
                // The chained assignment writes the same 0 or 1 to the request and to the
                // ispractice field.
                if (cb_ispractice.IsChecked == true)
                {
                    cpxsreq.ispractice = ispractice = 1;
                }
                else
                {
                    cpxsreq.ispractice = ispractice = 0;
                }
                if (cb_isrecommend.IsChecked == true)
                {
                    cpxsreq.isrecommend = isrecommend = 1;
                }
                else
                {
                    cpxsreq.isrecommend = isrecommend = 0;
                }
                // If neither package radio is checked, ispackageflag is not set on the request and
                // the field keeps its previous value.
                if (rb_ispackageflag.IsChecked == true)
                {
                    cpxsreq.ispackageflag = 1;
                    ispackageflag = 1;
                }
                else if (rb_ispackageflagDet.IsChecked == true)
                {
                    cpxsreq.ispackageflag = 0;
                    ispackageflag = 0;
                }
                //新增 是否加料
                if (rb_isToppingflag.IsChecked == true)
                {
                    // The plain topping radio maps to 0 and the "Det" radio maps to 1. If neither
                    // is checked, istopping is left unset.
                    cpxsreq.istopping = 0;
                    isToppingflag = 0;
                }
                else if (rb_isToppingflagDet.IsChecked == true)
                {
                    cpxsreq.istopping = 1;
                    isToppingflag = 1; //为了打印使用
                }
                //遍历查询类型
                foreach (var item in wp_cpxsst.Children)
                {
                    // Same querymode selection as the daily report, reading the Tags of the radios
                    // in wp_cpxsst.
                    if (item is RadioButton)
                    {
                        RadioButton rbs = item as RadioButton;
                        if (rbs.IsChecked == true)
                        {
                            cpxsreq.querymode = Convert.ToInt32(rbs.Tag);
                            querymode = cpxsreq.querymode;
                            break;
                        }
                    }
                }
                //自选班次
                if (cpxsreq.querymode == 1)
                {
                    // Mode 1 sends cpxsct_stid as shifts and mode 2 sends cpxs_shifts. Any other
                    // mode sends null.
                    cpxsreq.shifts = cpxsct_stid;
                }//指定班次
                else if (cpxsreq.querymode == 2)
                {
                    cpxsreq.shifts = cpxs_shifts;
                }
                else
                {
                    cpxsreq.shifts = null;
                }

                //添加选中的收银员
                List<int> userids = new List<int>();
                // The foreach casts every child to CheckBox, so a non-CheckBox child throws. The
                // box whose Tag is "-1" is skipped, and each other checked box must hold a
                // GetCanOpenShiftResponseModel whose epId is collected.
                foreach (CheckBox cb in wp_cpxs_user.Children)
                {
                    if (cb.IsChecked == true && cb.Tag.ToString() != "-1")
                    {
                        userids.Add((cb.Tag as PelvaVia.Catering.Models.User.GetCanOpenShiftResponseModel).epId);
                    }
                }
                cpxsreq.epIds = userids;

                //如果班次为全部同时也勾选了具体班次。则传具体班次的时候就要包含全部
                List<int> chooseshift = new List<int>();
                // Shift numbers come from the checkbox Content text, not from the Tag. Example:
                // checked boxes "-1" (all), "1" and "3" give openShifts [1,3].
                foreach (CheckBox cb in wp_cpxs_shift.Children)
                {
                    if (cb.IsChecked == true && cb.Tag.ToString() != "-1")
                    {
                        chooseshift.Add(Int32.Parse(cb.Content.ToString()));
                    }
                }
                cpxsreq.openShifts = chooseshift;

                GetSaleReport(cpxsreq);
            }
            //退菜明细表
            else if (queryflag == 4)
            {
                if (rb_todayTcmx.IsChecked == false
                    && rb_historyTcmx.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                // Today and history return reports each need their own privilege.
                if (this.rb_todayTcmx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("DodayReturnDishesReport") && !Authorize("DodayReturnDishesReport")) return;
                }
                else if (this.rb_historyTcmx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("HistoryReturnDishesReport") && !Authorize("HistoryReturnDishesReport")) return;
                }
                // A returned-dish query sends committype 1, the shifts in tcmx_shifts, and its own
                // type and bill status taken from window fields.
                tcmxreq = new reportsDetailsRequests();
                tcmxreq.committype = 1; //已结记录
                tcmxreq.dnid = -1; //新增的参数--单品和作法的区别,默认传-1,必填参数，不传报错
                tcmxreq.starttime = lbl_tctjTimeStart.Content.ToString();
                tcmxreq.endtime = lbl_tctjTimeEnd.Content.ToString();
                tcmxreq.shifts = tcmx_shifts;
                tcmxreq.type = tcmx_type;
                tcmxreq.billtype = tcmx_billtype;//账单状态 1已结 2未结 0所有
                tcmxreq.isweight = 2; //会导致这个报表加上cn.IsWeight=0 限制。传递2的话不加限制，显示所有菜
                if (txt_tcmxDishes.Tag != null && txt_tcmxDishes.Text != "")
                {
                    tcmxreq.dishesno = (txt_tcmxDishes.Tag as DishesForReport).dishesno;
                    tcmxreq.dishesid = (txt_tcmxDishes.Tag as DishesForReport).dishesid;

                    // tcdish and tcdishid change only when a dish is chosen, so otherwise they
                    // keep the previous query's values.
                    tcdish = tcmxreq.dishesno;
                    tcdishid = tcmxreq.dishesid;
                }
                // Same topping mapping as the sales page. The value is also kept in
                // checkIstopping.
                if (rbTC_isToppingflag.IsChecked == true)
                {
                    tcmxreq.istopping = checkIstopping = 0;
                }
                else if (rbTC_isToppingflagDet.IsChecked == true)
                {
                    tcmxreq.istopping = checkIstopping = 1;
                }

                tcmxreq.epno = tcmx_epnos;
                tcmxreq.backremark = tcmx_backRemarks;
                tcmxreq.printerepno = Public.LoginNo; //打印人的编号
                tcmxreq.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;

                // The second argument tells GetBackAndGiveDetails which report this is: 2 for
                // returned dishes, 3 for given dishes.
                GetBackAndGiveDetails(tcmxreq, 2);
            }
            //赠菜明细表
            else if (queryflag == 5)
            {
                if (rb_todayZcmx.IsChecked == false
                    && rb_historyZcmx.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }

                if (this.rb_todayZcmx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("DodayGiveDishesReport") && !Authorize("DodayGiveDishesReport")) return;
                }
                else if (this.rb_historyZcmx.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("HistoryGiveDishesReport") && !Authorize("HistoryGiveDishesReport")) return;
                }
                // Unlike the returned-dish request, this sends committype 2 and sets no shifts.
                zcmxreq = new reportsDetailsRequests();
                zcmxreq.committype = 2; //未结记录
                zcmxreq.dnid = -1; //新增的参数--单品和作法的区别,默认传-1,必填参数，不传报错
                zcmxreq.starttime = lbl_zctjTimeStart.Content.ToString();
                zcmxreq.endtime = lbl_zctjTimeEnd.Content.ToString();
                zcmxreq.type = zcmx_type;
                zcmxreq.billtype = zcmx_billtype;//账单状态 1已结 2未结 0所有
                zcmxreq.isweight = 2; //会导致这个报表加上cn.IsWeight=0 限制。传递2的话不加限制，显示所有菜

                //ExtendToppingFlag 写死-为1 只查询是加料的数据
                zcmxreq.istopping = 1;

                // zcdish and zcdishid follow the same rule as the returned-dish fields: they are
                // only replaced when a dish is chosen.
                if (txt_zcmxDishes.Tag != null && txt_zcmxDishes.Text != "")
                {
                    zcmxreq.dishesno = (txt_zcmxDishes.Tag as DishesForReport).dishesno;
                    zcmxreq.dishesid = (txt_zcmxDishes.Tag as DishesForReport).dishesid;

                    zcdish = zcmxreq.dishesno;
                    zcdishid = zcmxreq.dishesid;
                }

                zcmxreq.epno = zcmx_epnos;
                zcmxreq.backremark = zcmx_giveRemarks;
                zcmxreq.printerepno = Public.LoginNo; //打印人的编号
                zcmxreq.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;

                // Uses the same loader as the returned-dish report, with report type 3.
                GetBackAndGiveDetails(zcmxreq, 3);
            }
            //会员消费明细查询
            else if (queryflag == 8)
            {
                if (rb_todayRecord.IsChecked == false
                    && rb_AllRecord.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }
                if (this.rb_todayRecord.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("TodayMemberRecord") && !Authorize("TodayMemberRecord")) return;
                }
                else if (this.rb_AllRecord.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("AllMemberRecord") && !Authorize("AllMemberRecord")) return;
                }
                // queryScope and rechargetype are window fields, set outside this handler.
                reporthycz = new reportMemberCityPaymentRequest();
                reporthycz.queryScope = queryScope;
                reporthycz.chgshift = Int32.Parse(Public.Shift);
                reporthycz.startdate = lbl_hyczTimeStart.Content.ToString();
                reporthycz.enddate = lbl_hyczTimeEnd.Content.ToString();
                reporthycz.rechargetype = rechargetype; //充值方式，0所有，1现金，2刷卡，3支票，4其他
                // epnoList always holds exactly one entry, hycz_epnos, even when that is empty or
                // null.
                List<string> empNo = new List<string>();
                empNo.Add(hycz_epnos);
                reporthycz.epnoList = empNo;
                // The card number is trimmed only for the empty check. A non-blank value is sent
                // as typed, spaces included.
                if (txthycz_cardno.Text.ToString().Trim() != "")
                {
                    reporthycz.memberno = txthycz_cardno.Text;
                }
                else
                {
                    reporthycz.memberno = "";
                }
                reporthycz.epno = Public.LoginNo; //员工编号
                reporthycz.pmids = hycz_pmids;
                // Resetting the page index makes the member consumption list start from its first
                // page.
                pageindex_hycz = 0;
                GetMemberCityPament(reporthycz);
            }
            //会员等级变动查询
            else if (queryflag == 9)
            {
                if (rb_todayChange.IsChecked == false
                    && rb_AllChange.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectthetimetobequeried").ToString()).show();
                    if (e != null) e.Handled = true;
                    return;
                }
                if (this.rb_todayChange.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("TodayGradeChange") && !Authorize("TodayGradeChange")) return;
                }
                else if (this.rb_AllChange.IsChecked == true)
                {
                    if (!APICommons.ValidatePrivilege("AllGradeChange") && !Authorize("AllGradeChange")) return;
                }
                // Built like the member consumption request, but with no recharge type, and the
                // page index is not reset.
                reportdjbg = new reportMemberShipLevelChgRequest();
                reportdjbg.queryScope = queryScope;
                reportdjbg.chgshift = Int32.Parse(Public.Shift);
                reportdjbg.startdate = lbl_djbgTimeStart.Content.ToString();
                reportdjbg.enddate = lbl_djbgTimeEnd.Content.ToString();
                List<string> empNo = new List<string>();
                empNo.Add(djbg_epnos);
                reportdjbg.epnoList = empNo;
                if (txtdjbg_cardno.Text.ToString().Trim() != "")
                {
                    reportdjbg.memberno = txtdjbg_cardno.Text;
                }
                else
                {
                    reportdjbg.memberno = "";
                }
                reportdjbg.epno = Public.LoginNo; //员工编号
                reportdjbg.pmids = djbg_pmids;
                GetMemberLvChg(reportdjbg);
            }
            // 打印日志查询
            /*查询参数*/
            else if (queryflag == 10)
            {
                // No radio selection is required here: if no printer or document type is checked,
                // pdguid or pibguid stays unset and pname or dtname keeps the previous value.
                rplr = new ReportPrintLogRequest();
                if (wp_dyrzPrint.Children.Count > 0) //打印机
                {
                    foreach (var item in wp_dyrzPrint.Children)
                    {
                        if (item is RadioButton)
                        {
                            RadioButton rbs = item as RadioButton;
                            if (rbs.IsChecked == true)
                            {
                                rplr.pdguid = rbs.Tag.ToString();
                                pname = rbs.Content.ToString();
                                break;
                            }
                        }
                    }

                }
                if (wp_dyrzDocumentType.Children.Count > 0)//票据类型
                {
                    foreach (var item in wp_dyrzDocumentType.Children)
                    {
                        if (item is RadioButton)
                        {
                            RadioButton rbs = item as RadioButton;
                            if (rbs.IsChecked == true)
                            {
                                rplr.pibguid = rbs.Tag.ToString();
                                dtname = rbs.Content.ToString();
                                break;
                            }
                        }
                    }
                }

                // The time check runs before the privilege check, so an invalid range is reported
                // without asking for authorization.
                if (!GetSearchTime(rplr))//查询时间
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_SearchTime").ToString()).show();
                    return;
                }
                if (!APICommons.ValidatePrivilege("printLogQuery") && !Authorize("printLogQuery")) return;
                GetPrintLogReport(rplr, pname, dtname); //请求接口
            }
            /*近x天销售报表*/
            else if (queryflag == 12)
            {

                // Both date labels must parse as dates, otherwise DateTime.Parse throws.
                if (DateTime.Parse(cpsdxs_timeStart.Content.ToString()) > DateTime.Parse(cpsdxs_timeEnd.Content.ToString()))
                {
                    new SimpleReminder(Application.Current.FindResource("str_lbl_qureyDate").ToString() + Application.Current.FindResource("str_Starttimecannotbelaterthanendtime"), 2).ShowDialog();
                    return;
                }

                // Hour choices are read as text before the first colon. For example, "08:00" gives
                // 8.
                int startHour = int.Parse(cpsdxs_hourStart.SelectedValue.ToString().Split(':')[0]);
                int endHour = int.Parse(cpsdxs_hourEnd.SelectedValue.ToString().Split(':')[0]);
                // An end hour of 0 skips the order check, so start 22 with end 0 passes, while
                // start 10 with end 9 is rejected.
                if (startHour > endHour && endHour != 0)
                {
                    new SimpleReminder(Application.Current.FindResource("reportMain_2").ToString() + Application.Current.FindResource("str_Starttimecannotbelaterthanendtime"), 2).ShowDialog();
                    return;
                }
                if (!APICommons.ValidatePrivilege("DishesTimeSaleReport") && !Authorize("DishesTimeSaleReport")) return;
                // OpenCpsdxsbb takes no request, so the chosen dates and hours are not passed to
                // it here.
                OpenCpsdxsbb();
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 打印日志查询时间段
        /// </summary>
        /// <param name="rplReq"></param>
        /// <returns></returns>
        private bool GetSearchTime(ReportPrintLogRequest rplReq)
        {
            // Reads the window fields startHour, startMinute, endHour and endMinute, not the
            // request. Both times use today's date, so a range that crosses midnight is rejected.
            // Example: 9:30 to 8:0 gives a start later than the end, returns false and leaves the
            // request unchanged.
            string starttimestr = "";//开始时间
            string endtimestr = "";
            StringBuilder timestrBuilder = new StringBuilder();

            timestrBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd") + " ");
            // The hour and minute values are appended without zero padding.
            timestrBuilder.Append(startHour);
            timestrBuilder.Append(":");
            timestrBuilder.Append(startMinute);
            timestrBuilder.Append(":00");
            starttimestr = timestrBuilder.ToString();

            // Reuses the builder for the end time after clearing the start text.
            timestrBuilder.Clear();
            timestrBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd") + " ");
            timestrBuilder.Append(endHour);
            timestrBuilder.Append(":");
            timestrBuilder.Append(endMinute);
            timestrBuilder.Append(":00");
            endtimestr = timestrBuilder.ToString();

            // Only a start strictly later than the end fails, so equal times are accepted.
            if (Convert.ToDateTime(starttimestr) > Convert.ToDateTime(endtimestr))
            {
                return false;
            }
            rplReq.starttime = starttimestr;
            rplReq.endtime = endtimestr;

            return true;
        }

        /// <summary>
        /// 打印账目查询
        /// </summary>
        /// <param name="requests"></param>
        private void PrintBillReport(billReportsRequests requests)
        {
            try
            {
                // If the service returns null, retcode stays empty, which is not "0", so an error
                // box is shown with an empty message.
                string retmag = "";
                string retcode = "";
                ApiModel model = reportService.GetPrintBillReport(requests, true);
                if (model != null)
                {
                    retmag = model.msg;
                    retcode = model.code;
                }

                if (retcode != "0")
                {
                    //提示错误信息
                    MsgBox tipsmsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), retmag, MsgBoxButton.OK)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    tipsmsgBox.ShowDialog();
                    return;
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with their stack trace and shown to the user only as a
                // retry toast.
                WriteLog(Application.Current.TryFindResource("str_Billingqueryprintfailed").ToString() + ex.Message + ex.StackTrace);
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
            }
        }

        /// <summary>
        /// 账单查询列表显示
        /// </summary>
        /// <param name="billReports"></param>
        private int GetBillReport(billReportsRequests billReports)
        {
            // Returns the number of rows loaded, or 0 for an empty or failed result.
            int index = 0;
            ApiModel<getBillReports> data = null;

            IPageWaiting pageWaiting = new PageWaitingService(); //获取分页处理显示对象
            IPageWaiting pageWaitingShow = pageWaiting.CreateReportPageWaiting(); //报表加载时候的鸽子显示方式
            //防止用户关闭提示框
            bool isContinue = true;
            // When the user closes the wait page, isContinue stops the automatic close, and data
            // is replaced with a code "-1" result carrying the empty-result text, so the error box
            // shows that text.
            pageWaitingShow.CloseEvent += delegate
            {
                isContinue = false;
                data = new ApiModel<getBillReports>() { code = "-1", msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString() };
            };

            // The service call runs on a worker task. Closing the wait page is sent back to the UI
            // thread through the Dispatcher.
            Task.Factory.StartNew(() =>
            {
                data = reportService.GetBillReport(billReports, false);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (isContinue && pageWaitingShow != null)
                    {
                        pageWaitingShow._Close(); //等待后台数据加载完后关闭页面
                    }
                }));
            });
            // data is read right after this call, so the result handling depends on _Show
            // returning only once the wait page has closed.
            pageWaitingShow._Show(); //显示等待页面

            // Called on the UI thread, this Invoke runs straight away, before the method returns.
            this.Dispatcher.Invoke(new Action(() =>
            {
                string retmag = data?.msg;
                string retcode = data?.code;

                // A null data or any code other than "0" leads to the error box with the returned
                // message.
                if (data != null && retcode == "0")
                {
                    List<PelvaVia.Catering.Models.Returns.getBillReports> reportRows = data.list;
                    // list is read without a null check, so a success response must include a
                    // list.
                    if (reportRows.Count > 0)
                    {
                        index = reportRows.Count;
                        LoadBillReport(reportRows, billReports);
                    }
                    else
                    {
                        index = 0;
                        Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                    }
                }
                else
                {
                    index = 0;
                    //提示错误信息
                    MsgBox tipsmsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), retmag, MsgBoxButton.OK)
                    {
                        Owner = this,
                    };
                    tipsmsgBox.ShowDialog();
                    tipsmsgBox.ShowInTaskbar = false;
                }
            }));

            return index;
        }

        #endregion
    }
}
