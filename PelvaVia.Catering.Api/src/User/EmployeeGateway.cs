/*
 * Fetches the employee account list as a GatewayModel holding EmployeeListReturns items, through
 * one BaseApi.Get POST to ApiURL with its host replaced by Public.ServerIP.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using System.Collections.Generic;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.User
{
    public class EmployeeGateway : PelvaVia.Catering.Api.BaseApi
    {

        /// <summary>
        /// 获取员工账户详情接口
        /// </summary>
        /// <param name="isBlock"></param>
        /// <param name="isstorecard"></param>
        /// <returns></returns>
        public GatewayModel<List<EmployeeListReturns>> GetEmployeeList(bool isBlock, int isstorecard = 0)
        {
            try
            {
                // isstorecard defaults to 0 and is sent as the only body field, for example
                // {"isstorecard":0}. The result is null if the call fails.
                return Get<GatewayModel<List<EmployeeListReturns>>>(GetApiUrl(ApiURL, Public.ServerIP), "employeeList", new { isstorecard }, "post", isBlock);
            }
            catch { return null; }
        }
    }
}
