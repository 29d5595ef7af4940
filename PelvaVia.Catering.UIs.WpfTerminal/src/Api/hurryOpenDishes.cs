using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 催开单商品接口
    /// </summary>
    public class hurryOpenDishes : BaseApi
    {
        /// <summary>
        /// Hurries several open dishes at once, identified by their keys.
        /// </summary>
        public bool Post(hurryOpenDishesBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }

        public class hurryOpenDishesBizContent
        {
            /// <summary>
            /// 台桌代码
            /// </summary>
            public string tableNo { get; set; }
            /// <summary>
            /// 所催菜品的主键列表
            /// </summary>
            public List<string> list { get; set; }
            /// <summary>
            /// 催菜操作员
            /// </summary>
            public string epNo { get; set; }
            /// <summary>
            /// 催单类型 1当次 ，2全部
            /// </summary>
            public int type { get; set; }
        }
    }
}
