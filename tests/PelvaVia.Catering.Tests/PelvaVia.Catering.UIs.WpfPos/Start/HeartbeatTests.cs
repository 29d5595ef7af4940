using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.User;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Start
{
    /// <summary>
    /// The connection heartbeat of ServiceWindow's GetUserSnKeyTimer_Tick (a WPF timer) through the
    /// EmployeeService.GetSnKey call it makes every two seconds for the logged-in operator: it still
    /// goes out while the POS holds the API as unanswered, and code "0" with the snKey of this
    /// till's login keeps the operator on (another snKey would log him out). Operator HB1 is this file's.
    /// </summary>
    [Collection("Api")]
    public class HeartbeatTests
    {
        private readonly ApiFixture api;

        public HeartbeatTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void HeartbeatAnswersWithTheSnKeyOfThisTillsLogin()
        {
            api.Server.AddUser("HB1", "pw", "Heart");
            var login = new OperateService().GetLoginModelService(new LoginRequetClass { useType = "0", loginNo = "HB1", password = "pw", snKey = "SN-HB1-TILL" }, false);
            Assert.Equal("0", login.code);

            Public.IsConnectedApi = false;
            try
            {
                var beat = new EmployeeService().GetSnKey("HB1");

                Assert.Equal("0", beat.code);
                Assert.Equal("SN-HB1-TILL", beat.msg);
            }
            finally
            {
                Public.IsConnectedApi = true;
            }
        }
    }
}
