// Stand-in for the cloud server's member reports (the maker's server): the committed charges of
// stored-value cards ("reportMemberCityPayment") and the grade changes not undone
// ("reportMemberShipLevelChg") between startdate and enddate, as ApiServer.Member.cs keeps them with
// their requests; queryScope 1 keeps to the asking operator's shift (epno, chgshift: the operator and
// shift the charge or change was made in), memberno to one card, epnoList and pmids to the operators
// and payment methods named, rechargetype (not 0) to the charge's type (the preview's charge_type).
// A refunded charge is listed as cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>The name of a payment method, as the settled bills' payments name it, else the shop's payment methods.</summary>
        private string PaymentName(int pmid)
        {
            return SettledBills().SelectMany(s => s.Payments)
                .Where(p => (int?)p["pmid"] == pmid).Select(p => (string)p["pmname"]).FirstOrDefault()
                ?? paymentMethods.Where(p => (int)p["pmid"] == pmid).Select(p => (string)p["pmname"]).FirstOrDefault() ?? "";
        }

        private bool SameMember(string cardNo, JObject biz)
        {
            string no = (string)biz["memberno"];
            return string.IsNullOrEmpty(no) || cardNo == no || FindMember(no)?.CardNo == cardNo;
        }

        /// <summary>True unless queryScope 1 asks for the asking operator's shift and the row was made in another.</summary>
        private static bool OfAskedShift(JObject biz, string epno, JToken shift)
        {
            return (int?)biz["queryScope"] != 1 || epno == (string)biz["epno"] && (int?)shift == (int?)biz["chgshift"];
        }

        void RegisterMemberReports()
        {
            Handle("reportMemberCityPayment", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "startdate", "enddate", out from, out to))
                    return BadDates;
                var pmids = Ids(biz["pmids"]);
                int rechargeType = (int?)biz["rechargetype"] ?? 0;
                var list = charges.Values.Where(c => c.Commit != null && c.Time >= from && c.Time <= to && SameMember(c.CardNo, biz)
                                                     && OfAskedShift(biz, (string)c.Commit["epno"], c.Commit["payshift"])
                                                     && In((string)c.Commit["epno"], biz["epnoList"])
                                                     && (pmids.Count == 0 || pmids.Contains(c.Pmid))
                                                     && (rechargeType == 0 || rechargeType == c.PayType))
                    .Select(c =>
                    {
                        var m = FindMember(c.CardNo);
                        return new
                        {
                            membercardstr = c.CardNo, memberno = c.CardNo, membername = m.Name, membertype = m.GradeName, rechargetype = c.PayType.ToString(),
                            amount = c.MoneyFen / 100.0, freemoney = c.GiftFen / 100.0, totalamount = (c.MoneyFen + c.GiftFen) / 100.0,
                            pmname = PaymentName(c.Pmid), epname = UserName((string)c.Commit["epno"]), paytime = c.Time.ToString("yyyy-MM-dd HH:mm:ss"),
                            businessno = c.DealId, refereename = (string)c.Commit["refereename"], chargeremark = c.Remark ?? (string)c.Commit["chargeremark"],
                            invoiceflag = (int?)c.Commit["invoiceflag"] ?? 0, iscancle = c.State == "refunded" ? 1 : 0
                        };
                    }).ToList();
                return new { code = "0", msg = "", list, startdate = biz["startdate"], enddate = biz["enddate"] };
            });

            Handle("reportMemberShipLevelChg", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "startdate", "enddate", out from, out to))
                    return BadDates;
                var list = gradeChanges.Values.Where(g => !g.Cancelled && g.Time >= from && g.Time <= to && SameMember(g.Member.CardNo, biz)
                                                          && OfAskedShift(biz, (string)g.Request["chguserno"], g.Request["chgshift"])
                                                          && In((string)g.Request["chguserno"], biz["epnoList"]))
                    .Select(g => new
                    {
                        membercardstr = g.Member.CardNo, memberno = g.Member.CardNo, membername = g.Member.Name, mbgnameold = g.OldName ?? (string)g.Request["mbgnameold"],
                        mbgnamenew = (string)g.Request["mbgnamenew"], chgtypename = ((int?)g.Request["mbgidnew"] ?? 0) > ((int?)g.Request["mbgidold"] ?? 0) ? "升级" : "降级",
                        chgamount = (double?)g.Request["chgamount"] ?? 0, salespersonname = "", chgusername = UserName((string)g.Request["chguserno"]), managerepname = "",
                        datetime = g.Time.ToString("yyyy-MM-dd HH:mm:ss")
                    }).ToList();
                return new { code = "0", msg = "", list, startdate = biz["startdate"], enddate = biz["enddate"] };
            });
        }
    }
}
