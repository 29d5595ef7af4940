/*
 * Displays one member top-up record. The constructor takes a display index and a MemChargeReturns.
 * LoadInfo copies the record's ids and pay type into public properties and fills the labels with
 * amounts, time and pay-method name. Clicking the cancel label builds a summary sentence from the
 * label texts and raises CancelClick with it, so the handler receives the same time, method and
 * amount the user sees. Unloading drops the record and label references.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    /// <summary>
    /// 已收冲值消息界面
    /// </summary>
    public partial class MemChargePannel : UserControl
    {
        public MemChargeReturns mcr;
        string index = "";
        
        /// <summary>
        /// Loads no record, so the properties stay null or 0 and the labels keep their XAML
        /// defaults.
        /// </summary>
        public MemChargePannel()
        {
            InitializeComponent();
        }
        public MemChargePannel(string index,MemChargeReturns memChargeReturn)
        {
            InitializeComponent();
            mcr = memChargeReturn;
            this.index = index;
            LoadInfo(index, memChargeReturn);
        }

        /// <summary>
        /// 解析MemChargeReturns
        /// </summary>
        /// <param name="index"></param>
        /// <param name="memChargeReturn"></param>
        private void LoadInfo(string index, MemChargeReturns memChargeReturn)
        {
            biz_id = memChargeReturn.bizId;
            businessno = memChargeReturn.chargeId;
            payType = memChargeReturn.payType;
            lbl_index.Content = index;
            // Amounts are divided by 100 and shown with two decimals: a fee of 1250 becomes
            // "12.50". The same divisor applies to the award fee and to the total fee, whose text
            // is placed into the str_Rechargeamount0 format.
            double fenPerYuan = 100;
            lbl_ssje.Content = (Convert.ToDouble(memChargeReturn.fee) / fenPerYuan).ToString("F2");
            // Only the time of day is shown; the date part of payTime is dropped.
            lbl_time.Content = memChargeReturn.payTime.ToString("HH:mm:ss");
            lbl_jlje.Content = (Convert.ToDouble(memChargeReturn.awardFee) / fenPerYuan).ToString("F2");
            double totalFee = Convert.ToDouble(memChargeReturn.totalFee);
            lbl_czje.Content = string.Format(Application.Current.TryFindResource("str_Rechargeamount0").ToString(), (totalFee / fenPerYuan).ToString("F2"));

            // Codes 1 to 6 map to fixed resource texts, with 3 and 5 both shown as WeChat payment.
            // Any other code shows the pmname of the matching PaymentListsForMemCharge entry, or
            // str_Other when there is no match or the name is empty.
            int tempPayType = payType;
            if (tempPayType == 1)
            {
                lbl_zffs.Content = Application.Current.TryFindResource("str_Cash").ToString();//"现金";
            }
            else if (tempPayType == 2)
            {
                lbl_zffs.Content = Application.Current.TryFindResource("str_Bankcard").ToString();//"银行卡";
            }
            else if (tempPayType == 3)
            {
                lbl_zffs.Content = Application.Current.TryFindResource("str_WeChatpayment").ToString();  //微信支付
            }
            else if (tempPayType == 4)
            {
                lbl_zffs.Content = Application.Current.TryFindResource("str_PaywithAliPay").ToString(); //支付宝支付
            }
            else if (tempPayType == 5)
            {
                lbl_zffs.Content = Application.Current.TryFindResource("str_WeChatpayment").ToString(); //微信支付
            }
            else if (tempPayType == 6)
            {
                lbl_zffs.Content = Application.Current.TryFindResource("str_Manualadjustment").ToString(); //手动调整
            }
            else
            {
                var currentPayment = BasicsStaticInformationClass.PaymentListsForMemCharge.Where(o => o.pmid == tempPayType).FirstOrDefault();
                if (currentPayment != null && !string.IsNullOrEmpty(currentPayment.pmname))
                {
                    lbl_zffs.Content = currentPayment.pmname;//其他
                }
                else
                {
                    lbl_zffs.Content = Application.Current.TryFindResource("str_Other").ToString();//其他
                }
            }
        }
        
        /// <summary>
        /// Needs a subscriber before the cancel label is clicked, as it is raised without a null
        /// check.
        /// </summary>
        public event CancelClickHandler CancelClick;
        public delegate void CancelClickHandler(object sender, String info, EventArgs e);
        public string biz_id { get; set; }
        public string businessno { get; set; }
        public int payType { get; set; }
        public string chargeInfo { get; set; }

        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbl_cancel_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Rebuilt on every click from the current label contents, passed as format arguments
            // 0, 1 and 2 (time, pay method, paid amount), so it matches what is displayed.
            chargeInfo = string.Format(Application.Current.TryFindResource("str_0Received12yuan").ToString(), lbl_time.Content.ToString(), lbl_zffs.Content.ToString(), lbl_ssje.Content.ToString());//"0时间，收银员已收1元2金额";
            CancelClick(this, chargeInfo, new EventArgs());
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the record, the text properties and the named label fields on unload; any
                // exception is swallowed.
                mcr = null;
                chargeInfo = null;
                biz_id = null;
                businessno = null;
                lbl_index = null;
                lbl1 = null;
                lbl_ssje = null;
                lbl_zffs = null;
                lbl_cancel = null;
                lbl_time = null;
                lbl2 = null;
                lbl_jlje = null;
                lbl_czje = null;
            }
            catch (Exception)
            {
            }

        }
    }
}
