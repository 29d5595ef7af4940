/*
 * Return model for a membership level change report: an ApiModel carrying a list of change rows
 * plus the report's start and end dates as strings. Each row names the member, the old and new
 * level names and the change type name, and gives the changed amount as a double.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class ReportMemberShipLevelChgReturnsModel : ApiModel
    {
        public List<reportMemberShipLevelChgReturns> list { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string startdate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string enddate { get; set; }
    }

    public class reportMemberShipLevelChgReturns
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string membercardstr { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberno { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// 原等级名称
        /// </summary>
        public string mbgnameold { get; set; }
        /// <summary>
        /// 新等级名称
        /// </summary>
        public string mbgnamenew { get; set; }
        /// <summary>
        /// 变更类型名称
        /// </summary>
        public string chgtypename { get; set; }
        /// <summary>
        /// 变更金额
        /// </summary>
        public double chgamount { get; set; }
        /// <summary>
        /// These names and the datetime are held as plain strings, so they are shown as given
        /// rather than looked up or parsed as dates.
        /// </summary>
        public string salespersonname { get; set; }
        public string chgusername { get; set; }
        public string managerepname { get; set; }
        public string datetime { get; set; }
    }
}
