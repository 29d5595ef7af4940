/*
 * Handles a request from a terminal to return ordered dishes. arr[0] is a header whose characters
 * 5–7 hold the terminal number, and each later line is a fixed-width record holding a table, a
 * dish, a quantity and reason codes. The request must pass Valid, have a logged-in user and hold
 * the "ReturnDishesing" privilege. Each record's dish is then looked up in Common.AllDishesList,
 * its reason codes are turned into reason names, and one dishback post is sent. For the MSKD_1_3
 * version every record goes into that one post; for other versions only arr[1] is read.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.dishback;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getByDntype;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getSessionbl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    public class TC : BizClass
    {
        /// <summary>
        /// Returns true only when the dishback post succeeds. Every early exit leaves msgarr as
        /// arr[0] plus one message. The final path leaves arr[0], then emessage, then the dish
        /// summary.
        /// </summary>
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();

            SessionblListItem userItem = null;
            List<backDishesListItem> backDishesList = new List<backDishesListItem>();
            backDishesBizContent content;

            string header = arr[0].Substring(0, 4).Trim();
            string spokenno = arr[0].Substring(5, 3).Trim();//话务台号
            string tableno = "";//桌台号
            string emessage;
            // Valid sets both userItem and emessage. A false result or a null user stops the
            // request before any dish record is parsed.
            if (!Valid(spokenno, out userItem, out emessage))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(emessage);
                return false;
            }
            if (userItem == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add("未登录");
                return false;
            }

            if (!Common.ValidateUserPrivilege("ReturnDishesing", userItem))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]);
                msgarr.Add(Common.DEFAULT_NOT_APPROVED_MSG);
                return false;
            }

            bool result = false;
            string returnDishMsg = string.Empty;
            string responsestring;
            // Only this version loops over every record after the header. All other versions go to
            // the single-record branch below, which reads just arr[1].
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                if (arr.Length >= 1)
                {
                    for (int i = 1; i < arr.Length; i++)
                    {
                        // tableno is overwritten on each pass, so the request uses the table of
                        // the last record.
                        tableno = Common.SubstringByte(arr[i], 0, 7).Trim();

                        string CPH = Common.SubstringByte(arr[i], 8, 10).Trim();//菜品号
                        string thsl = string.Empty;//退菜数量
                        // The width of the quantity field depends on the version: 4 characters
                        // from offset 19 for versions starting with "BL09", and 8 for BL11. Any
                        // other version leaves thsl empty.
                        if (Common.DCJ_VERSION.StartsWith("BL09"))
                        {
                            thsl = Common.SubstringByte(arr[i], 19, 4).Trim();
                        }
                        else if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL11)
                        {
                            thsl = Common.SubstringByte(arr[i], 19, 8).Trim();
                        }
                        string ThLiYou = string.Empty;//退菜理由
                        ThLiYou = Common.SubstringByte(arr[i], 33, 10).Trim();
                        double thslValue;
                        // When the field is empty or not a number, TryParse leaves thslValue at 0,
                        // so the item is sent with a count of 0.
                        double.TryParse(thsl, out thslValue);
                        // Lookup falls back to shorter tails of the dish number, for example
                        // "00123" tries "0123", then "123", then "23". A CPH shorter than 5
                        // characters skips the fallback.
                        var dish = Common.AllDishesList.Where(a => a.mealorderno == CPH).FirstOrDefault();
                        if (dish == null && CPH.Length >= 5)
                        {
                            dish = Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(1, 4)).FirstOrDefault();
                        }
                        if (dish == null && CPH.Length >= 5)
                        {
                            dish = Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(2, 3)).FirstOrDefault();
                        }
                        if (dish == null && CPH.Length >= 5)
                        {
                            dish = Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(3, 2)).FirstOrDefault();
                        }
                        if (dish != null)
                        {
                            // The summary grows by one entry per dish, for example "{name} 2盘；"
                            // for a quantity of 2.
                            returnDishMsg += string.Format("{0} {1}盘；", dish.dishesname, thslValue);
                            // A dish whose isnoweighing equals 1 cancels the whole request. Items
                            // already collected from earlier records are not posted.
                            if (dish.isnoweighing == 1)
                            {
                                returnDishMsg += "退菜失败!称重菜品请到收银台退菜。";
                                msgarr.Clear();
                                msgarr.Add(arr[0]);
                                msgarr.Add(returnDishMsg);
                                return false;
                            }
                            #region 获取退菜理由
                            // An empty reason field also cancels the whole request, including any
                            // earlier records.
                            if (string.IsNullOrEmpty(ThLiYou))
                            {
                                msgarr.Clear();
                                msgarr.Add(arr[0]);
                                msgarr.Add("未选择退菜理由，请重新操作。");
                                return false;
                            }
                            List<ByDntypeListItem> ByDntypeList = Common.GetAllFoodBackReason();
                            // The reason field is read as 2-character codes, so "0307" becomes
                            // "03" and "07". A numeric pair is matched against dnno left-padded
                            // with '0' to two digits, so dnno "3" matches "03". A numeric pair
                            // with no match is dropped, and a non-numeric pair is copied as it
                            // stands. Each kept piece is followed by '；'.
                            string[] splitedNote = Common.SplitByLenth(ThLiYou, 2);
                            StringBuilder notes = new StringBuilder();
                            foreach (string noten in splitedNote)
                            {
                                if (!Common.IsNumber(noten, 2))
                                {
                                    notes.AppendFormat("{0}；", noten);
                                }
                                else
                                {
                                    ByDntypeListItem ByDntypeItem = ByDntypeList.Where(o => Common.StringPadLeftChar(o.dnno, 2, '0') == noten).FirstOrDefault();
                                    if (ByDntypeItem != null)
                                    {
                                        notes.AppendFormat("{0}；", ByDntypeItem.dnname);
                                    }
                                }
                            }
                            // TrimEnd strips the trailing separator, so "A；B；" becomes "A；B".
                            var remarks = notes.ToString().TrimEnd('；');
                            #endregion
                            backDishesList.Add(new backDishesListItem
                            {
                                dishesNo = dish.dishesno,
                                count = thslValue,
                                remark = remarks,
                            });
                        }
                        else
                        {
                            // An unknown dish number is only noted in the summary. The loop
                            // carries on, and the post is still sent with whatever items were
                            // collected.
                            returnDishMsg = returnDishMsg + "菜品 " + CPH + "不存在";
                        }
                    }
                    // The logged-in user is sent as both backUser and grantUser. The terminal's
                    // table number is converted with Common.GetServerTableNo.
                    content = new backDishesBizContent()
                    {
                        isAll = 0,
                        tableNo =Common.GetServerTableNo(tableno),
                        backDishesList =backDishesList,
                        backUser = userItem.userno,
                        grantUser = userItem.userno
                    };
                    // The post replaces emessage with its own message, which is then shown in
                    // msgarr.
                    result = new dishback().post(content, out emessage,
                                        out responsestring);
                }
            }
            else
            {
                // Non-MSKD versions handle one record, arr[1], using the same field offsets as the
                // loop. An 8-character quantity width applies to both BL09 and BL11 here.
                string tableNo = Common.SubstringByte(arr[1], 0, 7).Trim();
                string CPH = Common.SubstringByte(arr[1], 8, 10).Trim();//菜品号
                string thsl = string.Empty;//退菜数量
                if (Common.DCJ_VERSION.StartsWith("BL09"))
                {
                    thsl = Common.SubstringByte(arr[1], 19, 8).Trim();
                }
                else if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL11)
                {
                    thsl = Common.SubstringByte(arr[1], 19, 8).Trim();
                }
                string ThLiYou = string.Empty;//退菜理由
                ThLiYou = Common.SubstringByte(arr[1], 33, 10).Trim();
                double thslValue;
                double.TryParse(thsl, out thslValue);
                // This uses the same fallback on the tail of the dish number that is explained
                // above.
                var dish = Common.AllDishesList.Where(a => a.mealorderno == CPH).FirstOrDefault();
                if (dish == null && CPH.Length >= 5)
                {
                    dish = Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(1, 4)).FirstOrDefault();
                }
                if (dish == null && CPH.Length >= 5)
                {
                    dish = Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(2, 3)).FirstOrDefault();
                }
                if (dish == null && CPH.Length >= 5)
                {
                    dish = Common.AllDishesList.Where(a => a.mealorderno == CPH.Substring(3, 2)).FirstOrDefault();
                }
                // The summary is reset and holds a single entry without a trailing separator.
                returnDishMsg = string.Empty;
                if (dish != null)
                {
                    returnDishMsg = string.Format("{0} {1}盘", dish.dishesname, thslValue);
                    if (dish.isnoweighing == 1)
                    {
                        returnDishMsg += "退菜失败!称重菜品请到收银台退菜。";
                        msgarr.Clear();
                        msgarr.Add(arr[0]);
                        msgarr.Add(returnDishMsg);
                        return false;
                    }
                    #region 获取退菜理由
                    if (string.IsNullOrEmpty(ThLiYou))
                    {
                        msgarr.Clear();
                        msgarr.Add(arr[0]);
                        msgarr.Add("未选择退菜理由，请重新操作。");
                        return false;
                    }
                    List<ByDntypeListItem> ByDntypeList = Common.GetAllFoodBackReason();
                    string[] splitedNote = Common.SplitByLenth(ThLiYou, 2);
                    StringBuilder notes = new StringBuilder();
                    foreach (string note in splitedNote)
                    {
                        if (!Common.IsNumber(note, 2))
                        {
                            notes.AppendFormat("{0}；", note);
                        }
                        else
                        {
                            ByDntypeListItem ByDntypeItem
 = ByDntypeList.Where(o => Common.StringPadLeftChar(o.dnno, 2, '0') == note).FirstOrDefault();
                            if (ByDntypeItem != null)
                            {
                                notes.AppendFormat("{0}；", ByDntypeItem.dnname);
                            }
                        }
                    }
                    var remarks = notes.ToString().TrimEnd('；');
                    #endregion
                    // A fresh list makes sure the post carries exactly this one item.
                    backDishesList = new List<backDishesListItem>();
                    backDishesList.Add(new backDishesListItem
                    {
                        dishesNo = dish.dishesno,
                        count = thslValue,
                        remark = remarks,
                    });
                    content = new backDishesBizContent()
                    {
                        isAll = 0,
                        tableNo = Common.GetServerTableNo(tableNo),
                        backDishesList = backDishesList,
                        backUser = userItem.userno,
                        grantUser = userItem.userno
                    };
                    // The post is sent only when the dish was found, so a failed lookup sends
                    // nothing.
                    result = new dishback().post(content, out emessage,
                                        out responsestring);
                }
                else
                {
                    // With no post, result stays false and emessage still holds the text that
                    // Valid set.
                    returnDishMsg = "菜品 " + CPH + "不存在";
                }

            }

            // Every path that gets this far reports arr[0], then the message from Valid or the
            // server, then the dish summary.
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.Add(emessage);
            msgarr.Add(returnDishMsg);
            return result;
        }
    }
}
