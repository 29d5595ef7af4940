/*
 * Rebuilds the fast-food settlement screen from a checkout preview and assembles the request model
 * that the next preview or checkout reads. SAM_MenuModelEqualcheckOutPreview can fetch a fresh
 * bill through PosApicheckOutPreview and store it in SAM_MenuModel. It then redraws the dish grid
 * through SAM_MenuModelgdOrderAddVoid, recreates the payment panels for lines whose fanjieflag is
 * 1, and calls SetcheckOutPreviewCls on the dispatcher. SetcheckOutPreviewCls collects the grid
 * rows, payment panels, member card, activity selection and invoice toggle, and stores the result
 * in the static dishesApiClass.StaticcheckOutPreviewCls. setModulationInterface and
 * setrpjiajiaamountVoid adjust shared state along that path, and GetMember sums dish counts
 * flagged in setRequestsClass.dihsesListKd.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.FastFood.FastFoodControl;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Common;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Models.SettleAccounts;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.Service;
    using PelvaVia.Catering.Service.BasicData;
    using PelvaVia.Catering.UIs.WpfPos.dishes;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
    using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using PelvaVia.Catering.UIs.PublicForms;

    public partial class SettleAccountsKCMain : IPluginHost
    {
        /// <summary>
        /// 结算预览并刷新界面
        /// </summary>
        /// <param name="TypeFlag"></param>
        private bool SAM_MenuModelEqualcheckOutPreview(int TypeFlag, bool lackamountBool, int operationModeTmp = 0)
        {
            // Any exception during the refresh is logged and turned into false, so callers get a
            // failed result instead of an exception. UI changes made before the failure are not
            // undone.
            try
            {
                // TypeFlag 2 survives only when both ModulationInterface and the
                // threepartydiscount switch are off. Otherwise it is downgraded to 0, which forces
                // a fresh preview from the server. Example: ModulationInterface true and TypeFlag
                // 2 gives TypeFlag 0, so PosApicheckOutPreview is called.
                if (ModulationInterface && TypeFlag == 2)
                    TypeFlag = 0;
                if (Commons.Public.threepartydiscount == 1 && TypeFlag == 2)
                    TypeFlag = 0;
                // TypeFlag 0 reloads the bill from the server. TypeFlag 1 and 2 reuse the
                // SAM_MenuModel already held.
                if (TypeFlag == 0)
                {
                    string strresult, resultcode;
                    List<getMenuByTableModel> getMenuByTableModelListTmp;
                    List<getGqlist> listTmp;
                    // operationModeTmp is passed through unchanged and the second argument is
                    // fixed at 0.
                    bool boolTmp = this.PosApicheckOutPreview(operationModeTmp, 0, out strresult, out resultcode, out getMenuByTableModelListTmp, out listTmp);
                    if (boolTmp)
                    {
                        // SAM_MenuModel is replaced only when the result code is "0" and at least
                        // one model comes back, and only the first model is used. Every other
                        // outcome returns false before any screen state is changed.
                        if (resultcode == "0" && getMenuByTableModelListTmp != null && getMenuByTableModelListTmp.Count > 0)
                        {
                            this.SAMMenuModel_Init();
                            this.SAM_MenuModel = getMenuByTableModelListTmp[0];
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                // This runs for every TypeFlag, including 2, so the third-party discount handling
                // always sees the current model even when the grid is not redrawn.
                this.ThreePartyDiscountVoid(this.SAM_MenuModel);
                // One or more paylines enables the Chongxiao control and zero disables it. It is
                // re-evaluated on every refresh.
                if (this.SAM_MenuModel.paylines >= 1)
                {
                    this.setFunctionCtlChongxiao(true);
                }
                else
                {
                    this.setFunctionCtlChongxiao(false);
                }
                // TypeFlag 2 skips the whole grid, activity and payment rebuild and only passes
                // null to InterfaceAssignment below.
                if (TypeFlag == 0 || TypeFlag == 1)
                {
                    // A null dish list skips the grid rebuild, but the fast-food number, activity,
                    // payment and remark sections below still run.
                    if (this.SAM_MenuModel.list != null)
                    {
                        // Package amounts are changed in place before the grid rows are created,
                        // so the rows added below carry the divided values.
                        this.setrpjiajiaamountVoid();

                        this.gdOrderChildrenClear();                     
                        // dishesPackageOnlyZhuCaiBool is recalculated only when the bill has at
                        // least one payline. Otherwise each line keeps whatever value the model
                        // already carries.
                        if (this.SAM_MenuModel.paylines >= 1)
                        {
                            foreach (getMenuByTableMenuListItem getMenuByTableItemTmp in this.SAM_MenuModel.list)
                            {

                                // For an ordered package header, the flag is true when some
                                // ordered line points back to it (packageitemid equal to this
                                // billdetailedid) and has packagezfflag 2.
                                if (getMenuByTableItemTmp.packageflag == 1 && getMenuByTableItemTmp.alreadyorderdishes == 1)//套餐
                                {
                                    if (this.SAM_MenuModel.list.Where(o =>
                                        o.alreadyorderdishes == 1 &&
                                        o.packageitemid == getMenuByTableItemTmp.billdetailedid &&
                                        o.packagezfflag == 2).Count() > 0)
                                    {
                                        getMenuByTableItemTmp.dishesPackageOnlyZhuCaiBool = true;
                                    }
                                    else
                                    {
                                        getMenuByTableItemTmp.dishesPackageOnlyZhuCaiBool = false;
                                    }
                                }
                                else if (getMenuByTableItemTmp.packagezfflag != 0 &&
                                    getMenuByTableItemTmp.alreadyorderdishes == 1)
                                {
                                    if (this.SAM_MenuModel.list.Where(o =>
                                        o.alreadyorderdishes == 1 &&
                                        o.packageitemid == getMenuByTableItemTmp.packageitemid &&
                                        o.packagezfflag == 2).Count() > 0)
                                    {
                                        getMenuByTableItemTmp.dishesPackageOnlyZhuCaiBool = true;
                                    }
                                    else
                                    {
                                        getMenuByTableItemTmp.dishesPackageOnlyZhuCaiBool = false;
                                    }
                                }
                            }
                        }
                        // The grid is filled on the UI thread through Dispatcher.Invoke. Invoke
                        // waits for SAM_MenuModelgdOrderAddVoid to finish before continuing, so
                        // the checks below see the rebuilt rows.
                        this.Dispatcher.Invoke(new DelegategdOrderAdd(this.SAM_MenuModelgdOrderAddVoid), new object[] { this.SAM_MenuModel.list });
                        // If the dish being edited is part of a package (packageZfFlag not 0), the
                        // edit panel is switched to package mode after the rows are rebuilt.
                        if (this.orderEdit != null && this.orderEdit.MenuCls != null &&
                            this.orderEdit.MenuCls.packageZfFlag != 0)
                        {
                            this.setOrderEditisPackage();
                        }
                    }

                    //判断是否有流水单号
                    if (!String.IsNullOrEmpty(this.SAM_MenuModel.fastfoodno) && this.SAM_MenuModel.notype == 2)
                    {
                        // The number is shown only when fastfoodno is non-empty and notype is 2.
                        // In every other case the close-button handler is called with null sender
                        // and args to hide it.
                        this.setTablecardnumberVisible(this.SAM_MenuModel.fastfoodno);
                    }
                    else
                    {
                        //textblock隐藏
                        this.imgTableCardnoCha_MouseLeftButtonUp(null, null);
                    }
                    // Activity state changes only when the model's discountid differs from the
                    // current selection. discountid -1 or 0 resets the selection and clears
                    // ModulationInterface. Any other id copies the id, dstype and discountreason
                    // from the model.
                    if (this.SelectionActivityInfo.activityId != this.SAM_MenuModel.discountid)
                    {
                        if (this.SAM_MenuModel.discountid == -1 || this.SAM_MenuModel.discountid == 0)
                        {
                            this.NewSelectionActivityInfo();
                            // setModulationInterface can still set the flag to true when
                            // promotions are selected under backgroundType 1 or 2.
                            this.setModulationInterface(false);
                        }
                        else
                        {
                            this.setModulationInterface(true);
                            this.SelectionActivityInfo.activityId = this.SAM_MenuModel.discountid;
                            this.SelectionActivityInfo.activityType = this.SAM_MenuModel.dstype;
                            this.DiscountRemark = this.SAM_MenuModel.discountreason;
                        }

                    }
                    // A null paymentlist leaves every existing payment panel untouched.
                    if (this.SAM_MenuModel.paymentlist != null)
                    {

                        // The loop runs backwards because panels are removed from
                        // payMethodWrap.Children inside it. A forward index would skip the element
                        // that follows each removal.
                        for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)
                        {
                            // Only panels with fanjieflag 1 are removed, because those are
                            // recreated from the model below. Other panels stay. A removed member
                            // card panel also has its coupons removed from the static dictionary,
                            // keyed by backgroundType and card number.
                            if (payMethodWrap.Children[i] is PayMethodResultPanel)
                            {
                                PayMethodResultPanel pmrp = payMethodWrap.Children[i] as PayMethodResultPanel;
                                if (pmrp != null && pmrp.PayMethodModel.fanjieflag == 1)
                                {
                                    this.payMethodWrapChildrenRemoveVoid(pmrp, false);
                                }
                            }
                            else if (payMethodWrap.Children[i] is MemberCardPayResultPanel &&
                                ((MemberCardPayResultPanel)payMethodWrap.Children[i]).PaySuccessfulResultInfo.fanjieflag == 1)
                            {
                                MemberCardPayResultPanel mcprTmp = payMethodWrap.Children[i] as MemberCardPayResultPanel;
                                //移除优惠券
                                PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.RemovestaticDictionaryCnoCoupon(Commons.Public.backgroundType, mcprTmp.PaySuccessfulResultInfo.CardNumber);

                                payMethodWrap.Children.Remove(mcprTmp);
                            }
                        }
                        // serialno and serialnoStrOld remember the last member serial number
                        // handled. Consecutive member lines with the same serial number therefore
                        // create only one CRM panel.
                        var serialno = "";
                        string serialnoStrOld = "";
                        payment paymentTmp = new payment();
                        CouponInfo couponInfoTmp = new CouponInfo();
                        PaySuccessfulResultInfo psrifkcxf = new PaySuccessfulResultInfo();
                        // Only fanjieflag 1 lines are rebuilt. Ordering by serialno keeps lines
                        // that share a serial number next to each other, so the change test in
                        // case 2 sees each group once.
                        foreach (var PaymentListItemTmp in this.SAM_MenuModel.paymentlist
                            .Where(oo => oo.fanjieflag == 1)
                            .OrderBy(o => o.serialno).ToList())
                        {
                            #region 赋值payment
                            serialno = PaymentListItemTmp.serialno;
                            paymentTmp = new payment();
                            // The payment definition is looked up in the cached settlement list
                            // first. A cached entry is cloned before use, so the fanjieflag and
                            // passages assignments below are made on the clone.
                            paymentTmp = BasicsStaticInformationClass.PaymentListsForSettleAccounts
                                .Where(p => p.pmid == PaymentListItemTmp.pmid).FirstOrDefault();
                            if (paymentTmp == null)
                            {
                                paymentTmp = new payment();
                                // On a cache miss the payment is fetched by pmid. If that fails, a
                                // minimal payment is built from the line's pmid, passages, pmname
                                // and pmtype and the miss is logged, so a panel is still shown.
                                ApiModel<payment> apiModelTmp = new BasicDataService().GetPaymentByPmid(PaymentListItemTmp.pmid, true);
                                if (apiModelTmp != null && apiModelTmp.code == "0" &&
                                    apiModelTmp.list != null && apiModelTmp.list.Count > 0)
                                {
                                    paymentTmp = (payment)apiModelTmp.list[0].Clone();
                                }
                                else
                                {
                                    paymentTmp.pmid = PaymentListItemTmp.pmid;
                                    paymentTmp.passages = PaymentListItemTmp.passages;
                                    paymentTmp.pmname = PaymentListItemTmp.pmname;
                                    paymentTmp.pmtype = PaymentListItemTmp.pmtype;
                                    WriteLog(PaymentListItemTmp.pmid + "-GetPaymentByPmid方法没有取到付款方式");
                                }
                            }
                            else
                            {
                                paymentTmp = (payment)paymentTmp.Clone();
                            }
                            // fanjieflag and passages always come from the bill line, overriding
                            // whatever the payment definition held.
                            paymentTmp.fanjieflag = PaymentListItemTmp.fanjieflag;
                            paymentTmp.passages = PaymentListItemTmp.passages;
                            #endregion
                            // pmtype chooses the panel that is created. pmtype 13 adds nothing
                            // here. Any type not listed falls to the default panel with the price
                            // formatted to two decimals, e.g. 12.5 shown as "12.50".
                            switch (PaymentListItemTmp.pmtype)
                            {
                                // 微生活、微生活优惠券
                                case 2:
                                    // A line without memberno becomes its own coupon panel. Lines
                                    // with a memberno are grouped by serialno into one CRM panel
                                    // per group.
                                    if (string.IsNullOrEmpty(PaymentListItemTmp.memberno))
                                    {
                                        this.AddPayMethodResultPanel_WeiShengHuoCoupon(paymentTmp, PaymentListItemTmp.serialno,
                                            PaymentListItemTmp.dporderid, PaymentListItemTmp.serialid, PaymentListItemTmp.price,
                                            PaymentListItemTmp.storedpay, PaymentListItemTmp.couponsused, PaymentListItemTmp.UseCoupon, PaymentListItemTmp.passages,
                                            PaymentListItemTmp.order_no);
                                    }
                                    else
                                    {
                                        if(serialno != serialnoStrOld)
                                        {
                                            serialnoStrOld = serialno;
                                            psrifkcxf = new PaySuccessfulResultInfo();
                                            // Every pmtype 2 line with this serialno is merged
                                            // into one result, not only the fanjieflag 1 lines.
                                            // FanJiecouponsused is attached to it and then
                                            // replaced by an empty list, so the next group starts
                                            // without coupons.
                                            psrifkcxf = BasicsStaticInformationClass.setPaySuccessfulResultInfoVoid(
                                                SAM_MenuModel.paymentlist
                                                .Where(o => o.serialno == serialnoStrOld && o.pmtype == 2)
                                                .ToList());
                                            psrifkcxf.cpqList = this.FanJiecouponsused;
                                            this.AddPayMethodResultPanelCRM(psrifkcxf);
                                            this.FanJiecouponsused = new List<couponsusedClass>();
                                        }
                                    }
                                    break;
                                // 移动支付
                                case 3:
                                    // Mobile payments are always added with PaymentType.BookMoney,
                                    // together with the line's amounts, serial number, order
                                    // number and deposit amount.
                                    AddPayMethodResultPanelMobilePay(PaymentListItemTmp.price, PaymentListItemTmp.originalamount,
                                        PaymentListItemTmp.serialno, PaymentType.BookMoney, PaymentListItemTmp.storedpay,
                                        PaymentListItemTmp.buluflag, paymentTmp, PaymentListItemTmp.passages,
                                        PaymentListItemTmp.order_no, PaymentListItemTmp.deposit_amount);
                                    break;
                                // 美团闪惠
                                case 4:
                                    // Under pmtype 4, only pmid equal to PublicClass.Pmid21, Pmid7
                                    // or Pmid26 produces a panel. Any other pmid adds nothing.
                                    if (PaymentListItemTmp.pmid == PublicClass.Pmid21)
                                    {
                                        this.AddPayMethodResultPanel_MeiTuanShanHui(paymentTmp, PaymentListItemTmp.serialno,
                                            PaymentListItemTmp.dporderid, PaymentListItemTmp.price, PaymentListItemTmp.storedpay);
                                    }
                                    else if (PaymentListItemTmp.pmid == PublicClass.Pmid7)
                                    {
                                        // due is storedpay divided by 100.0. For example,
                                        // storedpay 1250 gives due 12.5, while price goes into
                                        // dealValue unchanged.
                                        CouponInfo ci = new CouponInfo();
                                        ci.ticket_amount = PaymentListItemTmp.platformDiscount;
                                        ci.dealValue = PaymentListItemTmp.price;
                                        ci.buluFlag = PaymentListItemTmp.buluflag;
                                        ci.couponCode = PaymentListItemTmp.serialno;
                                        ci.due = Convert.ToDecimal(PaymentListItemTmp.storedpay / 100.0);
                                        ci.couponAmount =PaymentListItemTmp.couponAmount;
                                        ci.couponId = PaymentListItemTmp.couponId;
                                        ci.couponName = PaymentListItemTmp.couponName;
                                        ci.checktime = PaymentListItemTmp.checktime;
                                        this.AddPayMethodResultPanelXmd(paymentTmp, ci);
                                    }
                                    else if (PaymentListItemTmp.pmid == PublicClass.Pmid26)
                                    {
                                        // This matches the Pmid7 branch, and also carries serialid
                                        // as verify_id and dporderid as encrypted_code.
                                        CouponInfo ci = new CouponInfo();
                                        ci.ticket_amount = PaymentListItemTmp.platformDiscount;
                                        ci.dealValue = PaymentListItemTmp.price;
                                        ci.buluFlag = PaymentListItemTmp.buluflag;
                                        ci.couponCode = PaymentListItemTmp.serialno;
                                        ci.due = Convert.ToDecimal(PaymentListItemTmp.storedpay / 100.0);
                                        ci.couponAmount = PaymentListItemTmp.couponAmount;
                                        ci.couponId = PaymentListItemTmp.couponId;
                                        ci.couponName = PaymentListItemTmp.couponName;
                                        ci.checktime = PaymentListItemTmp.checktime;

                                        ci.verify_id = PaymentListItemTmp.serialid;
                                        ci.encrypted_code = PaymentListItemTmp.dporderid;

                                        this.AddPayMethodResultPanelXmd(paymentTmp, ci);
                                    }
                                    break;
                                // 工资线下
                                case 6:
                                    // Only price, company, custom id, custom name, phone and
                                    // serial number are carried into the panel.
                                    GZXFgdpayMethodWrapChildrenAddVoid(new PaySuccessfulResultInfo()
                                    {
                                        PayMoney = PaymentListItemTmp.price,
                                        GzCompany = PaymentListItemTmp.gzcompany,
                                        GzCustomId = PaymentListItemTmp.creditid,
                                        GzCustom = PaymentListItemTmp.gzcustom,
                                        GzPhone = PaymentListItemTmp.gzphone,
                                        TradeNo = PaymentListItemTmp.serialno
                                    }, paymentTmp);
                                    break;
                                // 银行支付
                                case 7:
                                    // For pmtype 7, only pmid 11 and pmid 22 create panels. Any
                                    // other pmid of this type is skipped.
                                    if (PaymentListItemTmp.pmid == 11)
                                    {
                                        this.AddPayMethodResultPanelICBC(PaymentListItemTmp.price, PaymentListItemTmp.serialno,
                                            PaymentListItemTmp.serialid, paymentTmp);
                                    }
                                    else if (PaymentListItemTmp.pmid == 22)
                                    {
                                        this.AddPayMethodResultPanelDalberexPay(new PaySuccessfulResultInfo()
                                        {
                                            PayMoney = PaymentListItemTmp.price,
                                            TradeNo = PaymentListItemTmp.serialno,
                                            StoredPay = PaymentListItemTmp.storedpay,
                                            BuluFlag = PaymentListItemTmp.buluflag,
                                            dalberex = PaymentListItemTmp.paysubchannel
                                        }, paymentTmp);
                                    }
                                    break;
                                //8代金券
                                case 8:
                                    // The line price is written into paymentTmp.money before the
                                    // panel is created, so the amount travels with the payment
                                    // object.
                                    paymentTmp.money = PaymentListItemTmp.price;
                                    this.AddPayMethodResultPanelDaiJinQuan(paymentTmp);
                                    break;
                                case 13:
                                    //抹分显示在gdOrder，付款方式这里不显示
                                    break;
                                default:
                                    this.AddPayMethodResultPanelDefault(paymentTmp, PaymentListItemTmp.price.ToString("F2"));
                                    break;
                            }
                        }

                        serialno = "";
                        serialnoStrOld = "";
                    }
                    // An empty freeremark keeps the previous MDLY value instead of clearing it.
                    if (!String.IsNullOrEmpty(this.SAM_MenuModel.freeremark))
                    {
                        this.MDLY = this.SAM_MenuModel.freeremark;
                    }
                    // InterfaceAssignment receives the model for TypeFlag 0 or 1 and null for
                    // TypeFlag 2.
                    this.InterfaceAssignment(this.SAM_MenuModel, lackamountBool);
                }
                else
                {
                    this.InterfaceAssignment(null, lackamountBool);
                }
                // These run for every TypeFlag. toppingsList is cleared only after
                // AddToppingMouseLeftButtonDown has used orderEdit.
                this.GetgdOrderCount();
                this.AddToppingMouseLeftButtonDown(orderEdit);
                this.toppingsList.Clear();
                this.GetDishesCountAndDishesTypeCount();


                // The preview request is rebuilt on the UI thread from the current controls. It
                // uses the dining type from KCType.Tag, previewOrCheckout 1, the fast-food number
                // from the text box, the packing amount parsed from TxtbpackingAmount, and amount
                // 0.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    checkOutPreviewClass previewModelTmp;
                    // The out model is not used here. SetcheckOutPreviewCls also stores it in
                    // dishesApiClass.StaticcheckOutPreviewCls, which is what later steps read.
                    this.SetcheckOutPreviewCls(this.KCType.Tag.ToString(),
                        1, this.SAM_MenuModel.billid, this.SAM_MenuModel.billno, this.txtbTablecardnumber.Text.Trim(), double.Parse(this.TxtbpackingAmount.Text), 0,
                        out previewModelTmp);
                }));

                return true;
            }
            catch (Exception ex)
            {
                WriteLog("SAM_MenuModelEqualcheckOutPreview出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return false;
            }
        }

        /// <summary>
        /// The passed value is stored first. Under backgroundType 1 or 2, a non-empty
        /// selectPromotionList forces it to true, so false sticks there only when no promotion is
        /// selected. Example: false with two selected promotions under backgroundType 2 leaves
        /// ModulationInterface true.
        /// </summary>
        private void setModulationInterface(bool boolTmp)
        {
            this.ModulationInterface = boolTmp;
            switch (Commons.Public.backgroundType)
            {
                case 1:
                case 2:
                    if (selectPromotionList != null && selectPromotionList.Count > 0)
                    {
                        this.ModulationInterface = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces rpjiajiaamount on every package line (packagezfflag not 0) with that amount
        /// divided by the line count, in place on SAM_MenuModel.list. For example, 6 with count 2
        /// becomes 3. Lines with packagezfflag 0 keep their value.
        /// </summary>
        private void setrpjiajiaamountVoid()
        {
            foreach (getMenuByTableMenuListItem getMenuByTableItemTmp in this.SAM_MenuModel.list)
            {
                if (getMenuByTableItemTmp.packagezfflag != 0) // 套餐主副菜
                {
                    getMenuByTableItemTmp.rpjiajiaamount = getMenuByTableItemTmp.rpjiajiaamount / getMenuByTableItemTmp.count;
                }
            }
        }

        /// <summary>
        /// gdOrder赋值，带分组
        /// </summary>
        /// <param name="getMenuByTableMenuListTmp"></param>
        private void SAM_MenuModelgdOrderAddVoid(List<getMenuByTableMenuListItem> getMenuByTableMenuListTmp)
        {
            // packidTmp starts at "0" to match the placeholder group, so a header is added only
            // when a line's packid changes to another non-null value. Lines are expected grouped
            // by packid, because a packid that returns after a different one gets a second header.
            string packidTmp = "0";
            this.gdOrderChildrenClear();
            //分组模拟一个数据，就是gdorder都分组了，如果没有，做一个假数据显示菜品
            groupList = new List<GroupModel>() { new GroupModel() { packid = "0", Price = 0.0 } };
            foreach (getMenuByTableMenuListItem getMenuByTableItemListTmp in getMenuByTableMenuListTmp)
            {
                if (getMenuByTableItemListTmp.packid != null &&
                        getMenuByTableItemListTmp.packid != packidTmp && getMenuByTableItemListTmp.packagezfflag == 0)
                {
                    // Only lines with packagezfflag 0 start a group. Each header gets a new grid
                    // row and is placed in the last row, so the dish rows added by gdOrderAddVoid
                    // follow it.
                    GroupControl gcTmp = this.GetGroupControl(groupName, getMenuByTableItemListTmp.packid);
                    this.gdOrder.RowDefinitions.Add(new RowDefinition());
                    this.gdOrder.Children.Add(gcTmp);
                    Grid.SetRow(gcTmp, this.gdOrder.RowDefinitions.Count - 1);
                    packidTmp = getMenuByTableItemListTmp.packid;
                }
                // Every line, including package member lines, is converted to a MenuClass and
                // added with mode 1.
                this.gdOrderAddVoid(dishesApiClass.getMenuByTableMenuListItemToMenuClass(
                    getMenuByTableItemListTmp), 1);
            }
            this.SelectLastGroupControl(0);
        }

        /// <summary>
        /// 组装结算预览需要的数据
        /// </summary>
        /// <param name="dningtype"></param>
        /// <param name="previewOrCheckout"></param>
        /// <param name="fastfoodno"></param>
        private void SetcheckOutPreviewCls(string dningtype, int previewOrCheckout, String billid, String billno, String fastfoodno, Double packing, double dAmount, out checkOutPreviewClass model)
        {
            //获取结算调用checkOutPreview需要的数据

            //这三个对象需要在checkOutPreview（）,和Execute（）共用，所以用staticcheckOutPreviewCls静态变量公共缓存
            model = new checkOutPreviewClass();
            // checkOutPreviewClass is a second reference to the same object as model, so writes
            // through either name change the same instance.
            checkOutPreviewClass checkOutPreviewClass = model;
            // paydate is filled only when isZuoJiaZhang is not 0. It takes the riqiValue text with
            // "/" replaced by "-", or today's date as yyyy-MM-dd when that text is empty.
            // Otherwise it is an empty string.
            checkOutPreviewClass.paydate = isZuoJiaZhang != 0 ? String.IsNullOrEmpty(riqiValue.Text) ? DateTime.Now.ToString("yyyy-MM-dd") : riqiValue.Text.Replace("/", "-") : "";
            // With isZuoJiaZhang 1, previewOrCheckout 2 is sent as 3. Every other combination
            // passes the value unchanged, e.g. 1 stays 1.
            model.previewOrCheckout = isZuoJiaZhang == 1 ? previewOrCheckout == 2 ? 3 : previewOrCheckout : previewOrCheckout;
            model.opentablereq = new fastfoodnoCls();
            model.billid = billid;
            model.billno = billno;
            // This is the same notype rule the refresh reads when deciding whether to show the
            // number: 2 when a fast-food number is present, 1 when it is empty.
            if (string.IsNullOrEmpty(fastfoodno))
            {
                model.notype = 1;
            }
            else
            {
                model.notype = 2;
            }
            model.opentablereq.fastfoodno = fastfoodno;
            model.opentablereq.staffmealflag = this.MainFunctionTypeInt;
            model.opentablereq.member = Commons.Public.KcDefaultOrderNumber;
            model.computerip = Commons.Public.LocalIpV4HostIP;
            model.menuid = getmenuid.getMenuid;
            model.couponsused = new List<couponsusedClass>();
            model.dningtype = dningtype;
            model.expanddishs = new List<string>();
            model.memberpricetype = memberpricetype;
            model.reservebalance = userBalance;

            model.orderdishesreq = new PelvaVia.Catering.Models.Requests.disheslistClass();
            model.orderdishesreq.wholenote = string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZheng) ? "" : BatchRemarkFromcls.batchremarkZheng;
            model.orderdishesreq.dishesList = new List<MenuClass>();
            // Rows with id -10086 are left out. Every other row is cloned before packname and
            // toppingsList are changed, and the second loop gives each sent dish an empty toppings
            // list.
            foreach (MenuClass MenuClsTmp in this.returngdOrderList(0))
            {
                if (MenuClsTmp.id != -10086)
                {
                    MenuClass menuTmp = (MenuClass)MenuClsTmp.Clone();
                    // Dishes whose packid is neither empty nor "0" are labelled with the current
                    // groupName.
                    if (!String.IsNullOrEmpty(menuTmp.packid) && menuTmp.packid != "0")
                    {
                        menuTmp.packname = this.groupName;
                    }
                    model.orderdishesreq.dishesList.Add(menuTmp);
                }
            }
            foreach (MenuClass MenuClsTmp in model.orderdishesreq.dishesList)
            {
                MenuClsTmp.toppingsList = new List<Toppings>();
            }

            // Packing is sent only for dining type "3". Every other type sends 0.
            model.packing = (model.dningtype == "3") ? packing : 0;

            model.orderdishesreq.member = Commons.Public.KcDefaultOrderNumber;
            //paymentlist
            List<PaymentListItem> paymentlist = GetCheckOutPaymentList();
            model.checkoutreq = new CheckOutRequest();
            // All expand fields are fixed: expandid null, expanddiscount 0, expandscope 0, no
            // expanddishs and an empty expandtempletid. Each is mirrored onto the matching
            // top-level field of the model.
            model.checkoutreq.expandid = null;
            model.expandid = model.checkoutreq.expandid;
            //expanddiscount
            //expandscope
            model.checkoutreq.expanddiscount = 0;
            model.checkoutreq.expandscope = 0;  // 表示全单参与拉粉。
            model.expanddiscount = model.checkoutreq.expanddiscount;
            model.expandscope = model.checkoutreq.expandscope;
            //expanddishs
            model.checkoutreq.expanddishs = new List<string>();
            // This makes checkoutreq.expanddishs the same list instance as model.expanddishs,
            // replacing the list allocated on the line above.
            model.checkoutreq.expanddishs = model.expanddishs;
            //expandtempletid
            model.checkoutreq.expandtempletid = "";
            model.expandtempletid = model.checkoutreq.expandtempletid;
            //epno
            //tableno
            model.checkoutreq.tableno = Commons.FastFoodClass.KCtableNo;
            model.checkoutreq.epno = Commons.Public.LoginNo;
            model.checkoutreq.printRemarkType = Commons.Public.PrintdishnotesonbillOnOffBool ? 1 : 0;

            model.epno = model.checkoutreq.epno;
            model.tableno = model.checkoutreq.tableno;

            model.checkoutreq.paymentlist = new List<PaymentListItem>();
            // dAmount goes straight into checkoutreq.amount. The refresh path always passes 0.
            model.checkoutreq.amount = dAmount;
            List<PaymentListItem> paymentlistTmp = new List<PaymentListItem>();
            // Each voucher line (DAIJINQUAN_TYPE_ID) is split into price divided by originalamount
            // lines, each priced at originalamount. Other lines are passed on as the same objects.
            // Convert.ToInt32 rounds to the nearest whole number, so price 140 with originalamount
            // 50 gives 2.8, which becomes three lines of 50.
            for (int i = 0; i < paymentlist.Count; i++)
            {
                if (paymentlist[i].pmtype == PublicClass.DAIJINQUAN_TYPE_ID)
                {
                    int chuyi = Convert.ToInt32(paymentlist[i].price / paymentlist[i].originalamount);
                    for (int j = 0; j < chuyi; j++)
                    {
                        PaymentListItem paymentListItemTmp = new PaymentListItem();
                        paymentListItemTmp.pmid = paymentlist[i].pmid;
                        paymentListItemTmp.pmname = paymentlist[i].pmname;
                        paymentListItemTmp.price = paymentlist[i].originalamount;
                        paymentListItemTmp.originalamount = paymentlist[i].originalamount;
                        paymentListItemTmp.pmtype = paymentlist[i].pmtype;
                        paymentListItemTmp.changeamount = paymentlist[i].changeamount;
                        paymentListItemTmp.serialno = paymentlist[i].serialno;
                        paymentListItemTmp.storedpay = paymentlist[i].storedpay;
                        paymentListItemTmp.checktime = paymentlist[i].checktime;
                        paymentListItemTmp.couponName = paymentlist[i].couponName;
                        paymentListItemTmp.couponId = paymentlist[i].couponId;
                        paymentListItemTmp.couponAmount = paymentlist[i].couponAmount;
                        paymentListItemTmp.buluflag = paymentlist[i].buluflag;
                        paymentListItemTmp.fanjieflag = paymentlist[i].fanjieflag;
                        paymentListItemTmp.passages = paymentlist[i].passages;
                        paymentListItemTmp.paysubchannel = paymentlist[i].paysubchannel;
                        paymentListItemTmp.order_no = paymentlist[i].order_no;
                        paymentListItemTmp.deposit_amount = paymentlist[i].deposit_amount;
                        paymentListItemTmp.passages = paymentlist[i].passages;
                        paymentListItemTmp.platformDiscount = paymentlist[i].platformDiscount;
                        paymentlistTmp.Add(paymentListItemTmp);
                    }



                }
                else
                {
                    paymentlistTmp.Add(paymentlist[i]);
                }

            }


            model.checkoutreq.paymentlist = paymentlistTmp;

            // cpqList becomes couponsused on both the model and checkoutreq, and both refer to the
            // same list.
            model.couponsused = cpqList;
            model.checkoutreq.couponsused = new List<couponsusedClass>();
            model.checkoutreq.couponsused = model.couponsused;

            // Member data from a member card payment takes priority. Under yzorwsh 7 a non-empty
            // phone is sent as memberno. model.membergrade is set to the numeric membertypeid
            // written as text.
            MemberCardPaySettleAccountsBizContent memberCardBizCont = GetMemberCardPaySettleAccountsBizContent();
            if (memberCardBizCont != null)
            {
                model.checkoutreq.membergrade = memberCardBizCont.MEMBER_membergrade;
                model.checkoutreq.membername = memberCardBizCont.MEMBER_membername;
                switch (Commons.Public.yzorwsh)
                {
                    case 7:
                        model.checkoutreq.memberno = !String.IsNullOrEmpty(memberCardBizCont.MEMBER_memberphone) ? memberCardBizCont.MEMBER_memberphone : memberCardBizCont.MEMBER_memberno;
                        break;
                    default:
                        model.checkoutreq.memberno = memberCardBizCont.MEMBER_memberno;
                        break;
                }
                model.checkoutreq.membertypeid = memberCardBizCont.MEMBER_membergradeId;
                model.checkoutreq.memberphone = memberCardBizCont.MEMBER_memberphone;
                model.checkoutreq.serialno = memberCardBizCont.MEMBER_serialno;
                checkOutPreviewClass = model;
                checkOutPreviewClass.membergrade = model.checkoutreq.membertypeid.ToString();
                model.membertypeid = model.checkoutreq.membertypeid;
                model.membername = model.checkoutreq.membername;
                model.memberno = model.checkoutreq.memberno;
                model.membertypeid = model.checkoutreq.membertypeid;
                model.memberphone = model.checkoutreq.memberphone;
                model.checkoutreq.credit_amount = memberCardBizCont.MEMBER_credit_amount;
            }
            else
            {
                // Without a member card, the first table's membertype is parsed into membertypeid
                // only when that table has ordered dishes. An empty table list or a non-numeric
                // membertype is swallowed, leaving membertypeid at its earlier value.
                try
                {
                    if (setRequestsClass.tableInfoList[0].orderDishesList.Count > 0 && !String.IsNullOrEmpty(setRequestsClass.tableInfoList[0].membertype))
                    {
                        model.membergrade = setRequestsClass.tableInfoList[0].membertype;
                        model.membertypeid = int.Parse(model.membergrade);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Activity id -1 sends dsid -1, dstype 0 and an empty reason. Any other id sends the
            // selected activity id, its type and DiscountRemark.
            if (this.getSelectionActivityInfo().activityId == -1)
            {
                model.checkoutreq.dsid = -1;
                model.checkoutreq.dstype = 0;
                model.checkoutreq.discountreason = "";
            }
            else
            {
                model.checkoutreq.dsid = SelectionActivityInfo.activityId;
                model.checkoutreq.dstype = SelectionActivityInfo.activityType;
                model.checkoutreq.discountreason = this.DiscountRemark;
            }
            //会员折扣
            if (checkOutBizContentMemberList != null)
            {
                model.checkoutreq.memberlist = checkOutBizContentMemberList;
            }
            // A non-empty member list together with a positive dsid replaces the reason with the
            // str_Memberdiscount resource text. Without that, activity -1 still clears the reason.
            if ((model.checkoutreq.memberlist != null) && (model.checkoutreq.memberlist.Count() > 0 && model.checkoutreq.dsid > 0))
            {
                model.checkoutreq.discountreason = App.Current.TryFindResource("str_Memberdiscount").ToString();
            }
            else if (this.getSelectionActivityInfo().activityId == -1)
            {
                model.checkoutreq.discountreason = String.Empty;
            }

            model.dsid = model.checkoutreq.dsid;
            model.dstype = model.checkoutreq.dstype;
            model.discountreason = model.checkoutreq.discountreason;
            model.checkoutreq.freeremark = this.MDLY;
            model.checkoutreq.remarks = "";
            model.checkoutreq.changeprice = 0;
            // invoiceflag is 1 only when SetInvoice is visible and its Tag reads "1".
            if (SetInvoice.Visibility == Visibility.Visible && SetInvoice.Tag.ToString() == "1")
            {
                model.checkoutreq.invoiceflag = 1;
            }
            else
            {
                model.checkoutreq.invoiceflag = 0;
            }

            // The member price type, member type id and reserve balance are copied from the model
            // onto the request, after the member section above may have changed membertypeid.
            model.checkoutreq.memberpricetype = model.memberpricetype;
            model.checkoutreq.membertypeid = model.membertypeid;
            model.checkoutreq.reservebalance = model.reservebalance;

            //拉粉处理
            try
            {
                // Promotion handling applies only under backgroundType 1 or 2, with
                // MainFunctionTypeInt not 0 and isZuoJiaZhang not 1. A negative dsid becomes 0,
                // and a non-zero membertypeid forces dstype 3 before the plugin runs.
                switch (Commons.Public.backgroundType)
                {
                    case 1:
                    case 2:
                        // 快餐点菜并且不是左加张的才会参与拉粉 
                        if (MainFunctionTypeInt != 0 && isZuoJiaZhang != 1)
                        {
                            if (model.dsid < 0) // 1-正常点菜 -1-不参与拉粉 >0 拉粉编号
                            {
                                model.checkoutreq.dsid = 0;
                                model.dsid = model.checkoutreq.dsid;
                            }

                            if (model.membertypeid != 0)
                            {
                                // 1 老拉粉 2 新拉粉 3 会员定价 默认为新拉粉
                                model.checkoutreq.dstype = 3;
                                model.dstype = model.checkoutreq.dstype;
                            }
                            IPlugger plugger = Commons.Public.GetPluginByName("PromotionControl");
                            if (plugger != null)
                            {
                                // The model object is placed in the registration array, so changes
                                // the PromotionControl plugin makes to it stay in the stored
                                // model. Nothing happens when the plugin is not found.
                                plugger.Register(new object[] { 1, model, getfromWindowFlagClass.staticDictionaryCnoCoupon, this.selectPromotionList }); // 暴露注册的事件
                                plugger.Execute("GetKuaiCanPromotion");
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                // An exception in the promotion step only clears discountInfos. The rest of the
                // model is still stored below.
                model.discountInfos = "";
            }
            // Each call overwrites this shared static, so the most recent call decides what later
            // preview or checkout code reads.
            dishesApiClass.StaticcheckOutPreviewCls = model;
        }

        //获取人数
        private int GetMember(List<MenuClass> dishesListListTmp)
        {
            // Adds up the count (cast to int, so the fraction is dropped) of each dish whose
            // dishesNo matches a dish flagged isstatisticspepoledishes 1 in dihsesListKd. For
            // example, counts 2 and 1 give 3. No matching dish returns 1, and an exception is
            // logged and also returns 1.
            try
            {
                int dishesCount = 0;

                foreach (MenuClass MenuClsTmp in dishesListListTmp)
                {
                    if (setRequestsClass.dihsesListKd.Where(o =>
                            o.isstatisticspepoledishes == 1 &&
                            o.dishesno == MenuClsTmp.dishesNo).Count() > 0)
                    {
                        dishesCount += (int)MenuClsTmp.count;
                    }
                }

                return dishesCount == 0 ? 1 : dishesCount;
            }
            catch (Exception ex)
            {
                WriteLog("GetMember出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return 1;
            }
        }
    }
}
