using System;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 自助餐账单明细
    /// </summary>
    public class buffetpeoplesqueryClass
    {
        //人群Id
        public Int32 peopleid { get; set; }

        //人群几几岁
        public String peoplename { get; set; }

        //就餐人数
        public int peoplenum { get; set; }

        //单价
        public double price { get; set; }

        //PriceA
        public double pricea { get; set; }

        //会员计费价格（未启用）
        public double memberprice { get; set; }

        //会员单品等级（0、无等级 1、普通会员 2、VIP会员，价格按PriceA显示）
        public int order { get; set; }

        //特价执行价格（0不执行特价,1执行特价）
        public double specialprice { get; set; }

        // 就餐人数超额标志（0、未超额就餐人数 1、就餐人数超额）
        public int specialoffer { get; set; }
    }
}
