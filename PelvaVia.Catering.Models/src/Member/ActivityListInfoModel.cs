using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;
namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 活动列表
    /// </summary>
    public class ActivityListInfoModel : ApiModel
    {
        /// <summary>
        /// 门店id
        /// </summary>
        public string shop_id { get; set; }

        /// <summary>
        /// 有效活动列表
        /// </summary>
        public ActivityListReturnModel list { get; set; }
    }

    /// <summary>
    /// 有效活动
    /// </summary>
    public class ActivityListReturnModel
    {
        /// <summary>
        ///错误代码 
        ///</summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string errmsg { get; set; }

        /// <summary>
        /// 结果集
        /// </summary>
        public List<ActivityListReturn> res { get; set; }
    }

    /// <summary>
    /// 有效活动
    /// </summary>
    public class ActivityListReturn
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 活动类型 1满额赠送活动 2赠券促销活动 3充值送礼活动
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 活动名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 活动额度
        /// </summary>
        public int amount { get; set; }

        /// <summary>
        /// 活动时间
        /// </summary>
        public string[] live_time { get; set; }

        /// <summary>
        /// 优惠券明细
        /// </summary>
        public List<DealPreviewResultCoupons> coupons { get; set; }

        /// <summary>
        /// 是否能用于充值
        /// </summary>
        public bool set_charge { get; set; }
    }
}
