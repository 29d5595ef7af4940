// Stand-in for the cloud server's members and stored-value cards (the maker's server): opening a
// card ("userOpencard"), reading a card ("userAccount", by card or phone number), and a charge in
// two steps: "chargePreview" holds a pending charge under its biz_id, "chargeCommitOrCancle" with
// type 1 commits it to the balance, type 0 drops it, type 2 refunds a committed charge.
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
            public long BalanceFen;
        }

        private class StubCharge
        {
            public string BizId, DealId, CardNo;
            public long MoneyFen, GiftFen;
            public string State = "pending";
        }

        private readonly List<StubMember> members = new List<StubMember>();
        private readonly Dictionary<string, StubCharge> charges = new Dictionary<string, StubCharge>();

        private StubMember FindMember(string cno)
        {
            return string.IsNullOrEmpty(cno) ? null : members.FirstOrDefault(m => m.CardNo == cno || m.Phone == cno);
        }

        void RegisterMember()
        {
            Handle("userOpencard", biz =>
            {
                string phone = ((string)biz["phone"] ?? "").Trim();
                if (phone.Length == 0)
                    return new { code = "5001", msg = "phone is required" };
                if (FindMember(phone) != null || FindMember((string)biz["acno"]) != null)
                    return new { code = "5002", msg = "a member with this phone or card number exists" };
                var member = new StubMember
                {
                    CardNo = string.IsNullOrEmpty((string)biz["acno"]) ? "M" + (members.Count + 1).ToString("00000") : (string)biz["acno"],
                    Phone = phone,
                    Name = (string)biz["username"],
                    Birthday = (string)biz["birthday"],
                    Gender = (int?)biz["gender"] ?? 0
                };
                members.Add(member);
                return new { code = "0", msg = "", list = new { res = new { result = "SUCCESS", is_send_code = "0" } } };
            });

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
                            new { cno = m.CardNo, acno = m.CardNo, name = m.Name, phone = m.Phone, birthday = m.Birthday, gender = m.Gender.ToString(), balance = m.BalanceFen, credit = 0, in_effect = true }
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
                string bizId = (string)biz["biz_id"];
                if (string.IsNullOrEmpty(bizId) || charges.ContainsKey(bizId))
                    return new { code = "5005", msg = "biz_id is empty or used" };
                var charge = new StubCharge { BizId = bizId, DealId = "D" + (charges.Count + 1), CardNo = m.CardNo, MoneyFen = money, GiftFen = gift };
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
