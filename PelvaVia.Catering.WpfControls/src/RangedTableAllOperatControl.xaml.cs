/*
 * Renders one ordered dish line. AlreadyOrder_Load copies a MenuClass into the name, price,
 * quantity, practice and order-info elements, and switches status icons on or off from its flags.
 * Weighed dishes (isNoWeighing nonzero) price and show their weighed quantity czCount where it is
 * set, while other dishes use count. Once the icons are decided, the width of each visible icon is
 * taken off the name's width. The constructor loads first and only then stores the MenuClass in
 * menuclass.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// RangedTableAllOperatControl.xaml 的交互逻辑
    /// </summary>
    public partial class RangedTableAllOperatControl : UserControl
    {
        /// <summary>
        /// Assigned after AlreadyOrder_Load returns, so it is still null during that first load;
        /// later direct calls to AlreadyOrder_Load do not update it.
        /// </summary>
        public MenuClass menuclass;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RangedTableAllOperatControl(MenuClass menuClass)
        {
            this.InitializeComponent();
            AlreadyOrder_Load(menuClass);
            menuclass = menuClass;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void AlreadyOrder_Load(MenuClass menuClass)
        {
            // A null MenuClass leaves every element as it is; only the width adjustment at the end
            // still runs.
            if (menuClass != null)
            {
                // packageZfFlag 0 passes a limit of 28 to bSubstring; any other value passes 18. A
                // null name shows as empty.
                if (menuClass.packageZfFlag == 0)
                {
                    this.lblName.Text = menuClass.dishesname != null ? bSubstringClass.bSubstring(menuClass.dishesname, 0, 28) : "";
                }
                else
                {
                    this.lblName.Text = menuClass.dishesname != null ? bSubstringClass.bSubstring(menuClass.dishesname, 0, 18) : "";
                }
                // Line price is the unit price times count for non-weighed dishes and times
                // czCount otherwise; e.g. pricea 12.5 and count 2 give "25.00".
                if (menuClass.isNoWeighing == 0)
                {
                    this.lblJg.Content = (menuClass.pricea * menuClass.count).ToString("F2");
                }
                else
                {
                    this.lblJg.Content = (menuClass.pricea * menuClass.czCount).ToString("F2");
                }
                // Only packageZfFlag 2 shows rpjiajiaAmount; every other value shows "0".
                if (menuClass.packageZfFlag == 2)
                {
                    this.lblTcJiaJiaPrice.Content = menuClass.rpjiajiaAmount.ToString("F2");
                }
                else
                {
                    this.lblTcJiaJiaPrice.Content = "0";
                }
                this.txtbEcou.Text = menuClass.count.ToString();
                this.txtbEcoucz.Text = menuClass.czCount.ToString();
                // A negative count paints every text element in the same highlight color.
                if (menuClass.count < 0)
                {
                    Color ColorG = (Color)ColorConverter.ConvertFromString("#FFF96062");
                    this.lblName.Foreground = new SolidColorBrush(ColorG);
                    this.lblName.Foreground = new SolidColorBrush(ColorG);
                    this.lblJg.Foreground = new SolidColorBrush(ColorG);
                    this.lblTcJiaJiaPrice.Foreground = new SolidColorBrush(ColorG);
                    this.txtbEcou.Foreground = new SolidColorBrush(ColorG);
                    this.txtbEcoucz.Foreground = new SolidColorBrush(ColorG);
                    this.lblHsPrice.Foreground = new SolidColorBrush(ColorG);
                    this.lblBzs.Foreground = new SolidColorBrush(ColorG);
                    this.lblAlreadyOrderTime.Foreground = new SolidColorBrush(ColorG);
                    this.lblAlreadyOrderDianMan.Foreground = new SolidColorBrush(ColorG);
                    this.lblpayTime.Foreground = new SolidColorBrush(ColorG);
                }

                // Non-weighed dishes never show the weighing icon. Weighed dishes with czCount set
                // show czCount in place of count and hide the icon. Weighed dishes with czCount 0
                // show the icon unless count is also 0.
                if (menuClass.isNoWeighing == 0)
                {
                    this.imgPicHeavry.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    if (menuClass.czCount != 0)
                    {
                        this.imgPicHeavry.Visibility = System.Windows.Visibility.Hidden;
                        this.txtbEcou.Visibility = System.Windows.Visibility.Hidden;
                        this.txtbEcoucz.Visibility = System.Windows.Visibility.Visible;

                    }
                    else
                    {
                        // czCount is already 0 on this branch, so the test reduces to count == 0.
                        if (menuClass.count == 0 && menuClass.czCount == 0)
                        {
                            this.imgPicHeavry.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            this.imgPicHeavry.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }

                // 起菜
                if (menuClass.detailStatus == 1)
                {
                    // Only detailStatus 1 shows imgPicDeng.
                    this.imgPicDeng.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.imgPicDeng.Visibility = System.Windows.Visibility.Hidden;
                }
                // 赠菜
                if (menuClass.freeflag == 0)
                {
                    // freeflag 0 hides the gift icon; any other value shows it.
                    this.imgPiczengsong.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    this.imgPiczengsong.Visibility = System.Windows.Visibility.Visible;
                }
                // 特价
                if (menuClass.specialOffer == 0)
                {
                    // specialOffer 0 or 2 hides imgPicTe, and 1 shows it only when freeflag is 0;
                    // any other value leaves its visibility unchanged.
                    this.imgPicTe.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (menuClass.specialOffer == 1)
                {
                    if (menuClass.freeflag == 0)
                    {
                        this.imgPicTe.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        this.imgPicTe.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else if (menuClass.specialOffer == 2)
                {
                    this.imgPicTe.Visibility = System.Windows.Visibility.Hidden;
                }
                //单菜折扣
                if (menuClass.dandiscountflag == 0)
                {
                    // dandiscountflag 0 hides the discount icon; any other value shows it.
                    this.imgPiczhekou.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    this.imgPiczhekou.Visibility = System.Windows.Visibility.Visible;
                }
                //已点菜-做法
                if (menuClass.orderPractices.Count > 0)
                {
                    // Practice names are joined with each one followed by a full-width semicolon;
                    // e.g. practices A and B give "A；B；".
                    string practicename = "";
                    foreach (disheprice pra in menuClass.orderPractices)
                    {
                        practicename = practicename + pra.practicename + "；";
                    }
                    this.lblHss.Text = practicename;
                    // The practice price is shown only for packageZfFlag 0; the practice panel
                    // itself is shown either way.
                    if (menuClass.packageZfFlag != 0)
                    {
                        this.lblHsPrice.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        this.lblHsPrice.Visibility = System.Windows.Visibility.Visible;
                    }
                    this.spZf.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // With no practices, the text is cleared and both the price and the panel are
                    // hidden.
                    this.lblHss.Text = "";
                    this.lblHsPrice.Visibility = System.Windows.Visibility.Hidden;
                    this.spZf.Visibility = System.Windows.Visibility.Hidden;
                }
                if (menuClass.orderPractices.Count > 0)
                {
                    // Surcharge total: non-weighed dishes multiply each amount by count; weighed
                    // dishes use count for practicetype 0 and czCount for other types. E.g.
                    // amounts 2 and 1.5 with count 3, not weighed, give 10.50.
                    double practateList1 = 0;
                    foreach (disheprice pra in menuClass.orderPractices)
                    {
                        if (menuClass.isNoWeighing == 0)
                        {
                            practateList1 = practateList1 + pra.practiceamount * menuClass.count;
                        }
                        else
                        {
                            if (pra.practicetype == 0)
                            {
                                practateList1 = practateList1 + pra.practiceamount * menuClass.count;
                            }
                            else
                            {
                                practateList1 = practateList1 + pra.practiceamount * menuClass.czCount;
                            }
                        }
                    }
                    this.lblHsPrice.Content = practateList1.ToString("F2");
                }
                // 点菜信息 //已点标签
                this.lblAlreadyOrderTime.Content = menuClass.sendtime.ToString("HH:mm");
                // sendtime shows hours and minutes only, while paytime uses its default ToString
                // format.
                this.lblAlreadyOrderDianMan.Content = menuClass.useepname;
                this.lblpayTime.Content = menuClass.paytime.ToString();
                // The remark is measured in bytes under Encoding.Default, not in characters; above
                // 6 bytes, bSubstring's result for 6 is shown followed by "...".
                if (Encoding.Default.GetBytes(menuClass.remark.ToCharArray()).Length > 6)
                {
                    this.lblBzs.Content = bSubstringClass.bSubstring(menuClass.remark, 0, 6) + "...";
                }
                else
                {
                    this.lblBzs.Content = menuClass.remark;
                }
            }
            //显示的标记图标占用菜名的宽度
            if (this.imgPicHeavry.Visibility == System.Windows.Visibility.Visible)
            {
                // Each visible icon subtracts its own width from lblName.Width; e.g. 200 with two
                // 20-wide icons shown ends at 160. The subtraction starts from the current width,
                // so each further load on the same control reduces it again.
                this.lblName.Width = this.lblName.Width - this.imgPicHeavry.Width;
            }
            if (this.imgPicDeng.Visibility == System.Windows.Visibility.Visible)
            {
                this.lblName.Width = this.lblName.Width - this.imgPicDeng.Width;
            }
            if (this.imgPiczengsong.Visibility == System.Windows.Visibility.Visible)
            {
                this.lblName.Width = this.lblName.Width - this.imgPiczengsong.Width;
            }
            if (this.imgPiczhekou.Visibility == System.Windows.Visibility.Visible)
            {
                this.lblName.Width = this.lblName.Width - this.imgPiczhekou.Width;
            }
            if (this.imgPicTe.Visibility == System.Windows.Visibility.Visible)
            {
                this.lblName.Width = this.lblName.Width - this.imgPicTe.Width;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops references to the bound MenuClass and named elements when the control unloads;
            // any exception is swallowed.
            try
            {
                menuclass = null;
                this.imgPicDeng = null;
                this.imgPiczengsong = null;
                this.imgPiczhekou = null;
                this.imgPicTe = null;
                this.lblName = null;
                this.lblJg = null;
                this.lblTcJiaJiaPrice = null;
                this.txtbEcou = null;
                this.txtbEcoucz = null;
                this.lblHsPrice = null;
                this.lblBzs = null;
                this.lblAlreadyOrderTime = null;
                this.lblAlreadyOrderDianMan = null;
                this.lblpayTime = null;
            }
            catch
            {

            }
        }
    }
}
