/*
 * Merges one table into another for a terminal. It validates the device session and checks the
 * "UnionTables" privilege. It then reads the source and target table numbers from arr[1], maps
 * them through Common.GetServerTableNo and posts a merge request under the user's number.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.Collections.Generic;

    public class BT : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            getSessionbl.SessionblListItem item;
            arr[0].Substring(0, 4).Trim();
            string deviceno = arr[0].Substring(5, 3).Trim();
            string msg = null;
            if (!base.Valid(deviceno, out item, out msg))
            {
                // Unlike the privilege failure below, these session failures reply without the
                // header line.
                msgarr.Add(msg);
                return false;
            }
            if (item == null)
            {
                msgarr.Add("未登录");
                return false;
            }
            if (!PelvaVia.Catering.UIs.WpfTerminal.Api.Common.ValidateUserPrivilege("UnionTables", item))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }
            // The source table is characters 0–3 of arr[1] and the target is characters 8–14, so
            // arr[1] needs at least 15 characters.
            string tableno = PelvaVia.Catering.UIs.WpfTerminal.Api.Common.GetServerTableNo(arr[1].Substring(0, 4).Trim());
            string mergeIntoTableNo = PelvaVia.Catering.UIs.WpfTerminal.Api.Common.GetServerTableNo(arr[1].Substring(8, 7).Trim());
            List<string> mergetablenolist = new List<string> {
                tableno
            };
            int isplot = 1;
            string code = null;
            bool merged = new mergeTable().post(new mergeTable.mergeTableBizContent { epno = item.userno, tableno = mergeIntoTableNo, mergetablenolist = mergetablenolist, isplot = isplot }, out msg, out code);
            // The server message is replied whether or not the merge succeeded, and the post
            // result is passed straight back.
            msgarr.Add(msg);
            return merged;
        }
    }
}
