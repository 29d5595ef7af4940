/*
 * Registers one pay code with the shared ApiFixture, then resolves it through
 * GetWXAuthcodetoopenidQuery and GetPayCenterAuthcodetoopenidQuery, and checks that a code never
 * registered is refused.
 */
using MobilePayAndMember;
using PelvaVia.Catering.Commons;
using Xunit;

namespace PelvaVia.Catering.Tests.MobilePayAndMember
{
    /// <summary>
    /// 019's look-ups of a payer's pay code, as MainContorlWindow's Loaded makes them through its
    /// ServiceClass (isBlock false here), against the API stand-in.
    /// </summary>
    [Collection("Api")]
    public class OpenIdLookupTests
    {
        private readonly ApiFixture api;

        public OpenIdLookupTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void PayCodeResolvedToThePayersOpenId()
        {
            // Both queries below look up this one registered code; only the third look-up uses an
            // unregistered one.
            api.Server.AddPayerCode("134567890123456789", "o-guest-19");
            var service = new ServiceClass();

            var wx = service.GetWXAuthcodetoopenidQuery(new RequestClass { authCode = "134567890123456789" }, false);
            var center = service.GetPayCenterAuthcodetoopenidQuery(new PayCenterRequestClass { authCode = "134567890123456789", scene = "13", pay_type_info = 1 }, false);
            var unknown = service.GetWXAuthcodetoopenidQuery(new RequestClass { authCode = "130000000000000000" }, false);

            Assert.Equal("o-guest-19", wx.sub_openid);
            // The pay-centre reply carries its payload as a JSON string in bizData, so the openid
            // is read only after deserializing it.
            Assert.Equal("o-guest-19", Classloc.DeserializeJsonToObject<PayCenterClassBizData>(center.bizData).subOpenid);
            // A failed look-up shows as a code other than "0", not as an exception.
            Assert.NotEqual("0", unknown.code);
        }
    }
}
