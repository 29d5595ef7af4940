// Stand-in for the cloud server's member rules (the maker's server), which the back office sets and
// no call of the POS does, so they start empty and a test sets them: the charge rules
// (AddChargeRule; "chargerule" lists them, and a charge previewed by a rule gets the rule's gift:
// ApiServer.Member.cs's "chargePreview"), the member grades (AddMemberGrade; "gradeRule" lists them,
// "gradeEdit" puts a member in one of them) and the member activities of a payment ("activityList":
// the back office's rows, AddBackOfficeRow of ApiServer.Sync.cs). The shop's staff a member charge
// names as its sales person ("employeeList") are the operators ApiServer.User.cs holds.
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubChargeRule
        {
            public string RuleId;
            public int PriceFen, MoneyFen;
            public string[] Grades;
        }

        private class StubGrade
        {
            public string Id, Name;
            public int Order;
        }

        private readonly List<StubChargeRule> chargeRules = new List<StubChargeRule>();
        private readonly List<StubGrade> grades = new List<StubGrade>();

        /// <summary>A charge rule: paying priceFen puts moneyFen on the card; grades: the member grades it is for (none: all).</summary>
        public void AddChargeRule(string ruleId, int priceFen, int moneyFen, params string[] gradeIds)
        {
            lock (sync)
                chargeRules.Add(new StubChargeRule { RuleId = ruleId, PriceFen = priceFen, MoneyFen = moneyFen, Grades = gradeIds });
        }

        /// <summary>A member grade; order ranks it (a higher grade has a higher order).</summary>
        public void AddMemberGrade(string id, string name, int order)
        {
            lock (sync)
                grades.Add(new StubGrade { Id = id, Name = name, Order = order });
        }

        /// <summary>
        /// The gift of a charge by the rule named: its price must be the money paid and it must be for
        /// the member's grade. A charge by no rule keeps the gift sent.
        /// </summary>
        private bool ChargeRuleGift(StubMember m, string ruleId, long money, ref long gift, out string refused)
        {
            refused = null;
            if (string.IsNullOrEmpty(ruleId))
                return true;
            var rule = chargeRules.FirstOrDefault(r => r.RuleId == ruleId && (r.Grades.Length == 0 || r.Grades.Contains(m.GradeId)));
            if (rule == null || rule.PriceFen != money)
            {
                refused = "no charge rule " + ruleId + " of " + money + " for grade " + m.GradeId;
                return false;
            }
            gift = rule.MoneyFen - rule.PriceFen;
            return true;
        }

        void RegisterMemberRules()
        {
            Handle("chargerule", biz => new
            {
                code = "0",
                msg = "",
                list = new
                {
                    errcode = "0",
                    res = new
                    {
                        expired = "",
                        is_gift_diy = false,
                        content = chargeRules.Select(r => new
                        {
                            ruleId = r.RuleId, price = r.PriceFen / 100, price_fen = r.PriceFen, money = r.MoneyFen / 100, money_fen = r.MoneyFen,
                            gift_percent = r.PriceFen == 0 ? 0 : System.Math.Round((r.MoneyFen - r.PriceFen) * 100.0 / r.PriceFen, 2),
                            credit = 0, credit_percent = 0, gift = new object[0], grade_list = r.Grades
                        }).ToList()
                    }
                }
            });

            Handle("gradeRule", biz => Gateway(0, "", new
            {
                grades = grades.OrderBy(g => g.Order).Select(g => new { id = g.Id, name = g.Name, title = g.Name, order = g.Order.ToString() }).ToList()
            }));

            // type 1 by hand, 2 by the grade's rule: either way the member is put in grade grid.
            Handle("gradeEdit", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                var grade = grades.FirstOrDefault(g => g.Id == (string)biz["grid"]);
                if (grade == null)
                    return Gateway(5017, "no member grade " + biz["grid"]);
                m.GradeId = grade.Id;
                m.GradeName = grade.Name;
                return Gateway(0, "", new { result = "SUCCESS" });
            });

            Handle("activityList", biz =>
            {
                if (FindMember((string)biz["cno"]) == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                return Gateway(0, "", Rows("activityList"));
            });

            Handle("employeeList", biz => Gateway(0, "", users.Values.Select(u => new { employee_id = u.No, employee_name = u.Name, employee_phone = "" }).ToList()));
        }
    }
}
