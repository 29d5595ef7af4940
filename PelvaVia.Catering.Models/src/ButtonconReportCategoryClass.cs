/*
 * Pairs a report category name with its integer id, nothing more.
 */
namespace PelvaVia.Catering.Models
{
    public class ButtonconReportCategoryClass
    {

        public string reportCategoryname { get; set; }

        public int reportCategoryId { get; set; }
    }
}
