/*
 * Employee, member-account, fingerprint and shift-opening calls, each a single BaseApi.Get POST to
 * ApiURL with its host replaced by Public.ServerIP. Every method passes the request object to be
 * serialized as the body and names the back-end method. It returns the typed reply, or null on any
 * failure. isBlock decides whether a loading window covers the call.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Fingerprint;

namespace Pelvavia.Catering.Api.User
{
    public class EmployeeApi : PelvaVia.Catering.Api.BaseApi
    {
        public PelvaVia.Catering.Models.Common.ApiModel<employees> GetUserlist(PelvaVia.Catering.Models.Requests.getUserListRequestsClass requestModel, bool isBlock)
        {
            try
            {
                // Get already turns its own failures into null, so this catch only covers what is
                // thrown before it, such as GetApiUrl failing to parse ApiURL.
                return Get<PelvaVia.Catering.Models.Common.ApiModel<employees>>(GetApiUrl(ApiURL, Public.ServerIP), "getUserlist", requestModel, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 会员账户查询接口更改
        /// </summary>
        /// <param name="uar"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PelvaVia.Catering.Models.Member.UserAccountInfoModel UserAccount(PelvaVia.Catering.Models.Member.UserAccountReq uar, bool isBlock)
        {
            try
            {
                // The member account query is sent as the "userAccount" method and deserialized
                // into UserAccountInfoModel.
                return Get<PelvaVia.Catering.Models.Member.UserAccountInfoModel>(GetApiUrl(ApiURL, Public.ServerIP), "userAccount", uar, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 会员账户查询接口更改
        /// </summary>
        /// <param name="uar"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PelvaVia.Catering.Models.Member.UserAccountInfoForCardModel UserGetc2uinfo(PelvaVia.Catering.Models.Member.UserAccountReq uar, bool isBlock)
        {
            try
            {
                // Same request type as UserAccount but sent as "getc2uinfo", with the reply read
                // into the card-oriented model.
                return Get<PelvaVia.Catering.Models.Member.UserAccountInfoForCardModel>(GetApiUrl(ApiURL, Public.ServerIP), "getc2uinfo", uar, "post", isBlock);
            }
            catch { return null; }
        }


        /// <summary>
        /// 会员重置验证接口
        /// </summary>
        /// <param name="mrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel UserresetTransSecret(PelvaVia.Catering.Models.Requests.MembrerResetClass mrc, bool isBlock)
        {
            try
            {
                // Member reset, card binding, profile edit and card check all return WeiLiveModel,
                // so callers read their results from that one shape.
                return Get<WeiLiveModel>(GetApiUrl(ApiURL, Public.ServerIP), "userResetTransSecret", mrc, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 绑定会员卡接口
        /// </summary>
        /// <param name="ocr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel UserOpenCard(PelvaVia.Catering.Models.Member.OpenCardRequest ocr, bool isBlock)
        {
            try
            {
                return Get<WeiLiveModel>(GetApiUrl(ApiURL, Public.ServerIP), "userOpencard", ocr, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 编辑用户资料接口
        /// </summary>
        /// <param name="uer"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel UserEdit(PelvaVia.Catering.Models.Member.UserEditRequest uer, bool isBlock)
        {
            try
            {
                return Get<WeiLiveModel>(GetApiUrl(ApiURL, Public.ServerIP), "userEdit", uer, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 查卡接口
        /// </summary>
        /// <param name="ucr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeiLiveModel UserCheckCard(PelvaVia.Catering.Models.Member.UserCheckRequest ucr, bool isBlock)
        {
            try
            {
                return Get<WeiLiveModel>(GetApiUrl(ApiURL, Public.ServerIP), "userCheckcard", ucr, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// Takes only the employee number and sends it as the body {"employeeNumber": value}.
        /// </summary>
        public ApiModel GetSnKey(string employeeNumber, bool isBlock)
        {
            try
            {
                // "getSnKey" is one of the two methods that BaseApi.Get still sends while
                // Public.IsConnectedApi is false, so this call can reach the server before a
                // connection is marked.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "getSnKey", new { employeeNumber }, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 得到门岗特征比对数据
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public FingerprintListResponseModel GetUserInfoFingerPrintList(PelvaVia.Catering.Models.Fingerprint.FingerprintListRequestModel model, bool isBlock)
        {
            try
            {
                // The fingerprint list request goes out as "getUserInfoFingerPrintList" and the
                // reply is read into FingerprintListResponseModel.
                return Get<FingerprintListResponseModel>(GetApiUrl(ApiURL, Public.ServerIP), "getUserInfoFingerPrintList", model, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 录入特征值
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel EnterFingerPrint(object model, bool isBlock)
        {
            // model is typed as object and serialized as-is, so its property names become the JSON
            // field names the server receives.
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "enterFingerPrint", model, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 删除特征值
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel DelFingerPrint(object model, bool isBlock)
        {
            try
            {
                // Deletion uses the same object-typed body as enrollment and returns only the
                // common ApiModel code and message.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "delFingerPrint", model, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 查询是否可以开班
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<PelvaVia.Catering.Models.User.GetCanOpenShiftResponseModel> GetCanOpenShift(object model, bool isBlock)
        {
            try
            {
                // The reply's payload is read as GetCanOpenShiftResponseModel inside the generic
                // ApiModel wrapper.
                return Get<ApiModel<PelvaVia.Catering.Models.User.GetCanOpenShiftResponseModel>>(GetApiUrl(ApiURL, Public.ServerIP), "getCanOpenShift", model, "post", isBlock);
            }
            catch { return null; }
        }
    }
}
