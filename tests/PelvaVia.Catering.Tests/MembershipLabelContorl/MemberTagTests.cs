using System.Collections.Generic;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Member;
using Xunit;

namespace PelvaVia.Catering.Tests.MembershipLabel
{
    /// <summary>
    /// 010's member tag windows (MembershipTagAdd, MembershipLabelWindow) through 039's MemberService,
    /// with the requests they build, against the API stand-in (the test project does not reference
    /// 010, whose classes are WPF windows). Cards MT… are this file's.
    /// </summary>
    [Collection("Api")]
    public class MemberTagTests
    {
        private readonly ApiFixture api;

        public MemberTagTests(ApiFixture api)
        {
            this.api = api;
        }

        // MembershipTagAdd.btn_ok_Click gives the chosen tags (category 5); MembershipLabelWindow
        // lists the member's tags (GetMembershipTag, page 1) and removes the selected one
        // (GetMembershipTagList), which then is no longer listed nor removable.
        [Fact]
        public void TagGivenToAMemberAndRemoved()
        {
            api.Server.AddMemberCard("MT1", "13900000301", "Zheng", 0);
            var members = new MemberService();
            var given = new MembershipTagDeleteOrAddClass { cno = "MT1", category = 5, tags = new List<string> { "Regular", "No peanuts" } };
            Assert.Equal("0", members.GetTagTouser(given, false).code);

            var page = new MembershipTagPageClass { cno = "MT1", category = 5, page = 1 };
            var listed = members.GetTagListusertagswithpage(page, false).list.res.data;
            Assert.Equal(new[] { "Regular", "No peanuts" }, listed.ConvertAll(t => t.tag_name));
            Assert.Equal(5, listed[0].tag_category);

            var removed = new MembershipTagDeleteOrAddClass { cno = "MT1", category = 5, tags = new List<string> { "Regular" } };
            Assert.Equal("0", members.GetTagDelete(removed, false).code);
            Assert.Equal(new[] { "No peanuts" }, members.GetTagListusertagswithpage(page, false).list.res.data.ConvertAll(t => t.tag_name));
            Assert.NotEqual("0", members.GetTagDelete(removed, false).code);
        }
    }
}
