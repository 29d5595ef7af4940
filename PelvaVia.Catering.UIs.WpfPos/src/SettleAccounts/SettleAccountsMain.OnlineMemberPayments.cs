/*
 * Builds the payment result panels that the settle-accounts window shows when it reloads a bill
 * that was paid online or is being re-settled, and handles two payment-area clicks.
 * payMethodWrapChildrenInsertVoid splits the loaded payment rows in two. Member rows are grouped
 * by serial number into one MemberCardPayResultPanel per group. Every other row gets a
 * PayMethodResultPanel filled by setPmrpPanel. The mode argument decides whether these panels are
 * locked (online) or can be closed and edited (re-settle), and the edit handler reopens the member
 * dialog through shared window fields. WipeZeroReason asks for a small-change reason when the
 * store flag requires one, and PayMethod1_PaymentTypeClick opens or closes the payment-method
 * popup above the payment bar.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using ElectronicEquipment;
using ElectronicScale;
using Newtonsoft.Json;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using static PelvaVia.Catering.Models.Dishes;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsMain : System.Windows.Window, PelvaVia.Catering.Plugger.IPluginHost
    {
        /// <summary>
        /// 在线会员/反结账会员
        /// </summary>
        /// <param name="getMenuByTableModelTmp">支付接口返回信息</param>
        /// <param name="PayForOnline">支付列表</param>
        /// <param name="PayForOnlineOrfanjieBool">0在线，1反结账，</param>
        /// <param name="FanJiecouponsused">支付接口返回的优惠券</param>
        private void payMethodWrapChildrenInsertVoid(getMenuByTableModel getMenuByTableModelTmp, List<PaymentListItem> PayForOnline, int PayForOnlineOrfanjieBool, List<couponsusedClass> FanJiecouponsused)
        {
            // Member rows are those with pmid from 800 to 899, or 1001, 1002 or 1003. The && binds
            // tighter than ||, so the range test is one term. The identity Select only copies the
            // list again.
            var memberPayALL = PayForOnline.FindAll(i => i.pmid >= 800 && i.pmid < 900 || i.pmid == 1001 || i.pmid == 1002 || i.pmid == 1003).ToList().Select(item => item).ToList();
            // Keeps the first row of each distinct serial number, so each value of serialno
            // appears once. With serials A, B, A this gives rows for A and B, in the order they
            // first appear.
            var memberPaySerialno = memberPayALL.Where((item, index) => memberPayALL.FindIndex(x => x.serialno == item.serialno) == index).ToList();
            // Each distinct serial number gives at most one member panel.
            for (int i = 0; i < memberPaySerialno.Count; i++)
            {
                // All member rows sharing this serial number. The list holds at least the row it
                // was keyed on, so the Count check below never fails.
                var memberPay = memberPayALL.FindAll(item => item.serialno == memberPaySerialno[i].serialno).ToList();
                if (memberPay != null && memberPay.Count > 0)
                {
                    // The result model that the member panel is built from. Its pmid list only
                    // gets a pmid when that pmid's row has a positive price.
                    PaySuccessfulResultInfo pmrcModelTmp = new PaySuccessfulResultInfo();
                    pmrcModelTmp.memberPmidList = new List<int>();
                    // The preview JSON is used only when the bill has no pay lines yet and
                    // previews exist. Otherwise the model is built from the payment rows in the
                    // else branch.
                    if (getMenuByTableModelTmp.paylines == 0 && getMenuByTableModelTmp.memberpreviewList != null && getMenuByTableModelTmp.memberpreviewList.Count > 0)
                    {
                        // The preview is matched to this group by serial number.
                        var preview = getMenuByTableModelTmp.memberpreviewList.Where(item => item.serialno == memberPay[0].serialno).FirstOrDefault();
                        if (preview == null)
                        {
                            // With no preview for this serial number, the group is dropped. No
                            // panel is added, and the commit flags further down are not touched
                            // for it.
                            continue;
                        }
                        // If the JSON deserialises to null, none of the member fields below are
                        // filled, but a panel is still created further down from the nearly empty
                        // model.
                        var jsonBigInterger = JsonConvert.DeserializeObject<MemberModel>(preview.previewjson);
                        if (jsonBigInterger != null)
                        {
                            // Coupons are matched to this payment by an ordinal, case-sensitive
                            // compare of useid against the serial number.
                            pmrcModelTmp.cpqList = FanJiecouponsused.Where(item => string.Equals(item.useid, memberPay[0].serialno, StringComparison.Ordinal)).ToList();
                            pmrcModelTmp.TradeNo = memberPay[0].serialno;
                            pmrcModelTmp.BuluFlag = memberPay[0].buluflag;
                            pmrcModelTmp.fanjieflag = memberPay[0].fanjieflag;
                            pmrcModelTmp.passages = memberPay[0].passages;
                            pmrcModelTmp.PaymentType = PelvaVia.Catering.Models.PaymentType.BIZ;
                            pmrcModelTmp.MemberPriceType = getMenuByTableModelTmp.memberpricetype;
                            pmrcModelTmp.order_no = memberPay[0].order_no;
                            pmrcModelTmp.CardNumber = jsonBigInterger.CardNumber;
                            pmrcModelTmp.ChargeReturnCredit = jsonBigInterger.ChargeReturnCredit;
                            pmrcModelTmp.MemberName = jsonBigInterger.MemberName;
                            pmrcModelTmp.MemberPhone = jsonBigInterger.MemberName;
                            pmrcModelTmp.CashForBalance = jsonBigInterger.CashForBalance;
                            pmrcModelTmp.CashForCoupons = jsonBigInterger.CashForCoupons;
                            pmrcModelTmp.CashForCouponsStoredPay = jsonBigInterger.CashForCouponsStoredPay;
                            pmrcModelTmp.CashForDishesCoupons = jsonBigInterger.CashForDishesCoupons;
                            pmrcModelTmp.CashForDishesCouponsStoredPay = jsonBigInterger.CashForDishesCouponsStoredPay;
                            pmrcModelTmp.AcCashForDishesCoupons = jsonBigInterger.AcCashForDishesCoupons;
                            pmrcModelTmp.CashForDishesCouponsEnable = jsonBigInterger.CashForDishesCouponsEnable;
                            pmrcModelTmp.CashForCredit = jsonBigInterger.CashForCredit;
                            pmrcModelTmp.MemberFavorable = jsonBigInterger.MemberFavorable;
                            pmrcModelTmp.MemberGradeName = jsonBigInterger.MemberGradeName;
                            pmrcModelTmp.MemberGrade = jsonBigInterger.MemberGrade;
                            pmrcModelTmp.MemQcNo = jsonBigInterger.MemQcNo;
                            pmrcModelTmp.set_charge = jsonBigInterger.set_charge;
                            pmrcModelTmp.memberUseCouponList = jsonBigInterger.UseCouponList;
                            // Mode 0 marks the model as an online order. Any other mode value
                            // marks it as not one.
                            if (PayForOnlineOrfanjieBool == 0)
                            {
                                pmrcModelTmp.IsWeixOrder = true;
                            }
                            else
                            {
                                pmrcModelTmp.IsWeixOrder = false;
                            }

                            // In this branch the cash-per-kind amounts come from the preview JSON.
                            // The rows only add to PayMoney and the pmid list. Member pmids with
                            // no case here are ignored.
                            foreach (var item in memberPay)
                            {
                                switch (item.pmid)
                                {
                                    case 1001:
                                        {
                                            // The amount is still added when it is zero or
                                            // negative, but the pmid is listed only for positive
                                            // amounts.
                                            if (item.price > 0)
                                            {
                                                pmrcModelTmp.memberPmidList.Add(1001);
                                            }
                                            pmrcModelTmp.PayMoney += item.price;
                                        }
                                        break;
                                    case 1002:
                                        {
                                            if (item.price > 0)
                                            {
                                                pmrcModelTmp.memberPmidList.Add(1002);
                                            }
                                            pmrcModelTmp.PayMoney += item.price;
                                        }
                                        break;
                                    case 802:
                                        {
                                            if (item.price > 0)
                                            {
                                                pmrcModelTmp.memberPmidList.Add(802);
                                            }
                                            pmrcModelTmp.PayMoney += item.price;
                                        }
                                        break;
                                    case 1003:
                                        {
                                            if (item.price > 0)
                                            {
                                                pmrcModelTmp.memberPmidList.Add(1003);
                                            }
                                            pmrcModelTmp.PayMoney += item.price;
                                            // If the group holds several rows of this kind, the
                                            // last row's stored-pay and invoice values win, while
                                            // PayMoney sums them all.
                                            pmrcModelTmp.StoredPay = item.storedpay;
                                            pmrcModelTmp.StoredSalepay = item.storedsalepay;
                                            pmrcModelTmp.invoiceprice = item.invoiceprice;
                                        }
                                        break;
                                    case 27:
                                        {
                                            if (item.price > 0)
                                            {
                                                pmrcModelTmp.memberPmidList.Add(27);
                                            }
                                            pmrcModelTmp.PayMoney += item.price;
                                            pmrcModelTmp.StoredPay = item.storedpay;
                                            pmrcModelTmp.StoredSalepay = item.storedsalepay;
                                            pmrcModelTmp.invoiceprice = item.invoiceprice;
                                        }
                                        break;
                                    case 801:
                                        {
                                            if (item.price > 0)
                                            {
                                                pmrcModelTmp.memberPmidList.Add(801);
                                            }
                                            // The on-account amount is assigned, not summed, so
                                            // the last 801 row sets it.
                                            pmrcModelTmp.CashForGuaZhang = item.price;
                                            pmrcModelTmp.PayMoney += item.price;
                                            pmrcModelTmp.StoredPay = item.storedpay;
                                        }
                                        break;
                                }
                            }

                            // Only products with is_activity 2 and a positive numeric id are kept.
                            // int.Parse throws if an id is not numeric, and it is only reached
                            // when the products list is non-empty. A null DealPreviewBizContent
                            // gives an empty list here.
                            var activityProducts = (jsonBigInterger.DealPreviewBizContent == null || jsonBigInterger.DealPreviewBizContent.products == null || jsonBigInterger.DealPreviewBizContent.products.Count == 0)
                                ? new List<ProductsInfo>() : jsonBigInterger.DealPreviewBizContent.products.Where(item => item.is_activity == 2 && int.Parse(item.id) > 0).ToList();
                            // A missing deal preview is replaced with an empty request. The
                            // product list is reset next, so the preview's own products are not
                            // kept. The activity list above was read before this reset, which is
                            // why it still has them.
                            pmrcModelTmp.DealPreviewBizContent = jsonBigInterger.DealPreviewBizContent ?? new DealPreviewRequest();
                            pmrcModelTmp.DealPreviewBizContent.products = new List<ProductsInfo>();
                            // The product list is rebuilt from the table's dishes instead.
                            if (getMenuByTableModelTmp.list != null && getMenuByTableModelTmp.list.Count > 0)
                            {
                                foreach (var item in getMenuByTableModelTmp.list)
                                {
                                    // Skips a dish only when packagezfflag is positive and
                                    // ismealmark is not 2. All other dishes are used.
                                    if ((item.packagezfflag > 0 && item.ismealmark != 2) == false)
                                    {
                                        // A dish that carries coupon ids adds one product per
                                        // comma-separated id that matches an activity product. For
                                        // example, "5,9" with only 9 among the activity products
                                        // adds one product.
                                        if (!string.IsNullOrEmpty(item.couponid))
                                        {
                                            var couponidTmp = item.couponid.Split(',');
                                            for (int j = 0; j < couponidTmp.Length; j++)
                                            {
                                                // Gives the lambda its own copy of the index. The
                                                // query runs at once through FirstOrDefault.
                                                var jTmp = j;
                                                var jiFanxian = activityProducts.Where(product => product.id == couponidTmp[jTmp]).FirstOrDefault();
                                                if (jiFanxian != null)
                                                {
                                                    // Each matched coupon product is added with a count
                                                    // of "1" and keeps the price of the activity
                                                    // product.
                                                    pmrcModelTmp.DealPreviewBizContent.products.Add(new ProductsInfo
                                                    {
                                                        id = jiFanxian.id,
                                                        name = jiFanxian.name,
                                                        no = jiFanxian.no,
                                                        num = "1",//数量--1
                                                        price = jiFanxian.price,
                                                        is_activity = 2,//是否活动(1是0否),
                                                        product_use_coupon = jiFanxian.product_use_coupon,//用在菜品上的继返券
                                                        coupons_ids = jiFanxian.coupons_ids,//用的继返券               
                                                        tags = jiFanxian.tags,//备注
                                                    });
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The price is converted to integer cents, rounded.
                                            // The count is formatted with two decimals, so 2
                                            // becomes "2.00".
                                            pmrcModelTmp.DealPreviewBizContent.products.Add(new ProductsInfo
                                            {
                                                id = item.dishesid.ToString(),
                                                name = item.dishesname,
                                                no = item.dishesno,
                                                num = item.count.ToString("f2"),
                                                price = Convert.ToInt32(item.price * 100),
                                                is_activity = 2,//是否活动(1是0否),
                                                tags = item.remark.Split(new char[3] { '；', '/', ';' }),//备注
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Built straight from the first row of the group when the preview path is
                        // not taken, for example when the bill already has pay lines.
                        pmrcModelTmp.DealPreviewBizContent = new DealPreviewRequest();
                        pmrcModelTmp.DealPreviewBizContent.biz_id = memberPay[0].serialno;
                        pmrcModelTmp.TradeNo = memberPay[0].serialno;
                        pmrcModelTmp.CardNumber = memberPay[0].memberno;
                        pmrcModelTmp.MemberGradeName = memberPay[0].membergrade;
                        pmrcModelTmp.MemberGrade = memberPay[0].membertypeid.ToString();
                        pmrcModelTmp.MemberName = memberPay[0].membername;
                        pmrcModelTmp.MemberPhone = memberPay[0].memberphone;
                        pmrcModelTmp.BuluFlag = memberPay[0].buluflag;
                        pmrcModelTmp.fanjieflag = memberPay[0].fanjieflag;
                        pmrcModelTmp.passages = memberPay[0].passages;
                        pmrcModelTmp.PaymentType = PelvaVia.Catering.Models.PaymentType.BIZ;
                        pmrcModelTmp.MemberPriceType = getMenuByTableModelTmp.memberpricetype;
                        pmrcModelTmp.order_no = memberPay[0].order_no;
                        if (PayForOnlineOrfanjieBool == 0)
                        {
                            pmrcModelTmp.IsWeixOrder = true;
                        }
                        else
                        {
                            pmrcModelTmp.IsWeixOrder = false;
                            // Coupons are attached only in re-settle mode on this path. In the
                            // preview path they are attached in both modes.
                            pmrcModelTmp.cpqList = FanJiecouponsused.Where(item => string.Equals(item.useid, memberPay[0].serialno, StringComparison.Ordinal)).ToList();
                        }

                        // Here each kind's cash amount is assigned from its row, so a repeated
                        // pmid keeps the last row's amount. PayMoney still sums all of them.
                        foreach (var item in memberPay)
                        {
                            switch (item.pmid)
                            {
                                case 1001:
                                    {
                                        if (item.price > 0)
                                        {
                                            pmrcModelTmp.memberPmidList.Add(1001);
                                        }
                                        pmrcModelTmp.CashForCredit = item.price;
                                        pmrcModelTmp.PayMoney += item.price;
                                    }
                                    break;
                                case 1002:
                                    {
                                        if (item.price > 0)
                                        {
                                            pmrcModelTmp.memberPmidList.Add(1002);
                                        }
                                        pmrcModelTmp.CashForCoupons = item.price;
                                        pmrcModelTmp.PayMoney += item.price;
                                        pmrcModelTmp.CashForCouponsStoredPay = item.storedpay;
                                    }
                                    break;
                                case 802:
                                    {
                                        if (item.price > 0)
                                        {
                                            pmrcModelTmp.memberPmidList.Add(802);
                                        }
                                        pmrcModelTmp.CashForDishesCoupons = item.price;
                                        pmrcModelTmp.PayMoney += item.price;
                                        pmrcModelTmp.CashForDishesCouponsStoredPay = item.storedpay;
                                    }
                                    break;
                                case 1003:
                                    {
                                        if (item.price > 0)
                                        {
                                            pmrcModelTmp.memberPmidList.Add(1003);
                                        }
                                        pmrcModelTmp.CashForBalance = item.price;
                                        pmrcModelTmp.PayMoney += item.price;
                                        pmrcModelTmp.StoredPay = item.storedpay;
                                        pmrcModelTmp.StoredSalepay = item.storedsalepay;
                                        pmrcModelTmp.invoiceprice = item.invoiceprice;
                                    }
                                    break;
                                case 27:
                                    {
                                        if (item.price > 0)
                                        {
                                            pmrcModelTmp.memberPmidList.Add(27);
                                        }
                                        pmrcModelTmp.CashForBalance = item.price;
                                        pmrcModelTmp.PayMoney += item.price;
                                        pmrcModelTmp.StoredPay = item.storedpay;
                                        pmrcModelTmp.StoredSalepay = item.storedsalepay;
                                        pmrcModelTmp.invoiceprice = item.invoiceprice;
                                    }
                                    break;
                                case 801:
                                    {
                                        if (item.price > 0)
                                        {
                                            pmrcModelTmp.memberPmidList.Add(801);
                                        }
                                        pmrcModelTmp.CashForGuaZhang = item.price;
                                        pmrcModelTmp.PayMoney += item.price;
                                        pmrcModelTmp.StoredPay = item.storedpay;
                                    }
                                    break;
                            }
                        }
                    }

                    // Pmid 27 marks the payment as a stored-value card.
                    if (pmrcModelTmp.memberPmidList.Contains(27))
                    {
                        pmrcModelTmp.IsStoreCard = 1;
                    }
                    var memberCardPanel = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel(pmrcModelTmp);
                    // In online mode the panel can't be closed. In re-settle mode its close and
                    // edit buttons are wired to the handlers in this window.
                    if (PayForOnlineOrfanjieBool == 0)
                    {
                        memberCardPanel.imgCloseButton.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        memberCardPanel.CloseButtonClick += PmrpCRM_CloseButtonClick;
                        memberCardPanel.EditButtonClick += PmrpCRM_EditButtonClick;
                    }
                    MemberCardPayResultPanelSetRemarkAndTime("", memberCardPanel);
                    memberCardPanel.paymenttime = memberPay[0].paymenttime;
                    // Inserting at Count minus 3 keeps the last three children of the wrap panel
                    // at its end, so each new panel goes just before them.
                    payMethodWrap.Children.Insert(payMethodWrap.Children.Count - 3, memberCardPanel);
                    // Pay lines on the bill mean the member deal counts as committed with a valid
                    // result of 0. Otherwise it is uncommitted with -1. Each group writes the same
                    // values, because paylines does not change in the loop.
                    if (getMenuByTableModelTmp.paylines > 0)
                    {
                        IsMemberPayDealCommitSuccess = true;
                        MemberPayValidResult = 0;
                    }
                    else
                    {
                        IsMemberPayDealCommitSuccess = false;
                        MemberPayValidResult = -1;
                    }
                }
            }

            // The exact complement of the member filter above, so each row goes to one of the two
            // loops.
            var otherPayList = PayForOnline.FindAll(item => !(item.pmid >= 800 && item.pmid < 900 || item.pmid == 1001 || item.pmid == 1002 || item.pmid == 1003)).ToList().Select(item => item).ToList();
            foreach (var item in otherPayList)
            {
                PayMethodResultPanel pmrp = new PayMethodResultPanel();
                // These panels come from already saved payments, so they are marked as not needing
                // a local save.
                pmrp.IsNeedSaveLocal = false;
                try
                {
                    // The payment settings are first looked up in the cached settle-accounts list
                    // by pmid.
                    var paymentModelTmp = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(itemPay => itemPay.pmid == item.pmid).FirstOrDefault();
                    if (paymentModelTmp == null)
                    {
                        paymentModelTmp = new payment();
                        // On a cache miss the setting is fetched by pmid. The call counts as
                        // successful only when code is "0" and the list is non-empty, and then the
                        // first entry is cloned.
                        var paymentApi = new BasicDataService().GetPaymentByPmid(item.pmid, true);
                        if (paymentApi != null && paymentApi.code == "0" && paymentApi.list != null && paymentApi.list.Count > 0)
                        {
                            paymentModelTmp = (payment)paymentApi.list[0].Clone();
                        }
                        else
                        {
                            // Fallback when the lookup fails: a bare payment is built from the
                            // row's own id, name and type, and the miss is logged.
                            paymentModelTmp.pmid = item.pmid;
                            paymentModelTmp.pmname = item.pmname;
                            paymentModelTmp.pmtype = item.pmtype;
                            WriteLog(item.pmid + "-GetPaymentByPmid方法没有取到付款方式");
                        }
                    }
                    else
                    {
                        // The cached entry is cloned before passages, fanjieflag and money are set
                        // below.
                        paymentModelTmp = (payment)paymentModelTmp.Clone();
                    }
                    paymentModelTmp.passages = item.passages;
                    paymentModelTmp.fanjieflag = item.fanjieflag;
                    // For the free-of-charge payment type, the row is forced to the bill's total
                    // consumption. This changes the row object in the caller's list as well. A row
                    // of 30 on a bill of 120 becomes 120, with originalamount 120 and stored pay
                    // recalculated.
                    if (paymentModelTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MIANDAN_TYPE_ID)
                    {
                        if (getMenuByTableModelTmp.totalconsume != item.price)
                        {
                            item.originalamount = getMenuByTableModelTmp.totalconsume;
                            item.price = getMenuByTableModelTmp.totalconsume;
                            item.storedpay = GetStoredPayTmp(paymentModelTmp, item.price, 0);
                        }
                    }
                    paymentModelTmp.money = item.price;
                    // The panel is filled only after the amount above has been adjusted, so it
                    // shows the final price.
                    setPmrpPanel(item, pmrp, paymentModelTmp);
                    // Pmid 25 keeps its amount box unfocusable and without a border in both modes.
                    // It also hides the close button when the bill already has pay lines.
                    if (pmrp.PayMethodModel.pmid == 25)
                    {
                        if (getMenuByTableModelTmp.paylines > 0)
                        {
                            pmrp.imgCloseButton.Visibility = Visibility.Hidden;
                        }
                        pmrp.txtCASH.BorderBrush = null;
                        pmrp.txtCASH.Focusable = false;
                    }

                    // Online mode locks every panel: no close button and a read-only amount.
                    // Re-settle mode passes the payment and panel to PmrpCloseClickVoid.
                    if (PayForOnlineOrfanjieBool == 0)
                    {
                        pmrp.imgCloseButton.Visibility = Visibility.Hidden;
                        pmrp.txtCASH.IsReadOnly = true;
                        pmrp.txtCASH.Focusable = false;
                    }
                    else if (PayForOnlineOrfanjieBool == 1)
                    {
                        PmrpCloseClickVoid(paymentModelTmp, pmrp);
                    }
                    pmrp.paymenttime = item.paymenttime;
                }
                catch (Exception ex)
                {
                    // Any error while building the panel is shown in a topmost dialog and logged
                    // with its stack trace.
                    new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), ex.Message, MsgBoxButton.OK, MsgBoxImage.Information) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    WriteLog("payMethodWrapChildrenInsertVoid出错" + ex.Message + ex.StackTrace + ex.InnerException);
                }
                // This runs after the try block, so the panel is inserted even when filling it
                // failed, in the same slot rule as the member panels.
                payMethodWrap.Children.Insert(payMethodWrap.Children.Count - 3, pmrp);
            }
        }

        /// <summary>
        /// Edit handler for a member panel: it closes the payment and then reopens the member
        /// dialog for the same card.
        /// </summary>
        private void PmrpCRM_EditButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The sender is expected to be a Border inside a Grid inside the member panel. Any
                // other tree gives null here, and the exception that follows is caught and logged.
                var sd = ((Border)sender).Parent as Grid;
                var paresult = sd.Parent as MemberCardPayResultPanel;

                //会员付款信息
                isStoreCard = paresult.PaySuccessfulResultInfo.IsStoreCard;
                // The card number and store-card flag are read before the close handler runs, so
                // the edit has them.
                string tmpCardNumber = paresult.PaySuccessfulResultInfo.CardNumber;
                //退出付款信息
                PmrpCRM_CloseButtonClick(paresult.imgCloseButton, null);
                //付完款后马上修改的话
                PreBillCardNumber = tmpCardNumber;
                // PreBillCardNumber and isEditMemberInfo are shared window fields that hold only
                // for the duration of this member-dialog call.
                isEditMemberInfo = true;
                CheckOpenMemberButtonClickVoid(PreBillCardNumber);

                // Both fields are reset right after the call, so later opens of the member dialog
                // don't act as edits.
                PreBillCardNumber = null;
                isEditMemberInfo = false;
            }
            catch (Exception ex)
            {
                WriteLog("会员修改事件错误：" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Copies one payment row and its payment settings onto a result panel. Row values win, and
        /// the settings give the payment object and the name fallback.
        /// </summary>
        private static void setPmrpPanel(PaymentListItem item, PayMethodResultPanel pmrp, payment payModel)
        {
            pmrp.PayMethodModel = payModel;
            // An empty row name falls back to the payment's configured name. The label below uses
            // the same rule.
            pmrp.PayMethodResultText = string.IsNullOrEmpty(item.pmname) ? payModel.pmname : item.pmname;
            pmrp.BuluFlag = item.buluflag;
            pmrp.paymenttime = item.paymenttime;
            pmrp.payremark = item.payremark;
            pmrp.GzCompany = item.gzcompany;
            pmrp.GzCustomId = item.creditid;
            pmrp.GzCustom = item.gzcustom;
            pmrp.GzPhone = item.gzphone;
            pmrp.CouponAmount = item.couponAmount;
            pmrp.CouponId = item.couponId;
            pmrp.CouponName = item.couponName;
            pmrp.CheckTime = item.checktime;
            pmrp.MobilePayTradeNo = item.serialno;
            pmrp.StoredPay = item.storedpay;
            pmrp.lbPayMethodName.Content = (string.IsNullOrEmpty(item.pmname) ? payModel.pmname : item.pmname);
            pmrp.PayAmount = item.price;
            pmrp.originalamount = item.originalamount;
            // The amount box shows two decimals, for example 12.5 as "12.50".
            pmrp.txtCASH.Text = item.price.ToString("0.00");
            pmrp.dporderid = item.dporderid;
            pmrp.paysubchannel = item.paysubchannel;
            pmrp.order_no = item.order_no;
            // A null serial id is stored as an empty string.
            pmrp.Serialid = string.IsNullOrEmpty(item.serialid) ? "" : item.serialid;
            pmrp.platformDiscount = item.platformDiscount;
            // A voucher-type payment counts as one voucher.
            if (payModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.DAIJINQUAN_TYPE_ID)
            {
                pmrp.voucherCount = 1;
            }
            // Any exception from these two assignments is swallowed, so the rest of the panel
            // stays filled.
            try//try兼容老版本服务没有最新型的问题
            {
                pmrp.passages = payModel.passages;
                pmrp.deposit_amount = item.deposit_amount;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Returns whether settlement may go on after the small-change (wipe-zero) step.
        /// </summary>
        private bool WipeZeroReason()
        {
            // Only when the small-change flag is 1 is a reason asked for. The window's success
            // callback stores the reason in smallchangereason.
            if (Public.smallchangeflag == 1)
            {
                var mianDanWindow = new MianDanWindow(true, false, 1);
                mianDanWindow.OnSuccessed += s =>
                {
                    smallchangereason = s;
                };
                mianDanWindow.OnCanceled += () =>
                {

                };
                mianDanWindow.ShowInTaskbar = false;
                mianDanWindow.Owner = this;
                // Shown modally and owned by this window. The dialog's result is returned as is.
                return mianDanWindow.ShowDialog().Value;
            }
            // With the flag off, no reason is needed and the step passes.
            return true;
        }

        /// <summary>
        /// Toggles the payment-method popup for the clicked payment type, sized and placed just
        /// above the payment bar.
        /// </summary>
        private void PayMethod1_PaymentTypeClick(object sender, EventArgs e)
        {
            try
            {
                var item = (sender as RadioButton).Tag as PaymentModel;
                // Clicking the same type and parent type again while the popup is open closes it.
                if (paymentWrapCanvas.Visibility == Visibility.Visible && clickPaymentTypeId == item.PaymentTypeId && clickPaymentParentTypeId == item.PaymentParentTypeId)
                {
                    paymentWrapCanvas.Visibility = Visibility.Collapsed;
                }
                else
                {
                    //记录打开的付款类型
                    clickPaymentTypeId = item.PaymentTypeId;
                    clickPaymentParentTypeId = item.PaymentParentTypeId;

                    // The popup is hidden while its content is rebuilt, and shown again after
                    // init.
                    paymentWrapCanvas.Visibility = Visibility.Collapsed;
                    paymentControl = new PaymentControl(item.PaymentList);
                    // A new control is built on each open, so its click event is wired each time
                    // to the cell-click handler.
                    paymentControl.PaymentClick += PayMethod1_CellClick;
                    paymentWrapCanvasBorder.Child = paymentControl;
                    // The bar's top-left corner in window coordinates, used to place the popup.
                    var payMethodPoint = payMethod1.TranslatePoint(new Point(0, 0), this);
                    var windowHeight = this.ActualHeight;
                    paymentWrapCanvasBorder.Width = payMethod1.ActualWidth;
                    // The height is one and a half times the bar's height minus 1.1, capped at the
                    // window height minus 170. A bar 200 high gives 298.9. In a 400-high window
                    // the cap of 230 applies.
                    var wrapHeight = payMethod1.ActualHeight / 2 * 3 - 1.1;
                    if (wrapHeight > windowHeight - 170)
                    {
                        paymentWrapCanvasBorder.Height = windowHeight - 170;
                    }
                    else
                    {
                        paymentWrapCanvasBorder.Height = wrapHeight;
                    }
                    Canvas.SetLeft(paymentWrapCanvasBorder, payMethodPoint.X);
                    // The top is set to the bar's top minus the popup height, so the popup sits
                    // right above the bar.
                    Canvas.SetTop(paymentWrapCanvasBorder, payMethodPoint.Y - paymentWrapCanvasBorder.Height);
                    PaymentControlInit();
                    paymentWrapCanvas.Visibility = Visibility.Visible;
                    isPayFocused = false;
                    focusedPayBorder.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("PayMethod1_PaymentTypeClick出错: ", ex.Message + ex.StackTrace);
            }
        }
    }
}
