/*
 * Wraps DishesCategoryApi for menu category queries, forwarding the blocking flag and turning any
 * exception into null.
 */
using Pelvavia.Catering.Api.Common;
using Pelvavia.Catering.Api.Dishes;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;

namespace PelvaVia.Catering.Service.Dishes
{
    public class DishesCategoryService
    {
        private DishesCategoryApi dishesCategoryApi = new DishesCategoryApi();
        /// <summary>
        /// getMenuCategory_v2 and GetMenuCategory call separate API methods but return the same
        /// ApiModel&lt;reportcategory&gt; type; both default isBlock to true, and null means either
        /// an exception or no reply.
        /// </summary>
        public ApiModel<reportcategory> getMenuCategory_v2(Boolean isBlock = true)
        {
            try
            {
                return dishesCategoryApi.getMenuCategory_v2(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【查询从菜单大类小类接口】（查）
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<reportcategory> GetMenuCategory(Boolean isBlock = true)
        {
            try
            {
                return dishesCategoryApi.GetMenuCategory(isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
