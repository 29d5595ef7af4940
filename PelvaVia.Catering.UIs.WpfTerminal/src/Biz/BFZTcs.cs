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
            string deviceno = arr[0].Substring(5, 3).Trim();
            string str3 = null;
            if (!base.Valid(deviceno, out item, out str3))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(str3);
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
            string str4 = null;
            string str5 = null;
            List<tablestatus.tableStatusRequestClass> list2 = new tablestatus().get(out str5, out str4);
            List<string> collection = new List<string>();
            if (list2.Count<tablestatus.tableStatusRequestClass>() != 0)
            {
                foreach (tablestatus.tableStatusRequestClass class2 in list2)
                {
                    collection.Add(Common.StringPadRightChar(class2.tableno, 4, ' ') + " " + Common.StringPadRightChar(class2.tablestatus.ToString(), 2, '0'));
                }
            }
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.AddRange(collection);
            return flag;
        }
    }
}
