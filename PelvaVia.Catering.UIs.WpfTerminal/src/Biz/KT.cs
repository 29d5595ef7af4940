/*
 * Opens a table after the session and Original privilege checks. It reads the table number, guest
 * count and an optional staff number from fixed columns of arr[1], resolves the table against
 * Common.GetAllTables and posts an openTable request. The reply holds only the server message, and
 * the result is the post's success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class KT : BizClass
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
            if (Common.ValidateUserPrivilege("Original", slogin) == false)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }
            string TH = arr[1].Substring(0, 4).Trim();
            string tableno = TH;
            // arr[1] needs at least 13 characters. Chars 0-3 hold the table, chars 5-6 the guest
            // count and chars 8-12 the staff number.
            string bjrs = arr[1].Substring(5, 2).Trim();
            string userepno = arr[1].Substring(8, 5).Trim();
            if (string.IsNullOrEmpty(TH.Trim()))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("请输入桌台号");
                return false;
            }
            if (userepno.Length == 0)
            {
                userepno = slogin.userno;
            }
            int tables = 1;
            int member;
            // A blank or non-numeric count leaves member at 0, because TryParse sets its out value
            // to 0 on failure.
            int.TryParse(bjrs, out member);
            getTableByBlid.TableByBlidListItem temptable2;
            // Tables are matched on local_tableno. On a match, the server tableno and its
            // isnoopentable value replace the defaults; otherwise the typed table number and
            // tables = 1 are sent.
            temptable2 = Common.GetAllTables().Where(o => o.local_tableno == TH).FirstOrDefault();

            if (temptable2 != null)
            {
                tables = temptable2.isnoopentable;
                tableno = temptable2.tableno;
            }

            openTable api = new openTable();
            openTable.openTableBizContent
                bc = new openTable.openTableBizContent();
            bc.epno = slogin.userno;
            bc.tableno = tableno;
            bc.tables = tables;
            bc.member = member;
            bc.userepno = userepno;
            bc.message = "";
            bc.usingtype = 1;
            bc.devicetype = 3; //终端
            string code;
            bool isSuccess = api.post(bc, out msg, out code);

            msgarr.Add(msg);
            return isSuccess;
        }
    }
}
