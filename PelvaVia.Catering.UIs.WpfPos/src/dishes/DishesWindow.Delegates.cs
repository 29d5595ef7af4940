/*
 * Declares delegate types nested in the dishes window: six private and one public, all returning
 * nothing, their signatures ranging from no parameters to dish lists, grid sizes, paging and
 * category ids.
 */
using PelvaVia.Catering.Models;
using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Plugger;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    public partial class DishesWindow : Window, IPluginHost
    {
        #region 委托
        private delegate void DelegateDishesCtlVoid(DishesClass dishesClaTmp, int prowi, int colnumberi);

        private delegate void DelegateDishesWindowI();

        private delegate void DelegateDishesWindowI1();

        private delegate void InitDishesCategoryHandler();

        /// <summary>
        /// oneLevelCategoryId defaults to 0, so an invocation through this type may leave it out.
        /// </summary>
        private delegate void LoadGridDishesHandler(List<Dishes> JsonModellist, int colnumber, int number, int currentPage, int twoLevelCategoryId, int classType, int oneLevelCategoryId = 0);

        private delegate void LoadgdAlreadyOrdersInitHandler();

        /// <summary>
        /// Only this type is public, so code outside the window can name it.
        /// </summary>
        public delegate void delegatePlaceOrderClick();
        #endregion
    }
}
