using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
   /// <summary>
   /// One line of a bill report. Set-meal parent and child lines are both of this type and are told
   /// apart by the package fields.
   /// </summary>
   public class BillReportsDetailsListItem
    {
       /// <summary>
       /// 账单详细id
       /// </summary>
        public string billdetailedid { get; set; }
        /// <summary>
        /// 是否是套餐子项
        /// </summary>
        public string packageitemid { get; set; }
        /// <summary>
        /// 套餐父
        /// </summary>
        public int packageflag { get; set; }
        /// <summary>
        /// 套餐子Id（关联字段(billdetailedid) ）
        /// </summary>
        public int packagezfflag { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 会员单价
        /// </summary>
        public double memberprice { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public double discount { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        public string useepname { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime ordertime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 称重设备
        /// </summary>
        public string equipmentid { get; set; }
        /// <summary>
        /// 是否称重
        /// </summary>
        public int isnoweighing { get; set; }
        /// <summary>
        /// 称重数量
        /// </summary>
        public double czcount { get; set; }
        /// <summary>
        /// 称重a数量
        /// </summary>
        public double counta { get; set; }
        /// <summary>
        /// 做法
        /// </summary>
        public string practicename { get; set; }
        /// <summary>
        /// 厨打项级加价
        /// </summary>
        public double practiceamount { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public string waiterepname { get; set; }
        /// <summary>
        /// 优惠菜色
        /// </summary>
        public string preferentialdishes { get; set; }
        /// <summary>
        /// 优惠做法
        /// </summary>
        public string preferentialpractice { get; set; }
        /// <summary>
        /// 厨打总价
        /// </summary>
        public double rpjiajiaamount { get; set; }
        /// <summary>
        /// 做法类型
        /// </summary>
        public int practicetype { get; set; }

        /// <summary>
        /// 菜品口味集合
        /// </summary>
        public List<Toppings> billInfoReportToppings { get; set; }
        /// <summary>
        /// 单品单位优惠金额汇总
        /// </summary>
        public double discountamounts { get; set; }
    }
}
