/*
 * Holds one store-settings record as auto-properties on top of ApiModel, with no logic of its own:
 * mostly int flags and codes, six strings, one double and one bool. An int left unset reads 0 and
 * a string left unset reads null, so callers see those defaults for any setting that was never
 * assigned.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.BasicData
{
    /// <summary>
    /// Store settings answered by "getsysconfig"; the POS copies each one into Public at login.
    /// The payment channels come as text ("null" or empty when none is set).
    /// </summary>
    public class SystemConfigModel : ApiModel
    {
        public int memberCouponReminder { get; set; }
        public string logotype { get; set; }
        public int choosedishesflag { get; set; }
        public int lengthtime { get; set; }
        public int logisticsisopen { get; set; }
        public int invoiceflag { get; set; }
        public int multilingual { get; set; }
        public int meituansplit { get; set; }
        public int dailytype { get; set; }
        public int id { get; set; }
        public int jejdvalue { get; set; }
        public int isonline { get; set; }
        public int invoicedefault { get; set; }
        public int checkprintdefault { get; set; }
        public int preprintdefault { get; set; }
        public int preprinttype { get; set; }
        public int preprintlanguage { get; set; }
        public int preprintsecondlanguage { get; set; }
        public int checkprinttype { get; set; }
        public int checkprintlanguage { get; set; }
        public int checkprintsecondlanguage { get; set; }
        public int orglogintype { get; set; }
        public int closeaccountsrefunt { get; set; }
        public int gratuityflag { get; set; }
        public int parentchildflag { get; set; }
        public int defaultorderer { get; set; }
        /// <summary>
        /// Left unset, this is null rather than the "null" text, so a check for no channel has to
        /// cover null, "null" and empty alike; the same holds for alipaymentchannel.
        /// </summary>
        public string paymentchannel { get; set; }
        public string alipaymentchannel { get; set; }
        public int takeoutstatus { get; set; }
        public int threepartydiscount { get; set; }
        public string teaname { get; set; }
        public string servicename { get; set; }
        public int omsid { get; set; }
        public int weighingdishes { get; set; }
        public int smallchangeflag { get; set; }
        /// <summary>Custom remarks, and per reason type (give, free, discount) custom reasons: 1 on.</summary>
        public int remarkcustom { get; set; }
        public int givecustom { get; set; }
        public int freecustom { get; set; }
        public int discountcustom { get; set; }
        /// <summary>0: a reason is required.</summary>
        public int reasontype { get; set; }
        public int chineseFoodJejdValue { get; set; }
        /// <summary>
        /// The only bool here; an unset value reads false.
        /// </summary>
        public bool needPayConfirm { get; set; }
        public int staffmeal { get; set; }
        /// <summary>Default number of diners.</summary>
        public int member { get; set; }
        public int invoiceSplit { get; set; }
        public int change_dishescount { get; set; }
        public int invoicechannel { get; set; }
        public int isdepositmanage { get; set; }
        public int deposittype { get; set; }
        /// <summary>
        /// Being a double, an amount like 0.1 is held only approximately, so sums and equality
        /// tests on it can be off in the last digits.
        /// </summary>
        public double depositmoney { get; set; }
        public int automaticcheckout { get; set; }
        public int intelligencetype { get; set; }
        public int ganyingordertype { get; set; }
        public string skillgroup { get; set; }
        public int openwshstorecard { get; set; }
    }
}
