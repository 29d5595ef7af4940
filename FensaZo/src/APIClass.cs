/*
 * Asks the server for the dish list by calling the inherited Get helper with the endpoint name
 * "getDishesForGanYingCP", an empty body object and the post verb. Any exception from that call
 * becomes a null result instead of reaching the caller.
 */
using System;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;

namespace FensaZo
{
    public class APIClass : BaseApi
    {
        /// <summary>
        /// 获取菜品接口
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetDishesForGanYingCPModel GetDishesForGanYingCPService(bool isBlock)
        {
            try
            {
                // The request URL is built from ApiURL and Public.ServerIP, and isBlock is handed
                // to Get unchanged.
                return this.Get<GetDishesForGanYingCPModel>(GetApiUrl(ApiURL, Public.ServerIP), "getDishesForGanYingCP", new
                {
                }, "post", isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
