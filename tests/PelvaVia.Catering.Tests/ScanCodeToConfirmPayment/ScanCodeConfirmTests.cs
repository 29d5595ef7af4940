/*
 * Checks that a scan-code payment added to the shared API server can be confirmed once through
 * InterfaceApi.payConfirm, that a second confirmation of the same table and bill gets a nonzero
 * code, and that the table then appears among the confirmed tables and not among the waiting ones.
 */
using PelvaVia.Catering.Models;
using ScanCodeToConfirmPayment;
using Xunit;

namespace PelvaVia.Catering.Tests.ScanCodeToConfirmPayment
{
    /// <summary>
    /// 038's InterfaceApi, which ConfirmScanPaymentControl and ScanCodeToConfirmPaymentWindow reach
    /// through InterfaceService (isBlock false here: the blocking path shows a WPF wait window).
    /// </summary>
    [Collection("Api")]
    public class ScanCodeConfirmTests
    {
        private readonly ApiFixture api;

        public ScanCodeConfirmTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ConfirmsAScanCodePaymentOnce()
        {
            api.Server.AddScanPayment("S38", "B38");
            var interfaceApi = new InterfaceApi();

            // The first confirmation must return code 0, and the identical call after it must be
            // refused.
            var first = interfaceApi.payConfirm(new payConfirmClass { tableNo = "S38", billNo = "B38" }, false);
            var again = interfaceApi.payConfirm(new payConfirmClass { tableNo = "S38", billNo = "B38" }, false);
            // Both lists are read so the test shows that the table moved from waiting to
            // confirmed, not just that it shows up somewhere.
            var confirmed = interfaceApi.payConfirmTableList<TableStatusReturnClass>(new payConfirmTableClass { isConfirmed = true }, false).list;
            var waiting = interfaceApi.payConfirmTableList<TableStatusReturnClass>(new payConfirmTableClass { isConfirmed = false }, false).list;

            Assert.Equal("0", first.code);
            Assert.NotEqual("0", again.code);
            Assert.Contains(confirmed, t => t.tableno == "S38");
            Assert.DoesNotContain(waiting, t => t.tableno == "S38");
        }
    }
}
