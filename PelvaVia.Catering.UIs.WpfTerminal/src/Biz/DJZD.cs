/*
 * Handles a checkout request from the ordering terminal. It checks the session named in the
 * request header and always returns false. The reply is arr[0] followed by either the validation
 * message, a not-logged-in notice, or a prompt to settle at a POS terminal.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    /// <summary>
    /// 点菜完结账
    /// </summary>
    public class DJZD : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            getSessionbl.SessionblListItem slogin = null;
            string orderno = arr[0].Substring(0, 4).Trim();
            // arr[0] needs at least 8 characters, or Substring throws. Chars 0-3 are the order
            // number and chars 5-7 the session number, so "0012 034" yields "0012" and "034".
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

            bool returnValue = false;

            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add("请用POS终端结账");
            return returnValue;
        }
    }
}
