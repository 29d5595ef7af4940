/*
 * Response that extends ApiModel with one CheckCouponCodeSearch record holding coupon and deal
 * details for a checked code.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class CheckCouponCodeSearchModel : PelvaVia.Catering.Models.Common.ApiModel
    {
        public CheckCouponCodeSearch info { get; set; }
    }

    public class CheckCouponCodeSearch
    {
        public double couponBuyPrice { get; set; }

        public int couponCancelStatus { get; set; }

        public string couponCode { get; set; }

        public string couponStatusDesc { get; set; }

        /// <summary>
        /// couponUseTime and dealBeginTime are held as raw strings, so any conversion to DateTime
        /// has to happen wherever they are used.
        /// </summary>
        public string couponUseTime { get; set; }

        public string dealBeginTime { get; set; }

        public string dealTitle { get; set; }

        public double dealValue { get; set; }

        public string verifyAcct { get; set; }

        public string verifyType { get; set; }

        public bool isVoucher { get; set; }

        public int dealId { get; set; }

        public int volume { get; set; }

        public double singleValue { get; set; }
    }
}
