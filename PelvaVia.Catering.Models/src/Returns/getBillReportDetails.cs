/*
 * Holds one bill's detail report as a plain record with no base class. Header fields cover table,
 * staff, times and guests, and the money totals are doubles. It also carries member and invoice
 * data, plus two nested lists for dish lines and payments. Times such as opentabletime and paytime
 * are strings, so any parsing or formatting happens outside this class.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    public class getBillReportDetails
    {
        /// <summary>
        /// ompHuiYuanName and ompHuiYuanPrice form a name and amount pair, and the price stays 0
        /// when not set.
        /// </summary>
        public string ompHuiYuanName { get; set; }
        public double ompHuiYuanPrice{ get; set; }
        /// <summary>
        /// 账单类型1 堂食 0 外卖
        /// </summary>
        public int businesstype { get; set; }
         /// <summary>
         /// invoiceflag is an int flag, while invoice below holds an amount and grantinvoice holds
         /// a type code as text.
         /// </summary>
         public int invoiceflag { get; set; }
        public string ossFileName { get; set; }
        public string tableno { get; set; }
        public string tablename { get; set; }
        public string payuser { get; set; }
        public string useepname { get; set; }
        public int tables { get; set; }
        public int member { get; set; }
        /// <summary>
        /// Opening and payment times are strings, not DateTime, so ordering or comparing them works
        /// on text unless they are parsed first.
        /// </summary>
        public string opentabletime { get; set; }
        public string paytime { get; set; }
        /// <summary>
        /// dishescount is a double, so fractional quantities fit.
        /// </summary>
        public double dishescount { get; set; }
        public double specialoffer { get; set; }
        public double service { get; set; }
        public string servicename { get; set; }
        public double noconsume { get; set; }
        public double consume { get; set; }
        public double teaamount { get; set; }
        public double lowest { get; set; }
        public double servicecount { get; set; }
        public double pricediff { get; set; }
        public double freeamount { get; set; }
        public double dandiscountamount { get; set; }
        public string discountName { get; set; }
        public double discountamount { get; set; }
        public double changeamount { get; set; }
        public double prestoreprice { get; set; }
        public double integralarrival { get; set; }
        /// <summary>
        /// cash and invoice are money amounts like prestoreprice and integralarrival, all doubles
        /// that default to 0.
        /// </summary>
        public double cash { get; set; }
        public double invoice { get; set; }
        public string memberno { get; set; }
        public string membername { get; set; }
        public string memberlevel { get; set; }
        public double prestorebalance { get; set; }
        public double integralbalance { get; set; }
        /// <summary>
        /// Dish lines of the bill; they are null unless set, so check before iterating.
        /// </summary>
        public List<BillReportsDetailsListItem> list { get; set; }

        /// <summary>
        /// Payment entries of the bill, also null unless set.
        /// </summary>
        public List<Billpays> billpays { get; set; }

        public int printflag { get; set; }

        /// <summary>
        /// 茶位费名称
        /// </summary>
        public string teaname { get; set; }

        /// <summary>
        /// 发票抬头  
        /// 
        /// </summary>
        public string invoiceheader { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get; set; }

        /// <summary>
        /// 发票类型 1增值发票 2普通发票
        /// </summary>
        public string grantinvoice { get; set; }

        /// <summary>
        /// 有利差价
        /// </summary>
        public double favorableamount { get; set; }

        /// <summary>
        /// 非有利差价
        /// </summary>
        public double unfavorableamount { get; set; }

        /// <summary>
        /// 账单消费来源1 自助点餐小程序 2 自助点餐 3 数字化大屏 4二维码点餐 5微信点餐小程序 6 支付宝点餐小程序, 20收银助手
        /// </summary>
        public int source { get; set; }
        /// <summary>
        /// 餐盒费
        /// </summary>
        public double packing { get; set; }
        /// <summary>
        /// 再来一单价格
        /// </summary>
        public double buyagainamount { get; set; }

        /// <summary>
        /// 账单打印公式
        /// </summary>
        public int notype { get; set; }

        /// <summary>
        /// 打赏金额
        /// </summary>
        public double gratuity { get; set; }
        /// <summary>
        /// 冲正积分的抵现金额
        /// </summary>
        public double ticktimeoutprice { get; set; }

        /// <summary>
        /// 出单是否弹框
        /// </summary>
        public int tickdelay { get; set; }
        /* 支付宝营销所需参数--------------------------开始*/
        /// <summary>
        /// 没有用的营销项
        /// </summary>
        public double appoffersprice { get; set; }
        /* 支付宝营销所需参数--------------------------结束*/
        /// <summary>
        /// 账单折扣
        /// </summary>
        public double orderDiscount { get; set; }
        /// <summary>
        /// billno is text, so bill numbers keep any leading zeros or letters.
        /// </summary>
        public string billno { get; set; }
    }

}
