/*
 * Checks, when a dish is about to be given free, whether the free amount stays within a per-item
 * limit and a per-order limit, and flags the gift and shows a reminder when it does not. The host
 * hands over a source type and the order through Register(params object[]), then calls
 * Execute("checkGive"). The order object carries the dish being given, its give counts and the
 * limits, and it receives the result in GiveBool and GiveMsg. The check builds free copies of the
 * dish and, for a package, of its member rows, then prices them with getGiveAmount. For the order
 * limit it adds the free amount already in the order, and SourceType chooses how package members
 * are matched and which topping price is counted.
 */
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models;
using System.ComponentModel.Composition;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;

namespace CheckTheAmountOfGive
{
    /// <summary>
    /// MEF export metadata; its PluginName and PluginType values repeat the defaults of PluggerName
    /// and PluginType below.
    /// </summary>
    [ExportMetadata("IsPlugger", "True"), ExportMetadata("PluginName", "CheckTheAmountOfGiveControl"), ExportMetadata("PluginType", "Give"), ExportMetadata("Version", "1.0.0")]
    public class CheckTheAmountOfGiveMain : IPlugger
    {
        #region 变量
        /// <summary>
        /// Set by Register(params object[]); 1 switches package-member matching to
        /// packagedetailedid and topping pricing to addprice, and any other value uses
        /// billdetailedid and tpreceivableamount.
        /// </summary>
        private int SourceType;
        /// <summary>
        /// Order context supplied by the host; checkChineseFoodOrderDishesList reads its
        /// orderDishesList to find package member rows.
        /// </summary>
        OrderDishesListClasss OrderDishesList;
        public IPluginHost _host; //IPlugIn可以通过该接口进行主程序交互
        #endregion

        #region 插件接口
        public System.Windows.Controls.ContentControl GetContentControl()
        {
            // No UI is provided: the plugin works only through Execute and a modal reminder.
            return null;
        }
        public void Register(IPluginHost host)
        {
            _host = host; //保存主程序接口实例
        }
        public void Register(params object[] obj)
        {
            // Expects obj[0] to be a boxed int and obj[1] an OrderDishesListClasss or null; a
            // missing element or another type throws here.
            SourceType = (int)obj[0];
            OrderDishesList = (OrderDishesListClasss)obj[1];
            // A null order is replaced by an empty one so later member lookups have a list to
            // filter.
            if (OrderDishesList == null)
            {
                OrderDishesList = new OrderDishesListClasss();
                OrderDishesList.orderDishesList = new List<MenuClass>();
            }
        }

        public void Unregister()
        {
            if (_host == null) return;
            _host = null;   //释放Host
        }

        public string Command
        {
            get;
            set;
        }

        public string PluggerName
        {
            get;
            set;
        } = "CheckTheAmountOfGiveControl";

        public string PluginType
        {
            get;
            set;
        } = "Give";
        /// <summary>
        /// Starts empty, and this class adds nothing to it.
        /// </summary>
        private List<PluginCommand> commands = new List<PluginCommand>();
        public List<PluginCommand> Commands
        {
            get { return commands; }
        }

        public void Execute(string cmd)
        {
            // Only the exact, case-sensitive "checkGive" runs the check; other commands are
            // ignored.
            if (cmd == "checkGive")
            {
                checkChineseFoodOrderDishesList(OrderDishesList);
            }
        }
        #endregion

        /// <summary>
        /// Sets GiveBool and GiveMsg on the passed order when the gift breaks a limit and shows the
        /// message in a modal reminder; its result lives only in those two properties.
        /// </summary>
        private void checkChineseFoodOrderDishesList(OrderDishesListClasss OrderDishesListCls)
        {
            try
            {
                if (OrderDishesListCls != null && OrderDishesListCls.ThisDishMenuCls != null)
                {
                    double giveamount = 0;
                    #region 赠送限额校验
                    // With both limits zero, no amount is computed and neither check below can
                    // fire.
                    if (OrderDishesListCls.singlegivelimit != 0 || OrderDishesListCls.ordergivelimit != 0)
                    {
                        MenuClass MenuClsjiaTmp = new MenuClass();
                        List<MenuClass> gdMenuClassList = new List<MenuClass>();
                        #region 计算赠送金额
                        // A clone is priced so the real dish row keeps its counts and flags; the
                        // copy takes the give quantities and is marked free so getGiveAmount
                        // counts it.
                        MenuClsjiaTmp = (MenuClass)OrderDishesListCls.ThisDishMenuCls.Clone();
                        MenuClsjiaTmp.count = OrderDishesListCls.GiveCount;
                        MenuClsjiaTmp.czCount = OrderDishesListCls.GiveCzcount;
                        MenuClsjiaTmp.freeflag = 1;
                        if (MenuClsjiaTmp.toppingsList != null)
                        {
                            foreach (Toppings item in MenuClsjiaTmp.toppingsList)
                            {
                                item.isfree = OrderDishesListCls.freetype == 0 ? 0 : 1;
                                // Toppings are rescaled only for a partial gift; for a full gift
                                // their stored counts and amounts are used as they are.
                                if (OrderDishesListCls.GiveCount != OrderDishesListCls.ThisDishMenuCls.count)
                                {
                                    // Scales the topping count to the given share, dividing first:
                                    // a dish of 4 with topping count 4, given 2, yields 4/4*2 = 2.
                                    item.count = (item.count / Convert.ToInt32(OrderDishesListCls.ThisDishMenuCls.count)) * Convert.ToInt32(OrderDishesListCls.GiveCount);
                                    double TpreceivableamountTmp = 0;
                                    // A maxaddprice of -1 means no cap; otherwise the amount is
                                    // capped, e.g. count 2 at pricea 3 gives 6, capped to a
                                    // maxaddprice of 5.
                                    if (item.maxaddprice != -1)
                                    {
                                        TpreceivableamountTmp = Math.Round((item.count * item.pricea) > item.maxaddprice ? item.maxaddprice : (item.count * item.pricea), 2, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        TpreceivableamountTmp = Math.Round((item.count * item.pricea), 2, MidpointRounding.AwayFromZero);
                                    }
                                    item.tpreceivableamount = TpreceivableamountTmp;
                                }
                            }
                        }
                        gdMenuClassList.Add(MenuClsjiaTmp);
                        // For a package, member rows are added to the gift too; only rows with a
                        // nonzero packageZfFlag qualify, and getGiveAmount prices those by
                        // rpjiajiaAmount.
                        if (OrderDishesListCls.ThisDishMenuCls.packageFlag == 1 && OrderDishesList.orderDishesList != null)
                        {
                            // Members are linked to the package through its billdetailedid unless
                            // SourceType is 1, where they share its packagedetailedid.
                            if (SourceType != 1) {
                                foreach (MenuClass item in OrderDishesList.orderDishesList.Where(o => o.packageitemid == OrderDishesListCls.ThisDishMenuCls.billdetailedid&&o.packageZfFlag!=0))
                                {
                                    gdMenuClassList.Add(setMenuClsClone(OrderDishesListCls, item));
                                }
                            }
                            else {
                                foreach (MenuClass item in OrderDishesList.orderDishesList.Where(o => o.packagedetailedid == OrderDishesListCls.ThisDishMenuCls.packagedetailedid && o.packageZfFlag != 0))
                                {
                                    gdMenuClassList.Add(setMenuClsClone(OrderDishesListCls, item));
                                }
                            }

                        }
                        giveamount = getGiveAmount(gdMenuClassList);
                        #endregion
                    }
                    // The single limit compares only this gift's amount.
                    if (OrderDishesListCls.singlegivelimit != 0 && giveamount > OrderDishesListCls.singlegivelimit)
                    {
                        OrderDishesListCls.GiveBool = true;
                        OrderDishesListCls.GiveMsg = string.Format(Application.Current.TryFindResource("str_TheFreeAllowanceOfSingleProductCannotExceedYuan").ToString(), OrderDishesListCls.singlegivelimit);
                    }
                    // GiveBool is not cleared in this method, so a true value already set skips
                    // the order check and the stored GiveMsg is shown.
                    if (OrderDishesListCls.GiveBool == false && OrderDishesListCls.ordergivelimit != 0)
                    {
                        // The order total adds the free amount already in the order, since
                        // getGiveAmount counts only free rows and free toppings; e.g. 30 for this
                        // gift plus 50 already given exceeds a limit of 70.
                        giveamount = Math.Round(giveamount + getGiveAmount(OrderDishesListCls.orderDishesList), 2, MidpointRounding.AwayFromZero);
                        if (giveamount > OrderDishesListCls.ordergivelimit)
                        {
                            OrderDishesListCls.GiveBool = true;
                            OrderDishesListCls.GiveMsg = string.Format(Application.Current.TryFindResource("str_TheOrderGiftLimitCannotExceedYuan").ToString(), OrderDishesListCls.ordergivelimit);
                        }
                    }
                    if (OrderDishesListCls.GiveBool)
                    {
                        // Shown modally, so Execute returns only after the reminder is closed.
                        SimpleReminder simpleReminder = new SimpleReminder(OrderDishesListCls.GiveMsg, 2);
                        simpleReminder.ShowDialog();
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
                // Any failure marks the gift as over the limit, so an error blocks the gift rather
                // than letting it through, but no message is set and no reminder is shown.
                OrderDishesListCls.GiveBool = true;
            }

        }

        /// <summary>
        /// Returns a free copy of a package member row, and a null row yields a default MenuClass.
        /// Unlike the main dish, its counts and topping amounts are not rescaled for a partial
        /// gift.
        /// </summary>
        private MenuClass setMenuClsClone(OrderDishesListClasss OrderDishesListCls, MenuClass MenuClsjiaTmp)
        {
            MenuClass MenuClsjia = new MenuClass();
            if (MenuClsjiaTmp != null)
            {
                MenuClsjia = (MenuClass)MenuClsjiaTmp.Clone();
                MenuClsjia.freeflag = 1;
                // A null topping list is iterated as empty.
                foreach (Toppings item in MenuClsjia.toppingsList ?? new List<Toppings>())
                {
                    item.isfree = OrderDishesListCls.freetype == 0 ? 0 : 1;
                }
            }
            return MenuClsjia;
        }

        /// <summary>
        /// 获取赠送金额
        /// </summary>
        /// <param name="gdOrderMenuListClass"></param>
        /// <returns></returns>
        private double getGiveAmount(List<MenuClass> gdOrderMenuListClass)
        {
            // Every term is rounded to two decimals away from zero before it is added, and the
            // running sum is rounded again; rows with mealmarkflag set or freeflag zero add no
            // dish price.
            double giveamount = 0;
            try
            {
                if (gdOrderMenuListClass != null && gdOrderMenuListClass.Count > 0)
                {
                    foreach (MenuClass item in gdOrderMenuListClass)
                    {
                        // Rows with packageZfFlag zero are priced by their own price; other rows
                        // add only rpjiajiaAmount times the absolute count.
                        if (item.packageZfFlag == 0)
                        {
                            // Non-weighed rows use count, and weighed rows (isNoWeighing 1) use
                            // the weighed quantity czCount; e.g. pricea 10.5 weighed at 1.5 adds
                            // 15.75.
                            if (item.isNoWeighing == 0 && item.packageFlag == 0)
                            {
                                if (item.mealmarkflag == 0 && item.freeflag != 0)
                                {
                                    giveamount = Math.Round(giveamount + Math.Round((item.pricea * item.count), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }
                            }
                            else if (item.isNoWeighing == 1 && item.packageFlag == 0)
                            {
                                if (item.mealmarkflag == 0 && item.freeflag != 0)
                                {
                                    giveamount = Math.Round(giveamount + Math.Round((item.pricea * item.czCount), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }
                            }
                            else
                            {
                                // Package rows, and rows with any other isNoWeighing value, add
                                // price times count plus rpjiajiaAmount times the absolute count,
                                // so a count of -2 still adds 2 times rpjiajiaAmount.
                                if (item.mealmarkflag == 0 && item.freeflag != 0)
                                {
                                    giveamount = Math.Round(giveamount + Math.Round((item.pricea * item.count), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    giveamount = Math.Round(giveamount + Math.Round(item.rpjiajiaAmount * (item.count > 0 ? item.count : Math.Abs(item.count)), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }
                            }
                        }
                        else
                        {
                            if (item.mealmarkflag == 0 && item.freeflag != 0)
                            {
                                giveamount = Math.Round(giveamount + Math.Round((item.rpjiajiaAmount) * (item.count > 0 ? item.count : Math.Abs(item.count)), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                        if (item.toppingsList != null)
                        {
                            foreach (Toppings toppings in item.toppingsList)
                            {
                                // Toppings are checked by their own isfree flag, not the row's
                                // freeflag; SourceType 1 counts addprice, otherwise the
                                // precomputed tpreceivableamount.
                                if (item.mealmarkflag == 0 && toppings.isfree != 0)
                                {
                                    if (SourceType == 1)
                                    {
                                        giveamount = Math.Round(giveamount + Math.Round(toppings.addprice, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        giveamount = Math.Round(giveamount + Math.Round(toppings.tpreceivableamount, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    }
                                }
                            }
                        }
                        if (item.orderPractices != null && item.orderPractices.Count > 0)
                        {
                            foreach (disheprice disheprice in item.orderPractices)
                            {
                                // Practice surcharges count only on non-member rows without
                                // mealmarkflag, and only when the row is free.
                                if (item.packageZfFlag == 0 && item.mealmarkflag == 0)
                                {
                                    if (item.isNoWeighing == 0)
                                    {
                                        if (item.freeflag != 0)
                                        {
                                            giveamount = Math.Round(giveamount + Math.Round((disheprice.practiceamount * item.count), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                        }
                                    }
                                    else
                                    {
                                        // On weighed rows, a practicetype 0 surcharge is added
                                        // once and any other type scales with czCount:
                                        // practiceamount 2 at czCount 1.5 adds 3.
                                        if (disheprice.practicetype == 0)
                                        {
                                            if (item.freeflag != 0)
                                            {
                                                giveamount = Math.Round(giveamount + Math.Round((disheprice.practiceamount * 1), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                            }
                                        }
                                        else
                                        {
                                            if (item.freeflag != 0)
                                            {
                                                giveamount = Math.Round(giveamount + Math.Round((disheprice.practiceamount * item.czCount), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // An exception is swallowed and the sum gathered so far is returned.
            return giveamount;
        }
    }
}
