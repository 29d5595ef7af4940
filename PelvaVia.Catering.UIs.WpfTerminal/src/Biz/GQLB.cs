/*
 * Answers a sold-out query once the session check passes. It fetches the sold-out dishes through
 * getSellOffDishes and replies with arr[0], then a heading line and one line per dish name, or a
 * single no-dishes line when the list is empty. It returns true whenever the session check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class GQLB : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            getSessionbl.SessionblListItem slogin = null;
            string orderno = arr[0].Substring(0, 4).Trim();
            string sessionno = arr[0].Substring(5, 3).Trim();
            string msg = "";
            if (Valid(sessionno, out slogin, out msg) == false)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }
            if (slogin == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            string errmsg = "";
            string code = "";
            List<getSellOffDishes.getSellOffDishesListItem> soldOutDishes = new getSellOffDishes().get(out errmsg, out code);
            List<string> messages = new List<string>();
            // For example, a list of two dishes gives three lines after arr[0]: the heading and
            // both names.
            if (soldOutDishes.Count() == 0)
            {
                messages.Add("无沽清菜品");
            }
            else
            {
                messages.Add("当前已沽清菜品:");
                foreach (var d in soldOutDishes)
                {
                    messages.Add(d.dishesname);
                }
            }

            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.AddRange(messages);
            return true;
        }
    }
}
