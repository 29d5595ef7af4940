using System.Linq;
using System.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.PublicForms;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.Start
{
    /// <summary>
    /// The start-up sync (BasicsStaticInformationClass.SystemBaseDataDetialInitLoad, run after login
    /// and by the sync timer) through the loads it calls, against the API stand-in, and a checkout
    /// paid with a payment method it loaded. The sync itself starts with a WPF-bound online check;
    /// its payment load (PaymentListLoad) asks with isBlock true, which shows a WPF wait window, so
    /// the test makes that load's call (BasicDataService.GetPayment(null, …)) with isBlock false and
    /// keeps the list as PaymentListLoad does. Table and dish SY… are this file's.
    /// </summary>
    [Collection("Api")]
    public class StartupSyncTests
    {
        private readonly ApiFixture api;

        public StartupSyncTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void SyncLoadsSettingsPaymentMethodsAndCategoriesThenCheckoutPaysWithOne()
        {
            api.Server.SetSetting("getsysconfig", "teaname", "Tea fee");
            api.Server.AddPracticeCategory("Spice");

            BasicsStaticInformationClass.GetSysConfig();
            BasicsStaticInformationClass.PracticeCategoryLoad();
            var payments = new BasicDataService().GetPayment(null, false, false);
            BasicsStaticInformationClass.PaymentListsForSettleAccounts = payments.list;

            Assert.Equal("Tea fee", Public.teaname);
            Assert.Contains(BasicsStaticInformationClass.getpracticeCategoryCls, c => c.practicetypename == "Spice");
            Assert.Equal("0", payments.code);

            // The settling screen's payment buttons (SettleAccounts.Api.GetPaymentList) come from the sync's list.
            string msg, code;
            var cash = PosApi.GetPaymentList(out msg, out code).Single(p => p.pmid == PublicClass.Cash_Pmid);
            api.Server.AddDish("SYD1", "Rice", 3, "Sync");
            OpenTable(api, "SY1", 1);
            Order("SY1", Line("SYD1", 2));

            CheckOut("SY1", "1001", 6, new PaymentListItem { pmid = cash.pmid, pmtype = cash.pmtype, pmname = cash.pmname, price = 6, originalamount = 6 });
        }

        [Fact]
        public void SyncIsBusyFromItsRequestAndIdleAgainWhenItEnds()
        {
            BasicsStaticInformationClass.SystemBaseDataDetialInitLoad(null);

            // Busy from the request on, so a second request meanwhile is turned away; idle again once
            // the sync has ended, whatever its loads met on the way.
            Assert.True(getfromWindowFlagClass.SystemBaseDataDetialInitLoadBool);
            Assert.True(SpinWait.SpinUntil(() => !getfromWindowFlagClass.SystemBaseDataDetialInitLoadBool, 60000));
        }

        [Fact]
        public void SyncSortsV2CategoriesTopLevelFirstThenChildren()
        {
            api.Server.AddDish("SYD2", "Noodles", 4, "Sync V2");
            BasicsStaticInformationClass.reportcategory_Load_V2();

            Assert.Contains(BasicsStaticInformationClass.reportcategoryErJiLists_V2, c => c.rcname == "Sync V2");
            Assert.NotEmpty(BasicsStaticInformationClass.reportcategoryYiJiLists_V2);
            Assert.All(BasicsStaticInformationClass.reportcategoryYiJiLists_V2, c => Assert.Equal(0, c.fatherid));
        }

        [Fact]
        public void SyncLoadsV2CategoriesAfterTheSameListFromTheOlderCall()
        {
            api.Server.AddDish("SYD3", "Dumplings", 5, "Sync Both");

            // The sync's order: the older category call, then the V2 one (the stand-in answers both alike).
            BasicsStaticInformationClass.reportcategory_Load(false);
            BasicsStaticInformationClass.reportcategory_Load_V2();

            Assert.Contains(BasicsStaticInformationClass.reportcategoryErJiLists, c => c.rcname == "Sync Both");
            Assert.Contains(BasicsStaticInformationClass.reportcategoryLists_V2, c => c.rcname == "Sync Both");
            Assert.Contains(BasicsStaticInformationClass.reportcategoryErJiLists_V2, c => c.rcname == "Sync Both");
        }
    }
}
