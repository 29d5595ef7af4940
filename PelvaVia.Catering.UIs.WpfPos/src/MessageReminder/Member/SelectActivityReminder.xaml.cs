/*
 * Yes/no prompt naming an activity, answered through DialogResult: OK sets it true and cancel sets
 * it false, and each then closes the window. Each button is wired in code to both Click and
 * TouchDown, so mouse and touch input reach the same handler.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Member
{
    /// <summary>
    /// SelectActivityReminder.xaml 的交互逻辑
    /// </summary>
    public partial class SelectActivityReminder : Window
    {
        public SelectActivityReminder(string acName)
        {
            InitializeComponent();
            //不可改变窗口大小
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            // Dims only the grid's own background to 70%, which requires the markup to give
            // grdMain a Background brush; otherwise this line throws.
            this.grdMain.Background.Opacity = 0.7;

            this.btnCancel.Click += new RoutedEventHandler(this.btnCancel_Click);
            // TouchEventArgs derives from RoutedEventArgs, so the RoutedEventArgs handler also
            // fits EventHandler<TouchEventArgs>.
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(this.btnCancel_Click);
            this.btnOk.Click += new RoutedEventHandler(this.BtnOk_Click);
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.BtnOk_Click);

            // acName fills the {0} placeholder of the resource's format pattern, if the pattern
            // has one.
            this.msg.Text = string.Format(Application.Current.FindResource("m_202205171755").ToString(), acName);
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
