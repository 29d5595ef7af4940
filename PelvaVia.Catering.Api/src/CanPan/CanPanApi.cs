/*
 * Handles plate-based ordering. One call reads the dishes picked up for a plate order and another
 * clears them. Both methods post the same getCanPanOrderDishesClass request to different server
 * methods at GetApiUrl(ApiURL, Public.ServerIP). Any exception comes back as null.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.CanPan
{
    /// <summary>
    /// 餐盘点菜
    /// </summary>
    public class CanPanApi:BaseApi
    {
        /// <summary>
        /// 餐盘点菜(对接接口：/getCanPanOrderDishes/)
        /// </summary>
        /// <param name="gccodc">盘菜请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>盘菜检索返回类</returns>
        public GetCanPanOrderListReturnsClassModel CanPanOrderDishes(getCanPanOrderDishesClass gccodc,bool isBlock)
        {
            try
            {
                // The reply maps to GetCanPanOrderListReturnsClassModel rather than the plain
                // ApiModel that the clearing call uses.
                return Get<GetCanPanOrderListReturnsClassModel>(GetApiUrl (ApiURL, Public.ServerIP), "getCanPanOrderDishes",gccodc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 餐盘点菜清除（对接接口：/deleteCanPanOrderDishes/）
        /// </summary>
        /// <param name="gccodc">点菜清除请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        /// <returns>点菜清除返回类</returns>
        public ApiModel DeleteCanPanOrderDishes(getCanPanOrderDishesClass gccodc,bool isBlock)
        {
            try
            {
                // Uses the same request type as CanPanOrderDishes, so the object used to read a
                // plate order can be passed back here to clear it.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "deleteCanPanOrderDishes", gccodc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
