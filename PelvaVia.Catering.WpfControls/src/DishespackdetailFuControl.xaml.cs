/*
 * Builds one group of package dishes as a row of PackDetailControl tiles and keeps the group's
 * selection counts and the owner window's "addPrice" markup total in step with clicks and touches.
 * The constructor keeps only list entries whose rpdid matches the group id and whose pdtype is not
 * 1, turns each into a MenuClass, and wires its border and its minus and plus TextBlocks to the
 * three handlers. Each tile's Tag holds the group's mandatoryNum and its TabIndex holds the
 * entry's rpdtype, and the handlers read both back as the group limit and the group kind. The add
 * paths call rpdMaxCountSum after resetting rpdMaxcount to 0, so the field holds a fresh total of
 * the group's counts on every click.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// DishespackdetailFuControl.xaml 的交互逻辑
    /// </summary>
    public partial class DishespackdetailFuControl : UserControl
    {
        public string FuAmount = "";
        /// <summary>
        /// Counts the entries added to this group so far; the header text shows the final count.
        /// </summary>
        public int rpdtypecount = 0;
        /// <summary>
        /// Holds the mandatoryNum of the last matching entry, because every match overwrites it; it
        /// also becomes each tile's Tag.
        /// </summary>
        public double rpdcount = 0;
        /// <summary>
        /// Holds the running sum of the group's dish counts; handlers reset it to 0 before summing
        /// because rpdMaxCountSum only adds to it.
        /// </summary>
        private double rpdMaxcount = 0; //最大
        /// <summary>
        /// Holds the header suffix text, overwritten per entry so only the last entry's wording is
        /// shown.
        /// </summary>
        public string bkFuType = "";

        public double txtFuAmount = 0;
        /// <summary>
        /// Owner window whose named elements "txtbEcou", "txtTcNum" and "addPrice" are read or
        /// written by every handler.
        /// </summary>
        private Window _owner;
        private double packageAlreadyCountP;
        private MenuClass menuc;
        /// <summary>
        /// Holds the most recently built tile; each loop pass replaces it after the previous tile
        /// is already in the panel.
        /// </summary>
        private PackDetailControl PackDetailCtl;
        /// <summary>
        /// Throws a format exception if the owner's "txtbEcou" text is not a number, since it is
        /// parsed before the loop.
        /// </summary>
        public DishespackdetailFuControl(List<Models.Returns.getDishesPackReturnsClass> PackDetailList, int icountId, string FuRpdname, string itemid, string detailitemid, double packageAlreadyCount, Window owner)
        {
            InitializeComponent();
            _owner = owner;
            packageAlreadyCountP = packageAlreadyCount;
            // Multiplier read from the owner window, used to scale the required count shown in the
            // header; e.g. mandatoryNum 2 with y 3 shows 6.
            double y = double.Parse((_owner.FindName("txtbEcou") as TextBlock).Text);
            int i = 0;

            for (var j = 0; j < PackDetailList.Count; j++)
            {
                // Only entries of the requested group whose pdtype is not 1 become tiles; an empty
                // list or no match leaves the panel empty and the header unchanged.
                if (PackDetailList[j].pdtype != 1 && PackDetailList[j].rpdid == icountId)
                {
                    i++;
                    rpdtypecount++;
                    rpdcount = PackDetailList[j].mandatoryNum;
                    menuc = new MenuClass();
                    // The dish name is cut to the first 24 characters by the shared substring
                    // helper before display.
                    menuc.dishesname = bSubstringClass.bSubstring(PackDetailList[j].dishesname, 0, 24);
                    menuc.count = PackDetailList[j].count;
                    menuc.rpjiajiaAmount = PackDetailList[j].rpjiajiaamount;
                    menuc.changDishesName = "";
                    menuc.dishesId = PackDetailList[j].dishesid;
                    menuc.dishesNo = PackDetailList[j].dishesno;
                    menuc.dnId = PackDetailList[j].dnid;
                    menuc.dnname = PackDetailList[j].dnname;
                    // The helper returns the MenuClass, so the result is assigned back before
                    // further fields are set.
                    menuc = DishesMethodClass.SetIsduodanweiValue(menuc); ;
                    menuc.orderPractices = new List<disheprice>();
                    // A practiceid of 0 means no practice; otherwise one practice is attached, and
                    // its price, amount and practice price all copy practiceprice.
                    if (PackDetailList[j].practiceid != 0)
                    {
                        disheprice d = new disheprice();
                        d.practiceid = PackDetailList[j].practiceid;
                        d.price = PackDetailList[j].practiceprice;
                        d.practiceamount = PackDetailList[j].practiceprice;
                        d.practiceprice = PackDetailList[j].practiceprice;
                        d.practicetype = PackDetailList[j].practicetype;
                        d.practicename = PackDetailList[j].practicename;
                        menuc.orderPractices.Add(d);
                    }
                    // packageZfFlag 2 lets the border click handler act on this tile, since that
                    // handler skips tiles whose flag is 1.
                    menuc.packageZfFlag = 2;
                    menuc.chefEpId = -1;
                    menuc.cdId = -1;
                    menuc.packageFlag = 0;
                    menuc.changnameFlag = PackDetailList[j].changnameFlag;
                    menuc.changpriceflag = PackDetailList[j].changpriceflag;
                    menuc.startnum = PackDetailList[j].startnum;
                    menuc.sumnum = PackDetailList[j].sumnum;
                    menuc.chefPrice = PackDetailList[j].chefPrice;
                    menuc.takeawayPrice = PackDetailList[j].takeawayPrice;
                    menuc.deliveryPrice = PackDetailList[j].deliveryPrice;
                    menuc.orderPrice = PackDetailList[j].orderPrice;
                    menuc.price = PackDetailList[j].price;
                    menuc.pricea = PackDetailList[j].price;
                    menuc.isnotakeaway = PackDetailList[j].isnotakeaway;
                    menuc.lengthtime = PackDetailList[j].lengthtime;
                    menuc.lowestFlag = PackDetailList[j].lowestFlag;
                    menuc.packing = PackDetailList[j].packing;
                    menuc.serviceFlag = PackDetailList[j].serviceFlag;
                    menuc.ratedcost = PackDetailList[j].ratedcost;
                    menuc.rcId = PackDetailList[j].rcId;
                    menuc.fatherrcid = PackDetailList[j].fatherid;
                    menuc.isNoWeighing = PackDetailList[j].isNoWeighing;
                    menuc.rpdid = PackDetailList[j].rpdid;
                    menuc.packageitemid = itemid;
                    menuc.packagedetailedid = detailitemid;
                    // Takes the menu id from the first table entry, so the shared table list must
                    // have at least one entry here.
                    menuc.menuid = setRequestsClass.tableInfoList[0].menuid;

                    menuc.maxcount = PackDetailList[j].maxcount;
                    PackDetailCtl = new PackDetailControl(menuc);

                    // A guqingflag of -2 marks the dish as sold out: the tile gets a
                    // half-transparent black background and its sold-out text is shown, which
                    // later makes the border click ignore it.
                    if (PackDetailList[j].guqingflag == -2)
                    {
                        Border b = PackDetailCtl.FindName("border") as Border;
                        if (b != null)
                        {
                            var cc = (Color)ColorConverter.ConvertFromString("black");
                            b.Background = new SolidColorBrush(cc);
                            b.Background.Opacity = 0.5;
                        }
                        TextBlock dishesguqing = PackDetailCtl.FindName("dishesGuqing") as TextBlock;
                        if (dishesguqing != null)
                        {
                            dishesguqing.Visibility = Visibility.Visible;
                        }
                    }

                    // Each tile's border toggles selection and its "txtbJian" and "txtbJia"
                    // TextBlocks decrease and increase the count, for both mouse and touch input.
                    Border ddb = PackDetailCtl.FindName("border") as Border;
                    if (ddb != null)
                    {
                        ddb.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(orderBoder_MouseDown);
                        ddb.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(orderBoder_MouseDown);
                    }
                    TextBlock dtxt = PackDetailCtl.FindName("txtbJian") as TextBlock;
                    if (dtxt != null)
                    {
                        dtxt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(orderEditTxtbJian_MouseDown);
                        dtxt.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(orderEditTxtbJian_MouseDown);
                    }
                    TextBlock dtxtj = PackDetailCtl.FindName("txtbJia") as TextBlock;
                    if (dtxtj != null)
                    {
                        dtxtj.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(orderEditTxtbJia_MouseDown);
                        dtxtj.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(orderEditTxtbJia_MouseDown);
                    }
                    // rpdtype 1 gives the optional wording; any other value gives the required
                    // wording filled with the running entry count and mandatoryNum times y, e.g. 3
                    // entries, mandatoryNum 2 and y 1 give the arguments 3 and 2.
                    if (PackDetailList[j].rpdtype == 1)
                    {
                        bkFuType = Application.Current.TryFindResource("str_Optional").ToString();
                        txtFuAmount = 0;
                    }
                    else
                    {
                        bkFuType = string.Format(Application.Current.TryFindResource("str_Required0kindschoose1").ToString(), rpdtypecount, rpdcount* y);
                        txtFuAmount = 0;
                    }

                    txtBkFu.Tag = FuRpdname;
                    // The group limit is stored on each tile so handlers can read it from the
                    // clicked tile without access to the list.
                    PackDetailCtl.Tag = rpdcount;
                    // TabIndex is reused to carry rpdtype; handlers treat 1 as optional and test 2
                    // in the plus handler's second branch.
                    PackDetailCtl.TabIndex = PackDetailList[j].rpdtype;
                    txtBkFuType.Tag = PackDetailList[j].rpdtype;
                    WPPackDetailFuDishes.Children.Add(PackDetailCtl);
                }
            }
            // Appends only the last computed suffix, so the header reflects the last matching
            // entry's rpdtype.
            txtBkFuType.Text += bkFuType;
        }

        /// <summary>
        /// Toggles a tile: a selected tile is cleared and its markup removed; an unselected one is
        /// selected with count 1 if the group limit allows.
        /// </summary>
        private void orderBoder_MouseDown(object sender, RoutedEventArgs e)
        {
            // e may be null so the handler can be called directly; marking it handled stops the
            // click from reaching parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            // Reset so the later rpdMaxCountSum call yields this group's current total rather than
            // adding to an old one.
            rpdMaxcount = 0;
            Border orderborder = sender as Border;
            // Climbs from the border through its StackPanel to the owning tile, whose parent is
            // the group's WrapPanel.
            var o = (((orderborder.Parent as StackPanel)).Parent as PackDetailControl);
            var wPanel = o.Parent as WrapPanel;
            MenuClass mc = o.menuclass;
            var t = orderborder.FindName("txtDishesName");
            TextBlock guqing = orderborder.FindName("dishesGuqing") as TextBlock;
            var txtbEcou = o.FindName("txtbEcou") as TextBlock;
            var tb = o.FindName("SPcount") as StackPanel;
            var txtbEcous = _owner.FindName("txtbEcou") as TextBlock;
            // Sold-out tiles and tiles whose packageZfFlag is 1 do nothing.
            if (mc.packageZfFlag != 1 && guqing.Visibility != System.Windows.Visibility.Visible) { 
                // A visible count panel means the dish is selected, so this click deselects it.
                if (tb.Visibility == System.Windows.Visibility.Visible)
                {
                    BrushConverter bc = new BrushConverter();
                    orderborder.BorderBrush = (Brush)bc.ConvertFromString("LightGray");
                    tb.Visibility = System.Windows.Visibility.Hidden; //隐藏
                    //总价减去当前菜的加价金额
                    TextBlock txtIntegralAmount22 = _owner.FindName("addPrice") as TextBlock;
                    // Removes the markup for the whole count at once; e.g. markup 2.5 with count 3
                    // lowers "addPrice" from 10.00 to 2.50.
                    txtIntegralAmount22.Text = (double.Parse(txtIntegralAmount22.Text) - o.menuclass.rpjiajiaAmount * mc.count).ToString("F2");
                    txtbEcou.Text = "0";
                    mc.count = 0;
                }
                else
                {
                    // Sums all tiles' counts in the group into rpdMaxcount before the limit test.
                    rpdMaxCountSum(wPanel);
                    // Selection starts only from a count of 0; a tile with a nonzero count but a
                    // hidden panel is left alone.
                    if (int.Parse(txtbEcou.Text) == 0)
                    {
                        if (o.TabIndex == 1)
                        {
                            orderBoderMouseDownPlus(orderborder, o, mc, txtbEcou);
                            tb.Visibility = System.Windows.Visibility.Visible; //展示

                        }
                        else
                        {
                            // A required group may hold at most Tag times the owner's count; e.g.
                            // Tag 2, owner count 1 and a total of 2 gives 3 > 2, so a toast
                            // refuses it.
                            if (rpdMaxcount + 1 <= double.Parse(o.Tag.ToString()) * double.Parse(txtbEcous.Text))
                            {
                                orderBoderMouseDownPlus(orderborder, o, mc, txtbEcou);
                                tb.Visibility = System.Windows.Visibility.Visible; //展示
                            }
                            else
                            {
                                ToastControlsClass.makeText(orderborder, Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 点击菜添加本菜加价总金额
        /// </summary>
        /// <param name="orderborder"></param>
        /// <param name="o"></param>
        /// <param name="mc"></param>
        /// <param name="txtbEcou"></param>
        private void orderBoderMouseDownPlus(Border orderborder, PackDetailControl o, MenuClass mc, TextBlock txtbEcou)
        {
            // Marks the tile selected with a green border, sets its shown count to 1 and adds one
            // markup; e.g. "addPrice" 5.00 plus markup 3 becomes 8.00.
            BrushConverter bc = new BrushConverter();
            orderborder.BorderBrush = (Brush)bc.ConvertFromString("#20ae92");
            txtbEcou.Text = "1";
            mc.count += 1;
            TextBlock txtIntegralAmount2 = _owner.FindName("addPrice") as TextBlock;
            txtIntegralAmount2.Text = (double.Parse(txtIntegralAmount2.Text) + o.menuclass.rpjiajiaAmount).ToString("F2");
        }
        /// <summary>
        /// 点击减负菜行减菜按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void orderEditTxtbJian_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The minus TextBlock sits two StackPanels below the tile, so three Parent steps reach
            // the PackDetailControl.
            TextBlock tbs = sender as TextBlock;
            var o = ((((tbs.Parent as StackPanel)).Parent as StackPanel).Parent as PackDetailControl);
            var b = o.FindName("border") as Border;
            var wPanel = o.Parent;
            MenuClass mc = o.menuclass;
            TextBlock txtbEcou = tbs.FindName("txtbEcou") as TextBlock;
            if (txtbEcou != null)
            {
                // nm is the count after one removal; below 1 the tile is cleared instead of
                // showing 0.
                var nm = double.Parse(txtbEcou.Text) - 1;
                if (nm < 1)
                {
                    // Markup is removed only when the count was not already 0; e.g. text "1"
                    // removes one markup, text "0" removes none but still resets the tile.
                    if (double.Parse(txtbEcou.Text) != 0)
                    {
                        TextBlock txtIntegralAmount2 = _owner.FindName("addPrice") as TextBlock;
                        txtIntegralAmount2.Text = (double.Parse(txtIntegralAmount2.Text) - o.menuclass.rpjiajiaAmount).ToString("F2");
                    }
                    txtbEcou.Text = "0";
                    mc.count = 0;
                    (txtbEcou.Parent as StackPanel).Visibility = System.Windows.Visibility.Hidden;
                    BrushConverter bc = new BrushConverter();
                    b.BorderBrush = (Brush)bc.ConvertFromString("LightGray");
                }
                else
                {
                    txtbEcou.Text = nm.ToString();
                    mc.count = mc.count - 1;
                    TextBlock txtIntegralAmount33 = _owner.FindName("addPrice") as TextBlock;
                    txtIntegralAmount33.Text = (double.Parse(txtIntegralAmount33.Text) - o.menuclass.rpjiajiaAmount).ToString("F2");
                }
            }
        }
        /// <summary>
        /// 点击负菜行加菜按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void orderEditTxtbJia_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Reset before summing, since both branches below accumulate into this field.
            rpdMaxcount = 0;
            TextBlock tb = sender as TextBlock;
            var o = ((((tb.Parent as StackPanel)).Parent as StackPanel).Parent as PackDetailControl);
            var wPanel = o.Parent as WrapPanel;
            MenuClass mc = o.menuclass;
            TextBlock txtbEcou1 = tb.FindName("txtbEcou") as TextBlock;
            var fuNo0 = _owner.FindName("txtbEcou") as TextBlock;
            var txtTcNum = _owner.FindName("txtTcNum") as TextBlock;
            // A non-empty Uid on the tile is parsed as the per-dish maximum and selects the branch
            // that checks limits against the owner's "txtTcNum".
            if (!string.IsNullOrEmpty(o.Uid))
            {
                rpdMaxCountSum(wPanel);
                // Optional groups check only the per-dish cap from Uid; no group total applies.
                if (o.TabIndex == 1)
                {
                    if (double.Parse(txtbEcou1.Text) + 1 <= double.Parse(o.Uid.ToString()))
                    {
                        txtbEcou1.Text = (double.Parse(txtbEcou1.Text) + 1).ToString();
                        mc.count = mc.count + 1;
                        //总价加当前菜的加价金额
                        TextBlock txtIntegralAmount = _owner.FindName("addPrice") as TextBlock;
                        txtIntegralAmount.Text = (double.Parse(txtIntegralAmount.Text) + o.menuclass.rpjiajiaAmount).ToString("F2");
                    }
                }
                else
                {
                    // The group total plus one must stay within Tag times "txtTcNum"; otherwise a
                    // toast refuses the addition.
                    if (rpdMaxcount + 1 <= double.Parse(o.Tag.ToString()) * double.Parse(txtTcNum.Text))
                    {
                        // The dish count plus one must fit both Uid and the count TextBlock's Tag
                        // times "txtTcNum"; if either fails nothing changes and no toast is shown.
                        if (double.Parse(txtbEcou1.Text) + 1 <= double.Parse(o.Uid.ToString()) && double.Parse(txtbEcou1.Text) + 1 <= double.Parse(txtbEcou1.Tag.ToString()) * double.Parse(txtTcNum.Text))
                        {
                            txtbEcou1.Text = (double.Parse(txtbEcou1.Text) + 1).ToString();
                            mc.count = mc.count + 1;
                            //总价加当前菜的加价金额
                            TextBlock txtIntegralAmount = _owner.FindName("addPrice") as TextBlock;
                            txtIntegralAmount.Text = (double.Parse(txtIntegralAmount.Text) + o.menuclass.rpjiajiaAmount).ToString("F2");
                        }
                    }
                    else
                    {
                        ToastControlsClass.makeText(wPanel, Application.Current.TryFindResource("str_Thisgrouphasmettheselectionrulesandisnotallowedtochoose").ToString()).show();
                    }
                }
            }
            else {
                // Without a Uid, limits use the owner's "txtbEcou" value instead of "txtTcNum".
                if (txtbEcou1 != null)
                {
                    // Only TabIndex 2 tiles are limited here; any other TabIndex adds one without
                    // a check.
                    if (o.TabIndex == 2)
                    {
                        // Sums the group's counts inline, matching rpdMaxCountSum.
                        for (int i = 0; i < wPanel.Children.Count; i++)
                        {
                            PackDetailControl dd = wPanel.Children[i] as PackDetailControl;
                            rpdMaxcount = rpdMaxcount + dd.menuclass.count;
                        }
                        // Three checks in order: group total, this dish against the group limit,
                        // then this dish against its own Tag; e.g. Tag 3, owner count 2 gives a
                        // group limit of 6, and a dish Tag of 2 caps the dish at 4.
                        if (rpdMaxcount + 1 <= double.Parse(o.Tag.ToString()) * double.Parse(fuNo0.Text))
                        {
                            if (double.Parse(txtbEcou1.Text) + 1 <= double.Parse(o.Tag.ToString()) * double.Parse(fuNo0.Text))
                            {
                                if (double.Parse(txtbEcou1.Text) + 1 <= double.Parse(txtbEcou1.Tag.ToString()) * double.Parse(fuNo0.Text))
                                {
                                    txtbEcou1.Text = (double.Parse(txtbEcou1.Text) + 1).ToString();
                                    mc.count = mc.count + 1;
                                    //总价加当前菜的加价金额
                                    TextBlock txtIntegralAmount = _owner.FindName("addPrice") as TextBlock;
                                    txtIntegralAmount.Text = (double.Parse(txtIntegralAmount.Text) + o.menuclass.rpjiajiaAmount).ToString("F2");
                                }
                                else
                                {
                                    // The toast appends the computed per-dish maximum, e.g. 4 for
                                    // a dish Tag of 2 and an owner count of 2.
                                    ToastControlsClass.makeText(wPanel, Application.Current.TryFindResource("str_Themaximumordernumberofthisdishis").ToString() + double.Parse(txtbEcou1.Tag.ToString()) * double.Parse(fuNo0.Text)).show();
                                }
                            }
                        }
                        else
                        {
                            ToastControlsClass.makeText(wPanel, Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show();
                        }
                    }
                    else
                    {
                        // Adds one and one markup with no limit test.
                        txtbEcou1.Text = (double.Parse(txtbEcou1.Text) + 1).ToString();
                        mc.count = mc.count + 1;
                        //总价加当前菜的加价金额
                        TextBlock txtIntegralAmount = _owner.FindName("addPrice") as TextBlock;
                        txtIntegralAmount.Text = (double.Parse(txtIntegralAmount.Text) + o.menuclass.rpjiajiaAmount).ToString("F2");
                    }
                }
            }
            
        }

        /// <summary>
        /// wrappanel上所有菜品的总数
        /// </summary>
        private void rpdMaxCountSum(WrapPanel WPanel)
        {
            // Every child of the panel is cast to PackDetailControl, matching what the constructor
            // adds; the sum is added to the current field value rather than replacing it.
            for (int i = 0; i < WPanel.Children.Count; i++)
            {
                PackDetailControl dd = WPanel.Children[i] as PackDetailControl;
                rpdMaxcount = rpdMaxcount + dd.menuclass.count;
            }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Replaces the held tile, MenuClass and named panels with new empty instances so
                // these fields no longer point at the loaded ones; any exception is ignored.
                menuc = new MenuClass();
                PackDetailCtl = new PackDetailControl();
                txtBkFu = new StackPanel();
                txtBkFuType = new TextBlock();
                WPPackDetailFuDishes = new WrapPanel();
            }
            catch (Exception)
            {

            }
        }


    }
}
