using DalberexPay;
using Xunit;

namespace PelvaVia.Catering.Tests.DalberexPay
{
    /// <summary>
    /// 007's refund call as DalberexPayRefundWindow makes it (DalberexPayService.PayRefund) against
    /// the API stand-in.
    /// </summary>
    [Collection("Api")]
    public class DalberexRefundTests
    {
        private readonly ApiFixture api;

        public DalberexRefundTests(ApiFixture api)
        {
            this.api = api;
        }

        /// <summary>
        /// Discards the result code and trace. The empty first argument, "30", "B007" and 1 are the
        /// same for every call.
        /// </summary>
        private static bool Refund(string tradeNo, string requestNo, double amount, out string msg, out string code, out string status)
        {
            string resultCode, trace;
            return new DalberexPayService().PayRefund("", "30", tradeNo, requestNo, amount, "B007", 1, out msg, out code, out resultCode, out trace, out status);
        }

        [Fact]
        public void RefundsAHeldPaymentUpToItsAmount()
        {
            api.Server.AddDalberexPayment("DP-1", 30);
            string msg, code, status;

            bool part = Refund("DP-1", "DP-1-r1", 20, out msg, out code, out status);
            Assert.True(part, msg);
            Assert.Equal("REFUND_SUCC", status);

            // 20 of the 30 has already been refunded, so 10.01 exceeds the remaining 10 by one
            // cent.
            bool over = Refund("DP-1", "DP-1-r2", 10.01, out msg, out code, out status);
            Assert.False(over);
            Assert.Equal("40004", code);
        }

        [Fact]
        public void RefusesARefundOfAnUnknownPayment()
        {
            string msg, code, status;

            bool ok = Refund("DP-none", "DP-none-r1", 5, out msg, out code, out status);

            Assert.False(ok);
            Assert.Equal("40004", code);
            Assert.Contains("DP-none", msg);
        }
    }
}
