using System;
using System.Linq;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.WpfPos.member;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Members
{
    /// <summary>
    /// The member windows' steps that rest on the back office's rules (member/MemberCharge's charge
    /// rules, memberquery's grades), through 026's MemberCommon and 039's services as those windows
    /// call them, against the API stand-in. Cards MR… are this file's.
    /// </summary>
    [Collection("Api")]
    public class MemberRuleTests
    {
        private readonly ApiFixture api;

        public MemberRuleTests(ApiFixture api)
        {
            this.api = api;
        }

        // MemberCharge: ChargeRule lists the rules of the member's grade; a press on one looks the
        // trade number up (none yet: a fresh charge), previews at the rule's price with its id and
        // commits; looked up again, the trade number is a completed charge, not charged twice.
        [Fact]
        public void MemberChargedByAChargeRule()
        {
            api.Server.AddMemberCard("MR1", "13900000201", "Zhou", 0);
            api.Server.AddChargeRule("MR-100", 10000, 12000);
            var rule = new StoredValueService().GetChargeRule(false).list.res.content.Single(r => r.ruleId == "MR-100");
            var members = new MemberService();
            string tradeNo = Guid.NewGuid().ToString("N");
            Assert.NotEqual("0", members.GetChargeDetail(tradeNo, false).code);

            var preview = new StoredValueService().GetChargePreview(new ChargePreviewRequest
            {
                cno = "MR1", money = rule.price_fen, reward_money = 0, is_diy = 0, rule_id = rule.ruleId, charge_type = 1, biz_id = tradeNo, cashier_id = "-1"
            }, false).list.res;
            Assert.Equal("2000", preview.gift);
            Assert.Equal("12000", preview.charge_total);
            members.GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest { type = 1, biz_id = preview.biz_id, businessno = preview.deal_id, memberno = "MR1" }, false);

            var detail = members.GetChargeDetail(tradeNo, false).list.res;
            Assert.Equal(1, detail.status);
            Assert.Equal(12000, detail.total_fee);
            Assert.Equal(12000, new EmployeeService().GetUserAccount(new UserAccountReq { cno = "MR1" }, false).list.res.Single().balance);
        }

        // memberquery: GradeRule lists the grades; saving a higher grade records the change
        // (GradeChange), edits the member's grade (GradeEdit) and prints it; the member read back
        // (MemberCommon.UserAccount) is of the new grade.
        [Fact]
        public void MemberGradeEditedAndReadBack()
        {
            api.Server.AddMemberGrade("71", "Silver", 1);
            api.Server.AddMemberGrade("72", "Gold", 2);
            api.Server.AddMemberCard("MR2", "13900000202", "Wu", 0);
            var members = new MemberService();
            members.EditGradeRule(new MemGradeEditRequest { cno = "MR2", grid = 71, type = 1 }, false);

            string msg, code;
            bool gradesOn;
            var grades = MemberCommon.GradeRule(out msg, out code, out gradesOn, false);
            Assert.True(gradesOn);
            var gold = grades.Single(g => g.name == "Gold");
            Assert.Equal("0", members.GetAddMemberShipLevelChg(new AddMemberShipLevelRequest
            {
                memberno = "MR2", membername = "Wu", mbgidold = 1, mbgnameold = "Silver", mbgidnew = int.Parse(gold.order), mbgnamenew = gold.name,
                businessno = Guid.NewGuid().ToString("N"), chguserno = "1001", chgshift = 1, chgtype = 1
            }, false).code);
            Assert.Equal("SUCCESS", members.EditGradeRule(new MemGradeEditRequest { cno = "MR2", grid = int.Parse(gold.id), type = 1 }, false).list.res.result);
            Assert.NotEqual("0", members.EditGradeRule(new MemGradeEditRequest { cno = "MR2", grid = 79, type = 1 }, false).code);
            Assert.Equal("0", members.GetPrintMemberShipLevelChg(new PrintMemberShipLevelChg { memberno = "MR2", membername = "Wu", mbgnamenew = gold.name, chguserno = "1001", chgtype = 1 }, false).code);

            var member = MemberCommon.UserAccount("MR2", out msg, out code, false).Single();
            Assert.Equal("72", member.grade);
            Assert.Equal("Gold", member.grade_name);
            Assert.Equal("Gold", (string)api.Server.Printouts.Last(p => (string)p["kind"] == "printMemberShipLevelChg" && (string)p["cno"] == "MR2")["grade"]);
        }
    }
}
