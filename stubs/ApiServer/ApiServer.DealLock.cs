// Stand-in for the cloud server's member-card deal locks (the maker's server): when the card
// window returns, the card is locked to the deal ("dealLock": the biz_id its later "dealPreview",
// ApiServer.Settle.cs, and commit take, and the balance and credit it takes, in fen, no more than
// the card holds); "dealLockquery" says whether the card is locked (status 1) and under which
// biz_id; "dealUnlock" frees it (90029: nothing to free), as the deal's commit or cancel does
// (ReleaseLock). A card with a pay password (SetMemberPassword) asks for it when locked and
// previewed (verify_password) and "dealLockVerify" checks it for the locked deal. "dealPreviewParameter"
// keeps the member payment a settle window worked out for a bill (MemberPayments), by bill and card.
// The member's coupons (AddMemberCoupon, deno in fen): "dealCheckcouponcanuse" lists those not
// held by a bill and worth no more than the amount; "validateCouponused" holds the coupons a
// bill uses (refused, with their ids, when another bill holds them) and "deleteCouponUsed" lets
// them go. Errors come in the gateway's shape ({ list: { errcode, errmsg } }) where the caller reads it.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubMemberCoupon
        {
            public string CardNo, Id, CouponId, Title, BillId;
            public int DenoFen;
        }

        /// <summary>Card number → the biz_id of the deal it is locked to.</summary>
        private readonly Dictionary<string, string> dealLocks = new Dictionary<string, string>();
        private readonly Dictionary<string, string> memberPasswords = new Dictionary<string, string>();
        private readonly List<StubMemberCoupon> memberCoupons = new List<StubMemberCoupon>();

        /// <summary>Member payments kept by "dealPreviewParameter": bill id → card → the payment (MemberModel).</summary>
        public Dictionary<string, Dictionary<string, JObject>> MemberPayments { get; } = new Dictionary<string, Dictionary<string, JObject>>();

        /// <summary>Sets the pay password of a member card (the back office sets it).</summary>
        public void SetMemberPassword(string cardNo, string password)
        {
            lock (sync)
                memberPasswords[FindMember(cardNo).CardNo] = password;
        }

        /// <summary>Gives a member a coupon worth denoFen.</summary>
        public void AddMemberCoupon(string cardNo, string id, string title, int denoFen)
        {
            lock (sync)
                memberCoupons.Add(new StubMemberCoupon { CardNo = FindMember(cardNo).CardNo, Id = id, CouponId = "C" + id, Title = title, DenoFen = denoFen });
        }

        /// <summary>Frees the card of a deal committed or cancelled.</summary>
        private void ReleaseLock(StubDeal deal)
        {
            string bizId;
            if (dealLocks.TryGetValue(deal.CardNo, out bizId) && bizId == deal.BizId)
                dealLocks.Remove(deal.CardNo);
        }

        void RegisterDealLock()
        {
            Handle("dealLockquery", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                string bizId;
                bool locked = dealLocks.TryGetValue(m.CardNo, out bizId);
                return Gateway(0, "", new { status = locked ? 1 : 0, biz_id = bizId });
            });

            // 90027: the deal is already locked (the caller takes it as locked).
            Handle("dealLock", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                string bizId = (string)biz["biz_id"];
                if (string.IsNullOrEmpty(bizId))
                    return Gateway(5005, "biz_id is empty");
                // The POS locks before it previews, so the biz_id need not name a deal yet; one it names is the card's and open.
                StubDeal deal;
                if (deals.TryGetValue(bizId, out deal) && (deal.CardNo != m.CardNo || deal.Cancelled))
                    return Gateway(5006, "deal " + bizId + " is not an open deal of card " + m.CardNo);
                string locked;
                if (dealLocks.TryGetValue(m.CardNo, out locked))
                    return locked == bizId ? Gateway(90027, "deal " + bizId + " is already locked") : Gateway(90026, "card " + m.CardNo + " is locked to deal " + locked);
                long balance = (long?)biz["sub_balance"] ?? 0, credit = (long?)biz["sub_credit"] ?? 0;
                if (balance < 0 || credit < 0)
                    return Gateway(5010, "sub_balance and sub_credit must not be below 0");
                if (balance > m.BalanceFen)
                    return Gateway(5009, "balance " + m.BalanceFen + " is less than " + balance);
                var ids = (biz["deno_coupon_ids"] as JArray ?? new JArray()).Select(c => (string)c).ToArray();
                var unknown = ids.Where(id => !memberCoupons.Any(c => c.CardNo == m.CardNo && (c.Id == id || c.CouponId == id))).ToList();
                if (unknown.Count > 0)
                    return Gateway(5011, "the member has no coupon " + string.Join(",", unknown));
                bool password = memberPasswords.ContainsKey(m.CardNo);
                dealLocks[m.CardNo] = bizId;
                return Gateway(0, "", new { deno_coupon_ids = ids, sub_balance = balance, sub_credit = credit, verify_password = password, verify_sms = false });
            });

            Handle("dealUnlock", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                if (!dealLocks.Remove(m.CardNo))
                    return Gateway(90029, "card " + m.CardNo + " is not locked");
                return Gateway(0, "", "SUCCESS");
            });

            // verify_type 1: the pay password; the stand-in sends no text messages, so 2 is refused.
            Handle("dealLockVerify", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                string bizId;
                if (m == null || !dealLocks.TryGetValue(m.CardNo, out bizId) || bizId != (string)biz["biz_id"])
                    return Gateway(5012, "no locked deal " + biz["biz_id"] + " of card " + biz["cno"]);
                string password;
                if ((int?)biz["verify_type"] != 1 || !memberPasswords.TryGetValue(m.CardNo, out password))
                    return Gateway(5013, "the card has no such check");
                if (password != (string)biz["verify_code"])
                    return Gateway(5014, "wrong password");
                return Gateway(0, "", new { result = "SUCCESS" });
            });

            // SettleAccountsMain sends bill_id and bizContentString, MemberPayValidWindow billid and source.
            Handle("dealPreviewParameter", biz =>
            {
                string billId = (string)biz["bill_id"] ?? (string)biz["billid"];
                string payment = (string)biz["bizContentString"] ?? (string)biz["source"];
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                if (!bills.Values.Any(b => b.BillId == billId))
                    return Gateway(2001, "bill " + billId + " is not open");
                if (string.IsNullOrEmpty(payment))
                    return Gateway(5015, "no member payment");
                if (!MemberPayments.ContainsKey(billId))
                    MemberPayments[billId] = new Dictionary<string, JObject>();
                MemberPayments[billId][m.CardNo] = JObject.Parse(payment);
                return Gateway(0, "", new { result = "SUCCESS" });
            });

            Handle("dealCheckcouponcanuse", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                int amount = (int?)biz["consume_amount"] ?? 0;
                var usable = memberCoupons.Where(c => c.CardNo == m.CardNo && c.BillId == null && c.DenoFen <= amount)
                    .Select(c => new { id = c.Id, coupon_id = c.CouponId, title = c.Title, deno = c.DenoFen }).ToList();
                return Gateway(0, "", usable);
            });

            Handle("validateCouponused", biz =>
            {
                string billId = (string)biz["billid"] ?? "";
                if (!bills.Values.Any(b => b.BillId == billId))
                    return new { code = "2001", msg = "bill " + billId + " is not open", list = new string[0] };
                var ids = (biz["couponused"] as JArray ?? new JArray()).Select(c => (string)c["couponid"]).ToList();
                var used = ids.Select(id => memberCoupons.FirstOrDefault(c => c.Id == id || c.CouponId == id)).ToList();
                if (used.Any(c => c == null))
                    return new { code = "5011", msg = "no coupon " + ids[used.IndexOf(null)], list = new string[0] };
                var held = used.Where(c => c.BillId != null && c.BillId != billId).Select(c => c.Id).ToList();
                if (held.Count > 0)
                    return new { code = "5016", msg = "coupons used on another bill: " + string.Join(",", held), list = held };
                used.ForEach(c => c.BillId = billId);
                return new { code = "0", msg = "", list = new string[0] };
            });

            Handle("deleteCouponUsed", biz =>
            {
                string billId = (string)biz["billid"] ?? "";
                var ids = (biz["couponCardId"] as JArray ?? new JArray()).Select(c => (string)c).ToList();
                var held = memberCoupons.Where(c => c.BillId == billId && (ids.Contains(c.Id) || ids.Contains(c.CouponId))).ToList();
                if (ids.Count == 0 || held.Count == 0)
                    return Gateway(5017, "bill " + billId + " holds none of the coupons " + string.Join(",", ids));
                held.ForEach(c => c.BillId = null);
                return Gateway(0, "", "SUCCESS");
            });
        }
    }
}
