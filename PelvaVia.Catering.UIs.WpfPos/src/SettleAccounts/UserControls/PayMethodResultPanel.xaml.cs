/*
 * Shows one settled payment line at checkout: a label naming the payment method, a cash amount box
 * and a close image. Callers fill the many properties with member, credit, coupon and reservation
 * data for that payment. The constructor makes the amount box unfocusable and read-only, so a
 * click or touch on it raises CashEdit for the host to handle. Text changes are passed on through
 * CashTextChanged with this panel attached. On load the label shows the method text and carries
 * the payment model in its Tag, and the change labels appear only for one flag combination. The
 * close image raises CloseButtonClick, and unloading drops the control references.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// PayMethodResultPanel.xaml 的交互逻辑
    /// </summary>
    public partial class PayMethodResultPanel : UserControl
    {

        #region 窗体控件 关闭事件句柄
        /// <summary>
        /// Raised with a new empty EventArgs when the close image is clicked, after that click has
        /// been marked handled.
        /// </summary>
        public event CloseButtonClickHandler CloseButtonClick;

        public delegate void CloseButtonClickHandler(object sender, EventArgs e);

        #endregion

        /// <summary>
        /// 收入结果说明
        /// </summary>
        public string PayMethodResultText { get; set; }

        /// <summary>
        /// 收入方式model
        /// </summary>
        public payment PayMethodModel { get; set; }


        /// <summary>
        /// 劵信息
        /// </summary>
        public couponsusedClass couponsused { get; set; }

        /// <summary>
        /// 微生活优惠 优惠券是信息
        /// </summary>
        public UseCouponModel UseCoupon { get; set; }

        #region TextBox text Changed
        /// <summary>
        /// The panel is passed as a third argument so one handler shared by several panels can tell
        /// which payment line changed.
        /// </summary>
        public delegate void CashTextChangedHanlder(object sender, TextChangedEventArgs e,PayMethodResultPanel pmrp);

        public event CashTextChangedHanlder CashTextChanged;

        #endregion

        /// <summary>
        /// Raised with the amount TextBox as sender when that box is clicked or touched, because
        /// the box itself accepts no focus or typing.
        /// </summary>
        public event EventHandler CashEdit;

        /// <summary>
        /// 会员支付中 相关信息
        /// </summary>
        public string MobilePayTradeNo { get; set; } //会员 交易号
        public string Serialid { get; set; }//会员付款 会员卡号
        public double PayAmount { get; set; } // 付款金额
        public int voucherCount { get; set; } // 是否团购付款 记录数
        public double originalamount { get; set; } // 原价
        public double ChangeAmount { get; set; } // 找零金额
    
        /// <summary>
        /// 储值金额
        /// </summary>
        public int StoredPay { get; set; }

        /// <summary>
        /// 挂账 相关 信息
        /// </summary>
        public String GzCompany { get; set; } //挂账 公司
        public String GzCustomId { get; set; } // 挂账用户代码
        public String GzCustom { get; set; } // 挂账用户名
        public String GzPhone{ get; set; } // 挂账用户电话
        public int BuluFlag { get; set; } // 补录标识
        public string CheckTime { get; set; } // 消费时间

        /// <summary>
        /// 优惠券相关信息
        /// </summary>
        public string CouponId { get; set; } //优惠券ID
        public string CouponName { get; set; } // 优惠券 名
        public Double CouponAmount { get; set; } // 优惠券优惠信息
        public bool IsNeedSaveLocal { get; set; }//本地是否需要保存

        /// <summary>
        /// //处理微信和支付宝的小费733
        /// </summary>
        public double gratuity { get; set; }
        //设置   新增快速卡号支付，手机号
        public string QucikCardNo { get; set; }

        public string payremark { set; get; } // 会员卡支付备注

        public string paymenttime { set; get; }//会员充值使用  

        public int passages { set; get; }       //内卡通道号

        //下面属性用于传递到美团外卖 预约单信息
        public string order_no { get; set; }// 预约日期
        /// <summary>
        /// 定金金额
        /// </summary>
        public double deposit_amount { set; get; }
        public int pay_deposit { set; get; }
        public int platformDiscount { set; get; }//元萝卜平台优惠金额

        public string dporderid { get; set; }           //大洋标示
        public string paysubchannel { get; set; }       //小程序原路返回，返回标示（微信：wechatApplet,支付宝：alipayApplet）

        public PayMethodResultPanel()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(PayMethodResultPanel_Loaded);

            // With the box unfocusable and read-only, its amount changes only when code sets Text,
            // and that still fires TextChanged.
            this.txtCASH.Focusable = false;//TextBox失去焦点
            this.txtCASH.IsReadOnly = true;
            this.txtCASH.TextChanged += new TextChangedEventHandler(this.TxtCASH_TextChanged);
            // Mouse and touch both go to one handler, which marks the event handled and raises
            // CashEdit.
            this.txtCASH.MouseDown += TxtCASH_TouchDown;
            this.txtCASH.TouchDown += TxtCASH_TouchDown;
        }
        #region 取消文本框默认的鼠标点击全选操作
        /// <summary>
        /// PreviewMouseDown事件:改变焦点、选择文本并防止再次处理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCASH_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                // Focusing here and marking the event handled stops the TextBox's own mouse
                // handling, which would place the caret and clear the select-all done in GotFocus.
                tb.Focus();
                e.Handled = true;
            }
        }
        /// <summary>
        /// LostFocus事件:解除对事件PreviewMouseDown的注册。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCASH_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                // Re-attaches the preview handler so the next click that gives focus is
                // intercepted again.
                tb.PreviewMouseDown += TxtCASH_PreviewMouseDown;
            }
        }
        /// <summary>
        /// 获取焦点 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCASH_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var textBox = sender as TextBox;
                if (CashTextGotFocus != null)
                    CashTextGotFocus(sender, e);
                // Selects the whole amount and then detaches the preview handler, so clicks made
                // while focus is held place the caret normally.
                textBox.SelectAll();
                textBox.PreviewMouseDown -= TxtCASH_PreviewMouseDown;
            }
        }
        public event KeyEventHandler DeleteKeyEvent;
        public event RoutedEventHandler CashTextGotFocus;

        /// <summary>
        /// 按下Backspace键时触发此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCASH_KeyDown(object sender, KeyEventArgs e){
            if (DeleteKeyEvent != null)
                DeleteKeyEvent(sender, e);
        }
        #endregion


        private void TxtCASH_TextChanged(object sender, TextChangedEventArgs e){
            if (CashTextChanged != null){
                // The sender is cast with as, so a sender that is not a TextBox arrives as null.
                CashTextChanged((sender as TextBox), e, this);
            }
        }

        private void PayMethodResultPanel_Loaded(object sender, RoutedEventArgs e){
            // PayMethodModel must be set before the control loads, since its fields are read here
            // without a null check; for example, a PayMethodResultText of 现金 shows as 现金:.
            this.lbPayMethodName.Content = this.PayMethodResultText + ":";//收款方式文本
            this.lbPayMethodName.Tag = this.PayMethodModel;
            // The change labels show only when isnochangeflag is 1, pmtype is 1 and fanjieflag is
            // 0; any other value, for example fanjieflag 1, leaves them as the XAML declares them.
            if (this.PayMethodModel.isnochangeflag == 1 
                && this.PayMethodModel.pmtype == 1
                && this.PayMethodModel.fanjieflag == 0){
                this.lbZHAOLING.Visibility = Visibility.Visible;//找零 lable visible
                this.lbZHAOLINText.Visibility = Visibility.Visible;
            }
        }

        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e){
            // Marking the click handled keeps it from bubbling to parent elements before listeners
            // are told.
            if (e != null)
                e.Handled = true;
            if (this.CloseButtonClick != null)
                this.CloseButtonClick(sender, new EventArgs());
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nulls the named control fields inside an empty catch, so nothing here can throw
                // out of Unloaded.
                imgCloseButton = null;
                lbMDLY = null;
                lbPayMethodName = null;
                lbZHAOLING = null;
                lbZHAOLINText = null;
                txtCASH = null;
            }
            catch (Exception)
            {
            }
        }
        private void TxtCASH_TouchDown(object sender, RoutedEventArgs e)
        {
            // Handled is set first so the TextBox and its parents do no further processing of this
            // press.
            if (e != null)
                e.Handled = true;
            if (CashEdit != null)
                CashEdit((sender as TextBox), e);
        }

    }
}
