/*
 * Turns a fixed-width order message from an ordering device into one orderDishes request and posts
 * it. Exec first checks the device session and the SpotDishes right. It then takes the table
 * number and serial from the first dish line and builds the request header. Each line is resolved
 * to a menu dish and filled from that dish's first menu and price entries, with LSC helpers
 * resolving practices and remarks. Lines with an unknown dish or an unresolved required practice
 * are reported and skipped. Any zero count stops the order before posting, though the built
 * request is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using SessionblListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getSessionbl.SessionblListItem;
using ByDntypeListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getByDntype.ByDntypeListItem;
using DishesListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu.DishesListItem;
using practicesItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu.practicesItem;
using orderDishesBizContent = PelvaVia.Catering.UIs.WpfTerminal.Api.orderDishes.orderDishesBizContent;
using orderDishesListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.orderDishes.orderDishesListItem;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    /// <summary>
    /// 点菜: orders menu dishes at their menu price. The request has LSC's fixed-width lines
    /// (table 0-6, dish number 8-12, count 34-37, wait flag 44, practices/remarks 46-57, serial 67),
    /// without the temporary dish's name and price.
    /// </summary>
    public class DC : BizClass
    {
        /// <summary>
        /// arr[0] is the header (command 0-3, device number after), every later entry one dish
        /// line. Needs a logged-in device and the SpotDishes right.
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr, out orderDishesBizContent outBizContent)
        {
            // outBizContent stays null on every return before the request is built.
            outBizContent = null;
            msgarr = new List<string>();
            // The device number is everything after the four-character command, trimmed; a header
            // shorter than four characters throws from Substring.
            string deviceNo = arr[0].Substring(4).Trim();
            string msg;
            SessionblListItem session;
            if (!Valid(deviceNo, out session, out msg))
            {
                msgarr.Add(msg);
                return false;
            }
            // Valid can succeed without a session, which is reported as not logged in.
            if (session == null)
            {
                msgarr.Add("未登录");
                return false;
            }
            if (!Common.ValidateUserPrivilege("SpotDishes", session))
            {
                msgarr.Clear();
                // When the right is missing, the reply echoes the header line followed by the
                // standard not-approved message.
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }
            Common.WriteLog(session.userno, string.Format("【1】【点菜机{0}数据】", session.deviceno), string.Join("\r\n", arr));

            if (arr.Length < 2)
            {
                msgarr.Add("没有菜品数据");
                return false;
            }
            // The table number and serial come only from arr[1], the first dish line; the other
            // lines supply dish data only.
            string tableNo = Common.SubstringByte(arr[1], 0, 7).Trim();
            string serialNo = Common.SubstringByte(arr[1], 67, 10);
            if (serialNo == "")
            {
                // With an empty serial column, the dish number and count of the first line are
                // joined; for example dish "0012" with count "2" gives "00122".
                serialNo = Common.SubstringByte(arr[1], 8, 5).Trim() + Common.SubstringByte(arr[1], 34, 4).Trim();
            }

            LSC lsc = new LSC();
            List<ByDntypeListItem> noteList = Common.GetAllDishesNote();
            List<practicesItem> practiceList = Common.GetAllDishesPracticesList();

            orderDishesBizContent bodydo = new orderDishesBizContent();
            bodydo.ptid = new getPeriodTime().GetPeriodTimeId().ToString();
            bodydo.tableNo = Common.GetServerTableNo(tableNo);
            // The four parts are joined without separators, with the current date in yyyyMMdd
            // form.
            bodydo.infokey = string.Format("{0}{1}{2}{3}", Common.DCJ_VERSION, deviceNo, DateTime.Now.ToString("yyyyMMdd"), serialNo);
            bodydo.computerip = "dcb";
            bodydo.wholenote = "";
            bodydo.member = 2;//人数非0
            bodydo.deviceno = deviceNo;
            bodydo.usingtype = 1;
            bodydo.devicetype = 3;

            List<orderDishesListItem> dishesList = new List<orderDishesListItem>();
            StringBuilder ersb = new StringBuilder();
            for (int i = 1; i < arr.Length; i++)
            {
                string dishesNo = Common.SubstringByte(arr[i], 8, 5).Trim();
                string countText = Common.SubstringByte(arr[i], 34, 4).Trim();
                string waitFlag = Common.SubstringByte(arr[i], 44, 1).Trim();
                string practice = Common.SubstringByte(arr[i], 46, 12).Trim();

                // Same lookup as LSC: the number as sent, then without one, two or three leading zeros.
                DishesListItem dih = null;
                for (int z = 0; z <= 3 && dih == null; z++)
                {
                    // Trace for "0012": tries "0012", then "012", then "12". At z=3 it stops
                    // because "0012" does not start with "000", so at most the leading zeros
                    // actually present are removed.
                    if (z > 0 && !dishesNo.StartsWith(new string('0', z)))
                        break;
                    string no = dishesNo.Substring(z);
                    dih = Common.GetAllDishesList().Where(a => a.mealorderno == no).FirstOrDefault();
                }
                // An unknown dish is reported and skipped, and the remaining lines are still
                // processed.
                if (dih == null)
                {
                    msgarr.Add(string.Format("菜品{0}不存在", dishesNo));
                    continue;
                }
                // One employee id, found by the session's userno, fills both useEpId and
                // waiterEpId.
                int epId = Common.AllEpUserList.Where(o => o.EpNo == session.userno).FirstOrDefault().EpId;
                orderDishesListItem meal = new orderDishesListItem();
                double count;
                // A count that fails to parse becomes 0, so it is handled exactly like an explicit
                // zero.
                double.TryParse(countText, out count);
                meal.count = count;
                if (meal.count == 0)
                {
                    ersb.AppendFormat("{0}数量为0；", dih.dishesname);
                }
                int df;
                // A wait flag that is blank or non-numeric gives detailStatus 0.
                int.TryParse(waitFlag, out df);
                meal.detailStatus = df;
                meal.dishesNo = dih.dishesno;
                meal.mealorderno = dih.mealorderno;
                meal.epNo = session.userno;
                meal.isNoWeighing = dih.isnoweighing;
                meal.lowestFlag = dih.isnominimum;
                meal.packageFlag = dih.packflag;
                meal.rcId = dih.rcid;
                meal.serviceFlag = dih.isnoproportionservice;
                meal.changnameFlag = dih.changnameflag;
                meal.useEpId = epId;
                meal.useEpNo = session.userno;
                meal.waiterEpId = epId;
                meal.chefEpId = -2;
                // Only the first menudishes and first prices entries are read; when a list is
                // empty, those commission or price fields keep their defaults.
                if (dih.menudishes.Count > 0)
                {
                    meal.deliveryPrice = dih.menudishes[0].deliverycommission;
                    meal.chefPrice = dih.menudishes[0].cookcommission;
                    meal.orderPrice = dih.menudishes[0].ordercommission;
                    meal.takeawayPrice = dih.menudishes[0].takeawaycommission;
                }
                if (dih.prices.Count > 0)
                {
                    meal.dnId = dih.prices[0].dnid;
                    meal.price = dih.prices[0].price;
                    meal.pricea = dih.prices[0].price;
                    meal.ratedcost = dih.prices[0].radecost;
                    meal.packing = dih.prices[0].boxtotal;
                }
                meal.orderPracticeReqs = new List<practicesItem>();
                bool isPractice = true;
                // A dish that has practices must name one that GetDishesPractice resolves, or the
                // dish is skipped with a message. The match becomes a practice request only when
                // its price is non-negative and its type is not -1. The practice text still feeds
                // the remark with isPractice false.
                if (dih.practices.Count > 0)
                {
                    isPractice = false;
                    practicesItem pr = string.IsNullOrEmpty(practice) ? null : lsc.GetDishesPractice(dishesNo, practice, practiceList);
                    if (pr == null)
                    {
                        msgarr.Add(string.Format("菜品{0}没有选择做法下单失败,其它菜品下单成功！", dishesNo));
                        continue;
                    }
                    if (pr.price >= 0 && pr.practicetype != -1)
                    {
                        meal.orderPracticeReqs.Add(pr);
                    }
                }
                // Surrounding whitespace and any trailing full-width semicolons are removed from
                // the remark.
                meal.remark = lsc.CreateDishesRemark(practice, noteList, practiceList, isPractice).Trim().TrimEnd('；');
                meal.changpriceflag = dih.changpriceflag;
                meal.lengthtime = dih.lengthtime;
                meal.isnotakeaway = dih.isnotakeaway;
                dishesList.Add(meal);
            }
            bodydo.dishesList = dishesList;
            outBizContent = bodydo;
            // Any zero count blocks the whole order and nothing is posted. The zero-count names
            // are appended after any earlier skip messages, and outBizContent still holds the
            // built request.
            if (ersb.Length > 0)
            {
                msgarr.Add(ersb.ToString());
                return false;
            }
            string retCode;
            bool ret = new orderDishes().postOrderDishes(bodydo, out msg, out retCode);
            // This return code counts as success, and the service message is replaced by a prompt
            // to check the ordered dishes.
            if (retCode == "0009") //菜已点完
            {
                ret = true;
                msgarr.Add("请检查已点菜品。");
            }
            else
            {
                msgarr.Add(msg);
            }
            // Logs the final result together with every message gathered for the reply.
            Common.WriteLog(session.userno, string.Format("【8】【点菜机{0}，点菜提交到接口返回的信息，{1}】", session.deviceno, ret), string.Join("\r\n", msgarr));
            return ret;
        }

        /// <summary>
        /// Stores the reply and the request under the order's infokey, as LSC does.
        /// </summary>
        public bool SetInfoKey(string infokey, string feedback, string dcstr, object info)
        {
            return new LSC().SetInfoKey(infokey, feedback, dcstr, info);
        }
    }
}
