/*
 * Thin wrapper over ApiClass that fetches the mutual-exclusion rule, blocking by default. Any
 * exception becomes null, so callers only need a null check.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;

namespace MemberDealMutual
{
    public class ServiceClass
    {
        private ApiClass ApiCls = new ApiClass();
        public GatewayModel<MemberDealMutualRule> GetDealMutual(int isstorecard,bool isBlock=true)
        {
            try
            {
                return ApiCls.DealMutual(isstorecard, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
