/*
 * Shows one table's bill as a selectable card. The constructor that takes a Dishess fills in the
 * table number, bill number, member, amount and up to ten dish rows. It also hooks the inner radio
 * button, so checking it highlights the border and raises SelectChange with that Dishess, while
 * unchecking restores the plain border. Mouse presses only check the card, while touch presses
 * toggle it. is_checked follows keyboard focus rather than the radio state, and on unload the
 * named elements and the bill are dropped.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// RangeTableControls.xaml 的交互逻辑
    /// </summary>
    public partial class RangeTableControls : UserControl
    {
        /// <summary>
        /// Handler signature for SelectChange; it receives the bill this card was built with.
        /// </summary>
        public delegate void Selected(Dishess dishe);
        public event Selected SelectChange;

        /// <summary>
        /// Stays null when the parameterless constructor is used, and in that case no radio
        /// handlers are attached either.
        /// </summary>
        private Dishess dishes = null;
        /// <summary>
        /// Set true when the control gets focus and false when it loses it; nothing in this class
        /// ties it to the radio button's checked state.
        /// </summary>
        public bool is_checked { get; set; }
        /// <summary>
        /// Public alias of rad_checke, assigned only by the data constructor, so outside code can
        /// set or read the card's selection.
        /// </summary>
        public RadioButton radSelect;

        /// <summary>
        /// Only the most recently created name label is kept here; earlier rows remain only as
        /// children of grd_dishes.
        /// </summary>
        private Label lbl_dname;
        private Label lbl_count;

        public RangeTableControls()
        {
            this.InitializeComponent();
        }

        public RangeTableControls(Dishess dishes)
        {
            this.InitializeComponent();
            this.dishes = dishes;

            radSelect = this.rad_checke;
            // Checked and Unchecked drive the border styling, and Checked also raises the
            // selection event.
            radSelect.Checked += RadioButton_Checked;
            radSelect.Unchecked += RadioButton_Unchecked;
            //触摸按钮
            this.rad_checke.TouchDown += Rad_checke_TouchDown;
            //初始窗口信息
            LoadInfo(dishes);
        }

        private void LoadInfo(Dishess dishes)
        {
            // The prefix comes from the application resource "str_Tablenumber"; TryFindResource
            // returns null when it is missing, so the resource must exist or ToString throws.
            this.lbl_tableNo.Content =  System.Windows.Application.Current.TryFindResource("str_Tablenumber").ToString() + dishes.tableno;
            // The first four characters of billno are cut off for display, so billno needs at
            // least four characters or Remove throws ArgumentOutOfRangeException.
            this.lbl_billno.Content = dishes.billno.Remove(0, 4);
            this.lbl_member.Content = dishes.member;
            // "f2" gives two decimals, e.g. 38.5 shows as 38.50.
            this.lbl_consume.Content = dishes.consume.ToString("f2");
            if (dishes.orderDishesList.Count > 0)
            {
                // Each dish gets a name label in column 0 and a count label in column 1, both on
                // row i.
                for (int i = 0; i < dishes.orderDishesList.Count; i++)
                {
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
                    // The tenth row (i == 9) is overwritten with "......" and an empty count, and
                    // the loop stops; with 12 dishes, rows 0–8 show dishes 1–9 and row 9 shows the
                    // ellipsis. With exactly ten dishes the tenth is replaced as well.
                    if (i == 9)
                    {
                        this.lbl_dname.Content = "......";
                        this.lbl_count.Content = "";
                        break;
                    }
                }
            }
        }

        private void RadioButton_Checked(Object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops Checked from routing further up to parent elements.
            if (e != null) { e.Handled = true; }
            // Selected look is a 2-pixel colored border; RadioButton_Unchecked restores a 1-pixel
            // one.
            this.bd_parent.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1FAE92"));
            bd_parent.BorderThickness = new Thickness(2, 2, 2, 2);
            // Raised on each transition to checked, passing the bill stored by the constructor.
            this.SelectChange(dishes);
        }

        private void RadioButton_Unchecked(Object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            this.bd_parent.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CFCFCF"));
            bd_parent.BorderThickness = new Thickness(1);
        }

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            this.is_checked = true;
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            this.is_checked = false;
        }

        private void UserControl_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // A press anywhere in the control, caught in the tunnelling preview phase, checks the
            // radio button; on an already checked card this changes nothing and raises no event.
            this.rad_checke.IsChecked = true;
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
                this.grd_dishes = null;
                this.lblbill = null;
                this.lblconsume = null;
                this.lblmember = null;
                this.lbl_billno = null;
                this.lbl_consume = null;
                this.lbl_count = null;
                this.lbl_dname = null;
                this.lbl_member = null;
                this.lbl_tableNo = null;

                this.radSelect = null;
                this.rad_checke = null;
            }
            catch (Exception) { }
        }
        //触摸按钮
        private void Rad_checke_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                RadioButton RadSender = sender as RadioButton;
                if (RadSender != null)
                {
                    // Touch toggles the state, unlike the mouse path, which only checks; if
                    // IsChecked were null, .Value would throw and the catch below absorbs it.
                    if (RadSender.IsChecked.Value)
                    {
                        RadSender.IsChecked = false;
                    }
                    else
                    {
                        RadSender.IsChecked = true;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
