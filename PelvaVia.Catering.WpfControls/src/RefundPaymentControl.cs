/*
 * Shows one payment line of a refund with a name, an amount and a text saying whether partial
 * refund applies, all chosen in the constructor from the item's pmtype, pmid and passages.
 * PaymentPrice, PaymentDescribe and PaymentDescribeDetail raise PropertyChanged when set, so any
 * listener sees the values written in the constructor, while txtPaymentName and txtRefundPm are
 * filled directly. For a member payment with a memberno, the amount and detail are built from the
 * whole list passed in rather than from the single item. Unloading clears the main grid and drops
 * the item reference.
 */
namespace PelvaVia.Catering.WpfControls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using PelvaVia.Catering.Models.SettleAccounts;

    /// <summary>
    /// RefundPaymentControl.xaml 的交互逻辑
    /// </summary>
    public partial class RefundPaymentControl : UserControl, INotifyPropertyChanged {
        #region 变量

        /// <summary>
        /// Backing field of PaymentPrice. It may hold a negative value, which the getter reports as
        /// 0, and writing it directly raises no PropertyChanged.
        /// </summary>
        public double _PaymentPrice;

        public string _PaymentDescribe;

        /// <summary>
        /// Backing field of PaymentDescribeDetail; a null or empty value reads back as "" through
        /// the property.
        /// </summary>
        public string _PaymentDescribeDetail;

        #endregion 变量


        /// <summary>
        /// 属性更改事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性更改
        /// </summary>
        /// <param name="PropertyName">属性名</param>
        public void NotifyPropertyChanged(String PropertyName) {
            // The event is raised only when at least one handler is attached; with none, setting a
            // property just stores the value.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// 金额
        /// </summary>
        public double PaymentPrice {
            get {
                // Negative amounts are reported as 0: a stored -5.5 reads as 0 while the field
                // keeps -5.5.
                if (this._PaymentPrice < 0)
                    return 0;
                else
                    return this._PaymentPrice;
            }
            set {
                this._PaymentPrice = value;
                NotifyPropertyChanged("PaymentPrice");
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string PaymentDescribe {
            get {
                if (!string.IsNullOrEmpty(_PaymentDescribe))
                    return this._PaymentDescribe;
                else
                    return "";
            }

            set {
                this._PaymentDescribe = value;
                NotifyPropertyChanged("PaymentDescribe");
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string PaymentDescribeDetail {
            get {
                // Returning "" for null lets the constructor's member loop start its += from an
                // empty string.
                if (!string.IsNullOrEmpty(_PaymentDescribeDetail))
                    return this._PaymentDescribeDetail;
                else
                    return "";
            }
            set {
                this._PaymentDescribeDetail = value;
                NotifyPropertyChanged("PaymentDescribeDetail");
            }
        }


        /// <summary>
        /// 小程序支付枚举 现金0
        /// </summary>
        private static readonly int CASH_PAYMENT_TYPE_ID = 1;

        /// <summary>
        /// 小程序支付枚举 会员1
        /// </summary>
        private static readonly int MEMBERE_TYPE_ID = 2;

        /// <summary>
        /// 小程序支付枚举 手机支付2
        /// </summary>
        private static readonly int MOBILE_TYPE_ID = 3;

        /// <summary>
        /// 小程序支付枚举 其他券3
        /// </summary>
        private static readonly int QITAQUAN_TYPE_ID = 4;

        /// <summary>
        /// 小程序支付枚举 挂账消费5
        /// </summary>
        private static readonly int GZXF_TYPE_ID = 6;

        /// <summary>
        /// 小程序支付枚举 金融支付6
        /// </summary>
        private static readonly int BANK_TYPE_ID = 7;

        /// <summary>
        /// 小程序支付枚举 代金券7
        /// </summary>
        private static readonly int DAIJINQUAN_TYPE_ID = 8;

        /// <summary>
        /// 小程序支付枚举 免单8
        /// </summary>
        private static readonly int MIANDAN_TYPE_ID = 10;

        /// <summary>
        /// 小程序支付枚举 快充9
        /// </summary>
        private static readonly int KUAICHONG_TYPE_ID = 13;

        /// <summary>
        /// 小程序支付枚举 快充
        /// </summary>
        private static readonly int MEMBEREKC_TYPE_ID = -2;

        /// <summary>
        /// Payment line shown by this control; the constructor replaces it with its argument, and
        /// unloading sets it to null.
        /// </summary>
        public PaymentListItem PaymentListItem = new PaymentListItem();

        public List<PaymentListItem> PaymentList = new List<PaymentListItem>();

        public RefundPaymentControl(PaymentListItem PaymentListItemTmp, List<PaymentListItem> PaymentListTmp) {
            InitializeComponent();

            PaymentListItem = PaymentListItemTmp;
            PaymentList = PaymentListTmp;

            // Items whose pmtype matches QITAQUAN_TYPE_ID, DAIJINQUAN_TYPE_ID, GZXF_TYPE_ID,
            // KUAICHONG_TYPE_ID or MEMBERE_TYPE_ID share this branch. Each ends with partial
            // refund marked unsupported and txtRefundPm filled.
            if (PaymentListItem.pmtype == QITAQUAN_TYPE_ID || PaymentListItem.pmtype == DAIJINQUAN_TYPE_ID || PaymentListItem.pmtype == GZXF_TYPE_ID || PaymentListItem.pmtype == KUAICHONG_TYPE_ID || PaymentListItem.pmtype == MEMBERE_TYPE_ID) {
                if (PaymentListItem.pmtype == MEMBERE_TYPE_ID && !string.IsNullOrEmpty(PaymentListItem.memberno)) {
                    // Every resource key used in the constructor must exist, because
                    // TryFindResource returns null for a missing key and ToString would then
                    // throw. Here memberno is the first format argument.
                    this.txtPaymentName.Text = string.Format(Application.Current.TryFindResource("str_Memberconsumption0").ToString(), PaymentListItem.memberno);

                    // Sums every entry of PaymentListTmp, not just this item, and appends each
                    // name plus its two-decimal price and a comma. For example, A at 30 and B at
                    // 12.5 give PaymentPrice 42.5 and the detail "A30.00,B12.50,".
                    foreach (var pm in PaymentListTmp) {
                        PaymentPrice += pm.price;
                        PaymentDescribeDetail += pm.pmname + pm.price.ToString("f2") + ",";
                    }

                    // Drops the trailing comma and wraps the list, so the example becomes
                    // "(A30.00,B12.50)"; an empty list leaves the detail empty.
                    if (!string.IsNullOrEmpty(PaymentDescribeDetail)) {
                        PaymentDescribeDetail = "(" + PaymentDescribeDetail.TrimEnd(',') + ")";
                    }
                }
                else {
                    // The other types in this branch, and a member payment without memberno, show
                    // the item's own name and price.
                    this.txtPaymentName.Text = PaymentListItem.pmname;
                    PaymentPrice = PaymentListItem.price;
                }

                if (PaymentListItem.pmtype == QITAQUAN_TYPE_ID) {
                    // Only QITAQUAN_TYPE_ID passes couponAmount into the not-supported text.
                    PaymentDescribe = string.Format(Application.Current.TryFindResource("str_PartialrefundnotsupportedPurchasePrice").ToString(), PaymentListItem.couponAmount);
                }
                else {
                    PaymentDescribe = string.Format(Application.Current.TryFindResource("str_Partialrefundnotsupported").ToString());
                }

                // This shows PaymentListItem.price even in the member case, where PaymentPrice
                // holds the list total.
                this.txtRefundPm.Text = string.Format(Application.Current.TryFindResource("str_refundSelect").ToString(), PaymentListItem.price);
            }
            else if (PaymentListItem.pmtype == MOBILE_TYPE_ID && PaymentListItem.passages == 7) {
                // Mobile payments with passages 7, and below them those with pmid 100005, get the
                // same not-supported output, with name and price taken from the item.
                this.txtPaymentName.Text = PaymentListItem.pmname;
                PaymentPrice = PaymentListItem.price;
                PaymentDescribe = string.Format(Application.Current.TryFindResource("str_Partialrefundnotsupported").ToString());
                this.txtRefundPm.Text = string.Format(Application.Current.TryFindResource("str_refundSelect").ToString(), PaymentListItem.price);
            }
            else if (PaymentListItem.pmtype == MOBILE_TYPE_ID && PaymentListItem.pmid == 100005) {
                this.txtPaymentName.Text = PaymentListItem.pmname;
                PaymentPrice = PaymentListItem.price;
                PaymentDescribe = string.Format(Application.Current.TryFindResource("str_Partialrefundnotsupported").ToString());
                this.txtRefundPm.Text = string.Format(Application.Current.TryFindResource("str_refundSelect").ToString(), PaymentListItem.price);
            }
            else if (PaymentListItem.pmid == 22) {
                // Within pmid 22, passages 9 or 10 are marked not supported and fill txtRefundPm.
                // Any other passages value gets the supported text and leaves txtRefundPm unset.
                if (PaymentListItem.passages == 9 || PaymentListItem.passages == 10) {
                    this.txtPaymentName.Text = PaymentListItem.pmname;
                    PaymentPrice = PaymentListItem.price;
                    PaymentDescribe = string.Format(Application.Current.TryFindResource("str_Partialrefundnotsupported").ToString());
                    this.txtRefundPm.Text = string.Format(Application.Current.TryFindResource("str_refundSelect").ToString(), PaymentListItem.price);
                }
                else {
                    this.txtPaymentName.Text = PaymentListItem.pmname;
                    PaymentPrice = PaymentListItem.price;
                    PaymentDescribe = string.Format(Application.Current.TryFindResource("str_Partialrefundsupported").ToString());
                }
            }
            else {
                // Every remaining item is shown as supporting partial refund, and txtRefundPm is
                // not set on this path.
                this.txtPaymentName.Text = PaymentListItem.pmname;
                PaymentPrice = PaymentListItem.price;
                PaymentDescribe = string.Format(Application.Current.TryFindResource("str_Partialrefundsupported").ToString());
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            try {
                // Any exception raised while clearing is discarded, so unloading continues.
                this.gdmain.Children.Clear();
                PaymentListItem = null;
            }
            catch (Exception icx) {

            }

        }
    }
}
