/*
 * Sends a print request for a table's bill after the session check. When
 * Common.DCJ_PrePrintOrCustomerFlag is "2", it requires the SportPreCheckingOuting privilege and
 * posts a billPre request; otherwise it posts a customerPrint request. The reply is arr[0] plus
 * the server message, and the return value is the post's success flag.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class DXFD : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            getSessionbl.SessionblListItem slogin = null;
            string orderno = arr[0].Substring(0, 4).Trim();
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

            // arr[1] needs at least 7 characters. The local table code in chars 0-6 is converted
            // to the server's table number, which both requests use.
            string tableCode = Common.GetServerTableNo(arr[1].Substring(0, 7).Trim());

            // ip is passed as post's out argument, so the address read here is replaced by
            // whatever post assigns.
            string ip = Common.GetIPv4();

            bool isSuccess = false;

            // Any other flag value, including null, takes the customerPrint branch, which checks
            // no extra privilege.
            if (Common.DCJ_PrePrintOrCustomerFlag == "2")
            {
                if (Common.ValidateUserPrivilege("SportPreCheckingOuting", slogin) == false)
                {
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                    return false;
                }
                billPre bp = new billPre();
                billPre.billPreBizContent bc = new billPre.billPreBizContent();
                bc.tableno = tableCode;
                bc.epno = slogin.userno;
                bc.computerip = "dcb";
                bc.dsid = 0;

                isSuccess = bp.post(bc, out msg, out ip);

            }
            else
            {

                customerPrint api2 = new customerPrint();
                customerPrint.customerPrintBizContent api2bc = new customerPrint.customerPrintBizContent();
                api2bc.tableno = tableCode;
                api2bc.epno = slogin.userno;
                api2bc.computerIp = "dcb";
                isSuccess = api2.post(api2bc, out msg, out ip);
            }

            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(msg);
            return isSuccess;
        }
    }
}
