/*
 * Builds the fast-food settlement window in code and supports its billing work.
 * InitializeComponent creates every control and wires its mouse, touch and key handlers into a
 * two-column grid, with overlays added last. getPacking works out the meal-box fee from the dish
 * list. getInitUse4 and getUsedCouponPrice keep the running cash and coupon totals, which are
 * capped by the bill's coupon limits. The Tiktok coupon methods open a plugin payment window, pass
 * its result on to Xmd_PayWindowSuccessful, and, when a coupon is removed, request a refund and
 * take its result panel out of payMethodWrap, the same panel list that the counting and deposit
 * checks scan.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 快餐结算窗口
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region 布局

        /// <summary>
        /// 构建界面元素并挂接事件
        /// </summary>
        public void InitializeComponent()
        {
            SettleAccountsKC = this;
            SettleAccountsKC.Unloaded += SettleAccountsKC_Unloaded;
            SettleAccountsKC.PreviewKeyDown += SettleAccountsKC_PreviewKeyDown;

            grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition());

            menuControl = new PelvaVia.Catering.WpfControls.Infrastructure.ShortcutMenuControl();
            grid.Children.Add(menuControl);

            mainGrid = new Grid();
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumnSpan(mainGrid, 2);
            grid.Children.Add(mainGrid);

            //左侧：单据信息、菜品与支付
            StackPanel leftPanel = new StackPanel();
            Grid.SetColumn(leftPanel, 0);
            mainGrid.Children.Add(leftPanel);

            KCType = new StackPanel() { Orientation = Orientation.Horizontal };
            KCType.MouseLeftButtonDown += KCType_MouseLeftButtonUp;
            KCType.TouchDown += KCType_MouseLeftButtonUp;
            txtbKCTypeName = new TextBlock();
            imgXiaLa = new Image();
            KCType.Children.Add(txtbKCTypeName);
            KCType.Children.Add(imgXiaLa);
            leftPanel.Children.Add(KCType);

            riqi = new StackPanel() { Orientation = Orientation.Horizontal };
            riqi.MouseLeftButtonDown += Riqi_MouseLeftButtonUp;
            riqi.TouchDown += Riqi_MouseLeftButtonUp;
            riqiValue = new TextBlock();
            riqi.Children.Add(riqiValue);
            leftPanel.Children.Add(riqi);

            DishesNoSearch = new Image();
            DishesNoSearch.MouseLeftButtonDown += DishesNoSearch_MouseLeftButtonUp;
            DishesNoSearch.TouchDown += DishesNoSearch_MouseLeftButtonUp;
            leftPanel.Children.Add(DishesNoSearch);

            bg = new StackPanel() { Orientation = Orientation.Horizontal };
            txtQuantitynoAmountOrderno = new TextBox();
            txtQuantitynoAmountOrderno.TextChanged += txtQuantitynoAmountOrderno_TextChanged;
            txtQuantitynoAmountOrderno.PreviewKeyDown += txtQuantitynoAmountOrderno_PreviewKeyDown;
            txtQuantitynoAmountOrderno.TouchDown += TxtQuantitynoAmountOrderno_TouchDown;
            imgQuantityNoCha = new Image();
            imgQuantityNoCha.MouseLeftButtonDown += imgQuantityNoCha_MouseLeftButtonUp;
            imgQuantityNoCha.TouchDown += imgQuantityNoCha_MouseLeftButtonUp;
            bg.Children.Add(txtQuantitynoAmountOrderno);
            bg.Children.Add(imgQuantityNoCha);
            leftPanel.Children.Add(bg);

            batchRemark = new Grid();
            batchRemark.MouseLeftButtonDown += batchRemark_MouseLeftButtonUp;
            batchRemark.TouchDown += batchRemark_MouseLeftButtonUp;
            leftPanel.Children.Add(batchRemark);

            spTablecardno = new StackPanel() { Orientation = Orientation.Horizontal };
            txtbTablecardnumber = new TextBlock();
            imgTableCardnoCha = new Image();
            imgTableCardnoCha.MouseLeftButtonDown += imgTableCardnoCha_MouseLeftButtonUp;
            imgTableCardnoCha.TouchDown += imgTableCardnoCha_MouseLeftButtonUp;
            spTablecardno.Children.Add(txtbTablecardnumber);
            spTablecardno.Children.Add(imgTableCardnoCha);
            leftPanel.Children.Add(spTablecardno);

            gdOrderSV = new ScrollViewer();
            gdsp = new StackPanel();
            gdOrder = new Grid();
            gdCanHe = new Grid();
            TxtbpackingAmount = new TextBlock();
            gdCanHe.Children.Add(TxtbpackingAmount);
            gdsp.Children.Add(gdOrder);
            gdsp.Children.Add(gdCanHe);
            gdOrderSV.Content = gdsp;
            leftPanel.Children.Add(gdOrderSV);

            payMethodWrapScrollViewer = new ScrollViewer();
            StackPanel payPanel = new StackPanel();
            kinds = new TextBlock();
            copies = new TextBlock();
            Txtbconsume = new TextBlock();
            gdYouHui = new Grid();
            Txtbtotalconsume = new TextBlock();
            txbEnableCouponInfo = new TextBlock();
            gdYouHui.Children.Add(Txtbtotalconsume);
            gdYouHui.Children.Add(txbEnableCouponInfo);
            payMethodWrap = new StackPanel();
            payPanel.Children.Add(kinds);
            payPanel.Children.Add(copies);
            payPanel.Children.Add(Txtbconsume);
            payPanel.Children.Add(gdYouHui);
            payPanel.Children.Add(payMethodWrap);
            payMethodWrapScrollViewer.Content = payPanel;
            leftPanel.Children.Add(payMethodWrapScrollViewer);

            spZHAOLING = new StackPanel() { Orientation = Orientation.Horizontal };
            lbZHAOLING = new Label();
            spZHAOLING.Children.Add(lbZHAOLING);
            leftPanel.Children.Add(spZHAOLING);

            spSurplus = new StackPanel() { Orientation = Orientation.Horizontal };
            lblOutstandinContent = new Label();
            SetInvoice = new Label();
            SetInvoice.MouseLeftButtonDown += SetInvoice_MouseLeftButtonUp;
            SetInvoice.TouchDown += SetInvoice_MouseLeftButtonUp;
            lbSurplus = new Label();
            spSurplus.Children.Add(lblOutstandinContent);
            spSurplus.Children.Add(SetInvoice);
            spSurplus.Children.Add(lbSurplus);
            leftPanel.Children.Add(spSurplus);

            ImgDown = new Label();
            ImgDown.MouseDown += ImgDown_MouseDown;
            ImgDown.MouseUp += ImgDown_MouseUp;
            ImgDown.MouseLeftButtonDown += ImgDown_MouseLeftButtonUp;
            ImgDown.TouchDown += ImgDown_MouseLeftButtonUp;
            leftPanel.Children.Add(ImgDown);

            //右侧：类别、菜品、备注与功能区
            StackPanel rightPanel = new StackPanel();
            Grid.SetColumn(rightPanel, 1);
            mainGrid.Children.Add(rightPanel);

            grdreportcategory = new Grid();
            CategoryUp = new Label();
            CategoryUp.MouseDown += CategoryNext_MouseDown;
            CategoryUp.MouseUp += CategoryNext_MouseUp;
            CategoryUp.MouseLeftButtonDown += CategoryNext_MouseLeftButtonUp;
            CategoryUp.TouchDown += CategoryNext_MouseLeftButtonUp;
            CategoryNext = new Label();
            CategoryNext.MouseDown += CategoryNext_MouseDown;
            CategoryNext.MouseUp += CategoryNext_MouseUp;
            CategoryNext.MouseLeftButtonDown += CategoryNext_MouseLeftButtonUp;
            CategoryNext.TouchDown += CategoryNext_MouseLeftButtonUp;
            grdreportcategory.Children.Add(CategoryUp);
            grdreportcategory.Children.Add(CategoryNext);
            rightPanel.Children.Add(grdreportcategory);

            kdDishesGrid = new Grid();
            grdDishes = new Grid();
            lblDishesNext = new Label();
            lblDishesNext.MouseDown += lblDishesNext_MouseDown;
            lblDishesNext.MouseMove += lblDishesNext_MouseMove;
            lblDishesNext.MouseUp += lblDishesNext_MouseUp;
            lblDishesNext.MouseLeftButtonDown += lblDishesNext_MouseLeftButtonUp;
            lblDishesNext.TouchDown += lblDishesNext_MouseLeftButtonUp;
            kdDishesGrid.Children.Add(grdDishes);
            kdDishesGrid.Children.Add(lblDishesNext);
            rightPanel.Children.Add(kdDishesGrid);

            grdRemarkList = new Grid();
            imgClose = new Image();
            imgClose.MouseLeftButtonDown += imgClose_MouseUp;
            imgClose.TouchDown += imgClose_MouseUp;
            lblRemarkListNext = new RadioButton();
            lblRemarkListNext.Checked += LblRemarkListNext_Checked;
            lblRemarkListNext.TouchDown += LblRemarkListNext_Checked;
            lblRemarkListNext.PreviewKeyDown += LblRemarkListNext_PreviewKeyDown;
            grdremark = new Grid();
            RemarkType = new RadioButton();
            RemarkType.Checked += RemarkType_Checked;
            RemarkType.TouchDown += RemarkType_Checked;
            RemarkType.PreviewKeyDown += RemarkType_PreviewKeyDown;
            grdRemarkList.Children.Add(imgClose);
            grdRemarkList.Children.Add(lblRemarkListNext);
            grdRemarkList.Children.Add(grdremark);
            grdRemarkList.Children.Add(RemarkType);
            rightPanel.Children.Add(grdRemarkList);

            twoLevelDishesCategoryGrid = new Grid();
            rightPanel.Children.Add(twoLevelDishesCategoryGrid);

            gdFunctionType = new Grid();
            keyboard1 = new PelvaVia.Catering.FastFood.FastFood.KeyboardControl();
            FunctionCtl = new PelvaVia.Catering.FastFood.FastFood.FunctionControl();
            payMethod1 = new PelvaVia.Catering.FastFood.FastFood.PayMethodControl();
            gdFunctionType.Children.Add(keyboard1);
            gdFunctionType.Children.Add(FunctionCtl);
            gdFunctionType.Children.Add(payMethod1);
            rightPanel.Children.Add(gdFunctionType);

            windowTitleControl1 = new WindowTitleControl();
            Grid.SetColumnSpan(windowTitleControl1, 2);
            grid.Children.Add(windowTitleControl1);

            morePayWrapCanvas = new Canvas();
            morePayWrap = new Border();
            morePayWrapCanvas.Children.Add(morePayWrap);
            Grid.SetColumnSpan(morePayWrapCanvas, 2);
            grid.Children.Add(morePayWrapCanvas);

            zhezhao = new Border();
            Grid.SetColumnSpan(zhezhao, 2);
            grid.Children.Add(zhezhao);

            Content = grid;
        }
        #endregion

        #region Variables 类全局变量

        /// <summary>
        /// 計算餐盒金額
        /// </summary>
        private double getPacking(List<MenuClass> dishelist)
        {
            // The fee is built in three passes. The first keeps the lines that still count, the
            // second prices the ordinary dishes grouped by dish, and the third adds the fee for
            // package and Spellfood lines. Any exception, such as a null list, returns 0.
            try
            {
                // This is an alias, not a copy, and the loops below only read it.
                List<MenuClass> dishlelist = dishelist;
                List<MenuClass> dishlelist1 = new List<MenuClass>();
                foreach (var item in dishlelist)
                {
                    // A line is kept only if its count is positive and no entry's
                    // backbilldetailedid points at its billdetailedid. An empty backbilldetailedid
                    // maps to null and an empty billdetailedid maps to "", so two blank ids never
                    // match and lines without ids are not dropped.
                    if (item.count > 0 && dishlelist.Where(s => (string.IsNullOrEmpty(s.backbilldetailedid) ? null : s.backbilldetailedid) == (string.IsNullOrEmpty(item.billdetailedid) ? "" : item.billdetailedid)).Count() == 0)
                    {
                        dishlelist1.Add(item);
                    }
                }
                // Only lines with no Spellfood and packageFlag 0 are priced per dish here. Package
                // and Spellfood lines are charged separately in the last loop.
                List<MenuClass> dishlelist2 = new List<MenuClass>();
                foreach (var item in dishlelist1)
                {
                    if (item.Spellfood == null && item.packageFlag == 0) { dishlelist2.Add(item); }
                }
                double packpric = 0;
                //添加餐盒金额
                List<ompCanHeDishes> single = new List<ompCanHeDishes>();
                // reme is a comma-wrapped list of dish ids already priced. Because the lookup
                // searches for ",id,", id 1 does not falsely match ",11,".
                string reme = ",";
                foreach (var item in dishlelist2)
                {
                    if (reme.IndexOf("," + item.dishesId.ToString() + ",") <= -1)
                    {
                        reme = reme + item.dishesId + ",";
                        List<MenuClass> smshelist = dishlelist2.Where(s => s.dishesId == item.dishesId).ToList();
                        // When one dish appears on several lines, the lines are merged by their
                        // details before boxes are counted. Otherwise per-box charging would round
                        // each line up on its own.
                        if (smshelist.Count > 1)
                        {
                            //太坑了 必须拿菜品说明先过滤等
                            Dictionary<MenuClass, double> dishlelist3 = new Dictionary<MenuClass, double>();
                            // The dictionary is keyed by the first line of each group, and the
                            // value holds the summed count of every line that matches it.
                            dishlelist3.Add(smshelist[0], smshelist[0].count);
                            for (int i = 1; i < smshelist.Count; i++)
                            {
                                MenuClass menuclas = smshelist[i];
                                bool isnot = false;
                                foreach (KeyValuePair<MenuClass, double> menucla2 in dishlelist3)
                                {
                                    // Two lines merge only when the changed name, dnId, remark,
                                    // practices and toppings all agree. For example, two lines of
                                    // 1 with identical details become one key with count 2.
                                    if (menuclas.changDishesName == menucla2.Key.changDishesName && menuclas.dnId == menucla2.Key.dnId && menuclas.remark == menucla2.Key.remark //有时候统料写法不一致用菜品做判断
                                        && dishesApiClass.CheckEntity(menuclas.orderPractices, menucla2.Key.orderPractices) && dishesApiClass.CheckEntityToppingsNew(menuclas.toppingorders, menucla2.Key.toppingorders, false))
                                    {
                                        isnot = true;
                                        dishlelist3[menucla2.Key] = dishlelist3[menucla2.Key] + menuclas.count;
                                        break;
                                    }
                                }
                                if (isnot == false)
                                {
                                    dishlelist3.Add(menuclas, menuclas.count);
                                }
                            }
                            foreach (KeyValuePair<MenuClass, double> menucla in dishlelist3)
                            {
                                // When more_to_only_meal_box_money is 1, the group is charged per
                                // box and deferred to the single list. Otherwise it pays packing
                                // for each unit right away.
                                if (menucla.Key.more_to_only_meal_box_money == 1)
                                {
                                    single.Add(new ompCanHeDishes() { count = menucla.Value, money = menucla.Key.meal_box_money, number = menucla.Key.cases_number });
                                }
                                else
                                {
                                    packpric += menucla.Key.packing * menucla.Value;
                                }

                            }
                        }
                        else
                        {
                            // A dish on a single line follows the same per-box or per-unit choice,
                            // without merging.
                            if (item.more_to_only_meal_box_money == 1)
                            {
                                single.Add(new ompCanHeDishes() { count = item.count, money = item.meal_box_money, number = item.cases_number });
                            }
                            else
                            {
                                packpric += item.packing * item.count;
                            }

                        }
                    }
                }
                //然后排序取出组合菜的餐盒费 不重复
                foreach (var item in single)
                {
                    // The box count is the count divided by items per box, rounded up. For count 5
                    // and number 2, 5 % 2 is 1, so it is (int)2.5 + 1 = 3 boxes. For count 4 it is
                    // exactly 2.
                    double boxCount = item.count % item.number == 0 ? item.count / item.number : (int)(item.count / item.number) + 1;
                    // For example, with a box price of 1.5, the 3 boxes above add 4.5.
                    packpric += item.money * boxCount;
                }
                // This loop reads dishlelist1, not dishlelist2, because package lines without
                // Spellfood and lines with SpellfoodType 1 were left out of the grouped pricing.
                // They pay packing for each unit.
                foreach (var item in dishlelist1)
                {
                    if ((item.Spellfood == null && item.packageFlag == 1) || item.SpellfoodType == 1)
                    {
                        packpric += item.packing * item.count;
                    }
                }
                return packpric;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Holds one per-box charge for getPacking: money is the price per box, number is items per
        /// box, and count is the merged item count.
        /// </summary>
        private class ompCanHeDishes
        {
            public double money { get; set; }

            public int number { get; set; }

            public double count { get; set; }
        }

        /// <summary>
        /// A plain pair of integer X and Y coordinates, set through the constructor.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        #region 日期
        /// <summary>
        /// 日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Riqi_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marking the event handled stops the click or touch from reaching parent
                // elements.
                if (e != null)
                {
                    e.Handled = true;
                }
                // startTimeCalendar only exists after InitTimeAndCalendar has run. Before that,
                // this throws, and the catch logs it.
                startTimeCalendar.Visibility = System.Windows.Visibility.Visible;

            }
            catch (Exception ex)
            {
                WriteLog("Riqi_MouseLeftButtonUp(日期选择事件)错误：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Creates a hidden date picker, pre-selected from the date shown in riqiValue, and places
        /// it over the window. riqiValue must already hold text that Convert.ToDateTime can parse,
        /// and the four named styles must be found as resources, or this throws.
        /// </summary>
        private void InitTimeAndCalendar()
        {
            startTimeCalendar = new Calendar();
            startTimeCalendar.SelectedDate = Convert.ToDateTime(riqiValue.Text.ToString());
            // Dates after today cannot be picked.
            startTimeCalendar.DisplayDateEnd = DateTime.Today;
            startTimeCalendar.Style = (System.Windows.Style)FindResource("CalendarStyle1");
            startTimeCalendar.CalendarButtonStyle = (System.Windows.Style)FindResource("CalendarButtonStyle1");
            startTimeCalendar.CalendarDayButtonStyle = (System.Windows.Style)FindResource("CalendarDayButtonStyle1");
            startTimeCalendar.CalendarItemStyle = (System.Windows.Style)FindResource("CalendarItemStyle1");
            startTimeCalendar.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            startTimeCalendar.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            startTimeCalendar.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            startTimeCalendar.Margin = new Thickness(10, 120, 0, 0);
            startTimeCalendar.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>((ss, ee) =>
            {

                // The chosen date is written back in yyyy/MM/dd form, which the pre-selection
                // above can parse again, and the picker then closes.
                riqiValue.Text = startTimeCalendar.SelectedDate.Value.ToString("yyyy/MM/dd");
                startTimeCalendar.Visibility = System.Windows.Visibility.Hidden;

            });
            startTimeCalendar.Visibility = Visibility.Hidden;
            // The calendar goes into the outer grid rather than the left panel, so it floats at
            // row 0, column 1, offset by its margin.
            grid.Children.Add(startTimeCalendar);
            Grid.SetRow(startTimeCalendar, 0);
            Grid.SetColumn(startTimeCalendar, 1);
        }
        #endregion

        /// <summary>
        /// 获取已用卷金额
        /// </summary>
        private double getUsedCouponPrice()
        {
            // Sums the six used-discount totals and rounds to two places away from zero. For
            // example, a sum of 0.125 becomes 0.13.
            return Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The parameters share their names with the used-amount totals, so inside this method
        /// those names mean the parameters. Only the ref ones are written back to the caller.
        /// </summary>
        private void getInitUse4(double UsedAlipayprice, ref double UsedCouponsprice, double UsedMembercouponsprice, double UsedMemberintegralprice,
           double UsedPapercouponsprice, ref double UsedTiktokcouponsprice, ref double dCouponJe, int pmrpPayMethodModelPmid, double pmrpPayAmount)
        {
            // -1 means no coupon cap applies to this payment method, so no coupon totals are
            // changed.
            double allCoupon = -1;
            //5代金券7优惠券21现金26抖音优惠券
            if (pmrpPayMethodModelPmid == PublicClass.Pmid7 && couponsprice != -1)
            {
                allCoupon = couponsprice;
            }
            else if (pmrpPayMethodModelPmid == PublicClass.Pmid26 && tiktokcouponsprice != -1)
            {
                allCoupon = tiktokcouponsprice;
            }
            // Cash payments only add to the dCash and dMONEY fields and never touch the coupon
            // totals.
            if (pmrpPayMethodModelPmid == PublicClass.Pmid21)
            {
                dCash = Math.Round(dCash + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                dMONEY = Math.Round(dMONEY + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                if (allCoupon != -1)
                {
                    // This is the same rounded sum that getUsedCouponPrice builds, but taken from
                    // the passed-in values.
                    double useddiscount = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
                    // Nothing more is added to the used totals once they have reached the cap for
                    // this payment method.
                    if (useddiscount < allCoupon)
                    {
                        //当前支付金额大于还可以使用的可用红包额时，直接限制为剩余的可使用额度
                        if (pmrpPayAmount > enableCouponPrice - useddiscount)
                        {
                            // The clamp adds only what is left of enableCouponPrice. For example,
                            // with a limit of 20, 15 already used and a payment of 10,
                            // UsedCouponsprice grows by 5.
                            if (pmrpPayMethodModelPmid == PublicClass.Pmid7)
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + (enableCouponPrice - useddiscount), 2, MidpointRounding.AwayFromZero);
                            }
                            else if (pmrpPayMethodModelPmid == PublicClass.Pmid26)
                            {
                                UsedTiktokcouponsprice = Math.Round(UsedTiktokcouponsprice + (enableCouponPrice - useddiscount), 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + (enableCouponPrice - useddiscount), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                        else//支付方所支付的不能超过账单所限额的组合优惠券
                        {
                            if (pmrpPayMethodModelPmid == PublicClass.Pmid7)
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                            }
                            else if (pmrpPayMethodModelPmid == PublicClass.Pmid26)
                            {
                                UsedTiktokcouponsprice = Math.Round(UsedTiktokcouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    }
                    // dCouponJe grows by the full payment amount whenever a cap applies, even when
                    // the used total was clamped or already full. In the example above, it grows
                    // by 10, not 5.
                    dCouponJe = Math.Round(dCouponJe + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                }
            }
        }



        #region 抖音券
        /// <summary>
        /// Opens the Tiktok coupon payment plugin as a modal window over this one, if a plugin by
        /// that name is loaded. The plugin first receives this window as its host, then the payment
        /// details.
        /// </summary>
        private void LoadTiktokFunctionPanel(payment pmModel)
        {
            try
            {
                var ipg = Public.GetPluginByName("TiktokCouponsPayContorl");
                if (ipg != null)
                {
                    WriteLog("打开TiktokCouponsPay窗口");
                    ipg.Register(this);
                    ipg.Register(new object[] {
                    new PayWindowSource()
                    {
                        // The deposit is passed as 0 when there is no deposit control, or when
                        // IsCollectDeposited finds it already covered. Otherwise the full
                        // DepositAmount is passed.
                        depositMoney=depositControl==null?0:IsCollectDeposited()?0:depositControl.DepositAmount,
                        PmModel = pmModel,
                        Money = dShangQianJE,
                        PmType = PaymentType.TiktokCoupons,
                        CouponsPrice = tiktokcouponspriceYouhuiMoney,
                        Billno = SAM_MenuModel.billno,
                        PayTypeInfo=PayTypeInfo.Pay
                    }

                });
                    // If the plugin content is not a Window, control is null and the next line
                    // throws. The catch below then logs the error.
                    var control = ipg.GetContentControl() as Window;
                    control.Owner = this;
                    control.ShowInTaskbar = false;
                    control.Background.Opacity = 0.7d;
                    // ShowDialog blocks until the plugin window closes.
                    control.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("SettleAccountsMain, TiktokCouponsPayContorl[错误]:", ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Wraps a successful payment result in PaySuccessfulEventArgs and passes it to
        /// Xmd_PayWindowSuccessful.
        /// </summary>
        public void SaveTiktokMethod(PayWindowSource Source, PaySuccessfulResultInfo result)
        {
            Xmd_PayWindowSuccessful(Source, new PaySuccessfulEventArgs(result));
        }

        /// <summary>
        /// 移除抖音券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PmrmTiktok_CloseButtonClick(object sender, EventArgs e)
        {

            // Asks for confirmation, then refunds the Tiktok coupon behind the clicked result
            // panel. The refund is recorded and the panel removed only if the refund call returns
            // code "0".
            try
            {
                WriteLog("打开抖音券移除窗口");
                MobilPayCancel mobilPayCancel = new MobilPayCancel();
                mobilPayCancel.Owner = this;
                mobilPayCancel.ShowInTaskbar = false;
                mobilPayCancel.OnSuccessed += (bool IsCancel) =>
                {
                    if (IsCancel)
                    {
                        // The sender is expected to be the result panel being removed. Its coupon
                        // id, serial id and order id identify the refund.
                        PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel resultPanel = sender as PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
                        //5 代金券 7 优惠券 21 现金 26 抖音代金券  21
                        ApiModel returnkeyapi = PublicClass.LoadTiktokRefundpayFunctionPanel(resultPanel.CouponId, resultPanel.Serialid, resultPanel.dporderid);
                        if (!string.IsNullOrEmpty(returnkeyapi.code) && returnkeyapi.code == "0")
                        {
                            List<insertRefundRecorditem> insertRefundRecorditems = new List<insertRefundRecorditem>();
                            insertRefundRecorditem insertRefundRecorditem = new insertRefundRecorditem();
                            insertRefundRecorditem.amount = resultPanel.PayAmount;
                            insertRefundRecorditem.pmid = resultPanel.PayMethodModel.pmid;
                            insertRefundRecorditem.pmtype = resultPanel.PayMethodModel.pmtype;
                            insertRefundRecorditems.Add(insertRefundRecorditem);
                            // The refund record carries the panel's amount, pmid and pmtype
                            // against the current bill number and the panel's trade number.
                            BasicsStaticInformationClass.PostinsertRefundRecord(insertRefundRecorditems, SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", resultPanel.MobilePayTradeNo, "");
                            // The panel is removed only after the refund is recorded. Change()
                            // then recalculates from the remaining panels.
                            payMethodWrapChildrenRemoveVoid(resultPanel, false);
                            WriteLog(string.Format(Application.Current.TryFindResource("str_0RemovedtheNewMEITUANpayment1").ToString(), Public.LoginNo, resultPanel.MobilePayTradeNo));
                            Change();
                        }
                        else
                        {
                            // When the refund fails, the panel stays, and the server message is
                            // shown as a toast on mainGrid.
                            Toast.makeText(mainGrid, returnkeyapi.msg).show();
                        }
                    }
                };
                mobilPayCancel.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PmrmTiktok_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// Adds up voucherCount over the result panels that have a trade number and the given pmid.
        /// For example, two such panels with 2 and 1 vouchers give 3. Any exception gives 0.
        /// </summary>
        private int GetCouponsUsedCount(int pmid)
        {
            try
            {
                int count = 0;
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel)
                    {
                        PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel resultPanel = item as PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
                        if (resultPanel != null && resultPanel.MobilePayTradeNo != null && resultPanel.PayMethodModel.pmid == pmid)
                        {
                            count += resultPanel.voucherCount;
                        }
                    }
                }
                return count;
            }
            catch (Exception ex)
            {
                WriteLog("GetCouponsUsedCount出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return 0;
            }
        }

        /// <summary>
        /// Returns true as soon as one result panel of type CustomerAccount, Prepay, FaceOrder or
        /// OptionalPayment pays at least the deposit amount. With no deposit control, the threshold
        /// is 0.
        /// </summary>
        private bool IsCollectDeposited()
        {
            foreach (var item in payMethodWrap.Children)
            {
                if (item is PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel)
                {
                    PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel resultPanel = item as PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
                    if (resultPanel.PayMethodModel.pmtype == (int)PaymentType.CustomerAccount || resultPanel.PayMethodModel.pmtype == (int)PaymentType.Prepay ||
                       resultPanel.PayMethodModel.pmtype == (int)PaymentType.FaceOrder || resultPanel.PayMethodModel.pmtype == (int)PaymentType.OptionalPayment)
                    {
                        if (resultPanel.PayAmount>= (depositControl == null ? 0 : depositControl.DepositAmount))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        #endregion
        public void Peelskin()
        {
            try
            {
                // Only the first configured scale is used. A null or empty scale list does
                // nothing.
                if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0)
                {
                    new ElectronicScaleClass().Peelskin(Public.gElectronicScaleCls[0]);
                }
            }
            catch (System.Exception ex)
            {
                WebUtils.WriteLog("中快", "去皮（Peelskin）错误: " + ex.Message + ex.StackTrace + ex.Source);

            }
        }
        public void ClearZero()
        {
            try
            {
                // As with Peelskin, only the first scale is zeroed, and errors are logged rather
                // than thrown.
                if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0)
                {
                    new ElectronicScaleClass().ClearZero(Public.gElectronicScaleCls[0]);
                }
            }
            catch (System.Exception ex)
            {
                WebUtils.WriteLog("中快", "清零（ClearZero）错误: " + ex.Message + ex.StackTrace + ex.Source);

            }
        }
        #endregion
    }
}
