/*
 * Connects the UI to OperateApi for store operations such as login, bill and shift printing,
 * deposits, payment edits, quick keys and the navigation bar. Nearly every method forwards its
 * request and isBlock flag to one shared OperateApi instance and turns any exception into null, so
 * callers must null-check. Login and password change return an empty model instead, and the
 * deposit, change-amount and deposit-check calls write the exception to the log first.
 * WeightConvert and GetUnit are local helpers that convert between gram, jin and kilogram and look
 * up localized unit labels; they make no API calls.
 */
using Pelvavia.Catering.Api.Common;
using Pelvavia.Catering.Api.Operate;
using Pelvavia.Catering.Api.Print;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Operate;
using PelvaVia.Catering.Models.Payment.ShanHui;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelvaVia.Catering.Service.Operate
{
    /// <summary>
    /// Holds no state besides the OperateApi instance, so its methods can be called in any order.
    /// </summary>
    public class OperateService
    {
        /// <summary>
        /// Created with the service and reused by every API wrapper except IsNeedCafeterDeposit,
        /// which builds its own CommonApi.
        /// </summary>
        OperateApi operateApi = new OperateApi();
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="lrc"></param>
        /// <returns></returns>
        public getLoginModel GetLoginModelService(LoginRequetClass lrc, bool isBlock = true)
        {
            // A failed login yields a new, empty getLoginModel rather than null, so callers must
            // detect failure from the model's contents, not with a null check.
            try
            {
                return operateApi.GetLoginModel(lrc, isBlock);
            }
            catch
            {
                return new getLoginModel();
            }
        }
        /// <summary>
        /// 修改登陆密码
        /// </summary>
        /// <param name="cpr"></param>
        /// <returns></returns>
        public ApiModel GetChangePwdService(ChangePwdRequest cpr, bool isBlock = true)
        {
            // As with login, an exception produces a default ApiModel whose fields keep their
            // default values, not null.
            try
            {
                return operateApi.GetChangePwd(cpr, isBlock);
            }
            catch
            {
                return new ApiModel();
            }
        }
        /// <summary>
        /// 预打印
        /// </summary>
        /// <param name="ppc"></param>
        /// <returns></returns>
        public ApiModel GetPreviewlistPrintService(previewlistPrintClass ppc, bool isBlock = true)
        {
            // Returns null only when the API call throws; the request object is passed on
            // untouched.
            try
            {
                return operateApi.GetPreviewlistPrint(ppc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 物流结班
        /// </summary>
        /// <param name="ldec"></param>
        /// <returns></returns>
        public LogisticsdayendModel GetLogisticsdayendService(logisticsdayendClass ldec, bool isBlock = true)
        {
            // Null here only means the call threw.
            try
            {
                return operateApi.GetLogisticsdayend(ldec, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 用户验证
        /// </summary>
        /// <param name="uvr"></param>
        /// <returns></returns>
        public UserValidateReturnModel GetUserValidateService(UserValidateRequest uvr, bool isBlock = true)
        {
            // The user validation result is null when the call throws, so callers must check for
            // null before reading it.
            try
            {
                return operateApi.GetUserValidate(uvr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 设置用户模式
        /// </summary>
        /// <param name="umsc"></param>
        /// <returns></returns>
        public ApiModel GetUserModeSettingService(userModeSettingClass umsc, bool isBlock = true)
        {
            // The mode setting goes to the API as given; an exception gives null.
            try
            {
                return operateApi.GetUserModeSetting(umsc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 交接班打印
        /// </summary>
        /// <returns></returns>
        public ApiModel GetBillShiftPrintService(HandoverRequestsClass hrc, bool isBlock = true)
        {
            // This overload takes a HandoverRequestsClass; overload resolution on the argument
            // type decides which OperateApi.GetBillShiftPrint overload is called.
            try
            {
                return operateApi.GetBillShiftPrint(hrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 交接班打印
        /// </summary>
        /// <returns></returns>
        public ApiModel GetBillShiftPrintService(billShiftPrintRequest bspr, bool isBlock = true)
        {
            // This overload takes a billShiftPrintRequest and forwards it to the matching
            // GetBillShiftPrint overload.
            try
            {
                return operateApi.GetBillShiftPrint(bspr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 打印菜品汇总单
        /// </summary>
        /// <returns></returns>
        public getMenuByTableMenuList GetPrintDishesSummaryService(printDishesSummaryClass pdsc, bool isBlock = true)
        {
            try
            {
                // Unlike most calls here, this one returns a getMenuByTableMenuList, or null when
                // the call throws.
                return operateApi.GetPrintDishesSummary(pdsc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 加扣钱
        /// </summary>
        /// <param name="rbc"></param>
        /// <returns></returns>
        public ApiModel GetAddWithDrawMoneyService(RaiseBillClass rbc, bool isBlock = true)
        {
            try
            {
                // The money adjustment request is forwarded unchanged; null on any exception.
                return operateApi.GetAddWithDrawMoney(rbc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="bpr"></param>
        /// <returns></returns>
        public ApiModel GetBillPrintService(BillPrintRequests bpr, bool isBlock = true)
        {
            try
            {
                // printRemarkType is overwritten from the global PrintdishnotesonbillOnOffBool
                // setting on every call (1 when on, 0 when off), so any value the caller set is
                // discarded. It happens inside the try, so a null bpr throws here and returns
                // null, and the caller's object is changed even if the print call then fails.
                bpr.printRemarkType = Commons.Public.PrintdishnotesonbillOnOffBool ? 1 : 0;
                return operateApi.GetBillPrint(bpr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 设置停售
        /// </summary>
        /// <returns></returns>
        public ApiModel GetSetSellOfService(SaleOffRequests sor, bool isBlock = true)
        {
            try
            {
                // The stop-sale request goes to the API as given; exceptions give null.
                return operateApi.GetSetSellOf(sor, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 语言
        /// </summary>
        /// <param name="lfc"></param>
        /// <returns></returns>
        public LanguageAPIClassModel GetLanguageJsonfile(LanguageFileClass lfc, bool isBlock = false)
        {
            try
            {
                // Defaults to non-blocking, unlike the action calls above, and returns null when
                // the language file request throws.
                return operateApi.LanguageJsonfile(lfc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 改变付款方式的金额
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="epid"></param>
        /// <param name="paymentlist"></param>
        /// <returns></returns>
        public ApiModel UpdatePaymentList(string billId, int epid, List<PaymentListItem> paymentlist, bool isBlock = true)
        {
            try
            {
                // The API result comes back as is; null appears only if UpdatePaymentList throws.
                var results = operateApi.UpdatePaymentList(billId, epid, paymentlist, isBlock);

                return results;
            }
            catch
            { return null; }
        }

        public ApiModel GetCompareDBFromMerchant(bool isBlock = false)
        {
            try
            {
                // Takes no request data; isBlock defaults to false, as it does in
                // GetCompareDBToMerchant.
                return operateApi.CompareDBFromMerchant(isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel GetCompareDBToMerchant(bool isBlock = false)
        {
            try
            {
                // Same shape as GetCompareDBFromMerchant, but calls the to-merchant comparison
                // instead.
                return operateApi.CompareDBToMerchant(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 门把手打开钱柜
        /// </summary>
        /// <param name="ocbrc"></param>
        /// <returns></returns>
        public ApiModel GetOpenCashBox(openCashBoxRequestClass ocbrc, bool isBlock = true)
        {
            try
            {
                // The cash box request is forwarded unchanged; null on any exception.
                return operateApi.OpenCashBox(ocbrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 根据mac地址获取设备列表
        /// </summary>
        /// <param name="pc"></param>
        /// <returns></returns>
        public BasestationsModel GetBaseStation(PrinterClass pc, bool isBlock = false)
        {
            try
            {
                // Takes a PrinterClass as the query and returns a BasestationsModel, or null when
                // the call throws.
                return operateApi.BaseStation(pc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public LicenseInfoReturn GetLicenseInfo(bool isBlock = false)
        {
            try
            {
                // Takes no request; defaults to non-blocking and returns null on failure.
                return operateApi.LicenseInfo(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 取消快捷方式
        /// </summary>
        /// <param name="duqkr"></param>
        /// <returns></returns>
        public ApiModel GetDeleteUserQuickkeys(DeleteUserQuickKeysRequest duqkr, bool isBlock = true)
        {
            try
            {
                // The delete request goes to the API as given; null on exception.
                return operateApi.GetDeleteUserQuickkeys(duqkr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 快捷方式
        /// </summary>
        /// <param name="suqkr"></param>
        /// <returns></returns>
        public ApiModel GetSetUserQuickkeys(SetUserQuickKeysRequest suqkr, bool isBlock = true)
        {
            try
            {
                // The set request goes to the API as given; null on exception.
                return operateApi.GetSetUserQuickkeys(suqkr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取快捷方式
        /// </summary>
        /// <returns></returns>
        public GetUserQuickKeysReturnModel GetUserQuickkeys(GetUserQuickKeysResquest guqkr, bool isBlock = true)
        {
            try
            {
                // Unlike the other query calls here, this one defaults isBlock to true.
                return operateApi.GetUserQuickkeys(guqkr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取自动更新信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AutoUpdateReturn GetAutoUpdate(bool isBlock = false)
        {
            try
            {
                // Defaults to non-blocking; null on failure.
                return operateApi.GetAutoUpdate(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取天气列表
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<WeatherModel> GetWeatherList(bool isBlock = true)
        {
            try
            {
                // Returns the generic ApiModel<WeatherModel>; callers get null, not an empty
                // model, when the call throws.
                return operateApi.GetWeatherList(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 开启、关闭发票拆分的接口
        /// </summary>
        /// <param name="invoiceSplit"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel InvoiceSplit(int invoiceSplit, bool isBlock = true)
        {
            try
            {
                // The int is passed through with no range check here.
                return operateApi.InvoiceSplit(invoiceSplit, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取首页导航栏信息接口
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public NavigationBarResponse GetNavigationBar(bool isBlock = true)
        {
            try
            {
                // The getter and SetNavigationBar below both return a NavigationBarResponse, so a
                // set call also returns the resulting bar data.
                return operateApi.GetNavigationBar(isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 导航栏页面数据设置接口
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public NavigationBarResponse SetNavigationBar(NavigationBarRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The request model is forwarded unchanged; null on exception.
                return operateApi.SetNavigationBar(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 返回计重换算后的数值
        /// </summary>
        /// <param name="w1"></param>
        /// <param name="w2"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string WeightConvert(string w1, string w2, string value)
        {
            // w1 is the source unit and w2 the target, with 1 jin counted as 500 g and 1 kg as 2
            // jin. For example, w1 "斤", w2 "千克" and value "3" gives 3 / 2.0 = 1.5, formatted as
            // "1.500". double.Parse is not inside a try, so non-numeric input throws to the
            // caller.
            switch (w1)
            {
                // Gram source: dividing by 500 gives jin and dividing by 1000 gives kilograms, so
                // "750" g becomes "1.500" jin.
                case "克":
                    // When the units are the same, the original string comes back without "f3"
                    // formatting, so "2" stays "2".
                    if (w2 == "克")
                    {
                        return value;
                    }
                    else if (w2 == "斤")
                    {
                        return (double.Parse(value) / 500.0).ToString("f3");
                    }
                    else if (w2 == "千克")
                    {
                        return (double.Parse(value) / 1000.0).ToString("f3");
                    }
                    // An unmatched target unit breaks out of the switch and falls through to the
                    // final return value.
                    break;
                case "斤":
                    if (w2 == "克")
                    {
                        // Jin to gram multiplies by 500, so "1.2" jin becomes "600.000".
                        return (double.Parse(value) * 500.0).ToString("f3");
                    }
                    else if (w2 == "斤")
                    {
                        return value;
                    }
                    else if (w2 == "千克")
                    {
                        return (double.Parse(value) / 2.0).ToString("f3");
                    }
                    break;
                case "千克":
                    if (w2 == "克")
                    {
                        // Kilogram to gram multiplies by 1000 and kilogram to jin by 2, so "0.5"
                        // kg becomes "500.000" g or "1.000" jin.
                        return (double.Parse(value) * 1000.0).ToString("f3");
                    }
                    else if (w2 == "斤")
                    {
                        return (double.Parse(value) * 2.0).ToString("f3");
                    }
                    else if (w2 == "千克")
                    {
                        return value;
                    }
                    break;
            }
            // Reached when w1 is not one of the three units or w2 matched nothing in its case; the
            // input comes back unchanged and unformatted.
            return value;
        }
        /// <summary>
        /// 返回单位计重
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetUnit(string value)
        {
            // Maps a unit to its localized label from the application's resources.
            switch (value)
            {
                case "克":
                    // FindResource throws if the key is missing, and nothing here catches it, so
                    // the exception reaches the caller.
                    return Application.Current.FindResource("m_202111100920").ToString();
                case "斤":
                    return Application.Current.FindResource("str_JinCatty").ToString();
                case "千克":
                    return Application.Current.FindResource("str_kilogram").ToString();
                default:
                    // Any other value, including null, which C# sends to default in a string
                    // switch, gives an empty string.
                    return "";
            }
        }


        /// <summary>
        /// 获取 押金入账记录
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public DepositRecordModel GetCafeteriaDeposit(DepositRecordRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The deposit record query is forwarded as given; null on failure.
                return operateApi.GetCafeteriaDeposit(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 处理押金余额
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ApiModel HandleDeposit(HandleDepositRequest requestModel, bool isBlock = true)
        {
            try
            {
                // Unlike most wrappers, failures here are logged before null is returned.
                return operateApi.HandleDeposit(requestModel, isBlock);
            }
            catch (Exception ex)
            {
                // The log line joins stack trace, message and target site with no separators.
                Commons.WebUtils.WriteLog("OperateService", "HandleDeposit出错:" + ex.StackTrace + ex.Message + ex.TargetSite);
                return null;
            }
        }

        /// <summary>
        /// 打印押金退款单
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ApiModel PrintCafeteriaDeposit(PrintCafeteriaDepositRequestModel requestModel, bool isBlock = true)
        {
            try
            {
                return operateApi.PrintCafeteriaDeposit(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 零钱处理
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="handleChangeAmount"></param>
        /// <param name="smallChangeReason"></param>
        /// <returns></returns>
        public ApiModel HandleChangeAmount(string billId, double handleChangeAmount, string smallChangeReason, bool isBlock = true)
        {
            try
            {
                // The amount is passed as a double with no rounding or range check here.
                return operateApi.HandleChangeAmount(billId, handleChangeAmount, smallChangeReason, isBlock);
            }
            catch (Exception ex)
            {
                // Logged under the OperateService tag with the method name, then null is returned.
                Commons.WebUtils.WriteLog("OperateService", "HandleChangeAmount出错:" + ex.StackTrace + ex.Message + ex.TargetSite);
                return null;
            }
        }


        /// <summary>
        /// 校验该押金单能否处理
        /// </summary>
        /// <param name="handleType">操作类型 1、押金退款 2、押金处理</param>
        /// <param name="depositNo">押金单号</param>
        /// <returns></returns>
        public ApiModel CanHandleDeposit(int handleType, string depositNo, bool isBlock = true)
        {
            try
            {
                // handleType and depositNo are forwarded without validation here.
                return operateApi.CanHandleDeposit(handleType, depositNo, isBlock);
            }
            catch (Exception ex)
            {
                // This method logs under the "OperateApi" tag, not "OperateService", so search for
                // that tag when tracing it in the log.
                Commons.WebUtils.WriteLog("OperateApi", "CanHandleDeposit出错:" + ex.StackTrace + ex.Message + ex.TargetSite);
                return null;
            }
        }

        /// <summary>
        /// 取消付款方式
        /// </summary>
        /// <param name="billId">账单id</param>
        /// <param name="pmidList">付款ID</param>
        /// <param name="memberPmidList"></param>
        /// <param name="memberGrade"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CancelPaymentList(string billId, List<int> pmidList, List<int> memberPmidList, string memberGrade, bool isBlock = true)
        {
            try
            {
                // Both id lists and memberGrade go to the API as given; nothing here checks them
                // for null or empty.
                return operateApi.CancelPaymentList(billId, pmidList, memberPmidList, memberGrade, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 恢复餐厅押金相关状态
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public ApiModel RecoverCafeteriaDepositStatus(string billId, bool isBlock = true)
        {
            try
            {
                // Takes only the bill id; null on exception.
                return operateApi.RecoverCafeteriaDepositStatus(billId, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 设置退味账单[TASK #5480]
        /// </summary>
        /// <param name="billid">账单id</param>
        /// <param name="isNeedDeposit">is_need_deposit:0 ：不做处理，1：标记为退味账单</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel IsNeedCafeterDeposit(string billid, int isNeedDeposit, bool isBlock = true)
        {
            try
            {
                // A new CommonApi is created on each call rather than going through operateApi.
                CommonApi commonApi = new CommonApi();
                // The anonymous object's member names come from the parameter names, so renaming
                // billid or isNeedDeposit also renames the members handed to RequestAPI.
                return commonApi.RequestAPI<ApiModel>(new { billid, isNeedDeposit }, "isNeedCafeterDeposit", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 验证免单金额[TASK #5445]
        /// </summary>
        /// <param name="price">总价格，仅为数字</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel ValidateFreeCharge(double price, bool isBlock = true)
        {
            try
            {
                // price is forwarded as a double; null on exception.
                return operateApi.ValidateFreeCharge(price, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
