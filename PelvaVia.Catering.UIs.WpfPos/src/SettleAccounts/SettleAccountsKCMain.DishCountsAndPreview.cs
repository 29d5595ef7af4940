/*
 * Keeps the fast-food checkout window's order counts and coupon lines in step with the dishes on
 * the order, and runs the checkout preview that returns the matched discount. The counting methods
 * read the OrderControl children of gdOrder and write either the badge counters in three lists or
 * the copies and kinds text fields. The coupon check compares coupon result panels in
 * payMethodWrap against SAM_MenuModel.list, first collecting names for a modal window and then
 * removing the panels. GetActivityInfo calls PosApicheckOutPreview, which hands any sold-out list
 * to LoadFastFoodSoldOutWindowContorl; that method removes those dishes and previews again before
 * the result is used.
 */
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 结账中快模块
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region 追加下单相关

        /// <summary>
        /// 获取条码在小屏称模式下，数量或者重量的数量
        /// </summary>
        /// <param name="DishesCountTmp"></param>
        /// <param name="CountTmp"></param>
        /// <param name="WeightCountTmp"></param>
        private void getBarCodeCountOrWeightCount(double DishesCountTmp, out double CountTmp, out double WeightCountTmp)
        {
            // By default the passed dish count is kept and the weight is zero, so a barcode unit
            // property of -1 leaves the caller's count unchanged.
            CountTmp = DishesCountTmp;
            WeightCountTmp = 0;
            if (barCodeUnitnoproperty != -1)
            {
                // Unit property 0 gives one item whose weight is the barcode value (e.g. 0.75
                // gives count 1, weight 0.75); any other value except -1 puts the barcode value in
                // the count and leaves the weight at 0.
                if (barCodeUnitnoproperty == 0)
                {
                    CountTmp = 1;
                    WeightCountTmp = barCodeQuantityOrWeightCount;
                }
                else if (barCodeUnitnoproperty == 1)
                {
                    CountTmp = barCodeQuantityOrWeightCount;
                    WeightCountTmp = 0;
                }
                else
                {
                    CountTmp = barCodeQuantityOrWeightCount;
                    WeightCountTmp = 0;
                }
            }
        }

        /// <summary>
        /// 获取订单中某菜品的数量
        /// </summary>
        /// <param name="dishesId"></param>
        /// <returns></returns>
        private int GetOrderDishesCount(int dishesId)
        {
            // Adds up the count of every line with this dish id in the list returned by
            // returngdOrderList(0); each count is cut to an int before it is added, so counts 1.5
            // and 2.5 give 1 + 2 = 3.
            int dishesCount = 0;
            var orderListTmp = returngdOrderList(0).Where(s => s.dishesId == dishesId).ToList();
            if (orderListTmp != null && orderListTmp.Count > 0)
            {
                foreach (var item in orderListTmp)
                {
                    dishesCount += (int)item.count;
                }
            }
            return dishesCount;
        }

        /// <summary>
        /// 检查券对应的菜品，提示并删除不符合的券
        /// </summary>
        private void CheckCouponsDishesNameVoid()
        {
            // Works in two passes: collect the names of the unmatched coupons, show them in the
            // modal window, and only after the window closes remove those coupons.
            string couponsDishesName = CheckCouponsDishes(false);
            if (!string.IsNullOrEmpty(couponsDishesName))
            {
                // Strips any trailing commas from the collected names before they are shown.
                couponsDishesName = couponsDishesName.TrimEnd(',');
                LoadFunctionPanel(couponsDishesName);
                CheckCouponsDishes(true);
            }
        }

        /// <summary>
        /// 检查券对应的菜品
        /// </summary>
        /// <param name="GetOrDeleteBool">false：获取菜品名称  true：删除券</param>
        /// <returns></returns>
        private string CheckCouponsDishes(bool GetOrDeleteBool = false)
        {
            string couponsDishesName = "";
            try
            {
                // Walks the panels from last to first and checks the index against the current
                // child count on each pass, so the index stays valid if the close handler removes
                // panels.
                for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)
                {
                    if (payMethodWrap.Children.Count > 0 && i < payMethodWrap.Children.Count && payMethodWrap.Children[i] is PayMethodResultPanel)
                    {
                        var payMethodResultPanel = payMethodWrap.Children[i] as PayMethodResultPanel;
                        // Only coupon panels whose pay method has pmtype MEMBERE_TYPE_ID and pmid
                        // Pmid802 are checked; other payments are left alone.
                        if (payMethodResultPanel != null && payMethodResultPanel.PayMethodModel != null
                            && payMethodResultPanel.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID
                            && payMethodResultPanel.PayMethodModel.pmid == PublicClass.Pmid802)
                        {
                            // Adds up the counts of non-free menu lines with the coupon's dish
                            // number, price and practice; toppings are compared only on lines
                            // whose istopcpq is 1, and any other line matches on any topping.
                            double dishesCount = SAM_MenuModel.list.Where(o => o.dishesno == payMethodResultPanel.couponsused.dishesno
                                && o.pricea == payMethodResultPanel.couponsused.price
                                && o.practiceid == payMethodResultPanel.couponsused.practice
                                && (o.istopcpq == 1 ? o.tpids == payMethodResultPanel.couponsused.topping : true)
                                && o.freeflag == 0).Sum(o => o.count);

                            // No matching portion on the order: in name mode the coupon is added
                            // to the list with the flag false, in delete mode its panel is tagged
                            // "delete" and passed to the close handler.
                            if (dishesCount == 0)
                            {
                                if (!GetOrDeleteBool)
                                {
                                    couponsDishesName = PublicClass.SetCheckCouponsDishesName(couponsDishesName, payMethodResultPanel.couponsused, false);
                                }
                                else
                                {
                                    payMethodResultPanel.Tag = "delete";
                                    WeiShengHuoCoupon_CloseButtonClick(payMethodResultPanel, null);
                                }
                            }
                            else if (dishesCount < GetCouponTemplateidCount(payMethodResultPanel.couponsused))
                            {
                                if (!GetOrDeleteBool)
                                {
                                    couponsDishesName = PublicClass.SetCheckCouponsDishesName(couponsDishesName, payMethodResultPanel.couponsused, true);
                                }
                                else
                                {
                                    payMethodResultPanel.Tag = "delete";
                                    WeiShengHuoCoupon_CloseButtonClick(payMethodResultPanel, null);
                                }
                            }
                        }
                    }
                }
                return couponsDishesName;
            }
            catch (Exception)
            {
                // Any exception stops the walk and returns whatever names were gathered so far, so
                // the caller may get a partial list.
                return couponsDishesName;
            }
        }

        /// <summary>
        /// 获取同一菜品券的使用张数
        /// </summary>
        /// <param name="couponsusedTmp"></param>
        /// <returns></returns>
        private double GetCouponTemplateidCount(couponsusedClass couponsusedTmp)
        {
            // Counts coupon panels of the same pay method whose coupon has the same dish number,
            // price, practice and topping; unlike the menu match, toppings are always compared.
            int couponsCount = 0;
            try
            {
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        var payMethodResultPanel = item as PayMethodResultPanel;
                        // When called from CheckCouponsDishes the panel being checked meets all
                        // these tests itself, so the result there is at least 1.
                        if (payMethodResultPanel.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID
                            && payMethodResultPanel.PayMethodModel.pmid == PublicClass.Pmid802
                            && payMethodResultPanel.couponsused != null
                            && payMethodResultPanel.couponsused.dishesno == couponsusedTmp.dishesno
                            && payMethodResultPanel.couponsused.price == couponsusedTmp.price
                            && payMethodResultPanel.couponsused.practice == couponsusedTmp.practice
                            && payMethodResultPanel.couponsused.topping == couponsusedTmp.topping)
                        {
                            couponsCount++;
                        }
                    }
                }
                return couponsCount;
            }
            catch (Exception ex)
            {
                // On an error the count gathered so far is logged and returned.
                WriteLog("GetCouponTemplateidCount出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return couponsCount;
            }
        }

        /// <summary>
        /// 打开CheckCouponsDishesWindow窗口
        /// </summary>
        /// <param name="CheckCouponsDishesNameTmp"></param>
        private void LoadFunctionPanel(string CheckCouponsDishesNameTmp)
        {
            try
            {
                // The window is found by plugin type and gets the names through Register before
                // its control is fetched.
                var getPluginByTypeTmp = Commons.Public.GetPluginByType("CheckCouponsDishesWindow");
                if (getPluginByTypeTmp != null)
                {
                    WriteLog("打开CheckCouponsDishesWindow窗口");
                    getPluginByTypeTmp.Register(CheckCouponsDishesNameTmp);
                    var wTmp = getPluginByTypeTmp.GetContentControl() as Window;
                    // Owned by this window and shown modally with a 70% opaque background, so the
                    // caller waits here until it is closed before the coupons are removed.
                    wTmp.Owner = this;
                    wTmp.ShowInTaskbar = false;
                    wTmp.Background.Opacity = 0.7;
                    wTmp.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("SettleAccountsMain, LoadFunctionPanel[错误]:", ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取gdOrder数量
        /// </summary>
        private void GetgdOrderCount()
        {
            try
            {
                // Every counter in the three lists is set back to zero first, so when corner marks
                // are switched off the method returns with all counts at zero.
                foreach (var item in GetDishesCountListCls)
                {
                    item.Count = 0;
                }
                foreach (var item in GetDishesTypeCountListCls)
                {
                    item.Count = 0;
                }
                foreach (var item in twoDishesCategoryCountList)
                {
                    item.Count = 0;
                }
                if (Commons.Public.CornerMarkOnOffBool == false)
                {
                    return;
                }
                // Group header controls are skipped; only OrderControl children add to the
                // counters.
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    if (gdOrder.Children[i].GetType() == typeof(GroupControl))
                    {

                    }
                    else
                    {
                        var OrderEditTmp = gdOrder.Children[i] as OrderControl;
                        if (OrderEditTmp != null)
                        {
                            // Ordinary lines, neither spell-food nor with a nonzero packageZfFlag,
                            // go to the dish counter with DishesType 0; the type and second-level
                            // category counters are raised only when that dish counter exists.
                            if (OrderEditTmp.MenuCls.Spellfood == null && OrderEditTmp.MenuCls.packageZfFlag == 0)
                            {
                                var getDishesCountClassTmp = GetDishesCountListCls.Where(s => s.DishesId == OrderEditTmp.MenuCls.dishesId && s.DishesType == 0).FirstOrDefault();
                                if (getDishesCountClassTmp != null)
                                {
                                    getDishesCountClassTmp.Count += OrderEditTmp.MenuCls.count;

                                    //菜品类型Rcid
                                    int tempRcId = getDishesCountClassTmp.RcId;
                                    //菜品Rcid
                                    var dishes = setRequestsClass.dihsesListKd.Where(o => o.dishesid == OrderEditTmp.MenuCls.dishesId).FirstOrDefault();
                                    if (dishes != null)
                                    {
                                        if (dishes.fatherrcid != 0)
                                        {
                                            tempRcId = dishes.fatherrcid;
                                        }
                                        else
                                        {
                                            tempRcId = dishes.rcid;
                                        }
                                    }

                                    var getDishesTypeCountClassTmp = GetDishesTypeCountListCls.Where(s => s.RcId == tempRcId).FirstOrDefault();
                                    if (getDishesTypeCountClassTmp != null)
                                    {
                                        getDishesTypeCountClassTmp.Count += OrderEditTmp.MenuCls.count;
                                    }

                                    // The second-level category counter is keyed by the line's own
                                    // rcId, not by the father category.
                                    var twoDishesCategoryCls = twoDishesCategoryCountList.Where(s => s.RcId == OrderEditTmp.MenuCls.rcId).FirstOrDefault();
                                    if (twoDishesCategoryCls != null)
                                    {
                                        twoDishesCategoryCls.Count += OrderEditTmp.MenuCls.count;
                                    }
                                }

                            }
                            else if (OrderEditTmp.MenuCls.SpellfoodType == 0)
                            {
                                var getDishesCountClassTmp = GetDishesCountListCls.Where(s => s.DishesId == OrderEditTmp.MenuCls.dishesId && s.DishesType == 1).FirstOrDefault();
                                if (getDishesCountClassTmp != null)
                                {
                                    getDishesCountClassTmp.Count += OrderEditTmp.MenuCls.count;
                                    var getDishesTypeCountClassTmp = GetDishesTypeCountListCls.Where(s => s.RcId == getDishesCountClassTmp.RcId).FirstOrDefault();
                                    if (getDishesTypeCountClassTmp != null)
                                    {
                                        getDishesTypeCountClassTmp.Count += OrderEditTmp.MenuCls.count;
                                    }

                                    var twoDishesCategoryCls = twoDishesCategoryCountList.Where(s => s.RcId == OrderEditTmp.MenuCls.rcId).FirstOrDefault();
                                    if (twoDishesCategoryCls != null)
                                    {
                                        twoDishesCategoryCls.Count += OrderEditTmp.MenuCls.count;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged; counters already raised keep their partial values.
                Api.WriteLog("中快,显示菜品角标[错误]：", ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// 中快,计算菜品/菜品种类数量
        /// </summary>
        private void GetDishesCountAndDishesTypeCount()
        {
            try
            {
                // Gathers the MenuCls of every OrderControl, skipping group headers, so the later
                // filters can compare lines with each other.
                List<MenuClass> allOrders = new List<MenuClass>();
                foreach (var item in gdOrder.Children)
                {
                    if (item.GetType() == typeof(GroupControl))
                    {

                    }
                    else
                    {
                        var OrderEditTmp = item as OrderControl;
                        if (OrderEditTmp != null)
                        {
                            allOrders.Add(OrderEditTmp.MenuCls);
                        }
                    }
                }

                var unreturnedOrders = new List<MenuClass>();
                foreach (var item in allOrders)
                {
                    // A line counts only if its count is positive and no line has it as its
                    // back-bill entry. An empty backbilldetailedid becomes null and an empty
                    // billdetailedid becomes "", so lines without ids never match one another and
                    // are kept.
                    if (item.count > 0 && allOrders.Where(s => (string.IsNullOrEmpty(s.backbilldetailedid) ? null : s.backbilldetailedid) == (string.IsNullOrEmpty(item.billdetailedid) ? "" : item.billdetailedid)).Count() == 0)
                    {
                        unreturnedOrders.Add(item);
                    }
                }

                double myDishesCountVariable = 0;
                double myDishesTypeCountVariable = 0;
                var mydishesList = new List<MenuClass>();
                foreach (var item in unreturnedOrders)
                {
                    if (item.Spellfood == null)
                    {
                        // Outside spell-food, plain dishes (packageFlag 0) and package lines with
                        // a nonzero packageZfFlag add to the count; package lines whose
                        // packageZfFlag is 0 are left out.
                        if (item.packageFlag == 0 || (item.packageFlag == 1 && item.packageZfFlag != 0))
                        {
                            //获取数量
                            myDishesCountVariable += item.count;

                            //获取菜品菜品种类
                            mydishesList.Add(item);
                        }
                    }
                    else if (item.SpellfoodType == 1)
                    {
                        myDishesCountVariable += item.count;
                        mydishesList.Add(item);
                    }
                }
                // copies shows the summed portion count, e.g. lines of 2 and 1.5 show "3.5".
                copies.Text = myDishesCountVariable.ToString();

                // The comma-wrapped string holds the dish ids already done; searching for ",id,"
                // keeps id 1 from matching ",12,".
                string myIdTmpWhere = ",";
                foreach (var item in mydishesList)
                {
                    if (myIdTmpWhere.IndexOf("," + item.dishesId.ToString() + ",") > -1)
                    {

                    }
                    else
                    {
                        myIdTmpWhere += item.dishesId + ",";
                        var myMenuListTmp = mydishesList.Where(s => s.dishesId == item.dishesId).ToList();
                        // A dish with several lines counts one kind for its first line plus one
                        // for each later line whose changed name, dnId, remark, practices and
                        // toppings differ from every kept line.
                        if (myMenuListTmp.Count > 1)
                        {
                            var myListTmp = new List<MenuClass>();
                            myListTmp.Add(myMenuListTmp[0]);
                            myDishesTypeCountVariable += 1;

                            for (int i = 1; i < myMenuListTmp.Count; i++)
                            {
                                var myDishesClsTmp = myMenuListTmp[i];
                                bool jump = false;
                                // E.g. three lines of one dish, two alike and one with a different
                                // remark: the like line sets jump and is skipped, the other is
                                // kept, so the dish adds 2 kinds.
                                foreach (var keptDish in myListTmp)
                                {
                                    if (myDishesClsTmp.changDishesName == keptDish.changDishesName && myDishesClsTmp.dnId == keptDish.dnId
                                    && myDishesClsTmp.remark == keptDish.remark && dishesApiClass.CheckEntity(myDishesClsTmp.orderPractices, keptDish.orderPractices)
                                    && dishesApiClass.CheckEntityToppingsNew(myDishesClsTmp.toppingsList, keptDish.toppingsList, false))
                                    {
                                        jump = true;
                                        break;
                                    }
                                }
                                if (!jump)
                                {
                                    // A line that differs but has a negative count takes one kind
                                    // away rather than being kept.
                                    if (myDishesClsTmp.count < 0)
                                    {
                                        myDishesTypeCountVariable -= 1;
                                    }
                                    else
                                    {
                                        myListTmp.Add(myDishesClsTmp);
                                        myDishesTypeCountVariable += 1;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // A dish with only one line adds exactly one kind.
                            myDishesTypeCountVariable += 1;
                        }
                    }
                }
                kinds.Text = myDishesTypeCountVariable.ToString();
            }
            catch (Exception ex)
            {

                // On an error the text fields keep whatever was last written to them.
                Api.WriteLog("中快,计算菜品/菜品种类数量[错误]：", ex.Message + ex.StackTrace);
            }
        }

        #endregion 追加下单相关

        #region 优惠方案

        /// <summary>
        /// 检查结算信息
        /// </summary>
        /// <param name="operationModeTmp">（1正常  2 按子单结账）</param>
        /// <returns></returns>
        private bool PosApicheckOutPreview(int operationModeTmp, int automatchdiscountTmp, out string msg, out string code, out List<getMenuByTableModel> list, out List<getGqlist> GqListOut)
        {
            // Outputs start as false, empty strings and empty lists, so a failure before the
            // preview call returns these defaults.
            bool b = false;
            msg = "";
            code = "";
            list = new List<getMenuByTableModel>();
            GqListOut = new List<getGqlist>();
            try
            {
                checkOutPreviewClass checkOutPreview;
                // Builds the preview request from the current bill, table card number and packing
                // amount; the packing text must parse as a number, otherwise the exception is
                // caught and false is returned.
                SetcheckOutPreviewCls(KCType.Tag.ToString(), 1, SAM_MenuModel.billid, SAM_MenuModel.billno, txtbTablecardnumber.Text.Trim(), double.Parse(TxtbpackingAmount.Text), 0, out checkOutPreview);
                checkOutPreview.checkoutreq.automatchdiscount = automatchdiscountTmp;
                checkOutPreview.operationMode = operationModeTmp;

                // When paylines is 0 the request carries gzBillId instead of the bill id set
                // above.
                if (SAM_MenuModel.paylines == 0)
                {
                    checkOutPreview.billid = gzBillId;
                }

                b = KCFunctionApiClass.ApicheckOutPreview(checkOutPreview, out msg, out code, out list, out GqListOut, true);
                // A non-empty sold-out list from the preview hands control to the sold-out window,
                // and its result and outputs replace those of the first call.
                if (GqListOut != null && GqListOut.Count > 0)
                {
                    b = LoadFastFoodSoldOutWindowContorl(operationModeTmp, automatchdiscountTmp, GqListOut, out msg, out code, out list, out GqListOut);
                }

                return b;
            }
            catch (Exception)
            {

                return b;
            }
        }

        /// <summary>
        /// 中快, 打开FastFoodSoldOutWindowContorl(沽清)窗口
        /// </summary>
        /// <param name="GqListTmp"></param>
        /// <returns></returns>
        private bool LoadFastFoodSoldOutWindowContorl(int operationModeTmp, int automatchdiscountTmp, List<getGqlist> GqListTmp, out string msg, out string code, out List<getMenuByTableModel> list, out List<getGqlist> GqListOut)
        {
            // Outputs are reset here, so when no plugin is found the method returns true with
            // empty outputs.
            msg = "";
            code = "";
            list = new List<getMenuByTableModel>();
            GqListOut = new List<getGqlist>();
            try
            {
                // Unlike the coupon window, this plugin is found by name.
                var getPluginByTypeTmp = Commons.Public.GetPluginByName("FastFoodSoldOutWindowContorl");
                if (getPluginByTypeTmp != null)
                {
                    WriteLog("打开FastFoodSoldOutWindowContorl窗口");
                    getPluginByTypeTmp.Register(GqListTmp);
                    var wTmp = getPluginByTypeTmp.GetContentControl() as Window;
                    wTmp.Owner = this;
                    wTmp.ShowInTaskbar = false;
                    wTmp.Background.Opacity = 0.7;
                    var result = wTmp.ShowDialog();
                    // Only a true dialog result goes on; a closed or cancelled dialog returns
                    // false.
                    if (result.Value)
                    {
                        #region 原始数量

                        // The quantity text is captured before any order lines are removed and
                        // written back after the second preview, so that field keeps the value it
                        // had before.
                        string OriginalQty = "";
                        if (checkQuantitynoAmountOrderno())
                        {
                            OriginalQty = getStringQuantitynoAmountOrderno();
                        }

                        #endregion 原始数量

                        #region 删除沽清菜品

                        // The removals run through the window's dispatcher; for each sold-out
                        // entry the order is walked from the end, using i - 1 as the index, and
                        // every line with the same dish number and dnId is selected as orderEdit.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (var getgqlistClsTmp in GqListTmp)
                            {
                                if (getgqlistClsTmp != null)
                                {
                                    for (int i = gdOrder.Children.Count; i > 0; i--)
                                    {
                                        if (gdOrder.Children[i - 1].GetType() == typeof(GroupControl))
                                        {

                                        }
                                        else
                                        {
                                            var OrderEditTmp = gdOrder.Children[i - 1] as OrderControl;
                                            if (OrderEditTmp != null)
                                            {
                                                if (OrderEditTmp.MenuCls.dishesNo == getgqlistClsTmp.dishesNo
                                                    && Convert.ToInt32(OrderEditTmp.MenuCls.dnId) == getgqlistClsTmp.dnId)
                                                {
                                                    orderEdit = OrderEditTmp;
                                                    // Each match raises the function-panel click with
                                                    // data "06" on the selected line, which the region
                                                    // label names as removing the sold-out dish.
                                                    FunctionCtl_CellClick(new Label() { Tag = new FunctionControlConfigDataViewModel { data = "06" } }, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }));

                        #endregion 删除沽清菜品

                        #region 检查预结

                        // The preview request is rebuilt after the removals so it reflects the
                        // remaining dishes.
                        checkOutPreviewClass checkOutPreview;
                        SetcheckOutPreviewCls(KCType.Tag.ToString(), 1, SAM_MenuModel.billid, SAM_MenuModel.billno, txtbTablecardnumber.Text.Trim(), double.Parse(TxtbpackingAmount.Text), 0, out checkOutPreview);
                        checkOutPreview.checkoutreq.automatchdiscount = automatchdiscountTmp;
                        checkOutPreview.operationMode = operationModeTmp;
                        // If the removals left no dishes, or the request has no order part, the
                        // checkout stops with false.
                        if ((checkOutPreview.orderdishesreq != null && checkOutPreview.orderdishesreq.dishesList != null &&
                                checkOutPreview.orderdishesreq.dishesList.Count == 0) || checkOutPreview.orderdishesreq == null)
                        {
                            Api.WriteLog("LoadFastFoodSoldOutWindowContorl:", "发起结账后存在沽清删除沽清后点菜列表空");

                            return false;
                        }

                        if (SAM_MenuModel.paylines == 0)
                        {
                            checkOutPreview.billid = gzBillId;
                        }

                        // The return value of this second preview is ignored; only its outputs
                        // reach the caller, and success depends on the window's choice.
                        KCFunctionApiClass.ApicheckOutPreview(checkOutPreview, out msg, out code, out list, out GqListOut, true);

                        #endregion 检查预结

                        #region 判断原始数量

                        if (!string.IsNullOrEmpty(OriginalQty))
                        {
                            txtQuantitynoAmountOrderno.Text = OriginalQty;
                        }

                        #endregion 判断原始数量

                        // A window Tag of "2" is the return-to-menu choice and makes the checkout
                        // stop with false even after the second preview.
                        if (wTmp.Tag.ToString() == "2") //返回菜单
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and treated as a failed checkout.
                Api.WriteLog($"SettleAccountsMain, LoadFastFoodSoldOutWindowContorl[出错]:", $"{ex.Message}{ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// 中快,获取优惠方案信息
        /// </summary>
        /// <param name="ActivityInfoBool"></param>
        /// <returns></returns>
        private ActivityInfo GetActivityInfo(out bool ActivityInfoBool)
        {
            // The flag is false only when the preview itself reports failure; a successful preview
            // without code "0" or without results still returns null with the flag true.
            ActivityInfoBool = true;
            try
            {
                string msg;
                string code;
                List<getMenuByTableModel> previewMenus;
                List<getGqlist> GqListOut;
                // Previews as a normal checkout (mode 1) with automatic discount matching set to
                // 1.
                if (PosApicheckOutPreview(1, 1, out msg, out code, out previewMenus, out GqListOut))
                {
                    if (code == "0" && previewMenus != null && previewMenus.Count > 0)
                    {
                        // The menu model is reset and then replaced by the first preview entry, so
                        // later checkout steps use the previewed totals.
                        SAMMenuModel_Init();
                        SAM_MenuModel = previewMenus[0];
                        // A discount id of zero or less clears the activity selection and calls
                        // setModulationInterface(false); a positive id calls it with true.
                        if (previewMenus[0].discountid <= 0)
                        {
                            NewSelectionActivityInfo();
                            setModulationInterface(false);
                        }
                        else
                        {
                            setModulationInterface(true);
                        }

                        // An id of zero or less is returned as -1, e.g. discountid 0 gives
                        // activityId -1 with totalconsume as the price.
                        return new ActivityInfo()
                        {
                            activityId = previewMenus[0].discountid <= 0 ? -1 : previewMenus[0].discountid,
                            activityName = previewMenus[0].discountname,
                            activityType = previewMenus[0].dstype,
                            price = previewMenus[0].totalconsume,
                            fullamount = previewMenus[0].discountamount,
                            mutualpmid = previewMenus[0].mutualpmid
                        };
                    }
                }
                else
                {
                    ActivityInfoBool = false;
                }
                return null;
            }
            catch
            {
                // Exceptions return null and leave the flag true, the same as a preview with no
                // usable result.
                return null;
            }
        }

        #endregion 优惠方案
    }
}
