/*
 * Drives the POS's report, member and take-out services against the server held by the shared
 * "Api" collection fixture, checking what each call answers and how it refuses repeated or
 * incomplete requests. Each test seeds the server through api.Server, acts through PosSteps
 * helpers or the services directly, then reads back through the same services, always passing
 * false as the last argument. Because other test classes use the same server, results are matched
 * by the tests' own bill ids, card numbers and order ids rather than by list sizes. The last test
 * sets Public.YunServerIP and resets it to an empty string in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.TakeOutFood;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.Service.User;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// The calls of the POS's Reports/, member/ and TakeOutOnlineRetailers/ windows through 039's
    /// services against the API stand-in, with the requests those windows build (isBlock false).
    /// </summary>
    [Collection("Api")]
    public class ReportMemberTakeOutTests
    {
        /// <summary>
        /// The collection's fixture; its Server is where dishes, cards and take-out orders are
        /// seeded before the services read them.
        /// </summary>
        private readonly ApiFixture api;

        public ReportMemberTakeOutTests(ApiFixture api)
        {
            this.api = api;
        }

        // ReportMain's bill query: history bills (committype 1, type 3) over a date range, open bills (2, 0).
        [Fact]
        public void BillReportListsSettledBillsInTheDateRangeAndOpenBills()
        {
            api.Server.AddDish("R01", "Soup", 15, "Report");
            // The billid returned by OpenTable is what the report lists are matched on later, so
            // both are kept before any ordering.
            string paidId = OpenTable(api, "R1", 1).billid;
            string openId = OpenTable(api, "R2", 1).billid;
            Order("R1", Line("R01", 2));
            Order("R2", Line("R01", 2));
            // Only R1 is checked out, 2 x 15 = 30 paid exactly in cash with nothing back, so R2
            // stays open with the same 30 on it.
            CheckOut("R1", "1001", 30, Cash(30, 0));
            var reports = new ReportService();
            string today = DateTime.Today.ToString("yyyy-MM-dd");

            var history = reports.GetBillReport(History(today, today), false);
            // A nine-day range ending yesterday must not hold today's bill, which shows the end
            // date bounds the history query.
            var earlier = reports.GetBillReport(History(DateTime.Today.AddDays(-9).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")), false);
            // committype 2 with type 0 asks for bills not yet settled, with a blank table number
            // so every open table is listed.
            var open = reports.GetBillReport(new billReportsRequests { committype = 2, type = 0, tableno = "" }, false);

            Assert.Equal("0", history.code);
            var bill = history.list.Single(b => b.billid == paidId);
            Assert.Equal("R1", bill.tableno);
            Assert.Equal(30, bill.price);
            Assert.Equal("cash:30", string.Join(",", bill.paymentList.Select(p => p.pmname + ":" + p.price)));
            Assert.DoesNotContain(history.list, b => b.billid == openId);
            Assert.DoesNotContain(earlier.list, b => b.billid == paidId);
            // The open bill already carries its ordered 30 before any payment.
            Assert.Contains(open.list, b => b.billid == openId && b.price == 30);
            Assert.DoesNotContain(open.list, b => b.billid == paidId);
        }

        /// <summary>
        /// Blank table and bill numbers and an empty payment-method list are sent so that only the
        /// dates narrow the history query.
        /// </summary>
        private static billReportsRequests History(string start, string end)
        {
            return new billReportsRequests { committype = 1, type = 3, starttime = start, endtime = end, tableno = "", billno = "", pmids = new List<int>() };
        }

        // MemberAdd opens the card, MemberCharge previews and commits, MemberCommon reads the balance,
        // MemberChargeCancel revokes (type 2).
        [Fact]
        public void MemberOpenedChargedQueriedAndChargeCancelled()
        {
            var employees = new EmployeeService();
            var opened = employees.GetUserOpenCard(new OpenCardRequest { acno = "C100", phone = "13800000001", username = "Wu", code = "1234" }, false);
            // The same phone number as the first card, so opening this second card must be
            // refused.
            var twice = employees.GetUserOpenCard(new OpenCardRequest { acno = "C101", phone = "13800000001", username = "Wu" }, false);
            Assert.Equal("SUCCESS", opened.list.res.result);
            Assert.NotEqual("0", twice.code);

            // The preview adds money and reward_money: 10000 + 1000 gives a charge_total of
            // "11000", returned as a string.
            var preview = new StoredValueService().GetChargePreview(new ChargePreviewRequest { cno = "C100", money = 10000, reward_money = 1000, biz_id = "Z1" }, false);
            Assert.Equal("11000", preview.list.res.charge_total);
            // A preview alone moves no money; the card, looked up here by the phone it was opened
            // with, still reads 0.
            Assert.Equal(0, Balance("13800000001"));

            var members = new MemberService();
            // Committing with the preview's biz_id credits the preview's total, so the balance
            // becomes 11000 and not the amount field of 100.
            var commit = members.GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest { type = 1, biz_id = preview.list.res.biz_id, memberno = "C100", amount = 100 }, false);
            Assert.Equal("0", commit.code);
            Assert.Equal(11000, Balance("C100"));

            // type 2 revokes the charge named by the businessno the commit returned; the first
            // revoke succeeds, the second is refused because it was already revoked, and the
            // balance falls back to 0.
            var revoke = new ChargeCommitOrCancleRequest { type = 2, biz_id = "Z1", serialno = "Z1", businessno = commit.citypatment.businessno, memberno = "C100" };
            Assert.Equal("0", members.GetChargeCommitOrCancle(revoke, false).code);
            Assert.NotEqual("0", members.GetChargeCommitOrCancle(revoke, false).code);
            Assert.Equal(0, Balance("C100"));
        }

        /// <summary>
        /// Reads the account through GetUserAccount, fails the test unless the call succeeds, and
        /// returns the first result's balance.
        /// </summary>
        private static int Balance(string cno)
        {
            var account = new EmployeeService().GetUserAccount(new UserAccountReq { cno = cno }, false);
            Assert.Equal("0", account.code);
            return account.list.res[0].balance;
        }

        // TakeOutFoodApiClass: accept by outorderid (operation 19), refuse/cancel by orderid (TakeOutbillCounterCheckout).
        [Fact]
        public void TakeOutOrderReceivedThenRefused()
        {
            api.Server.AddEcoOrder("E1", "MT-1");
            var service = new TakeOutFoodService();

            // Accepting is keyed by the outside order id; accepting MT-1 a second time is refused.
            var received = service.ReceiveEcoOrder(new ReceiveEcoOrderRequestModel { outorderid = "MT-1", pushdelivery = 1 }, false);
            var again = service.ReceiveEcoOrder(new ReceiveEcoOrderRequestModel { outorderid = "MT-1" }, false);
            // Refusing is keyed by the order id; without a reason it is refused, with one it
            // succeeds, and a second refusal of the same order is refused.
            var noReason = service.GetBackEcoOrder(new backEcoOrderClass { orderid = "E1", atype = 18 }, false);
            var back = service.GetBackEcoOrder(new backEcoOrderClass { id = "", orderid = "E1", atype = 18, reason = "sold out" }, false);
            var backAgain = service.GetBackEcoOrder(new backEcoOrderClass { orderid = "E1", atype = 18, reason = "sold out" }, false);

            Assert.Equal("0", received.code);
            Assert.NotEqual("0", again.code);
            Assert.NotEqual("0", noReason.code);
            Assert.Equal("0", back.code);
            Assert.NotEqual("0", backAgain.code);
        }

        // TakeOutOnlineRetailersWindow: the new orders listed, one accepted, then HaveAMealbtn_Click: a
        // delivery service chosen (TakeawayWindow, reSendDelivery type 1) and the order handed to
        // delivery on the platform (orderService 25, sent only to the licence's cloud address).
        [Fact]
        public void TakeOutOrderListedAndHandedToDelivery()
        {
            api.Server.AddDish("TO1", "Rice bowl", 18, "TakeOut");
            api.Server.AddDeliveryService(3, "Shop rider");
            api.Server.AddEcoOrder("E71", "EO-7101", source: 9, items: new Dictionary<string, double> { { "TO1", 2 } });
            var service = new TakeOutFoodService();
            // Online and take-out handling are switched on before the listing below.
            Assert.Equal("0", service.Setecoconfig(new TakeOutFoodSettingClass { isonline = 1, istakeout = 1 }, false).code);

            // orderStatus 0 asks for new orders, with -11 for source and pay type and a blank key
            // so no filter narrows them.
            var fresh = service.GetTakeOutBill(new TakeOutFoodgetBillClass { keyvalue = "", orderSource = -11, orderStatus = 0, payType = -11 }, false);
            var order = fresh.list.Single(o => o.outorderid == "EO-7101");
            Assert.Equal(1, fresh.isonline);
            // The total is 2 x 18 = 36 for the two rice bowls seeded on the order.
            Assert.Equal(new object[] { 36.0, "TO1:2", 2 }, new object[] { order.total, string.Join(",", order.items.Select(i => i.dishsno + ":" + i.itemcount)), order.isautodelivery });
            Assert.Equal("0", service.ReceiveEcoOrder(new ReceiveEcoOrderRequestModel { outorderid = "EO-7101" }, false).code);

            var handOver = new TakeOutOrderServiceClass { orderid = "E71", operation = "25", computerip = "127.0.0.1" };
            // With Public.YunServerIP still blank, GetOrderService returns null, so the hand-over
            // only goes out once the cloud address is set.
            Assert.Null(service.GetOrderService(handOver, false));
            // A delivery service is chosen first, using the order's only delivery type, before the
            // order is handed to delivery.
            Assert.Equal("0", service.ReSendDelivery(new ReSendDelivery { orderid = "E71", deliveryType = order.deliveryList.Single().deliveryType, type = 1 }, false).code);
            Public.YunServerIP = "127.0.0.1";
            try
            {
                Assert.Equal("true", service.GetOrderService(handOver, false).eco.success);
                // A second hand-over of the same order reports "false".
                Assert.Equal("false", service.GetOrderService(handOver, false).eco.success);
            }
            finally
            {
                // Reset in finally so a failed assertion does not leave the cloud address set for
                // other tests.
                Public.YunServerIP = "";
            }
            var handed = service.GetTakeOutBill(new TakeOutFoodgetBillClass { keyvalue = "EO-7101", orderSource = 9, orderStatus = 25, payType = 1 }, false).list.Single();
            // Once handed over, the order is found under status 25 and carries 3, the number its
            // delivery service was added with.
            Assert.Equal(3, handed.isnotificationdelivery);
        }
    }
}
