/*
 * Shows one table as a card with action buttons. The Dishess constructor fills the header labels,
 * colors the action buttons by tablestatus and picks which of the open, clean and add-dishes
 * buttons to show. It then lists as many ordered dishes as fit in the dish grid. That list is
 * built in a dispatcher callback at Loaded priority, after layout has given the grid its height.
 * Each action label raises SelectChange with the bill and an operation code: 1 for LblInTable, 2
 * for LblCleanTable, 3 for LblAddDishes.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// RangeTableCtr.xaml 的交互逻辑
    /// </summary>
    public partial class RangeTableCtr : UserControl
    {
        /// <summary>
        /// opreatType is 1, 2 or 3 depending on which action label was pressed.
        /// </summary>
        public delegate void Selected(Dishess dishe,int opreatType);
        public event Selected SelectChange;

        /// <summary>
        /// Null when the parameterless constructor is used; that constructor loads nothing.
        /// </summary>
        private Dishess dishes = null;
        public RadioButton radSelect;

        /// <summary>
        /// Only the most recently created row labels are kept; earlier ones remain only as children
        /// of grd_dishes.
        /// </summary>
        private Label lbl_dname;
        private Label lbl_count;

        public RangeTableCtr()
        {
            this.InitializeComponent();
        }

        public RangeTableCtr(Dishess dishes)
        {
            this.InitializeComponent();
            this.dishes = dishes;
            //初始窗口信息
            LoadInfo(dishes);
        }

        private void LoadInfo(Dishess dishes)
        {
            this.lbl_tableNo.Content = System.Windows.Application.Current.TryFindResource("str_Tablenumber").ToString() + dishes.tableno;
            // Same display rule as the header of the selectable card: the first four characters
            // are dropped, so billno needs at least four.
            this.lbl_billno.Content = dishes.billno.Remove(0, 4);
            this.lbl_member.Content = dishes.member;
            this.lbl_consume.Content = dishes.consume.ToString("f2");
            this.lbl_datetime.Content = dishes.datetime;
            // tablestatus 2 gives one background to both the open and add-dishes labels; every
            // other status gives the other.
            if (dishes.tablestatus == 2)
            {
              this.LblInTable.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#8d61d7");
                this.LblAddDishes.Background = this.LblInTable.Background;
            }
            else
            {
               this.LblInTable.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#d54c3d");
                this.LblAddDishes.Background = this.LblInTable.Background;
            }
            // Only usingtype 2 shows ImgDa.
            if (dishes.usingtype == 2)
            {
                this.ImgDa.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ImgDa.Visibility = System.Windows.Visibility.Hidden;
            }
            // Clean and add-dishes are shown only for status 1 with nobillcount 0; otherwise only
            // LblInTable is made visible here, and the other two keep the visibility they already
            // have.
            if (dishes.tablestatus == 1 && dishes.nobillcount == 0)
            {
                this.LblCleanTable.Visibility = System.Windows.Visibility.Visible;
                this.LblAddDishes.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.LblInTable.Visibility = System.Windows.Visibility.Visible;
            }
            if (!string.IsNullOrEmpty(dishes.billmessage))
            {
                this.txbBillMsg.Visibility = System.Windows.Visibility.Visible;
                // "str_Message0" is used as a format string with billmessage as argument {0}.
                this.txbBillMsg.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_Message0").ToString(), dishes.billmessage);
            }
            else
            {
                this.txbBillMsg.Visibility = System.Windows.Visibility.Hidden;
            }

            // Deferred to Loaded priority so that grd_dishes.ActualHeight reflects layout; read
            // directly in the constructor it would still be 0.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
            {
                if (dishes.orderDishesList.Count > 0)
                {
                    // Each row is 22 high, so the slot count is the floor of the grid height over
                    // 22; e.g. a height of 150 gives 6.
                    int METERIAL_HEIGHT_COUNT = Convert.ToInt32(Math.Floor(this.grd_dishes.ActualHeight / 22));
                    int loopCount = 0;
                    // When dishes outnumber the slots, lblSl is shown and the loop is capped at
                    // the slot count; otherwise every dish is drawn.
                    if (METERIAL_HEIGHT_COUNT < dishes.orderDishesList.Count)
                    {
                        this.lblSl.Visibility = System.Windows.Visibility.Visible;
                        loopCount = METERIAL_HEIGHT_COUNT;
                    }
                    else
                    {
                        this.lblSl.Visibility = System.Windows.Visibility.Hidden;
                        loopCount = dishes.orderDishesList.Count;
                    }
                    for (int i = 0; i < loopCount; i++)
                    {
                        // With lblSl visible, the last slot stays empty; for 6 slots and 8 dishes
                        // the loop breaks at i = 5, so only dishes 1–5 are drawn. With 0 slots
                        // nothing is drawn and lblSl shows.
                        if (this.lblSl.Visibility == System.Windows.Visibility.Visible && (i + 1) >= loopCount)
                        {
                            break;
                        }
                        // One 22-high row is added per drawn dish, matching the height used to
                        // count slots.
                        RowDefinition row = new RowDefinition();
                        row.Height = new GridLength(22);
                        this.grd_dishes.RowDefinitions.Add(row);

                        this.lbl_dname = new Label();
                        this.lbl_dname.Content = dishes.orderDishesList[i].dishesname;
                        this.lbl_dname.FontSize = 16;
                        this.lbl_dname.Padding = new Thickness(0);
                        this.lbl_dname.HorizontalAlignment = HorizontalAlignment.Left;
                        this.grd_dishes.Children.Add(lbl_dname);
                        Grid.SetColumn(lbl_dname, 0);
                        Grid.SetRow(lbl_dname, i);

                        this.lbl_count = new Label();
                        this.lbl_count.Content = dishes.orderDishesList[i].count;
                        this.lbl_count.FontSize = 16;
                        this.lbl_count.Padding = new Thickness(0);
                        this.lbl_count.HorizontalAlignment = HorizontalAlignment.Right;
                        this.grd_dishes.Children.Add(lbl_count);
                        Grid.SetColumn(lbl_count, 1);
                        Grid.SetRow(lbl_count, i);
                    }
                }
            }));
        }

        /// 开台
        private void LblInTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Operation code 1 is sent for LblInTable.
            this.SelectChange(dishes, 1);
        }

        /// 清台
        private void LblCleanTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Operation code 2 is sent for LblCleanTable.
            this.SelectChange(dishes, 2);
        }

        /// 加菜
        private void LblAddDishes_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Operation code 3 is sent for LblAddDishes.
            this.SelectChange(dishes, 3);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops references to the named elements and the bill when the control unloads; any
            // exception is swallowed.
            try
            {
                this.bd_billInfo = null;
                this.bd_parent = null;
                this.dishes = null;
                this.grd_btn = null;
                this.grd_dishes = null;
                this.ImgDa = null;
                this.LblAddDishes = null;
                this.lblbill = null;
                this.LblCleanTable = null;
                this.lblconsume = null;
                this.LblInTable = null;
                this.lblmember = null;
                this.lbl_billno = null;
                this.lbl_consume = null;
                this.lbl_count = null;
                this.lbl_dname = null;
                this.lbl_member = null;
                this.lbl_tableNo = null;

                this.radSelect = null;
            }
            catch (Exception) { }
        }
    }
}
