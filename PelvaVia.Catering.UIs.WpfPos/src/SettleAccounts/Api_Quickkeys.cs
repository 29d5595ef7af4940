/*
 * Loads the quick-key buttons for an employee from the operate service. The result is always a
 * list, never null: it is empty when the call throws or the response carries no list. The short
 * overload fills epno from Public.LoginNo and forwards to the full one. msg and code carry the
 * service message and code, or the exception text in msg.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public static partial class Api
    {
        #region 获取快捷按钮
        /// <summary>
        /// 获取快捷按钮
        /// </summary>
        public static List<GetUserQuickKeysReturn> GetUserQuickkeys(GetUserQuickKeysResquest bizContent, out string msg, out string code, bool isBlock = true)
        {
            msg = code = "";
            List<GetUserQuickKeysReturn> quickKeys = new List<GetUserQuickKeysReturn>();
            try
            {
                // The isBlock argument is not used; the service is always called with true.
                var res = operateService.GetUserQuickkeys(bizContent, true);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.list != null)
                    {
                        quickKeys = res.list;
                    }
                }
            }
            catch (Exception err)
            {
                // When the call throws, code stays empty and the list stays empty, so an empty
                // result alone does not show whether the call failed.
                msg = err.Message;
            }
            // Never null; on failure the list is empty.
            return quickKeys;
        }

        /// <summary>
        /// This overload throws msg and code away, so to callers a failure looks the same as a user
        /// with no keys.
        /// </summary>
        public static List<GetUserQuickKeysReturn> GetUserQuickkeys(bool isBlock = true)
        {
            string msg = string.Empty;
            string code = string.Empty;
            return GetUserQuickkeys(new GetUserQuickKeysResquest() { epno = Public.LoginNo }, out msg, out code, isBlock);
        }

        #endregion

    }
}
