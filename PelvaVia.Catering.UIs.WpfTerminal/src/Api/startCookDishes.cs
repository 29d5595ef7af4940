/*
 * Asks the server to start cooking a bill detail line through the inherited PostApi. The request
 * carries the bill's order position, the detail id, the number of portions as a double and the
 * executor's number.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class startCookDishes : BaseApi
    {
        /// <summary>
        /// 起菜接口
        /// </summary>
        /// <returns></returns>
        public bool post(startCookDishesClass bizContent, out string msg, out string code)
        {
            // The result, msg and code all come straight from PostApi; nothing is validated before
            // sending.
            return PostApi(bizContent, out msg, out code);
        }
        /// <summary>
        /// The detail id is a string, while the order position is an int.
        /// </summary>
        public class startCookDishesClass
        {
            /// <summary>
            /// 账单点菜顺序
            /// </summary>
            public int billdetailedorder { get; set; }
            /// <summary>
            /// 账单明细id
            /// </summary>
            public string billdetailedid { get; set; }
            /// <summary>
            /// 起菜份数
            /// </summary>
            public double dishescount { get; set; }
            /// <summary>
            /// 执行人编号
            /// </summary>
            public string gamerno { get; set; }
        }
    }
}
