/*
 * Holds one buy-again plan's settings; BuyAgainDishes copies its Count, BuyAgainName and
 * isingredientsgive when built, while the two lists pair original dishes with gift dishes.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.BuyAgainModel
{
    public class BuyAgainBean
    {
        /// <summary>
        /// 需要购买的份数
        /// </summary>
        public int Count { get; set; }
        public string BuyAgainName { get; set; }
        public int Programid { get; set; }
        /// <summary>
        /// 第二份半价(0-关闭第二份半价材料赠送，1-开启第二份半价材料赠送)
        /// </summary>
        public int isingredientsgive { get; set; }
        /// <summary>
        /// 原材料分配集合
        /// </summary>
        public List<BuyAgainOriginalBean> buyAgainOriginal { get; set; }
        /// <summary>
        /// 赠送材料集合
        /// </summary>
        public List<BuyAgainGiveBean> BuyAgainGive { get; set; }
    }
}
