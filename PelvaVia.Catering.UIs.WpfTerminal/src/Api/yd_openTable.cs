
/*
 * Posts a yd_openTableBizContent through the inherited PostApi and returns its result, msg and
 * code unchanged.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class yd_openTable : BaseApi
    {
        public bool post(yd_openTableBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }
        /// <summary>
        /// 使用台位 5 临时台位使用统一这个
        /// </summary>
        public class yd_openTableBizContent
        {
            public string epno { get; set; }
            public string tableno { get; set; }
            public int member { get; set; }
            public int tables { get; set; }
            public string userepno { get; set; }
            public string message { get; set; }
            /// <summary>
            /// Read-only and computed on every read, since each access builds a new getPeriodTime
            /// and returns its GetPeriodTimeId result, so callers cannot set it and the value is
            /// fetched afresh each time rather than stored.
            /// </summary>
            public int ptid { get { return new getPeriodTime().GetPeriodTimeId(); } }
            public int usingtype { get; set; }
            public int devicetype { get; set; } 
        }
    }
}
