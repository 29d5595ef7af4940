/*
 * Declares a data-only request class nested in ZSDishes, with no methods of its own.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class ZSDishes : BaseApi
    {
        public class GiveRemarkRequestsClass
        {
            /// <summary>
            /// count, czcount and isAll are public fields rather than properties, unlike the
            /// members below.
            /// </summary>
            public double count;
            public double czcount;
            public int isAll;
            public int freeFlag { get; set; }
            public string billdetailedId { get; set; }
            public string dishesno { get; set; }
            public string freeUser { get; set; }
            public string remark { get; set; }
        }
    }
}
