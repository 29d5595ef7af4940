/*
 * Shows one already-ordered dish inside a package. The display covers its two counts, its name
 * with unit, the extra charge, the chosen practices with their summed price, a combined remark
 * line and topping rows grouped by topping id. The constructor binds orderEditGrid to the menu
 * item and fills the elements through Menu_Load, which calls setPakageOrderCtl for remarks and
 * toppings. Only after that does it store the item in menuclass. setPakageOrderCtl also writes a
 * trimmed remarkTemp back into the item.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;
using System.Windows;
using System.Windows.Media;
using PelvaVia.Catering.WpfControls.DishesCon;

namespace PelvaVia.Catering.WpfControls.PackageDishes
{
    /// <summary>
    ///套餐菜式控件已经下单后的控件
    /// </summary>
    public partial class PackageOrderControl : UserControl
    {
        /// <summary>
        /// One brush per instance, used as the background of the locked count box.
        /// </summary>
        Brush brushWhite = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
        public MenuClass menuclass; 
        public getDishesPackReturnsClass getDishesPackReturnsCls;
        public PackageOrderControl()
        {
            InitializeComponent();
        }
        public PackageOrderControl(MenuClass menuClass, getDishesPackReturnsClass getDishesPackReturnsClsTmp)
        {
            InitializeComponent();
            // The DataContext lets bindings in the markup read the item. menuclass is set after
            // Menu_Load, so the field still holds its earlier value during the load, and Menu_Load
            // reads only its parameter.
            orderEditGrid.DataContext = menuClass;
            getDishesPackReturnsCls = getDishesPackReturnsClsTmp;
            Menu_Load(menuClass);

            menuclass = menuClass;
        }

        /// <summary>
        ///赋值
        /// </summary>
        public void Menu_Load(MenuClass menuClass)
        {
            if (menuClass != null)
            {


                // packageZfFlag 1 locks the count: the plus and minus controls are hidden but keep
                // their layout space, and the box can no longer be edited or focused.
                if (menuClass.packageZfFlag == 1)
                {
                    txtbJian.Visibility = System.Windows.Visibility.Hidden;
                    txtbJia.Visibility = System.Windows.Visibility.Hidden;
                    txtbEcou.Background = brushWhite;
                    txtbEcou.IsReadOnly = true;
                    txtbEcou.Focusable=false;
                }
                else
                {
                    txtbJian.Visibility = System.Windows.Visibility.Visible;
                    txtbJia.Visibility = System.Windows.Visibility.Visible;
                }
                txtbEcou.Text = menuClass.count.ToString();
                txtbEcoucz.Text = menuClass.czCount.ToString();

                if (menuClass.isduodanwei == true)
                {
                    // The limit of 28 applies to the dish name alone; the unit suffix is added
                    // after it.
                    lblName.Text = bSubstringClass.bSubstring(menuClass.dishesname, 0, 28) + "/" + menuClass.dnname;

                }
                else
                {
                    lblName.Text = bSubstringClass.bSubstring(menuClass.dishesname, 0, 28);
                }
                // Amounts of zero or less show nothing, and an amount of 3 shows "+3.00".
                if (menuClass.rpjiajiaAmount > 0)
                {
                    lblTcJiaJiaPrice.Content = "+" + menuClass.rpjiajiaAmount.ToString("F2");
                }
                else
                {
                    lblTcJiaJiaPrice.Content = "";
                }
                setPakageOrderCtl(menuClass);
                #region 做法
                string practiceNames = "";
                double practicePriceTemp = 0;
                // Practices are listed when there is exactly one, or when there are several and
                // IsChoiceDishesPractice is 1; several without that flag list nothing. Each name
                // is followed by "；" and the amounts are summed. Example: "Less salt" at 0 and
                // "Extra spicy" at 2 give "Less salt；Extra spicy；" and 2.00.
                if ((menuClass.orderPractices.Count > 1 && menuClass.IsChoiceDishesPractice == 1) || (menuClass.orderPractices.Count() ==1))
                {
                    foreach (var p in menuClass.orderPractices)
                    {
                        practiceNames += p.practicename + "；";
                        practicePriceTemp += p.practiceamount;
                    }
                }
                lblHss.Text = practiceNames;
                lblHsPrice.Content = practicePriceTemp.ToString("0.00");

                //根据条件隐藏
                if (lblHss.Text == null)
                {
                    lblHss.Text = "";
                }
                // With no practice text, the row and its price are hidden; otherwise the price
                // shows only when packageZfFlag is 0 and mealmarkflag is not 1.
                if (lblHss.Text.ToString() == "")
                {
                    spZuoFa.Visibility = Visibility.Collapsed;
                    lblHsPrice.Visibility = Visibility.Collapsed;//厨房加价
                }
                else
                {
                    spZuoFa.Visibility = Visibility.Visible;

                    if (menuClass.packageZfFlag == 0)
                    {
                        lblHsPrice.Visibility = Visibility.Visible;//厨房加价
                        if (menuClass.mealmarkflag == 1)
                        {
                            lblHsPrice.Visibility = Visibility.Collapsed;
                        }
                    }
                    else//按照升、降算
                    {
                        lblHsPrice.Visibility = Visibility.Collapsed;//厨房加价
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 加料列表赋值
        /// </summary>
        /// <param name="menuClass"></param>
        public void setPakageOrderCtl(MenuClass menuClass)
        {

            #region 备注
            //备注
            if (!string.IsNullOrEmpty(menuClass.remark) || !string.IsNullOrEmpty(menuClass.remarkTemp) ||
                !string.IsNullOrEmpty(menuClass.remarkCL) || !string.IsNullOrEmpty(menuClass.remarkCLTemp) ||
                !string.IsNullOrEmpty(menuClass.remarkZheng) || !string.IsNullOrEmpty(menuClass.remarkZhengTemp) ||
                !string.IsNullOrEmpty(menuClass.TaoCanRemark) || !string.IsNullOrEmpty(menuClass.TaoCanRemarkTemp))
            {
                spBeiZhu.Visibility = Visibility.Visible;
                // Eight remark fields are joined in a fixed order, with "；" between the non-empty
                // parts. Example: remark "No onion", remarkTemp "；Less ice" and remarkCL "Cold"
                // give "No onion；Less ice；Cold".
                string remarkstr = "";
                if (!string.IsNullOrEmpty(menuClass.remark))
                {
                    remarkstr = menuClass.remark;
                }
                if (!string.IsNullOrEmpty(menuClass.remarkTemp))
                {
                    if (remarkstr.Length > 0)
                    {
                        // Leading "；" characters are trimmed only when remark came first. The
                        // trimmed text is written back into the menu item itself, so the change
                        // persists beyond this display.
                        menuClass.remarkTemp = menuClass.remarkTemp.TrimStart('；');
                        remarkstr += "；" + menuClass.remarkTemp;
                    }
                    else
                    {
                        // Without a preceding remark, remarkTemp is used as it is, including any
                        // leading separators.
                        remarkstr += menuClass.remarkTemp;
                    }
                }
                // Every remark after remarkTemp is appended when non-empty, with a "；" separator
                // only if something comes before it.
                if (!string.IsNullOrEmpty(menuClass.remarkCL))
                {
                    remarkstr += (remarkstr.Length > 0 ? "；" : "") + menuClass.remarkCL;
                }
                if (!string.IsNullOrEmpty(menuClass.remarkCLTemp))
                {
                    remarkstr += (remarkstr.Length > 0 ? "；" : "") + menuClass.remarkCLTemp;
                }
                if (!string.IsNullOrEmpty(menuClass.remarkZheng))
                {
                    remarkstr += (remarkstr.Length > 0 ? "；" : "") + menuClass.remarkZheng;
                }
                if (!string.IsNullOrEmpty(menuClass.remarkZhengTemp))
                {
                    remarkstr += (remarkstr.Length > 0 ? "；" : "") + menuClass.remarkZhengTemp;
                }
                if (!string.IsNullOrEmpty(menuClass.TaoCanRemark))
                {
                    remarkstr += (remarkstr.Length > 0 ? "；" : "") + menuClass.TaoCanRemark;
                }
                if (!string.IsNullOrEmpty(menuClass.TaoCanRemarkTemp))
                {
                    remarkstr += (remarkstr.Length > 0 ? "；" : "") + menuClass.TaoCanRemarkTemp;
                }
                lblBzs.Text = remarkstr;
            }
            else
            {
                lblBzs.Text = "";
            }
            // This check hides the row whenever no remark text was built.
            if (lblBzs.Text.ToString() == "")
            {
                spBeiZhu.Visibility = Visibility.Collapsed;
            }
            #endregion

            #region  加料
            // Clearing first keeps repeated calls from stacking topping rows.
            spTopping.Children.Clear();
            // isHis holds the tpid of the previous entry. It starts at 0, so a first entry with
            // tpid 0 adds no row.
            int isHis = 0;
            // A null toppingsList leaves the cleared panel empty.
            if (menuClass.toppingsList != null)
            {
                foreach (Toppings ToppingsTmp in menuClass.toppingsList)
                {
                    // A row is added only when the tpid differs from that of the previous entry,
                    // but its count covers every entry with that tpid in the whole list. Example:
                    // tpids 5, 5, 7, 5 give rows for 5 with count 3, 7 with count 1, and 5 again
                    // with count 3.
                    if (ToppingsTmp.tpid != isHis)
                    {
                        int isHisCount = (from t in menuClass.toppingsList where t.tpid == ToppingsTmp.tpid select t).ToList().Count;
                        ToppingDetailControl ToppingCls = new ToppingDetailControl(1, ToppingsTmp, menuClass, isHisCount);
                        spTopping.Children.Add(ToppingCls);
                        isHis = ToppingsTmp.tpid;
                    }


                }
            }
            #endregion
        }

        /// <summary>
        /// Drops the references to the named elements and to the item and package data; the empty
        /// catch keeps any exception from leaving the handler.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                lblBzs = null;
                lblHsPrice = null;
                lblHss = null;
                lblName = null;

                lblTcJiaJiaPrice = null;
                menuclass = null;
                getDishesPackReturnsCls = null;
                txtbEcou = null;
                txtbEcoucz = null;
                txtbJia = null;
                txtbJian = null;
            }
            catch
            {
            }
        }
    }
}
