/*
 * Works out the money side of a quick-service order in the checkout window: the deposit row, the
 * order totals and the per-package group subtotals. CollectDeposit adds one DepositControl at the
 * top of the list, and CalculateDeposit sets its amount from the on-screen order lines.
 * gdOrderCompute walks the order's MenuClass lines and builds a fresh getMenuByTableModel. It sums
 * gross consumption, free, discount, special-offer and repurchase reductions, then applies
 * promotions and a rounding mode. GetGroupList then reads that model's item list and rebuilds each
 * GroupModel's price through setGroupPrice, so it depends on the list gdOrderCompute or the
 * promotion service filled in.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.FastFood.FastFoodControl;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Models.SettleAccounts;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.Service.Dishes;
    using PelvaVia.Catering.UIs.PublicForms;
    using PelvaVia.Catering.UIs.WpfPos.Deposit;
    using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// 计算应收押金
        /// </summary>
        void CalculateDeposit()
        {
            // Any exception is swallowed here, so a failure leaves the deposit control showing
            // whatever amount it had before.
            try
            {
                // CollectDeposit assigns depositControl before calling this, so the guard passes
                // there; before a deposit row exists nothing is calculated.
                if (depositControl == null) return;
                // DepositType 0 charges one flat DepositAmount whatever the order holds; any other
                // value charges DepositAmount per counted person.
                if (Public.DepositType == 0)
                {
                    depositControl.SetDepositAmount(Public.DepositAmount);
                }
                else
                {
                    int peopleCount = 0;
                    // The headcount comes from the order controls on screen, not from a model
                    // list, so it follows what the grid currently shows.
                    foreach (var item in gdOrder.Children)
                    {
                        // Group header rows are skipped; every other child is cast to OrderControl
                        // to read its MenuClass.
                        if (item.GetType() == typeof(GroupControl)) continue;
                        MenuClass menuClass = (item as OrderControl).MenuCls;
                        // A line counts only when some entry in dihsesListKd has the same dish
                        // number and isstatisticspepoledishes == 1; its count is truncated to int
                        // before being added.
                        if (setRequestsClass.dihsesListKd.Where(o => o.isstatisticspepoledishes == 1 && o.dishesno == menuClass.dishesNo).Count() <= 0) continue;
                        peopleCount += (int)menuClass.count;
                    }
                    // With no qualifying lines a default headcount is used, e.g.
                    // KcDefaultOrderNumber 2 and DepositAmount 10 give a deposit of 20.
                    if (peopleCount == 0)
                    {
                        depositControl.SetDepositAmount(Public.KcDefaultOrderNumber * Public.DepositAmount);
                    }
                    else
                    {
                        // Example: qualifying lines with counts 2 and 1 and DepositAmount 10 give
                        // 3 * 10 = 30.
                        depositControl.SetDepositAmount(peopleCount * Public.DepositAmount);
                    }
                }
            }
            catch { }
        }

        #region 是否开启押金业务
        /// <summary>
        /// 押金查询
        /// </summary>
        void DepositQuery()
        {
            // Any failure opening the query window is ignored without logging.
            try
            {
                DepositQueryWindow depositQueryWindow = new DepositQueryWindow()
                {
                    Owner = this
                };
                // ShowDialog blocks this window until the query window is closed, since it is
                // owned by this window.
                depositQueryWindow.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 收押金：就是在点餐界面在最开始添加一个窗体，即收取押金的金额
        /// </summary>
        void CollectDeposit()
        {
            try
            {
                // No deposit row is added once at least one payment line exists or when the
                // deposit feature is switched off (IsOpenDeposit 0).
                if (SAM_MenuModel.paylines >= 1 || Public.IsOpenDeposit == 0) return;
                // Only one deposit row is allowed per order; a second attempt shows the reminder
                // text from resource m_202111160948 and stops.
                if (depositControl != null)
                {
                    SimpleReminder simpleReminder = new SimpleReminder(Application.Current.FindResource("m_202111160948").ToString(), 2);
                    simpleReminder.ShowDialog();
                    return;
                }
                // The field is assigned before CalculateDeposit runs, because that method returns
                // at once while depositControl is null.
                depositControl = new DepositControl(0);
                // The control's ChaHao event is routed to DepositControlDelete, which is how the
                // row gets removed again.
                depositControl.ChaHao += new System.EventHandler(DepositControlDelete);
                CalculateDeposit();
                // Inserting at index 0 keeps the deposit row above all order lines in gdsp.
                gdsp.Children.Insert(0, depositControl);
                // RefreshLeft runs after the insert so the left panel reflects the new row.
                RefreshLeft();
            }
            catch (Exception ex)
            {
                // Unlike CalculateDeposit and DepositQuery, failures here are written to the log
                // with message and stack trace.
                WriteLog($"CollectDeposit(收押金)错误：{ex.Message + ex.StackTrace}");
            }
        }
        #endregion

        /// <param name="gdOrderMenuListClass"></param>
        /// <param name="CanHeFlag"></param>
        getMenuByTableModel gdOrderCompute(List<MenuClass> gdOrderMenuListClass,
            int CanHeFlag, int MainFunctionTypeInt = 1)
        {
            // Totals are built on a new model on every call, so nothing carries over from an
            // earlier calculation except what the constructor sets.
            getMenuByTableModel getMenuByTableCls = new getMenuByTableModel();
            // The quick-service table number is filled in only when the new model has no table
            // number.
            if (string.IsNullOrEmpty(getMenuByTableCls.tableno))
            {
                getMenuByTableCls.tableno = FastFoodClass.KCtableNo;
            }
            // The dining type is stored as given; value 3 also triggers the packing fee further
            // down.
            getMenuByTableCls.dningtype = CanHeFlag;
            foreach (MenuClass MenuClsTmp in gdOrderMenuListClass)
            {
                // Lines with id -10086 are left out of every total and of the promotion list
                // below.
                if (MenuClsTmp.id == -10086) continue;
                // packageZfFlag 0 counts the dish's own price; 2 counts only the add-on surcharge;
                // any other value adds no base amount, though toppings and practices below may
                // still count.
                if (MenuClsTmp.packageZfFlag == 0)
                {
                    // The three branches differ in quantity: ordinary dishes use count,
                    // isNoWeighing 1 dishes use czCount, and everything else (for example
                    // packageFlag non-zero) uses count and also pulls in add-on lines.
                    if (MenuClsTmp.isNoWeighing == 0 && MenuClsTmp.packageFlag == 0)
                    {
                        //正常菜品 || 已经下单赠菜的菜品
                        if (MenuClsTmp.mealmarkflag == 0)
                        {
                            // Each line amount is rounded to 2 decimals away from zero before
                            // being added, and the running sum is rounded again, e.g. pricea 12.5
                            // and count 3 add 37.5 to consume.
                            getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(MenuClsTmp.pricea * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);//round（实际价格*数量）2位小数
                            // Free lines stay in consume and are also added to freeamount, so the
                            // later subtraction nets them out of totalconsume.
                            if (MenuClsTmp.freeflag == 1)
                            {
                                getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(MenuClsTmp.pricea * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            // discountscheme collects the reduction, the part of pricea not kept
                            // by discount (read as a percentage), times quantity.
                            if (MenuClsTmp.dandiscountflag == 1)//是否单品折扣：1是0否
                            {
                                getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(MenuClsTmp.pricea * (1 - MenuClsTmp.discount / 100) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            // The gap between pricea and price, times quantity, is recorded as the
                            // special-offer reduction.
                            if (MenuClsTmp.specialOffer == 1)
                            {
                                getMenuByTableCls.specialoffer = Math.Round(getMenuByTableCls.specialoffer + Math.Round((MenuClsTmp.pricea - MenuClsTmp.price) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            // Only buyagainflag 2 records a repurchase reduction, computed from
                            // buyagaindiscount the same way as the dish discount.
                            if (MenuClsTmp.buyagainflag == 2)
                            {
                                getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round(MenuClsTmp.pricea * (1 - MenuClsTmp.buyagaindiscount / 100) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    }
                    else if (MenuClsTmp.isNoWeighing == 1 && MenuClsTmp.packageFlag == 0)
                    {
                        //不參與稱重的正常菜品 || 已经下单赠菜的菜品时
                        if (MenuClsTmp.mealmarkflag == 0)
                        {
                            // Same rules as the branch above, but quantity is czCount instead of
                            // count.
                            getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(MenuClsTmp.pricea * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);//round（实际价格*数量）2位小数
                            if (MenuClsTmp.freeflag == 1)
                            {
                                getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(MenuClsTmp.pricea * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            if (MenuClsTmp.dandiscountflag == 1)//是否单品折扣：1是0否
                            {
                                getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(MenuClsTmp.pricea * (1 - MenuClsTmp.discount / 100) * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            if (MenuClsTmp.specialOffer == 1)
                            {
                                getMenuByTableCls.specialoffer = Math.Round(getMenuByTableCls.specialoffer + Math.Round((MenuClsTmp.pricea - MenuClsTmp.price) * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            if (MenuClsTmp.buyagainflag == 2)
                            {
                                getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round(MenuClsTmp.pricea * (1 - MenuClsTmp.buyagaindiscount / 100) * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    }
                    else
                    {
                        //正常赠菜菜品
                        if (MenuClsTmp.mealmarkflag == 0)
                        {
                            // Same base amount and reductions as an ordinary dish; the difference
                            // is the add-on handling inside the free and discount blocks.
                            getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(MenuClsTmp.pricea * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            if (MenuClsTmp.freeflag == 1)
                            {
                                getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(MenuClsTmp.pricea * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                //赠菜菜品如果有加价菜也算入赠菜金额
                                //查询当前菜品有没有加价菜
                                foreach (MenuClass MenuClsTmp1 in gdOrderMenuListClass.Where(o => o.packagedetailedid == MenuClsTmp.packagedetailedid && o.packageZfFlag == 2 && o.rpjiajiaAmount > 0))
                                {
                                    getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(MenuClsTmp1.rpjiajiaAmount * MenuClsTmp1.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }
                            }
                            if (MenuClsTmp.dandiscountflag == 1)//是否单品折扣：1是0否
                            {
                                getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(MenuClsTmp.pricea * (1 - MenuClsTmp.discount / 100) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                //如果有加价菜也要算入赠菜折扣,需要计算折扣
                                //查询当前菜品有没有加价菜
                                foreach (MenuClass MenuClsTmp2 in gdOrderMenuListClass.Where(o => o.packagedetailedid == MenuClsTmp.packagedetailedid && o.packageZfFlag == 2 && o.rpjiajiaAmount > 0))
                                {
                                    getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(MenuClsTmp2.rpjiajiaAmount * (1 - MenuClsTmp.discount / 100) * MenuClsTmp2.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }
                            }
                            if (MenuClsTmp.specialOffer == 1)
                            {
                                getMenuByTableCls.specialoffer = Math.Round(getMenuByTableCls.specialoffer + Math.Round((MenuClsTmp.pricea - MenuClsTmp.price) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            if (MenuClsTmp.buyagainflag == 2)
                            {
                                getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round(MenuClsTmp.pricea * (1 - MenuClsTmp.buyagaindiscount / 100) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    }
                }
                else if (MenuClsTmp.packageZfFlag == 2) //加价菜
                {
                    // Add-on lines contribute rpjiajiaAmount times count with no free, discount or
                    // mealmarkflag checks at this step.
                    getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(MenuClsTmp.rpjiajiaAmount * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                }

                // Toppings and practices are counted for any packageZfFlag as long as the line's
                // mealmarkflag is 0.
                if (MenuClsTmp.mealmarkflag == 0)
                {
                    //加料
                    List<Tuple<int, double, int, double>> tmpToppingDic = new List<Tuple<int, double, int, double>>();
                    foreach (Toppings ToppingsTmp in MenuClsTmp.toppingsList)
                    {
                        if (tmpToppingDic.Where(s => s.Item1 == ToppingsTmp.tpid).Count() > 0)
                        {
                            // The new addprice is added to the stored price, then capped, e.g. two
                            // entries of 3 with maxaddprice 5 give 6, capped to 5.
                            double addToppingPrice = tmpToppingDic.Where(s => s.Item1 == ToppingsTmp.tpid).First().Item2 + ToppingsTmp.addprice;
                            // maxaddprice -1 means no cap.
                            if (addToppingPrice > ToppingsTmp.maxaddprice && ToppingsTmp.maxaddprice != -1)
                            {
                                addToppingPrice = ToppingsTmp.maxaddprice;
                            }
                            // A positive tpreceivableamount replaces the summed or capped price
                            // outright.
                            if (ToppingsTmp.tpreceivableamount > 0)
                            {
                                addToppingPrice = ToppingsTmp.tpreceivableamount;
                            }
                            // The old entry is removed and the merged one appended, so merged
                            // tpids move to the end; the sums are unaffected by that order.
                            tmpToppingDic.RemoveAll(s => s.Item1 == ToppingsTmp.tpid);
                            tmpToppingDic.Add(new Tuple<int, double, int, double>(ToppingsTmp.tpid, addToppingPrice, ToppingsTmp.isfree, ToppingsTmp.discount));
                        }
                        else
                        {
                            // The first entry for a tpid gets the same cap and receivable override
                            // as merged ones.
                            double addToppingPrice = ToppingsTmp.addprice;
                            if (addToppingPrice > ToppingsTmp.maxaddprice && ToppingsTmp.maxaddprice != -1)
                            {
                                addToppingPrice = ToppingsTmp.maxaddprice;
                            }
                            if (ToppingsTmp.tpreceivableamount > 0)
                            {
                                addToppingPrice = ToppingsTmp.tpreceivableamount;
                            }
                            tmpToppingDic.Add(new Tuple<int, double, int, double>(ToppingsTmp.tpid, addToppingPrice, ToppingsTmp.isfree, ToppingsTmp.discount));
                        }
                    }
                    foreach (var circle in tmpToppingDic)
                    {
                        // Each merged topping is added once, not multiplied by the dish count;
                        // when count is 0 or negative the amount is subtracted instead.
                        getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(MenuClsTmp.count > 0 ? circle.Item2 : (circle.Item2 * -1), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);

                        // Any non-zero isfree from the merged entry puts the topping amount into
                        // freeamount.
                        if (circle.Item3 != 0)
                        {
                            getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(MenuClsTmp.count > 0 ? circle.Item2 : (circle.Item2 * -1), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                        }

                        // Item4 of 100 means no topping discount; e.g. merged price 5 and Item4 80
                        // add 5 * (1 - 0.8) = 1 to discountscheme.
                        if (circle.Item4 != 100)
                        {
                            //根据跟菜单计算折扣与复购折扣互斥,要么菜品折扣,要么复购折扣
                            if (MenuClsTmp.buyagainflag == 2)
                            {
                                getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round((MenuClsTmp.count > 0 ? circle.Item2 : (circle.Item2 * -1)) * (1 - MenuClsTmp.buyagaindiscount / 100), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round((MenuClsTmp.count > 0 ? circle.Item2 : (circle.Item2 * -1)) * (1 - circle.Item4 / 100), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    }
                    //计算做法
                    if (MenuClsTmp.orderPractices != null && MenuClsTmp.orderPractices.Count > 0)
                    {
                        foreach (disheprice col in MenuClsTmp.orderPractices)
                        {
                            // Practice fees apply only to lines whose own price was counted
                            // (packageZfFlag 0).
                            if (MenuClsTmp.packageZfFlag == 0 && MenuClsTmp.mealmarkflag == 0)
                            {
                                if (MenuClsTmp.isNoWeighing == 0)
                                {
                                    // For non-weighed dishes each practice costs practiceamount
                                    // per unit times count.
                                    getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(col.practiceamount * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);

                                    if (MenuClsTmp.freeflag != 0)
                                    {
                                        getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(col.practiceamount * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    }

                                    // Practice reductions are added only when the dish discount is
                                    // not 100; the repurchase branch inside still uses
                                    // buyagaindiscount, so a dish at discount 100 gets no practice
                                    // reduction of either kind.
                                    if (MenuClsTmp.discount != 100)
                                    {
                                        if (MenuClsTmp.buyagainflag == 2)
                                        {
                                            getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round(col.practiceamount * (1 - MenuClsTmp.buyagaindiscount / 100) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(col.practiceamount * (1 - MenuClsTmp.discount / 100) * MenuClsTmp.count, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        }
                                    }
                                }
                                else
                                {
                                    // For weighed dishes practicetype 0 is a flat fee charged
                                    // once, other types scale with weight, e.g. practiceamount 2
                                    // and czCount 1.5 give 2 flat versus 3 scaled.
                                    if (col.practicetype == 0)
                                    {
                                        getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(1 * col.practiceamount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        if (MenuClsTmp.freeflag != 0)
                                        {
                                            getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(col.practiceamount * (1 * 1), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        }
                                        if (MenuClsTmp.discount != 100)
                                        {
                                            if (MenuClsTmp.buyagainflag == 2)
                                            {
                                                getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round(col.practiceamount * (1 - MenuClsTmp.buyagaindiscount / 100) * 1, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(col.practiceamount * (1 - MenuClsTmp.discount / 100) * 1, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + Math.Round(MenuClsTmp.czCount * col.practiceamount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        if (MenuClsTmp.freeflag != 0)
                                        {
                                            getMenuByTableCls.freeamount = Math.Round(getMenuByTableCls.freeamount + Math.Round(col.practiceamount * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        }
                                        if (MenuClsTmp.discount != 100)
                                        {
                                            if (MenuClsTmp.buyagainflag == 2)
                                            {
                                                getMenuByTableCls.buyagainsale = Math.Round(getMenuByTableCls.buyagainsale + Math.Round(col.practiceamount * (1 - MenuClsTmp.buyagaindiscount / 100) * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                getMenuByTableCls.discountscheme = Math.Round(getMenuByTableCls.discountscheme + Math.Round(col.practiceamount * (1 - MenuClsTmp.discount / 100) * MenuClsTmp.czCount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Only dining type 3 adds the packing fee from getPacking; it goes into consume and is
            // reduced by none of the free or discount figures.
            if (CanHeFlag == 3)
            {
                //计算打包加收参数计算 是否开启打包加收  1开,0关 
                getMenuByTableCls.packing = getPacking(gdOrderMenuListClass);
                getMenuByTableCls.consume = Math.Round(getMenuByTableCls.consume + getMenuByTableCls.packing, 2, MidpointRounding.AwayFromZero);
            }

            // The net total is consume minus every reduction; discountamount and dicountamount
            // aren't set in this method, so they subtract whatever the new model holds.
            getMenuByTableCls.totalconsume = Math.Round(getMenuByTableCls.consume - getMenuByTableCls.freeamount - getMenuByTableCls.discountscheme - getMenuByTableCls.discountamount - getMenuByTableCls.specialoffer - getMenuByTableCls.buyagainsale - getMenuByTableCls.dicountamount, 2, MidpointRounding.AwayFromZero);


            //计算促销
            try
            {
                // Promotions are requested only for backgroundType 1 or 2 and when
                // MainFunctionTypeInt is not 0; other settings keep the totals above.
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        if (MainFunctionTypeInt != 0)
                        {
                            // The item list is rebuilt from the order lines here; GetGroupList
                            // later reads this list, so without a promotion call the model has no
                            // list from this method.
                            getMenuByTableCls.list = new List<getMenuByTableMenuListItem>();
                            foreach (MenuClass MenuClsTmp in gdOrderMenuListClass)
                            {
                                if (MenuClsTmp.id == -10086) continue;
                                getMenuByTableCls.list.Add(PublicClass.getMenuClassToMenuByTableMenuListItem(MenuClsTmp));
                            }
                            DishesQueryService dishesQueryService = new DishesQueryService();
                            // The returned model replaces the local one, and the rounding below
                            // acts on its totalconsume. If the call throws, the catch keeps the
                            // model built so far, list included.
                            getMenuByTableCls = dishesQueryService.GetPromotion(0, getMenuByTableCls);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex) { }

            #region ---订单总价类
            // The rounding mode from jejdvalue is applied last, after any promotion, and only to
            // totalconsume.
            switch (Public.jejdvalue)
            {
                case 1://1元
                    // Rounds up to a whole unit, e.g. 12.01 becomes 13.
                    getMenuByTableCls.totalconsume = Math.Ceiling(getMenuByTableCls.totalconsume);
                    break;
                case 2://10角
                    // Rounds down to a whole unit, e.g. 12.99 becomes 12; negative values move
                    // further from zero.
                    getMenuByTableCls.totalconsume = Math.Floor(getMenuByTableCls.totalconsume);
                    break;
                case 3://1角
                    // Rounds to a whole unit through decimal with halves away from zero, e.g. 12.5
                    // becomes 13.
                    getMenuByTableCls.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableCls.totalconsume), 0, MidpointRounding.AwayFromZero).ToString("F2"));
                    break;
                case 4://1分
                    // Rounds to one decimal, halves away from zero, e.g. 12.35 becomes 12.4.
                    getMenuByTableCls.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableCls.totalconsume), 1, MidpointRounding.AwayFromZero).ToString("F2"));
                    break;
                case 5://厘
                    // Rounds to two decimals, halves away from zero, through decimal and back to
                    // double.
                    getMenuByTableCls.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableCls.totalconsume), 2, MidpointRounding.AwayFromZero).ToString("F2"));
                    break;
                case 7://1毛
                    // Truncates to one decimal, e.g. 12.39 becomes 12.3.
                    getMenuByTableCls.totalconsume = Math.Floor(getMenuByTableCls.totalconsume * 10) / 10;
                    break;
                // Any other value, 6 included, leaves totalconsume as computed.
                default:
                    break;
            }
            #endregion

            return getMenuByTableCls;
        }

        /// <summary>
        /// 计算套餐分组金额，添加【加价菜、做法费、加料】
        /// </summary>
        /// <param name="groupList"></param>
        /// <param name="packidTmp"></param>
        /// <param name="AmountTmp"></param>
        void setGroupPrice(List<GroupModel> groupList, string packidTmp, double AmountTmp)
        {
            try
            {
                // The amount goes to the first group whose packid equals packidTmp; with no match
                // nothing changes, and any exception is ignored.
                if (groupList.Where(o => o.packid == packidTmp).Count() > 0)
                {
                    GroupModel groupModel = groupList.Where(o => o.packid == packidTmp).FirstOrDefault();
                    // The group price is kept at two decimals, halves away from zero, after each
                    // addition.
                    if (groupModel != null) groupModel.Price = Math.Round(groupModel.Price + AmountTmp, 2, MidpointRounding.AwayFromZero);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>获取分组信息</summary>
        private void GetGroupList(List<GroupModel> groupList, getMenuByTableModel getMenuByTableCls)
        {
            try
            {
                // Group prices are rebuilt only when the model has list items; otherwise they keep
                // their previous values and are not reset.
                if (getMenuByTableCls != null && getMenuByTableCls.list != null && getMenuByTableCls.list.Count > 0)
                {
                    foreach (var item in groupList)
                    {
                        // Every group is zeroed first so repeated calls rebuild the prices rather
                        // than adding to them.
                        item.Price = 0;
                    }
                    // Items with dishesid 0 are skipped.
                    foreach (getMenuByTableMenuListItem getMenuByTableMenuItemTmp in getMenuByTableCls.list.Where(o => o.dishesid != 0).ToList())
                    {
                        if (getMenuByTableMenuItemTmp != null)
                        {
                            // An item with no packid but a non-zero packagezfflag takes the packid
                            // of the first list item with the same packagedetailedid. This writes
                            // back into the model's list, and if that first match is the item
                            // itself its packid stays as it was.
                            if (string.IsNullOrEmpty(getMenuByTableMenuItemTmp.packid) && getMenuByTableMenuItemTmp.packagezfflag != 0)
                            {
                                //赠菜
                                getMenuByTableMenuListItem getMenuByTableMenuItem = getMenuByTableCls.list.Where(oo => oo.packagedetailedid == getMenuByTableMenuItemTmp.packagedetailedid).FirstOrDefault();
                                if (getMenuByTableMenuItem != null)
                                {
                                    getMenuByTableMenuItemTmp.packid = getMenuByTableMenuItem.packid;
                                }
                            }
                            // Group prices are gross: no free, discount, offer or mealmarkflag
                            // handling, with the same count/czcount choice as gdOrderCompute.
                            if (getMenuByTableMenuItemTmp.packagezfflag == 0)
                            {
                                if (getMenuByTableMenuItemTmp.isnoweighing == 0 && getMenuByTableMenuItemTmp.packageflag == 0)
                                {
                                    setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(getMenuByTableMenuItemTmp.pricea * getMenuByTableMenuItemTmp.count, 2, MidpointRounding.AwayFromZero));
                                }
                                else if (getMenuByTableMenuItemTmp.isnoweighing == 1 && getMenuByTableMenuItemTmp.packageflag == 0)
                                {
                                    setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(getMenuByTableMenuItemTmp.pricea * getMenuByTableMenuItemTmp.czcount, 2, MidpointRounding.AwayFromZero));
                                }
                                else
                                {
                                    setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(getMenuByTableMenuItemTmp.pricea * getMenuByTableMenuItemTmp.count, 2, MidpointRounding.AwayFromZero));
                                }
                            }
                            else if (getMenuByTableMenuItemTmp.packagezfflag == 2)
                            {
                                // Add-on items add their surcharge times count to their package's
                                // group.
                                setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(getMenuByTableMenuItemTmp.rpjiajiaamount * getMenuByTableMenuItemTmp.count, 2, MidpointRounding.AwayFromZero));
                            }

                            if (getMenuByTableMenuItemTmp.toppings != null && getMenuByTableMenuItemTmp.toppings.Count > 0)
                            {
                                // Only the first topping of each run of equal tpid is counted,
                                // compared with the previous entry only, so a tpid that reappears
                                // after another tpid counts again.
                                int oldTpid = 0;
                                foreach (Toppings ToppingsTmp in getMenuByTableMenuItemTmp.toppings)
                                {
                                    if (ToppingsTmp.tpid != oldTpid)
                                    {
                                        // Toppings with zero or negative pricea add nothing to the
                                        // group.
                                        if (ToppingsTmp.pricea > 0)
                                        {
                                            double tpAmount = Math.Round(ToppingsTmp.pricea * ToppingsTmp.count, 2, MidpointRounding.AwayFromZero);
                                            // The cap and the receivable override apply only when
                                            // maxaddprice is not -1, e.g. pricea 4, count 2 gives
                                            // 8, capped to 5, then replaced by a
                                            // tpreceivableamount of 6.
                                            if (ToppingsTmp.maxaddprice != -1)
                                            {
                                                if (tpAmount > ToppingsTmp.maxaddprice)
                                                {
                                                    tpAmount = ToppingsTmp.maxaddprice;
                                                }
                                                if (ToppingsTmp.tpreceivableamount > 0)
                                                {
                                                    tpAmount = ToppingsTmp.tpreceivableamount;
                                                }
                                            }
                                            setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, tpAmount);
                                        }
                                        // oldTpid changes only when a new tpid appears, which is
                                        // what makes the run check work.
                                        oldTpid = ToppingsTmp.tpid;
                                    }
                                }
                            }
                            if (getMenuByTableMenuItemTmp.orderPractices != null && getMenuByTableMenuItemTmp.orderPractices.Count > 0)
                            {
                                foreach (disheprice priceMode in getMenuByTableMenuItemTmp.orderPractices)
                                {
                                    // Practice fees reach the group only for items with
                                    // packagezfflag 0, flat or scaled by czcount as in
                                    // gdOrderCompute.
                                    if (getMenuByTableMenuItemTmp.packagezfflag == 0)
                                    {
                                        if (getMenuByTableMenuItemTmp.isnoweighing == 0)
                                        {
                                            setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(priceMode.practiceamount * getMenuByTableMenuItemTmp.count, 2, MidpointRounding.AwayFromZero));
                                        }
                                        else
                                        {
                                            if (priceMode.practicetype == 0)
                                            {
                                                setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(1 * priceMode.practiceamount, 2, MidpointRounding.AwayFromZero));
                                            }
                                            else
                                            {
                                                setGroupPrice(groupList, getMenuByTableMenuItemTmp.packid, Math.Round(getMenuByTableMenuItemTmp.czcount * priceMode.practiceamount, 2, MidpointRounding.AwayFromZero));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }
    }
}
