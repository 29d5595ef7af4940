using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员基本信息返回Model
    /// </summary>
    public class UserAccountInfoModel : ApiModel
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public string shop_id { get; set; }
        /// <summary>
        /// 查询详情
        /// </summary>
        public UserAccountInfoItemModel list { get; set; }
    }

    /// <summary>
    /// 会员基本信息 - 详情返回Model
    /// </summary>
    public class UserAccountInfoItemModel
    {
        /// <summary>
        /// 查询详情
        /// </summary>
        public List<UserAccountInfo> res { get; set; }
    }

    /// <summary>
    /// 会员基本信息
    /// </summary>
    public class UserAccountInfo
    {
        /// <summary>
        /// 会员ID
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public string birthday { get; set; }
        /// <summary>
        /// 1是男 2是女
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        /// 注册日期
        /// </summary>
        public string registered { get; set; }
        /// <summary>
        /// Open id of the member account.
        /// </summary>
        public string openid { get; set; }
        /// <summary>
        /// 等级ID
        /// </summary>
        public string grade { get; set; }
        /// <summary>
        /// 会员卡名称
        /// </summary>
        public string grade_name { get; set; }
        /// <summary>
        /// Member type id, given as a number while grade is a string.
        /// </summary>
        public int membertypeid { get; set; }
        /// <summary>
        /// 会员折扣比例
        /// </summary>
        public string member_discount { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public int balance { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
        public int credit { get; set; }
        /// <summary>
        /// 是否允许使用积分
        /// </summary>
        public bool use_credit { get; set; }
        /// <summary>
        /// 是否充值返积分
        /// </summary>
        public bool charge_return_credit { get; set; }
        /// <summary>
        /// 优惠劵内容
        /// </summary>
        public List<Coupon> coupons { get; set; }
        /// <summary>
        /// Whether the membership is in effect.
        /// </summary>
        public bool in_effect { get; set; }
        /// <summary>
        /// 是否关注了E代收
        /// </summary>
        public bool follow { get; set; }
        /// <summary>
        /// 保留字段(暂时是和open_id一样是生成二维码需要的字段)
        /// </summary>
        public string acno { get; set; }
        /// <summary>
        /// 订单中可使用的抵用券和免单券总额
        /// </summary>
        public int max_use_saving { get; set; }
        /// <summary>
        /// 抵扣券订单金额限制类别 0-不限制 1-大于等于 2-小于 3-小于等于 4-大于
        /// </summary>
        public int max_use_saving_limit_type { get; set; }
        /// <summary>
        /// 本门店下单可以使用的最大抵用券(等于-1，不限制)
        /// </summary>
        public int? max_shop_use_saving { get; set; }
        /// <summary>
        /// 加入会员来源：0-pc30, 1-mobile, 2-pad , 3-调用商城接口,  6-挂机广告, 7-调用三方接口开卡，  20-线上优惠券，21-线上会员
        /// </summary>
        public string open_source { get; set; }
        /// <summary>
        /// 开卡来源门店 门店ID
        /// </summary>
        public string open_source_shop_id { get; set; }
        /// <summary>
        /// 集团卡信息
        /// </summary>
        public GroupCompany group_company { get; set; }
        /// <summary>
        /// 设备码
        /// </summary>
        public string qcno { get; set; }
        /// <summary>
        /// 1、参加充值免费积分（自营） 2、参加充值免费积分（合作商）
        /// </summary>
        public string charge_flag { get; set; }
        /// <summary>
        /// 使用抵用金的限额（负值表示不限额）
        /// </summary>
        public int use_max_credit_money { get; set; }
        /// <summary>
        /// 抵用金抵扣比例
        /// </summary>
        public int credit_deduct { get; set; }
        /// <summary>
        /// Consumption count, consumption amount and the shop of the last visit.
        /// </summary>
        public int user_consume_num { get; set; }
        public int user_consume_amount { get; set; }
        public long last_consume_shop { get; set; }
        public string last_consume_shop_name { get; set; }

    }
    /// <summary>
    /// 集团会员
    /// </summary>
    public class GroupCompany
    {
        /// <summary>
        /// Group card name, whether it is active, its type and its limit.
        /// </summary>
        public string name { get; set; }
        public bool in_effect { get; set; }
        public int type { get; set; }
        public int limit { get; set; }
    }

    /// <summary>
    /// 优惠券
    /// </summary>
    public class Coupon
    {
        /// <summary>
        /// 优惠券模板ID
        /// </summary>
        public string template_id { get; set; }
        /// <summary>
        /// 优惠券ID集合
        /// </summary>
        public string[] coupon_ids { get; set; }
        /// <summary>
        /// 优惠券标题名称
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 抵用金额
        /// </summary>
        public double deno { get; set; }
        /// <summary>
        /// 优惠券类型，1-抵用,2-折扣,3-免单,4-满减
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 门店ID,这里是value是shop_id的字符串的数组,*是特殊值(长度为0是“-1”)，代表所有门店
        /// </summary>
        public Dictionary<string, string> shop_ids { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public long[] sids { get; set; }
        /// <summary>
        /// 菜品，如果是-1，则为全部菜品
        /// </summary>
        public string[] products { get; set; }
        /// <summary>
        /// 生效时间 yyyymmdd
        /// </summary>
        public string effective_time { get; set; }
        /// <summary>
        /// 失效时间 yyyymmdd
        /// </summary>
        public string failure_time { get; set; }
        /// <summary>
        /// 历史到的限制说明[历史原因取0为与 1为且]
        /// </summary>
        public string[] limitations { get; set; }
        /// <summary>
        /// 优惠券选菜限制 0:全场通用,1:限定活动 id 如果＞0,那么等于限定 acid,2:限定分类菜  ,3:限定菜品 ,4:限定菜品,9-单菜使用（优惠券的限制规则是限制菜品类且限制菜品数量为1或优惠券的使用限制规则为空）, 99:无限制或全场通用（使用限制规则为空且优惠券为全馆通用）
        /// </summary>
        public int limit_type { get; set; }
        /// <summary>
        /// 可使用优惠券的订单金额（单位为分），如果此金额为0，则不限制，0也为默认值。
        /// </summary>
        public double enable_amount { get; set; }
        /// <summary>
        /// 单张优惠券时的最大使用量
        /// </summary>
        public int max_use { get; set; }
        /// <summary>
        /// 优惠券交叉使用的券种
        /// </summary>
        public string[] limit_mix_coupon { get; set; }
        /// <summary>
        /// 优惠券抵扣金额是否直接取用大于优惠券原始金额的行销案金额
        /// </summary>
        public bool is_diy_deno { get; set; }
        /// <summary>
        /// 拼接后的产品内容
        /// </summary>
        public string products_ext { get; set; }
        /// <summary>
        /// 活动
        /// </summary>
        public IDictionary<string, int> sale_money_list { get; set; }
        /// <summary>
        /// 优惠券折扣百分比，如8折折扣，这里就存80
        /// </summary>
        public int discountRate { get; set; }
        /// <summary>
        /// 优惠券规则字段，1：购买优惠券的 2：商家发放的优惠券
        /// </summary>
        public int attribute { get; set; }
        /// <summary>
        /// 混合使用限制 需要-1
        /// </summary>
        public int mix_use_value { get; set; }
    }
}
