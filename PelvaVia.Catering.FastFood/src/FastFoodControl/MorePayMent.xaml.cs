/*
 * Shows payment types as a grid of radio buttons, with nine per page and a next-page button when
 * there are more than ten. The constructor stores the list and waits for Loaded, which builds a
 * 5-row by 2-column grid. LoadPayment then runs on a thread-pool thread through the delegate's
 * BeginInvoke, where it sorts the list and computes the page count. It hands Bind back to the UI
 * thread through the Dispatcher and then calls onLoadedPayment. A click either advances the page,
 * ignores a blank cell, or, when CellClick has a handler, raises it and hides the enclosing
 * canvas; pageindex and pageSumCount carry the paging state between loading and clicks.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using System.Windows.Threading;
using System.Collections.Generic;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    public partial class MorePayMent : UserControl
    {
        /// <summary>
        /// 点击结账类型时触发
        /// </summary>
        public event CellClickHandler CellClick;
        /// <summary>
        /// 结账类型上一页
        /// </summary>
        public event PreviousPageCellClickHandler PreviousPageCellClick;
        /// <summary>
        /// 结账类型下一页
        /// </summary>
        public event NextPageCellClickHandler NextPageCellClick;
        /// <summary>
        /// 加载结账类型时触发
        /// </summary>
        public event RoutedEventHandler MorePayMethodLoaded;
        /// <summary>
        /// 当鼠标悬停在结账类型上时触发
        /// </summary>
        public event RoutedEventHandler CellMouseOver;
        public delegate void CellClickHandler(object sender, EventArgs e);
        public delegate void NextPageCellClickHandler(object sender, EventArgs e);
        public delegate void PreviousPageCellClickHandler(object sender, EventArgs e);
        /// <summary>
        /// Callback run after the first Bind; it is invoked on the worker thread that ran
        /// LoadPayment, not the UI thread, so a handler that touches WPF elements has to go through
        /// a Dispatcher.
        /// </summary>
        public delegate void OnLoadedPayment();
        public OnLoadedPayment onLoadedPayment;
        /// <summary>
        /// LoadPayment replaces this with a copy sorted by order, and all paging indexes into that
        /// sorted list.
        /// </summary>
        public List<payment> paylist;
        /// <summary>
        /// Set by each Bind to the first payment of the sorted list, whatever page is showing;
        /// stays null when the list is empty.
        /// </summary>
        public payment DefaultPayment;
        /// <summary>
        /// Holds the last cell built by payMentAddVoid; the next-page button in Bind uses its own
        /// local variable of the same name.
        /// </summary>
        private RadioButton rad;

        /// <summary>
        /// One-based current page; Bind starts at payment (pageindex - 1) * 9, and the next-page
        /// button wraps this back to 1 after pageSumCount.
        /// </summary>
        private int pageindex = 1;
        private int pageSumCount = 1;
        #region 变量初始化

        public MorePayMent(List<payment> PayList)
        {
            this.InitializeComponent();
            this.paylist = PayList;
            this.Loaded += new RoutedEventHandler(MorePayMethod_Loaded);
        }
        /// <summary>
        /// 宏，动态添加行
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="g"></param>
        private void InitRows(int rowCount, Grid g)
        {
            // Post-decrement runs the body exactly rowCount times; zero or a negative count adds
            // nothing.
            while (rowCount-- > 0)
            {
                RowDefinition rd = new RowDefinition();
                g.RowDefinitions.Add(rd);
            }
        }
        /// <summary>
        /// 宏，动态添加列
        /// </summary>
        /// <param name="colCount"></param>
        /// <param name="g"></param>
        private void InitColumns(int colCount, Grid g)
        {
            while (colCount-- > 0)
            {
                ColumnDefinition cd = new ColumnDefinition();
                g.ColumnDefinitions.Add(cd);
            }
        }
        /// <summary>
        /// 加载时添加动态行、列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MorePayMethod_Loaded(object sender, RoutedEventArgs e)
        {
            int rowCount = 2;
            int colCount = 5;
            // The counts are passed crosswise: InitColumns gets 2 and InitRows gets 5, so the grid
            // is 5 rows by 2 columns, ten cells, which the nine-per-page paging and the next-page
            // slot at row 4, column 1 depend on.
            this.InitColumns(rowCount, grid1);
            this.InitRows(colCount, grid1);
            BeginLoadPayment();
        }
        /// <summary>
        /// 异步加载支付方式
        /// </summary>
        private void BeginLoadPayment()
        {
            LoadPaymentHandler d = LoadPayment;
            // The delegate itself is passed as the async state, so EndLoadPayment can call
            // EndInvoke on the same instance.
            d.BeginInvoke(EndLoadPayment, d);
        }
        private void EndLoadPayment(IAsyncResult ar)
        {
            LoadPaymentHandler d = ar.AsyncState as LoadPaymentHandler;
            // Completes the asynchronous call; LoadPayment catches its own exceptions, so nothing
            // comes back out of EndInvoke.
            d.EndInvoke(ar);
        }

        public delegate void LoadPaymentHandler();
        private void LoadPayment()
        {
            try
            {
                // Sorting happens before any paging, so page contents and DefaultPayment follow
                // the order field; OrderBy is stable, so payments with equal order keep their list
                // order.
                this.paylist = this.paylist.OrderBy(o => o.order).ToList();
                int paylistSum = paylist.Count;
                // Up to ten payments fit on one page because the tenth cell then holds a payment
                // rather than the next-page button; above ten, pages hold nine each, e.g. 20
                // payments is 20 / 9 = 2 remainder 2, so 3 pages.
                if (paylistSum > 10)
                {
                    //页数
                    pageSumCount = (paylistSum % 9 == 0) ? (paylistSum / 9) : ((paylistSum / 9) + 1); 
                }
                else
                {
                    pageSumCount = 1;
                }
                // Bind creates WPF controls, which must happen on the control's UI thread; Invoke
                // blocks this worker until Bind returns, so onLoadedPayment runs with the grid
                // already filled.
                this.Dispatcher.Invoke(new Action(() => { Bind(); }), null);
                if (onLoadedPayment != null)
                {
                    onLoadedPayment();
                }
            }
            catch (Exception ex) { }
        }
        #endregion


        private void Bind()
        {
            try
            {
                // Index of the first payment on the current page, e.g. page 3 starts at payment
                // 18.
                int i = 0;
                if (pageindex > 1)
                {
                    i = (pageindex - 1) * 9;
                }
                else
                {
                    i = 0;
                }
                // Rebuilding from scratch also removes the previous page's next-page button.
                grid1.Children.Clear();
                // Cells are filled row by row, left column then right, so child order matches
                // payment order; the payment index is passed first and arrives in payMentAddVoid
                // as lbIndex, while the row arrives as i.
                for (int lbIndex = 0; lbIndex < this.grid1.RowDefinitions.Count(); lbIndex++)
                {
                    for (int j = 0; j < this.grid1.ColumnDefinitions.Count(); j++)
                    {
                        if (paylist.Count() > i)
                        {
                            this.payMentAddVoid(i, lbIndex, j, true);
                            i++;
                        }
                        else
                        {
                            // Past the end of the list a blank cell is still added, so the grid
                            // always gets ten children and child 9 exists for the removal below.
                            this.payMentAddVoid(i, lbIndex, j, false);
                        }
                    }
                }
                #region 动态生成“下一页”按钮
                    // Child 9 is the tenth cell, at row 4, column 1; its payment leaves this page
                    // and is the first shown on the next, because pages advance by nine.
                    if (paylist.Count > 10)
                    {
                        grid1.Children.RemoveAt(9);

                        RadioButton rad = new RadioButton();
                        rad.Content = "∨";
                        rad.FontSize = 18; //原为18；
                        rad.Style = (Style)this.FindResource("rabtn_KCPayMentStyle");
                        rad.Click += new RoutedEventHandler(Rad_Click);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Click);
                        if (Public.isFullKeyboard)
                        {
                            rad.PreviewKeyDown += Rad_PreviewKeyDown;
                        }
                        // Rad_Click checks for pmtype -1 to turn the page instead of raising
                        // CellClick.
                        rad.Tag = new payment { pmtype = -1 };//-1是下一页
                        grid1.Children.Add(rad);
                        Grid.SetColumn(rad, 1);
                        Grid.SetRow(rad, 4);
                    }
                #endregion
                if (this.paylist.Count > 0)
                {
                    this.DefaultPayment = paylist[0];
                }
                if (Public.isFullKeyboard)
                {
                    //自动获取焦点
                    if (grid1.Children[0] as RadioButton != null)
                    {
                        (grid1.Children[0] as RadioButton).Focus();
                    }
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="lbIndex"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="hasPayment"></param>
        private void payMentAddVoid(int lbIndex, int i, int j, bool hasPayment)
        {
            try
            {
                rad = new RadioButton();
                rad.Click += new RoutedEventHandler(Rad_Click);
                rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Click);
                if (Public.isFullKeyboard)
                {
                    rad.PreviewKeyDown += Rad_PreviewKeyDown;
                }
                rad.Style = (Style)this.FindResource("rabtn_KCPayMentStyle");
                // A real cell shows pmname and carries the payment object as Tag, which CellClick
                // handlers reach through the sender; blank cells get pmtype -3 so clicks on them
                // do nothing.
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
                // Both row branches set the same borders, so only the column decides: the right
                // column drops its left border, leaving a single line between the two columns.
                if (i == 0)//第一行
                {
                    if (j == 1)//第二列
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
            catch (Exception ex)
            {
            }
        }

        private void Rad_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter acts as a click; the null args tell Rad_Click there is no routed event to
                // mark handled.
                if(e.Key==Key.Return)
                {
                    Rad_Click(sender, null);

                }
                else if(e.Key==Key.Left)
                {
                    // At the grid's edge the arrow key is marked handled so keyboard navigation
                    // cannot move focus out of the payment grid; inside the grid the key passes on
                    // to normal navigation.
                    if (sender as RadioButton!=null&&Grid.GetColumn(sender as RadioButton) - 1 < 0)
                    {
                        e.Handled = true;
                    }
                }
                else if(e.Key==Key.Right)
                {
                    if (sender as RadioButton != null && Grid.GetColumn(sender as RadioButton) + 1 > grid1.ColumnDefinitions.Count - 1)
                    {
                        e.Handled = true;
                    }
                }
                else if(e.Key==Key.Up)
                {
                    if (sender as RadioButton != null && Grid.GetRow(sender as RadioButton) - 1 < 0)
                    {
                        e.Handled = true;
                    }
                }
                else if(e.Key==Key.Down)
                {
                    if (sender as RadioButton != null && Grid.GetRow(sender as RadioButton) + 1 > grid1.RowDefinitions.Count - 1)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        private void Rad_Click(object sender, RoutedEventArgs e)
        {
            // Null comes from the Enter-key path; touch events also arrive here, since
            // TouchEventArgs is a RoutedEventArgs.
            if(e!=null)
            {
                e.Handled = true;
            }
            try
            {
                if((sender as RadioButton)!=null)
	            {
                    //单选框的重绘
                    (sender as RadioButton).IsChecked = false;//相当于刷新单选框

                    //下一页
                    if ((((sender as RadioButton).Tag) as payment).pmtype == -1)
                    {
                        // After the last page the index wraps, e.g. with 3 pages a click on page 3
                        // shows page 1 again.
                        if (pageindex >= pageSumCount)
                        {
                            pageindex = 1;
                        }
                        else
                        {
                            pageindex = pageindex + 1;
                        }
                        // Rad_Click already runs on the UI thread, so Invoke runs Bind
                        // synchronously here.
                        this.Dispatcher.Invoke(new Action(() => { Bind(); }), null);
                    }
                        //非空白单选框
                    else if((((sender as RadioButton).Tag) as payment).pmtype != -3)
                    {
                        // The canvas two levels up is hidden only when CellClick has a handler;
                        // the casts expect the control to sit in a Border inside a Canvas, and any
                        // other parent chain throws into the catch below.
                        if (this.CellClick != null)
                        {
                            this.CellClick.Invoke(sender, new EventArgs());
                            (((this.Parent as Border).Parent as Canvas).Visibility) = System.Windows.Visibility.Hidden;
                        }
                    }
	            }
            }
            catch(Exception ex)
            {
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With grid1 and paylist set to null, a later Bind or Rad_Click ends in its catch
                // block without drawing anything.
                grid1.Children.Clear();
                this.grid1 = null;
                this.paylist = null;
            }
            catch (Exception ex) { }
        }
    }
}
