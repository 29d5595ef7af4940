using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// checktime is a string, not a DateTime. It must be parsed before times are compared.
    /// </summary>
    public class CounterBillPay
    {
        public int pmid { get; set; }
        public int pmtype { get; set; }
        public string checktime { get; set; }
    }

    /// <summary>
    /// Serializable, yet its lists hold CounterBillPay and BillDetailInfo, which are not marked
    /// serializable, so binary serialization fails when those lists are filled.
    /// </summary>
    [Serializable]
    public class bill
    {

        /// <summary>
        /// Defaults to 1, unlike the other int flags, which start at 0. A new bill has this flag
        /// set unless it is cleared.
        /// </summary>
        private int _staffmealflag = 1;
        public int staffmealflag
        {
            get { return this._staffmealflag; }
            set { this._staffmealflag = value; }
        }

        /// <summary>
        /// Money fields here are doubles, so sums can pick up binary rounding, for example 0.1 +
        /// 0.2 giving 0.30000000000000004. Round before comparing or printing.
        /// </summary>
        public double grantinvoice { get; set; }

        //是否提示自动打印
        public int printflag { get; set; }

        //是否开启自动开发票
        public int invoiceflag { get; set; }

        /// <summary>
        /// Non-nullable ints read as 0 when unset, so 0 cannot be told apart from a missing value.
        /// </summary>
        public int channels { get; set; }

        //预打印订单
        public int appPayInAdvanceOrder { get; set; }

        ///<summary>
        /// 账单ID
        /// orders: 订单ID
        ///</summary>
        public string billid { get; set; }

        ///<summary>
        /// 账单编号
        ///</summary>
        public string billno { get; set; }

        ///<summary>
        /// 餐台号
        ///</summary>
        public string tableno { get; set; }

        ///<summary>
        /// 时间
        ///</summary>
        public DateTime paytime { get; set; }

        ///<summary>
        /// 消耗总计
        ///</summary>
        public double totalconsume { get; set; }

        ///<summary>
        /// 餐台名称
        ///</summary>
        public string tablename { get; set; }

        ///<summary>
        /// 会员编号
        ///</summary>
        public string memberno { get; set; }

        ///<summary>
        /// 账单类型
        /// 日结统计为账单类型
        /// 0单结、1更改、2包台、3毛利、4续台、5优惠、 6宴会、7抹零、8已付款更改单、9已付款续台单
        ///</summary>
        public int notype { get; set; }

        ///<summary>
        /// 应实收
        ///</summary>
        public double realprice { get; set; }

        ///<summary>
        /// 支付方式ID
        ///</summary>
        public int payptid { get; set; }

        ///<summary>
        /// 就餐方式
        /// 0堂食，1外卖，2自取
        ///</summary>
        public int dningtype { get; set; }

        ///<summary>
        /// 应收合计
        ///</summary>
        public double totalreceipts { get; set; }

        /// <summary>
        /// 支付方式列表
        /// </summary>
        public List<CounterBillPay> counterBillPay { get; set; }

        /// <summary>
        /// A single name, though counterBillPay can list several payment methods for one bill.
        /// </summary>
        public string pmname { get; set; }

        /// <summary>
        /// Neither list is initialized, so both may be null on a bill with no lines or payments.
        /// </summary>
        public List<BillDetailInfo> billdetailed { get; set; }
    }

    /// <summary>
    /// Unlike billdetailed, these numbers are non-nullable. Missing values read as 0, and sendtime
    /// reads as DateTime.MinValue.
    /// </summary>
    public class BillDetailInfo
    {
        /// <summary>
        /// 账单明细ID
        /// </summary>
        public string billdetailedid { get; set; }
        /// <summary>
        /// 菜单ID
        /// </summary>
        public int menuid { get; set; }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 菜品名
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 做法ID
        /// </summary>
        public int dnid { get; set; }
        /// <summary>
        /// 做法
        /// </summary>
        public string dnname { get; set; }
        /// <summary>
        /// 附加做法ID
        /// </summary>
        public string practiceid { get; set; }
        /// <summary>
        /// 附加做法名称
        /// </summary>
        public string practicename { get; set; }
        /// <summary>
        /// 附加做法类型
        /// </summary>
        public int practicetype { get; set; }
        /// <summary>
        /// 附加做法数量
        /// </summary>
        public double practiceamount { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 签单价
        /// </summary>
        public double pricea { get; set; }
        /// <summary>
        /// 套餐价格
        /// </summary>
        public double packdetailprice { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 是否称重
        /// 0否，1是
        /// </summary>
        public int isnoweighing { get; set; }
        /// <summary>
        /// 称重时的数量
        /// </summary>
        public double czcount { get; set; }
        /// <summary>
        /// 上菜时间
        /// </summary>
        public DateTime sendtime { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string useepname { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 特价
        /// </summary>
        public int specialOffer { get; set; }
        /// <summary>
        /// 赠菜
        /// 0不是，1是
        /// </summary>
        public int freeflag { get; set; }
        /// <summary>
        /// 原价菜
        /// 0不是，1是
        /// </summary>
        public int dandiscountflag { get; set; }
        /// <summary>
        /// 附加菜类型
        /// </summary>
        public int packageflag { get; set; }
        /// <summary>
        /// 附加菜明细ID
        /// </summary>
        public string packageitemid { get; set; }
        /// <summary>
        /// 附加菜是否赠送
        /// </summary>
        public int packagezfflag { get; set; }
        /// <summary>
        /// 荤素加价或者做法加价或者跷跷板菜和原菜的差价
        /// </summary>
        public double rpjiajiaamount { get; set; }

        /// <summary>
        /// 催菜是否已送菜
        /// </summary>
        public int isCheckout { get; set; }
    }
}
