/*
 * Carries the data of one member level change: member number and name, mbgnamenew, chgamount,
 * chguserno, computerip and other string fields, plus the int chgtype from the documented
 * upgrade-type codes.
 */
namespace PelvaVia.Catering.Models.Member
{
    public class PrintMemberShipLevelChg
    {
        public string memberno { get; set; }
        public string membername { get; set; }
        public string mbgnamenew { get; set; }
        public string chgamount { get; set; }
        public string chguserno { get; set; }
        public string coinop { get; set; }
        public string computerip { get; set; }
        public string storeop { get; set; }
        public string cashopList { get; set; }
        /// <summary>
        /// 会员升级类型 0升级原因 1 充值抽奖 2会员卡升级
        /// </summary>
        public int chgtype { get; set; }
    }
}
