/*
 * Merge-table response extending ApiModel with a list of menu items covering every dish under the
 * table.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
namespace PelvaVia.Catering.Models.Table
{
    public class MergeTableModel:ApiModel
    {
        /// <summary>
        /// 同桌台下所有菜
        /// </summary>
        public List<getMenuByTableMenuListItem> resultAlready { get; set; }
    }
}
