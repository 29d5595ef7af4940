/*
 * Wraps four stored-value calls (charge preview, charge rules, receipt statistics and a batch
 * receipt request) around one StoredValueApi instance. Each method forwards its arguments
 * unchanged and returns null when the call throws, so null covers both a thrown exception and any
 * null the API itself returns.
 */
using Pelvavia.Catering.Api.StoredValues;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;

namespace PelvaVia.Catering.Service.StoredValues
{
    public class StoredValueService
    {
        private StoredValueApi storedValueApi = new StoredValueApi();

        public ChargePreviewReturnsModel GetChargePreview(ChargePreviewRequest cpr, bool isBlock = true)
        {
            try
            {
                return storedValueApi.ChargePreview(cpr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// isBlock comes first here and isstorecard, defaulting to 0, comes second, so the argument
        /// order differs from the other methods in this class.
        /// </summary>
        public ChargeRuleReturnsModel GetChargeRule(bool isBlock = true, int isstorecard=0)
        {
            try
            {
                return storedValueApi.ChargeRule(isBlock, isstorecard);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// uar is forwarded as given; a null request is not checked here.
        /// </summary>
        public ChargereceiptstatReturnClassModel GetChargeReceiptstat(UserAccountReq uar, bool isBlock = true)
        {
            try
            {
                return storedValueApi.ChargeReceiptstat(uar, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 撤销状态
        /// </summary>
        /// <param name="crbrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DealCancelResultInfoModel GetChargeReceiptbatch(chargereceiptbatchReqClass crbrc, bool isBlock = true)
        {
            // Despite the Get prefix, this calls ChargeReceiptbatch with crbrc unchanged.
            try
            {
                return storedValueApi.ChargeReceiptbatch(crbrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
