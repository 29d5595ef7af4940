using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.DishesModel
{
    /// <summary>
    /// 修改桌台餐位选菜请求参数Model
    /// </summary>
    public class SaleOffDishesByDishesDetail
    {
        /// <summary>
        /// 沽清菜品的信息
        /// </summary>
        public List<getSaleOffInfos> newlist { get; set; }
    }
}
