/*
 * Builds fixed-width text files for the terminal from service lists of reasons and requests. Each
 * list is fetched by sending a `dntype` value through `GetApi`. The public `...FileContent`
 * methods feed the private `GetFileContent`, which fetches one or two lists, orders them by
 * `order` and writes one line per row. Two layouts exist, chosen by `Common.DCJ_VERSION`. When
 * `Common.CREATE_FILE_IS_AUTO_CORRECTION` is off, validation messages are gathered into `errmsg`.
 * Two builders write fixed rows without calling the service.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// /api/KdsBizGetmethod/getByDntype
    /// </summary>
    public class getByDntype : BaseApi
    {
        /// <summary>
        /// Request body handed to `GetApi`; only `dntype` is set, and it selects which list the
        /// service returns.
        /// </summary>
        public class getByDntypeBizContent
        {

            /// <summary>
            /// 7 退菜原因，6	赠菜原因， 3 	客户要求
            /// </summary>
            public int dntype { get; set; }
        }


        #region 客户要求
        /// <summary>
        /// The list comes back as the return value, with status in `msg` and `code`. Callers in
        /// this class treat a non-null list with `code` "0" as success.
        /// </summary>
        public List<ByDntypeListItem> GetCustomersRequirement(out string msg, out string code)
        {
            return GetApi<ByDntypeListItem>(new getByDntypeBizContent { dntype = 3 }, out msg, out code);
        }

        #endregion

        /// <summary>
        /// Sends the same `dntype` 3 request as `GetCustomersRequirement`, so both return the same
        /// kind of list.
        /// </summary>
        public List<ByDntypeListItem> GetZFRequirement(out string msg, out string code)
        {
            return GetApi<ByDntypeListItem>(new getByDntypeBizContent { dntype = 3 }, out msg, out code);
        }

        #region 菜品退菜原因
        /// <summary>
        /// 退菜原因
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public List<ByDntypeListItem> GetFoodBackReason(out string msg, out string code)
        {
            return GetApi<ByDntypeListItem>(new getByDntypeBizContent { dntype = 7 }, out msg, out code);
        }
        /// <summary>
        /// 赠菜原因
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public List<ByDntypeListItem> GetFoodGiveReason(out string msg, out string code)
        {
            return GetApi<ByDntypeListItem>(new getByDntypeBizContent { dntype = 6 }, out msg, out code);
        }

        /// <summary>
        /// One row of a returned list. `dnno` becomes the code column of a file line, `dnname` the
        /// name column, and `order` the sort key.
        /// </summary>
        public class ByDntypeListItem
        {
            /// <summary>
            ///	主键id
            /// </summary>
            public int dnid { get; set; }
            /// <summary>
            ///编号
            /// </summary>
            public string dnno { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string dnname { get; set; }
            /// <summary>
            ///	顺序号
            /// </summary>
            public int order { get; set; }
            /// <summary>
            /// dntype=7,6,3	7为退菜原因，6为赠菜原因，3为客户要求
            /// </summary>
            public int dntype { get; set; }
            /// <summary>
            /// 本地编号
            /// </summary>
            public string local_dnno { get; set; }
        }
        #endregion

        #region 获取文件内容 退菜原因  客户要求
        /// <summary>
        /// Builds the fixed-width reason/request file. dntype 3 gives customer requests with
        /// 3-character codes and 16-byte names; any other value gives return reasons with
        /// 2-character codes and 20-byte names, plus gift reasons in the version-specific branch.
        /// Validation messages pile up in errmsg and never stop the output; a row whose code is null
        /// is left out. A failed service call gives empty content, with its message (or code) in
        /// errmsg.
        /// </summary>
        private string GetFileContent(List<getMenuPractice.getMenuPracticeListItem> plist, int dntype, out string errmsg)
        {
            // These defaults hold for `dntype` 3. The `else` branch keeps the 2-character code but
            // widens the name to 20.
            int maxnolength = 2;
            int maxlength = 16;
            errmsg = "";
            StringBuilder txtContent = new StringBuilder();

            string msg;
            string code;
            // `giveReasons` stays null for `dntype` 3 and is read only in the version-specific
            // layout for other types.
            List<getByDntype.ByDntypeListItem> reasons = null;
            List<getByDntype.ByDntypeListItem> giveReasons = null;
            // Any dntype other than 3 takes this branch, so callers passing 6 still get return
            // reasons in reasons and gift reasons in giveReasons.
            if (dntype == 3)       //客户要求
            {
                reasons = GetCustomersRequirement(out msg, out code); //客户要求
                maxnolength = 3;
            }
            else
            {
                reasons = GetFoodBackReason(out msg, out code); //退菜原因
                // The gift reasons are asked for only when the return reasons came, so msg and code
                // below are those of the first call that failed.
                if (reasons != null && code == "0")
                {
                    giveReasons = GetFoodGiveReason(out msg, out code);//赠菜原因
                }
                maxlength = 20;
            }
            // On failure, `errmsg` takes the service message, or the code when the message is
            // empty, and no partial content is returned.
            if (reasons == null || code != "0")
            {
                errmsg = string.IsNullOrEmpty(msg) ? code : msg;
                return string.Empty;
            }

            // Selects the layout. The version-specific one writes extra trailing columns for
            // requests, or a second block of gift reasons. The other layout writes only `reasons`.
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                if (dntype == 3)       //客户要求
                {
                    // `OrderBy` is stable, so rows with equal `order` keep the service's order.
                    reasons = reasons.OrderBy(o => o.order).ToList();
                    foreach (var item in reasons)
                    {
                        if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                        {
                            // The match list includes the item itself. So two rows A and B sharing
                            // code "01" give four messages: A against A, A against B, B against A
                            // and B against B.
                            var chklist = reasons.Where(a => a.dnno == item.dnno).ToList();
                            if (chklist.Count() > 1)
                            {
                                foreach (var check in chklist)
                                {
                                    errmsg += string.Format("{1}编号【{0}】与{3}【{2}】重复。\r\n", item.dnno, item.dnname, check.dnno, check.dnname);
                                }
                            }

                            // This check only records a message. The row is still written below,
                            // with its code cut or padded.
                            if (string.IsNullOrEmpty(item.dnno) || item.dnno.Length > maxnolength)
                            {
                                errmsg += string.Format("{1}编号错误【{0}】，不能超过{2}位。\r\n", item.dnno, item.dnname, maxnolength);
                            }
                        }

                        // A null code ends the row here in every layout. An empty code passes on
                        // and is padded.
                        if (item.dnno == null)
                        {
                            continue;
                        }
                        // A too-long code keeps its last characters: "1234" with `maxnolength` 3
                        // gives "234". Shorter codes go through `StringPadLeftChar` with '0'.
                        if (item.dnno.Length > maxnolength)
                        {
                            txtContent.Append(item.dnno.Substring(item.dnno.Length - maxnolength));
                        }
                        else
                        {
                            txtContent.Append(Common.StringPadLeftChar(item.dnno, maxnolength, '0'));
                        }

                        txtContent.Append(Common.DC_FIELDS_SP);
                        // Name width is measured in bytes of `Encoding.Default`. A name over
                        // `maxlength` is cut by `SubstringByte` before padding.
                        if (System.Text.Encoding.Default.GetBytes(item.dnname).Length > maxlength)
                        {
                            txtContent.Append(Common.StringPadRightChar(Common.SubstringByte(item.dnname, 0, maxlength), maxlength));
                        }
                        else
                        {
                            txtContent.Append(Common.StringPadRightChar(item.dnname, maxlength));
                        }

                        // After the name come fixed columns: four spaces, "01", a two-wide flag, a
                        // two-wide "0", nine spaces and another two-wide "0".
                        txtContent.Append("    ");
                        txtContent.Append("01");
                        // Codes starting with "9" get flag "2" in this column, others "0",
                        // including an empty dnno.
                        if (item.dnno.StartsWith("9", StringComparison.Ordinal))
                        {
                            txtContent.Append(Common.StringPadRightChar("2", 2));
                        }
                        else
                        {
                            txtContent.Append(Common.StringPadRightChar("0", 2));
                        }
                        txtContent.Append(Common.StringPadRightChar("0", 2));
                        txtContent.Append("         ");
                        txtContent.Append(Common.StringPadRightChar("0", 2));

                        // Every row ends with CRLF. The last one is trimmed off at the end of the
                        // method.
                        txtContent.Append("\r\n");
                    }
                }
                else
                {
                    // Return and gift lists are sorted separately, and all return rows come before
                    // all gift rows.
                    reasons = reasons.OrderBy(o => o.order).ToList();
                    // The code reaches this point only when the gift call also returned code "0",
                    // because its `code` is the one checked earlier.
                    giveReasons = giveReasons.OrderBy(o => o.order).ToList();
                    foreach (var item in reasons)
                    {
                        if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                        {
                            var chklist = reasons.Where(a => a.dnno == item.dnno).ToList();
                            if (chklist.Count() > 1)
                            {
                                foreach (var check in chklist)
                                {
                                    errmsg += string.Format("{1}编号【{0}】与{3}【{2}】重复。\r\n", item.dnno, item.dnname, check.dnno, check.dnname);
                                }
                            }

                            if (string.IsNullOrEmpty(item.dnno) || item.dnno.Length > maxnolength)
                            {
                                errmsg += string.Format("{1}编号错误【{0}】，不能超过{2}位。\r\n", item.dnno, item.dnname, maxnolength);
                            }
                        }

                        if (item.dnno == null)
                        {
                            continue;
                        }
                        if (item.dnno.Length > maxnolength)
                        {
                            txtContent.Append(item.dnno.Substring(item.dnno.Length - maxnolength));
                        }
                        else
                        {
                            txtContent.Append(Common.StringPadLeftChar(item.dnno, maxnolength, '0'));
                        }
                        txtContent.Append(Common.DC_FIELDS_SP);
                        // This layout pads the name through `StringPadRightChar` without a byte
                        // cut, unlike the request layout.
                        txtContent.Append(Common.StringPadRightChar(item.dnname, maxlength));
                        // Rows from `reasons` end with "01" and rows from `giveReasons` end with
                        // "02" (see the gift loop). This marker is the only difference between the
                        // two loops' output.
                        txtContent.Append("01");
                        txtContent.Append("\r\n");
                    }
                    //退菜和赠菜分开编号
                    foreach (var item in giveReasons)
                    {
                        if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                        {
                            // Duplicates are checked only within giveReasons, because return and gift
                            // codes are numbered separately.
                            var chklist = giveReasons.Where(a => a.dnno == item.dnno).ToList();
                            if (chklist.Count() > 1)
                            {
                                foreach (var check in chklist)
                                {
                                    errmsg += string.Format("{1}编号【{0}】与{3}【{2}】重复。\r\n", item.dnno, item.dnname, check.dnno, check.dnname);
                                }
                            }

                            if (string.IsNullOrEmpty(item.dnno) || item.dnno.Length > maxnolength)
                            {
                                errmsg += string.Format("{1}编号错误【{0}】，不能超过{2}位。\r\n", item.dnno, item.dnname, maxnolength);
                            }
                        }

                        if (item.dnno == null)
                        {
                            continue;
                        }
                        if (item.dnno.Length > maxnolength)
                        {
                            txtContent.Append(item.dnno.Substring(item.dnno.Length - maxnolength));
                        }
                        else
                        {
                            txtContent.Append(Common.StringPadLeftChar(item.dnno, maxnolength, '0'));
                        }
                        txtContent.Append(Common.DC_FIELDS_SP);
                        txtContent.Append(Common.StringPadRightChar(item.dnname, maxlength));
                        txtContent.Append("02");
                        txtContent.Append("\r\n");
                    }
                }
            }
            else
            {
                // Only `reasons` is written in this layout, even when `giveReasons` was fetched.
                reasons = reasons.OrderBy(o => o.order).ToList();
                foreach (var item in reasons)
                {
                    if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                    {
                        // Both codes pass through the same `StringPadLeftChar(…, 4, '0')` call
                        // before comparing, so the duplicate test runs on the normalised codes,
                        // not the raw strings.
                        var chklist = reasons.Where(a => Common.StringPadLeftChar(a.dnno, 4, '0') == Common.StringPadLeftChar(item.dnno, 4, '0')).ToList();
                        if (chklist.Count() > 1)
                        {
                            foreach (var check in chklist)
                            {
                                errmsg += string.Format("{1}编号【{0}】与{3}【{2}】重复。\r\n", item.dnno, item.dnname, check.dnno, check.dnname);
                            }
                        }

                        // Customer requests are also checked against the practice list. `plist` is
                        // read only under `dntype` 3. The one-argument overload passes null but is
                        // called with 7 in the code shown.
                        if (dntype == 3)       //客户要求
                        {
                            var chklist2 = plist.Where(o => Common.StringPadLeftChar(o.practiceno, 4, '0') == Common.StringPadLeftChar(item.dnno, 4, '0')).ToList();
                            if (chklist2.Count() > 0)
                            {
                                foreach (var check in chklist2)
                                {
                                    errmsg += string.Format("{1}编号【{0}】与{3}【{2}】重复。\r\n", item.dnno, item.dnname, check.practiceno, check.practicename);
                                }
                            }
                        }

                        // An empty code is always reported. A code that is too long is reported
                        // only for 2-character codes; 3-character request codes that are too long
                        // are cut silently.
                        if (string.IsNullOrEmpty(item.dnno))
                        {
                            errmsg += string.Format("{1}编号错误【{0}】，不能超过{2}位。\r\n", item.dnno, item.dnname, maxnolength);
                        }
                        else if (maxnolength == 2 && item.dnno.Length > maxnolength)
                        {
                            errmsg += string.Format("{1}编号错误【{0}】，不能超过{2}位。\r\n", item.dnno, item.dnname, maxnolength);
                        }
                        // Request rows whose code satisfies `Common.CheckPracticeNo` are left out
                        // of the file. This skip sits inside the validation block, so with
                        // auto-correction on, those rows are written.
                        if (maxnolength == 3 && Common.CheckPracticeNo(item.dnno))
                        {
                            continue;
                        }
                    }

                    if (item.dnno == null)
                    {
                        continue;
                    }
                    if (item.dnno.Length > maxnolength)
                    {
                        txtContent.Append(item.dnno.Substring(item.dnno.Length - maxnolength));
                    }
                    else
                    {
                        txtContent.Append(Common.StringPadLeftChar(item.dnno, maxnolength, '0'));
                    }
                    txtContent.Append(Common.DC_FIELDS_SP);
                    // The name is cut with `bSubstring` to `maxlength`, then padded to
                    // `maxlength`. Four spaces follow it.
                    txtContent.Append(Common.StringPadRightChar(PelvaVia.Catering.Commons.bSubstringClass.bSubstring(item.dnname, 0, maxlength), maxlength));
                    txtContent.Append("    ");
                    txtContent.Append("\r\n");
                }
            }




            // Trimming removes every trailing CR and LF, so the content has no final line break.
            // Callers that join contents add their own "\r\n".
            return txtContent.ToString().TrimEnd(new[] { '\r', '\n' });
        }

        /// <summary>
        /// 创建起菜状态
        /// </summary>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public string CreateQiCaiStatusFileContent(out string errmsg)
        {
            // Builds two fixed rows without a service call, so `errmsg` is always empty. Each row
            // is a one-character value followed by a name padded to 10.
            errmsg = "";
            StringBuilder txtContent = new StringBuilder();
            txtContent.Append("0");
            txtContent.Append(Common.StringPadRightChar("即起", 10));
            txtContent.Append("\r\n");
            txtContent.Append("1");
            txtContent.Append(Common.StringPadRightChar("叫起", 10));
            txtContent.Append("\r\n");
            return txtContent.ToString().TrimEnd(new[] { '\r', '\n' });
        }

        /// <summary>
        /// 创建文件内容
        /// </summary>
        /// <param name="dntype"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        private string GetFileContent(int dntype, out string errmsg)
        {
            // Passes a null practice list. That is usable only because the practice cross-check
            // runs under `dntype` 3 alone.
            return GetFileContent(null, dntype, out errmsg);
        }

        /// <summary>
        /// 创建客户要求
        /// </summary>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public string GetCustomersRequirementFileContent(out string errmsg)
        {
            List<getMenuPractice.getMenuPracticeListItem> plist;
            // Operands are evaluated left to right, so `GetPracticeFileContent` fills `plist`
            // before `GetFileContent` uses it for the cross-check. If the request fetch fails, the
            // result is the practice content plus a trailing "\r\n".
            return new getMenuPractice().GetPracticeFileContent(out plist) + "\r\n" + GetFileContent(plist, 3, out errmsg);
        }

        /// <summary>
        /// Returns one fixed row: code "01", the field separator, then a name padded to 10. There
        /// is no service call, and `errmsg` is always empty.
        /// </summary>
        public string GetCustomersTypeRequirementFileContent(out string errmsg)
        {
            StringBuilder txtContent = new StringBuilder();

            txtContent.Append("01");
            txtContent.Append(Common.DC_FIELDS_SP);
            txtContent.Append(Common.StringPadRightChar("全部", 10));
            txtContent.Append("\r\n");
            errmsg = "";
            return txtContent.ToString().TrimEnd(new[] { '\r', '\n' });
        }

        /// <summary>
        /// 创建退菜原因
        /// </summary>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public string GetFoodBackReasonFileContent(out string errmsg)
        {
            // Type 7 gives return reasons. In the version-specific layout, the gift reasons are
            // appended after them.
            return GetFileContent(7, out errmsg);
        }
        #endregion
    }
}
