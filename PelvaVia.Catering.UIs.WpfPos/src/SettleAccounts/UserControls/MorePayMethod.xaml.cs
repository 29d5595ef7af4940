/*
 * Builds the overflow panel of payment methods. When PaymentList holds more than seven entries,
 * the Loaded handler lays out every entry from index 7 onward in a three-column grid of bordered
 * labels and adds a small arrow path beside it. The owner must assign PaymentList before the
 * control loads. Clicking or touching a filled cell raises CellClick with the label, whose Tag
 * carries the payment, and then collapses the Canvas that holds this control's parent Border. The
 * ROWS value set during loading lets the SizeChanged handler keep the arrow aligned, while the
 * page and hover handlers only forward their events to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MorePayMethod.xaml 的交互逻辑
    /// </summary>
    public partial class MorePayMethod : UserControl
    {
        /// <summary>
        /// 弹出窗口单元格点击引起的事件
        /// </summary>
        /// <param name="sender">代表点击的单元格</param>
        /// <param name="e"></param>
        public delegate void CellClickHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with the clicked Label as sender; its Tag holds the payment object and its
        /// Content the payment name.
        /// </summary>
        public event CellClickHandler CellClick;

        /// <summary>
        /// 弹出窗口上一页单元格点击引起的事件
        /// </summary>
        /// <param name="sender">代表点击的单元格</param>
        /// <param name="e"></param>
        public delegate void PreviousPageCellClickHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with whichever element received the press as sender; this control keeps no page
        /// state of its own, so the subscriber decides what a page change means.
        /// </summary>
        public event PreviousPageCellClickHandler PreviousPageCellClick;

        /// <summary>
        /// 弹出窗口下一页单元格点击引起的事件
        /// </summary>
        /// <param name="sender">代表点击的单元格</param>
        /// <param name="e"></param>
        public delegate void NextPageCellClickHandler(object sender, EventArgs e);
        public event NextPageCellClickHandler NextPageCellClick;

        /// <summary>
        /// Raised at the end of every Loaded pass, even when there were too few payments to build
        /// any cells.
        /// </summary>
        public event RoutedEventHandler MorePayMethodLoaded;
        /// <summary>
        /// Raised when the pointer enters any cell Border, with that Border as sender and null
        /// event data.
        /// </summary>
        public event RoutedEventHandler CellMouseOver;

        /// <summary>
        /// Must be assigned before the control loads, because Loaded reads its Count without a null
        /// check; only entries from index 7 onward get cells here.
        /// </summary>
        public List<payment> PaymentList;

        /// <summary>
        /// ARGB hex strings, parsed with ColorConverter each time a brush is created.
        /// </summary>
        private const string BG_COLOR = "#FFFFFFFF";
        private const string BD_COLOR = "#FFBEBEBE";
        private const string BD_ARROW_COLOR = "#FF999999";
        /// <summary>
        /// Each label's height is this value minus 6.
        /// </summary>
        private double CellHeight;
        /// <summary>
        /// Row count of the built grid, 2 by default and overwritten in Loaded; SizeChanged divides
        /// by it to place the arrow, and Loaded never sets it below 2.
        /// </summary>
        private int ROWS = 2;

        public MorePayMethod(double cellHeight)
        {
            InitializeComponent();
            CellHeight = cellHeight;
            // Layout waits for Loaded, so PaymentList may be assigned after construction but must
            // be set by then.
            Loaded += MorePayMethod_Loaded;
            SizeChanged += MorePayMethod_SizeChanged;
        }

        void MorePayMethod_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // FindName returns null until Loaded has registered the arrow, and that happens only
            // with more than seven payments, so smaller lists skip the repositioning.
            object n = morePaymentRootGrid.FindName("mypath1");
            if (n != null)
            {
                // 'mypath1' is defined.
                Path path = n as Path;
                // Puts the arrow's top at the start of the last row: with ActualHeight 120 and
                // ROWS 3, m = 120 - 40 = 80.
                double m = ActualHeight - ActualHeight / ROWS;
                path.Margin = new Thickness(-2, m, 0, 0);
            }
        }

        /// <summary>
        /// 恢复单元格背景颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the press handled keeps handlers further up the element tree, such as
                // the enclosing border's, from acting on the same press again.
                e.Handled = true;
            }

            Label label = null;
            // The handler is attached to both the Border and its Label, so the sender may be
            // either; a Border resolves to its child Label.
            if (sender is Border)
            {
                Border b = sender as Border;
                label = b.Child as Label;
            }
            else
            {
                label = sender as Label;
            }

            //获取被点击的单元格
            if (label != null)
            {
                // Without a CellClick subscriber the click does nothing and the popup stays open.
                if (CellClick != null)
                {
                    CellClick(label, new EventArgs());
                    //点击单元格以后隐藏父容器
                    Border border = this.Parent as Border;
                    Canvas canvas = (border.Parent as Canvas);
                    canvas.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void PreviousPage_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            //获取被点击的单元格
            if (PreviousPageCellClick != null)
            {
                // 代表弹出窗口的上一页单元格点击引起的事件
                PreviousPageCellClick(sender, new EventArgs());
            }
        }

        private void NextPage_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            //获取被点击的单元格
            if (NextPageCellClick != null)
            {
                // 代表弹出窗口的下一页单元格点击引起的事件
                NextPageCellClick(sender, new EventArgs());
            }
        }

        /// <summary>
        /// 初始化行
        /// </summary>
        /// <param name="rowCount">行数</param>
        /// <param name="g">表格容器</param>
        private void InitRows(int rowCount, Grid g)
        {
            //初始化行
            while (rowCount-- > 0)
            {
                // Appends equal star-height rows to whatever definitions the grid already has, so
                // the rows share its height evenly.
                RowDefinition rd = new RowDefinition();
                rd.Height = new GridLength(1, GridUnitType.Star);
                g.RowDefinitions.Add(rd);
            }
        }

        /// <summary>
        /// 初始化列
        /// </summary>
        /// <param name="colCount"></param>
        /// <param name="g"></param>
        private void InitColumns(int colCount, Grid g)
        {
            //初始化列
            while (colCount-- > 0)
            {
                ColumnDefinition td = new ColumnDefinition();
                // Every column gets the same star weight of 25, and only the ratio between weights
                // matters, so three columns each get a third of the width.
                td.Width = new GridLength(25, GridUnitType.Star);
                g.ColumnDefinitions.Add(td);
            }
        }

        //加载弹出窗口的默认样式
        void MorePayMethod_Loaded(object sender, RoutedEventArgs e)
        {
            morePaymentGrid.Margin = new Thickness(0);
            Border border;
            Label label;
            // The first seven payments get no cell here; i is how many remain. For example, 12
            // payments give i = 5.
            var i = PaymentList.Count - 7;
            if (i > 0)
            {
                //设置弹出窗口的列数
                int COLS = 3;
                //一共有3列

                //计算行数
                int rows = 1;
                // Ceiling division by the column count, then raised to at least two rows. 12
                // payments give 5 / 3 = 1 remainder 2, so rows = 2; 8 payments give i = 1 and rows
                // 1, raised to 2, so six cells are drawn and only the first is labelled.
                if (i % COLS == 0)
                    rows = i / COLS;
                else
                    rows = i / COLS + 1;
                if (rows < 2)
                    rows = 2;
                ROWS = rows;
                InitColumns(COLS, morePaymentGrid);
                InitRows(rows, morePaymentGrid);
                // cnt walks PaymentList from index 7 in row-major order alongside the cells, and
                // it advances for empty cells too.
                int cnt = 7;

                for (int r = 0; r < rows; ++r)
                {
                    for (int c = 0; c < COLS; ++c)
                    {

                        border = new Border();
                        border.Margin = new Thickness(0);
                        border.Padding = new Thickness(0);
                        border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BG_COLOR));
                        border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BD_COLOR));
                        border.MouseEnter += new System.Windows.Input.MouseEventHandler(b_MouseEnter);

                        // Only inner edges get a 1-unit line: the right edge except in the last
                        // column and the bottom edge except in the last row, so the outer frame
                        // has no doubled lines.
                        if (c == (COLS - 1))
                        {
                            if (r == rows - 1)
                            {
                                border.BorderThickness = new Thickness(0, 0, 0, 0);
                            }
                            else
                            {
                                border.BorderThickness = new Thickness(0, 0, 0, 1);
                            }
                        }
                        else
                        {
                            if (r == rows - 1)
                            {
                                border.BorderThickness = new Thickness(0, 0, 1, 0);
                            }
                            else
                            {
                                border.BorderThickness = new Thickness(0, 0, 1, 1);
                            }
                        }
                        border.Padding = new Thickness(1);

                        // Cells past the end of the list stay as empty bordered boxes with no
                        // click handler, keeping the grid rectangular.
                        if (cnt < PaymentList.Count)
                        {
                            label = new Label();
                            // The label and its border get the same mouse and touch handlers, so a
                            // press on the padding around the label also selects the payment.
                            label.MouseLeftButtonDown += new MouseButtonEventHandler(Label_MouseLeftButtonDown);
                            label.TouchDown += new EventHandler<TouchEventArgs>(Label_MouseLeftButtonDown);
                            label.Content = string.Format("{0},{1}", r, c);
                            label.VerticalContentAlignment = VerticalAlignment.Center;
                            label.HorizontalContentAlignment = HorizontalAlignment.Center;
                            label.Height = CellHeight - 6;
                            label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BG_COLOR));
                            label.Content = PaymentList[cnt].pmname;
                            label.Tag = PaymentList[cnt];
                            // payGridLabel must be reachable through FindResource from this
                            // control, or FindResource throws.
                            label.Style = (Style)FindResource("payGridLabel");
                            label.Margin = new Thickness(0);
                            border.Child = label;
                            border.MouseLeftButtonDown += new MouseButtonEventHandler(Label_MouseLeftButtonDown);
                            border.TouchDown += new EventHandler<TouchEventArgs>(Label_MouseLeftButtonDown);
                        }

                        morePaymentGrid.Children.Add(border);
                        Grid.SetColumn(border, c);
                        Grid.SetRow(border, r);
                        ++cnt;
                    }
                }
                // Builds a small open figure from (0,0) to (3,3) to (0,6), filled and stretched to
                // 15 units high, which draws an arrowhead pointing right.
                var path = new Path();
                StreamGeometry geo = new StreamGeometry();
                using (StreamGeometryContext gc = geo.Open())
                {
                    gc.BeginFigure(new System.Windows.Point(0, 0), true, false); ;//起点
                    gc.LineTo(new System.Windows.Point(3, 3), true, false);
                    gc.LineTo(new System.Windows.Point(0, 6), true, false);
                }
                path.Data = geo;
                // Same formula as SizeChanged, using the ActualHeight known at load time;
                // SizeChanged recomputes it whenever the control's size changes.
                var h = ActualHeight - ActualHeight / rows;
                path.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BG_COLOR)); ;
                path.Stretch = System.Windows.Media.Stretch.Fill;
                path.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BD_ARROW_COLOR));
                path.HorizontalAlignment = HorizontalAlignment.Left;
                // The -2 left margin shifts the arrow slightly left of the edge of column 1 in the
                // root grid.
                path.Margin = new Thickness(-2, h, 0, 0);
                path.Height = 15;
                morePaymentRootGrid.Children.Add(path);
                Grid.SetColumn(path, 1);
                // Registering the name is what lets SizeChanged find the path later through
                // FindName.
                morePaymentRootGrid.RegisterName("mypath1", path);
            }

            if (MorePayMethodLoaded != null)
            {
                MorePayMethodLoaded(sender, e);
            }
        }

        void b_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CellMouseOver != null)
            {
                CellMouseOver(sender, null);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops the references to the grids and the payment list on unload; PaymentList must
            // be assigned again before another load, because Loaded reads it.
            try
            {
                //释放内存
                morePaymentGrid = null;
                morePaymentRootGrid = null;

                PaymentList = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
