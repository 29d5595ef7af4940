using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Batch of takeout orders sent as one request; list is a public field, not a property.
    /// </summary>
    public class TakeOutFoodBillReq
    {
        /// <summary>
        /// Field, so serializers that only read properties will skip it.
        /// </summary>
        public List<setwaimaiorderReturnsClass> list;       
    }
    /// <summary>
    /// Full takeout order with contact, delivery, payment and item lines. Flags such as ispaid and
    /// isautodelivery are ints, not bools.
    /// </summary>
    public class setwaimaiorderReturnsClass
    {
        /// <summary>
        /// 网络机构ID
        /// </summary>
        public int ognid { get; set; }
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int tableid { get; set; }
        /// <summary>
        /// 订单状态，0，未处理；1，处理中；2，已制作；3，已配送；4，已送达
        /// </summary>
        public int tofbstatur { get; set; }
        /// <summary>
        /// 账单号
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 账单ID
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 回退金额
        /// </summary>
        public double backamount { get; set; }
        /// <summary>
        /// 每天的序号
        /// </summary>
        public string daytofbid { get; set; }
        /// <summary>
        /// 账单号
        /// </summary>
        public string orderid { get; set; }
        /// <summary>
        /// Daily order number in string form; daytofbid holds a similar value.
        /// </summary>
        public string dayIndex { get; set; }
        /// <summary>
        /// 缓存标识
        /// </summary>
        public string outorderid { get; set; }
        /// <summary>
        /// 门店编号
        /// </summary>
        public string storeid { get; set; }
        /// <summary>
        /// 是否支付
        /// </summary>
        public int ispaid { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string paysno { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public int source { get; set; }
        /// <summary>
        /// 总计
        /// </summary>
        public double totalprice { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public double total { get; set; }
        /// <summary>
        /// '实收单价'
        /// </summary>
        public double endprice { get; set; }
        /// <summary>
        /// 配送方式
        /// </summary>
        public int deliverytype { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        public int ordertype { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string contact { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 送餐地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 配送费
        /// </summary>
        public double deliverypay { get; set; }
        /// <summary>
        /// 发票
        /// </summary>
        public string invoiceinfo { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public string createtime { get; set; }
        /// <summary>
        /// 就餐时间
        /// </summary>
        public string diningtime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int dinners_number { get; set; }
        /// <summary>
        /// 配送人
        /// </summary>
        public string riderinformationname { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string riderinformationtel { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary>
        public int printlines { get; set; }
        /// <summary>
        /// 计算机ip
        /// </summary>
        public string computerip { get; set; }
        /// <summary>
        /// 缓存标识
        /// </summary>
        public string taxerid { get; set; }
        /// <summary>
        /// 外卖菜品子项
        /// </summary>
        public List<setwaimaiorderitemsReturnsClass> items { get; set; }

        /// <summary>
        /// 预定单标记
        /// </summary>
        public bool yudingdan { get; set; }

        /// <summary>
        /// 是否自动调度物流 0不自动 1：自动
        /// </summary>
        public int isautodelivery { get; set; }

        /// <summary>
        /// 配送方式
        /// </summary>
        public List<deliveryClass> deliveryList { get; set;}

        /// <summary>
        /// 0-不通知配送，1-通知配送
        /// </summary>
        public int isnotificationdelivery { get; set; }

       

        /**
         * 是否开启虚拟手机号：0-不开启，1-默认开启，2-点单后开启（点击配送后）
         */
        public int isfarodd { get; set; }

        /**
         * 是否已配送完成：0-未配送完成，1-已配送完成
         */
        public int isfinish { get; set; }
        
        /// <summary>
        /// 客户来单支付的金额
        /// </summary>
        public double customerprice { get; set; }
    }

    /// <summary>
    /// Topping on a takeout item with its count and extra price per unit.
    /// </summary>
    public class setwaimaiorderitemsReturnsClass_toppings
    {
        public string tpname { get; set; }
        public int count { get; set; }
        public double addprice { get; set; }
    }

    /// <summary>
    /// Takeout item line. istoppings is an int flag even though its summary speaks of true and
    /// false; toppings is filled when it is set.
    /// </summary>
    public class setwaimaiorderitemsReturnsClass
    {
        /// <summary>
        /// 是否有配料 false 无  true有
        /// </summary>
        public int istoppings { get; set; }
        /// <summary>
        /// May be null when the item has no toppings.
        /// </summary>
        public List<setwaimaiorderitemsReturnsClass_toppings> toppings { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        public string itemid { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string itemname { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double itemcount { get; set; }
        /// <summary>
        /// 菜品单价
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 是否套餐
        /// </summary>
        public int bsetmeal { get; set; }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishsno { get; set; }
        /// <summary>
        /// 做法
        /// </summary>
        public string properties { get; set; }
        /// <summary>
        /// 性质方式
        /// </summary>
        public string nature { get; set; }
        /// <summary>
        /// 套餐ID
        /// </summary>
        public string packid { get; set; }
        /// <summary>
        /// 物流子项ID
        /// </summary>
        public string packageitemid { get; set; }
        /// <summary>
        /// 加价收益
        /// </summary>
        public double markupprice { get; set; }
        /// <summary>
        /// 物流菜品子项ID
        /// </summary>
        public string tofbdid { get; set; }

        /// <summary>
        /// Shallow copy: the toppings list is shared, so changing it through the copy changes the
        /// source item too.
        /// </summary>
        public setwaimaiorderitemsReturnsClass clone()
        {
            return this.MemberwiseClone() as setwaimaiorderitemsReturnsClass;
        }
        
    }

    /// <summary>
    /// Delivery choice shown by name and keyed by deliveryType.
    /// </summary>
    public class deliveryClass
    {
        public string deliveryName { get; set; }
        /// <summary>
        /// 配送类型
        /// </summary>
        public int deliveryType { get; set; }
    }
 }
