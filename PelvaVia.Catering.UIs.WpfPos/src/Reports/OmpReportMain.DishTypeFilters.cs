/*
 * Builds and reacts to the filter controls of a report window: radio buttons for bill source,
 * business type and giving or return reasons, check boxes for two levels of dish categories, and
 * the dish lists shown in three list views. Load methods fill WrapPanels from fixed resource
 * strings, shared static lists or one report-service call, then check the first control, which
 * fires the matching handler so each filter field starts in its 'All' state. Handlers copy the
 * chosen Tag or Content text into window fields that hold the query conditions. Special cases are
 * chosen by comparing button text with localized resource strings. Touch events are routed into
 * the same handlers as Checked events, and the top-level category handlers rebuild the
 * second-level category panel on every change.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

/// <summary>
/// OmpReportMain.xaml 的交互逻辑
/// </summary>
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class OmpReportMain : Window
    {
        /// <summary>
        /// Records the chosen giving reason in two fields: the remark filter and the reason label.
        /// A button whose text equals the str_All resource counts as 'All', which empties the
        /// remark filter while the label keeps the 'All' text; any other button puts its text into
        /// both fields.
        /// </summary>
        private void rb_giveremark_Checked(object sender, RoutedEventArgs e)
        {
            // e is checked for null so that code can call this handler directly without event
            // arguments; marking it handled stops the Checked event going further up the tree.
            if (e != null) e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                zcmx_giveRemarks = rb.Content.ToString();
                zcmx_reasons = rb.Content.ToString();
            }
            else
            {
                zcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
                zcmx_giveRemarks = "";
            }
        }
        #region WX_碰端报表---po2.0
        /// <summary>
        /// List order and ids are: 'All' = -100, two entries with literal names = -1 and -2, then
        /// six takeaway platforms whose names come from resources, with ids 1, 2, 3, 7, 8 and 9.
        /// The shared field d is assigned a new object for each entry, so every list item is a
        /// separate object.
        /// </summary>
        private void LoadBillsourse()
        {
            listBillSourse = new List<dictionary>();
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_All").ToString();
            d.dnid = -100;
            listBillSourse.Add(d);
            //2022/07/08 虚拟
            d = new dictionary();
            d.dnname = "Eco";
            d.dnid = -1;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = "收银";
            d.dnid = -2;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_MEITUANtakeaway").ToString();// "美团外卖";
            d.dnid = 1;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_Baidutakeaway").ToString(); //"百度外卖";
            d.dnid = 2;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_ELEMEtakeaway").ToString();//"饿了么外卖";
            d.dnid = 3;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_AOMItakeaway").ToString();// "奥买外卖";
            d.dnid = 7;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_FENGSHItakeaway").ToString();// "蜂狮外卖";
            d.dnid = 8;
            listBillSourse.Add(d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_Othertakeaway").ToString();// "其他外卖";
            d.dnid = 9;
            listBillSourse.Add(d);
            foreach (var item in listBillSourse)
            {
                // Content shows the name and Tag keeps the numeric id, which rb_BillSourse_Checked
                // parses back into billSourseType.
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Style = (Style)this.FindResource("rb_styleReport");
                rb.Checked += rb_BillSourse_Checked;
                // TouchEventArgs derives from RoutedEventArgs, so a touch can call the same
                // handler as Checked.
                rb.TouchDown += rb_BillSourse_Checked;
                wp_billsoure.Children.Add(rb);
            }
            // Checking the first button ('All') raises Checked, so billSourseType starts at -100
            // and zdcx_zdsource starts with the 'All' text.
            if (wp_billsoure.Children.Count > 0)
            {
                (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
            }
        }
        /// <summary>
        /// Stores the bill-source id and text used by the bill query. Rb_BusinessType_Checked
        /// resets both fields and decides which of these buttons are visible.
        /// </summary>
        private void rb_BillSourse_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            RadioButton rb = sender as RadioButton;
            // On a touch, setting IsChecked selects the button at once; if it was not checked yet,
            // this raises Checked and re-enters the handler, which repeats the same assignments.
            rb.IsChecked = true;
            // Tag always holds the int id set in LoadBillsourse, so a Tag of -100 becomes the
            // string "-100" and parses back to -100.
            billSourseType = int.Parse(rb.Tag.ToString());
            zdcx_zdsource = rb.Content.ToString();
        }
        #endregion

        #region 业务类型
        /// <summary>
        /// The four entries are 'All' = -1 and three types = 1, 2 and 3; each Insert goes to the
        /// next free index, so the order is the same as adding them.
        /// </summary>
        private void LoadBusinessType()
        {
            listBusinessType = new List<dictionary>();
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_All").ToString();
            d.dnid = -1;
            listBusinessType.Insert(0, d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_Stayin").ToString();
            d.dnid = 1;
            listBusinessType.Insert(1, d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_Takeaway").ToString();
            d.dnid = 2;
            listBusinessType.Insert(2, d);
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_Takeout").ToString();
            d.dnid = 3;
            listBusinessType.Insert(3, d);
            //全部新版 
            foreach (dictionary item in listBusinessType)
            {
                // A WPF element can have only one parent panel, so each of the four panels gets
                // its own RadioButton with the same text and id.
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Checked += Rb_BusinessType_Checked;
                rb.TouchDown += Rb_BusinessType_Checked;
                rb.Style = (Style)this.FindResource("rb_styleReport");
                wp_businesstype.Children.Add(rb);
                RadioButton rb1 = new RadioButton();
                rb1.Content = item.dnname;
                rb1.Tag = item.dnid;
                rb1.Checked += Rb_YyrbBusinessType_Checked;
                rb1.TouchDown += Rb_YyrbBusinessType_Checked;
                rb1.Style = (Style)this.FindResource("rb_styleReport");

                wp_yyrbbusinesstype.Children.Add(rb1);

                RadioButton rb3 = new RadioButton();
                rb3.Content = item.dnname;
                rb3.Tag = item.dnid;
                rb3.Checked += Rb_CpxsBusinessType_Checked;
                rb3.TouchDown += Rb_CpxsBusinessType_Checked;
                rb3.Style = (Style)this.FindResource("rb_styleReport");
                wp_cpxsbusinesstype.Children.Add(rb3);

                // Buttons in cpsdxs_ywlx get no Checked or TouchDown handler, so choosing one
                // updates no field here.
                RadioButton rb2 = new RadioButton();
                rb2.Content = item.dnname;
                rb2.Tag = item.dnid;
                rb2.Style = (Style)this.FindResource("rb_styleReport");
                cpsdxs_ywlx.Children.Add(rb2);
            }

            // Checking the first button in each panel runs that panel's handler with 'All' (id
            // -1), so businessTypeZdcx, businessTypeYyrb and businessTypeCpxs all start at -1.
            if (wp_businesstype.Children.Count > 0)
            {
                (wp_businesstype.Children[0] as RadioButton).IsChecked = true;
            }
            if (wp_yyrbbusinesstype.Children.Count > 0)
            {
                (wp_yyrbbusinesstype.Children[0] as RadioButton).IsChecked = true;
            }
            if (wp_cpxsbusinesstype.Children.Count > 0)
            {
                (wp_cpxsbusinesstype.Children[0] as RadioButton).IsChecked = true;
            }
            if (cpsdxs_ywlx.Children.Count > 0)
            {
                (cpsdxs_ywlx.Children[0] as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// Business-type handler for the dish-sales filter. It first clears the bl id list and
        /// names, so changing the type never keeps an earlier bl choice. Takeaway hides the bl and
        /// practice panels and empties the practice filter; any other type shows the bl panel,
        /// restores the practice filter from practiceidTemp and practicenamesTemp, and re-checks
        /// the first bl box.
        /// </summary>
        private void Rb_CpxsBusinessType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            businessTypeCpxs = int.Parse(rb.Tag.ToString());
            //市别类型
            cpxs_businesstype = rb.Content.ToString();
            //清空上次查询的市别列表
            cpxs_blids = new List<int>();
            cpxs_blnames = "";
            //如果选择全部,则设置为默认,否则为选中的值
            if (cpxs_businesstype == Application.Current.TryFindResource("str_Takeaway").ToString())
            {//pos2.0 外卖菜品没有做法
                sp_cpxsbl.Visibility = Visibility.Collapsed;
                spPractice.Visibility = Visibility.Collapsed;
                cpxs_practiceid = new List<int>();
                cpxs_practicenames = "";
            }
            else
            {
                sp_cpxsbl.Visibility = Visibility.Visible;
                // spPractice is made visible only while rb_Yj is unchecked; when rb_Yj is checked
                // this handler leaves its visibility as it was.
                if (!rb_Yj.IsChecked.Value)
                {
                    spPractice.Visibility = Visibility.Visible;

                }

                // This assigns the same list object, not a copy, so cpxs_practiceid and
                // practiceidTemp refer to one list from here on.
                cpxs_practiceid = practiceidTemp;
                cpxs_practicenames = practicenamesTemp;
                // Checking the first bl box raises its Checked event only if it was unchecked; WPF
                // raises nothing when the value does not change.
                if (wp_cpxsbl.Children != null && wp_cpxsbl.Children.Count > 0)
                {
                    (wp_cpxsbl.Children[0] as CheckBox).IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Same pattern for the daily business report, without a practice panel: takeaway hides
        /// sp_yyrbbl, and any other type shows it and checks the first box in wp_yyrbbl.
        /// </summary>
        private void Rb_YyrbBusinessType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            businessTypeYyrb = int.Parse(rb.Tag.ToString());
            //市别类型
            yyrb_businesstype = rb.Content.ToString();
            //清空上次查询的市别列表
            yyrb_blids = new List<int>();
            yyrb_blnames = "";
            //如果选择全部,则设置为默认,否则为选中的值
            if (yyrb_businesstype == Application.Current.TryFindResource("str_Takeaway").ToString())
            {
                sp_yyrbbl.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_yyrbbl.Visibility = Visibility.Visible;
                if (wp_yyrbbl.Children != null && wp_yyrbbl.Children.Count > 0)
                {
                    (wp_yyrbbl.Children[0] as CheckBox).IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 选中业务类型按钮,控制市别是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rb_BusinessType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            // Tag holds the business-type id from LoadBusinessType, for example -1 for 'All'.
            businessTypeZdcx = int.Parse(rb.Tag.ToString());
            //市别类型
            zdcx_businesstype = rb.Content.ToString();
            //清空上次查询的市别列表
            zdcx_blids = new List<int>();
            zdcx_blnames = "";
            //清空账单来源
            zdcx_zdsource = "";
            // The bill source is reset to -100 before the buttons are filtered. If the first
            // bill-source button is already checked, checking it again raises no event, so
            // zdcx_zdsource stays empty instead of holding the 'All' text.
            billSourseType = -100;
            // Three cases, chosen by display text. Takeaway shows only 'All' and the takeaway
            // platforms. 'All' shows every source. Any other type shows 'All' and the two
            // literal-named sources. Each case ends by checking the first bill-source button.
            if (zdcx_businesstype == Application.Current.TryFindResource("str_Takeaway").ToString())
            {
                // The allowed names are read from the same resources used in LoadBillsourse, so
                // buttons are matched by their text. The two literal-named entries are not in this
                // array, so they are collapsed.
                string[] sourse = new string[] {Application.Current.TryFindResource("str_All").ToString(),
                    Application.Current.TryFindResource("str_MEITUANtakeaway").ToString(),
                    Application.Current.TryFindResource("str_Baidutakeaway").ToString(),
                    Application.Current.TryFindResource("str_ELEMEtakeaway").ToString(),
                    Application.Current.TryFindResource("str_AOMItakeaway").ToString(), 
                    Application.Current.TryFindResource("str_FENGSHItakeaway").ToString(),
                    Application.Current.TryFindResource("str_Othertakeaway").ToString()};
                // The bl panel is hidden and none of its boxes is checked, so zdcx_blids stays the
                // empty list set above.
                sp_zdcxbl.Visibility = Visibility.Collapsed;
                if (wp_billsoure.Children != null && wp_billsoure.Children.Count > 0)
                {
                    foreach (var item in wp_billsoure.Children)
                    {
                        if (item is RadioButton)
                        {
                            RadioButton rb_item = item as RadioButton;
                            // Content is an object, but it holds a string, so Contains compares by
                            // string value. For example, the button whose text equals the str_All
                            // resource stays visible.
                            if (!sourse.Contains(rb_item.Content))
                            {
                                rb_item.Visibility = Visibility.Collapsed;//20230130
                            }
                            else
                            {
                                rb_item.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
                }
            }
            //2022/07/13 虚拟全部
            else if (zdcx_businesstype == Application.Current.TryFindResource("str_All").ToString())
            {
                // For 'All' the bl panel is shown and its first box is checked again, because the
                // bl fields were just cleared.
                sp_zdcxbl.Visibility = Visibility.Visible;
                if (wp_zdcxbl.Children != null && wp_zdcxbl.Children.Count > 0)
                {
                    (wp_zdcxbl.Children[0] as CheckBox).IsChecked = true;
                }
                // Every bill source is made visible again, undoing any filtering done by an
                // earlier business-type choice.
                if (wp_billsoure.Children != null && wp_billsoure.Children.Count > 0)
                {
                    foreach (var item in wp_billsoure.Children)
                    {
                        if (item is RadioButton)
                        {
                            (item as RadioButton).Visibility = Visibility.Visible;
                        }
                    }
                    (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
                }
            }
            else
            {
                //2022/07/13增加虚拟类型
                string[] sourse = new string[] {Application.Current.TryFindResource("str_All").ToString(),
                    "Eco",
                    "收银"
                };
                // For every type other than takeaway and 'All', the six platform buttons are
                // collapsed, leaving 'All' and the two literal-named sources.
                sp_zdcxbl.Visibility = Visibility.Visible;
                if (wp_zdcxbl.Children != null && wp_zdcxbl.Children.Count > 0)
                {
                    (wp_zdcxbl.Children[0] as CheckBox).IsChecked = true;
                }
                if (wp_billsoure.Children != null && wp_billsoure.Children.Count > 0)
                {
                    foreach (var item in wp_billsoure.Children)
                    {
                        if (item is RadioButton)
                        {
                            RadioButton rb_item = item as RadioButton;
                            if (!sourse.Contains(rb_item.Content))
                            {
                                rb_item.Visibility = Visibility.Collapsed;//20230130
                            }
                            else
                            {
                                rb_item.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
                }
            }
        }

        #endregion

        #region 退菜理由
        /// <summary>
        /// The list starts with 'All' and two fixed promotion-cancel reasons, then appends every
        /// entry of BackRemarkList in its own order.
        /// </summary>
        private void LoadBackRemark()
        {
            listTCLY = new List<dictionary>();
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_All").ToString();
            // This entry gets no dnid; the buttons here carry the name in Tag, so ids are not read
            // from this list.
            listTCLY.Insert(0, d);
            d = new dictionary();
            //取消购买促销方案
            d.dnname = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();
            listTCLY.Insert(1, d);
            d = new dictionary();
            //取消复购优惠
            d.dnname = Application.Current.TryFindResource("str_CancelRepurchasePreferences").ToString();
            // Both fixed reasons go in at index 1, so this one pushes the previous one to index 2.
            // The final order is All, repurchase cancel, promotion cancel, then the static
            // reasons.
            listTCLY.Insert(1, d);
            for (int i = 0; i < BasicsStaticInformationClass.BackRemarkList.Count; i++)
            {
                listTCLY.Add(BasicsStaticInformationClass.BackRemarkList[i]);
            }
            foreach (dictionary item in listTCLY)
            {
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnname;
                rb.Style = (Style)this.FindResource("rb_styleReport");
                rb.Checked += rb_backremark_Checked;
                rb.TouchDown += rb_backremark_Checked;
                wp_tcreason.Children.Add(rb);
            }
            // Checking the first button runs rb_backremark_Checked with 'All', so tcmx_reasons
            // starts with the 'All' text and tcmx_backRemarks starts empty.
            if (wp_tcreason.Children.Count > 0)
            {
                (wp_tcreason.Children[0] as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// 退菜明细退菜原因
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_backremark_Checked(object sender, RoutedEventArgs e)
        {
            // Same rule as the giving-reason handler, applied to the return-detail fields: a
            // specific reason fills both fields with its text, while 'All' leaves the remark
            // filter empty.
            if (e != null) e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                tcmx_backRemarks = rb.Content.ToString();
                tcmx_reasons = rb.Content.ToString();
            }
            else
            {
                tcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
                tcmx_backRemarks = "";
            }
        }
        #endregion

        /// <summary>
        /// 获取菜品列表
        /// </summary>
        /// <returns></returns>
        private List<DishesForReport> GetDishesForPosReport()
        {
            // The report service is called once. On code "0" the list is stored in listDishes,
            // bound to the three views through LoadDishes, and returned. Any other code shows the
            // service message in a modal box and returns null.
            dishesList = new List<DishesForReport>();
            var message = "";
            var code = "";
            DishesForReportModel apiModel = reportService.GetDishesForPosReport(true);
            // If the service returns null, code stays empty and takes the error branch, so the box
            // opens with an empty message.
            if (apiModel != null)
            {
                message = apiModel.msg;
                code = apiModel.code;
            }
            if (code == "0")
            {
                // When list is null, dishesList keeps the empty list created above, so the views
                // are bound to an empty list and an empty list is returned.
                if (apiModel.list != null)
                {
                    dishesList = apiModel.list;
                }
                if (dishesList != null)
                {
                    listDishes = new List<DishesForReport>();
                    // listDishes ends up as the same list object as dishesList; the list created
                    // on the line above is replaced at once.
                    listDishes = dishesList;
                    LoadDishes(dishesList);
                    return dishesList;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                MsgBox box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), message, MsgBoxButton.OK, MsgBoxImage.None);
                // The owner keeps the box over this window, and ShowDialog blocks until the user
                // closes it.
                box.Owner = this;
                box.ShowInTaskbar = false;
                box.ShowDialog();
                return null;
            }
        }

        private void LoadDishes(List<DishesForReport> reportDishes)
        {
            #region 换用listView
            // Items with status 2 get the str_deleted resource text appended to their name. The
            // change is made on the objects themselves, so it also shows in listDishes and in
            // every view.
            foreach (var item in reportDishes)
            {
                if (item.status == 2)
                {
                    item.dishesname = item.dishesname + Application.Current.TryFindResource("str_deleted").ToString();
                }
            }
            // All three views share one list as ItemsSource. Each shows dishesname and uses
            // dishesno as its selected value.
            lst_cpxsDishes.ItemsSource = reportDishes;
            lst_tcmxDishes.ItemsSource = reportDishes;
            lst_zcmxDishes.ItemsSource = reportDishes;
            lst_cpxsDishes.DisplayMemberPath = "dishesname";
            lst_cpxsDishes.SelectedValuePath = "dishesno";

            lst_tcmxDishes.DisplayMemberPath = "dishesname";
            lst_tcmxDishes.SelectedValuePath = "dishesno";

            lst_zcmxDishes.DisplayMemberPath = "dishesname";
            lst_zcmxDishes.SelectedValuePath = "dishesno";
            #endregion
        }

        /// <summary>
        /// 获取菜品类别
        /// </summary>
        /// <returns></returns>
        private List<reportcategory> GetDishesType()
        {
            // Any exception while building the category panels is logged, shown as a toast over
            // gd_desc, and turned into a null result. For example, a null static list makes
            // listCaiLei.Count throw.
            try
            {
                listCaiLei = new List<reportcategory>();
                // listCaiLei refers to the shared static list itself; the new list created on the
                // line above is dropped.
                listCaiLei = BasicsStaticInformationClass.reportcategoryLists_V2;
                LoadDishesType();
                return listCaiLei;
            }
            catch (Exception ex)
            {
                WriteLog("GetDishesType方法：" + ex.Message);
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Failedtoloaddishespleasetryagain").ToString()).show();
                return null;
            }
        }

        /// <summary>
        /// 加载菜品类别
        /// </summary>
        private void LoadDishesType()
        {
            #region 报表调整       
            // Nothing is built when there are no categories. Two panels are filled: wp_topType,
            // which drives wp_secondType, and cpsdxs_topType. Each starts with an 'All' box.
            if (listCaiLei.Count > 0)
            {
                //全部
                CheckBox cb = new CheckBox();
                cb.Content = Application.Current.TryFindResource("str_All").ToString();
                cb.Checked += cb_topType_Checked;
                cb.Unchecked += cb_topType_Unchecked;
                cb.TouchDown += Cb_topType_TouchDown;
                cb.Style = (Style)this.FindResource("cb_styleReport");
                // The 'All' Tag is never parsed, because the handlers skip boxes with 'All' text
                // before calling int.Parse.
                cb.Tag = "";
                wp_topType.Children.Add(cb);

                //新版
                cb = new CheckBox();
                cb.Content = Application.Current.TryFindResource("str_All").ToString();
                cb.Checked += cpsdxs_topType_Checked;
                cb.Unchecked += cpsdxs_topType_Unchecked;
                cb.TouchDown += cpsdxs_topType_TouchDown;
                cb.Style = (Style)this.FindResource("cb_styleReport");
                cb.Tag = "0";
                cpsdxs_topType.Children.Add(cb);
                foreach (reportcategory item in listCaiLei)
                {
                    // Only categories with fatherid 0 and a non-empty fatherno become top-level
                    // boxes. Rows with any other fatherid are listed later as second-level boxes.
                    if (item.fatherid == 0 && item.fatherno != "" && item.fatherno != null)
                    {
                        CheckBox cb1 = new CheckBox();
                        cb1.Content = item.rcname;
                        // Tag keeps the int rcid, which the top-level handlers parse to find child
                        // categories.
                        cb1.Tag = item.rcid;
                        cb1.Checked += cb_topType_Checked;
                        cb1.Unchecked += cb_topType_Unchecked;
                        cb1.TouchDown += Cb_topType_TouchDown;
                        cb1.Style = (Style)this.FindResource("cb_styleReport");
                        wp_topType.Children.Add(cb1);

                        // wp_topType gets every top-level category, but cpsdxs_topType gets only
                        // those with packflag 0 and an rcid other than 60.
                        if (item.packflag == 0)// 0 会上菜 1 不上菜
                        {
                            if(item.rcid != 60) //排除券
                            { 
                                cb1 = new CheckBox();
                                cb1.Content = item.rcname;
                                cb1.Tag = item.rcid;
                                cb1.Checked += cpsdxs_topType_Checked;
                                cb1.Unchecked += cpsdxs_topType_Unchecked;
                                cb1.TouchDown += cpsdxs_topType_TouchDown;
                                cb1.Style = (Style)this.FindResource("cb_styleReport");
                                cpsdxs_topType.Children.Add(cb1);
                            }
                        }
                    }
                }
                // Checking 'All' in wp_topType runs cb_topType_Checked, which fills wp_secondType
                // with every second-level category.
                if (wp_topType.Children.Count > 0)
                {
                    (wp_topType.Children[0] as CheckBox).IsChecked = true;
                }

                if (cpsdxs_topType.Children.Count > 0)
                {
                    (cpsdxs_topType.Children[0] as CheckBox).IsChecked = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// A touch toggles the box directly and then calls the matching handler. Setting IsChecked
        /// already raises Checked or Unchecked, so the handler runs twice per touch: once from the
        /// event and once from the direct call. Marking the touch handled keeps WPF from promoting
        /// it to a mouse click that would toggle the box again. Exceptions are swallowed, so the
        /// box keeps whatever state it had when one was thrown.
        /// </summary>
        private void cpsdxs_topType_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    //如果选中，则改成未选中
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        cpsdxs_topType_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        cpsdxs_topType_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same toggle as cpsdxs_topType_TouchDown, applied to the boxes in wp_topType.
        /// </summary>
        private void Cb_topType_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    //如果选中，则改成未选中
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        cb_topType_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        cb_topType_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 取消菜品二级子类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_topType_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            txt_focus.Focus();
            cb_allSecond.Tag = "";
            // The second-level panel keeps only its first child. For example, 12 children become 1
            // through RemoveRange(1, 11).
            if (wp_secondType != null && wp_secondType.Children.Count > 1)
            {
                wp_secondType.Children.RemoveRange(1, wp_secondType.Children.Count - 1);
            }
            CheckBox chb = sender as CheckBox;
            rc = new List<int>();
            // Unchecking 'All' stops here, leaving rc empty and only the first second-level box.
            if (chb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                WrapPanel wp = (chb.Parent as WrapPanel);
                //查找选中哪几个二级类型（rcid）
                foreach (var item in wp.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cb = item as CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            if (cb.IsChecked.Value)
                            {
                                // Each top-level box that is still checked adds its rcid to rc and
                                // to the comma list in cb_allSecond.Tag. For example, checked ids
                                // 3 and 5 give "3,5,". Tag is an object, so += here joins strings.
                                int rcid = int.Parse(cb.Tag.ToString());
                                rc.Add(rcid);
                                cb_allSecond.Tag += rcid + ",";
                            }
                        }
                    }
                }
                // For each kept id, every category whose fatherid equals that id is added as a
                // second-level box, in rc order and then listCaiLei order. When rc is empty,
                // nothing is added.
                foreach (int dishesTypeNo in rc)
                {
                    foreach (reportcategory item in listCaiLei)
                    {
                        if (item.fatherid == dishesTypeNo)//20151211 原来是item1.fatherno==dishesTypeNo
                        {
                            CheckBox cb = new CheckBox();
                            cb.Content = item.rcname;
                            cb.Tag = item.rcid;
                            cb.Checked += cb_secondType_Checked;
                            cb.Unchecked += cb_secondType_Unchecked;
                            cb.TouchDown += Cb_secondType_TouchDown;
                            cb.Style = (Style)this.FindResource("cb_styleReport");
                            wp_secondType.Children.Add(cb);
                        }
                    }
                }
                // Checks the first second-level box; if it is already checked, WPF raises no
                // Checked event.
                if (wp_secondType.Children.Count > 0)//只选中二级全部
                {
                    (wp_secondType.Children[0] as CheckBox).IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Same toggle as the top-level touch handlers, applied to second-level boxes.
        /// </summary>
        private void Cb_secondType_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    //如果选中，则改成未选中
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        cb_secondType_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        cb_secondType_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void cb_topType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            txt_focus.Focus();
            // cb_allSecond.Tag is rebuilt from scratch on every change, so it lists only the ids
            // checked now.
            cb_allSecond.Tag = "";
            //清空上次查询的菜品类别,除全部选项外
            if (wp_secondType != null && wp_secondType.Children.Count > 1)
            {
                wp_secondType.Children.RemoveRange(1, (wp_secondType.Children.Count - 1));
            }

            CheckBox chb = sender as CheckBox;
            chb.IsChecked = true;
            rc = new List<int>();
            // Checking 'All' unchecks every other top-level box. Each uncheck re-enters
            // cb_topType_Unchecked, which clears the second level and rebuilds it from the boxes
            // still checked. After the last one, none remain checked, so the panel holds only its
            // first child before every category with fatherid not 0 is added.
            if (chb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                WrapPanel wp = (chb.Parent as WrapPanel);
                foreach (var item in wp.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cb = item as CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cb.IsChecked = false;
                        }
                    }
                }
                foreach (reportcategory item in listCaiLei)
                {
                    if (item.fatherid != 0)
                    {
                        CheckBox cb = new CheckBox();
                        cb.Content = item.rcname;
                        cb.Tag = item.rcid;
                        cb.Checked += cb_secondType_Checked;
                        cb.Unchecked += cb_secondType_Unchecked;
                        cb.TouchDown += Cb_secondType_TouchDown;
                        cb.Style = (Style)this.FindResource("cb_styleReport");
                        wp_secondType.Children.Add(cb);
                    }
                }
            }
            else
            {
                // Checking a specific category unchecks 'All'. 'All' is the first child of
                // wp_topType, so its Unchecked handler, which resets rc and cb_allSecond.Tag, runs
                // before any id is collected here.
                WrapPanel wp = (chb.Parent as WrapPanel);
                //查找选中哪几个二级类型（rcid）
                foreach (var item in wp.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cb = item as CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            if (cb.IsChecked.Value)
                            {
                                int rcid = int.Parse(cb.Tag.ToString());
                                rc.Add(rcid);
                                cb_allSecond.Tag += rcid + ",";
                            }
                        }
                        else
                        {
                            cb.IsChecked = false;
                        }
                    }
                }
                // Builds the second level from the checked top-level ids, the same way
                // cb_topType_Unchecked does.
                foreach (int dishesTypeNo in rc)
                {
                    foreach (reportcategory item in listCaiLei)
                    {
                        if (item.fatherid == dishesTypeNo)//20151211 原来是item1.fatherno==dishesTypeNo
                        {
                            CheckBox cb = new CheckBox();
                            cb.Content = item.rcname;
                            cb.Tag = item.rcid;
                            cb.Checked += cb_secondType_Checked;
                            cb.Unchecked += cb_secondType_Unchecked;
                            cb.TouchDown += Cb_secondType_TouchDown;
                            cb.Style = (Style)this.FindResource("cb_styleReport");
                            wp_secondType.Children.Add(cb);
                        }
                    }
                }
            }
            // Finally checks the second-level box whose text is 'All'. Every child is cast
            // straight to CheckBox, so the panel is expected to hold only check boxes.
            foreach (var item in wp_secondType.Children)
            {
                CheckBox cb_item = item as CheckBox;
                if(cb_item.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())

                {
                    cb_item.IsChecked = true;
                }
            }
        }
    }
}
