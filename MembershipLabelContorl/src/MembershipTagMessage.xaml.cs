/*
 * Asks the user to confirm deleting labels in a modal window: the constructor sets the message
 * text and wires both buttons, and each button reports its choice through DialogResult and closes
 * the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace MembershipLabelContorl
{
    /// <summary>
    /// MembershipTagMessage.xaml 的交互逻辑
    /// </summary>
    public partial class MembershipTagMessage : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MembershipTagMessage()
        {
            InitializeComponent();

            // Makes the main grid's background brush 70% opaque, so the grid needs a non-null
            // Background brush here.
            grdMain.Background.Opacity = 0.7;
            // Message text comes from an application resource key.
            TxBMsg.Text = Application.Current.TryFindResource("str_AreYouSureYouWantToDeleteTheseLabels").ToString();

            //事件
            btnOk.Click+=new RoutedEventHandler(BtnOk_Click);
             #region 触摸事件
            // TouchEventArgs derives from RoutedEventArgs, so one handler serves both mouse clicks
            // and touch.
            btnOk.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(BtnOk_Click);
            #endregion
            btnError.Click += new RoutedEventHandler(BtnError_Click);
            #region 触摸事件
            btnError.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(BtnError_Click);
            #endregion
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnError_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marks the routed event handled so it stops bubbling to parent elements.
                e.Handled = true;
            }
            // Setting DialogResult works only when the window was opened with ShowDialog, whose
            // return value it becomes.
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// 操作：确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// 窗口关闭时，清空本类中占用的所有的资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references to the named elements once the window has unloaded.
                TxBMsg = null;
                btnError = null;
                btnOk = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
