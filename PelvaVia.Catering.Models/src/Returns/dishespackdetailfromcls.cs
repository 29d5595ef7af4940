/*
 * Holds one static status flag, shared process-wide and 0 until set.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public static class dishespackdetailfromcls
    {
        public static int statusflag { get; set; }
    }
}
