/*
 * Full-screen, dimmed, borderless dialog that reminds the user of a discount. It shows the price
 * and the discounted price with two decimals, plus a localized line built from content. The choice
 * comes back through Result and DialogResult. OK gives Result 1 and Cancel gives Result 2, both
 * with DialogResult true. The close image, or Escape in full keyboard mode, gives DialogResult
 * false and leaves Result untouched.
 */
using PelvaVia.Catering.Commons;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class DiscountRemindWindow:Window
    {
        #region 事件
        public DiscountRemindWindow(double price,string content, double discountPrice)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;

            // "f2" gives two decimal places, e.g. 12.5 shows as 12.50, using the current culture's
            // decimal mark.
            msg1.Text = price.ToString("f2");
            // FindResource throws ResourceNotFoundException when the key is missing.
            msg3.Text = string.Format(Application.Current.FindResource("discountRemind_4").ToString(),content);
            msg5.Text = discountPrice.ToString("f2");

            btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(BtnCancel_Click);
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);
            btnCancel.Focus();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            #region 因为触控的TouchPoint模式会触发两次,为了避免触发两次
            if (e != null)
            {
                e.Handled = true;
            }
            #endregion
            try
            {
                Result = 1;
                this.DialogResult = true;
                this.Close();
            }
            catch(Exception)
            {
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            #region 因为触控的TouchPoint模式会触发两次,为了避免触发两次
            if (e != null)
            {
                e.Handled = true;
            }
            #endregion
            try
            {
                // Cancel also sets DialogResult true, so callers tell OK from Cancel only by
                // Result, 1 versus 2.
                Result = 2;
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 1 after OK, 2 after Cancel; unchanged when the window closes through the close image or
        /// Escape.
        /// </summary>
        public int Result { get; set; }

        private void imgGx_MouseLeftButtonDown(object sender,RoutedEventArgs e)
        {
            #region 为了避免触发两次
            if(e!=null)
            {
                e.Handled = true;
            }
            #endregion
            this.DialogResult = false;
            this.Close();
        }

        private void Window_PreviewKeyDown(object sender,KeyEventArgs e)
        {
            try
            {
                if(Public.isFullKeyboard)
                {
                    if(e.Key==Key.Escape)
                    {
                        // Called with null arguments, which the null check in that handler allows.
                        imgGx_MouseLeftButtonDown(null,null);
                    }
                }
            }
            catch(Exception)
            {
            }
        }
        #endregion
    }
}
