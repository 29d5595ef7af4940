/*
 * Wraps the server's report endpoints as typed methods on BaseApi, covering both queries that
 * return report data and calls that trigger printing. Each method builds the address with
 * GetApiUrl from ApiURL and Public.ServerIP, then passes Get<T> an endpoint name, the request
 * object or an empty anonymous object, a verb string, the caller's isBlock flag and "utf-8", and
 * returns its result. Any exception is swallowed and null returned, so callers must null-check
 * every result. Several query and print pairs take the same request type, so one filled request
 * can serve both calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report.Omp;
using Pelvavia.Catering.Api.Operate;
using PelvaVia.Catering.Api;
using System;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Report
{
    /// <summary>
    /// Declares no fields. Every call reads ApiURL and Public.ServerIP when it runs.
    /// </summary>
    public class ReportApi : BaseApi
    {
        /// <summary>
        /// 打印退菜和免帐
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel PrintBackOrFreeDishesReport(reportsDetailsRequests requestModel, bool isBlock)
        {
            try
            {
                // Takes the same reportsDetailsRequests type as BackInfoReport, so a request built
                // for that query can be passed here unchanged.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printBackOrFreeDishesReport", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 销售报表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getReports> GetSaleReport(reportsRequests requestModel, bool isBlock)
        {
            try
            {
                // The reply is read as ApiModel<getReports>. On an exception the whole result is
                // null, not an ApiModel with an empty payload.
                return this.Get<ApiModel<getReports>>(GetApiUrl(ApiURL, Public.ServerIP), "getSaleReport", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 打印销售统计表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel DishesReportPrint(reportPrintRequests requestModel, bool isBlock)
        {
            try
            {
                // Sends the reportPrintRequests as given to "dishesReportPrint"; null on failure.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "dishesReportPrint", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 财务报表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getBillReports> GetBillReport(billReportsRequests requestModel, bool isBlock)
        {
            try
            {
                // Shares billReportsRequests with PrintBillReport, so the same filter object can
                // drive both the query and the print.
                return this.Get<ApiModel<getBillReports>>(GetApiUrl(ApiURL, Public.ServerIP), "getBillReport", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 账单流水报表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getBillReportDetails> GetBillInfoReport(billReportsDetailsRequests requestModel, bool isBlock)
        {
            try
            {
                // The reply is read as ApiModel<getBillReportDetails> from "getBillInfoReport" and
                // is null on any exception.
                return this.Get<ApiModel<getBillReportDetails>>(GetApiUrl(ApiURL, Public.ServerIP), "getBillInfoReport", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 成本卡类别报表
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DepartmentReturnsModel CostDepartment(bool isBlock)
        {
            try
            {
                // No filter is sent; the empty anonymous object makes this a fixed query with only
                // isBlock varying.
                return this.Get<DepartmentReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "costDepartment", new { }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 会员消费—会员报表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        public ApiModel PrintReportMemberShipLevelChg(reportMemberShipLevelChgRequest requestModel, bool isBlock)
        {
            try
            {
                // From here the calls pass "get" as the verb string, while the earlier calls in
                // this class pass "post". The request object still goes in the payload position.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printReportMemberShipLevelChg", requestModel, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 会员消费—城市消费统计
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        public ApiModel PrintReportMemberCityPayment(reportMemberCityPaymentRequest requestModel, bool isBlock)
        {
            try
            {
                // Same pattern as PrintReportMemberShipLevelChg, but with a
                // reportMemberCityPaymentRequest and the "printReportMemberCityPayment" endpoint.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printReportMemberCityPayment", requestModel, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 打印账户统计表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel BusinessIncomePrint(BusinessDailyRequests requestModel, bool isBlock)
        {
            try
            {
                // Shares BusinessDailyRequests with BusinessIncome, so a request used for the
                // query can also be sent here.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "businessIncomePrint", requestModel, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 退菜和免账清单
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getReportsDetailsModel BackInfoReport(reportsDetailsRequests requestModel, bool isBlock)
        {
            try
            {
                // The endpoint is "getBackInfoReport", and the reply is read directly as
                // getReportsDetailsModel rather than inside an ApiModel wrapper.
                return this.Get<getReportsDetailsModel>(GetApiUrl(ApiURL, Public.ServerIP), "getBackInfoReport", requestModel, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 账户统计表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public BusinessDailyReturnsModel BusinessIncome(BusinessDailyRequests requestModel, bool isBlock)
        {
            try
            {
                // Reads the reply as BusinessDailyReturnsModel from "getBusinessIncome".
                return this.Get<BusinessDailyReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "getBusinessIncome", requestModel, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 打印财务报表
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel PrintBillReport(billReportsRequests requestModel, bool isBlock)
        {
            try
            {
                // Uses the same request type as GetBillReport but sends it with "get" to
                // "printBillReport".
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printBillReport", requestModel, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 收银报表菜式列表
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DishesForReportModel DishesForPosReport(bool isBlock)
        {
            try
            {
                // Sends an empty anonymous object with "get", so the result depends only on the
                // server.
                return this.Get<DishesForReportModel>(GetApiUrl(ApiURL, Public.ServerIP), "getDishesForPosReport", new { }, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// 菜品时间段销售情况
        /// </summary>
        /// <param name="request"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<DishesTimeIntervalSaleModel> GetDishesTimeIntervalSale(DishesTimeIntervalSaleRequestModel request, bool isBlock)
        {
            try
            {
                // The endpoint is "salesStatisticsForPeriod", and this call goes back to "post".
                return this.Get<ApiModel<DishesTimeIntervalSaleModel>>(GetApiUrl(ApiURL, Public.ServerIP), "salesStatisticsForPeriod", request, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// omp
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel Print(Omp_Print_Report_RequestModel requestModel, bool isBlock)
        {
            try
            {
                // Sends the Omp_Print_Report_RequestModel to "printReportInfo". The method name
                // reveals nothing further about the endpoint.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printReportInfo", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                // As with every catch in this class, nothing is logged, so a failed call leaves no
                // trace here beyond the null it returns.
                return null;
            }
        }
    }
}
