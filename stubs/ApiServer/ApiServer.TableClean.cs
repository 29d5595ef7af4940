// Stand-in for the cloud server's clearing of tables (the maker's server), on the tables of
// ApiServer.Table.cs: a shop that has its tables cleared after checkout (SetClearAfterCheckout, a
// back-office setting) keeps a checked-out table uncleared (tablestatus 4, "tablestatus") and
// unopenable until it is cleared ("cleanTable").
using System.Collections.Generic;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private bool clearAfterCheckout;
        /// <summary>Tables checked out and not cleared yet.</summary>
        private readonly HashSet<string> uncleared = new HashSet<string>();

        /// <summary>The shop's setting: a checked-out table waits to be cleared before it opens again.</summary>
        public void SetClearAfterCheckout(bool on)
        {
            lock (sync)
                clearAfterCheckout = on;
        }

        void RegisterTableClean()
        {
            Handle("cleanTable", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                if (bills.ContainsKey(tableNo))
                    return new { code = "3010", msg = "table " + tableNo + " has an open bill" };
                if (!uncleared.Remove(tableNo))
                    return new { code = "3011", msg = "table " + tableNo + " has nothing to clear" };
                return new { code = "0", msg = "清台成功" };
            });
        }
    }
}
