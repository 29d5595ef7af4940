/*
 * Wraps the server calls for the AB-account reports and bill uploads. Each method builds the base
 * address with GetApiUrl(ApiURL, Public.ServerIP) and posts its request object to one named server
 * method. The inherited Get then maps the reply to the method's return type, and isBlock is handed
 * to Get unchanged. ApiURL and Public.ServerIP are read again on every call, so a change to either
 * takes effect on the next request. Each method catches every exception and returns null, so a
 * null result means the call failed or Get itself produced null, and callers must check for it.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.ABAccount
{
    /// <summary>
    /// AB账
    /// </summary>
    public class ABAccountApi:BaseApi
    {
        /// <summary>
        /// 构建AB账视图
        /// </summary>
        /// <param name="bbrb">构建AB账视图请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        public GetBillReportsBModel BuildBillReportB (buildBillReportB bbrb, bool isBlock)
        {
            try
            {
                // The reply maps to GetBillReportsBModel, the same type BillQuery returns, so code
                // that displays a bill report can take the result of either call.
                return Get<GetBillReportsBModel>(GetApiUrl (ApiURL, Public.ServerIP), "buildBillReportB", bbrb, "post", isBlock);
            }
            catch
            {
                // A bare catch takes every exception type, so URL, network and parsing errors all
                // reach the caller only as null.
                return null;
            }
        }

        /// <summary>
        /// 上传账单模式
        /// </summary>
        public ApiModel BillToProperty (billQueryBToUpload bqbtu, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "billToProperty", bqbtu, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取账单按钮上传状态
        /// </summary>
        public BtnUploadStatusReturnsModel BtnUploadStatus (getBillBtnStauts gbbs, bool isBlock)
        {
            try
            {
                return Get<BtnUploadStatusReturnsModel>(GetApiUrl (ApiURL, Public.ServerIP), "btnUploadStatus", gbbs, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据pm判断最初账单时间
        /// </summary>
        public GetBillQueryStartdateModel BillQueryStartdate(bool isBlock)
        {
            try
            {
                // The call needs no input, so an anonymous object with no properties is passed as
                // the payload.
                return Get<GetBillQueryStartdateModel>(GetApiUrl (ApiURL, Public.ServerIP), "getBillQueryStartdate", new { }, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// AB账支付方式手续费列表
        /// </summary>
        public GetPaymentPercentReturnsModel PaymenttypePercent(bool isBlock)
        {
            try
            {
                // Same no-input pattern as BillQueryStartdate. The fee list comes back as
                // GetPaymentPercentReturnsModel, and AddPaymenttypePercent posts edits to it
                // through a separate server method.
                return Get<GetPaymentPercentReturnsModel>(GetApiUrl (ApiURL, Public.ServerIP), "getPaymenttypePercent", new { }, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 编辑账户支付方式手续费
        /// </summary>
        public ApiModel AddPaymenttypePercent(addPaymentPercentRequest appr,bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "addPaymenttypePercent", appr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 营收日报表打印
        /// </summary>
        public ApiModel BusinessIncomePrintB(printBRequest pbr, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "businessIncomePrintB", pbr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 单日账单查询
        /// </summary>
        public GetBillReportsBModel BillQuery(billQueryRequest bqr, bool isBlock)
        {
            try
            {
                // BillQuery and BusinessDaily post the same billQueryRequest type to different
                // server methods, getBillQuery and getBusinessDaily, and map the replies to
                // different models.
                return Get<GetBillReportsBModel>(GetApiUrl (ApiURL, Public.ServerIP), "getBillQuery", bqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 营收日报
        /// </summary>
        public ABBusinessDailyReturnsModel BusinessDaily(billQueryRequest bqr, bool isBlock)
        {
            try
            {
                return Get<ABBusinessDailyReturnsModel>(GetApiUrl (ApiURL, Public.ServerIP), "getBusinessDaily", bqr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
