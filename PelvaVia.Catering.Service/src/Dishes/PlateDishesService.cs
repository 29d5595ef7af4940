using Pelvavia.Catering.Api.Common;
using Pelvavia.Catering.Api.Dishes;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;

namespace PelvaVia.Catering.Service.Dishes
{
    /// <summary>
    /// Wrapper for deleting counted dishes.
    /// </summary>
    public class PlateDishesService
    {
        private PlateDishesApi plateDishesApi = new PlateDishesApi();

        /// <summary>
        /// 【手工删除盘点菜品】
        /// </summary>
        /// <param name="computerIp"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public int DeletePlateOrderDishes(string computerIp, Boolean isBlock = true)
        {
            try
            {
                // The backend result is discarded. The method returns 1 when no exception occurs
                // and -1 otherwise, whatever the backend answered.
                plateDishesApi.DeletePlateOrderDishes(computerIp, isBlock);
                return 1;
            }
            catch
            {
                return -1;
            }
        }
    }
}
