/*
 * Data holder for one employee list entry: EpNo, HashEpNo, EpName, integer EpId and UserPwd, all
 * settable.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 员工列表
    /// </summary>
    public class AllEpUserListItem
    {
        public string EpNo { get; set; }

        public string HashEpNo { get; set; }

        public string EpName { get; set; }

        public int EpId { get; set; }

        public string UserPwd { get; set; }
    }
}
