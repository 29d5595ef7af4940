/*
 * Displays one ordered dish as an editable row and keeps its quantity box in line. Menu_Load reads
 * a MenuClass into the labels, icons and boxes. By default it also calls ToppingRefresh, which
 * builds one row per topping kind and rewrites the dish's topping list. DanZhengClRemark fills and
 * shows the remark line, which Menu_Load only hides when it is empty, and setWeighingRefresh
 * re-applies the weighing layout from menuclass. The count box's handlers filter and normalize
 * input, check meal-mark limits against sibling rows, and pass focus, blur and Enter on through
 * the three public events.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// OrderEdit.xaml 的交互逻辑
    /// </summary>
    public partial class OrderEdit : UserControl
    {
        //菜品信息
        public MenuClass menuclass;

        /// <summary>
        /// Raised only when Return is pressed in the count box, with that TextBox as sender and the
        /// original KeyEventArgs.
        /// </summary>
        public event EventHandler TextOnKeyDown;
        /// <summary>
        /// Raised from the count box's GotFocus, before its text is selected.
        /// </summary>
        public event EventHandler TextFocus;
        /// <summary>
        /// Raised from the count box's LostFocus, after an empty count has been reset to "1".
        /// </summary>
        public event EventHandler TextLostFocus;

        /// <summary>
        /// Leaves menuclass null; setWeighingRefresh and txtbEcou_TextChanged read menuclass, so it
        /// must be assigned before they run.
        /// </summary>
        public OrderEdit()
        {
            InitializeComponent();
        }

        //加载点餐详情
        public OrderEdit(MenuClass menuClass)
        {
            InitializeComponent();
            menuclass = menuClass;
            // Passing 1 lets Menu_Load build the topping rows, which also replaces
            // menuclass.toppingsList with its expanded form.
            Menu_Load(menuClass,1);
        }

        /// <summary>
        /// A null menuClass changes nothing; an isEditToppings other than 1 skips ToppingRefresh,
        /// leaving the existing topping rows and topping list as they are.
        /// </summary>
        public void Menu_Load(MenuClass menuClass,int isEditToppings=1)
        {
            if (menuClass != null)
            {

                // Both the plain count and the weighed count are filled; the weighing branch below
                // decides which box is visible.
                txtbEcou.Text = menuClass.count.ToString();
                txtbEcoucz.Text = menuClass.czCount.ToString();
                if (menuClass.isduodanwei)
                {
                    // bSubstring is applied to the dish name alone, with (0, 28), and the unit
                    // suffix is appended after it.
                    lblName.Text = bSubstringClass.bSubstring(menuClass.dishesname, 0, 28) + "/" + menuClass.dnname;
                }
                else
                {
                    lblName.Text = bSubstringClass.bSubstring(menuClass.dishesname, 0, 28);
                }
                // A package item is indented under its package, loses its +/- buttons and its own
                // price, and shows its surcharge label only when the surcharge is nonzero.
                if (menuClass.packageZfFlag != 0)//套餐详情
                {
                    lblName.Margin = new Thickness(18, 0, 0, 0);//是套餐的菜名
                    spZuoFa.Margin = new Thickness(22, 0, 0, 0);//做法
                    spBeiZhu.Margin = new Thickness(22, 0, 0, 0);//备注
                    txtbJian.Visibility = Visibility.Hidden;
                    txtbJia.Visibility = Visibility.Hidden;
                    lblJg.Visibility = Visibility.Collapsed;
                    txtbEcou.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));//不是出品套餐背景是白色
                    if (menuClass.rpjiajiaAmount != 0)
                    {
                        lblTcJiaJiaPrice.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    lblName.Margin = new Thickness(0, 0, 0, 0);
                }
                // Meal-mark dishes show a price of 0.00 whatever pricea holds.
                if (menuClass.mealmarkflag == 1)
                {
                    lblJg.Content = "0.00";
                }
                else
                {
                    lblJg.Content = menuClass.pricea.ToString("F2");
                }
                lblTcJiaJiaPrice.Content = menuClass.rpjiajiaAmount.ToString("F2");//是套餐的加价
                // isNoWeighing 0 hides the scale icon. Otherwise a nonzero czCount swaps the count
                // box for the weighed-count box and hides +/-, while a zero czCount shows the
                // scale icon.
                if (menuClass.isNoWeighing == 0)//无重
                {
                    imgPicHeavry.Visibility = Visibility.Collapsed;
                }
                else if (menuClass.czCount != 0)//无重并且有称重
                {
                    imgPicHeavry.Visibility = Visibility.Collapsed;
                    txtbEcou.Visibility = Visibility.Collapsed;
                    txtbEcoucz.Visibility = Visibility.Visible;
                    txtbJian.Visibility = Visibility.Hidden;
                    txtbJia.Visibility = Visibility.Hidden;
                }
                else//无重并且没称重
                {
                    imgPicHeavry.Visibility = Visibility.Visible;
                }
                if (menuClass.detailStatus == 0)
                {
                    imgPicDeng.Visibility = Visibility.Collapsed;
                }
                else { imgPicDeng.Visibility = Visibility.Visible; }
                // specialOffer 1 shows the offer icon only when the dish needs no weighing or has
                // already been weighed (czCount > 0). Values 0 and 2 hide it, and any other value
                // leaves the icon as it was.
                if (menuClass.specialOffer == 0)
                {
                    imgPicTe.Visibility = Visibility.Collapsed;
                }
                else if (menuClass.specialOffer == 1)
                {
                    if (menuClass.isNoWeighing == 0)
                    {
                        imgPicTe.Visibility = Visibility.Visible;
                    }
                    else if (menuClass.czCount > 0)
                    {
                        imgPicTe.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgPicTe.Visibility = Visibility.Collapsed;
                    }

                }
                else if (menuClass.specialOffer == 2)
                {
                    imgPicTe.Visibility = Visibility.Collapsed;
                }

                if (menuClass.freeflag == 0)
                {
                    imgPicZeng.Visibility = Visibility.Collapsed;
                }
                else { imgPicZeng.Visibility = Visibility.Visible; }//有赠菜

                // ToppingRefresh replaces menuClass.toppingsList with an expanded list, so a later
                // Menu_Load with 1 on the same object starts from that expanded list.
                if (isEditToppings == 1)
                    ToppingRefresh(menuClass, menuClass.toppingsList);


                // Each practice name is followed by a full-width semicolon and the surcharges are
                // summed; practices "a" at 2 and "b" at 3 give "a；b；" and 5.00.
                string strZuofa = "";
                double zfJiaPrice = 0d;
                foreach (var item in menuClass.orderPractices)
                {
                    strZuofa += item.practicename + "；";
                    zfJiaPrice = zfJiaPrice + item.practiceamount;
                }
                lblHss.Text = strZuofa;
                // When the sum is 0, lblHsPrice keeps whatever content it already had.
                if (zfJiaPrice > 0)
                {
                    lblHsPrice.Content = zfJiaPrice.ToString("0.00");
                }
                if (lblHss.Text == null)
                {
                    lblHss.Text = "";
                }

                // The practice surcharge is hidden when there are no practices, for a package item
                // whose SpellfoodType is 0, and for meal-mark dishes; in every other case it is
                // shown.
                if (lblHss.Text.ToString() == "")
                {
                    spZuoFa.Visibility = Visibility.Collapsed;
                  lblHsPrice.Visibility = Visibility.Collapsed;
                }
                else if (menuClass.packageZfFlag != 0 && menuClass.SpellfoodType == 0)
                {
                    lblHsPrice.Visibility = Visibility.Collapsed;
                }
                else if (menuClass.mealmarkflag == 1)
                {
                    lblHsPrice.Visibility = Visibility.Collapsed;
                }
                else
                {
                    lblHsPrice.Visibility = Visibility.Visible;
                }
                

                // This only hides the remark line. DanZhengClRemark is what fills lblBzs and shows
                // it, so a remark set earlier stays visible here only when it is non-empty.
                if (string.IsNullOrEmpty(lblBzs.Text.ToString())==true)
                {//为空就隐藏
                    spBeiZhu.Visibility = Visibility.Collapsed;
                }
          
            }
        }


        ////////加菜展示
        /// <summary>
        /// 加菜集合刷新
        /// </summary>
        /// <param name="MenuClsTmp"></param>
        /// <param name="toppingsListTmp"></param>
        public void ToppingRefresh(MenuClass MenuClsTmp, List<Toppings> toppingsListTmp)
        {
            //清空展示加菜的空间
            this.spTopping.Children.Clear();
            // Holds the tpid that last produced a row; together with seenTpids it lets the first
            // entry of each tpid create the row.
            int toppingsId = 0;
            DishesCon.ToppingDetailControl tppdc;
            // Becomes the new toppingsList: each distinct topping is added once per counted unit,
            // always as a reference to the first entry of its tpid.
            List<Toppings> ChildrenToppingsToDelList = new List<Toppings>();
            HashSet<int> seenTpids = new HashSet<int>();
            if (toppingsListTmp != null)
            {
                //遍历当前购物车的加菜
                foreach (Toppings ToppingsTmp in toppingsListTmp)
                {
                    // Only the first entry of each tpid creates a row, wherever its repeats sit.
                    if (ToppingsTmp.tpid != toppingsId && seenTpids.Add(ToppingsTmp.tpid))
                    {
                       
                        // For a dish inside a package (byDishesId nonzero), isfree on the row's
                        // topping follows BeneFitCls.isingredientsgive; values other than 0 and 1
                        // leave isfree unchanged.
                        if (MenuClsTmp.byDishesId != 0&& MenuClsTmp.BeneFitCls.isingredientsgive == 1)
                        {//内部菜品的加料 为赠菜或者无论填
                            ToppingsTmp.isfree = 1;
                        }
                        else if (MenuClsTmp.byDishesId != 0 && MenuClsTmp.BeneFitCls.isingredientsgive == 0)
                        {//内部菜品的加料 为赠菜或者无论填
                            ToppingsTmp.isfree = 0;
                        }
                        // Counts every entry with this tpid across the whole list, not only
                        // adjacent ones.
                        int toppingcount = (from t in toppingsListTmp where t.tpid == ToppingsTmp.tpid select t).ToList().Count;

                        if (MenuClsTmp != null)
                        {
                            //普通加菜
                            if (MenuClsTmp.packageZfFlag == 0)
                            {
                                // For a normal dish the count is scaled by Convert.ToInt32 of the
                                // dish count, which rounds any fraction. Two entries of tpid 7
                                // with a count of 3 give 6 references and a row showing 6; package
                                // toppings are not scaled.
                                toppingcount = toppingcount * Convert.ToInt32(MenuClsTmp.count);
                                for (int k = 0; k < toppingcount; k++)
                                {
                                    ChildrenToppingsToDelList.Add(ToppingsTmp);
                                }
                            }
                            else//套餐加菜
                            {
                                for (int k = 0; k < toppingcount; k++)
                                {
                                    ChildrenToppingsToDelList.Add(ToppingsTmp);
                                }
                            }
                        }

                        // The row receives the scaled count, so for a normal dish it shows the
                        // total across all units.
                        tppdc = new DishesCon.ToppingDetailControl(0, ToppingsTmp, MenuClsTmp, toppingcount);
                        //展示加菜
                        spTopping.Children.Add(tppdc);
                        toppingsId = ToppingsTmp.tpid;
                    }
                }
            }
            // The dish's list becomes the expanded list, or an empty one when toppingsListTmp is
            // null. If this list is passed back in, each unit is counted again: 6 references of
            // tpid 7 at count 3 become 18.
            MenuClsTmp.toppingsList = new List<Toppings>();
            MenuClsTmp.toppingsList = ChildrenToppingsToDelList;
        }

        /// <summary>
        /// 创建单个菜品详情备注
        /// </summary>
        /// <param name="MenuClassRemark"></param>
        public void DanZhengClRemark(MenuClass MenuClassRemark)
        {
            // Joins the non-empty remark fields with a full-width semicolon in a fixed order:
            // remark, remarkTemp, remarkZheng, remarkZhengTemp, TaoCanRemark, TaoCanRemarkTemp,
            // remarkCL, remarkCLTemp. With only remark "A" and remarkCL "B" the result is "A；B".
            // Any exception, such as one from a null argument, is swallowed and leaves the label
            // as it was.
            try
            {
                string strRemark = "";
                if (!string.IsNullOrEmpty(MenuClassRemark.remark))
                {
                    strRemark = MenuClassRemark.remark;
                }
                if (!string.IsNullOrEmpty(MenuClassRemark.remarkTemp))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.remarkTemp;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.remarkTemp;
                    }

                }
                if (!string.IsNullOrEmpty(MenuClassRemark.remarkZheng))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.remarkZheng;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.remarkZheng;
                    }

                }
                if (!string.IsNullOrEmpty(MenuClassRemark.remarkZhengTemp))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.remarkZhengTemp;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.remarkZhengTemp;
                    }

                }
                if (!string.IsNullOrEmpty(MenuClassRemark.TaoCanRemark))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.TaoCanRemark;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.TaoCanRemark;
                    }

                }


                if (!string.IsNullOrEmpty(MenuClassRemark.TaoCanRemarkTemp))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.TaoCanRemarkTemp;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.TaoCanRemarkTemp;
                    }

                }

                if (!string.IsNullOrEmpty(MenuClassRemark.remarkCL))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.remarkCL;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.remarkCL;
                    }

                }


                if (!string.IsNullOrEmpty(MenuClassRemark.remarkCLTemp))
                {
                    if (string.IsNullOrEmpty(strRemark))
                    {
                        strRemark = MenuClassRemark.remarkCLTemp;
                    }
                    else
                    {
                        strRemark = strRemark + "；" + MenuClassRemark.remarkCLTemp;
                    }

                }



                // An empty result clears and hides the remark line, so this also removes an
                // earlier remark.
                if (!string.IsNullOrEmpty(strRemark))
                {
                    this.lblBzs.Text = strRemark;
                    spBeiZhu.Visibility = Visibility.Visible;
                }
                else
                {
                    this.lblBzs.Text = "";
                    spBeiZhu.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 称重菜设置展示刷新()
        /// </summary>
        public void setWeighingRefresh()
        {
            // Acts only when isNoWeighing is exactly 1, whereas Menu_Load treats any nonzero value
            // as weighed; other values change nothing.
            if (menuclass.isNoWeighing == 1)//使用总数刷新
            {
                if (menuclass.czCount != 0)//无重并且有称重
                {
                    imgPicHeavry.Visibility = Visibility.Collapsed;
                    txtbEcou.Visibility = Visibility.Collapsed;
                    txtbEcoucz.Visibility = Visibility.Visible;
                    txtbJian.Visibility = Visibility.Hidden;
                    txtbJia.Visibility = Visibility.Hidden;
                }
                else//无重并且没称重
                {
                    // Restores the count box and +/- buttons, including for a package item whose
                    // +/- Menu_Load had hidden.
                    imgPicHeavry.Visibility = Visibility.Visible;
                    txtbEcou.Visibility = Visibility.Visible;
                    txtbEcoucz.Visibility = Visibility.Collapsed;
                    txtbJian.Visibility = Visibility.Visible;
                    txtbJia.Visibility = Visibility.Visible;
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Afterwards the named elements and menuclass are null, so Menu_Load,
                // setWeighingRefresh and the count handlers cannot be used on this instance again;
                // txtbEcou_LostFocus checks txtbEcou for null. Exceptions here are ignored.
                this.imgPicDeng = null;
                this.imgPicHeavry = null;
                this.imgPicTe = null;
                this.imgPicZeng = null;
                this.lblBzs = null;
                this.lblHsPrice = null;
                this.lblHss = null;
                this.lblJg = null;
                this.lblName = null;
                this.lblTcJiaJiaPrice = null;
                this.menuclass = null;
                this.txtbEcou = null;
                this.txtbEcoucz = null;
                this.txtbJia = null;
                this.txtbJian = null;

            }
            catch (Exception)
            {
            }
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects typed text containing anything other than digits and '.', so a second dot
            // still gets through and is handled in txtbEcou_TextChanged.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9.]+");
            e.Handled = regex.IsMatch((e.Text));
        }

        private void txtbEcou_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each assignment below that changes Text raises TextChanged again, so corrections are
            // applied over several nested calls.
            this.txtbEcou.Text = this.txtbEcou.Text.Trim();
            if (this.txtbEcou.Text.Length > 0)
            {
                // With two dots the last character is dropped, on the assumption that the extra
                // dot was typed at the end; "1.5." becomes "1.5".
                if (this.txtbEcou.Text.IndexOf(".") != this.txtbEcou.Text.LastIndexOf("."))//只能输入一个小数点
                {
                    this.txtbEcou.Text = this.txtbEcou.Text.Substring(0, this.txtbEcou.Text.Length - 1);
                }
                // Dishes with toppings accept whole counts only: a toast is shown and every dot is
                // stripped, so "2.5" becomes "25".
                if (this.txtbEcou.Text.Trim().IndexOf(".") > -1 && menuclass.toppingsList.Count > 0)
                {
                    ToastControlsClass.makeText(txtbEcou, Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient").ToString()).show();
                    this.txtbEcou.Text = txtbEcou.Text.Trim().Replace(".", "");
                    this.txtbEcou.Focus();
                    this.txtbEcou.Select(this.txtbEcou.Text.Length, 0);
                }
                // A leading dot becomes "0." with the caret moved to the end.
                if (this.txtbEcou.Text.Length > 0 && this.txtbEcou.Text.Substring(0, 1) == ".")
                {
                    this.txtbEcou.Text = "0.";
                    this.txtbEcou.Focus();
                    //设置光标的位置和选择的文字
                    this.txtbEcou.Select(this.txtbEcou.Text.Length, 0);
                }
                // One leading zero is removed unless the text starts with "0."; "007" becomes
                // "07", and the nested TextChanged then makes it "7".
                if (this.txtbEcou.Text.Length > 1 && this.txtbEcou.Text.Substring(0, 1) == "0" && this.txtbEcou.Text.Substring(0, 2) != "0.")
                {
                    this.txtbEcou.Text = this.txtbEcou.Text.Substring(1);
                }

                // Invoke runs synchronously because this handler is already on the UI thread. Any
                // exception inside is swallowed, including one from a parent chain of a different
                // shape.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // The meal-mark check runs only when Public.choosedishesflag is 1 or 2.
                        int flag = Public.choosedishesflag;
                        if (flag == 1 || flag == 2)
                        {

                            List<MenuClass> Mctempp = new List<MenuClass>();
                            // Walks up the element tree (box → StackPanel → Grid → this OrderEdit
                            // → Grid) and collects the MenuClass of every OrderEdit in the outer
                            // Grid, this row included.
                            StackPanel stp = this.txtbEcou.Parent as StackPanel;
                            Grid grids = stp.Parent as Grid;
                            Grid gridss = (grids.Parent as OrderEdit).Parent as Grid;
                            if (gridss != null)
                            {
                                for (int i = 0; i < gridss.Children.Count; i++)
                                {
                                    OrderEdit menulistzzz = gridss.Children[i] as OrderEdit;
                                    if (menulistzzz != null)
                                    {
                                        Mctempp.Add(menulistzzz.menuclass);
                                    }
                                }
                            }
                            if (menuclass.mealmarkflag == 1 && menuclass.mkGroups != null)
                            {
                                string strrr = "";

                                //this.txtbEcou.Text 是修改的数量
                                if (!DishesMethodClass.checkMealmarkDetail(Mctempp, menuclass, double.Parse(this.txtbEcou.Text) - menuclass.count, out strrr))
                                {
                                    ToastControlsClass.makeText(txtbEcou, strrr).show();
                                    this.txtbEcou.Text = menuclass.count.ToString();
                                    this.txtbEcou.Focus();
                                    //设置光标的位置和选择的文字
                                    this.txtbEcou.Select(this.txtbEcou.Text.Length, 0);
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {

                    }
                }));
            }
        }

        private void txtbEcou_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.TextFocus != null)//判断事件是否为空，在改方法中用到
            {
                this.TextFocus.Invoke(sender, e);
            }

            // Selecting all is deferred about 100 ms on a pool thread and posted back to the UI
            // thread, so it happens after the current focus and click handling has finished.
            Task.Factory.StartNew(new Action(() =>
            {
                Thread.Sleep(100);
                Dispatcher.BeginInvoke(new Action(() =>
                 {
                     txtbEcou.SelectAll();
                 }));
            }));
        }

        private void txtbEcou_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.txtbEcou != null)
            {
                // An emptied box is reset to "1" on leaving; this assignment raises TextChanged
                // before TextLostFocus fires.
                if (this.txtbEcou.Text.Trim() == "")
                {
                    this.txtbEcou.Text = "1";
                }
            }

            if (this.TextLostFocus != null)//判断事件是否为空，在改方法中用到
            {
                this.TextLostFocus.Invoke(sender, e);
            }
        }

        private void txtbEcou_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is forwarded; other keys reach no subscriber.
            if (e.Key == Key.Return)
            {
                if (this.TextOnKeyDown != null)//判断事件是否为空，在改方法中用到
                {
                    this.TextOnKeyDown.Invoke(sender, e);
                }
            }
        }

    }


}
