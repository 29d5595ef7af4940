/*
 * Turns a text order from an ordering terminal into a dish order and posts it through the
 * orderDishes API. Exec reads fixed-offset fields from each line, checks the terminal's session
 * and privilege, and stores that session in the sessionblListItem field for the rest of the call.
 * Each dish line is then matched to a cached dish, and its practice and remark are resolved
 * through GetDishesPractice and CreateDishesRemark. All results go into one request that is posted
 * once. Messages for the terminal collect in msgarr, and the built request is returned through
 * outBizContent. SetInfoKey separately posts a feedback record under a given infokey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using SessionblListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getSessionbl.SessionblListItem;
using ByDntypeListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getByDntype.ByDntypeListItem;
using DishesListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu.DishesListItem;
using menudishesItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu.menudishesItem;
using pricesItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu.pricesItem;
using practicesItem = PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu.practicesItem;
using orderDishesBizContent = PelvaVia.Catering.UIs.WpfTerminal.Api.orderDishes.orderDishesBizContent;
using orderDishesListItem = PelvaVia.Catering.UIs.WpfTerminal.Api.orderDishes.orderDishesListItem;
using setInfoKeyBizContent = PelvaVia.Catering.UIs.WpfTerminal.Api.setInfoKey.setInfoKeyBizContent;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    /// <summary>
    /// 管理服务器、平板 通信业务逻辑处理
    /// </summary>
    public class LSC : BizClass
    {
        /// <summary>
        /// 当前点菜机对象、通过点菜机编号获取的
        /// </summary>
        private SessionblListItem sessionblListItem;

        /// <summary>
        /// arr[0] is the header line: its first four characters are the command type and the rest
        /// is the terminal number. arr[1] onward are dish lines. The call returns true only when
        /// the post succeeds or the server answers with retCode "0009". Any return before the post
        /// leaves outBizContent null.
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr, out orderDishesBizContent outBizContent)
        {
            outBizContent = null;
            msgarr = new List<string>();
            LSC_INFO info = new LSC_INFO();
            // arr must hold at least one line of at least four characters, or these Substring
            // calls throw.
            info.CMD_TYPE = arr[0].Substring(0, 4).Trim();
            info.DCJ_NO = arr[0].Substring(4).Trim();
            string msg;
            //验证点菜机 是否在服务器登陆
            Boolean valid = Valid(info.DCJ_NO, out this.sessionblListItem, out msg);
            if (!valid)
            {
                msgarr.Add(msg);
                return false;
            }
            // Valid can report success and still leave the session null, so this second check is
            // needed before the session is used.
            if (this.sessionblListItem == null)
            {
                msgarr.Add("未登录");
                return false;
            }
            //验证权限是否正常，不正常提示，并且返回
            if (!Common.ValidateUserPrivilege("SpotDishes", this.sessionblListItem))
            {
                // Clear drops any earlier messages, so the reply is just the echoed header line
                // followed by the not-approved message.
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            //记录log
            Common.WriteLog(this.sessionblListItem.userno, string.Format("【1】【点菜机{0}数据】", this.sessionblListItem.deviceno), string.Join("\r\n", arr));

            // A header with no dish lines is logged and then rejected.
            if (arr.Length < 2)
            {
                msgarr.Add("没有菜品数据");
                return false;
            }
            // The order-level table, factory and serial values all come from the first dish line,
            // arr[1]. The header line supplies only the command type and the terminal number.
            info.TABLE_NO = Common.SubstringByte(arr[1], 0, 7).Trim();
            if (Common.DCJ_VERSION.StartsWith("BL09"))
            {
                // For versions starting with BL09, the factory number joins three slices of the
                // first dish line. BL11 gives an empty string, and any other version leaves it
                // null.
                info.FACTORY_NO = string.Format("{0}{1}{2}", Common.SubstringByte(arr[1], 8, 4), Common.SubstringByte(arr[1], 46, 4), Common.SubstringByte(arr[1], 51, 2).Trim());
            }
            else if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL11)
            {
                info.FACTORY_NO = string.Empty;
            }

            // If the 10-wide serial field at offset 67 is empty, a fallback serial is built from
            // the trimmed name, count and price slices. For example, name "A", count "2" and price
            // "15" give "A215".
            info.SERIAL_NO = Common.SubstringByte(arr[1], 67, 10);
            if (info.SERIAL_NO == "")
            {
                info.SERIAL_NO = Common.SubstringByte(arr[1], 19, 14).Trim() + Common.SubstringByte(arr[1], 34, 4).Trim() + Common.SubstringByte(arr[1], 39, 4).Trim();
            }
            List<LSC_ITEM> lineItems = new List<LSC_ITEM>();
            if (arr.Length > 1)
            {
                // Each dish line becomes one LSC_ITEM of trimmed strings, and no conversion
                // happens here. The per-line serial is read 8 wide, while the header serial is
                // read 10 wide.
                for (int i = 1; i < arr.Length; i++)
                {
                    LSC_ITEM it = new LSC_ITEM();
                    it.TABLE_NO = Common.SubstringByte(arr[i], 0, 7).Trim();
                    it.DISHES_NO = Common.SubstringByte(arr[i], 8, 5).Trim();
                    it.DISHES_CHANGNAME = Common.SubstringByte(arr[i], 19, 14).Trim();
                    it.COUNT = Common.SubstringByte(arr[i], 34, 4).Trim();
                    it.PRICE = Common.SubstringByte(arr[i], 39, 4).Trim();
                    it.WAIT_FLAG = Common.SubstringByte(arr[i], 44, 1).Trim();
                    it.PRACTICE = Common.SubstringByte(arr[i], 46, 12).Trim();
                    it.SERIAL_NO = Common.SubstringByte(arr[i], 67, 8).Trim();
                    lineItems.Add(it);
                }
                //记录log
                Common.WriteLog(this.sessionblListItem.userno, string.Format("【2】【点菜机{0}数据转换】", this.sessionblListItem.deviceno), Common.ToJson(lineItems));

            }


            // The note and practice lists are loaded once per call and shared by every dish line
            // below.
            List<ByDntypeListItem> noteList = Common.GetAllDishesNote();
            List<practicesItem> practiceList = Common.GetAllDishesPracticesList();

            orderDishesBizContent bodydo = new orderDishesBizContent();
            bodydo.ptid = new Api.getPeriodTime().GetPeriodTimeId().ToString();
            bodydo.tableNo = Common.GetServerTableNo(info.TABLE_NO);
            // The infokey joins the version, terminal number, today's date in yyyyMMdd form and
            // the serial, with no separators.
            bodydo.infokey = string.Format("{0}{1}{2}{3}", Common.DCJ_VERSION, info.DCJ_NO, DateTime.Now.ToString("yyyyMMdd"), info.SERIAL_NO);
            bodydo.computerip = "dcb";
            bodydo.wholenote = "";

            List<orderDishesListItem> dishesList = new List<orderDishesListItem>();
            // member, usingtype and devicetype are fixed values sent with every order built here.
            bodydo.member = 2;//人数非0
            bodydo.deviceno = info.DCJ_NO;
            bodydo.usingtype = 1;
            bodydo.devicetype = 3;

            // Collects a message for each dish whose count is zero. If any message is present, the
            // post is skipped.
            StringBuilder ersb = new StringBuilder();
            foreach (var item in lineItems)
            {
                // The dish number is a 5-wide field. It is tried as sent, then with one, two and
                // three leading zeros removed. For example, "00012" is tried as "00012", "0012",
                // "012" and then "12", and the first menu match wins. A shorter number is tried
                // only as sent.
                DishesListItem dih = Common.GetAllDishesList().Where(a => a.mealorderno == item.DISHES_NO).FirstOrDefault();
                if (dih == null && item.DISHES_NO.Length >= 5 && item.DISHES_NO.StartsWith("0"))
                {
                    dih = Common.GetAllDishesList().Where(a => a.mealorderno == item.DISHES_NO.Substring(1, 4)).FirstOrDefault();
                }
                if (dih == null && item.DISHES_NO.Length >= 5 && item.DISHES_NO.StartsWith("00"))
                {
                    dih = Common.GetAllDishesList().Where(a => a.mealorderno == item.DISHES_NO.Substring(2, 3)).FirstOrDefault();
                }
                if (dih == null && item.DISHES_NO.Length >= 5 && item.DISHES_NO.StartsWith("000"))
                {
                    dih = Common.GetAllDishesList().Where(a => a.mealorderno == item.DISHES_NO.Substring(3, 2)).FirstOrDefault();
                }
                if (dih != null) //判断编码是否存在
                {
                    #region 以下为之前项目的代码
                    Common.WriteLog(this.sessionblListItem.userno, string.Format("【5】【点菜机{0}，读取缓存的菜品信息：{1},{2},{3}】", this.sessionblListItem.deviceno, dih.dishesid, dih.mealorderno, dih.dishesname), Common.ToJson(dih));
                    // The session user's EpId is used for both the using employee and the waiter
                    // on each dish.
                    int epId = Common.AllEpUserList.Where(o => o.EpNo == this.sessionblListItem.userno).FirstOrDefault().EpId;

                    // Only the first menu, price and practice entry of a dish is used. When a list
                    // is empty, the matching fields further down are left unset.
                    menudishesItem md = null;
                    pricesItem pi = null;
                    practicesItem pr = null;
                    //菜品项目
                    if (dih.menudishes.Count > 0)
                    {
                        md = dih.menudishes[0];
                    }
                    if (dih.prices.Count > 0)
                    {
                        pi = dih.prices[0];
                    }
                    if (dih.practices.Count > 0)
                    {
                        pr = dih.practices[0];
                    }
                    orderDishesListItem meal = new orderDishesListItem();
                    // Every matched dish is handled as a temporary dish. A missing name, price or
                    // count, or a dish whose changnameflag is not 1, rejects the whole order at
                    // once: nothing is posted and outBizContent stays null.
                    if (item.DISHES_CHANGNAME.Length == 0)
                    {
                        msgarr.Add(item.DISHES_NO + " 未输入临时菜名称！");
                        return false;
                    }
                    if (item.PRICE.Length == 0)
                    {
                        msgarr.Add(item.DISHES_NO + " 未输入临时菜单价！");
                        return false;
                    }
                    if (item.COUNT.Length == 0)
                    {
                        msgarr.Add(item.DISHES_NO + " 未输入临时菜数量！");
                        return false;
                    }
                    if (dih.changnameflag == 1)
                    {
                        meal.changDishesName = item.DISHES_CHANGNAME;
                    }
                    else
                    {
                        msgarr.Add(item.DISHES_NO + " 菜品不是临时菜！");
                        return false;
                    }
                    meal.changnameFlag = dih.changnameflag;
                    double count;
                    // A count that does not parse becomes 0. The check below then records it in
                    // ersb. The loop keeps going, so every zero-count dish is reported together.
                    if (double.TryParse(item.COUNT, out count))
                    {
                        meal.count = count;
                    }
                    else
                    {
                        meal.count = 0;
                    }
                    if (meal.count == 0)
                    {
                        ersb.AppendFormat("{0}数量为0；", dih.dishesname);
                    }
                    meal.czCount = 0;
                    int df = 0;
                    // The one-character wait field becomes detailStatus when it is an integer and
                    // 0 otherwise.
                    if (int.TryParse(item.WAIT_FLAG, out df))
                    {
                        meal.detailStatus = df; //加入顺序
                    }
                    else
                    {
                        meal.detailStatus = 0;
                    }
                    meal.dishesNo = dih.dishesno;
                    meal.mealorderno = dih.mealorderno;
                    meal.epNo = this.sessionblListItem.userno;
                    meal.isNoWeighing = dih.isnoweighing;
                    meal.lowestFlag = dih.isnominimum;
                    meal.packageFlag = dih.packflag;
                    meal.packageZfFlag = 0;
                    meal.rcId = dih.rcid;
                    meal.rpjiajiaAmount = 0;
                    meal.serviceFlag = dih.isnoproportionservice;
                    meal.useEpId = epId;
                    meal.useEpNo = this.sessionblListItem.userno;
                    meal.waiterEpId = epId;
                    meal.chefEpId = -2;
                    // The four commission amounts are copied only when the dish has a menu entry.
                    if (md != null)
                    {
                        meal.deliveryPrice = md.deliverycommission;
                        meal.chefPrice = md.cookcommission;
                        meal.orderPrice = md.ordercommission;
                        meal.takeawayPrice = md.takeawaycommission;
                    }
                    if (pi != null)
                    {
                        meal.dnId = pi.dnid;
                        // The price comes from the terminal's text, not the menu, rounded to two
                        // places away from zero: "12.345" becomes 12.35. price and pricea get the
                        // same value.
                        meal.price = Math.Round(double.Parse(item.PRICE), 2, MidpointRounding.AwayFromZero);
                        meal.pricea = Math.Round(double.Parse(item.PRICE), 2, MidpointRounding.AwayFromZero);
                        meal.ratedcost = pi.radecost;
                        meal.packing = pi.boxtotal;
                    }
                    // If the dish has practices, a practice code is required. A missing or
                    // unmatched code skips only this dish, with a message, and the other dishes
                    // still go through. A match with a negative price or practicetype -1 is left
                    // off, but the dish is still ordered. isPractice is true only for dishes
                    // without practices, which lets CreateDishesRemark turn their codes into
                    // practice names.
                    meal.orderPracticeReqs = new List<practicesItem>();
                    bool isPractice = false;
                    if (pr != null)
                    {
                        isPractice = false;
                        if (string.IsNullOrEmpty(item.PRACTICE))
                        {
                            msgarr.Add(string.Format("菜品{0}没有选择做法下单失败,其它菜品下单成功！", item.DISHES_NO));
                            Common.WriteLog(this.sessionblListItem.userno, string.Format("【5.1】【点菜机{0}，返回的信息：菜品{1}没有选择做法】", this.sessionblListItem.deviceno, meal.dishesNo), Common.ToJson(meal));
                            continue;
                        }
                        practicesItem practicesitem1 = this.GetDishesPractice(item.DISHES_NO, item.PRACTICE, practiceList);
                        if (practicesitem1 != null && practicesitem1.price >= 0 && practicesitem1.practicetype != -1)
                        {
                            meal.orderPracticeReqs.Add(practicesitem1);
                        }
                        else if (practicesitem1 == null)
                        {
                            msgarr.Add(string.Format("菜品{0}没有选择做法下单失败,其它菜品下单成功！", item.DISHES_NO));
                            Common.WriteLog(this.sessionblListItem.userno, string.Format("【5.1】【点菜机{0}，返回的信息：菜品{1}没有选择做法】", this.sessionblListItem.deviceno, meal.dishesNo), Common.ToJson(meal));
                            continue;
                        }
                    }
                    else
                    {
                        isPractice = true;
                    }

                    // Trimming the trailing full-width semicolon leaves the names separated only
                    // between items.
                    string remark = this.CreateDishesRemark(item.PRACTICE, noteList, practiceList, isPractice).Trim();
                    meal.remark = remark.TrimEnd('；');
                    meal.changpriceflag = dih.changpriceflag;
                    meal.lengthtime = dih.lengthtime;
                    meal.isnotakeaway = dih.isnotakeaway;
                    dishesList.Add(meal);
                    //记录log
                    Common.WriteLog(this.sessionblListItem.userno, string.Format("【6】【点菜机{0}，提交到接口的菜品信息：dishesNo:{1},packageZfFlag:{2}】", this.sessionblListItem.deviceno, meal.dishesNo, meal.packageZfFlag), Common.ToJson(meal));
                    #endregion
                }
                else
                {
                    // An unknown dish adds a message but does not stop the order. The remaining
                    // dishes are still posted, even if the list ends up empty.
                    msgarr.Add(string.Format("菜品{0}不存在", item.DISHES_NO));
                }
            }
            bodydo.dishesList = dishesList;
            // The request is returned to the caller whether or not it is posted below.
            outBizContent = bodydo;
            bool ret = false;
            //记录log
            Common.WriteLog(this.sessionblListItem.userno, string.Format("【7】【点菜机{0}，提交到接口的数据】", this.sessionblListItem.deviceno), Common.ToJson(bodydo));
            if (ersb.Length == 0)
            {
                string retCode;
                ret = new orderDishes().postOrderDishes(bodydo, out msg, out retCode);
                // retCode "0009" is counted as success, and the server message is replaced with a
                // prompt to check the ordered dishes. Any other code passes the server message
                // through unchanged.
                if (retCode == "0009") //菜已点完，目前应该这样处理。
                {
                    ret = true;
                    msgarr.Add("请检查已点菜品。");
                }
                else
                {
                    msgarr.Add(msg);
                }
            }
            else
            {
                ret = false;
                msgarr.Add(ersb.ToString());
            }

            //记录log
            Common.WriteLog(this.sessionblListItem.userno, string.Format("【8】【点菜机{0}，点菜提交到接口返回的信息，{1}】", this.sessionblListItem.deviceno, ret), string.Join("\r\n", msgarr));
            return ret;
        }

        /// <summary>
        /// info is serialized to JSON with default settings and placed after dcstr and a CRLF. A
        /// null info leaves dcstr followed by a bare CRLF. The result is the post's outcome, and
        /// msg and retCode are discarded.
        /// </summary>
        public bool SetInfoKey(string infokey, string feedback, string dcstr, object info)
        {
            String infostr = string.Empty;
            if (info != null)
            {
                JsonSerializerSettings jsetting = new JsonSerializerSettings();
                infostr = JsonConvert.SerializeObject(info, jsetting);
            }
            setInfoKeyBizContent contentdo = new setInfoKeyBizContent();
            contentdo.infokey = infokey;
            contentdo.feedback = feedback;
            contentdo.info = dcstr + "\r\n" + infostr;
            string msg;
            string retCode;
            setInfoKey db = new setInfoKey();
            return db.post(contentdo, out msg, out retCode);
        }

        /// <summary>
        /// 点菜备注转换
        /// </summary>
        internal string CreateDishesRemark(string practiceCodes, List<ByDntypeListItem> noteList, List<practicesItem> practiceList, bool isPracticeInNotes)
        {
            // practiceCodes is cut into three-character chunks. A chunk that is not a three-digit
            // number is appended as trimmed free text with no separator, so it runs straight into
            // the next name. A numeric chunk that matches neither list is dropped.
            string[] chunks = Common.SplitByLenth(practiceCodes, 3);
            StringBuilder sb = new StringBuilder();
            foreach (string s in chunks)
            {
                if (!Common.IsNumber(s, 3))
                {
                    if (s.Trim().Length > 0)
                    {
                        sb.AppendFormat("{0}", s.Trim());
                    }
                    continue;
                }
                // Both codes are padded to four characters with '0' before comparing, so a note
                // coded "12" or "012" matches the chunk "012". Notes are searched first, and
                // practices only when isPracticeInNotes is true.
                ByDntypeListItem note = noteList.Where(o => Common.StringPadLeftChar(o.dnno, 4, '0') == Common.StringPadLeftChar(s, 4, '0')).FirstOrDefault();
                if (note != null)
                {
                    sb.AppendFormat("{0}；", note.dnname);
                }
                else
                {
                    if (isPracticeInNotes) //如果是做法类型的从做法里面找。
                    {
                        practicesItem note2 = practiceList.Where(o => Common.StringPadLeftChar(o.practiceno, 4, '0') == Common.StringPadLeftChar(s, 4, '0')).FirstOrDefault();
                        if (note2 != null)
                        {
                            sb.AppendFormat("{0}；", note2.practiceName);
                        }
                    }
                }
            }
            return sb.ToString().TrimEnd('；');
        }

        /// <summary>
        /// 获取菜品的做法
        /// </summary>
        internal practicesItem GetDishesPractice(string dishesno, string practiceCodes, List<practicesItem> practiceList)
        {
            // Returns the practice for the first three-digit chunk whose code matches, and null
            // when none does. The practice's mealorderno, padded to five characters, is compared
            // with dishesno as given, so "12" matches the raw five-wide dish number "00012" that
            // Exec passes.
            practicesItem practice = null;
            string[] chunks = Common.SplitByLenth(practiceCodes, 3);
            StringBuilder sb = new StringBuilder();
            foreach (string s in chunks)
            {
                if (!Common.IsNumber(s, 3))
                {
                    continue;
                }
                practice = practiceList.Where(o => Common.StringPadLeftChar(o.practiceno, 4, '0') == Common.StringPadLeftChar(s, 4, '0') && Common.StringPadLeftChar(o.mealorderno, 5, '0') == dishesno).FirstOrDefault();
                if (practice != null)
                {
                    break;
                }
            }
            return practice;
        }


        /// <summary>
        /// Holds the header values Exec reads: the command type and terminal number, plus the
        /// table, factory and serial taken from the first dish line.
        /// </summary>
        public class LSC_INFO
        {
            public string CMD_TYPE { set; get; }
            public string DCJ_NO { set; get; }
            public string TABLE_NO { set; get; }
            public string FACTORY_NO { set; get; }
            public string SERIAL_NO { set; get; }
            public List<LSC_ITEM> LIST { set; get; }
        }

        /// <summary>
        /// One entry per dish line, holding trimmed raw text. Exec does all the parsing of count,
        /// price and wait flag.
        /// </summary>
        public class LSC_ITEM
        {

            public string TABLE_NO { set; get; }
            public string DISHES_NO { set; get; }
            public string DISHES_CHANGNAME { set; get; }
            public string COUNT { set; get; }
            public string PRICE { set; get; }
            public string PRACTICE { set; get; }
            public string WAIT_FLAG { set; get; }
            public string SERIAL_NO { set; get; }
            private bool is_p = false;  //盘菜
            private bool is_auto = false; //是否自动加锅贴汤等菜
        }
    }
}
