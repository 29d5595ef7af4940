/*
 * Handles a two-phase table payment request from a terminal: arr[0] carries a four-character pay
 * type and a machine number, and arr[1] carries the table and payment fields. Pay types XJZ1, WJZ1
 * and ZJZ1 run the first phase. It locks the table, loads its bill, refuses unweighed dishes,
 * requests a trade through unifiedorder (WJZ1) or precreateTrade (ZJZ1), records the trade number
 * for the machine in TXT\GDR1.txt, and unlocks the table. Every other pay type runs the second
 * phase, which reads that record back, requires an unchanged bill, locks the table for checkout,
 * confirms the trade (cash skips this) and posts the checkout. On every return path msgarr holds
 * the echoed arr[0] followed by one status line.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// The two phases arrive as separate Exec calls from the same machine number, first phase
    /// first, because the second phase reads what the first wrote to the device file.
    /// </summary>
    public class YDZFS : BizClass
    {
        /// <summary>
        /// Reset to the application's TXT folder at the start of each device-file read or write, so
        /// its value between calls does not matter.
        /// </summary>
        private static string sPath;
        /// <summary>
        /// Holds the first bill returned by getMenuByTable in the latest Exec call; both phases
        /// overwrite it before use.
        /// </summary>
        private getMenuByTable.getMenuByTableModel menu;

        /// <summary>
        /// Returns true only when the first phase's trade request succeeds, or for XJZ1 the lock
        /// succeeds, or when the second phase's checkout succeeds. On false, msgarr[1] carries the
        /// reason.
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            Api.getSessionbl.SessionblListItem sUserResult = null;
            // Fixed offsets: with arr[0] = "WJZ1 007...", payType is "WJZ1" and the machine number
            // is "007", the three characters from index 5. Substring throws if arr[0] is shorter
            // than 8 characters or arr[1] shorter than 7.
            string payType = arr[0].Substring(0, 4).Trim();
            string tmpMachineNo = arr[0].Substring(5, 3).Trim();
            string tableno = arr[1].Substring(0, 7).Trim();
            string payCode = string.Empty;
            if ((payType == "WJZ2") || (payType == "ZJZ2"))
            {
                // Only the two second-phase electronic types read a payment code field, 19
                // characters from index 16 of arr[1]. A non-empty code is rejected later.
                payCode = arr[1].Substring(0x10, 0x13).Trim();
            }
            string msg;
            // Valid resolves the session for the machine number and echoes its msg on failure. A
            // true result with a null session is answered separately as not logged in.
            if (!this.Valid(tmpMachineNo, out sUserResult, out msg))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }
            if (sUserResult == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }
            // Both phases require the CheckingOuting privilege.
            if (!Common.ValidateUserPrivilege("CheckingOuting", sUserResult))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }
            bool succeeded = false;
            Common.WriteLog(sUserResult.userno, "WJZ1", string.Join("\r\n", arr));
            string code;
            string ptname = string.Empty;
            string tradeStatus = string.Empty;
            // This period id and today's date select which bill getMenuByTable returns for the
            // table in both phases.
            int periodTimeId = new getPeriodTime().GetPeriodTimeId();
            if ((payType == "XJZ1") || (payType == "WJZ1") || (payType == "ZJZ1"))
            {
                // useflag 2 marks the table in use for the first phase; without this lock the
                // request ends before any bill is read.
                succeeded = new useTable().post(new useTable.BillTableUsingRequestsClass { tableno = tableno, group = "", useepno = sUserResult.userno, computername = "", useflag = 2 }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFS_桌台占用code" + code + "msg" + msg, "");
                if (!succeeded)
                {
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("账单占用失败!");
                    return false;
                }
                List<getMenuByTable.getMenuByTableModel> menuList = new getMenuByTable().get(new getMenuByTable.getMenuByTableBizContent { ptid = periodTimeId, time = DateTime.Now.ToString("yyyy-MM-dd"), tableno = tableno, epno = sUserResult.userno }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFS_getMenuByTableModelcode" + code + "msg" + msg, "");
                // With no bill, the lock is released and the reply is "Y" with the table fitted to
                // 7 and "0" fitted to 8, yet Exec returns false.
                if (menuList.Count <= 0)
                {
                    succeeded = new useTable().post(new useTable.BillTableUsingRequestsClass { tableno = tableno, group = "", useepno = sUserResult.userno, computername = "", useflag = 0 }, out msg, out code);
                    Common.WriteLog(sUserResult.userno, "YDZFS_CheckTableCoursescode" + code + "msg无账单数据", "");
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("Y" + Common.StringPadRightChar(Common.SubstringByte(tableno, 0, 7), 7) + Common.StringPadRightChar("0", 8));
                    return false;
                }
                menu = new getMenuByTable.getMenuByTableModel();
                menu = menuList[0];
                // CheckTableCourses puts the first unweighed dish's name in msg. The message is
                // copied into dishMsg because the unlock call below overwrites msg.
                this.CheckTableCourses(menu, tableno, sUserResult.userno, out msg);
                if (msg != "")
                {
                    string dishMsg = msg;
                    succeeded = new useTable().post(new useTable.BillTableUsingRequestsClass { tableno = tableno, group = "", useepno = sUserResult.userno, computername = "", useflag = 0 }, out msg, out code);
                    Common.WriteLog(sUserResult.userno, "YDZFS_CheckTableCoursescode" + code + "msg" + msg, "");
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("N" + dishMsg);
                    return false;
                }
                // The second phase reads bytes 3–17 of the stored line as the bill part, bytes
                // 3–26 as the trade number and byte 27 onward as the total. The bill and time
                // parts must therefore fill exactly 15 and 9 bytes. Example: 14:03:27.045 formats
                // to "140327045", and a total of 88.5 appends "88.5".
                string tradeNo = Common.StringPadRightChar(menu.billno, 15, '0') + Common.StringPadRightChar(DateTime.Now.ToString("HHmmssfff"), 9, '0') + menu.totalconsume.ToString();
                if (payType == "WJZ1")
                {
                    // out_trade_no keeps only the first 24 bytes, the bill and time parts,
                    // dropping the total. total_fee is in hundredths, so 88.5 becomes 8850; the
                    // rounding absorbs binary error such as 8849.9999.
                    unifiedorder.XJWXZFB1PayBizContent content = new unifiedorder.XJWXZFB1PayBizContent
                    {
                        body = "支付 " + tableno + " 消费",
                        out_trade_no = Common.SubstringByte(tradeNo, 0, 0x18),
                        total_fee = (int)Math.Round(menu.totalconsume * 100.0)
                    };
                    // ptname returned here is appended to the success reply.
                    succeeded = new unifiedorder().post(content, payType, out msg, out code, out ptname);
                    Common.WriteLog(sUserResult.userno, "YDZFS_XJWXZFB1PayBizContentcode" + code + "msg" + msg + ptname, "");
                }
                else if (payType == "ZJZ1")
                {
                    // Unlike the unifiedorder request, total_fee here is the unscaled double
                    // total.
                    precreateTrade.ZFB1PayBizContent content2 = new precreateTrade.ZFB1PayBizContent
                    {
                        body = "支付 " + tableno + " 消费",
                        out_trade_no = Common.SubstringByte(tradeNo, 0, 0x18),
                        total_fee = menu.totalconsume
                    };
                    succeeded = new precreateTrade().post(content2, payType, out msg, out code, out ptname);
                    Common.WriteLog(sUserResult.userno, "YDZFS_ZFB1PayBizContentcode" + code + "msg" + msg + ptname, "");
                }
                string[] deviceRequest = null;
                // The bool result goes unused; the array is what counts. It stays null when the
                // file is missing or unreadable and is an empty array when the file is empty.
                this.GetDeviceRequest(ref deviceRequest, 1);
                List<string> deviceLines = new List<string>();
                if (deviceRequest != null)
                {
                    deviceLines = deviceRequest.ToList<string>();
                    // Walking backwards lets RemoveAt drop every line for this machine without
                    // skipping the element that slides into a removed slot, so only the new record
                    // for this machine remains.
                    for (int j = deviceLines.Count - 1; j >= 0; j--)
                    {
                        if (tmpMachineNo == Common.SubstringByte(deviceLines[j], 0, 3))
                        {
                            deviceLines.RemoveAt(j);
                        }
                    }
                }
                // This line is written even when the trade request failed (code not "0"). The
                // reply below then starts with "N".
                deviceLines.Add(tmpMachineNo + tradeNo);
                // The whole list is rewritten to GDR1.txt, so other machines' records survive
                // unchanged.
                this.SetDeviceFeedback(deviceLines.ToArray(), 1);
                msgarr.Clear();
                msgarr.Add(arr[0]);
                // XJZ1 makes no trade request, so code still holds the getMenuByTable result here.
                if (code == "0")
                {
                    // The reply is "Y", the table fitted to 7, the total's text cut and fitted to
                    // 8, then the payment name. The failure reply below uses "N" and the request's
                    // msg instead of the name.
                    msgarr.Add("Y" + Common.StringPadRightChar(Common.SubstringByte(tableno, 0, 7), 7) + Common.StringPadRightChar(Common.SubstringByte(menu.totalconsume.ToString(), 0, 8), 8) + ptname);
                }
                else
                {
                    msgarr.Add("N" + Common.StringPadRightChar(Common.SubstringByte(tableno, 0, 7), 7) + Common.StringPadRightChar(Common.SubstringByte(menu.totalconsume.ToString(), 0, 8), 8) + msg);
                }
                // The first phase always ends by unlocking the table. The stored trade record is
                // what the second phase relies on instead of the lock. succeeded keeps the trade
                // request's result (XJZ1, which makes none: the lock's); the unlock's is only logged.
                new useTable().post(new useTable.BillTableUsingRequestsClass { tableno = tableno, group = "", useepno = sUserResult.userno, computername = Common.GetIPv4(), useflag = 0 }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFS_BillTableUsingRequestsClass解除占用code" + code + "msg" + msg, "");
            }
            else
            {
                // Only WJZ2 and ZJZ2 can carry a payment code, so this rejects code-entered
                // payments while cash passes.
                if (payCode != "")
                {
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("暂不支持输支付码支付!");
                    return false;
                }
                // The bill is fetched again so its current number and total can be compared with
                // what the first phase stored.
                List<getMenuByTable.getMenuByTableModel> menuList = new getMenuByTable().get(new getMenuByTable.getMenuByTableBizContent { ptid = periodTimeId, time = DateTime.Now.ToString("yyyy-MM-dd"), tableno = tableno, epno = sUserResult.userno }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFS_getMenuByTablecode" + code + "msg" + msg, "");
                if (menuList.Count <= 0)
                {
                    Common.WriteLog(sUserResult.userno, "YDZFS_getMenuByTablecode" + code + "msg无账单数据!", "");
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("无账单数据!");
                    return false;
                }
                string outTradeNo = "";
                string savedBillNo = "";
                double savedTotal = 0.0;
                string[] getDeviceList = null;
                // Reads the same GDR1.txt that the first phase rewrote.
                this.GetDeviceRequest(ref getDeviceList, 1);
                if (getDeviceList != null)
                {
                    for (int i = 0; i < getDeviceList.Length; i++)
                    {
                        // The loop has no break, so if several lines match, the last one's values
                        // win.
                        if (tmpMachineNo == Common.SubstringByte(getDeviceList[i], 0, 3))
                        {
                            // double.Parse throws if the text from byte 27 onward is not a number,
                            // and the exception leaves Exec.
                            savedTotal = double.Parse(Common.SubstringByte(getDeviceList[i], 0x1b, getDeviceList[i].Length).Trim());
                            savedBillNo = Common.SubstringByte(getDeviceList[i], 3, 15).Trim();
                            outTradeNo = Common.SubstringByte(getDeviceList[i], 3, 0x18).Trim();
                        }
                    }
                }
                menu = new getMenuByTable.getMenuByTableModel();
                menu = menuList[0];
                Common.WriteLog(sUserResult.userno, "YDZFSGetOutTradeNo" + "Billno:" + menu.billno + "GetOutTradeNo" + "Totalconsume:" + menu.totalconsume.ToString() + "code" + code + "msg" + msg, "");
                // The stored bill part must equal the bill number in its 15-wide form, and the
                // stored total must equal the current total exactly. Otherwise the customer is
                // sent to the cashier.
                if (!((savedBillNo == Common.StringPadRightChar(menu.billno, 15, '0')) && (savedTotal == menu.totalconsume)))
                {
                    Common.WriteLog(sUserResult.userno, "YDZFS_getmenubytablecode" + code + "msg桌台结账占用失败，请重试！", "");
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("消费发生变化，请到收银台处理账单!");
                    return false;
                }
                List<checkOut.paymentListItem> paymentList = new List<checkOut.paymentListItem>();
                checkOut.paymentListItem paymentItem = new checkOut.paymentListItem();
                // Payment ids and types: ZJZ2 gives 1/3, WJZ2 gives 2/3, and any other type gives
                // 3/1 with change.
                if (payType == "ZJZ2")
                {
                    PmItemAdd(menu, paymentList, paymentItem, 1, 3, 0.0);
                }
                else if (payType == "WJZ2")
                {
                    PmItemAdd(menu, paymentList, paymentItem, 2, 3, 0.0);
                }
                else
                {
                    // Any other pay type is treated as cash; the change is the 7 characters from
                    // index 20 of arr[1], and double.Parse throws on non-numeric text.
                    string change = arr[1].Substring(20, 7).Trim();
                    PmItemAdd(menu, paymentList, paymentItem, 3, 1, double.Parse(change));
                }
                // useflag 3 locks the table for checkout, taken after all bill checks and before
                // the trade query.
                succeeded = new useTable().post(new useTable.BillTableUsingRequestsClass { tableno = tableno, group = "", useepno = sUserResult.userno, computername = "", useflag = 3 }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFSBillTableUsingRequestsClass结账占用code" + code + "msg" + msg, "");
                if (!succeeded)
                {
                    Common.WriteLog(sUserResult.userno, "YDZFS_BillTableUsingRequestsClasscode" + code + "msg桌台结账占用失败，请重试！", "");
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add(tableno + "桌台结账占用失败，请重试！");
                    return false;
                }
                if (payType == "ZJZ2")
                {
                    // The query uses the trade number recovered from the device file, not a
                    // freshly built one.
                    succeeded = new queryTrade().post(new queryTrade.ZFB2PayBizContent { out_trade_no = outTradeNo }, payType, out msg, out code, out tradeStatus);
                    Common.WriteLog(sUserResult.userno, "YDZFS_ZFB_ZFB2PayBizContentcode" + code + "msg" + msg + tradeStatus, "");
                }
                else if (payType == "WJZ2")
                {
                    succeeded = new payOrderquery().post(new payOrderquery.XJWXZFB2PayBizContent { out_trade_no = outTradeNo }, payType, out msg, out code, out tradeStatus);
                    Common.WriteLog(sUserResult.userno, "YDZFS_WX_XJWXZFB2PayBizContentcode" + code + "msg" + msg + tradeStatus, "");
                }
                else
                {
                    // Cash has no trade to query, so both checks below pass.
                    code = "0";
                    tradeStatus = "success";
                }
                msgarr.Clear();
                msgarr.Add(arr[0]);
                // A failed query and a status other than "success" (compared case-insensitively)
                // both end with a prompt to query again, and no checkout is posted.
                if (code != "0")
                {
                    Common.WriteLog(sUserResult.userno, "YDZFS_支付宝或微信支付确认code" + tradeStatus + "msg本次查询失败，请用使查支付结果功能再次查询支付状态！！", "");
                    msgarr.Add("本次查询失败，请用使查支付结果功能再次查询支付状态！！");
                    return false;
                }
                if (tradeStatus.ToLower() != "success")
                {
                    Common.WriteLog(sUserResult.userno, "YDZFS_BillTableUsingRequestsClasscode" + tradeStatus + "msg本次查询失败，请使用查支付结果功能再次查询支付状态！", "");
                    msgarr.Add("本次查询失败，请使用查支付结果功能再次查询支付状态！");
                    return false;
                }
                // The checkout posts the bill's full total with the single payment item built
                // above.
                succeeded = new checkOut().post(new checkOut.checkOutBizContent
                {
                    amount = menu.totalconsume,
                    computerip = Common.GetIPv4(),
                    discountreason = "",
                    dsid = menu.dsid,
                    epno = sUserResult.userno,
                    freeremark = "",
                    invoice = 0.0,
                    membergrade = "",
                    memberlist = null,
                    membername = "",
                    memberno = "",
                    remarks = "",
                    serialno = "",
                    tableno = tableno,
                    paymentlist = paymentList
                }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFS_checkOutBizContentcode" + code + "msg" + msg, "");
                if (succeeded)
                {
                    msgarr.Add(tableno + "桌台支付成功。");
                    Common.WriteLog(sUserResult.userno, "YDZFS_checkOutBizContentcode" + code + "msg" + tableno + "桌台支付成功。", "");
                }
                else
                {
                    msgarr.Add(tableno + "桌台结账失败,请重试！");
                    Common.WriteLog(sUserResult.userno, "YDZFS_checkOutBizContentcode" + code + "msg" + tableno + "桌台结账失败,请重试！", "");
                }
                // The table is released with useflag 0 whether or not the checkout succeeded.
                new useTable().post(new useTable.BillTableUsingRequestsClass { tableno = tableno, group = "", useepno = sUserResult.userno, computername = "", useflag = 0 }, out msg, out code);
                Common.WriteLog(sUserResult.userno, "YDZFS_BillTableUsingRequestsClass解除占用code" + code + "msg" + tableno + "桌台结账失败,请重试！", "");
                // succeeded, returned here, is the result of the checkout; the unlock's is only
                // logged.
                return succeeded;
            }
            return succeeded;
        }

        /// <summary>
        /// Fills the caller's PmItem in place and appends it, so both the item and the list change.
        /// price is the total plus the change: a total of 88.5 with change 11.5 gives price 100 and
        /// changeamount 11.5. Electronic payments pass 0, so their price equals the total.
        /// </summary>
        private static void PmItemAdd(getMenuByTable.getMenuByTableModel menu2, List<checkOut.paymentListItem> PmListItem, checkOut.paymentListItem PmItem, int pmid, int pmtype, double zhaolingamount)
        {
            PmItem.cashierid = 0L;
            PmItem.changeamount = zhaolingamount;
            PmItem.membergrade = "";
            PmItem.membername = "";
            PmItem.memberno = "";
            PmItem.pmid = pmid;
            PmItem.pmtype = pmtype;
            PmItem.price = menu2.totalconsume + zhaolingamount;
            PmItem.serialno = "";
            PmListItem.Add(PmItem);
        }

        /// <summary>
        /// For each weighed row (isnoweighing == 1), sums count and czcount over that row and every
        /// later row with the same dishesid, practiceid and dnid. The row fails if the count is
        /// positive, the summed weight is not, and its own czcount is zero. Only later rows are
        /// summed: row A (count 1, czcount 0.5) then row B (count 1, czcount 0) pass at A but fail
        /// at B, whose own sums are 1 and 0. Only the first failing dish is reported; msg stays
        /// empty when all rows pass.
        /// </summary>
        private void CheckTableCourses(getMenuByTable.getMenuByTableModel Menu, string tableno, string userno, out string msg)
        {
            msg = string.Empty;
            for (int i = 0; i < Menu.list.Count; i++)
            {
                getMenuByTable.getMenuByTableMenuListItem item = Menu.list[i];
                if (item.isnoweighing == 1)
                {
                    double totalCount = item.count;
                    double totalWeighed = item.czcount;
                    for (int j = i + 1; j < Menu.list.Count; j++)
                    {
                        getMenuByTable.getMenuByTableMenuListItem other = Menu.list[j];
                        if (other.dishesid == item.dishesid && other.practiceid == item.practiceid && other.dnid == item.dnid)
                        {
                            totalCount += other.count;
                            totalWeighed += other.czcount;
                        }
                    }
                    if (totalCount > 0.0 && totalWeighed <= 0.0)
                    {
                        if (item.isnoweighing == 1 && item.czcount == 0.0)
                        {
                            msg = item.dishesname + " 未称重！";
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads TXT\GDR{iIndex}.txt under the application base directory as GB2312 lines. str is
        /// assigned only by a successful read; a missing file or an exception leaves the caller's
        /// value untouched, and an empty file sets an empty array but returns false.
        /// </summary>
        private bool GetDeviceRequest(ref string[] str, int iIndex)
        {
            sPath = AppDomain.CurrentDomain.BaseDirectory + @"TXT\";
            try
            {
                string path = sPath + "GDR" + iIndex + ".txt";
                if (!File.Exists(path))
                {
                    return false;
                }
                // The reader and writer both use GB2312, so multi-byte characters in a record
                // round-trip.
                str = File.ReadAllLines(path.Trim(), Encoding.GetEncoding("gb2312"));
                if (str.Length == 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// FileMode.Create truncates the file, which is then rewritten with one line per element.
        /// An empty array leaves the file as it was and still returns true. Errors show a message
        /// box and return false, a result Exec does not read.
        /// </summary>
        private bool SetDeviceFeedback(string[] str, int iIndex)
        {
            sPath = AppDomain.CurrentDomain.BaseDirectory + @"TXT\";
            try
            {
                int length = str.Length;
                if (length > 0)
                {
                    FileStream stream = new FileStream(sPath + "GDR" + iIndex + ".txt", FileMode.Create, FileAccess.Write);
                    StreamWriter writer = new StreamWriter(stream, Encoding.GetEncoding("gb2312"));
                    for (int i = 0; i < length; i++)
                    {
                        writer.WriteLine(str[i]);
                    }
                    writer.Close();
                    stream.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
