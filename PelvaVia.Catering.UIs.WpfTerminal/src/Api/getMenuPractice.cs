/*
 * Fetches the cooking methods from the service through BaseApi.GetApi and keeps the enabled ones
 * (status 1) that Common.CheckPracticeNo rejects, ordered by number. getMenuPracticeList returns
 * that selection as new items. GetPracticeFileContent renders the same selection as fixed-width
 * text lines and also returns the items through its out list. Both shorten or pad each number to
 * three characters with getPracticeNo, so the two outputs list the same entries with the same
 * numbers.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getMenuPractice : BaseApi
    {


        /// <summary>
        /// Passes the service's message and code back unchanged; both callers in this class ignore
        /// them.
        /// </summary>
        public List<getMenuPracticeListItem> get(out string msg, out string code)
        {
            return GetApi<getMenuPracticeListItem>(out msg, out code);
        }

        /// <summary>
        /// Returns the cooking methods with status 1, sorted by number, and keeps only those that
        /// fail Common.CheckPracticeNo. Each kept entry has its number normalised to three
        /// characters.
        /// </summary>
        public List<getMenuPracticeListItem> getMenuPracticeList()
        {
            string errmsg, code;
            // OrderBy compares the numbers as text, so "10" sorts before "9". Filtering and
            // sorting happen before getPracticeNo runs, so the order follows the service's
            // numbers, not the three-character ones.
            List<getMenuPracticeListItem> lst = this.get(out errmsg, out code).Where(oo => oo.status == 1).ToList().OrderBy(o => o.practiceno).ToList();
            List<getMenuPracticeListItem> resultlist = new List<getMenuPracticeListItem>();
            foreach (getMenuPracticeListItem item in lst)
            {
                string pcnostr = item.practiceno;
                if (!Common.CheckPracticeNo(item.practiceno))
                {
                    pcnostr = this.getPracticeNo(item);
                    // The copy takes the three-character number and five other fields; mnemonic
                    // stays null and status stays 0 in the returned items.
                    resultlist.Add(new getMenuPracticeListItem()
                    {
                        practiceno = pcnostr,
                        countprice = item.countprice,
                        order = item.order,
                        practiceid = item.practiceid,
                        practicename = item.practicename,
                        price = item.price,
                    });
                }
            }
            return resultlist;
        }
        /// <summary>
        /// Keeps the last three characters of a longer number, so "12345" becomes "345"; a number
        /// of three characters or fewer goes to Common.StringPadLeftChar with width 3 and fill '0'.
        /// </summary>
        private string getPracticeNo(getMenuPracticeListItem item)
        {
            string pcnostr;
            if (item.practiceno.Length > 3)
            {
                pcnostr = item.practiceno.Substring(item.practiceno.Length - 3);
            }
            else
            {
                pcnostr = Common.StringPadLeftChar(item.practiceno, 3, '0');
            }
            return pcnostr;
        }

        public class getMenuPracticeListItem
        {
            /// <summary>
            /// 做法Id
            /// </summary>
            public int practiceid { get; set; }
            /// <summary>
            /// 做法编码
            /// </summary>
            public string practiceno { get; set; }
            /// <summary>
            /// 做法中文名
            /// </summary>
            public string practicename { get; set; }
            /// <summary>
            /// 计价系数
            /// </summary>
            public double countprice { get; set; }
            /// <summary>
            /// 价格
            /// </summary>
            public double price { get; set; }
            /// <summary>
            /// 排列顺序
            /// </summary>
            public int order { get; set; }
            /// <summary>
            /// 助记符
            /// </summary>
            public string mnemonic { get; set; }
            /// <summary>
            /// 0:禁用/1:开启
            /// </summary>
            public int status { get; set; }
        }

        /// <summary>
        /// Each line holds the three-character number, then Common.DC_FIELDS_SP, then the name cut
        /// by bSubstring to 16 and padded to 16, then the mnemonic cut to 4 and padded with spaces
        /// to 4. outlist receives the same copies that getMenuPracticeList builds, and the final
        /// line break is trimmed from the returned text.
        /// </summary>
        public string GetPracticeFileContent(out List<getMenuPracticeListItem> outlist)//DINNERMETHOD.TXT
        {
            StringBuilder sb = new StringBuilder();
            string errmsg, code;
            List<getMenuPracticeListItem> lst = this.get(out errmsg, out code).Where(oo => oo.status == 1).ToList().OrderBy(o => o.practiceno).ToList();
            outlist = new List<getMenuPracticeListItem>();
            foreach (getMenuPracticeListItem item in lst)
            {
                string pcnostr = item.practiceno;
                if (!Common.CheckPracticeNo(item.practiceno))
                {
                    pcnostr = this.getPracticeNo(item);
                    sb.Append(pcnostr);
                    sb.Append(Common.DC_FIELDS_SP);
                    sb.Append(Common.StringPadRightChar(item.practicename.bSubstring(0, 16), 16));
                    sb.Append(Common.StringPadRightChar(item.mnemonic.bSubstring(0, 4), 4, ' '));
                    // Only this printer version gets the extra fixed fields after the mnemonic;
                    // for every other version the line ends there.
                    if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                    {
                        sb.Append("01");
                        sb.Append(Common.StringPadRightChar("0", 2));
                        sb.Append("         ");
                        sb.Append(Common.StringPadRightChar("0", 2));
                    }
                    sb.Append("\r\n");
                    outlist.Add(new getMenuPracticeListItem()
                    {
                        practiceno = pcnostr,
                        countprice = item.countprice,
                        order = item.order,
                        practiceid = item.practiceid,
                        practicename = item.practicename,
                        price = item.price,
                    });
                }
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }

    }
}
