/*
 * Yes/no prompt with fixed content, answered through DialogResult: OK sets it true and cancel sets
 * it false, and each then closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Member
{
    /// <summary>
    /// UseCouponReminderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UseCouponReminderWindow : Window
    {
        public UseCouponReminderWindow()
        {
            InitializeComponent();
            //不可改变窗口大小
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            // Requires grdMain to carry a Background brush in the markup; only that grid is dimmed
            // to 70%, not the window itself.
            this.grdMain.Background.Opacity = 0.7;

            this.btnCancel.Click += new RoutedEventHandler(this.btnCancel_Click);
            // Touch and mouse both reach the same handlers, because TouchEventArgs is a
            // RoutedEventArgs and one method serves both event types.
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(this.btnCancel_Click);
            this.btnOk.Click += new RoutedEventHandler(this.BtnOk_Click);
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.BtnOk_Click);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = false;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = true;
            this.Close();
        }

    }
}
