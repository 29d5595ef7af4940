using System;
using System.Collections.Generic;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using TerminalCommon = PelvaVia.Catering.UIs.WpfTerminal.Api.Common;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Terminal
{
    /// <summary>
    /// A handset's WeChat payment of a table (YDZFS: WJZ1 creates the pay order and shows its QR
    /// code, WJZ2 queries it and checks the table out), and the POS's refund of such a payment, against
    /// the API stand-in; the guest's phone pays through the stand-in. Tables 321 and 322, operator 321, device 321.
    /// </summary>
    [Collection("Api")]
    public class MobilePayTests
    {
        private readonly ApiFixture api;

        public MobilePayTests(ApiFixture api)
        {
            this.api = api;
            api.Server.AddUser("321", "123", "Qian");
            api.Server.SetRights("321", "Original", "CheckingOuting");
            api.Server.AddDish("MP1", "Fish", 21.5, "MobilePay");
            // As App.OnStartup sets them from its arguments (api_url, WX_url).
            TerminalCommon.ApiURL = api.Server.Url + "?";
            TerminalCommon.ApiWXURL = api.Server.Url + "?";
            TerminalCommon.AllEpUserList = null;
            TerminalCommon.GetAllEpUserList();
            HandsetLogin("321", "321", "123");
        }

        /// <summary>The device's line: table 0-6, and for WJZ2 a pay code at 16-34, blank for a QR code payment.</summary>
        private static List<string> Pay(string payType)
        {
            List<string> reply;
            new YDZFS().Exec(new[] { payType + " 321", "321".PadRight(35) }, out reply);
            return reply;
        }

        [Fact]
        public void WeChatPaymentCreatedPaidAndQueried()
        {
            string billId = OpenTable(api, "321", 2, "321").billid;
            Order("321", Line("MP1", 2));

            // WJZ1: "Y", the table (7), the amount (8), then the QR code's link.
            var created = Pay("WJZ1");
            Assert.StartsWith("Y321    43      ", created[1]);
            string codeUrl = created[1].Substring(16);
            string tradeNo = codeUrl.Substring(codeUrl.IndexOf("pr=", StringComparison.Ordinal) + 3);
            string msg, code, state;
            Assert.True(new payOrderquery().post(new payOrderquery.XJWXZFB2PayBizContent { out_trade_no = tradeNo }, "WJZ2", out msg, out code, out state), msg);
            Assert.Equal("NOTPAY", state);

            Assert.True(api.Server.PayByScan(codeUrl));

            Assert.Equal("321桌台支付成功。", Pay("WJZ2")[1]);
            Assert.Contains(new KeyValuePair<string, double>(billId, 43), api.Server.PaidBills);
        }

        // A pay order the server refuses (a bill of 0 leaves nothing to pay) is answered "N", and the command fails
        // although the table is unlocked after it.
        [Fact]
        public void RefusedWeChatPayOrderFailsTheCommand()
        {
            api.Server.AddDish("MP0", "Water", 0, "MobilePay");
            OpenTable(api, "322", 2, "321");
            Order("322", Line("MP0", 1));

            List<string> reply;
            Assert.False(new YDZFS().Exec(new[] { "WJZ1 321", "322".PadRight(35) }, out reply));
            Assert.StartsWith("N322    0       ", reply[1]);
        }

        // The POS refunds a paid WeChat order as mobilpayrefundwindow does (Api.WeixinPayRefund, isBlock false).
        [Fact]
        public void PaidWeChatOrderRefundedUpToItsAmount()
        {
            string msg, code, codeUrl, result, recall;
            double refunded;
            Assert.True(new unifiedorder().post(new unifiedorder.XJWXZFB1PayBizContent { body = "T321", out_trade_no = "MP-R1", total_fee = 3000 }, "WJZ1", out msg, out code, out codeUrl), msg);
            var refund = new WeixinPayRefundRequest { pay_type_info = 1, out_trade_no = "MP-R1", out_refund_no = "MP-R1-1", total_fee = 3000, refund_fee = 1000, out_bill_no = "B321" };
            Assert.False(PosApi.WeixinPayRefund(refund, out msg, out code, out result, out recall, out refunded, false));

            Assert.True(api.Server.PayByScan(codeUrl));
            Assert.True(PosApi.WeixinPayRefund(refund, out msg, out code, out result, out recall, out refunded, false), msg);
            Assert.Equal(10.0, refunded);
            refund.out_refund_no = "MP-R1-2";
            refund.refund_fee = 2001;
            Assert.False(PosApi.WeixinPayRefund(refund, out msg, out code, out result, out recall, out refunded, false));
        }
    }
}
