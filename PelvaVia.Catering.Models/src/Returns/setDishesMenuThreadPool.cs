/*
 * Holds two integer values and one string as static properties shared by every thread; they start
 * at 0 and null until set.
 */
namespace PelvaVia.Catering.Models.Returns
{
   public static class setDishesMenuThreadPool
    {

        /// <summary>
        ///  获取线程数
        /// </summary>
        public static int setDishesMenu_ThreadPool { get; set; }

        /// <summary>
        ///  获取线程数
        /// </summary>
        public static int settmpDishesPrice_ThreadPool { get; set; }
        ///日志
        public static string getDishesMenuBody { get; set; }
    }
}
