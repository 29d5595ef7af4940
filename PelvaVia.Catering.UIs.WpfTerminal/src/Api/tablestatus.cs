/*
 * Fetches the current state of every table in one request and returns it as
 * tableStatusRequestClass rows. Each row holds the table id and number, status, consumption, dish
 * count, opening time, diner count and bill id.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 获取全部台桌状态
    /// </summary>
    public class tablestatus : BaseApi
    {
        public List<tableStatusRequestClass> get(out string msg, out string code)
        {
            List<tableStatusRequestClass> items = new List<tableStatusRequestClass>();
            // No request body is sent; msg and code come straight from GetApi and are not
            // inspected here.
            List<tableStatusRequestClass> statuses = GetApi<tableStatusRequestClass>(out msg, out code);

            if (null != statuses && statuses.Count() > 0)
            {
                // Callers always get a list: when GetApi returns null or no rows, the empty list
                // made above is returned instead.
                items = statuses;
            }

            return items;
        }

        /// <summary>
        /// opentime stays a string as received; printflag and remarkflag are integer flags, with
        /// remarkflag documented as 1 for on and 0 for off.
        /// </summary>
        public class tableStatusRequestClass
        {
            /// <summary>
            /// 台桌id
            /// </summary>
            public int tableid { get; set; }
            /// <summary>
            /// 台号
            /// </summary>
            public string tableno { get; set; }
            /// <summary>
            /// 台桌当前状态
            /// </summary>
            public int tablestatus { get; set; }
            /// <summary>
            /// 开台是否已打印小票
            /// </summary>
            public int printflag { get; set; }
            /// <summary>
            /// 桌台备注标识(1开启，0关闭)
            /// </summary>
            public int remarkflag { get; set; }
            /// <summary>
            /// 台桌消费
            /// </summary>
            public double consume { get; set; }
            /// <summary>
            /// 台桌下单数量
            /// </summary>
            public int dishescount { get; set; }
            /// <summary>
            /// 台桌开台时间
            /// </summary>
            public string opentime { get; set; }
            /// <summary>
            /// 台桌就餐人数
            /// </summary>
            public int member { get; set; }
            /// <summary>
            /// 账单id
            /// </summary>
            public int blid { get; set; }
            /// <summary>
            /// 桌台名称
            /// </summary>
            public string tablename { get; set; }
        }
    }
}
