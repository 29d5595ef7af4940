/*
 * Holds a static store for raw promotion data and the reply model for marketing base info.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Promotion
{
    public class ModelsClass
    {
        public static string promotionArray { get; set; }//原始活动数据记录


    }

    public class getMarketingbaseinfoReturnModel : ApiModel
    {
        public object list { get; set; }
    }
}
