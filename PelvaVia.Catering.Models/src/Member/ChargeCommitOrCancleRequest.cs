using System.Collections.Generic;
namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员充值支付确认或者撤销请求
    /// </summary>
    public class ChargeCommitOrCancleRequest
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard
        {
            // A 0/1 flag that appears on many requests in this file. Keep it consistent across the
            // lock, preview, commit and cancel calls made for one biz_id.
            get;
            set;
        }

        /// <summary>
        /// 0充值 1消费 2退款
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 是否自定义面额储值卡 0否 1是
        /// </summary>
        public int is_diy { get; set; }

        /// <summary>
        /// 表示储值流水
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public double amount { get; set; }

        /// <summary>
        /// 显示金额
        /// </summary>
        public double sourceamount { get; set; }

        /// <summary>
        /// 折扣比
        /// </summary>
        public double ratio { get; set; }

        /// <summary>
        /// 支付方式编号
        /// </summary>
        public int pmid { get; set; }

        /// <summary>
        /// 付款方式编码
        /// </summary>
        public int paymode { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberno { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string membername { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string membertype { get; set; }

        /// <summary>
        /// 营业点编号
        /// </summary>
        public string businessno { get; set; }

        /// <summary>
        /// 加密编号
        /// </summary>
        public string serialno { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public double payamount { get; set; }

        /// <summary>
        /// 操作员编号
        /// </summary>
        public string payuserid { get; set; }

        /// <summary>
        /// 操作员轮班人
        /// </summary>
        public int payshift { get; set; }

        /// <summary>
        /// 充值备注
        /// </summary>
        public string chargeremark { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public double freecoin { get; set; }
        /// <summary>
        ///  冻结储值本金
        /// </summary>
        public string freecash { get; set; }
        /// <summary>
        /// 储值本金卡内操作 与freecash对应
        /// </summary>
        public string cashop { get; set; }

        /// <summary>
        /// 积分操作
        /// </summary>
        public double coinop { get; set; }

        /// <summary>
        /// A double, sent alongside coinop and cashop.
        /// </summary>
        public double storeop { get; set; }

        /// <summary>
        /// EP登录账户
        /// </summary>
        public string epno { get; set; }

        /// <summary>
        /// 电脑IP
        /// </summary>
        public string computerip { get; set; }

        /// <summary>
        /// 赠送储值本金
        /// </summary>
        public double freecashmoney { get; set; }


        /// <summary>
        /// 预留手机号码
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        /// 赠送储值卡内操作
        /// </summary>
        public double freemoney { get; set; }
        /// <summary>
        ///  推荐员工编号
        /// </summary>
        public string salespersonno
        {
            // Referring employee number.
            get;
            set;
        }

        /// <summary>
        /// 0:补录 1日常
        /// </summary>
        public int buluflag { get; set; }


        /// <summary>
        /// 收银员账号
        /// </summary>
        public string cashier_id
        {
            // Cashier account sent with the charge.
            get;
            set;
        }

        /// <summary>
        /// 推荐人手机号
        /// </summary>
        public string refereename
        {
            get;
            set;
        }


        /// <summary>
        /// An int flag, sent as is.
        /// </summary>
        public int invoiceflag
        {
            get;
            set;
        }

        public int passages
        {
            // An int, sent as is.
            get;
            set;
        }
    }

    /// <summary>
    /// 具体解析对象
    /// </summary>
    public class ChargeDetailModel : Common.ApiModel
    {
        /// <summary>
        /// 具体对象
        /// </summary>
        public ChargeDetailItemModel list
        {
            // Holds errcode, errmsg and res. Check errcode before reading res.
            get;
            set;
        }
    }

    /// <summary>
    /// 转换实体类
    /// </summary>
    public class ChargeDetailItemModel
    {

        /// <summary>
        /// 错误代码
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string errmsg { get; set; }

        /// <summary>
        /// 结果集
        /// </summary>
        public ChargeDetailItemResModel res { get; set; }

    }

    /// <summary>
    /// 结果集
    /// </summary>
    public class ChargeDetailItemResModel
    {

        /// <summary>
        /// 总金额
        /// </summary>
        public int total_fee { get; set; }

        /// <summary>
        /// 充赠金额
        /// </summary>
        public int award_fee { get; set; }

        /// <summary>
        /// 奖励积分
        /// </summary>
        public int award_credit { get; set; }

        /// <summary>
        /// 充值编号
        /// </summary>
        public string charge_id { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 0充值 1消费 2退款
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 状态 1成功 2无变化 3失败
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 赠券列表
        /// </summary>
        public List<AwardCoupons> award_coupons;
    }

    /// <summary>
    /// 批量补录统计请求
    /// </summary>
    public class chargereceiptbatchReqClass
    {

        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 面额
        /// </summary>
        public int money { get; set; }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 具体收银员
        /// </summary>
        public string cashier_id { get; set; }
    }

    /// <summary>
    /// 结果
    /// </summary>
    public class ChargereceiptstatReturnClassModel : PelvaVia.Catering.Models.Common.ApiModel
    {
        /// <summary>
        /// list
        /// </summary>
        public ChargereceiptstatReturnClassDetail list { get; set; }
    }

    /// <summary>
    /// 结果详细
    /// </summary>
    public class ChargereceiptstatReturnClassDetail
    {
        /// <summary>
        /// res
        /// </summary>
        public chargereceiptstatReturnClass res { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string errmsg { get; set; }
    }

    /// <summary>
    /// 补录统计结果
    /// </summary>
    public class chargereceiptstatReturnClass
    {
        /// <summary>
        /// 会员总充值次数
        /// </summary>
        public int user_total { get; set; }

        /// <summary>
        /// 营业点总补录次数
        /// </summary>
        public int shop_total { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string cno { get; set; }
    }

    /// <summary>
    /// 充值优惠返回类
    /// </summary>
    public class ChargeRuleReturnsModel : PelvaVia.Catering.Models.Common.ApiModel
    {
        /// <summary>
        /// list
        /// </summary>
        public ChargeRuleReturnsDetail list { get; set; }
    }

    /// <summary>
    /// 充值优惠详细
    /// </summary>
    public class ChargeRuleReturnsDetail
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 结果集
        /// </summary>
        public ChargeRuleReturns res { get; set; }
    }

    /// <summary>
    /// 返回参数集
    /// </summary>
    public class ChargeRuleReturns
    {
        /// <summary>
        /// 过期时间
        /// </summary>
        public string expired { get; set; }

        /// <summary>
        /// contents
        /// </summary>
        public List<ChargeRuleContent> content { get; set; }

        /// <summary>
        /// 能否定制赠送
        /// </summary>
        public bool is_gift_diy { get; set; }
    }

    /// <summary>
    /// contents
    /// </summary>
    public class ChargeRuleContent
    {
        /// <summary>
        /// 售价
        /// </summary>
        public int price { get; set; }

        /// <summary>
        /// 售价分
        /// </summary>
        public int price_fen { get; set; }

        /// <summary>
        /// 到账金额
        /// </summary>
        public int money { get; set; }

        /// <summary>
        /// 到账金额分
        /// </summary>
        public int money_fen { get; set; }

        /// <summary>
        /// 赠送比例
        /// </summary>
        public double gift_percent { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public int credit { get; set; }

        /// <summary>
        /// 积分赠送比例
        /// </summary>
        public double credit_percent { get; set; }

        /// <summary>
        /// 赠品列表
        /// </summary>
        public List<ChargeRuleGift> gift { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public List<string> grade_list { get; set; }

        /// <summary>
        /// 规则编号
        /// </summary>
        public string ruleId { get; set; }

    }

    /// <summary>
    /// 赠品列表
    /// </summary>
    public class ChargeRuleGift
    {

        /// <summary>
        /// 赠品编号
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 赠品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 赠品数量
        /// </summary>
        public string number { get; set; }
    }

    /// <summary>
    /// 查询与菜色能否用优惠券请求
    /// </summary>
    public class CheckCouponCanuseRequestModel
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 营业点ID
        /// </summary>
        public int shop_id { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public int consume_amount { get; set; }

        /// <summary>
        /// 来源  pos 1    缴费2  存储充值3
        /// </summary>
        public int source { get; set; }

        /// <summary>
        /// 菜品列表
        /// </summary>
        public List<CheckCouponCanuseProductsModel> products { get; set; }
    }

    /// <summary>
    /// One dish line for the coupon usability check. price is an int member price and num is the
    /// quantity.
    /// </summary>
    public class CheckCouponCanuseProductsModel
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string no { get; set; }

        /// <summary>
        /// 菜品个数
        /// </summary>
        public int num { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public int price { get; set; }
    }

    /// <summary>
    /// 收银确认请求
    /// </summary>
    public class CounterCheckoutReturn
    {
        /// <summary>
        /// 交易申请后的唯一标识
        /// </summary>
        public string serialno { get; set; }

        /// <summary>
        /// 收银员账号
        /// </summary>
        public string cashierid { get; set; }

        /// <summary>
        /// 付款号
        /// </summary>
        public int pmtype { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int pmid { get; set; }

        /// <summary>
        /// 收款金额
        /// </summary>
        public double amount { get; set; }
    }

    /// <summary>
    /// Extra discount carried with the main card. ExpandDiscount is a rate and EnableAmount is the
    /// amount it yields. expandscope 1 lets the discount card use the extended card, and 2 lets the
    /// two be used with each other.
    /// </summary>
    public class CouponExpandInfo
    {
        /// <summary>
        /// 模版ID
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// 优惠券列表
        /// </summary>
        public List<string> CouponIds { get; set; }
        /// <summary>
        /// 额外减卡主账户 折扣率
        /// </summary>
        public double ExpandDiscount
        {
            // Discount rate taken from the main card account.
            get;
            set;
        }

        /// <summary>
        /// 额外减卡主账户 折扣率 分摊到菜品
        /// </summary>
        public List<string> ExpandDishes
        {
            // Dishes the extra discount is spread over.
            get;
            set;
        }

        /// <summary>
        /// 额外减卡主账户 券标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 额外减 折扣券 使用金额
        /// </summary>
        public double EnableAmount { get; set; }

        /// <summary>
        /// 合并卡子卡 扩大折扣范围 1是折扣卡可以使用扩限卡 2是 折扣卡 和扩限卡 可以相互使用
        /// </summary>
        public int expandscope
        {
            // 1 means one-way use and 2 means two-way use, as described above.
            get;
            set;
        }
    }

    /// <summary>
    /// 结算的时候查询使用的会员卡
    /// </summary>
    public class DealCommitModel
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 结算编号
        /// </summary>
        public string deal_id { get; set; }
        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }


        /// <summary>
        /// 保存结算差异验证
        /// </summary>
        public string verify { get; set; }
    }

    /// <summary>
    /// 取消交易请求请求
    /// </summary>
    public class DealCancelRequest
    {
        /// <summary>
        /// 是否储值卡 0否 1是
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 收银员账号  固化"-1"
        /// </summary>
        public string cashier_id
        {
            // Read-only. Every serialized request carries "-1", and nothing can set another value.
            get
            {
                // A fixed value, not the logged-in cashier.
                return "-1";
            }
        }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string memberphone { get; set; }
        /// <summary>
        /// 交易金额
        /// </summary>
        public int amount { get; set; }
    }

    /// <summary>
    /// 提交交易请求
    /// </summary>
    public class DealCommitRequest
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 验证码无则为空
        /// </summary>
        public string verify_code { get; set; }
    }

    /// <summary>
    /// 提交交易返回
    /// </summary>
    public class DealCommitReturn
    {
        /// <summary>
        /// 提交成功返回交易编号
        /// </summary>
        public string deal_id { get; set; }

        /// <summary>
        /// 实扣储值卡（表示充值的卡内金额）
        /// </summary>
        public string stored_pay { get; set; }

        /// <summary>
        /// 实扣储值赠送
        /// </summary>
        public string stored_sale_pay { get; set; }

        /// <summary>
        /// 实扣积分
        /// </summary>
        public string credit { get; set; }

        /// <summary>
        /// 余额
        /// </summary>
        public string balance { get; set; }
    }

    /// <summary>
    /// 查询缴费是否已解锁响应实体
    /// </summary>
    public class DealLockQueryResponseModel
    {
        /// <summary>
        /// 结算状态：0未锁，1已锁
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }
    }

    /// <summary>
    /// 结算锁定请求
    /// </summary>
    public class DealLockRequestModel
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 是否需要验证:0:不需要验证码，1:需要验证码，缴费时必传
        /// </summary>
        public int is_verify { get; set; }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 锁定编号
        /// </summary>
        public string lock_biz_id { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 优惠券数组
        /// </summary>
        public string[] deno_coupon_ids { get; set; }

        /// <summary>
        /// 扣余额
        /// </summary>
        public int sub_balance { get; set; }
        /// <summary>
        /// 扣积分
        /// </summary>
        public int sub_credit { get; set; }
        /// <summary>
        /// 营业点id
        /// </summary>
        public int shop_id { get; set; }
        /// <summary>
        /// 收银员账号
        /// </summary>
        public int cashier_id { get; set; }
        /// <summary>
        /// 是否商城充值
        /// </summary>
        public int is_mall { get; set; }
    }

    /// <summary>
    /// 锁定缴费金额
    /// </summary>
    public class DealLockResponseModel
    {
        /// <summary>
        /// 优惠券数组
        /// </summary>
        public string[] deno_coupon_ids { get; set; }

        /// <summary>
        /// 最大实扣余额
        /// </summary>
        public int sub_balance { get; set; }
        /// <summary>
        ///  最大实扣积分
        /// </summary>
        public int sub_credit { get; set; }

        /// <summary>
        /// 后台是否开启“支付时需要输入附卡密码”:true:开启
        /// </summary>
        public bool verify_password { get; set; }
        /// <summary>
        /// 是否需要短信验证
        /// </summary>
        public bool verify_sms { get; set; }
    }

    /// <summary>
    /// 获取结算相关的优惠请求
    /// </summary>
    public class DealPreviewRequest
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 优惠来源ID
        /// </summary>
        public int source { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 主账户 cno 合并卡里子账户的卡号 参与储 值本金和储值赠送的扣款 意思是子账户的储值本金和赠送的储 值本金可以共用 cno可以参与非储值本金和非赠送储值本金的扣款
        /// </summary>
        public string cnoSource { get; set; }


        /// <summary>
        /// 营业点ID
        /// </summary>
        public string shop_id { get; set; }

        /// <summary>
        /// 菜单消费金额
        /// </summary>
        public int consume_amount { get; set; }

        /// <summary>
        /// 积分抵扣金额
        /// </summary>
        public int credit_amount { get; set; }

        /// <summary>
        /// 活动优惠金额
        /// </summary>
        public int activity_amount { get; set; }

        /// <summary>
        /// 余额抵扣金额
        /// </summary>
        public int sub_balance { get; set; }

        /// <summary>
        /// 代金券优惠ID集合
        /// </summary>
        public string[] deno_coupon_ids { get; set; }

        /// <summary>
        /// 折扣券优惠ID集合
        /// </summary>
        public string[] gift_coupons_ids { get; set; }

        /// <summary>
        /// 结算备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 扣减积分
        /// </summary>
        public int sub_credit { get; set; }

        /// <summary>
        /// 活动ID集合
        /// </summary>
        public string[] activity_ids { get; set; }


        /// <summary>
        /// 付款金额
        /// </summary>
        public int payment_amount { get; set; }

        /// <summary>
        /// 支付方式编号
        /// </summary>
        public int payment_mode { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public int count_num { get; set; }
        /// <summary>
        /// 业务标识
        /// </summary>
        public string biz_id { get; set; }
        /// <summary>
        /// 商品数组
        /// </summary>
        public List<ProductsInfo> products { get; set; }
        /// <summary>
        /// 是否走定制面额
        /// </summary>
        public List<DiyGifts> diy_gift_coupon_pay { get; set; }
        /// <summary>
        /// 收银员账号
        /// </summary>
        public string cashier_id { get; set; }
        /// <summary>
        /// 餐台id
        /// </summary>
        public string table_id { get; set; }
        /// <summary>
        /// 点单员工
        /// </summary>
        public List<Employee> employees { get; set; }
        /// <summary>
        /// 支付信息
        /// </summary>	
        public object pay_info { get; set; }
    }
    /// <summary>
    /// 赠送返回值
    /// </summary>
    public class DiyGifts
    {

        /// <summary>
        /// 用户定制面额优惠券编号
        /// </summary>
        public string user_coupon_id { get; set; }

        /// <summary>
        /// 面额
        /// </summary>
        public int deno { get; set; }
    }

    /// <summary>
    /// 商品列表
    /// </summary>
    public class ProductsInfo
    {
        /// <summary>
        /// 商品id
        /// </summary>	
        public string id { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>	
        public string name { get; set; }
        /// <summary>
        /// 商品编号
        /// </summary>	
        public string no { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>	
        public string num { get; set; }
        /// <summary>
        /// 商品会员价
        /// </summary>
        public int price { get; set; }

        /// <summary>
        /// 是否会员价
        /// </summary>		
        public int is_activity { get; set; }
        /// <summary>
        /// 商品参与的代金、折扣集合
        /// </summary>	
        public string[] coupons_ids { get; set; }
        /// <summary>
        /// 	商品的活动key集合
        /// 存在中间逗号的 做去除
        /// </summary>
        public string[] product_use_coupon { get; set; }
        /// <summary>
        /// 菜品标签
        /// </summary>	
        public string[] tags { get; set; }
    }

    /// <summary>
    /// 员工点单
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public string emp_code { get; set; }
        /// <summary>
        /// 点菜员名称
        /// </summary>
        public string emp_name { get; set; }
        /// <summary>
        /// 点菜员头像
        /// </summary>
        public string emp_avatar { get; set; }
        /// <summary>
        /// 员工角色
        /// </summary>
        public int emp_role { get; set; }
    }


    /// <summary>
    /// 会员结算优惠请求返回
    /// </summary>
    public class DealPreviewReturn
    {
        /// <summary>
        /// 交易编号
        /// </summary>
        public string tcId { get; set; }

        /// <summary>
        /// 是否使用密码验证
        /// </summary>
        public bool verify_password { get; set; }

        /// <summary>
        /// 积分赠送
        /// </summary>
        public int? receive_credit { get; set; }

        /// <summary>
        /// 是否有短信验证
        /// </summary>
        public bool verify_sms { get; set; }

        /// <summary>
        /// 实体会员等级
        /// </summary>
        public grade grade { get; set; }

        /// <summary>
        /// 储值金额
        /// </summary>
        public double? balance { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int? credit { get; set; }

        /// <summary>
        /// 优惠券明细
        /// </summary>
        public List<DealPreviewResultCoupons> coupons { get; set; }
    }

    /// <summary>
    /// 优惠结果信息
    /// </summary>
    public class DealPreviewResultCoupons
    {
        /// <summary>
        /// 优惠券ID
        /// </summary>
        public int couponid { get; set; }

        /// <summary>
        /// 优惠券类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string summary { get; set; }

        /// <summary>
        /// 使用数量
        /// </summary>
        public int num { get; set; }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public class grade
    {
        /// <summary>
        /// 等级名称
        /// </summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 结算解锁请求
    /// </summary>
    public class DealUnlockRequestModel
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 收银员账号
        /// </summary>
        public int cashier_id { get; set; }
        /// <summary>
        /// 营业点id
        /// </summary>
        public int shop_id { get; set; }
        /// <summary>
        /// 是否商城充值
        /// </summary>
        public int is_mall { get; set; }
    }

    /// <summary>
    /// 员工列表
    /// </summary>
    public class EmployeeListReturns
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public string employee_id { get; set; }
        /// <summary>
        /// 员工名称
        /// </summary>
        public string employee_name { get; set; }
        /// <summary>
        /// 员工手机号
        /// </summary>
        public string employee_phone { get; set; }

    }

    /// <summary>
    /// 结账时选用的优惠券信息
    /// </summary>
    public class MemberCouponModel
    {
        /// <summary>
        /// 菜品
        /// </summary>
        public PelvaVia.Catering.Models.SettleAccounts.DishesInfo DisheInfo
        {
            // The single dish this coupon applies to. DisheInfos holds the list form.
            get;
            set;
        }

        /// <summary>
        /// 菜品
        /// </summary>
        public List<PelvaVia.Catering.Models.SettleAccounts.DishesInfo> DisheInfos
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券
        /// </summary>
        public Coupon MemberCoupon
        {
            get;
            set;
        }

        /// <summary>
        /// 总价
        /// </summary>
        public double TotalConsume
        {
            get;
            set;
        }

        /// <summary>
        /// 模版Id
        /// </summary>
        public string TemplateId
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券Id
        /// </summary>
        public string CouponId
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券Ids
        /// </summary>
        public string[] CouponIds
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券标题
        /// </summary>
        public string CouponsTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 面额
        /// </summary>
        public double AcDenomination
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券的面额(可能也要减去会员价)
        /// </summary>
        public int AcSale_money
        {
            // An int face value, which may already have the member price taken off. AcDenomination
            // holds it as a double.
            get;
            set;
        }

        /// <summary>
        /// 优惠券的面额列表
        /// </summary>
        public System.Collections.Generic.IDictionary<string, int> AcSale_money_list
        {
            // Face values per key. A duplicate key cannot be added to the dictionary.
            get;
            set;
        }

        /// <summary>
        /// 满减、折扣优惠券，扣减的金额
        /// </summary>
        public double EnableAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 有效期时间
        /// </summary>
        public string FailureTime
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券的类型
        /// </summary>
        public int CouponType
        {
            get;
            set;
        }

        /// <summary>
        /// 有限制共用情况的优惠券Id列表
        /// </summary>
        public string[] LimitMixCoupons
        {
            get;
            set;
        }

        /// <summary>
        /// 最多使用实例数量
        /// </summary>
        public int MaxUse
        {
            get;
            set;
        }

        /// <summary>
        /// 是否自定义面额
        /// </summary>
        public bool IsDiyDeno
        {
            get;
            set;
        }

        /// <summary>
        /// 限制使用的优惠券
        /// </summary>
        public int LimitType
        {
            get;
            set;
        }

        /// <summary>
        /// 最多数量
        /// </summary>
        public int MaxCount
        {
            get;
            set;
        }

        /// <summary>
        /// 选择对象
        /// </summary>
        public int UseableFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券折扣率(单位%)
        /// </summary>
        public int discountRate { get; set; }

        /// <summary>
        /// Marks whether this coupon has already been picked in the current checkout.
        /// </summary>
        public bool CouponUsedBool { get; set; }

        /// <summary>
        /// 混合使用券值 0 不混合 1混合
        /// </summary>
        public int mixUseValue { get; set; }
    }

    /// <summary>
    /// 会员卡信息
    /// </summary>
    public class MemberCardInfo
    {
        /// <summary>
        /// 生日
        /// </summary>
        public string Birthday
        {
            // Birthday, kept as a string as received.
            get;
            set;
        }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string MemberType
        {
            get;
            set;
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public string MemberName
        {
            get;
            set;
        }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 账面应付金额
        /// </summary>
        public double Payable
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠活动
        /// </summary>
        public List<PelvaVia.Catering.Models.Returns.ActivityInfo> DiscountList
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券
        /// </summary>
        public List<MemberCouponModel> CouponsList
        {
            get;
            set;
        }

        /// <summary>
        /// 会员积分
        /// </summary>
        public double CreditMoney
        {
            get;
            set;
        }

        /// <summary>
        /// 是否使用积分
        /// </summary>
        public bool IsUseCredit { get; set; }

        /// <summary>
        /// 会员余额
        /// </summary>
        public double BalanceMoney { get; set; }

        /// <summary>
        /// 总共可用储值金额
        /// </summary>
        public double MaxShopBalance { get; set; }

        /// <summary>
        /// 积分最大可抵金额
        /// </summary>
        public int use_max_credit_money { get; set; }

        /// <summary>
        /// 积分抵扣比例
        /// </summary>
        public int credit_deduct { get; set; }
    }

    /// <summary>
    /// 会员卡结算界面数据
    /// </summary>
    public class MemberCardPaySourceParms
    {
        /// <summary>
        /// 是否编辑会员卡
        /// </summary>	
        public bool isEditMember { get; set; }
        /// <summary>
        /// 是否存在会员卡消费
        /// </summary>	
        public bool hasMember { get; set; }
        /// <summary>
        /// 结算控件
        /// </summary>
        public System.Windows.Controls.UIElementCollection PaymethodWrapChildren
        {
            // UI controls of the payment panel. Clone shares this collection rather than copying
            // it.
            get;
            set;
        }

        /// <summary>
        /// 台号
        /// </summary>
        public string TableNo
        {
            get;
            set;
        }
        /// <summary>
        /// 台名
        /// </summary>
        public string TableName
        {
            get;
            set;
        }
        /// <summary>
        /// 结算id
        /// </summary>
        public string BizID
        {
            get;
            set;
        }

        /// <summary>
        /// 充值卡
        /// </summary>
        public string OpenID_PayCode = "";
        /// <summary>
        /// 预备结账卡号
        /// </summary>
        public string PreBillCardNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 储值活动
        /// </summary>
        public PelvaVia.Catering.Models.Returns.ActivityInfo PreBillDis
        {
            get;
            set;
        }

        /// <summary>
        /// 结算跳转赠送额度
        /// </summary>
        public double SSMoney
        {
            get;
            set;
        }

        /// <summary>
        /// 开台跳转的验证卡号
        /// </summary>
        public string OpenTableCno
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是直接结算餐台跳转结算界面
        /// </summary>
        public bool IsFromPreBill
        {
            get;
            set;
        }

        /// <summary>
        /// 账单列表
        /// </summary>
        public PelvaVia.Catering.Models.Returns.getMenuByTableModel BillInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 已用优惠券列表
        /// </summary>
        public List<PelvaVia.Catering.Models.Requests.couponsusedClass> CpqListOld
        {
            get;
            set;
        }
        /// <summary>
        /// 余额卡
        /// </summary>
        public double ChangeAmount { get; set; }
        /// <summary>
        /// 主卡
        /// </summary>
        public string FirstCardNo
        {
            get;
            set;
        }
        /// <summary>
        /// 主卡会员类型
        /// </summary>
        public int FirstCardMemberpricetype
        {
            get;
            set;
        }
        /// <summary>
        /// 余额卡
        /// </summary>
        public double FirstCardUserBalance { get; set; }
        /// <summary>
        /// 已用代金券金额
        /// </summary>
        public double UsedCouponPrice { get; set; }
        /// <summary>
        /// 子账户下卡号列表
        /// </summary>
        public List<string> ListMemCard { get; set; }
        /// <summary>
        /// 开票标记 0 未开票 1活动中 ，2 已开 3 已开账
        /// </summary>
        public int InvoiceFlag { get; set; }
        /// <summary>
        /// 结算额外扣减 折扣 方案
        /// </summary>
        public CouponExpandInfo FirstCardCouponExp { get; set; }

        /// <summary>
        /// 电子预存 支持扫二维码重新自动查询打印
        /// </summary>
        public string PrechargeCardNo { get; set; }

        /// <summary>
        /// Copies these parameters so a checkout screen can edit them without touching the source.
        /// MemberwiseClone makes a shallow copy, so BillInfo, PreBillDis, FirstCardCouponExp and
        /// the UI collection stay shared with the original.
        /// </summary>
        public object Clone()
        {
            // Copies value fields and references. CpqListOld is replaced below when it is set, and
            // ListMemCard only when it has items.
            MemberCardPaySourceParms o = (MemberCardPaySourceParms)MemberwiseClone();

            // A null list is not replaced, so the copy keeps null as the original does.
            if (this.CpqListOld != null)
            {
                o.CpqListOld = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
                foreach (var d in this.CpqListOld)
                {
                    // Each coupon entry is cloned on its own, so edits to the copy's entries do
                    // not reach the original.
                    o.CpqListOld.Add((PelvaVia.Catering.Models.Requests.couponsusedClass)d.Clone());
                }
            }
            // An empty ListMemCard stays shared between original and copy.
            if (this.ListMemCard != null && this.ListMemCard.Count > 0)
            {
                o.ListMemCard = new List<string>();
                foreach (var d in this.ListMemCard)
                {
                    // string.Clone returns the same instance. Strings are immutable, so only the
                    // list itself is new.
                    o.ListMemCard.Add((string)d.Clone());
                }
            }


            // Returns object, so callers must cast the result back to MemberCardPaySourceParms.
            return o;
        }

        /// <summary>
        /// 0 验证二维码时刷新
        /// </summary>
        public int OpenIDCheckInt { get; set; }

    }

    /// <summary>
    /// 互斥规则
    /// </summary>
    public class MemberDealMutualRule
    {
        /// <summary>
        /// 互斥状态：异常1，报警2，提示3，合并结帐4
        /// </summary>
        public int rule { get { return _rule; } set { _rule = value; } }

        /// <summary>
        /// 返回消息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 互斥状态
        /// </summary>
        private int _rule = 1;
    }

    /// <summary>
    /// Mutual-exclusion setting. DealMutualType starts at 1 when unset, matching the default of
    /// MemberDealMutualRule.rule.
    /// </summary>
    public class setDealMutual
    {
        /// <summary>
        /// 互斥规则
        /// </summary>
        public int DealMutualType { get { return _DealMutualType; } set { _DealMutualType = value; } }

        /// <summary>
        /// 互斥消息
        /// </summary>
        public string DealMutualMsg { get; set; }

        /// <summary>
        /// 是否能使用（预扫码才有用）
        /// </summary>
        public bool passBool { get; set; }

        /// <summary>
        /// 使用的券
        /// </summary>
        public List<int> pmids { get; set; }

        /// <summary>
        /// 互斥状态
        /// </summary>
        private int _DealMutualType = 1;
    }

    /// <summary>
    /// 编码会员等级请求
    /// </summary>
    public class MemberGradeEditModel
    {
        /// <summary>
        /// 结果
        /// </summary>
        public string result { get; set; }
    }

    /// <summary>
    /// 会员等级
    /// </summary>
    public class MemberGradeInfo
    {
        /// <summary>
        /// 会员等级ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 等级名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string mode { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 优势
        /// </summary>
        public string[] privileges { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string summaries { get; set; }

        /// <summary>
        /// 开通-充值功能
        /// </summary>
        public string charge_flag { get; set; }

        /// <summary>
        /// 开通-积分动态
        /// </summary>
        public string credit_flag { get; set; }

        /// <summary>
        /// 积分抵现价
        /// </summary>
        public string credit_price { get; set; }

        /// <summary>
        /// 全场会员价
        /// </summary>
        public string member_discount { get; set; }

        /// <summary>
        /// 定时段会员价规则 key是时段ID value 菜品ID
        /// </summary>
        public Dictionary<int, int> regulars { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public string order { get; set; }
    }

    /// <summary>
    /// 会员等级规则
    /// </summary>
    public class MemberGradeRuleModel
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<MemberGradeInfo> grades { get; set; }
    }

    /// <summary>
    /// 确认验证实体
    /// </summary>
    public class MemberLockVerifyRequest
    {
        /// <summary>
        /// 是否储值卡
        /// </summary>
        public int isstorecard { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 结算流水号
        /// </summary>
        public string biz_id { get; set; }

        /// <summary>
        /// 验证类型:0 邮箱 1手机
        /// </summary>
        public int verify_type
        {
            // 0 means email and 1 means mobile.
            get;
            set;
        }

        /// <summary>
        /// 验证码内容
        /// </summary>
        public string verify_code
        {
            // The code the member received, which is checked against biz_id.
            get;
            set;
        }
    }

    /// <summary>
    /// 会员卡结算界面数据
    /// </summary>
    public class MemberModel
    {
        /// <summary>
        /// 主卡号,子卡号pos在用
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        ///  添加的会员卡 充值是否返现
        /// </summary>		
        public bool ChargeReturnCredit { get; set; }

        /// <summary>
        /// 行为分析的用户姓名
        /// </summary>		
        public string MemberName { get; set; }
        /// <summary>
        /// 行为分析的用户手机
        /// </summary>	
        public string MemberPhone { get; set; }

        /// <summary>
        ///  储值余额只用于展示数据判断是不是编辑账户 不是结算 实际结算以预览的或者 缴费时记录为准
        /// </summary>
        public double CashForBalance
        {
            // Used only to display the balance. The amount actually charged comes from the preview
            // or the payment record.
            get;
            set;
        }

        /// <summary>
        /// 已用代金券，不以结算为准，仅展示用途
        /// </summary>
        public double CashForCoupons { get; set; }

        /// <summary>
        /// 代金卷储值 后台返回
        /// </summary>
        public int CashForCouponsStoredPay { get; set; }

        /// <summary>
        ///已用折扣券，餐厅的绝对折扣
        /// </summary>
        public double CashForDishesCoupons { get; set; }
        /// <summary>
        ///  折扣卷储值 后台返回
        /// </summary>
        public int CashForDishesCouponsStoredPay { get; set; }

        /// <summary>
        /// 储值会员折扣卡用折扣 后台的可用金额 后台返回
        /// </summary>
        public double AcCashForDishesCoupons { get; set; }

        /// <summary>
        /// 折扣券可用
        /// </summary>
        public double CashForDishesCouponsEnable { get; set; }

        /// <summary>
        /// 已用积分，仅用于展示
        /// </summary>  
        public double CashForCredit { get; set; }

        /// <summary>
        /// 结账节省金额
        /// </summary>
        public double MemberFavorable { get; set; }

        /// <summary>
        /// 结账请求
        /// </summary>  
        public DealPreviewRequest DealPreviewBizContent { get; set; }

        /// <summary>
        /// 会员等级
        /// </summary>
        public string MemberGradeName { get; set; }

        /// <summary>
        /// 会员等级Id
        /// </summary>
        public string MemberGrade { get; set; }

        /// <summary>
        /// 会员缴费选择的会员卡 查询储值卡赠送类型
        /// </summary>
        public string MemQcNo { get; set; }

        /// <summary>
        /// 是否充值
        /// </summary>
        public bool set_charge { get; set; }

        /// <summary>
        /// 优惠券List
        /// </summary>
        public List<MemberModel_Coupon> UseCouponList { get; set; }
    }
}
