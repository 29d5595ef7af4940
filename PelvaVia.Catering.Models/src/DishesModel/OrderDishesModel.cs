using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.DishesModel
{
    /// <summary>
    /// 获取单位可订菜品
    /// </summary>
    public class OrderDishesModel : ApiModel
    {
        /// <summary>
        /// 点单菜品信息
        /// </summary>
        public List<Dishess> list { get; set; }
        /// <summary>
        /// 菜品字典
        /// </summary>
        public List<Dishes> dishesList { get; set; }
        /// <summary>
        /// 优惠方案
        /// </summary>
        public List<BeneFitClass> benefitList { get; set; }
        /// <summary>
        /// 第二份半价
        /// </summary>
        public List<BuyAgainClass> buyagainList { get; set; }
        /// <summary>
        /// 拼菜
        /// </summary>
        public List<Spellfood> spellfoodList { get; set; }
        /// <summary>
        /// 免费好礼第二份半价
        /// </summary>
        public List<Unbenefit> unbenefitList { get; set; }
        /// <summary>
        /// 多规格分组
        /// </summary>
        public List<mkGroupsClass> mkGroups { get; set; }
    }

    /// <summary>
    /// 免费好礼第二份半价
    /// </summary>
    public class Unbenefit
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 菜品档口ID
        /// </summary>
        public int dnid { get; set; }
        /// <summary>
        /// 方案ID(natural_group)
        /// </summary>
        public int programid { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string programname { get; set; }
        /// <summary>
        /// 页案类型 0-default:本桌台已点菜品,1-buyagain:重买几份方案,2-benefit:优惠方案,3-benefit:赠菜方案，4-buyagain-in-pack:第二份半价 , 5-buyagain-with-record:第二份半价 , 6-both:重买且优惠, 7-buyagain-before-pack:第二份半价在前, 21-buyagain-in-pack-16rule:第二份半价现金流前, 22-buyagain-with-record-16rule:第二份半价记录, 31-for_give-in-pack: 赠菜且第二份半价现金流前, 32-for_give-with-record:赠菜且第二份半价记录，11-single-use:单点优惠, -1:不是方案,111-money-back:满返
        /// </summary>
        public int programtype { get; set; }
        /// <summary>
        /// 赠菜方案ID(零元赠送)
        /// </summary>
        public int pmid { get; set; }
        /// <summary>
        /// 赠菜方案
        /// </summary>
        public string pmname { get; set; }

        /// <summary>
        /// 已购数量
        /// </summary>
        public int buycount { get; set; }
    }

    /// <summary>
    /// 多规格分组
    /// </summary>
    public class mkGroupsClass
    {
        /// <summary>
        /// Group limits come as two sets (type, unit, max count), a primary one and a second one;
        /// max counts are doubles so they can be fractional.
        /// </summary>
        public int mkGroupId { get; set; }
        public string mkGroupName { get; set; }
        public int mkGroupFlag { get; set; }
        public int mkLimitType { get; set; }
        public int mkLimitUnit { get; set; }
        public double mkDishMaxCount { get; set; }
        public int mkLimitTypeSecond { get; set; }
        public int mkLimitUnitSecond { get; set; }
        public double mkDishMaxCountSecond { get; set; }
        /// <summary>
        /// 属性菜菜品ID(从header中获取一块设定)
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// Shallow copy; every field is a value type or a string, so the copy shares nothing
        /// mutable.
        /// </summary>
        public object Clone()
        {
            return (mkGroupsClass)MemberwiseClone();
        }
    }
}
