using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using System;

namespace CustomizeKeys
{
    /// <summary>
    /// 快捷键: writes the cashier's (Public.LoginNo) shortcut keys on the server. Each call returns
    /// true only for code "0"; msg carries the server's message, or the exception text. Its
    /// callers run it on a worker task, so it shows no wait window (isBlock false).
    /// </summary>
    public static class ShortcutkeyClass
    {
        /// <summary>
        /// 恢复默认快捷键: drops every shortcut the cashier set, so the defaults apply again.
        /// </summary>
        public static bool DeleteUserQuickkeys(out string msg)
        {
            msg = "";
            try
            {
                ApiModel res = new OperateService().GetDeleteUserQuickkeys(new DeleteUserQuickKeysRequest() { epno = Public.LoginNo }, false);
                if (res == null)
                {
                    return false;
                }
                msg = res.msg;
                return res.code == "0";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 设置快捷键: sets the key and modifier of one function (pvno); empty strings clear it.
        /// </summary>
        public static bool SetUserQuickkeys(string pvno, string quickkeys, string keymodifiers, out string msg)
        {
            msg = "";
            try
            {
                ApiModel res = new OperateService().GetSetUserQuickkeys(new SetUserQuickKeysRequest() { epno = Public.LoginNo, pvno = pvno, quickkeys = quickkeys, keymodifiers = keymodifiers }, false);
                if (res == null)
                {
                    return false;
                }
                msg = res.msg;
                return res.code == "0";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
    }
}
