/*
 * Lets the user split an invoice amount into as many as ten parts before confirming. The
 * constructor puts the full amount into both boxes, dkpe and kpje, and keeps it in lastMoney as
 * the amount not yet assigned. The keypad edits kpje, and the split label handler moves kpje's
 * value out of lastMoney into the public list, which ConstructData redraws as numbered rows, each
 * with a delete image. Deleting a row adds its amount back to lastMoney. OK starts out disabled
 * unless the amount is zero, and ConstructData enables it only once lastMoney reaches zero, so the
 * caller reads list after a true DialogResult.
 */
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;

namespace PelvaVia.Catering.UIs.WpfPos.Operate
{
    /// <summary>
    /// 发票拆分
    /// </summary>
    public partial class SplitInvoiceWindow : Window
    {
        /// <summary>
        /// Amount still to be split; after each split or delete it is rounded to two decimals.
        /// </summary>
        private double lastMoney = 0;

        /// <summary>
        /// Split amounts in entry order; row i of the on-screen list shows list[i - 1].
        /// </summary>
        public List<double> list = new List<double>();

        /// <summary>
        /// OkAndCancel gives each button half the row; OK collapses the cancel column and clears
        /// IsCancel so Esc no longer closes the window; other values keep the XAML layout.
        /// </summary>
        public SplitInvoiceWindow(double money, MsgBoxButton msgboxButton)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Fills the screen with a 70% opaque black overlay behind the dialog content.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            this.ShowInTaskbar = false;
            if (msgboxButton == MsgBoxButton.OkAndCancel)
            {
                this.btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(50, GridUnitType.Star);
            }
            else if (msgboxButton == MsgBoxButton.OK)
            {
                this.btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                this.btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                this.btnCancel.IsCancel = false;
            }
            this.btnCancel.Click += btnCancel_Click;
            this.btnCancel.TouchDown += btnCancel_Click;
            this.btnOk.Click += btnOk_Click;
            this.btnOk.TouchDown += btnOk_Click;
            // The default ToString format is used, so an amount of 12.5 shows as "12.5".
            this.dkpe.Text = money.ToString();
            this.kpje.Text = money.ToString();
            this.lastMoney = money;
            // A nonzero amount disables OK until the whole amount has been split.
            if (lastMoney != 0)
            {
                this.btnOkBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                this.btnOk.Style = (Style)FindResource("BtnForCancel_2");
                this.btnOk.IsEnabled = false;
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 小键盘数字的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalcltForCharge_NumClick(object sender, WpfControls.CalculatorArgs e)
        {
            try
            {
                if (this.kpje != null)
                {
                    // Once nothing is left to split, keypad input is ignored.
                    if (this.lastMoney == 0)
                    {
                        return;
                    }
                    string num1 = e.Num;
                    // An empty Num returns before the switch, so even Delete needs the keypad to
                    // supply some Num text.
                    if (string.IsNullOrEmpty(num1))
                    {
                        return;
                    }
                    switch (e.KeyType)
                    {
                        // Clear-all is ignored here.
                        case WpfControls.CalculatorKeyType.DeleteAll://CE
                            break;
                        case WpfControls.CalculatorKeyType.Num:
                        case WpfControls.CalculatorKeyType.Point:
                            if (this.kpje.Text.Length > 0)
                            {
                                // If the box still shows the remainder and a digit is pressed, the
                                // digit replaces it; for example, with 30 remaining, pressing 5
                                // gives "5" instead of "305". A point keeps the text, giving
                                // "30.".
                                if (double.Parse(kpje.Text).ToString("f2") == lastMoney.ToString("f2")
                                    && lastMoney != 0 && e.KeyType == WpfControls.CalculatorKeyType.Num)//如果拆分了1次或者1次以上 ，自动清除，继续输入
                                {
                                    kpje.Text = num1;
                                    break;
                                }
                            }
                            // Rejects a point as the first character and a second point.
                            if (this.kpje.Text.Length == 0 || this.kpje.Text.IndexOf('.') > -1)
                            {
                                if (this.kpje.Text.Length == 0 && e.KeyType == WpfControls.CalculatorKeyType.Point)
                                {
                                    break;
                                }
                                else if (this.kpje.Text.IndexOf('.') > -1 && e.KeyType == WpfControls.CalculatorKeyType.Point)
                                {
                                    break;
                                }
                            }
                            if (kpje.Text.Length > 0 && e.KeyType == WpfControls.CalculatorKeyType.Num)
                            {
                                int kpxIndex = kpje.Text.IndexOf('.');
                                // Allows at most two decimals: for "12.34" the point is at index 2
                                // and the length is 5, so 5 - 2 = 3 and further digits are
                                // refused.
                                if (kpxIndex > 0 && kpje.Text.Length - kpxIndex == 3)
                                {
                                    break;
                                }
                            }

                            this.kpje.Text += num1;
                            break;
                        case WpfControls.CalculatorKeyType.Delete:
                            if (this.kpje.Text.Length > 0)
                            {
                                // Delete removes the last character, one at a time.
                                this.kpje.Text = this.kpje.Text.Substring(0, this.kpje.Text.Length - 1);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SplitInvoiceWindow(发票拆分页面)，", "CalcltForCharge_NumClick(键盘点击出错):" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // A reminder is shown and no part is added once ten parts exist.
                if (list != null && list.Count == 10)
                {
                    SimpleReminder sr = new SimpleReminder(Application.Current.FindResource("m_202108301117").ToString(), 3);
                    sr.ShowDialog();
                    return;
                }
                if (kpje.Text != "")
                {
                    // A trailing point is dropped, so "12." is split as 12.
                    if (kpje.Text.Substring(kpje.Text.Length - 1) == ".")
                        kpje.Text = kpje.Text.Substring(0, kpje.Text.Length - 1);

                    double current = Math.Round(Convert.ToDouble(kpje.Text), 2);
                    // A zero amount adds no part, but the list is still redrawn.
                    if (current > 0)
                    {
                        // An entry at or above the remainder takes exactly the remainder; with 30
                        // left, entering 50 adds 30 and zeros both boxes. Entering 12.5 instead
                        // adds 12.5 and leaves 17.5, which the next digit replaces.
                        if (current >= lastMoney)
                        {
                            list.Add(lastMoney);
                            lastMoney = 0;
                            kpje.Text = "0";
                            dkpe.Text = "0";
                        }
                        else
                        {
                            list.Add(current);
                            lastMoney = Math.Round(lastMoney - current, 2);
                            kpje.Text = lastMoney.ToString();
                            dkpe.Text = lastMoney.ToString();
                        }
                    }
                    this.ConstructData();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SplitInvoiceWindow(发票拆分页面)，", "Label_MouseLeftButtonDown(拆分发票按钮点击出错):" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 构造发票列表
        /// </summary>
        private void ConstructData()
        {
            try
            {
                // Rebuilt from scratch each time, so row numbers and delete Tags run from 1 to
                // Count and stay aligned with list after a removal.
                this.splist.Children.Clear();
                for (int i = 1; i <= this.list.Count; i++)
                {
                    //最外层
                    StackPanel sp = new StackPanel();
                    sp.Height = 30;
                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Left;
                    sp.VerticalAlignment = VerticalAlignment.Top;
                    //发票名称
                    TextBlock tb = new TextBlock();
                    tb.VerticalAlignment = VerticalAlignment.Bottom;
                    tb.FontSize = 18;
                    tb.Text = Application.Current.FindResource("m_202108271755").ToString() + i + ": " + list[i - 1];
                    tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                    //删除按钮
                    Image dele = new Image();
                    dele.Margin = new Thickness(5, 0, 0, 0);
                    dele.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/关闭.png", UriKind.Relative));
                    dele.Height = 40;
                    dele.Width = 40;
                    dele.MouseLeftButtonDown += new MouseButtonEventHandler(img_Click);
                    dele.TouchDown += new EventHandler<TouchEventArgs>(img_Click);
                    // The 1-based row number lets img_Click find list[Tag - 1].
                    dele.Tag = i;
                    //将tb和img添加进sp中
                    sp.Children.Add(tb);
                    sp.Children.Add(dele);
                    //将sp添加进splist中
                    this.splist.Children.Add(sp);
                }
                // Both split branches round to two decimals, and a full split sets exactly 0, so
                // this equality check is what enables OK.
                if (lastMoney == 0)
                {
                    this.btnOkBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                    this.btnOk.Style = (Style)FindResource("BtnForOK");
                    this.btnOk.IsEnabled = true;
                }
                else
                {
                    this.btnOkBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                    this.btnOk.Style = (Style)FindResource("BtnForCancel_2");
                    this.btnOk.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SplitInvoiceWindow(发票拆分页面)，", "ConstructData(构造拆分发票列表出错):" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 图片关闭按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The delete image's Tag gives back the list index; that amount is returned to the
                // remainder, and the list is redrawn and renumbered.
                int rowIndex = int.Parse(((Image)sender).Tag.ToString()) - 1;
                double current = list[rowIndex];
                list.RemoveAt(rowIndex);

                lastMoney = Math.Round(lastMoney + current, 2);
                kpje.Text = lastMoney.ToString();
                dkpe.Text = lastMoney.ToString();
                this.ConstructData();
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SplitInvoiceWindow(发票拆分页面)，", "Label_MouseLeftButtonDown(拆分发票按钮点击出错):" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
