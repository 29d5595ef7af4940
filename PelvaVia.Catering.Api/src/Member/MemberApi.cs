/*
 * Exposes member-card, membership level, tag, recharge, lock-table and coupon operations as server
 * calls. Each method builds the address from ApiURL and Commons.Public.ServerIP and passes either
 * a request model or an anonymous object under a fixed method name to the inherited Get, with
 * "post" and isBlock. It then returns the reply typed as declared. The lock and coupon-check calls
 * return GatewayModel wrappers, while the rest use ApiModel or dedicated return classes. Every
 * method catches all exceptions and returns null, and none of them keeps state between calls.
 */
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Common;
using Commons = PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Member
{
    /// <summary>
    /// 会员接口
    /// </summary>
    public class MemberApi : BaseApi
    {
        /// <summary>
        /// 根据交易流水号查询会员
        /// </summary>
        /// <param name="tradeNumber">交易流水号</param>
        /// <param name="isstorecard">是否是实体卡</param>
        /// <returns></returns>
        public ChargeDetailModel GetChargeDetail(string tradeNumber, bool isBlock, int isstorecard = 0)
        {
            try
            {
                // isstorecard defaults to 0 when omitted. The anonymous object's property names
                // are the field names Get receives, so renaming them changes the request.
                object requestData = new
                {
                    isstorecard=isstorecard,
                    tradeNumber = tradeNumber
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ChargeDetailModel>(url, "chargeDetailByBiz", requestData, "post",isBlock);
            }
            catch
            {
                // A null here covers both a thrown exception and a null result from Get, so
                // callers must check for null before reading the charge detail.
                return null;
            }
        }
        /// <summary>
        /// 会员卡等级调整
        /// </summary>
        /// <param name="amslr"></param>
        /// <returns></returns>
        public ApiModel AddMemberShipLevelChg(AddMemberShipLevelRequest amslr,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The level-change request is passed exactly as the caller built it, with no
                // checks on this side.
                return Get<ApiModel>(url, "addMemberShipLevelChg", amslr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 撤销会员卡等级调整业务
        /// </summary>
        /// <param name="cml"></param>
        /// <returns></returns>
        public ApiModel CancelMemberShipLevelChg(cancelMemberLv cml,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Cancellation takes its own cancelMemberLv model, separate from the
                // AddMemberShipLevelRequest used to create the change.
                return Get<ApiModel>(url, "cancelMemberShipLevelChg", cml, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询会员市民卡支付业务
        /// </summary>
        /// <returns></returns>
        public ReportMemberCityPaymentReturnsModel ReportMemberCityPayment(reportMemberCityPaymentRequest rmcpr,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ReportMemberCityPaymentReturnsModel>(url, "reportMemberCityPayment", rmcpr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询会员卡等级调整业务
        /// </summary>
        /// <param name="rmslcr"></param>
        /// <returns></returns>
        public ReportMemberShipLevelChgReturnsModel ReportMemberShipLevelChg(reportMemberShipLevelChgRequest rmslcr,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The query model is posted as given, and the reply is typed as
                // ReportMemberShipLevelChgReturnsModel, with null on any exception.
                return Get<ReportMemberShipLevelChgReturnsModel>(url, "reportMemberShipLevelChg", rmslcr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 打印会员卡
        /// </summary>
        /// <param name="pmslc"></param>
        /// <returns></returns>
        public ApiModel PrintMemberShipLevelChg(PrintMemberShipLevelChg pmslc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Printing goes through this member API with the request model passed as is, and
                // the reply is a plain ApiModel.
                return Get<ApiModel>(url, "printMemberShipLevelChg", pmslc, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员充值确认
        /// </summary>
        /// <param name="ccocr">操作类型，1：确认充值，0：取消充值</param>
        /// <returns></returns>
        public ChargeCommitOrCancleReturns ChargeCommitOrCancle(ChargeCommitOrCancleRequest ccocr,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The commit-or-cancel choice travels inside ccocr, so one server method,
                // chargeCommitOrCancle, serves both outcomes.
                return Get<ChargeCommitOrCancleReturns>(url, "chargeCommitOrCancle", ccocr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员删除标签
        /// </summary>
        /// <param name="mstdc"></param>
        /// <returns></returns>
        public MembershipTagDeleteOrAddReturnClass TagDelete(MembershipTagDeleteOrAddClass mstdc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // TagDelete and TagTouser take and return the same types and differ only in the
                // method name sent, tagDelete versus tagTouser.
                return Get<MembershipTagDeleteOrAddReturnClass>(url, "tagDelete", mstdc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员打标签
        /// </summary>
        /// <param name="mstdc"></param>
        /// <returns></returns>
        public MembershipTagDeleteOrAddReturnClass TagTouser(MembershipTagDeleteOrAddClass mstdc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<MembershipTagDeleteOrAddReturnClass>(url, "tagTouser", mstdc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取会员指定集合
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MembershipTagAllModel VipTags(bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // An empty object is sent, so the method name alone selects the tag set returned.
                object requestInfo = new { };
                return Get<MembershipTagAllModel>(url, "vip.tags", requestInfo, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取会员指定标签
        /// </summary>
        /// <param name="mstpc"></param>
        /// <returns></returns>
        public MembershipTagReturnModel TagListusertagswithpage(MembershipTagPageClass mstpc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Paging values are taken from mstpc as given, and this method makes a single
                // request.
                return Get<MembershipTagReturnModel>(url, "tagListusertagswithpage", mstpc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询会员等级订购数量
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MemberLevelModel QueryMemberLevelOrderNum(bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // An empty object is sent, so no level is named in the request.
                object requestInfo = new { };
                return Get<MemberLevelModel>(url, "queryMemberLevelOrderNum", requestInfo, "post", isBlock); ;

            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查看某会员等级订购信息
        /// </summary>
        /// <param name="memberTypeID">会员等级ID</param>
        /// <param name="isBlock">是否阻塞</param>
        /// <returns></returns>
        public MemberLevelTableInfoModel QueryMemberLevelOrder(long memberTypeID, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The level ID is sent under the field name qty, so renaming that property would
                // change the request the server receives.
                object requestInfo = new
                {
                    qty = memberTypeID
                };
                return Get<MemberLevelTableInfoModel>(url, "queryMemberLevelOrder", requestInfo, "post", isBlock); ;

            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询乐惠会员优惠券可用情况
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GatewayModel<List<UsableCouponsModel>> CheckCouponCanuse(CheckCouponCanuseRequestModel request, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The coupon check comes back inside a GatewayModel, so callers go through that
                // wrapper to reach the List<UsableCouponsModel>.
                return Get<GatewayModel<List<UsableCouponsModel>>>(url, "dealCheckcouponcanuse", request, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 餐饮会员卡锁台接口
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public GatewayModel<DealLockResponseModel> DealLock(DealLockRequestModel requestModel,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Locking, lock query, unlocking and lock verification all return GatewayModel
                // replies, each with its own payload type.
                return Get<GatewayModel<DealLockResponseModel>>(url, "dealLock", requestModel, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 餐饮会员卡锁台查询接口
        /// </summary>
        /// <param name="cno">卡内码</param>
        /// <param name="isstorecard">是否是实体卡</param>
        /// <returns></returns>
        public GatewayModel<DealLockQueryResponseModel> DealLockquery(string cno, int isstorecard, bool isBlock)
        {
            try
            {
                // Unlike GetChargeDetail, isstorecard has no default here, so every caller must
                // pass it explicitly.
                object requestData = new
                {
                    isstorecard=isstorecard,
                    cno = cno
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The address is built after the payload. This order has no effect, because
                // neither step depends on the other.
                return Get<GatewayModel<DealLockQueryResponseModel>>(url, "dealLockquery", requestData, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 餐饮会员卡解锁台接口
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public GatewayModel<string> DealUnlock(DealUnlockRequestModel requestModel, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The unlock reply carries only a string payload, unlike DealLock, which returns
                // DealLockResponseModel.
                return Get<GatewayModel<string>>(url, "dealUnlock", requestModel, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 预结算接口
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ApiModel DealPreviewParameter(object requestModel, bool isBlock)
        {
            try
            {
                // requestModel is an untyped object, so the compiler does not check its shape, and
                // any object is posted as given.
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Get is asked for GatewayModel<Gateway_Result>, but the method returns it typed
                // as ApiModel, so callers see only ApiModel members.
                return Get<GatewayModel<Gateway_Result>>(url, "dealPreviewParameter", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员卡结算校验
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public GatewayModel<Gateway_Result> DealLockVerify(MemberLockVerifyRequest requestModel, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The reply type is the same as in DealPreviewParameter, but here it is returned
                // without narrowing to ApiModel, so the Gateway_Result payload stays reachable.
                return Get<GatewayModel<Gateway_Result>>(url, "dealLockVerify", requestModel, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 找零优惠删除已核销的优惠券
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="couponIdList"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel DeleteCouponUsed(string billid,List<string> couponIdList,bool isBlock)
        {
            try
            {
                // The coupon ID list is sent as couponCardId together with billid, and an empty or
                // null list is passed through unchanged.
                object requestData = new
                {
                    billid = billid,
                    couponCardId = couponIdList
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Get is asked for a GatewayModel<string>, but the method returns it as ApiModel,
                // so any string payload is hidden behind the narrower type.
                return Get<GatewayModel<string>>(url, "deleteCouponUsed", requestData, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 优惠券临时核销校验核销
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="couponused"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<string> ValidateCouponused(string billid, List<couponsusedClass> couponused, List<int> memberPay, bool isBlock)
        {
            try
            {
                // memberPay travels alongside the coupons under its own field, and none of the
                // three values is validated before sending.
                object requestData = new
                {
                    billid = billid,
                    couponused= couponused,
                    memberPay=memberPay
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ApiModel<string>>(url, "validateCouponused", requestData, "post", isBlock);
            }
            catch
            {
                // Null is returned for any exception, so a failed validation call and a null
                // result look the same to the caller.
                return null;
            }
        }
    }
}
