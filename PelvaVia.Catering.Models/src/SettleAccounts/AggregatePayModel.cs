using System;
using System.Collections.Generic;
using System.ComponentModel;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;

namespace PelvaVia.Catering.Models.SettleAccounts
{
    #region 支付宝退款
    /// <summary>
    /// Refund request. The fields after out_bill_no are set locally next to the refund fields
    /// themselves.
    /// </summary>
    public class AlipayRefundRequest
    {
        public string out_trade_no { get; set; }
        public string out_request_no { get; set; }
        /// <summary>
        /// Refund amount is a double here, unlike the integer fee fields on the WeChat requests.
        /// </summary>
        public double refund_amount { get; set; }

        //demo设值
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }
        public string payResultJson { get; set; }
        public string pmid { get; set; }
    }
    #endregion
    
    #region 支付宝查询
    public class AlipayQueryTradeRequest
    {
        public string out_trade_no { get; set; }
        //demo设值
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }
        public string qrcode { get; set; }
        public string traceNo { get; set; }
        public string payChannel { get; set; }
    }
    #endregion

    #region 支付宝退款查询
    public class AlipayRefundQueryRequest
    {
        public string out_trade_no { get; set; }
        public string out_request_no { get; set; }

        //demo设值
        public int pay_type_info { get; set; }
        public string out_bill_no { get; set; }
        public string traceNo { get; set; }
        public string payResultJson { get; set; }
        public string pmid { get; set; }
    }
    #endregion

    #region 支付宝撤销
    public class AlipayReverseRequest
    {
        public string out_trade_no { get; set; }

        //demo设值
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }
    }
    #endregion

    #region 支付宝下单
    /// <summary>
    /// Barcode payment request. goods_detail lists per-item quantity and price as doubles.
    /// </summary>
    public class AlipayTradeRequest
    {
        public string terminal_id { get; set; }
        public string auth_code { get; set; }
        public string out_trade_no { get; set; }
        public double total_amount { get; set; }
        public double discountable_amount { get; set; }

        public List<GoodInfo> goods_detail { get; set; }

        //demo设值
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }
    }
    public class GoodInfo
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public double quantity { get; set; }
        public double price { get; set; }
    }
    #endregion
    
    #region 储值取消交易
    /// <summary>
    /// Cancels a stored-value deal that was identified by bizid.
    /// </summary>
    public class CardDealCancelRequest
    {
        /// <summary>
        /// 流水id
        /// </summary>
        public string bizid { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epid { get; set; }
        /// <summary>
        /// 写死1
        /// </summary>
        public int idtype
        {
            get
            {
                return 1;
            }
        }
    }
    #endregion
    
    #region 储值提交
    /// <summary>
    /// Commits a stored-value deduction. amount is an integer in fen, so 12.50 is sent as 1250.
    /// </summary>
    public class CardDealCommitRequest
    {
        /// <summary>
        /// 汇报的店铺号
        /// </summary>
        public string ognid { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public string epid { get; set; }
        /// <summary>
        /// 扣款金额，单位为分
        /// </summary>
        public int amount { get; set; }
        /// <summary>
        /// 物理卡号
        /// </summary>
        public string serialid { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string bizid { get; set; }
        /// <summary>
        /// 写死1
        /// </summary>
        public int idtype
        {
            get
            {
                return 1;
            }
        }

    }
    /// <summary>
    /// Result of a commit. balance and deposit are integers, in the same units the service returns.
    /// </summary>
    public class CardDealCommitReturn
    {
        /// <summary>
        /// 余额
        /// </summary>
        public int balance { get; set; }
        /// <summary>
        /// 押金
        /// </summary>
        public int deposit { get; set; }
        /// <summary>
        /// 交易号
        /// </summary>
        public string dealid { get; set; }
        /// <summary>
        /// 物理卡号
        /// </summary>
        public string cardno { get; set; }
    }
    #endregion
   
    #region 获取储值交易详情
    public class CardDealViewRequst
    {
        /// <summary>
        /// 流水Id, 唯一标记一个交易, 不可为空。SDK 或 联盟商户后端 上报, 系统约定后分配
        /// </summary>
        public string bizid { get; set; }
    }
    public class CardDealViewReturn
    {
        /// <summary>
        /// 员工编号
        /// </summary>
        public int epid { get; set; }
        /// <summary>
        /// 店铺编号
        /// </summary>
        public int ognid { get; set; }
        /// <summary>
        /// 产生时间
        /// </summary>
        public string createtime { get; set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardno { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public int amount { get; set; }
        /// <summary>
        /// 交易号
        /// </summary>
        public string dealid { get; set; }
        /// <summary>
        /// 储值
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public int balance { get; set; }
        /// <summary>
        /// 押金
        /// </summary>
        public int deposit { get; set; }
    }
    #endregion

    #region 查询卡信息请求
    public class CardInfoRequests
    {
        /// <summary>
        /// 物理卡号
        /// </summary>
        public string serialid { get; set; }
    }
    /// <summary>
    /// Card info wrapper; res is null when the service returns no card.
    /// </summary>
    public class CardInfoReturnsModel : ApiModel
    {
        /// <summary>
        /// 卡信息
        /// </summary>
        public CardInfoReturns res { get; set; }
    }
    public class CardInfoReturns
    {
        /// <summary>
        /// 余额
        /// </summary>
        public int balance { get; set; }
        /// <summary>
        /// 储值
        /// </summary>
        public int deposit { get; set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardno { get; set; }
    }
    #endregion

    #region 结算账单

    /// <summary>
    /// 会员信息
    /// </summary>
    public class CheckOutMemberListItem
    {
        public string memberno { get; set; }
        public string membername{ get; set; }
        public string membergrade { get; set; }
        public double cashConsume{ get; set; }
        public double couponconsume{ get; set; }
        public double coinConsume{ get; set; }
        public double storeConsume{ get; set; } 
        public double freeCoin{ get; set; }
        public double freeCash{ get; set; }
        public double coinOp{ get; set; }
        public double cashOp{ get; set; }
        public double storeOp{ get; set; }
    }

    /// <summary>
    /// 预下单请求
    /// </summary>
    public class CheckOutRequest
    {
        /// <summary>
        /// 收取押金，需要生成押金单，1是,0否，
        /// </summary>
        public int collect_deposit { get; set; }
        /// <summary>
        /// 押金消费金额
        /// </summary>
        public double deposit_amount { get; set; }
        /// <summary>
        /// 使用押金单结算，需要传押金单id
        /// </summary>
        public int deposittype { get; set; }
        /// <summary>
        /// 押金金额
        /// </summary>
        public double depositmoney { get; set; }
        /// <summary>
        /// 自动匹配优惠，1是
        /// </summary>
        public int automatchdiscount { get; set; }
        /// <summary>
        /// 桌台编号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 账单应收金额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 支付方式集合，前5种系统类型的支付方式外，支付类型id都在这儿传
        /// </summary>
        public List<PaymentListItem> paymentlist { get; set; }
        /// <summary>
        /// 团购券或折扣券的优惠券id
        /// </summary>
        public int dsid { get; set; }
        /// <summary>
        /// 优惠券类型 1:团购券 2:折扣券
        /// </summary>
        public int dstype { get; set; }
        /// <summary>
        /// 账单使用的优惠券列表
        /// </summary>
        public List<Requests.couponsusedClass> couponsused { get; set; }
        /// <summary>
        /// 开票金额
        /// </summary>
        public double invoice {
            get { return 0; }
        }
        /// <summary>
        /// 开票标记 1:开票
        /// </summary>
        public int invoiceflag { get; set; }
        /// <summary>
        /// 操作员id
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 操作终端ip
        /// </summary>
        public string computerip { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberno { get; set; } 
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string memberphone { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// 会员等级
        /// </summary>
        public string membergrade { get; set; }
        /// <summary>
        /// 卡序列号
        /// </summary>
        public string serialno { get; set; }
        /// <summary>
        /// 减免备注
        /// </summary>
        public string freeremark { get; set; }
        /// <summary>
        /// 支付类型
        /// </summary>
        public int ptid { get; set; }
        /// <summary>
        /// 折扣优惠原因
        /// </summary>
        public string discountreason { get; set; }
        /// <summary>
        /// 会员列表
        /// </summary>
        public List<CheckOutMemberListItem> memberlist { get; set; }
        /// <summary>
        /// 账单备注
        /// </summary>
        public string remarks { get; set; }
        /// <summary>
        /// 开票抬头
        /// </summary>
        public string invoiceheader { get; set; }
        /// <summary>
        /// 开票税号
        /// </summary>
        public string nsrsbh { get; set; }
        /// <summary>
        /// 会员等级：1定价，2会员定价
        /// </summary>
        public int memberpricetype { get; set; }
        /// <summary>
        /// 会员卡typeid
        /// </summary>
        public int membertypeid { get; set; }
        /// <summary>
        /// 抹零金额
        /// </summary>
        public double changeprice { get; set; }
        /// <summary>
        /// 储值方式结算时，传卡余额
        /// </summary>
        public double reservebalance { get; set; }
        /// <summary>
        /// 定制优惠的id
        /// </summary>
        public string expandid { get; set; }
        /// <summary>
        /// 定制优惠模板id，为空时认为没有使用定制优惠
        /// </summary>
        public string expandtempletid { get; set; }
        /// <summary>
        /// 参加优惠的菜品ids
        /// </summary>
        public List<string> expanddishs { get; set; }
        /// <summary>
        /// 定制折扣金额
        /// </summary>
        public double expanddiscount { get; set; }
        /// <summary>
        /// 结算后打印小票，1是
        /// </summary>
        public int checkprint { get; set; }
        /// <summary>
        /// 1中文简体打印，2中文繁体打印，3英文打印
        /// </summary>
        public int printlanguageid { get; set; }
        /// <summary>
        /// 结算渠道 1：点餐机 2：自助点餐机 3：联盟商户下单
        /// </summary>
        public int channels
        {
            get
            {
                return _channels;
            }
            set
            {
                _channels = value;
            }
        }
        /// <summary>
        /// Backing field initialised to 1; assigning 0 through the setter overrides that default.
        /// </summary>
        private int _channels = 1;
        /// <summary>
        /// 抹零备注
        /// </summary>
        public string smallchangereason { get; set; }
        /// <summary>
        /// 定制折扣作用范围 1全场 2部分
        /// </summary>
        public int expandscope { get; set; }
        /// <summary>
        /// 结算时使用挂账，账单产生对应挂账信用额度的流水记录
        /// </summary>
        public int credit_amount { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public Object discountInfos { get; set; }
        /// <summary>
        /// 支付优惠
        /// 0:商品后面,1:合计前面
        /// </summary>
        public int printRemarkType { get; set; }
    }
    #endregion

    #region 获取储值交易详情
    /// <summary>
    /// Request for a stored-value consume record, keyed by deal_id.
    /// </summary>
    public class ConsumeViewRequest
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public string deal_id { get; set; }
    }
    /// <summary>
    /// Response wrapper; the record sits two levels down, in list.res.
    /// </summary>
    public class ConsumeViewReturnInfoModel : ApiModel
    { 
        // 店铺Id
        public string shop_id { get; set; }
        // 储值返回婿裤
        public ConsumeViewReturnModel list { get; set; }
    }
    public class ConsumeViewReturnModel
    {
        public ConsumeViewReturn res { get; set; }
    }
    /// <summary>
    /// Consume record. Monetary fields are integers, while balance and credit come back as strings.
    /// </summary>
    public class ConsumeViewReturn
    {
        // 流水号
        public string deal_id { get; set; }
        // 会员卡号
        public string cno { get; set; }
        // 店铺编号
        public string sid { get; set; }
        // 总金额(优惠前)
        public int total_fee { get; set; }
        // 实收金额
        public int fee { get; set; }
        // 储值金额
        public int stored_pay { get; set; }
        // 店铺消费金额
        public int stored_sale_pay { get; set; }
        // 现金券优惠金额
        public int cash_coupon_pay { get; set; }
        // 礼品券优惠金额
        public int gift_counpon_pay { get; set; }
        // 挂账信用额度
        public int credit_num { get; set; }
        // 挂账金额
        public int credit_pay { get; set; }
        // 挂账返点
        public int credit_award { get; set; }
        // 会员交易类型 1-结算  0-退单 
        public int type { get; set; }
        // 支付方式 1-点餐机支付  2-储值  3-现金 4-支付宝  5-第三方 6-银行卡 7-微信支付  8-翼码支付
        public int pay_type { get; set; }
        // 交易时间
        public string pay_time { get; set; }
        // 收银员编号
        public string cashier_id { get; set; } 
        // 备注
        public string remark { get; set; }
        // 业务逻辑ID
        public string biz_id { get; set; }
        // 交易状态
        public int status { get; set; }
        // 原先卡余额
        public string balance { get; set; }
        // 原先卡挂账额度
        public string credit { get; set; }
    }
    #endregion

    #region 撤销
    /// <summary>
    /// 撤销、作废
    /// </summary>
    public class CouponCancelRequest
    {
        /// <summary>
        /// 优惠券号码【作废必填】
        /// </summary>
        public string couponcode { get; set; }
        /// <summary>
        /// 退单类型  1撤销2作废
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 员工工号【作废必填】
        /// </summary>
        public string eid { get; set; }
        /// <summary>
        /// 员工名称【作废必填】
        /// </summary>
        public string ename { get; set; }
        /// <summary>
        /// 账单保单号
        /// </summary>
        public string out_bill_no { get; set; }
        /// <summary>
        /// 优惠券优惠金额
        /// </summary>
        public double deal_price { get; set; }
    }
    #endregion

    /// <summary>
    /// Paged deposit list. totalPage and totalSize describe the whole result, not this page.
    /// </summary>
    public class DepositRecordModel : ApiModel
    {
        public int totalPage { get; set; }

        public int totalSize { get; set; }

        public List<DepositListModel> list { get; set; }
    }

    public class DepositListModel
    {
        /// <summary>
        /// 88.定制优惠.定制优惠id
        /// </summary>
        public string expandid { get; set; }

        /// <summary>
        /// 88.定制优惠.模板id,为空认为没有定制优惠
        /// </summary>
        public string expandtempletid { get; set; }

        /// <summary>
        /// 88.定制优惠.折扣权限
        /// </summary>
        public double expanddiscount { get; set; }

        /// <summary>
        /// 88.定制优惠.定制折扣作用范围 1全场 2部分
        /// </summary>
        public int expandscope { get; set; }

        /// <summary>
        /// 88.定制优惠.参与优惠的菜品ids
        /// </summary>
        public List<string> expanddishs { get; set; }

        /// <summary>
        /// 支付优惠会员等级
        /// </summary>
        public long membertypeid { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public int notype { get; set; }
        
        public int id { get; set; }

        /// <summary>
        /// 押金类型
        /// </summary>
        public int deposittype { get; set; }

        /// <summary>
        /// 押金金额
        /// </summary>
        public double depositmoney { get; set; }

        /// <summary>
        /// 账单id
        /// </summary>
        public string billid { get; set; }

        /// <summary>
        /// 押金单号
        /// </summary>
        public string depositno { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public int member { get; set; }

        /// <summary>
        /// 支付类型
        /// </summary>
        public int ptid { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int pmid { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string pmname { get; set; }

        /// <summary>
        /// 押金总额
        /// </summary>
        public double deposit_amount { get; set; }

        /// <summary>
        /// 1已结算使用，2已退出
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 产生时间
        /// </summary>
        public string datetime { get; set; }

        /// <summary>
        /// 收取人ep
        /// </summary>
        public string operator_epno { get; set; }

        /// <summary>
        /// 收取人name
        /// </summary>
        public string operator_epname { get; set; }

        /// <summary>
        /// 收取金额
        /// </summary>
        public double operator_amount { get; set; }

        /// <summary>
        /// 押金交易号
        /// </summary>
        public string merchant_order_num { get; set; }
        
        /// <summary>
        /// 收取时间
        /// </summary>
        public string paydate { get; set; }

        /// <summary>
        /// 85押金支付类型.0+系统提供的支付类型
        /// </summary>
        public int pmtype { get; set; }

        /// <summary>
        /// 退款交易流水号
        /// </summary>
        public string refund_deposit_num { get; set; }

        /// <summary>
        /// 退回押金金额
        /// </summary>
        public double payment_amount { get; set; }

        /// <summary>
        /// 桌台号码
        /// </summary>
        public string tableno { get; set; }

        /// <summary>
        /// 桌台名字
        /// </summary>
        public string tablename { get; set; }

        /// <summary>
        /// 是否可结算押金 0不能结算 1能结算
        /// </summary>
        public int isCheckout { get; set; }
    }

    /// <summary>
    /// Filter for the deposit list. page and limit select the slice reported back in totalPage and
    /// totalSize.
    /// </summary>
    public class DepositRecordRequest
    {
        public string startdate { get; set; }

        public string enddate { get; set; }

        public int status { get; set; }

        public int ptid { get; set; }

        public string depositno { get; set; }

        public int page { get; set; }

        public int limit { get; set; }

        public string tableno { get; set; }
    }

    /// <summary>
    /// Dish line used for discount and coupon calculation. It keeps the original menu item next to
    /// the derived prices.
    /// </summary>
    public class DishesInfo
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string DisheNo { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DisheName { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public double Count { get; set; }
        /// <summary>
        /// 单位价格
        /// </summary>
        public double Pricea { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double PriceOriginal { get; set; }
        /// <summary>
        /// 菜品价格
        /// </summary>
        public double Price { get; set; }
 
        /// <summary>
        /// 是否优惠券
        /// </summary>
        public int EnableCouponPriceFlag { get; set; }
        /// <summary>
        /// 打折方式，1：折扣；2：减额
        /// </summary>
        public int Dandiscountflag { get; set; }
        /// <summary>
        /// 菜品是否可以优惠 1  是不优惠   0 是优惠
        /// </summary>
        public int IsNoDeduction { get; set; }
        /// <summary>
        /// 做法id
        /// </summary>
        public string practiceid { get; set; }

        public string tpids { get; set; }
        public int istopcpq { get; set; }

        //新写
        public Returns.getMenuByTableMenuListItem getMenuByTableMenuItemOriginal { get; set; }


    }

    /// <summary>
    /// Request for handover amounts, scoped by operator, shift and handover id.
    /// </summary>
    public class GetBookAmountRequst
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 营业点班次编码
        /// </summary>
        public string shift { get; set; }
        /// <summary>
        /// 交班流水id
        /// </summary>
        public string billshiftid { get; set; }
    }
    /// <summary>
    /// Tip amount attached to a bill.
    /// </summary>
    public class Gratuity
    {
        /// <summary>
        /// 账单号
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 小费金额
        /// </summary>
        public double gratuity { get; set; }
    }

    /// <summary>
    /// Package row bound in WPF. Only Price raises PropertyChanged, so the UI picks up changes to
    /// Price alone.
    /// </summary>
    public class GroupModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 套餐id
        /// </summary>
        public string packid { get; set; }

        /// <summary>
        /// 套餐名称
        /// </summary>
        public string packname { get; set; }
        
        private double price;

        /// <summary>
        /// 套餐价格
        /// </summary>
        public double Price
        {
            get
            {
                return price;
            }

            set
            {
                this.price = value;
                // No subscribers means nothing is bound yet, so the event is skipped rather than
                // invoked on null.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Price"));
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
    }

    #region 押金验证密码请求
    /// <summary>
    /// Confirms a deposit action; handleType 1 settles it and 2 returns it.
    /// </summary>
    public class HandleDepositRequest
    {
        /// <summary>
        /// 确定操作类型 1:结算 2:退回
        /// </summary>
        public int handleType { get; set; }
        /// <summary>
        /// 押金编号
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public string operatorEpno { get; set; }
        /// <summary>
        /// 操作员金额
        /// </summary>
        public double operatorAmount { get; set; }
        /// <summary>
        /// 押金流水号
        /// </summary>
        public string depositno { get; set; }
        /// <summary>
        /// 收银机当前ip
        /// </summary>
        public string computerip { get; set; }
    }
    #endregion

    #region 交班对象
    /// <summary>
    /// Per-payment-method handover row bound in WPF. Most setters raise PropertyChanged with the
    /// property name so the grid refreshes.
    /// </summary>
    public class HandoverModel : INotifyPropertyChanged
    {
        private int _pmid;
        private string _pmname;
        private double _amount;
        private double _chackamount;
        private double _balance;
        private int _orderid;
        private int _pmtype;
        private int _ismustinput;
        /// <summary>
        /// Flag bound to the UI; it notifies on every set, even when the value is unchanged.
        /// </summary>
        public int ismustinput
        {
            get
            {
                return _ismustinput;
            }

            set
            {
                _ismustinput = value;
                NotifyPropertyChanged("ismustinput");
            }
        }
        /// <summary>
        /// 21支付类型.0+系统提供的支付类型
        /// </summary>
        public int pmtype
        {
            get
            {
                return _pmtype;
            }

            set
            {
                _pmtype = value;
                NotifyPropertyChanged("pmtype");
            }
        }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int pmid
        {
            get
            {
                return _pmid;
            }

            set
            {
                _pmid = value;
                NotifyPropertyChanged("pmid");
            }
        }
        /// <summary>
        /// 支付方式对应名称
        /// </summary>
        public string pmname
        {
            get
            {
                return _pmname;
            }

            set
            {
                _pmname = value;
            }
        }
        /// <summary>
        /// 已交班金额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 实交班金额
        /// </summary>
        public double chackamount
        {
            get
            {
                return _chackamount;
            }

            set
            {
                _chackamount = value;
                NotifyPropertyChanged("chackamount");
            }
        }
        /// <summary>
        /// 差额
        /// Math.Round(a,2,MidpointRounding.AwayFromZero) 四舍五入2位小数
        /// </summary>
        public double balance
        {
            get
            {
                // Computed on every read from chackamount and amount; the stored field is not
                // consulted.
                return Math.Round(this.chackamount - this.amount, 2, MidpointRounding.AwayFromZero);
            }

            set
            {
                // The setter writes only the private field, which the getter above never reads.
                _balance = Math.Round(0 - this.amount - this.chackamount, 2, MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// 订单编号
        /// </summary>
        public int orderid { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers it does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }
    #endregion

    #region ICBCePayQrcodePay

    /// <summary>
    /// ICBC QR payment request. The amount, date and time are passed as strings.
    /// </summary>
    public class ICBCePayQrcodePayRequest
    {
        /// <summary>
        /// 扫码支付请求 
        /// </summary>
        public string qr_code { get; set; }
        public string mer_id { get; set; }
        public string out_trade_no { get; set; }
        public string order_amt { get; set; }
        public string trade_date { get; set; }
        public string trade_time { get; set; }

    }
    #endregion
    
    #region ICBCePayQrcodeQuery
    public class ICBCePayQrcodeQueryRequest
    {
        public string mer_id { get; set; }
        public string cust_id { get; set; }
        public string out_trade_no { get; set; }
        public string order_id { get; set; }

    }
    #endregion

    #region ICBCePayQrcodeReject
    /// <summary>
    /// ICBC reversal or refund request. reject_amt is a string like the other amounts.
    /// </summary>
    public class ICBCePayQrcodeRejectRequest
    {
        /// <summary>
        /// 撤销退款请求
        /// </summary>
        public string mer_id { get; set; }
        public string cust_id { get; set; }
        public string out_trade_no { get; set; }
        public string order_id { get; set; }
        public string reject_no { get; set; }
        public string reject_amt { get; set; }
        public string oper_id { get; set; }

    }
    #endregion

    #region 获取找零最大额

    /// <summary>
    /// Request for the allowed change amounts for an operator.
    /// </summary>
    public class MaxChangeRequest
    {
        /// <summary>
        /// 用户编码
        /// </summary>
        public string epno { get; set; }
    }
    public class MaxChangeRequset
    { 
        // 用户编码
        public string epno { get; set; }
    }
    /// <summary>
    /// The allowed change amounts come back as a list of doubles.
    /// </summary>
    public class MaxChangeReturn : ApiModel
    {
        /// <summary>
        /// 找零金额数组
        /// </summary>
        public List<double> list { get; set; }
    }
    #endregion

    #region 支付方式对象
    /// <summary>
    /// Handover line per payment method. pmtype uses the system codes listed below.
    /// </summary>
    public class PaymentDetailsListItem
    {
        /// <summary>
        /// 营业点班次支付系统id
        /// </summary>
        public int pmid { get; set; }
        /// <summary>
        /// 支付方式对应名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        ///  差额
        /// </summary>
        public double balance { get; set; }
        /// <summary>
        /// 交班金额
        /// </summary>
        public double chackamount { get; set; }
        /// <summary>
        /// 系统支付类型  
        /// 100:现金支付
        /// 107:储值支付
        /// 108:团购
        /// 109:挂账
        /// 110:折扣
        /// 111:其他支付
        /// </summary>
        public int pmtype { get; set; }
    }
    #endregion

    #region 支付返回对象
    public class PaymentListItemModel : ApiModel
    { 
        // 支付返回对象列表
        public List<PaymentListItem> paymentlist { get; set; }
    }
    /// <summary>
    /// One payment within a checkout. Several are combined in CheckOutRequest.paymentlist for mixed
    /// payments.
    /// </summary>
    public class PaymentListItem
    {
        /// <summary>
        /// 平台优惠金额
        /// </summary>
        public int platformDiscount { get; set; }
        /// <summary>
        /// 押金总金额
        /// </summary>
        public double deposit_amount { get; set; }
        /// <summary>
        /// 使用押金金额
        /// </summary>
        public int pay_deposit { get; set; }
        /// <summary>
        /// 押金流水号
        /// </summary>
        public string order_no { get; set; }
        /// <summary>
        /// 支付优惠
        /// </summary>
        public Requests.couponsusedClass couponsused { get; set; }
        /// <summary>
        /// 营业点班次支付系统名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 营业点班次支付系统id
        /// </summary>
        public int pmid { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 原始金额
        /// </summary>
        public double originalamount { get; set; }
        /// <summary>
        /// 6系统支付类型.系统类型的代码，0表示自定义类型
        /// </summary>
        public int pmtype { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberno { get; set; }
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string memberphone { get; set; }
        /// <summary>
        /// 会员名
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// 会员等级
        /// </summary>
        public string membergrade { get; set; }
        /// <summary>
        /// 卡序列号
        /// </summary>
        public string serialno { get; set; }
        /// <summary>
        /// 找零金额
        /// </summary>
        public double changeamount { get; set; }
        /// <summary>
        /// 储值金额
        /// </summary>
        public int storedpay { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public int storedsalepay { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public int freepay { get; set; }
        /// <summary>
        /// 结算时间
        /// </summary>
        public string checktime { get; set; }
        /// <summary>
        /// 优惠券编号
        /// </summary>
        public string couponId { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string couponName { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public double couponAmount { get; set; }
        /// <summary>
        /// 挂账编号
        /// </summary>
        public string gzcompany { get; set; }
        /// <summary>
        /// 挂账客户id
        /// </summary>
        public string creditid { get; set; }
        /// <summary>
        /// 挂账客户名称
        /// </summary>
        public string gzcustom { get; set; }
        /// <summary>
        /// 挂账客户联系电话
        /// </summary>
        public string gzphone { get; set; }
        /// <summary>
        /// 0否 1是否补录
        /// </summary>
        public int buluflag { get; set; }
        /// <summary>
        /// 会员等级id
        /// </summary>
        public int membertypeid { get; set; }
        /// <summary>
        /// 储值卡串号
        /// </summary>
        public string serialid { get; set; }
        /// <summary>
        /// 团餐券编号
        /// </summary>
        public string tcid { get; set; }
        /// <summary>
        /// 开票金额
        /// </summary>
        public int invoiceprice { get; set; }
        /// <summary>
        /// 是否反结算
        /// </summary>
        public int fanjieflag { get; set; }
        /// <summary>
        /// 支付备注
        /// </summary>
        public string payremark { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string paymenttime { get; set; }
        /// <summary>
        /// 是否小费 0不是小费 1是小费
        /// </summary>
        public int istipping { get; set; }
        /// <summary>
        /// 小费金额
        /// </summary>
        public double gratuity { get; set; }
        /// <summary>
        /// 发票张数
        /// </summary>
        public int voucherCount { get; set; }
        /// <summary>
        /// 发票数量
        /// </summary>
        public int passages { get; set; }
        public string dporderid { get; set; }
        /// <summary>
        /// 微生活
        /// </summary>
        public Payment.WeiShengHuo.UseCouponModel UseCoupon { get; set; }
        /// <summary>
        /// 支付渠道
        /// </summary>
        public string paysubchannel { get; set; }
        /// <summary>
        /// MemberwiseClone is a shallow copy. couponsused and UseCoupon stay shared with the
        /// source, so editing them through the clone changes the original too.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone() as PaymentListItem;
        }
    }
    #endregion

    #region 挂账打印押金条
    public class PrintCafeteriaDepositRequestModel
    {
        /// <summary>
        /// 收银机当前ip
        /// </summary>
        public string computerip { get; set; }
        /// <summary>
        /// 用户编码
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 押金单号
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 是否买单押金 1买单
        /// </summary>
        public int isbuyin { get; set; }
    }
    #endregion

    #region 查询交易详情
    /// <summary>
    /// Coupon trade detail. Amounts use decimal, and dealId and useTime are longs.
    /// </summary>
    public class QueryTradeDetailReturn
    {
        /// <summary>
        /// 交易支付价格
        /// </summary>
        public decimal bizCost { get; set; }
        /// <summary>
        /// 交易支付价格
        /// </summary>
        public decimal buyPrice { get; set; }
        /// <summary>
        /// 优惠券的可支付金额，优惠券的buyPrice即为使用优惠券的实际支付金额
        /// </summary>
        public decimal couponBuyPrice { get; set; }
        /// <summary>
        /// 优惠券券号
        /// </summary>
        public string couponCode { get; set; }
        /// <summary>
        /// 交易ID
        /// </summary>
        public long dealId { get; set; }
        /// <summary>
        /// 交易价值
        /// </summary>
        public decimal dealValue { get; set; }
        /// <summary>
        /// 优惠券的到期剩余价值
        /// </summary>
        public decimal due { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public long useTime { get; set; }

    }
    #endregion

    #region 保存支付
    /// <summary>
    /// 保存支付接口
    /// </summary>
    public class SavePayModel
    {
        /// <summary>
        /// 交易号
        /// </summary>
        public string order_no { get; set; }
        /// <summary>
        /// 支付类型
        /// </summary>
        public payment PayMethodModel { get; set; }
        /// <summary>
        /// 交易号
        /// </summary>
        public string MobilePayTradeNo { get; set; }
        /// <summary>
        /// 储值交易ID
        /// </summary>
        public int StoredPay { get; set; }
        /// <summary>
        /// 挂账公司
        /// </summary>
        public string GzCompany { get; set; }
        /// <summary>
        /// 挂账客户
        /// </summary>
        public string GzCustomId { get; set; }
        /// <summary>
        /// 挂账联系人
        /// </summary>
        public string GzCustom { get; set; }
        /// <summary>
        /// 挂账联系电话
        /// </summary>
        public string GzPhone { get; set; }
        /// <summary>
        /// 补录标志
        /// </summary>
        public int BuluFlag { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public double PayAmount { get; set; }
        /// <summary>
        /// 原始金额
        /// </summary>
        public double originalamount { get; set; }
        /// <summary>
        /// 发生时间
        /// </summary>
        public string CheckTime { get; set; }
        /// <summary>
        /// 优惠券编号
        /// </summary>
        public string CouponId { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string CouponName { get; set; }
        /// <summary>
        /// 优惠券面额
        /// </summary>
        public double CouponAmount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string payremark { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string paymenttime { get; set; }
        /// <summary>
        /// 微生活发票张数
        /// </summary>
        public int voucherCount { get; set; }
        /// <summary>
        /// 微生活发票数量
        /// </summary>
        public int passages { get; set; }
        /// <summary>
        /// 大屏交易订单ID
        /// </summary>
        public string dporderid { get; set; }
        /// <summary>
        /// 生活卡SerialId
        /// </summary>
        public string Serialid { get; set; }
        /// <summary>
        /// 支付优惠
        /// </summary>
        public Requests.couponsusedClass couponsused { get; set; }
        /// <summary>
        /// 微生活
        /// </summary>
        public Payment.WeiShengHuo.UseCouponModel UseCoupon { get; set; }
        /// <summary>
        /// 支付渠道
        /// </summary>
        public string paysubchannel { get; set; }
    }
    #endregion

    #region 提交班次支付
    /// <summary>
    /// Submits a handover. type 0 hands over and 1 only checks; ismang marks a manager handover.
    /// </summary>
    public class ShiftPaymentRequest
    {
        /// <summary> 
        ///  用户编码
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 营业点班次编码
        /// </summary>
        public string shift { get; set; }
        /// <summary>
        /// 交班流水id
        /// </summary>
        public string billshiftid { get; set; }
        /// <summary>
        /// 支付方式对象
        /// </summary>
        public List<PaymentDetailsListItem> paymentdetails { get; set; }
        /// <summary>
        /// 交班类型 0交班 1查班
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 收银机当前ip
        /// </summary>
        public string computerip { get; set; }
        /// <summary>
        /// 主管交班标志 0交班 1主管交班
        /// </summary>
        public int ismang { get; set; }
        /// <summary>
        /// 交班类型 0:本班次(默认值),1注销菜品(特殊需求 当注销菜品时传入注销)
        /// </summary>
        public int closeshifttype { get; set; }
    }
    #endregion

    #region 班次支付返回对象
    /// <summary>
    /// Handover result. paydate and dayvalue are deserialized as DateTime.
    /// </summary>
    public class ShiftPaymentReturn
    {
        /// <summary>
        /// 交班流水id
        /// </summary>
        public string billshiftid { get; set; }
        /// <summary>
        /// 营业点班次编码
        /// </summary>
        public string shift { get; set; }
        /// <summary>
        /// 交班类型 0交班 1查班
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 交班时间
        /// </summary>
        public DateTime paydate { get; set; }
        /// <summary>
        /// 营业点班次生成日期
        /// </summary>
        public DateTime dayvalue { get; set; }
    }
    #endregion

    #region 微信下单
    /// <summary>
    /// Order query request. Pay_total_fee is an integer fee.
    /// </summary>
    public class WeixinPayOrderQueryRequest
    {
        public string out_trade_no { get; set; }
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }
        public int Pay_total_fee { get; set; }
    }
    #endregion

    #region 微信退款查询
    public class WeixinPayRefundQueryRequest
    {
        public string out_refund_no { get; set; }
        public int pay_type_info { get; set; }
    }
    #endregion

    #region 微信退款
    /// <summary>
    /// Refund request. total_fee and refund_fee are integers; out_bill_no and pay_type_info are
    /// carried with it.
    /// </summary>
    public class WeixinPayRefundRequest
    {
        public string out_trade_no { get; set; }
        public string out_refund_no { get; set; }
        public int total_fee { get; set; }
        public int refund_fee { get; set; }

        //退款账单号与交易类型
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }
    }
    #endregion

    #region 微信下单
    /// <summary>
    /// Barcode payment request. detail holds serialized goods details as a string.
    /// </summary>
    public class WeixinPayRequest
    {
        public string auth_code { get; set; }
        public string out_trade_no { get; set; }
        public int total_fee { get; set; }

        //账单号与交易类型
        public string out_bill_no { get; set; }
        public int pay_type_info { get; set; }

        public string goods_tag { get; set; }

        //新美大16.1新接口支付参数
        public string detail { get; set; }
        /// <summary>
        /// 调用微信支付API的机器IP
        /// </summary>
        public string spbill_create_ip { get; set; }
    }

    /// <summary>
    /// Goods detail with integer cost_price and price values.
    /// </summary>
    public class detailInfo
    {
        public int cost_price { get; set; }

        //新美大
        public List<goodsdetail> goods_detail { get; set; } 

    }

    public class goodsdetail
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public int quantity { get; set; }
        public int price { get; set; }

    }

    //无单据模式结构
    /// <summary>
    /// 无单据模式
    /// </summary>
    public class promotionDetail
    { 
        public List<promotiondetail> promotion_detail { get; set; }
    }
    public class promotiondetail
    {
        public string promotion_id { get; set; }
        public string name { get; set; }
        public string scope { get; set; }
        public string type { get; set; }
        public int amount { get; set; }
        public string activity_id { get; set; }
        public string wxpay_contribute { get; set; }
        public string merchant_contribute { get; set; }
        public string other_contribute { get; set; }
         
    }
    #endregion

    #region 查询订单信息（查询错误状态的账单）
    /// <summary>
    /// 查询订单信息
    /// </summary>
    public class WeixOrderFindWrongRequest
    {
        /// <summary>
        /// 查询账单号
        /// </summary>
        public string billid { get; set; }
    }
    #endregion

    #region 查询订单信息返回数据
    /// <summary>
    /// Response wrapper for querying a bill in an error state; the bill sits in list.
    /// </summary>
    public class WeixOrderFindWrongReturnsModel: ApiModel
    {
        /// <summary>
        /// 订单信息
        /// </summary>
        public WeixOrderFindWrongReturns list { get; set; }
    }
    /// <summary>
    /// 订单信息
    /// </summary>
    public class WeixOrderFindWrongReturns
    {
        ///<summary>
        /// 账单id
        ///</summary>
        public string billid { get; set; }
        ///<summary>
        /// 桌台编号
        ///</summary>
        public string tableno { get; set; }
        ///<summary>
        /// 应收金额
        ///</summary>
        public double meetmoney { get; set; }
    
        ///<summary>
        /// 实收金额
        ///</summary>
        public double receivemoney { get; set; }
        ///<summary>
        /// 桌台名字
        ///</summary>
        public string tablename { get; set; }
    }
    #endregion

}
