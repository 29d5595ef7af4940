/*
 * Fetches the KDS user list from the service and turns it into fixed-width lines, one per user,
 * ordered by `usertype`. Each line holds the employee number cut and padded to 4, the name cut and
 * padded to 8, and then the type. A failed fetch gives empty content, with the service message (or
 * the code) in `errmsg`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 获取KDS服务员
    ///  /api/KdsBizGetmethod/getKdsUser
    /// </summary>
    public class getKdsUser : BaseApi
    {
        /// <summary>
        /// 获取KDS服务员
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public List<UserItem> get(out string msg, out string code)
        {
            // Calls `GetApi` with no business content, so the request carries no filter.
            return GetApi<UserItem>(out msg, out code);
        }

        /// <summary>
        /// 创建员工服务端数据
        /// </summary>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public string CreateKdsUserFileContent(out string errmsg)
        {
            errmsg = string.Empty;

            StringBuilder txtContent = new StringBuilder();
            string msg;
            string code;
            List<UserItem> users = get(out msg, out code);
            // Success needs both a non-null list and code "0". Otherwise no partial content is
            // returned.
            if (users == null || code != "0")
            {
                errmsg = string.IsNullOrEmpty(msg) ? code : msg;
                return string.Empty;
            }
            // `OrderBy` is stable, so users with the same `usertype` keep the service's order.
            foreach (var item in users.OrderBy(o => o.usertype).ToList())
            {
                // The number is cut by `bSubstring` to 4, then padded with spaces to width 4.
                txtContent.Append(Common.StringPadRightChar(PelvaVia.Catering.Commons.bSubstringClass.bSubstring(item.epno, 0, 4).ToString(), 4, ' '));
                txtContent.Append(Common.StringPadRightChar(PelvaVia.Catering.Commons.bSubstringClass.bSubstring(item.epname, 0, 8), 8));
                // `usertype` is appended as a plain decimal number with no padding, so a value of
                // two or more digits widens that line.
                txtContent.Append(item.usertype);
                txtContent.Append("\r\n");
            }

            // Trailing CR and LF are trimmed, so the content has no final line break.
            return txtContent.ToString().TrimEnd(new[] { '\r', '\n' });
        }

        public class UserItem
        {
            /// <summary>
            /// 员工主键id
            /// </summary>
            public int epid { get; set; }
            /// <summary>
            /// 员工编号
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 员工名称
            /// </summary>
            public string epname { get; set; }
            /// <summary>
            /// 员工英文名称
            /// </summary>
            public string epenname { get; set; }
            /// <summary>
            /// 1	员工类型为1时登录KDS系统
            /// </summary>
            public int usertype { get; set; }
            /// <summary>
            /// 	1	状态等于1是在职
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 1	顺序号
            /// </summary>
            public int order { get; set; }
        }

    }
}
