/*
 * Plain holder for an open id and a sub open id.
 */
namespace MobilePayAndMember
{
   public class PayCenterClassBizData
    {
        public string openid { get; set; }

        public string subOpenid { get; set; }
    }
}
