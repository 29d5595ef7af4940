/*
 * Posts a table-merge request through BaseApi's PostApi and returns its result. The body names the
 * operator, the main table number, the list of table numbers to merge into it, and the isplot
 * flag, which is documented as whether to split across the tables.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 并台（合台）V2接口
    /// </summary>
    public class mergeTable : BaseApi
    {
        public bool post(mergeTableBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }

        /// <summary>
        /// 并台（合台）接口传值类
        /// </summary>
        public class mergeTableBizContent
        {
            /// <summary>
            /// 员工代码
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 主台桌号
            /// </summary>
            public string tableno { get; set; }
            /// <summary>
            /// 此变量传入strList
            /// </summary>
            public List<string> mergetablenolist { get; set; }
            /// <summary>
            /// 是否分摊到各桌
            /// </summary>
            public int isplot { get; set; }
        }
    }
}
