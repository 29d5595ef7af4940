/*
 * Fetches the sold-out dish data for the current meal period. get sends a request body whose
 * period id is computed on read through getPeriodTime. It returns only the second list of the
 * first result row, and the other two lists are dropped.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 所有售罄商品数据接口
    /// </summary>
    public class getSellOffDishes : BaseApi
    {
        /// <summary>
        /// 获得售罄商品
        /// </summary>
        /// <param name="msg">消息文本。</param>
        /// <param name="code">请求返回码。0代表返回数据正常。1代表返回出现错误</param>
        /// <returns></returns>
        public List<getSellOffDishesListItem> get(out string msg, out string code)
        {
            var bizContent = new getSellOffDishesBizContent();
            List<getSellOffDishesListItem> soldOutDishes = new List<getSellOffDishesListItem>();

            List<getSellOffDishesResult> results = GetApi<getSellOffDishesResult>(bizContent, out msg, out code);
            if (null != results && results.Count() > 0)
            {
                // list2 is the list whose field comment describes several kinds of sold-out
                // entries combined; it is returned as-is and may be null.
                soldOutDishes = results[0].list2;
            }

            // When the request yields no rows, an empty list is returned.
            return soldOutDishes;
        }

        private class getSellOffDishesBizContent
        {
            /// <summary>
            /// rcid is fixed at 0 and has no setter.
            /// </summary>
            public int rcid
            {
                get
                {
                    return 0;
                }
            }
            public int ptid { 
                get {
                    // Every read of ptid requests the period scheme from the server and returns 0
                    // when no period covers the current time.
                    return new getPeriodTime().GetPeriodTimeId();
                }
            }
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public class getSellOffDishesResult
        {
            public List<getSellOffDishesListItem> list1 { get; set; }//沽清明细列表[tbdailylist]
            public List<getSellOffDishesListItem> list2 { get; set; }//该返回中包括的沽清信息为无差市沽清、时段沽清、长期沽清、日沽清信息.[tbdiccook]
            public List<getSellOffDishesListItem> list3 { get; set; }//日沽清列表[tbdaysaleoff]
        }

        /// <summary>
        /// A null salenum is documented as unlimited sale; the three flag fields each use 1 for
        /// sold out in that category.
        /// </summary>
        public class getSellOffDishesListItem
        {
            /// <summary>
            /// 商品编号
            /// </summary>
            public int dishesid { get; set; }
            /// <summary>
            /// 商品名称
            /// </summary>
            public string dishesname { get; set; }
            /// <summary>
            /// 商品代码
            /// </summary>
            public string dishesno { get; set; }
            /// <summary>
            /// 售罄数量：为空代表可以无限销售
            /// </summary>
            public int? salenum { get; set; }
            /// <summary>
            /// 时段沽清状态：0代表无沽清；1代表时段沽清
            /// </summary>
            public int periodsaleoff { get; set; }
            /// <summary>
            /// 日沽清状态：0代表无沽清；1代表日沽清
            /// </summary>
            public int daysaleoff { get; set; }
            /// <summary>
            /// 长期沽清状态：0代表无沽清；1代表长期沽清
            /// </summary>
            public int longsaleoff { get; set; }
            /// <summary>
            /// 助记符
            /// </summary>
            public string mnemonic { get; set; }
        }
    }
}
