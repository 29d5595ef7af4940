/*
 * Builds one row of an already-ordered dish list from a MenuClass: name, line price, quantity, red
 * tag badges, chosen practices with their added price, and remark. The constructor taking a
 * MenuClass runs AlreadyOrder_Load once, and that method adds child elements to the XAML parts
 * (splName, spJg, gdMain) through the setLable, setLable1, setTextBlock and setImage helpers. It
 * then narrows lblName by a fixed step for each badge it added, so the badge conditions and the
 * width cuts must stay matched. The Unloaded handler drops references and clears the grid, so the
 * control is not meant to be loaded again after that.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// AlreadyOrderControl.xaml 的交互逻辑
    /// </summary>
    public partial class AlreadyOrderControl : UserControl
    {
        public MenuClass menuclass;
        /// <summary>
        /// Colors are parsed once per instance: df5143 for badges, 999999 for secondary text,
        /// 333333 for the markup price, FFF96062 for rows with a negative count.
        /// </summary>
        Color colordf5143 = (Color)ColorConverter.ConvertFromString("#df5143");
        Color color999999 = (Color)ColorConverter.ConvertFromString("#999999");
        Color color333333 = (Color)ColorConverter.ConvertFromString("#333333");
        Color colorFFF96062 = (Color)ColorConverter.ConvertFromString("#FFF96062");

        /// <summary>
        /// Scale icon loaded from the images assembly by pack URI and shared by every image
        /// setImage creates in this instance.
        /// </summary>
        BitmapImage Imgheavry = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/dishes/heavry.png", UriKind.Absolute));

        public AlreadyOrderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AlreadyOrder_Load does not read the menuclass field, so assigning the field after the
        /// load call is harmless.
        /// </summary>
        public AlreadyOrderControl(MenuClass menuClass)
        {
            InitializeComponent();
            AlreadyOrder_Load(menuClass);
            this.menuclass = menuClass;
        }

        /// <summary>
        /// Width in pixels taken off lblName for each badge placed before the name.
        /// </summary>
        int lblNameWidth = 22;
        public void AlreadyOrder_Load(MenuClass menuClass)
        {
            if (menuClass != null)
            {
                // A nonzero packageZfFlag marks a line inside a package; both branches set the
                // name through bSubstringClass.bSubstring with arguments 0 and 28, and they differ
                // only in indent: 5 for a normal dish, 20 for a package line.
                if (menuClass.packageZfFlag == 0)
                {//普通菜品
                    lblName.Text = menuClass.dishesname == null ? "" : bSubstringClass.bSubstring(menuClass.dishesname, 0, 28);
                    splName.Margin = new Thickness(5, 0, 0, 0);
                }
                else
                {//套餐详细
                    lblName.Text = menuClass.dishesname == null ? "" : bSubstringClass.bSubstring(menuClass.dishesname, 0, 28);
                    splName.Margin = new Thickness(20, 0, 0, 0);
                }

                // Weighed dishes (isNoWeighing nonzero) price by czCount instead of count; e.g.
                // pricea 12.5 and czCount 1.6 give "20.00".
                if (menuClass.isNoWeighing == 0)
                {
                    lblJg.Content = (menuClass.pricea * menuClass.count).ToString("F2");
                }
                else
                {
                    lblJg.Content = (menuClass.pricea * menuClass.czCount).ToString("F2");
                }
                // Package lines hide the line price, and only flag 2 with a nonzero markup shows
                // rpjiajiaAmount in spJg, in red when count is negative.
                if (menuClass.packageZfFlag != 0)
                {
                    lblJg.Visibility = Visibility.Hidden;
                    if (menuClass.packageZfFlag == 2 && menuClass.rpjiajiaAmount != 0)
                    {//加价特价菜品
                        Label lblTcJiaJiaPrice = setLable1("lblTcJiaJiaPrice", menuClass.rpjiajiaAmount.ToString("F2"));
                        lblTcJiaJiaPrice.FontSize = 16;
                        lblTcJiaJiaPrice.Foreground = new SolidColorBrush(menuClass.count < 0 ? colorFFF96062 : color333333);
                        lblTcJiaJiaPrice.VerticalAlignment = VerticalAlignment.Center;
                        spJg.Children.Add(lblTcJiaJiaPrice);
                        lblTcJiaJiaPrice.Content = (menuClass.rpjiajiaAmount).ToString("F2");
                    }
                }
                txtbEcou.Text = menuClass.count.ToString();
                txtbEcoucz.Text = menuClass.czCount.ToString();
                // A negative count colours the name, price and both quantity texts red.
                if (menuClass.count < 0)
                {
                    lblName.Foreground = new SolidColorBrush(colorFFF96062);
                    lblName.Foreground = new SolidColorBrush(colorFFF96062);
                    lblJg.Foreground = new SolidColorBrush(colorFFF96062);
                    txtbEcou.Foreground = new SolidColorBrush(colorFFF96062);
                    txtbEcoucz.Foreground = new SolidColorBrush(colorFFF96062);
                }
                // Each badge is inserted at index 0, so the last one added ends up leftmost.
                // TryFindResource yields null for a missing key and ToString would then throw, so
                // these string keys must exist in the application resources.
                if (menuClass.detailStatus == 1)
                {
                    splName.Children.Insert(0, setLable("imgPicDeng", System.Windows.Application.Current.TryFindResource("str_Wait").ToString()));
                }
                if (menuClass.freeflag != 0)
                {
                    splName.Children.Insert(0, setLable("imgPiczengsong", System.Windows.Application.Current.TryFindResource("str_Gift2").ToString()));
                }
                if (menuClass.dandiscountflag != 0)
                {
                    //单品折扣标记
                    splName.Children.Insert(0, setLable("imgPiczhekou", System.Windows.Application.Current.TryFindResource("str_Discount1").ToString()));
                }
                // Clearing specialOffer here stops both the special badge below and its width cut
                // at the end, so a buy-again dish shows only the coupon badge.
                if (menuClass.buyagainflag == 2 && menuClass.packageZfFlag == 0)
                {//买赠标记和套餐里的明细无买赠标记
                    splName.Children.Insert(0, setLable("imgPicHui", System.Windows.Application.Current.TryFindResource("str_Coupon1").ToString()));
                    if (menuClass.specialOffer == 1)
                    {
                        menuClass.specialOffer = 0;
                    }
                }
                if (menuClass.specialOffer == 1 && menuClass.freeflag == 0)
                {//特价标记
                    splName.Children.Insert(0, setLable("imgPicTe", System.Windows.Application.Current.TryFindResource("str_Special").ToString()));
                }
                // For weighed dishes a nonzero czCount shows the weighed quantity instead of the
                // count. A count with no weight yet gets the scale icon.
                if (menuClass.isNoWeighing != 0)
                {
                    if (menuClass.czCount != 0)
                    {
                        txtbEcou.Visibility = Visibility.Collapsed;
                        txtbEcoucz.Visibility = Visibility.Visible;
                    }
                    else if (menuClass.count != 0 && menuClass.czCount == 0)
                    {
                        splName.Children.Insert(0, setImage("imgPicHeavry"));
                    }
                }

                // Sums practice prices and joins their names with a full-width semicolon, leaving
                // a trailing one. E.g. practiceamount 2 with count 3 adds 6, and names A and B
                // give "A；B；". On weighed dishes, practicetype 0 is multiplied by count and other
                // types by czCount.
                string strTemp = "";
                double dDishPJprice = 0;
                foreach (disheprice dp in menuClass.orderPractices)
                {
                    if (menuClass.isNoWeighing == 0)
                    {
                        dDishPJprice += dp.practiceamount * menuClass.count;
                    }
                    else
                    {
                        if (dp.practicetype == 0)//重菜部分
                        {
                            dDishPJprice += dp.practiceamount * menuClass.count;
                        }
                        else
                        {
                            dDishPJprice += dp.practiceamount * menuClass.czCount;
                        }
                    }
                    strTemp = strTemp + dp.practicename + "；";
                }
                // The remark goes in grid row 3 across 8 columns, indented 20 for package lines.
                if (!string.IsNullOrEmpty(menuClass.remark))
                {
                    Label lblBzs = setLable1("lblBzs", menuClass.remark);
                    if (menuClass.packageZfFlag != 0)
                    {
                        lblBzs.Margin = new Thickness(20, 0, 0, 0);
                    }
                    Grid.SetRow(lblBzs, 3);
                    Grid.SetColumnSpan(lblBzs, 8);
                    gdMain.Children.Add(lblBzs);
                }
                // Practice names go in row 2, columns 0–1. Their total is shown in column 1 only
                // when nonzero and the line is not a package line, unless spellfooddetailedid is
                // set.
                if (!string.IsNullOrEmpty(strTemp))
                {
                    TextBlock lblHss = setTextBlock("lblHss", strTemp);
                    if (menuClass.packageZfFlag != 0)
                    {
                        lblHss.Margin = new Thickness(20, 0, 0, 0);
                    }
                    Grid.SetRow(lblHss, 2);
                    Grid.SetColumnSpan(lblHss, 2);
                    gdMain.Children.Add(lblHss);
                    if (dDishPJprice != 0)
                    {
                        if (menuClass.packageZfFlag == 0 || !string.IsNullOrEmpty(menuClass.spellfooddetailedid))
                        {
                            Label lblHsPrice = setLable1("lblHsPrice", dDishPJprice.ToString("F2"));
                            lblHsPrice.HorizontalAlignment = HorizontalAlignment.Right;
                            lblHsPrice.Margin = new Thickness(0, 0, 20, 0);
                            Grid.SetRow(lblHsPrice, 2);
                            Grid.SetColumn(lblHsPrice, 1);
                            gdMain.Children.Add(lblHsPrice);
                        }
                    }
                }
            }

            // Everything above is skipped for null input; this return keeps the width adjustments
            // below from dereferencing null.
            if (menuClass == null)
            {
                return;
            }
            // Each condition here repeats the condition that inserted a badge or icon above,
            // taking lblNameWidth off per item. E.g. gift plus discount narrows the name by 44. A
            // new badge needs a matching cut here.
            if (menuClass.isNoWeighing != 0 && menuClass.count != 0 && menuClass.czCount == 0)
            {
                lblName.Width = lblName.Width - lblNameWidth;
            }
            if (menuClass.detailStatus == 1)
            {
                lblName.Width = lblName.Width - lblNameWidth;
            }
            if (menuClass.freeflag != 0)
            {
                lblName.Width = lblName.Width - lblNameWidth;
            }
            if (menuClass.dandiscountflag != 0)
            {
                lblName.Width = lblName.Width - lblNameWidth;
            }
            if (menuClass.specialOffer == 1 && menuClass.freeflag == 0)
            {
                lblName.Width = lblName.Width - lblNameWidth;
            }
            if (menuClass.buyagainflag == 2 && menuClass.packageZfFlag == 0)
            {
                lblName.Width = lblName.Width - lblNameWidth;
            }
        }

        /// <summary>
        /// Badge label: 15pt text with a 1px border, both in df5143, fixed at 21px high.
        /// </summary>
        private Label setLable(string Name, string ContentTmp)
        {
            Label lblTmp = new Label()
            {
                Content = ContentTmp,
                FontSize = 15,
                Height = 21,
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(colordf5143),
                Foreground = new SolidColorBrush(colordf5143),
                Padding = new Thickness(2, 0, 2, 0),
            };
            return lblTmp;
        }

        /// <summary>
        /// Secondary label in 14pt grey with a 10px left margin, used for the markup price, remark
        /// and practice total.
        /// </summary>
        private Label setLable1(string Name, string ContentTmp)
        {
            Label lblTmp = new Label()
            {
                Content = ContentTmp,
                FontSize = 14,
                Foreground = new SolidColorBrush(color999999),
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 0),
            };
            return lblTmp;
        }
        /// <summary>
        /// Practice text wraps inside a fixed 220px width and trims with an ellipsis when it
        /// overflows.
        /// </summary>
        private TextBlock setTextBlock(string Name, string ContentTmp)
        {
            TextBlock lblTmp = new TextBlock()
            {
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = ContentTmp,
                Width = 220,
                FontSize = 14,
                Foreground = new SolidColorBrush(color999999),
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            return lblTmp;

        }

        /// <summary>
        /// Every call creates a new Image over the same shared bitmap.
        /// </summary>
        private Image setImage(string Name)
        {
            Image imgTmp = new Image()
            {
                Source = Imgheavry,
                Width = 18,
                Height = 20,
                Margin = new Thickness(5, 0, 0, 0),
            };
            return imgTmp;
        }
        /// <summary>
        /// Nulls the named parts and the bitmap and clears gdMain; any exception is swallowed so
        /// unloading never fails. After this runs, AlreadyOrder_Load would hit the nulled fields,
        /// so it must not be called again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                menuclass = null;
                lblName = null;
                lblJg = null;
                txtbEcou = null;
                txtbEcoucz = null;
                Imgheavry = null;
                gdMain.Children.Clear();

            }
            catch
            { }
        }
    }
}
