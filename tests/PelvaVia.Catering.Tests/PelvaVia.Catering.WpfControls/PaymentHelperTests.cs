/*
 * Tests PaymentHelper's pure mapping rules. These map a trade number's prefix and shape to a
 * PaymentType and to a pay-type code, map a payment's pmid to a PaymentType, and pick the consume
 * or charge account and the settle-accounts method from a list of payments. Methods() builds a new
 * two-entry list on each call, so no test sees another's changes.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using Xunit;

namespace PelvaVia.Catering.Tests.WpfControls
{
    // PaymentHelper's methods that name no WPF type (GetPaymentType and ChecklistPay read
    // Application resources, which mono cannot load).
    public class PaymentHelperTests
    {
        /// <summary>
        /// Rules are tried in order, so a number fitting two rules takes the earlier one, as with
        /// the 62101… number versus 6221….
        /// </summary>
        [Theory]
        [InlineData("0100512345678901234", PaymentType.WeShanghai)]
        [InlineData("6210105123456789012", PaymentType.MemberWeShanghai)] // before the UnionPay rule
        [InlineData("6221234567890123456", PaymentType.GZYlYsfPay)]
        [InlineData("51123456", PaymentType.SHYYDyh)]
        [InlineData("81123456", PaymentType.SHYYLvyouka)]
        [InlineData("134567890123456789", PaymentType.WeiPay)]
        [InlineData("284567890123456789", PaymentType.Zhifubao)]
        public void GetPaymentTypeByTradeNo_FirstMatchingRuleWins(string tradeNo, PaymentType expected)
        {
            Assert.Equal(expected, PaymentHelper.GetPaymentTypeByTradeNo(tradeNo));
        }

        /// <summary>
        /// Both 1 and 9 map to Zhifubao.
        /// </summary>
        [Theory]
        [InlineData(1, PaymentType.Zhifubao)]
        [InlineData(9, PaymentType.Zhifubao)]
        [InlineData(10, PaymentType.WeiPay)]
        [InlineData(11, PaymentType.WeiShengHuo)]
        [InlineData(5, PaymentType.Cash)]
        public void GetPmidPaymentType_MapsPmid(int pmid, PaymentType expected)
        {
            Assert.Equal(expected, PaymentHelper.GetPmidPaymentType(new payment { pmid = pmid }));
        }

        [Fact]
        public void GetPmidPaymentType_WalletPmidEqualsItsEnumValue()
        {
            // Wallet types use their enum value as pmid, so the cast maps back to the same type.
            var pm = new payment { pmid = (int)PaymentType.SHYYDyh };
            Assert.Equal(PaymentType.SHYYDyh, PaymentHelper.GetPmidPaymentType(pm));
        }

        /// <summary>
        /// "62" and "51" share code "20", and an unknown prefix gives "".
        /// </summary>
        [Theory]
        [InlineData("10123", "3")]
        [InlineData("62123", "20")]
        [InlineData("51123", "20")]
        [InlineData("81123", "40")]
        [InlineData("99123", "")]
        public void GettradeNoPayType_ByPrefix(string tradeNo, string expected)
        {
            Assert.Equal(expected, PaymentHelper.GettradeNoPayType(tradeNo));
        }

        /// <summary>
        /// pmid 1 carries both accounts and a description, while pmid 2 has no charge account.
        /// </summary>
        private static List<payment> Methods()
        {
            return new List<payment>
            {
                new payment { pmid = 1, consume_account = "ali-consume", charge_account = "ali-charge", product_desc = "ali" },
                new payment { pmid = 2, consume_account = "wx-consume", charge_account = null },
            };
        }

        [Fact]
        public void GetConsumeOrChargeAccount_RechargeTakesChargeAccount()
        {
            string desc;
            // Operation 2 takes the charge account and operation 1 the consume account, and desc
            // comes from product_desc.
            Assert.Equal("ali-charge", PaymentHelper.GetConsumeOrChargeAccount(Methods(), PaymentType.Zhifubao, 2, out desc));
            Assert.Equal("ali", desc);
            Assert.Equal("ali-consume", PaymentHelper.GetConsumeOrChargeAccount(Methods(), PaymentType.Zhifubao, 1, out desc));
        }

        [Fact]
        public void GetConsumeOrChargeAccount_UnlistedTypeGivesEmpty()
        {
            string desc;
            // A type with no matching payment gives "" for both the account and desc.
            Assert.Equal("", PaymentHelper.GetConsumeOrChargeAccount(Methods(), PaymentType.Cash, 1, out desc));
            Assert.Equal("", desc);
        }

        [Fact]
        public void GetPaymentListsForSettleAccounts_OtherTypesFallBackToPmid2()
        {
            // Zhifubao finds pmid 1, and Member, having no entry, falls back to pmid 2.
            Assert.Equal(1, PaymentHelper.GetPaymentListsForSettleAccounts(PaymentType.Zhifubao, Methods()).pmid);
            Assert.Equal(2, PaymentHelper.GetPaymentListsForSettleAccounts(PaymentType.Member, Methods()).pmid);
        }
    }
}
