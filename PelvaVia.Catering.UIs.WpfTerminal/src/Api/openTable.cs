/*
 * Posts an open-table request through BaseApi's PostApi with the operator, table, diner count and
 * related settings, and returns its result. The period id is not set by callers but read from
 * getPeriodTime.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 开台接口
    /// </summary>
    public class openTable : BaseApi
    {
        public bool post(openTableBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }

        public class openTableBizContent
        {
            /// <summary>
            /// 员工代码
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 台桌代码
            /// </summary>
            public string tableno { get; set; }
            /// <summary>
            /// 就餐人数
            /// </summary>
            public int member { get; set; }
            /// <summary>
            /// 台位数
            /// </summary>
            public int tables { get; set; }
            /// <summary>
            /// 当前操作员
            /// </summary>
            public string userepno { get; set; }
            /// <summary>
            /// 留言备注
            /// </summary>
            public string message { get; set; }
            public int ptid
            {
                get {
                    // Each read makes a server request for the period scheme and yields 0 when no
                    // period covers the current time; reading it more than once repeats the
                    // request.
                    return new getPeriodTime().GetPeriodTimeId();
                }
            }
            /// <summary>
            /// 1正餐,0临时就餐
            /// </summary>
            public int usingtype { get; set; }
            /// <summary>
            /// 终端类型0PC、1PAD、2手机、3第三方平台
            /// </summary>
            public int devicetype { get; set; }
        }
    }
}
