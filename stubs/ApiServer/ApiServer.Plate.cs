// Stand-in for the cloud server's plate ordering (the maker's server): dishes a station's plate
// reader sends for a table (AddPlateDish, as the reader would), handed once to the dishes window of
// that table ("getCanPanOrderDishes") and cleared for the station ("deleteCanPanOrderDishes").
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubPlateDish
        {
            public string Station, TableNo;
            public StubDish Dish;
            public double Count;
        }

        private readonly List<StubPlateDish> plateDishes = new List<StubPlateDish>();

        /// <summary>A plate reader at station computerIp sends count of the menu's dish dishesNo for tableNo.</summary>
        public void AddPlateDish(string computerIp, string tableNo, string dishesNo, double count)
        {
            lock (sync)
                plateDishes.Add(new StubPlateDish { Station = computerIp, TableNo = tableNo, Dish = dishes.First(d => d.No == dishesNo), Count = count });
        }

        void RegisterPlate()
        {
            Handle("getCanPanOrderDishes", biz =>
            {
                string station = (string)biz["computerip"] ?? "", tableNo = (string)biz["tableno"] ?? "";
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                var sent = plateDishes.Where(p => p.Station == station && p.TableNo == tableNo).ToList();
                plateDishes.RemoveAll(sent.Contains);
                return TerminalList(sent.Select(p => new
                {
                    dishesno = p.Dish.No, dishesname = p.Dish.Name, dishescount = p.Count, computerip = p.Station, tableno = p.TableNo, orderuserid = 0, menuid = 1, dnid = 1
                }).ToList());
            });

            Handle("deleteCanPanOrderDishes", biz =>
            {
                string station = (string)(biz["computerip"] ?? biz["computerIp"]) ?? "", tableNo = (string)biz["tableno"];
                plateDishes.RemoveAll(p => p.Station == station && (string.IsNullOrEmpty(tableNo) || p.TableNo == tableNo));
                return new { code = "0", msg = "" };
            });
        }
    }
}
