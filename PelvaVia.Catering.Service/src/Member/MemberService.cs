/*
 * Forwards member, recharge, tag, level, coupon and consumption-lock requests to two backends:
 * MemberGateway for grade rules and MemberApi for everything else. Each method passes its
 * arguments through and returns the backend reply, or null when the call throws, so a null result
 * can mean either a thrown error or an empty reply. DealLock is the only method that changes its
 * request: it sets is_verify to 1 before sending. Most methods default isBlock to true, but
 * GetVipTags defaults it to false.
 */
using Pelvavia.Catering.Api.Common;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;
using System.Collections.Generic;
using Pelvavia.Catering.Api.Member;

namespace PelvaVia.Catering.Service.Member
{
    public class MemberService
    {
        /// <summary>
        /// Handles every call except the two grade-rule methods.
        /// </summary>
        private MemberApi memberApi = new MemberApi();
        /// <summary>
        /// Used only by GetGradeRule and EditGradeRule, whose replies come back as GatewayModel
        /// types.
        /// </summary>
        private MemberGateway memberGateway = new MemberGateway();



        /// <summary>
        /// 查询充值明细
        /// </summary>
        /// <param name="tradeNumber"></param>
        /// <param name="isBlock"></param>
        /// <param name="isstorecard"></param>
        /// <returns></returns>

        public ChargeDetailModel GetChargeDetail(string tradeNumber, bool isBlock = true, int isstorecard = 0)
        {
            try
            {
                // Arguments go to GetChargeDetail in the order tradeNumber, isBlock, isstorecard;
                // isstorecard defaults to 0 when omitted.
                return memberApi.GetChargeDetail(tradeNumber, isBlock, isstorecard);
            }
            catch
            {
                return null;
            }


        }

        /// <summary>
        /// 会员添加会员身份
        /// </summary>
        /// <param name="amslr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetAddMemberShipLevelChg(AddMemberShipLevelRequest amslr, bool isBlock = true)
        {
            try
            {
                // AddMemberShipLevelChg receives amslr unchanged, and the ApiModel reply is
                // returned without a code check.
                return memberApi.AddMemberShipLevelChg(amslr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 退出会员
        /// </summary>
        /// <param name="cml"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetCancelMemberShipLevelChg(cancelMemberLv cml, bool isBlock = true)
        {
            try
            {
                // CancelMemberShipLevelChg receives cml unchanged; a reply with a failure code
                // still reaches the caller as a non-null result.
                return memberApi.CancelMemberShipLevelChg(cml, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员报表【根据城市统计】
        /// </summary>
        /// <param name="rmcpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ReportMemberCityPaymentReturnsModel GetReportMemberCityPayment(PelvaVia.Catering.Models.Requests.reportMemberCityPaymentRequest rmcpr, bool isBlock = true)
        {
            try
            {
                // ReportMemberCityPayment gets rmcpr as given, and its
                // ReportMemberCityPaymentReturnsModel is passed back unchanged.
                return memberApi.ReportMemberCityPayment(rmcpr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员报表【查看单个身份卡明细
        /// 】
        /// </summary>
        /// <param name="rmslcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ReportMemberShipLevelChgReturnsModel GetReportMemberShipLevelChg(PelvaVia.Catering.Models.Requests.reportMemberShipLevelChgRequest rmslcr, bool isBlock = true)
        {
            try
            {
                // rmslcr goes unchanged to ReportMemberShipLevelChg, and the report model it
                // returns comes back as is.
                return memberApi.ReportMemberShipLevelChg(rmslcr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 重印充值小票
        /// </summary>
        /// <param name="pmslc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetPrintMemberShipLevelChg(PrintMemberShipLevelChg pmslc, bool isBlock = true)
        {
            try
            {
                // This layer only forwards pmslc to PrintMemberShipLevelChg; the result depends
                // entirely on the backend reply.
                return memberApi.PrintMemberShipLevelChg(pmslc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 提交或者取消充值记录
        /// </summary>
        /// <param name="ccocr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ChargeCommitOrCancleReturns GetChargeCommitOrCancle(ChargeCommitOrCancleRequest ccocr, bool isBlock = true)
        {
            try
            {
                // Commit and cancel share one request type. The choice between them travels inside
                // ccocr, the only input besides isBlock.
                return memberApi.ChargeCommitOrCancle(ccocr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取会员等级信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<MemberGradeRuleModel> GetGradeRule(bool isBlock = true, int isstorecard = 0)
        {
            try
            {
                // Goes through memberGateway, not memberApi; isstorecard defaults to 0 and is
                // forwarded after isBlock.
                return memberGateway.GetGradeRule(isBlock, isstorecard);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 更新会员等级信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<MemberGradeEditModel> EditGradeRule(MemGradeEditRequest requestModel, bool isBlock = true)
        {
            try
            {
                // Also uses memberGateway: requestModel is sent as given, and the
                // GatewayModel<MemberGradeEditModel> reply is returned.
                return memberGateway.EditGradeRule(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【会员身份标签移除】
        /// </summary>
        /// <param name="mstdc">移除会员标签请求请求实体</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MembershipTagDeleteOrAddReturnClass GetTagDelete(MembershipTagDeleteOrAddClass mstdc, bool isBlock = true)
        {
            try
            {
                // Removal and addition take the same MembershipTagDeleteOrAddClass and return the
                // same reply type; only the API method differs.
                return memberApi.TagDelete(mstdc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【会员身份标签添加】
        /// </summary>
        /// <param name="mstdc">添加会员标签请求请求实体</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MembershipTagDeleteOrAddReturnClass GetTagTouser(MembershipTagDeleteOrAddClass mstdc, bool isBlock = true)
        {
            try
            {
                // TagTouser gets mstdc unchanged; an exception gives null.
                return memberApi.TagTouser(mstdc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【获取会员身份标签】（查）返回所有会员标签集合
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MembershipTagAllModel GetVipTags(bool isBlock = false)
        {
            try
            {
                // The only method here whose isBlock defaults to false, so a call with no
                // arguments forwards false to VipTags.
                return memberApi.VipTags(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询会员的标签明细
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MembershipTagReturnModel GetTagListusertagswithpage(MembershipTagPageClass mstpc, bool isBlock = true)
        {
            try
            {
                // The paging fields in mstpc reach TagListusertagswithpage untouched; no page
                // bounds are applied in this layer.
                return memberApi.TagListusertagswithpage(mstpc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【查询会员等级数量】
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MemberLevelModel GetQueryMemberLevelOrderNum(bool isBlock = true)
        {
            try
            {
                // Takes only isBlock, and returns the MemberLevelModel from
                // QueryMemberLevelOrderNum as is.
                return memberApi.QueryMemberLevelOrderNum(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【查询会员等级信息】
        /// </summary>
        /// <param name="memberTypeID">等级ID</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MemberLevelTableInfoModel GetQueryMemberLevelOrder(long memberTypeID, bool isBlock = true)
        {
            try
            {
                // memberTypeID is forwarded unchanged; zero and negative values get no special
                // handling here.
                return memberApi.QueryMemberLevelOrder(memberTypeID, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 计算可用优惠券接口
        /// </summary>
        /// <param name="request"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<List<UsableCouponsModel>> CheckCouponCanuse(CheckCouponCanuseRequestModel request, bool isBlock = true)
        {
            try
            {
                // The usable coupons come back wrapped in a GatewayModel; an exception gives null,
                // not an empty list.
                return memberApi.CheckCouponCanuse(request, isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 消费锁单【锁单】
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<DealLockResponseModel> DealLock(DealLockRequestModel requestModel, bool isBlock = true)
        {
            try
            {
                // Sets is_verify to 1 on the caller's own request object before sending,
                // overwriting any value it held.
                requestModel.is_verify = 1;
                return memberApi.DealLock(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询会员锁单消费额.(结账前）
        /// </summary>
        /// <param name="cno"></param>
        /// <param name="isstorecard"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<DealLockQueryResponseModel> DealLockquery(string cno, int isstorecard, bool isBlock = true)
        {
            try
            {
                // cno and isstorecard are forwarded in that order; unlike GetChargeDetail,
                // isstorecard has no default here.
                return memberApi.DealLockquery(cno, isstorecard, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 解锁会员线上锁单
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<string> DealUnlock(DealUnlockRequestModel requestModel, bool isBlock = true)
        {
            try
            {
                // The request is sent as given, and DealUnlock's GatewayModel<string> reply is
                // returned unchanged.
                return memberApi.DealUnlock(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【会员专享和优惠券方案】（返回预览参数）
        /// </summary>
        /// <param name="requestModel">请求会员专享和优惠券方案实体类】</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel DealPreviewParameter(Object requestModel, bool isBlock = true)
        {
            try
            {
                // requestModel is typed as object, so any value compiles and is passed through
                // untouched.
                return memberApi.DealPreviewParameter(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员消费锁单开关
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<Gateway_Result> DealLockVerify(MemberLockVerifyRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The MemberLockVerifyRequest is sent as given; the is_verify override in DealLock
                // does not apply here.
                return memberApi.DealLockVerify(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【会员专享和优惠券方案】（删除优惠券）
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="couponIdList"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel DeleteCouponUsed(string billid, List<string> couponIdList, bool isBlock = true)
        {
            try
            {
                // billid and couponIdList are forwarded unchanged; an empty or null list is not
                // treated specially in this layer.
                return memberApi.DeleteCouponUsed(billid, couponIdList, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【校验使用优惠券是否还有余额】（返回校验结果）
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="couponused"></param>
        /// <param name="memberPay"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<string> ValidateCouponused(string billid, List<couponsusedClass> couponused, List<int> memberPay, bool isBlock = true)
        {
            try
            {
                // billid, couponused and memberPay go to ValidateCouponused in that order, and its
                // ApiModel<string> reply is returned as is.
                return memberApi.ValidateCouponused(billid, couponused, memberPay, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
