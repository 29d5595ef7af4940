/*
 * Request bodies for auth-code-to-OpenID lookups; the pay-center form adds scene and pay type.
 */
using PelvaVia.Catering.Models.Common;

namespace MobilePayAndMember
{
    public class RequestClass
    {
        public string authCode { set; get; }
    }
    public class PayCenterRequestClass : RequestClass
    {
        public string scene { set; get; }
        public int pay_type_info { set; get; }
    }
}
