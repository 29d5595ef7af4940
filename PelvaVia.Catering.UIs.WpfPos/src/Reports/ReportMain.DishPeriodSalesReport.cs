/*
 * Handles the report window's events for reprinting print-log entries, for switching between the
 * class-type and meal-period filter panels, and for the dish sales-by-time-period report. The
 * period report keeps its checkbox panels in step: choosing top-level categories rebuilds the
 * subcategory panel from listCaiLei, and in the category and store panels an "All" box and the
 * specific boxes exclude each other. OpenCpsdxsbb reads every filter panel into a
 * DishesTimeIntervalSaleRequestModel and stores it in cpsdxsRequestModel. It then queries
 * ReportService on a background task behind a wait page and pages the rows into dg_cpsdxs.
 * PrintCpsdxsReport later resends that stored request with handletype 1, so a query has to run
 * before printing, and InitCpsdxs sets the default dates, hours and first option of each panel.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBlock = System.Windows.Controls.TextBlock;
using DataGridRowEventArgs = System.Windows.Controls.DataGridRowEventArgs;
using Task = System.Threading.Tasks.Task;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        #region object事件

        private void Reprint_MouseDown(object sender, RoutedEventArgs e)
        {
            // Reprints a print-log entry whose TextBlock Tag holds "id-type"; for example Tag
            // "12-4" gives printerinfoid 12 and type 4. A Tag without a dash or with non-numeric
            // parts throws here, and the catch below only logs it.
            if (e != null) e.Handled = true;
            try
            {
                var id = Convert.ToInt32((sender as TextBlock).Tag.ToString().Split('-')[0]);
                var type = Convert.ToInt32((sender as TextBlock).Tag.ToString().Split('-')[1]);

                #region 权限判断

                // Only print types in this fixed list need the reprintBill privilege; any other
                // type reprints without a permission check.
                List<int> reprintPrivilegeTypes = new List<int> { 103, 23, 4, 44, 502, 63, 702, 802, 84 };
                if (reprintPrivilegeTypes.Contains(type))
                {
                    // The check passes if any entry in Public.PrivilegeList has pvno
                    // "reprintBill"; otherwise Authorizations is asked for that privilege, and a
                    // refusal ends the handler before anything is printed.
                    if (Public.PrivilegeList.Count(o => o.pvno == "reprintBill") <= 0)
                    {
                        if (!Authorizations("", "", "reprintBill"))
                        {
                            return;
                        }
                    }
                }

                #endregion

                var rpr = new reprintingClass();
                rpr.printerinfoid = id;

                #region 单据查询变更

                // Copies printerType from the first loaded log entry in list_rplr with the same
                // printerinfoid; if none matches, rpr keeps its default printerType.
                if (list_rplr.Count > 0)
                {
                    foreach (var item in list_rplr)
                    {
                        if (id == item.printerinfoid)
                        {
                            rpr.printerType = item.printerType;
                            break;
                        }
                    }
                }

                #endregion

                #region 补打

                var label = "";
                var resultCode = "";
                // A null reply leaves both label and resultCode empty, so the toast shows an empty
                // message and the log is not reloaded.
                var apimodel = printService.GetReprintinginfo(rpr, true);
                if (apimodel != null)
                {
                    label = apimodel.msg;
                    resultCode = apimodel.code;
                }

                Toast.makeText(bd_dyrz, label).show();
                // Only code "0" counts as success; the grid is cleared and the log is queried
                // again with the same rplr, pname and dtname filters so the list shows the
                // reprint.
                if (resultCode == "0")
                {
                    dg_dyrz.DataContext = null;
                    GetPrintLogReport(rplr, pname, dtname);
                }

                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("Reprint_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        //选择类型时的方式
        private void ClassType_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the class-type panel and hides the meal-period panel, clears both yyrb_ptname
            // strings and checks the first box in wp_yyrbpt, so that panel starts from its first
            // option when it is shown again.
            if (e != null) e.Handled = true;
            (sender as RadioButton).IsChecked = true;
            spClassType.Visibility = Visibility.Visible;
            spMealPeriod.Visibility = Visibility.Collapsed;
            yyrb_ptname = "";
            yyrb_ptnames = "";
            (wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;
        }

        //选择时段时的方式
        private void MealSection_Checked(object sender, RoutedEventArgs e)
        {
            // Mirror of ClassType_Checked: shows the meal-period panel, clears yyrb_ctnames and
            // checks the first box in wp_yyrbct.
            if (e != null) e.Handled = true;
            (sender as RadioButton).IsChecked = true;
            spClassType.Visibility = Visibility.Collapsed;
            spMealPeriod.Visibility = Visibility.Visible;
            yyrb_ctnames = "";
            (wp_yyrbct.Children[0] as CheckBox).IsChecked = true;
        }

        //选择类型时的方式
        private void cpxs_ClassType_Checked(object sender, RoutedEventArgs e)
        {
            // Same switch for the cpxs panels: shows sp_cpxsct, hides sp_cpxspt, clears
            // cpxs_ptnames and checks the first box in wp_cpxsct.
            if (e != null) e.Handled = true;
            (sender as RadioButton).IsChecked = true;
            sp_cpxsct.Visibility = Visibility.Visible;
            sp_cpxspt.Visibility = Visibility.Collapsed;
            cpxs_ptnames = "";
            (wp_cpxsct.Children[0] as CheckBox).IsChecked = true;
        }

        //选择时段时的方式
        private void cpxs_MealSection_Checked(object sender, RoutedEventArgs e)
        {
            // Mirror of cpxs_ClassType_Checked: shows sp_cpxspt, clears cpxs_ctnames and checks
            // the first box in wp_cpxspt.
            if (e != null) e.Handled = true;
            (sender as RadioButton).IsChecked = true;
            sp_cpxsct.Visibility = Visibility.Collapsed;
            sp_cpxspt.Visibility = Visibility.Visible;
            cpxs_ctnames = "";
            (wp_cpxspt.Children[0] as CheckBox).IsChecked = true;
        }

        #endregion

        #region 菜品时段销售报表

        private void cpsdxs_topType_Unchecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the subcategory panel after a top-level category box is cleared. Unchecking
            // the "All" box does nothing beyond the reset below; unchecking a specific box lists
            // the subcategories of the boxes that are still checked.
            if (e != null) e.Handled = true;
            txt_focus.Focus();
            // cpsdxs_allSecond.Tag goes back to "" here and becomes "0" only if at least one
            // specific top-level box is still checked.
            cpsdxs_allSecond.Tag = "";
            // RemoveRange keeps the first child of cpsdxs_secondType and drops every generated
            // subcategory box, so repeated rebuilds never add duplicate entries.
            if (cpsdxs_secondType != null && cpsdxs_secondType.Children.Count > 1)
            {
                cpsdxs_secondType.Children.RemoveRange(1, cpsdxs_secondType.Children.Count - 1);
            }

            var cb0 = sender as CheckBox;
            //选择的router
            rc = new List<int>();
            // The "All" box is recognised by comparing its Content with the str_All resource, so
            // the label text, not the Tag, decides this branch.
            if (!cb0.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
            {
                foreach (var item in (cb0.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cb = item as CheckBox;
                        if (!cb.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
                        {
                            if (cb.IsChecked.Value)
                            {
                                // A top-level Tag must hold an integer category id, or int.Parse
                                // throws.
                                var rcid = int.Parse(cb.Tag.ToString());
                                rc.Add(rcid);

                                cpsdxs_allSecond.Tag = "0";
                            }
                        }
                    }
                }

                // For each checked top-level id, every listCaiLei entry whose fatherid equals it
                // becomes a new styled checkbox carrying rcid in its Tag; with tops 5 and 7
                // checked, the children of 5 are added first, then those of 7.
                foreach (var rcid in rc)
                {
                    foreach (var item in listCaiLei)
                    {
                        if (item.fatherid == rcid)
                        {
                            var tag = new CheckBox
                            {
                                Content = item.rcname,
                                Tag = item.rcid,
                            };
                            tag.Checked += new RoutedEventHandler(cpsdxs_secondType_Checked);
                            tag.Unchecked += new RoutedEventHandler(cpsdxs_secondType_Unchecked);
                            tag.TouchDown += cpsdxs_secondType_TouchDown;
                            tag.Style = (Style)FindResource("cb_styleReport");

                            cpsdxs_secondType.Children.Add(tag);
                        }
                    }
                }

                // Checking the first child, the one kept by RemoveRange, makes it the active
                // selection after the rebuild.
                if (cpsdxs_secondType.Children.Count > 0)
                    (cpsdxs_secondType.Children[0] as CheckBox).IsChecked = true;
            }
        }

        private void cpsdxs_secondType_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // A touch toggles the box by hand and then calls the matching subcategory handler
            // directly, so the exclusive-selection rules also apply to touch input.
            if (e != null) e.Handled = true;
            try
            {
                var cb = sender as CheckBox;
                if (cb != null)
                {
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        cpsdxs_secondType_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        cpsdxs_secondType_Checked(cb, e);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void cpsdxs_topType_Checked(object sender, RoutedEventArgs e)
        {
            // Handles checking a top-level category. Checking "All" clears the specific boxes and
            // lists every eligible subcategory; checking a specific box clears "All" and lists
            // only the children of the checked boxes.
            if (e != null) e.Handled = true;
            txt_focus.Focus();
            cpsdxs_allSecond.Tag = "";
            if (cpsdxs_secondType != null && cpsdxs_secondType.Children.Count > 1)
            {
                cpsdxs_secondType.Children.RemoveRange(1, cpsdxs_secondType.Children.Count - 1);
            }

            var cb0 = sender as CheckBox;
            cb0.IsChecked = true;
            //选择的router
            rc = new List<int>();
            // In this branch the sender is the "All" box; every other top-level box is unchecked
            // so "All" stands alone.
            if (cb0.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
            {
                foreach (var item in (cb0.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cb = item as CheckBox;
                        if (!cb.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
                        {
                            cb.IsChecked = false;
                        }
                    }
                }

                // Eligible entries have a nonzero fatherid, packflag 0 and a fatherid other than
                // 60; the specific-box branch below applies the same filter to the children of
                // each checked top.
                foreach (var item in listCaiLei)
                {
                    if (item.fatherid != 0 && item.packflag == 0 && item.fatherid != 60)
                    {
                        var tag = new CheckBox
                        {
                            Content = item.rcname,
                            Tag = item.rcid,
                        };
                        tag.Checked += new RoutedEventHandler(cb_secondType_Checked);
                        tag.Unchecked += new RoutedEventHandler(cb_secondType_Unchecked);
                        tag.TouchDown += Cb_secondType_TouchDown;
                        tag.Style = (Style)FindResource("cb_styleReport");
                        cpsdxs_secondType.Children.Add(tag);
                    }
                }
            }
            else
            {
                // Checking a specific top-level box unchecks "All" here, so "All" and specific
                // top-level choices are never left checked together.
                foreach (var item in (cb0.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cb = item as CheckBox;
                        if (!cb.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
                        {
                            if (cb.IsChecked.Value)
                            {
                                var rcid = int.Parse(cb.Tag.ToString());
                                rc.Add(rcid);

                                cpsdxs_allSecond.Tag = "0";
                            }
                        }
                        else
                        {
                            cb.IsChecked = false;
                        }
                    }
                }

                // Children are added in the order of rc, then in listCaiLei order within each
                // parent.
                foreach (var rcid in rc)
                {
                    foreach (var item in listCaiLei)
                    {
                        if (item.fatherid == rcid && item.packflag == 0 && item.fatherid != 60)
                        {
                            var tag = new CheckBox
                            {
                                Content = item.rcname,
                                Tag = item.rcid,
                            };
                            tag.Checked += new RoutedEventHandler(cpsdxs_secondType_Checked);
                            tag.Unchecked += new RoutedEventHandler(cpsdxs_secondType_Unchecked);
                            tag.TouchDown += cpsdxs_secondType_TouchDown;
                            tag.Style = (Style)FindResource("cb_styleReport");
                            cpsdxs_secondType.Children.Add(tag);
                        }
                    }
                }
            }

            // After either rebuild, any subcategory box labelled with str_All is checked, so by
            // default all listed subcategories are selected. The cast assumes every child of the
            // panel is a CheckBox.
            foreach (var item in cpsdxs_secondType.Children)
            {
                var tag = item as CheckBox;
                if (tag.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
                    tag.IsChecked = true;
            }
        }

        private void cpsdxs_secondType_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            CheckBox cb = sender as CheckBox;
            if (!cb.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)
                {
                    if ((item as CheckBox).IsChecked.Value)
                    {
                        var rcid = int.Parse(cb.Tag.ToString());
                    }
                }
            }
        }

        private void cpsdxs_secondType_Checked(object sender, RoutedEventArgs e)
        {
            // Keeps "All" and specific subcategories exclusive: checking "All" unchecks every
            // other box, while checking a specific box only unchecks "All", so several
            // subcategories can be chosen together.
            if (e != null) e.Handled = true;
            txt_focus.Focus();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            if (cb.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbx = item as CheckBox;
                        if (!cbx.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
                        {
                            cbx.IsChecked = false;
                        }
                    }
                }
            }
            else
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbx = item as CheckBox;
                        if (cbx.IsChecked.Value)
                        {
                            if (cbx.Content.ToString().Equals($"{Application.Current.TryFindResource("str_All")}"))
                            {
                                cbx.IsChecked = false;
                            }
                            else
                            {
                                var rcid = int.Parse(cbx.Tag.ToString());
                            }
                        }
                    }
                }
            }
        }

        private void cpsdxs_cpxsShopShow_Checked(object sender, RoutedEventArgs e)
        {
            // Applies the same exclusive rule to the store-category panel, but keys it on the Tag:
            // the box with Tag 0 acts as "All". Convert.ToInt32 turns a null Tag into 0, but a
            // non-numeric Tag throws.
            if (e != null) e.Handled = true;
            txt_focus.Focus();
            var cb = sender as CheckBox;
            cb.IsChecked = true;
            if (Convert.ToInt32(cb.Tag) == 0)
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbx = item as CheckBox;
                        if (Convert.ToInt32(cbx.Tag) != 0)
                        {
                            cbx.IsChecked = false;
                        }
                    }
                }
            }
            else
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbx = item as CheckBox;
                        if (cbx.IsChecked.Value && Convert.ToInt32(cbx.Tag) == 0)
                        {
                            cbx.IsChecked = false;
                        }
                    }
                }
            }
        }

        private void OpenCpsdxsbb()
        {
            // Collects every filter, builds the request, runs the query behind a wait page and
            // shows the first page of rows.
            try
            {
                // InitCpsdxs writes the dates in yyyy-MM-dd form; the hours are the selected
                // values of the hour pickers, for example "8:00" to "23:00".
                var timeStart = cpsdxs_timeStart.Content.ToString();
                var timeEnd = cpsdxs_timeEnd.Content.ToString();
                var hourStart = cpsdxs_hourStart.SelectedValue.ToString();
                var hourEnd = cpsdxs_hourEnd.SelectedValue.ToString();

                #region 后台设置项

                // Radio groups stop at the first checked button, so typeList, orderList and
                // choiceList hold at most one entry; checkbox groups collect every checked box as
                // a (Tag id, label) pair.
                List<Tuple<int, string>> typeList = new List<Tuple<int, string>>();
                foreach (var item in cpsdxs_ywlx.Children)
                {
                    var radio = item as RadioButton;
                    if (radio.IsChecked == true)
                    {
                        typeList.Add(new Tuple<int, string>(int.Parse(radio.Tag.ToString()), radio.Content.ToString()));
                        break;
                    }
                }

                List<Tuple<int, string>> topTypeList = new List<Tuple<int, string>>();
                foreach (var item in cpsdxs_topType.Children)
                {
                    var checkBox = item as CheckBox;
                    if (checkBox.IsChecked == true)
                    {
                        topTypeList.Add(new Tuple<int, string>(int.Parse(checkBox.Tag.ToString()), checkBox.Content.ToString()));
                    }
                }

                List<Tuple<int, string>> secondTypeList = new List<Tuple<int, string>>();
                foreach (var item in cpsdxs_secondType.Children)
                {
                    var checkBox = item as CheckBox;
                    if (checkBox.IsChecked == true)
                    {
                        // An empty Tag, such as the one left on the subcategory "All" box, is
                        // rewritten to "0" on the control itself, so int.Parse succeeds and "All"
                        // reads as id 0.
                        if (checkBox.Tag.ToString() == "")
                        {
                            checkBox.Tag = "0";
                        }

                        secondTypeList.Add(new Tuple<int, string>(int.Parse(checkBox.Tag.ToString()), checkBox.Content.ToString()));
                    }
                }


                List<Tuple<int, string>> shopShowList = new List<Tuple<int, string>>();
                foreach (var item in cpsdxs_ShopShow.Children)
                {
                    var checkBox = item as CheckBox;
                    if (checkBox.IsChecked == true)
                    {
                        shopShowList.Add(new Tuple<int, string>(int.Parse(checkBox.Tag.ToString()), checkBox.Content.ToString()));
                    }
                }

                List<Tuple<int, string>> orderList = new List<Tuple<int, string>>();
                foreach (var item in cpsdxs_3.Children)
                {
                    var radio = item as RadioButton;
                    if (radio.IsChecked == true)
                    {
                        orderList.Add(new Tuple<int, string>(int.Parse(radio.Tag.ToString()), radio.Content.ToString()));
                        break;
                    }
                }

                List<Tuple<int, string>> choiceList = new List<Tuple<int, string>>();
                foreach (var item in cpsdxs_4.Children)
                {
                    var radio = item as RadioButton;
                    if (radio.IsChecked == true)
                    {
                        choiceList.Add(new Tuple<int, string>(int.Parse(radio.Tag.ToString()), radio.Content.ToString()));
                        break;
                    }
                }

                #endregion

                // The summary shows the date range, the hour range, the business type and the
                // sales-statistics choice, with the reportMain_13 resource between each start and
                // end. First() throws if a radio group has nothing checked, and the outer catch
                // then logs it without running a query.
                lbl_desc.Text = timeStart + $"{Application.Current.FindResource("reportMain_13")}" + timeEnd + " / " +
                                hourStart + $"{Application.Current.FindResource("reportMain_13")}" + hourEnd + " / " +
                                $"{Application.Current.FindResource("str_lbl_businessType")}" + typeList.First().Item2 + " / " +
                                $"{Application.Current.FindResource("reportMain_3")}" + orderList.First().Item2;

                // handletype 0 is used for this query; PrintCpsdxsReport resends the same model
                // with 1. The rcids and storecategoryids lists are sent empty when the filter
                // steps below leave them unset.
                var requestModel = new DishesTimeIntervalSaleRequestModel()
                {
                    starttime = timeStart,
                    endtime = timeEnd,
                    startperiod = hourStart,
                    endperiod = hourEnd,
                    rcids = new List<int>(),
                    storecategoryids = new List<int>(),
                    businesstype = typeList.First().Item1,
                    salesstatistics = orderList.First().Item1,
                    periodgranularity = choiceList.First().Item1,
                    computerip = Public.LocalIpV4HostIP,
                    handletype = 0
                };

                // If only the "All" subcategory (id 0) is checked and the top-level choice is not
                // just the id-0 box, rcids becomes every non-empty, nonzero Tag in the subcategory
                // panel. For example, tops 5 and 7 checked with the panel holding All, 51, 52 and
                // 71, and only All checked, sends [51, 52, 71]; if the top choice is only id 0,
                // rcids stays empty.
                if (secondTypeList.Count == 1 && secondTypeList[0].Item1 == 0)
                {
                    if (topTypeList.Count != 1 || topTypeList[0].Item1 != 0)
                    {
                        if (topTypeList.Count > 0)
                        {
                            List<int> rcids = new List<int>();
                            foreach (var item in cpsdxs_secondType.Children)
                            {
                                var cb = item as CheckBox;
                                if (cb.Tag.ToString() != "" && cb.Tag.ToString() != "0")
                                {
                                    rcids.Add(int.Parse(cb.Tag.ToString()));
                                }

                                requestModel.rcids = rcids;
                            }
                        }
                    }
                }
                else if (secondTypeList.Count > 0)
                {
                    // Otherwise the ids of the checked subcategories are sent as they are; with
                    // nothing checked, rcids stays empty.
                    List<int> rcids = new List<int>();
                    foreach (var item in secondTypeList)
                    {
                        rcids.Add(item.Item1);
                    }

                    requestModel.rcids = rcids;
                }

                // Store categories follow the same pattern: a single id-0 selection or no
                // selection sends an empty list, and any other selection sends the checked ids.
                if (shopShowList.Count != 1 || shopShowList[0].Item1 != 0)
                {
                    if (shopShowList.Count > 0)
                    {
                        List<int> storeCategoryIds = new List<int>();
                        foreach (var item in shopShowList)
                        {
                            storeCategoryIds.Add(item.Item1);
                        }

                        requestModel.storecategoryids = storeCategoryIds;
                    }
                }

                // Stored before the query, so a later print uses exactly these filters even if the
                // query returns nothing.
                cpsdxsRequestModel = requestModel;
                ApiModel<DishesTimeIntervalSaleModel> apiModel = null;

                #region pageWaiting

                // The wait page and the task share isContinue and apiModel: the task stores the
                // service result and closes the page unless the user has already closed it, and a
                // close by the user clears isContinue and puts a code "-1" empty-result model in
                // apiModel.
                IPageWaiting pageWaiting = new PageWaitingService(PageWaitingType.Report).CreateReportPageWaiting();
                bool isContinue = true;
                pageWaiting.CloseEvent += (s, e) =>
                {
                    isContinue = false;
                    apiModel = new ApiModel<DishesTimeIntervalSaleModel>
                    {
                        code = "-1",
                        msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                    };
                };

                #endregion

                // The service call runs off the UI thread; closing the wait page goes back through
                // Dispatcher.Invoke because the page is a UI object.
                Task.Factory.StartNew(() =>
                {
                    apiModel = new ReportService().GetDishesTimeIntervalSale(requestModel, false);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (isContinue && pageWaiting != null) pageWaiting._Close();
                    }));
                });
                pageWaiting._Show();

                // apiModel is read after _Show returns, as set by the background call or by
                // CloseEvent; any result other than code "0" ends in the empty-result reminder
                // below.
                Dispatcher.Invoke(new Action(() =>
                {
                    if (apiModel != null && apiModel.code == "0")
                    {
                        // A code "0" reply with an empty list shows the same reminder and stops
                        // without touching the grid.
                        if (apiModel.list != null && apiModel.list.Count == 0)
                        {
                            var saleMain = new SimpleReminder(
                                Application.Current.FindResource("str_Thequeryresultisempty").ToString(), 2);
                            saleMain.ShowDialog();
                            return;
                        }

                        {
                            // The last row is flagged isBold so that Dg_cpsdxs_LoadingRow renders
                            // it in bold.
                            apiModel.list[apiModel.list.Count - 1].isBold = 1;

                            // Paging state lives in the pageindex_yyrb, count_yyrb, pagesize_yyrb
                            // and pagecount_yyrb fields and restarts at page 0 for each query.
                            pageindex_yyrb = 0;
                            cpsdxs_data = apiModel.list;

                            count_yyrb = cpsdxs_data.Count;
                            // The page size is the number of 60-pixel rows that fit: with ScreenH
                            // 1080 the border is 950 high, and 950 / 60 = 15.83 floors to 15 rows
                            // per page.
                            bd_cpsdxs.Height = ScreenH - 130;
                            double count = bd_cpsdxs.Height / 60.0;
                            pagesize_yyrb = Convert.ToInt32(Math.Floor(count));

                            var indexvalue = count_yyrb == 0 ? 0 : pageindex_yyrb + 1;
                            // The page count rounds up: 32 rows at 15 per page leaves 32 % 15 = 2,
                            // so there are 32 / 15 + 1 = 3 pages and the label reads "1/3".
                            pagecount_yyrb = count_yyrb % pagesize_yyrb == 0
                                ? count_yyrb / pagesize_yyrb
                                : count_yyrb / pagesize_yyrb + 1;
                            lbl_pageShow.Content = string.Format(@"{0}/{1}", indexvalue, pagecount_yyrb);

                            // cpsdxs_data keeps the full list; only the first pagesize_yyrb rows
                            // are bound here.
                            dg_cpsdxs.DataContext = cpsdxs_data.Take(pagesize_yyrb);

                            // Switches from the description view to the report view, shows the
                            // print button aligned right, collapses lbl_tjmx to zero width and
                            // margin, and clears sp_hj.
                            gd_desc.Visibility = Visibility.Hidden;
                            gd_reportData.Visibility = Visibility.Visible;
                            bd_cpsdxs.Visibility = Visibility.Visible;
                            img_print.Visibility = Visibility.Visible;
                            lbl_tjmx.Visibility = Visibility.Collapsed;
                            lbl_tjmx.Width = 0;
                            lbl_tjmx.Margin = new Thickness(0, 0, 0, 0);
                            img_print.HorizontalAlignment = HorizontalAlignment.Right;
                            sp_hj.Children.Clear();
                        }
                        return;
                    }

                    var emptyReminder = new SimpleReminder(
                        Application.Current.FindResource("str_Thequeryresultisempty").ToString(), 2);
                    emptyReminder.ShowDialog();
                }));
            }
            catch (Exception e)
            {
                // Any failure while building or showing the report, including First() on an empty
                // radio group, is logged through Api.WriteLog and no report is shown.
                Api.WriteLog("报表,打开菜品时段销售报表", e.Message + e.StackTrace);
            }
        }

        private void PrintCpsdxsReport()
        {
            try
            {
                // Prints by resending cpsdxsRequestModel with handletype 1, so OpenCpsdxsbb must
                // have stored that model first. The flag stays 1 on the stored model until the
                // next query builds a new one.
                cpsdxsRequestModel.handletype = 1;
                ApiModel<DishesTimeIntervalSaleModel> apiModel =
                    new ReportService().GetDishesTimeIntervalSale(cpsdxsRequestModel);
                var msg = apiModel?.msg;
                // Any reply other than code "0", including a null reply, shows the reply message
                // in a modal box owned by this window; only "0" gives the success toast.
                if (apiModel?.code != "0")
                {
                    var box = new MsgBox($"{Application.Current.TryFindResource("str_Systemnote")}", msg, MsgBoxButton.OK)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    box.ShowDialog();
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged, and a retry message is shown as a toast on gd_desc.
                WriteLog($"{Application.Current.TryFindResource("str_Dishesprintingfailed")}" + e.Message + e.StackTrace);
                Toast.makeText(gd_desc,
                    Application.Current.TryFindResource("str_Printingfailedpleasetryagain").ToString()).show();
            }
        }

        private void Dg_cpsdxs_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Bolds a row whose item is a DishesTimeIntervalSaleModel flagged isBold 1, which
            // OpenCpsdxsbb sets on the last row of each result.
            DishesTimeIntervalSaleModel row = e.Row.Item as DishesTimeIntervalSaleModel;
            if (row != null && row.isBold == 1)
            {
                e.Row.FontWeight = FontWeights.Bold;
            }
        }

        private void InitCpsdxs()
        {
            // Sets the default filters: today as both start and end date, 8:00 to 23:00, and the
            // first option checked in each filter panel. Empty panels are skipped by the count
            // checks, and any other failure is swallowed.
            try
            {
                cpsdxs_timeEnd.Content = DateTime.Now.ToString("yyyy-MM-dd");
                cpsdxs_timeStart.Content = DateTime.Now.ToString("yyyy-MM-dd");
                // If the picker offers no matching value, SelectedValue stays null and the
                // ToString call in OpenCpsdxsbb fails into its catch.
                cpsdxs_hourStart.SelectedValue = "8:00";
                cpsdxs_hourEnd.SelectedValue = "23:00";
                if (cpsdxs_ywlx.Children.Count > 0)
                    ((RadioButton)cpsdxs_ywlx.Children[0]).IsChecked = true;

                if (cpsdxs_topType.Children.Count > 0)
                    ((CheckBox)cpsdxs_topType.Children[0]).IsChecked = true;

                if (cpsdxs_secondType.Children.Count > 0)
                    ((CheckBox)cpsdxs_secondType.Children[0]).IsChecked = true;

                if (cpsdxs_ShopShow.Children.Count > 0)
                    ((CheckBox)cpsdxs_ShopShow.Children[0]).IsChecked = true;

                if (cpsdxs_3.Children.Count > 0)
                    ((RadioButton)cpsdxs_3.Children[0]).IsChecked = true;

                if (cpsdxs_4.Children.Count > 0)
                    ((RadioButton)cpsdxs_4.Children[0]).IsChecked = true;
            }
            catch { }
        }

        #endregion
    }
}
