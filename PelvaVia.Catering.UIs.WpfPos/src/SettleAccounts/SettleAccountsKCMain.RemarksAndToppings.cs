/*
 * Builds the remark and topping picker for the dish being edited and applies the cashier's choices
 * to it. LoadGrdRemark merges remarks and toppings through AssembleRemarkTopping, sorts them into
 * group buttons, loose remarks and toppings, and lays out one page of them on grdremark. A press
 * goes to Rad_Remark_Checked. A group or the "more remarks" entry opens the second-level
 * grdRemarkList, which LoadgrdRemarkList must shape before LoadRemark fills it. A loose remark or
 * topping goes straight to EditRemark or EditTopping. orderEditToppingVoid checks stock caps and
 * group limits before it adds Toppings to the dish's MenuClass. The methods share window fields
 * such as rad, typeListRT, remarkList, lsr, orderEdit and the page counters.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using static PelvaVia.Catering.Models.reportcategory;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : IPluginHost
    {
        #region 备注

        /// <summary>
        /// Remarks come first, then the dish's toppings. LoadGrdRemark relies on this order when it
        /// groups the entries.
        /// </summary>
        private List<rcRemarkAndTopping> AssembleRemarkTopping(List<rcRemark> JsonModellist)
        {
            // A new list is built on every call. Each rcRemark becomes a new rcRemarkAndTopping
            // object, so later edits to the result do not change the input entries.
            List<rcRemarkAndTopping> rcRemarkAndToppingList = new List<rcRemarkAndTopping>();
            //添加备注
            if (JsonModellist.Count > 0)
            {
                // Only the six remark fields are set on these entries and tpid is never assigned.
                // LoadGrdRemark and Rad_Remark_Checked treat an entry with tpid == 0 as a remark.
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    rcRemarkAndTopping rt = new rcRemarkAndTopping();
                    rt.rcid = JsonModellist[i].rcid;
                    rt.dnid = JsonModellist[i].dnid;
                    rt.dnno = JsonModellist[i].dnno;
                    rt.dnname = JsonModellist[i].dnname;
                    rt.remarkid = JsonModellist[i].remarkid;
                    rt.remarktypename = JsonModellist[i].remarktypename;
                    rcRemarkAndToppingList.Add(rt);
                }
            }
            //加配料
            if (toppingList.Count > 0)
            {
                // Toppings come from the toppingList field, not from the argument, so the result
                // depends on that field's content when this runs.
                for (int i = 0; i < toppingList.Count; i++)
                {
                    // On topping entries the group id travels in toppinggroupid, and remarkid is
                    // not assigned.
                    rcRemarkAndTopping rt = GetrcRemarkAndTopping(toppingList[i]);
                    rcRemarkAndToppingList.Add(rt);
                }
            }
            // When the input and toppingList are both empty the result is empty, and LoadGrdRemark
            // then fills the grid with blank buttons.
            return rcRemarkAndToppingList;
        }

        /// <summary>
        /// This is a field-for-field copy. remarkid on Toppings maps to toppinggroupid; GetToppings
        /// does the reverse mapping.
        /// </summary>
        private rcRemarkAndTopping GetrcRemarkAndTopping(Toppings toppings)
        {
            // The remark-side fields of the result (rcid, dnid, dnno, dnname, remarktypename and
            // remarkid) are left unassigned.
            rcRemarkAndTopping model = new rcRemarkAndTopping()
            {
                tpid = toppings.tpid,
                tpno = toppings.tpno,
                toppinggroupid = toppings.remarkid,
                tpname = toppings.tpname,
                addprice = toppings.addprice,
                order = toppings.order,
                toppingflag = toppings.toppingflag,
                guqingflag = toppings.guqingflag,
                btid = toppings.btid,
                count = toppings.count,
                price = toppings.price,
                pricea = toppings.pricea,
                useepname = toppings.useepname,
                waiterepname = toppings.waiterepname,
                preferentialtopping = toppings.preferentialtopping,
                ctime = toppings.ctime,
                discount = toppings.discount,
                isfree = toppings.isfree,
                isbuyagainflag = toppings.isbuyagainflag,
                dandiscountflag = toppings.dandiscountflag,
                isbuyfreeflag = toppings.isbuyfreeflag,
                waiterUser = toppings.waiterUser,
                grantUser = toppings.grantUser,
                reason = toppings.reason,
                maxaddprice = toppings.maxaddprice
            };

            return model;
        }

        /// <summary>
        /// Redraws grdremark for the 1-based page rcRemarkPage. The grid's existing row and column
        /// definitions fix the page size, and any exception is logged instead of thrown.
        /// </summary>
        private void LoadGrdRemark(List<rcRemark> JsonModellist, int rcRemarkPage)
        {
            try
            {
                // typeListRT is rebuilt on every load. It is filled in three stages: distinct
                // remark groups, then the synthetic "more remarks" entry, then the toppings.
                typeListRT.Clear();
                 
                // Unlike LoadgrdRemarkList for the second level, this method only reads the grid's
                // shape and never changes it.
                int Columns = grdremark.ColumnDefinitions.Count;//备注列数
                int Rows = grdremark.RowDefinitions.Count;//备注行数
                int rcRemarkCount = Columns * Rows;//备注行数*列数
                //先清空Grid容器里存在的备注按钮
                for (int i = grdremark.Children.Count - 1; i >= 0; i--)
                {
                    // rad is a window field used as scratch by several handlers here. Walking the
                    // children backwards keeps the remaining indices valid while buttons are
                    // removed.
                    rad = null;
                    rad = grdremark.Children[i] as RadioButton;
                    // Children that are not RadioButtons, and the button named "RemarkType", stay
                    // in the grid. Handlers are detached before removal, so a discarded button no
                    // longer calls into this window.
                    if (rad != null && rad.Name != "RemarkType")
                    {
                        rad.Click -= new RoutedEventHandler(Rad_Remark_Checked);
                        rad.TouchDown -= new EventHandler<TouchEventArgs>(Rad_Remark_Checked);
                        rad.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Rad_PreviewKeyDown);
                        grdremark.Children.Remove(rad);
                    }
                }

                // With no orderEdit the list stays empty, so dishesCount is 0 and the grid is
                // filled with blank buttons.
                List<rcRemarkAndTopping> tmprcRemarkAndToppingList = new List<rcRemarkAndTopping>();
                if (orderEdit != null)
                {
                    tmprcRemarkAndToppingList = AssembleRemarkTopping(JsonModellist);
                    if (orderEdit.MenuCls != null)
                    {
                        // GetDishTopping runs after AssembleRemarkTopping has already read
                        // toppingList. It runs only when the edited order has a MenuCls.
                        GetDishTopping(orderEdit.MenuCls.tpids);
                    }
                }
                // remarkList is replaced with a new list on every load. Rad_Remark_Checked filters
                // it later when the "more remarks" entry is pressed.
                remarkList = new List<rcRemarkAndTopping>();
                //将备注和配料类型及相关备注配料，备注和配料整理
                bool groupListed = false;
                // Only the first item of each remarkid becomes a group button. A remarkid of 0
                // with tpid 0 is a loose remark; entries with a non-zero tpid are skipped here and
                // added in the topping pass below.
                for (var i = 0; i < tmprcRemarkAndToppingList.Count; i++)
                {
                    if (typeListRT.Count == 0)//先在所有备注中先 确定备注和配料分类
                    {
                        // On the first item, a remarkid of 0 goes to remarkList whatever its tpid;
                        // later items are filtered by tpid == 0.
                        if (tmprcRemarkAndToppingList[i].remarkid != 0)
                        {
                            typeListRT.Add(tmprcRemarkAndToppingList[i]);
                        }
                        else
                        {
                            remarkList.Add(tmprcRemarkAndToppingList[i]);
                        }
                    }
                    else
                    {
                        if (tmprcRemarkAndToppingList[i].remarkid != 0)
                        {
                            // A linear search keeps the first entry seen for a remarkid as the
                            // group's button. Its rcid and remarktypename become the caption and
                            // the filter keys Rad_Remark_Checked uses.
                            for (int j = 0; j < typeListRT.Count; j++)
                            {
                                if (typeListRT[j].remarkid == tmprcRemarkAndToppingList[i].remarkid)
                                {
                                    groupListed = true;
                                    break;
                                }
                            }
                            if (!groupListed)
                            {
                                typeListRT.Add(tmprcRemarkAndToppingList[i]);
                            }
                            // groupListed is declared outside the loop, so it must be reset before
                            // the next item is tested.
                            groupListed = false;
                        }
                        else
                        {
                            if (tmprcRemarkAndToppingList[i].tpid == 0)
                            {
                                remarkList.Add(tmprcRemarkAndToppingList[i]);
                            }
                        }
                    }
                }
                // Loose remarks get one synthetic entry with remarkid -1 when groups also exist.
                // Rad_Remark_Checked treats -1 as "open remarkList as a second level".
                if (remarkList.Count > 0 && typeListRT.Count > 0)
                {
                    // Example: groups A and B plus three loose remarks give the buttons A, B and
                    // then this entry. dnid -1 and empty names keep it apart from real remarks.
                    // rcid is copied from the first loose remark so the -1 filter in
                    // Rad_Remark_Checked matches remarks with that rcid.
                    rcRemarkAndTopping rt = new rcRemarkAndTopping();//备注按钮第一层进入二级菜单
                    rt.dnid = -1;
                    rt.dnname = "";
                    rt.dnno = "";
                    rt.rcid = remarkList[0].rcid;
                    rt.remarkid = -1;
                    // The caption comes from the application resource str_remarks and is looked up
                    // on every load.
                    rt.remarktypename = Application.Current.TryFindResource("str_remarks").ToString();
                    typeListRT.Add(rt);
                }
                //显示配料
                if (typeListRT.Count > 0)//先在所有配料中选出第一层显示的分类
                {
                    // Topping entries are appended after every group entry, so group buttons take
                    // the first cells of page 1. This pass runs only when typeListRT already holds
                    // at least one entry.
                    for (int i = 0; i < tmprcRemarkAndToppingList.Count; i++)
                    {
                        if (tmprcRemarkAndToppingList[i].tpid != 0)
                        {
                            typeListRT.Add(tmprcRemarkAndToppingList[i]);
                        }
                    }
                }
                
                int dishesCount = 0;//第一级菜单，存储的个数(从大到小，typeListRT,remarkList)
                // The first level uses typeListRT when it has entries; otherwise it falls back to
                // the flat remarkList.
                if (typeListRT.Count > 0)
                {
                    dishesCount = typeListRT.Count;
                }
                else
                {
                    dishesCount = remarkList.Count;
                }

                // The white background is reset on each load, whatever page is drawn.
                grdremark.Background = new SolidColorBrush(colorWhite);
                if (dishesCount > 0)
                {
                    int dishesnumber = 0;
                    // One cell per page is reserved for the paging button, so item offsets step by
                    // rcRemarkCount - 1, not by rcRemarkCount.
                    int dishesCountinThe = rcRemarkCount - 1;
                    // When the count equals the cell count, everything fits on one page and every
                    // cell holds an item. Example: 20 items on a 4x5 grid give 1 page. 21 items
                    // give 21 / 19 = 1 remainder 2, so 2 pages.
                    if (dishesCount > rcRemarkCount)
                    {
                        // Pages hold one button fewer than the grid: the last cell is kept back
                        // for the next-page control, so each page shows rcRemarkCount - 1 items.
                        // Example: a 4x5 grid holds 20 cells, so 19 items per page; 45 items need
                        // 3 pages (45/19 = 2, remainder 7).
                        rcRemarkPages = dishesCount % dishesCountinThe == 0 ? dishesCount / dishesCountinThe : dishesCount / dishesCountinThe + 1;
                    }
                    else
                    {
                        rcRemarkPages = 1;
                    }
                    // Every branch gives the same start index, (page - 1) * itemsPerPage; on page
                    // 1 that is 0.
                    if (rcRemarkPage != rcRemarkPages)
                    {
                        // Example: with 19 items per page, page 3 starts at index 38.
                        dishesnumber = (rcRemarkPage - 1) * dishesCountinThe;
                    }
                    else if (rcRemarkPage == 1)
                    {
                        dishesnumber = 0;
                    }
                    else
                    {
                        dishesnumber = (rcRemarkPage - 1) * dishesCountinThe;
                    }
                    // Cells are filled row by row, left to right, and the loop also fills the last
                    // cell. On a multi-page grid the item in that cell is also the first item of
                    // the next page, because offsets step by rcRemarkCount - 1.
                    // grdRemarkLastOneVisibility is then told how to treat that cell.
                    for (int i = 0; i < Rows; i++)
                    {
                        for (int j = 0; j < Columns; j++)
                        {
                            if (dishesnumber < dishesCount)
                            {
                                rad = new RadioButton();
                                rad.Click += new RoutedEventHandler(Rad_Remark_Checked);
                                rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Remark_Checked);
                                // The Return-key handler is attached only in full-keyboard mode.
                                // The removal loops detach it from every button anyway, and in
                                // .NET removing a delegate that was never added does nothing.
                                if (Public.isFullKeyboard)
                                {
                                    rad.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Rad_PreviewKeyDown);
                                }
                                rad.Style = (Style)FindResource("rabtn_rcRemark");
                                // Rows after the first get a right and bottom margin of 1, while
                                // first-row buttons keep the margin from the style.
                                if (i > 0)
                                {
                                    rad.Margin = new Thickness(0, 0, 1, 1);
                                }
                                if (typeListRT.Count > 0)
                                {
                                    // Group entries, including the -1 "more remarks" entry, show
                                    // remarktypename, and topping entries show tpname.
                                    if (typeListRT[dishesnumber].remarkid != 0)//备注
                                    {
                                        rad.Content = typeListRT[dishesnumber].remarktypename;
                                    }
                                    else//配料
                                    {
                                        rad.Content = typeListRT[dishesnumber].tpname;
                                    }
                                    // The Tag holds the entry itself. Rad_Remark_Checked, the
                                    // sell-off pass below and EditTopping all read it back from
                                    // there.
                                    rad.Tag = typeListRT[dishesnumber];
                                }
                                else
                                {
                                    // This fallback runs when there are no group or topping
                                    // entries, so the buttons map one to one onto remarkList.
                                    // Loose remarks show their dnname text.
                                    if (remarkList[dishesnumber].tpid == 0)//说明是备注
                                    {
                                        rad.Content = remarkList[dishesnumber].dnname;
                                    }
                                    else//配料 暂时没有
                                    {
                                        rad.Content = remarkList[dishesnumber].tpname;
                                    }
                                    rad.Tag = remarkList[dishesnumber];
                                }

                                Grid.SetRow(rad, i);
                                Grid.SetColumn(rad, j);
                                grdremark.Children.Add(rad);
                                dishesnumber++;
                            }
                            else
                            {
                                // Empty cells still get styled buttons with no Tag and no
                                // handlers, so the grid looks full. Clicking them does nothing.
                                rad = new RadioButton();
                                rad.Style = (Style)FindResource("rabtn_rcRemark");
                                if (i > 0)
                                {
                                    rad.Margin = new Thickness(0, 0, 1, 1);
                                }
                                Grid.SetRow(rad, i);
                                Grid.SetColumn(rad, j);
                                grdremark.Children.Add(rad);
                                continue;
                            }
                        }
                    }
                    // The reserved last cell is only handed back for items when everything fits on
                    // page 1; otherwise it stays reserved for paging on every page.
                    if (rcRemarkPage == 1)
                    {
                        if (dishesCount <= rcRemarkCount)
                        {
                            // true is passed only on page 1, and only when all items fit in the
                            // grid's cells.
                            grdRemarkLastOneVisibility(true);
                        }
                        else
                        {
                            grdRemarkLastOneVisibility(false);
                        }
                    }
                    else
                    {
                        grdRemarkLastOneVisibility(false);
                    }
                }
                else
                {
                    // With nothing to show, the grid is filled with blank buttons rather than left
                    // empty.
                    for (int i = 0; i < Rows; i++)
                    {
                        for (int j = 0; j < Columns; j++)
                        {
                            rad = new RadioButton();
                            rad.Content = "";
                            rad.Style = (Style)FindResource("rabtn_rcRemark");
                            if (i > 0)
                            {
                                rad.Margin = new Thickness(0, 0, 1, 1);
                            }
                            Grid.SetRow(rad, i);
                            Grid.SetColumn(rad, j);
                            grdremark.Children.Add(rad);
                        }
                    }
                }
                //-->4.4.2 临时停售
                if (setRequestsClass.toppingselloffsList.Count > 0)
                {
                    // The outer loop runs over sell-off records and the inner loop over grid
                    // children, so the work is records times children. Each button whose Tag
                    // carries a matching positive tpid is marked.
                    for (int i = 0; i < setRequestsClass.toppingselloffsList.Count; i++)
                    {
                        for (int a = 0; a < grdremark.Children.Count; a++)
                        {
                            // The Label test only skips labels; RadioButtons without a topping Tag
                            // fall through the null checks.
                            if (!(grdremark.Children[a] is Label))
                            {
                                var radDishes = grdremark.Children[a] as RadioButton;
                                if (radDishes != null)
                                {
                                    var model = radDishes.Tag as rcRemarkAndTopping;
                                    if (model != null)
                                    {
                                        // Only records with guqingflag -2 are handled here.
                                        // Records with other values are left to the cap check in
                                        // orderEditToppingVoid.
                                        if (model.tpid > 0 && model.tpid == setRequestsClass.toppingselloffsList[i].tpid && setRequestsClass.toppingselloffsList[i].guqingflag == -2)
                                        {
                                            radDishes.Background = new SolidColorBrush(colorblack);
                                            radDishes.Background.Opacity = 0.5;
                                            // The caption gets str_Soldout on a second line and
                                            // the handlers are then detached, so pressing the
                                            // dimmed button does nothing. Removing the key handler
                                            // is a no-op when full-keyboard mode never added it.
                                            radDishes.Content = radDishes.Content + "\r\n" + Application.Current.TryFindResource("str_Soldout").ToString();

                                            radDishes.Click -= new RoutedEventHandler(Rad_Remark_Checked);
                                            radDishes.TouchDown -= new EventHandler<TouchEventArgs>(Rad_Remark_Checked);
                                            radDishes.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Rad_PreviewKeyDown);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the build partway and is only logged, so the grid can be left
                // partly filled.
                WriteLog("LoadGrdRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Return on the full keyboard acts like a click. Passing a null event skips the e.Handled
        /// step.
        /// </summary>
        private void Rad_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than Return pass through untouched, and any exception raised while
            // handling Return is swallowed without logging.
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    Rad_Remark_Checked(sender, null);
                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Handles a first-level button. A group or "more remarks" entry opens the second-level
        /// panel with its remarks, while a loose remark or topping is applied to orderEdit's dish
        /// at once. It serves Click, TouchDown (TouchEventArgs derives from RoutedEventArgs) and
        /// the Return key.
        /// </summary>
        private void Rad_Remark_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it routing on to parent elements.
                e.Handled = true;
            }
            try
            {
                //处理并发时无法编辑菜的问题
                if (orderEdit.MenuCls.alreadyorderdishes == 1)
                {
                    return;
                }
                //套餐主材及可换项目菜品不能加备注--20210616 增
                if (orderEdit.MenuCls.packageFlag == 1)
                {
                    Toast.makeText(mainGrid, (Application.Current.TryFindResource("str_Themainitemofthepackagedoesnotsupporttheselectionofingredients").ToString())).show();
                    return;
                }

                // The second-level list always opens on its first page, whichever page it was on
                // before.
                rcRemarkListPage = 1;// 点击进入备注二级菜单的时候给进入的分页变1
                this.morePayWrapCanvasVoid();
                rad = new RadioButton();
                // rad ends up as the sender. If the sender is not a RadioButton, rad is null and
                // reading its Tag throws into the catch.
                rad = sender as RadioButton;
                var model = rad.Tag as rcRemarkAndTopping;
                if (model != null)
                {
                    lsr = new List<rcRemarkAndTopping>();
                    // A group's remarks are read again from rcRemarkTmpList, not from the list
                    // given to LoadGrdRemark, and are matched on both remarkid and rcid.
                    if (model.remarkid > 0)
                    {
                        var rcRemarkList = rcRemarkTmpList.Where(t => t.remarkid == model.remarkid && t.rcid == model.rcid).ToList();
                        for (int i = 0; i < rcRemarkList.Count; i++)
                        {
                            rcRemarkAndTopping rt = new rcRemarkAndTopping();
                            rt.rcid = rcRemarkList[i].rcid;
                            rt.dnid = rcRemarkList[i].dnid;
                            rt.dnno = rcRemarkList[i].dnno;
                            rt.dnname = rcRemarkList[i].dnname;
                            rt.remarkid = rcRemarkList[i].remarkid;
                            rt.remarktypename = rcRemarkList[i].remarktypename;
                            lsr.Add(rt);
                        }
                    }
                    // For the -1 entry, lsr becomes the loose remarks with the same rcid, taken
                    // from the remarkList built by the last LoadGrdRemark.
                    if (model.remarkid == -1)
                    {
                        lsr = remarkList.Where(t => t.remarkid == 0 && t.rcid == model.rcid && t.tpid == 0).ToList();//当点击更多时 上一层菜单代表的数据
                    }

                    // A topping or loose remark leaves lsr empty, so remarkCount is 0 and the else
                    // branch applies it directly.
                    int remarkCount = lsr.Count;//备注的数量
                    if (remarkCount > 0)
                    {
                        // Rows needed is the ceiling of remarkCount / KCNotePanelColumns. Example:
                        // 13 remarks in 6 columns need 3 rows, so the panel opens at its three-row
                        // maximum and pages after that.
                        int dishesrow = remarkCount % KCNotePanelColumns == 0 ? remarkCount / KCNotePanelColumns : remarkCount / KCNotePanelColumns + 1;
                        // With 6 columns: 4 remarks give dishesrow 1, so 1 row, and 8 remarks give
                        // dishesrow 2. The second test divides by dishesrow, which is 2 at that
                        // point, so the remainder is 0 or 1 and every two-row case gets 2 rows.
                        if (dishesrow > 2)
                        {
                            remarkrow = 3;
                            LoadgrdRemarkList(remarkrow);
                            // LoadgrdRemarkList must run before LoadRemark, because LoadRemark
                            // sizes its pages from the row and column definitions built here. The
                            // page LoadRemark shows is the rcRemarkListPage field set to 1 above.
                            LoadRemark(remarkrow, 1, lsr);
                        }
                        else if (dishesrow > 1 && remarkCount % dishesrow <= 2)
                        {
                            remarkrow = 2;
                            LoadgrdRemarkList(remarkrow);
                            LoadRemark(remarkrow, 1, lsr);
                        }
                        else
                        {
                            remarkrow = 1;
                            LoadgrdRemarkList(remarkrow);
                            LoadRemark(remarkrow, 1, lsr);
                        }
                        // The panel is made visible only when there is at least one remark to
                        // list.
                        grdRemarkList.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // tpid 0 marks a remark, which EditRemark applies from the button caption.
                        // Any other entry is a topping, which EditTopping applies from the Tag.
                        if (model.tpid == 0)
                        {
                            EditRemark(rad);
                        }
                        else
                        {
                            EditTopping(rad);
                        }
                    }
                }
                // model is read here outside the null check above, so a sender whose Tag is not an
                // rcRemarkAndTopping ends in the catch and is logged. Only real remark groups
                // (remarkid > 0) stay checked; the "more remarks" entry (-1) and toppings are
                // unchecked right after they act.
                if (model.remarkid > 0)
                {
                    if (rad != null)
                        rad.IsChecked = true;
                }
                else
                {
                    if (rad != null)
                        rad.IsChecked = false;
                }
                // After every press that gets this far, focus returns to the quantity field and
                // the dish counts are refreshed, whichever branch ran.
                txtQuantitynoAmountOrdernoFocus();
                GetDishesCountAndDishesTypeCount();

                //>--20200817 解决全键盘操作问题
                if (Public.isFullKeyboard)
                {
                    if (grdRemarkList.Visibility == Visibility.Visible)
                    {
                        // Index 2 assumes the grid holds two fixed children first, so the first
                        // remark button is the third child.
                        var itemBtn = grdRemarkList.Children[2] as RadioButton;
                        if (itemBtn != null)
                            itemBtn.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with source, inner exception, message and stack trace, and
                // are not rethrown to the caller.
                WriteLog("Rad_Remark_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 备注二级菜单

        /// <summary>
        /// Rebuilds the grid to row rows by KCNotePanelColumns columns, with the height scaled to
        /// match. lblRemarkListNext survives the clear.
        /// </summary>
        public void LoadgrdRemarkList(int row)
        {
            // Only RadioButtons are removed. Other children, such as imgClose, stay in the grid
            // across rebuilds.
            for (int i = grdRemarkList.Children.Count - 1; i >= 0; i--)
            {
                rad = null;
                rad = grdRemarkList.Children[i] as RadioButton;
                if (rad != null && rad.Name != "lblRemarkListNext")
                {
                    rad.Checked -= new RoutedEventHandler(Rad_RemarkList_Checked);
                    rad.TouchDown -= new EventHandler<TouchEventArgs>(Rad_RemarkList_Checked);
                    rad.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Rad_RemarkList_PreviewKeyDown);
                    grdRemarkList.Children.Remove(rad);
                }
            }
            grdRemarkList.RowDefinitions.Clear();
            grdRemarkList.ColumnDefinitions.Clear();
            // The height grows linearly with the row count. Example: a button height of 60 with 3
            // rows gives 180.
            grdRemarkList.Height = KCNotePanelButtonHeight * row;
            for (int i = 0; i < row; i++)
            {
                grdRemarkList.RowDefinitions.Add(new RowDefinition());
            }
            for (int i = 0; i <= KCNotePanelColumns - 1; i++)
            {
                grdRemarkList.ColumnDefinitions.Add(new ColumnDefinition());
            }

            // imgClose is set to span every column, so it stays full width whatever column count
            // is set.
            Grid.SetColumnSpan(imgClose, KCNotePanelColumns);
        }

        /// <summary>
        /// Fills grdRemarkList with one page of list, using the grid's current definitions, so
        /// LoadgrdRemarkList must have shaped it first. The page shown comes from the
        /// rcRemarkListPage field, and the page count is stored in rcRemarkListPages.
        /// </summary>
        public void LoadRemark(int row, int rcRemarkPage, List<rcRemarkAndTopping> list)
        {
            // This local rad hides the window field, so unlike the other methods this one leaves
            // the field untouched.
            RadioButton rad;
            //先清空Grid容器里存在的备注按钮

            for (int i = grdRemarkList.Children.Count - 1; i >= 0; i--)
            {
                rad = null;
                rad = grdRemarkList.Children[i] as RadioButton;
                if (rad != null && rad.Name != "lblRemarkListNext")
                {
                    rad.Checked -= new RoutedEventHandler(Rad_RemarkList_Checked);
                    rad.TouchDown -= new EventHandler<TouchEventArgs>(Rad_RemarkList_Checked);
                    rad.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Rad_RemarkList_PreviewKeyDown);
                    grdRemarkList.Children.Remove(rad);
                }
            }

            int col = grdRemarkList.ColumnDefinitions.Count;
            int Row = grdRemarkList.RowDefinitions.Count;
            int ColRow = col * Row;
            int j = 0;
            // An empty list gives one page, every cell is blank, and the last-cell call below
            // receives true.
            int count = list.Count;
            int Next = ColRow - 1;
            if (count > ColRow)
            {
                // Same paging rule as the first-level grid: one cell per page is reserved for the
                // next control. Example: 3 rows x 6 columns gives 18 cells and 17 items per page,
                // so 40 remarks make 3 pages.
                rcRemarkListPages = count % Next == 0 ? count / Next : count / Next + 1;
            }
            else
            {
                rcRemarkListPages = 1;
            }

            // Same start-index rule as the first level. Example: with 17 items per page, page 2
            // starts at index 17.
            if (rcRemarkListPage != rcRemarkListPages)
            {
                j = (rcRemarkListPage - 1) * Next;
            }
            else if (rcRemarkListPage == 1)
            {
                j = 0;
            }
            else
            {
                j = (rcRemarkListPage - 1) * Next;
            }

            // Cells fill row by row. Once the items run out, the rest of the page gets blank
            // styled buttons with no handlers.
            for (int i = 0; i < Row; i++)
            {
                for (int k = 0; k < col; k++)
                {
                    if (j < count)
                    {
                        rad = new RadioButton();
                        rad.Style = (Style)FindResource("rabtn_rcTypeToRemark");
                        // These buttons react to Checked, where the first-level buttons react to
                        // Click.
                        rad.Checked += new RoutedEventHandler(Rad_RemarkList_Checked);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_RemarkList_Checked);
                        if (Public.isFullKeyboard)
                        {
                            rad.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Rad_RemarkList_PreviewKeyDown);
                        }
                        // The caption is dnname, which is the text EditRemark later writes onto
                        // the dish.
                        rad.Content = list[j].dnname;
                        if (i > 0)
                        {
                            rad.Margin = new Thickness(0, 0, 1, 1);
                        }
                        Grid.SetRow(rad, i);
                        Grid.SetColumn(rad, k);
                        grdRemarkList.Children.Add(rad);
                        j++;
                    }
                    else
                    {
                        rad = new RadioButton();
                        rad.Style = (Style)FindResource("rabtn_rcTypeToRemark");
                        if (i > 0)
                        {
                            rad.Margin = new Thickness(0, 0, 1, 1);
                        }
                        Grid.SetRow(rad, i);
                        Grid.SetColumn(rad, k);
                        grdRemarkList.Children.Add(rad);
                        continue;
                    }
                }
            }
            if (rcRemarkListPage == 1)
            {
                // This test counts against three full rows, the largest layout Rad_Remark_Checked
                // picks, not against the cells of the current grid.
                if (count <= KCNotePanelColumns * 3)
                {
                    grdRemarkListLastOneVisibility(true);
                }
                else
                {
                    grdRemarkListLastOneVisibility(false);
                }
            }
            else
            {
                grdRemarkListLastOneVisibility(false);
            }
        }

        /// <summary>
        /// Applies the pressed second-level remark to the edited dish and refreshes the counts. The
        /// panel is not hidden here, so several remarks can be picked in a row.
        /// </summary>
        private void Rad_RemarkList_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // EditRemark runs first and the button is unchecked afterwards, so every press
                // fires Checked again.
                rad = new RadioButton();
                rad = sender as RadioButton;
                EditRemark(rad);

                // Setting IsChecked to false raises Unchecked, not Checked, so this does not call
                // the handler again.
                rad.IsChecked = false;
                GetDishesCountAndDishesTypeCount();
            }
            catch (Exception ex)
            {
                WriteLog("Rad_RemarkList_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void Rad_RemarkList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return on the full keyboard is routed to the same Checked handler with a null
                // event. Other keys and any exception are ignored.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    Rad_RemarkList_Checked(sender, null);
                }
            }
            catch (Exception)
            {}
        }
        /// <summary>
        /// With no orderEdit, only the focus call runs. Blank buttons carry no handlers, so a
        /// caption taken here always belongs to a real remark.
        /// </summary>
        public void EditRemark(RadioButton rad)
        {
            if (orderEdit != null)
            { 
                // The button caption is the remark text applied to the dish.
                orderEditRemarkVoid(orderEdit.MenuCls, rad.Content.ToString(), BatchRemarkFromcls.batchremarkZheng);
                orderEdit.LocalCtl();
            }
            txtQuantitynoAmountOrdernoFocus();
        }

        public void EditTopping(RadioButton rad)
        {
            if (orderEdit != null)
            {
                // The Tag is the rcRemarkAndTopping entry that LoadGrdRemark attached to the
                // button.
                var rcRemarkAndTopping = rad.Tag as rcRemarkAndTopping;
                // Refreshes run only when the topping was actually added; a refused add leaves the
                // view unchanged.
                if (this.orderEditToppingVoid(orderEdit.MenuCls, rcRemarkAndTopping))
                {
                    orderEdit.ToppingRefresh(orderEdit.MenuCls, orderEdit.MenuCls.toppingsList);
                    RefreshLeft();
                    AddToppingMouseLeftButtonDown(orderEdit);  
                }
                txtQuantitynoAmountOrdernoFocus();
            }
        }

        /// <summary>
        /// Picks the first argument of SAM_MenuModelEqualcheckOutPreview by whether payMethodWrap
        /// has any children: 0 when it does, 2 when it is empty.
        /// </summary>
        private void RefreshLeft()
        {
            //刷新左侧订单
            if (payMethodWrap.Children.Count > 0)
            {
                //刷新线上支付订单
                this.SAM_MenuModelEqualcheckOutPreview(0,true, 0);
            }
            else
            {
                this.SAM_MenuModelEqualcheckOutPreview(2, true, 0);
            }
        }
        /// <summary>
        /// Checks run in order: the stock cap from sell-off records, then the group limit, then the
        /// add. It returns false after a limit toast or an exception, and true otherwise.
        /// </summary>
        private bool orderEditToppingVoid(MenuClass menuClass, rcRemarkAndTopping rcRemarkAndTopping)
        {
            bool groupAlreadyUsed = false;
            bool canAddTopping = false;
            try
            {
                #region 临时停售
                // A value other than -2 is treated as a stock cap on that topping, counted across
                // every OrderControl in gdOrder; GroupControl rows are skipped. Example: a cap of
                // 5 with 5 already on the order blocks the sixth.
                if (setRequestsClass.toppingselloffsList.Count > 0)
                {
                    // Only records for this tpid whose flag is not -2 count as caps, and the first
                    // match is used.
                    var mtopping = setRequestsClass.toppingselloffsList.Where(t => t.tpid == rcRemarkAndTopping.tpid && t.guqingflag != -2).FirstOrDefault();
                    if (mtopping != null && mtopping.tpid > 0)
                    {
                        int toppingNumber = 0;
                        if (gdOrder.Children.Count > 0)
                        {
                            // Toppings are counted across every order line, not just the edited
                            // dish, so the cap applies to the whole order.
                            for (int i = 0; i < gdOrder.Children.Count; i++)
                            {
                                if (gdOrder.Children[i].GetType() != typeof(Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))
                                {
                                    // The cast assumes every non-GroupControl child is an
                                    // OrderControl; any other child type throws, which the catch
                                    // logs and reports as false.
                                    var ctl = gdOrder.Children[i] as OrderControl;
                                    toppingNumber += ctl.MenuCls.toppingsList.Where(t => t.tpid == rcRemarkAndTopping.tpid).Count();
                                }
                            }
                        }
                        // The count is compared with guqingflag directly. Example: a cap record
                        // with value 0 blocks every add of that topping.
                        if (toppingNumber >= mtopping.guqingflag)
                        {
                            Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Ingredientlimitpartscannotbeorderedagain").ToString(), rcRemarkAndTopping.tpname, mtopping.guqingflag)).show();
                            return false;
                        }
                    }
                }
                #endregion
                // Group limits: selectflag 1 allows one topping from the group per dish;
                // selectflag 0 allows up to selectcount; any other groupAlreadyUsed applies selectcount only
                // when it is positive. The check runs only when the dish already holds a topping
                // from the same group.
                if (menuClass.toppingsList.Count > 0)
                {
                    for (int i = 0; i < menuClass.toppingsList.Count; i++)
                    {
                        // The dish's toppings hold their group id in remarkid, as set by
                        // GetToppings, and it is compared with the candidate's toppinggroupid.
                        if (rcRemarkAndTopping.toppinggroupid == menuClass.toppingsList[i].remarkid)
                        {
                            groupAlreadyUsed = true;
                            break;
                        }
                    }
                    if (groupAlreadyUsed)
                    {
                        // Copies count separately. Example: a dish of quantity 2 that took one
                        // topping from a selectflag 1 group holds two copies, so toppingNumber is
                        // 2 and the next pick from that group is refused.
                        int toppingNumber = menuClass.toppingsList.Where(t => t.remarkid == rcRemarkAndTopping.toppinggroupid).Count();
                        // FirstOrDefault gives null when the group is unknown. The exception is
                        // caught and the add is refused.
                        var toppinggroup = setRequestsClass.toppinggroups.Where(t => t.groupid == rcRemarkAndTopping.toppinggroupid).FirstOrDefault();
                        if (toppinggroup.selectflag == 1)
                        {
                            if (toppingNumber >= 1)
                            {
                                Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Requiredandsinglechoice").ToString(), toppinggroup.remarktypename)).show();
                                return false;
                            }
                            else
                            {
                                canAddTopping = true;
                            }
                        }
                        else if (toppinggroup.selectflag == 0)
                        {
                            // Example: selectcount 2 with two toppings from the group already on
                            // the dish refuses a third.
                            if (toppingNumber >= toppinggroup.selectcount)
                            {
                                Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Requiredandmultiplechoice").ToString(), toppinggroup.remarktypename, toppinggroup.selectcount)).show();
                                return false;
                            }
                            else
                            {
                                canAddTopping = true;
                            }
                        }
                        else
                        {
                            if (toppinggroup.selectcount > 0)
                            {
                                if (toppingNumber >= toppinggroup.selectcount)
                                {
                                    Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Freechoice").ToString(), toppinggroup.remarktypename, toppinggroup.selectcount)).show();
                                    return false;
                                }
                                else
                                {
                                    canAddTopping = true;
                                }
                            }
                            else
                            {
                                canAddTopping = true;
                            }
                        }
                    }
                    else
                    {
                        canAddTopping = true;
                    }
                }
                else
                {
                    canAddTopping = true;
                }
                if (canAddTopping)
                {
                    //-->正常情况不计重菜品:数量>=1的整数 计重菜品数量长度为1
                    int count = 0;
                    // For a dish that is not weighed, one copy of the topping is added per unit of
                    // quantity. A weighed dish gets one copy. Example: quantity 3 adds the topping
                    // three times. The same Toppings instance is added each time.
                    if (menuClass.isNoWeighing == 0)
                    {
                        // A quantity of 0 adds nothing, but the method still returns true and the
                        // caller refreshes.
                        count = Convert.ToInt32(menuClass.count);
                    }
                    else
                    {
                        count = 1;
                    }
                    // One Toppings object is built and added count times, so every copy on the
                    // dish is the same instance.
                    Toppings toppings = GetToppings(rcRemarkAndTopping);
                    for (int i = 0; i < count; i++)
                    {
                        menuClass.toppingsList.Add(toppings);
                    }

                    //加配料时候排序
                    menuClass.toppingsList = menuClass.toppingsList.OrderBy(t => t.tpid).ToList();
                }
                // true also covers the case where canAddTopping stays false, although every branch that
                // reaches here sets it.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing group or a non-OrderControl child,
                // ends here as a logged refusal.
                WriteLog("orderEditToppingVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private Toppings GetToppings(rcRemarkAndTopping rcRemarkAndTopping)
        {
            // Inverse of GetrcRemarkAndTopping: toppinggroupid goes back into remarkid, and the
            // remark-only fields of the entry are not carried over.
            Toppings model = new Toppings()
            {
                tpid = rcRemarkAndTopping.tpid,
                tpno = rcRemarkAndTopping.tpno,
                remarkid = rcRemarkAndTopping.toppinggroupid,
                tpname = rcRemarkAndTopping.tpname,
                addprice = rcRemarkAndTopping.addprice,
                order = rcRemarkAndTopping.order,
                toppingflag = rcRemarkAndTopping.toppingflag,
                guqingflag = rcRemarkAndTopping.guqingflag,
                btid = rcRemarkAndTopping.btid,
                count = rcRemarkAndTopping.count,
                price = rcRemarkAndTopping.price,
                pricea = rcRemarkAndTopping.pricea,
                useepname = rcRemarkAndTopping.useepname,
                waiterepname = rcRemarkAndTopping.waiterepname,
                preferentialtopping = rcRemarkAndTopping.preferentialtopping,
                ctime = rcRemarkAndTopping.ctime,
                discount = rcRemarkAndTopping.discount,
                isfree = rcRemarkAndTopping.isfree,
                isbuyagainflag = rcRemarkAndTopping.isbuyagainflag,
                dandiscountflag = rcRemarkAndTopping.dandiscountflag,
                isbuyfreeflag = rcRemarkAndTopping.isbuyfreeflag,
                waiterUser = rcRemarkAndTopping.waiterUser,
                grantUser = rcRemarkAndTopping.grantUser,
                reason = rcRemarkAndTopping.reason,
                maxaddprice = rcRemarkAndTopping.maxaddprice
            };

            return model;
        }
        #endregion
        #region 菜品推荐分页
        /// <summary>
        /// 点击菜品推荐按钮时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblDishesNext_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the mouse-up from reaching parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            // The log line is written on every press, before the list is checked.
            WriteLog("right按下事件");
            if (setRequestsClass.dihsesListKd.Count > 0)
            {
                // Moves the recommended-dishes view one page forward. Nothing happens when the
                // list is empty.
                Binding(dishesCurentPage + 1);
            }
        }
        #endregion
    }
}
