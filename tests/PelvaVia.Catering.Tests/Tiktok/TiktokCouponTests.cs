/*
 * Takes one coupon through the Tiktok fulfilment flow in TradeService. Preparing it returns a
 * verify token and a certificate that carry the registered prices. Verifying the certificate's
 * encrypted code with that token succeeds once, and a second verify is refused. Preparing the same
 * code again for another bill then fails.
 */
using System.Collections.Generic;
using Tiktok;
using Xunit;

namespace PelvaVia.Catering.Tests.Tiktok
{
    /// <summary>
    /// 034's coupon calls as TiktokCouponsPay makes them (its TradeService: prepare, then verify
    /// with the prepare's token) against the API stand-in.
    /// </summary>
    [Collection("Api")]
    public class TiktokCouponTests
    {
        private readonly ApiFixture api;

        public TiktokCouponTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ACouponIsPreparedVerifiedAndThenRefused()
        {
            // The coupon is added as TT0001 with pay amount 8800 and market price 12800, the two
            // values the certificate assertions read back.
            api.Server.AddTiktokCoupon("TT0001", "Hot pot for two", 8800, 12800);
            var trade = new TradeService();

            var prepared = trade.GetTiktokFulfilmentPrepare(new fulfilmentPrepareRequests { code = "TT0001", qrcode_url = "", out_bill_no = "B34" }, false);
            var certificate = prepared.list.res.certificates[0];
            // Verify needs the token and the encrypted code from the prepare response, so prepare
            // must run first.
            var verified = trade.GetTiktokFulfilmentVerify(new fulfilmentVerifyRequests { verify_token = prepared.list.res.verify_token, encrypted_codes = new List<string> { certificate.encrypted_code } }, false);
            var again = trade.GetTiktokFulfilmentVerify(new fulfilmentVerifyRequests { verify_token = prepared.list.res.verify_token, encrypted_codes = new List<string> { certificate.encrypted_code } }, false);
            var preparedAgain = trade.GetTiktokFulfilmentPrepare(new fulfilmentPrepareRequests { code = "TT0001", qrcode_url = "", out_bill_no = "B35" }, false);

            Assert.Equal("0", prepared.code);
            Assert.Equal(12800, certificate.sku.market_price);
            Assert.Equal(8800, certificate.amount.pay_amount);
            // A verify result of 0 means success, and the repeated verify must return a different
            // result.
            Assert.Equal(0, verified.list.res.verify_results[0].result);
            Assert.Equal(certificate.encrypted_code, verified.list.res.verify_results[0].code);
            Assert.NotEqual(0, again.list.res.verify_results[0].result);
            Assert.NotEqual("0", preparedAgain.code);
        }
    }
}
