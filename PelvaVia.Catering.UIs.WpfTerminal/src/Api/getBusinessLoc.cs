/*
 * Builds the table-group file text for the ordering terminal from the business locations that
 * getBusinessLocs fetches through GetApi. CreateTableGroupFileContent writes a fixed "-1" entry
 * named "全部" first. Each remaining location follows in ascending order value, as its id and its
 * name padded to 10 GB2312 bytes, one location per CRLF line. businessloc and businessloccdm are
 * the shapes of the returned items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getBusinessLoc : BaseApi
    {
        public List<businessloc> getBusinessLocs(out string msg, out string code)
        {
            return GetApi<businessloc>(null, out msg, out code);
        }

        /// <summary>
        /// 创建桌台组文件内容
        /// </summary>
        /// <returns></returns>
        public string CreateTableGroupFileContent(out string errmsg)
        {
            errmsg = string.Empty;
            StringBuilder sb = new StringBuilder();
            string msg;
            string code;
            // Sets errmsg and returns empty content when the request fails or returns null.
            var result = getBusinessLocs(out msg, out code);
            // A null list or any code other than "0" ends the build, so no partial file content is
            // ever returned.
            if (result == null || code != "0")
            {
                // Uses the code as the error text when no message came back.
                errmsg = string.IsNullOrEmpty(msg) ? code : msg;
                return string.Empty;
            }
            // OrderBy is stable, so locations with equal order values keep the server's order.
            var sortedLocations = result.OrderBy(o => o.order).ToList();
            // The all-tables entry always comes first; "全部" is 4 bytes in GB2312, so
            // StringPadRightChar adds 6 spaces.
            sb.Append("-1");
            sb.Append(Common.DC_FIELDS_SP);
            sb.Append(Common.StringPadRightChar("全部", 10));
            sb.Append("\r\n");
            foreach (var p in sortedLocations)
            {
                // A location with id -1 from the server is skipped so it does not repeat the fixed
                // entry above.
                if (p.blid.ToString() == "-1")
                {
                    continue;
                }
                // Ids of one or two chars are zero-padded to two, e.g. 5 becomes "05". Longer ids,
                // e.g. 123, are written unchanged.
                if (p.blid.ToString().Length <= 2)
                {
                    sb.Append(Common.StringPadLeftChar(p.blid.ToString(), 2, '0'));
                }
                else
                {
                    sb.Append(p.blid.ToString());
                }
                sb.Append(Common.DC_FIELDS_SP);
                // Names over 10 bytes are not cut, because the padding helper only adds
                // characters, so such lines come out longer.
                sb.Append(Common.StringPadRightChar(p.blname, 10));
                sb.Append("\r\n");
            }
            // Drops the final CRLF so the content ends on the last location line.
            return sb.ToString().TrimEnd('\r', '\n');
        }

        #region 响应

        public class businessloc
        {
            int _blid;
            int? _brandid;
            int? _ognid;
            string _blno;
            string _blname;
            int _status;
            int _order;

            /// <summary>
            /// 菜谱类别ID
            /// </summary>
            public int blid
            {
                get { return _blid; }
                set { _blid = value; }
            }

            /// <summary>
            /// 品牌ID
            /// </summary>
            public int? brandid
            {
                get { return _brandid; }
                set { _brandid = value; }
            }

            /// <summary>
            /// 组织机构ID
            /// </summary>
            public int? ognid
            {
                get { return _ognid; }
                set { _ognid = value; }
            }

            /// <summary>
            /// 类别编码
            /// </summary>
            public string blno
            {
                get { return _blno; }
                set { _blno = value; }
            }

            /// <summary>
            /// 类别名称
            /// </summary>
            public string blname
            {
                get { return _blname; }
                set { _blname = value; }
            }

            /// <summary>
            /// 状态
            /// </summary>
            public int status
            {
                get { return _status; }
                set { _status = value; }
            }

            /// <summary>
            /// 排序
            /// </summary>
            public int order
            {
                get { return _order; }
                set { _order = value; }
            }

            /// <summary>
            /// 档口关联菜品大类
            /// </summary>
            public List<businessloccdm> businessloccdmList { get; set; }
        }

        public class businessloccdm
        {
            int? _blid;
            int? _cdid;

            /// <summary>
            /// 档口ID
            /// </summary>
            public int? blid
            {
                get { return _blid; }
                set { _blid = value; }
            }

            /// <summary>
            /// 菜谱大类ID
            /// </summary>
            public int? cdid
            {
                get { return _cdid; }
                set { _cdid = value; }
            }
        }


        #endregion
    }
}
