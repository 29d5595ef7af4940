/*
 * Plain category shape for practices: choice flags, a selection count, an order value and a color
 * string, all stored as given with no defaults beyond 0 and null.
 */
namespace PelvaVia.Catering.Models
{
    public class practiceCategoryClass
    {
        public int groupid { get; set; }

        public string practicetypename { get; set; }

        public int choiceflag { get; set; }

        public int choicetype { get; set; }

        public string backcolor { get; set; }

        public int categoryorder { get; set; }

        public int selectcount { get; set; }

    }
}
