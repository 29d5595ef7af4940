using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Order data from the delivery platform sits beside local records. ognid, tableid, billid and
    /// daytofbid are ints, while store_id, orderid, day_index and the other platform fields are
    /// strings. The two store ids therefore differ in type and cannot be compared without
    /// conversion. Every money, flag, count and time field is a string and must be parsed before
    /// arithmetic or comparison; this class gives no default for a null or empty value. items is
    /// null until it is assigned, so check it before iterating. totalprice covers dishes only, and
    /// delivery_pay and order_delivery_pay are held separately from it.
    /// </summary>
    public class getwaimaiorderReturnsClass
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public int ognid { get; set; }
        /// <summary>
        /// 桌台ID
        /// </summary>
        public int tableid { get; set; }
        /// <summary>
        /// 外卖状态
        /// </summary>
        public int tofbstatur { get; set; }
        /// <summary>
        /// 单号
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 账单id
        /// </summary>
        public int billid { get; set; }
        /// <summary>   
        /// 序号    
        /// </summary> 
        public int daytofbid { get; set; }
        
        /// <summary>
        /// 第三方订单号
        /// </summary>
        public string orderid { get; set; }
        /// <summary>
        /// 当日序号	
        /// </summary>
        public string day_index { get; set; }
        /// <summary>
        /// 关联的第三方平台订单号，无实意，等同原始订单号，可用此字段获取
        /// </summary>
        public string outorderid { get; set; }
        /// <summary>
        /// 门店ID	
        /// </summary>
        public string store_id { get; set; }
        /// <summary>
        /// 是否支付	
        /// </summary>
        public string ispaid { get; set; }
        /// <summary>
        /// 支付流水号	
        /// </summary>
        public string pay_sno { get; set; }
        /// <summary>
        /// 平台标识值	
        /// </summary>
        public string source { get; set; }
        /// <summary>
        /// 订单总价 仅商品价格，不包含包装费和配送费等其他价格	
        /// </summary>
        public string totalprice { get; set; }
        /// <summary>
        /// 订单优惠后价格	
        /// </summary>
        public string total { get; set; }
        /// <summary>
        /// 实际支付价格	
        /// </summary>
        public string end_price { get; set; }
        /// <summary>
        /// 配送方式 1 自提 2 店铺配送	
        /// </summary>
        public string delivery_type { get; set; }
        /// <summary>
        /// 联系人姓名	
        /// </summary>
        public string contact { get; set; }
        /// <summary>
        /// 联系人电话	
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 联系人地址	
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 配送费	
        /// </summary>
        public string delivery_pay { get; set; }
        /// <summary>
        /// 是否开发票 0否 1是	
        /// </summary>
        public string invoiceinfo { get; set; }
        /// <summary>
        /// 创建时间	
        /// </summary>
        public string createtime { get; set; }
        /// <summary>
        /// 预约送达时间，即期望配送时间	
        /// </summary>
        public string diningtime { get; set; }
        /// <summary>
        /// 订单备注	
        /// </summary>
        public string comment { get; set; }
        ///<summary>
        ///用餐人数
        ///</summary>
        public string dinners_number { get; set; }
        /// <summary>
        /// 骑手姓名
        /// </summary>
        public string riderinformationname { get; set; }
        /// <summary>
        /// 骑手电话
        /// </summary>
        public string riderinformationtel { get; set; }
        /// <summary>
        /// 菜品信息	
        /// </summary>
        public List<getwaimaiorderitemsReturnsClass> items { get; set; }
        /// <summary>
        /// 包装费	
        /// </summary>
        public string order_delivery_pay { get; set; }
    }

   
}
