/*
 * Modal prompt with three layouts chosen by the constructor flag. Other flags keep the default
 * XAML layout with its message text. WinFlag 2 relabels the two main buttons and shows the usable
 * prepaid amount, and WinFlag 3 shows only an amount and an OK button. The caller reads the answer
 * from DialogResult: the complete button sets true, while the give-up and OK buttons set false.
 * The one-argument constructor chains to the main one with amount 0, then leaves only OK visible.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Service.Member;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    /// <summary>
    /// NoPhoneMsg.xaml 的交互逻辑
    /// </summary>
    public partial class NoPhoneMsg : Window
    {
        /// <summary>
        /// Shown with two decimals in lblMaxUseSaving or lblMaxUseSaving2; it is 0 when built
        /// through the one-argument constructor.
        /// </summary>
        private double MaxUseSaving;//点击确认结账可使用充值款余额（默认：-1，即没存充值款额度）
        /// <summary>
        /// NoPhoneMsg构造函数
        /// </summary>
        /// <param name="WinFlag">新建没有备注弹框标识，1表示点击挂单预览界面新建,2表示点击会员结算，微信，支付宝</param>
        public NoPhoneMsg(int WinFlag, Double money)
        {
            InitializeComponent();
            grdMain.Background.Opacity = 0.7;
            //注册添加顾客确定点击事件
            btnComplete.Click += BtnComplete_Click;
            // Each button answers both mouse clicks and touch-down, sharing one handler per
            // button.
            btnComplete.TouchDown += BtnComplete_Click;
            //注册完善顾客确定点击事件
            btnGiveUp.Click += BtnGiveUp_Click;
            btnGiveUp.TouchDown += BtnGiveUp_Click;
            //注册卸载页面回收内存
            this.Unloaded += NoPhoneMsg_Unloaded;
            btnOk.Click += btnOk_Click;
            btnOk.TouchDown += btnOk_Click;

            this.MaxUseSaving = money;
            // Any WinFlag other than 2 or 3 leaves the XAML layout unchanged.
            if (WinFlag == 2) //结账点击过来"微信","支付宝", 会员结账,确定按钮上的文字有区别
            {
                btnComplete.Content = Application.Current.TryFindResource("str_Modifyprerecharge").ToString();//修改预充值
                btnGiveUp.Content = Application.Current.TryFindResource("str_Continuepayment").ToString();//继续付款
                txbMsg.Visibility = Visibility.Collapsed;
                spMaxSave.Visibility = Visibility.Visible;
                // The "0.00" format always prints two decimals; for example, 35 shows as 35.00.
                this.lblMaxUseSaving.Content = this.MaxUseSaving.ToString("0.00");
            }
            else if (WinFlag == 3)//点击微信推券宝判断需要消费满足条件保存提示
            {
                spMaxSave.Visibility = Visibility.Collapsed;
                btnGiveUp.Visibility = Visibility.Collapsed;
                btnComplete.Visibility = Visibility.Collapsed;
                txbMsg.Visibility = Visibility.Collapsed;
                spMaxSave2.Visibility = Visibility.Visible;
                this.lblMaxUseSaving2.Content = MaxUseSaving.ToString("0.00");
                btnOk.Visibility = Visibility.Visible;
            }
            // With a full keyboard, Esc activates the give-up button and Enter the complete
            // button, giving DialogResult false and true respectively.
            if(Public.isFullKeyboard)
            {
                this.btnGiveUp.IsCancel = true;
                this.btnComplete.IsDefault = true;
            }
        }
        /// <summary>
        /// NoPhoneMsg构造函数（只有确认按钮显示其他隐藏）
        /// </summary>
        /// <param name="WinFlag">新建没有备注弹框标识，1表示点击挂单预览界面新建,2表示点击会员结算，微信，支付宝</param>
        public NoPhoneMsg(int winFlag) : this(winFlag, 0)
        {
            // Runs after the chained constructor, so these visibility settings override the flag
            // layout, including the WinFlag 2 buttons.
            btnGiveUp.Visibility = Visibility.Collapsed;
            btnComplete.Visibility = Visibility.Collapsed;
            btnOk.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 关闭窗口回收资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoPhoneMsg_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Only these four element references are dropped; btnOk and the amount labels keep
                // theirs, and exceptions are swallowed.
                this.txbMsg = null;
                this.btnComplete = null;
                this.btnGiveUp = null;
                this.grdMain = null;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// "完善顾客信息"按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnGiveUp_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting DialogResult works only when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            this.DialogResult = false;

            this.Close();
        }

        /// <summary>
        /// "添加为顾客"按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnComplete_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // True is the only positive answer this window gives; the caller takes it as the
            // complete action.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// ok确定按钮【微信首单推券，余额不足提示】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;

            this.Close();
        }
    }
}
