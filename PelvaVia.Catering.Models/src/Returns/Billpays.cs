namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// One payment entry on a bill. A bill can have several of these, one per payment method, all
    /// tied to it by billid.
    /// </summary>
    public class Billpays
    {

        /// <summary>
        /// 账单付款Id
        /// </summary>
        public string billpayid { get; set; }
        /// <summary>
        /// 账单Id
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public int ognid { get; set; }
        /// <summary>
        /// 账单金额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 原始账单金额
        /// </summary>
        public double sourceamount { get; set; }
        /// <summary>
        /// 账单比例
        /// </summary>
        public double ratio { get; set; }
        /// <summary>
        /// 付款方式Id
        /// </summary>
        public int pmid { get; set; }
        /// <summary>
        /// pmname
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 会员编码
        /// </summary>
        public string memberno { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// membertype
        /// </summary>
        public string membertype { get; set; }
        /// <summary>
        /// serialno
        /// </summary>
        public string serialno { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// consumeid
        /// </summary>
        public int consumeid { get; set; }
        /// <summary>
        /// paymode
        /// </summary>
        public int paymode { get; set; }
        /// <summary>
        /// payuserid
        /// </summary>
        public int payuserid { get; set; }
        /// <summary>
        /// paydate
        /// </summary>
        public string paydate { get; set; }
        /// <summary>
        /// paytime
        /// </summary>
        public string paytime { get; set; }
        /// <summary>
        /// payshift
        /// </summary>
        public int payshift { get; set; }
        /// <summary>
        /// changeamount
        /// </summary>
        public double changeamount { get; set; }
        /// <summary>
        /// pmtype
        /// </summary>
        public int pmtype { get; set; }
        /// <summary>
        /// isnointegralflag
        /// </summary>
        public int isnointegralflag { get; set; }
        /// <summary>
        /// isnochangeflag
        /// </summary>
        public int isnochangeflag { get; set; }
        /// <summary>
        /// isnoCashboxflag
        /// </summary>
        public int isnoCashboxflag { get; set; }
        /// <summary>
        /// isnoinvoiceflag
        /// </summary>
        public int isnoinvoiceflag { get; set; }
        /// <summary>
        /// gzcompany
        /// </summary>
        public string gzcompany { get; set; }
        /// <summary>
        /// gzcustom
        /// </summary>
        public string gzcustom { get; set; }
        /// <summary>
        /// gzphone
        /// </summary>
        public string gzphone { get; set; }
    }
}
