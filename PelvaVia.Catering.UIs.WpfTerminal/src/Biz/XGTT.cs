/*
 * Updates a table's guest count and waiter for the logged-in user. The terminal number comes from
 * characters 5–7 of arr[0] and the table data from arr[1]. After Valid and the login check, the
 * fields are parsed and sent in one updateTableBill post. msgarr then receives the post's message.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getSessionbl;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.updateTableBill;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class XGTT : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            SessionblListItem userItem = null;
            string spokenno = arr[0].Substring(5, 3).Trim();//话务台号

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

            // The "ModifiedWaiter" privilege is checked only for the MSKD_1_3 version. Other
            // versions skip this check.
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                if (!Common.ValidateUserPrivilege("ModifiedWaiter", userItem))
                {
                    msgarr.Add("无修改值台员权限！");
                    return false;
                }
            }

            // arr[1] uses fixed offsets: the table is characters 0–3, the guest count 8–9 and the
            // waiter 11–15. The table number is converted to its server form.
            string orderid = Common.GetServerTableNo(arr[1].Substring(0, 4).Trim());
            string renshu = arr[1].Substring(8, 2).Trim();//人数
            string zhitaiyuan = arr[1].Substring(11, 5).Trim();//值台员

            int member = 0;
            // A blank or non-numeric guest count leaves member at 0.
            int.TryParse(renshu, out member);

            string responsestring;
            bool result = new updateTableBill().post(new updateTableBillBizContent()
            {
                tableNo = orderid,
                member = member,
                useEpNo = zhitaiyuan,
                epno = userItem.userno,
                message = "",
                dcbflag = 1
            }, out emessage, out responsestring);

            msgarr.Add(emessage);

            return result;
        }
    }
}
