using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Menu load response: the menu id plus its dishes.
    /// </summary>
    public class GetMenuReturns
    {
        /// <summary>
        /// 全品文件启动时间
        /// </summary>
        public int blid { get; set; }

        /// <summary>
        /// 菜单ID
        /// </summary>
        public int menuid { get; set; }

        /// <summary>
        /// 菜品清单
        /// </summary>
        public List<DishesListItem> dishesList { get; set; }
    }

    /// <summary>
    /// One dish with its unit prices, menu links and cooking options. Per-unit prices are in the
    /// prices list, so price here can differ from them.
    /// </summary>
    public class DishesListItem
    {
        /// <summary>
        /// 菜品Id
        /// </summary>
        public int dishesid { get; set; }

        /// <summary>
        /// 菜品编码
        /// </summary>
        public string dishesno { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }

        /// <summary>
        /// 菜品名称C1
        /// </summary>
        public string dishesnamee { get; set; }

        /// <summary>
        /// 详细描述
        /// </summary>
        public string mnemonic { get; set; }

        /// <summary>
        /// 厨打档口Id
        /// </summary>
        public int rcid { get; set; }

        /// <summary>
        /// 厨打档口编码
        /// </summary>
        public string rcno { get; set; }

        /// <summary>
        /// 详细描述
        /// </summary>
        public string explain { get; set; }

        /// <summary>
        /// 是否服务费
        /// </summary>
        public int isnoproportionservice { get; set; }

        /// <summary>
        /// 是否最低消费项
        /// </summary>
        public int isnominimum { get; set; }

        /// <summary>
        /// 菜品是否可以变价
        /// </summary>
        public int changpriceflag { get; set; }

        /// <summary>
        /// 菜品是否可以改名
        /// </summary>
        public int changnameflag { get; set; }

        /// <summary>
        /// 菜品时长
        /// </summary>
        public int lengthtime { get; set; }

        /// <summary>
        /// 置换成本比
        /// </summary>
        public double ratedcost { get; set; }

        /// <summary>
        /// 是否称重
        /// </summary>
        public int isnoweighing { get; set; }

        /// <summary>
        /// 是否外卖
        /// </summary>
        public int isnotakeaway { get; set; }

        /// <summary>
        /// 是否套餐
        /// </summary>
        public int packflag { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public double price { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public double memberprice { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        public int brandid { get; set; }

        /// <summary>
        /// 菜品是否可用 0/1
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 点餐佣金
        /// </summary>
        public double ordercommission { get; set; }

        /// <summary>
        /// 外卖佣金
        /// </summary>
        public double deliverycommission { get; set; }

        /// <summary>
        /// 厨师佣金
        /// </summary>
        public double cookcommission { get; set; }

        /// <summary>
        /// 打包佣金
        /// </summary>
        public double takeawaycommission { get; set; }

        /// <summary>
        /// 打包费
        /// </summary>
        public double packing { get; set; }

        /// <summary>
        /// guid
        /// </summary>
        public string guid { get; set; }

        /// <summary>
        /// 是否已下载
        /// </summary>
        public int isdownload { get; set; }

        /// <summary>
        /// 标示
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }

        /// <summary>
        /// 菜单菜品关联表清单
        /// </summary>
        public List<menudishesItem> menudishes { get; set; }

        /// <summary>
        /// 菜品价格表
        /// </summary>
        public List<pricesItem> prices { get; set; }

        /// <summary>
        /// 菜品做法清单
        /// </summary>
        public List<practicesItem> practices { get; set; }
    }

    /// <summary>
    /// A cooking option linked to a dish through dpid.
    /// </summary>
    public class practicesItem
    {
        /// <summary>
        /// 菜品Id
        /// </summary>
        public int dishesid { get; set; }

        /// <summary>
        /// 做法id
        /// </summary>
        public int practiceid { get; set; }

        /// <summary>
        /// 做法名
        /// </summary>
        public string practiceName { get; set; }

        /// <summary>
        /// 菜品做法关联表Id
        /// </summary>
        public int dpid { get; set; }

        /// <summary>
        /// 做法类型
        /// </summary>
        public int practicetype { get; set; }

        /// <summary>
        /// 做法价格
        /// </summary>
        public double price { get; set; }

        /// <summary>
        /// 做法编码
        /// </summary>
        public string practiceno { get; set; }

    }

    /// <summary>
    /// The price of one dish in one unit on one menu. A dish can have one row per unit.
    /// </summary>
    public class pricesItem
    {
        /// <summary>
        /// 菜单Id
        /// </summary>
        public int menuid { get; set; }

        /// <summary>
        /// 菜品Id
        /// </summary>
        public int dishesid { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string dnname { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public int dnid { get; set; }

        /// <summary>
        /// 实际价格
        /// </summary>
        public double price { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public double memberprice { get; set; }
    }

    /// <summary>
    /// Per-unit commission amounts linking a dish to a menu.
    /// </summary>
    public class menudishesItem
    {

        /// <summary>
        /// 单位名称
        /// </summary>
        public string dnname { get; set; }

        /// <summary>
        /// 菜品Id
        /// </summary>
        public int dishesid { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public int dnid { get; set; }

        /// <summary>
        /// 点餐佣金
        /// </summary>
        public double ordercommission { get; set; }

        /// <summary>
        /// 外卖佣金
        /// </summary>
        public double deliverycommission { get; set; }

        /// <summary>
        /// 厨师佣金
        /// </summary>
        public double cookcommission { get; set; }

        /// <summary>
        /// 打包佣金
        /// </summary>
        public double takeawaycommission { get; set; }

    }
}
