using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 配料订单明细
    /// </summary>
    public class toppingorderClass
    {
        /// <summary>
        /// 配料单ID
        /// </summary>
        public int tpid { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// 原味 0 是 1 否
        /// </summary>
        public int isfree { get; set; }
        /// <summary>
        /// 配料最高单价
        /// </summary>
        private double _maxaddprice = -1;
        /// <summary>
        /// -1 is the default meaning no maximum price has been set, so 0 remains a real price; test
        /// for below zero, not for zero.
        /// </summary>
        public double maxaddprice { get { return _maxaddprice; } set { _maxaddprice = value; } }
    }

    /// <summary>
    /// 配料(明细)
    /// </summary>
    [Serializable]
    public class Toppings
    {
        /// <summary>
        /// 配料最高单价
        /// </summary>
        private double _maxaddprice = -1;
        /// <summary>
        /// Same -1 default as toppingorderClass.maxaddprice; keep the two in step.
        /// </summary>
        public double maxaddprice { get { return _maxaddprice; } set { _maxaddprice = value; } }
        
        /// <summary>
        /// 配料的实收总价格
        /// </summary>
        public double tpreceivableamount { get; set; }
        /// <summary>
        /// 配料项ID
        /// </summary>
        public int tpid { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string tpno { get; set; }
        /// <summary>
        /// 明细ID
        /// </summary>
        public int remarkid { get; set; }
        /// <summary>
        /// 配料名称
        /// </summary>
        public string tpname { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public double addprice { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }
        /// <summary>
        /// 普通配料 =1，房间配料 =0，蒸汽牛肉配料 =2
        /// </summary>
        public int toppingflag { get; set; }
        /// <summary>
        /// 是否沽清
        /// </summary>
        public int guqingflag { get; set; }
        /// <summary>
        /// btid
        /// </summary>
        public string btid { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 配料的实际价格
        /// </summary>
        public double pricea { get; set; }
        /// <summary>
        /// 点菜员
        /// </summary>
        public string useepname { get; set; }
        /// <summary>
        /// 上菜员
        /// </summary>
        public string waiterepname { get; set; }
        /// <summary>
        /// 配料优惠方案
        /// </summary>
        public string preferentialtopping { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public string ctime { get; set; }
        /// <summary>
        /// 配料折扣
        /// </summary>
        private double _discount = 100;
        /// <summary>
        /// Starts at 100, so an unset discount leaves the price unchanged; this reads as a
        /// percentage scale, for example 80 means 80% of the price.
        /// </summary>
        public double discount { get { return _discount; } set { _discount = value; } }

        /// <summary>
        /// 原味 0 是 1 否
        /// </summary>
        public int isfree { get; set; }
        /// <summary>
        /// 第二份半价
        /// </summary>
        public int isbuyagainflag { get; set; }
        /// <summary>
        /// 单品折扣不参与优惠
        /// </summary>
        public int dandiscountflag { get; set; }
        /// <summary>
        /// 第二份免费
        /// </summary>
        public int isbuyfreeflag { get; set; }
        /// <summary>
        /// 退菜账户 服务员
        /// </summary>
        public string waiterUser { get; set; }
        /// <summary>
        /// 退菜账户 批准人
        /// </summary>
        public string grantUser { get; set; }
        /// <summary>
        /// 退菜原因
        /// </summary>
        public string reason { get; set; }

        /// <summary>
        /// 是否原料单 0非 1原料
        /// </summary>
        public int ismaterial { get; set; }
        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // A shallow copy: the strings are shared, which is harmless because strings are
            // immutable. Any reference field added later would be shared between the original and
            // the clone.
            return this.MemberwiseClone();
        }
    }


    /// <summary>
    /// 沽清负库存
    /// </summary>
    [Serializable]
    public class Toppingselloffs
    {
        /// <summary>
        /// 配料项ID
        /// </summary>
        public int tpid { get; set; }
        /// <summary>
        /// 是否沽清
        /// </summary>
        public int guqingflag { get; set; }
    }
}
