/*
 * Takes three coupon codes of one deal, worth 100 and bought at 88, through prepare, consume,
 * check and cancel on TradeService. Consuming 2 from the first code uses the first two, so a later
 * prepare on the third counts one left. Cancelling the second code makes it usable again, and a
 * repeat cancel gets 44444.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Trade;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// A Meituan group-buy coupon at the till, through 039's TradeService as the settle window's
    /// XmdCoupons panel calls it (prepare, consume, then each used code checked) and as the
    /// settle screens cancel it (SettleAccountsMain, BackCheckOutService: GetCancel). Codes 9032… are this file's.
    /// </summary>
    [Collection("Api")]
    public class GroupBuyTests
    {
        private readonly ApiFixture api;

        public GroupBuyTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void MeituanCouponsArePreparedUsedOnABillAndCancelled()
        {
            api.Server.AddMeituanCoupons("Hot pot for two", 100, 88, "903200001", "903200002", "903200003");
            var trade = new TradeService();

            CouponDataModel prepared = trade.GetPrepare(new CouponQuery { couponcode = "903200001", billno = "B-GB1" }, false);
            Assert.Equal("0", prepared.code);
            // The prepare counts all 3 codes still usable, not just the one it was given.
            Assert.Equal(3, prepared.info.count);
            Assert.Equal(100.0, prepared.info.dealValue);
            Assert.Equal(88.0, prepared.info.couponBuyPrice);

            VerCouponResultModel used = trade.GetConsume(new VirCoupon { couponcode = "903200001", count = 2, out_bill_no = "B-GB1", deal_price = 100 }, false);
            Assert.Equal("0", used.code);
            // A count of 2 starting at 903200001 uses that code and the next, in order.
            Assert.Equal(new[] { "903200001", "903200002" }, used.info.couponCodes.ToArray());
            Assert.Equal("0", trade.GetCheckCouponCodeSearch(new CouponCodeReq { couponcode = "903200002" }, false).code);
            Assert.Equal(1, trade.GetPrepare(new CouponQuery { couponcode = "903200003", billno = "B-GB1" }, false).info.count);
            // A used code can't be prepared for another bill.
            Assert.NotEqual("0", trade.GetPrepare(new CouponQuery { couponcode = "903200002", billno = "B-GB2" }, false).code);

            CancelResultModel cancelled = trade.GetCancel(new CouponCancelRequest { couponcode = "903200002", out_bill_no = "B-GB1", type = 1, deal_price = 100 }, false);
            Assert.Equal("0", cancelled.code);
            Assert.Equal(0, cancelled.info.result);
            Assert.Equal("44444", trade.GetCancel(new CouponCancelRequest { couponcode = "903200002", out_bill_no = "B-GB1", type = 1, deal_price = 100 }, false).code);
            // After its cancel, 903200002 counts again alongside 903200003, giving 2.
            Assert.Equal(2, trade.GetPrepare(new CouponQuery { couponcode = "903200002", billno = "B-GB2" }, false).info.count);
        }
    }
}
