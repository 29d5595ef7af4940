/*
 * Lets staff view and adjust the contents of a set-meal package before it is ordered, or choose
 * which of its sent items to return. The constructor posts a getPackageDetail request through
 * Webpost, which fills PackDetailList. packDetailLoad then turns that list into fixed items
 * (pdtype 1) in WPPackDetailZhuDishes and one tab per side-item group (rpdid) in SPanelDetail. It
 * pre-fills counts from pending order rows or, in return mode (non-empty sendtime), from the
 * table's sent rows. Tab headers are paged five at a time. queding_Click checks the choices,
 * writes them to the static getDishesPackReturnsList and closes with DialogResult true; the
 * remark, status and statusflag values live in shared static classes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
  public partial class DishespackdetailWindow : Window
  {
    private WebUtils webUtils = new WebUtils();
    private DishesWindow DishesWindowF;
    private DishesClass dishesClass;
    /// <summary>
    /// Pending order rows (OrderEdit or OrderControl children) used to pre-fill side-item counts.
    /// The constructor replaces this grid either with the caller's grid or with an empty one.
    /// </summary>
    private Grid gdOrder = new Grid();
    /// <summary>
    /// Sent rows, each read as an AlreadyOrderControl, used to copy bill ids onto fixed items and
    /// to work out net sent counts in return mode.
    /// </summary>
    private Grid gdAlreadyOrder = new Grid();
    /// <summary>
    /// Replaced by Webpost when the request succeeds. Every entry is either a fixed item (pdtype 1)
    /// or a side item tagged with the rpdid of its group.
    /// </summary>
    public List<getDishesPackReturnsClass> PackDetailList = new List<getDishesPackReturnsClass>();
    /// <summary>
    /// The text box that the on-screen calculator edits. It is set by the price box's GotFocus and
    /// LostFocus handlers, and every calculator handler works on it.
    /// </summary>
    private TextBox se;
    /// <summary>
    /// Holds the request parameters only for the duration of one Webpost call; Webpost sets it back
    /// to null afterwards.
    /// </summary>
    private IDictionary<string, string> paramsMap;
    private string tableno;
    /// <summary>
    /// One-based page of tab headers, five tabs per page. Both txt_MouseDown and
    /// txtNextPage_MouseDown use it to map a header to a tab index.
    /// </summary>
    private int currentPage = 1;
    /// <summary>
    /// Holds the most recent item control that packDetailLoad built, whether or not that control
    /// was added to the window.
    /// </summary>
    private PackDetailControl PackDetailCtl;
    /// <summary>
    /// Selects how gdOrder children are read: 0 means OrderEdit, any other value means
    /// OrderControl.
    /// </summary>
    private int gdOrderFlag;

    /// <summary>
    /// packageLoaded comes back 1 when the package detail loaded. It comes back 0 when the request failed,
    /// and then the window has already been closed. isAdd 1 uses empty grids, so no existing order
    /// or sent rows are matched.
    /// </summary>
    public DishespackdetailWindow(
      DishesClass dishesClass,
      string tableNo,
      int BzFlag,
      Grid gdAlreadyOrder,
      Grid gdOrders,
      int gdOrderFlag,
      out int packageLoaded,
      double tcCount,
      int isAdd,
      int sellflag,
      bool RemarkBool)
    {
      // The window is stretched to the full width of the primary screen and cannot be resized.
      this.InitializeComponent();
      this.ResizeMode = ResizeMode.NoResize;
      this.Width = SystemParameters.PrimaryScreenWidth;
      // With isAdd 1 the window works against fresh empty grids. No pending or sent rows can then
      // match, so every count starts from the package detail alone.
      if (isAdd == 1)
      {
        this.gdOrder = new Grid();
        this.gdAlreadyOrder = new Grid();
      }
      else
      {
        this.gdOrder = gdOrders;
        this.gdAlreadyOrder = gdAlreadyOrder;
      }
      this.gdOrderFlag = gdOrderFlag;
      this.dishesClass = dishesClass;
      // The remark button is shown only when RemarkBool is set. packDetailLoad hides it again in
      // return mode.
      if (RemarkBool)
        this.txtbBz.Visibility = Visibility.Visible;
      else
        this.txtbBz.Visibility = Visibility.Hidden;
      // These static fields carry the package's remark, status and package remarks to the editor
      // and remark windows, which read them from there.
      dishesEditorFromcls.remark = dishesClass.remark;
      dishesEditorFromcls.dishesstatus = dishesClass.detailStatus;
      BatchRemarkFromcls.TaoCanRemark = dishesClass.TaoCanRemark;
      BatchRemarkFromcls.TaoCanRemarkTemp = dishesClass.TaoCanRemarkTemp;
      this.tableno = tableNo;
      // Reset to 0 on every open. deleteBtn_Click sets it to 1, so after the dialog closes the
      // caller can tell a delete apart from a plain cancel.
      dishespackdetailfromcls.statusflag = 0;
      this.lblDishesName.Content = dishesClass.dishesName;
      // Only packages flagged as price-changeable get an editable unit price. Both branches show
      // dishesdns[0].pricea with two decimals, so dishesdns needs at least one entry.
      if (dishesClass.dishesChangpriceFlag == 1)
      {
        this.txtbTckCou.IsReadOnly = false;
        this.txtbTckCou.Text = dishesClass.dishesdns[0].pricea.ToString("F2");
      }
      else
      {
        this.txtbTckCou.IsReadOnly = true;
        this.txtbTckCou.BorderThickness = new Thickness(0.0, 0.0, 0.0, 0.0);
        // Detaching these handlers keeps the calculator and the number checks from ever reacting
        // to the read-only price box.
        this.txtbTckCou.LostFocus -= new RoutedEventHandler(this.txtbTckCou_LostFocus);
        this.txtbTckCou.GotFocus -= new RoutedEventHandler(this.txtbTckCou_GotFocus);
        this.txtbTckCou.TextChanged -= new TextChangedEventHandler(this.txtbTckCou_TextChanged);
        this.txtbTckCou.Text = dishesClass.dishesdns[0].pricea.ToString("F2");
      }
      this.txtbEcou.Text = dishesClass.packageCount.ToString();
      // The request names the package dish, the table and the sell flag; the reply is the
      // package's item list.
      dishesPackRequestsClass requestsClass = new dishesPackRequestsClass();
      requestsClass.pdid = dishesClass.dishesId;
      requestsClass.tableno = this.tableno;
      requestsClass.sellflag = sellflag;
      int loadOk;
      // Webpost blocks until the server answers. It sets loadOk to 1 only when the reply code is
      // "0".
      this.Webpost(requestsClass, "getPackageDetail", out loadOk);
      if (loadOk == 1)
      {
        this.packDetailLoad(dishesClass.packageitemid, dishesClass.packagedetailedid, dishesClass.sendtime, tcCount);
        packageLoaded = 1;
      }
      else
      {
        // On failure the window clears its panels and closes itself while still inside the
        // constructor. The caller sees packageLoaded 0 and should not show the window.
        packageLoaded = 0;
        this.WPPackDetailZhuDishes.Children.Clear();
        this.SPanelDetail.Items.Clear();
        this.Close();
      }
    }

    /// <summary>
    /// Builds the package's controls from PackDetailList in two passes. The first pass adds the
    /// fixed items; the second adds one tab per side-item group and pre-fills its counts, either
    /// from pending rows or, in return mode, from net sent counts. It finishes by setting the
    /// surcharge total and laying out the first page of tab headers. itemid and detailitemid
    /// identify the package on the bill.
    /// </summary>
    private void packDetailLoad(
      string itemid,
      string detailitemid,
      string sendtimes,
      double tcCount)
    {
      // A non-empty send time puts the window in return mode: the package-count stepper and the
      // remark button are hidden. When tcCount is non-zero, the count to return is also shown.
      if (sendtimes != "")
      {
        this.dcNum.Visibility = Visibility.Hidden;
        this.txtbBz.Visibility = Visibility.Hidden;
        if (tcCount != 0.0)
        {
          this.tcNum.Visibility = Visibility.Visible;
          this.txtTcNum.Text = tcCount.ToString();
        }
      }
      int fixedItemCount = 0;
      // Every entry gets a MenuClass and a control here, but only fixed entries (pdtype 1) are
      // added to the window in this pass.
      for (int index1 = 0; index1 < this.PackDetailList.Count; ++index1)
      {
        MenuClass menuClass = new MenuClass();
        menuClass.dishesname = this.PackDetailList[index1].dishesname;
        menuClass.count = this.PackDetailList[index1].count;
        menuClass.changDishesName = "";
        menuClass.dishesId = this.PackDetailList[index1].dishesid;
        menuClass.dishesNo = this.PackDetailList[index1].dishesno;
        menuClass.dnId = this.PackDetailList[index1].dnid;
        menuClass.dnname = this.PackDetailList[index1].dnname;
        // A dish counts as multi-unit only if it appears in dihsesListKd with more than one price.
        // A dish that is not found there is treated as single-unit.
        Dishes dishes = setRequestsClass.dihsesListKd.Where<Dishes>(o => o.dishesid == menuClass.dishesId).FirstOrDefault<Dishes>();
        menuClass.isduodanwei = dishes == null || dishes.dishesPrices.Count <= 1 ? false : true;
        menuClass.practiceId = this.PackDetailList[index1].practiceid;
        menuClass.practiceAmount = this.PackDetailList[index1].practiceprice;
        menuClass.practicetype = this.PackDetailList[index1].practicetype;
        menuClass.practicename = this.PackDetailList[index1].practicename;
        // packageZfFlag 1 marks a fixed item of the package. Side items are matched later through
        // packageZfFlag 2.
        menuClass.packageZfFlag = 1;
        menuClass.rpjiajiaAmount = this.PackDetailList[index1].rpjiajiaamount;
        menuClass.chefEpId = -1;
        menuClass.cdId = -1;
        menuClass.packageFlag = 0;
        menuClass.changnameFlag = this.PackDetailList[index1].changnameFlag;
        menuClass.changpriceflag = this.PackDetailList[index1].changpriceflag;
        menuClass.chefPrice = this.PackDetailList[index1].chefPrice;
        menuClass.takeawayPrice = this.PackDetailList[index1].takeawayPrice;
        menuClass.deliveryPrice = this.PackDetailList[index1].deliveryPrice;
        menuClass.orderPrice = this.PackDetailList[index1].orderPrice;
        menuClass.price = this.PackDetailList[index1].price;
        menuClass.pricea = this.PackDetailList[index1].price;
        menuClass.isnotakeaway = this.PackDetailList[index1].isnotakeaway;
        menuClass.lengthtime = this.PackDetailList[index1].lengthtime;
        menuClass.lowestFlag = this.PackDetailList[index1].lowestFlag;
        menuClass.packing = this.PackDetailList[index1].packing;
        menuClass.serviceFlag = this.PackDetailList[index1].serviceFlag;
        menuClass.practicename = this.PackDetailList[index1].practicename;
        menuClass.ratedcost = this.PackDetailList[index1].ratedcost;
        menuClass.rcId = this.PackDetailList[index1].rcId;
        menuClass.fatherrcid = this.PackDetailList[index1].fatherid;
        menuClass.isNoWeighing = this.PackDetailList[index1].isNoWeighing;
        // The menu id always comes from the first table in tableInfoList.
        menuClass.menuid = setRequestsClass.tableInfoList[0].menuid;
        menuClass.rpdid = this.PackDetailList[index1].rpdid;
        menuClass.packageitemid = itemid;
        menuClass.packagedetailedid = detailitemid;
        // A fixed item takes the billdetailedid of the first sent fixed row with the same dish,
        // unit, practice and package item. When nothing matches, the field keeps its default.
        if (this.gdAlreadyOrder.Children.Count > 0)
        {
          for (int index2 = 0; index2 < this.gdAlreadyOrder.Children.Count; ++index2)
          {
            AlreadyOrderControl child = this.gdAlreadyOrder.Children[index2] as AlreadyOrderControl;
            if (child.menuclass.packageZfFlag == 1 && menuClass.dishesId == child.menuclass.dishesId && menuClass.dnId == child.menuclass.dnId && (menuClass.practiceId == child.menuclass.practiceId && menuClass.packageitemid == child.menuclass.packageitemid))
            {
              menuClass.billdetailedid = child.menuclass.billdetailedid;
              break;
            }
          }
        }
        // Fixed items have their count panel collapsed, because their quantities are not edited
        // here.
        this.PackDetailCtl = new PackDetailControl(menuClass);
        if (this.PackDetailList[index1].pdtype == 1)
        {
          ++fixedItemCount;
          if (this.PackDetailCtl.FindName("SPcount") is StackPanel countStack)
            countStack.Visibility = Visibility.Collapsed;
          this.WPPackDetailZhuDishes.Children.Add(this.PackDetailCtl);
        }
      }
      // Without any fixed item, the tab control is emptied before the side-item tabs are added.
      if (fixedItemCount == 0)
        this.SPanelDetail.Items.Clear();
      int groupCount = 0;
      int groupRpdid = 0;
      int nextRpdid = 0;
      double totalSurcharge = 0.0;
      // The second pass looks only at side items and builds a tab the first time each rpdid
      // appears, in list order. For example, rpdids 7, 7, 9 give tabs for 7 and 9.
      for (int index3 = 0; index3 < this.PackDetailList.Count; ++index3)
      {
        if (this.PackDetailList[index3].pdtype != 1)
        {
          bool isFirstOfGroup = true;
          // This scans every earlier entry for the same rpdid, so later rows of a group already
          // handled are skipped.
          for (int index4 = 0; index4 < index3; ++index4)
          {
            if (this.PackDetailList[index3].rpdid == this.PackDetailList[index4].rpdid)
            {
              isFirstOfGroup = false;
              break;
            }
          }
          if (isFirstOfGroup)
          {
            // groupRpdid holds the group being built. The first new group sets it while nextRpdid is still 0,
            // and each later new group is copied in through nextRpdid. Either way a tab is built for
            // every first occurrence.
            if (groupCount == 0)
            {
              groupRpdid = this.PackDetailList[index3].rpdid;
              ++groupCount;
            }
            else
              nextRpdid = this.PackDetailList[index3].rpdid;
            if (groupRpdid != nextRpdid)
            {
              if (groupRpdid != nextRpdid && nextRpdid != 0)
              {
                ++groupCount;
                groupRpdid = nextRpdid;
              }
              TabItem TabItemF = new TabItem();
              // Each group control receives the whole list, the group id and name, both package
              // ids, the current package count and this window. The window reference lets the
              // group control reach back to it.
              DishespackdetailFuControl fuControl = new DishespackdetailFuControl(this.PackDetailList, groupRpdid, this.PackDetailList[index3].rpdname, itemid, detailitemid, double.Parse(this.txtbEcou.Text), this);
              // The tab header text is read from the Tag of the group control's txtBkFu panel.
              StackPanel fuPanel = fuControl.FindName("txtBkFu") as StackPanel;
              TabItemF.Header = fuPanel.Tag;
              TabItemF.FontSize = 20.0;
              // In order mode, counts for the group come from pending side rows (packageZfFlag 2)
              // of this group and this package line in gdOrder.
              if (sendtimes == "")
              {
                if (this.gdOrder.Children.Count > 0)
                {
                  MenuClass MenuClsTmp = null;
                  for (int orderIndex = 0; orderIndex < this.gdOrder.Children.Count; ++orderIndex)
                  {
                    // Children that are not of the expected type leave MenuClsTmp holding the row
                    // read before them.
                    if (this.gdOrderFlag == 0)
                    {
                      OrderEdit orderEdit = this.gdOrder.Children[orderIndex] as OrderEdit;
                      if (orderEdit != null)
                        MenuClsTmp = orderEdit.menuclass;
                    }
                    else
                    {
                      OrderControl orderControl = this.gdOrder.Children[orderIndex] as OrderControl;
                      if (orderControl != null)
                        MenuClsTmp = orderControl.MenuCls;
                    }
                    if (MenuClsTmp != null && MenuClsTmp.packageZfFlag == 2 && (MenuClsTmp.rpdid == groupRpdid && MenuClsTmp.packagedetailedid == detailitemid))
                    {
                      // The surcharge of a matched item is its count times rpjiajiaAmount. For
                      // example, a count of 2 at 3.00 adds 6.00 to the group's txtFuAmount.
                      double groupSurcharge = 0.0;
                      if (fuControl.FindName("txtBkFu") is StackPanel fuStack)
                      {
                        if (fuStack.FindName("WPPackDetailFuDishes") is WrapPanel fuDishesWrap)
                        {
                          for (int index5 = 0; index5 < fuDishesWrap.Children.Count; ++index5)
                          {
                            if (fuDishesWrap.Children[index5] is PackDetailControl child)
                            {
                              if (MenuClsTmp.dishesId == child.menuclass.dishesId && MenuClsTmp.dnId == child.menuclass.dnId)
                              {
                                if (child.menuclass.isNoWeighing == 0)
                                {
                                  // Both branches copy the pending count; weighed items
                                  // (isNoWeighing not 0) also copy czCount.
                                  child.menuclass.count = MenuClsTmp.count;
                                  groupSurcharge += child.menuclass.count * child.menuclass.rpjiajiaAmount;
                                }
                                else
                                {
                                  child.menuclass.count = MenuClsTmp.count;
                                  child.menuclass.czCount = MenuClsTmp.czCount;
                                  groupSurcharge += child.menuclass.count * child.menuclass.rpjiajiaAmount;
                                }
                                if (child.FindName("SPcount") is StackPanel countStack && countStack.FindName("txtbEcou") is TextBlock countBlock)
                                {
                                  countBlock.Text = child.menuclass.count.ToString();
                                  // The count panel appears only when the count is at least 1, so
                                  // an item with a count of 0 keeps its panel as it was.
                                  if (double.Parse(countBlock.Text) >= 1.0)
                                    countStack.Visibility = Visibility.Visible;
                                }
                                fuControl.txtFuAmount += groupSurcharge;
                              }
                            }
                          }
                        }
                        this.addPrice.Text = fuControl.txtFuAmount.ToString("F2");
                      }
                    }
                  }
                }
                TabItemF.Content = fuControl;
                this.SPanelDetail.Items.Add(TabItemF);
              }
              else
              {
                // In return mode, counts come from the sent rows in gdAlreadyOrder and from the
                // table's order list. They are not taken from pending rows.
                this.txtbBz.Visibility = Visibility.Hidden;
                // Counts the distinct sent side rows of this group when a return count is given.
                // This number is shown in the mandatory-rule text.
                double matchedItemCount = 0.0;
                for (int orderedIndex = 0; orderedIndex < this.gdAlreadyOrder.Children.Count; ++orderedIndex)
                {
                  AlreadyOrderControl AlreadyOrderCtlEdit = this.gdAlreadyOrder.Children[orderedIndex] as AlreadyOrderControl;
                  if (AlreadyOrderCtlEdit.menuclass.packageZfFlag == 2)
                  {
                    // A sent row that repeats an earlier row's dish number, unit, practice, flag,
                    // group and package item is skipped, so each combination is netted only once.
                    int alreadyCounted = 0;
                    for (int earlierIndex = 0; earlierIndex < orderedIndex; ++earlierIndex)
                    {
                      AlreadyOrderControl child = this.gdAlreadyOrder.Children[earlierIndex] as AlreadyOrderControl;
                      if (AlreadyOrderCtlEdit.menuclass.dishesNo == child.menuclass.dishesNo && AlreadyOrderCtlEdit.menuclass.dnId == child.menuclass.dnId && (AlreadyOrderCtlEdit.menuclass.practiceId == child.menuclass.practiceId && AlreadyOrderCtlEdit.menuclass.packageZfFlag == child.menuclass.packageZfFlag) && (AlreadyOrderCtlEdit.menuclass.rpdid == child.menuclass.rpdid && AlreadyOrderCtlEdit.menuclass.packageitemid == child.menuclass.packageitemid))
                      {
                        alreadyCounted = 1;
                        break;
                      }
                    }
                    if (alreadyCounted != 1)
                    {
                      // The net count of a sent side item adds the positive order rows (d1), the
                      // negative return rows for the same dish, unit, practice, group and package
                      // item (d2), and the negative rows booked against bill rows that returned
                      // this package item (packageReturnCount). For example, 2 ordered, 1 returned directly and
                      // 0 returned through the package gives 2 + (-1) + 0 = 1.
                      double d1 = setRequestsClass.tableInfoList[0].orderDishesList.Where<getMenuByTableMenuListItem>(o => o.packagezfflag == 2 && o.dishesid == AlreadyOrderCtlEdit.menuclass.dishesId && o.rpdid == AlreadyOrderCtlEdit.menuclass.rpdid && o.packageitemid == AlreadyOrderCtlEdit.menuclass.packageitemid && o.dnid == AlreadyOrderCtlEdit.menuclass.dnId && o.practiceid == AlreadyOrderCtlEdit.menuclass.practiceId.ToString() && o.count > 0.0).Sum<getMenuByTableMenuListItem>(oo => oo.count);
                      double d2 = setRequestsClass.tableInfoList[0].orderDishesList.Where<getMenuByTableMenuListItem>(o => o.packagezfflag == 2 && o.dishesid == AlreadyOrderCtlEdit.menuclass.dishesId && o.rpdid == AlreadyOrderCtlEdit.menuclass.rpdid && o.packageitemid == AlreadyOrderCtlEdit.menuclass.packageitemid && o.dnid == AlreadyOrderCtlEdit.menuclass.dnId && o.practiceid == AlreadyOrderCtlEdit.menuclass.practiceId.ToString() && o.count < 0.0).Sum<getMenuByTableMenuListItem>(oo => oo.count);
                      // These are negative rows whose backbilldetailedid points at this package
                      // item. Each such row's billdetailedid is then used as a package item id
                      // when looking up side-item returns booked against it.
                      List<getMenuByTableMenuListItem> orderDishesListTuiTmp = setRequestsClass.tableInfoList[0].orderDishesList.Where<getMenuByTableMenuListItem>(o => o.backbilldetailedid == AlreadyOrderCtlEdit.menuclass.packageitemid && o.count < 0.0).ToList<getMenuByTableMenuListItem>();
                      double packageReturnCount = 0.0;
                      for (int Itui = 0; Itui < orderDishesListTuiTmp.Count; ++Itui)
                      {
                        double returnCount = setRequestsClass.tableInfoList[0].orderDishesList.Where<getMenuByTableMenuListItem>(o => o.packagezfflag == 2 && o.dishesid == AlreadyOrderCtlEdit.menuclass.dishesId && o.rpdid == AlreadyOrderCtlEdit.menuclass.rpdid && o.packageitemid == orderDishesListTuiTmp[Itui].billdetailedid && o.dnid == AlreadyOrderCtlEdit.menuclass.dnId && o.practiceid == AlreadyOrderCtlEdit.menuclass.practiceId.ToString() && o.count < 0.0).Sum<getMenuByTableMenuListItem>(oo => oo.count);
                        packageReturnCount += returnCount;
                      }
                      double netCount = d1 + d2 + packageReturnCount;
                      // Only sent rows of the group whose tab is being built update the counts of
                      // that tab.
                      if (AlreadyOrderCtlEdit != null && AlreadyOrderCtlEdit.menuclass.packageZfFlag == 2 && AlreadyOrderCtlEdit.menuclass.rpdid == groupRpdid)
                      {
                        if (tcCount != 0.0)
                        {
                          ++matchedItemCount;
                          // When the rule Tag is "2", the text is formatted with the distinct rows
                          // matched so far and rpdcount × tcCount. For example, with rpdcount 2
                          // and tcCount 1.5 the second number is 3.
                          if (fuControl.FindName("txtBkFuType") is TextBlock sentRuleText && !string.IsNullOrEmpty(sentRuleText.Tag.ToString()) && sentRuleText.Tag.ToString() == "2")
                            sentRuleText.Text = string.Format(Application.Current.TryFindResource("str_Withdrawrulesmandatory0kindschoose1").ToString(), matchedItemCount, fuControl.rpdcount * tcCount);
                        }
                        double sentSurcharge = 0.0;
                        if (fuControl.FindName("txtBkFu") is StackPanel sentFuStack && sentFuStack.FindName("WPPackDetailFuDishes") is WrapPanel sentFuDishesWrap)
                        {
                          for (int index5 = 0; index5 < sentFuDishesWrap.Children.Count; ++index5)
                          {
                            if (sentFuDishesWrap.Children[index5] is PackDetailControl child)
                            {
                              // The matched item's count becomes the net sent count, and its
                              // surcharge is counted the same way as in order mode.
                              if (AlreadyOrderCtlEdit.menuclass.dishesId == child.menuclass.dishesId && AlreadyOrderCtlEdit.menuclass.dnId == child.menuclass.dnId && (AlreadyOrderCtlEdit.menuclass.practiceId == child.menuclass.practiceId && AlreadyOrderCtlEdit.menuclass.packageitemid == child.menuclass.packageitemid))
                              {
                                if (child.menuclass.isNoWeighing == 0)
                                {
                                  child.menuclass.count = netCount;
                                  sentSurcharge += child.menuclass.count * child.menuclass.rpjiajiaAmount;
                                }
                                else
                                {
                                  child.menuclass.count = netCount;
                                  sentSurcharge += child.menuclass.count * child.menuclass.rpjiajiaAmount;
                                }
                                if (child.FindName("SPcount") is StackPanel sentCountStack && sentCountStack.FindName("txtbEcou") is TextBlock sentCountBlock)
                                {
                                  sentCountBlock.Text = child.menuclass.count.ToString();
                                  if (double.Parse(sentCountBlock.Text) >= 1.0)
                                    sentCountStack.Visibility = Visibility.Visible;
                                }
                                fuControl.txtFuAmount += sentSurcharge;
                                // With a returned count this check runs only for the matched item.
                                if (tcCount != 0.0 && AlreadyOrderCtlEdit.menuclass.count == 0.0)
                                  child.Visibility = Visibility.Collapsed;
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
                // In return mode each side item keeps its net sent count in Uid, and its shown and
                // model count drop to 0, so staff enter only the quantity to return. Items with
                // nothing left are hidden, and returnableCount counts the ones that can still be returned.
                if (tcCount != 0.0)
                {
                  if (fuPanel.FindName("WPPackDetailFuDishes") is WrapPanel fuDishesPanel)
                  {
                    int returnableCount = 0;
                    for (int index2 = 0; index2 < fuDishesPanel.Children.Count; ++index2)
                    {
                      if (fuDishesPanel.Children[index2] is PackDetailControl child)
                      {
                        StackPanel countPanel = child.FindName("SPcount") as StackPanel;
                        TextBlock countText = countPanel.FindName("txtbEcou") as TextBlock;
                        // queding_Click parses Uid back to compare sent totals, so the net count
                        // has to be stored before the model count is reset to 0.
                        child.Uid = child.menuclass.count.ToString();
                        countText.Text = "0";
                        countPanel.Visibility = Visibility.Collapsed;
                        if (child.menuclass.count == 0.0)
                        {
                          child.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                          child.menuclass.count = 0.0;
                          ++returnableCount;
                        }
                      }
                    }
                    // Same rule text as above, but the first number becomes the count of items
                    // that can still be returned.
                    if (fuControl.FindName("txtBkFuType") is TextBlock ruleText && !string.IsNullOrEmpty(ruleText.Tag.ToString()) && ruleText.Tag.ToString() == "2")
                      ruleText.Text = string.Format(Application.Current.TryFindResource("str_Withdrawrulesmandatory0kindschoose1").ToString(), returnableCount, fuControl.rpdcount * tcCount);
                  }
                }
                TabItemF.Content = fuControl;
                this.SPanelDetail.Items.Add(TabItemF);
              }
              // totalSurcharge totals the surcharges of all groups. In return mode the total shown is forced
              // to 0.00.
              totalSurcharge += fuControl.txtFuAmount;
            }
          }
        }
      }
      // Return mode always shows a surcharge of 0.00; otherwise the total of every group is shown
      // with two decimals.
      if (tcCount != 0.0)
        this.addPrice.Text = "0.00";
      else
        this.addPrice.Text = totalSurcharge.ToString("F2");
      // The next-page handler is attached here, once for each load of the package detail.
      this.border6.MouseLeftButtonUp += new MouseButtonEventHandler(this.txtNextPage_MouseDown);
      BrushConverter brushConverter = new BrushConverter();
      // The first header is drawn as selected, and then txt_MouseDown selects the tab named by
      // that header's Tag.
      this.txt01.Foreground = (Brush) brushConverter.ConvertFromString("#20ae92");
      Border firstHeaderBorder = this.txt01.Parent as Border;
      if (firstHeaderBorder != null)
        firstHeaderBorder.Background = (Brush) brushConverter.ConvertFromString("#ffffff");
      firstHeaderBorder.BorderThickness = new Thickness(1.0, 1.0, 1.0, 0.0);
      this.txt_MouseDown(firstHeaderBorder, null);
      // The page count is the tab count divided by 5, rounded up: 7 tabs give 2 pages, 5 tabs give
      // 1, and 0 tabs give 0.
      int pageCount = this.SPanelDetail.Items.Count % 5 == 0 ? this.SPanelDetail.Items.Count / 5 : this.SPanelDetail.Items.Count / 5 + 1;
      if (pageCount > 1)
        this.border6.Visibility = Visibility.Visible;
      else
        this.border6.Visibility = Visibility.Hidden;
      int lastPageTabCount = this.SPanelDetail.Items.Count % 5;
      // Here currentPage is still 1, so with any tab at all the first branch runs and fills
      // headers border1 to border5 from the first tabs. It stops after the fifth. With no tabs,
      // the else branch runs with a count of 0 and shows nothing.
      if (this.currentPage <= pageCount)
      {
        for (int index = 1; index <= this.SPanelDetail.Items.Count; ++index)
        {
          // The header borders are looked up by name as border1 to border5 in the window's name
          // scope.
          Border headerBorder = this.border1.FindName("border" + index.ToString()) as Border;
          TabItem tabItem = (TabItem) this.SPanelDetail.Items[index - 1];
          if (headerBorder.Child is TextBlock headerText)
            headerText.Text = tabItem.Header.ToString();
          headerBorder.Visibility = Visibility.Visible;
          if (index == 5)
            return;
        }
      }
      else
      {
        for (int index = 1; index <= lastPageTabCount; ++index)
        {
          Border headerBorder = this.border1.FindName("border" + index.ToString()) as Border;
          TabItem tabItem = (TabItem) this.SPanelDetail.Items[index + (this.currentPage - 1) * 5 - 1];
          if (headerBorder.Child is TextBlock headerText)
            headerText.Text = tabItem.Header.ToString();
          headerBorder.Visibility = Visibility.Visible;
        }
      }
    }

    /// <summary>
    /// Cancel clears both panels and closes the window with DialogResult false. The static return
    /// list is left as it was.
    /// </summary>
    private void quxiao_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = new bool?(false);
      this.WPPackDetailZhuDishes.Children.Clear();
      this.SPanelDetail.Items.Clear();
      this.Close();
    }

    /// <summary>
    /// Validates the choices and publishes them. Fixed items are always included. Each side group
    /// must reach its required count, at least one dish must be chosen, and in return mode the
    /// whole package cannot be returned this way. Only when every check passes is DialogResult set
    /// to true.
    /// </summary>
    private void queding_Click(object sender, RoutedEventArgs e)
    {
      bool anyDishChosen = false;
      bool hasFixedItems = false;
      bool hasCountedSideItems = false;
      double sentCountTotal = 0.0;
      double uncountedCountTotal = 0.0;
      // The static list is rebuilt on every press before any check runs, so a rejected press
      // leaves it partly filled.
      getDishesPackReturnsList.getDishesPackReturnList = new List<MenuClass>();
      // A fixed price comes from dishesdns[0].price. Otherwise the typed price is parsed; text
      // that is not a number stops the confirm.
      double changPriceTmp;
      if (this.dishesClass.dishesChangpriceFlag == 0)
        dishesEditorFromcls.DisheschangPrice = this.dishesClass.dishesdns[0].price;
      else if (double.TryParse(this.txtbTckCou.Text, out changPriceTmp))
        dishesEditorFromcls.DisheschangPrice = changPriceTmp;
      else
      {
        Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthecorrectunitprice").ToString()).show();
        return;
      }
      // The package count is read back from the stepper text, and the caller reads it from the
      // static class.
      getDishesPackReturnsList.packageCount = double.Parse(this.txtbEcou.Text);
      // Every fixed item is added to the result whatever its count. Any fixed item also counts as
      // a chosen dish.
      for (int index1 = 0; index1 < this.WPPackDetailZhuDishes.Children.Count; ++index1)
      {
        if (this.WPPackDetailZhuDishes.Children[index1] is PackDetailControl child)
        {
          MenuClass itemMenu = child.menuclass;
          // In return mode, fixed counts go into sentCountTotal and hasFixedItems marks that fixed items exist.
          if (this.dishesClass.sendtime != "")
          {
            hasFixedItems = true;
            sentCountTotal += child.menuclass.count;
          }
          getDishesPackReturnsList.getDishesPackReturnList.Add(itemMenu);
          if (!anyDishChosen)
            anyDishChosen = true;
        }
      }
      for (int index1 = 0; index1 < this.SPanelDetail.Items.Count; ++index1)
      {
        if (this.SPanelDetail.Items[index1] is TabItem tabItem && tabItem.Content is DishespackdetailFuControl content && content.FindName("WPPackDetailFuDishes") is WrapPanel itemsWrap)
        {
          double chosenCount = 0.0;
          double requiredCount = 0.0;
          int itemTabIndex = 0;
          for (int index2 = 0; index2 < itemsWrap.Children.Count; ++index2)
          {
            if (itemsWrap.Children[index2] is PackDetailControl child)
            {
              // The required count is the item's Tag times the package count; the last child's Tag
              // sets the value for the whole tab. For example, a Tag of 2 with 3 packages requires
              // 6.
              requiredCount = double.Parse(child.Tag.ToString()) * double.Parse(this.txtbEcou.Text);
              itemTabIndex = child.TabIndex;
              // Items whose TabIndex is 1 are left out of chosenCount, so they do not count toward
              // the group's required total.
              if (itemTabIndex != 1)
              {
                hasCountedSideItems = true;
                chosenCount += child.menuclass.count;
              }
              if (this.dishesClass.sendtime != "")
              {
                // In return mode sentCountTotal adds each side item's stashed sent count from Uid, or -1
                // when Uid was never set. It is then compared with uncountedCountTotal, the counts of the
                // TabIndex 1 items.
                if (child.Uid.ToString() == "")
                  sentCountTotal += -1.0;
                else
                  sentCountTotal += double.Parse(child.Uid.ToString());
              }
            }
          }
          // A group whose chosen count differs from its required count, in either direction, stops
          // the confirm with a message.
          if (requiredCount != chosenCount)
          {
            Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleasechoosethesidedishesthatmustbeselected").ToString()).show();
            return;
          }
          if (requiredCount == chosenCount && requiredCount > 0.0 && !anyDishChosen)
            anyDishChosen = true;
          // Every item of the group is added to the result, including items with a count of 0.
          for (int index2 = 0; index2 < itemsWrap.Children.Count; ++index2)
          {
            if (itemsWrap.Children[index2] is PackDetailControl child)
            {
              MenuClass itemMenu = child.menuclass;
              // In return mode uncountedCountTotal totals the counts of TabIndex 1 items.
              if (this.dishesClass.sendtime != "" && child.TabIndex == 1)
                uncountedCountTotal += child.menuclass.count;
              getDishesPackReturnsList.getDishesPackReturnList.Add(itemMenu);
              if (!anyDishChosen && itemMenu.count > 0.0)
                anyDishChosen = true;
            }
          }
        }
      }
      // An empty selection stops the confirm. In return mode, the confirm is also stopped when
      // there are no fixed items, no counted side items, and the sent total equals the TabIndex 1
      // total.
      if (!anyDishChosen)
        Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleasechooseadish").ToString()).show();
      else if (this.dishesClass.sendtime != "" && !hasFixedItems && (!hasCountedSideItems && sentCountTotal == uncountedCountTotal))
        Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Youcantreturnwholedisheswhenyouwithdrawpartofsetmenu").ToString()).show();
      else
      {
        // On success both panels are cleared before closing. The chosen MenuClass objects remain
        // reachable through getDishesPackReturnsList.
        this.DialogResult = new bool?(true);
        this.WPPackDetailZhuDishes.Children.Clear();
        this.SPanelDetail.Items.Clear();
        this.Close();
      }
    }

    /// <summary>
    /// Opens the package remark editor as a modal child of this window, with its background at 0.7
    /// opacity.
    /// </summary>
    private void txtbBz_MouseDown(object sender, MouseButtonEventArgs e) => new PackRemark(this.dishesClass, true)
    {
      Owner = this,
      Background = {
        Opacity = 0.7
      }
    }.ShowDialog();

    /// <summary>
    /// Delete runs the cancel path after setting statusflag to 1. The caller gets DialogResult
    /// false and tells a delete apart from a cancel by the flag.
    /// </summary>
    private void deleteBtn_Click(object sender, RoutedEventArgs e)
    {
      dishespackdetailfromcls.statusflag = 1;
      this.quxiao_Click(null, null);
    }

    /// <summary>
    /// The package count never drops below 1: from 1 it stays 1, and from 3 it becomes 2.
    /// Mandatory-rule texts are then rewritten with rpdcount times the new count.
    /// </summary>
    private void txtbJian_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (double.Parse(this.txtbEcou.Text) - 1.0 < 1.0)
        this.txtbEcou.Text = "1";
      else
        this.txtbEcou.Text = (double.Parse(this.txtbEcou.Text) - 1.0).ToString();
      foreach (TabItem spanelDetailItem in this.SPanelDetail.Items)
      {
        if (spanelDetailItem.Content is DishespackdetailFuControl content && content.FindName("txtBkFuType") is TextBlock ruleText && !string.IsNullOrEmpty(ruleText.Tag.ToString()) && ruleText.Tag.ToString() == "2")
          ruleText.Text = string.Format(Application.Current.TryFindResource("str_Clickrulemandatory0kindofselection1").ToString(), content.rpdtypecount.ToString(), (content.rpdcount * int.Parse(this.txtbEcou.Text)).ToString());
      }
    }

    /// <summary>
    /// Raises the package count by 1 with no upper limit and refreshes the mandatory-rule texts the
    /// same way as the minus button.
    /// </summary>
    private void txtbJia_MouseDown(object sender, MouseButtonEventArgs e)
    {
      this.txtbEcou.Text = (double.Parse(this.txtbEcou.Text.ToString()) + 1.0).ToString();
      foreach (TabItem spanelDetailItem in this.SPanelDetail.Items)
      {
        if (spanelDetailItem.Content is DishespackdetailFuControl content && content.FindName("txtBkFuType") is TextBlock ruleText && !string.IsNullOrEmpty(ruleText.Tag.ToString()) && ruleText.Tag.ToString() == "2")
          ruleText.Text = string.Format(Application.Current.TryFindResource("str_Clickrulemandatory0kindofselection1").ToString(), content.rpdtypecount.ToString(), (content.rpdcount * int.Parse(this.txtbEcou.Text)).ToString());
      }
    }

    /// <summary>
    /// Serializes the request object to JSON, wraps it with the method name through APICommons and
    /// posts it to the API URL. The call is synchronous. It then reads the code, msg and list
    /// fields of the JSON reply.
    /// </summary>
    private void Webpost(object objecttype, string methodtype, out int loadOk)
    {
      this.paramsMap = new Dictionary<string, string>();
      this.paramsMap = APICommons.CreateParamsMap(methodtype, JsonConvert.SerializeObject(objecttype, new JsonSerializerSettings()));
      string response = this.webUtils.DoPost(APICommons.GetApiUrl(), this.paramsMap, "UTF-8");
      this.paramsMap = null;
      JObject jobject = (JObject) JsonConvert.DeserializeObject(response);
      string msg = jobject["msg"].ToString();
      string code = jobject["code"].ToString();
      // Only code "0" counts as success. Any other code shows the server message and returns loadOk
      // 0 with PackDetailList unchanged.
      if (code == "0")
      {
        string listJson = jobject["list"].ToString();
        // Each loaded item gets its fatherid from the first second-level report category whose
        // rcid matches the item's rcId.
        this.PackDetailList = Classloc.DeserializeJsonToList<getDishesPackReturnsClass>(listJson);
        if (this.PackDetailList != null)
        {
          foreach (getDishesPackReturnsClass getDishesPackReturnsClsTmp in this.PackDetailList)
          {
            getDishesPackReturnsClsTmp.fatherid = BasicsStaticInformationClass.reportcategoryErJiLists.FirstOrDefault<reportcategory>(w => w.rcid.Equals(getDishesPackReturnsClsTmp.rcId)).fatherid;
          }
        }
        loadOk = 1;
        // Logs how many items the package detail returned.
        Api.WriteLog("dishespackdetailwindowCount:", this.PackDetailList.Count.ToString());
      }
      else
      {
        // When this runs from the constructor the window is not loaded yet, so the message box has
        // no owner.
        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
        {
          Owner = (this.IsLoaded ? this : null),
          ShowInTaskbar = false
        }.ShowDialog();
        loadOk = 0;
      }
    }

    private void txtbTckCou_GotFocus(object sender, RoutedEventArgs e)
    {
      // The text selection is deferred to Background priority, so it runs after the focusing click
      // has been handled and all of the price is selected.
      this.se = sender as TextBox;
      this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
      {
        System.Windows.Input.Keyboard.Focus(this.se);
        this.se.SelectAll();
      }));
      // The on-screen calculator is shown only when the full keyboard setting is off.
      if (Public.isFullKeyboard)
        this.calculator11.Visibility = Visibility.Hidden;
      else
        this.calculator11.Visibility = Visibility.Visible;
      // While the box has focus, the preview handler that swallows clicks is removed so clicks can
      // place the caret. LostFocus puts it back.
      this.se.PreviewMouseDown -= new MouseButtonEventHandler(this.txtbTckCou_PreviewMouseDown);
    }

    private void txtbTckCou_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Empty text and numeric text are accepted quietly. Any other text shows a message but is
      // kept in the box.
      if (string.IsNullOrEmpty(this.txtbTckCou.Text.ToString().Trim()) || Patterns.IsNumber(this.txtbTckCou.Text.ToString().Trim()))
        return;
      Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthecorrectunitprice").ToString()).show();
    }

    private void txtbTckCou_LostFocus(object sender, RoutedEventArgs e)
    {
      this.se = sender as TextBox;
      this.calculator11.Visibility = Visibility.Hidden;
      this.se.PreviewMouseDown += new MouseButtonEventHandler(this.txtbTckCou_PreviewMouseDown);
    }

    private void txtbTckCou_MouseDown(object sender, MouseButtonEventArgs e) => this.calculator11.Visibility = Visibility.Visible;

    /// <summary>
    /// Applies a calculator key to the box held in se; nothing happens when se is null or the key
    /// carries no text.
    /// </summary>
    private void calculator1_NumClick(object sender, CalculatorArgs e)
    {
      if (this.se == null)
        return;
      int selectionStart;
      string num = e.Num;
      if (string.IsNullOrEmpty(num))
        return;
      switch (e.KeyType)
      {
        case CalculatorKeyType.Num:
        case CalculatorKeyType.Point:
          selectionStart = this.se.SelectionStart;
          // The key text replaces any selection at the caret. For example, "12.5" with the caret
          // at 2 and key "0" gives "120.5".
          this.se.Text = this.se.Text.Substring(0, selectionStart) + num + this.se.Text.Substring(selectionStart + this.se.SelectedText.Length);
          // The caret moves past the inserted text: two places for "00" and one for any other key.
          int caretPosition = !num.Equals("00") ? selectionStart + 1 : selectionStart + 2;
          this.se.Focus();
          this.se.Select(caretPosition, 0);
          break;
        case CalculatorKeyType.Delete:
          selectionStart = this.se.SelectionStart;
          // Delete removes the selection if there is one, otherwise the single character before
          // the caret. For example, "120" with the caret at 3 becomes "12" with the caret at 2. At
          // position 0 with no selection nothing changes.
          int deleteStart = this.se.SelectedText.Length > 0 ? selectionStart : selectionStart - 1;
          if (selectionStart == 0 && this.se.SelectedText.Length <= 0)
            break;
          this.se.Text = this.se.Text.Substring(0, deleteStart) + this.se.Text.Substring(selectionStart + this.se.SelectedText.Length);
          this.se.Focus();
          this.se.Select(deleteStart, 0);
          break;
        case CalculatorKeyType.DeleteAll:
          this.se.Text = "";
          break;
        case CalculatorKeyType.OK:
          // OK moves focus to the confirm button only when the text is a valid number. Losing
          // focus then hides the calculator through txtbTckCou_LostFocus.
          if (!this.CheckNum(this.se.Text))
            break;
          this.queding.Focus();
          break;
      }
    }

    /// <summary>
    /// Submit needs a valid number, moves focus to the confirm button and collapses the calculator
    /// that raised the event.
    /// </summary>
    private void calculator11_SubmitClick(object sender, EventArgs e)
    {
      if (!this.CheckNum(this.se.Text))
        return;
      this.queding.Focus();
      if (!(sender is Calculator1 calculator1))
        return;
      calculator1.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Close hides the calculator only when the text is a valid number; otherwise the message from
    /// CheckNum is shown and the calculator stays open.
    /// </summary>
    private void calculator11_CloseClick(object sender, EventArgs e)
    {
      if (!this.CheckNum(this.se.Text))
        return;
      this.calculator11.Visibility = Visibility.Hidden;
      this.queding.Focus();
    }

    /// <summary>
    /// Tests se.Text, which every caller also passes in. A failed test shows a message and returns
    /// false.
    /// </summary>
    private bool CheckNum(string strNum)
    {
      if (Patterns.IsFloat(this.se.Text))
        return true;
      Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
      return false;
    }

    /// <summary>
    /// Attached while the price box is unfocused: a click only gives it focus and is marked
    /// handled, so the GotFocus selection is not disturbed.
    /// </summary>
    private void txtbTckCou_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (!(sender is TextBox))
        return;
      (sender as TextBox).Focus();
      e.Handled = true;
    }

    private void txtbTckCou_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.calculator11.Visibility = Visibility.Visible;

    /// <summary>
    /// Each typed piece of text that is not a number is rejected and a message is shown.
    /// </summary>
    private void txtbTckCou_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      if (Patterns.IsNumber(e.Text))
        return;
      Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
      e.Handled = true;
    }

    /// <summary>
    /// Resets the five header texts txt01 to txt05 to the plain colours, then highlights the
    /// clicked header. The tab index is its Tag plus five per earlier page. For example, Tag 2 on
    /// page 2 selects tab 7.
    /// </summary>
    private void txt_MouseDown(object sender, MouseButtonEventArgs e)
    {
      BrushConverter brushConverter = new BrushConverter();
      for (int index = 1; index < 6; ++index)
      {
        if (this.txt01.FindName("txt0" + index.ToString()) is TextBlock tabText)
        {
          tabText.Foreground = (Brush) brushConverter.ConvertFromString("#999999");
          if (tabText.Parent is Border headerBorder)
          {
            headerBorder.Background = (Brush) brushConverter.ConvertFromString("#f7f7f7");
            headerBorder.BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0);
          }
        }
      }
      if (!(sender is Border border))
        return;
      TextBlock clickedText = border.Child as TextBlock;
      if (clickedText != null)
        clickedText.Foreground = (Brush) brushConverter.ConvertFromString("#20ae92");
      if (clickedText.Parent is Border clickedBorder)
      {
        clickedBorder.Background = (Brush) brushConverter.ConvertFromString("#ffffff");
        clickedBorder.BorderThickness = new Thickness(1.0, 1.0, 1.0, 0.0);
      }
      this.SPanelDetail.SelectedIndex = int.Parse(clickedText.Tag.ToString()) + (this.currentPage - 1) * 5;
    }

    /// <summary>
    /// Moves to the next page of tab headers and wraps back to page 1 after the last one. It hides
    /// all five headers, selects the page's first tab and refills only as many headers as the page
    /// has.
    /// </summary>
    private void txtNextPage_MouseDown(object sender, MouseButtonEventArgs e)
    {
      int pageCount = this.SPanelDetail.Items.Count % 5 == 0 ? this.SPanelDetail.Items.Count / 5 : this.SPanelDetail.Items.Count / 5 + 1;
      if (this.currentPage < pageCount)
        ++this.currentPage;
      else
        this.currentPage = 1;
      for (int index = 1; index <= 5; ++index)
      {
        Border headerBorder = this.border1.FindName("border" + index.ToString()) as Border;
        headerBorder.Visibility = Visibility.Hidden;
      }
      this.SPanelDetail.SelectedIndex = (this.currentPage - 1) * 5;
      int itemCount = this.SPanelDetail.Items.Count % 5;
      // On the last page the header count is the remainder of tabs divided by 5, or 5 when the
      // remainder is 0. For example, 12 tabs leave 2 headers on page 3.
      if (this.currentPage == pageCount)
      {
        if (itemCount == 0)
          itemCount = 5;
        for (int index = 1; index <= itemCount; ++index)
        {
          Border headerBorder = this.border1.FindName("border" + index.ToString()) as Border;
          TabItem tabItem = (TabItem) this.SPanelDetail.Items[index + (this.currentPage - 1) * 5 - 1];
          TextBlock child = headerBorder.Child as TextBlock;
          child.Text = tabItem.Header.ToString();
          headerBorder.Visibility = Visibility.Visible;
        }
      }
      else
      {
        for (int index = 1; index <= 5; ++index)
        {
          Border headerBorder = this.border1.FindName("border" + index.ToString()) as Border;
          TabItem tabItem = (TabItem) this.SPanelDetail.Items[index + (this.currentPage - 1) * 5 - 1];
          TextBlock headerText = headerBorder.Child as TextBlock;
          headerText.Text = tabItem.Header.ToString();
          headerBorder.Visibility = Visibility.Visible;
        }
      }
      // After paging, the first header is drawn as selected again, which matches the first tab of
      // the page chosen above.
      BrushConverter brushConverter = new BrushConverter();
      for (int index = 1; index < 6; ++index)
      {
        if (this.txt01.FindName("txt0" + index.ToString()) is TextBlock tabText)
          tabText.Foreground = (Brush) brushConverter.ConvertFromString("#999999");
      }
      this.txt01.Foreground = (Brush) brushConverter.ConvertFromString("#20ae92");
      if (!(this.txt01.Parent is Border firstHeaderBorder))
        return;
      firstHeaderBorder.Background = (Brush) brushConverter.ConvertFromString("#ffffff");
    }
  }
}
