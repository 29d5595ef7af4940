/*
 * A modal dialog that shows one dish's name and reports the user's choice through DialogResult:
 * the close image returns false and the button returns true. Setting DialogResult works only when
 * the window was opened with ShowDialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// GuQingRelieveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuQingRelieveWindow : Window
    {
        public GuQingRelieveWindow(string DishesName)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Stretches the window to the primary screen's width; with resizing turned off, the
            // user cannot change it.
            this.Width = SystemParameters.PrimaryScreenWidth;
            lblTital.Content = DishesName;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the named control references once the window unloads, and the empty catch
                // swallows any exception.
                lblTital = null; ;
                ImgJieGuQingClose = null;
                imgTanhao = null;
                lblmsg = null;
                btnQuXiaoGuQing = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 解沽清按钮
        /// </summary>
        private void ImgJieGuQingClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marks the event as handled so it stops routing to parent elements.
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 是不是取消解估计菜
        /// 如果取消直接关闭窗体
        /// </summary>
        private void btnQuXiaoGuQing_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = true;
            Close();
        }
    }
}
