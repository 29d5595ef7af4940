using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 自助餐标准
    /// </summary>
    public class GetBuffetstandardClass
    {
        //自助餐基础价格ID
        public int dishesid { get; set; }

        //基础Name
        public String dishesname { get; set; }

        //基础价格
        public double price { get; set; }

        //等级
        public int order { get; set; }

        //备注
        public String dishesinfo { get; set; }

        //就餐标准
        public List<crowd> crowdlist { get; set; }
    }
}
