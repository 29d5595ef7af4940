using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员ID、账户余额查询返回Model
    /// </summary>
    public class UserAccountInfoForCardModel : ApiModel
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public string shop_id { get; set; }
        /// <summary>
        /// 会员基本信息列表
        /// </summary>
        public UserAccountInfoForCardItemModel list { get; set; }
    }

    /// <summary>
    /// 会员ID、账户余额查询 返回Model
    /// </summary>
    public class UserAccountInfoForCardItemModel
    {
        /// <summary>
        /// 会员ID、账户余额信息
        /// </summary>
        public UserAccountInfoForCard res { get; set; }
    }

    /// <summary>
    /// 会员基本信息查询返回Model
    /// </summary>
    public class UserAccountInfoForCard
    {
        /// <summary>
        /// 会员卡ID
        /// </summary>
        public int cno { get; set; }
    }
}
