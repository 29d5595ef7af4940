/*
 * Fetches the back-office reference data the till relies on: periods, dictionaries, payment
 * methods and channels, discount schemes, adverts, system settings, languages, receipt merging,
 * print logs and barcode rules. Each method builds the base address with GetApiUrl(ApiURL,
 * Public.ServerIP) and posts a payload to one server method name. Get then deserializes the reply
 * into the declared type, often the ApiModel<T> wrapper. A payload is one of three kinds: a
 * request object from the caller, an empty anonymous object, or null. Every method catches all
 * exceptions and returns null, so every result needs a null check.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.BasicData
{
    /// <summary>
    /// 后台基础资料
    /// </summary>
    public class BasicDataApi : BaseApi
    {
        /// <summary>
        /// 时段推送
        /// </summary>
        public PeriodResponseModel GetPeriodTime(bool isBlock)
        {
            try
            {
                // The request carries no input, so it is sent as an anonymous object with no
                // properties.
                return Get<PeriodResponseModel>(GetApiUrl (ApiURL, Public.ServerIP), "getPeriodTime", new { }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取字典数据(对接接口：/getByDntype/)
        /// </summary>
        /// <param name="requestModel">字典类型请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>字典类型结果类</returns>
        public DictionaryModel GetDictionaryData(RemarkRequestsClass requestModel, bool isBlock)
        {
            try
            {
                return Get<DictionaryModel>(GetApiUrl (ApiURL, Public.ServerIP), "getByDntype", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 后台设置支付方式（对接接口：/getPayment/）
        /// </summary>
        /// <param name="requestModel">后台设置支付方式请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>后台设置支付方式返回结果类</returns>
        public ApiModel<payment> GetPayment(getPaymentRequest requestModel, bool isBlock)
        {
            try
            {
                // GetPayment and GetPaymentByPmid both return ApiModel<payment>. This one sends a
                // getPaymentRequest object, while the other sends only a pmid.
                return Get<ApiModel<payment>>(GetApiUrl (ApiURL, Public.ServerIP), "getPayment", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 优惠方案信息(对接接口：/discountScheme/)
        /// </summary>
        /// <param name="requestModel">优惠方案-检索请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>优惠方案-检索返回类</returns>
        public ApiModel<ActivityInfo> GetDiscountScheme(DiscountSchemeRequest requestModel, bool isBlock)
        {
            try
            {
                return Get<ApiModel<ActivityInfo>>(GetApiUrl (ApiURL, Public.ServerIP), "discountScheme", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 广告信息（对接接口：/getAdvertisingsettings/）
        /// </summary>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>广告信息-结果类</returns>
        public AdvertisingSettingsModel GetAdvertisingSettings(bool isBlock)
        {
            try
            {
                // The payload is null here, not the empty anonymous object some other methods
                // send. How null is serialized is decided inside Get.
                return Get<AdvertisingSettingsModel>(GetApiUrl (ApiURL, Public.ServerIP), "getAdvertisingsettings", null, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取系统可配置的基础信息(对接接口：/getsysconfig/)
        /// </summary>
        /// <param name="requestModel">本机IP请求类</param>
        /// <param name="isBlock">同步 异步</param>
        public SystemConfigModel GetSystemConfig(LocalComputerIP requestModel, bool isBlock)
        {
            try
            {
                // The caller supplies the local machine's IP in a LocalComputerIP object, so the
                // server can return settings for this workstation.
                return Get<SystemConfigModel>(GetApiUrl (ApiURL, Public.ServerIP), "getsysconfig", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 自助餐台位状态
        /// </summary>
        public ApiModel<mealmarkTablestatusClass> MealmarkTablestatus(mealmarktablestatusClass requestModel, bool isBlock)
        {
            try
            {
                // The server method name contains a dot, "mealmark.tablestatus". It is passed as a
                // literal string, so a renamed server method must be changed here by hand.
                return Get<ApiModel<mealmarkTablestatusClass>>(GetApiUrl (ApiURL, Public.ServerIP), "mealmark.tablestatus", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取多语言
        /// </summary>
        public ApiModel<GetLanguageInfo> GetLanguageBase(bool isBlock)
        {
            try
            {
                // Needs no input and sends a null payload. The reply is wrapped as
                // ApiModel<GetLanguageInfo>.
                return Get<ApiModel<GetLanguageInfo>>(GetApiUrl(ApiURL, Public.ServerIP), "language.base", null, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取小票合并打印信息
        /// </summary>
        public PrintInfoModel getPrintInfo(bool isBlock)
        {
            try
            {
                // The C# name getPrintInfo differs from the server method it calls,
                // getPrintqueryinfo. Search by the server string when tracing this call.
                return Get<PrintInfoModel>(GetApiUrl(ApiURL, Public.ServerIP), "getPrintqueryinfo", null, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 报表打印记录
        /// </summary>
        public ApiModel<ReportPrintLogReturns> GetPrintLog(ReportPrintLogRequest requestModel, bool isBlock)
        {
            try
            {
                // Posts to getPrintinfos, which is a different server method from the
                // getPrintqueryinfo that getPrintInfo calls.
                return Get<ApiModel<ReportPrintLogReturns>>(GetApiUrl(ApiURL, Public.ServerIP), "getPrintinfos", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 菜品条码规则
        /// </summary>
        public ApiModel<BarcodeClass> GetBarcodeRule(bool isBlock)
        {
            try
            {
                // No input is sent. The barcode rule comes back wrapped as ApiModel<BarcodeClass>.
                return Get<ApiModel<BarcodeClass>>(GetApiUrl(ApiURL, Public.ServerIP), "barcode.conf", null, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取支付方式
        /// </summary>
        public ApiModel<payment> GetPaymentByPmid(int pmid , bool isBlock)
        {
            try
            {
                // The integer is wrapped in an anonymous object, so the body carries a single
                // property named pmid. For example, pmid 3 is sent as a payload whose pmid
                // property is 3.
                return Get<ApiModel<payment>>(GetApiUrl(ApiURL, Public.ServerIP), "getPaymentByPmid", new { pmid = pmid }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 点餐界面支付渠道
        /// </summary>
        public PCByExt2ForPaymentchannel GetPCByExt2ForPaymentchannel( bool isBlock)
        {
            try
            {
                // An anonymous object with no properties is sent as the payload. The reply maps
                // straight to PCByExt2ForPaymentchannel rather than to an ApiModel<T> wrapper.
                return Get<PCByExt2ForPaymentchannel>(GetApiUrl(ApiURL, Public.ServerIP), "getPCByExt2ForPaymentchannel",new { }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
