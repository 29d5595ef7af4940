using System.Collections.Generic;
using PelvaVia.Catering.Models.DishesModel;

namespace PelvaVia.Catering.Models.Requests
{
    public class placeOrderClass
    {
        /// <summary>
        /// Usually the table number. A value with the E prefix is a reservation id, which marks an
        /// opening that comes from a reservation.
        /// </summary>
        public string tableNo { get; set; }//里面放图片编号:也可能是预定ID：E预定前缀，判断是预定来就餐开台
        public string infokey { get; set; }//开台id
        public string ptid { get; set; }//设备终端号
        public string computerip { get; set; }//客户端IP地址，检查是否有做当日账单
        /// <summary>
        /// Filled only when resending an existing order.
        /// </summary>
        public string orderid { get; set; }//重送 订单
        public List<placeOrderClassList> dishesList { get; set; }
        public int usingtype { get; set; }//默认现点现做
        public int devicetype { get; set; }//订单来源后端
        public string wholenote { get; set; }//整单备注
        public List<Spellfood> spellfooddetailedList { get; set; }//拼菜信息列表
        public List<mkGroupsClass> mkDishMaxCountVals { get; set; }//单品点餐菜品信息列表
    }

    public class placeOrderClassList {
        public int isfreegift { get; set; }//是否需要打印赠送
        public int weighdnid { get; set; }//计重菜品当日成交档期id
        public string weighdnname { get; set; }//计重菜品当日成交档期名称
        public string dishesNo { get; set; }//编号
        public int dnId { get; set; }//档口ID
        /// <summary>
        /// price holds the second portion's price and pricea the first. For a timed half-price
        /// dish, memberprice holds the per-minute price instead.
        /// </summary>
        public double price { get; set; }//小份价格 ---第二份价格
        public double pricea { get; set; }//大份价格 ---第一份价格
        public double memberprice { get; set; }//会员价格   i中如果是time半价计时菜品  存 time时间分钟价格
        public double packdetailprice { get; set; }//打包价格
        public double count { get; set; }
        /// <summary>
        /// isNoWeighing uses 1 for weighed and 2 for not weighed. czCount holds the weight only in
        /// the weighed case.
        /// </summary>
        public int isNoWeighing { get; set; }//是否是称重菜 1表示称重菜  2表示不是称重菜
        public double czCount { get; set; }//称重菜品重量
        public int detailStatus { get; set; }//该菜品做法的主菜品不参与统计单品提成做法属性 此时判断标记为 0 正常1
        public string remark { get; set; }//菜品备注
        public string useEpNo { get; set; }//厨师所属部门
        public string epNo { get; set; }//生产部门
        public int serviceFlag { get; set; }//是否需要上菜厅播报此时标记为 1
        public int changnameFlag { get; set; }//菜品是否修改过名字 1 修改过
        public string changDishesName { get; set; }//2018-07-12 修改名称菜品的备注考虑到当天修改的菜品备菜单
        public int lowestFlag { get; set; }
        /// <summary>
        /// packageFlag is 0 for a standalone dish, 1 for the package's own parent line and 2 for a
        /// package member.
        /// </summary>
        public int packageFlag { get; set; }//除自己父菜品0 否 为1 其他属于套餐 为2
        public int packageZfFlag { get; set; }//是否在开台菜单上显示过此标记为0  1显示过
        public double rpjiajiaAmount { get; set; }//加价金额
        public double orderPrice { get; set; }//售价
        public double deliveryPrice { get; set; }//外卖价
        public double takeawayPrice { get; set; }//自提价
        public double chefPrice { get; set; }//当前提成(菜品提成方案里一道菜一个厨师)
        public int chefEpId { get; set; }//当前需要提成厨师id
        public List<disheprice> orderPracticeReqs { get; set; }//做法的id和名称和价格列表
        public int rcId { get; set; }//菜品评级
        public int cdId { get; set; }//菜品分类
        /// <summary>
        /// changpriceflag is also 1 for weighed dishes, not only for manual price changes.
        /// </summary>
        public int changpriceflag { get; set; }//是否修改价格 1 表示修改或者称重菜
        /// <summary>
        /// lengthtime holds the timed minutes, and -1 means the dish was set to not be timed.
        /// </summary>
        public int lengthtime { get; set; }//计时菜品 存储计时时间 传-1 代表菜品点击了不计时
        public double ratedcost { get; set; }//材料
        /// <summary>
        /// isnotakeaway 1 keeps the special price out of take-out and 2 includes it.
        /// </summary>
        public int isnotakeaway { get; set; }//1表示特价不参与不参与外卖   2 参与外卖
        public double packing { get; set; }//打包费 自取和直送
        public string packageitemid { get; set; }//产品套餐编号
        /// <summary>
        /// menuid -1 means the menu is not distinguished. rpdid 0 means no plate was chosen.
        /// </summary>
        public int menuid { get; set; }//菜品菜单 -1表示不做区分的菜单
        public int rpdid { get; set; }//菜品选牌的id值，没选就值为0
        public string packagedetailedid { get; set; }// 套餐点餐时用
        public int specialOffer { get; set; }//产品特价打印
        public int byDishesId { get; set; }// 菜品赠送菜品卷时选择的菜品id
        public string byDishesNo { get; set; }//赠送菜品卷菜品编号
        public int freeflag { get; set; }//赠送标记
        /// <summary>
        /// originalprice -1 means the dish was not gifted. Otherwise it keeps the price shown
        /// before the gift.
        /// </summary>
        public double originalprice { get; set; }//原始价格  -1 表示未参加赠送 (原始价格的存储用于显示)
        public int ismealmark { get; set; }//是否是开台类型为7的自助餐的标人菜品  1表示是自助产品类型菜品
        public List<toppingorderClass> toppingorders { get; set; }//开台的带加料的菜品信息
        public int istick { get; set; }//开台拼菜菜品是否是拼菜中打折菜品--1表示是拼菜中打折菜品
        public string spellfooddetailedid { get; set; }//拼菜记录id
        /// <summary>
        /// Only -1 adds the take-out packing charge. Every other value skips it.
        /// </summary>
        public int isatwillpack { get; set; }//是否外卖打包  -1表示参与外卖打包收费 其他表示不参加外卖打包费用
        public double sumnum { get; set; }//累计可玩数量
        public double startnum { get; set; }//起点数量
        public int mkGroupId { get; set; }//单品点餐组id
        public int dishesId { get; set; }//主菜品菜品id
        public string dishesname { get; set; }//主菜品菜品名称
        public string freememo { get; set; }//赠送备注
    }
}
