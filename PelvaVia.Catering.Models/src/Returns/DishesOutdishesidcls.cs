/*
 * Keeps one dish id in a static property, shared process-wide and 0 until set.
 */
namespace PelvaVia.Catering.Models.Returns
{
   public static class DishesOutdishesidcls
    {
       public static int DishesOutdishesid { get; set; }
    }
}
