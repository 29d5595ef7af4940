/*
 * Forwards order-changing requests to DishesOperateApi. Each public method passes its request
 * object and isBlock, which defaults to true, to one API call and returns that call's result
 * unchanged. Any exception becomes null, so a null result can mean either a thrown error or an
 * empty reply. No method here reads or alters the request or the reply.
 */
using Pelvavia.Catering.Api.Common;
using Pelvavia.Catering.Api.Dishes;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;

namespace PelvaVia.Catering.Service.Dishes
{
    public class DishesOperateService
    {
        /// <summary>
        /// Created with the service instance and shared by all its methods.
        /// </summary>
        private DishesOperateApi dishesOperateApi = new DishesOperateApi();
        /// <summary>
        /// 【从菜单点餐接口】（增）
        /// </summary>
        /// <param name="poc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public OrderDishesDetailModel GetOrderDishesDetail(placeOrderClass poc, Boolean isBlock = true)
        {
            try
            {
                // Calls OrderDishes and returns its OrderDishesDetailModel as is.
                return dishesOperateApi.OrderDishes(poc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单退菜赠菜转管家婆接口】（改）
        /// </summary>
        /// <param name="ddrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetDiscountDishes(discountDishesRequestsClass ddrc, Boolean isBlock = true)
        {
            try
            {
                // ddrc goes to DiscountDishes as given. Other code in this document treats a reply
                // code of "0" as success, and callers here must make that check themselves.
                return dishesOperateApi.DiscountDishes(ddrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单打开菜品】（增）
        /// </summary>
        /// <param name="odtc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetOpenDishes(OpendishesTypeClass odtc, Boolean isBlock = true)
        {
            try
            {
                // OpenDishes receives odtc unchanged, and its reply is passed back even when its
                // code reports a failure.
                return dishesOperateApi.OpenDishes(odtc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单称重菜品】（增、改）
        /// </summary>
        /// <param name="wdrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetWeighingDishes(weighingDishesRequestsClass wdrc, Boolean isBlock = true)
        {
            try
            {
                // wdrc reaches WeighingDishes exactly as the caller built it; this layer checks
                // none of its fields.
                return dishesOperateApi.WeighingDishes(wdrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单退菜赠菜接口】（增、改）
        /// </summary>
        /// <param name="bdrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetBackDishes(backDishesRequestsClass bdrc, Boolean isBlock = true)
        {
            try
            {
                // BackDishes gets bdrc unchanged; a null result does not say whether the call
                // threw or simply returned nothing.
                return dishesOperateApi.BackDishes(bdrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单催菜接口】（增）
        /// </summary>
        /// <param name="rdrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetHurryDishes(ReminderDishesRequestsClass rdrc, Boolean isBlock = true)
        {
            try
            {
                // isBlock defaults to true here, as in every method of this class, while the
                // CommonService calls default it to false.
                return dishesOperateApi.HurryDishes(rdrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【赠送菜品】（增、改）
        /// </summary>
        /// <param name="grrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetFreeDishes(GiveRemarkRequestsClass grrc, Boolean isBlock = true)
        {
            try
            {
                // Calls FreeDishes with grrc as passed and returns the ApiModel from that call.
                return dishesOperateApi.FreeDishes(grrc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【菜品改价】（改）
        /// </summary>
        /// <param name="cprc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetChangePrice(changePriceRequestsClass cprc, Boolean isBlock = true)
        {
            try
            {
                // ChangePrice receives cprc unchanged; no price bounds are applied at this layer.
                return dishesOperateApi.ChangePrice(cprc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【处理菜品打印属性信息】
        /// </summary>
        /// <param name="dhc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetDishHandle(dishhandleClass dhc, Boolean isBlock = true)
        {
            try
            {
                // dhc goes to DishHandle as given, and the reply comes back without any code
                // check.
                return dishesOperateApi.DishHandle(dhc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【修改菜品沽清信息】
        /// </summary>
        /// <param name="sor"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetSetSellOf(SaleOffRequests sor, Boolean isBlock = true)
        {
            try
            {
                // Calls SetSellOf with sor; a thrown call gives null.
                return dishesOperateApi.SetSellOf(sor, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【水牌上下起立、改动、叫起】
        /// </summary>
        /// <param name="mmodc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetMealmarkOrderdishes(mealmarkorderdishesClass mmodc, Boolean isBlock = true)
        {
            try
            {
                // mmodc goes unchanged to MealmarkOrderdishes, and its ApiModel is returned as is.
                return dishesOperateApi.MealmarkOrderdishes(mmodc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【自助餐水牌编辑】
        /// </summary>
        /// <param name="bmmderc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetBuffetMealmarkdishesEdit(BuffetMealmarkdishesEditRequestClass bmmderc, Boolean isBlock = true)
        {
            try
            {
                // BuffetMealmarkdishesEdit receives bmmderc as given; null covers both an
                // exception and an empty reply.
                return dishesOperateApi.BuffetMealmarkdishesEdit(bmmderc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【取消点菜】（删）
        /// </summary>
        /// <param name="coc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetCancleOrders(cancleOrderClass coc, Boolean isBlock = true)
        {
            try
            {
                // Calls CancleOrders with coc unchanged; check the reply code to learn whether the
                // backend accepted the request.
                return dishesOperateApi.CancleOrders(coc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
