using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Reply after ordering, naming any dishes that were sold out.
    /// </summary>
    public class OrderDishesDetailModel : PelvaVia.Catering.Models.Common.ApiModel
    {
        /// <summary>
        /// 优惠活动
        /// </summary>
        public string benefitMsg { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 加菜次数（账单打印次数）
        /// </summary>
        public string orderBatch { get; set; }
        /// <summary>
        /// 估清大搞列表
        /// </summary>
        public List<LackingDishesReturnsClass> lackingDishesList { get; set; }
    }

    /// <summary>
    /// Dish that could not be ordered because it is sold out. dishesNo is a field, so serializers
    /// that only read properties skip it.
    /// </summary>
    public class LackingDishesReturnsClass
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesNo;
        /// <summary>
        /// 菜品名称 
        /// </summary>
        public string dishesname { get; set; }
    }
}
