/*
 * Renders one ordered dish as a row: quantity, rounded amount, name, badge icons, surcharge,
 * remarks, practices with their price, and one topping detail control per topping. The constructor
 * stores the MenuClass and runs LocalCtl, then ToppingRefresh, both of which read and write that
 * same object. Building the row changes the model: LocalCtl can zero specialOffer and replaces a
 * null orderPractices with an empty list, while ToppingRefresh replaces toppingsList and empties
 * toppingorders. txtbAmountSum supplies the amount that LocalCtl rounds and shows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using System.Windows;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    public partial class OrderControl : UserControl
    {
        public MenuClass MenuCls;//菜品

        public OrderControl(MenuClass menuClass)
        {
            this.InitializeComponent();
            MenuCls = menuClass;
            this.LocalCtl();

            // Runs after LocalCtl and receives the model's own toppingsList, which ToppingRefresh
            // then replaces with its regrouped copy.
            this.ToppingRefresh(MenuCls, MenuCls.toppingsList);
        }

        public void LocalCtl()
        {
            if (MenuCls != null)
            {
                // When isNoWeighing is 0 the count field is shown, otherwise czCount, matching
                // which quantity txtbAmountSum multiplies for a non-package dish.
                if (MenuCls.isNoWeighing == 0)
                {
                    txtbCount.Text = MenuCls.count.ToString();//数量
                }
                else
                {
                    txtbCount.Text = MenuCls.czCount.ToString();//数量
                }
                // The double sum goes through decimal so it is rounded to two places with
                // midpoints away from zero, e.g. a sum of 2.345 shows as 2.35 rather than the 2.34
                // that round-half-to-even would give.
                txtbAmount.Text = (Math.Round((Convert.ToDecimal(this.txtbAmountSum())), 2, MidpointRounding.AwayFromZero)).ToString();//金额

                //菜名
                if (MenuCls.isduodanwei)
                {
                    lblName.Text = bSubstringClass.bSubstring(MenuCls.dishesname, 0, 28)+ "/" + MenuCls.dnname;
                }
                else
                {
                    lblName.Text = bSubstringClass.bSubstring(MenuCls.dishesname, 0, 28);
                }
                // A non-zero packageZfFlag indents both the name and practices panels by 18; the
                // zero case resets only the name margin.
                if (MenuCls.packageZfFlag != 0)
                {
                    splName.Margin = new Thickness(18, 0, 0, 0);
                    spZuoFa.Margin= new Thickness(18, 0, 0, 0);
                }
                else
                {
                    splName.Margin = new Thickness(0, 0, 0, 0);
                }
                // Net effect of this chain: the special-offer badge is visible exactly when
                // specialOffer is 1, whatever packageZfFlag is.
                if (MenuCls.specialOffer == 0)
                {
                    imgPicTe.Visibility = System.Windows.Visibility.Collapsed;//特价类型
                }
                else if (MenuCls.specialOffer == 1 && MenuCls.packageZfFlag == 0)
                {
                    imgPicTe.Visibility = System.Windows.Visibility.Visible;//特价类型
                }
                else if (MenuCls.specialOffer == 2 && MenuCls.packageZfFlag == 0)
                {
                    imgPicTe.Visibility = System.Windows.Visibility.Collapsed;//特价类型
                }
                else if (MenuCls.specialOffer != 1)
                {
                    imgPicTe.Visibility = System.Windows.Visibility.Collapsed;//特价类型
                }
                else if (MenuCls.specialOffer == 1)
                {
                    imgPicTe.Visibility = System.Windows.Visibility.Visible;//特价类型
                }
                if (MenuCls.freeflag == 0)
                {
                    imgPicZeng.Visibility = System.Windows.Visibility.Collapsed;//赠送类型
                }
                else
                {
                    imgPicZeng.Visibility = System.Windows.Visibility.Visible;//赠送类型
                }
                // With dandiscountflag 0 the discount badge shows only when discount is not 100;
                // any other dandiscountflag shows it unconditionally.
                if (MenuCls.dandiscountflag == 0)
                {
                    if (MenuCls.discount != 100)
                    {
                        imgPicZhe.Visibility = System.Windows.Visibility.Visible;//折扣类型
                    }
                    else
                    {
                        imgPicZhe.Visibility = System.Windows.Visibility.Collapsed;//折扣类型
                    }
                }
                else
                {
                    imgPicZhe.Visibility = System.Windows.Visibility.Visible;//折扣类型
                }
                // Needs buyagainflag 2, packageZfFlag 0 and a positive count; it also writes
                // specialOffer = 0 back to the model and hides the special-offer badge, so those
                // two badges do not show together.
                if (MenuCls.buyagainflag == 2 && MenuCls.packageZfFlag == 0 && MenuCls.count > 0)
                {
                    imgPicHui.Visibility = System.Windows.Visibility.Visible;
                    if (MenuCls.specialOffer == 1)
                    {
                        MenuCls.specialOffer = 0;
                        imgPicTe.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    imgPicHui.Visibility = System.Windows.Visibility.Collapsed;
                }
                if (MenuCls.packageFlag == 0)
                {
                    imgpackage.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    imgpackage.Visibility = System.Windows.Visibility.Visible;
                }

                //加价经营
                if (MenuCls.packageZfFlag != 0)
                {
                    //隐藏金额
                    this.txtbAmount.Visibility = System.Windows.Visibility.Collapsed;//隐藏金额
                    // Both count branches compute the same value, rpjiajiaAmount times count in
                    // two decimals, e.g. 3 and 2 give 6.00 and 3 and -1 give -3.00; a zero
                    // surcharge hides the label and resets it to 0.00.
                    if (MenuCls.rpjiajiaAmount != 0)
                    {
                        this.lblTcJiaJiaPrice.Visibility = System.Windows.Visibility.Visible;
                        if (MenuCls.count < 0)
                        {
                            this.lblTcJiaJiaPrice.Content = ((MenuCls.rpjiajiaAmount * 1) * MenuCls.count).ToString("F2");
                        }
                        else
                        {
                            this.lblTcJiaJiaPrice.Content = ((MenuCls.rpjiajiaAmount * 1) * MenuCls.count).ToString("F2");
                        }
                    }
                    else
                    {
                        this.lblTcJiaJiaPrice.Visibility = System.Windows.Visibility.Collapsed;
                        this.lblTcJiaJiaPrice.Content = "0.00";
                    }


                }

                // The panel hides only when all eight remark fields are empty, but only remark,
                // remarkZheng and TaoCanRemark are joined into the text, so a dish with just a
                // Temp or CL remark shows the panel with empty text.
                if (string.IsNullOrEmpty(MenuCls.remark) && string.IsNullOrEmpty(MenuCls.remarkTemp)
                    && string.IsNullOrEmpty(MenuCls.remarkCL) && string.IsNullOrEmpty(MenuCls.remarkCLTemp)
                    && string.IsNullOrEmpty(MenuCls.remarkZheng) && string.IsNullOrEmpty(MenuCls.remarkZhengTemp)
                    && string.IsNullOrEmpty(MenuCls.TaoCanRemark) && string.IsNullOrEmpty(MenuCls.TaoCanRemarkTemp))
                {
                    lblBzs.Text = "";
                    spBeiZhu.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    if (!string.IsNullOrEmpty(MenuCls.remark))
                    {
                        lblBzs.Text= MenuCls.remark;
                    }
                    else
                    {
                        lblBzs.Text = "";
                    }
                    if (!string.IsNullOrEmpty(MenuCls.remarkZheng))
                    {
                        lblBzs.Text+= MenuCls.remarkZheng;
                    }
                    if (!string.IsNullOrEmpty(MenuCls.TaoCanRemark))
                    {
                        lblBzs.Text += MenuCls.TaoCanRemark;
                    }
                    spBeiZhu.Visibility = System.Windows.Visibility.Visible;
                }
                // When WindowCommon.GetCheckEqualSignZeroStringValue returns true for
                // backbilldetailedid and spellfooddetailedid, or the count is negative, name,
                // surcharge, quantity and amount are drawn in #df5143.
                if (WindowCommon.GetCheckEqualSignZeroStringValue(MenuCls.backbilldetailedid, MenuCls.spellfooddetailedid) || MenuCls.count < 0)
                {
                    Color color = (Color)ColorConverter.ConvertFromString("#df5143");
                    lblName.Foreground = new SolidColorBrush(color);
                    lblName.Foreground = new SolidColorBrush(color);
                    lblTcJiaJiaPrice.Foreground = new SolidColorBrush(color);
                    txtbCount.Foreground = new SolidColorBrush(color);
                    txtbAmount.Foreground = new SolidColorBrush(color);
                }
                // buyagainflag 1 and 3 load different corner images and 0 hides the marker; any
                // other value, including 2, leaves imgZaiMaiBiao as it was.
                if (MenuCls.buyagainflag == 0)
                {
                    imgZaiMaiBiao.Visibility = Visibility.Collapsed;
                }
                else if (MenuCls.buyagainflag == 1)
                {
                    imgZaiMaiBiao.Visibility = Visibility.Visible;
                    imgZaiMaiBiao.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/HongJiao.png", UriKind.Relative));
                }
                else if (MenuCls.buyagainflag == 3)
                {
                    imgZaiMaiBiao.Visibility = Visibility.Visible;
                    imgZaiMaiBiao.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/HuiJiao.png", UriKind.Relative));
                }
            }

            // Each visible badge overwrites the name width instead of adding to it, so the last
            // visible one in this order wins, e.g. with special-offer and package badges both
            // shown the width is 190 minus the package image width; the imgPicHui case subtracts a
            // further 20.
            double w = 190;//窗体的宽度
            if (imgPicTe.Visibility == Visibility.Visible)
            {
                lblName.Width = w - imgPicTe.Width;
            }
            if (imgPicZeng.Visibility == Visibility.Visible)
            {
                lblName.Width = w - imgPicZeng.Width;
            }
            if (imgPicZhe.Visibility == Visibility.Visible)
            {
                lblName.Width = w - imgPicZhe.Width;
            }
            if (imgPicHui.Visibility == Visibility.Visible)
            {
                lblName.Width = w - imgPicHui.Width-20;
            }
            if (imgpackage.Visibility == Visibility.Visible)
            {
                lblName.Width = w - imgpackage.Width;
            }
            // Each practice name is followed by '；'. With isNoWeighing 0 each practice adds amount
            // times count; otherwise practicetype 0 adds its amount once and other types multiply
            // by czCount, e.g. czCount 0.5 with a type-0 practice of 2 and a type-1 practice of 4
            // totals 2 + 2 = 4.00.
            string hsstmp = "";
            double totalNum = 0.00f;

            if (MenuCls.orderPractices  != null)
            {
                foreach (disheprice dish in MenuCls.orderPractices)
                {
                    hsstmp = hsstmp + dish.practicename + "；";
                    if (MenuCls.isNoWeighing == 0)
                    {
                        totalNum = totalNum + (dish.practiceamount * MenuCls.count);
                    }
                    else
                    {
                        if (dish.practicetype == 0)
                        {
                            totalNum = totalNum + (1 * dish.practiceamount);
                        }
                        else
                        {
                            totalNum = totalNum + (MenuCls.czCount * dish.practiceamount);
                        }
                    }
                }
            }
            else
            {
                // Leaves the model holding an empty practice list instead of null.
                MenuCls.orderPractices = new List<disheprice>();
            }

            lblHss.Text = hsstmp;
            lblHsPrice.Content = totalNum.ToString("0.00");
            if (lblHss.Text == null)
            {
                lblHss.Text = "";
            }
            // With no practice names the panel and price are hidden; otherwise the price is hidden
            // for a non-zero packageZfFlag or mealmarkflag 1, and spZuoFa keeps whatever
            // visibility it already had.
            if (lblHss.Text.ToString() == "")
            {
                spZuoFa.Visibility = Visibility.Collapsed;
                lblHsPrice.Visibility = Visibility.Collapsed;
            }
            else
            {
                //经营加价
                if (MenuCls.packageZfFlag != 0)
                {
                    this.lblHsPrice.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    if (MenuCls.mealmarkflag == 1)
                    {
                        this.lblHsPrice.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        this.lblHsPrice.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// The method shows one detail row per distinct tpid and rebuilds toppingsList on the
        /// model. Entries with the same tpid are merged wherever they appear in the list.
        /// </summary>
        public void ToppingRefresh(MenuClass MenuClsTmp, List<Toppings> toppingsListTmp)
        {
                // Clearing first means a repeated call replaces the topping rows rather than
                // appending to them.
                spTopping.Children.Clear();
                // Holds the last tpid shown and starts at 0, so entries whose tpid is 0 are
                // skipped until some other tpid has been shown.
                int tpid = 0;
                List<Toppings> lstT = new List<Toppings>();
                HashSet<int> seenTpids = new HashSet<int>();

            if (toppingsListTmp != null)
            {
                foreach (Toppings ToppingsTmp in toppingsListTmp)
                {
                    if (ToppingsTmp.tpid != tpid && seenTpids.Add(ToppingsTmp.tpid))
                    {
                        // tpCount counts matches across the whole list, this entry included, e.g.
                        // tpids 5, 7, 5 give 2 for 5 and 1 for 7, and lstT becomes 5, 5, 7 built
                        // from the first tpid-5 object twice.
                        int tpCount = toppingsListTmp.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                        if (MenuClsTmp != null)
                        {
                            if (MenuClsTmp.packageZfFlag == 0)
                            {
                                if (tpCount > 0)
                                {
                                    for (int i = 0; i < tpCount; i++)
                                    {
                                        lstT.Add(ToppingsTmp);
                                    }
                                }
                                else
                                {
                                    for (int i = tpCount; i < 0; i++)
                                    {
                                        lstT.Add(ToppingsTmp);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < tpCount; i++)
                                {
                                    lstT.Add(ToppingsTmp);
                                }
                            }
                        }
                        // The detail control gets a negative quantity when the dish count is zero
                        // or below, e.g. two entries on a dish with count -1 pass -2.
                        KCToppingDetailControl kCToppingDetialControl = new KCToppingDetailControl(ToppingsTmp, MenuClsTmp, (MenuClsTmp.count > 0) ? tpCount : tpCount * -1);
                        spTopping.Children.Add(kCToppingDetialControl);
                        tpid = ToppingsTmp.tpid;
                    }
                }
            }

            // The original list is replaced by lstT, where each first-seen topping is repeated
            // tpCount times; toppingorders is reset to empty.
            MenuClsTmp.toppingorders = new List<Toppings>();
            MenuClsTmp.toppingsList = new List<Toppings>();
            MenuClsTmp.toppingsList = lstT;
        }

        /// <summary>
        /// Computes the unrounded amount. For packageZfFlag 0 it is pricea times czCount when
        /// isNoWeighing is 1 and packageFlag is 0, and pricea times count otherwise, but 0 whenever
        /// mealmarkflag is non-zero. packageZfFlag 2 gives rpjiajiaAmount times count, and any
        /// other flag gives 0; e.g. pricea 8 with czCount 1.5 gives 12.
        /// </summary>
        private double txtbAmountSum()
        {
            double amount  = 0;
                if (MenuCls.packageZfFlag == 0)
                {
                    if (MenuCls.isNoWeighing == 0 && MenuCls.packageFlag == 0)
                    {
                        if (MenuCls.mealmarkflag == 0)
                        {
                            amount += MenuCls.pricea * MenuCls.count;
                        }
                    }
                    else if (MenuCls.isNoWeighing == 1 && MenuCls.packageFlag == 0)
                    {
                        if (MenuCls.mealmarkflag == 0)
                        {
                            amount += MenuCls.pricea * MenuCls.czCount;
                        }
                    }
                    else
                    {
                        if (MenuCls.mealmarkflag == 0)
                        {
                            amount += MenuCls.pricea * MenuCls.count;
                        }
                    }
                }
                else if (MenuCls.packageZfFlag == 2)
                {
                    amount += MenuCls.rpjiajiaAmount*MenuCls.count;
                }
            return amount;
        }

        /// <summary>
        /// Drops the dish reference and the children of orderEditGrid when the row is unloaded.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MenuCls = null;
                orderEditGrid.Children.Clear();
            }
            catch (Exception ex) { }
        }
    }
}
