// Stand-in for the cloud server's dishes that 028 (FensaZo) writes to a plate card (the maker's
// server): "getDishesForGanYingCP" lists the menu's dishes on sale (ApiServer.Dishes.cs), not the
// temporary ones and not those sold out (ApiServer.SoldOut.cs), each with its unit price and no
// practices (the window draws no dish without them).
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        void RegisterCardDishes()
        {
            Handle("getDishesForGanYingCP", biz => new
            {
                code = "0",
                msg = "",
                list = dishes.Where(d => !Temporary(d) && SoldOutFlag(d.No) != -2).Select(d => new
                {
                    dishesid = d.Id, dishesno = d.No, dishesname = d.Name, price = d.Price, rcid = d.Rcid, menuid = 1, mnemonic = "", barcode = "",
                    dishesPractices = new object[0], dishesPrices = new[] { new { dishesid = d.Id, menuid = 1, dnid = 1, dnname = "份", price = d.Price, pricea = d.Price } }
                }).ToList()
            });
        }
    }
}
