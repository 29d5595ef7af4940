/*
 * Posts a BillTableUsingRequestsClass through the inherited PostApi and hands back its success
 * flag, msg and code unchanged.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class useTable : BaseApi
    {
        public bool post(BillTableUsingRequestsClass bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }

        /// <summary>
        /// Plain request data, where each member is an auto-property the caller fills before
        /// calling post.
        /// </summary>
        public class BillTableUsingRequestsClass
        {
            public string tableno { get; set; }
            public string group { get; set; }
            public string useepno { get; set; }
            public string computername { get; set; }
            public int useflag { get; set; }
        }
    }
}
