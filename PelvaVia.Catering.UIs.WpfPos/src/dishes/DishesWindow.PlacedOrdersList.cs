/*
 * Fills the dishes window's grid of dishes already placed on the table and handles clicks on those
 * rows and their topping lines. LoadgdAlreadyOrders turns each order line into a MenuClass held in
 * the shared menuc field and wraps it in an AlreadyOrderControl stored in alreadyOrderCrl.
 * spToppingAdd reads those two fields, so it must run right after each control is built. It adds
 * topping sub-rows, which open an ingredient-edit dialog when clicked unless the dish or topping
 * has been returned. A dish-tile click passes a quantity to DishesOrMnemonicDishesMouseDown, and
 * that quantity comes from getBarCodeCountOrWeightCount when a barcode reading is pending.
 * HotPotClick checks a per-table cap on dish-share packages, and DishesNoToSearchCler clears the
 * search box and the barcode state.
 */
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// 加载已点菜列表
        /// </summary>
        private void LoadgdAlreadyOrders(List<getMenuByTableMenuListItem> JsonModellist, int sumflag)
        {
            // Rebuilds gdAlreadyOrder from the order lines the caller passes in, in one of two
            // layouts chosen by sumflag. Any exception is written to the log and swallowed, so a
            // failure partway through leaves whatever rows were already added and skips the scroll
            // and total refresh at the end.
            try
            {
                // Only the children are cleared, so row definitions from earlier loads stay in the
                // grid, and dishesListYRow carries on from its current value.
                gdAlreadyOrder.Children.Clear();

                // A null list means the order could not be fetched. The table is released and the
                // window closes rather than showing an empty order.
                if (JsonModellist == null)
                {
                    // lblFtNo.Tag must hold the table number here. A null Tag throws, and control
                    // goes to the catch block instead of reaching the message box and the close.
                    WriteLog("LoadgdAlreadyOrders列表为null");
                    this.BillTableUsing(lblFtNo.Tag.ToString(), "", Public.LoginNo, "", 0);
                    // Both texts come from the application's resource dictionary, and ToString is
                    // called on the result of TryFindResource, so a missing key throws and is
                    // logged instead of showing the box.
                    MsgBox msg = new MsgBox((Application.Current.TryFindResource("str_Systemnote")).ToString(), (Application.Current.TryFindResource("str_Failedtogetalistofordereddishespleasetryagain")).ToString(), MsgBoxButton.OK);//系统提示获取已点菜品列表失败,请重试!
                    msg.Topmost = true;
                    msg.ShowInTaskbar = false;
                    msg.ShowDialog();
                    // returnBtn_Click is invoked directly with null sender and arguments. The
                    // return after it keeps the rest of the load from running against a window
                    // that is being left.
                    this.returnBtn_Click(null, null);
                    return;
                }
                // choosedishesflag selects the window's mode. Values 1 and 2 take the paid-line
                // filter and meal-mark handling here. Value 0 differs from them only in the click
                // wiring further down.
                if (Public.choosedishesflag == 1 || Public.choosedishesflag == 2)
                {
                    // The status check reduces to status == 2. The meal-mark detail id is captured
                    // only once, while it is still empty, so a later reload keeps the first id.
                    if (setRequestsClass.tableInfoList[0].status != 1 && setRequestsClass.tableInfoList[0].status == 2 && string.IsNullOrEmpty(mealmarkBilldetailid))
                    {
                        // tableInfoList[0] must exist at this point. An empty table info list
                        // throws and ends in the log.
                        if (JsonModellist.Where(o => o.ismealmark == 1).Count() > 0)
                        {
                            // The same filter is used for the Count check and for FirstOrDefault,
                            // so FirstOrDefault cannot return null here, and it picks the first
                            // line flagged ismealmark 1 in list order.
                            mealmarkBilldetailid = JsonModellist.Where(o => o.ismealmark == 1).FirstOrDefault().billdetailedid;
                        }
                    }
                    // In these modes only unpaid lines (payflag 0) are listed. The capture above
                    // runs before this filter, so it can still see paid meal-mark lines.
                    JsonModellist = JsonModellist.Where(o => o.payflag == 0).ToList();
                }
                // dishesCount is read after the payflag filter, so in modes 1 and 2 it counts only
                // unpaid lines. With zero lines no rows are built, but the scroll and total
                // refresh at the end still run.
                int dishesCount = JsonModellist.Count;
                if (dishesCount > 0)
                {
                    // A sumflag of 0 shows every order line as its own row. Any other value merges
                    // identical dishes into one row.
                    if (sumflag == 0)
                    {
                        // printFlags is the same for every row, 1 when the table has at least one
                        // print line and 0 otherwise.
                        int printFlag = 0;
                        if (setRequestsClass.tableInfoList[0].printlines >= 1)
                        {
                            printFlag = 1;
                        }

                        // i runs from 1 to dishesCount and the body reads index i - 1, so every
                        // entry from 0 to dishesCount - 1 is visited once, in list order.
                        for (int i = 1; i <= dishesCount; i++)
                        {
                            // A fresh MenuClass is made for each row and kept in the menuc field,
                            // where the control constructor and spToppingAdd read it. Each pass
                            // replaces the previous one, so after the loop menuc refers to the
                            // last row.
                            this.menuc = new MenuClass();
                            this.menuc.callend = JsonModellist[i - 1].callend;
                            this.menuc.urgedishcount = JsonModellist[i - 1].urgedishcount;
                            this.menuc.changnameFlag = JsonModellist[i - 1].changenameflag;
                            this.menuc.changpriceflag = JsonModellist[i - 1].changepirceflag;
                            this.menuc.isatwillpack = JsonModellist[i - 1].isatwillpack;
                            this.menuc.startnum = JsonModellist[i - 1].startnum;
                            this.menuc.sumnum = JsonModellist[i - 1].sumnum;
                            this.menuc.chefPrice = JsonModellist[i - 1].chefprice;
                            this.menuc.dishesId = JsonModellist[i - 1].dishesid;
                            this.menuc.dishesNo = JsonModellist[i - 1].dishesno;
                            this.menuc.dnId = JsonModellist[i - 1].dnid;
                            this.menuc.dnname = JsonModellist[i - 1].dnname;
                            this.menuc.specialOffer = JsonModellist[i - 1].specialOffer;
                            this.menuc.orderPractices = JsonModellist[i - 1].orderPractices;
                            // toppingsList and orderPractices are assigned here and again further
                            // down. The later assignments decide the final values, and there a
                            // null toppings list is replaced by an empty one.
                            this.menuc.toppingsList = new List<Toppings>();
                            this.menuc.toppingsList = JsonModellist[i - 1].toppings;
                            this.menuc.packageFlag = JsonModellist[i - 1].packageflag;
                            this.menuc.packageZfFlag = JsonModellist[i - 1].packagezfflag;
                            this.menuc.rpjiajiaAmount = JsonModellist[i - 1].rpjiajiaamount;
                            // A nonzero packageZfFlag marks the row with a leading "-" on the dish
                            // name.
                            if (menuc.packageZfFlag != 0)
                            {
                                // For example, a line named Soup with packagezfflag 1 is shown as
                                // -Soup, while the raw name stays in the order data.
                                this.menuc.dishesname = "-" + JsonModellist[i - 1].dishesname;
                            }
                            else
                            {
                                this.menuc.dishesname = JsonModellist[i - 1].dishesname;
                            }
                            this.menuc.mnemonic = JsonModellist[i - 1].mnemonic;
                            this.menuc.count = JsonModellist[i - 1].count;
                            this.menuc.price = JsonModellist[i - 1].price;
                            this.menuc.pricea = JsonModellist[i - 1].pricea;
                            this.menuc.isNoWeighing = JsonModellist[i - 1].isnoweighing;
                            this.menuc.sendtime = JsonModellist[i - 1].sendtime;
                            // billdetailedid identifies this order line. The topping click handler
                            // compares it with backbilldetailedid on return rows, and the
                            // meal-mark capture above reads the same field from the order data.
                            this.menuc.billdetailedid = JsonModellist[i - 1].billdetailedid;
                            this.menuc.discount = JsonModellist[i - 1].discount;
                            this.menuc.dandiscountreason = JsonModellist[i - 1].dandiscountreason;
                            this.menuc.czCount = JsonModellist[i - 1].czcount;
                            this.menuc.deliveryPrice = JsonModellist[i - 1].deliveryprice;
                            this.menuc.detailStatus = JsonModellist[i - 1].detailstatus;
                            // isnotakeaway is set to 0 for every placed line instead of being
                            // copied from the order data.
                            this.menuc.isnotakeaway = 0;
                            this.menuc.lengthtime = JsonModellist[i - 1].lengthtime;
                            this.menuc.lowestFlag = JsonModellist[i - 1].lowestflag;
                            this.menuc.orderPractices = new List<disheprice>();
                            this.menuc.orderPractices = JsonModellist[i - 1].orderPractices;
                            // Replacing a null toppings list with an empty one gives every
                            // detailed-mode row control a non-null toppingsList.
                            if (JsonModellist[i - 1].toppings == null)
                            {
                                this.menuc.toppingsList = new List<Toppings>();
                            }
                            else
                            {
                                this.menuc.toppingsList = JsonModellist[i - 1].toppings;
                            }
                            
                            this.menuc.orderPrice = JsonModellist[i - 1].orderprice;
                            this.menuc.packing = JsonModellist[i - 1].packing;
                            this.menuc.ratedcost = JsonModellist[i - 1].ratedcost;
                            this.menuc.rcId = JsonModellist[i - 1].rcid;
                            // Only second-level report categories are searched. When nothing
                            // matches, fatherrcid is set to -1.
                            PelvaVia.Catering.Models.reportcategory selectModel = BasicsStaticInformationClass.reportcategoryErJiLists.Where(w => w.rcid.Equals(menuc.rcId)).FirstOrDefault();
                            if (selectModel != null)
                            {
                                menuc.fatherrcid = selectModel.fatherid;
                            }
                            else
                            {
                                menuc.fatherrcid = -1;
                            }
                            this.menuc.remark = JsonModellist[i - 1].remark;
                            this.menuc.freeflag = JsonModellist[i - 1].freeflag;
                            this.menuc.packageitemid = JsonModellist[i - 1].packageitemid;
                            // backbilldetailedid links a return row to the line it returns. The
                            // topping click handler uses this link to refuse topping edits on that
                            // line.
                            this.menuc.backbilldetailedid = JsonModellist[i - 1].backbilldetailedid;
                            this.menuc.serviceFlag = JsonModellist[i - 1].serviceflag;
                            this.menuc.takeawayPrice = JsonModellist[i - 1].takeawayprice;
                            this.menuc.printFlags = printFlag;
                            this.menuc.menuid = JsonModellist[i - 1].menuid;
                            this.menuc.rpdid = JsonModellist[i - 1].rpdid;
                            this.menuc.dandiscountflag = JsonModellist[i - 1].dandiscountflag;
                            this.menuc.deviceno = JsonModellist[i - 1].deviceno;
                            this.menuc.useepname = JsonModellist[i - 1].useepname;
                            this.menuc.detailstatustime = JsonModellist[i - 1].detailstatustime;
                            this.menuc.hurrytime = JsonModellist[i - 1].hurrytime;
                            this.menuc.waiterepname = JsonModellist[i - 1].waiterepname;
                            this.menuc.isNoCzCountFlag = JsonModellist[i - 1].isNoCzCountFlag;
                            // byDishesId is also the field the topping click handler tests for a
                            // nonzero value before it ignores free buy-gift toppings.
                            this.menuc.byDishesId = JsonModellist[i - 1].byDishesId;
                            this.menuc.byDishesNo = JsonModellist[i - 1].byDishesNo;
                            this.menuc.sourcetableno = JsonModellist[i - 1].sourcetableno;
                            this.menuc.payflag = JsonModellist[i - 1].payflag;
                            menuc.ismealmark = JsonModellist[i - 1].ismealmark;
                            this.menuc.buyAgainA = JsonModellist[i - 1].buyAgainA;
                            this.menuc.buyAgainB = JsonModellist[i - 1].buyAgainB;
                            this.menuc.buyAgainBeneFit = JsonModellist[i - 1].buyAgainBeneFit;
                            this.menuc.buyagaindiscount = JsonModellist[i - 1].buyagaindiscount;
                            this.menuc.buyagainflag = JsonModellist[i - 1].buyagainflag;
                            this.menuc.buyAgainID = JsonModellist[i - 1].buyAgainID;
                            this.menuc.spellfooddetailedid = JsonModellist[i - 1].spellfooddetailedid;
                            this.menuc.isfreegift = JsonModellist[i - 1].isfreegift;
                            menuc.weighdnid = JsonModellist[i - 1].weighdnid;
                            menuc.weighdnname = JsonModellist[i - 1].weighdnname;
                            menuc.givenoauthorize = JsonModellist[i - 1].givenoauthorize;
                            menuc.returnnoauthorize = JsonModellist[i - 1].returnnoauthorize;
                            // A dish-share line with a nonzero packagezfflag is tagged with
                            // SpellfoodType 1.
                            if (!string.IsNullOrEmpty(JsonModellist[i - 1].spellfooddetailedid) && JsonModellist[i - 1].packagezfflag != 0)
                            {
                                menuc.SpellfoodType = 1;
                            }
                            // A RowDefinition is appended for each control placed in the grid.
                            this.gdAlreadyOrder.RowDefinitions.Add(new RowDefinition());
                            alreadyOrderCrl = new AlreadyOrderControl(this.menuc);
                            // A bottom-only border of thickness 1 in colorDDDDDD draws a separator
                            // line under each row.
                            alreadyOrderCrl.BorderThickness = new Thickness(0, 0, 0, 1);
                            alreadyOrderCrl.BorderBrush = new SolidColorBrush(this.colorDDDDDD);

                            // Mode 0 wires every row to alreadyOrderCrl_MouseDown for both mouse
                            // and touch. A mode other than 0, 1 or 2 matches no case and leaves
                            // the row without a click handler.
                            switch (Public.choosedishesflag)
                            {
                                case 0:
                                    this.alreadyOrderCrl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.alreadyOrderCrl_MouseDown);
                                    this.alreadyOrderCrl.TouchDown += new EventHandler<TouchEventArgs>(alreadyOrderCrl_MouseDown);
                                    break;
                                case 1:
                                case 2:
                                    // Meal-mark value 2 rows open the meal-mark detail handler.
                                    // Rows with 0 or 1 use the normal row handler. Rows with any
                                    // other value get no click handler.
                                    if (menuc.ismealmark == 0)
                                    {
                                        // ismealmark 0 and ismealmark 1 get identical wiring, so
                                        // in these modes only value 2 changes which handler runs.
                                        this.alreadyOrderCrl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.alreadyOrderCrl_MouseDown);
                                        this.alreadyOrderCrl.TouchDown += new EventHandler<TouchEventArgs>(alreadyOrderCrl_MouseDown);
                                    }
                                    else if (menuc.ismealmark == 1)
                                    {
                                        this.alreadyOrderCrl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.alreadyOrderCrl_MouseDown);
                                        this.alreadyOrderCrl.TouchDown += new EventHandler<TouchEventArgs>(alreadyOrderCrl_MouseDown);
                                    }
                                    else if (menuc.ismealmark == 2)
                                    {
                                        // The same meal-mark handler serves both mouse presses and
                                        // touches, so either input opens the meal-mark detail.
                                        this.alreadyOrderCrl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.alreadyOrderCrl_CanBiaoMingXi_MouseDown);
                                        this.alreadyOrderCrl.TouchDown += new EventHandler<TouchEventArgs>(alreadyOrderCrl_CanBiaoMingXi_MouseDown);
                                    }
                                    break;
                            }

                            // This must run after alreadyOrderCrl is set, because spToppingAdd
                            // reads the current menuc and alreadyOrderCrl fields.
                            this.spToppingAdd();

                            Grid.SetRow(alreadyOrderCrl, dishesListYRow);
                            this.gdAlreadyOrder.Children.Add(alreadyOrderCrl);
                            // The row index goes 0, 1, 2 and so on, each control taking the next
                            // grid row.
                            if (dishesListYRow == 0)
                            {
                                // Both branches add one to the index, so a 0 becomes 1 just as any
                                // other value is incremented.
                                dishesListYRow = 1;
                            }
                            else
                            {
                                dishesListYRow++;
                            }
                        }
                        // The count refresh runs before the queued settle or pre-bill click is
                        // replayed, so that action sees the reloaded list.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                           // Dispatcher.Invoke runs the delegate on the window's UI thread and
                           // waits for it to finish. The totals are therefore recomputed before
                           // the next Invoke checks the pending click flags.
                           gdAlreadyOrderCount(JsonModellist);
                        }));
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // is_clickedJZ is checked first, so when both flags are 1 only the
                            // settle handler runs. These replays happen only in detailed mode, and
                            // the merged branch never looks at the flags.
                            if (setBillintclicked.is_clickedJZ == 1)
                            {
                                this.SettleAccounts_Click(null, null);
                            }
                            else if (setBillintclicked.is_clickedYJ == 1)
                            {
                                this.PreBillbtn_Click(null, null);
                            }
                        }));
                    }
                    else
                    {
                        // Merged mode fills fewer fields than the detailed mode. It resets
                        // detailStatus to 0 and remark to empty, because the merged row stands for
                        // several order lines.
                        for (int i = 0; i < dishesCount; i++)
                        {
                            // Merged rows copy the display and comparison fields. Per-line fields
                            // such as dishesId, billdetailedid, sendtime, payflag and ismealmark
                            // are not set here.
                            this.menuc = new MenuClass();
                            this.menuc.dishesNo = JsonModellist[i].dishesno;
                            this.menuc.dnId = JsonModellist[i].dnid;
                            this.menuc.dnname = JsonModellist[i].dnname;
                            this.menuc.specialOffer = JsonModellist[i].specialOffer;
                            this.menuc.orderPractices = new List<disheprice>();
                            this.menuc.orderPractices = JsonModellist[i].orderPractices;
                            if (JsonModellist[i].toppings == null)
                            {
                                this.menuc.toppingsList = new List<Toppings>();
                            }
                            else
                            {
                                this.menuc.toppingsList = JsonModellist[i].toppings;
                            }
                            
                            this.menuc.packageFlag = JsonModellist[i].packageflag;
                            this.menuc.packageZfFlag = JsonModellist[i].packagezfflag;
                            // rpjiajiaAmount starts from this line's value. Like count and
                            // czCount, it grows as the forward scan folds in later matches.
                            this.menuc.rpjiajiaAmount = JsonModellist[i].rpjiajiaamount;
                            if (menuc.packageZfFlag != 0)
                            {
                                menuc.dishesname = "-" + JsonModellist[i].dishesname;
                            }
                            else
                            {
                                menuc.dishesname = JsonModellist[i].dishesname;
                            }
                            // price and pricea come from the first line of a group and are never
                            // summed, so the merged row shows one unit price beside the combined
                            // count.
                            this.menuc.price = JsonModellist[i].price;
                            this.menuc.pricea = JsonModellist[i].pricea;
                            this.menuc.isNoWeighing = JsonModellist[i].isnoweighing;
                            this.menuc.discount = JsonModellist[i].discount;
                            this.menuc.dandiscountreason = JsonModellist[i].dandiscountreason;
                            this.menuc.dandiscountflag = JsonModellist[i].dandiscountflag;
                            this.menuc.detailStatus = 0;
                            this.menuc.remark = "";
                            this.menuc.rcId = JsonModellist[i].rcid;
                            PelvaVia.Catering.Models.reportcategory selectModel = BasicsStaticInformationClass.reportcategoryErJiLists.Where(w => w.rcid.Equals(menuc.rcId)).FirstOrDefault();
                            if (selectModel != null)
                            {
                                menuc.fatherrcid = selectModel.fatherid;
                            }
                            else
                            {
                                menuc.fatherrcid = -1;
                            }
                            selectModel = null;

                            this.menuc.freeflag = JsonModellist[i].freeflag;
                            this.menuc.changnameFlag = JsonModellist[i].changenameflag;
                            // changDishesName holds the line's raw dishesname, without the minus
                            // prefix, only for renamed dishes, and is empty otherwise. The scans
                            // compare it with other lines' dishesname, so two renamed lines merge
                            // only when their names are equal.
                            if (menuc.changnameFlag == 1)
                            {
                                this.menuc.changDishesName = JsonModellist[i].dishesname;
                            }
                            else
                            {
                                this.menuc.changDishesName = "";
                            }
                            this.menuc.isfreegift = JsonModellist[i].isfreegift;
                            this.menuc.count = JsonModellist[i].count;
                            this.menuc.czCount = JsonModellist[i].czcount;
                            this.menuc.isNoCzCountFlag = JsonModellist[i].isNoCzCountFlag;
                            this.menuc.byDishesId = JsonModellist[i].byDishesId;
                            this.menuc.byDishesNo = JsonModellist[i].byDishesNo;
                            this.menuc.sourcetableno = JsonModellist[i].sourcetableno;
                            this.menuc.spellfooddetailedid = JsonModellist[i].spellfooddetailedid;
                            menuc.weighdnid = JsonModellist[i].weighdnid;
                            menuc.weighdnname = JsonModellist[i].weighdnname;
                            menuc.givenoauthorize = JsonModellist[i].givenoauthorize;
                            menuc.returnnoauthorize = JsonModellist[i].returnnoauthorize;
                            // Each row is merged with later duplicates only when no earlier row
                            // matches it, so the first occurrence of an identical dish carries the
                            // summed quantities and later ones add no row of their own.
                            int laterMatched = 0;
                            int earlierMatched = 0;
                            // The backward scan compares the same fields as the forward merge:
                            // renamed dishes are matched on the changed name and byDishesId,
                            // the others on byDishesId. A row this scan skips has been folded
                            // into an earlier row's total by the forward scan.
                            for (int j = 0; j < i; j++)
                            {
                                // Both branches test the dish number, dnId, practices through
                                // CheckEntity, the weighing and no-count flags, discount, free
                                // flag, package sign flag, pricea and byDishesId. The renamed
                                // branch also tests the name, and only this row's changnameFlag
                                // decides which branch is used.
                                if (this.menuc.changnameFlag == 1)
                                {
                                    if (this.menuc.dishesNo == JsonModellist[j].dishesno && this.menuc.dnId == JsonModellist[j].dnid
                                        && dishesApiClass.CheckEntity(this.menuc.orderPractices, JsonModellist[j].orderPractices)
                                        && this.menuc.isNoWeighing == JsonModellist[j].isnoweighing && this.menuc.isNoCzCountFlag == JsonModellist[j].isNoCzCountFlag
                                        && this.menuc.discount == JsonModellist[j].discount && this.menuc.freeflag == JsonModellist[j].freeflag
                                        && this.menuc.packageZfFlag == JsonModellist[j].packagezfflag
                                        && this.menuc.pricea == JsonModellist[j].pricea
                                        && this.menuc.changDishesName == JsonModellist[j].dishesname
                                        && this.menuc.byDishesId == JsonModellist[j].byDishesId)
                                    {
                                        // One earlier match is enough. The break ends the scan,
                                        // and earlierMatched 1 means this row adds nothing to the
                                        // grid.
                                        earlierMatched = 1;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (this.menuc.dishesNo == JsonModellist[j].dishesno && this.menuc.dnId == JsonModellist[j].dnid
                                        && dishesApiClass.CheckEntity(this.menuc.orderPractices, JsonModellist[j].orderPractices)
                                        && this.menuc.isNoWeighing == JsonModellist[j].isnoweighing && this.menuc.isNoCzCountFlag == JsonModellist[j].isNoCzCountFlag
                                        && this.menuc.discount == JsonModellist[j].discount && this.menuc.freeflag == JsonModellist[j].freeflag
                                        && this.menuc.packageZfFlag == JsonModellist[j].packagezfflag
                                        && this.menuc.pricea == JsonModellist[j].pricea
                                        && this.menuc.byDishesId == JsonModellist[j].byDishesId)
                                    {
                                        // As in the renamed branch, finding a match stops the
                                        // backward scan at the first equal earlier line.
                                        earlierMatched = 1;
                                        break;
                                    }
                                }
                            }
                            // For example, with lines A, B, A, row 0 absorbs row 2 and is added
                            // when j reaches 2, row 1 matches nothing and is added alone, and row
                            // 2 finds row 0 in the backward scan and is skipped, giving two grid
                            // rows.
                            if (earlierMatched == 0)
                            {
                                // The forward scan adds the count, czcount and rpjiajiaamount of
                                // every later match into this row. For example, rows with counts
                                // 2, 1 and 3 that all match give one row with count 6.
                                for (int j = i + 1; j < dishesCount; j++)
                                {
                                    if (this.menuc.changnameFlag == 1)
                                    {
                                        if (this.menuc.dishesNo == JsonModellist[j].dishesno && this.menuc.dnId == JsonModellist[j].dnid
                                            && dishesApiClass.CheckEntity(this.menuc.orderPractices, JsonModellist[j].orderPractices)
                                            && this.menuc.isNoWeighing == JsonModellist[j].isnoweighing && this.menuc.isNoCzCountFlag == JsonModellist[j].isNoCzCountFlag
                                            && this.menuc.discount == JsonModellist[j].discount && this.menuc.freeflag == JsonModellist[j].freeflag
                                            && this.menuc.packageZfFlag == JsonModellist[j].packagezfflag && this.menuc.pricea == JsonModellist[j].pricea
                                            && this.menuc.changDishesName == JsonModellist[j].dishesname
                                            && this.menuc.byDishesId == JsonModellist[j].byDishesId)
                                        {
                                            laterMatched = 1;
                                            // menuc is updated in place, so the sums build up on
                                            // the object that already holds the first line's
                                            // values.
                                            this.menuc.count += JsonModellist[j].count;
                                            this.menuc.czCount += JsonModellist[j].czcount;
                                            this.menuc.rpjiajiaAmount += JsonModellist[j].rpjiajiaamount;
                                        }
                                    }
                                    else
                                    {
                                        if (this.menuc.dishesNo == JsonModellist[j].dishesno && this.menuc.dnId == JsonModellist[j].dnid
                                            && dishesApiClass.CheckEntity(this.menuc.orderPractices, JsonModellist[j].orderPractices)
                                            && this.menuc.isNoWeighing == JsonModellist[j].isnoweighing && this.menuc.isNoCzCountFlag == JsonModellist[j].isNoCzCountFlag
                                            && this.menuc.discount == JsonModellist[j].discount && this.menuc.freeflag == JsonModellist[j].freeflag
                                            && this.menuc.packageZfFlag == JsonModellist[j].packagezfflag && this.menuc.pricea == JsonModellist[j].pricea
                                            && this.menuc.byDishesId == JsonModellist[j].byDishesId)
                                        {
                                            laterMatched = 1;
                                            this.menuc.count += JsonModellist[j].count;
                                            this.menuc.czCount += JsonModellist[j].czcount;
                                            this.menuc.rpjiajiaAmount += JsonModellist[j].rpjiajiaamount;
                                        }
                                    }
                                    // The merged row is only added when the scan reaches the last
                                    // item, so it is added once per group even when several later
                                    // rows matched.
                                    if (laterMatched == 1 && j == dishesCount - 1)
                                    {
                                        // laterMatched stays 1 for the rest of the forward scan,
                                        // so the row is still added at the last index even when
                                        // the matches ended earlier. For example, with five lines
                                        // where only index 1 matches index 0, row 0 is added when
                                        // j reaches 4.
                                        this.gdAlreadyOrder.RowDefinitions.Add(new RowDefinition());
                                        this.alreadyOrderCrl = new AlreadyOrderControl(this.menuc);
                                        this.alreadyOrderCrl.BorderThickness = new Thickness(0, 0, 0, 1);
                                        this.alreadyOrderCrl.BorderBrush = new SolidColorBrush(this.colorDDDDDD);
                                        // Merged rows always use alreadyOrderCrl_MouseDown,
                                        // whatever the mode or meal-mark value. spToppingAdd is
                                        // not called for them, so merged rows get no topping
                                        // lines.
                                        this.alreadyOrderCrl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.alreadyOrderCrl_MouseDown);
                                        this.alreadyOrderCrl.TouchDown += new EventHandler<TouchEventArgs>(alreadyOrderCrl_MouseDown);
                                        Grid.SetRow(alreadyOrderCrl, dishesListYRow);
                                        this.gdAlreadyOrder.Children.Add(alreadyOrderCrl);
                                        if (dishesListYRow == 0)
                                        {
                                            dishesListYRow = 1;
                                        }
                                        else
                                        {
                                            dishesListYRow++;
                                        }
                                    }

                                }
                                // No later row matched, so the dish appears once, with its own
                                // quantities.
                                if (laterMatched == 0)
                                {
                                    // This branch also covers the last list entry, whose forward
                                    // scan has no iterations and so leaves laterMatched at 0.
                                    this.gdAlreadyOrder.RowDefinitions.Add(new RowDefinition());
                                    this.alreadyOrderCrl = new AlreadyOrderControl(this.menuc);
                                    this.alreadyOrderCrl.BorderThickness = new Thickness(0, 0, 0, 1);
                                    this.alreadyOrderCrl.BorderBrush = new SolidColorBrush(this.colorDDDDDD);
                                    this.alreadyOrderCrl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.alreadyOrderCrl_MouseDown);
                                    this.alreadyOrderCrl.TouchDown += new EventHandler<TouchEventArgs>(alreadyOrderCrl_MouseDown);
                                    Grid.SetRow(alreadyOrderCrl, dishesListYRow);
                                    this.gdAlreadyOrder.Children.Add(alreadyOrderCrl);
                                    if (dishesListYRow == 0)
                                    {
                                        dishesListYRow = 1;
                                    }
                                    else
                                    {
                                        dishesListYRow++;
                                    }
                                }
                            }
                        }

                    }

                }

                // Rows are appended in list order, so scrolling to the bottom brings the last
                // added row into view.
                this.gdAlreadyOrderSV.ScrollToBottom();
                // This runs on every path, including an empty list after the payflag filter, so
                // the totals always match what is displayed.
                this.gdAlreadyOrderCount(JsonModellist);
                // UpdateLayout forces a layout pass, so the new rows are measured and arranged
                // right away instead of on the next render.
                this.gdAlreadyOrderSV.UpdateLayout();
            }
            catch (Exception ex)
            {
                // The source, inner exception, message and stack trace are joined into one log
                // entry, and the method then returns normally to its caller.
                WriteLog("LoadgdAlreadyOrders出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 已点菜品行添加配料明细
        /// </summary>
        private void spToppingAdd()
        {
            // Toppings go into the element named spTopping inside the current alreadyOrderCrl. If
            // that control has no such StackPanel, nothing is added and no error is raised.
            if (menuc.toppingsList != null && menuc.toppingsList.Count > 0)
            {
                StackPanel spTopping = alreadyOrderCrl.FindName("spTopping") as StackPanel;
                if (spTopping != null)
                {
                    // Starting tpid at 0 means that a first topping whose tpid is 0 gets no
                    // control. For example, tpids 3, 3, 5, 3 give controls for 3, 5 and 3.
                    int tpid = 0;
                    // Only a topping whose tpid differs from the one before it gets a control, so
                    // consecutive entries with the same tpid show as one line. Non-adjacent
                    // repeats still each get a control.
                    foreach (Toppings item in menuc.toppingsList)
                    {
                        if (item.tpid != tpid)
                        {
                            ToppingAlreadyDetailControl ctrDetail = new ToppingAlreadyDetailControl(item, menuc);
                            // The Toppings object is stored in Tag, so the click handler can read
                            // it back from the sender without searching the list.
                            ctrDetail.Tag = item;
                            // 绑定鼠标单击事件
                            ctrDetail.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ToppingAlreadyDetailCtlTmp_MouseLeftButtonUp);
                            ctrDetail.TouchDown += new EventHandler<TouchEventArgs>(ToppingAlreadyDetailCtlTmp_MouseLeftButtonUp);
                            spTopping.Children.Add(ctrDetail);

                            // tpid is updated only when a control is added, which is how a run of
                            // equal tpids collapses to its first entry.
                            tpid = item.tpid;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Handles a press or touch on a topping line of a placed dish. After its checks pass, it
        /// opens the IngredientOperation dialog for that topping and refreshes the window when the
        /// dialog returns true.
        /// </summary>
        private void ToppingAlreadyDetailCtlTmp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it from bubbling to the enclosing
                // AlreadyOrderControl, whose own row handler would otherwise also run. e can be
                // null when the method is called directly.
                e.Handled = true;
            }

            try
            {
              
                // gdAlreadyOrder.Tag holds a number as text, and editing proceeds only when it
                // parses to 0. A missing or non-numeric Tag throws, and the error is logged.
                CloseKeyboards();
                //收银后不能已点菜品
                if (double.Parse(this.gdAlreadyOrder.Tag.ToString()) == 0)
                {
                    ToppingAlreadyDetailControl ItemSelect = sender as ToppingAlreadyDetailControl;
                    FrameworkElement fe = (FrameworkElement)ItemSelect;
                    // The cast expects the Toppings object that spToppingAdd stored in Tag.
                    PelvaVia.Catering.Models.Toppings model = (PelvaVia.Catering.Models.Toppings)fe.Tag;
                    // This walks a fixed parent chain from the topping panel up to its
                    // AlreadyOrderControl, so it depends on the control's visual layout.
                    AlreadyOrderControl aocSelect = (AlreadyOrderControl)((((fe.Parent as StackPanel).Parent as Grid).Parent as Grid).Parent as AlreadyOrderControl);

                    // The checks below run in order: a returned topping, a free buy-gift topping
                    // on a gifted dish, and then a return row anywhere in the grid that points at
                    // this dish.
                    if (model != null)
                    {
                        // A negative count marks a returned topping, and returned toppings cannot
                        // be edited.
                        if (model.count < 0)
                        {
                            // The toast is shown on grdDishes and the dialog is never opened for
                            // this topping.
                            Toast.makeText(this.grdDishes, (Application.Current.TryFindResource("str_ReturnedIngredientsCannotBeEdite")).ToString()).show();
                            return;
                        }
                        // Free buy-gift toppings on a gifted dish are ignored without a message.
                        if (aocSelect.menuclass.byDishesId != 0 && model.isfree != 0 && model.isbuyfreeflag != 0)
                        {
                            // This case returns without a toast, so the press simply has no
                            // visible effect.
                            return;
                        }
                        // If a return row (negative count) points back to this dish's line, the
                        // dish's toppings are locked.
                        for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
                        {
                            // Every row in the grid is scanned, and the comparison uses the
                            // selected row's billdetailedid, which is filled only in detailed
                            // mode.
                            AlreadyOrderControl alreadyOrderControl = gdAlreadyOrder.Children[i] as AlreadyOrderControl;
                            if (alreadyOrderControl.menuclass.count < 0 && alreadyOrderControl.menuclass.backbilldetailedid == aocSelect.menuclass.billdetailedid)
                            {
                                Toast.makeText(this.grdDishes, (Application.Current.TryFindResource("str_ReturnedIngredientsCannotBeEdite")).ToString()).show();
                                return;
                            }
                        }

                        // The dialog receives the topping, the table number from lblFtNo.Tag and
                        // the selected row's MenuClass.
                        IngredientOperation addOperWin = new IngredientOperation(model, lblFtNo.Tag.ToString(), aocSelect.menuclass);
                        addOperWin.Owner = this;
                        addOperWin.ShowInTaskbar = false;
                        // Owner puts the dialog over this window, and the 0.7 background opacity
                        // lets the window show through behind it.
                        addOperWin.Background.Opacity = 0.7;
                        // ShowDialog blocks until the dialog closes. Only a true result leads to
                        // the refresh below.
                        bool? resultDiaLog = addOperWin.ShowDialog();
                        // After a confirmed edit the window is refreshed. The return here has no
                        // further effect, because nothing follows it.
                        if (resultDiaLog.Value && !(refreshDishesWindow(0) == true))
                        {
                            return;
                        }


                    }

                }
                else
                {
                    // A nonzero Tag value leads here: setBillintclickedVoid is called, and then a
                    // toast reports that the order cannot be edited in its summary state.
                    setBillintclickedVoid();
                    Toast.makeText(this.grdDishes, (Application.Current.TryFindResource("str_Cannotbeeditedinthesummarystatusoftheorder")).ToString()).show();
                }


            }

            catch (Exception ex)
            {
                this.WriteLog("ToppingAlreadyDetailCtlTmp_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles a press or touch on a dish tile. The quantity is 1 unless a pending barcode
        /// reading supplies a count or a weight, and the pair is handed to
        /// DishesOrMnemonicDishesMouseDown.
        /// </summary>
        private void ctrDishes_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled keeps the press from also reaching handlers on the
                // tile's parent elements.
                e.Handled = true;
            }

            try
            {
                WriteLog("菜品鼠标按下事件");
                // Both values are overwritten by the out parameters below, so their starting zeros
                // never reach the call.
                double CountTmp = 0;
                double QuantityOrWeightCountTmp = 0;
                // The base quantity is 1. A pending barcode-scale reading can override it.
                getBarCodeCountOrWeightCount(1.0, out CountTmp, out QuantityOrWeightCountTmp);
                 

                // The sender is passed through, so the called method can tell which dish tile was
                // pressed.
                DishesOrMnemonicDishesMouseDown(sender, CountTmp, QuantityOrWeightCountTmp, true);

                // gdOrder is laid out again so the row added or changed by the click shows
                // immediately.
                gdOrder.UpdateLayout();

            }
            catch (Exception ex)
            {
                this.WriteLog("ctrDishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns whether one more dish-share package may be added to the table: true when it is
        /// allowed, and false when the table's cap is reached or an exception occurs.
        /// </summary>
        private bool HotPotClick(PelvaVia.Catering.Models.DishesModel.Spellfood model)
        {
            try
            {
                // A limit of 0 means the package has no per-table cap.
                if (model.tablespellfoodpack == 0)
                {
                    return true;
                }
                double tablespellfoodpackCount = 0;
                // The count adds up ordered dish-share package lines and unsent items that carry a
                // Spellfood model.
                foreach (var item in this.gdAlreadyOrder.Children)
                {
                    // Each child is cast directly to AlreadyOrderControl, and each gdOrder child
                    // to OrderEdit. A child of another type throws, and the catch then returns
                    // false.
                    var item1 = ((AlreadyOrderControl)item).menuclass;
                    if (item1 != null && item1.packageFlag == 1 && !string.IsNullOrEmpty(item1.spellfooddetailedid))
                    {

                        // Counts are summed as doubles. For example, a total of 7.5 truncates to
                        // 7, which is below a cap of 8, so another package is still allowed.
                        tablespellfoodpackCount += item1.count;
                    }
                }
                foreach (var item in this.gdOrder.Children)
                {
                    // Items in gdOrder count when they carry a Spellfood model, while placed lines
                    // must have packageFlag 1 and a spellfooddetailedid.
                    var item1 = ((OrderEdit)item).menuclass;
                    if (item1 != null && item1.Spellfood != null)
                    {

                        tablespellfoodpackCount += item1.count;
                    }
                }
                // The limit scales with the table's cover count. For example, a limit of 2 with 4
                // covers caps the total at 8, and a current total of 8 blocks further adds. The
                // total is truncated to an int before the comparison.
                if ((int)tablespellfoodpackCount >= (model.tablespellfoodpack * setRequestsClass.tableInfoList[0].tablecount))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                // Any failure, such as an empty tableInfoList or a null model, blocks the add
                // instead of allowing it.
                return false;
            }

        }

        /// <summary>
        /// A barCodeUnitnoproperty of -1 means no barcode is pending, and the caller's count passes
        /// through unchanged.
        /// </summary>
        private void getBarCodeCountOrWeightCount(double DishesCountTmp, out double CountTmp, out double WeightCountTmp)
        {

            // Defaults are set first, so both out parameters are assigned on every path: the
            // caller's count and a weight of 0.
            CountTmp = DishesCountTmp;
            WeightCountTmp = 0;
            // For example, a weighed reading of 0.85 gives count 1 and weight 0.85, and a counted
            // reading of 3 gives count 3 and weight 0.
            if (this.barCodeUnitnoproperty != -1)
            {
                // Unit property 0 is a weighed item: one portion is counted, with the scale value
                // as its weight. For any other unit, the barcode quantity becomes the count.
                if (this.barCodeUnitnoproperty == 0)
                {
                    CountTmp = 1;
                    WeightCountTmp = this.barCodeQuantityOrWeightCount;
                }
                else if (this.barCodeUnitnoproperty == 1)
                {
                    CountTmp = this.barCodeQuantityOrWeightCount;
                    WeightCountTmp = 0;
                }
                else
                {
                    CountTmp = this.barCodeQuantityOrWeightCount;
                    WeightCountTmp = 0;
                }
            }
        }

        /// <summary>
        /// Clears the dish-number search box, resets the barcode state and puts keyboard focus back
        /// in the box, so the next typed number or scan goes there.
        /// </summary>
        private void DishesNoToSearchCler()
        {

            this.DishesNoToSearch.Text = "";  //搜索清除
            // The barcode parameters are reset along with the search text, so a scanned quantity
            // is not reused by the next dish.
            this.setBarCodeParameterInitialization();
            this.DishesNoToSearch.Focus();
        }
    }
}
