/*
 * One row of the dish time-period sales page: the period, its order and dish counts, the sales
 * amount, the average, and a bold flag.
 */
using System.Windows;

namespace PelvaVia.Catering.Models.Report
{
    /// <summary>
    /// 菜品时段销售统计页面数据源
    /// </summary>
    public class DishesTimeIntervalSaleModel
    {
        public string saleperiod { get; set; }
        public double saleordercount { get; set; }
        public double saledishescount { get; set; }
        public double saleprice { get; set; }
        public double saleorderavg { get; set; }
        //是否加粗字体，有小计的行
        public int isBold { get; set; }

    }
}
