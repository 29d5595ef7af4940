/*
 * Wraps the shift-handover and shift-close server calls. Each method passes five values to the
 * inherited Get<T>: the base address from GetApiUrl(ApiURL, Public.ServerIP), a fixed server
 * method name, its request object, the verb "post" and the caller's isBlock flag. It then returns
 * the result typed as that method's model. The class declares no fields, so nothing here ties one
 * call to another, and the methods can be called in any order. Every method catches all exceptions
 * and returns null instead, so callers must test the result for null before reading it.
 */
using PelvaVia.Catering.Models.Shifts;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.SettleAccounts;

namespace Pelvavia.Catering.Api.Shifts
{
    /// <summary>
    /// The methods differ only in three things they give Get&lt;T&gt;: the server method name
    /// string, the request type and the requested result type.
    /// </summary>
    public class ShiftApi : BaseApi
    {
        /// <summary>
        /// 获取交班/结班审核开关
        /// </summary>
        /// <returns></returns>
        public ApiModel<ManagerInspectModel> GetManagerInspect(bool isBlock)
        {
            try
            {
                // The empty anonymous object is passed as the request model, so this call supplies
                // no request fields of its own; isBlock is the only input the caller controls.
                var _requestModel = new { };
                return this.Get<ApiModel<ManagerInspectModel>>(GetApiUrl(ApiURL, Public.ServerIP), "getManagerInspect", _requestModel, "post", isBlock);
            }
            catch
            {
                // The bare catch turns any exception into null, whether it comes from building the
                // URL or from inside Get<T>, so the caller only sees that no result came back.
                return null;
            }
        }

        /// <summary>
        /// 交班结班报表打印
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ApiModel BillShiftPrint<T>(T requestModel, bool isBlock)
        {
            try
            {
                // The generic T accepts any request object with no compile-time check on its
                // shape; whatever is passed goes to Get<T> unchanged under the name
                // billShiftPrint.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "billShiftPrint", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取未交班金额
        /// </summary>
        /// <param name="requstModel"></param>
        /// <returns></returns>
        public BookAmountModel GetBookAmount(GetBookAmountRequst requstModel, bool isBlock)
        {
            try
            {
                // Unlike the other methods here, the result is requested directly as
                // BookAmountModel rather than inside an ApiModel wrapper, so no wrapper fields
                // reach the caller.
                return this.Get<BookAmountModel>(GetApiUrl(ApiURL, Public.ServerIP), "getBookAmount", requstModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// （交/结）班对账
        /// </summary>
        /// <param name="requstModel"></param>
        /// <returns></returns>
        public ApiModel<ShiftPaymentReturn> ShiftPayment(ShiftPaymentRequest requstModel, bool isBlock)
        {
            try
            {
                // The request type and the result type are separate models, ShiftPaymentRequest in
                // and ApiModel<ShiftPaymentReturn> out.
                return this.Get<ApiModel<ShiftPaymentReturn>>(GetApiUrl(ApiURL, Public.ServerIP), "shiftPayment", requstModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询交班或结班信息
        /// </summary>
        /// <param name="requstModel"></param>
        /// <returns></returns>
        public ApiModel<PelvaVia.Catering.Models.Returns.getShiftPaymentInfoReturns> GetShiftPaymentInfo(getShiftPaymentInfoRequest requstModel, bool isBlock)
        {
            try
            {
                return this.Get<ApiModel<PelvaVia.Catering.Models.Returns.getShiftPaymentInfoReturns>>(GetApiUrl(ApiURL, Public.ServerIP), "getShiftPaymentInfo", requstModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 交班结班单据打印
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ApiModel PrinterShiftSummary(printerShiftSummaryRequest requestModel, bool isBlock)
        {
            try
            {
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printerShiftSummary", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据状态交班
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ApiModel UpdateBillShiftShifttype(UpdateBillShiftShifttype requestModel, bool isBlock)
        {
            try
            {
                // The request class has the same name as this method; the server method name
                // updateBillShiftShifttype is what Get<T> receives.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "updateBillShiftShifttype", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
