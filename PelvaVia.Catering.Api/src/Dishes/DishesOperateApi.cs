/*
 * Carries out the dish actions taken during service. These cover ordering, discounts, open-price
 * and weighed dishes, returns, rush requests, free dishes, price changes, holding, sell-out
 * marking, warm-to-normal order handling and order cancellation. Each method posts its request
 * object to one server method at GetApiUrl(ApiURL, Public.ServerIP). OrderDishes maps the reply to
 * OrderDishesDetailModel and every other method to the plain ApiModel. Every method catches all
 * exceptions and returns null, so callers must treat null as a failed action.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.Dishes
{
    /// <summary>
    /// 菜品-菜品相关操作
    /// </summary>
    public class DishesOperateApi:BaseApi
    {
        /// <summary>
        /// 点菜(对接接口：/orderDishes/{MSG})
        /// </summary>
        /// <param name="poc">点菜请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>点菜返回类</returns>
        public OrderDishesDetailModel OrderDishes(placeOrderClass poc, bool isBlock)
        {
            try
            {
                // The only method here with a detailed result type. The other actions return only
                // a plain ApiModel.
                return Get<OrderDishesDetailModel>(GetApiUrl (ApiURL, Public.ServerIP), "orderDishes", poc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 菜品打折(对接接口：/discountDishes/)
        /// </summary>
        /// <param name="ddrc">菜品折扣请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>菜品打折返回类</returns>
        public ApiModel DiscountDishes(discountDishesRequestsClass ddrc, bool isBlock)
        {
            try
            {
                // Posts the discount request to discountDishes and returns the plain ApiModel, or
                // null on any exception.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "discountDishes", ddrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 开窗菜(对接接口：/openDishes/)
        /// </summary>
        /// <param name="odtc">菜品-开窗类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>开窗菜返回类</returns>
        public ApiModel OpenDishes(OpendishesTypeClass odtc,bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "openDishes", odtc,"post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 称重菜品(对接接口：/weighingDishes)
        /// </summary>
        /// <param name="wdrc">称重菜品请求类</param>
        public ApiModel WeighingDishes(weighingDishesRequestsClass wdrc, bool isBlock)
        {
            try
            {
                // Weighed dishes go to their own server method, weighingDishes, rather than
                // through orderDishes.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "weighingDishes", wdrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        } 

        /// <summary>
        /// 退菜(对接接口：/backDishes/)
        /// </summary>
        /// <param name="bdrc">退菜请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>退菜返回类</returns>
        public ApiModel BackDishes(backDishesRequestsClass bdrc,bool isBlock)
        {
            try
            {
                // Posts the return request to backDishes, and any exception comes back as null,
                // the same as every other action here.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "backDishes", bdrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 催菜(对接接口：/hurryDishes/)
        /// </summary>
        /// <param name="rdrc">催菜请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>催菜返回类</returns>
        public ApiModel HurryDishes(ReminderDishesRequestsClass rdrc,bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "hurryDishes", rdrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 赠菜(对接接口：/freeDishes)
        /// </summary>
        /// <param name="grrc">菜品-加送赠菜请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>赠菜返回类</returns>
        public ApiModel FreeDishes(GiveRemarkRequestsClass grrc,bool isBlock)
        {
            try
            {
                // Sends the free-dish request to freeDishes. The request type
                // GiveRemarkRequestsClass is passed through as is.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "freeDishes", grrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 改价(对接接口：/changePrice/{MSG})
        /// </summary>
        /// <param name="cprc">改价请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>改价返回类</returns>
        public ApiModel ChangePrice(changePriceRequestsClass cprc,bool isBlock)
        {
            try
            {
                // Posts the price-change request to changePrice and returns the plain ApiModel, or
                // null on failure.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "changePrice", cprc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 菜品暂缓（制作）(对接接口：dish.handle/)
        /// </summary>
        /// <param name="dhc">菜品暂缓请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>菜品暂缓返回类</returns>
        public ApiModel DishHandle(dishhandleClass dhc,bool isBlock)
        {
            try
            {
                // The server method name has a dot, "dish.handle", unlike the camel-case names
                // most other calls use.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "dish.handle", dhc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 沽清菜
        /// </summary>
        public ApiModel SetSellOf(SaleOffRequests sor, bool isBlock)
        {
            try
            {
                // Posts the sell-out request to setSellOf, spelled as shown. The string must match
                // the server exactly.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "setSellOf", sor, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 暖转普正式点菜接口
        /// </summary>
        public ApiModel MealmarkOrderdishes(mealmarkorderdishesClass mmodc,bool isBlock)
        {
            try
            {
                // MealmarkOrderdishes and BuffetMealmarkdishesEdit both belong to the
                // warm-to-normal switch. They post to mealmark.orderdishes and
                // buffet.mealmarkdishes.edit.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "mealmark.orderdishes", mmodc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 自助餐暖转普时状态编辑
        /// </summary>
        public ApiModel BuffetMealmarkdishesEdit(BuffetMealmarkdishesEditRequestClass bmmderc, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "buffet.mealmarkdishes.edit", bmmderc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 撤单(对接接口：/cancleOrders/)
        /// </summary>
        /// <param name="coc">撤单请求类</param>
        /// <param name="isBlock">异步、同步</param>
        /// <returns>撤单返回类</returns>
        public ApiModel CancleOrders(cancleOrderClass coc, bool isBlock)
        {
            try
            {
                // Posts to cancleOrders, spelled as shown. The C# method name uses the same
                // spelling.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "cancleOrders", coc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
