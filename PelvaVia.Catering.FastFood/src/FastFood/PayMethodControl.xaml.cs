/*
 * Shows the available payment methods as a paged grid of radio buttons and reports which one the
 * user picks. On load, LoadPayment runs asynchronously. It filters paylist, folds several entries
 * of one kind into a group entry with a negative pmtype, and orders the result by the
 * PaymentTypeOrder app setting. It then sets the page count and runs Bind on the dispatcher. Bind
 * fills grid1 for the current page, with a pmtype -1 page button and pmtype -3 blanks. Rad_Click
 * turns clicks, touches and Enter into CellClick events, sharing paylist, pageindex and
 * pageSumCount with the others.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.FastFood.FastFood
{
    /// <summary>
    /// PayMethodControl.xaml 的交互逻辑
    /// </summary>
    public partial class PayMethodControl : UserControl
    {
        public delegate void CellClickHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with the clicked RadioButton as sender; subscribers read the payment from its
        /// Tag. It may be a real entry, a group entry with negative pmtype, or the pmtype -1 page
        /// button, but never a pmtype -3 blank.
        /// </summary>
        public event CellClickHandler CellClick;
        /// <summary>
        /// Called after LoadPayment has reordered paylist and Bind has finished, on the thread that
        /// ran LoadPayment rather than through the dispatcher.
        /// </summary>
        public OnLoadedPayment onLoadedPayment;
        public delegate void OnLoadedPayment();
        /// <summary>
        /// Set by Bind to paylist[0], the first payment in PaymentTypeOrder order, on every rebind;
        /// left unchanged when the list is empty.
        /// </summary>
        public payment DefaultPayment;
        /// <summary>
        /// Must be assigned before the control loads. LoadPayment replaces it with a filtered,
        /// grouped and reordered list; a null list means nothing is bound.
        /// </summary>
        public List<payment> paylist;
        /// <summary>
        /// Only when this is 0 and MainFunctionTypeInt is 1 does LoadPayment add the pmtype -2
        /// entry.
        /// </summary>
        public int isZuoJiaZhang;
        /// <summary>
        /// Holds the button most recently built by payMentAddVoid; Rad_Click uses a local of the
        /// same name instead.
        /// </summary>
        private RadioButton rad;
        public int MainFunctionTypeInt = 1; //主机类型--1:收银；2:档口；3:收银服务。默认1。--创建结账单需要
        /// <summary>
        /// 1-based page shown by Bind; page n starts at paylist[(n - 1) * 5], e.g. page 3 starts at
        /// paylist[10].
        /// </summary>
        private int pageindex = 1;
        /// <summary>
        /// Set by LoadPayment; Rad_Click wraps pageindex back to 1 once it reaches this value.
        /// </summary>
        private int pageSumCount = 1;

        public PayMethodControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // grid1 is set to null on unload, so it is looked up again before the load that ends
            // in Bind.
            grid1 = FindName("grid1") as Grid;
            BeginLoadPayment();
        }

        private void Bind()
        {
            try
            {
                // Pages step by 5 because the sixth cell is taken by the page button once paging
                // is on; page 1 starts at index 0.
                int index = 0;
                if (pageindex > 1)
                {
                    index = (pageindex - 1) * 5;
                }
                else
                {
                    index = 0;
                }


                grid1.Children.Clear();

                // Walks the cells row by row, left to right. Each cell gets the next payment, or a
                // blank pmtype -3 button once paylist runs out, so every cell holds one child in
                // creation order.
                for (int i = 0; i < grid1.RowDefinitions.Count; i++)
                {
                    for (int j = 0; j < grid1.ColumnDefinitions.Count; j++)
                    {
                        if (paylist.Count() > index)
                        {
                            payMentAddVoid(index, i, j, true);
                            index++;
                        }
                        else
                        {
                            payMentAddVoid(index, i, j, false);
                        }
                    }
                }

                // With more than 6 entries the sixth child is replaced by the page button at row
                // 2, column 1. The payment drawn there is dropped and shows as the first item of
                // the next page; e.g. 12 entries give pages 0–4, 5–9, 10–11.
                if (paylist.Count > 6)
                {
                    grid1.Children.RemoveAt(5);
                    RadioButton lbMore = new RadioButton();
                    lbMore.Content = "∨";
                    lbMore.FontSize = 18;
                    lbMore.Style = (Style)FindResource("rabtn_KCPayMentStyle");
                    lbMore.BorderThickness = new Thickness(0, 0, 1, 1);
                    lbMore.Click += Rad_Click; ;
                    lbMore.TouchDown += Rad_Click;
                    if (Public.isFullKeyboard)
                    {
                        lbMore.PreviewKeyDown += LbMore_PreviewKeyDown;
                    }
                    // pmtype -1 is what Rad_Click checks to treat this button as the page step.
                    lbMore.Tag = new payment { pmtype = -1 };

                    grid1.Children.Add(lbMore);
                    Grid.SetColumn(lbMore, 1);
                    Grid.SetRow(lbMore, 2);
                }


                if (paylist.Count > 0)
                {
                    DefaultPayment = paylist[0];
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Attached to every cell button in full-keyboard mode, not only the page button. Enter
        /// acts as a click with null event args. An arrow pointing out of the grid is marked
        /// handled so focus stays put; other arrows are left to normal WPF focus movement.
        /// </summary>
        private void LbMore_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter) //确认键即为点击
                {
                    Rad_Click(sender, null);
                }
                else if (e.Key == Key.Left) //在做边的时候将焦点留在当前
                {
                    RadioButton innow = sender as RadioButton;
                    if (innow != null)//计算装机的坐标，如果左边没有坐标则停在当前
                    {
                        if ((Grid.GetColumn(innow) - 1) < 0)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else if (e.Key == Key.Right)
                {
                    RadioButton innow = sender as RadioButton;
                    if (innow != null)
                    {
                        // Right is blocked in the last column, judged from grid1's column count.
                        if ((Grid.GetColumn(innow) + 1) > grid1.ColumnDefinitions.Count - 1)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else if (e.Key == Key.Up)
                {
                    RadioButton innow = sender as RadioButton;
                    if (innow != null)
                    {
                        if ((Grid.GetRow(innow) - 1) < 0)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else if (e.Key == Key.Down)
                {
                    RadioButton innow = sender as RadioButton;
                    if (innow != null)
                    {
                        if ((Grid.GetRow(innow) + 1) > grid1.RowDefinitions.Count - 1)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }


            }
            catch (Exception)
            {

               
            }
        }

        /// <summary>
        /// Builds one cell button at row i, column j. When hasPayment is false, lbIndex is not read
        /// and the cell gets an empty pmtype -3 placeholder that Rad_Click ignores.
        /// </summary>
        private void payMentAddVoid(int lbIndex, int i, int j, bool hasPayment)
        {



            rad = new RadioButton();
            rad.Style = (Style)FindResource("rabtn_KCPayMentStyle");
            rad.Click += Rad_Click;
            rad.TouchDown += Rad_Click;
            if (Public.isFullKeyboard)
            {
                rad.PreviewKeyDown += LbMore_PreviewKeyDown;
            }
            if (hasPayment)
            {
                rad.Content = paylist[lbIndex].pmname;
                rad.Tag = paylist[lbIndex];
            }
            else
            {
                rad.Content = "";
                rad.Tag = new payment { pmtype = -3 };
            }

            // Cells in column 1 get no left border and every other column gets one; the row does
            // not change the result.
            if (i == 0)
            {
                if (j == 1)
                {
                    rad.BorderThickness = new Thickness(0, 0, 1, 1);
                }
                else
                {
                    rad.BorderThickness = new Thickness(1, 0, 1, 1);
                }
            }
            else
            {
                if (j == 1)
                {
                    rad.BorderThickness = new Thickness(0, 0, 1, 1);
                }
                else
                {
                    rad.BorderThickness = new Thickness(1, 0, 1, 1);
                }
            }
            grid1.Children.Add(rad);
            Grid.SetColumn(rad, j);
            Grid.SetRow(rad, i);
        }

        /// <summary>
        /// Handles mouse clicks, touch, and Enter from LbMore_PreviewKeyDown, which passes null for
        /// e.
        /// </summary>
        private void Rad_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton rad = sender as RadioButton;

            if (rad != null)
            {
                payment tempp = rad.Tag as payment;
                // Group entries keep their checked state. Every other button, including -2, -7,
                // the -1 page button and -3 blanks, is unchecked at once.
                if (tempp.pmtype != -4 && //未选择 -4：团购
                             tempp.pmtype != -8 && //未选择 -8：优惠券
                             tempp.pmtype != -9 && //未选择 -9：其他类
                             tempp.pmtype != -12 && //未选择 -12：银行卡类
                             tempp.pmtype != -11111)// 未选择 -11111：现金类
                {
                    rad.IsChecked = false; //当存在选中样式时，重载会默认触发一个自动选中,消除这个选中状态以免影响下一次点击的选中
                }

                if ((rad.Tag as payment).pmtype == -1)
                {
                    // Pages cycle: with pageSumCount 3, clicks move 1→2→3→1.
                    if (pageindex >= pageSumCount)
                    {
                        pageindex = 1;
                    }
                    else
                    {
                        pageindex++;
                    }
                    // Bind rebuilds every button, so the clicked button is no longer in grid1 when
                    // CellClick is raised with it below.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        Bind();
                    }));

                    if (Public.isFullKeyboard)
                    {
                        // Focus goes to the first cell of the new page so keyboard navigation
                        // restarts there.
                        RadioButton first = (grid1.Children[0]) as RadioButton;
                        if (first != null)
                        {
                            first.Focus();
                        }
                    }

                    if (CellClick != null)
                    {
                        CellClick(rad, new EventArgs());
                    }
                }
                else
                {
                    if ((rad.Tag as payment).pmtype != -3)
                    {
                        if (CellClick != null)
                        {
                            CellClick(rad, new EventArgs());
                        }
                    }
                }
            }
        }


        public delegate void LoadPaymentHandler();
        /// <summary>
        /// Starts LoadPayment through the delegate's BeginInvoke, passing the delegate as state so
        /// EndLoadPayment can complete the call.
        /// </summary>
        private void BeginLoadPayment()
        {
            LoadPaymentHandler executeSQLDel = LoadPayment;
            executeSQLDel.BeginInvoke(new AsyncCallback(EndLoadPayment), executeSQLDel);
        }

        private void EndLoadPayment(IAsyncResult ar)
        {
            LoadPaymentHandler executeSQLDel = ar.AsyncState as LoadPaymentHandler;
            try
            {
                // EndInvoke rethrows whatever LoadPayment threw. It is swallowed here, so a failed
                // load leaves the grid unbound and onLoadedPayment uncalled.
                executeSQLDel.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs off the UI thread and rewrites paylist. Each grouping step below also rewrites the
        /// matching token in orderBy, so the ordering loop finds the group entry instead of its
        /// removed members; steps must stay in this order.
        /// </summary>
        private void LoadPayment()
        {
            if (paylist == null)
            {
                return;
            }
            // Leading and trailing commas let every token, the first and last included, be matched
            // as ",X," by the Replace calls below.
            string orderBy = "," + ConfigurationManager.AppSettings["PaymentTypeOrder"].ToString() + ",";
            // Keeps entries with no usechannel or whose usechannel contains the token 1.
            paylist = paylist.Where(s => s.usechannel == null || s.usechannel.Contains(",1,")).ToList();


            paylist = PaymentHelper.ChecklistPay(paylist, true);
            //移除折扣
            paylist.RemoveAll(p => p.pmtype == 2);


            //自定义等级折扣
            paylist.RemoveAll(p => p.pmtype == 13);

            //作家章：创建结账单的时候需要添加这个支付方式
            payment paymentTypeTemp = new payment();
            // The synthetic -2 entry takes order 1 and its name from resource str_djbg_dgtch1.
            if (this.MainFunctionTypeInt == 1 && isZuoJiaZhang == 0)
            {
                paymentTypeTemp.isnochangeflag = 0;
                paymentTypeTemp.isnoinvoiceflag = 0;
                paymentTypeTemp.isnoshishouflag = 0;
                paymentTypeTemp.money = 0;
                paymentTypeTemp.order = 1;
                paymentTypeTemp.pmname = Application.Current.TryFindResource("str_djbg_dgtch1").ToString();
                paymentTypeTemp.pmtype = -2;
                paylist.Add(paymentTypeTemp);
            }

            // Type 2 entries were removed above, so tokens 2 and 2-0 are pointed at the -2 entry
            // instead.
            orderBy = orderBy.Replace(",2,", ",-2-0,").Replace(",2-0,", ",-2-0,");


            // 处理团购的方式
            if (paylist.Where(p => p.pmtype == 4).ToList().Count > 1)
            {
                // Only with two or more pmtype 4 entries are they folded into one -4 entry
                // carrying the smallest member order; a single entry stays as it is.
                paymentTypeTemp = new payment();
                paymentTypeTemp.isnochangeflag = 0;
                paymentTypeTemp.isnoinvoiceflag = 0;
                paymentTypeTemp.isnoshishouflag = 0;
                paymentTypeTemp.money = 0;
                paymentTypeTemp.order = paylist.Where(p => p.pmtype == 4).ToList().OrderBy(o => o.order).FirstOrDefault().order;
                paymentTypeTemp.pmname = Application.Current.TryFindResource("tuanGou").ToString();
                paymentTypeTemp.pmtype = -4;
                paylist.Add(paymentTypeTemp);
                paylist.RemoveAll(p => p.pmtype == 4);
                paymentTypeTemp = null;
                orderBy = orderBy.Replace(",4,", ",-4-0,").Replace(",4-0,", ",-4-0,");
            }



            // 处理优惠券的方式
            if (paylist.Where(p => p.pmtype == 8).ToList().Count > 1)
            {
                // Coupons are grouped per bcId once the total exceeds one, even a bcId with a
                // single coupon. E.g. type 8 with bcId 0, 0, 5 gives two -8 entries, named by
                // str_CouponType for bcId 0 and by bcName for bcId 5. All three originals are
                // removed.
                List<payment> listCoupon = paylist.Where(s => s.pmtype == 8).ToList();
                List<payment> listCoupon1 = new List<payment>();
                foreach (var item in listCoupon)
                {
                    if (listCoupon1.Where(s => s.bcId == item.bcId).Count() == 0)
                    {
                        listCoupon1.Add(new payment()
                        {
                            bcId = item.bcId,
                            bcName = item.bcName
                        });
                    }
                }

                foreach (var item in listCoupon1)
                {
                    paymentTypeTemp = new payment();
                    paymentTypeTemp.isnochangeflag = 0;
                    paymentTypeTemp.isnoinvoiceflag = 0;
                    paymentTypeTemp.isnoshishouflag = 0;
                    paymentTypeTemp.money = 0;
                    paymentTypeTemp.pmname = item.bcId == 0 ? Application.Current.TryFindResource("str_CouponType").ToString() : item.bcName;
                    paymentTypeTemp.pmtype = -8;
                    paymentTypeTemp.bcId = item.bcId;
                    paylist.Add(paymentTypeTemp);
                    if (item.bcId == 0)
                    {
                        paylist.RemoveAll(p => p.pmtype == 8 && p.bcId == 0);
                        orderBy = orderBy.Replace(",8,", ",-8-0,").Replace(",8-0,", ",-8-0,");
                    }
                    else
                    {
                        paylist.RemoveAll(p => p.pmtype == 8 && p.bcId == item.bcId);
                        // A coupon batch token has the form bcId-8; e.g. 5-8 becomes -5-8, which
                        // the loop below reads as pmtype -8 with bcId 5.
                        orderBy = orderBy.Replace("," + item.bcId + "-8,", ",-" + item.bcId + "-8,");
                    }
                    paymentTypeTemp = null;
                }
            }

            // 处理其他类的方式
            if (paylist.Where(p => p.pmtype == 9).ToList().Count > 1)
            {
                paymentTypeTemp = new payment();
                paymentTypeTemp.isnochangeflag = 0;
                paymentTypeTemp.isnoinvoiceflag = 0;
                paymentTypeTemp.isnoshishouflag = 0;
                paymentTypeTemp.money = 0;
                paymentTypeTemp.order = paylist.Where(p => p.pmtype == 9).ToList().OrderBy(o => o.order).FirstOrDefault().order;
                paymentTypeTemp.pmname = Application.Current.TryFindResource("str_Othercategories").ToString();
                paymentTypeTemp.pmtype = -9;
                paylist.Add(paymentTypeTemp);
                paylist.RemoveAll(p => p.pmtype == 9);
                paymentTypeTemp = null;
                orderBy = orderBy.Replace(",9,", ",-9-0,").Replace(",9-0,", ",-9-0,");
            }

            // 处理银行卡类的方式
            if (paylist.Where(p => p.pmtype == 12).ToList().Count > 1)
            {
                paymentTypeTemp = new payment();
                paymentTypeTemp.isnochangeflag = 0;
                paymentTypeTemp.isnoinvoiceflag = 0;
                paymentTypeTemp.isnoshishouflag = 0;
                paymentTypeTemp.money = 0;
                paymentTypeTemp.order = paylist.Where(p => p.pmtype == 12).ToList().OrderBy(o => o.order).FirstOrDefault().order;
                paymentTypeTemp.pmname = Application.Current.TryFindResource("str_BankcardType").ToString();
                paymentTypeTemp.pmtype = -12;
                paylist.Add(paymentTypeTemp);
                paylist.RemoveAll(p => p.pmtype == 12);
                paymentTypeTemp = null;
                // Here the plain token becomes -12 rather than -12-0; both forms resolve to pmtype
                // -12 below, as do the -11111 and -7 forms.
                orderBy = orderBy.Replace(",12,", ",-12,").Replace(",12-0,", ",-12-0,");
            }

            // 处理现金类的方式
            if (paylist.Where(p => p.pmtype == 1).ToList().Count > 1)
            {
                paymentTypeTemp = new payment();
                paymentTypeTemp.isnochangeflag = 0;
                paymentTypeTemp.isnoinvoiceflag = 0;
                paymentTypeTemp.isnoshishouflag = 0;
                paymentTypeTemp.money = 0;
                paymentTypeTemp.order = paylist.Where(p => p.pmtype == 1).ToList().OrderBy(o => o.order).FirstOrDefault().order;
                paymentTypeTemp.pmname = Application.Current.TryFindResource("str_CashClass").ToString();
                paymentTypeTemp.pmtype = -11111;
                paylist.Add(paymentTypeTemp);
                paylist.RemoveAll(p => p.pmtype == 1);
                paymentTypeTemp = null;
                orderBy = orderBy.Replace(",1,", ",-11111,").Replace(",1-0,", ",-11111-0,");
            }

            // 处理转账类的方式
            if (paylist.Where(p => p.pmtype == 7).ToList().Count > 1)
            {
                paymentTypeTemp = new payment();
                paymentTypeTemp.isnochangeflag = 0;
                paymentTypeTemp.isnoinvoiceflag = 0;
                paymentTypeTemp.isnoshishouflag = 0;
                paymentTypeTemp.money = 0;
                paymentTypeTemp.order = paylist.Where(p => p.pmtype == 7).ToList().OrderBy(o => o.order).FirstOrDefault().order;
                paymentTypeTemp.pmname = Application.Current.TryFindResource("paymentType_1").ToString();
                paymentTypeTemp.pmtype = -7;
                paylist.Add(paymentTypeTemp);
                paylist.RemoveAll(p => p.pmtype == 7);
                paymentTypeTemp = null;
                orderBy = orderBy.Replace(",7,", ",-7,").Replace(",7-0,", ",-7-0,");
            }

            int pmIndex = 0;
            // Tokens are read by their dash-separated parts. "1" is pmtype 1 and "2-0" is pmtype
            // 2. "-12" splits into "" and "12", giving pmtype -12. "-4-0" splits into "", "4",
            // "0", giving -4. "-5-8" gives pmtype -8 with bcId 5. All but the last also require
            // bcId 0.
            foreach (var item in orderBy.TrimEnd(',').TrimStart(',').Split(','))
            {
                payment temp = null;
                string[] tempbuff = item.Split('-');
                if (tempbuff.Length == 1)
                {
                    temp = paylist.Where(s => s.pmtype == int.Parse(item) && s.bcId == 0).FirstOrDefault();
                }
                if (tempbuff.Length == 2)
                {
                    if (item.ToArray()[0] == '-')
                    {
                        temp = paylist.Where(s => s.pmtype == int.Parse(tempbuff[1]) * -1 && s.bcId == 0).FirstOrDefault();
                    }
                    else
                    {
                        temp = paylist.Where(s => s.pmtype == int.Parse(tempbuff[0]) && s.bcId == 0).FirstOrDefault();
                    }
                }
                else if (tempbuff.Length == 3)
                {
                    if (tempbuff[2] == "0")
                    {
                        temp = paylist.Where(s => s.pmtype == int.Parse("-" + tempbuff[1]) && s.bcId == 0).FirstOrDefault();
                    }
                    else
                    {
                        temp = paylist.Where(s => s.pmtype == -8 && s.bcId == int.Parse(tempbuff[1])).FirstOrDefault();
                    }
                }
                // Each match moves to the next front slot, so configured payments come first in
                // setting order and the rest keep their relative order behind them. A token with
                // no match is skipped.
                if (temp != null)
                {
                    paylist.Remove(temp);
                    paylist.Insert(pmIndex++, temp);
                }
            }
            paymentTypeTemp = null;


            int listcount = paylist.Count;
            // Paging starts above 6 entries, since 6 fit without a page button. Pages then hold 5
            // each, rounded up: 12 entries give 12 / 5 + 1 = 3 pages, 10 give 2.
            if (listcount > 6)
            {
                pageSumCount = listcount % 5 == 0 ? listcount / 5 : listcount / 5 + 1;
            }
            else
            {
                pageSumCount = 1;
            }

            // Bind touches grid1, so it runs on the UI thread through the dispatcher. Invoke waits
            // for it, so onLoadedPayment sees DefaultPayment already set.
            this.Dispatcher.Invoke((Action)(() =>
            {
                Bind();
            }));

            if (onLoadedPayment != null)
            {
                onLoadedPayment();
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // After unload, grid1 is null until the control is loaded again, when it is
                // looked up by name.
                grid1 = null;
            }
            catch (Exception)
            {
            }
        }
    }


}
