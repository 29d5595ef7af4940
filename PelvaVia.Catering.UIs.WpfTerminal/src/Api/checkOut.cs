using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// Posts the settlement of a bill together with its payment lines and any member consumption
    /// lines.
    /// </summary>
    public class checkOut : BaseApi
    {
        /// <summary>
        /// True when the post succeeded; on failure msg and code carry the server's reason.
        /// </summary>
        public bool post(checkOutBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }
        public class checkOutBizContent
        {
            /// <summary>
            /// 账单编号
            /// </summary>
            public string tableno { get; set; }
            /// <summary>
            /// 账单金额
            /// </summary>
            public double amount { get; set; }
            /// <summary>
            /// 付款信息集合
            /// </summary>
            public List<paymentListItem> paymentlist { get; set; }
            /// <summary>
            /// 店铺Id
            /// </summary>
            public int dsid { get; set; }
            /// <summary>
            /// 发票金额
            /// </summary>
            public double invoice { get; set; }
            /// <summary>
            /// 操作员编号
            /// </summary> 
            public string epno { get; set; }
            /// <summary>
            /// 终端编号
            /// </summary>
            public string computerip { get; set; }
            /// <summary>
            /// 会员编码
            /// </summary>
            public string memberno { get; set; }
            /// <summary>
            /// 会员名称
            /// </summary>
            public string membername { get; set; }
            /// <summary>
            /// 会员级别
            /// </summary>
            public string membergrade { get; set; }
            /// <summary>
            /// 账号
            /// </summary>
            public string serialno { get; set; }
            /// <summary>
            /// 挂账挂账备注
            /// </summary>
            public string freeremark { get; set; }
            /// <summary>
            /// 挂账会员支付
            /// </summary>
            public int ptid { get; set; }
            /// <summary>
            /// 折扣原因
            /// </summary>
            public string discountreason { get; set; }
            /// <summary>
            /// 会员信息对象
            /// </summary>
            public List<checkOutBizContentMemberListItem> memberlist { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string remarks { get; set; }
        }
        /// <summary>
        /// One line per payment method; several lines together pay a single bill.
        /// </summary>
        public class paymentListItem
        {
            /// <summary>
            /// 支付方式id
            /// </summary>
            public int pmid { get; set; }
            /// <summary>
            /// 消费金额
            /// </summary>
            public double price { get; set; }
            /// <summary>
            /// 支付方式类型0 现金 1 微信 2支付宝   3 银行卡 4 储值支付 会员余额消费
            /// 5 第三方券 6内部抵扣券 7 挂账支付 8 外部券 9 代金券 10 团购 11 现金 12 葡萄券 13 会员积分抵现金
            /// 14 内部员工餐 15  APP支付    16  IC卡储值支付   17 IC卡会员余额消费 18 IC卡线下支付
            /// 19 会员储值支付 20 抹零  21 积分支付 29 储值领用 30 豆点支付 39 储值售出
            /// 49 微信会员储值支付
            /// </summary>
            public int pmtype { get; set; }
            /// <summary>
            /// 会员编码
            /// </summary>
            public string memberno { get; set; }
            /// <summary>
            /// 会员名称
            /// </summary>
            public string membername { get; set; }
            /// <summary>
            /// 会员等级
            /// </summary>
            public string membergrade { get; set; }
            /// <summary>
            /// 账户
            /// </summary>
            public string serialno { get; set; }
            /// <summary>
            /// 收银员Id
            /// </summary>
            public long cashierid { get; set; }
            /// <summary>
            /// 找零金额
            /// </summary>
            public double changeamount { get; set; }
            /// <summary>
            /// 1 储值支付  0 其它
            /// </summary>
            public int storedpay { get; set; }
            /// <summary>
            /// 1 储值支付（统计用） 0 其他
            /// </summary>
            public int storedsalepay { get; set; }
            /// <summary>
            /// 0正常付款  1挂账支付
            /// </summary>
            public int freepay { get; set; }
        }
        /// <summary>
        /// The consumption and top-up totals for one member taking part in the bill.
        /// </summary>
        public class checkOutBizContentMemberListItem
        {
            /// <summary>
            /// 会员编码
            /// </summary>
            public string memberno { get; set; }
            /// <summary>
            /// 会员名称
            /// </summary>
            public string membername { get; set; }
            /// <summary>
            /// 会员等级
            /// </summary>
            public string membergrade { get; set; }
            /// <summary>
            /// 现金消费
            /// </summary>
            public double cashConsume { get; set; }
            /// <summary>
            /// 赠送消费
            /// </summary>
            public double coinConsume { get; set; }
            /// <summary>
            /// 储值余额消费
            /// </summary>
            public double storeConsume { get; set; }
            /// <summary>
            /// 虚币立减备用字段
            /// </summary>
            public double freeCoin { get; set; }
            /// <summary>
            /// 现金立减备用字段
            /// </summary>
            public double freeCash { get; set; }
            /// <summary>
            /// 会员增加虚币
            /// </summary>
            public double coinOp { get; set; }
            /// <summary>
            /// 会员储值现金
            /// </summary>
            public double cashOp { get; set; }
            /// <summary>
            /// 会员储值虚币
            /// </summary>
            public double storeOp { get; set; }
        }
    }
}
