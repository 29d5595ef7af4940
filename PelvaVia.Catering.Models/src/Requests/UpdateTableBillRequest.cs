/*
 * Updates an open table's bill: guest counts, remark, server, tea, service and minimum charges,
 * service ratio, and who authorized each charge change.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class UpdateTableBillRequest
    {
        public string orderTag { get; set; }
        public string epno { get; set; }
        public string tableNo { get; set; }
        public int member { get; set; }
        public string message { get; set; }
        public string useEpNo { get; set; }
        public double teaPrice { get; set; }
        public double servicePrice { get; set; }
        public double lowPrice { get; set; }
        public int tables { get; set; }
        public int checkflag { get; set; }
        public double serviceproportion { get; set; }
        /// <summary>
        /// By their names, the three accredit strings go with the tea price, the service price and
        /// the service ratio.
        /// </summary>
        public string teaaccredit { get; set; }
        public string serviceaccredit { get; set; }
        public string serviceproportionaccredit { get; set; }
    }
}
