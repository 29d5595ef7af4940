// Stand-in for the cloud server's members and stored-value cards (the maker's server): opening a
// card ("userOpencard"), reading a card ("userAccount", by card or phone number), and a charge in
// two steps: "chargePreview" holds a pending charge under its biz_id (a charge by a charge rule of
// ApiServer.MemberRules.cs gets the rule's gift), "chargeCommitOrCancle" with type 1 commits it to
// the balance (what was paid, pmid and amount, counts in the takings of the operator's shift,
// ApiServer.Shift.cs), type 0 drops it, type 2 refunds a committed charge.
// The same cards are checked before opening ("userCheckcard": the phone and card number must be
// free), edited ("userEdit"), their pay password reset ("userResetTransSecret": the new one goes
// to the member, who is not here, so only the card is checked), their grade changed and the
// change undone by its business number ("addMemberShipLevelChg", "cancelMemberShipLevelChg");
// "chargeList" lists the committed charges of a date range, a refunded one no longer revocable;
// "dealMutual" answers the payment combination rule set by SetDealMutualRule.
// A committed charge and a grade change keep their requests for the member reports (ApiServer.MemberReports.cs).
// Money is held in fen, as the cards' balance field and the preview's money fields are.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubMember
        {
            public string CardNo, Phone, Name, Birthday;
            public int Gender;
            public long BalanceFen, DebtFen;
            public string GradeId, GradeName;
        }

        private class StubGradeChange
        {
            public StubMember Member;
            public string OldId, OldName;
            public bool Cancelled;
            /// <summary>The "addMemberShipLevelChg" request and its time (the grade change report).</summary>
            public JObject Request;
            public System.DateTime Time = System.DateTime.Now;
        }

        private class StubCharge
        {
            public string BizId, DealId, CardNo;
            public long MoneyFen, GiftFen;
            public int PayType;
            public string Remark;
            public System.DateTime Time = System.DateTime.Now;
            public string State = "pending";
            /// <summary>A committed charge's takings: the payment method and amount (yuan) paid, in the operator's shift.</summary>
            public int Pmid;
            public double Amount;
            public StubShift Shift;
            /// <summary>The committing request (operator, shift, payment method), for the charge report.</summary>
            public JObject Commit;
        }

        private readonly List<StubMember> members = new List<StubMember>();
        private readonly Dictionary<string, StubCharge> charges = new Dictionary<string, StubCharge>();
        private readonly Dictionary<string, StubGradeChange> gradeChanges = new Dictionary<string, StubGradeChange>();
        private readonly Dictionary<int, int> dealMutualRules = new Dictionary<int, int>();

        /// <summary>Sets the member payment combination rule (015) for members (isstorecard 0) or stored-value cards (1).</summary>
        public void SetDealMutualRule(int isstorecard, int rule)
        {
            lock (sync)
                dealMutualRules[isstorecard] = rule;
        }

        private StubMember FindMember(string cno)
        {
            return string.IsNullOrEmpty(cno) ? null : members.FirstOrDefault(m => m.CardNo == cno || m.Phone == cno);
        }

        private static object Done(string code = "0", string msg = "")
        {
            return new { code, msg, list = new { res = new { result = code == "0" ? "SUCCESS" : "FAIL" } } };
        }

        /// <summary>Checks a card's phone and card number are free ("userCheckcard"); open: opens it ("userOpencard").</summary>
        private object OpenCard(JObject biz, bool open)
        {
            string phone = ((string)biz["phone"] ?? "").Trim();
            if (phone.Length == 0)
                return new { code = "5001", msg = "phone is required" };
            if (FindMember(phone) != null || FindMember((string)biz["acno"]) != null)
                return new { code = "5002", msg = "a member with this phone or card number exists" };
            if (open)
                members.Add(new StubMember
                {
                    CardNo = string.IsNullOrEmpty((string)biz["acno"]) ? "M" + (members.Count + 1).ToString("00000") : (string)biz["acno"],
                    Phone = phone,
                    Name = (string)biz["username"],
                    Birthday = (string)biz["birthday"],
                    Gender = (int?)biz["gender"] ?? 0
                });
            return new { code = "0", msg = "", list = new { res = new { result = "SUCCESS", is_send_code = "0" } } };
        }

        void RegisterMember()
        {
            Handle("userCheckcard", biz => OpenCard(biz, false));

            Handle("userEdit", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Done("5003", "no member " + biz["cno"]);
                m.Name = (string)biz["username"] ?? m.Name;
                m.Birthday = (string)biz["birth"] ?? m.Birthday;
                int gender;
                if (int.TryParse((string)biz["gender"], out gender))
                    m.Gender = gender;
                return Done();
            });

            Handle("userResetTransSecret", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Done("5003", "no member " + biz["cno"]);
                return Done();
            });

            Handle("addMemberShipLevelChg", biz =>
            {
                var m = FindMember((string)biz["memberno"]);
                string businessNo = (string)biz["businessno"];
                if (m == null)
                    return new { code = "5003", msg = "no member " + biz["memberno"] };
                if (string.IsNullOrEmpty(businessNo) || gradeChanges.ContainsKey(businessNo))
                    return new { code = "5005", msg = "businessno is empty or used" };
                if ((int?)biz["mbgidnew"] == (int?)biz["mbgidold"])
                    return new { code = "5011", msg = "the new grade is the current one" };
                gradeChanges[businessNo] = new StubGradeChange { Member = m, OldId = m.GradeId, OldName = m.GradeName, Request = biz };
                m.GradeName = (string)biz["mbgnamenew"];
                return new { code = "0", msg = "" };
            });

            Handle("cancelMemberShipLevelChg", biz =>
            {
                StubGradeChange change;
                if (!gradeChanges.TryGetValue((string)biz["businessno"] ?? "", out change) || change.Cancelled)
                    return new { code = "5012", msg = "no grade change " + biz["businessno"] + " to undo" };
                change.Member.GradeId = change.OldId;
                change.Member.GradeName = change.OldName;
                change.Cancelled = true;
                return new { code = "0", msg = "" };
            });

            Handle("chargeList", biz =>
            {
                System.DateTime from, to;
                if (string.IsNullOrWhiteSpace((string)biz["begin_date"]) || !Range(biz, "begin_date", "end_date", out from, out to))
                    return new { code = "5101", msg = "begin_date and end_date are required, the first not after the second" };
                var res = charges.Values.Where(c => c.State != "pending" && c.State != "cancelled" && c.Time >= from && c.Time <= to)
                    .Select(c => new
                    {
                        chargeId = c.DealId, bizId = c.BizId, uno = c.CardNo, phone = FindMember(c.CardNo).Phone,
                        fee = c.MoneyFen, totalFee = c.MoneyFen, awardFee = c.GiftFen, chargeTotal = c.MoneyFen + c.GiftFen,
                        payType = c.PayType, remark = c.Remark, payTime = c.Time.ToString("yyyy-MM-dd HH:mm:ss"),
                        status = c.State, isCancel = c.State == "committed"
                    }).ToList();
                return new { code = "0", msg = "", list = new { res } };
            });

            Handle("dealMutual", biz =>
            {
                int rule;
                if (!dealMutualRules.TryGetValue((int?)biz["isstorecard"] ?? 0, out rule))
                    return Gateway(5013, "no payment combination rule is set");
                return Gateway(0, "", new { rule, msg = "" });
            });

            Handle("userOpencard", biz => OpenCard(biz, true));

            Handle("userAccount", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return new { code = "5003", msg = "no member " + biz["cno"] };
                return new
                {
                    code = "0",
                    msg = "",
                    list = new
                    {
                        res = new[]
                        {
                            new { cno = m.CardNo, acno = m.CardNo, name = m.Name, phone = m.Phone, birthday = m.Birthday, gender = m.Gender.ToString(), grade = m.GradeId, grade_name = m.GradeName, balance = m.BalanceFen, credit = 0, in_effect = true }
                        }
                    }
                };
            });

            Handle("chargePreview", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return new { code = "5003", msg = "no member " + biz["cno"] };
                long money = (long?)biz["money"] ?? 0, gift = (long?)biz["reward_money"] ?? 0;
                if (money <= 0)
                    return new { code = "5004", msg = "charge money must be above 0" };
                // A charge by a charge rule (ApiServer.MemberRules.cs) gets the rule's gift.
                string refused;
                if (!ChargeRuleGift(m, (string)biz["rule_id"], money, ref gift, out refused))
                    return new { code = "5015", msg = refused };
                string bizId = (string)biz["biz_id"];
                if (string.IsNullOrEmpty(bizId) || charges.ContainsKey(bizId))
                    return new { code = "5005", msg = "biz_id is empty or used" };
                var charge = new StubCharge { BizId = bizId, DealId = "D" + (charges.Count + 1), CardNo = m.CardNo, MoneyFen = money, GiftFen = gift, PayType = (int?)biz["charge_type"] ?? 0, Remark = (string)biz["remark"] };
                charges[bizId] = charge;
                return new
                {
                    code = "0",
                    msg = "",
                    list = new
                    {
                        res = new
                        {
                            cno = m.CardNo,
                            phone = m.Phone,
                            money = money.ToString(),
                            gift = gift.ToString(),
                            charge_total = (money + gift).ToString(),
                            biz_id = bizId,
                            deal_id = charge.DealId,
                            award_coupons = new object[0],
                            award_credit = 0
                        }
                    }
                };
            });

            Handle("chargeCommitOrCancle", biz =>
            {
                StubCharge charge;
                if (!charges.TryGetValue((string)biz["biz_id"] ?? "", out charge))
                    return new { code = "5006", msg = "no charge " + biz["biz_id"] };
                var m = FindMember(charge.CardNo);
                int type = (int?)biz["type"] ?? -1;
                string wanted = type == 2 ? "committed" : "pending";
                if (type < 0 || type > 2 || charge.State != wanted)
                    return new { code = "5007", msg = "charge " + charge.BizId + " is " + charge.State };
                if (type == 1)
                {
                    m.BalanceFen += charge.MoneyFen + charge.GiftFen;
                    charge.State = "committed";
                    bool fresh;
                    charge.Pmid = (int?)biz["pmid"] ?? 0;
                    charge.Amount = (double?)biz["amount"] ?? 0;
                    charge.Shift = string.IsNullOrEmpty((string)biz["epno"]) ? null : OpenShift((string)biz["epno"], out fresh);
                    charge.Commit = biz;
                }
                else if (type == 0)
                    charge.State = "cancelled";
                else
                {
                    if (m.BalanceFen < charge.MoneyFen + charge.GiftFen)
                        return new { code = "5008", msg = "balance is less than the charge" };
                    m.BalanceFen -= charge.MoneyFen + charge.GiftFen;
                    charge.State = "refunded";
                }
                return new { code = "0", msg = "", citypatment = new { businessno = charge.DealId } };
            });
        }
    }
}
