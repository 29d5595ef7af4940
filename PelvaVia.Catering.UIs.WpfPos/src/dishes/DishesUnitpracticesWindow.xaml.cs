/*
 * Lets the user choose a dish's unit and cooking practice from two panels of radio buttons, then
 * reports the choice through static fields of getFormReturnsCls and closes with a DialogResult.
 * The unit panel appears only when the dish has more than one unit; the practice panel appears
 * when it has at least one practice. Each button holds its item's id in TabIndex and the item
 * itself in Tag. A click or Enter copies that item's fields into getFormReturnsCls, and the window
 * confirms itself as soon as every shown panel has a choice. A -1 in raddnTabIndex or
 * raddpTabIndex means no choice was made in that panel.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesUnitpracticesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesUnitpracticesWindow : Window
    {
        DishesClass dishesClass;
        /// <summary>
        /// Hold only the most recently built unit and practice buttons; the panels keep the full
        /// sets.
        /// </summary>
        RadioButton raddn;
        RadioButton raddp;
        public DishesUnitpracticesWindow(DishesClass dishesClass,int ChineseOrFastFood)
        {
            this.dishesClass = dishesClass;
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

            this.wPUnit.Children.Clear();
            this.wPpractice.Children.Clear();
            // Reset to -1 so a choice from an earlier dialog cannot count as made here; the other
            // getFormReturnsCls fields are not reset and may still hold older values.
            getFormReturnsCls.raddnTabIndex = -1;
            getFormReturnsCls.raddpTabIndex = -1;

            this.FormTitleName.Content = dishesClass.dishesName;
            // A single unit needs no choice, so its panel stays hidden and raddnTabIndex stays -1.
            if (dishesClass.dishesdns.Count > 1)
            {
                lblUnit.Visibility = Visibility.Visible;
                for (int i = 0; i < dishesClass.dishesdns.Count; i++)
                {
                    CaseRadio rsn = null; rsn = new CaseRadio();
                    // Mode 0 shows price and any other value shows pricea, both with two decimals,
                    // e.g. 12.5 becomes 12.50.
                    if (ChineseOrFastFood == 0)
                    {
                        rsn.LoadCase1(dishesClass.dishesdns[i].dnname, dishesClass.dishesdns[i].price.ToString("F2"), dishesClass.dishesdns[i].guqingflag);
                    }
                    else
                    {
                        rsn.LoadCase1(dishesClass.dishesdns[i].dnname, dishesClass.dishesdns[i].pricea.ToString("F2"), dishesClass.dishesdns[i].guqingflag);
                    }
                    raddn = new RadioButton();
                    raddn.Content = rsn;
                    // TabIndex also carries the unit id that raddn_Click reads back, so the tab
                    // order follows the ids.
                    raddn.TabIndex = dishesClass.dishesdns[i].dnid;
                    raddn.Tag = dishesClass.dishesdns[i];
                    raddn.Style = (Style)this.FindResource("RadioButton");

                    // Items whose guqingflag is -2 are still shown but get no handlers, so
                    // choosing them records nothing and never completes the dialog.
                    if (dishesClass.dishesdns[i].guqingflag != -2)
                    {
                        raddn.Click += new RoutedEventHandler(raddn_Click);
                        raddn.PreviewKeyDown += new KeyEventHandler(raddn_PreviewKeyDown);
                        raddn.GotFocus += new RoutedEventHandler(raddn_GotFocus);
                    }
                    else
                    {
                        raddn.Click -= new RoutedEventHandler(raddn_Click);
                        raddn.PreviewKeyDown -= new KeyEventHandler(raddn_PreviewKeyDown);
                        raddn.GotFocus -= new RoutedEventHandler(raddn_GotFocus);
                    }
                    this.wPUnit.Children.Add(raddn);
                }
            }
            if (dishesClass.dishesDps.Count >= 1)
            {
                lblpractice.Visibility = Visibility.Visible;
                for (int i = 0; i < dishesClass.dishesDps.Count; i++)
                {
                    CaseRadio rsp = null; rsp = new CaseRadio();
                    // Practice prices use plain ToString, unlike the two-decimal unit prices.
                    rsp.LoadCase1(dishesClass.dishesDps[i].practicename, dishesClass.dishesDps[i].price.ToString(), dishesClass.dishesDps[i].guqingflag);
                    raddp = new RadioButton();
                    raddp.Content = rsp;
                    raddp.TabIndex = dishesClass.dishesDps[i].practiceid;
                    raddp.Tag = dishesClass.dishesDps[i];
                    raddp.Style = (Style)this.FindResource("RadioButton");

                    if (dishesClass.dishesDps[i].guqingflag != -2)
                    {
                        raddp.Click += new RoutedEventHandler(raddp_Click);
                        raddp.GotFocus += new RoutedEventHandler(raddp_GotFocus);
                        raddp.PreviewKeyDown += new KeyEventHandler(raddp_PreviewKeyDown);
                    }
                    else
                    {
                        raddp.Click -= new RoutedEventHandler(raddp_Click);
                        raddp.GotFocus -= new RoutedEventHandler(raddp_GotFocus);
                        raddp.PreviewKeyDown -= new KeyEventHandler(raddp_PreviewKeyDown);
                    }
                    this.wPpractice.Children.Add(raddp);
                }
            }

            // With a full keyboard, focus starts on the first unit when units are shown. Otherwise
            // it goes to the first practice when there is exactly one unit. A dish with no units
            // gets no starting focus.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                if (dishesClass.dishesdns.Count > 1)
                {
                    RadioButton R = wPUnit.Children[0] as RadioButton;
                    if (R != null)
                    {
                        R.Focus();
                    }
                }
                else if (dishesClass.dishesdns.Count == 1 && dishesClass.dishesDps.Count >= 1)
                {
                    RadioButton R = wPpractice.Children[0] as RadioButton;
                    if (R != null)
                    {
                        R.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Enter checks the practice button and records it through raddp_Click, which may confirm
        /// the dialog.
        /// </summary>
        private void raddp_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton radd = sender as RadioButton;
            if (e.Key == Key.Return)
            {
                radd.IsChecked = true;
                raddp_Click(radd, null);
            }
        }

        /// <summary>
        /// Focusing a button also checks it, so tabbing moves the visible selection, but the choice
        /// is recorded only by a click or Enter.
        /// </summary>
        void raddp_GotFocus(object sender, RoutedEventArgs e)
        {
            RadioButton radd = sender as RadioButton;
            radd.Focus();
            radd.IsChecked = true;
        }

        void raddn_GotFocus(object sender, RoutedEventArgs e)
        {
            RadioButton radd = sender as RadioButton;
            radd.Focus();
            radd.IsChecked = true;
        }

        /// <summary>
        /// Enter records the unit, then moves focus to the first practice so keyboard users carry
        /// on there. If raddn_Click has already confirmed the dialog, the panels are cleared and
        /// the Children.Count test skips this step.
        /// </summary>
        void raddn_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton radd = sender as RadioButton;
            if (e.Key == Key.Return)
            {
                radd.IsChecked = true;
                raddn_Click(radd, null);
                if (dishesClass.dishesDps.Count >= 1 && wPpractice.Children.Count > 0)
                {
                    RadioButton R = wPpractice.Children[0] as RadioButton;
                    if (R != null)
                    {
                        R.IsChecked = true;
                        R.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the fields of the clicked unit's MenuDishesPrice into getFormReturnsCls, then
        /// decides whether the dialog is complete. When practices exist, it confirms only if a
        /// practice has already been picked; when there are none, the unit choice alone confirms.
        /// Example: with 2 units and 3 practices and the unit clicked first, raddpTabIndex is -1,
        /// so the window waits.
        /// </summary>
        private void raddn_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            if (rad != null)
            {
                getFormReturnsCls.raddnTabIndex = int.Parse(rad.TabIndex.ToString());
                getFormReturnsCls.raddnprice = (rad.Tag as MenuDishesPrice).price;
                getFormReturnsCls.raddnpricea = (rad.Tag as MenuDishesPrice).pricea;
                getFormReturnsCls.raddnmemberprice = (rad.Tag as MenuDishesPrice).memberprice;
                getFormReturnsCls.raddnname = (rad.Tag as MenuDishesPrice).dnname;
                getFormReturnsCls.raddnSpecialOffer = (rad.Tag as MenuDishesPrice).specialOffer;
                getFormReturnsCls.raddnOrderPrice = (rad.Tag as MenuDishesPrice).ordercommission;
                getFormReturnsCls.raddnDeliveryPrice = (rad.Tag as MenuDishesPrice).deliverycommission;
                getFormReturnsCls.raddnChefPrice = (rad.Tag as MenuDishesPrice).cookcommission;
                getFormReturnsCls.raddnlimitnum = (rad.Tag as MenuDishesPrice).limitnum;
                getFormReturnsCls.raddnradecost = (rad.Tag as MenuDishesPrice).radecost;
                getFormReturnsCls.raddnpacking = (rad.Tag as MenuDishesPrice).packing;
            }
            if (dishesClass.dishesDps.Count > 0 && getFormReturnsCls.raddpTabIndex != -1)
            {
                this.queding_Click(null, null);
            }
            else if (dishesClass.dishesDps.Count > 0 && getFormReturnsCls.raddpTabIndex == -1)
            {

            }
            else if (dishesClass.dishesdns.Count > 1 && getFormReturnsCls.raddnTabIndex != -1)
            {
                this.queding_Click(null, null);
            }
        }

        /// <summary>
        /// Records the clicked practice, then confirms unless a unit choice is still pending.
        /// Example: with 1 unit and 2 practices the units are hidden, dishesdns.Count &gt; 1 fails,
        /// and the third branch confirms at once. With 2 units and no unit picked yet, it waits.
        /// </summary>
        private void raddp_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rap = sender as RadioButton;
            if (rap != null)
            {
                getFormReturnsCls.raddpTabIndex = rap.TabIndex;
                getFormReturnsCls.raddptype = (rap.Tag as disheprice).practicetype;
                getFormReturnsCls.raddpprice = (rap.Tag as disheprice).price;
                getFormReturnsCls.raddpname = (rap.Tag as disheprice).practicename;
            }
            if (dishesClass.dishesdns.Count > 1 && getFormReturnsCls.raddnTabIndex != -1)
            {
                this.queding_Click(null, null);
            }
            else if (dishesClass.dishesdns.Count > 1 && getFormReturnsCls.raddnTabIndex == -1)
            {
            }
            else if (dishesClass.dishesDps.Count > 0 && getFormReturnsCls.raddpTabIndex != -1)
            {
                this.queding_Click(null, null);
            }
        }

        /// <summary>
        /// Cancelling resets both indexes to -1 so the caller sees no choice, and the dialog
        /// returns false.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            getFormReturnsCls.raddnTabIndex = -1;
            getFormReturnsCls.raddpTabIndex = -1;

            this.DialogResult = false;
            wPUnit.Children.Clear();
            wPpractice.Children.Clear();
            this.Close();
        }

        /// <summary>
        /// The click handlers also call this with null arguments once both choices are complete.
        /// Clearing the panels before closing leaves raddn_PreviewKeyDown no practice button to
        /// focus.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            wPUnit.Children.Clear();
            wPpractice.Children.Clear();
            this.Close();
        }

    }
}
