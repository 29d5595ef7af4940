/*
 * Clears the plate-order dishes for one workstation. It posts to the same deleteCanPanOrderDishes
 * server method that CanPanApi uses, but builds the request from just the local IP, and returns
 * null on any exception.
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
    /// 菜品-餐盘点菜
    /// </summary>
    public class PlateDishesApi:BaseApi
    {
        /// <summary>
        /// 点菜盘菜清空
        /// </summary>
        /// <param name="computerIp">本机IP</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        public ApiModel DeletePlateOrderDishes(string computerIp,bool isBlock)
        {
            try
            {
                // An anonymous object replaces getCanPanOrderDishesClass. Its only properties are
                // computerIp, taken from the argument, and resKey, always set to an empty string.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "deleteCanPanOrderDishes", new { computerIp= computerIp, resKey = "" }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
