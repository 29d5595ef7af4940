/*
 * Wraps the takeout endpoints: printing takeout bills and receipts, loading and updating
 * back-office takeout orders, accepting, redelivering and returning orders, reading order status,
 * and reading or changing the takeout configuration. Most methods post to the local server at
 * ApiURL and Public.ServerIP. OrderService and Updateordernotice instead post to TakeOutFoodApiURL
 * at Public.YunServerIP, so those two reach a different host. Every method converts an exception
 * into a null return, so callers must check for null.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.TakeOutFood;
using System;

namespace Pelvavia.Catering.Api.TakeOutFood
{
    public class TakeOutFoodApi : BaseApi
    {
        /// <summary>
        /// 外卖部菜品打印
        /// </summary>
        /// <returns></returns>
        public ApiModel BillDeliveryPrint(TakeOutFoodPrintAMealbtnClass requestModel, bool isBlock)
        {
            try
            {
                // BillDeliveryPrint and TakeOutFoodBillCheckOutPrint take the same
                // TakeOutFoodPrintAMealbtnClass model. Only the action name sent decides which
                // print is requested.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "takeOutFoodBillDeliveryPrint", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 外卖后台获取外卖订单
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getbackordersReturnsClass> GetEcoBackOrder(bool isBlock)
        {
            try
            {
                // The request carries no fields, so the getbackordersReturnsClass payload depends
                // only on the server.
                return Get<ApiModel<getbackordersReturnsClass>>(GetApiUrl(ApiURL, Public.ServerIP), "eco.getBackorder", new { }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 更新后台小票状态：接单、配送、犯错、完成
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel UpdateEcoBackOrder(setupdateordernoticeClass requestModel, bool isBlock)
        {
            try
            {
                // UpdateEcoBackOrder and Updateordernotice share the setupdateordernoticeClass
                // model. This one goes to eco.updateBackorder on the local server, while the other
                // goes to updateordernotice on the cloud address.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "eco.updateBackorder", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 外卖点击接单，通知父订单和子订单，并且调用倒计时广播
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ReceiveEcoOrderModel ReceiveEcoOrder(ReceiveEcoOrderRequestModel requestModel, bool isBlock)
        {
            try
            {
                // The reply is read as ReceiveEcoOrderModel. If the call throws, null is returned
                // and this method does not retry.
                return Get<ReceiveEcoOrderModel>(GetApiUrl(ApiURL, Public.ServerIP), "receiveEcoOrder", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 点击发送配送
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel ReSendDelivery(ReSendDelivery requestModel, bool isBlock)
        {
            try
            {
                // The parameter type carries the same name as the method. The value passed is the
                // ReSendDelivery request model.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "reSendDelivery", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts the TakeOutFoodgetBillClass model to getTakeOutBill and returns the typed
        /// TakeOutBillModel, or null if the call throws.
        /// </summary>
        public TakeOutBillModel GetTakeOutBill(TakeOutFoodgetBillClass requestModel, bool isBlock)
        {
            try
            {
                return Get<TakeOutBillModel>(GetApiUrl(ApiURL, Public.ServerIP), "getTakeOutBill", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 打印小票1
        /// </summary>
        /// <param name="tofpabc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel TakeOutFoodBillCheckOutPrint(TakeOutFoodPrintAMealbtnClass tofpabc, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "takeOutFoodBillCheckOutPrint", tofpabc, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 退外卖
        /// </summary>
        /// <param name="beoc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel BackEcoOrder(backEcoOrderClass beoc, bool isBlock)
        {
            try
            {
                // The backEcoOrderClass model is passed to the backEcoOrder action unchanged, and
                // only an untyped ApiModel reply comes back.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "backEcoOrder", beoc, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        ///  饿了么开关第一步，获取后台的列表
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getWaiMaiSectionBackClassModel Ecopartorder(bool isBlock)
        {
            try
            {
                // Sends an empty object, so the list returned depends only on the server.
                // Handleecopartorder later posts a TakeOutFoodSectionBackClass to
                // handleecopartorder.
                return Get<getWaiMaiSectionBackClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "getecopartorder", new { }, "post", isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike the local calls, this one builds its address from TakeOutFoodApiURL and
        /// Public.YunServerIP, so it relies on the cloud address rather than the local server IP.
        /// </summary>
        public OrderServiceClassModel OrderService(TakeOutOrderServiceClass toosc, bool isBlock)
        {
            try
            {
                return Get<OrderServiceClassModel>(GetApiUrl(TakeOutFoodApiURL, Public.YunServerIP), "orderService", toosc, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Only the order id is sent, wrapped as a one-property object with outOrderID. The status
        /// comes back read as TakeoutfoodbillModel.
        /// </summary>
        public TakeoutfoodbillModel Getorderstatus(string outOrderID, bool isBlock)
        {
            try
            {
                return Get<TakeoutfoodbillModel>(GetApiUrl(ApiURL, Public.ServerIP), "getOrderStatus", new { outOrderID = outOrderID }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// The payload is a setwaimaiorderReturnsClass sent as the request body to
        /// updateTakeOutBill.
        /// </summary>
        public ApiModel UpdateTakeOutBill(setwaimaiorderReturnsClass reqswmorc, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "updateTakeOutBill", reqswmorc, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 后台和前台一起调用
        /// </summary>
        /// <param name="tofsbc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel Handleecopartorder(TakeOutFoodSectionBackClass tofsbc, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "handleecopartorder", tofsbc, "post", isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 吧后台返回的结果上传到云
        /// </summary>
        /// <param name="sudonc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel Updateordernotice(setupdateordernoticeClass sudonc, bool isBlock)
        {
            try
            {
                // Uses the cloud address, like OrderService, so a reachable local server alone is
                // not enough for this call to succeed.
                return Get<ApiModel>(GetApiUrl(TakeOutFoodApiURL, Public.YunServerIP), "updateordernotice", sudonc, "post", isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取饿了嚒配置
        /// </summary>
        /// <returns></returns>
        public GetEcoConfigClass Getecoconfig(TakeOutGetwaimaiorderClass togwmoc, bool isBlock)
        {
            try
            {
                // Reading the configuration still posts a request model,
                // TakeOutGetwaimaiorderClass, rather than an empty object.
                return Get<GetEcoConfigClass>(GetApiUrl(ApiURL, Public.ServerIP), "getecoconfig", togwmoc, "post", isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 设置饿了嚒配置
        /// </summary>
        /// <returns></returns>
        public ApiModel Setecoconfig(TakeOutFoodSettingClass tofsc, bool isBlock)
        {
            try
            {
                // Writing the configuration posts the whole TakeOutFoodSettingClass model to
                // setecoconfig and returns only an untyped ApiModel.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setecoconfig", tofsc, "post", isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
