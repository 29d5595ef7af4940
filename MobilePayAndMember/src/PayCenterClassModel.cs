/*
 * Reply model adding a raw bizData string to ApiModel's fields.
 */
using PelvaVia.Catering.Models.Common;

namespace MobilePayAndMember
{
    /// <summary>
    /// 获取支付信息
    /// </summary>
    public class PayCenterClassModel : ApiModel
    {
        public string bizData { get; set; }
    }
}
