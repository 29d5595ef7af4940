using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Shifts;
using PelvaVia.Catering.Service.Shifts;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// The day's business window (TodayBusinessMsgWindow: getManagerInspect, then a shift's
    /// details, xiangqing_MouseDown, through 039's ShiftService) after a member charge in a cashier's
    /// shift: the charge shows as recharge and counts in the shift's total received.
    /// </summary>
    [Collection("Api")]
    public class DayBusinessTests
    {
        private readonly ApiFixture api;

        public DayBusinessTests(ApiFixture api)
        {
            this.api = api;
        }

        private static ManagerInspectModel Day()
        {
            var res = new ShiftService().GetManagerInspect(false);
            Assert.Equal("0", res.code);
            return res.list[0];
        }

        [Fact]
        public void MemberChargeShowsAsRechargeAndCountsInTheShiftsTotalReceived()
        {
            Login(api, "3702");
            var before = Day().bsb;

            // MemberCharge: 100.00 paid in cash onto a card.
            api.Server.AddMemberCard("DB100", "13900003702", "Sun", 0);
            ChargeInCash("DB100", 10000, "DAYBUSINESS3702");

            var day = Day();
            var mine = day.mibList.Single(s => s.epno == Public.LoginNo && s.active == 1);
            var details = new ShiftService().GetShiftPaymentInfo(new getShiftPaymentInfoRequest { epno = mine.epno, datatype = mine.datatype, billshiftid = mine.billshiftid }, false);

            // The day: 100.00 more recharge.
            Assert.Equal(100, double.Parse(day.bsb.recharge) - double.Parse(before.recharge), 2);
            // The shift: one charge of 100.00, none taken back; nothing consumed, 100.00 received.
            Assert.Equal("0", details.code);
            var shift = details.list[0];
            Assert.Equal("100.00:1:0.00:0", shift.recharge + ":" + shift.rechargecount + ":" + shift.cancelrecharge + ":" + shift.cancelrechargecount);
            Assert.Equal("0.00", shift.totalconsumes);
            Assert.Equal("100.00", shift.totalamount);
        }
    }
}
