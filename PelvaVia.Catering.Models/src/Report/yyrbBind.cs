/*
 * One row of the daily business report, made of five string cells, value1 through value5.
 */
namespace PelvaVia.Catering.Models.Report
{
    /// <summary>
    /// 营业日报
    /// </summary>
    public class yyrbBind
    {
        public string value1 { get; set; }
        public string value2 { get; set; }
        public string value3 { get; set; }
        public string value4 { get; set; }
        public string value5 { get; set; }

    }
}
