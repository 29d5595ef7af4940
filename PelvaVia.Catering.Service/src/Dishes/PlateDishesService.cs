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
                // Returns 1 only when the backend answers code "0"; an error answer, no answer or
                // an exception gives -1.
                ApiModel result = plateDishesApi.DeletePlateOrderDishes(computerIp, isBlock);
                return result != null && result.code == "0" ? 1 : -1;
            }
            catch
            {
                return -1;
            }
        }
    }
}
