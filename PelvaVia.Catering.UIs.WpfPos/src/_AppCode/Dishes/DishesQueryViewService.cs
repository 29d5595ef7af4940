/*
 * Fetches the ordered dishes for one table from the dish query service and publishes the result
 * through shared static holders. The table list and dish list go into setRequestsClass, and the
 * first entry's menu id goes into getmenuid.getMenuid. Callers get the table list back, or null on
 * any failure, so they should check for null before reading that shared state.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos._AppCode.Dishes
{
    public class DishesQueryViewService
    {
        /// <summary>获取菜品</summary>
        public List<PelvaVia.Catering.Models.Dishess> GetDishes(string tableno)
        {
            try
            {
                DishesMenuRequestsClass getOrderDishesParame = new DishesMenuRequestsClass();
                getOrderDishesParame.tableno = tableno;
                getOrderDishesParame.computerip = Public.LocalIpV4HostIP;
                OrderDishesModel orderDishesRetObj = new DishesQueryService().GetOrderDishes(getOrderDishesParame, true);
                // A null reply or any code other than "0" returns before getMenuid is touched, so
                // it keeps its earlier value.
                if ((orderDishesRetObj == null || orderDishesRetObj.code != "0"))
                {
                    return null;
                }

                // Reset to -1 here so that an empty list leaves no stale menu id behind.
                PelvaVia.Catering.Models.Returns.getmenuid.getMenuid = -1;
                if (orderDishesRetObj.list == null || orderDishesRetObj.list.Count == 0)
                {
                    return null;
                }

                // Both lists are stored before the menu id is read; the id comes from element 0,
                // which the empty check above guarantees exists.
                setRequestsClass.tableInfoList = orderDishesRetObj.list;
                setRequestsClass.dihsesListKd = orderDishesRetObj.dishesList;
                PelvaVia.Catering.Models.Returns.getmenuid.getMenuid = setRequestsClass.tableInfoList[0].menuid;
                return setRequestsClass.tableInfoList;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the service call, is logged with a
                // localized prefix and turned into a null result.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("DishesQueryViewService：GetDishes出错",
                    System.Windows.Application.Current.TryFindResource("str_Gettheabnormaltableinformation").ToString() + ex.Message + ex.StackTrace);
                return null;
            }
        }
    }
}
