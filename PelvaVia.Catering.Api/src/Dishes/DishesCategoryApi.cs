/*
 * Loads the dish categories together with their flavour and cooking-method data from two server
 * methods, getMenuCategory_v2 and getMenuCategory. Both send an empty anonymous object to
 * GetApiUrl(ApiURL, Public.ServerIP) and map the reply to ApiModel<reportcategory>, returning null
 * on any exception.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;

namespace Pelvavia.Catering.Api.Dishes
{
    /// <summary>
    /// 菜品-口味大类
    /// </summary>
    public class DishesCategoryApi:BaseApi
    {
        /// <summary>
        /// 获取菜品分类以及口味做法数据(对接接口：/getMenuCategory_v2)(Websocket缓存)
        /// </summary>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        public ApiModel<reportcategory> getMenuCategory_v2(bool isBlock)
        {
            try
            {
                // Returns the same ApiModel<reportcategory> type as GetMenuCategory, so callers
                // can switch between the two server versions without changing how they read the
                // result.
                return Get<ApiModel<reportcategory>>(GetApiUrl (ApiURL, Public.ServerIP), "getMenuCategory_v2", new { }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取菜品分类以及口味做法数据(对接接口：/getMenuCategory)(Websocket缓存)
        /// </summary>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        public ApiModel<reportcategory> GetMenuCategory(bool isBlock)
        {
            try
            {
                return Get<ApiModel<reportcategory>>(GetApiUrl (ApiURL, Public.ServerIP), "getMenuCategory", new { }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
