using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// Issue 32: a member-card payment locked, previewed and unlocked, and a paid line cancelled,
    /// with the requests SettleAccountsMain (LockMember, the preview after a member payment,
    /// SavePayment, CannelPayment) builds, through 039's MemberService and OperateService (isBlock
    /// false: the blocking path shows a WPF wait window).
    /// </summary>
    [Collection("Api")]
    public class MemberDealLockTests
    {
        private readonly ApiFixture api;
        private static bool menuAdded;

        public MemberDealLockTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("ML1", "Noodles", 12.5, "Lock");
            api.Server.AddDish("ML2", "Dumplings", 20, "Lock");
        }

        // A 45.00 bill on an open table.
        private string OpenBill(string tableNo)
        {
            string billId = OpenTable(api, tableNo, 2).billid;
            Order(tableNo, Line("ML1", 2), Line("ML2", 1));
            return billId;
        }

        [Fact]
        public void MemberCardPaymentLockedPreviewedAndUnlocked()
        {
            string billId = OpenBill("ML-A");
            api.Server.AddMemberCard("ML100", "13900003201", "Sun", 5000);
            string msg, code;
            // MemberPayValidWindow: 30.00 of the bill from the card.
            var deal = new DealPreviewRequest { cno = "ML100", isstorecard = 1, biz_id = "LOCK32000001", consume_amount = 4500, sub_balance = 3000, payment_amount = 4500, payment_mode = 1 };
            Assert.Equal(0, PosApi.DealPreview(deal, out msg, out code, false).errcode);

            // SettleAccountsMain: the member payment kept on the bill right after it is made.
            var members = new MemberService();
            var kept = members.DealPreviewParameter(new
            {
                bill_id = billId,
                cno = "ML100",
                bizContentString = JsonConvert.SerializeObject(new MemberModel { CardNumber = "ML100", CashForBalance = 30, DealPreviewBizContent = deal })
            }, false);
            Assert.Equal("0", kept.code);
            Assert.Equal(30, (double)api.Server.MemberPayments[billId]["ML100"]["CashForBalance"]);

            // LockMember: the card is not locked yet, so it is locked to the deal.
            Assert.Equal(0, members.DealLockquery("ML100", 1, false).list.res.status);
            var request = new DealLockRequestModel { biz_id = deal.biz_id, lock_biz_id = deal.biz_id, isstorecard = 1, cashier_id = -1, cno = "ML100", is_mall = 0, sub_balance = deal.sub_balance };
            var locked = members.DealLock(request, false);
            Assert.Equal(0, locked.list.errcode);
            Assert.False(locked.list.res.verify_password);
            var query = members.DealLockquery("ML100", 1, false);
            Assert.Equal(1, query.list.res.status);
            Assert.Equal(deal.biz_id, query.list.res.biz_id);
            Assert.Equal(90027, members.DealLock(request, false).list.errcode);

            // MemberPayValidWindow's cancel: the card is unlocked, a second unlock has nothing to free.
            var unlock = new DealUnlockRequestModel { cno = "ML100", isstorecard = 1, cashier_id = -1, is_mall = 0 };
            Assert.Equal(0, members.DealUnlock(unlock, false).list.errcode);
            Assert.Equal(0, members.DealLockquery("ML100", 1, false).list.res.status);
            Assert.Equal(90029, members.DealUnlock(unlock, false).list.errcode);
            Assert.Null(api.Server.MemberLock("ML100"));
        }

        [Fact]
        public void FailedWeChatPayCancelKeepsTheCashLine()
        {
            string billId = OpenBill("ML-B");
            var operate = new OperateService();

            // SavePayment keeps the window's cash line on the bill.
            Assert.Equal("0", operate.UpdatePaymentList(billId, 1001, new List<PaymentListItem> { Cash(20, 0) }, false).code);
            // The WeChat pay window closes unpaid: CannelPayment cancels the wallet pmids (SettleAccountsMain.7.xaml.cs), no member panel shown.
            Assert.Equal("0", operate.CancelPaymentList(billId, new List<int> { 1, 2, 24, 100004, 100005 }, new List<int>(), "0", false).code);

            string msg, code;
            var bill = PosApi.GetMenuByTable(new AlreadyOrderRequestClass { tableno = "ML-B", type = 0 }, out msg, out code, false).Single();
            Assert.Equal("3:20", string.Join(",", bill.paymentlist.Select(p => p.pmid + ":" + p.price)));
        }
    }
}
