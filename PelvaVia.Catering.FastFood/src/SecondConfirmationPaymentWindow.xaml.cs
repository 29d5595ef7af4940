/*
 * Shows a modal confirmation that lists each payment with a positive amount, then reports the
 * cashier's choice through DialogResult. The constructor fills the WPMsgValue panel with one
 * two-coloured text line per payment. The OK and cancel handlers set DialogResult to true or
 * false, so the caller opens the window with ShowDialog and reads that result. On unload the main
 * grid's children are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// SecondConfirmationPaymentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SecondConfirmationPaymentWindow : Window
    {
        public SecondConfirmationPaymentWindow(List<PaymentListItem> PaymentList)
        {
            this.InitializeComponent();
            // Builds the lines synchronously through the button's dispatcher, which is the UI
            // thread that owns these controls.
            btn_ok.Dispatcher.Invoke(new Action(
               () =>
               {
                   TextBlock textBlock1;
                   foreach (var item in PaymentList)
                   {
                       // Entries with a zero or negative price are skipped, so a list with no
                       // positive price leaves the panel empty.
                       if (item.price > 0)
                       {
                           //得到的支付方式名称和实际支付的价格
                           textBlock1 = new TextBlock();
                           textBlock1.Inlines.Add(new Run(bSubstringClass.bSubstring(item.pmname, 0, 12) + "：") { Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")) });
                           // The amount has two decimals, so 12.5 shows as 12.50, in red after the
                           // grey method name.
                           textBlock1.Inlines.Add(new Run(item.price.ToString("F2")) { Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f71e1e")) });
                           // With more than one positive payment, each line gets a fixed width of
                           // 220; a single payment keeps its natural width.
                           if (PaymentList.Where(o => o.price > 0).ToList().Count() > 1)
                           {
                               textBlock1.Width = 220;
                           }
                           textBlock1.Margin = new Thickness(0, 0, 0, 5);
                           textBlock1.FontSize = 20;
                           WPMsgValue.Children.Add(textBlock1);
                       }
                   }
                   textBlock1 = null;
               }));
        }
        /// <summary>
        /// 点击确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
          
            // Setting DialogResult only works on a window opened with ShowDialog; WPF throws
            // otherwise.
            DialogResult = true;
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
       
            DialogResult = false;
            Close();
        }

        private void SecondConfirmationPaymentWindowName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdMain.Children.Clear();
            }
            catch (Exception)
            { }
        }


    }
}
