namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 称重接口
    /// </summary>
    public class weighingDishes : BaseApi
    {
        /// <summary>
        /// 称重接口
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool post(weighingDishesRequestsClass bizContent, out string msg, out string code)
        {
            // Sends the weighed amount for one bill line; the result and out values come from
            // PostApi.
            return PostApi(bizContent, out msg, out code);
        }

        /// <summary>
        /// 称重接口参数
        /// </summary>
        public class weighingDishesRequestsClass
        {
            /// <summary>
            /// 称重量
            /// </summary>
            public double czCount { get; set; }
            /// <summary>
            /// 账单明细id
            /// </summary>
            public string billdetailedId { get; set; }
        } 

    }
}
