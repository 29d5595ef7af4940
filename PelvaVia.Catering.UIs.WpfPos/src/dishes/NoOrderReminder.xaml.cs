/*
 * Shows a reminder window with four ways out and reports the user's choice to its owner through
 * OnSuccessed as an integer code: 0 for the close image, 1 for re-opening an already placed order,
 * 2 for voiding the items and 3 for saving. Each handler marks the routed event handled, raises
 * OnSuccessed first and only then closes the window, so the subscriber runs while the window still
 * exists.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// NoOrderReminder.xaml 的交互逻辑
    /// </summary>
    public partial class NoOrderReminder : Window
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public NoOrderReminder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 回调委托
        /// </summary>
        /// <param name="type">0 关闭 1 已下单 2 商品作废 3 暂存</param>
        public delegate void OnSuccessHandler(int type);

        /// <summary>
        /// 事件
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// 窗体卸载
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">路由</param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The grid is emptied to detach its child elements before the named element fields
                // are set to null, and any exception during this teardown is swallowed so it does
                // not leave the Unloaded handler.
                this.grdMain.Children.Clear();
                this.grdMain = null;
                this.lblTitle = null;
                this.lbl1 = null;
                this.txb1 = null;
                this.img1 = null;
                this.spMsg = null;
                this.btnPlaceOrder = null;
                this.btnClear = null;
                this.btnSave = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it from bubbling to parent elements once the
                // window begins closing.
                e.Handled = true;
            }

            this.OnSuccessed(0);
            this.Close();
        }

        /// <summary>
        /// 暂存
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Code 3 follows the same order as the other buttons: notify the subscriber, then
            // close.
            this.OnSuccessed(3);
            this.Close();
        }

        /// <summary>
        /// 商品作废
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            this.OnSuccessed(2);
            this.Close();
        }

        /// <summary>
        /// 已下单重新开单
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void btnPlaceOrder_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            this.OnSuccessed(1);
            this.Close();
        }
    }
}
