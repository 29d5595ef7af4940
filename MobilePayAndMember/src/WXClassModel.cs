/*
 * Reply model adding openid and sub_openid strings directly to ApiModel's fields.
 */
using PelvaVia.Catering.Models.Common;

namespace MobilePayAndMember
{
    public class WXClassModel : ApiModel
    {
        public string openid
        {
            get; set;
        }

        public string sub_openid
        {
            get; set;
        }
    }
}
