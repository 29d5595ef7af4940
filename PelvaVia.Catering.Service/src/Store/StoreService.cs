/*
 * Fetches the store list through one StoreApi instance, returning its typed result as is, or null
 * if the call throws.
 */
using Pelvavia.Catering.Api.Store;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Service.Store
{
    public class StoreService
    {
        private StoreApi storeApi = new StoreApi();
        public ApiModel<StoreDisplayClass> GetAllStore(bool isBlock = true)
        {
            try
            {
                return storeApi.GetAllStore(isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
