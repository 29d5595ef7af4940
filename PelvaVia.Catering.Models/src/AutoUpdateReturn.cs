/*
 * Extends ApiModel with two status strings and an AppUpdateInfo taken from the UpdateHelper
 * namespace.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.UpdateHelper;

namespace PelvaVia.Catering.Models
{
    public class AutoUpdateReturn : ApiModel
    {
        /// <summary>
        /// 执行下载状态
        /// </summary>
        public string downloadStatus { get; set; }

        public string apiNeedUpdate { get; set; }

        public AppUpdateInfo upgradeInfo { get; set; }
    }
}
