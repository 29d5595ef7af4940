/*
 * Builds the filter pickers for the report window's query tabs at runtime. It creates radio
 * buttons for bill source, business type and return reason, check boxes for top-level and
 * second-level dish categories, and binds the dish list to three list boxes. Each Load method
 * fills a list of entries, creates one styled control per entry with the entry's id or name in
 * Tag, and then checks the first control. Checking it raises that control's handler, so the shared
 * per-tab fields such as billSourseType, businessTypeZdcx and rc start from the All choice.
 * Choices such as All or takeaway are recognised by comparing a control's Content with the
 * localized resource string, so Content must keep the exact resource text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models;

using PelvaVia.Catering.Models.Returns;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;




using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// Main.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {

   
        /// <summary>
        /// Fills wp_billsoure with one radio button per bill source. Rb_BusinessType_Checked later
        /// shows or hides these buttons by their Content, so the names set here must match the
        /// strings it compares against.
        /// </summary>
        private void LoadBillsourse()
        {
            // A new list is made on each call, and the shared field d is reused as the scratch
            // entry for every item below.
            listBillSourse = new List<dictionary>();
            //全部
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_All").ToString(), dnid = -1 };
            // Each Insert uses the next free index, so these calls act like Add and the list order
            // equals the order written here.
            listBillSourse.Insert(0, d);
            //POS
             d = new dictionary() { dnname = "POS", dnid = 0 };
            listBillSourse.Insert(1, d);
            //微信
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_Sweep").ToString(), dnid = 1 };
            listBillSourse.Insert(2, d);
            //微店
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_WeChatorder").ToString(), dnid = 2 };
            listBillSourse.Insert(3, d);
            //美团
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_MEITUANtakeaway").ToString(), dnid = 3 };
            listBillSourse.Insert(4, d);
            //百度
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_Baidutakeaway").ToString(), dnid = 4 };
            listBillSourse.Insert(5, d);
            //饿了吗
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_ELEMEtakeaway").ToString(), dnid = 5 };
            listBillSourse.Insert(6, d);
            // 奥买
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_AOMItakeaway").ToString(), dnid = 7 };
            // The dnid values do not follow list position: index 7 gets id 7 and index 8 gets id
            // 8, while the Other entry below gets id 6 at index 9.
            listBillSourse.Insert(7, d);
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_FENGSHItakeaway").ToString(), dnid = 8 };
            listBillSourse.Insert(8, d);
            //其他
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_Othertakeaway").ToString(), dnid = 6 };
            listBillSourse.Insert(9, d);
            // Checked and TouchDown both go to the same handler. The handler sets IsChecked itself
            // so that a touch also selects the button.
            foreach (dictionary item in listBillSourse)
            {
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Style = (Style)FindResource("rb_styleReport");
                rb.Checked += rb_BillSourse_Checked;
                rb.TouchDown += rb_BillSourse_Checked;
                wp_billsoure.Children.Add(rb);
            }
            // Checking the first button, All with id -1, raises Checked, which sets billSourseType
            // to -1 and zdcx_zdsource to the All text before any user action.
            if (wp_billsoure.Children.Count > 0)
            {
                (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// Stores the chosen source by parsing Tag back to the int written in LoadBillsourse. For
        /// example, the Meituan button gives 3 and the Other button gives 6.
        /// </summary>
        private void rb_BillSourse_Checked(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from routing further up to parent elements.
            if (e != null) { e.Handled = true; }
            RadioButton rb = sender as RadioButton;
            // On the touch path the button is not yet checked, so this assignment raises Checked,
            // which re-enters this handler. A touch therefore runs it twice with the same result.
            rb.IsChecked = true;
            billSourseType = int.Parse(rb.Tag.ToString());
            zdcx_zdsource = rb.Content.ToString();
        }


        /// <summary>
        /// 加载业务类型
        /// </summary>
        private void LoadBusinessType()
        {
            // Four entries are created: All (-1), dine-in (0), takeaway (1) and take-out (2). The
            // handlers compare Content against these same resource strings.
            listBusinessType = new List<dictionary>();
            //全部
            d = new dictionary() { dnname = Application.Current.TryFindResource("str_All").ToString(), dnid = -1 };
            listBusinessType.Insert(0, d);
            //堂食
             d = new dictionary() { dnname = Application.Current.TryFindResource("str_Stayin").ToString(), dnid = 0 };
            listBusinessType.Insert(1, d);
            //外卖
              d = new dictionary() { dnname = Application.Current.TryFindResource("str_Takeaway").ToString(), dnid = 1 };
            listBusinessType.Insert(2, d);
            //外带
              d = new dictionary() { dnname = Application.Current.TryFindResource("str_Takeout").ToString(), dnid = 2 };
            listBusinessType.Insert(3, d);
            // Every entry produces four radio buttons, one in each tab's panel. The buttons for
            // cpsdxs_ywlx get no Checked or TouchDown handler here.
            foreach (dictionary item in listBusinessType)
            {
                //账单查询
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Style = (Style)FindResource("rb_styleReport");
                rb.Checked += Rb_BusinessType_Checked;
                rb.TouchDown += Rb_BusinessType_Checked;
                wp_businesstype.Children.Add(rb);
                //菜品摘要查询
                rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Style = (Style)FindResource("rb_styleReport");
                rb.Checked += Rb_YyrbBusinessType_Checked;
                rb.TouchDown += Rb_YyrbBusinessType_Checked;
                wp_yyrbbusinesstype.Children.Add(rb);
                //菜品销售查询
                rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Style = (Style)FindResource("rb_styleReport");
                rb.Checked += Rb_CpxsBusinessType_Checked;
                rb.TouchDown += Rb_CpxsBusinessType_Checked;
                wp_cpxsbusinesstype.Children.Add(rb);
                //菜品沉淀
                rb = new RadioButton();
                rb.Content = item.dnname;
                rb.Tag = item.dnid;
                rb.Style = (Style)FindResource("rb_styleReport");
                this.cpsdxs_ywlx.Children.Add(rb);
            }
            // Checking each panel's first button selects All. For the three panels with handlers,
            // this runs the handler and resets that tab's dependent fields and panels.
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
            if (this.cpsdxs_ywlx.Children.Count > 0)
            {
                (cpsdxs_ywlx.Children[0] as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// Records the dish-sales business type and resets cpxs_blids and cpxs_blnames. Takeaway is
        /// recognised by its localized text: it hides sp_cpxsbl and spPractice and empties the
        /// practice filter. Any other type shows both panels again and restores the practice
        /// filter.
        /// </summary>
        private void Rb_CpxsBusinessType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            businessTypeCpxs = int.Parse(rb.Tag.ToString());
            cpxs_businesstype = rb.Content.ToString();
            cpxs_blids = new List<int>();
            cpxs_blnames = "";
            if (cpxs_businesstype == Application.Current.TryFindResource("str_Takeaway").ToString())
            {
                sp_cpxsbl.Visibility = Visibility.Collapsed;
                spPractice.Visibility = Visibility.Collapsed;
                cpxs_practiceid = new List<int>();
                cpxs_practicenames = "";
            }
            else
            {
                sp_cpxsbl.Visibility = Visibility.Visible;
                spPractice.Visibility = Visibility.Visible;
                // This assigns the same list object as practiceidTemp, not a copy, so changes made
                // to the list through either field appear in both.
                cpxs_practiceid = practiceidTemp;
                cpxs_practicenames = practicenamesTemp;
                // Checking the first box raises its Checked handler only if the box was unchecked.
                // If it is already checked, WPF raises nothing and its handler does not run again.
                if (wp_cpxsbl.Children != null && wp_cpxsbl.Children.Count > 0)
                {
                    (wp_cpxsbl.Children[0] as CheckBox).IsChecked = true;
                }
            }
        }



        /// <summary>
        /// Same pattern for the daily-report tab: stores businessTypeYyrb and the display text,
        /// clears the chosen yyrb ids and names, and hides sp_yyrbbl only for takeaway.
        /// </summary>
        private void Rb_YyrbBusinessType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            businessTypeYyrb = int.Parse(rb.Tag.ToString());
            yyrb_businesstype = rb.Content.ToString();
            yyrb_blids = new List<int>();
            yyrb_blnames = "";
            if (yyrb_businesstype == Application.Current.TryFindResource("str_Takeaway").ToString())
            {
                sp_yyrbbl.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_yyrbbl.Visibility = Visibility.Visible;
                // For non-takeaway types, the first box in wp_yyrbbl is checked so the panel
                // starts from its first choice.
                if (wp_yyrbbl.Children != null && wp_yyrbbl.Children.Count > 0)
                {
                    (wp_yyrbbl.Children[0] as CheckBox).IsChecked = true;
                }
            }
        }
        /// <summary>
        /// 单据查询业务类型点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rb_BusinessType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            // Stores the bill-query business type, clears the chosen zdcx ids, names and bill
            // source, and then decides which bill-source buttons stay visible.
            businessTypeZdcx = int.Parse(rb.Tag.ToString());
            zdcx_businesstype = rb.Content.ToString();
            zdcx_blids = new List<int>();
            zdcx_blnames = "";
            zdcx_zdsource = "";
            // -1 is the Tag of the All source, so this reset matches the first source button that
            // every branch checks at the end. If that button is already checked, no Checked event
            // fires and these reset values remain.
            billSourseType = -1;
            if (zdcx_businesstype == Application.Current.TryFindResource("str_Takeaway").ToString())
            {
                // For takeaway, only All and the platform takeaway sources stay visible; POS,
                // Sweep and WeChatorder are hidden. Matching is done by display text.
                string[] strArry = { Application.Current.TryFindResource("str_All").ToString(), Application.Current.TryFindResource("str_MEITUANtakeaway").ToString(), Application.Current.TryFindResource("str_Baidutakeaway").ToString(), Application.Current.TryFindResource("str_ELEMEtakeaway").ToString(), Application.Current.TryFindResource("str_AOMItakeaway").ToString(), Application.Current.TryFindResource("str_FENGSHItakeaway").ToString(), Application.Current.TryFindResource("str_Othertakeaway").ToString() };
                // For takeaway, sp_zdcxbl is hidden. The other two branches show it and check its
                // first box.
                sp_zdcxbl.Visibility = Visibility.Collapsed;
                if (wp_billsoure.Children != null && wp_billsoure.Children.Count > 0)
                {
                    foreach (var item in wp_billsoure.Children)
                    {
                        if (item is RadioButton)
                        {
                            RadioButton radioButton = item as RadioButton;
                            // Contains compares the button's Content object with each string by
                            // value, because string overrides Equals.
                            if (!strArry.Contains(radioButton.Content))
                            {
                                (radioButton as RadioButton).Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                (radioButton as RadioButton).Visibility = Visibility.Visible;
                            }
                        }
                    }
                    (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
                }
            }
            else if (zdcx_businesstype == Application.Current.TryFindResource("str_All").ToString())
            {
                // For All, the sp_zdcxbl panel is shown, its first box is checked, and every
                // source button becomes visible again.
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
                            (item as RadioButton).Visibility = Visibility.Visible;
                        }
                    }
                    (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
                }
            }
            else
            {
                // Any other type, such as dine-in or take-out, keeps only All, POS, Sweep and
                // WeChatorder visible. The literal "POS" here must equal the literal used in
                // LoadBillsourse.
                string[] strArry = { Application.Current.TryFindResource("str_All").ToString(), "POS", Application.Current.TryFindResource("str_Sweep").ToString(), Application.Current.TryFindResource("str_WeChatorder").ToString() };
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
                            RadioButton radioButton = item as RadioButton;
                            if (!strArry.Contains(radioButton.Content))
                            {
                                (radioButton as RadioButton).Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                (radioButton as RadioButton).Visibility = Visibility.Visible;
                            }
                        }
                    }
                    (wp_billsoure.Children[0] as RadioButton).IsChecked = true;
                }
            }

        }

        /// <summary>
        /// 加载退菜原因
        /// </summary>
        private void LoadBackRemark()
        {
            // All goes to index 0. The second Insert at index 1 pushes the previously inserted
            // reason to index 2, giving the order All, CancelRepurchasePreferences,
            // Cancelthepurchasepromotionplan, then every entry of BackRemarkList in its own order.
            listTCLY = new List<dictionary>();
            //全部
            d = new dictionary() { dnname = Application.Current.TryFindResource("str_All").ToString() };
            listTCLY.Insert(0, d);
            d = new dictionary() { dnname = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString() };
            listTCLY.Insert(1, d);
            d = new dictionary() { dnname = Application.Current.TryFindResource("str_CancelRepurchasePreferences").ToString() };
            listTCLY.Insert(1, d);
            for (int i = 0; i < BasicsStaticInformationClass.BackRemarkList.Count; i++)
            {
                listTCLY.Add(BasicsStaticInformationClass.BackRemarkList[i]);
            }
            foreach (dictionary item in listTCLY)
            {
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                // Tag holds the name rather than an id, because these three entries are created
                // without a dnid.
                rb.Tag = item.dnname;
                rb.Style = (Style)FindResource("rb_styleReport");
                rb.Checked += rb_backremark_Checked;
                rb.TouchDown += rb_backremark_Checked;
                wp_tcreason.Children.Add(rb);
            }
            // Checking the first button, All, raises rb_backremark_Checked and sets the All state
            // described there.
            if (wp_tcreason.Children.Count > 0)
            {
                (wp_tcreason.Children[0] as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// A specific reason puts its text into both tcmx_backRemarks and tcmx_reasons. Choosing
        /// All puts the All text into tcmx_reasons and leaves tcmx_backRemarks as an empty string.
        /// </summary>
        private void rb_backremark_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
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

        /// <summary>
        /// 获取菜品列表
        /// </summary>
        /// <returns></returns>
        private List<DishesForReport> GetDishesForPosReport()
        {
            // Asks reportService for the dish list and treats code "0" as success. A null model
            // leaves code empty, which leads to the error branch with an empty message.
            dishesList = new List<DishesForReport>();
            string msg = "";
            string code = "";

            var model = reportService.GetDishesForPosReport(true);
            if (model != null) { msg = model.msg; code = model.code; }
            if (code == "0")
            {
                if (model.list != null)
                {
                    // When model.list is null, dishesList stays the empty list created at the
                    // start, so LoadDishes binds an empty list.
                    dishesList = model.list;
                }

                if (dishesList != null)
                {
                    listDishes = new List<DishesForReport>();
                    // After this line, listDishes and dishesList refer to the same list object;
                    // the list created on the line above is replaced at once.
                    listDishes = dishesList;
                    LoadDishes(dishesList);
                    return dishesList;
                }
                return null;

            }
            else
            {
                // On failure, a modal error box owned by this window shows the msg returned with
                // the result, then null is returned.
                MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Error);
                mb.Owner = this;
                mb.ShowInTaskbar = false;
                mb.ShowDialog();
                return null;
            }

        }

        /// <summary>
        /// Appends the deleted suffix to the name of each dish with status 2, then binds the same
        /// list object to three list boxes. Each box displays dishesname and uses dishesno as its
        /// SelectedValue.
        /// </summary>
        private void LoadDishes(List<DishesForReport> reportDishes)
        {
            foreach (var item in reportDishes)
            {
                if (item.status == 2) {
                    // The name is changed on the dish object itself, so all three list boxes show
                    // the suffixed name.
                    item.dishesname = item.dishesname + Application.Current.TryFindResource("str_deleted").ToString();
                }
            }
            lst_cpxsDishes.ItemsSource = reportDishes;
            lst_tcmxDishes.ItemsSource = reportDishes;
            this.lst_zcmxDishes.ItemsSource = reportDishes;
            lst_cpxsDishes.DisplayMemberPath = "dishesname";
            lst_cpxsDishes.SelectedValuePath = "dishesno";
            lst_tcmxDishes.DisplayMemberPath = "dishesname";
            lst_tcmxDishes.SelectedValuePath = "dishesno";
            this.lst_zcmxDishes.DisplayMemberPath = "dishesname";
            this.lst_zcmxDishes.SelectedValuePath = "dishesno";

        }
        /// <summary>
        /// 获取菜品类型
        /// </summary>
        /// <returns></returns>
        private List<reportcategory> GetDishesType()
        {
            // Points listCaiLei at the shared static category list and builds the category check
            // boxes. Any exception, for example a null static list when LoadDishesType reads
            // Count, is logged, shown as a retry toast on gd_desc, and turned into a null return.
            try
            {
                listCaiLei = new List<reportcategory>();
                listCaiLei = BasicsStaticInformationClass.reportcategoryLists_V2;
                LoadDishesType();
                return listCaiLei;
            }
            catch (Exception ex)
            {
                WriteLog("GetDishesType方法："+ex.Message);
                Toast.makeText(this.gd_desc, Application.Current.TryFindResource("str_Failedtoloaddishespleasetryagain").ToString()).show();
                return null;
            }
        }

        /// <summary>
        /// 加载菜品类型
        /// </summary>
        private void LoadDishesType()
        {
           
            // With no categories, no boxes are created. Otherwise wp_topType gets an All box with
            // an empty Tag, and cpsdxs_topType gets an All box with Tag "0"; both are followed by
            // the top categories.
            if (listCaiLei.Count > 0)
            {
                //第一栏 全部
                CheckBox cb = new CheckBox();
                cb.Content = Application.Current.TryFindResource("str_All").ToString();
                cb.Checked += cb_topType_Checked;
                cb.Unchecked += cb_topType_Unchecked;
                cb.TouchDown += Cb_topType_TouchDown;
                cb.Style = (Style)FindResource("cb_styleReport");
                cb.Tag = "";
                wp_topType.Children.Add(cb);
                cb = new CheckBox();
                cb.Content = Application.Current.TryFindResource("str_All").ToString();
                cb.Checked += cpsdxs_topType_Checked;
                cb.Unchecked += cpsdxs_topType_Unchecked;
                cb.TouchDown += cpsdxs_topType_TouchDown;
                cb.Style = (Style)FindResource("cb_styleReport");
                cb.Tag = "0";
                cpsdxs_topType.Children.Add(cb);
                foreach (reportcategory item in listCaiLei)
                {
                    // A top category has fatherid 0 and a non-empty fatherno. Its rcid goes into
                    // Tag, which the handlers parse back to int.
                    if (item.fatherid == 0 && item.fatherno != "" && item.fatherno != null)
                    {
                        CheckBox cb1 = new CheckBox();
                        cb1.Content = item.rcname;
                        cb1.Tag = item.rcid;
                        cb1.Checked += cb_topType_Checked;
                        cb1.Unchecked += cb_topType_Unchecked;
                        cb1.TouchDown += Cb_topType_TouchDown;
                        cb1.Style = (Style)FindResource("cb_styleReport");
                        wp_topType.Children.Add(cb1);
                        // cpsdxs_topType gets the category only when packflag is 0 and rcid is not
                        // 60. wp_topType gets every top category regardless.
                        if (item.packflag == 0 && item.rcid != 60)//过滤套餐类型
                        {
                            cb1 = new CheckBox();
                            cb1.Content = item.rcname;
                            cb1.Tag = item.rcid;
                            cb1.Checked += cpsdxs_topType_Checked;
                            cb1.Unchecked += cpsdxs_topType_Unchecked;
                            cb1.TouchDown += cpsdxs_topType_TouchDown;
                            cb1.Style = (Style)FindResource("cb_styleReport");
                            this.cpsdxs_topType.Children.Add(cb1);
                        }
                    }
                }


                // Checking the All box in wp_topType raises cb_topType_Checked, which fills
                // wp_secondType with every sub-category.
                if (wp_topType.Children.Count > 0)
                {
                    (wp_topType.Children[0] as CheckBox).IsChecked = true;
                }
                if (this.cpsdxs_topType.Children.Count > 0)
                {
                    (cpsdxs_topType.Children[0] as CheckBox).IsChecked = true;
                }
            }
            
            
        }
        /// <summary>
        /// Touch toggle for cpsdxs_topType boxes. Flipping IsChecked raises the box's own Checked
        /// or Unchecked event, and the same handler is then called directly, so it runs twice per
        /// touch.
        /// </summary>
        private void cpsdxs_topType_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                CheckBox cb = sender as CheckBox;//获取当前选中的父级菜品
                if (cb != null)
                {
                    // IsChecked.Value throws when IsChecked is null; that exception is caught by
                    // the catch below.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                       
                        cpsdxs_topType_Unchecked(cb,e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        cpsdxs_topType_Checked(cb,e);
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Touch toggle for wp_topType boxes, working the same way: the flip raises the event, then
        /// the handler is called directly.
        /// </summary>
        private void Cb_topType_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                CheckBox cb = sender as CheckBox;//获取当前选中的父级菜品
                if (cb != null)
                {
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
            catch (Exception ex)
            {
            }
        }
        #region 根据菜品底级类型添加二级菜品类型
        //取消选中菜品底级类别
        private void cb_topType_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clearing a top box rebuilds the second-level panel from the top boxes that are still
            // checked.
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();//消除焦点
            // cb_allSecond.Tag is rebuilt as a comma-ended id list; for example, checked boxes
            // with rcid 3 and 5 give "3,5,". Tag is an object, so += concatenates as strings.
            cb_allSecond.Tag = "";
            if (wp_secondType != null && wp_secondType.Children.Count > 1)
            {
                // Keeps only the first child of wp_secondType and drops every second-level box
                // added earlier.
                wp_secondType.Children.RemoveRange(1, wp_secondType.Children.Count - 1);
            }
            CheckBox cb = sender as CheckBox;//获取当前选中的父级菜品
            rc = new List<int>();
            // Clearing the All box only resets the panel, Tag and rc; no boxes are re-added.
            if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)//取消后 把选中的选项重新选择
                {
                    if (item is CheckBox)
                    {
                        CheckBox radio = (item as CheckBox);
                        if (radio.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            if (radio.IsChecked.Value)
                            {
                                int tag = int.Parse(radio.Tag.ToString());//选中的菜品底级类型
                                rc.Add(tag);//把选中的菜品类型添加到集合
                                cb_allSecond.Tag += tag+",";//把选中的菜品类型拼接到字符串
                            }
                        }

                    }
                }
                // For each checked top id, every category whose fatherid equals that id gets a
                // box, in listCaiLei order. With ids 3 then 5, the children of 3 come first.
                foreach (int parentId in rc)
                {
                    foreach (reportcategory category in listCaiLei)
                    {
                        if (category.fatherid == parentId)
                        {
                            CheckBox cb1 = new CheckBox();
                            cb1.Content = category.rcname;
                            cb1.Tag = category.rcid;
                            cb1.Checked += cb_secondType_Checked;
                            cb1.Unchecked += cb_secondType_Unchecked;
                            cb1.TouchDown += Cb_secondType_TouchDown;
                            cb1.Style = (Style)FindResource("cb_styleReport");
                            wp_secondType.Children.Add(cb1);
                        }
                    }
                }
                // Checks the first child of wp_secondType; if it is already checked, no event is
                // raised.
                if (wp_secondType.Children.Count > 0)
                {
                    (wp_secondType.Children[0] as CheckBox).IsChecked = true;
                }

            }

        }


        /// <summary>
        /// Touch toggle for second-level boxes, following the same pattern of flipping IsChecked
        /// and then calling the handler directly.
        /// </summary>
        private void Cb_secondType_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                CheckBox cb = sender as CheckBox;//获取当前选中的父级菜品
                if (cb != null)
                {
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Recomputes rc and the second-level panel whenever a top box is checked. Checking All
        /// clears every other top box and lists all sub-categories. Checking a specific box clears
        /// All and lists the children of every checked top box.
        /// </summary>
        private void cb_topType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();//消除焦点
            cb_allSecond.Tag = "";
            if (wp_secondType != null && wp_secondType.Children.Count > 1)
            {
                wp_secondType.Children.RemoveRange(1, wp_secondType.Children.Count - 1);
            }
            CheckBox cb = sender as CheckBox;//获取当前选中的父级菜品
            // This is needed when the handler is called directly from the touch handler. When
            // raised by the event, the box is already checked.
            cb.IsChecked = true;
            rc = new List<int>();
            //**如果选中全部情况**
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)//大类筛选为全部时，父级菜品底下的其他菜品都不选中
                {
                    if (item is CheckBox)
                    {
                        CheckBox chb = (item as CheckBox);
                        if (chb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            // Each of these changes raises cb_topType_Unchecked for that box,
                            // which also rebuilds wp_secondType before this handler adds the
                            // sub-categories below.
                            chb.IsChecked = false;
                        }
                    }
                }
                foreach (reportcategory item in listCaiLei)//判断是否是底级菜系，是的话添加到二级菜品显示
                {
                    // Every category with a non-zero fatherid counts as a sub-category here,
                    // whichever top category it belongs to.
                    if (item.fatherid != 0)
                    {
                        CheckBox cb1 = new CheckBox();
                        cb1.Content = item.rcname;
                        cb1.Tag = item.rcid;
                        cb1.Checked += cb_secondType_Checked; ;
                        cb1.Unchecked += cb_secondType_Unchecked;
                        cb1.TouchDown += Cb_secondType_TouchDown;
                        cb1.Style = (Style)FindResource("cb_styleReport");
                        wp_secondType.Children.Add(cb1);
                    }
                }
                //**菜品选中类别不为全部情况**
            }
            else
            {
                foreach (var item in (cb.Parent as WrapPanel).Children)//获取选择的菜品类型的tag添加到list
                {
                    if (item is CheckBox)
                    {
                        CheckBox radio = (item as CheckBox);
                        if (radio.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            if (radio.IsChecked.Value)
                            {
                                // The rcid stored in Tag by LoadDishesType is parsed back and
                                // collected in rc and in the comma-ended string on
                                // cb_allSecond.Tag.
                                int tag = int.Parse(radio.Tag.ToString());
                                rc.Add(tag);

                                cb_allSecond.Tag += tag+",";
                            }
                        }
                        else
                        {
                            // Unchecking All raises cb_topType_Unchecked for it, which resets rc,
                            // Tag and the second panel. All is the first child, so this reset
                            // happens before any id is collected in this loop.
                            radio.IsChecked = false;
                        }
                    }
                }
                // Adds a box for every category whose fatherid matches a checked top id, grouped
                // by the order of the checked top boxes.
                foreach (int parentId in rc)//添加选中的菜品对应子菜品类型下下的二级类型
                {
                    foreach (reportcategory category in listCaiLei)
                    {
                        if (category.fatherid == parentId)
                        {
                            CheckBox cb1 = new CheckBox();
                            cb1.Content = category.rcname;
                            cb1.Tag = category.rcid;//父级类型
                            cb1.Checked += cb_secondType_Checked;
                            cb1.Unchecked += cb_secondType_Unchecked;
                            cb1.TouchDown += Cb_secondType_TouchDown;
                            cb1.Style = (Style)FindResource("cb_styleReport");
                            wp_secondType.Children.Add(cb1);
                        }
                    }
                }
            }
            //排除在底级菜品菜品查询时有全部菜品情况
            foreach (var item in wp_secondType.Children)
            {
                // Every child of wp_secondType is read as a CheckBox. Any All box among them is
                // checked, so after each top-level change the second-level filter starts from All.
                CheckBox c = item as CheckBox;
                if (c.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                {
                    c.IsChecked = true;
                }
            }

        }
        #endregion
    }
   
}
