using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Tests.Promotion;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// Settling bills through the POS's own SettleAccounts.Api and KCFunctionApiClass, with
    /// the requests the settle windows build, against the API stand-in (isBlock false: the blocking
    /// path shows a WPF wait window). Api.PostCheckOut and Api.billPreVoid block always, so the
    /// table's checkout goes through the TableService call PostCheckOut makes.
    /// </summary>
    [Collection("Api")]
    public class SettleTests
    {
        private readonly ApiFixture api;
        private static bool menuAdded;

        public SettleTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("SD1", "Noodles", 12.5, "Settle");
            api.Server.AddDish("SD2", "Dumplings", 20, "Settle");
            api.Server.AddDish("MK1", "Bao", 25, "Settle");
            api.Server.AddDish("MK2", "Tea", 10, "Settle");
            api.Server.AddDish("SD3", "Hotpot", 34.6, "Settle");
        }

        private static List<getMenuByTableModel> Bill(string tableNo, out string code)
        {
            string msg;
            return PosApi.GetMenuByTable(new AlreadyOrderRequestClass { tableno = tableNo, type = 0 }, out msg, out code, false);
        }

        [Fact]
        public void TableBillReadThenSettledInCashWithChange()
        {
            Login(api, "1701");
            string billId = OpenTable(api, "ST1", 2, Public.LoginNo).billid;
            Order("ST1", Line("SD3", 3));
            string code;

            var bill = Bill("ST1", out code);

            Assert.Equal("0", code);
            Assert.Equal(billId, bill.Single().billid);
            Assert.Equal(103.8, bill[0].consume);

            // As SettleAccountsMain.DoSettleAccounts posts it: 110.00 tendered in cash, 6.20 change.
            CheckOut("ST1", Public.LoginNo, 103.8, Cash(110, 6.2));
            var after = Bill("ST1", out code);

            // A settled table gives the window an empty bill under "4444", never null.
            Assert.Equal("4444", code);
            Assert.Empty(after);
            // The bill's details (ReportMain) keep the 6.20 change, and the shift's cash (HandoverWindow) counts 103.80, not the 110.00 tendered.
            var details = new ReportService().GetBillInfoReport(new billReportsDetailsRequests { billno = bill[0].billno }, false).list.Single();
            Assert.Equal("3:110:6.2:103.8", string.Join(",", details.billpays.Select(p => p.pmid + ":" + p.sourceamount + ":" + p.changeamount + ":" + p.amount)));
            Assert.Equal(103.8, BookAmount().Single(r => r.pmid == PublicClass.Cash_Pmid).amount);
        }

        // SettleAccountsMain's mobile payment: the pay window's Alipay payment (ScanPayTests) succeeded for the whole bill,
        // MobilePay_PayWindowSuccessful takes the sync's mobile method of pmid 1 for it, SavePayment keeps its line and the checkout posts it.
        [Fact]
        public void TableSettledByAlipay()
        {
            Login(api, "1702");
            string billId = OpenTable(api, "ST3", 2, Public.LoginNo).billid;
            Order("ST3", Line("SD1", 2), Line("SD2", 1));
            BasicsStaticInformationClass.PaymentListsForSettleAccounts = new BasicDataService().GetPayment(new getPaymentRequest { type = "1" }, false, false).list;

            var alipay = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == PublicClass.MOBILE_TYPE_ID && p.pmid == 1);
            var line = new PaymentListItem { pmid = alipay.pmid, pmtype = alipay.pmtype, pmname = alipay.pmname, price = 45, originalamount = 45, serialno = "ST-ALI1701" };
            Assert.Equal("0", new OperateService().UpdatePaymentList(billId, Public.LoginId, new List<PaymentListItem> { line }, false).code);
            CheckOut("ST3", Public.LoginNo, 45, line);

            // The shift books 45.00 by Alipay (a mobile method) and no cash.
            Assert.Equal("1:3:45", string.Join(",", BookAmount().Select(r => r.pmid + ":" + r.pmtype + ":" + r.amount)));
        }

        [Fact]
        public void MemberCardPaysPartOfTheBill()
        {
            api.Server.AddMemberCard("SM1", "13900000017", "Wu", 5000);
            string msg, code;

            // MemberPayValidWindow: 30.00 of a 45.00 bill from the card's stored value, the rest in cash.
            var preview = PosApi.DealPreview(new DealPreviewRequest { cno = "SM1", isstorecard = 1, biz_id = "SETTLE170001", consume_amount = 4500, sub_balance = 3000, payment_amount = 4500, payment_mode = 1 }, out msg, out code, false);
            Assert.Equal("0", code);
            Assert.Equal(0, preview.errcode);
            Assert.Equal(5000, preview.res.balance);

            var commit = PosApi.DealCommit(new DealCommitRequest { isstorecard = 1, biz_id = "SETTLE170001" }, out msg, out code, false);
            Assert.Equal("0", code);
            Assert.Equal(0, commit.errcode);
            Assert.Equal("3000", commit.res.stored_pay);
            Assert.Equal("2000", commit.res.balance);

            // The same deal committed again, and a deal above the balance left, take nothing more.
            var again = PosApi.DealCommit(new DealCommitRequest { isstorecard = 1, biz_id = "SETTLE170001" }, out msg, out code, false);
            var tooMuch = PosApi.DealPreview(new DealPreviewRequest { cno = "SM1", isstorecard = 1, biz_id = "SETTLE170002", consume_amount = 4500, sub_balance = 2500 }, out msg, out code, false);
            Assert.NotEqual(0, again.errcode);
            Assert.NotEqual("0", code);
            Assert.NotEqual(0, tooMuch.errcode);
            Assert.Equal(2000, api.Server.MemberBalanceFen("SM1"));
        }

        // The fast-food order with the window's -10086 line.
        private static checkOutPreviewClass FastFood(int previewOrCheckout, string billId, double amount, params PaymentListItem[] payments)
        {
            var order = FastFoodOrder(billId, new MenuClass { dishesNo = "SD1", count = 2, price = 12.5 }, new MenuClass { dishesNo = "SD2", count = 1, price = 20 },
                new MenuClass { id = -10086, dishesNo = "SD2", count = 9, price = 20 });
            order.previewOrCheckout = previewOrCheckout;
            order.checkoutreq.amount = amount;
            order.checkoutreq.paymentlist.AddRange(payments);
            return order;
        }

        private static bool Send(checkOutPreviewClass request, out string code, out List<getMenuByTableModel> list)
        {
            string msg;
            List<getGqlist> soldOut;
            return KCFunctionApiClass.ApicheckOutPreview(request, out msg, out code, out list, out soldOut, false);
        }

        [Fact]
        public void FastFoodOrderPreviewedThenCheckedOut()
        {
            string billId = Guid.NewGuid().ToString().ToLower();
            string code;
            List<getMenuByTableModel> list;
            var preview = FastFood(1, billId, 0);

            Assert.True(Send(preview, out code, out list));
            Assert.Equal("0", code);
            // The -10086 line is left out of the request, and out of the caller's own list.
            Assert.Equal(45, list.Single().consume);
            Assert.Equal(2, preview.orderdishesreq.dishesList.Count);
            Assert.DoesNotContain(api.Server.FastFoodPaidBills, b => b.Key == billId);

            Assert.True(Send(FastFood(2, billId, 45, Cash(50, 5)), out code, out list));
            Assert.Contains(new KeyValuePair<string, double>(billId, 45), api.Server.FastFoodPaidBills);

            // SettleAccountsKCMain.DoSettleAccounts takes "0010" as checked out on another device.
            Assert.False(Send(FastFood(2, billId, 45, Cash(50, 5)), out code, out list));
            Assert.Equal("0010", code);
            Assert.Single(api.Server.FastFoodPaidBills, b => b.Key == billId);
        }

        // Api.CheckDishesMutual: a member-card payment (pmtype 3) meets a benefit that excludes
        // Alipay and WeChat (1 and 2); the benefit is listed and its discount counted once.
        [Fact]
        public void MemberCardMeetsABenefitExcludingTwoOfItsPaymentsOnce()
        {
            var benefits = new List<benefitList> { new benefitList { programid = 7, programname = "Lunch", mutualpmid = "1,2", discountprice = 5, templateid = "T7" } };
            double money;
            string pmids, tids, fanjie;
            string names = PosApi.CheckDishesMutual(new payment { pmid = 30, pmtype = 3 }, benefits, out money, out pmids, out tids, out fanjie);
            Assert.Equal("【Lunch】", names);
            Assert.Equal(5, money);
            Assert.Equal("7", pmids);
            Assert.Equal("T7,", tids);
        }

        // SettleAccountsKCMain: the promotion plug-in discounts the request, the table card number
        // rides in opentablereq; the staff meal (staffmealflag 0) has every price zeroed.
        [Fact]
        public void FastFoodPreviewTakesTheDiscountKeepsTheCardNumberAndPricesAStaffMealAt0()
        {
            MarketingRulesTests.AddCampaign(api);
            PelvaVia.Catering.Promotion.ModelsClass.promotionArray = "";
            string billId = Guid.NewGuid().ToString().ToLower(), code;
            List<getMenuByTableModel> list;
            var order = MarketingRulesTests.Discounted(MarketingRulesTests.Order(2));
            order.billid = billId;
            order.notype = 2;
            order.opentablereq.fastfoodno = "18";

            Assert.True(Send(order, out code, out list));
            Assert.Equal(60, list[0].consume);
            Assert.Equal(20, list[0].discountamount);
            Assert.Equal(40, list[0].totalconsume);
            Assert.Equal("18", list[0].fastfoodno);
            Assert.Equal(2, list[0].notype);

            FastFoodCheckOut(order, 40, Cash(40, 0));
            Assert.Contains(new KeyValuePair<string, double>(billId, 40), api.Server.FastFoodPaidBills);

            var staffMeal = MarketingRulesTests.Order(2);
            staffMeal.opentablereq.staffmealflag = 0;
            staffMeal.orderdishesreq.dishesList.ForEach(d => d.price = d.pricea = 0);
            Assert.True(Send(staffMeal, out code, out list));
            Assert.Equal(0, list[0].totalconsume);
        }
    }
}
