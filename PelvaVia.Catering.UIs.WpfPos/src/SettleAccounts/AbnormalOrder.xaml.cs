/*
 * Shows an abnormal order's table number, amount due and amount received in a semi-transparent
 * dialog, then reports the user's choice through DialogResult. The constructor copies the order
 * into labels and stores the button mode in the button's Tag. Clicking or touching the button
 * reads that Tag back to pick the result, and unloading clears the control references.
 */
using PelvaVia.Catering.Models.SettleAccounts;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// AbnormalOrder.xaml 的交互逻辑
    /// </summary>
    public partial class AbnormalOrder : Window
    {
        WeixOrderFindWrongReturns WrongReturns = new WeixOrderFindWrongReturns();//异常订单信息

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="wrongReturns">异常订单信息</param>
        /// <param name="btnMsgI">0:知道了 其他:立即处理</param>
        public AbnormalOrder(WeixOrderFindWrongReturns wrongReturns,int btnMsgI)
        {
            InitializeComponent();
            this.btnOk.Click += new RoutedEventHandler(BtnOk_Click); // 确定
            // The same handler serves touch input, which fits its signature because TouchEventArgs
            // derives from RoutedEventArgs.
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click); // 确定
            this.Unloaded += new RoutedEventHandler(AbnormalOrder_Unloaded); // 窗体卸载
            WrongReturns = wrongReturns;
            this.lblTable.Content = WrongReturns.tableno;   // 取抛单台号
            this.lblYS.Content = WrongReturns.meetmoney; // 应收
            this.lblSS.Content = WrongReturns.receivemoney; // 实收
            // The mode is kept in Tag so that BtnOk_Click can compare its string form with "0".
            // For example, a mode of 2 becomes "2" and yields DialogResult true.
            btnOk.Tag = btnMsgI;
            if (btnMsgI == 0)
            {
                btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();//知道了
            }
            else
            {
                btnOk.Content = Application.Current.TryFindResource("str_Processimmediately").ToString();//立即处理
            }
            this.Background.Opacity = 0.7;
        }


        /// <summary>
        /// 关闭
        /// </summary>
        void AbnormalOrder_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                grdMain = null;
                sp1 = null;
                sp2 = null;
                sp3 = null;
                lbl1 = null;
                lbl2 = null;
                lbl3 = null;
                lblTable = null;
                lblTitle = null;
                lblYS = null;
                lblSS = null;
                btnOk = null;
            }
            catch (Exception) { ; }
        }



        /// <summary>
        /// 确定
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true; // 强制释放前一个事件
            }
            // A false result means the order was only acknowledged, while true, for any nonzero
            // mode, asks the caller to process it immediately.
            if (btnOk.Tag.ToString() == "0")//知道了
            {
                this.DialogResult = false;
                this.Close();
            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

    }
}
