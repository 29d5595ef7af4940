/*
 * Posts two different payloads through the same BaseApi.PostApi path: billPreBizContent via post
 * and billRequestClass via postAll. The class name sent is billPre in both cases, so the two calls
 * differ only in the JSON fields they carry.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class billPre : BaseApi
    {
        public class billPreBizContent
        {
            public string tableno { get; set; }
            public string computerip { get; set; }
            public string epno { get; set; }
            public int dsid { get; set; }
        }
        public bool post(billPreBizContent bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }

        public class billRequestClass
        {
            public string epno { get; set; }
            public string tableno { get; set; }
            public int dsid { get; set; }
            /// <summary>
            /// member is an int and membertypeid below is a long; both serialize as plain JSON
            /// numbers.
            /// </summary>
            public int member { get; set; }
            public string useepno { get; set; }

            #region 离线开台增加字段
            public string computerip { get; set; }// 终端ip地址
            public string memberno { get; set; }// 会员卡号
            public string membername { get; set; }// 会员姓名
            public string membergrade { get; set; }// 会员等级
            public long membertypeid { get; set; }// 会员类型
            public string discountreason { get; set; }  // 免单原因
            #endregion
        }

        /// <summary>
        /// Returns true only when the server answers with code "0", and msg carries the server's
        /// text or the exception message.
        /// </summary>
        public bool postAll(billRequestClass bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
