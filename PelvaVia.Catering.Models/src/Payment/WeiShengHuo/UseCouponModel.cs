using System.Collections.Generic;
namespace PelvaVia.Catering.Models.Payment.WeiShengHuo
{
    /// <summary>
    /// 使用卡券时获取返回数据的对象
    /// </summary>
    public class UseCouponModel
    {
        /// <summary>
        /// 卡券编号
        /// </summary>
        public string coupon_code
        {
            get;
            set;
        }

        /// <summary>
        /// 卡券名称
        /// </summary>
        public string coupon_name
        {
            get;
            set;
        }

        /// <summary>
        /// 卡券类型
        /// </summary>
        public int coupon_type
        {
            get;
            set;
        }

        /// <summary>
        /// 可用金额
        /// </summary>
        public double coupon_amount
        {
            // This is the usable amount as a double. enable_amount below holds an integer amount,
            // so check which one a caller reads before changing either.
            get;
            set;
        }

        /// <summary>
        /// 最大使用数量
        /// </summary>
        public int max_use
        {
            get;
            set;
        }

        /// <summary>
        /// 共用卡券
        /// </summary>
        public int mix_use
        {
            get;
            set;
        }

        /// <summary>
        /// 混用互斥的卡券
        /// </summary>
        public List<UseCouponModel_LimitMixCoupon> limit_mix_coupon
        {
            // Coupons that cannot be mixed with this one. Each entry gives the blocked coupon's id
            // and name.
            get;
            set;
        }

        /// <summary>
        /// 使用时间限制【格式如["10:00-20:00","21:00-22:00"]】
        /// </summary>
        public string[] use_time_ranges
        {
            // Each entry is a "start-end" clock range such as "10:00-20:00". The coupon is usable
            // inside any one of the ranges.
            get;
            set;
        }

        /// <summary>
        /// 生效日期
        /// </summary>
        public int enable_date
        {
            get;
            set;
        }

        /// <summary>
        /// 有效时间
        /// </summary>
        public UseCouponModel_ValidDate valid_date
        {
            // Every date field in this object is a string. Callers must parse them before
            // comparing.
            get;
            set;
        }

        /// <summary>
        /// 使用时间限制【格式如["1","2","3"]，表示周一，周二，周三】
        /// </summary>
        public string[] use_week_day
        {
            // The days are numbered from Monday. "1" is Monday and "3" is Wednesday.
            get;
            set;
        }

        /// <summary>
        /// 使用门店限制
        /// </summary>
        public string[] shop_list
        {
            get;
            set;
        }

        /// <summary>
        /// 卡券状态
        /// </summary>
        public int coupon_status
        {
            get;
            set;
        }

        /// <summary>
        /// 核销结果
        /// </summary>
        public string verification_result
        {
            get;
            set;
        }

        /// <summary>
        /// 取消失败原因
        /// </summary>
        public string repeal_result
        {
            get;
            set;
        }

        /// <summary>
        /// 可用金额
        /// </summary>
        public int enable_amount
        {
            // This integer amount sits beside the double coupon_amount above. The two are separate
            // fields.
            get;
            set;
        }

        /// <summary>
        /// 卖价金额
        /// </summary>
        public int sale_money
        {
            get;
            set;
        }

        /// <summary>
        /// 时段
        /// </summary>
        public int limit_type
        {
            get;
            set;
        }

        /// <summary>
        /// 交易编号
        /// </summary>
        public string deal_id
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品
        /// </summary>
        public string[] products
        {
            get;
            set;
        }

        /// <summary>
        /// 是否自定义面额
        /// </summary>
        public bool is_diy_deno
        {
            get;
            set;
        }

        /// <summary>
        /// 模板编号
        /// </summary>
        public int template_id
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券折扣率(单位%)
        /// </summary>
        public int discountRate { get; set; }
    }

    /// <summary>
    /// 混用互斥的卡券
    /// </summary>
    public class UseCouponModel_LimitMixCoupon
    {
        /// <summary>
        /// 互斥卡券ID
        /// </summary>
        public string couponId
        {
            get;
            set;
        }

        /// <summary>
        /// 互斥卡券
        /// </summary>
        public string name
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 有效期时间
    /// </summary>
    public class UseCouponModel_ValidDate
    {
        /// <summary>
        /// 有效类类型：0(绝对有效时间，相对领取时间天数)
        /// </summary>
        public string date_type
        {
            // The type and its unit are sent as strings, for example "D" for days or "M" for
            // months.
            get;
            set;
        }

        /// <summary>
        /// 时间单位:D（天）M（月）
        /// </summary>
        public string date_unit
        {
            get;
            set;
        }

        /// <summary>
        /// 天数
        /// </summary>
        public string date_num
        {
            get;
            set;
        }

        /// <summary>
        /// 有效起始时间
        /// </summary>
        public string start_date
        {
            get;
            set;
        }

        /// <summary>
        /// 有效结束时间
        /// </summary>
        public string end_date
        {
            get;
            set;
        }

    }
}
