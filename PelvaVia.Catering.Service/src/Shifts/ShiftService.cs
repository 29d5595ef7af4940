/*
 * Exposes shift-related server calls to the rest of the program as methods that do not throw. Each
 * method forwards its request and the isBlock flag unchanged to one method of a shared ShiftApi
 * instance, and returns that result as is. Any exception from the call is swallowed and becomes a
 * null return. Callers must therefore treat null as a failed call and cannot tell which error
 * occurred. No state is kept between calls beyond the ShiftApi instance.
 */
using Pelvavia.Catering.Api.Shifts;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Shifts;
namespace PelvaVia.Catering.Service.Shifts
{
    public class ShiftService
    {
        /// <summary>
        /// Created once per ShiftService object and shared by all of its methods; every call below
        /// goes through it.
        /// </summary>
        ShiftApi shiftApi = new ShiftApi();
        /// <summary>
        /// 查询经理班前检查
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<ManagerInspectModel> GetManagerInspect(bool isBlock = true)
        {
            try
            {
                // No request object is built here; isBlock is the only input, and it defaults to
                // true.
                return shiftApi.GetManagerInspect(isBlock);
            }
            catch
            {
                // Callers reading ApiModel fields from the result must check for null first,
                // because this path yields no model at all.
                return null;
            }
        }
        /// <summary>
        /// 班次班结单打印
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel BillShiftPrint<T>(T requestModel, bool isBlock = true)
        {
            try
            {
                // T has no constraint, so whatever object the caller supplies is handed to
                // ShiftApi.BillShiftPrint<T> unchanged.
                return shiftApi.BillShiftPrint<T>(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取账汇查询
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public BookAmountModel GetBookAmount(GetBookAmountRequst requestModel, bool isBlock = true)
        {
            try
            {
                // The BookAmountModel is returned directly, without an ApiModel wrapper.
                return shiftApi.GetBookAmount(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 点击交接班的时候发送请求
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<ShiftPaymentReturn> ShiftPayment(ShiftPaymentRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The ShiftPaymentReturn payload arrives inside the ApiModel exactly as ShiftApi
                // produced it.
                return shiftApi.ShiftPayment(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查看交接班信息
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getShiftPaymentInfoReturns> GetShiftPaymentInfo(PelvaVia.Catering.Models.Requests.getShiftPaymentInfoRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The request type is written with its full Models.Requests namespace in the
                // signature and is passed through untouched.
                return shiftApi.GetShiftPaymentInfo(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 班结汇总单打印
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel PrinterShiftSummary(printerShiftSummaryRequest requestModel, bool isBlock = true)
        {
            try
            {
                return shiftApi.PrinterShiftSummary(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 修改结算单班次类型为反结算
        /// </summary>
        /// <returns></returns>
        public ApiModel UpdateBillShiftShifttype(UpdateBillShiftShifttype requestModel, bool isBlock = true)
        {
            try
            {
                // The parameter's type has the same name as the method, UpdateBillShiftShifttype,
                // and is forwarded without changes.
                return shiftApi.UpdateBillShiftShifttype(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
