namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class changeTable : BaseApi
    {
        /// <summary>
        /// 换台接口
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool post(changeTableBizContent bizContent, out string msg, out string code)
        {
            // One call covers both a plain table move and a bill merge, chosen by isplot and
            // changetableno.
            return PostApi(bizContent, out msg, out code);
        }
        public class changeTableBizContent
        {
            /// <summary>
            /// 员工编号
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 餐台编号
            /// </summary>
            public string tableno { get; set; }
            /// <summary>
            /// 有值就为合并账单  
            /// </summary>
            public string changetableno { get; set; }
            /// <summary>
            /// 是否换台账单编号 0：是  1：合并账单
            /// </summary>
            public int isplot { get; set; }
        }
    }
}
