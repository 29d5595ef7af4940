/*
 * Handles one terminal command. arr[0] is the terminal header and arr[1] is a fixed-position
 * record holding the table number, dish code, quantity and reason codes. After the session and the
 * Give privilege are checked, the dish code is resolved against Common.AllDishesList, the reason
 * codes are turned into reason names, and a request is posted through dishback. Every returned
 * msgarr starts with arr[0] followed by a message, plus a dish summary when the end of the method
 * is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    //赠送菜品
    public class ZSA : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();

            Api.getSessionbl.SessionblListItem sessionblListItem = null;

            // arr[0] must have at least 8 characters: characters 0-3 are read as the terminal type
            // and 5-7 as the terminal number, and a shorter header throws.
            string terminalType = arr[0].Substring(0, 4).Trim();
            string terminalNo = arr[0].Substring(5, 3).Trim();//终端号  固定

            string msg;
            // Valid is inherited from BizClass and supplies both the session and the failure text.
            // A null session after a successful Valid is still treated as not logged in.
            if (!Valid(terminalNo, out sessionblListItem, out msg))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(msg);
                return false;
            }
            if (sessionblListItem == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            //检查权限
            if (!Api.Common.ValidateUserPrivilege("Give", sessionblListItem))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Api.Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            //赠送菜品

            //格式：A00301A05       /05，余下     1151#2012.5#1151#570.2253#6.#ZZ#，共6个。

            bool bResult = false;
            //台号
            string tableno = Api.Common.SubstringByte(arr[1], 0, 7).Trim();
            //赠送菜品编码
            string CPH = (Api.Common.SubstringByte(arr[1], 8, 10).Trim());
            //赠送数量 （输入1-32767内的赠送数量，为空时表示整单赠送）
            string ZSSL = string.Empty;
            // The quantity is read only for these terminal versions. For any other version ZSSL
            // stays empty and TryParse leaves dZSSL at 0.
            if (Api.Common.DCJ_VERSION.StartsWith("BL09"))
            {
                ZSSL = Api.Common.SubstringByte(arr[1], 19, 8).Trim();     //数量8  2020年11月23日 星期一
            }
            else if (Api.Common.DCJ_VERSION == Api.Common.DCJ_VERSION_BL11)
            {
                ZSSL = Api.Common.SubstringByte(arr[1], 19, 8).Trim();     //数量8  2020年11月23日 星期一
            }

            string remark = string.Empty;                                           //赠送原因-20字符
            // Reason codes start at offset 33. An empty slice stops the command further down,
            // before any server call.
            remark = Api.Common.SubstringByte(arr[1], 33, 10).Trim();             //20字符  2020年11月23日 星期一

            string GiveBusines = string.Empty;//备注
            //格式：A00301A05       /05，余下     1151#2012.#1151#570.2253#6.#ZZ#，共6个。
            //格式：A05301S20       /05，余下(离线赠送)     S20#1943.2656#S20#2062.3770#2.5#ZZ#，共6个。

            double dZSSL = 0;
            double.TryParse(ZSSL, out dZSSL);

            // Codes of five or more characters get fallback lookups on the slices (1,4), (2,3) and
            // (3,2). For example, "01151" tries "01151", then "1151", "151" and "51", and the
            // first dish whose mealorderno matches wins.
            Api.getMenu.DishesListItem dishesListItem = Api.Common.AllDishesList.Where(a => a.mealorderno == CPH).FirstOrDefault();
            if (dishesListItem == null && CPH.Length >= 5)
            {
                dishesListItem = Api.Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(1, 4)).FirstOrDefault();
            }
            if (dishesListItem == null && CPH.Length >= 5)
            {
                dishesListItem = Api.Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(2, 3)).FirstOrDefault();
            }
            if (dishesListItem == null && CPH.Length >= 5)
            {
                dishesListItem = Api.Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(3, 2)).FirstOrDefault();
            }

            string msginfo = string.Empty;

            if (dishesListItem != null)
            {
                // A dish named X with dZSSL 2.5 gives "X 2.5盘"; a quantity that was not read shows
                // as 0.
                msginfo = string.Format("{0} {1}盘", dishesListItem.dishesname, dZSSL);

                if (string.IsNullOrEmpty(remark))
                {
                    msgarr.Clear();
                    msgarr.Add(arr[0]);
                    msgarr.Add("未选择赠送理由，请重新操作。");
                    return false;
                }

                List<Api.getByDntype.ByDntypeListItem> ByDntypelist = Api.Common.GetAllFoodBackReason();

                // The reason field is cut into two-character codes. Each numeric code matches a
                // reason whose dnno, left-padded with '0' to two characters, equals it, so dnno
                // "3" matches "03". Numeric codes with no match are dropped, and non-numeric
                // pieces are kept as typed.
                string[] seatnos = Api.Common.SplitByLenth(remark, 2);

                StringBuilder sbRemarks = new StringBuilder();
                foreach (string seatno in seatnos)
                {
                    if (!Api.Common.IsNumber(seatno, 2))
                    {
                        sbRemarks.AppendFormat("{0}；", seatno);//设置中缺失处理
                        continue;
                    }

                    var reason = ByDntypelist.Where(o => Api.Common.StringPadLeftChar(o.dnno, 2, '0') == seatno).FirstOrDefault();

                    if (reason != null)
                    {
                        sbRemarks.AppendFormat("{0}；", reason.dnname);
                    }
                }

                // Names are joined with the full-width semicolon and the trailing one is trimmed,
                // so "A；B；" becomes "A；B".
                GiveBusines = sbRemarks.ToString().TrimEnd('；');

                Api.ZSDishes.GiveRemarkRequestsClass requestRemarks = new Api.ZSDishes.GiveRemarkRequestsClass();
                requestRemarks.dishesno = dishesListItem.dishesno;
                requestRemarks.count = dZSSL;
                requestRemarks.remark = sbRemarks.ToString().TrimEnd('；');
                requestRemarks.freeUser = sessionblListItem.userno;
                requestRemarks.remark = GiveBusines;

                Api.dishback.backDishesBizContent uds = new Api.dishback.backDishesBizContent();
                uds.isAll = 0;
                // The record's table number is mapped through GetServerTableNo, and the logged-in
                // user goes in as backUser.
                uds.tableNo = Api.Common.GetServerTableNo(tableno);
                uds.backUser = sessionblListItem.userno;
                string code;
                // bResult and msg now come from the server call: bResult is true only for code
                // "0", and msg holds the server or exception text.
                bResult = new Api.dishback().post(uds, out msg, out code);
            }
            else
            {
                // For an unknown dish nothing is posted, bResult stays false, and msg keeps the
                // text left by Valid.
                msginfo = "菜品 " + CPH + "不存在";
            }

            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(msg);
            msgarr.Add(msginfo);

            return bResult;
        }
    }
}
