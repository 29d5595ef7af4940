using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Reply wrapper listing dishes for a report.
    /// </summary>
    public class DishesForReportModel : ApiModel
    {
        public List<DishesForReport> list { get; set; }
    }
    /// <summary>
    /// Dish row used in reports. A status of 2 marks a sold-out dish.
    /// </summary>
    public class DishesForReport
    {
        /// <summary>
        /// 菜品id
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品英文名称
        /// </summary>
        public string dishesnamee { get; set; }
        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonic { get; set; }
        /// <summary>
        /// 估清  2
        /// </summary>
        public int status { get; set; }

    }
}
