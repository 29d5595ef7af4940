/*
 * Helpers used around settlement. They read payments saved in a local bill file, check whether a
 * payment method is excluded by benefit rules, send a pre-settlement bill request for a table,
 * post a gratuity and pick a member number from an account. Both exclusion checks expand a payment
 * into ids the same way: pmtype 3 stands for ids 1, 9, 2 and 10, and any other type stands for its
 * own pmid. billPreVoid takes bill, member and deposit values from the table model, adjusts the
 * head count from a buffet query, and then makes one PrePayment call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.SettleAccounts;
using Newtonsoft.Json;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public static partial class Api
    {
        #region 本地支付方式缓存的转换
        /// <summary>
        /// Reads bill\{billno}.bill under the application folder. A missing or unreadable file
        /// gives an empty list.
        /// </summary>
        public static List<SavePayModel> GetPayments(string billno)
        {
            // The list starts empty, so a missing file or a failure still returns a list rather
            // than null.
            List<SavePayModel> PayList = new List<SavePayModel>();
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + string.Format("bill\\{0}.bill", billno);
                if (File.Exists(path))
                {
                    // The file holds a JSON list of SavePayModel. If parsing fails, control falls
                    // into the catch and the empty list is returned, so a corrupt file looks the
                    // same as a missing one.
                    PayList = Classloc.DeserializeJsonToList<SavePayModel>(File.ReadAllText(path));
                }
                return PayList;
            }
            catch (Exception)
            {
                return PayList;
            }

        }
        #endregion

        #region 可互斥支付方式
        /// <summary>
        /// True when the comma list contains this payment's pmid. For pmtype 3 the ids 1, 9, 2 and
        /// 10 are checked instead. An empty list always gives false.
        /// </summary>
        public static bool CheckMutualpmid(payment pmModelTmp, string mutualpmidTmp)
        {
            // A null or empty exclusion string returns false before the payment is read at all.
            if (!string.IsNullOrEmpty(mutualpmidTmp))
            {
                List<string> mutualpmid = new List<string>();
                // Example: a pmtype 3 payment checked against "2,5" returns true, because 2 is one
                // of its four ids. A pmtype 1 payment with pmid 5 checked against the same text
                // also returns true.
                if (pmModelTmp.pmtype == 3)
                {
                    mutualpmid.Add("1");
                    mutualpmid.Add("9");
                    mutualpmid.Add("2");
                    mutualpmid.Add("10");
                }
                else
                {
                    mutualpmid.Add(pmModelTmp.pmid.ToString());
                }
                // Empty entries are dropped, so "3,,7," splits into "3" and "7". The comparison is
                // an exact string match, so " 3" with a leading space does not match "3".
                string[] arraybenefits = mutualpmidTmp.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (arraybenefits != null && arraybenefits.Length != 0)
                {
                    foreach (string s1 in arraybenefits)
                    {
                        foreach (string s2 in mutualpmid)
                        {
                            if (s1.Equals(s2))
                            {
                                return true;
                            }
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Returns the names of the benefits that exclude this payment as 【name】 text. It also
        /// gives their summed discount and their programid and templateid lists. tids keeps a
        /// trailing comma, unlike pmids.
        /// </summary>
        public static string CheckDishesMutual(payment pmModelTmp, List<benefitList> benefitLists, out double money, out string pmids, out string tids, out string fanjieflag)
        {
            string checkContent = "";
            money = 0;
            pmids = "";
            tids = "";
            fanjieflag = "";
            if (benefitLists == null || benefitLists.Count == 0)
            {
                return checkContent;
            }
            List<string> mutualpmid = new List<string>();
            if (pmModelTmp.pmtype == 3)
            {
                mutualpmid.Add("1");
                mutualpmid.Add("9");
                mutualpmid.Add("2");
                mutualpmid.Add("10");
            }
            else
            {
                mutualpmid.Add((pmModelTmp.pmid).ToString());
            }
            // Each benefit is counted at most once. After the first matching id, the break stops
            // the inner loop, so a pmtype 3 payment whose benefit lists both 1 and 2 adds that
            // discount a single time.
            foreach (benefitList item in benefitLists)
            {
                foreach (string s2 in mutualpmid)
                {
                    // Wrapping both sides in commas makes this an exact id match, so "1" does not
                    // match "10".
                    if (("," + item.mutualpmid + ",").IndexOf("," + s2 + ",") > -1)
                    {
                        checkContent = checkContent + "【" + item.programname + "】";
                        money = money + item.discountprice;
                        pmids = pmids + item.programid + ",";
                        tids = tids + item.templateid + ",";
                        // When more than one matching benefit has fanjieflag "1", the name of the
                        // last one is the one kept.
                        if (!string.IsNullOrEmpty(item.fanjieflag) && item.fanjieflag == "1")
                        {
                            fanjieflag = item.programname;
                        }
                        break;
                    }
                }
            }
            // Example: two matching benefits with programid 7 and 9 and templateid 3 and 4 give
            // pmids "7,9" and tids "3,4,".
            pmids = pmids.TrimEnd(',');
            return checkContent;
        }
        #endregion

        #region billPreVoid
        /// <summary>
        /// Builds a pre-settlement request from the table's bill model, with expandid "history" and
        /// preprint 1, and sends it through tableService.PrePayment. The result is true only for
        /// code "0". A failed answer or an exception is logged under "Api-rbquickPrint" and gives
        /// false.
        /// </summary>
        public static bool billPreVoid(getMenuByTableModel TableAlreadyOrderReturnCls)
        {
            try
            {
                var request = new billRequestClass();
                request.savetype = TableAlreadyOrderReturnCls.savetype;
                request.computerip = Public.LocalIpV4HostIP;
                request.epno = Public.LoginNo;
                request.tableno = TableAlreadyOrderReturnCls.tableno;
                // A null discount reason is sent as an empty string, never as null.
                if (TableAlreadyOrderReturnCls.discountreason != null)
                {
                    request.discountreason = TableAlreadyOrderReturnCls.discountreason;
                }
                else
                {
                    request.discountreason = "";
                }
                request.dsid = TableAlreadyOrderReturnCls.discountid;
                request.dstype = TableAlreadyOrderReturnCls.dstype;
                request.expandid = "history";
                // The member fields are copied only when memberno is set. Otherwise they are
                // blanked and membertypeid is 0, while memberphone keeps the request's default.
                if (TableAlreadyOrderReturnCls.memberno != null && TableAlreadyOrderReturnCls.memberno != "")
                {
                    request.membergrade = TableAlreadyOrderReturnCls.membertype;
                    request.membername = TableAlreadyOrderReturnCls.membername;
                    request.memberno = TableAlreadyOrderReturnCls.memberno;
                    request.memberphone = TableAlreadyOrderReturnCls.memberphone;
                    request.membertypeid = TableAlreadyOrderReturnCls.membertypeid;
                }
                else
                {
                    request.membergrade = "";
                    request.membername = "";
                    request.memberno = "";
                    request.membertypeid = 0;
                }
                request.preprint = 1;
                request.printlanguageid = 0;
                request.discountInfos = TableAlreadyOrderReturnCls.discountInfos;
                // member starts from the bill model's member value and is used only in the
                // per-person deposit calculation below.
                var member = TableAlreadyOrderReturnCls.member;
                PelvaVia.Catering.Service.Buffet.BuffetService buffetservice = new PelvaVia.Catering.Service.Buffet.BuffetService();
                // The buffet query runs on every call, including calls where the deposit ends up 0
                // or fixed. If it throws, the method returns false before PrePayment is sent.
                var bufferReturn = buffetservice.TablebillQuery(new TableOperationRequestsClass()
                {
                    tableno = TableAlreadyOrderReturnCls.tableno
                }, true);
                if (bufferReturn != null && bufferReturn.code == "0" && bufferReturn.list != null && bufferReturn.list.Count > 0 && bufferReturn.list[0].status == 2)
                {
                    // For a buffet table with status 2, the unpaid headcount replaces member.
                    member = bufferReturn.list[0].nopaynum;
                }
                request.collect_deposit = TableAlreadyOrderReturnCls.collect_deposit;
                request.deposittype = TableAlreadyOrderReturnCls.deposittype;
                request.depositmoney = TableAlreadyOrderReturnCls.depositmoney;
                // The deposit is chosen in order: none when paylines > 0, then the prepayment
                // amount, then a fixed deposit for type 0, else the per-person rate times the
                // headcount.
                if (TableAlreadyOrderReturnCls.paylines > 0)//结账前会员价不收定金
                {
                    request.deposit_amount = 0;
                }
                else if (TableAlreadyOrderReturnCls.deposit_status == 1)//新增收预付款赋值
                {
                    request.deposit_amount = TableAlreadyOrderReturnCls.deposit_amount;
                }
                else if (TableAlreadyOrderReturnCls.deposittype == 0)
                {
                    request.deposit_amount = TableAlreadyOrderReturnCls.depositmoney;
                }
                else 
                {
                    // Example: deposittype 1, depositmoney 20 and member 4 give a deposit_amount
                    // of 80.
                    request.deposit_amount = member * TableAlreadyOrderReturnCls.depositmoney;
                }
                request.programid = TableAlreadyOrderReturnCls.programid;
                var res = tableService.PrePayment(request, true);
                if (res != null && res.code == "0")
                {
                    return true;
                }
                else
                {
                    Api.WriteLog("Api-rbquickPrint", "msg出错:" + res?.msg);
                }
                return false;
            }
            catch (Exception err)
            {
                Api.WriteLog("Api-rbquickPrint", "rbquickPrint出错:" + err.Source + err.InnerException + err.Message + err.StackTrace);
                return false;
            }
        }
        #endregion

        #region 赠予人员小费
        /// <summary>
        /// Sends a tip amount for a bill to the table service and passes back msg and code. Nothing
        /// is caught here, and both outs are null when the service returns null.
        /// </summary>
        public static void gratuitysavePost(string billidTmp, double gratuityTmp, out string msg, out string code)
        {
            var gratuityRequest = new PelvaVia.Catering.Models.SettleAccounts.Gratuity();
            gratuityRequest.billid = billidTmp;
            gratuityRequest.gratuity = gratuityTmp;
            var result = tableService.GaveGratuity(gratuityRequest, true);
            msg = result?.msg;
            code = result?.code;
        }
        #endregion

        #region 获取会员
        /// <summary>
        /// A null account, or an exception, gives an empty string. The type check is
        /// case-sensitive, so "WX" falls through to acno.
        /// </summary>
        public static string getMemberno(PelvaVia.Catering.Models.Member.UserAccountInfo UserAccount)
        {
            string memberno = "";
            try
            {
                if (UserAccount != null)
                {
                    // WeChat, "dp" and "kb" accounts are keyed by card number; any other type uses
                    // the account number.
                    if (UserAccount.type == "wx" || UserAccount.type == "dp" || UserAccount.type == "kb")
                    {
                        memberno = UserAccount.cno;
                    }
                    else
                    {
                        memberno = UserAccount.acno;
                    }
                }
            }
            catch (Exception)
            {
            }
            return memberno;
        }
        #endregion
    }
}
