using System;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// The counter (SettleAccountsKCMain) loads its menu, previews the order and rebuilds
    /// its grid from the preview (SAM_MenuModelEqualcheckOutPreview → SAM_MenuModelgdOrderAddVoid →
    /// dishesApiClass.getMenuByTableMenuListItemToMenuClass), then checks the grid's rows out in
    /// cash with change; the hand-over's book amount (039's ShiftService) counts the cash less the change.
    /// </summary>
    [Collection("Api")]
    public class CounterCashTests
    {
        private readonly ApiFixture api;

        public CounterCashTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void GridRebuiltFromThePreviewIsPaidInCashWithChange()
        {
            api.Server.AddDish("CC1", "Roast duck", 45.90, "Counter cash");
            api.Server.AddDish("CC2", "Tea", 6, "Counter cash");
            Login(api, "3701");
            // SettleAccountsKCMain.WindowLoad.cs:220: the counter's menu.
            Assert.True(PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo, "", 1, false, 1));

            // 2 × 45.90 + 2 × 6.00 = 103.80, and the grid rebuilt row by row from the preview's lines.
            var bill = FastFoodPreview(FastFoodOrder(Guid.NewGuid().ToString().ToLower(),
                new MenuClass { dishesNo = "CC1", count = 2, price = 45.90 }, new MenuClass { dishesNo = "CC2", count = 2, price = 6 }));
            var grid = bill.list.Select(dishesApiClass.getMenuByTableMenuListItemToMenuClass).ToList();
            Assert.Equal(103.80, bill.totalconsume, 2);
            Assert.Equal("CC1:2:45.9:0,CC2:2:6:0", string.Join(",", grid.Select(r => r.dishesNo + ":" + r.count + ":" + r.price + ":" + r.toppingsList.Count)));

            // The cash checkout (SettleAccountsKCMain.PayMethodClick.cs:369, previewOrCheckout 2) of the grid's
            // rows: 110.00 cash on 103.80, its 6.20 change given back on the cash payment, which takes
            // change (isnochangeflag 1, SettleAccountsKCMain.PaymentCalculation.cs).
            var checkout = FastFoodOrder(bill.billid, grid.ToArray());
            checkout.billno = bill.billno;
            FastFoodCheckOut(checkout, 103.80, Cash(110, 6.20));

            Assert.Equal(103.80, BookAmount().Single(r => r.pmid == PublicClass.Cash_Pmid).amount, 2);
        }
    }
}
