// Stand-in for the cloud server's order tags (the maker's server): the tags the back office sets
// for a whole order (its rows, AddBackOfficeRow of ApiServer.Sync.cs: basesetting, explain), listed for
// the open-table window's tag picker ("getOrderTagList"); the one chosen goes with "openTable"
// (orderTag, ApiServer.Table.cs).
namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        void RegisterOrderTags()
        {
            Handle("getOrderTagList", biz => TerminalList(Rows("getOrderTagList")));
        }
    }
}
