using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// One dish or set-meal item as offered for ordering. Most members are public fields, not
    /// properties, so code that looks for properties only will skip them.
    /// </summary>
    public class getDishesPackReturnsClass
    {
        /// <summary>
        ///是否套餐
        /// </summary>
        public int packaged;
        /// <summary>
        /// 菜单品项id
        /// </summary>
        public int pdid;
        /// <summary>
        /// 菜品id
        /// </summary>
        public int dishesid;
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string dishesno;
        /// <summary>
        ///菜品名称
        /// </summary>
        public string dishesname;
        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonic;
        /// <summary>
        /// 单位
        /// </summary>
        public int dnid;
        /// <summary>
        /// 单位名称
        /// </summary>
        public string dnname;
        /// <summary>
        /// 数量
        /// </summary>
        public double count;
        /// <summary>
        /// 称重数量
        /// </summary>
        public double czcount;
        /// <summary>
        /// 项级加价
        /// </summary>
        public double rpjiajiaamount;
        /// <summary>
        /// 传菜类型
        /// </summary>
        public int pdtype;
        /// <summary>
        /// 套餐关联表Id
        /// </summary>
        public int rpdid;
        /// <summary>
        /// 做法id
        /// </summary>
        public int practiceid;
        /// <summary>
        /// 做法名称
        /// </summary>
        public string practicename;
        /// <summary>
        /// 做法类型
        /// </summary>
        public int practicetype;
        /// <summary>
        /// 做法价格
        /// </summary>
        public double practiceprice;
        /// <summary>
        /// 上限
        /// </summary>
        public double maxcount;
        /// <summary>
        /// 必选数量
        /// </summary>
        public double mandatoryNum;
        /// <summary>
        /// 激活条件
        /// </summary>
        public int rpdtype;
        /// <summary>
        /// 菜品是否可以改名
        /// </summary>
        public int changnameFlag;
        /// <summary>
        /// 是否可以变价
        /// </summary>
        public int changpriceflag;
        /// <summary>
        /// 厨师价
        /// </summary>
        public double chefPrice;
        /// <summary>
        /// 打包价
        /// </summary>
        public double takeawayPrice;
        /// <summary>
        /// 外卖价
        /// </summary>
        public double deliveryPrice;
        /// <summary>
        /// 状态
        /// </summary>
        public int detailStatus;
        /// <summary>
        /// 下单价
        /// </summary>
        public double orderPrice;
        /// <summary>
        /// 单价
        /// </summary>
        public double price;
        /// <summary>
        /// 会员单价
        /// </summary>
        public double pricea;
        /// <summary>
        /// 是否外卖
        /// </summary>
        public int isnotakeaway;
        /// <summary>
        /// 时长
        /// </summary>
        public int lengthtime;
        /// <summary>
        /// 是否最低消费项
        /// </summary>
        public int lowestFlag;
        /// <summary>
        /// 打包费
        /// </summary>
        public double packing;
        /// <summary>
        /// 是否服务费
        /// </summary>
        public int serviceFlag;
        /// <summary>
        /// 置成本
        /// </summary>
        public double ratedcost;
        /// <summary>
        /// 档口id
        /// </summary>
        public int rcId;
        /// <summary>
        /// 是否默认菜品
        /// </summary>
        public int isdefaultdishes { get; set; }
        /// <summary>
        /// 取整数
        /// </summary>
        public double sumnum { get; set; }
        /// <summary>
        /// 点餐起点
        /// </summary>
        public double startnum { get; set; }
        /// <summary>
        /// 可以点菜的做法
        /// </summary>
        public List<disheprice> dishesPractices { get; set; }

        /// <summary>
        /// 厨打规格关联表
        /// </summary>
        public int fatherid;

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 是否称重
        /// </summary>
        public int isNoWeighing;

        /// <summary>
        /// 套餐品项id
        /// </summary>
        public string packageitemid; 
        /// <summary>
        /// 套餐子品项id
        /// </summary>
        public string packagedetailedid;
        /// <summary>
        /// 菜单类头
        /// </summary>
        public List<DishesTpid> tpids { get; set; }

        /// <summary>
        /// 沽清会话
        /// </summary>
        public int guqingflag;

        /// <summary>
        /// 档口后台名称
        /// </summary>
        public string rpdname;
    }




    /// <summary>
    /// Process-wide state for the set-meal screen. It stays set until something overwrites it, so
    /// stale values carry over between meals.
    /// </summary>
    public static class getDishesPackReturnsList
    {
        /// <summary>
        /// Quantity of the set meal being built, shared across screens.
        /// </summary>
        public static double packageCount { get; set; }
        public static Models.DishesModel.Spellfood spellfood { get; set; }

        /// <summary>
        /// Items picked for the current set meal. It is null until it is first assigned.
        /// </summary>
        public static List<MenuClass> getDishesPackReturnList { get; set; }
    }

    /// <summary>
    /// A cooking option of a dish, with its price.
    /// </summary>
    public class getDishesPracticeCls
    {
        public int dishesid { get; set; }
        public int practiceid { get; set; }
        public string practiceName { get; set; }
        public int practicetype { get; set; }
        public double price { get; set; }
        public int isdownload { get; set; }
    }
}
