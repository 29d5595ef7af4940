/*
 * Shares a display flag and a unit-name list statically; the list is null until a caller assigns
 * one.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
   public static class DishesTypeQiCai
    {
       /// <summary>
       /// 套餐切菜显示FLAG
       /// </summary>
       public static int TypeFlag { get; set; }
       /// <summary>
       /// 套餐切菜单位集合
       /// </summary>
       public static List<string> list { get; set; }
    }
}
