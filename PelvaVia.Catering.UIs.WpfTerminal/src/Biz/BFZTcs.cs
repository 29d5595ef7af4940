/*
 * Answers a table-status request from a terminal. The device number in the header line is checked
 * through Valid, and the raw request is logged under the logged-in user. The status of every table
 * is then fetched and sent back as the header line followed by one fixed-width line per table.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class BFZTcs : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            getSessionbl.SessionblListItem item;
            arr[0].Substring(0, 4).Trim();
            // The device number is characters 5–7 of the header, so arr[0] must be at least 8
            // characters long or Substring throws.
            string deviceno = arr[0].Substring(5, 3).Trim();
            string msg = null;
            if (!base.Valid(deviceno, out item, out msg))
            {
                // A failed check replies with the original header plus the validation message, so
                // the terminal can match the reply to its request.
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }
            if (item == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }
            bool flag = false;
            Common.WriteLog(item.userno, "BFZT", string.Join("\r\n", arr));
            string code = null;
            string statusMsg = null;
            List<tablestatus.tableStatusRequestClass> tables = new tablestatus().get(out statusMsg, out code);
            List<string> collection = new List<string>();
            if (tables.Count<tablestatus.tableStatusRequestClass>() != 0)
            {
                foreach (tablestatus.tableStatusRequestClass table in tables)
                {
                    // Each row is the table number formatted by Common.StringPadRightChar to width
                    // 4 with spaces, a single space, then the numeric status formatted to width 2
                    // with '0'.
                    collection.Add(Common.StringPadRightChar(table.tableno, 4, ' ') + " " + Common.StringPadRightChar(table.tablestatus.ToString(), 2, '0'));
                }
            }
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.AddRange(collection);
            return flag;
        }
    }
}
