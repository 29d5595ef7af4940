/*
 * Wraps print job entries in an ApiModel list. Each entry has a title, table, printer name and id,
 * a time string, a printer type and nested dish lines.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class GetExceptionalPrintersClassModel : ApiModel
    {
        public List<getExceptionalPrintersClass> list { get; set; }
    }

    public class getExceptionalPrintersClass
    {
        public string printtitle { get; set; }
        public string tablename { get; set; }
        public string printname { get; set; }
        public int printerinfoid { get; set; }
        public string time { get; set; }
        /// <summary>
        /// Dish lines of one print job, where count is text rather than a number.
        /// </summary>
        public List<printerdishess> printerDishesdetails { get; set; }
        public string printerType { get; set; }
    }
    public class printerdishess
    {
        public string dishesname { get; set; }
        public string dnname { get; set; }
        public string count { get; set; }
    }
}
