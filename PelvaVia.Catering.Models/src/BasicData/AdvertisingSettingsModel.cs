/*
 * Response model that adds one advertising-settings return object to the common ApiModel fields.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Models.BasicData
{
    public class AdvertisingSettingsModel : ApiModel
    {
        /// <summary>
        /// 广告设置实体集
        /// </summary>
        public GetAdvertisingReturnsClass advertisingsettingsList { get; set; }

    }
}
