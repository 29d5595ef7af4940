/*
 * Wraps a set of server endpoints as thin typed methods on BaseApi, covering login, password,
 * printing, deposit, payment, quick-key, navigation-bar and update calls. Most methods build the
 * address with GetApiUrl from ApiURL and Public.ServerIP, then pass Get<T> an endpoint name, a
 * request object or anonymous object, a verb string, the caller's isBlock flag and "utf-8", and
 * return whatever Get<T> yields. CompareDBToMerchant and GetAutoUpdate first rewrite the
 * "pzcatering.do" part of that address to reach other paths. Every method catches any exception:
 * most then return null, GetLoginModel and GetChangePwd return empty models, and three methods
 * write a log line first.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Operate;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Api;
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Operate
{
    /// <summary>
    /// The class declares no fields of its own. Every call evaluates ApiURL and Public.ServerIP
    /// afresh when it runs, so a changed server address takes effect from the next call on.
    /// </summary>
    public class OperateApi : BaseApi
    {
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="lrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getLoginModel GetLoginModel(LoginRequetClass lrc, bool isBlock)
        {
            try
            {
                // The LoginRequetClass instance goes to Get<T> as the payload exactly as received.
                // Nothing here inspects it, so a null lrc is passed on unchanged.
                return this.Get<getLoginModel>(GetApiUrl(ApiURL, Public.ServerIP), "login", lrc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                // Unlike most methods here, a failure yields a new getLoginModel with every member
                // at its default instead of null. A null check alone therefore will not show that
                // an exception happened.
                return new getLoginModel { };
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="cpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetChangePwd(ChangePwdRequest cpr, bool isBlock)
        {
            try
            {
                // The reply is read as a plain ApiModel, so any outcome of the change comes back
                // only inside that object.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "changePwd", cpr, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                // As in GetLoginModel, an exception produces a fresh ApiModel rather than null.
                // Callers must look at its contents to tell a failed call from a normal one.
                return new ApiModel();
            }
        }

        /// <summary>
        /// 打印预结单
        /// </summary>
        /// <param name="ppc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetPreviewlistPrint(previewlistPrintClass ppc, bool isBlock)
        {
            try
            {
                // Returns the ApiModel from Get<T>, or null if Get<T> or GetApiUrl throws.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "previewlistPrint", ppc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取物流日结报表
        /// </summary>
        /// <param name="ldec"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public LogisticsdayendModel GetLogisticsdayend(logisticsdayendClass ldec,bool isBlock)
        {
            try
            {
                // The reply is read into LogisticsdayendModel rather than the generic ApiModel,
                // and it is null on any exception.
                return this.Get<LogisticsdayendModel>(GetApiUrl(ApiURL, Public.ServerIP), "logisticsdayend", ldec, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="uvr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public UserValidateReturnModel GetUserValidate(UserValidateRequest uvr, bool isBlock)
        {
            try
            {
                // Sends the UserValidateRequest to "user.validate" and reads the reply as
                // UserValidateReturnModel; it is null on failure.
                return this.Get<UserValidateReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "user.validate", uvr, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 保存用户习惯
        /// </summary>
        /// <param name="umsc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetUserModeSetting(userModeSettingClass umsc, bool isBlock)
        {
            try
            {
                // Sends the userModeSettingClass as given to "user.modeSetting" and returns null
                // on any exception.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "user.modeSetting", umsc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 交班打印
        /// </summary>
        /// <param name="hrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetBillShiftPrint(HandoverRequestsClass hrc,bool isBlock)
        {
            try
            {
                // Both GetBillShiftPrint overloads send to "billShiftPrint" with identical
                // settings. The compiler picks one by the static type of the first argument,
                // HandoverRequestsClass here and billShiftPrintRequest below, so a bare null
                // literal would be ambiguous and would not compile.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "billShiftPrint", hrc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 已结账，交班打印
        /// </summary>
        /// <param name="bspr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetBillShiftPrint(billShiftPrintRequest bspr,bool isBlock)
        {
            try
            {
                // Same endpoint, verb and encoding as the HandoverRequestsClass overload; only the
                // type of the object sent differs.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "billShiftPrint", bspr, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 打印菜品汇总单
        /// </summary>
        /// <param name="pdsc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getMenuByTableMenuList GetPrintDishesSummary(printDishesSummaryClass pdsc,bool isBlock)
        {
            try
            {
                // Unlike the other print calls in this class, the reply is read as
                // getMenuByTableMenuList rather than ApiModel.
                return this.Get<getMenuByTableMenuList>(GetApiUrl(ApiURL, Public.ServerIP), "printDishesSummary", pdsc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 收银异常领取备用金
        /// </summary>
        /// <param name="rbc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetAddWithDrawMoney(RaiseBillClass rbc,bool isBlock)
        {
            try
            {
                // The RaiseBillClass request goes to "addWithDrawMoney" unchanged. Failure gives
                // null.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "addWithDrawMoney", rbc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 账单打印
        /// </summary>
        /// <param name="bpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetBillPrint(BillPrintRequests bpr,bool isBlock)
        {
            try
            {
                // Sends the BillPrintRequests object to "billPrint"; the result is null if
                // anything in the call throws.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "billPrint", bpr, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 一般退菜/一般免账
        /// </summary>
        /// <param name="sor"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetSetSellOf(SaleOffRequests sor, bool isBlock)
        {
            try
            {
                // A single endpoint, "setSellOf", serves this call. Any distinction between the
                // cases named in the summary must come from the SaleOffRequests contents.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSellOf", sor, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 语言包文件
        /// </summary>
        /// <param name="lfc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public LanguageAPIClassModel LanguageJsonfile(LanguageFileClass lfc, bool isBlock)
        {
            try
            {
                // The reply is read as LanguageAPIClassModel from "language.jsonfile" and is null
                // on any exception.
                return this.Get<LanguageAPIClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "language.jsonfile", lfc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public ApiModel UpdatePaymentList(string billId, int epid, List<PaymentListItem> paymentlist, bool isBlock)
        {
            try
            {
                // The anonymous payload has exactly three members, named epid, billId and
                // paymentlist. Those names are what Get<T> receives, so renaming one changes the
                // request itself. A null paymentlist is placed in the payload as null.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "updatePaymentList", new { epid = epid, billId = billId, paymentlist = paymentlist }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 拉取子机DB脚本
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CompareDBFromMerchant(bool isBlock)
        {
            try
            {
                // An empty anonymous object is the payload, and the address is left as GetApiUrl
                // returns it.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "compareDBFromMerchant", new { }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 拉取总机DB脚本
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CompareDBToMerchant(bool isBlock)
        {
            try
            {
                // The address from GetApiUrl has "pzcatering.do" replaced by "compare.do", so
                // ".../pzcatering.do" becomes ".../compare.do". string.Replace swaps every
                // occurrence; if the substring is absent, the address is left unchanged and the
                // call goes to the usual path.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP).Replace("pzcatering.do", "compare.do"), "compareDBToMerchant", new { }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 开启钱箱
        /// </summary>
        /// <param name="ocbrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel OpenCashBox(openCashBoxRequestClass ocbrc, bool isBlock)
        {
            try
            {
                // The openCashBoxRequestClass is passed through as the payload, and null is
                // returned on any exception.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "openCashBox", ocbrc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 料理机基站
        /// </summary>
        /// <param name="pc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public BasestationsModel BaseStation(PrinterClass pc, bool isBlock)
        {
            try
            {
                // Sends the same PrinterClass request type that PrinterApi.GetPrinter sends, but
                // to "getBaseStation", and reads the reply as BasestationsModel.
                return this.Get<BasestationsModel>(GetApiUrl(ApiURL, Public.ServerIP), "getBaseStation", pc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 授权信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public LicenseInfoReturn LicenseInfo(bool isBlock)
        {
            try
            {
                // No parameters are sent. The reply type is LicenseInfoReturn, and it is null on
                // failure.
                return this.Get<LicenseInfoReturn>(GetApiUrl(ApiURL, Public.ServerIP), "getLicenseInfo", new { }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 删除我的功能
        /// </summary>
        /// <param name="duqkr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetDeleteUserQuickkeys(DeleteUserQuickKeysRequest duqkr, bool isBlock)
        {
            try
            {
                // This call and the other two quick-key calls pass "get" as the verb string, while
                // most calls in this class pass "post".
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "deleteUserQuickkeys", duqkr, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 保存我的功能
        /// </summary>
        /// <param name="suqkr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetSetUserQuickkeys(SetUserQuickKeysRequest suqkr, bool isBlock)
        {
            try
            {
                // Also uses "get"; the SetUserQuickKeysRequest is still handed to Get<T> in the
                // payload position.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setUserQuickkeys", suqkr, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取我的功能
        /// </summary>
        /// <param name="guqkr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetUserQuickKeysReturnModel GetUserQuickkeys(GetUserQuickKeysResquest guqkr, bool isBlock)
        {
            try
            {
                // Reads the reply as GetUserQuickKeysReturnModel rather than ApiModel. It is null
                // on any exception.
                return this.Get<GetUserQuickKeysReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "getUserQuickkeys", guqkr, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取自动更新信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AutoUpdateReturn GetAutoUpdate(bool isBlock)
        {
            try
            {
                // "pzcatering.do" in the address becomes "upgrade/get.do", so ".../pzcatering.do"
                // turns into ".../upgrade/get.do". The endpoint name is an empty string and the
                // verb is "get". This is the only call in the class that passes the two extra
                // trailing arguments false and true to Get<T>.
                return this.Get<AutoUpdateReturn>(GetApiUrl(ApiURL, Public.ServerIP).Replace("pzcatering.do", "upgrade/get.do"), "", new { }, "get", isBlock, "utf-8", false, true);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 天气列表
        /// </summary>
        public ApiModel<WeatherModel> GetWeatherList(bool isBlock = true)
        {
            try
            {
                // The endpoint called is "getspecialeventssetting" with "get". Because isBlock
                // defaults to true, a call with no arguments takes that setting.
                return this.Get<ApiModel<WeatherModel>>(GetApiUrl(ApiURL, Public.ServerIP), "getspecialeventssetting", new { }, "get", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 拆分发票
        /// </summary>
        /// <param name="invoiceSplit"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel InvoiceSplit(int invoiceSplit, bool isBlock = true)
        {

            try
            {

                // The payload's only member is invoiceSplit, sent to "setSwitchControl". The
                // integer goes as given, with no range check in this method.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSwitchControl", new { invoiceSplit = invoiceSplit }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        /// <summary>
        /// 获取导航栏
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public NavigationBarResponse GetNavigationBar(bool isBlock = true)
        {
            try
            {
                // GetNavigationBar and SetNavigationBar both read their reply as
                // NavigationBarResponse, so the two results share one shape.
                return this.Get<NavigationBarResponse>(GetApiUrl(ApiURL, Public.ServerIP), "getNavigationbar", new { }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

       /// <summary>
        /// 修改导航栏
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public NavigationBarResponse SetNavigationBar(NavigationBarRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The NavigationBarRequest is sent as received, and the response is parsed the
                // same way as in GetNavigationBar.
                return this.Get<NavigationBarResponse>(GetApiUrl(ApiURL, Public.ServerIP), "setNavigationbar", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 反结账界面获取账单内押金信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DepositRecordModel GetCafeteriaDeposit(DepositRecordRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The DepositRecordRequest goes to "getCafeteriaDeposit"; the result is
                // DepositRecordModel, or null on failure.
                return this.Get<DepositRecordModel>(GetApiUrl(ApiURL, Public.ServerIP), "getCafeteriaDeposit", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 根据员工ID、账单ID、操作方式(0充值或1扣减)传输补零标志
        /// </summary>
        /// <returns></returns>
        public ApiModel HandleDeposit(HandleDepositRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The endpoint name is "handleCafeterDeposit", not the method name.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "handleCafeterDeposit", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                // Unlike most catch blocks here, this one writes the failure to the log under
                // "OperateApi" before returning null. The text is the stack trace, then the
                // message, then the failing method, joined with no separators after the prefix.
                WebUtils.WriteLog("OperateApi", "HandleDeposit出错:" + ex.StackTrace + ex.Message + ex.TargetSite);
                return null;
            }
        }

        /// <summary>
        /// 寄存打印
        /// </summary>
        /// <returns></returns>
        public ApiModel PrintCafeteriaDeposit(PrintCafeteriaDepositRequestModel requestModel, bool isBlock = true)
        {
            try
            {
                // The request goes to "printCafeteriaDeposit", and failures return null without a
                // log entry.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "printCafeteriaDeposit", requestModel, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 处理找零
        /// </summary>
        /// <returns></returns>
        public ApiModel HandleChangeAmount(string billId, double handleChangeAmount, string smallChangeReason, bool isBlock = true)
        {
            try
            {
                // The anonymous members take their names from the parameters billId,
                // handleChangeAmount and smallChangeReason, so renaming a parameter also renames
                // that payload member. The amount is sent as a double.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "handleChangeAmount", new { billId, handleChangeAmount, smallChangeReason }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                // Logged in the same format as HandleDeposit, with this method's name in the
                // prefix.
                WebUtils.WriteLog("OperateApi", "HandleChangeAmount出错:" + ex.StackTrace + ex.Message + ex.TargetSite);
                return null;
            }
        }

        /// <summary>
        /// 是否可以操作寄存
        /// </summary>
        /// <returns></returns>
        public ApiModel CanHandleDeposit(int handleType, string depositNo, bool isBlock = true)
        {
            try
            {
                // The endpoint is "isHandleCafeterDeposit". The payload members handleType and
                // depositNo are again named after the parameters.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "isHandleCafeterDeposit", new { handleType, depositNo}, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                // Logged the same way as HandleDeposit before null is returned.
                WebUtils.WriteLog("OperateApi", "CanHandleDeposit出错:" + ex.StackTrace + ex.Message + ex.TargetSite);
                return null;
            }
        }

        /// <summary>
        /// 储值寄存扣款
        /// </summary>
        /// <param name="pmidList"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CancelPaymentList(string billId, List<int> pmidList, List<int> memberPmidList,string memberGrade, bool isBlock)
        {
            try
            {
                // Sends four members named after the parameters: billId, pmidList, memberPmidList
                // and memberGrade, to "cancelPaymentList". Null lists go in as null and empty
                // lists as empty.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "cancelPaymentList", new { billId, pmidList, memberPmidList, memberGrade }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 恢复寄存状态
        /// </summary>
        /// <returns></returns>
        public ApiModel RecoverCafeteriaDepositStatus(string billId, bool isBlock = true)
        {
            try
            {
                // Only billId is sent, and isBlock defaults to true.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "recoverCafeteriaDepositStatus", new { billId }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 验证是否可免账
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel ValidateFreeCharge(double price, bool isBlock = true)
        {
            try
            {
                // The price goes as a double under the member name price. The answer comes back
                // only inside the ApiModel, or as null on an exception.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "validateFreeCharge", new { price = price }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
