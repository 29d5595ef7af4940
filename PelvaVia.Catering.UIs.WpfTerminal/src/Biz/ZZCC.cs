/*
 * Sends a reminder request for one table. The table number comes from the first seven characters
 * of arr[1] and is mapped through Common.GetServerTableNo. After the session and the Reminder
 * privilege are checked, hurryOpenDishes is posted with type 3 and no dish list. msgarr returns
 * arr[0] and the resulting message.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    //座次催菜用于催下单后未上菜
    public class ZZCC : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();

            Api.getSessionbl.SessionblListItem sessionblListItem = null;

            string terminalType = arr[0].Substring(0, 4).Trim();
            string terminalNo = arr[0].Substring(5, 3).Trim();//终端号  固定

            // This runs before validation, so arr[1] must have at least seven characters even when
            // the terminal is not logged in, or Substring throws.
            string tableno = Api.Common.GetServerTableNo(arr[1].Substring(0, 7).TrimEnd());

            string msg;
            if (!Valid(terminalNo, out sessionblListItem, out msg))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }
            if (sessionblListItem == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            //检查权限
            if (!Api.Common.ValidateUserPrivilege("Reminder", sessionblListItem))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Api.Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            bool bResult = false;
            // A blank table number skips the server call and returns false with a prompt to enter
            // a table number.
            if (tableno.Trim().Length > 0)
            {
                string code;
                bResult = new Api.hurryOpenDishes().Post(
                     new Api.hurryOpenDishes.hurryOpenDishesBizContent()
                     {
                         epNo = sessionblListItem.userno,
                         list = null,
                         tableNo = tableno,
                         type = 3
                     }
                    , out msg
                    , out code);
            }
            else
            {
                msg = "请输入台号。";
            }

            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(msg);
            return bResult;
        }
    }
}
