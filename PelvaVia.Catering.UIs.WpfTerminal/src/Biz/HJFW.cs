/*
 * Replies to a call-waiter request with arr[0] and a fixed prompt to call a nearby waiter. It
 * performs no session check and always returns true.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class HJFW : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            string orderno = arr[0].Substring(0, 4).Trim();
            string sessionno = arr[0].Substring(5, 3).Trim();
            // arr[1] needs at least 4 characters here. The looked-up server table number only
            // decides which branch sets the message.
            string tableno = Common.GetServerTableNo(arr[1].Substring(0, 4).TrimEnd());

            string msgbox = "";
            if (tableno != "")
            {
                msgbox = "请呼叫附近服务员。";
            }
            else
            {
                msgbox = "请呼叫附近服务员。";
            }
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(msgbox);
            return true;
        }
    }
}
