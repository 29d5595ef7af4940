/*
 * Shows a full-screen translucent overlay where the user picks meal periods, payment types and a
 * minimum and maximum bill total to filter bills. The constructor stores the caller's previous
 * choices, and on Loaded InitData fetches the periods and payment methods from BasicDataService.
 * It builds one CheckBox per item, with an "All" box first, and re-checks the boxes named in the
 * comma-wrapped id strings. The Checked handlers keep "All" exclusive of the other boxes. Ok_Click
 * rebuilds the strings and the TotalPrice list, validates the prices and sets CloseType, so the
 * caller reads these properties after the window closes.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.BasicData;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.Commons;

namespace BackCheckout
{
    /// <summary>
    /// BillFilterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BillFilterWindow : Window
    {
        /// <summary>
        /// Set to "1" only when Ok_Click passes every check, and to "0" by Cha_Click; it stays null
        /// if the window is closed any other way.
        /// </summary>
        public string CloseType { get; set; }
        /// <summary>
        /// Selected period ids wrapped in commas, such as ",2,3,"; ",0," means All. On load, an
        /// empty string is also treated as All.
        /// </summary>
        public string MealPeriod { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// Holds [minimum, maximum] as strings, where "0","0" means no price filter. Ok_Click
        /// writes into this same list object, so a caller holding the list it passed in sees the
        /// new values.
        /// </summary>
        public List<string> TotalPrice { get; set; }
        /// <summary>
        /// The height argument sizes only the inner border. The window itself covers the primary
        /// screen, and the border is 40% of the screen width.
        /// </summary>
        public BillFilterWindow(double height, string mealPeriod, string paymentType, List<string> totalPrice)
        {
            this.MealPeriod = mealPeriod;
            this.PaymentType = paymentType;
            this.TotalPrice = totalPrice;

            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.ShowInTaskbar = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            // AllowsTransparency on the next line can only be set when WindowStyle is None, so
            // this order matters.
            this.WindowStyle = WindowStyle.None;//设置窗口无边框(菜单)  
            this.AllowsTransparency = true;
            // The 0.2 opacity on the black brush dims what lies behind the dialog.
            this.Background.Opacity = 0.2; //设置窗口的不透明度
            this.WindowState = WindowState.Maximized;

            this.border.Width = SystemParameters.PrimaryScreenWidth * 0.4;
            this.border.Height = height;
            // InitData is deferred to Loaded because it reads sv.ActualWidth, which is still 0
            // before the first layout pass.
            this.Loaded += (s, e) =>
            {
                InitData();
            };
        }
        #region 初始化
        private void InitData()
        {
            //账单查询条件初始化
            try
            {
                this.paymentType.Width = this.sv.ActualWidth;
                // The first record carries five fixed id/name pairs, which are flattened into five
                // list items. Empty slots are not filtered out.
                var getPeriodTimeResult = new BasicDataService().GetPeriodTime(true);
                if (getPeriodTimeResult != null && getPeriodTimeResult.code == "0" && getPeriodTimeResult.list != null && getPeriodTimeResult.list.Count > 0)
                {
                    List<PeriodTimeListItem> periodList = new List<PeriodTimeListItem>();
                    var item = getPeriodTimeResult.list[0];
                    periodList.Add(new PeriodTimeListItem
                    {
                        ptid = item.ptid,
                        ptname = item.ptname
                    });
                    periodList.Add(new PeriodTimeListItem
                    {
                        ptid = item.ptid2,
                        ptname = item.ptname2
                    });
                    periodList.Add(new PeriodTimeListItem
                    {
                        ptid = item.ptid3,
                        ptname = item.ptname3
                    });
                    periodList.Add(new PeriodTimeListItem
                    {
                        ptid = item.ptid4,
                        ptname = item.ptname4
                    });
                    periodList.Add(new PeriodTimeListItem
                    {
                        ptid = item.ptid5,
                        ptname = item.ptname5
                    });
                    // "All" goes in at index 0 with id 0. Both Checked handlers rely on
                    // Children[0] being this box.
                    periodList.Insert(0, new PeriodTimeListItem
                    {
                        ptid = 0,
                        ptname = Application.Current.TryFindResource("str_All").ToString()
                    });
                    foreach (var periodItem in periodList)
                    {
                        CheckBox cb = new CheckBox();
                        cb.Content = periodItem.ptname;
                        // The id is kept as a string in Tag, so it can be matched against the
                        // split tokens here and joined back together in Ok_Click.
                        cb.Tag = periodItem.ptid.ToString();
                        cb.Uid = "0";
                        cb.Style = (Style)this.FindResource("cb_styleReport");
                        cb.Checked += mealPeriod_checked;
                        cb.TouchDown += Cb_TouchDown;
                        this.mealPeriod.Children.Add(cb);
                    }
                    // For any other value, the string is split: ",2,3," gives "", "2", "3", "".
                    // Empty tokens are skipped, and each box whose Tag matches a token is checked.
                    // Checking a box fires mealPeriod_checked, which unchecks All.
                    if (this.MealPeriod == "" || this.MealPeriod == ",0,")
                    {
                        (this.mealPeriod.Children[0] as CheckBox).IsChecked = true;
                    }
                    else
                    {
                        var s = MealPeriod.Split(',');
                        foreach (CheckBox item2 in mealPeriod.Children)
                        {
                            foreach (var item3 in s)
                            {
                                if (item3 == "")
                                    continue;
                                if (item2.Tag.ToString() == item3)
                                {
                                    item2.IsChecked = true;
                                }
                            }
                        }
                    }
                }

                // Unlike the meal periods, the "All" entry is inserted even when the payment call
                // fails, so this panel always holds at least that box.
                List<payment> ls = new List<payment>();
                var payTypeResult = new BasicDataService().GetPayment(new getPaymentRequest() { type = "1" }, true, false);
                if (payTypeResult != null && payTypeResult.code == "0" && payTypeResult.list != null && payTypeResult.list.Count > 0)
                {
                    foreach (var item in payTypeResult.list)
                    {
                        ls.Add(item);
                    }
                }
                ls.Insert(0, new payment
                {
                    pmid = 0,
                    pmname = Application.Current.TryFindResource("str_All").ToString()
                });
                foreach (var item in ls)
                {
                    CheckBox cb = new CheckBox();
                    cb.Content = item.pmname;
                    cb.Tag = item.pmid.ToString();
                    cb.Uid = "0";
                    cb.Style = (Style)this.FindResource("cb_styleReport");
                    cb.Checked += new RoutedEventHandler(paymentType_checked);
                    cb.TouchDown += new EventHandler<TouchEventArgs>(paymentType_TouchDown1);
                    this.paymentType.Children.Add(cb);
                }
                // This restores the earlier payment selection the same way as the meal periods,
                // with ",0," or "" selecting All.
                if (this.PaymentType == "" || this.PaymentType == ",0,")
                {
                    (this.paymentType.Children[0] as CheckBox).IsChecked = true;
                }
                else
                {
                    var s = PaymentType.Split(',');
                    foreach (CheckBox item2 in paymentType.Children)
                    {
                        foreach (var item3 in s)
                        {
                            if (item3 == "")
                                continue;
                            if (item2.Tag.ToString() == item3)
                            {
                                item2.IsChecked = true;
                            }
                        }
                    }
                }

                // When the stored range is "0","0" (no filter), both text boxes are shown blank
                // instead of showing zeros.
                if (this.TotalPrice.Count > 0)
                {
                    if (this.TotalPrice[0] == this.TotalPrice[1] && this.TotalPrice[0] == "0")
                    {
                        this.p1.Text = this.p2.Text = "";
                    }
                    else
                    {
                        this.p1.Text = this.TotalPrice[0].ToString();
                        this.p2.Text = this.TotalPrice[1].ToString();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The handler toggles the tapped payment box itself and marks the touch as handled.
        /// </summary>
        private void paymentType_TouchDown1(object sender, TouchEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                if (cb.IsChecked.Value) { cb.IsChecked = false; }
                else cb.IsChecked = true;
            }
        }
        /// <summary>
        /// The meal-period boxes get the same manual toggle on touch as the payment boxes.
        /// </summary>
        private void Cb_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                if (cb.IsChecked.Value) { cb.IsChecked = false; }
                else cb.IsChecked = true;
            }
        }
        #endregion
        #region 确定/取消
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                // Checked box ids are appended in panel order, each followed by a comma, and then
                // a leading comma is added. All alone gives ",0,", periods 2 and 3 give ",2,3,",
                // and nothing checked gives ",".
                this.MealPeriod = "";
                foreach (var item in this.mealPeriod.Children)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.IsChecked.Value)
                    {
                        this.MealPeriod += (cb.Tag.ToString() + ",");
                    }
                }
                this.MealPeriod = "," + this.MealPeriod;
                this.PaymentType = "";
                foreach (var item in this.paymentType.Children)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.IsChecked.Value)
                    {
                        this.PaymentType += (cb.Tag.ToString() + ",");
                    }
                }
                this.PaymentType = "," + this.PaymentType;
                // A non-empty minimum must pass Patterns.IsFloat and be at least 0. Otherwise a
                // reminder is shown, focus moves to p1 and the window stays open, although
                // MealPeriod and PaymentType have already been rewritten. A blank field stores "",
                // and the list is appended to if it is still empty.
                if (this.p1.Text.Trim() != "") { if (!Patterns.IsFloat(this.p1.Text.Trim()) || Double.Parse(this.p1.Text.Trim()) < 0) { new SimpleReminder(Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString(), 3).ShowDialog(); p1.Focus(); p1.ScrollToEnd(); return; } if (this.TotalPrice.Count > 0) { this.TotalPrice[0] = this.p1.Text.Trim(); } else { this.TotalPrice.Add(this.p1.Text.Trim()); } } else if (this.TotalPrice.Count > 0) { this.TotalPrice[0] = ""; } else { this.TotalPrice.Add(""); }
                // The maximum at index 1 is handled the same way, appending when the list has
                // fewer than two entries.
                if (this.p2.Text.Trim() != "") { if (!Patterns.IsFloat(this.p2.Text.Trim()) || Double.Parse(this.p2.Text.Trim()) < 0) { new SimpleReminder(Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString(), 3).ShowDialog(); p2.Focus(); p2.ScrollToEnd(); return; } if (this.TotalPrice.Count > 1) { this.TotalPrice[1] = this.p2.Text.Trim(); } else { this.TotalPrice.Add(this.p2.Text.Trim()); } } else if (this.TotalPrice.Count > 1) { this.TotalPrice[1] = ""; } else { this.TotalPrice.Add(""); }

                // Both fields blank means no filter ("0","0"). If only one is blank it copies the
                // other, so a minimum of "50" with a blank maximum becomes 50–50, an exact total.
                // A minimum above the maximum, such as 80 and 50, is rejected.
                if (string.IsNullOrEmpty(this.TotalPrice[0]) && string.IsNullOrEmpty(this.TotalPrice[1]))
                {
                    this.TotalPrice[0] = "0";
                    this.TotalPrice[1] = "0";
                }
                else
                {
                    if (this.TotalPrice[0] == "")
                        this.TotalPrice[0] = this.TotalPrice[1];
                    if (this.TotalPrice[1] == "")
                        this.TotalPrice[1] = this.TotalPrice[0];
                    if (Double.Parse(this.TotalPrice[0]) > Double.Parse(this.TotalPrice[1]))
                    { new SimpleReminder(Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), 3).ShowDialog(); p2.Focus(); p2.ScrollToEnd(); return; }
                }
                // CloseType is set only after every check has passed. The caller should test it
                // before trusting the properties.
                this.CloseType = "1";
                this.Close();
            }
            catch { }
        }
        private void Cha_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // Cancel marks the result "0". The properties keep whatever they held, which
                // includes anything an earlier Ok attempt rewrote before it failed validation.
                this.CloseType = "0";
                this.Close();
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Checking a specific payment type unchecks All, and checking All unchecks every other
        /// box. Unchecking runs no handler, so all boxes can end up unchecked, which Ok_Click turns
        /// into ",".
        /// </summary>
        private void paymentType_checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (((CheckBox)sender).Tag.ToString() != "0")
            {
                (this.paymentType.Children[0] as CheckBox).IsChecked = false;
            }
            if (((CheckBox)sender).Tag.ToString() == "0")
            {
                for (int i = 1; i < this.paymentType.Children.Count; i++)
                {
                    (this.paymentType.Children[i] as CheckBox).IsChecked = false;
                }
            }
        }

        /// <summary>
        /// This applies the same rule to meal periods: All and the specific periods exclude each
        /// other whenever a box becomes checked.
        /// </summary>
        private void mealPeriod_checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (((CheckBox)sender).Tag.ToString() != "0")
            {
                (this.mealPeriod.Children[0] as CheckBox).IsChecked = false;
            }
            if (((CheckBox)sender).Tag.ToString() == "0")
            {
                for (int i = 1; i < this.mealPeriod.Children.Count; i++)
                {
                    (this.mealPeriod.Children[i] as CheckBox).IsChecked = false;
                }
            }
        }
    }
}
