/*
 * Wraps the stored-value endpoints: charge preview, charge rules, and the receipt statistics and
 * batch calls. Each method posts its request model, or a small anonymous object, through the
 * inherited Get helper to its named action at the address from ApiURL and Public.ServerIP. Each
 * method reads the reply into its own model type. Whenever the call throws, the method returns
 * null, so a null result carries no server message.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using System;

namespace Pelvavia.Catering.Api.StoredValues
{
    public class StoredValueApi : BaseApi
    {
        /// <summary>
        /// 充值赠送金额预览
        /// </summary>
        /// <param name="cpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ChargePreviewReturnsModel ChargePreview(ChargePreviewRequest cpr, bool isBlock)
        {
            try
            {
                return Get<ChargePreviewReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "chargePreview", cpr, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取充值规则
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ChargeRuleReturnsModel ChargeRule(bool isBlock, int isstorecard = 0)
        {
            try
            {
                // The payload object always contains isstorecard; when the caller leaves the
                // argument out, it holds 0.
                return Get<ChargeRuleReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "chargerule", new { isstorecard = isstorecard }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 退单统计
        /// </summary>
        /// <param name="uar"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ChargereceiptstatReturnClassModel ChargeReceiptstat(UserAccountReq uar, bool isBlock)
        {
            try
            {
                // The statistics and batch calls both post to chargeReceipt-prefixed actions, but
                // they take different request models and read different reply types.
                return Get<ChargereceiptstatReturnClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "chargeReceiptstat", uar, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="crbrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DealCancelResultInfoModel ChargeReceiptbatch(chargereceiptbatchReqClass crbrc, bool isBlock)
        {
            try
            {
                // The reply is read as DealCancelResultInfoModel, not the statistics model used by
                // ChargeReceiptstat, so callers read the batch result through a different shape.
                return Get<DealCancelResultInfoModel>(GetApiUrl(ApiURL, Public.ServerIP), "chargeReceiptbatch", crbrc, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
