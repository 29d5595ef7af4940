/*
 * Plain data classes for report binding: billReportBind holds one bill row as strings and doubles,
 * and yyrbBind holds five string columns. Neither class has logic, and values are only set and
 * read through their auto-properties.
 */
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// 报表账单
    /// </summary>
    public class billReportBind
    {
        public string billno { get; set; }
        public string tableno { get; set; } 
        public double price { get; set; }
        public double noconsume { get; set; }
        public double consumeamount { get; set; }
        public double consume { get; set; }
        public double excellent { get; set; }
        public string payment { get; set; }
        public string invoiceflag { get; set; }
        public double totalcollection { get; set; } 
    }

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
