/*
 * Four command handlers turn a terminal message, split into an array, into a single remote Api
 * call and return a reply list holding the echoed header `arr[0]` followed by a status or message.
 * The header's characters 5–7 give the operator number and `arr[1]` carries the payload at fixed
 * character offsets, so input that is too short makes `Substring` or the array indexing throw.
 * CFGQ posts a sell-off request and answers "Y" or "N". CLCC and CPCC first resolve the operator
 * through `Valid`, then check the "Reminder" privilege, then post a rush-dish request with type 1
 * (menu category ids) or type 2 (one dish id). CT follows the same checks under "BussingTables"
 * and posts a cancel-table request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class CFGQ : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();

            var bc = new Api.setSellOf.SaleOffRequests();

            var dcj_jyhm = arr[0].Substring(0, 4).Trim();
            var dcj_howm = arr[0].Substring(5, 3).Trim(); // 操作员号

            // The payload is "dish#price#employee"; fewer than three '#'-separated parts throws at
            // the index reads below.
            var aAry = arr[1].Split('#');

            var dishno = aAry[0].Trim();
            var GuQingPrice = "";
            // A blank price becomes "0", which the flag choice below treats as a full sell-off.
            if (aAry[1].Trim() == "")
            {
                GuQingPrice = "0";
            }
            else
            {
                GuQingPrice = aAry[1].Trim();
            }

            var EpNo = (aAry[2].Trim());

            // `double.Parse` uses the current culture and throws on non-numeric text.
            var price = double.Parse(GuQingPrice);

            bc.dishesno = dishno;
            bc.guqingMsg = "";
            bc.guqingtype = 1;
            bc.epno = EpNo;
            // With zero price, guqingflag 1 is sent with no value; otherwise flag 4 is sent with
            // the price. Example: "1001#12.5#07" gives dishesno "1001", flag 4, value "12.5", epno
            // "07"; "1001##07" gives flag 1.
            if (price == 0)
            {
                bc.guqingflag = 1; //沽清标志
            }
            else
            {
                bc.guqingflag = 4;
                bc.value = price.ToString(); ;
            }

            string code;
            string msg;
            bool successfalg;
            successfalg = (new PelvaVia.Catering.UIs.WpfTerminal.Api.setSellOf()).post(bc, out msg, out code);

            // The reply carries only "Y" or "N"; the msg and code returned by post are not passed
            // back.
            msgarr.Clear();
            msgarr.Add(arr[0]);

            if (successfalg)
            {
                msgarr.Add("Y");
                return successfalg;
            }
            else
            {
                msgarr.Add("N");
                return successfalg;
            }
        }
    }

    /// <summary>
    /// 催菜
    /// </summary>
    public class CLCC : BizClass
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            Api.getSessionbl.SessionblListItem epInfo = null;

            var dcj_jyhm = arr[0].Substring(0, 4).Trim();
            var dcj_howm = arr[0].Substring(5, 3).Trim(); // 操作员号
            // The first seven characters of the payload, with trailing spaces removed, are the
            // terminal table number, which `GetServerTableNo` maps before use.
            var tableNo = Common.GetServerTableNo(arr[1].Substring(0, 7).TrimEnd());

            string msg;

            if (!Valid(dcj_howm, out epInfo, out msg))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }

            // `Valid` can return true yet leave `epInfo` null, so the two cases get separate
            // replies.
            if (epInfo == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            if (!Common.ValidateUserPrivilege("Reminder", epInfo))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            var r = false;

            // The command is logged only after the session and privilege checks pass.
            Common.WriteLog(epInfo.userno, "CLCC", string.Join("\r\n", arr));

            if (tableNo.Trim().Length > 0)
            {
                var code = "";
                var ids = new List<string>();

                var menuCategory = Common.getMClist;
                if (menuCategory != null && menuCategory.Count() > 0)
                {
                    // Characters 8–17 of the payload hold category codes, so `arr[1]` must be at
                    // least 18 characters long; with no categories loaded, ids stays empty.
                    var dishesTypeNo = arr[1].Substring(8, 10).Trim();

                    if (dishesTypeNo.Length > 0)
                    {
                        // `SplitByLenth` is called with 2, and each non-blank piece is looked up
                        // as one category code.
                        var typeno = Common.SplitByLenth(dishesTypeNo, 2);

                        for (int i = 0; i < typeno.Length; i++)
                        {
                            var c = typeno[i];
                            if (!String.IsNullOrEmpty(c.Trim()))
                            {
                                // A code is tried first padded to three characters with '0', then
                                // with its leading zeros removed, e.g. "05" is tried padded and
                                // then as "5". Only entries with fatherid > 0 match, and codes
                                // that match nothing are skipped without notice.
                                var ty = menuCategory.Where(o => o.rcno == Common.StringPadLeftChar(c, 3, '0') && o.fatherid > 0).FirstOrDefault();
                                if (ty == null)
                                {
                                    ty = menuCategory.Where(o => o.rcno == c.TrimStart('0') && o.fatherid > 0).FirstOrDefault();
                                }

                                if (ty != null)
                                {
                                    ids.Add(ty.rcid.ToString());
                                }
                            }
                        }
                    }
                }

                // If no code matched, no request is sent and r stays false.
                if (ids.Count() > 0)
                {
                    r = new Api.hurryOpenDishes().Post(new hurryOpenDishes.hurryOpenDishesBizContent()
                    {
                        epNo = epInfo.userno,
                        list = ids,
                        tableNo = tableNo,
                        type = 1
                    }, out msg, out code);
                }
                else
                {
                    msg = "无有效菜类";
                }
            }
            else
            {
                msg = "请输入台号。";
            }
            // On a post, msg is whatever the Api returned; otherwise it holds the local error text
            // set above.
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(msg);

            return r;
        }
    }

    /// <summary>
    /// 按照菜品催菜
    /// </summary>
    public class CPCC : BizClass
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            Api.getSessionbl.SessionblListItem epInfo = null;

            // On this terminal version, more than two array elements means several dishes were
            // selected, which the single-dish request cannot carry.
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3 && arr.Count() > 2)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("按菜品催菜，每次只能选择一个菜品，请重新选择！");
                return false;
            }

            var dcj_jyhm = arr[0].Substring(0, 4).Trim();
            var dcj_howm = arr[0].Substring(5, 3).Trim(); // 操作员号
            var tableNo = Common.GetServerTableNo(arr[1].Substring(0, 7).TrimEnd());

            string msg;

            if (!Valid(dcj_howm, out epInfo, out msg))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }

            if (epInfo == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            if (!Common.ValidateUserPrivilege("Reminder", epInfo))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }


            var r = false;
            if (tableNo.Trim().Length > 0)
            {
                //菜品编号
                var dishesno = arr[1].Substring(8, 5).Trim();
                // Characters 8–12 of the payload hold the dish number; a trimmed value shorter
                // than five characters gets only the exact lookup.
                if (dishesno.Trim().Length > 0)
                {
                    var code = "";

                    var dishesInfo = Common.GetAllDishesList()
                                            .Where(o => o.mealorderno == dishesno)
                                            .FirstOrDefault();

                    // When the exact number fails, the last four, three and then two characters
                    // are tried in turn. Example: "00123" is tried as "00123", "0123", "123", then
                    // "23", and the first hit wins.
                    if (dishesInfo == null && dishesno.Length >= 5)
                        dishesInfo = Common.GetAllDishesList()
                                         .Where(a => a.mealorderno == dishesno.Substring(1, 4))
                                         .FirstOrDefault();

                    if (dishesInfo == null && dishesno.Length >= 5)
                        dishesInfo = Common.GetAllDishesList()
                                         .Where(a => a.mealorderno == dishesno.Substring(2, 3))
                                         .FirstOrDefault();

                    if (dishesInfo == null && dishesno.Length >= 5)
                        dishesInfo = Common.GetAllDishesList()
                                         .Where(a => a.mealorderno == dishesno.Substring(3, 2))
                                         .FirstOrDefault();

                    if (dishesInfo != null)
                    {
                        var ids = new List<string>();
                        ids.Add(dishesInfo.dishesid.ToString());

                        // Type 2 sends exactly one dish id, where CLCC's type 1 sends category
                        // ids.
                        r = new Api.hurryOpenDishes().Post(new hurryOpenDishes.hurryOpenDishesBizContent()
                        {
                            epNo = epInfo.userno,
                            list = ids,
                            tableNo = tableNo,
                            type = 2,
                        }, out msg, out code);
                    }
                    else
                    {
                        msg = String.Format("{0}菜品不存在。", dishesno);
                    }
                }
                else
                {
                    msg = "请选择菜品。";
                }
            }
            else
            {
                msg = "请输入台号。";
            }
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(msg);

            return r;
        }
    }

    /// <summary>
    /// 撤台
    /// </summary>
    public class CT : BizClass
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            Api.getSessionbl.SessionblListItem epInfo = null;

            var dcj_jyhm = arr[0].Substring(0, 4).Trim();
            var dcj_howm = arr[0].Substring(5, 3).Trim();
            // Unlike CLCC and CPCC, the table number here is the first four characters, trimmed
            // and not mapped through `GetServerTableNo`.
            var tableNo = arr[1].Substring(0, 4).Trim();

            string msg;


            if (!Valid(dcj_howm, out epInfo, out msg))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }

            if (epInfo == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            if (!Common.ValidateUserPrivilege("BussingTables", epInfo))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            // Logging happens only after the privilege check, so rejected requests leave no log
            // entry.
            Common.WriteLog(epInfo.userno, "CT", string.Join("\r\n", arr));

            string code;

            var successfalg = (new PelvaVia.Catering.UIs.WpfTerminal.Api.cancleTable()).post(new cancleTable.RemoveTableClass()
            {
                epno = epInfo.userno,
                tableno = tableNo
            }, out msg, out code);


            msgarr.Clear();
            msgarr.Add(arr[0]);
            // The reply prefixes the table number to the Api message, in both success and failure.
            msgarr.Add(tableNo + msg);

            return successfalg;
        }
    }
}
