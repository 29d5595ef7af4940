/*
 * Reverses a completed checkout and tries to undo each recorded payment with the service that took
 * it. ApifastFoodCounterCheckout sends the reverse request and reads the response code. When
 * Public.closeaccountsrefuntBool is 1, it passes the whole serialized response to
 * CancellationpaymentVoid. That method walks the payment list in serialno order, picks a cancel or
 * refund call by pmtype and pmid, and posts a refund record through PostinsertRefundRecord after
 * each success. Payments that could not be undone are collected as display labels in pmname for
 * the BackSettleAccountMsg dialog. Every step writes to the hourly text log through WriteLog.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.CreditAccount;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.PayCenter;
using PelvaVia.Catering.Models.Payment.ShanHui;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.PublicForms;
using MsgBox = PelvaVia.Catering.UIs.PublicForms.MsgBox;
using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
using BackSettleAccountMsg = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.BackSettleAccountMsg;
using PayMethodResultPanel = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;

namespace BackCheckout
{
    /// <summary>
    /// Implements IPluginHost so it can pass itself to the refund plugin window opened for bank
    /// pmid 22 and 23. It keeps no instance state, so each call builds its own service objects.
    /// </summary>
    public class BackCheckOutService : IPluginHost
    {
        /// <summary>
        /// Response codes that count as an accepted reverse. Both public entry points check
        /// membership before any refund work or dialog. "0" is in the list, and getCodeAddPmname
        /// maps every other entry except "4007" to one or two back-office labels.
        /// </summary>
        public static string[] codeArray = new string[12]
        {
            "0",
            "4002",
            "4003",
            "4004",
            "4005",
            "4006",
            "4007",
            "4008",
            "4009",
            "4010",
            "4011",
            "4012"
        };




        /// <summary>
        /// Returns true only when the code in body is one of codeArray; per-payment refund failures
        /// do not change the result and are reported only through pmname and the log. msg is set
        /// from the body's "msg" before the code check. The KUAICHONG branch later overwrites it
        /// with the last card-cancel message. body must be a JSON object with "msg" and "code", or
        /// the indexer calls throw.
        /// </summary>
        public bool CancellationpaymentVoid(string orderNo, string body, out List<string> pmname, out bool InvoiceWrong, out string msg)
        {

            // Starts empty; every branch below checks Contains before adding, so each label
            // appears once even when several payments fail the same way.
            pmname = new List<string>();

            InvoiceWrong = false;


            var jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            // This cast needs a JSON object at the top level. A JSON array would make the cast
            // throw.
            JObject jObject = (JObject)JsonConvert.DeserializeObject(body, jsonSerializerSettings);
            msg = jObject["msg"].ToString();
            string code = jObject["code"].ToString();
            // Any other code skips all refund work and the method returns false, with pmname empty
            // and InvoiceWrong false.
            if (Enumerable.Contains(codeArray, code))
            {

                // getCodeAddPmname returns the flag instead of changing it in place, so the result
                // is assigned back. For example, code "4008" adds the str_AlipayBackEnd label and
                // sets InvoiceWrong to true.
                InvoiceWrong = getCodeAddPmname(pmname, InvoiceWrong, code);
               

                // Removes the local bill cache file for the order before any refund is tried. The
                // cache is gone even if later refunds fail.
                DeletePayments(orderNo);
                string paymentListJson = "";
                // A missing "paymentlist" leaves the string empty and skips the loop. The method
                // still returns true in that case.
                if (jObject["paymentlist"] != null)
                {
                    paymentListJson = jObject["paymentlist"].ToString();
                }

                if (!string.IsNullOrEmpty(paymentListJson))
                {
                    string serialnoStrOld = "";
                    var serialnoStrOldNew = "";
                    jsonSerializerSettings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    // Sorting by serialno puts rows that share a serial number next to each other.
                    // The member branch depends on this when it compares against serialnoStrOld to
                    // handle a group only once.
                    List<PaymentListItem> sortedPayments = Enumerable.ToList(Enumerable.OrderBy(JsonConvert.DeserializeObject<List<PaymentListItem>>(paymentListJson, jsonSerializerSettings), (PaymentListItem o) => o.serialno));
                    foreach (PaymentListItem item in sortedPayments)
                    {
                       

                        serialnoStrOldNew = item.serialno;//每次循环把原先的serialno保存到新的字符串变量中

                        
                        // Member-type rows with no memberno are handled as coupons: the coupon
                        // code is repealed against its deal id, and no member deal is cancelled.
                        if (item.pmtype == PublicClass.MEMBERE_TYPE_ID && string.IsNullOrEmpty(item.memberno))
                        {
                            serialnoStrOld = serialnoStrOldNew;
                            // biz_id is filled from WindowCommon.GetBizid only when Public.yzorwsh
                            // equals 7; otherwise it is null and left out of the request.
                            // cashier_id is fixed at -1.
                            GatewayModel<UseCouponModel> gatewayModel = new WeiShengHuoCouponService().UseCouponCode(new UseCouponCodeClass
                            {
                                deal_id = item.dporderid,
                                coupon_code = item.serialno,
                                cashier_id = -1L,
                                repeal = true,
                                biz_id = ((Public.yzorwsh == 7) ? WindowCommon.GetBizid(orderNo) : null)
                            }, true);
                            // Success needs all three: a response, code "0", and a repeal_result
                            // equal to "SUCCESS" after upper-casing, so "success" also passes.
                            if (gatewayModel != null && gatewayModel.code == "0" && gatewayModel.list.res.repeal_result.ToUpper() == "SUCCESS")
                            {
                                List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = item.price,
                                    pmid = item.pmid,
                                    pmtype = item.pmtype
                                });
                                // Coupon refunds are recorded with the coupon code as serialno and
                                // no member fields.
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                                continue;
                            }


                            // PmnameAdd adds the member back-office label once and logs the body's
                            // msg, not the coupon service's reply.
                            PmnameAdd(pmname, msg);
                            continue;
                        }


                        // Only the first row of each serialno group gets here. For sorted rows A,
                        // A, B, the first A cancels the deal and records every A row. The second A
                        // matches serialnoStrOld and falls past all branches without action. B
                        // then starts a new group.
                        if ((item.pmtype == PublicClass.MEMBERE_TYPE_ID && !string.IsNullOrEmpty(item.memberno)) && serialnoStrOldNew != serialnoStrOld)
                        {
                            serialnoStrOld = serialnoStrOldNew;
                            string gatewayPhone = "";
                            int gatewayAmount = 0;
                            // Fills the phone and amount sent with the cancel request from the
                            // sorted list and the current serialno.
                            WindowCommon.GetMemberphoneAndamount(sortedPayments, item.serialno, out gatewayPhone, out gatewayAmount);
                            // isstorecard is 1 only for pmid 27. TrimStart removes any leading run
                            // of the characters w, a, l and i in any order, so "wali123" becomes
                            // "123" and "ilaw9" becomes "9".
                            DealCancel(new DealCancelRequest
                            {
                                isstorecard = ((item.pmid == 27) ? 1 : 0),
                                biz_id = item.serialno.TrimStart('w', 'a', 'l', 'i'),
                                memberphone = gatewayPhone,
                                amount = gatewayAmount
                            }, out var _, out string code2);
                            // DealCancel leaves code2 null when the gateway returns nothing, and
                            // null is not "0", so a missing response counts as a failure here.
                            if (code2 != "0")
                            {
                                PmnameAdd(pmname, msg);



                                continue;
                            }
                            List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                            // Records every member-type row in the same serialno group with a
                            // price above zero, so a deal split over several rows produces one
                            // record per row in a single post.
                            foreach (PaymentListItem dealRow in sortedPayments.Where((PaymentListItem o) => o.pmtype == PublicClass.MEMBERE_TYPE_ID && !string.IsNullOrEmpty(item.memberno) && o.serialno == serialnoStrOld && o.price > 0.0).ToList())
                            {
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = dealRow.price,
                                    pmid = dealRow.pmid,
                                    pmtype = dealRow.pmtype
                                });
                            }

                            // A group whose rows all have zero or negative prices posts nothing.
                            if (refundRecords.Count > 0)
                            {
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", item.membername, item.memberno, item.memberphone, item.membergrade, serialnoStrOld, "");
                            }
                            continue;
                        }
                        bool refunded;
                        // Mobile payments branch on pmid. A mobile pmid outside 1, 9, 2, 10, 24
                        // and 100004 to 100007 is skipped by the continue at the end, with no
                        // refund and no label.
                        if (item.pmtype == PublicClass.MOBILE_TYPE_ID)
                        {
                            string msg4, code4, resultCode4, recallCode;
                            double receiptAmount = 0.0;
                            // The refund request number ends in the last three characters of
                            // orderNo, so "A0012345" gives a suffix of "345". An orderNo shorter
                            // than three characters makes Substring throw.
                            string refundRequestNo = PublicClass.CreateTradeNo(PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), orderNo.Substring(orderNo.Length - 3, 3));
                            // Both pmids share one refund route. They differ only in which label
                            // is added on failure.
                            if (item.pmid == 1 || item.pmid == 9)
                            {
                                // When the Alipay pay-center switch is on, AlipayRefund is called
                                // directly and reuses the original serialno as out_request_no.
                                // Otherwise the refund goes through the pay center with the new
                                // refundRequestNo.
                                if (PublicClass.GetAliPaycenterBool())
                                {
                                    refunded = AlipayRefund(new AlipayRefundRequest
                                    {
                                        pay_type_info = 1,
                                        out_trade_no = item.serialno,
                                        out_bill_no = orderNo,
                                        out_request_no = item.serialno,
                                        refund_amount = item.price
                                    }, out msg4, out code4, out resultCode4, out recallCode, out receiptAmount);
                                    WriteLog(string.Format(Application.Current.TryFindResource("str_Alipaytransactioncanceled01").ToString(), refunded ? Application.Current.TryFindResource("str_Succeeded") : Application.Current.TryFindResource("str_Failed"), msg4));
                                }
                                else
                                {
                                    // The same price is passed as both the total and the refund
                                    // amount, so the whole payment is refunded.
                                    refunded = PayRefund(item.serialno, item.price, refundRequestNo, item.price, orderNo, 1, PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), out msg4, out code4, out resultCode4, out recallCode, out receiptAmount);
                                    if (!refunded)
                                    {
                                        // A failed pay-center refund may still finish later, so
                                        // the refund is polled for up to six attempts. The
                                        // refunded flag and all out values are taken from the last
                                        // poll.
                                        CenterPayRefundQueryVoid(item.serialno, refundRequestNo, item.price, 1, PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), ref refunded, ref msg4, ref code4, ref resultCode4, ref recallCode, ref receiptAmount);
                                    }
                                }

                                // The Alipay-switch path has no polling, so its single result
                                // decides here.
                                if (!refunded)
                                {
                                    // The else-if means pmid 1 never adds the pmid 9 label. If
                                    // pmid 1's label is already present, nothing is added.
                                    if (item.pmid == 1 && !pmname.Contains(Application.Current.TryFindResource("str_AlipayBackEnd").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_AlipayBackEnd").ToString());
                                    }
                                    else if (item.pmid == 9 && !pmname.Contains(Application.Current.TryFindResource("str_MEITUANopenedshopgift").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_MEITUANopenedshopgift").ToString());
                                    }

                                    WriteLog(Application.Current.TryFindResource("str_Alipayrefundfailed").ToString() + msg4);
                                    continue;
                                }
                                List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = item.price,
                                    pmid = item.pmid,
                                    pmtype = item.pmtype,
                                    passages = item.passages
                                });
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                                continue;
                            }
                            // The pmids in this branch take the WeChat-style refund path. Success
                            // is recorded as in the pmid 1 and 9 branch.
                            if (item.pmid == 2 || item.pmid == 10)
                            {
                                if (PublicClass.GetWXPaycenterBool())
                                {
                                    // The total sent to the refund call includes any deposit. For
                                    // price 10.00 and deposit_amount 5.00, refund_fee is 1000 and
                                    // total_fee is 1500, both in cents.
                                    double totalFee = item.price;
                                    if (item.deposit_amount != 0.0)
                                    {
                                        totalFee += item.deposit_amount;
                                    }

                                    // Convert.ToInt32 rounds to the nearest integer, and exact
                                    // halves go to the even one. A price of 12.34 becomes 1234
                                    // cents.
                                    refunded = WeixinPayRefund(new WeixinPayRefundRequest
                                    {
                                        pay_type_info = 1,
                                        out_bill_no = orderNo,
                                        out_trade_no = item.serialno,
                                        out_refund_no = item.serialno,
                                        refund_fee = Convert.ToInt32(item.price * 100.0),
                                        total_fee = Convert.ToInt32(totalFee * 100.0)
                                    }, out msg4, out code4, out resultCode4, out recallCode, out receiptAmount);
                                    WriteLog(string.Format(Application.Current.TryFindResource("str_WeChatpaymenttransactioncanceled01").ToString(), refunded ? Application.Current.TryFindResource("str_Succeeded") : Application.Current.TryFindResource("str_Failed"), msg4));
                                }
                                else
                                {
                                    // With the WeChat switch off, these pmids use the same
                                    // pay-center refund and polling as pmid 1 and 9.
                                    // refundRequestNo identifies the refund in both calls.
                                    refunded = PayRefund(item.serialno, item.price, refundRequestNo, item.price, orderNo, 1, PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), out msg4, out code4, out resultCode4, out recallCode, out receiptAmount);
                                    if (!refunded)
                                    {
                                        CenterPayRefundQueryVoid(item.serialno, refundRequestNo, item.price, 1, PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), ref refunded, ref msg4, ref code4, ref recallCode, ref recallCode, ref receiptAmount);
                                    }
                                }

                                if (!refunded)
                                {
                                    if (item.pmid == 2 && !pmname.Contains(Application.Current.TryFindResource("str_WeChatpaymentBackEnd").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_WeChatpaymentBackEnd").ToString());
                                    }
                                    else if (item.pmid == 10 && !pmname.Contains(Application.Current.TryFindResource("str_MEITUANopenedshopgift").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_MEITUANopenedshopgift").ToString());
                                    }

                                    WriteLog(Application.Current.TryFindResource("str_WeChatpaymentrefundfailed").ToString() + msg4);
                                    continue;
                                }
                                List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = item.price,
                                    pmid = item.pmid,
                                    pmtype = item.pmtype,
                                    passages = item.passages
                                });
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                            }
                            else if (item.pmid == 24 || item.pmid == 100004 || item.pmid == 100005 || item.pmid == 100006 || item.pmid == 100007)
                            {
                                // These pmids always go through the pay center, with no
                                // direct-call switch, and then poll if the first call fails.
                                refunded = PayRefund(item.serialno, item.price, refundRequestNo, item.price, orderNo, 1, PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), out msg4, out code4, out resultCode4, out recallCode, out receiptAmount);
                                if (!refunded)
                                {
                                    CenterPayRefundQueryVoid(item.serialno, refundRequestNo, item.price, 1, PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), ref refunded, ref msg4, ref code4, ref recallCode, ref recallCode, ref receiptAmount);
                                }

                                // Each pmid has its own failure label, and 100006 and 100007 share
                                // one. The log entry uses the generic str_Refundfailed prefix.
                                if (!refunded)
                                {
                                    switch (item.pmid)
                                    {
                                        case 24:
                                            if (!pmname.Contains(Application.Current.TryFindResource("str_Cloudflashpaymentbackground").ToString()))
                                            {
                                                pmname.Add(Application.Current.TryFindResource("str_Cloudflashpaymentbackground").ToString());
                                            }
                                            break;
                                        case 100004:
                                            if (!pmname.Contains(Application.Current.TryFindResource("str_Wingpaymentbackoffice").ToString()))
                                            {
                                                pmname.Add(Application.Current.TryFindResource("str_Wingpaymentbackoffice").ToString());
                                            }
                                            break;
                                        case 100005:
                                            if (!pmname.Contains(Application.Current.TryFindResource("str_Hebaopaymentbackoffice").ToString()))
                                            {
                                                pmname.Add(Application.Current.TryFindResource("str_Hebaopaymentbackoffice").ToString());
                                            }
                                            break;
                                        case 100006:
                                        case 100007:
                                            if (!pmname.Contains(Application.Current.TryFindResource("m_202208091502").ToString()))
                                            {
                                                pmname.Add(Application.Current.TryFindResource("m_202208091502").ToString());
                                            }
                                            break;
                                    }

                                    WriteLog(Application.Current.TryFindResource("str_Refundfailed").ToString() + msg4);
                                    continue;
                                }
                                List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = item.price,
                                    pmid = item.pmid,
                                    pmtype = item.pmtype,
                                    passages = item.passages
                                });
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                            }
                            // Reached after the 2/10 and pay-center branches, including when
                            // refunded was true. It keeps the mobile row from falling into the
                            // later pmtype checks.
                            continue;
                        }
                        // Group-purchase coupon rows. Pmid21, Pmid7 and Pmid26 each have their own
                        // cancel call. Any other pmid of this type only adds a fixed-text label
                        // and log line.
                        if (item.pmtype == PublicClass.QITAQUAN_TYPE_ID)
                        {
                            // A failure here opens a modal message box but adds nothing to pmname,
                            // so the summary dialog does not list it.
                            if (item.pmid == PublicClass.Pmid21)
                            {
                                // The price is sent as text with two decimals, so 12.5 becomes
                                // "12.50".
                                ShanHuiModel<OrderRefundModel> shanHuiModel = new ShanHuiService().OrderRefund(item.serialno, item.dporderid, orderNo, item.price.ToString("f2"), true);
                                // Success needs code "0" and refundStatus 1 inside the nested
                                // data.
                                if (shanHuiModel != null && shanHuiModel.code == "0" && shanHuiModel.data.data.refundStatus == 1)
                                {
                                    List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                    refundRecords.Add(new insertRefundRecorditem
                                    {
                                        amount = item.price,
                                        pmid = item.pmid,
                                        pmtype = item.pmtype
                                    });
                                    PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                                }
                                else
                                {
                                    // The box blocks the loop until the user closes it, so later
                                    // payments wait.
                                    new MsgBox(Application.Current.TryFindResource("shanhui_msg_2").ToString(), Application.Current.TryFindResource("shanhui_msg_11").ToString(), MsgBoxButton.OK, 0)
                                    {
                                        Topmost = true
                                    }.ShowDialog();
                                }
                                continue;
                            }
                            // CancelCoupon may show its own message boxes, so this branch can
                            // block the loop on user input.
                            if (item.pmid == PublicClass.Pmid7)
                            {
                                CancelCoupon(item, orderNo, out var msg5, out var code5);
                                // Both "0" and "1006" are treated as success and produce a refund
                                // record. CancelCoupon returns code "0" even when its info.result
                                // is not zero.
                                if (!(code5 == "0") && !(code5 == "1006"))
                                {

                                    if (!pmname.Contains(Application.Current.TryFindResource("str_NewMEITUANBackEnd").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_NewMEITUANBackEnd").ToString());
                                    }
                                    WriteLog("新美大退款失败：" + msg5);
                                    
                                    continue;
                                }
                                List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = item.price,
                                    pmid = item.pmid,
                                    pmtype = item.pmtype
                                });
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                                continue;
                            }
                            // The panel call takes the coupon id, serial id and deal order id of
                            // the row.
                            if (item.pmid == PublicClass.Pmid26)
                            {
                                ApiModel apiModel = PublicClass.LoadTiktokRefundpayFunctionPanel(item.couponId, item.serialid, item.dporderid);
                                // Only code "0" counts as success. The failure label is added
                                // once, and every failure is logged with the panel's msg.
                                if (!string.IsNullOrEmpty(apiModel.code) && apiModel.code == "0")
                                {
                                    List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                    refundRecords.Add(new insertRefundRecorditem
                                    {
                                        amount = item.price,
                                        pmid = item.pmid,
                                        pmtype = item.pmtype
                                    });
                                    PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                                }
                                else
                                {
                                    if (!pmname.Contains(Application.Current.TryFindResource("str_TiktokBackstage").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_TiktokBackstage").ToString());
                                    }

                                    WriteLog("抖音券退款失败：" + apiModel.msg);
                                }

                                continue;
                            }

                            // The same fixed text is used as both the pmname label and the log
                            // line, so it appears in the summary dialog exactly as written.
                            if (!pmname.Contains("团购券撤销失败，不是新美大、不是抖音、不是闪惠"))
                            {
                                pmname.Add("团购券撤销失败，不是新美大、不是抖音、不是闪惠");
                            }

                            WriteLog("团购券撤销失败，不是新美大、不是抖音、不是闪惠");
                            continue;
                        }
                        // GzDealCancel cancels by orderNo, not by row, so each GZXF row repeats
                        // the same bill-level call.
                        if (item.pmtype == PublicClass.GZXF_TYPE_ID)
                        {
                            // The log line below appends the method's msg, which at this point is
                            // the body's msg or the last card-cancel message, not the GzDealCancel
                            // reply.
                            if (!GzDealCancel(orderNo))
                            {
                                if (!pmname.Contains(Application.Current.TryFindResource("str_Creditaccountconsumption").ToString()))
                                {
                                    pmname.Add(Application.Current.TryFindResource("str_Creditaccountconsumption").ToString());
                                }

                                WriteLog(Application.Current.TryFindResource("str_Creditaccountrefundfailed").ToString() + msg);
                                continue;
                            }
                            List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                            refundRecords.Add(new insertRefundRecorditem
                            {
                                amount = item.price,
                                pmid = item.pmid,
                                pmtype = item.pmtype
                            });
                            // Credit rows carry the company, customer and phone from the row, and
                            // use orderNo as the serialno instead of item.serialno.
                            PostinsertRefundRecord(refundRecords, orderNo, 1, item.gzcompany, item.gzcustom, item.gzphone, "", "", "", "", orderNo, "");
                            continue;
                        }
                        // Bank rows: pmid 11 uses ICBCQrcodeReject, pmid 22 and 23 open the plugin
                        // refund window, and any other bank pmid is skipped.
                        if (item.pmtype == PublicClass.BANK_TYPE_ID)
                        {
                            if (item.pmid == 11)
                            {
                                // A new reject number is built the same way as refundRequestNo,
                                // from the payment type and the last three characters of orderNo.
                                string out_no = PublicClass.CreateTradeNo(PaymentHelper.GetPmidPaymentType(new payment { pmid = item.pmid }), orderNo.Substring(orderNo.Length - 3, 3));
                                // The amount is sent as text in cents, built from a double, so
                                // 12.5 becomes "1250".
                                ICBCQrcodeReject(new ICBCePayQrcodeRejectRequest
                                {
                                    out_trade_no = item.serialno,
                                    reject_amt = (item.price * 100.0).ToString(),
                                    reject_no = out_no
                                }, out var msg6, out var code6);
                                // Success is judged on the service-level code6, not on the bool
                                // that ICBCQrcodeReject returns from icbcpay.return_code.
                                if (code6 != "0")
                                {
                                    if (!pmname.Contains(Application.Current.TryFindResource("str_ICBCMerchantHome").ToString()))
                                    {
                                        pmname.Add(Application.Current.TryFindResource("str_ICBCMerchantHome").ToString());
                                    }

                                    WriteLog(Application.Current.TryFindResource("str_ICBCEpaymentrefundfailed").ToString() + msg6);
                                    continue;
                                }
                                List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                                refundRecords.Add(new insertRefundRecorditem
                                {
                                    amount = item.price,
                                    pmid = item.pmid,
                                    pmtype = item.pmtype
                                });
                                PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", item.serialno, "");
                            }
                            else
                            {
                                // Bank pmids other than 11, 22 and 23 are skipped without a label
                                // or record.
                                if (item.pmid != 22 && item.pmid != 23)
                                {
                                    continue;
                                }
                                try
                                {
                                    // If the plugin is not registered, nothing is shown and the
                                    // row is skipped silently. Results of the plugin refund are
                                    // not recorded by this branch.
                                    IPlugger pluginByType = Public.GetPluginByType("DalberexPayRefundWindow");
                                    if (pluginByType != null)
                                    {
                                        payment payment = new payment
                                        {
                                            fanjieflag = item.fanjieflag,
                                            istipping = item.istipping,
                                            passages = item.passages,
                                            paymentremarkname = item.payremark,
                                            pmid = item.pmid,
                                            pmname = item.pmname,
                                            pmtype = item.pmtype
                                        };
                                        // Registers this service as the plugin's host first, then
                                        // hands it a result panel, the payment, the amounts and a
                                        // fresh trade number with suffix "000".
                                        pluginByType.Register(this);
                                        // A payment object is rebuilt from the row because the
                                        // plugin takes the payment type rather than a
                                        // PaymentListItem.
                                        pluginByType.Register(new PayMethodResultPanel(), payment, item.serialno, orderNo, item.price, PublicClass.CreateTradeNo(PaymentType.aomipay, "000"), item.paysubchannel);
                                        Window window = pluginByType.GetContentControl() as Window;
                                        window.Topmost = true;
                                        window.ShowInTaskbar = false;
                                        window.Background.Opacity = 0.7;
                                        window.ShowDialog();
                                    }
                                }
                                catch (Exception ex5)
                                {
                                    Api.WriteLog("MainControlWindow, DalberexRefundpayFunction[错误]:", ex5.Message + ex5.StackTrace);
                                }
                            }

                            continue;
                        }
                        if (item.pmtype == PublicClass.KUAICHONG_TYPE_ID)
                        {
                            // Writes into the method's own msg out parameter, so the caller's msg
                            // ends up holding the last card-cancel message rather than the body's.
                            CardDealCancel(item.serialno, out var success, out msg);
                            if (!success)
                            {
                                if (!pmname.Contains(Application.Current.TryFindResource("str_Instantchargeconsumption").ToString()))
                                {
                                    pmname.Add(Application.Current.TryFindResource("str_Instantchargeconsumption").ToString());
                                }

                                WriteLog(Application.Current.TryFindResource("str_Instantchargeconsumptionrefundfailed").ToString() + msg);
                                continue;
                            }
                            List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                            refundRecords.Add(new insertRefundRecorditem
                            {
                                amount = item.price,
                                pmid = item.pmid,
                                pmtype = item.pmtype
                            });
                            // Instant-charge records carry only the memberno from the row, with
                            // the card serialno.
                            PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", item.memberno, "", "", item.serialno, "");
                            continue;
                        }

                        if (item.pmtype != PublicClass.MEMBERE_TYPE_ID && item.pmtype != PublicClass.MOBILE_TYPE_ID && item.pmtype != PublicClass.QITAQUAN_TYPE_ID && item.pmtype != PublicClass.GZXF_TYPE_ID && item.pmtype != PublicClass.BANK_TYPE_ID && item.pmtype != PublicClass.KUAICHONG_TYPE_ID)
                        {
                            List<insertRefundRecorditem> refundRecords = new List<insertRefundRecorditem>();
                            refundRecords.Add(new insertRefundRecorditem
                            {
                                amount = item.price,
                                pmid = item.pmid,
                                pmtype = item.pmtype
                            });
                            PostinsertRefundRecord(refundRecords, orderNo, 1, "", "", "", "", "", "", "", "", "");
                        }
                    }

                    serialnoStrOld = "";
                    serialnoStrOldNew = "";
                }

                // Reached whenever the code was accepted, even if some payments failed. Callers
                // must read pmname to learn about those failures.
                return true;
            }

            // Codes outside codeArray skip refund work, and the caller decides what to show with
            // msg.
            return false;
        }

        /// <summary>
        /// Uses the str_Checkoutreversed resource text as the module prefix. Application.Current
        /// must exist and hold that resource, or ToString on the lookup result throws outside any
        /// try.
        /// </summary>
        public void WriteLog(string content)
        {
            WriteLog(Application.Current.TryFindResource("str_Checkoutreversed").ToString(), content);
        }

        /// <summary>
        /// Empty or null content is dropped before any file work. Any I/O error is swallowed, so
        /// logging never interrupts a refund.
        /// </summary>
        public void WriteLog(string module, string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            try
            {
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Each line holds the time with milliseconds, the executing assembly version, the
                // logged-in number, then the module text joined directly to the content, ending in
                // CRLF.
                content = $"{DateTime.Now.ToString("HH:mm:ss.fff")} {version} {Public.LoginNo} {module}{content}\r\n";
                // Logs go to log\YYYYMM\DD under the application base directory. Single-digit
                // months and days are padded, so month 3 becomes "03".
                string logPath = AppDomain.CurrentDomain.BaseDirectory + "log\\" + $"{DateTime.Now.Year}{DateTime.Now.Month.ToString().PadLeft(2, '0')}\\{DateTime.Now.Day.ToString().PadLeft(2, '0')}\\";
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                // One file per hour, named by year, month, day and hour, so entries from a single
                // refund run can split across two files at the hour boundary.
                logPath += $"{DateTime.Now.ToString("yyyyMMddHH")}.txt";
                // FileShare.ReadWrite lets other writers and readers keep the file open while this
                // append runs.
                using (FileStream fileStream = new FileStream(logPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1024))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(content);
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// True when Public.PrivilegeList has at least one entry whose pvno equals priName exactly,
        /// case-sensitive.
        /// </summary>
        public bool ValidatePrivilege(string priName)
        {
            if (Enumerable.ToList(Enumerable.Where(Public.PrivilegeList, (privilege o) => o.pvno == priName)).Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the remark options for a reverse checkout. Any failure or non-"0" code yields an
        /// empty list, so callers never receive null.
        /// </summary>
        public List<dictionary> CounterCheckRemarkList()
        {
            try
            {
                // The request asks with dntype 0, and the result is narrowed to entries with
                // dntype 9.
                RemarkRequestsClass bizContent = new RemarkRequestsClass
                {
                    dntype = 0
                };
                DictionaryModel dictionaryData = new BasicDataService().GetDictionaryData(bizContent, true);
                if (dictionaryData != null && dictionaryData.code == "0")
                {
                    // dictionaryData.list must be non-null when code is "0", or Where throws and
                    // the catch returns an empty list.
                    return Enumerable.ToList(Enumerable.Where(dictionaryData.list, (dictionary s) => s.dntype == 9));
                }

                WriteLog("RemarkLoad出错:" + dictionaryData?.msg);
                return new List<dictionary>();
            }
            catch (Exception ex)
            {
                WriteLog("RemarkLoad出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return new List<dictionary>();
            }
        }

        /// <summary>
        /// Sends the reverse-checkout request and returns the bill's food list, or an empty list
        /// when the code is not in codeArray. When Public.closeaccountsrefuntBool is 1, it refunds
        /// the payments right away and returns no coupons. Otherwise it attaches the payment list
        /// to the first food item and returns the used coupons. Dialogs are shown from here, so it
        /// must run on the UI thread.
        /// </summary>
        public List<getMenuByTableModel> ApifastFoodCounterCheckout(string billno, string grantepno, string BackSettleAccountRemark, string kcType, int appPayInAdvanceOrder, out string code, out string msg, out List<couponsusedClass> couponList)
        {
            List<couponsusedClass> usedCoupons = new List<couponsusedClass>();
            List<getMenuByTableModel> foodlist = new List<getMenuByTableModel>();
            // Public.Shift and kcType must hold integer text. int.Parse throws on anything else
            // before the request is sent.
            fastFoodCounterCheckoutClass bizContent = new fastFoodCounterCheckoutClass
            {
                billno = billno,
                computerip = Public.LocalIpV4HostIP,
                epno = Public.LoginNo,
                grantepno = grantepno,
                payshift = int.Parse(Public.Shift),
                remark = BackSettleAccountRemark,
                tableno = FastFoodClass.KCtableNo,
                dningtype = int.Parse(kcType),
                appPayInAdvanceOrder = appPayInAdvanceOrder,
                closeaccountsrefunt = Public.closeaccountsrefuntBool
            };
            string responseJson = string.Empty;
            msg = "";
            code = "";
            // A null response leaves code empty. Empty text is not in codeArray, so the method
            // returns an empty list.
            GetMenuByTableClassModelList fastFoodCounterCheckoutV = new FastFoodService().GetfastFoodCounterCheckoutV2(bizContent, true);
            if (fastFoodCounterCheckoutV != null)
            {
                msg = fastFoodCounterCheckoutV.msg;
                code = fastFoodCounterCheckoutV.code;
                responseJson = JsonConvert.SerializeObject(fastFoodCounterCheckoutV);
            }

            // Every exit sets couponList before returning, since it is an out parameter.
            if (Enumerable.Contains(codeArray, code))
            {
                if (fastFoodCounterCheckoutV.list != null)
                {
                    foodlist = fastFoodCounterCheckoutV.list;
                    // Automatic refund mode. The whole response is serialized and passed to
                    // CancellationpaymentVoid, which re-reads msg, code and paymentlist from that
                    // JSON.
                    if (Public.closeaccountsrefuntBool == 1)
                    {
                        if (foodlist.Count > 0)
                        {
                            // The first food item's payment list is cleared before returning, so
                            // callers see no payments in this mode.
                            foodlist[0].paymentlist = new List<PaymentListItem>();
                        }

                        List<string> pmname = new List<string>();
                        bool InvoiceWrong = false;
                        string msg2 = "";
                        // The bill number of the first food item is preferred over the passed
                        // billno for the refund records and cache deletion.
                        if (CancellationpaymentVoid(foodlist.Count > 0 ? foodlist[0].billno : billno, responseJson, out pmname, out InvoiceWrong, out msg2))
                        {
                            // The dialog appears when something failed or InvoiceWrong is false.
                            // For code "0", getCodeAddPmname gives no labels and true, so no
                            // dialog appears when every payment was undone; code "4007" gives no
                            // labels and false, so the dialog shows with an empty list.
                            if (pmname.Count > 0 || !InvoiceWrong)
                            {
                                new BackSettleAccountMsg(pmname, InvoiceWrong)
                                {
                                    ShowInTaskbar = false,
                                    Topmost = true
                                }.ShowDialog();
                            }

                            couponList = usedCoupons;
                            return foodlist;
                        }

                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg2, MsgBoxButton.OK, 0);
                        msgBox.Topmost = true;
                        msgBox.ShowInTaskbar = false;
                        msgBox.ShowDialog();
                        couponList = usedCoupons;
                        return foodlist;
                    }

                    // Without automatic refunds, a non-"0" accepted code still shows the
                    // back-office dialog built only from the code.
                    if (code != "0" && Enumerable.Contains(codeArray, code))
                    {
                        List<string> pmname2 = new List<string>();
                        bool InvoiceWrong2 = false;
                        InvoiceWrong2 = getCodeAddPmname(pmname2, InvoiceWrong2, code);
                        if (pmname2.Count > 0 || !InvoiceWrong2)
                        {
                            new BackSettleAccountMsg(pmname2, InvoiceWrong2)
                            {
                                ShowInTaskbar = false,
                                Topmost = true
                            }.ShowDialog();
                        }
                    }

                    // The payment list and coupons come from the top level of the response and are
                    // moved onto the first food item and couponList.
                    if (fastFoodCounterCheckoutV.paymentlist != null && foodlist.Count > 0)
                    {
                        foodlist[0].paymentlist = new List<PaymentListItem>();
                        foodlist[0].paymentlist = fastFoodCounterCheckoutV.paymentlist;
                    }

                    if (fastFoodCounterCheckoutV.couponsused != null)
                    {
                        usedCoupons = fastFoodCounterCheckoutV.couponsused;
                    }

                    couponList = usedCoupons;
                    return foodlist;
                }

                // With no food list, a non-"0" accepted code still shows the dialog, and an empty
                // list is returned.
                if (code != "0" && Enumerable.Contains(codeArray, code))
                {
                    List<string> pmname3 = new List<string>();
                    bool InvoiceWrong3 = false;
                    InvoiceWrong3 = getCodeAddPmname(pmname3, InvoiceWrong3, code);
                    if (pmname3.Count > 0 || !InvoiceWrong3)
                    {
                        new BackSettleAccountMsg(pmname3, InvoiceWrong3)
                        {
                            ShowInTaskbar = false,
                            Topmost = true
                        }.ShowDialog();
                    }
                }

                // An accepted code with a null list always returns an empty list.
                foodlist = new List<getMenuByTableModel>();
                couponList = usedCoupons;
                return foodlist;
            }

            // Codes outside codeArray return an empty list with no dialog. The caller gets code
            // and msg for its own message.
            foodlist = new List<getMenuByTableModel>();
            couponList = usedCoupons;
            return foodlist;
        }

       /// <summary>
       /// Maps a response code to back-office labels and returns the updated InvoiceWrong. The flag
       /// comes in by value, so callers must use the return value. Labels are added without a
       /// duplicate check, so calling twice on one list repeats them.
       /// </summary>
       public  bool getCodeAddPmname(List<string> pmname, bool InvoiceWrong,string strcode)
        {
            switch (strcode)
            {
                case "4002":
                    pmname.Add(Application.Current.TryFindResource("str_AlipayBackEnd").ToString());
                    break;
                case "4003":
                    pmname.Add(Application.Current.TryFindResource("str_WeChatpaymentBackEnd").ToString());
                    break;
                case "4004":
                    pmname.Add(Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString());
                    break;
                case "4005":
                    pmname.Add(Application.Current.TryFindResource("str_AlipayBackEnd").ToString());
                    pmname.Add(Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString());
                    break;
                case "4006":
                    pmname.Add(Application.Current.TryFindResource("str_WeChatpaymentBackEnd").ToString());
                    pmname.Add(Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString());
                    break;
                case "4008":
                    pmname.Add(Application.Current.TryFindResource("str_AlipayBackEnd").ToString());
                    InvoiceWrong = true;
                    break;
                case "4009":
                    pmname.Add(Application.Current.TryFindResource("str_WeChatpaymentBackEnd").ToString());
                    InvoiceWrong = true;
                    break;
                case "4010":
                    pmname.Add(Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString());
                    InvoiceWrong = true;
                    break;
                case "4011":
                    pmname.Add(Application.Current.TryFindResource("str_AlipayBackEnd").ToString());
                    pmname.Add(Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString());
                    InvoiceWrong = true;
                    break;
                case "4012":
                    pmname.Add(Application.Current.TryFindResource("str_WeChatpaymentBackEnd").ToString());
                    pmname.Add(Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString());
                    InvoiceWrong = true;
                    break;
                // "4007" adds no label and keeps InvoiceWrong as passed in.
                case "4007":
                    break;
                // Covers "0" and any unknown code: no label, and the flag becomes true.
                default:
                    InvoiceWrong = true;
                    break;
            }

            // For "4002" to "4006" the passed flag comes back unchanged, which is false in every
            // call in this class.
            return InvoiceWrong;
        }

        /// <summary>
        /// Calls the Alipay refund route of TradeService. It returns true only when the service
        /// code is "0". receipt_amount falls back to the requested refund_amount when the response
        /// lacks send_back_fee or is missing entirely.
        /// </summary>
        private bool AlipayRefund(AlipayRefundRequest bizContent, out string msg, out string code, out string result_code, out string recall, out double receipt_amount)
        {
            msg = (code = (result_code = (recall = "")));
            receipt_amount = 0.0;
            try
            {
                AliPayClassModel refundTrade = new TradeService().GetAliRefundTrade(bizContent, true);
                if (refundTrade != null)
                {
                    msg = refundTrade.msg;
                    code = refundTrade.code;
                    // Each level of the nested response is checked before send_back_fee is read
                    // and converted to a double.
                    if (refundTrade.alipay != null && refundTrade.alipay.alipay_trade_refund_response != null && refundTrade.alipay.alipay_trade_refund_response.send_back_fee != null)
                    {
                        receipt_amount = Convert.ToDouble(refundTrade.alipay.alipay_trade_refund_response.send_back_fee);
                    }
                    else
                    {
                        receipt_amount = bizContent.refund_amount;
                    }
                }
                else
                {
                    receipt_amount = bizContent.refund_amount;
                }

                WriteLog("支付宝退款-参数", $"trade_no:{bizContent.out_trade_no} msg:{msg} code:{code}");
                // Both success and failure are logged with the trade number, msg and code before
                // returning.
                return code == "0";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("支付宝退款失败", $"trade_no:{bizContent.out_trade_no} msg:{msg} code:{code}");
            }

            return false;
        }

        /// <summary>
        /// Cancels the credit-account consumption for a whole bill, using Public.OgnNo. Only code
        /// "1000" counts as success here, unlike the "0" used by the other services.
        /// </summary>
        private bool GzDealCancel(string billno)
        {
            try
            {
                GzDealCannelRequest bizContent = new GzDealCannelRequest
                {
                    ognno = Public.OgnNo,
                    billno = billno
                };
                string cancelMsg = "";
                string cancelCode = "";
                ApiModel gzDealCancel = new TradeService().GetGzDealCancel(bizContent, true);
                if (gzDealCancel != null)
                {
                    cancelCode = gzDealCancel.code;
                    cancelMsg = gzDealCancel.msg;
                }

                // A null response leaves cancelCode empty, so it counts as a failure and is logged
                // with an empty message.
                if (cancelCode == "1000")
                {
                    WriteLog("挂账", "挂账撤销成功");
                    return true;
                }

                WriteLog("挂账", "挂账撤销不成功" + billno + "," + cancelMsg);
                return false;
            }
            catch (Exception ex)
            {
                WriteLog("挂账", "挂账撤销[错误]：" + ex.Message + ex.StackTrace + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Adds one member back-office label to pmname and logs the failure message. When
        /// Public.yzorwsh is 3, the str_Pinzhimembermanagement label replaces the default.
        /// </summary>
        private void PmnameAdd(List<string> pmname, string msg)
        {
            string backEndLabel = Application.Current.TryFindResource("str_MicrolifeBackEnd").ToString();
            if (Public.yzorwsh == 3)
            {
                backEndLabel = Application.Current.TryFindResource("str_Pinzhimembermanagement").ToString();
            }

            if (!pmname.Contains(backEndLabel))
            {
                pmname.Add(backEndLabel);
            }

            WriteLog(string.Format(Application.Current.TryFindResource("str_Memberconsumptionrefundfailed0").ToString(), msg));
        }

        /// <summary>
        /// Deletes log\bill\{orderNo}.bill under the base directory if it exists. Errors such as a
        /// locked file are ignored, and the refund run goes on.
        /// </summary>
        private void DeletePayments(string orderNo)
        {
            try
            {
                string billCachePath = AppDomain.CurrentDomain.BaseDirectory + $"log\\bill\\{orderNo}.bill";
                if (File.Exists(billCachePath))
                {
                    File.Delete(billCachePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the shared fields on each record and posts them all in one call. It returns true
        /// only on code "0". It returns false when no record of the six refundable pmtypes remains,
        /// and in that case makes no call.
        /// </summary>
        private bool PostinsertRefundRecord(List<insertRefundRecorditem> RefundRecorditemlist, string billno, int refundtype, string gzcompany, string gzcustom, string gzphone, string membername, string memberno, string memberphone, string membertype, string serialno, string remark)
        {
            try
            {
                insertRefundRecordClass insertRefundRecordClass = new insertRefundRecordClass();
                insertRefundRecordClass.list = new List<insertRefundRecorditem>();
                // Only member, mobile, coupon, credit, bank and instant-charge records are kept.
                // The list is rebuilt after the empty list is assigned.
                insertRefundRecordClass.list = Enumerable.ToList(Enumerable.Where(RefundRecorditemlist, (insertRefundRecorditem o) => o.pmtype == PublicClass.MEMBERE_TYPE_ID || o.pmtype == PublicClass.MOBILE_TYPE_ID || o.pmtype == PublicClass.QITAQUAN_TYPE_ID || o.pmtype == PublicClass.GZXF_TYPE_ID || o.pmtype == PublicClass.BANK_TYPE_ID || o.pmtype == PublicClass.KUAICHONG_TYPE_ID));
                for (int index = insertRefundRecordClass.list.Count - 1; index >= 0; index--)
                {
                    insertRefundRecorditem insertRefundRecorditem = insertRefundRecordClass.list[index];
                    // The bill number "1-666666" is sent as empty text; any other value is sent as
                    // is.
                    insertRefundRecorditem.billno = ((billno == "1-666666") ? "" : billno);
                    insertRefundRecorditem.refundtype = refundtype;
                    insertRefundRecorditem.gzcompany = gzcompany;
                    insertRefundRecorditem.gzcustom = gzcustom;
                    insertRefundRecorditem.gzphone = gzphone;
                    insertRefundRecorditem.membername = membername;
                    insertRefundRecorditem.memberno = memberno;
                    insertRefundRecorditem.memberphone = memberphone;
                    insertRefundRecorditem.membertype = membertype;
                    insertRefundRecorditem.remark = remark;
                    insertRefundRecorditem.serialno = serialno;
                }

                insertRefundRecordClass.epno = Public.LoginNo;
                // epno is set from Public.LoginNo even when nothing is posted.
                if (insertRefundRecordClass.list.Count > 0)
                {
                    string recordCode = "";
                    string recordMsg = "";
                    ApiModel insertRefundRecords = new FastFoodService().GetInsertRefundRecords(insertRefundRecordClass, true);
                    if (insertRefundRecords != null)
                    {
                        recordCode = insertRefundRecords.code;
                        recordMsg = insertRefundRecords.msg;
                    }

                    // A null response leaves recordCode empty and logs an empty message.
                    if (recordCode == "0")
                    {
                        return true;
                    }

                    WriteLog("setinsertRefundRecordClass出错:" + recordMsg);
                    return false;
                }

                // Reached when filtering left no records to post.
                return false;
            }
            catch (Exception ex)
            {
                WriteLog("setinsertRefundRecordClass出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sends a member deal cancel request. It returns a new result wrapper only when the
        /// gateway code is "0" and both list and res are present; otherwise it returns null. msg
        /// and code are null when the gateway response itself is null.
        /// </summary>
        private Gateway_List<dealCancelResult> DealCancel(DealCancelRequest bizContent, out string msg, out string code)
        {
            GatewayModel<Gateway_Result> gatewayModel = new TradeService().DealCancel(bizContent, true);
            msg = gatewayModel?.msg;
            code = gatewayModel?.code;
            // The res.result value is copied into a new dealCancelResult.
            if (gatewayModel != null && gatewayModel.code == "0" && gatewayModel.list != null && gatewayModel.list.res != null)
            {
                return new Gateway_List<dealCancelResult>
                {
                    errcode = gatewayModel.list.errcode,
                    errmsg = gatewayModel.list.errmsg,
                    res = new dealCancelResult
                    {
                        result = gatewayModel.list.res.result
                    }
                };
            }

            return null;
        }

        /// <summary>
        /// Looks up the pay-center account id and product name for the payment type, then sends the
        /// refund. msg and code from the payment-list lookup are overwritten by CenterPayRefund.
        /// </summary>
        private bool PayRefund(string outTradeNo, double refundAmount, string Refundrequestno, double refundfee, string outBillNo, int payTypeInfo, PaymentType currentPaymentType, out string msg, out string code, out string resultCode, out string recall, out double receipt_amount)
        {
            string productName = "";
            // Api.GetPaymentList is fetched on every refund, so each refund makes one extra
            // request.
            var centerBaId = PaymentHelper.GetConsumeOrChargeAccount(Api.GetPaymentList(out msg, out code, true), currentPaymentType, payTypeInfo, out productName);

            // total_fee comes from refundAmount without rounding first, and amount comes from
            // refundfee rounded to two places. Callers pass the same price for both, so 12.34
            // gives 1234 in each.
            return 
                CenterPayRefund(new PayCenterRefundPay
                {
                    bizOrderNo = outTradeNo,
                    bizRefundOrderNo = Refundrequestno,
                    pay_type_info = payTypeInfo,
                    total_fee = Convert.ToInt32(refundAmount * 100.0),
                    amount = Convert.ToInt32(Math.Round(refundfee, 2) * 100.0),
                    scene = PaymentHelper.GettradeNoPayType(outTradeNo),
                    baId = centerBaId,
                    productName = productName
                }, out msg, out code, out resultCode, out recall, out receipt_amount);
        }

        /// <summary>
        /// Sends a pay-center refund. It succeeds only when the service code is "0" and
        /// refundStatus is "4" or "1". On return, code and result_code hold that status instead of
        /// the service code.
        /// </summary>
        private bool CenterPayRefund(PayCenterRefundPay bizContent, out string msg, out string code, out string result_code, out string recall, out double receipt_amount)
        {
            msg = (code = (result_code = (recall = "")));
            receipt_amount = 0.0;
            try
            {
                PayCenterRefundPayReturnModel payCenterRefund = new TradeService().GetPayCenterRefund(bizContent, true);
                if (payCenterRefund != null)
                {
                    msg = payCenterRefund.msg;
                    code = payCenterRefund.code;
                }

                // A null response leaves code empty, so it returns false before bizDataModel is
                // read.
                if (!(code == "0"))
                {
                    return false;
                }

                PayCenterRefundPayReturn bizDataModel = payCenterRefund.bizDataModel;
                // From here on, code carries the refund status, so a caller that logs code sees
                // the status value.
                code = bizDataModel.refundStatus;
                result_code = bizDataModel.refundStatus;
                // Statuses other than "4" and "1" return false and leave receipt_amount at zero.
                if (code == "4" || code == "1")
                {
                    // receiptRefundAmount of -1 means the requested cents are used instead. For
                    // 1234 cents the receipt is 12.34 after dividing by 100 and rounding halves
                    // away from zero.
                    receipt_amount = Math.Round(((bizDataModel.receiptRefundAmount == -1) ? bizContent.amount : bizDataModel.receiptRefundAmount) / 100.0, 2, MidpointRounding.AwayFromZero);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("中心退款失败", $"trade_no:{bizContent.bizOrderNo} msg:{msg} code:{code} result_code:{result_code} recall:{recall}");
            }

            return false;
        }

        /// <summary>
        /// Sends a reverse request for a QR code payment. It returns true only when
        /// icbcpay.return_code is "0", starting from "-1" when that field is absent. msg and code
        /// come from the outer response, and the caller uses code. On an exception, code becomes
        /// "1".
        /// </summary>
        private bool ICBCQrcodeReject(ICBCePayQrcodeRejectRequest request, out string msg, out string code)
        {
            try
            {
                msg = "";
                code = "";
                string returnCode = "-1";
                ICBCPayModel qrcodeReject = new TradeService().GetQrcodeReject(request, true);
                if (qrcodeReject != null)
                {
                    msg = qrcodeReject.msg;
                    code = qrcodeReject.code;
                    if (qrcodeReject.icbcpay != null && qrcodeReject.icbcpay.return_code != null)
                    {
                        returnCode = qrcodeReject.icbcpay.return_code;
                    }
                }

                return returnCode == "0";
            }
            catch (Exception ex)
            {
                code = "1";
                msg = ex.Message;
                WriteLog("工银e支付撤销失败", $"trade_no:{request.out_trade_no} msg:{msg} code:{code}");
                return false;
            }
        }

        /// <summary>
        /// Sends a WeChat-style refund. It returns true only for code "0". result_code and recall
        /// are copied when the response has them. receipt_amount prefers settlement_refund_fee,
        /// then refund_fee, and stays zero if neither is given.
        /// </summary>
        private bool WeixinPayRefund(WeixinPayRefundRequest bizContent, out string msg, out string code, out string result_code, out string recall, out double receipt_amount)
        {
            msg = (code = (result_code = (recall = "")));
            receipt_amount = 0.0;
            try
            {
                WXPayRefund wxPayRefund = new TradeService().GetWxPayRefund(bizContent, true);
                if (wxPayRefund != null)
                {
                    msg = wxPayRefund.msg;
                    code = wxPayRefund.code;
                    if (wxPayRefund.return_code != null)
                    {
                        result_code = wxPayRefund.return_code;
                    }

                    if (wxPayRefund.recall != null)
                    {
                        recall = wxPayRefund.recall;
                    }

                    // Fees arrive as integer text in cents. "1234" becomes 12.34, and text that is
                    // not an integer makes int.Parse throw into the catch, which returns false.
                    if (wxPayRefund.settlement_refund_fee != null)
                    {
                        // Rounding with MidpointRounding.AwayFromZero keeps two decimals after the
                        // cents are converted to currency units.
                        receipt_amount = Math.Round(int.Parse(wxPayRefund.settlement_refund_fee) / 100.0, 2, MidpointRounding.AwayFromZero);
                    }
                    else if (wxPayRefund.refund_fee != null)
                    {
                        receipt_amount = Math.Round(int.Parse(wxPayRefund.refund_fee) / 100.0, 2, MidpointRounding.AwayFromZero);
                    }
                }

                // An exception skips this return, logs the trade number and every out value, and
                // ends in the final return false.
                return code == "0";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("微信退款失败", $"trade_no:{bizContent.out_trade_no} msg:{msg} code:{code} result_code:{result_code} recall:{recall}");
            }

            return false;
        }

        /// <summary>
        /// Polls the refund status up to six times, waiting 900 ms before the first query and 1800
        /// ms before each later one, for at most 9.9 seconds of waiting. It stops at the first
        /// success, with b true. Each attempt overwrites all ref values, so a failure leaves the
        /// last attempt's values. The sleeps block the calling thread, which is the UI thread when
        /// called from the refund loop.
        /// </summary>
        private void CenterPayRefundQueryVoid(string out_trade_no, string bizRefundOrderNo, double refundAmount, int payTypeInfo, PaymentType currentPaymentType, ref bool b, ref string _msg, ref string _code, ref string action, ref string retryflag, ref double receipt_amount)
        {
            // Each pass sleeps before querying, so even a refund that has already finished waits
            // at least 900 ms.
            for (int i = 0; i < 6; i++)
            {
                if (i == 0)
                {
                    Thread.Sleep(900);
                }
                else
                {
                    Thread.Sleep(1800);
                }

                // The amount is rounded to two decimals, then converted to cents, so 12.34 is sent
                // as 1234.
                if (!CenterPayRefundQuery(out_trade_no, bizRefundOrderNo, Convert.ToInt32(Math.Round(refundAmount, 2) * 100.0), payTypeInfo, currentPaymentType, out _msg, out _code, out action, out retryflag, out receipt_amount))
                {
                    b = false;
                    continue;
                }

                b = true;
                break;
            }
        }

        /// <summary>
        /// Queries the status of a pay-center refund by its refund order number. It shares
        /// CenterPayRefund's rules: service code "0" first, then refundStatus "4" or "1" for
        /// success, with code and result_code replaced by that status.
        /// </summary>
        private bool CenterPayRefundQuery(string bizOrderNo, string bizRefundOrderNo, int amount, int payTypeInfo, PaymentType currentPaymentType, out string msg, out string code, out string result_code, out string recall, out double receipt_amount)
        {
            msg = (code = (result_code = (recall = "")));
            receipt_amount = 0.0;
            try
            {
                string productName = "";
                PayCenterPrePayRequest payCenterPrePayRequest = new PayCenterPrePayRequest();
                payCenterPrePayRequest.bizRefundOrderNo = bizRefundOrderNo;
                payCenterPrePayRequest.scene = PaymentHelper.GettradeNoPayType(bizOrderNo);
                payCenterPrePayRequest.pay_type_info = payTypeInfo;
                // The account id and product name are looked up again for each query, with one
                // payment-list request per poll.
                payCenterPrePayRequest.baId = PaymentHelper.GetConsumeOrChargeAccount(Api.GetPaymentList(out msg, out code, true), currentPaymentType, payTypeInfo, out productName);
                payCenterPrePayRequest.productName = productName;
                PayCenterRefundPayReturnModel payCenterQueryRefund = new TradeService().GetPayCenterQueryRefund(payCenterPrePayRequest, true);
                if (payCenterQueryRefund != null)
                {
                    msg = payCenterQueryRefund.msg;
                    code = payCenterQueryRefund.code;
                }

                if (!(code == "0"))
                {
                    return false;
                }

                PayCenterRefundPayReturn bizDataModel = payCenterQueryRefund.bizDataModel;
                code = bizDataModel.refundStatus;
                result_code = bizDataModel.refundStatus;
                // Any other status returns false, so the polling loop tries again.
                if (code == "4" || code == "1")
                {
                    // amount is already in cents here, so a receiptRefundAmount of -1 falls back
                    // to it before dividing by 100.
                    receipt_amount = Math.Round(((bizDataModel.receiptRefundAmount == -1) ? amount : bizDataModel.receiptRefundAmount) / 100.0, 2, MidpointRounding.AwayFromZero);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("中心退款查询失败", $"trade_no:{bizRefundOrderNo} msg:{msg} code:{code} result_code:{result_code} recall:{recall}");
            }

            return false;
        }

        /// <summary>
        /// Cancels a group-purchase coupon by its code, with type 1, the row price and
        /// Public.OgnNo. It reports the result through code and msg. On several outcomes it shows a
        /// blocking message box. Code "44444" is used both for a service reply and for an exception
        /// caught here.
        /// </summary>
        private void CancelCoupon(PaymentListItem info, string billno, out string msg, out string code)
        {
            try
            {
                CouponCancelRequest bizContent = new CouponCancelRequest
                {
                    couponcode = info.serialno,
                    out_bill_no = billno,
                    type = 1,
                    deal_price = info.price,
                    ename = Public.OgnNo
                };
                code = "";
                msg = "";
                CancelResultModel cancel = new TradeService().GetCancel(bizContent, true);
                if (cancel != null)
                {
                    code = cancel.code;
                    msg = cancel.msg;
                }

                // Code "0" is left as is even when info.result is not zero, so the caller counts
                // the cancel as done after the user sees the message.
                if (code == "0")
                {
                    CancelResult cancelResult = cancel.info;
                    if (cancelResult != null)
                    {
                        // A non-zero result shows the service's own message text. A zero result
                        // returns without any dialog.
                        if (cancelResult.result != 0)
                        {
                            Window window = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), cancelResult.message, MsgBoxButton.OK, 0)
                            {
                                Topmost = true,
                                ShowInTaskbar = false
                            };
                            window.ShowDialog();
                        }

                        return;
                    }

                    // A "0" reply without info shows the outer msg instead.
                    Window window2 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0)
                    {
                        Topmost = true,
                        ShowInTaskbar = false
                    };
                    window2.ShowDialog();
                }
                else if (code == "44444")
                {
                    // Other non-"0" codes show nothing here, and the caller only adds a label and
                    // logs.
                    Window window3 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0)
                    {
                        Topmost = true,
                        ShowInTaskbar = false
                    };
                    window3.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("CancelCoupon出错" + msg);
                // Setting "44444" after an exception makes the caller treat it as a failure, since
                // only "0" and "1006" pass.
                code = "44444";
                Window window4 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0)
                {
                    Topmost = true,
                    ShowInTaskbar = false
                };
                window4.ShowDialog();
            }
        }

        /// <summary>
        /// Cancels an instant-charge card consumption by biz id, with Public.LoginNo as epid.
        /// success is true only when errcode is "0". msg takes errmsg, or the exception message.
        /// </summary>
        private void CardDealCancel(string bizid, out bool success, out string msg)
        {
            try
            {
                CardDealCancelRequest cardDealCancelRequest = new CardDealCancelRequest();
                cardDealCancelRequest.bizid = bizid;
                cardDealCancelRequest.epid = Public.LoginNo;
                string errcode = "";
                msg = "";
                ApiModel cardDealCancel = new TradeService().GetCardDealCancel(cardDealCancelRequest, true);
                if (cardDealCancel != null)
                {
                    errcode = cardDealCancel.errcode;
                    msg = cardDealCancel.errmsg;
                }

                // A null response leaves errcode empty, so the cancel is logged as a failure with
                // an empty message.
                if (errcode == "0")
                {
                    success = true;
                    WriteLog("快充卡消费", "快充卡消费撤销成功：" + bizid);
                }
                else
                {
                    success = false;
                    WriteLog("快充卡消费", "快充卡消费撤销失败：" + bizid + msg);
                }
            }
            catch (Exception ex)
            {
                success = false;
                msg = ex.Message;
                WriteLog("快充卡消费", "快充卡消费撤销失败：" + bizid + ex.StackTrace + ex.Message);
            }
        }
    }
}
