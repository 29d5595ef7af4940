using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Tests.Pos.Settle;
using PelvaVia.Catering.UIs.WpfPos;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// Issue 32: a cashier's shift takes a member charge (MemberCharge) and a fast-food checkout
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
            api.Server.AddUser("3201", "pw", "Cashier 3201");
            var login = new OperateService().GetLoginModelService(new LoginRequetClass { useType = "0", loginNo = "3201", password = "pw" }, false);
            Public.LoginNo = login.list[0].epno;
            Public.Shift = login.list[0].shift;
            int billsBefore = DayBills();

            // MemberCharge: 100.00 paid in cash onto a card.
            api.Server.AddMemberCard("ST100", "13900003202", "Qian", 0);
            var preview = new StoredValueService().GetChargePreview(new ChargePreviewRequest { cno = "ST100", money = 10000, biz_id = "TAKINGS3201" }, false);
            Assert.Equal("0", new MemberService().GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest
            {
                type = 1, memberno = "ST100", payuserid = Public.LoginNo, payshift = int.Parse(Public.Shift), epno = Public.LoginNo,
                biz_id = preview.list.res.biz_id, serialno = preview.list.res.biz_id, businessno = preview.list.res.deal_id, pmid = 1, amount = 100
            }, false).code);

            // A fast-food bill of 30.00 paid with 50.00 cash, 20.00 given back.
            var order = FastFoodTests.Order(Guid.NewGuid().ToString().ToLower(), new MenuClass { dishesNo = "ST1", count = 1, price = 30 });
            order.previewOrCheckout = 2;
            order.checkoutreq.amount = 30;
            order.checkoutreq.paymentlist.Add(new PaymentListItem { pmid = 1, pmtype = 1, pmname = "cash", price = 50, changeamount = 20, originalamount = 50 });
            FastFoodTests.Preview(order);

            var book = new ShiftService().GetBookAmount(new GetBookAmountRequst { epno = Public.LoginNo, billshiftid = login.list[0].billshiftid }, false);

            Assert.Equal("0", book.code);
            Assert.Equal(130, book.list.Single(r => r.pmid == 1).amount);
            Assert.Equal(billsBefore + 1, DayBills());
        }
    }
}
