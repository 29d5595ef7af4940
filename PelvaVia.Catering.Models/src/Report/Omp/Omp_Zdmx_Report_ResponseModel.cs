/*
 * Request and response types for the details of a single bill. The request names a schema, an
 * ognid and one billid. The response has two parts. Tablix1 is a two-level grouped list of dish
 * lines, and each dish line wraps every field in its own single-property class. Table1 is a flat
 * header of bill totals and identifiers. Reading one dish's price takes the path
 * Tablix1.Tablix1_RowGroup1_Collection[i].dishestype.Tablix1_RowGroup2_Collection[j].dishesname.price.price,
 * and any step on it may be null because nothing is initialized.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 账单明细 Request
    /// </summary>
    public class Omp_Zdmx_Report_RequestModel : OmpReportModel
    {
        /// <summary>
        /// All three request values are strings and default to null. This request has no start or
        /// end range, unlike the list-style requests in this namespace.
        /// </summary>
        public string schema { get; set; }
        public string ognid { get; set; }
        public string billid { get; set; }
    }

    /// <summary>
    /// 账单明细 Response
    /// </summary>
    public class Omp_Zdmx_Report_ResponseModel
    {
        /// <summary>
        /// 菜品统计 区域
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_ResponseModel Tablix1 { get; set; }

        /// <summary>
        /// 菜品类型 区域
        /// </summary>
        public Omp_Zdmx_Report_Table1_ResponseModel Table1 { get; set; }
    }

    /// <summary>
    /// The outer list holds one entry per dish type group.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_ResponseModel
    {
        /// <summary>
        /// 菜品统计 区域
        /// </summary>
        public List<Omp_Zdmx_Report_Tablix1_Collection_ResponseModel> Tablix1_RowGroup1_Collection { get; set; }
    }

    /// <summary>
    /// 菜品统计
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_ResponseModel
    {
        /// <summary>
        /// Each outer group holds one dishestype object rather than a list. The list of dishes sits
        /// one level further down.
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_ResponseModel dishestype { get; set; }
    }
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_ResponseModel
    {
        /// <summary>
        /// Each entry in this inner list is one dish line.
        /// </summary>
        public List<Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_ResponseModel> Tablix1_RowGroup2_Collection { get; set; }
    }
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_ResponseModel
    {
        /// <summary>
        /// dishesno sits beside the dishesname wrapper instead of inside it, so code holding only
        /// the wrapper cannot see the dish number.
        /// </summary>
        public string dishesno { get; set; }
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_ResponseModel dishesname
        {
            get;
            set;
        }
    }
    /// <summary>
    /// A dish line has eleven wrapper members and the plain dishesname string. Each wrapper has to
    /// be created before its value can be set, so writing price takes line.price = new ... { price
    /// = ... } rather than a direct assignment.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_ResponseModel
    {
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 份数
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Dishescount_ResponseModel dishescount { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Price_ResponseModel price { get; set; }

        /// <summary>
        /// 优惠
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Discount_ResponseModel discount { get; set; }

        /// <summary>
        /// 小计
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Dishesamounts_ResponseModel dishesamounts { get; set; }

        /// <summary>
        /// 优惠后小计
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Discountamounts_ResponseModel discountamounts { get; set; }

        /// <summary>
        /// 移菜到
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Transferdishes_ResponseModel transferdishes { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Operatorer_ResponseModel operatorer { get; set; }

        /// <summary>
        /// 点菜
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Order_ResponseModel order { get; set; }

        /// <summary>
        /// 上菜时间
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Dttime_ResponseModel dttime { get; set; }

        /// <summary>
        /// 上菜时间
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Servetime_ResponseModel servetime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Remark_ResponseModel remark
        {
            get;
            set;
        }

        /// <summary>
        /// 档口
        /// </summary>
        public Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Devicenumber_ResponseModel
            devicenumber { get; set; }
    }


    /// <summary>
    /// Remark is one of the string-valued wrappers.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Remark_ResponseModel
    {
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
    /// <summary>
    /// devicenumber is stored as a string, so it is compared as text, not as a number.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Devicenumber_ResponseModel
    {
        /// <summary>
        /// 档口
        /// </summary>
        public string devicenumber { get; set; }
    }
    /// <summary>
    /// servetime and dttime are separate wrappers with separate string members, so setting one
    /// leaves the other null.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Servetime_ResponseModel
    {
        /// <summary>
        /// 上菜时间
        /// </summary>
        public string servetime { get; set; }
    }
    /// <summary>
    /// dttime carries a plain string, and the type applies no date format.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Dttime_ResponseModel
    {
        /// <summary>
        /// 上菜时间
        /// </summary>
        public string dttime { get; set; }
    }
    /// <summary>
    /// The order value is text, whatever it contains.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Order_ResponseModel
    {
        /// <summary>
        /// 点菜
        /// </summary>
        public string order { get; set; }
    }
    /// <summary>
    /// operatorer is held as a name or code string, not an id type.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Operatorer_ResponseModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public string operatorer { get; set; }
    }
    /// <summary>
    /// transferdishes is a string, and it stays null when no value is set.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Transferdishes_ResponseModel
    {
        /// <summary>
        /// 移菜到
        /// </summary>
        public string transferdishes { get; set; }
    }
    /// <summary>
    /// The discounted subtotal is a double. When it is unset it reads 0, which looks the same as a
    /// real zero subtotal.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Discountamounts_ResponseModel
    {
        /// <summary>
        /// 优惠后小计
        /// </summary>
        public double discountamounts { get; set; }
    }
    /// <summary>
    /// dishesamounts is a double, like discountamounts. Subtracting one from the other gives the
    /// discount as a number, even though the discount wrapper holds text.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Dishesamounts_ResponseModel
    {
        /// <summary>
        /// 小计
        /// </summary>
        public double dishesamounts { get; set; }
    }
    /// <summary>
    /// Price is a double, so prices such as 0.1 are not exact and rounding should be done when
    /// displaying or summing.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Price_ResponseModel
    {
        /// <summary>
        /// 价格
        /// </summary>
        public double price { get; set; }
    }
    /// <summary>
    /// This is the only money-related dish wrapper that holds a string. It cannot be summed without
    /// parsing.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Discount_ResponseModel
    {
        /// <summary>
        /// 优惠
        /// </summary>
        public string discount { get; set; }
    }
    /// <summary>
    /// dishescount is a double, so portions such as 0.5 can be stored, unlike the int count used by
    /// the Tcmx detail rows.
    /// </summary>
    public class Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_Dishesname_Dishescount_ResponseModel
    {
        /// <summary>
        /// 份数
        /// </summary>
        public double dishescount { get; set; }
    }
    /// <summary>
    /// 账单明细
    /// </summary>
    public class Omp_Zdmx_Report_Table1_ResponseModel
    {
        /// <summary>
        /// 账单号
        /// </summary>
        public string billno { get; set; }

        /// <summary>
        /// 桌台号 　
        /// </summary>
        public string tableno { get; set; }

        /// <summary>
        /// 　收银员员工CODE
        /// </summary>
        public string payuser { get; set; }

        /// <summary>
        /// 　服务员
        /// </summary>
        public string useep { get; set; }

        /// <summary>
        /// 　桌台数
        /// </summary>
        public int tablenum { get; set; }

        /// <summary>
        /// 　会员人数
        /// </summary>
        public int membernum { get; set; }

        /// <summary>
        /// 　开台时间
        /// </summary>
        public string datetime { get; set; }

        /// <summary>
        /// 　结账时间
        /// </summary>
        public string paytime { get; set; }

        /// <summary>
        /// 菜品金额
        /// </summary>
        public double dishesconsume { get; set; }

        /// <summary>
        /// 　打包费
        /// </summary>
        public double packing { get; set; }

        /// <summary>
        /// 　茶位费
        /// </summary>
        public double teaamount { get; set; }

        /// <summary>
        /// 　服务费
        /// </summary>
        public double serviceamount { get; set; }

        /// <summary>
        /// 免单金额
        /// </summary>
        public double noconsume { get; set; }

        /// <summary>
        /// 　消费
        /// </summary>
        public double consume { get; set; }

        /// <summary>
        /// 　打折金额
        /// </summary>
        public double dandiscountamounts { get; set; }

        /// <summary>
        /// 　赠送金额
        /// </summary>
        public double giveamounts { get; set; }

        /// <summary>
        /// 　营销金额
        /// </summary>
        public double marketingamounts { get; set; }

        /// <summary>
        /// 　账单优惠
        /// </summary>
        public double billzkamounts { get; set; }

        /// <summary>
        /// 　找零
        /// </summary>
        public double changeamount { get; set; }

        /// <summary>
        /// 　账单收款详细
        /// </summary>
        public string pospaystr { get; set; }
        /// <summary>
        /// 发票打印状态 
        /// </summary>
        public int invoiceflag { get; set; }
        /// <summary>
        /// 1 堂食 2 外卖
        /// </summary>
        public int businesstype { get; set; }
        /// <summary>
        /// 会员优惠金额
        /// </summary>
        public double MembershipBenefitsAmount { get; set; }
    }
}
