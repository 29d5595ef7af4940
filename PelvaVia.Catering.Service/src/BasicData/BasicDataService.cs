/*
 * Fetches store reference data, such as meal periods, payment methods, discount schemes,
 * configuration and print settings, through one BasicDataApi instance owned by the service. Each
 * method forwards its arguments and isBlock flag and returns the API result, mapping any exception
 * to null. GetPayment is the only method that alters a result: it reorders the payment list before
 * returning it. isBlock defaults to true, except for system configuration, print info and barcode
 * rules, which default to false.
 */
using Pelvavia.Catering.Api.BasicData;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Models.Common;
using System;
using System.Linq;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.BasicData
{
    public class BasicDataService
    {
        private BasicDataApi basicDataApi = new BasicDataApi();

        #region 接口方法
        /// <summary>
        /// 餐段时间获取
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>返回餐段时间对象</returns>
        public PeriodResponseModel GetPeriodTime(bool isBlock = true)
        {
            try
            {
                return basicDataApi.GetPeriodTime(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取各类字典数据
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>返回字典数据对象</returns>
        public DictionaryModel GetDictionaryData(RemarkRequestsClass requestModel,bool isBlock = true)
        {
            try
            {
                return basicDataApi.GetDictionaryData(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取基础付款方式
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <param name="isOrder">是否排序</param>
        /// <returns>基础付款方式</returns>
        public ApiModel<payment> GetPayment(getPaymentRequest requestModel, bool isBlock = true, bool isOrder=true)
        {
            try
            {
                // The sorted list replaces the list on this same returned object, so the caller
                // receives the API's ApiModel with its list reordered.
                ApiModel<payment> pmClsAll = basicDataApi.GetPayment(requestModel, isBlock);
                // Sorting is skipped when the result or its list is null, when the list is empty,
                // or when isOrder is false. In those cases the result is returned exactly as the
                // API gave it.
                if (pmClsAll != null && pmClsAll.list != null && pmClsAll.list.Count > 0 && isOrder)
                {
                    // LINQ OrderBy is stable, so the second sort by bcOrder keeps the bcId order
                    // among equal bcOrder values. The effect is sorting by bcOrder, then by bcId.
                    // Example: items (bcId 3, bcOrder 1), (bcId 1, bcOrder 2), (bcId 2, bcOrder 1)
                    // become bcId 1, 2, 3 after the first sort. After the second sort they are
                    // (2,1), (3,1), (1,2).
                    pmClsAll.list = pmClsAll.list.OrderBy(s => s.bcId).OrderBy(s => s.bcOrder).ToList();
                }
                return pmClsAll;
            }
            catch (Exception)
            {

                // An exception from either the API call or the sort yields null instead of a
                // partly processed result.
                return null;
            }
        }

        /// <summary>
        /// 获取优惠方案
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>优惠方案集合</returns>
        public ApiModel<ActivityInfo> GetDiscountScheme(DiscountSchemeRequest requestModel,bool isBlock = true)
        {
            try
            {
                return basicDataApi.GetDiscountScheme(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取广告设置
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>广告设置对象</returns>
        public AdvertisingSettingsModel GetAdvertisingSettings(bool isBlock = true)
        {
            try
            {
                return basicDataApi.GetAdvertisingSettings(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取门店基础设施
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>门店基础设施对象</returns>
        public SystemConfigModel GetSystemConfig(LocalComputerIP requestModel,bool isBlock = false)
        {
            try
            {
                // Unlike most calls here, isBlock defaults to false, so a caller that omits the
                // flag passes false to the API.
                return basicDataApi.GetSystemConfig(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询实时餐位状态
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>餐位信息</returns>
        public ApiModel<mealmarkTablestatusClass> MealmarkTablestatus(mealmarktablestatusClass requestModel,bool isBlock = true)
        {
            try
            {
                return basicDataApi.MealmarkTablestatus(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取基础语言信息
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>语言信息对象</returns>
        public ApiModel<GetLanguageInfo> GetLanguageBase(bool isBlock = true)
        {
            try
            {
                return basicDataApi.GetLanguageBase(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询打印信息
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>打印信息对象</returns>
        public PrintInfoModel getPrintInfo(bool isBlock = false)
        {
            try
            {
                // isBlock also defaults to false here, matching GetSystemConfig and GetBarcodeRule
                // rather than the other methods.
                return basicDataApi.getPrintInfo(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询小票打印日志
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>打印日志列表</returns>
        public ApiModel<ReportPrintLogReturns> GetPrintLog(ReportPrintLogRequest requestModel, bool isBlock = true)
        {
            try
            {
                return basicDataApi.GetPrintLog(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询条码规则
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>条码集合</returns>
        public ApiModel<BarcodeClass> GetBarcodeRule(bool isBlock = false)
        {
            try
            {
                // Omitting isBlock passes false, as with the other configuration-style lookups in
                // this class.
                return basicDataApi.GetBarcodeRule(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询基础付款方式-按主键
        /// </summary>
        /// <param name="pmid">付款id</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>基础付款方式</returns>
        public ApiModel<payment> GetPaymentByPmid(int pmid, bool isBlock = true)
        {
            try
            {
                // pmid is forwarded as given with no range check, so zero or negative ids still
                // reach the API. Unlike GetPayment, this result is never reordered.
                return basicDataApi.GetPaymentByPmid(pmid,isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询支付渠道和支付方式(支付参数)
        /// </summary>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>PCByExt2</returns>
        public PCByExt2ForPaymentchannel GetPCByExt2ForPaymentchannel(bool isBlock = true)
        {
            try
            {
                // Takes no request object; only the isBlock flag reaches the API.
                return basicDataApi.GetPCByExt2ForPaymentchannel(isBlock);
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
