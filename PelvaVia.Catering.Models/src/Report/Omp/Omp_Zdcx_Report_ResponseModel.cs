using System.Collections.Generic;
using PelvaVia.Catering.Models.Report;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 账单查询 Request
    /// </summary>
    public class Omp_Zdcx_Report_RequestModel : OmpReportModel
    {
        /// <summary>
        /// 服务员ID
        /// </summary>
        public string staffid { get; set; }
        /// <summary>
        /// Every filter is a string, including the numeric-looking codes below; an empty or null
        /// value is left to the query side.
        /// </summary>
        public string schema { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string ognid { get; set; }
        /// <summary>
        ///　0全部
        ///１外卖区
        ///２堂食区
        /// </summary>
        public string businesstype { get; set; }
        /// <summary>
        /// 　0全部
        /// １内部
        /// ２外部
        /// </summary>
        public string fsid { get; set; }
        /// <summary>
        /// 1:正常消费,33:挂账，默认返回全部
        /// </summary>
        public string billstate { get; set; }

        /// <summary>
        /// 账单编码
        /// </summary>
        public string billno { get; set; }

        /// <summary>
        /// 订单来源,可选值 2 POS
        /// </summary>
        public string ordersource { get; set; }

        /// <summary>
        /// 收银员ID
        /// </summary>
        public string cashierid { get; set; }

        /// <summary>
        /// 账单金额
        /// </summary>
        public string billconsume { get; set; }

        /// <summary>
        /// 收款方式
        /// </summary>
        public string payid { get; set; }

        /// <summary>
        /// 桌台号
        /// </summary>
        public string tableno { get; set; }

        /// <summary>
        /// Passed through unvalidated, like the other filters.
        /// </summary>
        public string memberno { get; set; }
        public string syid { get; set; }
        public string tatype { get; set; }
        public string shiftid { get; set; }
    }

    /// <summary>
    /// 账单查询 Response
    /// </summary>
    public class Omp_Zdcx_Report_ResponseModel
    {
        /// <summary>
        /// Single list wrapper with a grand total.
        /// </summary>
        public Omp_Zdcx_Report_List_ResponseModel billinfos { get; set; }
    }

    /// <summary>
    /// totalconsum is a string total kept apart from the rows; nothing here ties it to their sum.
    /// </summary>
    public class Omp_Zdcx_Report_List_ResponseModel
    {
        /// <summary>
        /// 总消费
        /// </summary>
        public string totalconsum { get; set; }

        /// <summary>
        /// Name must stay as it is for serialization.
        /// </summary>
        public List<Omp_Zdcx_Report_Item_ResponseModel> Detail_Collection { get; set; }
    }
    /// <summary>
    /// All money fields are strings, unlike the bill detail model where they are doubles;
    /// conversion between the two needs parsing.
    /// </summary>
    public class Omp_Zdcx_Report_Item_ResponseModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string rownumber { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public string ognname { get; set; }

        /// <summary>
        /// 账单号
        /// </summary>
        public string billno { get; set; }

        /// <summary>
        /// 账单类型
        /// </summary>
        public string billtype { get; set; }

        /// <summary>
        /// Area label kept as text, not as the numeric code used in requests.
        /// </summary>
        public string businessarea { get; set; }

        /// <summary>
        /// 桌号
        /// </summary>
        public string tableno { get; set; }

        /// <summary>
        /// 消费
        /// </summary>
        public string totalconsum { get; set; }

        /// <summary>
        /// Separate from totalconsum and realpayamounts; no relation between them is enforced here.
        /// </summary>
        public string billincome { get; set; }

        /// <summary>
        /// 菜品金额
        /// </summary>
        public string dishesamounts { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public string serveramounts { get; set; }

        /// <summary>
        /// 茶位费用
        /// </summary>
        public string teaamounts { get; set; }

        /// <summary>
        /// 餐盒费 box
        /// </summary>
        public string boxamounts { get; set; }

        /// <summary>
        /// 不让享受的金额voucher
        /// </summary>
        public string vouchernoconsume { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public string discountamounts { get; set; }

        /// <summary>
        /// 优惠详细
        /// </summary>
        public string discountinfo { get; set; }

        /// <summary>
        ///  打折金额
        /// </summary>
        public string dandiscountamounts { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public string giveamounts { get; set; }

        /// <summary>
        /// 营销金额
        /// </summary>
        public string marketingamounts { get; set; }

        /// <summary>
        /// 账单优惠
        /// </summary>
        public string billdiscountamounts { get; set; }

        /// <summary>
        /// 找零
        /// </summary>
        public string changeamount { get; set; }

        /// <summary>
        /// 不计入实收金额
        /// </summary>
        public string norealpayamounts { get; set; }

        /// <summary>
        /// 实际支付
        /// </summary>
        public string realpayamounts { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// 开台时间
        /// </summary>
        public string opentime { get; set; }

        /// <summary>
        /// 结账时间
        /// </summary>
        public string paytime { get; set; }

        /// <summary>
        /// 时长
        /// </summary>
        public string lengthtime { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string member { get; set; }

        /// <summary>
        /// 收款人
        /// </summary>
        public string payuser { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 权限标识 
        /// </summary>
        public string ognid { get; set; }

        /// <summary>
        /// 账单ID 
        /// </summary>
        public string billid { get; set; }

        /// <summary>
        /// 账单金额
        /// </summary>
        public string totalconsume { get; set; }

        /// <summary>
        /// 收款方式 paynames
        /// </summary>
        public string paynames { get; set; }

        /// <summary>
        /// 发票打印状态 
        /// </summary>
        public int invoiceflag { get; set; }
        /// <summary>
        /// 外卖状态
        /// </summary>
        public int waimai { get; set; }
    }
}
