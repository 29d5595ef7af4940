/*
 * Changes the logged-in user's password. arr[1] holds the new password in characters 0–7 and its
 * confirmation in characters 9–16. An empty or mismatched entry fails at once, before the session
 * is checked. The request then needs Valid, a logged-in user and the "ModifyPassword" privilege.
 * The stored password from Common.AllEpUserList is sent as oldPwd through a changePwd post.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.changePwd;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getSessionbl;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class XGMM : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            SessionblListItem userItem = null;
            string spokenno = arr[0].Substring(5, 3).Trim();//话务台号
            // arr[1] must be at least 17 characters long, or Substring throws
            // ArgumentOutOfRangeException.
            string xmm = arr[1].Substring(0, 8).Trim();//新密码
            string qrmm = arr[1].Substring(9, 8).Trim();//确定密码
            
            if (xmm.Length == 0)
            {
                msgarr.Add("新密码不能为空");
            }
            else if (xmm != qrmm)
            {
                msgarr.Add("两次密码不一致");
            }
            // Because the input is checked first, bad input is reported even when nobody is logged
            // in.
            if (msgarr.Count() > 0)
            {
                return false;
            }

            string emessage;
            if (!Valid(spokenno, out userItem, out emessage))
            {
                msgarr.Add(emessage);
                return false;
            }
            if (userItem == null)
            {
                msgarr.Add("未登录");
                return false;
            }

            if (!Common.ValidateUserPrivilege("ModifyPassword", userItem))
            {
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            // The old password comes from the cached employee list, not from user input. When no
            // employee matches, the method returns false with msgarr left empty.
            AllEpUserListItem Epuser = Common.AllEpUserList.FirstOrDefault(o => o.EpNo == userItem.userno);
            if (Epuser == null)
            {
                return false;
            }
            if (Epuser.UserPwd == null)
            {
                msgarr.Add("请重新登录");
                return false;
            }
            changePwdBizContent changePwdContent = new changePwdBizContent()
            {
                epno = userItem.userno,
                oldPwd = Epuser.UserPwd,
                pwd = xmm
            };

            string responsestring;
            // On success msgarr stays empty. On failure it holds only the server's message.
            if (!new changePwd().post(changePwdContent,
                                      out emessage,
                                      out responsestring))
            {
                msgarr.Add(emessage);
            }
            else
            {
                return true;
            }
            return false;
        }

   }
}
