/*
 * Shows the dishes ordered at one table in a WPF window, split into paid and unpaid tabs, with an
 * overall total line. The constructor splits the incoming orders by checkout state into paid and
 * unpaid lists and also keeps the full list. It computes the overall summary from the full list
 * and then shows the paid tab first. LoadgdYWj rebuilds the grid with one row control per item,
 * and gdAlreadyOrderCount computes the piece count and amount used by both the overall label and
 * the current tab's label. Tab handlers restyle the two tab labels and reload, arrow images page
 * the scroll viewer, the print button sends a summary print request, and unloading drops held
 * references.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class RangedTableAllOperat : Window
    {
        /// <summary>
        /// 已结账菜品列表
        /// </summary>
        private List<getMenuByTableMenuListItem> listYjOrders;
        /// <summary>
        /// 未结账菜品列表
        /// </summary>
        private List<getMenuByTableMenuListItem> listWjOrders;
        /// <summary>
        /// 所有菜品
        /// </summary>
        private List<getMenuByTableMenuListItem> listAllOrders;
        /// <summary>
        /// Scratch objects reused for every row in LoadgdYWj; after a load they refer to the last
        /// row built.
        /// </summary>
        private MenuClass menuc;
        private RangedTableAllOperatControl RangedTableAllOperatCtl;
        /// <summary>
        /// 套餐加价
        /// </summary>
        private Label LblTcJiaJiaPrice;
        /// <summary>
        /// 减价/赠
        /// </summary>
        private Label lblJg;
        /// <summary>
        /// 已结账/未结账标识
        /// </summary>
        private int billtypeFlag;
        /// <summary>
        /// 已点
        /// </summary>
        private string AlreadyOrderCountStr;
        /// <summary>
        /// 菜品列表当前行
        /// </summary>
        private int dishesListYRow;
        /// <summary>
        /// Tab styling colours: the grey is the inactive text, white hides the inactive underline,
        /// and the red is the active tab's text and underline.
        /// </summary>
        private Color colorFF666666 = (Color)ColorConverter.ConvertFromString("#FF666666");
        private Color colorWhite = (Color)ColorConverter.ConvertFromString("White");
        private Color coloFFe24141 = (Color)ColorConverter.ConvertFromString("#FFe24141");
        /// <summary>
        /// 桌台编号
        /// </summary>
        private string tableno;

        /// <summary>
        /// orders must not be null, because Count is read directly; the relative order of items is
        /// kept in every derived list.
        /// </summary>
        public RangedTableAllOperat(List<getMenuByTableMenuListItem> orders, string tableno)
        {
            InitializeComponent();
            // The window cannot be resized by the user and is stretched to the full width of the
            // primary screen.
            ResizeMode = System.Windows.ResizeMode.NoResize;
            Width=System.Windows.SystemParameters.PrimaryScreenWidth;
            // Matches the paid tab that is shown first; the tab handlers set 1 for paid and 0 for
            // unpaid.
            billtypeFlag = 1;
            this.tableno = tableno;
            listYjOrders = new List<getMenuByTableMenuListItem>();
            listWjOrders = new List<getMenuByTableMenuListItem>();
            listAllOrders = new List<getMenuByTableMenuListItem>();
            for (int i = 0; i < orders.Count; i++)
            {
                // Only an isCheckout of 0 counts as unpaid; any other value puts the item in the
                // paid list.
                if (orders[i].isCheckout == 0)
                {
                    listWjOrders.Add(orders[i]);
                }
                else
                {
                    listYjOrders.Add(orders[i]);
                }
                listAllOrders.Add(orders[i]);
            }
            // typeflag 0 selects the overall-total wording; lblHeJi always reflects all orders,
            // whichever tab is open.
            gdAlreadyOrderCount(listAllOrders, 0, out AlreadyOrderCountStr);
            lblHeJi.Content = AlreadyOrderCountStr;
            LoadgdYWj(listYjOrders, 1);
        }
        /// <summary>
        /// 菜品列表
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="typeflag"></param>
        private void LoadgdYWj(List<getMenuByTableMenuListItem> JsonModellist, int typeflag)
        {
            try
            {
                // Children are cleared before the null check, so a null list leaves the grid empty
                // and skips the summary update.
                gdYWj.Children.Clear();
                if(JsonModellist == null)
                {
                    return;
                }
                int listcount = JsonModellist.Count;
                if (listcount > 0)
                {
                    // One-based loop, so each item is read at index i - 1.
                    for (int i = 1; i <= listcount; i++)
                    {
                        menuc = new MenuClass
                        {
                            changnameFlag = JsonModellist[i - 1].changenameflag,
                            changpriceflag = JsonModellist[i - 1].changepirceflag,
                            isatwillpack = JsonModellist[i - 1].isatwillpack,
                            startnum = JsonModellist[i - 1].startnum,
                            sumnum = JsonModellist[i - 1].sumnum,
                            chefPrice = JsonModellist[i - 1].chefprice,
                            dishesId = JsonModellist[i - 1].dishesid,

                            dishesNo = JsonModellist[i - 1].dishesno,
                            dnId = JsonModellist[i - 1].dnid,
                            dnname = JsonModellist[i - 1].dnname,
                            specialOffer = JsonModellist[i - 1].specialOffer,
                            orderPractices = JsonModellist[i - 1].orderPractices,
                            toppingsList = JsonModellist[i - 1].toppings,
                            packageFlag = JsonModellist[i - 1].packageflag,
                            packageZfFlag = JsonModellist[i - 1].packagezfflag,
                            rpjiajiaAmount = JsonModellist[i - 1].rpjiajiaamount
                        };
                        // A null toppings list is replaced with an empty one on the MenuClass
                        // only; the source item keeps its null, which sumTopping handles.
                        if (menuc.toppingsList == null)
                        {
                            menuc.toppingsList = new List<Toppings>();
                        }
                        // A nonzero packageZfFlag marks a component of a set meal; the "    -"
                        // prefix indents its name under the parent row.
                        if (menuc.packageZfFlag != 0)
                        {
                            menuc.dishesname = "    -" + JsonModellist[i - 1].dishesname;
                        }
                        else
                        {
                            menuc.dishesname = JsonModellist[i - 1].dishesname;
                        }
                        menuc.mnemonic = JsonModellist[i - 1].mnemonic;
                        menuc.count = JsonModellist[i - 1].count;
                        menuc.price = JsonModellist[i - 1].price;
                        menuc.pricea = JsonModellist[i - 1].pricea;
                        menuc.isNoWeighing = JsonModellist[i - 1].isnoweighing;
                        menuc.sendtime = JsonModellist[i - 1].sendtime;
                        menuc.billdetailedid = JsonModellist[i - 1].billdetailedid;
                        menuc.discount = JsonModellist[i - 1].discount;
                        menuc.czCount = JsonModellist[i - 1].czcount;
                        menuc.deliveryPrice = JsonModellist[i - 1].deliveryprice;
                        menuc.detailStatus = JsonModellist[i - 1].detailstatus;
                        // Rows in this window are always treated as not takeaway, and printFlags
                        // is fixed at 1.
                        menuc.isnotakeaway = 0;
                        menuc.lengthtime = JsonModellist[i - 1].lengthtime;
                        menuc.lowestFlag = JsonModellist[i - 1].lowestflag;
                        menuc.orderPrice = JsonModellist[i - 1].orderprice;
                        menuc.packing = JsonModellist[i - 1].packing;
                        menuc.ratedcost = JsonModellist[i - 1].ratedcost;
                        menuc.rcId = JsonModellist[i - 1].rcid;
                        // Looks up the item's report category among the second-level categories to
                        // get its parent id; -1 marks that no match was found.
                        var resminer = BasicsStaticInformationClass.reportcategoryErJiLists.Where(w => w.rcid.Equals(menuc.rcId)).FirstOrDefault();
                        if (resminer != null)
                        {
                            menuc.fatherrcid = resminer.fatherid;
                        }
                        else
                        {
                            menuc.fatherrcid = -1;
                        }
                        menuc.remark = JsonModellist[i - 1].remark;
                        menuc.freeflag = JsonModellist[i - 1].freeflag;
                        menuc.packageitemid = JsonModellist[i - 1].packageitemid;
                        menuc.backbilldetailedid = JsonModellist[i - 1].backbilldetailedid;
                        menuc.serviceFlag = JsonModellist[i - 1].serviceflag;
                        menuc.takeawayPrice = JsonModellist[i - 1].takeawayprice;
                        menuc.printFlags = 1;//菜品打印标识

                        menuc.menuid = JsonModellist[i - 1].menuid;
                        menuc.rpdid = JsonModellist[i - 1].rpdid;
                        menuc.dandiscountflag = JsonModellist[i - 1].dandiscountflag;
                        menuc.deviceno = JsonModellist[i - 1].deviceno;
                        menuc.useepname = JsonModellist[i - 1].useepname;
                        menuc.detailstatustime = JsonModellist[i - 1].detailstatustime;
                        menuc.hurrytime = JsonModellist[i - 1].hurrytime;
                        menuc.waiterepname = JsonModellist[i - 1].waiterepname;
                        menuc.isNoCzCountFlag = JsonModellist[i - 1].isNoCzCountFlag;
                        menuc.byDishesId = JsonModellist[i - 1].byDishesId;
                        menuc.byDishesNo = JsonModellist[i - 1].byDishesNo;
                        menuc.sourcetableno = JsonModellist[i - 1].sourcetableno;
                        menuc.paytime = JsonModellist[i - 1].paytime;
                        gdYWj.RowDefinitions.Add(new RowDefinition());
                        RangedTableAllOperatCtl = new RangedTableAllOperatControl(menuc);
                        LblTcJiaJiaPrice = null;
                        // FindName resolves the label inside the newly built row control; either
                        // label may be missing, so both lookups are null-checked before use.
                        LblTcJiaJiaPrice = RangedTableAllOperatCtl.FindName("lblTcJiaJiaPrice") as Label;
                        // For set-meal components the price label lblJg is hidden, and the
                        // surcharge label is shown only when packageZfFlag is 2 and rpjiajiaAmount
                        // is nonzero. Regular items collapse the surcharge label, while components
                        // with other flag values leave it untouched.
                        if (RangedTableAllOperatCtl.menuclass.packageZfFlag != 0)
                        {
                            lblJg = null;
                            lblJg = RangedTableAllOperatCtl.FindName("lblJg") as Label;
                            if (lblJg != null)
                            {
                                lblJg.Visibility = System.Windows.Visibility.Hidden;
                            }
                            if ((LblTcJiaJiaPrice != null) && (RangedTableAllOperatCtl.menuclass.packageZfFlag == 2) && (RangedTableAllOperatCtl.menuclass.rpjiajiaAmount != 0))
                            {
                                LblTcJiaJiaPrice.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                        else
                        {
                            if (LblTcJiaJiaPrice != null)
                            {
                                LblTcJiaJiaPrice.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                        Grid.SetColumn(RangedTableAllOperatCtl, 0);
                        Grid.SetRow(RangedTableAllOperatCtl, dishesListYRow);
                        gdYWj.Children.Add(RangedTableAllOperatCtl);
                        // Both branches advance the row index by one. For example 0 becomes 1 and
                        // 1 becomes 2, so consecutive items go into consecutive grid rows.
                        if (dishesListYRow == 0)
                        {
                            dishesListYRow = 1;
                        }
                        else
                        {
                            dishesListYRow++;
                        }
                    }
                }
                // Returns the scroll viewer to the top so a freshly switched tab starts at its
                // first dish.
                gdSV.ScrollToHome();
                // The tab label uses the same list that was just drawn, with typeflag 1 for paid
                // and 2 for unpaid.
                gdAlreadyOrderCount(JsonModellist, typeflag, out AlreadyOrderCountStr);
                lblYOrWj.Content = AlreadyOrderCountStr;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the grid may be left holding the rows built
                // before the exception.
                Api.WriteLog(this.GetType().Name, "LoadgdAlreadyOrders出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 订单统计
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="typeflag">0全部订单；1已结账订单；2未结账订单</param>
        /// <param name="AlreadyOrderCountStr"></param>
        private void gdAlreadyOrderCount(List<getMenuByTableMenuListItem> JsonModellist, int typeflag, out string AlreadyOrderCountStr)
        {
            // Walks the list once, counting pieces in lblcount and summing the amount in lbljecou.
            try
            {
                int lblcount = 0;
                double lbljecou = 0;
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    // packagezfflag 0 is a top-level line and 2 is a set-meal component that adds
                    // only its surcharge and toppings. Any other value adds neither count nor
                    // amount.
                    if (JsonModellist[i].packagezfflag == 0)
                    {
                        if (JsonModellist[i].isnoweighing == 0 && JsonModellist[i].packageflag == 0)
                        {
                            // A positive count adds one piece. A zero or negative count is a
                            // return line: it removes a piece once for each earlier line whose
                            // billdetailedid equals this backbilldetailedid and whose count
                            // exactly cancels it. For example, line A has id 10 and count 2, and
                            // line B has backbilldetailedid 10 and count -2. That gives +1 - 1 = 0
                            // pieces. With a count of -1 instead, nothing is removed and the piece
                            // stays.
                            if (JsonModellist[i].count > 0)
                            {
                                lblcount++;
                            }
                            else
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (JsonModellist[j].billdetailedid == JsonModellist[i].backbilldetailedid
                                    && (JsonModellist[j].count + JsonModellist[i].count == 0))
                                    {
                                        lblcount--;
                                    }
                                }
                            }
                            // The amount scales with count, so a return line subtracts. For
                            // example, pricea 12 with count 2 plus a practice of 3 gives 24 + 6 =
                            // 30.
                            lbljecou += JsonModellist[i].pricea * JsonModellist[i].count;
                            // orderPractices is iterated without a null check. A null value throws
                            // and lands in the catch, which yields the zero-total text.
                            foreach (var disheprice in JsonModellist[i].orderPractices)
                            {
                                lbljecou += JsonModellist[i].count * disheprice.practiceamount;
                            }
                            lbljecou = sumTopping(JsonModellist[i], lbljecou);
                        }
                        else if (JsonModellist[i].isnoweighing == 1 && JsonModellist[i].packageflag == 0)
                        {
                            lblcount++;
                            lbljecou += JsonModellist[i].pricea * JsonModellist[i].czcount;
                            foreach (var disheprice in JsonModellist[i].orderPractices)
                            {
                                // A practicetype of 0 is charged per ordered count; any other type
                                // is charged per weighed czcount.
                                if (disheprice.practicetype == 0)
                                {
                                    lbljecou += JsonModellist[i].count * disheprice.practiceamount;
                                }
                                else
                                {
                                    lbljecou += JsonModellist[i].czcount * disheprice.practiceamount;
                                }
                            }
                            lbljecou = sumTopping(JsonModellist[i], lbljecou);
                        }
                        else//套餐
                        {
                            // Set-meal parent lines use the same piece and return counting as
                            // regular dishes, but their practices are not added.
                            if (JsonModellist[i].count > 0)
                            {
                                lblcount++;
                            }
                            else
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (JsonModellist[j].billdetailedid == JsonModellist[i].backbilldetailedid
                                    && (JsonModellist[j].count + JsonModellist[i].count == 0))
                                    {
                                        lblcount--;
                                    }
                                }
                            }
                            lbljecou += JsonModellist[i].pricea * JsonModellist[i].count;
                            lbljecou = sumTopping(JsonModellist[i], lbljecou);
                        }
                    }
                    else if (JsonModellist[i].packagezfflag == 2)//子附菜
                    {
                        // The component surcharge is added once as a flat amount and is not
                        // multiplied by count.
                        lbljecou += JsonModellist[i].rpjiajiaamount;
                        lbljecou = sumTopping(JsonModellist[i], lbljecou);
                    }

                }
                // The localized format takes the piece count as {0} and the amount as {1},
                // formatted with two decimals. An unknown typeflag yields the fixed zero-total
                // text.
                if (typeflag == 0)
                {
                    AlreadyOrderCountStr = string.Format(Application.Current.TryFindResource("str_Total0pieces1yuan").ToString(), lblcount, lbljecou.ToString("F2"));
                }
                else if (typeflag == 1)
                {
                    AlreadyOrderCountStr = string.Format(Application.Current.TryFindResource("str_Paiddishes0pieces1yuan").ToString(), lblcount, lbljecou.ToString("F2"));
                }
                else if (typeflag == 2)
                {
                    AlreadyOrderCountStr = string.Format(Application.Current.TryFindResource("str_Unpaiddishes0pieces1yuan").ToString(), lblcount, lbljecou.ToString("F2"));
                }
                else
                {
                    AlreadyOrderCountStr = Application.Current.TryFindResource("str_Total0pieces000yuan").ToString();
                }
            }
            catch (Exception ex)
            {
                // The out parameter is also assigned on failure, so callers always receive
                // displayable text.
                AlreadyOrderCountStr = Application.Current.TryFindResource("str_Total0pieces000yuan").ToString();
                Api.WriteLog(this.GetType().Name, "gdAlreadyOrderCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Adds each topping's receivable amount, as computed by WindowCommon.getTpreceivableamount
        /// with 1 and true, to the running total and returns it. A null toppings list returns the
        /// total unchanged.
        /// </summary>
        private double sumTopping(getMenuByTableMenuListItem getMenuByTableMenuListItemTmp, double lbljecou)
        {
            if (getMenuByTableMenuListItemTmp.toppings != null)
            {
                foreach (var toppings in getMenuByTableMenuListItemTmp.toppings)
                {
                    lbljecou += WindowCommon.getTpreceivableamount(toppings, 1, true);
                }
            }
            return lbljecou;
        }
        /// <summary>
        /// Marks the event handled so it does not bubble further, then closes the window.
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Close();
        }
        /// <summary>
        /// Builds a summary print request for this table, carrying the logged-in employee number
        /// and the local IPv4 address, with isPrint set to 1.
        /// </summary>
        private void PrintZhiTai_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            printDishesSummaryClass printDishesSummaryClassTmp = new printDishesSummaryClass
            {
                tableno = tableno,
                epno = Public.LoginNo,
                computerIp = Public.LocalIpV4HostIP,
                isPrint = 1
            };
            new OperateService().GetPrintDishesSummaryService(printDishesSummaryClassTmp, true);
        }
        #region 已结账菜品、未结账菜品
        /// <summary>
        /// Paid tab: the unpaid label is greyed and loses its underline, this label turns red with
        /// a one-pixel bottom border, and the paid list is reloaded with typeflag 1.
        /// </summary>
        private void lblYjgrd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lblWjgrd.Foreground = new SolidColorBrush(colorFF666666);
            lblWjgrd.BorderThickness = new Thickness(0, 0, 0, 0);
            lblWjgrd.BorderBrush = new SolidColorBrush(colorWhite);

            lblYjgrd.Foreground = new SolidColorBrush(coloFFe24141);
            lblYjgrd.BorderThickness = new Thickness(0, 0, 0, 1);
            lblYjgrd.BorderBrush = new SolidColorBrush(coloFFe24141);

            billtypeFlag = 1;
            LoadgdYWj(listYjOrders, 1);
        }
        /// <summary>
        /// Unpaid tab: this mirrors the paid handler and reloads the unpaid list with typeflag 2.
        /// </summary>
        private void lblWjgrd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lblYjgrd.Foreground = new SolidColorBrush(colorFF666666);
            lblYjgrd.BorderThickness = new Thickness(0, 0, 0, 0);
            lblYjgrd.BorderBrush = new SolidColorBrush(colorWhite);

            lblWjgrd.Foreground = new SolidColorBrush(coloFFe24141);
            lblWjgrd.BorderThickness = new Thickness(0, 0, 0, 1);
            lblWjgrd.BorderBrush = new SolidColorBrush(coloFFe24141);

            billtypeFlag = 0;
            LoadgdYWj(listWjOrders, 2);
        }
        #endregion
        /// <summary>
        /// Shows the pressed arrow image and scrolls up one page. Any exception is swallowed.
        /// </summary>
        private void up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                up.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", UriKind.Relative));
                var _ScrollableHeight = gdSV.ScrollableHeight;
                var _VerticalOffset = gdSV.VerticalOffset;
                gdSV.PageUp();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores the unpressed up-arrow image when the button is released.
        /// </summary>
        private void up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            up.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/uptoushang.png", UriKind.Relative));
        }

        /// <summary>
        /// PageDown runs only while Tag is "down". Tag is set to "down" when the view is at the top
        /// or at the bottom, and at the bottom it also jumps to the end first. Once set, Tag keeps
        /// that value, so later presses from the middle also page down. While Tag is still null,
        /// ToString throws and the empty catch absorbs it.
        /// </summary>
        private void down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                down.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", UriKind.Relative));
                var _ScrollableHeight = gdSV.ScrollableHeight;
                var _VerticalOffset = gdSV.VerticalOffset;
                if (_VerticalOffset == 0)
                {
                    gdSV.Tag = "down";
                }
                else if (_VerticalOffset == _ScrollableHeight)
                {
                    gdSV.Tag = "down";
                    gdSV.ScrollToEnd();
                }
                if (gdSV.Tag.ToString() == "down")
                {
                    gdSV.PageDown();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores the unpressed down-arrow image when the button is released.
        /// </summary>
        private void down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            down.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downtouxia.png", UriKind.Relative));
        }
        /// <summary>
        /// Releases the title elements, order lists and row helpers when the window unloads, and
        /// resets the tab colours to the default Color value. Any exception during this cleanup is
        /// ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txtgdTitle = null;
                txtgdTitle2 = null;
                txtgdTitle3 = null;
                txtgdTitle4 = null;
                txtgdTitle5 = null;
                txtgdTitle6 = null;
                txtgdTitle7 = null;
                listYjOrders = null;
                listWjOrders = null;
                listAllOrders = null;
                menuc = null;
                RangedTableAllOperatCtl = null;
                LblTcJiaJiaPrice = null;
                lblJg = null;

                colorFF666666 = new Color();
                colorWhite = new Color();
                coloFFe24141 = new Color();
            }
            catch (Exception)
            {
            }
        }
    }
}
