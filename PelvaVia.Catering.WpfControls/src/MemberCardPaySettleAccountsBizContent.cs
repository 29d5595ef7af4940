/*
 * Holds a member's grade id, grade name, name, number, phone and serial number as public fields,
 * plus a credit amount as an auto-property. It has no behaviour of its own.
 */
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 会员卡挂账验证model
    /// </summary>
    public class MemberCardPaySettleAccountsBizContent
    {
        public int MEMBER_membergradeId;
        public string MEMBER_membergrade;
        public string MEMBER_membername;
        public string MEMBER_memberno;
        public string MEMBER_memberphone;
        public string MEMBER_serialno;

        public int MEMBER_credit_amount { get; set; }
    }
}
