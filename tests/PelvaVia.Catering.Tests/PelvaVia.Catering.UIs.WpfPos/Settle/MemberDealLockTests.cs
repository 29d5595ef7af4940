using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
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
    /// A member-card payment as SettleAccountsMain and MemberPayValidWindow make it:
    /// locked when the card window returns (CRM_PayWindowSuccessful → LockMember, MemberPasswordCheck),
    /// kept on the bill (DealPreviewParameter), then at checkout the lock queried (DoMemberPay),
    /// previewed under the locked biz_id (LoadDealPreview), committed (DoDealCommit) or cancelled
    /// (DoDealCancel); and a failed WeChat pay's cancel of the wallet lines, with the requests
    /// SettleAccountsMain (SavePayment, CannelPayment) builds, through 039's MemberService,
    /// TradeService and OperateService (isBlock false: the blocking path shows a WPF wait window).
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

        // The card window's result: 30.00 of the bill from the card's balance, under the settle
        // window's biz_id (its bill number, the time and a random number, SettleAccountsMain.Event).
        private static DealPreviewRequest CardPayment(string tableNo, string cardNo)
        {
            return new DealPreviewRequest { biz_id = WindowCommon.GetBizid(Bill(tableNo).billno), cno = cardNo, count_num = 1, sub_balance = 3000, sub_credit = 0, table_id = "Table " + tableNo + "/" + tableNo };
        }

        // LockMember: the card is not locked yet, so it is locked to the card window's deal.
        private static DealLockResponseModel LockMember(DealPreviewRequest deal)
        {
            var members = new MemberService();
            Assert.Equal(0, members.DealLockquery(deal.cno, 0, false).list.res.status);
            var locked = members.DealLock(new DealLockRequestModel { biz_id = deal.biz_id, isstorecard = 0, cashier_id = -1, cno = deal.cno, is_mall = 0, lock_biz_id = deal.biz_id, sub_balance = deal.sub_balance, sub_credit = deal.sub_credit }, false);
            Assert.Equal(0, locked.list.errcode);
            return locked.list.res;
        }

        // SettleAccountsMain: the member payment kept on the bill right after the lock.
        private void KeepOnBill(string billId, DealPreviewRequest deal)
        {
            var kept = new MemberService().DealPreviewParameter(new
            {
                bill_id = billId,
                cno = deal.cno,
                bizContentString = JsonConvert.SerializeObject(new MemberModel { CardNumber = deal.cno, CashForBalance = 30, DealPreviewBizContent = deal })
            }, false);
            Assert.Equal("0", kept.code);
            Assert.Equal(30, (double)api.Server.MemberPayments[billId][deal.cno]["CashForBalance"]);
        }

        // DoMemberPay finds the card locked (IsLock 1), so LoadDealPreview keeps the locked biz_id
        // (source 16) and previews the whole 45.00 bill, 15.00 of it (the cash) not the card's.
        private static DealPreviewReturn Preview(DealPreviewRequest deal)
        {
            var query = new MemberService().DealLockquery(deal.cno, 0, false);
            Assert.Equal(1, query.list.res.status);
            Assert.Equal(deal.biz_id, query.list.res.biz_id);
            deal.source = 16;
            deal.consume_amount = 4500;
            deal.payment_amount = 1500;
            deal.payment_mode = 1;
            deal.cashier_id = "-1";
            deal.isstorecard = 0;
            string msg, code;
            var preview = PosApi.DealPreview(deal, out msg, out code, false);
            Assert.Equal(0, preview.errcode);
            return preview.res;
        }

        [Fact]
        public void MemberCardPaymentLockedPreviewedCommittedAndUnlocked()
        {
            string billId = OpenBill("ML-A");
            api.Server.AddMemberCard("ML100", "13900003201", "Sun", 5000);
            api.Server.SetMemberPassword("ML100", "2468");
            var deal = CardPayment("ML-A", "ML100");

            // The card has a pay password: LockMember asks for it (MemberPasswordCheck).
            Assert.True(LockMember(deal).verify_password);
            var verified = new MemberService().DealLockVerify(new MemberLockVerifyRequest { isstorecard = 0, biz_id = deal.biz_id, cno = "ML100", verify_type = 1, verify_code = "2468" }, false);
            Assert.Equal(0, verified.list.errcode);
            KeepOnBill(billId, deal);

            // The preview asks for the password again (MemberPayValidWindow's BtnOk_Click), and DoDealCommit sends it.
            Assert.True(Preview(deal).verify_password);
            string msg, code;
            var commit = PosApi.DealCommit(new DealCommitRequest { isstorecard = 0, biz_id = deal.biz_id, verify_code = "2468" }, out msg, out code, false);
            Assert.Equal(0, commit.errcode);
            // 50.00 on the card less the 30.00 paid.
            Assert.Equal("3000", commit.res.stored_pay);
            Assert.Equal("2000", commit.res.balance);
            // The commit frees the card.
            Assert.Equal(0, new MemberService().DealLockquery("ML100", 0, false).list.res.status);
        }

        [Fact]
        public void MemberCardPaymentWithoutPasswordCancelledAndUnlocked()
        {
            string billId = OpenBill("ML-C");
            api.Server.AddMemberCard("ML101", "13900003202", "Zhou", 5000);
            var deal = CardPayment("ML-C", "ML101");

            // A card with no pay password is asked for none, neither when locked nor at the preview.
            Assert.False(LockMember(deal).verify_password);
            KeepOnBill(billId, deal);
            Assert.False(Preview(deal).verify_password);

            // MemberPayValidWindow's cancel: nothing committed, so the card is unlocked.
            var members = new MemberService();
            var unlock = new DealUnlockRequestModel { cno = "ML101", isstorecard = 0, cashier_id = -1, is_mall = 0 };
            Assert.Equal(0, members.DealUnlock(unlock, false).list.errcode);
            Assert.Equal(0, members.DealLockquery("ML101", 0, false).list.res.status);
            // The card's panel closed afterwards (PmrpCRMCloseClick) unlocks again: 90029, nothing to free, which the POS takes as done.
            Assert.Equal(90029, members.DealUnlock(unlock, false).list.errcode);
        }

        [Fact]
        public void FailedWeChatPayCancelKeepsTheCashLine()
        {
            string billId = OpenBill("ML-B");
            var operate = new OperateService();

            // SavePayment keeps the window's cash line on the bill.
            Assert.Equal("0", operate.UpdatePaymentList(billId, 1001, new List<PaymentListItem> { Cash(20, 0) }, false).code);
            // The WeChat pay window closes unpaid: CannelPayment cancels the wallet pmids (SettleAccountsMain.PaymentCellClick.cs), no member panel shown.
            Assert.Equal("0", operate.CancelPaymentList(billId, new List<int> { 1, 2, 24, 100004, 100005 }, new List<int>(), "0", false).code);

            string msg, code;
            var bill = PosApi.GetMenuByTable(new AlreadyOrderRequestClass { tableno = "ML-B", type = 0 }, out msg, out code, false).Single();
            Assert.Equal("3:20", string.Join(",", bill.paymentlist.Select(p => p.pmid + ":" + p.price)));
        }
    }
}
