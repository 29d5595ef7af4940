/*
 * Holds the data handed to a payment window as settable properties with no logic: the payment
 * model and type, the amount and whether it can be edited, trade and bill numbers, coupon amounts,
 * goods, payment ids and the member card.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models
{
    public class PayWindowSource
    {
        public payment PmModel { get; set; }
        public object Params { get; set; }
        public double Money { get; set; }
        public bool CanEditMoney { get; set; }
        public PaymentType PmType { get; set; }
        public string Tradeno { get; set; }
        public double AlipayPrice { get; set; }
        public double CouponsPrice { get; set; }
        public double MemberCouponsPrice { get; set; }
        public string BillTime { get; set; }
        public string Billno { get; set; }
        public List<GoodInfo> Goods { get; set; }
        public int[] Pmids { get; set; }
        public string MemberCard { get; set; }
        public int PayTypeInfo { get; set; }
    }
}
