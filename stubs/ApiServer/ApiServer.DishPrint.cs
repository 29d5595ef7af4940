// Stand-in for the cloud server's dish prints and prices of the dishes window (the maker's server),
// on the menu and bills of ApiServer.Dishes.cs and ApiServer.Table.cs: the names and prices a
// temporary dish was ordered at ("tmpDishesPrice"); the preview of an order not yet placed
// ("previewlistPrint", kept in Printouts); and the dishes of a table and its share tables
// ("<table>-<n>") together, printed when isPrint is 1 ("printDishesSummary").
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        void RegisterDishPrint()
        {
            Handle("tmpDishesPrice", biz =>
            {
                var dish = dishes.FirstOrDefault(d => d.No == (string)biz["dishesno"]);
                if (dish == null || !Temporary(dish))
                    return new { code = "2012", msg = "dish " + biz["dishesno"] + " is not a temporary dish" };
                var lines = SettledBills().Select(s => s.Bill).Concat(bills.Values).SelectMany(b => b.Items).Where(i => i.Dish == dish).ToList();
                return TerminalList(lines.GroupBy(i => i.Name).Select(g => new { dishesname = g.Key, price = g.Last().Price }).ToList());
            });

            Handle("previewlistPrint", biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                var lines = new JArray();
                foreach (JObject line in biz["dishesList"] as JArray ?? new JArray())
                {
                    var dish = dishes.FirstOrDefault(d => d.No == (string)line["dishesNo"]);
                    if (dish == null)
                        return new { code = "2002", msg = "dish " + line["dishesNo"] + " is not on the menu" };
                    lines.Add(new JObject { ["dishesname"] = dish.Name, ["count"] = line["count"], ["price"] = Temporary(dish) ? (double?)line["price"] ?? dish.Price : dish.Price });
                }
                if (lines.Count == 0)
                    return new { code = "2004", msg = "no dishes to preview" };
                Printouts.Add(new JObject
                {
                    ["kind"] = "previewlistPrint", ["station"] = biz["computerip"], ["epno"] = biz["epno"], ["billid"] = bill.BillId, ["tableno"] = bill.TableNo,
                    ["total"] = lines.Sum(l => (double)l["count"] * (double)l["price"]), ["lines"] = lines
                });
                return new { code = "0", msg = "" };
            });

            Handle("printDishesSummary", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                var group = bills.Values.Where(b => b.TableNo == tableNo || b.TableNo.StartsWith(tableNo + "-")).OrderBy(b => b.TableNo).ToList();
                if (group.Count == 0)
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                if ((int?)biz["isPrint"] == 1)
                    foreach (var b in group)
                        Printouts.Add(Printout("printDishesSummary", biz, b));
                return TerminalList(group.SelectMany(b => b.Items.Select(i => PosLine(b, i))).ToList());
            });
        }
    }
}
