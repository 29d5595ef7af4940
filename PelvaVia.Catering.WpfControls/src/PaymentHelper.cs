/*
 * Maps payment records and trade numbers onto PaymentType values and finds the matching payment
 * entry or account. GetPaymentType reads the name of a type-3 payment, GetPaymentTypeByTradeNo and
 * GettradeNoPayType read the leading digits of a trade number, and GetPmidPaymentType reads the
 * pmid. GetPaymentListsForSettleAccounts and GetConsumeOrChargeAccount work the other way, finding
 * the payment whose pmid equals the type's value. ChecklistPay trims a payment list down to a
 * single type-3 entry. Several steps read localized strings through Application.Current, so those
 * calls need a running WPF application with those resources available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models;
using System.Windows;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace PelvaVia.Catering.WpfControls
{
    public static class PaymentHelper
    {
        /// <summary>
        /// The pmtype value that GetPaymentType inspects by name and that ChecklistPay collapses to
        /// one entry.
        /// </summary>
        private const int TicketPmType = 3;

        /// <summary>
        /// A null model or any non-type-3 payment yields Cash. For type 3 the name is tested in
        /// order: the WeChat spellings, then the localized Alipay text, then the localized mobile
        /// payment text, and the first hit wins. For example, "WeChat Pay" lowercases to "wechat
        /// pay" and gives WeiPay. A type-3 name that matches none of these stays Cash.
        /// </summary>
        public static PaymentType GetPaymentType(payment model)
        {
            var paymentType = PaymentType.Cash;
            if (model != null && model.pmtype == TicketPmType)
            {
                if (model.pmname.IndexOf("微信") > -1 ||
                    model.pmname.ToLower().IndexOf("weixin") > -1 ||
                    model.pmname.ToLower().IndexOf("wechat") > -1)
                {
                    paymentType = PaymentType.WeiPay;
                }
                else if (model.pmname.IndexOf(Application.Current.TryFindResource("str_Alipay").ToString()) > -1)
                {
                    paymentType = PaymentType.Zhifubao;
                }
                else if (model.pmname.IndexOf(Application.Current.TryFindResource("str_Mobilepayment").ToString()) > -1)
                {
                    paymentType = PaymentType.MobilePayment;
                }
            }
            return paymentType;
        }

        /// <summary>
        /// Tests run top to bottom and the first match wins: 19 characters starting 01005 give
        /// WeShanghai; first seven characters matching 62, any digit, 0105 give MemberWeShanghai;
        /// 19 digits starting 62 give GZYlYsfPay; prefixes 51 and 81 give SHYYDyh and SHYYLvyouka;
        /// 18 digits starting 10 to 15 give WeiPay; anything else gives Zhifubao. For example,
        /// 6221234567890123456 fails the seven-character test (6221234) and so yields GZYlYsfPay.
        /// </summary>
        public static PaymentType GetPaymentTypeByTradeNo(string tradeNo)
        {
            if (!string.IsNullOrEmpty(tradeNo) && tradeNo.Length == 19 && tradeNo.Substring(0, 5) == "01005")
            {
                return PaymentType.WeShanghai;
            }
            else if (!string.IsNullOrEmpty(tradeNo) && tradeNo.Length > 7 && Regex.IsMatch(tradeNo.Substring(0, 7), @"^62\d0105$"))//会员卡小程序支付
            {
                return PaymentType.MemberWeShanghai;
            }
            else if (tradeNo.Length == 19 && Regex.IsMatch(tradeNo, @"^6([2])\d{17}$"))//银联云闪付支付
            {
                return PaymentType.GZYlYsfPay;
            }
            else if (!string.IsNullOrEmpty(tradeNo) && tradeNo.Length >= 2 && tradeNo.Substring(0, 2) == "51")//大会员扫码
            {
                return PaymentType.SHYYDyh;
            }
            else if (!string.IsNullOrEmpty(tradeNo) && tradeNo.Length >= 2 && tradeNo.Substring(0, 2) == "81")//旅游卡
            {
                return PaymentType.SHYYLvyouka;
            }
            else if (Regex.IsMatch(tradeNo, @"^1([0-5])\d{16}$"))//微信付款码
            {
                return PaymentType.WeiPay;
            }
            return PaymentType.Zhifubao;
        }

        /// <summary>
        /// pmid 1 and 9 give Zhifubao, 2 and 10 give WeiPay, and 11 gives WeiShengHuo. The
        /// remaining cases match the pmid against the enum's own numeric values, and any other pmid
        /// stays Cash. Because those labels cast enum members to int, their values must differ from
        /// 1, 2, 9, 10 and 11, or the duplicate case labels will not compile.
        /// </summary>
        public static PaymentType GetPmidPaymentType(payment pmModel)
        {
            var paymentType = PaymentType.Cash;
            switch (pmModel.pmid)
            {
                case 1: paymentType = PaymentType.Zhifubao; break;
                case 9: paymentType = PaymentType.Zhifubao; break;
                case 2: paymentType = PaymentType.WeiPay; break;
                case 10: paymentType = PaymentType.WeiPay; break;
                case 11: paymentType = PaymentType.WeiShengHuo; break;
                case (int)PaymentType.GZYlYsfPay: paymentType = PaymentType.GZYlYsfPay; break;
                case (int)PaymentType.WeShanghai: paymentType = PaymentType.WeShanghai; break;
                case (int)PaymentType.SHYYDyh: paymentType = PaymentType.SHYYDyh; break;
                case (int)PaymentType.SHYYLvyouka: paymentType = PaymentType.SHYYLvyouka; break;
                case (int)PaymentType.MemberWeShanghai: paymentType = PaymentType.MemberWeShanghai; break;
            }
            return paymentType;
        }

        /// <summary>
        /// Only the first two characters decide the result: for example, "1012..." gives "3" and
        /// "6212..." gives "20", while an unlisted prefix gives an empty string. Substring(0, 2)
        /// throws for input shorter than two characters.
        /// </summary>
        public static string GettradeNoPayType(string tradeNo)
        {
            string paytype = "";
            string tradeNoType = tradeNo.Substring(0, 2);
            if (tradeNoType == "10")
            {
                paytype = "3";
            }
            else if (tradeNoType == "20")
            {
                paytype = "13";
            }
            else if (tradeNoType == "62" || tradeNoType == "51")
            {
                paytype = "20";
            }
            else if (tradeNoType == "81")
            {
                paytype = "40";
            }
            else if (tradeNoType == "34")
            {
                paytype = "34";
            }
            else if (tradeNoType == "33")
            {
                paytype = "33";
            }
            return paytype;
        }
        /// <summary>
        /// 结账根据不同支付类型，取对应的消费账号
        /// </summary>
        /// <param name="pmt"></param>
        /// <param name="PaymentListTmp"></param>
        /// <returns></returns>
        public static payment GetPaymentListsForSettleAccounts(PaymentType pmt, List<payment> PaymentListTmp)
        {
            var payment = new payment();
            switch (pmt)
            {
                case PaymentType.Zhifubao://支付宝
                    payment = PaymentListTmp.Where(p => p.pmid == 1).FirstOrDefault();
                    break;
                case PaymentType.WeiPay://微信扫码支付
                case PaymentType.GZYlYsfPay:
                case PaymentType.SHYYDyh:
                case PaymentType.SHYYLvyouka:
                case PaymentType.MemberWeShanghai:
                case PaymentType.WeShanghai:
                    payment = PaymentListTmp.Where(p => p.pmid == (int)pmt).FirstOrDefault();
                    break;
                default:
                    payment = PaymentListTmp.Where(p => p.pmid == 2).FirstOrDefault();
                    break;
            }
            return payment;
        }

        /// <summary>
        /// Keeps the type-3 entry with the lowest pmid, renaming it to the localized mobile payment
        /// text with short name YDZF when EditPayName is true. It removes the other type-3 entries
        /// from listPay itself and returns the same list. For example, type-3 pmids 5, 2 and 8
        /// leave only pmid 2. Any exception returns listPay as it stood at that point.
        /// </summary>
        public static List<payment> ChecklistPay(List<payment> listPay, bool EditPayName = true)
        {
            try
            {
                // ToList builds a separate list, so removing entries from listPay inside the loop
                // does not disturb the iteration; enumerating listPay directly while removing
                // would throw InvalidOperationException.
                List<payment> selectTicket = listPay.Where(o => o.pmtype == TicketPmType).OrderBy(t => t.pmid).ToList();
                if (selectTicket != null && selectTicket.Count > 0)
                {
                    for (int i = 0; i < selectTicket.Count; i++)
                    {
                        if (i == 0)
                        {
                            if (EditPayName)
                            {
                                selectTicket[0].pmname = Application.Current.TryFindResource("str_Mobilepayment").ToString();
                                selectTicket[0].pmnamesp = "YDZF";
                            }
                        }
                        else
                        {
                            ListPayRemovePayment(listPay, selectTicket[i]);
                        }
                    }
                }
                return listPay;
            }
            catch (Exception)
            {
                return listPay;
            }
        }

        /// <summary>
        /// List.Remove drops only the first matching occurrence, and a null entry is skipped
        /// without touching the list.
        /// </summary>
        private static void ListPayRemovePayment(List<payment> listPay, payment paymentTmp)
        {
            if (paymentTmp != null)
            {
                listPay.Remove(paymentTmp);
            }
        }

        /// <summary>
        /// 获取消费方式或充值帐户
        /// </summary>
        /// <param name="listPay"></param>
        /// <param name="currentPaymentType"></param>
        /// <param name="payTypeInfo"></param>
        /// <returns></returns>
        public static string GetConsumeOrChargeAccount(List<payment> listPay, PaymentType currentPaymentType, int payTypeInfo, out string product_desc)
        {
            string Account = "";
            // An out parameter must be assigned on every path, so it is set to "" before any
            // lookup can skip the assignment further down.
            product_desc = "";
            payment pmtmptemp = null;
            if (listPay != null)
            {
                switch (currentPaymentType)
                {
                    case PaymentType.Zhifubao:
                        pmtmptemp = listPay.Where(o => o.pmid == 1).FirstOrDefault();
                        break;
                    case PaymentType.WeiPay:
                    case PaymentType.GZYlYsfPay:
                    case PaymentType.SHYYDyh:
                    case PaymentType.SHYYLvyouka:
                    case PaymentType.MemberWeShanghai:
                    case PaymentType.WeShanghai:
                        pmtmptemp = listPay.Where(o => o.pmid == (int)currentPaymentType).FirstOrDefault();
                        break;
                }
            }
            if (pmtmptemp != null)
            {
                if (payTypeInfo == 2)//充值
                {
                    Account = string.IsNullOrEmpty(pmtmptemp.charge_account) ? "" : pmtmptemp.charge_account;//充值账户
                }
                else
                {
                    Account = string.IsNullOrEmpty(pmtmptemp.consume_account) ? "" : pmtmptemp.consume_account;//消费账户
                }
                product_desc = string.IsNullOrEmpty(pmtmptemp.product_desc) ? "" : pmtmptemp.product_desc;
            }
            return Account;
        }
    }
}
