/*
 * Declares private delegate signatures on the settle-accounts window for methods that take a dish
 * with its row and column, a list of menu items, or an activity record.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using System.Collections.Generic;
using System.Windows;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region 委托
        //商家管理后台自动接单、开启菜品售罄、重新加载菜品后，刷新菜品
        private delegate void DelegateDishesCtlVoid(DishesClass dishesClaTmp, int prowi, int colnumberi);
        /// <summary>
        /// Takes the same dish, row and column arguments as the delegate above, plus the current
        /// page and an int named c.
        /// </summary>
        private delegate void DelegateDishesCtlVoidVisibleOrCollapsed(DishesClass dishesClaTmp, int prowi, int colnumberi, int currentPage, int c);
        //挂单操作
        private delegate void DelegategdOrderAdd(List<getMenuByTableMenuListItem> getMenuByTableMenuItemList);
        //折扣的委托，类似于菜品的点击事件 
        private delegate void DischountOnCheckedHandler(ActivityInfo ActivityInfosender);
        #endregion 委托
    }
}
