using MemberDealMutual;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using Xunit;

namespace PelvaVia.Catering.Tests.MemberDealMutual
{
    /// <summary>
    /// The member payment combination rule of the plug-in 015, registered and run as the POS's
    /// member payment screens do: Register(result, pmid, points mix, stored-value mix, coupon mix),
    /// then Execute("checkDealMutual"). In the "Api" collection for the fixture's Application,
    /// which holds the rule's messages.
    /// </summary>
    [Collection("Api")]
    public class DealMutualTests
    {
        private readonly ApiFixture api;

        public DealMutualTests(ApiFixture api)
        {
            this.api = api;
            foreach (var key in new[] { "str_CouponsCannotBeUsedWithPointsOrPreDeposit", "str_PointsCanNotBeUsedTogetherWithDiscountOrDeposit",
                "str_PreDepositCannotBeUsedTogetherWithDiscountOrBonus", "str_PointsPreDepositAndCouponsCannotBeUsedAtTheSameTime" })
                System.Windows.Application.Current.AddResource(key, key.Substring(4));
        }

        private static setDealMutual Check(int yzorwsh, int rule, int pmid, bool points, bool preDeposit, bool coupons)
        {
            int saved = Public.yzorwsh;
            try
            {
                Public.yzorwsh = yzorwsh;
                var plugin = new DealMutualMain();
                var result = new setDealMutual { DealMutualType = rule, passBool = false };
                plugin.Register(result, pmid, points, preDeposit, coupons);
                plugin.Execute("checkDealMutual");
                return result;
            }
            finally
            {
                Public.yzorwsh = saved;
            }
        }

        [Theory]
        [InlineData(1, 1002, true, true, false, true)]    // rule 1: any mix
        [InlineData(2, 1002, true, false, false, false)]  // rule 2: coupon with points
        [InlineData(2, 1001, false, false, false, true)]  // rule 2: points alone
        [InlineData(3, 1001, false, false, true, false)]  // rule 3: points with a coupon
        [InlineData(4, 1003, true, false, false, false)]  // rule 4: stored value with points
        [InlineData(5, 1003, false, false, false, true)]  // rule 5: one kind only
        [InlineData(5, 1003, false, false, true, false)]
        public void RuleDecidesWhichPaymentsMix(int rule, int pmid, bool points, bool preDeposit, bool coupons, bool pass)
        {
            setDealMutual result = Check(1, rule, pmid, points, preDeposit, coupons);

            Assert.Equal(pass, result.passBool);
            Assert.Equal(pass, result.DealMutualMsg == "");
        }

        [Fact]
        public void RefusalNamesTheRule()
        {
            Assert.Equal("CouponsCannotBeUsedWithPointsOrPreDeposit", Check(4, 2, 802, false, true, false).DealMutualMsg);
        }

        // A host that can't show the refusal (no UserControl to find the toast's grid in) makes
        // the toast step throw after the rule refused: the refusal stands.
        private class PlainHost : PelvaVia.Catering.Plugger.IPluginHost
        {
        }

        [Fact]
        public void RefusalStandsWhenItCannotBeShown()
        {
            int saved = Public.yzorwsh;
            try
            {
                Public.yzorwsh = 1;
                var plugin = new DealMutualMain();
                plugin.Register(new PlainHost());
                var result = new setDealMutual { DealMutualType = 2 };
                plugin.Register(result, 1002, true, false, false);
                plugin.Execute("checkDealMutual");

                Assert.False(result.passBool);
            }
            finally
            {
                Public.yzorwsh = saved;
            }
        }

        [Fact]
        public void OnlyMemberSystems145AreChecked()
        {
            Assert.True(Check(7, 5, 1003, true, false, false).passBool);
        }
    
        // getDealMutualinfo's fetch (ServiceClass.GetDealMutual; the plug-in blocks on it, which
        // needs WPF): the rule set for members, none for stored-value cards (isstorecard 1).
        [Fact]
        public void RuleIsFetchedFromTheServer()
        {
            api.Server.SetDealMutualRule(0, 4);

            var members = new ServiceClass().GetDealMutual(0, false);
            Assert.Equal(0, members.list.errcode);
            Assert.Equal(4, members.list.res.rule);
            Assert.NotEqual(0, new ServiceClass().GetDealMutual(1, false).list.errcode);
        }
    }
}
