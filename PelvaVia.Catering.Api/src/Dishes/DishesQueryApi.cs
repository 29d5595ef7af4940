/*
 * Reads dish information from the server: the dishes already ordered at a table, a single table's
 * order, sold-out dishes (with and without their flavour options), set-meal details and
 * temporary-dish prices. Each method posts a request object to one server method at
 * GetApiUrl(ApiURL, Public.ServerIP) and lets Get map the reply. Every exception is caught and
 * returned as null.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.Dishes
{
    /// <summary>
    /// 菜品-查询
    /// </summary>
    public class DishesQueryApi:BaseApi
    {

        /// <summary>
        /// 实现都菜界面(对接接口：/getMenuByTable_v2)
        /// </summary>
        /// <param name="requestModel">菜品-菜单请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>菜品-菜单检索返回类</returns>
        public ApiModel<getMenuByTableModel> GetAlreadyDishes(AlreadyOrderRequestClass requestModel, bool isBlock)
        {
            try
            {
                // This is the only call here that passes arguments beyond the usual five: the
                // encoding name "utf-8" and two boolean flags, which are handed to Get.
                return Get<ApiModel<getMenuByTableModel>>(GetApiUrl (ApiURL, Public.ServerIP), "getMenuByTable_v2", requestModel, "post", isBlock, "utf-8", false, true);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 沽清菜检索
        /// </summary>
        public T GetSaleOffDishes<T>(SaleOffInfoReq requestModel, bool isBlock) where T : ApiModel, new()
        {
            try
            {
                // The caller picks the result type. The constraint to ApiModel keeps T a reference
                // type, so returning null from the catch compiles.
                return Get<T>(GetApiUrl (ApiURL, Public.ServerIP), "getSellOffDishes", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询单台（对接接口：/shareTable_v2/{MSG}）
        /// </summary>
        /// <param name="requestModel">菜品-菜单请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>菜品-查询单台结果类</returns>
        public OrderDishesModel GetOrderDishes(DishesMenuRequestsClass requestModel, bool isBlock)
        {
            try
            {
                // Posts to shareTable_v2 and maps the reply straight to OrderDishesModel rather
                // than to an ApiModel<T> wrapper.
                return Get<OrderDishesModel>(GetApiUrl (ApiURL, Public.ServerIP), "shareTable_v2", requestModel, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 沽清菜检索（联带口味做法）
        /// </summary>
        public ApiModel<getSaleOffInfos> GetSaleOffDishesByOrpractice(SaleOffInfoReq requestModel, bool isBlock)
        {
            try
            {
                // Takes the same SaleOffInfoReq as GetSaleOffDishes but posts to
                // getSellOffDishesOrpractice, and returns a fixed ApiModel<getSaleOffInfos>
                // instead of a caller-chosen type.
                return Get<ApiModel<getSaleOffInfos>>(GetApiUrl (ApiURL, Public.ServerIP), "getSellOffDishesOrpractice", requestModel, "post", isBlock);                
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取套餐与菜品详情
        /// </summary>
        public ApiModel<getDishesPackReturnsClass> GetPackageDetail(dishesPackRequestsClass requestModel,bool isBlock)
        {
            try
            {
                // Calls the _v2 server method getPackageDetail_v2. The C# name does not carry the
                // version suffix.
                return Get<ApiModel<getDishesPackReturnsClass>>(GetApiUrl (ApiURL, Public.ServerIP), "getPackageDetail_v2", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        #region 临时菜

        /// <summary>
        /// Posts the temporary-dish request to tmpDishesPrice and maps the reply to
        /// getTmpDishesPriceReturnsModel. It returns null on any exception.
        /// </summary>
        public getTmpDishesPriceReturnsModel TmpDishesPrice(tmpDishesPriceRequestsClass tdprc, bool isBlock)
        {
            try
            {
                return Get<getTmpDishesPriceReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "tmpDishesPrice", tdprc, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
