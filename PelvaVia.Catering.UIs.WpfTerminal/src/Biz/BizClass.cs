/*
 * Base for the terminal request handlers. It looks up the session for a device and accepts the
 * first one returned only if it carries a user number.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.Collections.Generic;

    public class BizClass
    {
        public bool Valid(string deviceno, out getSessionbl.SessionblListItem item, out string msg)
        {
            item = null;
            string code;
            List<getSessionbl.SessionblListItem> sessions = new getSessionbl().get(new getSessionbl.getSessionblBizContent { deviceno = deviceno }, out msg, out code);
            // An empty session list and a null first entry both get the same "logged in on another
            // device" message.
            if (sessions.Count <= 0)
            {
                msg = "该工号已在其他设备登录，请重新登录";
            }
            else
            {
                item = sessions[0];
                if (item == null)
                {
                    msg = "该工号已在其他设备登录，请重新登录";
                }
                else
                {
                    // The server's success text is cleared, so callers that relay msg show nothing
                    // on success.
                    if (msg.IndexOf("操作成功") > -1)
                    {
                        msg = string.Empty;
                    }
                    return ((item != null) && !string.IsNullOrEmpty(item.userno));
                }
            }
            return false;
        }
    }
}
