// Stand-in for the cloud server's dishes that 028 (FensaZo) writes to a plate card (the maker's
// server): "getDishesForGanYingCP" lists the menu's dishes on sale (ApiServer.Dishes.cs), not the
// temporary ones and not those sold out (ApiServer.SoldOut.cs).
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
                    dishesid = d.Id, dishesno = d.No, dishesname = d.Name, price = d.Price, rcid = d.Rcid, menuid = 1, mnemonic = "", barcode = ""
                }).ToList()
            });
        }
    }
}
