/*
 * Shows a full-screen, dimmed payment dialog whose content depends on the payment type in the
 * supplied source. The constructor styles the window and hooks Loaded, which defers SetInit
 * through the dispatcher. SetInit builds the matching user control, hands it the source and the
 * window's event delegates, sets the title and adds the control to root. Unloaded empties root and
 * drops the reference to it.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 支付弹窗
    /// </summary>
    public partial class PayWindow : Window
    {
        /// <summary>
        /// Signature used only to wrap SetInit for Dispatcher.BeginInvoke.
        /// </summary>
        delegate void DelegategdRootAdd();

        /// <summary>
        /// These events are raised by the hosted controls, not by this window. SetInit passes each
        /// delegate as it stands at that moment, so handlers must be attached before the window
        /// loads. With no handlers attached, the controls receive null.
        /// </summary>
        public event EventHandler<PaySuccessfulEventArgs> PayWindowSuccessful;
		public event EventHandler<PaySuccessfulEventArgs> PayWindowSuccessfulForWshCoupon;
		public event EventHandler<DiscountChangedEventArgs> OnDiscountChanged;

        /// <summary>
        /// Carries the payment type and data shared by whichever control SetInit builds; it is
        /// assigned once, in the constructor.
        /// </summary>
        private PayWindowSource Source;

        public PayWindow(PayWindowSource source)
        {
            InitializeComponent();
            Source = source;
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Together with AllowsTransparency below, this lets the screen behind show through a
            // 70% black layer. The opacity is set on the brush only, so the hosted controls stay
            // fully opaque.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            //窗体无边框
            this.WindowStyle = WindowStyle.None;
            //窗体透明显示
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.Loaded += Member_Loaded;
            this.Unloaded += PayWindow_Unloaded;
        }

        private void PayWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // After this the window can no longer host a control, because root is null.
            root.Children.Clear();
            root = null;
        }

        private void Member_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued rather than called directly, so the control is built after Loaded handling
            // has finished.
            this.Dispatcher.BeginInvoke(new DelegategdRootAdd(SetInit));
        }


		private void SetInit()
        {
            UserControl uc = null;
            // Each branch picks a control and a title. The resource keys must exist, because the
            // TryFindResource result is dereferenced with ToString.
            switch (Source.PmType)
            {
                case PaymentType.Member:
                    // Only member-card payment also receives the coupon and discount events,
                    // besides the success event.
                    uc = new MemberCard(Source, PayWindowSuccessful, PayWindowSuccessfulForWshCoupon, OnDiscountChanged);
                    Title = Application.Current.TryFindResource("str_Memberconsumption").ToString();
                    break;
                case PaymentType.ZhfbPay:
                    uc = setUserControl(Application.Current.TryFindResource("str_PaywithAliPay").ToString());
                    break;
                case PaymentType.WechatPay:
                    uc = setUserControl(Application.Current.TryFindResource("str_WeChatpayment").ToString());
                    break;
                case PaymentType.FlashPurchasePay:
                    uc = setUserControl(Application.Current.TryFindResource("str_Cloudflashpayment").ToString());
                    break;
				case PaymentType.Wingpay:
					uc = setUserControl(Application.Current.TryFindResource("str_Wingpay").ToString());
					break;
				case PaymentType.HeBaopay:
					uc = setUserControl(Application.Current.TryFindResource("str_HeBaopayment").ToString());
					break;
				case PaymentType.XYKpay:
					uc = setUserControl(Application.Current.TryFindResource("m_202208091512").ToString());
					break;
				case PaymentType.YKTpay:
					uc = setUserControl(Application.Current.TryFindResource("m_202208091513").ToString());
					break;
				case PaymentType.Coupon:
                    uc = new XmdCoupons(Source, PayWindowSuccessful);
                    Title = Application.Current.TryFindResource("str_Grouppurchasecouponwriteoff").ToString();
                    break;
                case PaymentType.MeiTuan:
                    uc = new MeiTuanShanHui(Source, PayWindowSuccessful);
                    Title = Application.Current.TryFindResource("str_Grouppurchasecouponwriteoff").ToString();
                    break;
                case PaymentType.CreditAccount:
                    uc = new CreditAccount(Source, PayWindowSuccessful);
                    Title = Application.Current.TryFindResource("str_Creditaccountconsumption").ToString();
                    break;
                case PaymentType.RapidChargecard:
                    uc = new QuickChargePay(Source, PayWindowSuccessful);
                    Title = Application.Current.TryFindResource("str_Instantchargecardconsumption").ToString();
                    break;
                case PaymentType.UnionPay:
                    // No title is set here, so the window keeps its current Title.
                    uc = new UnionPay(Source, PayWindowSuccessful);
                    break;
                default:
                    // Any payment type not listed falls back to the generic mobile-pay control.
                    uc = setUserControl(Application.Current.TryFindResource("str_Mobilepayment").ToString());
                    break;
            }
            this.root.Children.Add(uc);
        }

        /// <summary>
        /// Every wallet-style type shares the MobilePay control, and only the caption differs. For
        /// example, WechatPay and Wingpay build the same control with different titles.
        /// </summary>
        private UserControl setUserControl(string TitleStr) 
        {
            UserControls.MobilePay mb = new UserControls.MobilePay(Source, PayWindowSuccessful);
            Title = TitleStr;
            return mb;
        }

    }
}
