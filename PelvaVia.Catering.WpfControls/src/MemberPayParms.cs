/*
 * Defines two data holders for member checkout. MemberPayParms gathers the bill, the chosen
 * payments, the amounts and the offset flags that go into a payment call. PaySuccessfulResultInfo
 * describes a finished payment, from member identity and available offset balances to coupon and
 * charge-account details. The two are linked through PaySuccessfulResultInfoList, and
 * PaySuccessfulEventArgs wraps one PaySuccessfulResultInfo. Both types hold only auto-properties,
 * so every unset value is the language default: null for strings and lists, zero for numbers,
 * false for flags.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 会员结账调用 自己生成的二维码:接口:UrlCommon.createtradeno
    /// </summary>
    public class MemberPayParms
    {
        /// <summary>
        /// 输入单号
        /// </summary>
        public string billid
        {
            get;
            set;
        }

        //输入支付方式信息集合
        public List<PaymentListItem> PaymentList
        {
            get;
            set;
        }
        //输入支付成功返回是数据集合
        public List<PaySuccessfulResultInfo> PaySuccessfulResultInfoList
        {
            get;
            set;
        }
        //输入会员卡挂账的备注信息
        public string Remark
        {
            get;
            set;
        }
        ///会员卡支付时候，输入实际的支付金额
        public double ConsumeAmount
        {
            get;
            set;
        }
        ///app储值支付的时候，输入实际的支付金额
        public double ExpandSale
        {
            get;
            set;
        }
        //找零金额
        public double changeAmount
        {
            get;
            set;
        }
        //最终结算 余额找零方式
        public double fuPingchangeamount
        {
            get;
            set;
        }

        ///应收金额
        public double ReceiptsAmount
        {
            get;
            set;
        }
        ///是否用优惠券折抵金额
        public int MemberConsumeCouponFlag
        {
            get;
            set;
        }
        ///是否使用授信折抵金额
        public int MemberConsumeAcreditFlag
        {
            get;
            set;
        }
        ///授信该类支付方式不折抵
        public List<int> AcreditPaymentMethod
        {
            get;
            set;
        }
        ///优惠卷折抵金额
        public double MemberConsumeCouponPrice
        {
            get;
            set;
        }
        ///授信折抵金额
        public double MemberConsumeAcreditPrice
        {
            get;
            set;
        }
        public int MemberConsumeCouponOutFlag
        {
            get;
            set;
        }
        public int MemberConsumeAcreditOutFlag
        {
            get;
            set;
        }
        public List<Employee> employees
        {
            get;
            set;
        }
        /// <summary>
        /// The dictionary is not created in this class, so a caller must assign one before adding
        /// entries; otherwise the first Add throws a NullReferenceException.
        /// </summary>
        public Dictionary<string, int> pay_info
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 会员结账接口调用 返回参数
    /// </summary>
    public class PaySuccessfulResultInfo
    {
        public int IsStoreCard
        {
            get;
            set;
        }

        /// <summary>
        /// 会员消费时使用的优惠小蓝券数据
        /// </summary>
        public List<MemberModel_Coupon> memberUseCouponList
        {
            get;
            set;
        }

        /// <summary>
        /// 核销过的支付方式Pmid列表
        /// </summary>
        public List<int> memberPmidList
        {
            // These are the same kind of pmid values that PaymentHelper.GetPmidPaymentType
            // switches on to choose a PaymentType.
            get;
            set;
        }

        /// <summary>
        /// 挂账状态 1表示挂账
        /// </summary>
        public int IsLock
        {
            get;
            set;
        }

        /// <summary>
        /// 是否有线上订单 1表示有
        /// </summary>
        public int IsSelectAc
        {
            get;
            set;
        }

        /// <summary>
        /// 是否选择了积分换菜
        /// </summary>
        public int IsWeiXinGain
        {
            get;
            set;
        }

        /// <summary>
        /// 挂账单号
        /// </summary>
        public string gzBillId
        {
            get;
            set;
        }

        /// <summary>
        /// 支付信息
        /// </summary>
        public string PayMsg
        {
            get;
            set;
        }

        /// <summary>
        /// 卡券核销部分
        /// </summary>
        public List<couponsusedClass> cpqList
        {
            get;
            set;
        }
        /// <summary>
        /// 会员卡优惠券
        /// </summary>
        public List<UseCouponModel> UseCouponList
        {
            get;
            set;
        }
        /// <summary>
        /// 支付方式类型
        /// </summary>
        public PaymentType PaymentType
        {
            // PaymentHelper's GetPaymentType, GetPaymentTypeByTradeNo and GetPmidPaymentType each
            // return this enum, so their results can be stored here directly.
            get;
            set;
        }
        /// <summary>
        /// 支付金额
        /// </summary>
        public double PayMoney
        {
            get;
            set;
        }

        /// <summary>
        /// A separate double beside PayMoney with its own backing value; setting PayMoney does not
        /// change it.
        /// </summary>
        public double PayMoneyBak { get; set; }

        /// <summary>
        /// 是否取消付款
        /// </summary>
        public bool IsCancel
        {
            get;
            set;
        }
        /// <summary>
        /// 支付交易单号
        /// </summary>
        public string TradeNo
        {
            // PaymentHelper.GetPaymentTypeByTradeNo and GettradeNoPayType classify a payment by
            // the length and leading digits of this kind of number.
            get;
            set;
        }

        /// <summary>
        /// 会员电话
        /// </summary>
        public string MemberPhone
        {
            get;
            set;
        }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemberName
        {
            get;
            set;
        }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardNumber
        {
            get;
            set;
        }
        public string MemQcNo
        {
            get;
            set;
        }
        /// <summary>
        /// 会员授信可用抵扣金额
        /// </summary>
        public double CashForCredit
        {
            get;
            set;
        }

        /// <summary>
        /// 会员优惠券可用抵扣金额
        /// </summary>
        public double CashForCoupons
        {
            get;
            set;
        }

        /// <summary>
        /// 会员优惠券可用抵扣金额储值设置 0 公用 1 优先抵扣储值 2 优先抵扣非储值
        /// </summary>
        public int CashForCouponsStoredPay
        {
            get;
            set;
        }

        /// <summary>
        /// 会员菜品券可用抵扣金额
        /// </summary>
        public double CashForDishesCoupons
        {
            get;
            set;
        }

        /// <summary>
        /// 会员菜品券可用抵扣金额 储值设置 0 公用 1 优先抵扣储值 2 优先抵扣非储值
        /// </summary>
        public int CashForDishesCouponsStoredPay
        {
            get;
            set;
        }
        /// <summary>
        /// 会员菜品券可用抵扣金额
        /// </summary>
        public double CashForDishesCouponsEnable
        {
            // Shares its summary with CashForDishesCoupons and AcCashForDishesCoupons. The three
            // are independent doubles, and nothing in this class keeps them in step.
            get;
            set;
        }
        /// <summary>
        /// 会员菜品券可用抵扣金额
        /// </summary>
        public double AcCashForDishesCoupons
        {
            get;
            set;
        }
        /// <summary>
        /// 会员储值可用抵扣金额
        /// </summary>
        public double CashForBalance
        {
            get;
            set;
        }
        /// <summary>
        /// 会员授信可挂账的金额
        /// </summary>
        public double CashForGuaZhang
        {
            get;
            set;
        }
        /// <summary>
        /// 可以折抵的会员优惠卡折扣金额
        /// </summary>
        public double MemberFavorable
        {
            get;
            set;
        }
        /// <summary>
        /// 会员等级名称
        /// </summary>
        public string MemberGradeName
        {
            get;
            set;
        }
        /// <summary>
        /// 会员等级ID
        /// </summary>
        public string MemberGrade
        {
            get;
            set;
        }
        /// <summary>
        /// 是否赚钱活动 1表示 赚钱活动
        /// </summary>
        public int Dsid
        {
            get;
            set;
        }
        public int Dstype
        {
            get;
            set;
        }
        public int Memberpriceflag
        {
            get;
            set;
        }
        /// <summary>
        /// 打完款之后，打印二维码功能 返回的 source_id
        /// </summary>
        public string WshShopId
        {
            get;
            set;
        }
        /// <summary>
        /// 高站点推送的对账信息，用于查看对账详情
        /// </summary>
        public DealPreviewRequest DealPreviewBizContent
        {
            // The request object is kept alongside DealPreviewResult, so both sides of the preview
            // can travel together in one result.
            get;
            set;
        }
        public DealPreviewReturn DealPreviewResult
        { get; set; }
        /// <summary>
        /// 通兑优惠券
        /// </summary>
        public List<CouponInfo> XmdCoupons
        {
            get;
            set;
        }
        public int StoredPay
        {
            get;
            set;
        }
        public int StoredSalepay
        {
            get;
            set;
        }
        public int MemberPriceType
        {
            get;
            set;
        }
        ///挂账相关内容
        public string GzCompany
        {
            get;
            set;
        }
        public string GzCustomId
        {
            get;
            set;
        }
        public string GzCustom
        {
            get;
            set;
        }
        public string GzPhone
        {
            get;
            set;
        }
        public int BuluFlag
        {
            get;
            set;
        }
        /// <summary>
        /// FirstCardNo, FirstCardGrade, FirstCardMemberpricetype and FirstCardCouponExp hold a
        /// separate set of card details, apart from CardNumber and MemberGrade.
        /// </summary>
        public string FirstCardNo
        {
            get;
            set;
        }
        public string FirstCardGrade
        {
            get;
            set;
        }
        public int FirstCardMemberpricetype
        {
            get;
            set;
        }

        public bool IsWeixOrder
        {
            get;
            set;
        }
        public string Serialid
        {
            get;
            set;
        }
        public bool ChargeReturnCredit
        {
            get;
            set;
        }
        public double UserBalance
        {
            get;
            set;
        }
        public bool set_charge
        {
            get;
            set;
        }
        public CouponExpandInfo FirstCardCouponExp
        {
            get;
            set;
        }
        /// <summary>
        /// 发票金额
        /// </summary>
        public int invoiceprice
        {
            get;
            set;
        }
        /// <summary>
        /// 翻台标志 = 1时为翻台状态
        /// </summary>
        public int fanjieflag
        {
            get;
            set;
        }
        public double gratuity
        {
            get;
            set;
        }
        /// <summary>
        /// 同价的菜品折扣率
        /// </summary>
        public string dalberex
        {
            // The rate is held as text, so it has to be parsed before any arithmetic is done with
            // it.
            get;
            set;
        }
        /// <summary>
        /// 叫号单号 为 0时不叫号
        /// </summary>
        public int passages
        {
            // Zero, the value that turns off number calling, is also what this property holds when
            // nothing is assigned.
            get;
            set;
        }

        public string order_no
        {
            get;
            set;
        }
    }
}
