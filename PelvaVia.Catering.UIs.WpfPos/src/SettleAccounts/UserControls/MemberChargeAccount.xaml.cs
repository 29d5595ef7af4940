/*
 * Lets an operator settle a bill against a member's company credit account and, on confirmation,
 * records that payment through a remote deal workflow. The constructor fills fields and labels
 * from the card, bill and limit, then getMenuByTableModelVoid calls LoadMemberInfo to fix the due
 * amount, build the product and employee lists and raise the discount event. It also swaps the
 * confirm button to a close or give-up action when other payment methods are present or the due
 * amount exceeds the limit. A confirmed press runs the payment-method conflict check, then
 * DealPreview, DealCommit and CheckOut in that order. These calls share biz_id, which DealPreview
 * creates, and dealPreviewResult, which CheckOut reads; a CheckOut failure runs DealCancel on the
 * same biz_id.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using intelligenceTypeLibrary;
using MessageBox = System.Windows.MessageBox;
using LanguageChoice = PelvaVia.Catering.UIs.PublicForms.LanguageChoice;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// Interaction logic for MemberChargeAccount.xaml
    /// </summary>
    public partial class MemberChargeAccount : UserControl
    {
        /// <summary>
        /// In this class it is raised only from btn_cancel_Click, with a cancelled result whose
        /// gzBillId is "-1".
        /// </summary>
        EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        /// <summary>
        /// Raised by LoadMemberInfo with a null sender and a one-element list holding the bill that
        /// was used, whether repriced or original.
        /// </summary>
        EventHandler<DiscountChangedEventArgs> OnDiscountChanged;
        /// <summary>
        /// DealPreview takes the first 12 characters for biz_id, so a shorter number makes
        /// Substring throw, which DealPreview's catch turns into a false result with empty msg and
        /// code.
        /// </summary>
        string billno = "";
        UserAccountInfo uc = new UserAccountInfo();
        string shop_ids = "";
        string TableNo = "";
        /// <summary>
        /// Due amount in currency units as set by LoadMemberInfo; DealPreview and CheckOut send it,
        /// DealPreview after converting to cents.
        /// </summary>
        double amount;
        List<ProductsInfo> products = new List<ProductsInfo>();
        List<Employee> employees = new List<Employee>();
        double expandSale; //餐厅促销金额
        double changeAmount; //抵现金额
        /// <summary>
        /// Taken from Source.Params; LoadMemberInfo may replace its BillInfo with a repriced bill,
        /// and the conflict check edits BillInfo's discount fields in place.
        /// </summary>
        MemberCardPaySourceParms mcsp;
        PayWindowSource Source;
        CouponExpandInfo couponExpand;
        /// <summary>
        /// Caller's amount, shown in lbl_consume; CheckOut parses that label back to get the
        /// payment price.
        /// </summary>
        double money;
        /// <summary>
        /// Generated anew by each DealPreview call and reused by DealCommit, DealCancel and
        /// CheckOut to name the same remote deal.
        /// </summary>
        string biz_id = "";
        Api.ResultInfoResNotList<DealPreviewReturn> dealPreviewResult;

        public MemberChargeAccount()
        {
            InitializeComponent();
        }
        public MemberChargeAccount(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful, UserAccountInfo uc,double money, string shop_id, EventHandler<DiscountChangedEventArgs> onDiscountChanged)
        {
            this.money = money;
            InitializeComponent();
            this.uc = uc;
            shop_ids = shop_id;
            Source = source;
            OnDiscountChanged = onDiscountChanged;
            // Source.Params must be a MemberCardPaySourceParms; otherwise the as cast yields null
            // and the next line throws.
            mcsp = Source.Params as MemberCardPaySourceParms;
            TableNo = mcsp.TableNo;
            billno = mcsp.BillInfo.billno;
            expandSale = mcsp.BillInfo.expandsale;
            changeAmount = mcsp.BillInfo.changeamount;
            OnPaySuccessful = onPaySuccessful;
            // Card types "wx", "dp" and "kb" show cno, all others acno; this label text later
            // becomes the card number in DealPreview and the member number in CheckOut.
            if (uc.type.Equals("wx") || uc.type.Equals("dp") || uc.type.Equals("kb")) {
                lbl_cardNo.Content = uc.cno;
            } else {
                lbl_cardNo.Content = uc.acno;
            }
            lbl_name.Content = uc.name;
            // The limit is held in cents and converted to two-decimal currency with halves rounded
            // away from zero, e.g. 150050 becomes 1500.50.
            double limit = Math.Round(uc.group_company.limit / 100.00, 2, MidpointRounding.AwayFromZero);
            lbl_dept.Content = uc.group_company.name;
            lbl_acredit.Content = limit.ToString("0.00");
            // When a deposit is collected it is subtracted for display, e.g. money 300 and deposit
            // 100 show "200.00".
            lbl_consume.Content = Source.IsCollectDeposit == 1 ? (money - source.depositMoney).ToString("0.00") : money.ToString("0.00");
            getMenuByTableModelVoid(limit);
        }

        /// <summary>
        /// Recomputes amount and changeAmount, then checks them against the open SettleAccountsMain
        /// window; with no such window no warning is shown. The payment-method check comes first,
        /// so it wins over the limit check. Either warning replaces the button text, which makes
        /// btn_ok_Click route to cancel. A due amount equal to the limit passes, e.g. 500.00
        /// against 500.00, while 600.00 against 500.00 shows the give-up warning.
        /// </summary>
        private void getMenuByTableModelVoid(double limit)
        {
            double dMoney = 0;
            double dChangeAmount = 0;
            LoadMemberInfo(out dMoney,out dChangeAmount);
            amount = dMoney;
            changeAmount = dChangeAmount;
            foreach (Window win in Application.Current.Windows) {
                if (win is SettleAccountsMain) {
                    // Five or more children in payMethodWrap are read as other payment methods
                    // already being applied to the bill.
                    if ((win.FindName("payMethodWrap") as StackPanel).Children.Count >= 5) {
                        sp_isLimit.Visibility = Visibility.Visible;
                        txtb_infomation.Text = Application.Current.TryFindResource("str_Youhaveusedotherpaymentmethodspleaseclosetheinterfaceandreturntothecheckoutinterfacecancelallpaymentmethodsandthenperformcreditaccountoperation").ToString();
                        btn_ok.Content = Application.Current.TryFindResource("str_Shutdown").ToString();
                    } else if (dMoney > limit) {
                        sp_isLimit.Visibility = Visibility.Visible;
                        txtb_infomation.Text = Application.Current.TryFindResource("str_Insufficientamountavailablepleaseuseotherpaymentmethods").ToString();
                        btn_ok.Content = Application.Current.TryFindResource("str_Giveup").ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Picks the bill to settle and prepares the data the deal calls need. A type-2 member
        /// coupon whose template matches the bill's expandtempletid keeps the bill as given and
        /// builds couponExpand from products_ext. Without such a coupon the table is repriced on
        /// the server for this member. Either way the discount event is raised, dMoney is set to
        /// the bill total, and the product list is rebuilt.
        /// </summary>
        private void LoadMemberInfo(out double dMoney,out double dChangeAmount)
        {
            int expandscope = 0;
            dMoney = 0;
            dChangeAmount = 0;
            getMenuByTableModel result = new getMenuByTableModel();
            var coupon = uc.coupons.Find(o => o.type == 2 && o.template_id == mcsp.BillInfo.expandtempletid);
            if (coupon != null) {
                // products_ext format: when the first item parses to 1, the second is a rate in
                // 0..1 and the rest are dishes with scope 1, e.g. "1,0.8,101,102" gives rate 0.8,
                // dishes 101 and 102. Otherwise the first item itself is the rate and the rest are
                // dishes with scope 0, e.g. "0.9,101" gives rate 0.9 and dish 101.
                string[] products_ext = coupon.products_ext.Split(',');
                List<string> ExpandDishes = products_ext.ToList();
                double ExpandDiscount = 0;
                // An unparsable first item leaves the rate at 0 and takes the scope-0 branch.
                double.TryParse(products_ext[0], out ExpandDiscount);
                if (ExpandDiscount == 1) {
                    if (products_ext.Length < 2 || !double.TryParse(products_ext[1], out ExpandDiscount)) {
                        // An unreadable or out-of-range rate returns before couponExpand is set,
                        // leaving the due amount at the bill total and sending no discount event.
                        dMoney = mcsp.BillInfo.totalconsume;
                        return;
                    }
                    if (ExpandDiscount < 0 || ExpandDiscount > 1) {
                        dMoney = mcsp.BillInfo.totalconsume;
                        return;
                    }
                    // Safe because the check above guarantees at least two items; this drops the
                    // flag and the rate, leaving only dish entries.
                    ExpandDishes.RemoveRange(0, 2);
                    expandscope = 1;
                } else {
                    ExpandDishes.RemoveAt(0);
                    expandscope = 0;
                }
                couponExpand = new CouponExpandInfo();
                couponExpand.TemplateId = coupon.template_id;
                couponExpand.EnableAmount = coupon.enable_amount;
                couponExpand.CouponIds = coupon.coupon_ids.ToList();
                couponExpand.Title = coupon.title;
                couponExpand.ExpandDiscount = ExpandDiscount;
                couponExpand.ExpandDishes = ExpandDishes;
                couponExpand.expandscope = expandscope;
                // The coupon path uses the bill without asking the server to reprice it.
                result = mcsp.BillInfo;
            } else {
                string token;
                string code;
                
                // Requests the table's menu repriced with this member's grade and number and the
                // bill's current discount.
                AlreadyOrderRequestClass request1 = new AlreadyOrderRequestClass();
                request1.tableno = TableNo;
                request1.epno = Public.LoginNo;
                request1.type = 1;
                request1.dsid = mcsp.BillInfo.discountid;
                request1.dstype = mcsp.BillInfo.dstype;
                // A discount id of 0 is sent as -1 with type 0; CheckOut applies the same mapping.
                if (mcsp.BillInfo.discountid == 0) {
                    request1.dsid = -1;
                    request1.dstype = 0;
                }
                request1.memberpricetype = mcsp.BillInfo.memberpricetype;
                request1.expandid = null;
                request1.membergrade = uc.grade;
                request1.memberno = Api.getMemberno(uc);
                // The first returned bill replaces mcsp.BillInfo, so the conflict check and
                // CheckOut see the repriced figures; a null or empty reply keeps the old bill.
                List<getMenuByTableModel> repricedBills = Api.GetMenuByTable(request1, out token, out code, true);
                if (repricedBills != null && repricedBills.Count > 0) {
                    result = repricedBills[0];
                    mcsp.BillInfo = result;
                } else {
                    result = mcsp.BillInfo;
                }
            }
            
            if (OnDiscountChanged != null) {
                List<getMenuByTableModel> getMenuByTable = new List<getMenuByTableModel>();
                getMenuByTable.Add(result);
                // The last argument is true when the bill carries no pre-bill card number; the
                // activity list is always empty here.
                OnDiscountChanged.Invoke(null, new DiscountChangedEventArgs(getMenuByTable, new List<ActivityInfo>(), string.IsNullOrEmpty(mcsp.PreBillCardNumber)));
            }
            dMoney = result.totalconsume;
            // changeAmount ends up from mcsp.ChangeAmount, replacing the bill's changeamount
            // copied in the constructor.
            dChangeAmount = mcsp.ChangeAmount;
            // The label still shows the caller's money, not result.totalconsume, so the amount
            // shown and later paid in CheckOut comes from the caller.
            lbl_consume.Content = Source.IsCollectDeposit == 1 ? (money - Source.depositMoney).ToString("0.00") : money.ToString("0.00");
            // Each call appends the bill's serving employee as role 1; this list is not cleared
            // between calls, unlike products below.
            employees.Add(new Employee() {emp_avatar=result.useepphoto,emp_code = result.useepno,emp_name=result.useepname,emp_role = 1 });
            products = new List<ProductsInfo>();
            foreach (getMenuByTableMenuListItem menuItem in result.list) {
                // Only items with packagezfflag at or below 0, or with ismealmark 2, are sent as
                // products.
                if (menuItem.packagezfflag <= 0 || menuItem.ismealmark == 2) {
                    ProductsInfo product = new ProductsInfo();
                    product.id = menuItem.dishesid.ToString();
                    product.name = menuItem.dishesname;
                    product.no = menuItem.dishesno;
                    product.num = menuItem.count.ToString();
                    // Prices go to cents; Convert.ToInt32 rounds to nearest, so 19.99 * 100 =
                    // 1998.999... becomes 1999 rather than 1998.
                    product.price = Convert.ToInt32(menuItem.pricea * 100);
                    product.is_activity = 2;
                    products.Add(product);
                }
            }
        }
        bool MemberCardPayCheckMutualpmidWindowOpenVoid(int pmidTmp, out bool updateBool)
        {
            updateBool = false;

            // Returns false when the operator declines the conflict dialog or repricing fails; true
            // otherwise, with updateBool set when the bill was repriced.
            List<payment> meths = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == pmidTmp).ToList();
            // An id not found among the settlement payment methods skips every check and returns
            // true.
            if (meths.Count > 0) {
                double zfamount;
                string zfdishid, programid, programname;

                string zfdishids = Api.CheckDishesMutual(meths[0], mcsp.BillInfo.benefitList, out zfamount,out zfdishid, out programid, out programname);
                bool purchaserestriction = Api.CheckMutualpmid(meths[0], mcsp.BillInfo.mutualpmid);
                // On the fast-food table dish conflicts are ignored, leaving only the purchase
                // restriction check.
                if (mcsp.TableNo == FastFoodClass.KCtableNo) {
                    zfdishids = null;
                    zfamount = 0;
                    zfdishid = "";
                }
                if (!string.IsNullOrEmpty(zfdishids) | purchaserestriction) {
                    double discountamount = 0;
                    if (!string.IsNullOrEmpty(zfdishids)) {
                        discountamount = zfamount;
                    }
                    if (purchaserestriction) {
                        // The dialog shows the summed discount at stake, e.g. 12.00 from
                        // conflicting dishes plus an 8.00 bill discount shows 20.00.
                        discountamount += mcsp.BillInfo.discountamount;
                    }
                    // The dialog owner is found by walking Parent twice, so the control must sit
                    // in a Grid directly inside a Window.
                    if (new MemberCardPayCheckMutualpmidWindow(purchaserestriction ? mcsp.BillInfo.discountname : "", meths[0].pmname, discountamount, mcsp.BillInfo.totalconsume.ToString("f2"), 0, zfdishids) { Owner = (Parent as Grid).Parent as Window, ShowInTaskbar = false }.ShowDialog() == true) {
                        var oldDiscountid = mcsp.BillInfo.discountid;
                        var oldDstype = mcsp.BillInfo.dstype;
                        var oldDiscountreason = mcsp.BillInfo.discountreason;
                        var oldProgramid = mcsp.BillInfo.programid;
                        if (purchaserestriction) {
                            mcsp.BillInfo.discountid = -1;
                            mcsp.BillInfo.dstype = 0;
                            mcsp.BillInfo.discountreason = "";
                        }
                        mcsp.BillInfo.programid = zfdishid;
                        // If repricing fails the bill fields are restored and the check refuses.
                        if (Api.billPreVoid(mcsp.BillInfo)) {
                            // Reloads the due amount, product list and limit warnings from the
                            // repriced bill before the caller returns.
                            Dispatcher.Invoke(new Action(() => {
                                getMenuByTableModelVoid(Math.Round(uc.group_company.limit / 100.00, 2, MidpointRounding.AwayFromZero));
                            }));
                            if (purchaserestriction) {
                                mcsp.BillInfo.mutualpmid = "";
                            }
                            updateBool = true;
                        } else {
                            mcsp.BillInfo.discountid = oldDiscountid;
                            mcsp.BillInfo.dstype = oldDstype;
                            mcsp.BillInfo.discountreason = oldDiscountreason;
                            mcsp.BillInfo.programid = oldProgramid;
                            return false;
                        }
                    } else {
                        return false;
                    }
                }
            }
            return true;
        }
        private void btn_ok_Click(object sender,RoutedEventArgs e)
        {
            if (e != null) {
                e.Handled = true;
            }
            // Only the credit-account caption pays; the close or give-up captions set by the
            // warnings fall through to cancel.
            if ((sender as Button).Content.ToString().Equals(Application.Current.TryFindResource("str_Creditaccount").ToString())) {
                bool updateBool;
                // A refused or failed conflict check closes the whole pay window with a cancelled
                // result.
                if (!MemberCardPayCheckMutualpmidWindowOpenVoid(PublicClass.Pmid801, out updateBool)) {
                    btn_cancel_Click(null, null);
                    return;
                }
                // After repricing, the operator must review the new total and press again; nothing
                // is paid on this press.
                if (updateBool) {
                    return;
                }
                int languageID = 0;
                // Print type 2 asks for a receipt language; closing that dialog aborts before any
                // remote call, otherwise languageID stays 0.
                if (Public.checkprinttype == 2) {
                    LanguageChoice lc = new LanguageChoice(Public.checkprintlanguage) { Topmost = true, Background = { Opacity = 0.7 }, ShowInTaskbar = false };
                    lc.OnSuccessed += (languageid) => {
                        languageID = languageid;
                    };
                    if (lc.ShowDialog() != true) {
                        return;
                    }
                }
                // Both buttons stay disabled while the remote calls run and are re-enabled
                // afterwards whether they succeed or fail.
                btn_cancel.IsEnabled = false;
                btn_ok.IsEnabled = false;
                string msg = "";
                string code = "";
                // Preview must run first because it creates biz_id and dealPreviewResult; a
                // preview or commit failure only shows the message, while a checkout failure after
                // commit revokes the deal.
                if (DealPreview(out msg, out code)) {
                    if (DealCommit(out msg, out code)) {
                        if (CheckOut(languageID, out msg, out code)) {
                            BillTableUsing();
                            //success
                            (((this.Parent as Grid).Parent as Window)).Close();
                            // On success the first SettleAccountsMain found is closed along with
                            // every DishesWindow and PreviewBillWindow, leaving MainWindow open.
                            foreach (Window win in Application.Current.Windows) {
                                if (win is SettleAccountsMain) {
                                    win.Close();
                                    foreach (Window win1 in Application.Current.Windows) {
                                        if (!(win1 is MainWindow)) {
                                            if (win1 is DishesWindow || win1 is PreviewBillWindow) {
                                                win1.Close();
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        } else {
                            Toast.makeText(this, Application.Current.TryFindResource("str_Checkoutfailedcancelingcreditaccount").ToString()).show();
                            if (DealCancel(out msg, out code)) {
                                Toast.makeText(this, Application.Current.TryFindResource("str_Creditaccounthasbeenrevoked").ToString()).show();
                            } else {
                                Toast.makeText(this, msg).show();
                            }
                        }
                    } else {
                        Toast.makeText(this, msg).show();
                    }
                } else {
                    Toast.makeText(this, msg).show();
                }
                btn_cancel.IsEnabled = true;
                btn_ok.IsEnabled = true;
            } else {
                btn_cancel_Click(null,null);
            }
        }
        private void btn_cancel_Click(object sender,RoutedEventArgs e)
        {
            if (e != null) {
                e.Handled = true;
            }
            // Closes every open PayWindow and raises the cancel result once per window closed.
            foreach (Window win in Application.Current.Windows) {
                if (win is PayWindow) {
                    win.Close();
                    if (OnPaySuccessful!=null) {
                        OnPaySuccessful(Source,new PaySuccessfulEventArgs(new PaySuccessfulResultInfo() { gzBillId = "-1",IsCancel = true }));
                    }
                }
            }
        }
        public bool DealPreview(out string msg,out string code)
        {
            try {
                DealPreviewRequest d = new DealPreviewRequest();
                // Amounts go in cents with the deposit removed from the payment part only, e.g.
                // amount 250.00 and deposit 50.00 give payment 20000 and consume 25000.
                d.payment_amount = Convert.ToInt32((Source.IsCollectDeposit == 1 ? amount - Source.depositMoney : amount) * 100);
                d.consume_amount = Convert.ToInt32(amount * 100);
                d.shop_id = shop_ids;
                d.employees = employees;
                d.cno = lbl_cardNo.Content.ToString();
                // biz_id is 12 bill-number characters, a 10-digit time of day and a random
                // 1000-9999 suffix, 26 characters in all, regenerated on every preview.
                biz_id = string.Format("{0}{1}{2}",billno.Substring(0,12),DateTime.Now.ToString("HHmmssffff"),new Random().Next(1000,9999));
                d.biz_id = biz_id;
                d.products = products;
                d.payment_mode = 12;
                d.cashier_id = "-1";
                // Only the first coupon id of the matched coupon is sent, with deno 0.
                if (couponExpand!=null) {
                    d.diy_gift_coupon_pay = new List<DiyGifts>();
                    d.diy_gift_coupon_pay.Add(new DiyGifts() {deno=0,user_coupon_id = couponExpand.CouponIds[0]});
                }
                // Success depends only on code "0"; an exception returns false with empty msg and
                // code.
                dealPreviewResult = Api.DealPreview(d,out msg, out code, true);
                if (code.Equals("0")) {
                    return true;
                }
                return false;
            } catch (Exception) {
                msg = "";
                code = "";
                return false;
            }
        }
        public bool DealCommit(out string msg, out string code)
        {
            try {
                // Confirms the deal previewed under biz_id with an empty verification code; only
                // the returned code is checked.
                DealCommitRequest d = new DealCommitRequest();
                d.biz_id = biz_id;
                d.verify_code = "";
                Api.DealCommit(d, out msg, out code, true);
                if (code.Equals("0")) {
                    return true;
                }
                return false;
            } catch (Exception) {
                msg = "";
                code = "";
                return false;
            }
        }
        public bool DealCancel(out string msg, out string code)
        {
            try {
                // Revokes the deal under the current biz_id; btn_ok_Click calls this only after
                // CheckOut fails.
                DealCancelRequest d = new DealCancelRequest();
                d.biz_id = biz_id;
                Api.DealCancel(d,out msg,out code, true);
                if (code=="0") {
                    return true;
                }
                return false;
            } catch (Exception) {
                msg = "";
                code = "";
                return false;
            }
        }
        /// <summary>
        /// 签单
        /// </summary>
        /// <returns></returns>
        private bool CheckOut(int languageid,out string msg,out string code)
        {
            try {
                // Builds the local checkout for this table with one credit payment line under
                // Pmid801, the coupon expansion if any, and the bill's discount list.
                CheckOutRequest request = new CheckOutRequest();
                request.printlanguageid = languageid;
                if (couponExpand!=null) {
                    request.expanddiscount = couponExpand.ExpandDiscount;
                    request.expanddishs = couponExpand.ExpandDishes;
                    request.expandtempletid = couponExpand.TemplateId;
                    request.expandid = couponExpand.CouponIds[0];
                    request.expandscope = couponExpand.expandscope;
                }
                if (mcsp.BillInfo.discountid == 0) {
                    request.dsid = -1;
                    request.dstype = 0;
                } else {
                    request.dsid = mcsp.BillInfo.discountid;
                    request.dstype = mcsp.BillInfo.dstype;
                }

                request.invoiceflag = mcsp.InvoiceFlag;
                request.changeprice = mcsp.BillInfo.handlechangeamount;
                // The request amount is the due amount, while the payment line's price below comes
                // from the displayed label, which can differ when a deposit is subtracted.
                request.amount = amount;
                request.computerip = Public.LocalIpV4HostIP;
                request.epno = Public.LoginNo;
                request.membername = uc.name;
                request.tableno = TableNo;
                request.memberno = lbl_cardNo.Content.ToString();
                request.memberphone = uc.phone;
                request.membergrade = uc.grade_name;
                request.membertypeid = Convert.ToInt32(uc.grade);
                request.memberlist = new List<CheckOutMemberListItem>();
                request.memberlist.Add(new CheckOutMemberListItem() { memberno = lbl_cardNo.Content.ToString(), membergrade = uc.grade_name, membername = uc.name });
                List<PaymentListItem> paymentList = new List<PaymentListItem>();
                PaymentListItem paymentListItem = new PaymentListItem();
                paymentListItem.pmid = PublicClass.Pmid801;
                paymentListItem.pmtype = 2;
                paymentListItem.memberno = lbl_cardNo.Content.ToString();
                paymentListItem.memberphone = uc.phone;
                paymentListItem.membername = uc.name;
                paymentListItem.membergrade = uc.grade_name;
                paymentListItem.membertypeid = Convert.ToInt32(uc.grade);
                paymentListItem.price = double.Parse(lbl_consume.Content.ToString());
                paymentListItem.originalamount = double.Parse(lbl_consume.Content.ToString());
                paymentListItem.serialno = biz_id;
                // Reads the preview reply, so CheckOut must follow a successful DealPreview; a
                // null reply throws and the catch returns false.
                paymentListItem.tcid = dealPreviewResult.res.tcId;
                paymentListItem.paymenttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                paymentListItem.payremark = "";
                
                var findFirst = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmid == PublicClass.Pmid801);
                if (findFirst != null) {
                    var shishouFlag = findFirst.isnoshishouflag;
                    if (shishouFlag == 1) {
                        // Computed only when the method's isnoshishouflag is 1, by rounding the
                        // percentage to a two-decimal fraction and then the product, e.g. price
                        // 200.00 at 85 gives 170.00, stored as 17000.
                        paymentListItem.storedpay = Convert.ToInt32(Math.Round(paymentListItem.price * Math.Round(findFirst.shishoupercent / 100d, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                        try {
                            // A logging failure is swallowed so it cannot fail the checkout.
                            Api.WriteLog("会员挂账", $"{findFirst.pmname}-k是否计入实收:{findFirst.isnoshishouflag},0比例或1固定值:{findFirst.shishoutype},比例:{findFirst.shishoupercent}");
                        } catch (Exception) {
                            ;
                        }
                    }
                }
                paymentList.Add(paymentListItem);
                request.paymentlist = paymentList;
                request.discountInfos = mcsp.BillInfo.discountInfos;
                if (Api.PostCheckOut(request, out msg, out code)) {
                    return true;
                }
                return false;
            } catch (Exception) {
                code = "";
                msg = "";
                return false;
            }
        }

        private void BillTableUsing()
        {
            // Releases the table (useflag 0) after a successful checkout; a failed or missing
            // reply is only logged, and the payment stays recorded.
            BillTableUsingRequestsClass request = new BillTableUsingRequestsClass();
            request.tableno = TableNo;
            request.useepno = Public.LoginNo;
            request.useflag = 0;
            request.computerip = Public.LocalIpV4HostIP;
            var model = new TableService().SetUseTable(request, true);
            if (model == null || model.code != "0") {
                Api.WriteLog(Application.Current.TryFindResource("str_Membercreditaccount").ToString(), Application.Current.TryFindResource("str_Unoccupationfailed").ToString() + model?.msg);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops references to named elements and fields on unload, so handlers that run later
            // would find them null; any exception here is swallowed.
            try {
                bordertitleb = null;
                btn_cancel = null;
                btn_ok = null;
                dealPreviewResult = null;
                lbl_acredit = null;
                lbl_cardNo = null;
                lbl_consume = null;
                lbl_dept = null;
                lbl_name = null;
                mcsp = null;
                products = null;
                Source = null;
                sp_isLimit = null;
                txtb_infomation = null;
                uc = null;
                couponExpand = null;
                employees = null;
            } catch (Exception) {
                ;
            }
        }
    }
}
