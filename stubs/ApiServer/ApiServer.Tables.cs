// Stand-in for the cloud server's dish handling of the POS's dishes windows (the maker's server):
// "dish.handle" returns dishes from the bill lines of an open table (backDishesReq), on the bills
// of ApiServer.Table.cs. This stand-in holds no free-dish or transfer state, so a request carrying
// freeDishesReqList or transferDishesReq is refused rather than answered.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        void RegisterTables()
        {
            Handle("dish.handle", biz =>
            {
                if (biz["transferDishesReq"] is JObject || biz["freeDishesReqList"] is JArray)
                    return new { code = "501", msg = "free dishes and transfers are not held by this stand-in" };
                var back = biz["backDishesReq"] as JObject;
                if (back == null)
                    return new { code = "2004", msg = "nothing to handle" };
                StubBill bill = OpenBill(back, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + back["tableNo"] + " is not open" };
                var returns = new List<KeyValuePair<StubItem, double>>();
                foreach (JObject line in back["backDishesList"] as JArray ?? new JArray())
                {
                    var item = bill.Items.FirstOrDefault(i => i.DetailId == (string)line["billdetailedid"]);
                    double count = (double?)line["count"] ?? 0;
                    if (item == null)
                        return new { code = "2007", msg = "no bill line " + line["billdetailedid"] + " on table " + bill.TableNo };
                    if (count <= 0 || count > item.Count - returns.Where(r => r.Key == item).Sum(r => r.Value))
                        return new { code = "2005", msg = "cannot return " + count + " of " + item.Dish.No };
                    returns.Add(new KeyValuePair<StubItem, double>(item, count));
                }
                if (returns.Count == 0)
                    return new { code = "2004", msg = "no dishes returned" };
                foreach (var r in returns)
                    r.Key.Count -= r.Value;
                bill.Items.RemoveAll(i => i.Count <= 0);
                return new { code = "0", msg = "退菜成功" };
            });
        }
    }
}
