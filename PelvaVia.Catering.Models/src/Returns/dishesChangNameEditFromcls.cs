/*
 * Shares two status values, a changed name and price, and two counts through static properties,
 * each 0 or null until a caller sets it.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public static class dishesChangNameEditFromcls
    {
      public static int dishesstatus { get; set; }

      public static int statusflag { get; set; }

         public static string DisheschangName { get; set; }

         public static double DisheschangPrice { get; set; }

        public static  double count { get; set; }

        public static double czcount { get; set; }
    }
}
