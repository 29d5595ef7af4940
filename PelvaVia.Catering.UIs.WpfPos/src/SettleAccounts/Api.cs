/*
 * Wraps the server calls used at checkout as static methods that hand back plain values through
 * out parameters. It covers payment methods, settlement, bill lookup by table, shift payment,
 * discount schemes, member deal preview, commit and cancel, and on-account and card cancellations.
 * Each method calls a shared or newly created service and copies the response's msg and code to
 * the caller. It then turns the response into true/false, a list or a ResultInfoResNotList
 * wrapper. Several methods catch exceptions and report them through msg instead of throwing, and
 * some write to the hourly log of the same partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.CreditAccount;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using Newtonsoft.Json;
using PelvaVia.Catering.Models.PayCenter;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.Service.Operate;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// API
    /// </summary>
    public static partial class Api
    {
        /// <summary>
        /// Response shape with an error code, a message and a list of results; ResultInfoResNotList
        /// below carries a single result and is what the member deal methods return.
        /// </summary>
        public class ResultInfo<T>
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public List<T> res { get; set; }
        }

        public class ResultInfoResNotList<T>
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public T res { get; set; }
        }

        public static readonly string Charset = "UTF-8";
        /// <summary>
        /// Module labels passed to WriteLog so that entries from different checkout steps can be
        /// told apart in the shared log file.
        /// </summary>
        public class LogType
        {
            public const string SETTLE_ACCOUNTS = "结账";
            public const string MEMBER_PAY_VALID_DEALPREVIEW = "结账-会员交易预览";
            public const string MEMBER_PAY_VALID_DEALCOMMIT = "结账-会员交易提交";
            public const string MEMBER_PAY_VALID_DEALCANCEL = "结账-会员交易撤销";
            public const string ALIPAY = "结账-支付宝支付";
            public const string WEIXINPAY = "结账-微信支付";
        }
        /// <summary>
        /// Service instances kept for the lifetime of the process and shared by every call that
        /// uses them, rather than created per request; tradeService is also used by the QR payment
        /// methods in Api_PayCenter.
        /// </summary>
        public static TradeService tradeService = new TradeService();
        public static OperateService operateService = new OperateService();
        public static TableService tableService = new TableService();
        public const string goods_id = "12345";
        /// <summary>
        /// Calls APICommons.GetApiUrl on every read; GetMobilePayUrl hands this value out for the
        /// mobile pay types.
        /// </summary>
        public static string ApiURL
        {
            get
            {
                return APICommons.GetApiUrl();
            }
        }

        public static string oldbillshiftid { get; set; }
        public static string billshiftid { get; set; }
        public static string shift { get; set; }


        #region 支付方式
        public static List<payment> GetPaymentList(out string msg, out string code, bool isOrder = true)
        {
            // msg and code stay empty on every path of this method; only the returned list carries
            // the outcome.
            msg = string.Empty;
            code = string.Empty;
            List<payment> tmplist = new List<payment>();
            var PaymentList = BasicsStaticInformationClass.PaymentListsForSettleAccounts;
            WriteLog("KC-GetPaymentList", "temp1");
            // The cached list is used when it has entries; otherwise BasicDataService is asked. A
            // failed or empty fetch gives an empty list, not an error. The fetched list is used
            // for this call only and is not stored back into BasicsStaticInformationClass.
            if (PaymentList == null || PaymentList.Count == 0)
            {
                WriteLog("KC-GetPaymentList", "temp2");
                BasicDataService basicDataService = new BasicDataService();
                
                var res = basicDataService.GetPayment(null,true, isOrder);
                if (res != null && res.code == "0" && res.list != null && res.list.Count > 0)
                {
                    PaymentList = res.list;
                }
                else
                {
                    PaymentList = new List<payment>();
                    WriteLog("KC-GetPaymentList", "无支付方式");
                }
            }
            WriteLog("KC-GetPaymentList", "temp3");
            // 过滤掉预付款
            var listPayment = PaymentList.Where(o => o.pmtype != (int)PaymentType.yufukuan11).ToList();
            if (listPayment != null)
            {
                    foreach (var item in listPayment)
                    {
                        // Entries with the online payment pmtype are kept only when their pmid is
                        // one of the three order-channel ids; entries of every other pmtype pass
                        // through unchanged.
                        if (item.pmtype == (int)PaymentType.zaixianzhifu7)
                        {
                            if (item.pmid != (int)PaymentType.weixinzhifu11Order && item.pmid != (int)PaymentType.alipayzhifu22Order && item.pmid != (int)PaymentType.unionpayzhifu23Order)
                            {
                                continue;
                            }
                        }

                        tmplist.Add(item);
                    }

            }
            // Each kept entry is returned as the result of its Clone call cast to payment, not as
            // the object held in the source list.
            return tmplist.Select(item => (payment)item.Clone()).ToList();
        }
        #endregion

        #region 挂账-撤销
        public static bool GzDealCancel(string billno)
        {
            try
            {
                // Cancels the on-account deal for billno under the current organisation. Only code
                // "1000" counts as success. A null response leaves the code empty and gives false,
                // and an exception is logged and also gives false.
                GzDealCannelRequest request = new GzDealCannelRequest();
                request.ognno = Public.OgnNo;
                request.billno = billno;
                string resErrCode = "";
                string resErrMsg = "";
                var res = tradeService.GetGzDealCancel(request, true);
                if (res != null)
                {
                    resErrCode = res.code;
                    resErrMsg = res.msg;
                }

                if (resErrCode == "1000")
                {
                    Api.WriteLog("挂账", "挂账撤销成功");
                    return true;
                }
                else
                {
                    Api.WriteLog("挂账", "挂账撤销不成功" + billno + "," + resErrMsg);
                    return false;
                }
            }
            catch (Exception err)
            {
                Api.WriteLog("挂账", "挂账撤销[错误]：" + err.Message + err.StackTrace + err.Source);
                return false;
            }
        }
        #endregion

        #region 快充卡消费-撤销
        public static void CardDealCancel(string bizid, out bool success, out string msg)
        {
            try
            {
                // Cancels the card consumption identified by bizid on behalf of the logged-in
                // employee. success is true only for errcode "0". msg carries the service's
                // errmsg, or the exception message when the call throws, and every outcome is
                // logged together with bizid.
                CardDealCancelRequest request = new CardDealCancelRequest();
                request.bizid = bizid;
                request.epid = Public.LoginNo;
                string resErrCode = "";
                msg = "";
                var res = tradeService.GetCardDealCancel(request, true);
                if (res != null)
                {
                    resErrCode = res.errcode;
                    msg = res.errmsg;
                }

                if (resErrCode == "0")
                {
                    success = true;
                    Api.WriteLog("快充卡消费", "快充卡消费撤销成功：" + bizid);
                }
                else
                {
                    success = false;
                    Api.WriteLog("快充卡消费", "快充卡消费撤销失败：" + bizid + msg);
                }
            }
            catch (Exception err)
            {
                success = false;
                msg = err.Message;
                Api.WriteLog("快充卡消费", "快充卡消费撤销失败：" + bizid + err.StackTrace + err.Message);
            }
        }
        #endregion

        #region 结账提交
        /// <summary>
        /// 结账提交
        /// </summary>
        public static bool PostCheckOut(CheckOutRequest requestModel, out string msg, out string code)
        {
            msg = string.Empty;
            code = string.Empty;
            try
            {
                ApiModel result;
                // When backgroundType is 1 or 2, a negative dsid is raised to 0 before submitting;
                // this changes the caller's request object.
                if ((Public.backgroundType == 1 || Public.backgroundType == 2) && requestModel.dsid < 0)
                {
                    requestModel.dsid = 0;
                }
                result = tableService.SettleAccounts(requestModel, true);
                // msg and code become null, not empty, when the service returns nothing, and the
                // method then returns false. Only code "0" counts as settled. An exception puts
                // its text in msg, leaves code empty and is logged.
                msg = result == null ? null : result.msg;
                code = result == null ? null : result.code;
                if (result != null && result.code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                WriteLog("结账提交-Exception", err.Message + err.StackTrace);
            }

            return false;
        }

        #endregion

        #region 根据台位获取账单信息
        /// <summary>
        /// 根据台位获取账单信息
        /// </summary>
        public static List<getMenuByTableModel> GetMenuByTable(AlreadyOrderRequestClass bizContent, out string msg, out string code, bool isBlock = true)
        {
            msg = string.Empty;
            code = string.Empty;
            try
            {
                // flag is forced to 1 on the caller's object before the query, whatever it held
                // before.
                bizContent.flag = 1;
                var dishesQueryRequest = new PelvaVia.Catering.Service.Dishes.DishesQueryService();
                var result = dishesQueryRequest.GetAlreadyDishes(bizContent, isBlock);
                // No response or an empty list yields an empty list with code "4444". The catch
                // block uses the same code; msg is empty here but holds the exception text there.
                if (result == null || result.list == null || result.list.Count == 0)
                {
                    msg = "";
                    code = "4444";
                    return new List<getMenuByTableModel>();
                }
                msg = result.msg;
                code = result.code;
                // Only the first bill is checked. A nonzero deposit is added as a payment line
                // with pmid 25 unless one already exists, so repeated lookups do not add it twice.
                // storedpay holds the deposit in hundredths through Convert.ToInt32, which rounds.
                // For example, a deposit of 12.5 gives a price of 12.5 and a storedpay of 1250.
                if (result.list.Count > 0 && result.list[0].deposit != 0)
                {
                    if (result.list[0].paymentlist == null)
                    {
                        result.list[0].paymentlist = new List<PaymentListItem>();
                    }
                   var paymentlist = result.list[0].paymentlist.Find(w => w.pmid == 25);
                    if (paymentlist==null)
                    {
                        result.list[0].paymentlist.Add(new PaymentListItem()
                        {
                            pmid = 25,
                            pmtype = 9,
                            pmname = "定金转消费",
                            price = result.list[0].deposit,
                            originalamount = result.list[0].deposit,
                            storedpay = Convert.ToInt32(result.list[0].deposit * 100),
                            paymenttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            fanjieflag = 1
                        });
                    }
                }
                return result.list;
            }
            catch (Exception err)
            {
                msg = err.Message;
                code = "4444";
                return new List<getMenuByTableModel>();
            }

        }
        #endregion

        #region 日间转夜间的过渡处理-2014-9-18
        /// <summary>
        /// 日间转夜间的过渡处理-2014-9-18
        /// </summary>
        public static int Carryoversflag()
        {
            // Returns 1 only when the server's paydate falls on a different calendar day from
            // Public.paydate, and 0 otherwise. A dailytype of 1, a null BillShiftid with Shift
            // "0", or a failed OnLine call all return 0, and the failed call is also logged. Both
            // dates are cut to yyyy-MM-dd, so the same day at different hours gives 0, while 23:10
            // locally and 08:00 the next day on the server gives 1.
            if (Public.dailytype == 1)
            {
                return 0;
            }
            if (Public.BillShiftid == null && Public.Shift == "0")
            {
                return 0;
            }
            var OnLineServic = new PelvaVia.Catering.Service.Common.CommonService();
            OnLineModel OnLine = OnLineServic.OnLine(false);
            // Only an empty paydate is excluded here. A paydate that Convert.ToDateTime cannot
            // parse throws out of this method, because it has no catch.
            if (OnLine != null && OnLine.code == "0" && OnLine.paydate != "")
            {
                if (DateTime.Parse((Public.paydate).ToString("yyyy-MM-dd")) == DateTime.Parse((Convert.ToDateTime(OnLine.paydate)).ToString("yyyy-MM-dd")))
                {
                    return 0;
                }
                return 1;
            }
            WriteLogForPay("OnLine接口返回paydate异常：", (OnLine?.code) + "," + OnLine?.paydate);
            return 0;
        }
        /// <summary>
        /// Differently cased alias that returns exactly what Carryoversflag returns.
        /// </summary>
        public static int CarryoversFlag()
        {
            return Carryoversflag();
        }
        #endregion

        #region 交班-付款
        public static bool ShiftPayment(ShiftPaymentRequest bizContent, out string msg, out string code, out List<ShiftPaymentReturn> list)
        {
            // Codes "0", "1503" and "1502" all count as success. list is taken from the response
            // whenever it has one, even when the code means failure, and stays empty otherwise. An
            // exception sets only msg and leaves code empty.
            msg = code = "";
            list = new List<ShiftPaymentReturn>();
            try
            {
                ShiftService shiftService = new ShiftService();
                var res = shiftService.ShiftPayment(bizContent,false);
                msg = res?.msg;
                code = res?.code;
                if (res != null && res.list != null)
                {
                    list = res.list;
                }
                if (code == "0" || code == "1503" || code == "1502")
                {
                    return true;
                }
            }
            catch (Exception err)
            {

                msg = err.Message;
            }
            return false;
        }

        #endregion

        #region 获取折扣
        public static List<PelvaVia.Catering.Models.Returns.ActivityInfo> DiscountScheme(DiscountSchemeRequest bizContent, out string msg, out string code)
        {
            // The method never returns null. It returns the service's list when that has entries
            // and an empty list otherwise, including after an exception, in which case msg holds
            // the error and code stays empty.
            msg = string.Empty;
            code = string.Empty;
            List<PelvaVia.Catering.Models.Returns.ActivityInfo> C_dl_promo = new List<PelvaVia.Catering.Models.Returns.ActivityInfo>();
            try
            {
                var DiscountSchemeService = new BasicDataService();
                ApiModel<PelvaVia.Catering.Models.Returns.ActivityInfo> R_dl_promo = DiscountSchemeService.GetDiscountScheme(bizContent,false);
                WriteLog("加载折扣方案:",R_dl_promo?.code);
                msg = R_dl_promo?.msg;
                code = R_dl_promo?.code;
                if (R_dl_promo != null && R_dl_promo.list != null && R_dl_promo.list.Count > 0)
                {
                    C_dl_promo = R_dl_promo.list;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return C_dl_promo;
        }
        #endregion


        #region 会员交易预览
        public static ResultInfoResNotList<DealPreviewReturn> DealPreview(DealPreviewRequest bizContent, out string msg, out string code, bool isBlock = true)
        { 
            try
            { 
                //判断是否设置了交易预览时需要校验的会员券
                if ((Public.backgroundType == 1 || Public.backgroundType == 2) && PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.staticDictionaryCnoCoupon != null && PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.staticDictionaryCnoCoupon.Count >0)
                {
                    string cnoOrSno = bizContent.cno;
                    if (!string.IsNullOrEmpty(bizContent.cnoSource)) 
                    {
                        cnoOrSno = bizContent.cnoSource;
                    } 
                    //cno对应账单上的卡
                    if (PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.staticDictionaryCnoCoupon.ContainsKey(cnoOrSno))
                    {
                        List<HighGradeCouponBean> hlcList = null;
                        PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.staticDictionaryCnoCoupon.TryGetValue(cnoOrSno, out hlcList);
                        if (hlcList != null) 
                        {
                            List<string> tmpGiftList;
                            if (bizContent.gift_coupons_ids != null)
                            {
                                tmpGiftList = new List<string>(bizContent.gift_coupons_ids);
                            }
                            else 
                            {
                                tmpGiftList = new List<string>();
                            }
                            
                            foreach (var highGradeCouponBean in hlcList)
                            {
                                if(highGradeCouponBean.getUse_coupon_ids_count() > 0)
                                { 
                                    List<string> allList = new List<string>(highGradeCouponBean.getCoupon_ids());
                                    for (int i = 0; i < highGradeCouponBean.getUse_coupon_ids_count(); i++)
                                    {
                                        if (i < allList.Count)
                                        {
                                            if (!tmpGiftList.Contains(allList[i]))
                                            {
                                                tmpGiftList.Add(allList[i]);
                                            }
                                        }
                                        else 
                                        {
                                            WriteLogForPay("gift_coupons_ids营销规则器相关会员券出错：", "Use_coupon_ids_count大于券张数Coupon_ids");
                                        }
                                    }
                                    bizContent.gift_coupons_ids = tmpGiftList.ToArray();
                                }
                            } 
                        }
                    } 
                }
            }
            catch(Exception) {
                
            }
            // This call runs even when the coupon merge above threw, because that exception is
            // discarded, and it uses gift_coupons_ids as far as the merge got. The result is null
            // when there is no response or no payload; otherwise the payload's errcode, errmsg and
            // res are copied into a wrapper, kept apart from the transport msg and code.
            var res = tradeService.DealPreview(bizContent, isBlock);
            msg = res?.msg;
            code = res?.code;
            if (res != null && res.list != null)
            {

                return new ResultInfoResNotList<DealPreviewReturn>() { errcode = res.list.errcode, errmsg = res.list.errmsg, res = res.list.res };
            }
            return null;
        }
        #endregion

        #region 会员交易提交
        /// <summary>
        /// 会员交易提交
        /// </summary>
        public static ResultInfoResNotList<DealCommitReturn> DealCommit(DealCommitRequest bizContent, out string msg, out string code, bool isBlock = true)
        {
            // Same flow as DealPreview but without coupon handling and without a catch, so an
            // exception from the service call reaches the caller.
            msg = code = string.Empty;
            var res = tradeService.DealCommit(bizContent, isBlock);
            msg = res?.msg;
            code = res?.code;
            if (res != null && res.list != null)
            {
                ResultInfoResNotList<DealCommitReturn> resInfo = new ResultInfoResNotList<DealCommitReturn>()
                {
                    errcode = res.list.errcode,
                    errmsg = res.list.errmsg,
                    res = res.list.res
                };

                return resInfo;
            }
            return null;
        }
        #endregion


        #region 会员交易撤销
        public static ResultInfoResNotList<dealCancelResult> DealCancel(DealCancelRequest bizContent, out string msg, out string code, bool isBlock = true)
        {
            // Only the result field of the payload is carried into a new dealCancelResult. A null
            // payload res gives a null result instead of an exception.
            var res = tradeService.DealCancel(bizContent, isBlock);
            msg = res?.msg;
            code = res?.code;
            if (res != null && res.list != null)
            {
                ResultInfoResNotList<dealCancelResult> resInfo = new ResultInfoResNotList<dealCancelResult>()
                {
                    errcode = res.list.errcode,
                    errmsg = res.list.errmsg,
                    res = new dealCancelResult() { result = res.list.res?.result }
                };
                return resInfo;
            }
            return null;
        }
        #endregion


        #region 获取支付Url
        public static string GetMobilePayUrl(PaymentType paymentType)
        {
            string ApiUrl = string.Empty;
            // The three mobile pay types receive the API address; every other payment type gets an
            // empty string.
            switch (paymentType)
            {
                //手机闪付
                case PaymentType.alipayzhifu2:
                case PaymentType.weixinzhifu3:
                case PaymentType.unionpayzhifu9:
                    ApiUrl = Api.ApiURL;
                    break;
                default:
                    ApiUrl = string.Empty;
                    break;
            }
            return ApiUrl;
        }
        #endregion
    }
}
