/*
 * Holds counts, a practice id, status values, remark text and a changed name and price as static
 * properties shared by every caller.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public static class dishesEditorFromcls
    {

      public static double count { get; set; }

        public static double czcount { get; set; }

      public static int Practiceid { get; set; }

      public static int dishesstatus { get; set; }

      public static string remark { get; set; }

        /// <summary>
        /// remark and remarkTemp are separate properties, so any copying between them happens
        /// outside this class.
        /// </summary>
        public static string remarkTemp { get; set; }

      public static int statusflag { get; set; }

      public static string DisheschangName { get; set; }

      public static double DisheschangPrice { get; set; }

    }
}
