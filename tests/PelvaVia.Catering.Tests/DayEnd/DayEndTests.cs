using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Table;
using Xunit;

namespace PelvaVia.Catering.Tests.DayEnd
{
    /// <summary>
    /// The "logisticsdayend" call as 037 DayEndClass (probe, isend 0) and EndDayWindow (closing,
    /// isend 1) make it through 039's OperateService. DayEndClass itself is an IPlugger and
    /// doesn't load under Mono.
    /// </summary>
    [Collection("Api")]
    public class DayEndTests
    {
        private readonly ApiFixture api;

        public DayEndTests(ApiFixture api)
        {
            this.api = api;
        }

        /// <summary>
        /// Each request carries the POS's Public.id; only epno and isend differ between the probe
        /// and the closing call.
        /// </summary>
        private static logisticsdayendClass Request(string epno, int isend)
        {
            return new logisticsdayendClass { epno = epno, isend = isend, id = Public.id.ToString() };
        }

        [Fact]
        public void AnOpenTableBlocksTheDayEnd()
        {
            api.Server.AddTable("DE1", "Day end 1");
            new TableService().OpenTable(new OpenTableRequestsClass { tableno = "DE1", member = 1, epno = "1001" }, false);

            var probe = new OperateService().GetLogisticsdayendService(Request("", 0), false);
            var close = new OperateService().GetLogisticsdayendService(Request("A1", 1), false);

            Assert.Equal("2", probe.code);
            Assert.Contains("DE1", probe.msg);
            Assert.Equal(api.Server.BusinessDate, probe.paydate);
            Assert.Equal("2", close.code);
            Assert.DoesNotContain(api.Server.DayEnds, d => d.Key == probe.paydate);
        }
    }
}
