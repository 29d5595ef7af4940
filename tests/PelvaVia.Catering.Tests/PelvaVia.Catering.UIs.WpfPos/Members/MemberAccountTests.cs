/*
 * Runs the member windows' calls through EmployeeService, MemberService, StoredValueService,
 * WeiLiveSearchService and WeiShengHuoCouponService against the ApiFixture server. Each test seeds
 * its own card or coupon, performs a change, and reads the result back through Account, Charges or
 * a repeated call. Repeated calls check that a used business number, a revoked charge or a
 * written-off coupon is not accepted a second time. The server is shared through the "Api"
 * collection, so the charge listing is filtered by card number.
 */
using System;
using System.Linq;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.Service.WeiLiveSearch;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Members
{
    /// <summary>
    /// The member windows' calls (member/MemberAdd, memberquery, GradeChange, MemberOperWindow,
    /// MemberChargeCancel, CouponWriteOffWindow) through 039's services, with the requests those windows build (isBlock
    /// false), against the API stand-in. Cards MA… are this file's.
    /// </summary>
    [Collection("Api")]
    public class MemberAccountTests
    {
        private readonly ApiFixture api;

        public MemberAccountTests(ApiFixture api)
        {
            this.api = api;
        }

        /// <summary>
        /// Looks an account up by card number or phone (called both ways below). Single fails the
        /// test unless exactly one account comes back.
        /// </summary>
        private static UserAccountInfo Account(string cno)
        {
            return new EmployeeService().GetUserAccount(new UserAccountReq { cno = cno }, false).list.res.Single();
        }

        // MemberAdd.User_Check, memberquery.UserEdite and UserResetTransSecret.
        [Fact]
        public void MemberCheckedEditedAndPayPasswordReset()
        {
            // Card MA1 with phone 13900000101; the next check reuses that phone to force a
            // refusal.
            api.Server.AddMemberCard("MA1", "13900000101", "Lin", 0);
            var employees = new EmployeeService();

            // A new card with a new phone passes with code "0" and is_send_code "0". A new card
            // reusing MA1's phone is refused.
            var free = employees.GetUserCheckCard(new UserCheckRequest { acno = "MA2", phone = "13900000102" }, false);
            var taken = employees.GetUserCheckCard(new UserCheckRequest { acno = "MA3", phone = "13900000101" }, false);
            Assert.Equal("0", free.code);
            Assert.Equal("0", free.list.res.is_send_code);
            Assert.NotEqual("0", taken.code);

            // The edit goes in by card number and is read back by phone, so both keys must reach
            // the same account.
            var edit = employees.GetUserEdit(new UserEditRequest { cno = "MA1", username = "Lin Wei", gender = "2", birth = "1990-05-01" }, false);
            Assert.Equal("SUCCESS", edit.list.res.result);
            var edited = Account("13900000101");
            Assert.Equal("Lin Wei", edited.name);
            Assert.Equal("2", edited.gender);
            Assert.Equal("1990-05-01", edited.birthday);

            Assert.Equal("SUCCESS", employees.GetUserresetTransSecret(new MembrerResetClass { cno = "MA1" }, false).list.res.result);
            // Card MA9 was never added, so the reset returns a non-zero code.
            Assert.NotEqual("0", employees.GetUserresetTransSecret(new MembrerResetClass { cno = "MA9" }, false).code);
        }

        // memberquery's grade change (GradeChange.AddMemberShipLevelChg), then its undo when the
        // following edit fails (CancelMemberShipLevelChg), by the same business number.
        [Fact]
        public void MemberGradedThenTheChangeUndone()
        {
            api.Server.AddMemberCard("MA4", "13900000104", "Qian", 0);
            var members = new MemberService();
            // This one request is sent twice. The second add with the same businessno is refused,
            // and the undo names that businessno.
            var change = new AddMemberShipLevelRequest
            {
                memberno = "MA4", membername = "Qian", mbgidold = 1, mbgnameold = "Silver", mbgidnew = 2, mbgnamenew = "Gold",
                businessno = Guid.NewGuid().ToString("N"), chgremark = "", chguserno = "1001", chgshift = 1, chgtype = 0, chgpmid = 0, chgamount = 0
            };

            Assert.Equal("0", members.GetAddMemberShipLevelChg(change, false).code);
            Assert.Equal("Gold", Account("MA4").grade_name);
            Assert.NotEqual("0", members.GetAddMemberShipLevelChg(change, false).code);

            var undo = new cancelMemberLv { businessno = change.businessno };
            Assert.Equal("0", members.GetCancelMemberShipLevelChg(undo, false).code);
            // After the undo, grade_name is null again, as for the freshly added card.
            Assert.Null(Account("MA4").grade_name);
            // A second undo by the same business number is refused.
            Assert.NotEqual("0", members.GetCancelMemberShipLevelChg(undo, false).code);
        }

        // MemberCharge previews and commits; MemberOperWindow.GetChargeList lists today's charges
        // and keeps the card's revocable ones; a revoked charge is no longer revocable.
        [Fact]
        public void MemberChargedAndTheChargeListed()
        {
            api.Server.AddMemberCard("MA5", "13900000105", "Sun", 0);
            // The preview of 5000 plus a 500 reward uses biz_id "MA5-1". The commit (type 1) with
            // the same biz_id returns the businessno that the listing shows as chargeId.
            new StoredValueService().GetChargePreview(new ChargePreviewRequest { cno = "MA5", money = 5000, reward_money = 500, charge_type = 1, biz_id = "MA5-1" }, false);
            var members = new MemberService();
            string businessNo = members.GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest { type = 1, biz_id = "MA5-1", memberno = "MA5" }, false).citypatment.businessno;

            var charge = Charges("MA5").Single();
            Assert.Equal("MA5-1", charge.bizId);
            Assert.Equal(businessNo, charge.chargeId);
            Assert.Equal(5000, charge.fee);
            Assert.Equal(500, charge.awardFee);
            Assert.True(charge.isCancel);

            // Type 2 with the listed bizId and chargeId revokes the charge, after which isCancel
            // reads false.
            members.GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest { type = 2, biz_id = charge.bizId, businessno = charge.chargeId, memberno = "MA5" }, false);
            Assert.False(Charges("MA5").Single().isCancel);
        }

        private static System.Collections.Generic.List<MemChargeReturns> Charges(string cardNo)
        {
            // Today as both begin and end date limits the list to today's charges, and only page 1
            // is read.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            var list = new WeiLiveSearchService().GetChargeList(new MemChargeRequests { begin_date = today, end_date = today, page = 1 }, false);
            Assert.Equal("0", list.code);
            // Other tests in the collection may charge other cards on the same day, so rows are
            // kept only for this card.
            return list.list.res.Where(c => c.uno == cardNo).ToList();
        }

        // CouponWriteOffWindow.WriteOffCommit reads the coupon, then writes it off
        // (is_verification true); the back checkout repeals it by the deal id it was given.
        [Fact]
        public void CouponReadThenWrittenOffOnceAndRepealed()
        {
            // Coupon code with amount 10 and template 501, the values read back below.
            api.Server.AddCoupon("8800123456", "Ten off", 1, 10, 501);
            var service = new WeiShengHuoCouponService();
            // With is_verification false the call only reads the coupon; status 3 is its state
            // before write-off.
            var request = new UseCouponCodeClass { coupon_code = "8800123456", cashier_id = -1, is_verification = false };

            var read = service.UseCouponCode(request, false).list.res;
            Assert.Equal(3, read.coupon_status);
            Assert.Equal(10, read.coupon_amount);
            Assert.Equal(501, read.template_id);

            request.is_verification = true;
            var used = service.UseCouponCode(request, false).list.res;
            Assert.Equal("SUCCESS", used.verification_result);
            // A second write-off of the same code is refused, and a plain read then shows status
            // 1.
            Assert.NotEqual("0", service.UseCouponCode(request, false).code);
            request.is_verification = false;
            Assert.Equal(1, service.UseCouponCode(request, false).list.res.coupon_status);

            // The repeal names the deal_id returned by the write-off, and a plain read afterwards
            // shows status 3 again.
            var repeal = new UseCouponCodeClass { coupon_code = "8800123456", deal_id = used.deal_id, cashier_id = -1, repeal = true };
            Assert.Equal("SUCCESS", service.UseCouponCode(repeal, false).list.res.repeal_result);
            Assert.Equal(3, service.UseCouponCode(request, false).list.res.coupon_status);
        }
    }
}
