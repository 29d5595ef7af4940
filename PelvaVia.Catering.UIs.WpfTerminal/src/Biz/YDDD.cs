/*
 * Opens a table for the logged-in operator. The operator number comes from characters 5–7 of
 * arr[0] and the table from characters 2–7 of arr[1]. After Valid, the login check, the "Original"
 * privilege and a non-empty table check, one yd_openTable post is sent. Every exit fills msgarr
 * with arr[0] and then one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getSessionbl;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.openTable;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.yd_openTable;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
       public class YDDD : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            SessionblListItem userItem = null;
            string spokenno = arr[0].Substring(5, 3).Trim();//操作员号

            string emessage;
            if (!Valid(spokenno, out userItem, out emessage))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(emessage);
                return false;
            }
            if (userItem == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            if (!Common.ValidateUserPrivilege("Original", userItem))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            // arr[1] must be at least 8 characters long for this Substring, or it throws
            // ArgumentOutOfRangeException.
            string tableno = arr[1].Substring(2, 6).Trim();//桌台号
            string userNo = userItem.userno;
            if (string.IsNullOrEmpty(tableno.Trim()))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("请输入桌台号");
                return false;
            }

            int tables = 1;
            int member = 1;
            // A table whose local_tableno matches replaces tableno with its tableno and supplies
            // tables from isnoopentable. When no table matches, the typed number is sent with
            // tables left at 1.
            var tableitem = Common.GetAllTables().Where(o => o.local_tableno == tableno).FirstOrDefault();
            if (tableitem != null)
            {
                tables = tableitem.isnoopentable;
                tableno = tableitem.tableno;
            }
            string responsestring;
            // The guest count is always sent as 1. The logged-in user is sent as both epno and
            // userepno.
            bool result = new yd_openTable().post(new yd_openTable.yd_openTableBizContent()
            {
                epno = userItem.userno,
                tableno = tableno,
                tables = tables,
                member = member,
                userepno = userNo,
                message = "",
                usingtype = 1,
                devicetype = 3
            }, out emessage, out responsestring);
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(emessage);
            return result;
        }
    }
}
