namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 催菜接口
    /// </summary>
    public class hurryDishes : BaseApi
    {
        /// <summary>
        /// Sends a hurry request for one dish at one table. Success is whatever PostApi reports.
        /// </summary>
        public bool post(hurryDishesBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }

        /// <summary>
        /// 催菜的类
        /// </summary>
        public class hurryDishesBizContent
        {
            /// <summary>
            /// 台桌代码
            /// </summary>
            public string tableNo { get; set; }
            /// <summary>
            /// 菜品代码
            /// </summary>
            public string dishesNo { get; set; }
            /// <summary>
            /// 当前操作员
            /// </summary>
            public string epNo { get; set; }
        }
    }
}
