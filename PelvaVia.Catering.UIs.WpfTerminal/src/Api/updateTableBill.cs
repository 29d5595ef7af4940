/*
 * Sends an updateTableBillBizContent through the inherited PostApi, and the nested class gives the
 * fields of that request.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class updateTableBill : BaseApi
    {
        public bool post(updateTableBillBizContent bizContent, out string msg, out string code)
        {
            // Returns PostApi's result as is and passes its msg and code outputs straight back to
            // the caller.
            return PostApi(bizContent, out msg, out code);
        }
        /// <summary>
        /// 更新台位使用 1
        /// </summary>
        public class updateTableBillBizContent {
            public string tableNo { get; set; }
            public int member { get; set; }
            public string message { get; set; }
            public string useEpNo { get; set; }
            public string epno { get; set; }
            public int dcbflag { get; set; }
        }
    }
}
