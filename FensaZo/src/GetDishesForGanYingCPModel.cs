/*
 * Response model for the dish request: the inherited ApiModel fields plus the returned dishes in
 * list.
 */
using System.Collections.Generic;

using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;

namespace FensaZo
{
    public class GetDishesForGanYingCPModel : ApiModel
    {
        /// <summary>
        /// 获取的明细信息
        /// </summary>
        public List<Dishes> list { get; set; }
    }
}
