/*
 * Forwards B-side bill report, report upload, payment-type percentage and printing requests to one
 * ABAccountApi instance held by the service. Each method passes its request object, when it has
 * one, and its isBlock flag straight to the matching API method. It returns the API's result
 * unchanged. Any exception thrown during the call is caught and turned into a null return, so
 * callers must null-check every result. A null return does not tell the caller which step failed.
 */
using Pelvavia.Catering.Api.ABAccount;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.ABAccount
{
    public class ABAccountService
    {
        /// <summary>
        /// Created along with each service instance and shared by all methods. The service keeps no
        /// other state, so it imposes no call order of its own.
        /// </summary>
        private ABAccountApi aBAccountApi = new ABAccountApi();

        #region 接口方法

        /// <summary>
        /// B系统生成结账报表
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>返回报表对象</returns>
        public GetBillReportsBModel GetBuildBillReportB(buildBillReportB bbrb, bool isBlock = true)
        {
            // The bare catch covers every exception type. A build that threw therefore looks the
            // same to the caller as an API that returned null.
            try
            {
                return aBAccountApi.BuildBillReportB(bbrb, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 上传结账报表B到产权方
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>返回是否成功</returns>
        public ApiModel GetBillToProperty(billQueryBToUpload bqbtu, bool isBlock = true)
        {
            try
            {
                // Null here only means the upload call threw. A returned ApiModel is passed on
                // without being inspected.
                return aBAccountApi.BillToProperty(bqbtu, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询按钮上传状态
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>返回上传状态对象</returns>
        public BtnUploadStatusReturnsModel GetBtnUploadStatus(getBillBtnStauts gbbs, bool isBlock = true)
        {
            try
            {
                return aBAccountApi.BtnUploadStatus(gbbs, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询账单查询开始日期
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>账单查询开始日期对象</returns>
        public GetBillQueryStartdateModel GetBillQueryStartdate(bool isBlock = true)
        {
            try
            {
                // Takes no request object; only the isBlock flag reaches the API.
                return aBAccountApi.BillQueryStartdate(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取付款方式百分比
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>付款方式百分比集合</returns>
        public GetPaymentPercentReturnsModel GetPaymenttypePercent(bool isBlock = true)
        {
            try
            {
                return aBAccountApi.PaymenttypePercent(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 添加支付方式百分比
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>是否成功</returns>
        public ApiModel GetAddPaymenttypePercent(addPaymentPercentRequest appr, bool isBlock = true)
        {
            try
            {
                // Despite the Get prefix, this forwards an add request unchanged to
                // AddPaymenttypePercent.
                return aBAccountApi.AddPaymenttypePercent(appr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 打印营业收款报表
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>是否成功</returns>
        public ApiModel GetBusinessIncomePrintB(printBRequest pbr, bool isBlock = true)
        {
            try
            {
                return aBAccountApi.BusinessIncomePrintB(pbr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【B】查询账单
        /// </summary>
        /// <param name="bqr">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>账单报表对象</returns>
        public GetBillReportsBModel GetBillQuery(billQueryRequest bqr, bool isBlock = true)
        {
            try
            {
                // Returns the same GetBillReportsBModel type as GetBuildBillReportB, so a queried
                // bill and a freshly built report can be handled by the same caller code.
                return aBAccountApi.BillQuery(bqr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【B】查询营业日报
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>营业日报对象</returns>
        public ABBusinessDailyReturnsModel GetBusinessDaily(billQueryRequest bqr, bool isBlock = true)
        {
            try
            {
                // Takes the same billQueryRequest type as GetBillQuery, so one request object can
                // feed both the bill query and the daily report.
                return aBAccountApi.BusinessDaily(bqr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        #endregion

    }
}
