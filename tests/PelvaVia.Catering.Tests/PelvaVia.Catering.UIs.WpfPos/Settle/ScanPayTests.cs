/*
 * Runs the WeChat and Alipay IMobilePay classes through a pay-code payment and its refunds. Pay
 * returns false with USERPAYING until api.Server.PayByCode confirms for the registered code, and
 * after that PayOrderQuery reports SUCCESS. Pay takes the amount as is, while PayOrderQuery takes
 * it times 100, so 25.5 becomes 2550. The WeChat payment is partly refunded and ends in REFUND;
 * the Alipay one is fully refunded, refuses a further refund and ends CLOSED.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay;
using Xunit;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// Paying by scanning the guest's pay code, as the settle window's MobilePay panel does it
    /// through its IMobilePay (SettleAccounts/MobilePay: WeixinPay, Alipay): the pay call waits for
    /// the payer, the panel queries until the payer has confirmed on the phone (here the stand-in's
    /// PayByCode), then refunded as the panel and the refund window do it (PayRefund, not blocking:
    /// the reverse calls block on a WPF wait window, which Mono can't show). Trade numbers SP… are this file's.
    /// </summary>
    [Collection("Api")]
    public class ScanPayTests
    {
        private readonly ApiFixture api;

        public ScanPayTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void WeChatScanPaymentIsPaidByThePayerQueriedAndPartlyRefunded()
        {
            api.Server.AddPayerCode("134000000000000261", "o-guest-sp1");
            var pay = new WeixinPay();
            string msg, code, state, result, recall;
            double receipt, total;
            bool failed;

            // Pay returning false is expected here: code USERPAYING means the payer has not
            // confirmed yet, and the query that follows still returns true with that state.
            Assert.False(pay.Pay("134000000000000261", "SP-WX1", "B-SP1", 1, 25.5, 25.5, 0, new List<GoodInfo>(), "", out msg, out code, out receipt));
            Assert.Equal("USERPAYING", code);
            Assert.True(pay.PayOrderQuery("SP-WX1", "B-SP1", 1, 2550, PaymentType.WeChat, out msg, out code, out state, out failed, out receipt, out total), msg);
            Assert.Equal("USERPAYING", state);

            // PayByCode returns true only for a code added with AddPayerCode, and it moves the
            // pending payment to SUCCESS.
            Assert.True(api.Server.PayByCode("134000000000000261"));
            Assert.True(pay.PayOrderQuery("SP-WX1", "B-SP1", 1, 2550, PaymentType.WeChat, out msg, out code, out state, out failed, out receipt, out total), msg);
            Assert.Equal("SUCCESS", state);
            Assert.Equal(25.5, receipt);

            // 10 of the 25.5 paid is refunded under refund number SP-WX1-r1; querying that number
            // returns 1 with SUCCESS and the same 10.
            Assert.True(pay.PayRefund("SP-WX1", 25.5, "SP-WX1-r1", 10, "B-SP1", 1, PaymentType.WeChat, out msg, out code, out result, out recall, out receipt), msg);
            Assert.Equal(10.0, receipt);
            Assert.Equal(1, PosApi.WeixinPayRefundQuery(new WeixinPayRefundQueryRequest { out_refund_no = "SP-WX1-r1", pay_type_info = 1 }, out msg, out code, out state, out failed, out receipt));
            Assert.Equal("SUCCESS", state);
            Assert.Equal(10.0, receipt);
            // After a partial refund the order reads REFUND, not SUCCESS.
            Assert.True(pay.PayOrderQuery("SP-WX1", "B-SP1", 1, 2550, PaymentType.WeChat, out msg, out code, out state, out failed, out receipt, out total), msg);
            Assert.Equal("REFUND", state);
        }

        [Fact]
        public void AlipayScanPaymentIsPaidByThePayerQueriedAndRefunded()
        {
            api.Server.AddPayerCode("284000000000000262", "a-guest-sp2");
            var pay = new Alipay();
            string msg, code, state, result, recall;
            double receipt, total;
            bool failed;

            Assert.False(pay.Pay("284000000000000262", "SP-ALI1", "B-SP2", 1, 30, 30, 0, new List<GoodInfo>(), "", out msg, out code, out receipt));
            Assert.Equal("USERPAYING", code);
            Assert.True(pay.PayOrderQuery("SP-ALI1", "B-SP2", 1, 3000, PaymentType.Alipay, out msg, out code, out state, out failed, out receipt, out total), msg);
            Assert.Equal("USERPAYING", state);

            Assert.True(api.Server.PayByCode("284000000000000262"));
            Assert.True(pay.PayOrderQuery("SP-ALI1", "B-SP2", 1, 3000, PaymentType.Alipay, out msg, out code, out state, out failed, out receipt, out total), msg);
            Assert.Equal("SUCCESS", state);
            // For Alipay the paid amount is checked through total rather than receipt.
            Assert.Equal(30.0, total);

            Assert.True(pay.PayRefund("SP-ALI1", 30, "SP-ALI1-r1", 30, "B-SP2", 1, PaymentType.Alipay, out msg, out code, out result, out recall, out receipt), msg);
            Assert.Equal(30.0, receipt);
            // After the full 30 is refunded, a second refund of 1 under a new number fails, and
            // the order then reads CLOSED.
            Assert.False(pay.PayRefund("SP-ALI1", 30, "SP-ALI1-r2", 1, "B-SP2", 1, PaymentType.Alipay, out msg, out code, out result, out recall, out receipt));
            Assert.True(pay.PayOrderQuery("SP-ALI1", "B-SP2", 1, 3000, PaymentType.Alipay, out msg, out code, out state, out failed, out receipt, out total), msg);
            Assert.Equal("CLOSED", state);
        }
    }
}
