/*
 * Shows the payments of an order together with an overpayment amount, and lets the cashier choose
 * which payments to refund or to check out anyway. The choice is reported through OnSuccessed with
 * code 1 (close without action), 2 (refund the selected payments) or 3 (check out). The
 * constructor filters and sorts the payments. On Loaded, a single payment gets a fixed panel with
 * a preset amount, while several payments get one RefundPaymentControl each, whose checkboxes
 * drive CheckCheckBox. CheckCheckBox keeps RefundPayment as the running total of the selected
 * refund amounts. The buttons read the checkbox state back into SelectPaymentListItemList before
 * raising the event and closing.
 */
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.RefundWindow
{
    /// <summary>
    /// RefundWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RefundWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// 成功后的委托
        /// </summary>
        public delegate void OnSuccessHandler(int payType, List<PaymentListItem> OnPaymentListItemList);
        /// <summary>
        /// 成功后的委托
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// Payments shown by the window, already filtered and sorted by the constructor; every
        /// control built in PaymentListItemInit wraps one of these items.
        /// </summary>
        private List<PaymentListItem> PaymentListItemList = null;
        /// <summary>
        /// Payments handed to OnSuccessed. With one payment it is filled once on Loaded; with
        /// several it is rebuilt from the checkboxes by GetSelectPaymentListItemList just before
        /// the event is raised.
        /// </summary>
        private List<PaymentListItem> SelectPaymentListItemList = new List<PaymentListItem>();

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged so bindings to RefundPayment refresh; it does nothing when no
        /// handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// Overpayment amount supplied by the caller. It caps how much a partially refundable
        /// payment may contribute and is compared against the coupon values in CheckPaymentQuan.
        /// </summary>
        private double dChaoEAdddNoConsume = 0;
        public double _refundpayment = 0;
        /// <summary>
        /// Running total of the refund amounts currently checked. The getter reports 0 whenever the
        /// stored total has gone below zero, while the backing field keeps the negative value.
        /// </summary>
        public double RefundPayment
        {
            get { return _refundpayment < 0 ? 0 : _refundpayment; }
            set
            {
                _refundpayment = value;
                NotifyPropertyChanged("RefundPayment");
            }
        }
        public RefundWindow(List<PaymentListItem> PaymentListItemListTmp, double dChaoEAdddNoConsumeTmp)
        {
            InitializeComponent();
            // Drops entries with pmid 25 and orders by pmtype, then serialno. This places member
            // entries that share a serialno next to each other, which the grouping in
            // PaymentListItemInit depends on because it only compares against the previous
            // serialno.
            PaymentListItemList = PaymentListItemListTmp.Where(s => s.pmid != 25).OrderBy(o => o.pmtype).ThenBy(o => o.serialno).ToList();
            dChaoEAdddNoConsume = dChaoEAdddNoConsumeTmp;
            // The UI is filled on Loaded rather than here, so that the named controls from the
            // XAML exist when their text and visibility are set.
            this.Loaded += RefundWindow_Loaded;
        }

        private void RefundWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A single payment needs no selection, so it is preselected and the amount is preset.
            // Every other count, including zero, goes to the checkbox list.
            if (this.PaymentListItemList.Count == 1)
            {
                Singlepayment.Visibility = Visibility.Visible;
                Overpayment.Visibility = Visibility.Collapsed;
                this.SelectPaymentListItemList = new List<PaymentListItem>();
                this.SelectPaymentListItemList.AddRange(this.PaymentListItemList);
                txtPayName.Text = string.Format(Application.Current.TryFindResource("str_refundamount1").ToString(), this.PaymentListItemList[0].pmname);
                txtPayNameBackAmount.Text = string.Format(Application.Current.TryFindResource("str_Overpayment1").ToString(), this.PaymentListItemList[0].pmname, this.PaymentListItemList[0].price.ToString("f2") + "   ", dChaoEAdddNoConsume.ToString("f2"));
                // Each branch sets the shown amount. The first four branches (coupon, voucher and
                // some member or channel cases) always show the full payment price, because these
                // payments can only be refunded in full. The first branch also switches the
                // buttons to refund/check out.
                if (this.PaymentListItemList[0].pmtype == PublicClass.QITAQUAN_TYPE_ID
                    && this.PaymentListItemList[0].pmid != PublicClass.Pmid21
                    || (this.PaymentListItemList[0].pmtype == PublicClass.MEMBERE_TYPE_ID
                    && this.PaymentListItemList[0].price > 0 && string.IsNullOrEmpty(this.PaymentListItemList[0].memberno)
                    && (this.PaymentListItemList[0].pmid == PublicClass.Pmid1002 || this.PaymentListItemList[0].pmid == PublicClass.Pmid802))
                    || (this.PaymentListItemList[0].pmtype == PublicClass.DAIJINQUAN_TYPE_ID))
                {
                    SetBtnContent();
                    txtAmount.Text = this.PaymentListItemList[0].price.ToString("f2");
                    this.txtMsg.Text = Application.Current.TryFindResource("str_Thepaymentmethodofbondscanberefundedcompletelyandpaidagainorsettleddirectly").ToString();
                }
                else if (this.PaymentListItemList[0].pmtype == PublicClass.GZXF_TYPE_ID
                    || this.PaymentListItemList[0].pmtype == PublicClass.KUAICHONG_TYPE_ID
                    || (this.PaymentListItemList[0].pmtype == PublicClass.QITAQUAN_TYPE_ID && this.PaymentListItemList[0].pmid == PublicClass.Pmid21)
                    || (this.PaymentListItemList[0].pmtype == PublicClass.MOBILE_TYPE_ID && this.PaymentListItemList[0].pmid == 100005))
                {
                    txtAmount.Text = this.PaymentListItemList[0].price.ToString("f2");
                    this.txtMsg.Text = Application.Current.TryFindResource("str_Paymentmethodsthatdonotsupportpartialrefundcanonlybefullyrefunded").ToString();
                }
                else if (this.PaymentListItemList[0].pmtype == PublicClass.MOBILE_TYPE_ID && this.PaymentListItemList[0].passages == 7)
                {
                    txtAmount.Text = this.PaymentListItemList[0].price.ToString("f2");
                    this.txtMsg.Text = string.Format(Application.Current.TryFindResource("str_NotetheUnionPaybusinesschannelyouusedoesnotsupportpartialrefund").ToString(), Application.Current.TryFindResource("str_UnionPayBusiness").ToString());
                }
                else if (this.PaymentListItemList[0].pmid == 22 && (this.PaymentListItemList[0].passages == 9 || this.PaymentListItemList[0].passages == 10))
                {
                    txtAmount.Text = this.PaymentListItemList[0].price.ToString("f2");
                    string strTmp = "";
                    if (this.PaymentListItemList[0].passages == 9)
                    {
                        strTmp = Application.Current.TryFindResource("str_ICBC").ToString();
                    }
                    else if (this.PaymentListItemList[0].passages == 10)
                    {
                        strTmp = Application.Current.TryFindResource("str_MacaoAccess").ToString();
                    }
                    else
                    {
                        strTmp = Application.Current.TryFindResource("str_UnionPayBusiness").ToString();
                    }
                    this.txtMsg.Text = string.Format(Application.Current.TryFindResource("str_NotetheUnionPaybusinesschannelyouusedoesnotsupportpartialrefund").ToString(), strTmp);
                }
                else
                {
                    // A payment that allows partial refunds shows only the overpayment. For
                    // example, a payment of 100.00 with an overpayment of 12.50 displays 12.50.
                    txtAmount.Text = dChaoEAdddNoConsume.ToString("f2");
                    this.txtMsg.Text = Application.Current.TryFindResource("str_Theorderwillbeclosedautomaticallyaftertherefundiscompleted").ToString();
                }
            }
            else
            {
                Singlepayment.Visibility = Visibility.Collapsed;
                Overpayment.Visibility = Visibility.Visible;
                txtChaoEAmount.Text = string.Format(Application.Current.TryFindResource("str_Overpaymentofthisorder").ToString(), dChaoEAdddNoConsume.ToString("f2"));
                // Resets the total before the checkboxes are built, because every later check or
                // uncheck adjusts this value incrementally.
                this.RefundPayment = 0;
                // If any coupon, voucher or member payment is present, the buttons become refund
                // and check out, so the cashier may also settle without refunding.
                if (this.PaymentListItemList.Where(o => o.pmtype == PublicClass.QITAQUAN_TYPE_ID && (o.pmid == PublicClass.Pmid7 || o.pmid == PublicClass.Pmid26)
                    || o.pmtype == PublicClass.DAIJINQUAN_TYPE_ID || o.pmtype == PublicClass.MEMBERE_TYPE_ID).Count() > 0)
                {
                    SetBtnContent();
                }
                PaymentListItemInit();
            }
        }

        /// <summary>
        /// Relabels the buttons. The click handlers later branch on these labels, so after this
        /// call btn_cancel performs the refund and btn_ok performs the checkout.
        /// </summary>
        private void SetBtnContent()
        {
            btn_cancel.Content = Application.Current.TryFindResource("str_refund").ToString();
            btn_ok.Content = Application.Current.TryFindResource("str_checkOut").ToString();
        }

        /// <summary>
        /// Builds one RefundPaymentControl per payment. Consecutive member payments that carry a
        /// member number and share a serialno are merged into one control, which receives the
        /// positive-priced entries of that serialno as its sub-list.
        /// </summary>
        private void PaymentListItemInit()
        {
            string serialnoStr = "", serialnoStrOld = ""; ;
            wPPayMentList.Children.Clear();
            foreach (var item in this.PaymentListItemList)
            {
                RefundPaymentControl refundPaymentControl;
                if (item.pmtype == PublicClass.MEMBERE_TYPE_ID && !string.IsNullOrEmpty(item.memberno))
                {
                    serialnoStr = item.serialno;
                    if (serialnoStr != serialnoStrOld)
                    {
                        serialnoStrOld = serialnoStr;
                        List<PaymentListItem> PaymentListSubItem = this.PaymentListItemList.Where(o => o.pmtype == PublicClass.MEMBERE_TYPE_ID && !string.IsNullOrEmpty(item.memberno) && o.serialno == serialnoStrOld && o.price > 0).ToList();
                        refundPaymentControl = new RefundPaymentControl(item, PaymentListSubItem);
                    }
                    else
                    {
                        // A later entry of an already rendered serialno group is skipped, so each
                        // group gets only the control created for its first entry.
                        continue;
                    }
                }
                else
                {
                    refundPaymentControl = new RefundPaymentControl(item, new List<PaymentListItem>());
                }
                // The checkbox is looked up by name inside the control and wired to this window.
                // Checking and unchecking are what update RefundPayment and the selection.
                CheckBox checkBox = refundPaymentControl.FindName("chk_Payment") as CheckBox;
                if (checkBox != null)
                {
                    checkBox.Checked += Chk_PaymentTmp_Checked;
                    checkBox.Unchecked += Chk_PaymentTmp_Unchecked;
                    checkBox.TouchDown += Chk_PaymentTmp_TouchDown;
                }
                wPPayMentList.Children.Add(refundPaymentControl);
            }
            serialnoStr = ""; serialnoStrOld = ""; 
        }

        /// <summary>
        /// On touch input the event is marked handled and the checkbox is toggled by hand. The
        /// resulting Checked/Unchecked event still runs CheckCheckBox. If IsChecked is null,
        /// reading .Value throws InvalidOperationException, which the empty catch swallows, so the
        /// tap changes nothing.
        /// </summary>
        private void Chk_PaymentTmp_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox != null)
                {
                    if (checkBox.IsChecked.Value)
                    {
                        checkBox.IsChecked = false;
                    }
                    else
                    {
                        checkBox.IsChecked = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void Chk_PaymentTmp_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            CheckCheckBox(sender, false);
        }

        private void Chk_PaymentTmp_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            CheckCheckBox(sender, true);
        }


        /// <summary>
        /// Applies one check or uncheck. It may disable and clear the other checkboxes, works out
        /// this payment's refund share, and adds it to or subtracts it from RefundPayment.
        /// </summary>
        private void CheckCheckBox(object sender, bool OnOrUnBool)
        {
            double dRefundRealPrice = 0;
            CheckBox checkBox = (CheckBox)sender;
            // Walks up three parents from the checkbox (StackPanel, Grid, then the control). This
            // ties the method to that exact layout inside RefundPaymentControl; any other nesting
            // makes a cast throw or leaves the result null.
            RefundPaymentControl refundPaymentControl = ((Grid)((StackPanel)checkBox.Parent).Parent).Parent as RefundPaymentControl;
            // For these payment types the selection is exclusive. Checking one disables every
            // other checkbox and unchecks any that were checked. Unchecking it enables them all
            // again.
            if ( ( refundPaymentControl.PaymentListItem.pmtype == PublicClass.QITAQUAN_TYPE_ID ||
                 (refundPaymentControl.PaymentListItem.pmtype == PublicClass.BANK_TYPE_ID && refundPaymentControl.PaymentListItem.pmid == 11) ||
                 refundPaymentControl.PaymentListItem.pmtype == PublicClass.GZXF_TYPE_ID ||
                 refundPaymentControl.PaymentListItem.pmtype == PublicClass.KUAICHONG_TYPE_ID ||
                 refundPaymentControl.PaymentListItem.pmtype == PublicClass.MOBILE_TYPE_ID ||
                 refundPaymentControl.PaymentListItem.pmtype == PublicClass.MEMBERE_TYPE_ID) 
                )
            {
                if (OnOrUnBool)
                {
                    txtmsg2.Visibility = Visibility.Visible;
                }
                else
                {
                    txtmsg2.Visibility = Visibility.Collapsed;
                }
                foreach (RefundPaymentControl refundPaymentControl_child in wPPayMentList.Children)
                {
                    if (refundPaymentControl_child != null && refundPaymentControl_child.PaymentListItem != refundPaymentControl.PaymentListItem)
                    {
                        CheckBox checkBox_child = refundPaymentControl_child.FindName("chk_Payment") as CheckBox;
                        if (checkBox_child != null)
                        {
                            if (OnOrUnBool)
                            {
                                checkBox_child.IsEnabled = false;
                            }
                            else
                            {
                                checkBox_child.IsEnabled = true;
                            }
                            // Clearing another checkbox raises its Unchecked event synchronously,
                            // so its share is subtracted from RefundPayment before this method
                            // continues.
                            if (checkBox_child.IsChecked.Value)
                            {
                                checkBox_child.IsChecked = false;
                            }
                        }
                    }
                }
            }
            TextBlock textBlock = refundPaymentControl.FindName("txtRefundPm") as TextBlock;
            if (textBlock != null)
            {
                // Payments in these cases are refunded at their full price, whatever the
                // overpayment.
                if (refundPaymentControl.PaymentListItem.pmtype == PublicClass.QITAQUAN_TYPE_ID 
                    || refundPaymentControl.PaymentListItem.pmtype == PublicClass.DAIJINQUAN_TYPE_ID 
                    || refundPaymentControl.PaymentListItem.pmtype == PublicClass.GZXF_TYPE_ID 
                    || refundPaymentControl.PaymentListItem.pmtype == PublicClass.KUAICHONG_TYPE_ID 
                    || (refundPaymentControl.PaymentListItem.pmtype == PublicClass.MEMBERE_TYPE_ID && string.IsNullOrEmpty(refundPaymentControl.PaymentListItem.memberno))
                    || (refundPaymentControl.PaymentListItem.pmtype == PublicClass.MOBILE_TYPE_ID && refundPaymentControl.PaymentListItem.passages == 7)
                    || (PaymentListItemList[0].pmtype == PublicClass.MOBILE_TYPE_ID && PaymentListItemList[0].pmid == 100005)
                    || (refundPaymentControl.PaymentListItem.pmid == 22 && (refundPaymentControl.PaymentListItem.passages == 9 || refundPaymentControl.PaymentListItem.passages == 10))
                    )
                {
                    dRefundRealPrice = refundPaymentControl.PaymentListItem.price;
                }
                else if (refundPaymentControl.PaymentListItem.pmtype == PublicClass.MEMBERE_TYPE_ID && !string.IsNullOrEmpty(refundPaymentControl.PaymentListItem.memberno))
                {
                    // A merged member control refunds the sum of its grouped entries. For example,
                    // sub-entries of 30.00 and 20.00 give a share of 50.00.
                    foreach (var item in refundPaymentControl.PaymentList)
                    {
                        dRefundRealPrice += item.price;
                    }
                }
                else
                {
                    if (OnOrUnBool)
                    {
                        // The share is capped at the part of the overpayment not yet covered. For
                        // example, with an overpayment of 30 and 10 already selected, a price of
                        // 50 gives 20, and a price of 15 gives 15.
                        dRefundRealPrice = refundPaymentControl.PaymentListItem.price >= dChaoEAdddNoConsume - RefundPayment ? dChaoEAdddNoConsume - RefundPayment : refundPaymentControl.PaymentListItem.price;
                    }
                    else
                    {
                        // On uncheck, the share stored in the Tag at check time is reused. When
                        // that stored share equals the overpayment, the payment's price is used
                        // instead.
                        dRefundRealPrice = (dChaoEAdddNoConsume == double.Parse(textBlock.Tag.ToString())) ? refundPaymentControl.PaymentListItem.price : double.Parse(textBlock.Tag.ToString());
                    }
                }
                if (OnOrUnBool)
                {
                    textBlock.Visibility = Visibility.Visible;
                    textBlock.Text = string.Format(Application.Current.TryFindResource("str_refundSelect").ToString(), dRefundRealPrice.ToString("f2"));
                    // The share is stored here so that a later uncheck subtracts the same amount
                    // that was added.
                    textBlock.Tag = dRefundRealPrice;
                    RefundPayment = Math.Round(RefundPayment + dRefundRealPrice, 2, MidpointRounding.AwayFromZero);
                    // The check is refused when the total before this payment already reached the
                    // overpayment. Clearing the box raises Unchecked, which subtracts the share
                    // just added using the Tag set above.
                    if (dChaoEAdddNoConsume <= Math.Round(RefundPayment - dRefundRealPrice, 2, MidpointRounding.AwayFromZero))
                    {
                        checkBox.IsChecked = false;
                        Toast.makeText(gdBackSettleAccountDetail, Application.Current.TryFindResource("str_Toreturnthispaymentmethodpleasecancelothercheckedpaymentmethodsfirst").ToString()).show();
                    }
                }
                else
                {
                    textBlock.Visibility = Visibility.Collapsed;
                    textBlock.Text = "";
                    textBlock.Tag = 0;
                    RefundPayment = Math.Round(RefundPayment - dRefundRealPrice, 2, MidpointRounding.AwayFromZero);
                }
            }

        }

        #region 绑定按钮事件

        //关闭按钮事件
        private void GdClse_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Closing reports code 1 with an empty list. OnSuccessed is invoked without a null
            // check, so a subscriber must be attached before this runs.
            this.OnSuccessed(1, new List<PaymentListItem>());
            Close();
        }

        /// <summary>
        /// 取消及退款按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The action depends on the button's label. If it contains the localized refund text
            // (set by SetBtnContent), the selected payments are refunded with code 2; otherwise it
            // reports code 1.
            if (btn_cancel.Content.ToString().IndexOf(Application.Current.TryFindResource("str_refund").ToString()) > -1)
            {
                // With a single payment the list was already filled on Loaded, so it is only
                // rebuilt from the checkboxes when there are several payments.
                if (this.PaymentListItemList.Count > 1)
                {
                    GetSelectPaymentListItemList();
                }
                if (!CheckSelectPaymentListItemList())
                {
                    return;
                }
                this.OnSuccessed(2, SelectPaymentListItemList);
            }
            else
            {
                this.OnSuccessed(1, new List<PaymentListItem>());
            }
            Close();
        }

        /// <summary>
        /// 检查是否选择了退款支付方式
        /// </summary>
        /// <returns></returns>
        private bool CheckSelectPaymentListItemList()
        {
            // An empty selection blocks the refund and shows a toast, leaving the window open.
            if (SelectPaymentListItemList.Count == 0)
            {
                Toast.makeText(gdBackSettleAccountDetail, Application.Current.TryFindResource("str_Pleaseselectthepaymentmethodtoberefundedfirst").ToString()).show();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 确定按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The selection is refreshed before the label test, so both the refund and the
            // checkout paths pass the current checkbox state to OnSuccessed.
            if (this.PaymentListItemList.Count > 1)
            {
                GetSelectPaymentListItemList();
            }
            if (btn_ok.Content.ToString().IndexOf(Application.Current.TryFindResource("str_refund").ToString()) > -1)
            {
                //退款
                if (!CheckSelectPaymentListItemList())
                {
                    return;
                }
                this.OnSuccessed(2, SelectPaymentListItemList);
            }
            else
            {
                // The checkout is blocked when a coupon on the order is worth no more than the
                // overpayment. Passing 0 means any single such coupon triggers the check.
                if (!CheckPaymentQuan(this.PaymentListItemList, 0))
                {
                    return;
                }
                this.OnSuccessed(3, this.SelectPaymentListItemList);
            }
            Close();
        }

        /// <summary>
        /// 检查选择支付方式是否跟多出抵消且是否存在多余优惠券
        /// </summary>
        /// <param name="checkOutPaymentList"></param>
        /// <returns></returns>
        private bool CheckPaymentQuan(List<PaymentListItem> checkOutPaymentList, int QuanCount)
        {
            // Only coupon types, voucher types and Pmid1002 entries without a member number are
            // considered, and only while the overpayment is positive.
            if (checkOutPaymentList.Where(o => o.pmtype == PublicClass.QITAQUAN_TYPE_ID || o.pmtype == PublicClass.DAIJINQUAN_TYPE_ID || (o.pmid == PublicClass.Pmid1002 && string.IsNullOrEmpty(o.memberno))).Count() > QuanCount && dChaoEAdddNoConsume > 0)
            {
                foreach (var item in checkOutPaymentList.Where(o => o.pmtype == PublicClass.QITAQUAN_TYPE_ID || o.pmtype == PublicClass.DAIJINQUAN_TYPE_ID || (o.pmid == PublicClass.Pmid1002 && string.IsNullOrEmpty(o.memberno))).ToList())
                {
                    // Vouchers are compared by originalamount and the others by price. For
                    // example, with an overpayment of 20, a voucher worth 15 blocks the checkout
                    // and one worth 25 passes.
                    if ((item.pmtype == PublicClass.DAIJINQUAN_TYPE_ID ? item.originalamount : item.price) <= dChaoEAdddNoConsume)
                    {
                        Toast.makeText(gdBackSettleAccountDetail, Application.Current.TryFindResource("str_Thereareredundantcouponsintheorderpleasecancelbeforeclosing").ToString()).show();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the selection from the checked boxes, ordered from highest to lowest price. If
        /// an exception occurs (for example, a null IsChecked), it is swallowed and the items added
        /// so far are kept unsorted.
        /// </summary>
        private void GetSelectPaymentListItemList()
        {
            try
            {
                this.SelectPaymentListItemList = new List<PaymentListItem>();

                foreach (RefundPaymentControl refundPaymentControl in wPPayMentList.Children)
                {
                    if (refundPaymentControl != null)
                    {
                        CheckBox checkBox = refundPaymentControl.FindName("chk_Payment") as CheckBox;
                        if (checkBox != null)
                        {
                            if (checkBox.IsChecked.Value)
                            {
                                this.SelectPaymentListItemList.Add(refundPaymentControl.PaymentListItem);
                            }
                        }
                    }
                }
                // Sorting by descending price fixes the order in which the subscriber receives the
                // refunded payments.
                SelectPaymentListItemList = SelectPaymentListItemList.OrderByDescending(o => o.price).ToList();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Clears the child elements and drops both lists when the window unloads. Any later access
        /// to these lists would then hit null.
        /// </summary>
        private void RefundWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdmain.Children.Clear();
                PaymentListItemList = null;
                SelectPaymentListItemList = null;
            }
            catch (Exception)
            {
            }
        }

    }
}
