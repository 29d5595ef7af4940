/*
 * Fetches the store list by posting an empty anonymous object to the dish.category.store action
 * through the inherited Get helper. An exception during the call produces null instead of
 * propagating.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System;

namespace Pelvavia.Catering.Api.Store
{
    public class StoreApi : BaseApi
    {
        /// <summary>
        /// 获取档口列表
        /// </summary>
        /// <returns></returns>
        public ApiModel<StoreDisplayClass> GetAllStore(bool isBlock)
        {
            try
            {
                return Get<ApiModel<StoreDisplayClass>>(GetApiUrl(ApiURL, Public.ServerIP), "dish.category.store", new { }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
