// Stand-in for the cloud server's order tags (the maker's server): the tags the back office sets
// for a whole order (AddOrderTag), listed for the open-table window's tag picker ("getOrderTagList");
// the one chosen goes with "openTable" (orderTag, ApiServer.Table.cs).
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private readonly List<KeyValuePair<string, string>> orderTags = new List<KeyValuePair<string, string>>();

        /// <summary>Adds an order tag: its setting (the tag) and its note.</summary>
        public void AddOrderTag(string basesetting, string explain)
        {
            lock (sync)
                orderTags.Add(new KeyValuePair<string, string>(basesetting, explain));
        }

        void RegisterOrderTags()
        {
            Handle("getOrderTagList", biz => TerminalList(orderTags.Select(t => new { basesetting = t.Key, explain = t.Value }).ToList()));
        }
    }
}
