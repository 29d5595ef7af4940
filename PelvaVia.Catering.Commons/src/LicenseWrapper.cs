/*
 * Holds a branch's ID, number and GUID, all set once in the constructor; int.Parse throws on a
 * null or non-numeric branchID.
 */
namespace PelvaVia.Catering.Commons
{
    public class LicenseWrapper
    {
        public int BranchID { get; private set; }

        public string BranchNo { get; private set; }

        public string BranchGuid { get; private set; }

        public LicenseWrapper(string branchID, string branchNo, string branchGuid)
        {

            BranchID = int.Parse(branchID);
            BranchNo = branchNo;
            BranchGuid = branchGuid;
        }
    }
}
