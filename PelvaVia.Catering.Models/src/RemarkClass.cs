/*
 * Plain carrier for a remark selection. count is a double, so a fractional quantity such as 0.5
 * fits, and billdetailedid is text rather than a number.
 */
namespace PelvaVia.Catering.Models
{
    public class RemarkClass
    {
        public string remarkname { get; set; }
        public int remarkid { get; set; }
        public double count { get; set; }
        public int GuQingFlag { get; set; }
        /// <summary>
        /// 菜品做法bg---点菜明细表的主键（dishesno/remark/orderno/istempordishes 替换 billdetailedid/remarkid/btid）
        /// </summary>
        public string billdetailedid { get; set; }
    }
}
