/*
 * Forwards employee, member account, card, fingerprint and shift-availability requests to backend
 * objects and turns every exception into a null return. GetEmployeeList goes through
 * employeeGateway, and every other method uses employeeApi. Requests and isBlock pass through
 * unchanged, except in GetCanOpenShift, which builds its request from two date strings. Results
 * are returned as received, so null means the call threw, while a non-null model may still carry
 * an error code for the caller to check.
 */
using System.Collections.Generic;
using Pelvavia.Catering.Api.User;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Fingerprint;
using PelvaVia.Catering.Models.User;
namespace PelvaVia.Catering.Service.User
{
    public class EmployeeService
    {
        /// <summary>
        /// Backend for every method except GetEmployeeList.
        /// </summary>
        private EmployeeApi employeeApi = new EmployeeApi();
        /// <summary>
        /// Used only by GetEmployeeList.
        /// </summary>
        private EmployeeGateway employeeGateway = new EmployeeGateway();
        /// <summary>
        /// 查询用户列表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<employees> GetUserlist(getUserListRequestsClass requestModel, bool isBlock = true)
        {
            try
            {
                // The user list comes back wrapped in ApiModel<employees>; the request is not
                // inspected here.
                return employeeApi.GetUserlist(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取人员列表 不带分类
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<List<EmployeeListReturns>> GetEmployeeList(bool isBlock = true, int isstorecard = 0)
        {
            try
            {
                // isstorecard defaults to 0 and is forwarded with isBlock without any check on its
                // value.
                return employeeGateway.GetEmployeeList(isBlock, isstorecard);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询用户账户信息
        /// </summary>
        /// <param name="uar"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public UserAccountInfoModel GetUserAccount(UserAccountReq uar, bool isBlock = true)
        {
            try
            {
                // The service method adds a Get prefix to the API method it calls (UserAccount
                // here), and the account, secret-reset, card and edit methods below follow the
                // same pattern.
                return employeeApi.UserAccount(uar, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// c2u快消账户查询用户账户
        /// </summary>
        /// <param name="uar"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public UserAccountInfoForCardModel GetUserGetc2uinfo(UserAccountReq uar, bool isBlock = true)
        {
            try
            {
                // Takes the same UserAccountReq as GetUserAccount but calls a different API method
                // and returns a card-specific result type.
                return employeeApi.UserGetc2uinfo(uar, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 重置交易密码
        /// </summary>
        /// <param name="mrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel GetUserresetTransSecret(MembrerResetClass mrc, bool isBlock = true)
        {
            try
            {
                // Reset, open-card, edit and check-card all return WeiLiveModel, so one result
                // check can serve these four calls.
                return employeeApi.UserresetTransSecret(mrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 用户开卡
        /// </summary>
        /// <param name="ocr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel GetUserOpenCard(PelvaVia.Catering.Models.Member.OpenCardRequest ocr, bool isBlock = true)
        {
            try
            {
                // The request type is written with its Member namespace in full and forwarded
                // unchanged.
                return employeeApi.UserOpenCard(ocr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 编辑用户
        /// </summary>
        /// <param name="uer"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel GetUserEdit(PelvaVia.Catering.Models.Member.UserEditRequest uer, bool isBlock = true)
        {
            try
            {
                return employeeApi.UserEdit(uer, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 用户验卡
        /// </summary>
        /// <param name="ucr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel GetUserCheckCard(UserCheckRequest ucr, bool isBlock = true)
        {
            try
            {
                return employeeApi.UserCheckCard(ucr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 密钥查询
        /// </summary>
        /// <param name="employeeNumber"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetSnKey(string employeeNumber, bool isBlock = false)
        {
            try
            {
                // isBlock defaults to false here, while every other method in this class defaults
                // to true.
                return employeeApi.GetSnKey(employeeNumber, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指纹列表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isBlock"></param>
        public FingerprintListResponseModel GetUserInfoFingerPrintList(FingerprintListRequestModel model, bool isBlock = true)
        {
            try
            {
                // Returns FingerprintListResponseModel directly instead of an ApiModel.
                return employeeApi.GetUserInfoFingerPrintList(model, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 录入指纹
        /// </summary>
        /// <param name="isBlock"></param>
        public ApiModel EnterFingerPrint(object model, bool isBlock = true)
        {
            try
            {
                // The model is typed object, so the compiler ties it to no request shape; whatever
                // is passed goes to the API as is.
                return employeeApi.EnterFingerPrint(model, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 删除录入指纹
        /// </summary>
        public ApiModel DelFingerPrint(object model, bool isBlock = true)
        {
            try
            {
                // Like EnterFingerPrint, this accepts any object and forwards it unchanged.
                return employeeApi.DelFingerPrint(model, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取门店可以开班的班次和账户剩余的小额免密的限制
        /// </summary>
        /// <param name="isBlock"></param>
        public ApiModel<GetCanOpenShiftResponseModel> GetCanOpenShift(string startDate, string endDate, bool isBlock = true)
        {
            try
            {
                // An anonymous object is built whose property names are exactly startDate and
                // endDate, taken from the parameter names, so renaming either parameter changes
                // the fields sent. Neither date is checked for null or format.
                return employeeApi.GetCanOpenShift(new { startDate, endDate }, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
