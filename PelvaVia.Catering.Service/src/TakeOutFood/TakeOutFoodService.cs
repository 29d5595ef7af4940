/*
 * Forwards take-out and third-party delivery operations to one TakeOutFoodApi instance: printing,
 * order receipt and return, redelivery, bill lookup and update, order status, service calls and
 * platform settings. Every method passes its request and isBlock through and returns null if the
 * call throws. Results come back in several types, some wrapped in ApiModel and some as dedicated
 * models, and no method here reads their codes. Several wrappers have a Get prefix but call API
 * methods named for updates or actions, so the called method, not the wrapper name, shows what is
 * done.
 */
using Pelvavia.Catering.Api.TakeOutFood;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.TakeOutFood;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.Service.TakeOutFood
{
    public class TakeOutFoodService
    {
        /// <summary>
        /// One TakeOutFoodApi per service instance, shared by all methods.
        /// </summary>
        private TakeOutFoodApi takeOutFoodApi = new TakeOutFoodApi();
        /// <summary>
        /// Takes the same TakeOutFoodPrintAMealbtnClass as TakeOutFoodBillCheckOutPrint, but calls
        /// BillDeliveryPrint instead.
        /// </summary>
        public ApiModel BillDeliveryPrint(TakeOutFoodPrintAMealbtnClass requestModel, bool isBlock = true)
        {
            try
            {
                return takeOutFoodApi.BillDeliveryPrint(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel<getbackordersReturnsClass> GetEcoBackOrder(bool isBlock = true)
        {
            try
            {
                // Takes no request; the returned orders stay wrapped in
                // ApiModel<getbackordersReturnsClass>.
                return takeOutFoodApi.GetEcoBackOrder(isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel UpdateEcoBackOrder(setupdateordernoticeClass requestModel, bool isBlock = true)
        {
            try
            {
                // Takes the same setupdateordernoticeClass as GetUpdateordernotice, but calls
                // UpdateEcoBackOrder rather than Updateordernotice.
                return takeOutFoodApi.UpdateEcoBackOrder(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ReceiveEcoOrderModel ReceiveEcoOrder(ReceiveEcoOrderRequestModel requestModel, bool isBlock = true)
        {
            try
            {
                // Returns ReceiveEcoOrderModel rather than ApiModel, so its success check differs
                // from the other wrappers.
                return takeOutFoodApi.ReceiveEcoOrder(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel ReSendDelivery(ReSendDelivery requestModel, bool isBlock = true)
        {
            try
            {
                // The ReSendDelivery request is sent unchanged.
                return takeOutFoodApi.ReSendDelivery(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public TakeOutBillModel GetTakeOutBill(TakeOutFoodgetBillClass requestModel, bool isBlock = true)
        {
            try
            {
                // The bill request is forwarded as is; a null result can mean the call threw.
                return takeOutFoodApi.GetTakeOutBill(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel TakeOutFoodBillCheckOutPrint(TakeOutFoodPrintAMealbtnClass tofpabc, bool isBlock = true) {
            try
            {
                // Same request type as BillDeliveryPrint, routed to TakeOutFoodBillCheckOutPrint.
                return takeOutFoodApi.TakeOutFoodBillCheckOutPrint(tofpabc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        public ApiModel GetBackEcoOrder(backEcoOrderClass beoc, bool isBlock = true)
        {
            try
            {
                // Despite the Get prefix, this calls BackEcoOrder with beoc unchanged.
                return takeOutFoodApi.BackEcoOrder(beoc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        public ApiModel GetUpdateTakeOutBill(setwaimaiorderReturnsClass swmorc, bool isBlock = true)
        {
            try
            {
                // Makes the same call as UpdateTakeOutBill below: both forward a
                // setwaimaiorderReturnsClass to takeOutFoodApi.UpdateTakeOutBill, so the two
                // behave identically.
                return takeOutFoodApi.UpdateTakeOutBill(swmorc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        public getWaiMaiSectionBackClassModel GetEcopartorder(bool isBlock = true)
        {
            try
            {
                // Takes no request and returns getWaiMaiSectionBackClassModel directly.
                return takeOutFoodApi.Ecopartorder(isBlock);
            }
            catch
            {
                return null;
            }
        }
        public OrderServiceClassModel GetOrderService(TakeOutOrderServiceClass toosc, bool isBlock = true) {
            try
            {
                // Despite the Get prefix, this forwards toosc to OrderService.
                return takeOutFoodApi.OrderService(toosc, isBlock);
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// 查询外卖订单状态
        /// </summary>
        /// <param name="outOrderID">外卖订单号</param>
        /// <returns></returns>
        public TakeoutfoodbillModel Getorderstatus(string outOrderID, bool isBlock = true)
        {
            try
            {
                // outOrderID is forwarded as is; a null or empty id is not checked here.
                return takeOutFoodApi.Getorderstatus(outOrderID, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 修改外卖账单基本信息
        /// </summary>
        /// <param name="reqswmorc"></param>
        /// <returns></returns>
        public ApiModel UpdateTakeOutBill(setwaimaiorderReturnsClass reqswmorc, bool isBlock = true)
        {
            try
            {
                return takeOutFoodApi.UpdateTakeOutBill(reqswmorc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 无界面模式下处理第三方订单
        /// </summary>
        /// <returns></returns>
        public ApiModel GetHandleecopartorder(TakeOutFoodSectionBackClass tofsbc, bool isBlock = true)
        {
            try
            {
                // This and GetUpdateordernotice share a summary but call different API methods:
                // this one calls Handleecopartorder.
                return takeOutFoodApi.Handleecopartorder(tofsbc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 无界面模式下处理第三方订单
        /// </summary>
        /// <returns></returns>
        public ApiModel GetUpdateordernotice(setupdateordernoticeClass sudonc, bool isBlock = true)
        {
            try
            {
                // Forwards to Updateordernotice, not to UpdateEcoBackOrder, even though both take
                // setupdateordernoticeClass.
                return takeOutFoodApi.Updateordernotice(sudonc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取外卖平台配置
        /// </summary>
        /// <returns></returns>
        public GetEcoConfigClass Getecoconfig(TakeOutGetwaimaiorderClass togwmoc, bool isBlock = true)
        {
            try
            {
                // Takes a TakeOutGetwaimaiorderClass request and returns GetEcoConfigClass
                // directly, not inside ApiModel.
                return takeOutFoodApi.Getecoconfig(togwmoc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 设置外卖平台参数
        /// </summary>
        /// <returns></returns>
        public ApiModel Setecoconfig(TakeOutFoodSettingClass tofsc, bool isBlock = true)
        {
            try
            {
                // tofsc is sent unchanged; setting values are not validated in this layer.
                return takeOutFoodApi.Setecoconfig(tofsc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
