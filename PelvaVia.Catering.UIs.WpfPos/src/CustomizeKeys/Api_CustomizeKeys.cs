using System;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// The shortcut-key calls of the customize-keys window (CKMainWindow, CKSetShortcuts), beside GetUserQuickkeys.
    /// </summary>
    public static partial class Api
    {
        /// <summary>
        /// 恢复默认快捷键: deletes the login user's own keys; msg is the server's message (or the error).
        /// </summary>
        public static bool DeleteUserQuickkeys(out string msg)
        {
            msg = "";
            try
            {
                ApiModel res = operateService.GetDeleteUserQuickkeys(new DeleteUserQuickKeysRequest() { epno = Public.LoginNo }, true);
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
        /// 设置快捷键: sets the key of one function (pvno) for the login user; msg is the server's message (or the error).
        /// </summary>
        public static bool SetUserQuickkeys(string pvno, string quickkeys, out string msg)
        {
            msg = "";
            try
            {
                ApiModel res = operateService.GetSetUserQuickkeys(new SetUserQuickKeysRequest() { epno = Public.LoginNo, pvno = pvno, quickkeys = quickkeys }, true);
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
