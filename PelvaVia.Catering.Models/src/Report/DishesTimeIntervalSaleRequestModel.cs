/*
 * Query for the dish time-period sales report: date and period bounds as strings, a business type,
 * id lists for ratings and output categories, granularity and handling codes, and the client IP.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report
{
    /// <summary>
    /// 菜品时段销售统计查询条件
    /// </summary>
    public class DishesTimeIntervalSaleRequestModel
    {
        public string starttime { get; set; }
        public string endtime { get; set; }
        public string startperiod { get; set; }
        public string endperiod { get; set; }
        public int businesstype { get; set; }
        public List<int> rcids { get; set; }
        public List<int> storecategoryids { get; set; }
        public int salesstatistics { get; set; }
        public int periodgranularity { get; set; }
        public int handletype { get; set; }
        public string computerip { get; set; }
    }
}
