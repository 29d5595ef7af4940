/*
 * API return model listing temporary dish prices, each pairing a dish name with a double price;
 * entries carry no ID, so only the name tells them apart.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class getTmpDishesPriceReturnsModel:ApiModel
    {
        public List<getTmpDishesPriceReturnsClass> list { get; set; }
    }

    public class getTmpDishesPriceReturnsClass
    {
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public double price { get; set; }
    }
}
