using System.Linq;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Operate;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// A deposit taken in settling (SettleAccountsMain's deposit box: isNeedCafeterDeposit, then the
    /// checkout's payment line carrying it, as UpdateDeposit marks it), then found, refunded, restored
    /// and printed as Deposit/DepositQueryWindow does, through 039's services (isBlock false) against
    /// the API stand-in. Table DP1 is this file's.
    /// </summary>
    [Collection("Api")]
    public class DepositTests
    {
        private readonly ApiFixture api;

        public DepositTests(ApiFixture api)
        {
            this.api = api;
        }

        private static DepositListModel Find(string depositNo)
        {
            var found = new OperateService().GetCafeteriaDeposit(new DepositRecordRequest { startdate = "2000-01-01", enddate = "2100-01-01", status = -1, ptid = -1, depositno = depositNo, tableno = depositNo, page = 1, limit = 1 }, false);
            Assert.Equal("0", found.code);
            return found.list.Single();
        }

        [Fact]
        public void DepositTakenAtCheckoutRefundedRestoredAndPrinted()
        {
            api.Server.AddDish("DPD1", "Hotpot base", 40, "Deposit");
            var operate = new OperateService();
            string billId = OpenTable(api, "DP1", 2).billid;
            Order("DP1", Line("DPD1", 1));

            Assert.Equal("0", operate.IsNeedCafeterDeposit(billId, 1, false).code);
            var cash = Cash(60, 0);
            cash.pay_deposit = 1;
            cash.deposit_amount = 20;
            CheckOut("DP1", "1001", 40, cash);

            var deposit = Find("DP1");
            Assert.Equal(billId, deposit.billid);
            Assert.Equal(20, deposit.deposit_amount);
            Assert.Equal(0, deposit.status);
            Assert.Equal("0", operate.CanHandleDeposit(0, deposit.depositno, false).code);

            // BackDeposit: the whole deposit back (handleType 0).
            var refund = new HandleDepositRequest { id = deposit.id, depositno = deposit.depositno, handleType = 0, operatorAmount = deposit.deposit_amount, operatorEpno = "1001" };
            Assert.Equal("0", operate.HandleDeposit(refund, false).code);
            Assert.Equal(2, Find(deposit.depositno).status);
            Assert.NotEqual("0", operate.CanHandleDeposit(0, deposit.depositno, false).code);
            Assert.NotEqual("0", operate.HandleDeposit(refund, false).code);

            // The mobile refund failed: the deposit is held again.
            Assert.Equal("0", operate.RecoverCafeteriaDepositStatus(billId, false).code);
            Assert.Equal(0, Find(deposit.depositno).status);

            Assert.Equal("0", operate.PrintCafeteriaDeposit(new PrintCafeteriaDepositRequestModel { id = deposit.id, epno = "1001", isbuyin = 1 }, false).code);
            Assert.Equal(1, api.Server.DepositSlips[deposit.depositno]);
            Assert.NotEqual("0", operate.PrintCafeteriaDeposit(new PrintCafeteriaDepositRequestModel { id = 9999, epno = "1001", isbuyin = 1 }, false).code);
        }
    }
}
