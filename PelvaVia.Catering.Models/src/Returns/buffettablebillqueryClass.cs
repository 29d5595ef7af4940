/*
 * Buffet table bill data: open status and time, diner counts split into paid and unpaid, the
 * billing method and price, plus per-crowd detail lists.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    //自助餐账单
    public class buffettablebillqueryClass
    {
        //1开台默认0
        public int status { get; set; }

        //开台时间
        public String datetime { get; set; }

        //已就餐人数
        public int membernum { get; set; }

        //已结账就餐人数
        public int paynum { get; set; }

        //未结账就餐人数
        public int nopaynum { get; set; }

        //桌台计费方式ID
        public int meakmarknum { get; set; }

        //桌台计费方式名称
        public String mealmarkname { get; set; }

        //自助餐 基础价格
        public int mealmarkid { get; set; }

        //计费价格
        public double price { get; set; }


        /// <summary>
        /// One entry per crowd group, carrying its diner count and prices.
        /// </summary>
        public List<buffetpeoplesqueryClass> buffetpeoples { get; set; }

        /// <summary>
        /// Uses the same crowd type as the buffet standard model.
        /// </summary>
        public List<crowd> crowdlist { get; set; }

        public int tableNum { get; set; }
    }
}
