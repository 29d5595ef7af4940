/*
 * Moves an open table to another table. It runs the session and ChangeTables privilege checks,
 * reads the old and new local table numbers from arr[1], maps both to server numbers and posts a
 * changeTable request with isplot 1. Only the privilege failure prefixes the reply with arr[0];
 * session failures and the post result return just the message.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class HT : BizClass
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
                msgarr.Add(msg);
                return false;
            }
            if (slogin == null)
            {
                msgarr.Add("未登录");
                return false;
            }
            if (Common.ValidateUserPrivilege("ChangeTables", slogin) == false)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }
            string oldTableNo = arr[1].Substring(0, 4).Trim();
            // arr[1] needs at least 15 characters. Chars 0-3 hold the old table and chars 8-14 the
            // new one.
            string newTableNo = arr[1].Substring(8, 7).Trim();
            int isplot = 1;

            oldTableNo = Common.GetServerTableNo(oldTableNo);
            newTableNo = Common.GetServerTableNo(newTableNo);

            changeTable api = new changeTable();
            changeTable.changeTableBizContent bc = new changeTable.changeTableBizContent();
            bc.epno = slogin.userno;
            bc.tableno = oldTableNo;
            bc.changetableno = newTableNo;
            bc.isplot = isplot;

            string code;
            bool isSuccess = api.post(bc, out msg, out code);

            msgarr.Add(msg);
            return isSuccess;
        }
    }
}
