/*
 * Posts an order for a table through BaseApi's PostApi and returns its result. The request body
 * carries the table, the period id, the diner count, device data and a list of ordered dish lines.
 * Each line holds prices, quantities, staff ids, flags and optional practice selections.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class orderDishes : BaseApi
    {
        public bool postOrderDishes(orderDishesBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }
        /// <summary>
        /// ptid is a string here, while getPeriodTime.GetPeriodTimeId returns an int, so callers
        /// convert the id themselves; openTable instead computes it on read.
        /// </summary>
        public class orderDishesBizContent
        {
            /// <summary>
            /// 台桌代码
            /// </summary>
            public string tableNo { get; set; }
            /// <summary>
            /// 桌台信息密钥
            /// </summary>
            public string infokey { get; set; }
            /// <summary>
            /// 操作端IP
            /// </summary>
            public string computerip { get; set; }
            /// <summary>
            /// 时段编号
            /// </summary>
            public string ptid { get; set; }
            /// <summary>
            /// 就餐人数
            /// </summary>
            public int member { get; set; }

            public string deviceno { get; set; }

            /// <summary>
            /// Each element is one ordered dish line; practice selections travel inside each line
            /// rather than at order level.
            /// </summary>
            public List<orderDishesListItem> dishesList { get; set; }
            /// <summary>
            /// 1正餐,0临时就餐
            /// </summary>
            public int usingtype { get; set; }
            /// <summary>
            /// 终端类型0PC、1PAD、2手机、3第三方平台
            /// </summary>
            public int devicetype { get; set; }

            /// <summary>
            /// 整单备注
            /// </summary>
            public string wholenote { get; set; }
        }


        public class orderDishesListItem
        {
            /// <summary>
            /// 点菜单编号
            /// </summary>
            public string mealorderno { get; set; }
            public string dishesNo { get; set; }
            public int dnId { get; set; }
            /// <summary>
            /// Money fields in this class are doubles, so amounts are sent as decimal values,
            /// unlike the integer fen amounts of payRefund and unifiedorder.
            /// </summary>
            public double price { get; set; }
            public double pricea { get; set; }
            /// <summary>
            /// count and czCount are doubles, so fractional quantities can be carried.
            /// </summary>
            public double count { get; set; }
            public int isNoWeighing { get; set; }
            public double czCount { get; set; }
            public int detailStatus { get; set; }
            public string remark { get; set; }
            public string useEpNo { get; set; }
            public string epNo { get; set; }
            public int useEpId { get; set; }
            public int waiterEpId { get; set; }
            public int serviceFlag { get; set; }
            public int changnameFlag { get; set; }
            public string changDishesName { get; set; }
            public int lowestFlag { get; set; }
            public int packageFlag { get; set; }
            public int packageZfFlag { get; set; }

            /// <summary>
            /// 并单加
            /// </summary>
            public double rpjiajiaAmount { get; set; }
            public double orderPrice { get; set; }
            public double deliveryPrice { get; set; }
            public double takeawayPrice { get; set; }
            public double chefPrice { get; set; }
            public int chefEpId { get; set; }
            /// <summary>
            /// Practice selections reuse the getMenu.practicesItem type, so changes to that type
            /// change this request as well.
            /// </summary>
            public List<getMenu.practicesItem> orderPracticeReqs { get; set; }
            public int rcId { get; set; }
            public int cdId { get; set; }
            public int changpriceflag { get; set; }
            /// <summary>
            /// 上菜记时（时间为分钟）
            /// </summary>
            public int lengthtime { get; set; }
            /// <summary>
            /// 出菜总时间=厨房制作时间+上菜记时时间
            /// </summary>
            public double ratedcost { get; set; }
            /// <summary>
            ///是否能外卖
            /// </summary>
            public int isnotakeaway { get; set; }
            /// <summary>
            /// 包装费（默认是0，如果是外卖需要算包装费）
            /// </summary>
            public double packing { get; set; }

            /// <summary>
            /// 套餐编号
            /// </summary>
            public string packageno { get; set; }
            /// <summary>
            /// 事后点单时，同一次点的菜的批次号
            /// </summary>
            public int PACKAGE_BATCH_ID { get; set; }
        }
    }
}
