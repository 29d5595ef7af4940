/*
 * Loads the table list from the server and turns it into fixed-width text. getListByV2 returns
 * grouped results, and getList flattens their table lists. CreateTablesFileContent sorts,
 * validates and formats those tables in one of two layouts chosen by Common.DCJ_VERSION.
 * CreateTableStatusFileContent makes no request and writes a constant status legend in the same
 * field layout.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getTableByBlid : BaseApi
    {
        /// <summary>
        /// 获得桌台列表V2接口 
        /// </summary>
        public List<TableBeanListItem> getListByV2(out string msg, out string code)
        {
            // Both filter values are fixed, so callers cannot narrow this request.
            var bizContent = new getTableByBlidBizContent
            {
                blid = 0,
                tablestatus = 99
            };
            return GetApi<TableBeanListItem>(bizContent, out msg, out code);
        }

        /// <summary>
        /// 获得桌台列表
        /// </summary>
        public List<TableByBlidListItem> getList(out string msg, out string code)
        {
            List<TableBeanListItem> groups = getListByV2(out msg, out code);

            List<TableByBlidListItem> items = new List<TableByBlidListItem>();

            // Only the table lists are kept; the per-group counts are dropped, and groups whose
            // list is null or empty add nothing.
            foreach (var item in groups)
            {
                if (null != item.list && item.list.Count() > 0)
                {
                    items.AddRange(item.list);
                }
            }
            return items;
        }

        /// <summary>
        /// Returns the main table text and, through content1, a second text that is filled only for
        /// the BL09 layout. A failed request (code other than "0") returns empty strings with
        /// errmsg set to msg, or to the code when msg is empty. Validation messages collected in
        /// errmsg do not stop generation, so callers must check errmsg even when content comes
        /// back.
        /// </summary>
        public string CreateTablesFileContent(out string errmsg, out string content1)
        {
            errmsg = string.Empty;
            content1 = string.Empty;
            StringBuilder sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();
            var msg = string.Empty;
            var code = string.Empty;
            List<TableByBlidListItem> tables = getList(out msg, out code);
            if (code != "0")
            {
                errmsg = string.IsNullOrEmpty(msg) ? code : msg;
                return string.Empty;
            }
            // 排序
            tables = tables.OrderBy(o => o.order).ToList();

            foreach (var item in tables)
            {
                if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                {
                    // With auto-correction off, each table that shares its number gets its own
                    // message, so two tables numbered 12 yield two duplicate lines in errmsg.
                    if (tables.Where(a => a.tableno == item.tableno).Count() > 1)
                    {
                        errmsg += string.Format("{1}台号重复【{0}】\r\n", item.tableno, item.tablename);
                    }
                    // Numbers that are empty or longer than four characters are reported here, but
                    // the formatting below still writes long numbers as their last four
                    // characters, e.g. "A10023" becomes "0023".
                    if (string.IsNullOrEmpty(item.tableno) || item.tableno.Length > 4)
                    {
                        errmsg += string.Format("{1}台号错误【{0}】，不能超过4位。\r\n", item.tableno, item.tablename);
                    }
                }
                // BL09 layout: each main line is the four-character number, the field separator
                // and the name set to width 10. Each content1 line is the bill id put through
                // Common.StringPadLeftChar with width 2 and '0', followed by the same
                // four-character number.
                if(Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                {
                    sb1.Append(Common.StringPadLeftChar(item.blid.ToString(), 2, '0'));
                    if (item.tableno.Length > 4)
                    {
                        sb.Append(item.tableno.Substring(item.tableno.Length - 4));

                        sb1.Append(item.tableno.Substring(item.tableno.Length - 4));
                        sb1.Append("\r\n");
                    }
                    else
                    {
                        sb.Append(Common.StringPadRightChar(item.tableno, 4, ' '));

                        sb1.Append(Common.StringPadRightChar(item.tableno, 4, ' '));
                        sb1.Append("\r\n");
                    }

                    sb.Append(Common.DC_FIELDS_SP);
                    // Here an empty tablename is passed as-is, whereas the other layout falls back
                    // to the table number.
                    sb.Append(Common.StringPadRightChar(item.tablename, 10));

                }
                else
                {
                    // Other layouts: long numbers keep their last four characters and shorter ones
                    // go through StringPadLeftChar with '0'. The separator follows, then the name
                    // at width 10, or the number when the name is empty.
                    if (item.tableno.Length > 4)
                    {
                        sb.Append(item.tableno.Substring(item.tableno.Length - 4));
                    }
                    else
                    {
                        sb.Append(Common.StringPadLeftChar(item.tableno, 4, '0'));
                    }
                    sb.Append(Common.DC_FIELDS_SP);
                    if (string.IsNullOrEmpty(item.tablename))
                        sb.Append(Common.StringPadRightChar(item.tableno, 10));
                    else
                        sb.Append(Common.StringPadRightChar(item.tablename, 10));
                }


                sb.Append("\r\n");
            }

            // TrimEnd removes the break after the last record, so neither text ends with an empty
            // line; content1 stays empty for layouts other than BL09.
            content1 = sb1.ToString().TrimEnd('\r', '\n');
            return sb.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Writes a constant legend with no server call. Each line holds a status code (-1 for all,
        /// then 10, 00, 20, 30 and 40, matching the tablestatus codes documented below), the field
        /// separator, a label set to width 10 and a fixed eight-character code. errmsg is always
        /// empty.
        /// </summary>
        public string CreateTableStatusFileContent(out string errmsg)
        {
            errmsg = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append("-1"); sb.Append(Common.DC_FIELDS_SP); sb.Append(Common.StringPadRightChar("全部", 10));
            sb.Append("FF11FF11");
            sb.Append("\r\n");
            sb.Append("10"); sb.Append(Common.DC_FIELDS_SP); sb.Append(Common.StringPadRightChar("使用桌台", 10));
            sb.Append("FFD54C3D");
            sb.Append("\r\n");
            sb.Append("00"); sb.Append(Common.DC_FIELDS_SP); sb.Append(Common.StringPadRightChar("空闲桌台", 10));
            sb.Append("FF20AE92");
            sb.Append("\r\n");
            sb.Append("20"); sb.Append(Common.DC_FIELDS_SP); sb.Append(Common.StringPadRightChar("预结桌台", 10));
            sb.Append("FF8D61D7");
            sb.Append("\r\n");
            sb.Append("30"); sb.Append(Common.DC_FIELDS_SP); sb.Append(Common.StringPadRightChar("预订桌台", 10));
            sb.Append("FFF09C2A");
            sb.Append("\r\n");
            sb.Append("40"); sb.Append(Common.DC_FIELDS_SP); sb.Append(Common.StringPadRightChar("脏台", 10));
            sb.Append("FF888888");
            sb.Append("\r\n");

            return sb.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// 获得桌台列表接口传值类
        /// </summary>
        public class getTableByBlidBizContent
        {
            /// <summary>
            /// 账单id(不传代表获取所有）
            /// </summary>
            public int blid { get; set; }
            /// <summary>
            /// 桌台状态（0可用，10使用，20预结，30预定，40脏台(不传代表获取所有)
            /// </summary>
            public int tablestatus { get; set; }
        }

        /// <summary>
        /// One group in the V2 response: status counts plus its tables; list is a public field
        /// rather than a property.
        /// </summary>
        public class TableBeanListItem
        {
            /// <summary>
            /// 空闲桌台
            /// </summary>
            public int emptytables { get; set; }
            /// <summary>
            /// 使用桌台
            /// </summary>
            public int usetables { get; set; }
            /// <summary>
            /// 预结桌台
            /// </summary>
            public int pretables { get; set; }
            /// <summary>
            /// 预订桌台
            /// </summary>
            public int reservetables { get; set; }
            /// <summary>
            /// 脏台
            /// </summary>
            public int dirtytables { get; set; }
            /// <summary>
            /// 桌台列表
            /// </summary>
            public List<TableByBlidListItem> list;
        }

        /// <summary>
        /// 获得桌台列表接口返回的类
        /// </summary>
        public class TableByBlidListItem
        {
            /// <summary>
            /// 桌台id
            /// </summary>
            public int tableid { get; set; }
            /// <summary>
            /// 账单id
            /// </summary>
            public int blid { get; set; }
            /// <summary>
            /// 桌台类型id
            /// </summary>
            public int rtid { get; set; }
            /// <summary>
            /// 机构id
            /// </summary>
            public int ognid { get; set; }
            /// <summary>
            /// 桌台号
            /// </summary>
            public string tableno { get; set; }
            /// <summary>
            /// 桌台名称
            /// </summary>
            public string tablename { get; set; }
            /// <summary>
            /// 桌台状态(0正常，1禁用，2删除)
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 桌台状态(0可用，10使用，20预结，30预定，40脏台)
            /// </summary>
            public int tablestatus { get; set; }
            /// <summary>
            /// 最低消费
            /// </summary>
            public double minimum { get; set; }
            /// <summary>
            /// 是否已开台（0未开台，1开台）
            /// </summary>
            public int isnoopentable { get; set; }
            /// <summary>
            /// 本地临时桌台号
            /// </summary>
            public string local_tableno { get; set; }
            /// <summary>
            /// 顺序
            /// </summary>
            public int order { get; set; }
        }
    }
}
