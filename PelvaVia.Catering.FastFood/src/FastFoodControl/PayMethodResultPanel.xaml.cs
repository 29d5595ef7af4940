/*
 * A WPF user control that shows one payment method row: a label with the method name and a text
 * box with the amount to two decimals. The constructor parses the given amount text into PayAmount
 * and fills both controls. Edits to the amount box are passed on through CashTextChanged, with the
 * panel itself as an argument. The host sets the many public payment properties. On unload, the
 * label and text box fields are set to null, so code in this class can no longer use them
 * afterwards.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// PayMethodResultPanel.xaml 的交互逻辑
    /// </summary>
    public partial class PayMethodResultPanel : UserControl
    {
        /// <summary>
        /// Holds the payment passed to the constructor; its pmname is the text for lbPayMethodName.
        /// </summary>
        public payment PayMethodModel { get; set; }
        /// <summary>
        /// 代金券
        /// </summary>
        public couponsusedClass couponsused { get; set; }
        /// <summary>
        /// 微生活优惠券
        /// </summary>
        public UseCouponModel UseCoupon { get; set; }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        public event CloseButtonClickHandler CloseButtonClick;
        /// <summary>
        /// 文本输入框TextChanged事件
        /// </summary>
        public event CashTextChangedHanlder CashTextChanged;
        /// <summary>
        /// 微生活 扫码付款
        /// </summary>
        public string MobilePayTradeNo { get; set; }
        /// <summary>
        /// 联动流水号
        /// </summary>
        public string Serialid { get; set; }
        /// <summary>
        /// Set once in the constructor from the amount text. TxtCASH_TextChanged only raises
        /// CashTextChanged and does not update this value.
        /// </summary>
        public double PayAmount { get; set; }
        //优惠劵数
        public int voucherCount { get; set; }
        //原扣除的实付现金(小计)
        public double originalamount { get; set; }
        public double ChangeAmount { get; set; }
        public int StoredPay { get; set; }
        public string GzCompany { get; set; }
        public string GzCustomId { get; set; }
        public string GzCustom { get; set; }
        public string GzPhone { get; set; }
        public int BuluFlag { get; set; }
        public string CheckTime { get; set; }
        /// <summary>
        /// 赠券id
        /// </summary>
        public string CouponId { get; set; }
        /// <summary>
        /// 赠券名称
        /// </summary>
        public string CouponName { get; set; }
        /// <summary>
        /// 赠券金额
        /// </summary>
        public double CouponAmount { get; set; }
        /// <summary>
        /// 是否需要本地反结账记录
        /// </summary>
        public bool IsNeedSaveLocal { get; set; }
        /// <summary>
        /// 卡快捷支付
        /// </summary>
        public string QucikCardNo { get; set; }

        /// <summary>
        /// 通道号
        /// </summary>
        public int passages { get; set; }

        /// <summary>
        /// 电票订单编号
        /// </summary>
        public string dporderid { get; set; }
        /// <summary>
        /// 类型子通道（富友支付）
        /// </summary>
        public string paysubchannel { get; set; }

        /// <summary>
        /// 当在文本输入框TextChanged事件触发时的委托事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">TextChanged事件参数</param>
        /// <param name="pmrp">触发事件的付款面板</param>
        public delegate void CashTextChangedHanlder(
            object sender, TextChangedEventArgs e, PayMethodResultPanel pmrp);

        /// <summary>
        /// 关闭按钮按下事件
        /// </summary>
        public delegate void CloseButtonClickHandler(object sender, EventArgs e);

        /// <summary>
        /// 删除按钮按下事件
        /// </summary>
        public event KeyEventHandler DeleteKeyEvent;

        public event RoutedEventHandler CashTextGotFocus;

        /// <summary>
        /// txtCASHText must parse as a double, or double.Parse throws. For example, "12.5" gives
        /// PayAmount 12.5, the text box shows "12.50", and a pmname of "Cash" shows as "Cash:".
        /// </summary>
        public PayMethodResultPanel(payment payMent, string txtCASHText,double originalamountTmp)
        {
            // Must run first, because lbPayMethodName and txtCASH are created from the XAML here
            // and are used on the next lines.
            InitializeComponent();

            originalamount = originalamountTmp;

            PayMethodModel = payMent;
            PayAmount = double.Parse(txtCASHText);
            lbPayMethodName.Content = payMent.pmname + ":";
            // No one can subscribe to CashTextChanged until the constructor returns. So if this
            // assignment triggers TxtCASH_TextChanged, the null check there skips raising the
            // event.
            txtCASH.Text = PayAmount.ToString("F2");
        }
        public string order_no { get; set; }
        /// <summary>
        /// 用于存储本单应付金额（次单含抵扣金额）——>退单的退款依赖
        /// </summary>
        public double deposit_amount { get; set; }
        public int platformDiscount { get; set; }

        private void TxtCASH_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The event is null when nothing is subscribed, so the check avoids a
            // NullReferenceException.
            if (this.CashTextChanged != null)
            {
                // Passes this panel along so that one handler shared by several panels can tell
                // which row was edited.
                this.CashTextChanged(sender, e, this);
            }
        }

        #region 卸载事件
        /// <summary>
        /// 主要作用:
        ///   关闭该控件时触发该事件,将类变量重新赋值为null,从而释放内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // After unload, any use of lbPayMethodName or txtCASH in this class, including a
                // later TxtCASH_TextChanged, meets null. InitializeComponent is not run again on
                // reload.
                this.lbPayMethodName = null;
                this.txtCASH = null;
            }
            catch (Exception)
            {
               // Any exception from the reset is swallowed and the handler simply ends.
               return;
            }
        }
        #endregion
    }
}
