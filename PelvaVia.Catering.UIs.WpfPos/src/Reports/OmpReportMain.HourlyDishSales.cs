/*
 * Handles report-window actions: printing and reissuing invoices, reprinting print-log entries,
 * switching the shift and meal-period filter panels, and the dish time-interval sales report. The
 * dish-category filter has two tiers. Checking top-level boxes in cpsdxs_topType rebuilds the
 * child-category boxes in cpsdxs_secondType from listCaiLei. In each panel an "All" box and the
 * specific boxes exclude each other. OpenCpsdxsbb reads these panels and the period,
 * business-type, sales-condition and granularity radio groups into a request, stores it in
 * cpsdxsRequestModel, runs the query on a background task behind a waiting overlay, and pages the
 * rows into dg_cpsdxs. PrintCpsdxsReport reuses that stored request, so a query must run first.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service;
using System.Windows.Threading;
using PelvaVia.Catering.Licenses;
using System.Drawing.Printing;
using PelvaVia.Catering.BusinessMethodService;
using System.Data;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Timers;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Service.Report;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        /// <summary>
        /// Prints an invoice for the current billnos. When Public.checkprinttype is 2, a language
        /// dialog comes first, and cancelling it aborts; otherwise languageID stays 0. After
        /// invoiceMsg reports success, the method shows a toast, then greys out and disables the
        /// button.
        /// </summary>
        private void Btn_byInvoice_Click(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled stops it from reaching handlers further along its
            // route. The null check lets the handler be called directly with null arguments.
            if (e != null) { e.Handled = true; }
            try
            {
                int languageID = 0;
                if (Public.checkprinttype == 2)
                {
                    PublicForms.LanguageChoice lc = new PublicForms.LanguageChoice(Public.checkprintlanguage)
                    {
                        Owner = this,
                        Background = { Opacity = 0.7 },
                        ShowInTaskbar = false
                    };
                    // The handler captures languageID by closure, so a value raised while the
                    // dialog is open is visible to the code after ShowDialog returns.
                    lc.OnSuccessed += delegate(int languageid) { languageID = languageid; };
                    if (!lc.ShowDialog().Value) { return; }
                }

                // Takes Item2 of the first printList entry whose Item1 is 2. The null-conditional
                // yields null when no entry matches, and that null is passed on to invoiceMsg.
                var routingId = printList.Where(s => s.Item1 == 2).FirstOrDefault()?.Item2;
                invoiceMsg invoicePrint = new invoiceMsg(0, 2, billnos, languageID, routingId)
                {
                    Owner = this,
                    Background = { Opacity = 0.7 },
                    ShowInTaskbar = false
                };
                if (invoicePrint.ShowDialog().Value)
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                    Btn_byInvoice.Background = brush999999;
                    Btn_byInvoice.Opacity = 0.3;
                    Btn_byInvoice.IsEnabled = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reissues an invoice from a label in the member recharge list. The label's Tag is passed
        /// to invoiceMsg together with the leading arguments 0 and 1, where Btn_byInvoice_Click
        /// passes 0 and 2. On success the method shows a toast and reloads the recharge data
        /// through GetMemberCityPament with reporthycz. Failures are written to the log.
        /// </summary>
        private void LblReInvoicePrint_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // If the sender is not a Label or its Tag is null, this line throws. The catch
                // below logs the error and no dialog opens.
                string sTag = (sender as Label).Tag.ToString();
                invoiceMsg invoice = new invoiceMsg(0, 1, sTag, 0)
                {
                    Owner = this,
                    Background = { Opacity = 0.7 },
                    ShowInTaskbar = false
                };
                if (invoice.ShowDialog().Value)
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Reissuesuccessfully").ToString());
                    GetMemberCityPament(reporthycz);
                }
            }
            catch (Exception ex)
            {
                WriteLog("会员充值补印发票出错：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the dish details of one print-log entry. The TextBlock's Tag holds a
        /// printerinfoid, which is matched against list_rplr. The first match supplies the dish
        /// list, table number, postage name and printer type to PrintDishesInfo. When nothing
        /// matches, tableNo and postageName are still empty strings when the dialog opens.
        /// </summary>
        private void PrintDishesInfo_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // Convert.ToInt32 on a null Tag gives 0, while a non-numeric Tag throws and is
                // logged by the catch below.
                int id = Convert.ToInt32((sender as TextBlock).Tag);
                reprintingClass rc = new reprintingClass();
                rc.printerinfoid = id;
                string tableNo = "";
                string postageName = "";
                if (list_rplr.Count > 0)
                {
                    foreach (ReportPrintLogReturns pc in list_rplr)
                    {
                        if (id == pc.printerinfoid)
                        {
                            dishesDatalist = pc.dishesdata;
                            tableNo = pc.headdata.tableno;
                            postageName = pc.headdata.postagename;
                            rc.printerType = pc.printerType;
                            // Stops at the first entry with this id, so later entries with the
                            // same printerinfoid are ignored.
                            break;
                        }
                    }
                }
                new PrintDishesInfo(rc, dishesDatalist, tableNo, postageName)
                {
                    Background = { Opacity = 0.7 },
                    Owner = this,
                    ShowInTaskbar = false
                }.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PrintDishesInfo_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reprints a print-log entry. It checks privileges for certain types, looks up the printer
        /// type, and asks printService to reprint. The returned message is always shown as a toast.
        /// Only code "0" reloads the log grid, using the last-used filters rplr, pname and dtname.
        /// </summary>
        private void Reprint_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // The Tag has the form "id-type". For example, "57-23" splits into "57" and "23",
                // giving id 57 and type 23. A Tag without '-' makes index 1 throw, and the catch
                // logs the error.
                int id = Convert.ToInt32((sender as TextBlock).Tag.ToString().Split('-')[0]);
                int type = Convert.ToInt32((sender as TextBlock).Tag.ToString().Split('-')[1]);
                // Only type codes in this fixed list need the reprintBill check; any other type
                // goes straight to the reprint.
                if (new List<int> { 103, 23, 4, 44, 502, 63, 702, 802, 84 }.Contains(type))
                {
                    // The privilege list is checked first. Authorizations is called with
                    // "reprintBill" only when the user lacks that privilege, and a false result
                    // ends the method without reprinting.
                    if (Public.PrivilegeList.Where(o => o.pvno == "reprintBill").Count() <= 0 && !Authorizations("", "", "reprintBill")) { return; }
                }
                reprintingClass rc = new reprintingClass();
                rc.printerinfoid = id;
                if (list_rplr.Count > 0)
                {
                    foreach (ReportPrintLogReturns pc in list_rplr)
                    {
                        if (id == pc.printerinfoid)
                        {
                            rc.printerType = pc.printerType;
                            break;
                        }
                    }
                }
                string msg = "";
                string code = "";
                // When the service returns null, msg and code stay empty. The toast then shows
                // empty text and the grid is not reloaded.
                ApiModel model = printService.GetReprintinginfo(rc, true);
                if (model != null)
                {
                    msg = model.msg;
                    code = model.code;
                }
                Toast.makeText(bd_dyrz, msg).show();
                if (code == "0")
                {
                    // Clears the grid's binding before the print log is queried again with the
                    // stored filters.
                    dg_dyrz.DataContext = null;
                    GetPrintLogReport(rplr, pname, dtname);
                }
            }
            catch (Exception ex)
            {
                WriteLog("Reprint_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Switches the business-report filter to shift mode. It shows spClassType and hides
        /// spMealPeriod. It also clears the two period-name selections and checks the first child
        /// of wp_yyrbpt, so the hidden mode's choices go back to that default. The first child must
        /// be a CheckBox; otherwise the cast yields null and the assignment throws.
        /// </summary>
        private void ClassType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            (sender as RadioButton).IsChecked = true;
            //索引表和整体统计都是显示按班次选择
            spClassType.Visibility = Visibility.Visible;
            spMealPeriod.Visibility = Visibility.Collapsed;
            yyrb_ptname = "";
            yyrb_ptnames = "";
            ((wp_yyrbpt.Children[0]) as System.Windows.Controls.CheckBox).IsChecked = true;
        }

        /// <summary>
        /// Mirror of ClassType_Checked for meal-period mode. It shows spMealPeriod, hides
        /// spClassType, clears only yyrb_ctnames and checks the first child of wp_yyrbct.
        /// </summary>
        private void MealSection_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            (sender as RadioButton).IsChecked = true;
            spClassType.Visibility = Visibility.Collapsed;
            spMealPeriod.Visibility = Visibility.Visible;
            yyrb_ctnames = "";
            ((wp_yyrbct.Children[0]) as System.Windows.Controls.CheckBox).IsChecked = true;
        }

        /// <summary>
        /// Shift mode for the dish sales filter. It shows sp_cpxsct and hides sp_cpxspt, clears
        /// cpxs_ptnames, and checks the first box of wp_cpxsct, the panel now visible.
        /// </summary>
        private void cpxs_ClassType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            (sender as RadioButton).IsChecked = true;
            //索引表和整体统计都是显示按班次选择
            sp_cpxsct.Visibility = Visibility.Visible;
            sp_cpxspt.Visibility = Visibility.Collapsed;
            cpxs_ptnames = "";
            ((wp_cpxsct.Children[0]) as System.Windows.Controls.CheckBox).IsChecked = true;
        }

        /// <summary>
        /// Meal-period mode for the dish sales filter. It shows sp_cpxspt and hides sp_cpxsct,
        /// clears cpxs_ctnames, and checks the first box of wp_cpxspt, the panel now visible.
        /// </summary>
        private void cpxs_MealSection_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            (sender as RadioButton).IsChecked = true;
            sp_cpxsct.Visibility = Visibility.Collapsed;
            sp_cpxspt.Visibility = Visibility.Visible;
            cpxs_ctnames = "";
            ((wp_cpxspt.Children[0]) as System.Windows.Controls.CheckBox).IsChecked = true;
        }

        /// <summary>
        /// Runs when a top-level category box is cleared and rebuilds the second tier from the top
        /// boxes still checked. Unchecking the "All" top box skips the rebuild and leaves only the
        /// first second-tier child. The rebuild does not apply the packflag and fatherid filters
        /// that cpsdxs_topType_Checked applies.
        /// </summary>
        private void cpsdxs_topType_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();
            // cpsdxs_allSecond.Tag is reset to "" here and becomes "0" as soon as any specific top
            // box is found checked. OpenCpsdxsbb later turns an empty Tag into id 0.
            cpsdxs_allSecond.Tag = "";
            //先判断二级菜品大类是否已存在
            if (cpsdxs_secondType != null && cpsdxs_secondType.Children.Count > 1)
            {
                // Keeps only index 0, the box that survives every rebuild. For example, with 5
                // children, RemoveRange(1, 4) removes indexes 1 to 4.
                cpsdxs_secondType.Children.RemoveRange(1, cpsdxs_secondType.Children.Count - 1);
            }
            //需要获取的父级菜品类型
            CheckBox cb = sender as CheckBox;
            //需要获取的子级菜品类型
            rc = new List<int>();
            // The "All" box is recognised by its localised text from the str_All resource, not by
            // its Tag, so the content string must match that resource exactly.
            if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (object tt in (cb.Parent as WrapPanel).Children)
                {
                    if (tt is CheckBox)
                    {
                        CheckBox ts = tt as CheckBox;
                        if (ts.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            if (ts.IsChecked.Value)
                            {
                                // Each specific top box must carry a numeric Tag. int.Parse throws
                                // on anything else, and this handler has no catch.
                                int id = int.Parse(ts.Tag.ToString());
                                rc.Add(id);
                                cpsdxs_allSecond.Tag = "0";
                            }
                        }
                    }
                }
                // For each selected parent id, the loop scans every listCaiLei entry and adds one
                // box per child whose fatherid matches. Boxes appear grouped by parent, in the
                // order the parents were selected.
                foreach (int one in rc)
                {
                    foreach (reportcategory rrc in listCaiLei)
                    {
                        if (rrc.fatherid == one)
                        {
                            CheckBox cbFatherType = new CheckBox();
                            //菜品类型名称&ID
                            cbFatherType.Content = rrc.rcname;
                            cbFatherType.Tag = rrc.rcid;
                            //加载CheckBox选中和未选中事件
                            cbFatherType.Checked += cpsdxs_secondType_Checked;
                            cbFatherType.Unchecked += cpsdxs_secondType_Unchecked;
                            //触屏选中和取消
                            cbFatherType.TouchDown += cpsdxs_secondType_TouchDown;
                            //加载CheckBox的样式
                            cbFatherType.Style = (Style)this.FindResource("cb_styleReport");
                            //添加到界面
                            cpsdxs_secondType.Children.Add(cbFatherType);
                        }
                    }
                }
                // Re-checks the first second-tier box so the tier starts from its default after
                // the rebuild.
                if (cpsdxs_secondType.Children.Count > 0)
                {
                    (cpsdxs_secondType.Children[0] as CheckBox).IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Gives touch input the same toggle as a click. The box's state is flipped, and the
        /// matching handler is called directly with the touch arguments. Marking the touch event
        /// handled keeps WPF from promoting it to mouse input, so the box is not toggled a second
        /// time. Assigning IsChecked also raises Checked or Unchecked, so any handler attached to
        /// those events runs as well.
        /// </summary>
        private void cpsdxs_secondType_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                CheckBox cb = sender as CheckBox;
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
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Rebuilds the second tier after a top-level box is checked. Checking "All" unchecks every
        /// specific top box and lists every category that passes the filter. Checking a specific
        /// box unchecks "All" and lists only the children of the checked parents. In both cases the
        /// second-tier "All" box is selected at the end.
        /// </summary>
        private void cpsdxs_topType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();
            cpsdxs_allSecond.Tag = "";
            //先判断二级菜品大类是否已存在
            if (cpsdxs_secondType != null && cpsdxs_secondType.Children.Count > 1)
            {
                cpsdxs_secondType.Children.RemoveRange(1, cpsdxs_secondType.Children.Count - 1);
            }
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            //需要获取的父级菜品类型
            rc = new List<int>();
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (object tt in (cb.Parent as WrapPanel).Children)
                {
                    if (tt is CheckBox)
                    {
                        CheckBox ts = tt as CheckBox;
                        if (ts.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            ts.IsChecked = false;
                        }
                    }
                }
                //添加子级菜品类型
                foreach (reportcategory rpc in listCaiLei)
                {
                    // Keeps categories with a nonzero fatherid and packflag 0, and leaves out
                    // those whose fatherid is 60. The per-parent branch below uses the same
                    // filter.
                    if (rpc.fatherid != 0 && rpc.packflag == 0 && rpc.fatherid != 60)
                    {
                        CheckBox cbFatherType = new CheckBox();
                        //菜品类型名称&ID
                        cbFatherType.Content = rpc.rcname;
                        cbFatherType.Tag = rpc.rcid;
                        //加载CheckBox选中和未选中事件
                        cbFatherType.Checked += cb_secondType_Checked;
                        cbFatherType.Unchecked += cb_secondType_Unchecked;
                        //触屏选中和取消
                        cbFatherType.TouchDown += Cb_secondType_TouchDown;
                        //加载CheckBox的样式
                        cbFatherType.Style = (Style)this.FindResource("cb_styleReport");
                        //添加到界面
                        cpsdxs_secondType.Children.Add(cbFatherType);
                    }
                }
            }
            else
            {
                foreach (object tt in (cb.Parent as WrapPanel).Children)
                {
                    if (tt is CheckBox)
                    {
                        CheckBox ts = tt as CheckBox;
                        if (ts.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            if (ts.IsChecked.Value)
                            {
                                int id = int.Parse(ts.Tag.ToString());
                                rc.Add(id);
                                cpsdxs_allSecond.Tag = "0";
                            }
                        }
                        else
                        {
                            // Checking a specific top box clears the "All" box in the same panel,
                            // so the two kinds never stay checked together.
                            ts.IsChecked = false;
                        }
                    }
                }
                foreach (int one in rc)
                {
                    foreach (reportcategory rpc in listCaiLei)
                    {
                        if (rpc.fatherid == one && rpc.packflag == 0 && rpc.fatherid != 60)
                        {
                            CheckBox cbFatherType = new CheckBox();
                            //菜品类型名称&ID
                            cbFatherType.Content = rpc.rcname;
                            cbFatherType.Tag = rpc.rcid;
                            //加载CheckBox选中和未选中事件
                            cbFatherType.Checked += cpsdxs_secondType_Checked;
                            cbFatherType.Unchecked += cpsdxs_secondType_Unchecked;
                            //触屏选中和取消
                            cbFatherType.TouchDown += cpsdxs_secondType_TouchDown;
                            //加载CheckBox的样式
                            cbFatherType.Style = (Style)this.FindResource("cb_styleReport");
                            //添加到界面
                            cpsdxs_secondType.Children.Add(cbFatherType);
                        }
                    }
                }
            }
            // Every child of cpsdxs_secondType must be a CheckBox; otherwise the cast yields null
            // and this loop throws. Selecting the second-tier "All" box means that, after any
            // top-level check, the default is every category under the chosen parents.
            foreach (object rdt in cpsdxs_secondType.Children)
            {
                CheckBox crb = rdt as CheckBox;
                if (crb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                {
                    crb.IsChecked = true;
                }
            }
        }

        private void cpsdxs_secondType_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            CheckBox cb = sender as CheckBox;
            if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (object tt in (cb.Parent as WrapPanel).Children)
                {
                    if ((tt as CheckBox).IsChecked.Value)
                    {
                        int id = int.Parse(cb.Tag.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Keeps "All" and the specific boxes exclusive in the second tier. Checking "All" unchecks
        /// every specific box. Checking a specific box unchecks only "All", so several specific
        /// boxes can stay checked together.
        /// </summary>
        private void cpsdxs_secondType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (object tt in (cb.Parent as WrapPanel).Children)
                {
                    if (tt is CheckBox)
                    {
                        CheckBox ts = tt as CheckBox;
                        if (ts.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            ts.IsChecked = false;
                        }
                    }
                }
            }
            else
            {
                foreach (object tt in (cb.Parent as WrapPanel).Children)
                {
                    if (tt is CheckBox)
                    {
                        CheckBox ts = tt as CheckBox;
                        if (ts.IsChecked.Value)
                        {
                            if (ts.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                ts.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(ts.Tag.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same "All" exclusivity to the store-category panel, but here "All" is the
        /// box whose Tag converts to 0. Convert.ToInt32 turns a null Tag into 0, so such a box
        /// counts as "All". An empty-string Tag throws a FormatException.
        /// </summary>
        private void cpsdxs_cpxsShopShow_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            //当点击为全部时，清空其他已选中项目
            if (Convert.ToInt32(cb.Tag) == 0)
            {
                foreach (object ts in (cb.Parent as WrapPanel).Children)
                {
                    if (ts is CheckBox)
                    {
                        CheckBox tts = ts as CheckBox;
                        if (Convert.ToInt32(tts.Tag) != 0)
                        {
                            tts.IsChecked = false;
                        }
                    }
                }
            }
            else
            {
                foreach (object ts in (cb.Parent as WrapPanel).Children)
                {
                    if (ts is CheckBox)
                    {
                        CheckBox tts = ts as CheckBox;
                        if (tts.IsChecked.Value && Convert.ToInt32(tts.Tag) == 0)
                        {
                            tts.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the dish time-interval sales query from the filter panels, runs it behind a
        /// waiting overlay, and shows the first page of results. Errors of any kind end up in the
        /// log at the bottom, and the report then does not open.
        /// </summary>
        void OpenCpsdxsbb()
        {
            try
            {
                string startTime = cpsdxs_timeStart.Content.ToString();
                string endTime = cpsdxs_timeEnd.Content.ToString();
                string startPeriod = cpsdxs_hourStart.SelectedValue.ToString();
                string endPeriod = cpsdxs_hourEnd.SelectedValue.ToString();
                var businessTypeList = new List<Tuple<int, string>>();
                // Iterating Children as RadioButton throws InvalidCastException if the panel holds
                // any other element type, and the error is logged. The same applies to the
                // CheckBox loops below.
                foreach (RadioButton rb in cpsdxs_ywlx.Children)
                {
                    if (rb.IsChecked.Value)
                    {
                        // The loop stops at the first checked button. If none is checked, the list
                        // stays empty and First() below throws, so a business type must be
                        // selected.
                        businessTypeList.Add(new Tuple<int, string>(int.Parse(rb.Tag.ToString()), rb.Content.ToString()));
                        break;
                    }
                }
                // The top tier, second tier and store panels allow several checked boxes, so all
                // of them are collected as (Tag id, text) pairs.
                var listTopType = new List<Tuple<int, string>>();
                foreach (CheckBox rb in cpsdxs_topType.Children)
                {
                    if (rb.IsChecked.Value)
                    {
                        listTopType.Add(new Tuple<int, string>(int.Parse(rb.Tag.ToString()), rb.Content.ToString()));
                    }
                }
                var listSecondType = new List<Tuple<int, string>>();
                foreach (CheckBox rb in cpsdxs_secondType.Children)
                {
                    if (rb.IsChecked.Value)
                    {
                        // A checked box with an empty Tag, such as cpsdxs_allSecond after the
                        // top-tier handlers clear it, gets "0" written back to the control itself.
                        // That lets int.Parse succeed and marks the box as id 0.
                        if (rb.Tag.ToString() == "")
                        {
                            rb.Tag = "0";
                        }
                        listSecondType.Add(new Tuple<int, string>(int.Parse(rb.Tag.ToString()), rb.Content.ToString()));
                    }
                }
                var listShopShow = new List<Tuple<int, string>>();
                foreach (CheckBox rb in cpsdxs_ShopShow.Children)
                {
                    if (rb.IsChecked.Value)
                    {
                        listShopShow.Add(new Tuple<int, string>(int.Parse(rb.Tag.ToString()), rb.Content.ToString()));
                    }
                }
                var listSaleCondition = new List<Tuple<int, string>>();
                foreach (RadioButton rb in cpsdxs_3.Children)
                {
                    if (rb.IsChecked.Value)
                    {
                        listSaleCondition.Add(new Tuple<int, string>(int.Parse(rb.Tag.ToString()), rb.Content.ToString()));
                        break;
                    }
                }
                // The granularity list is read only into periodgranularity. Like the business type
                // and sales condition, it needs one checked button or First() throws.
                var listTimeGranularity = new List<Tuple<int, string>>();
                foreach (RadioButton rb in cpsdxs_4.Children)
                {
                    if (rb.IsChecked.Value)
                    {
                        listTimeGranularity.Add(new Tuple<int, string>(int.Parse(rb.Tag.ToString()), rb.Content.ToString()));
                        break;
                    }
                }
                //查询条件
                lbl_desc.Text = startTime + Application.Current.FindResource("reportMain_13").ToString() + endTime +
                   " / " + startPeriod + Application.Current.FindResource("reportMain_13")
                    .ToString() + endPeriod + " / " +
                    Application.Current.FindResource("str_lbl_businessType").ToString() + businessTypeList.First().Item2 + " / " +
                    Application.Current.FindResource("reportMain_3").ToString() + listSaleCondition.First().Item2;

                // rcids and storecategoryids start empty, and the request is sent with empty lists
                // unless the rules below fill them.
                var requestModel = new DishesTimeIntervalSaleRequestModel()
                {
                    starttime = startTime,
                    endtime = endTime,
                    startperiod = startPeriod,
                    endperiod = endPeriod,
                    rcids = new List<int>(),
                    storecategoryids = new List<int>(),
                    businesstype = (int)businessTypeList.First().Item1,
                    salesstatistics = (int)listSaleCondition.First().Item1,
                    periodgranularity = (int)listTimeGranularity.First().Item1,
                    computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP,
                    handletype = 0 // 0=查询，1=打印
                };

                // When the second tier holds only the id-0 box, the category ids come from the
                // boxes present in that tier. Suppose top boxes 3 and 5 are checked and the tier
                // shows boxes tagged 0, 31, 32 and 51; then rcids becomes [31, 32, 51]. If the top
                // tier holds only id 0, rcids stays empty. When specific second-tier boxes are
                // checked, such as 31 and 51, exactly those ids are sent.
                if (listSecondType.Count == 1 && listSecondType[0].Item1 == 0)
                {
                    if (!(listTopType.Count == 1 && listTopType[0].Item1 == 0))
                    {
                        if (listTopType.Count > 0)
                        {
                            List<int> rcIds = new List<int>();
                            foreach (CheckBox topcb in cpsdxs_secondType.Children)
                            {
                                // Boxes whose Tag is empty or "0" are skipped, so the id-0 "All"
                                // box never appears among the ids.
                                if (topcb.Tag.ToString() != "" && topcb.Tag.ToString() != "0")
                                {
                                    rcIds.Add(int.Parse(topcb.Tag.ToString()));
                                }
                                requestModel.rcids = rcIds;
                            }
                        }
                    }
                }
                else
                {
                    if (listSecondType.Count > 0)
                    {
                        List<int> rcIds = new List<int>();
                        foreach (Tuple<int, string> rid in listSecondType)
                        {
                            rcIds.Add(rid.Item1);
                        }
                        requestModel.rcids = rcIds;
                    }
                }
                // The store filter stays empty when the only selection is id 0, or when nothing is
                // checked. Otherwise every checked id is sent; for example, {2, 4} gives [2, 4].
                if (listShopShow.Count != 1 || listShopShow[0].Item1 != 0)
                {
                    if (listShopShow.Count > 0)
                    {
                        List<int> storecategoryids = new List<int>();
                        foreach (Tuple<int, string> scid in listShopShow)
                        {
                            storecategoryids.Add(scid.Item1);
                        }
                        requestModel.storecategoryids = storecategoryids;
                    }
                }
                // The request is kept for PrintCpsdxsReport, which prints with these same filters.
                cpsdxsRequestModel = requestModel;

                ApiModel<DishesTimeIntervalSaleModel> dataList = null;
                // isContinue is shared with the background task. It tells the task whether the
                // overlay still needs to be closed by the query.
                IPageWaiting pageWait = new PageWaitingService(PageWaitingType.Blue).CreateReportPageWaiting();
                bool isContinue = true;
                // When the overlay raises CloseEvent, the query is marked abandoned. dataList is
                // preset to a code "-1" result, which routes the checks below to the empty-result
                // reminder.
                pageWait.CloseEvent += (s, e) =>
                {
                    isContinue = false;
                    dataList = new ApiModel<DishesTimeIntervalSaleModel>()
                    {
                        code = "-1",
                        msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                    };
                };
                //非UI线程及时响应
                Task.Factory.StartNew(() =>
                {
                    dataList = new ReportService().GetDishesTimeIntervalSale(requestModel, false);
                    // The overlay is a UI object, so the close is marshalled to the UI thread. It
                    // is skipped if CloseEvent has already marked the query abandoned.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (isContinue && pageWait != null)
                        {
                            pageWait._Close();
                        }
                    }));
                });
                // The result checks run after _Show returns and read whatever dataList holds at
                // that moment. A null result or a code other than "0" shows the empty-result
                // reminder.
                pageWait._Show();
                if (dataList != null && dataList.code == "0")
                {
                    if (dataList.list != null && dataList.list.Count == 0)
                    {
                        new SimpleReminder(Application.Current.FindResource("str_Thequeryresultisempty").ToString(),2).ShowDialog();
                    }
                    else
                    {
                        // Flags the last returned row as bold; Dg_cpsdxs_LoadingRow applies the
                        // bold weight when that row is displayed.
                        dataList.list[dataList.list.Count - 1].isBold = 1;
                        // The paging state is stored in the pageindex_yyrb, count_yyrb,
                        // pagesize_yyrb and pagecount_yyrb fields, so it stays available after
                        // this method ends.
                        pageindex_yyrb = 0;
                        cpsdxs_data = dataList.list;
                        count_yyrb = cpsdxs_data.Count;
                        bd_cpsdxs.Height = ScreenH - 130;
                        // Each row is counted as 60 units high and partial rows are dropped. For
                        // example, ScreenH 1080 gives a height of 950; 950 / 60 = 15.83, so 15
                        // rows fit on a page.
                        double rowsPerPage = bd_cpsdxs.Height / 60.0;
                        pagesize_yyrb = Convert.ToInt32(Math.Floor(rowsPerPage));
                        //显示的时候统一按+1的方式
                        int pIndex = count_yyrb == 0 ? 0 : pageindex_yyrb + 1;
                        // The page count rounds up. For example, 32 rows at 15 per page leave a
                        // remainder of 2, so 32 / 15 + 1 = 3 pages and the label shows "1/3".
                        pagecount_yyrb = count_yyrb % pagesize_yyrb == 0 ? count_yyrb / pagesize_yyrb : (count_yyrb / pagesize_yyrb) + 1;
                        lbl_pageShow.Content = string.Format("{0}/{1}", pIndex, pagecount_yyrb);
                        //渲染列表
                        dg_cpsdxs.DataContext = cpsdxs_data.Take(pagesize_yyrb);
                        // Swaps the description panel for the report panel and shows the print
                        // icon. The lbl_tjmx label is collapsed with zero width and margin, the
                        // icon is right-aligned, and the sp_hj panel is emptied for this report.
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
                }
                else
                {
                    new SimpleReminder(Application.Current.FindResource("str_Thequeryresultisempty").ToString(), 2).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Failures such as a missing radio selection, a non-numeric Tag or a failed query
                // are only logged, with no message to the user.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("报表,打开菜品时段销售报表", ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Prints the report with the filters of the last query. The stored request's handletype
        /// becomes 1 and stays 1, while OpenCpsdxsbb builds a fresh request with handletype 0 for
        /// each query. If no query has run yet, cpsdxsRequestModel is null; the catch then logs the
        /// error and shows the print-failed toast.
        /// </summary>
        void PrintCpsdxsReport()
        {
            try
            {
                cpsdxsRequestModel.handletype = 1;
                ApiModel<DishesTimeIntervalSaleModel> dataList = new ReportService().GetDishesTimeIntervalSale(cpsdxsRequestModel, true);
                string Msg = dataList?.msg;
                // A null result also differs from "0", so the message box opens with a null
                // message and no success toast is shown.
                if (dataList?.code != "0")
                {
                    MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Msg, MsgBoxButton.OK, MsgBoxImage.Success)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    mb.ShowDialog();
                    return;
                }
                ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Dishesprintingfailed").ToString() + ex.Message + ex.StackTrace);
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printingfailedpleasetryagain").ToString()).show();
            }

        }

        /// <summary>
        /// Bolds rows whose item has isBold set to 1, which OpenCpsdxsbb sets only on the last row
        /// of the result. Rows whose item is not a DishesTimeIntervalSaleModel are left unchanged.
        /// </summary>
        private void Dg_cpsdxs_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DishesTimeIntervalSaleModel _DishesTimeIntervalSaleModel = (e.Row.Item as DishesTimeIntervalSaleModel);
            if (_DishesTimeIntervalSaleModel != null && _DishesTimeIntervalSaleModel.isBold == 1)
            {
                e.Row.FontWeight = FontWeights.Bold;
            }
        }
    }
}
