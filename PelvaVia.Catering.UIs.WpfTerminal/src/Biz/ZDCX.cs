/*
 * Builds the bill-enquiry reply for a terminal. Exec takes a command line and a table field,
 * checks the terminal's session, asks getMenuByTable for today's bill on that table and turns the
 * first bill returned into display lines. Every returned list starts with the original command
 * line, followed by an error text, a no-bill notice or the formatted bill. Each line is laid out
 * in one of two formats, chosen by Common.DCJ_VERSION. The BL09_MSKD_1_3 layout uses three 20-wide
 * columns and prefixes rows with markers from rowEdit or rowNoEdit_NoDishes. The other layout
 * packs name, quantity and amount into widths 10, 3 and 7. Dish rows come first, followed by fee,
 * total and discount rows.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    /// <summary>
    /// Declares no fields, so each Exec call builds its reply from scratch. Only the session lookup
    /// in BizClass.Valid and the shared Common settings carry over between calls.
    /// </summary>
    public class ZDCX : BizClass
    {
        /// <summary>
        /// arr[0] is the command line: a four-character command in positions 0–3 and a
        /// three-character department code in positions 5–7. It needs at least 8 characters, or
        /// Substring throws. arr[1] carries the table number. msgarr is filled on every return
        /// path, and arr[0] is always its first element.
        /// </summary>
        public bool Exec(String[] arr, out List<string> msgarr)
        {
            // Out parameters must be assigned before any return, so msgarr is created before the
            // first check that can exit.
            msgarr = new List<string>();
            getSessionbl.SessionblListItem sessionbl = null;
            String cmd = arr[0].Substring(0, 4).Trim();
            // Characters 5–7, trimmed, give the department passed to Valid; character 4 is not
            // read.
            String tabledeparatment = arr[0].Substring(5, 3).Trim();
            String err;
            // Valid (from BizClass) looks up the session for this department. On failure the reply
            // is the echoed command plus Valid's error text.
            if (!Valid(tabledeparatment, out sessionbl, out err))
            {
                msgarr.Clear();
                msgarr.Add(arr[0]); msgarr.Add(err);
                return false;
            }
            // Valid can succeed yet yield no session. That case is reported as 未登录 (not logged in)
            // instead of going on to query with a null user number.
            if (sessionbl == null)
            {
                msgarr.Clear();
                msgarr.Add(arr[0]); msgarr.Add("未登录");
                return false;
            }
            String _tableno = "";
            // The table field is read differently per version. 1_3 takes all of arr[1] minus
            // trailing spaces. Other versions take the first seven characters, so arr[1] must be
            // at least 7 long there; for example "A12    X" gives "A12". The result goes through
            // Common.GetServerTableNo to become the tableno sent in the query.
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                _tableno = Common.GetServerTableNo(arr[1].Substring(0, arr[1].Length).TrimEnd());
            }
            else
            {
                _tableno = Common.GetServerTableNo(arr[1].Substring(0, 7).TrimEnd());
            }
            // tempList collects the body lines, which are appended after the echoed command at the
            // end.
            List<String> tempList = new List<string>();
            // The query combines the current period id from getPeriodTime, today's date as
            // yyyy-MM-dd, the table number and the session's user number. The err and displayhtml
            // values it returns are not read here, so an empty result just shows the no-bill
            // notice.
            int ptid = new getPeriodTime().GetPeriodTimeId();
            bool success = false;
            String displayhtml;
            var model = new getMenuByTable().get(new getMenuByTable.getMenuByTableBizContent()
            {
                ptid = ptid,
                time = DateTime.Now.ToString("yyyy-MM-dd"),
                tableno = _tableno,
                epno = sessionbl.userno
            }, out err, out displayhtml);
            // Only the first bill in the result is printed.
            if (model.Count > 0)
            {
                var item = model[0];
                // The 1_3 header is one line: table number and name, table count (桌), persons (人),
                // bill number and total (消费合计). A column-title line for item name, quantity and
                // amount follows it. Because the total appears here, the 1_3 layout skips the
                // separate total row further down.
                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                {
                    // Money and quantities throughout use the "#.##" format: 12.5 prints as
                    // "12.5", 3.456 as "3.46" and 3 as "3". A value of 0 prints as an empty
                    // string, leaving that column blank.
                    tempList.Add(String.Format("{0}{1}{2}",
                        Common.StringPadRightChar(String.Format("台号：{0}{1}", item.tableno, String.IsNullOrEmpty(item.tablename) ? "" : String.Format("-{0}", item.tablename)), 10),
                        Common.StringPadLeftChar(String.Format(" {0}桌", item.tables), 3),
                        Common.StringPadLeftChar(String.Format(" {0}人", item.member), 7)
                        ) + String.Format("    账单号：{0}", item.billno) + String.Format("{0}{1}{2}",
                        Common.StringPadRightChar("  消费合计", 13),
                        "",
                        Common.StringPadLeftChar(item.consume.ToString("#.##"), 7)));
                    tempList.Add(String.Format("品项名称             数量                 金额                "));
                }
                else
                {
                    // In the other layout, the header holds the table number with its name cut to
                    // 8 by bSubstring, then tables and persons. The bill number goes on a second
                    // line after NO., and the total appears later, after the fee rows.
                    tempList.Add(String.Format("{0}{1}{2}",
                        Common.StringPadRightChar(String.Format("{0}{1}", item.tableno, String.IsNullOrEmpty(item.tablename) ? "" : String.Format("-{0}", Commons.bSubstringClass.bSubstring(item.tablename, 0, 8))), 10),
                        Common.StringPadLeftChar(String.Format("{0}桌", item.tables), 3),
                        String.Format("{0}人", item.member)
                        ));
                    tempList.Add(String.Format("NO.{0}", item.billno));
                }
                // Dish rows and every fee row sit inside this check, so a bill with an empty list
                // prints only its header lines.
                if (item.list.Count > 0)
                {
                    var row_edit = "";
                    var row_no_edit = "";
                    // In 1_3, row_edit holds the fixed prefix from rowNoEdit_NoDishes and is used
                    // on practice, topping and fee rows. row_no_edit is rebuilt per dish from
                    // rowEdit with that dish's mealorderno and is used only on the dish's main
                    // row. In the other layout both stay empty.
                    if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                    {
                        row_edit = rowNoEdit_NoDishes();
                    }
                    foreach (var itemm in item.list)
                    {
                        // Reset for each dish, so one dish's order number never appears on the
                        // next dish's row.
                        row_no_edit = "";
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            row_no_edit = rowEdit(itemm);
                        }
                        // Only rows with packagezfflag 0 print as dishes. Other rows are skipped
                        // here and only count toward a parent's price in the non-weighed branch,
                        // when their packageitemid matches that parent's billdetailedid.
                        if (itemm.packagezfflag == 0)
                        {
                            // When isnoweighing is 1, the quantity column shows czcount and the
                            // amount is price × czcount; for example, price 40 and czcount 1.5
                            // give 60. The name column shows dishesname followed by count and
                            // dnname in parentheses. Package children are not summed on this path.
                            if (itemm.isnoweighing == 1)
                            {
                                // With an empty practice name only the dish row prints; otherwise
                                // a second 做法 (practice) row follows it.
                                if (itemm.practicename == "")
                                {
                                    if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                                    {
                                        tempList.Add(row_no_edit + String.Format("{0}{1}{2}",
                                            Common.StringPadRightChar(Commons.bSubstringClass.bSubstring(String.Format("{0}({1}{2})", itemm.dishesname, itemm.count, itemm.dnname), 0, 10), 10),
                                            Common.StringPadLeftChar(String.Format("{0}", itemm.czcount.ToString("#.##")), 3),
                                            Common.StringPadLeftChar((itemm.price * itemm.czcount).ToString("#.##"), 7)
                                            ));
                                    }
                                    else
                                    {
                                        // This layout cuts each column to its width before
                                        // padding, so a long quantity or amount is truncated
                                        // instead of widening the line.
                                        tempList.Add(String.Format("{0}{1}{2}",
                                            Common.StringPadRightChar(Commons.bSubstringClass.bSubstring(String.Format("{0}({1}{2})", itemm.dishesname, itemm.count, itemm.dnname), 0, 10), 10),
                                            Common.StringPadLeftChar(Commons.bSubstringClass.bSubstring(String.Format("{0}", itemm.czcount.ToString("#.##")).ToString(), 0, 3), 3),
                                            Common.StringPadLeftChar(Commons.bSubstringClass.bSubstring((itemm.price * itemm.czcount).ToString("#.##"), 0, 7), 7)
                                            ));
                                    }
                                }
                                else
                                {
                                    // The practice charge scales with count when practicetype is 0
                                    // and with czcount otherwise. For example, practiceamount 2
                                    // and count 3 give quantity 3 and amount 6.
                                    double countee = 0, amount = 0;
                                    if (itemm.practicetype == 0)
                                    {
                                        countee = itemm.count;
                                        amount = itemm.practiceamount * itemm.count;
                                    }
                                    else
                                    {
                                        countee = itemm.czcount;
                                        amount = itemm.practiceamount * itemm.czcount;
                                    }

                                    if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                                    {
                                        // 1_3 rows here cut the name with Common.SubstringByte and
                                        // use three 20-wide columns joined by single spaces. The
                                        // dish row carries the order-number prefix; the practice
                                        // row carries the fixed prefix.
                                        tempList.Add(row_no_edit + String.Format("{0} {1} {2}",
                                            Common.StringPadRightChar(Common.SubstringByte(String.Format("{0}({1}{2})", itemm.dishesname, itemm.count, itemm.dnname), 0, 20), 20),
                                            Common.StringPadRightChar(String.Format("{0}", itemm.czcount.ToString("#.##")), 20),
                                            Common.StringPadRightChar((itemm.price * itemm.czcount).ToString("#.##"), 20)
                                            ));
                                        tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                            Common.StringPadRightChar(Common.SubstringByte("做法:" + itemm.practicename, 0, 20), 20),
                                            Common.StringPadRightChar(String.Format("{0}", countee.ToString("#.##")), 20),
                                            Common.StringPadRightChar(amount.ToString("#.##"), 20)
                                            ));
                                    }
                                    else
                                    {
                                        tempList.Add(String.Format("{0}{1}{2}",
                                            Common.StringPadRightChar(Common.SubstringByte(String.Format("{0}({1}{2})", itemm.dishesname, itemm.count, itemm.dnname), 0, 10), 10),
                                            Common.StringPadLeftChar(String.Format("{0}", itemm.czcount.ToString("#.##")), 3),
                                            Common.StringPadLeftChar((itemm.price * itemm.czcount).ToString("#.##"), 7)
                                            ));
                                        tempList.Add(String.Format("{0}{1}{2}",
                                            Common.StringPadRightChar(Common.SubstringByte("做法:" + itemm.practicename, 0, 10), 10),
                                            Common.StringPadLeftChar(String.Format("{0}", countee.ToString("#.##")), 3),
                                            Common.StringPadLeftChar(amount.ToString("#.##"), 7)
                                            ));
                                    }
                                }
                            }
                            else
                            {
                                // For a non-weighed dish, the price starts at price × count. Every
                                // row in the bill whose packageitemid equals this dish's
                                // billdetailedid then adds its rpjiajiaamount when its
                                // packagezfflag is 2, plus count × pricea for each of its
                                // toppings. Example: price 30 and count 2 give 60; one child with
                                // flag 2, rpjiajiaamount 5 and a topping of 2 at 3 brings it to 60
                                // + 5 + 6 = 71.
                                double price = itemm.price * itemm.count;
                                var lpjjlist = item.list.Where(s => s.packageitemid == itemm.billdetailedid).ToList<getMenuByTable.getMenuByTableMenuListItem>();
                                foreach (var itemItem in lpjjlist)
                                {
                                    if (itemItem.packagezfflag == 2)
                                    {
                                        price += itemItem.rpjiajiaamount;
                                    }
                                    if (itemItem.toppings != null && itemItem.toppings.Count > 0)
                                    {
                                        foreach (var tot in itemItem.toppings)
                                        {
                                            price += tot.count * tot.pricea;
                                        }
                                    }
                                }
                                // On this path the quantity column shows count rather than
                                // czcount, and the amount is the package-inclusive price from
                                // above.
                                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                                {
                                    tempList.Add(row_no_edit + String.Format("{0} {1} {2}",
                                        Common.StringPadRightChar(Commons.bSubstringClass.bSubstring(itemm.dishesname, 0, 20), 20),
                                        Common.StringPadRightChar(String.Format("{0}", itemm.count.ToString("#.##")), 20),
                                        Common.StringPadRightChar(price.ToString("#.##"), 20)
                                        ));
                                }
                                else
                                {
                                    tempList.Add(String.Format("{0}{1}{2}",
                                        Common.StringPadRightChar(Commons.bSubstringClass.bSubstring(itemm.dishesname, 0, 10), 10),
                                        Common.StringPadLeftChar(String.Format("{0}", itemm.count.ToString("#.##")), 3),
                                        Common.StringPadLeftChar(price.ToString("#.##"), 7)
                                        ));
                                }
                                // The practice row uses the same count/czcount rule as the weighed
                                // path. It prints after the dish row, and the dish's printed price
                                // does not include the practice amount.
                                if (itemm.practicename != "")
                                {
                                    double countee = 0, amount = 0;
                                    if (itemm.practicetype == 0)
                                    {
                                        countee = itemm.count;
                                        amount = itemm.practiceamount * itemm.count;
                                    }
                                    else
                                    {
                                        countee = itemm.czcount;
                                        amount = itemm.practiceamount * itemm.czcount;
                                    }
                                    if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                                    {
                                        tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                            Common.StringPadRightChar(Common.SubstringByte("做法:" + itemm.practicename, 0, 20), 20),
                                            Common.StringPadRightChar(String.Format("{0}", countee.ToString("#.##")), 20),
                                            Common.StringPadRightChar(amount.ToString("#.##"), 20)
                                            ));
                                    }
                                    else
                                    {
                                        tempList.Add(String.Format("{0}{1}{2}",
                                            Common.StringPadRightChar(Common.SubstringByte("做法:" + itemm.practicename, 0, 10), 10),
                                            Common.StringPadLeftChar(String.Format("{0}", countee.ToString("#.##")), 3),
                                            Common.StringPadLeftChar(amount.ToString("#.##"), 7)
                                            ));
                                    }
                                }
                            }
                            // Each printed dish's own toppings follow its rows, one row per
                            // topping, with amount pricea × count; for example, 3 at 2.5 gives
                            // 7.5. They print on both branches. On the non-weighed branch they are
                            // separate from the children's toppings already folded into the dish
                            // price.
                            if (itemm.toppings != null)
                            {
                                if (itemm.toppings.Count > 0)
                                {
                                    foreach (var tO in itemm.toppings)
                                    {
                                        double pricee = 0;
                                        double topping_quantity = tO.count;
                                        pricee = tO.pricea * tO.count;
                                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                                        {
                                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                                Common.StringPadRightChar(Commons.bSubstringClass.bSubstring(tO.tpname, 0, 20), 20),
                                                Common.StringPadRightChar(String.Format("{0}", topping_quantity.ToString("#.##")), 20),
                                                Common.StringPadRightChar(pricee.ToString("#.##"), 20)
                                                ));
                                        }
                                        else
                                        {
                                            tempList.Add(String.Format("{0}{1}{2}",
                                                Common.StringPadRightChar(Commons.bSubstringClass.bSubstring(tO.tpname, 0, 10), 10),
                                                Common.StringPadLeftChar(String.Format("{0}", topping_quantity.ToString("#.##")), 3),
                                                Common.StringPadLeftChar(pricee.ToString("#.##"), 7)
                                                ));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Fee rows have no quantity, so 1_3 puts "-" in that column. The other layout
                    // uses a 13-wide label, an empty middle and a 7-wide amount. Each fee row
                    // prints only when its amount is above zero, in this order: packing, tea,
                    // service, total (non-1_3 only), gift, single-item discount, discount,
                    // rounding.
                    String kg = "-";
                    // 包装费 is the packing fee row.
                    if (item.packing > 0)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar("包装费", 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.packing.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar("包装费", 13),
                                "",
                                Common.StringPadLeftChar(item.packing.ToString("#.##"), 7)
                                ));
                        }
                    }
                    // The tea row's label is item.teaname as given, padded without being cut
                    // first.
                    if (item.teaamount > 0)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar(item.teaname, 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.teaamount.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar(item.teaname, 13),
                                "",
                                Common.StringPadLeftChar(item.teaamount.ToString("#.##"), 7)
                                ));
                        }
                    }
                    if (item.serviceamount > 0/*服务费*/)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar("服务费", 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.serviceamount.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar("服务费", 13),
                                "",
                                Common.StringPadLeftChar(item.serviceamount.ToString("#.##"), 7)
                                ));
                        }
                    }
                    // The separate total row appears only outside 1_3, because 1_3 already shows
                    // the total in its header.
                    if (Common.DCJ_VERSION != Common.DCJ_VERSION_BL09_MSKD_1_3)
                    {
                        tempList.Add(String.Format("{0}{1}{2}",
                            Common.StringPadRightChar("消费合计", 13),
                            "",
                            Common.StringPadLeftChar(item.consume.ToString("#.##"), 7)
                            ));
                    }
                    // 赠送 (gift) row shows freeamount.
                    if (item.freeamount > 0)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar("赠送", 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.freeamount.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar("赠送", 13),
                                "",
                                Common.StringPadLeftChar(item.freeamount.ToString("#.##"), 7)
                                ));
                        }
                    }
                    // discountscheme prints as an amount under 单品折扣 (single-item discount), in the
                    // same money format as the other rows.
                    if (item.discountscheme > 0)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar("单品折扣", 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.discountscheme.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar("单品折扣", 13),
                                "",
                                Common.StringPadLeftChar(item.discountscheme.ToString("#.##"), 7)
                                ));
                        }
                    }
                    // A null or empty discountname falls back to the label 折扣; otherwise the name
                    // is cut by Common.SubstringByte to the label width, 20 or 13.
                    if (item.discountamount > 0)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar(String.IsNullOrEmpty(item.discountname) ? "折扣" : Common.SubstringByte(item.discountname, 0, 20), 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.discountamount.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar((String.IsNullOrEmpty(item.discountname) ? "折扣" : Common.SubstringByte(item.discountname, 0, 13)), 13),
                                "",
                                Common.StringPadLeftChar(item.discountamount.ToString("#.##"), 7)
                                ));
                        }
                    }
                    // 抹零 (rounding-off) is the last row printed.
                    if (item.changeamount > 0)
                    {
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            tempList.Add(row_edit + String.Format("{0} {1} {2}",
                                Common.StringPadRightChar("抹零", 20),
                                Common.StringPadRightChar(String.Format("{0}", kg), 20),
                                Common.StringPadRightChar(item.changeamount.ToString("#.##"), 20)
                                ));
                        }
                        else
                        {
                            tempList.Add(String.Format("{0}{1}{2}",
                                Common.StringPadRightChar("抹零", 13),
                                "",
                                Common.StringPadLeftChar(item.changeamount.ToString("#.##"), 7)
                                ));
                        }
                    }
                }
            }
            else
            {
                // With no bill for the table, the body is the single line 暂无账单数据 (no bill data
                // yet).
                tempList.Add("暂无账单数据");
            }
            // Cleared and refilled so the reply is exactly the echoed command followed by the body
            // lines.
            msgarr.Clear();
            msgarr.Add(arr[0]);
            msgarr.AddRange(tempList);
            return success;
        }
        /// <summary>
        /// Pads the dish's mealorderno with spaces to 5 characters, then appends fixed marker text.
        /// For example, mealorderno 12 gives "12   " followed by the markers.
        /// </summary>
        private static string rowEdit(getMenuByTable.getMenuByTableMenuListItem item)
        {
            return Common.StringPadRightChar(item.mealorderno.ToString(), 5, ' ') + " FF000000 FFFFFFFF ";
        }
        /// <summary>
        /// Same order-number padding as rowEdit, followed by a different fixed marker.
        /// </summary>
        private static string rowNoEdit(getMenuByTable.getMenuByTableMenuListItem item)
        {
            return Common.StringPadRightChar(item.mealorderno.ToString(), 5, ' ') + " 00000000 FFFFFFFF ";
        }
        /// <summary>
        /// Puts the fixed text "AAAAA" in the 5-character order-number slot, so rows not tied to
        /// one dish share a single prefix; the markers match rowNoEdit.
        /// </summary>
        private static string rowNoEdit_NoDishes()
        {
            return Common.StringPadRightChar("AAAAA", 5, ' ') + " 00000000 FFFFFFFF ";
        }
    }
}
