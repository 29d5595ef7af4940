/*
 * Wraps a single integer, Tpageid, in an otherwise empty class with no logic.
 */
namespace PelvaVia.Catering.Models
{
   public class TablepageClass
    {
        //TablePage的id值
        public int Tpageid { get; set; }
    }
}
