/*
 * Lists and cancels ordered dishes by passing a getCanPanOrderDishesClass request to one CanPanApi
 * instance. It returns null whenever the API call throws.
 */
using Pelvavia.Catering.Api.CanPan;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Service.CanPan
{
    public class CanPanService
    {
        CanPanApi canPanApi = new CanPanApi();

        /// <summary>
        /// 查询已点菜品列表
        /// </summary>
        /// <param name="gccodc">请求实体参数</param>
        /// <param name="isBlock">是否同步异步</param>
        /// <returns>已点菜品列表对象</returns>
        public GetCanPanOrderListReturnsClassModel GetCanPanOrderDishes(getCanPanOrderDishesClass gccodc, bool isBlock = false)
        {
            try
            {
                // isBlock defaults to false in both methods here, so omitting it passes false to
                // the API.
                return canPanApi.CanPanOrderDishes(gccodc, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 撤销已点菜
        /// </summary>
        /// <param name="gccodc">请求实体参数</param>
        /// <param name="isBlock">是否同步异步</param>
        /// <returns>撤销结果</returns>
        public ApiModel DeleteCanPanOrderDishes(getCanPanOrderDishesClass gccodc, bool isBlock = false)
        {
            try
            {
                // Reuses the listing request type, so a request built for listing can be passed
                // here unchanged. A null result only means the call threw.
                return canPanApi.DeleteCanPanOrderDishes(gccodc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
