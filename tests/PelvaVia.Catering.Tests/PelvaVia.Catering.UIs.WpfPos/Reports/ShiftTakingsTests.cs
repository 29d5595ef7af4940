using System;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// A cashier's shift takes a member charge (MemberCharge) and a fast-food checkout
    /// (SettleAccountsKCMain through KCFunctionApiClass); the hand-over's book amount
    /// (HandoverWindow, 039's ShiftService) counts both, and the day end's probe (037 DayEndClass,
    /// OperateService) counts the fast-food bill.
    /// </summary>
    [Collection("Api")]
    public class ShiftTakingsTests
    {
        private readonly ApiFixture api;

        public ShiftTakingsTests(ApiFixture api)
        {
            this.api = api;
        }

        private static int DayBills()
        {
            return new OperateService().GetLogisticsdayendService(new logisticsdayendClass { epno = "", isend = 0, id = Public.id.ToString() }, false).billcount;
        }

        [Fact]
        public void BookAmountCountsMemberChargeAndFastFoodCheckoutAndTheDayCountsTheCheckout()
        {
            api.Server.AddDish("ST1", "Rice bowl", 30, "Shift takings");
            Login(api, "3201");
            int billsBefore = DayBills();

            // MemberCharge: 100.00 paid in cash onto a card.
            api.Server.AddMemberCard("ST100", "13900003202", "Qian", 0);
            ChargeInCash("ST100", 10000, "TAKINGS3201");

            // A fast-food bill of 30.00 paid in cash.
            var order = FastFoodOrder(Guid.NewGuid().ToString().ToLower(), new MenuClass { dishesNo = "ST1", count = 1, price = 30 });
            FastFoodCheckOut(order, 30, Cash(30, 0));

            Assert.Equal(130, BookAmount().Single(r => r.pmid == PublicClass.Cash_Pmid).amount);
            Assert.Equal(billsBefore + 1, DayBills());
        }
    }
}
