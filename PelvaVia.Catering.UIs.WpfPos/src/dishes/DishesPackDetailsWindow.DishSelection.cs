/*
 * Drives the package-detail dish picker: it pages through the package's rule groups five per page,
 * loads the dishes of the chosen group as tiles, and turns a tile click into an order line.
 * Clicking a group button fills PackDetailTmpList and reloads the dish grid, and the click
 * handlers read PackDetailTmpList[0], so a group must be selected before a tile is clicked. A tile
 * click turns any scanned code into a count, checks that count against the per-dish and per-group
 * limits scaled by txtbEcou, then either opens the rename, topping, practice or remark dialogs
 * (tcCount zero) or matches earlier ordered package items (tcCount non-zero). The finished item is
 * passed to grdOrderAdd. The dialogs pass data back through shared window fields such as
 * dishesEditorFromcls, remaksChoiceList, remarkTemporary and DengJiaoFlag, and these are reset
 * after each add.
 */
#pragma warning disable CS1591

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using PelvaVia.Catering.WpfControls.PackageDishes;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using PelvaVia.Catering.Commons;

    /// <summary>
    /// DishesPackDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {
        #region 电子称
        /// <summary>
        /// 电子称数值检查
        /// </summary>
        /// <param name="strNum"></param>
        private bool CheckNum(string strNum)
        {
            // The check is made on se.Text. A value that Patterns.IsFloat rejects shows the
            // localized "enter a number" toast on gdDishespackdetail and returns false. Any other
            // value returns true.
            if (!Patterns.IsFloat(se.Text))
            {
                Toast.makeText(this.gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }

            return true;
        }

        #endregion

        #region  计算器
        private void txtbTckCou_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // Any exception from PreviewMouseDownVoid is swallowed, so a failed press never
            // escapes the event handler.
            try
            {
                PreviewMouseDownVoid(sender, e);
            }
            catch (Exception)
            {
            }
        }

        private void txtbTckCou_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling further before calculator11 is
            // shown.
            if (e != null) { e.Handled = true; }
            this.calculator11.Visibility = System.Windows.Visibility.Visible; ; ;
        }

        private void txtbTckCou_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            PreviewTextInputVoid(e);
        }

        private void PreviewTextInputVoid(TextCompositionEventArgs e)
        {
            // The text is checked one composition at a time. Anything Patterns.IsNumber rejects
            // shows a format toast, and setting Handled keeps those characters out of the text
            // box.
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(this.gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e != null) { e.Handled = true; }
            }
        }
        #endregion

        #region 已点菜向上按键按下
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // btnUp is a RadioButton used as a push button. It scrolls gdOrderSV up one page and
            // is then unchecked so it can be pressed again.
            if (e != null) { e.Handled = true; }
            this.gdOrderSV.PageUp();
            (sender as RadioButton).IsChecked = false;
        }
        #endregion

        #region 已点菜向下按键按下
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors btnUp_Click: it scrolls gdOrderSV down one page and unchecks the sender
            // so the button never stays selected.
            if (e != null) { e.Handled = true; }
            this.gdOrderSV.PageDown();
            (sender as RadioButton).IsChecked = false;
        }
        #endregion


        private void rdb5_Click(object sender, RoutedEventArgs e)
        {
            // rdb5 is the "next page" button for the five group buttons rdb0 to rdb4. It moves
            // currentPage forward and wraps back to page 1 after the last page.
            if (e != null) { e.Handled = true; }
            try
            {
                // Ceiling division of the group count by 5. For example, 12 ids give 12 % 5 = 2,
                // so there are 12 / 5 + 1 = 3 pages, and currentPage cycles 1, 2, 3, 1.
                int pageCountI = PackDetailIDTmpList.Count % 5 == 0 ? PackDetailIDTmpList.Count / 5 : PackDetailIDTmpList.Count / 5 + 1;
                if (currentPage < pageCountI)
                {
                    currentPage++;
                }
                else
                {
                    currentPage = 1;
                }
                // Relabels the five buttons for the new page. This also selects that page's first
                // group and reloads its dishes.
                gdrdbRefresh();
                rdb5.IsChecked = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the current page onto the five group buttons. Slot i shows the group at index i +
        /// (currentPage - 1) * 5 in PackDetailIDTmpList, its name taken from the first matching
        /// PackDetailList entry.
        /// </summary>
        private void gdrdbRefresh()
        {
            for (int i = 0; i < 5; i++)
            {
                // The buttons are found by name in the same namescope as rdb0, so the buttons
                // named rdb0 to rdb4 must exist.
                RadioButton rdbtn = rdb0.FindName("rdb" + i.ToString()) as RadioButton;
                // Example: on page 2, slot 3 maps to index 3 + 5 = 8. It is filled only while that
                // index is below the id count.
                if (i + (currentPage - 1) * 5 < PackDetailIDTmpList.Count)
                {
                    rdbtn.Content = PackDetailList.Where(o => o.rpdid == PackDetailIDTmpList[i + (currentPage - 1) * 5]).FirstOrDefault().rpdname;
                    rdbtn.Tag = PackDetailIDTmpList[i + (currentPage - 1) * 5];
                    if (i == 0)
                    {
                        //默认第一个分页的第一个菜品
                        rdbtn.IsChecked = true;
                        // Calling rdb_Click directly with a null event loads the dishes of the
                        // page's first group, just as a real click would.
                        rdb_Click(rdbtn, null);
                    }
                }
                else
                {
                    // Empty slots get a blank label and Tag -1. No group has rpdid -1, so clicking
                    // one takes the empty-list branch of rdb_Click.
                    rdbtn.Content = "";
                    rdbtn.Tag = -1;
                }
            }
        }

        private void rdb_Click(object sender, RoutedEventArgs e)
        {
            // Selects a rule group. It filters PackDetailList by the button's Tag, sets the rule
            // text, and reloads the dish grid from page 1.
            if (e != null) { e.Handled = true; }
            try
            {
                RadioButton RadioBtnTmp = sender as RadioButton;
                if (RadioBtnTmp != null)
                {
                    // The button is checked explicitly because gdrdbRefresh also calls this with a
                    // null event, where WPF has not checked it.
                    RadioBtnTmp.IsChecked = true;
                    // Clearing the mnemonic text first stops a code typed for the previous group
                    // from carrying into the new one.
                    DishesNoToSearchCler();
                    // The Tag is stored as an int but read through ToString and Convert.ToInt32.
                    // The filtered rows of this group become the shared PackDetailTmpList that the
                    // tile-click checks use.
                    PackDetailTmpList = PackDetailList.Where(o => o.rpdid == Convert.ToInt32(RadioBtnTmp.Tag.ToString())).ToList();
                    if (PackDetailTmpList.Count > 0)
                    {
                        // Groups with rpdtype 1 get the fixed "optional" text. All other types get
                        // the mandatory-count text from settxtBkFuType.
                        if (PackDetailTmpList[0].rpdtype == 1)
                        {
                            txtBkFuType.Text = System.Windows.Application.Current.TryFindResource("str_Clickrule").ToString() + System.Windows.Application.Current.TryFindResource("str_Optional").ToString();
                        }
                        else
                        {
                            settxtBkFuType();
                        }

                        // The group's first row is kept on txtBkFuType.Tag, so the label carries
                        // the rule it describes.
                        txtBkFuType.Tag = PackDetailTmpList[0];
                        dishesCurentPage = 1;
                        LoadGridDishesVoid(PackDetailTmpList, dishesCurentPage);
                    }
                    else
                    {
                        // With no matching rows, the list, label and Tag are reset to empty
                        // values, and the grid is reloaded empty. Later code can then read an
                        // empty list instead of stale rows from the previous group.
                        PackDetailTmpList = new List<getDishesPackReturnsClass>();
                        txtBkFuType.Text = "";
                        txtBkFuType.Tag = new getDishesPackReturnsClass();
                        dishesCurentPage = 1;
                        LoadGridDishesVoid(PackDetailTmpList, dishesCurentPage);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 清除助记码，并返回助记码焦点
        /// </summary>
        private void DishesNoToSearchCler()
        {
            // Clears the mnemonic text, resets the barcode parsing state through
            // setBarCodeParameterInitialization, and returns keyboard focus to the search box so
            // the next scan lands there.
            DishesNoToSearch.Text = "";
            setBarCodeParameterInitialization();
            //返回条码焦点
            DishesNoToSearch.Focus();
        }

        private void settxtBkFuType()
        {
            // The required count is mandatoryNum multiplied by tcCount when tcCount is non-zero,
            // otherwise by the numeric value of txtbEcou. For example, mandatoryNum 2 with
            // txtbEcou "3" shows 6. The number of dishes in the group is passed as the first
            // format argument.
            if (tcCount != 0)
            {
                txtBkFuType.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_Withdrawrulesmandatory0kindschoose1").ToString(), PackDetailTmpList.Count, (PackDetailTmpList[0].mandatoryNum * tcCount));
            }
            else
            {
                txtBkFuType.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_Clickrulemandatory0kindofselection1").ToString(), PackDetailTmpList.Count, (PackDetailTmpList[0].mandatoryNum * double.Parse(txtbEcou.Text)).ToString());
            }
        }

        #region 套餐明细中菜品单击事件切换菜品
        /// <summary>
        /// Builds one dish tile for cell (prowi, colnumberi) of grdPackDetailFuDishes. It registers
        /// the tile under a name built from the row and column, loads it with the menu item and
        /// package row, and wires its pointer events. Errors are logged rather than thrown.
        /// </summary>
        private void grdPackDetailFuDishesAddVoid(MenuClass MenuClsTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp, int prowi, int colnumberi)
        {
            try
            {
                DishesCtl = new PackDishesControls(1, 1);
                if (DishesCtl != null)
                {
                    // The name is the plain concatenation of the row and column digits, for
                    // example row 1 and column 2 give "dishesKCCtlName12".
                    grdPackDetailFuDishes.RegisterName("dishesKCCtlName" + prowi.ToString() + colnumberi.ToString(), DishesCtl);
                    DishesCtl.PackDishesControls_Load(MenuClsTmp, getDishesPackReturnsClsTmp);
                    // TabIndex is set to the dish id rather than a tab position.
                    DishesCtl.TabIndex = MenuClsTmp.dishesId;
                    // Left mouse press and touch down both go to DishesCtl_MouseLeftButtonUp, the
                    // handler that adds the dish. The remaining handlers only change the tile's
                    // background.
                    DishesCtl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(DishesCtl_MouseLeftButtonUp);
                    DishesCtl.TouchDown += new EventHandler<TouchEventArgs>(DishesCtl_MouseLeftButtonUp);
                    DishesCtl.MouseDown += new System.Windows.Input.MouseButtonEventHandler(DishesCtl_MouseDown);
                    DishesCtl.MouseUp += new System.Windows.Input.MouseButtonEventHandler(DishesCtl_MouseUp);
                    DishesCtl.MouseMove += new MouseEventHandler(DishesCtl_MouseMove);
                    System.Windows.Media.Color mycolor = colorLightGray;
                    DishesCtl.BorderBrush = new SolidColorBrush(mycolor);
                    // Only the first row gets a top border and only the first column gets a left
                    // border. Every tile has right and bottom borders, so neighbouring tiles share
                    // one 1-pixel line instead of drawing two.
                    if (prowi == 0)
                    {
                        if (colnumberi == 0)
                        {
                            DishesCtl.BorderThickness = new Thickness(1, 1, 1, 1);
                        }
                        else
                        {
                            DishesCtl.BorderThickness = new Thickness(0, 1, 1, 1);
                        }
                    }
                    else
                    {
                        if (colnumberi == 0)
                        {
                            DishesCtl.BorderThickness = new Thickness(1, 0, 1, 1);
                        }
                        else
                        {
                            DishesCtl.BorderThickness = new Thickness(0, 0, 1, 1);
                        }
                    }

                    // The tile is added to the grid first and then given its column and row, which
                    // place it in the cell.
                    grdPackDetailFuDishes.Children.Add(DishesCtl);
                    Grid.SetColumn(DishesCtl, colnumberi); //将新建的对象呈现到第几列
                    Grid.SetRow(DishesCtl, prowi); //将新建的对象呈现到第几行
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "grdPackDetailFuDishesAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void DishesCtl_MouseMove(object sender, MouseEventArgs e)
        {
            // Any pointer movement over a tile resets its background through DishesCtl_MouseUp, so
            // the pressed colour from DishesCtl_MouseDown does not stay after a drag.
            if (e != null) { e.Handled = true; }
            try
            {
                DishesCtl_MouseUp(sender, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores a tile's resting background. Sold-out items (guqingflag -2) get black at half
        /// opacity, and the rest get colord9edf7. Placeholder tiles with dishesId 0 are left alone.
        /// </summary>
        private void DishesCtl_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                PackDishesControls control = sender as PackDishesControls;
                if (control != null)
                {
                    // A dishesId of 0 marks an empty filler tile, which ignores pointer effects.
                    if (control.menuclass.dishesId == 0)
                    {
                        return;
                    }
                    if (control.menuclass.guqingflag == -2)
                    {
                        Grid grdTmp = control.FindName("dishesCtrGrid") as Grid;
                        if (grdTmp != null)
                        {
                            grdTmp.Background = new SolidColorBrush(brushblack);
                            // Inside this branch guqingflag is already -2, so the half-opacity
                            // step always runs here.
                            if (control.menuclass.guqingflag == -2)
                            {
                                grdTmp.Background.Opacity = 0.5;
                            }
                        }
                    }
                    else
                    {
                        Grid grdTmp = control.FindName("dishesCtrGrid") as Grid;
                        if (grdTmp != null)
                        {
                            grdTmp.Background = new SolidColorBrush(colord9edf7);
                            // In this branch guqingflag is not -2, so the opacity step is never
                            // taken and the colour stays fully opaque.
                            if (control.menuclass.guqingflag == -2)
                            {
                                grdTmp.Background.Opacity = 0.5;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void DishesCtl_MouseDown(object sender, RoutedEventArgs e)
        {
            // Shows the pressed state by painting the tile's dishesCtrGrid colorc6c6c6.
            // DishesCtl_MouseUp or DishesCtl_MouseMove restores it.
            if (e != null) { e.Handled = true; }
            try
            {
                PackDishesControls control = sender as PackDishesControls;
                if (control != null)
                {
                    if (control.menuclass.dishesId == 0)
                    {
                        return;
                    }

                    // The background is changed on the inner grid named dishesCtrGrid in the
                    // tile's namescope. Nothing changes if that grid cannot be found.
                    Grid grdTmp = control.FindName("dishesCtrGrid") as Grid;
                    if (grdTmp != null)
                    {
                        grdTmp.Background = new SolidColorBrush(colorc6c6c6);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 菜品加入到订单明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesCtl_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Tile click path: close on-screen keyboards, convert any pending scanned code into a
            // count, run the add logic, then clear the mnemonic box. The count has to be read
            // before DishesNoToSearchCler resets the barcode state.
            if (e != null) { e.Handled = true; }
            try
            {
                Api.WriteLog("DishesPackDetailsWindow:", "套餐明细按下事件");
                CloseKeyboards();
                // Both values start at zero. Only disheCount is passed on to the add logic.
                // disheWeight is filled by getBarCodeCountOrWeightCount but not used afterwards.
                double disheCount = 0.0, disheWeight = 0;
                //根据套餐扫码规则将扫码转换为相应的数量、重量或者金额、并清空扫码
                getBarCodeCountOrWeightCount(1, out disheCount, out disheWeight);
                //菜品点击过程操作
                DishesOrMnemonicDishesMouseDown(sender, disheCount);
                //清除菜品助记码并返回输入焦点
                DishesNoToSearchCler();
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "ctrDishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 根据菜品类型执行点击菜品过程操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="DishesCounti"></param>
        private void DishesOrMnemonicDishesMouseDown(object sender, double DishesCounti)
        {
            // Validates the clicked dish against the package rules and collects its options
            // through dialogs. It returns early on any refusal or cancel. Otherwise it applies
            // toppings and remarks and adds the item with grdOrderAdd. Every limit is scaled by
            // the numeric value of txtbEcou.
            try
            {
                PackDishesControls diShesControl = sender as PackDishesControls;
                // Filler tiles with dishesId 0 end the click here.
                if (diShesControl.menuclass.dishesId == 0)
                {
                    return;
                }
                // Sold-out dishes (guqingflag -2) are refused with a toast, before any count
                // checks.
                if (diShesControl.menuclass.guqingflag == -2)
                {
                    Toast.makeText(this.gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thedishhasbeensoldoutpleasechooseotherdishes").ToString()).show();
                    return;
                }
                //判断是否为加点套餐，如果加点套餐就将判断加点菜品，在不超过加点规则控制下收银员加点才算有效
                if (PackDetailTmpList[0].rpdtype != 1)
                {
                    //检查菜品的加点是否控制在设置规则内
                    if (PackageOrdeMaxCountSum(diShesControl.menuclass) + DishesCounti <= diShesControl.menuclass.maxcount * double.Parse(txtbEcou.Text))
                    {
                        //检查此加点规则下是否超出最大菜品数,如果存在数据库中菜品最大加点数不为空
                        if ((rpdMaxCountSum(PackDetailTmpList[0].rpdid) + DishesCounti) > PackDetailTmpList[0].mandatoryNum * double.Parse(txtbEcou.Text))
                        {
                            //比较点菜数量是否大于剩余数量
                            if ((PackDetailTmpList[0].mandatoryNum * double.Parse(txtbEcou.Text) - rpdMaxCountSum(PackDetailTmpList[0].rpdid)) > 0)
                            {
                                // The group still has room, so the toast states how many more are
                                // allowed. For example, mandatoryNum 2 with txtbEcou "3" gives 6;
                                // with 5 already chosen, asking for 2 shows 1.
                                Toast.makeText(this.gdDishespackdetail, string.Format(System.Windows.Application.Current.TryFindResource("str_Thisdishcanbeorderedupto0atatime").ToString(), (PackDetailTmpList[0].mandatoryNum * double.Parse(txtbEcou.Text) - rpdMaxCountSum(PackDetailTmpList[0].rpdid)))).show();
                                return;
                            }
                            else
                            {
                                // Nothing remains in this group (remaining is zero or negative),
                                // so no further dish may be added to it.
                                Toast.makeText(this.gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show();
                                return;
                            }
                        }
                    }
                    else
                    {
                        // The per-dish limit is maxcount multiplied by txtbEcou. For example,
                        // maxcount 2 with txtbEcou "3" allows 6 in total. With 5 already ordered,
                        // adding 1 passes, but adding 2 ends here.
                        Toast.makeText(this.gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Themaximumordernumberofthisdishis").ToString() + (diShesControl.menuclass.maxcount * double.Parse(txtbEcou.Text))).show();
                        return;
                    }
                }

                //退菜单最大退菜数控制
                if (!(diShesControl.menuclass.TaoCanMaxTuiCount == 0) && (PackageOrdeMaxCountSum(diShesControl.menuclass) + DishesCounti > diShesControl.menuclass.TaoCanMaxTuiCount))
                {
                    // A TaoCanMaxTuiCount of 0 means no limit. Otherwise the amount already
                    // ordered plus the new count must not exceed it. This check runs for every
                    // rule type, including rpdtype 1.
                    Toast.makeText(this.gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thenumberofwithdrawalsismorethanthenumberofordereddishes1").ToString()).show();
                    return;
                }

                // The new MenuClass is replaced straight away by the Clone result. All later
                // changes are made on MenuClsTmp, not on the tile's menuclass.
                MenuClass MenuClsTmp = new MenuClass();
                MenuClsTmp = (MenuClass)diShesControl.menuclass.Clone();

                //如果为个性化菜名，先处理菜名、价格等旧流程编辑菜品弹框
                if (tcCount == 0)
                {
                    if (MenuClsTmp.changnameFlag == 1)
                    {
                        // Dishes flagged for a custom name open DishesChangNameEditor. The dialog
                        // passes its results back through the shared dishesChangNameEditFromcls
                        // and dishesEditorFromcls objects read below.
                        bool? IsDialogResultTmp = new DishesChangNameEditor(dishesApiClass.MenuClassToDishesClass(MenuClsTmp), 1, 1, 0) { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0.7 } }.ShowDialog();
                        // A dialog result of false or cancel stops the add.
                        if (!IsDialogResultTmp.Value)
                        {
                            return;
                        }
                        else
                        {
                            // An empty remark starts a fresh remark list. A non-empty remark is
                            // split on the full-width semicolon, and each piece is appended to the
                            // existing remaksChoiceList.
                            if (string.IsNullOrEmpty(dishesEditorFromcls.remark))
                            {
                                remaksChoiceList = new List<Remarks>();
                            }
                            else
                            {
                                string[] remarkTmp = dishesEditorFromcls.remark.Split('；');
                                foreach (string itemRemark in remarkTmp)
                                {
                                    remaksChoiceList.Add(new Remarks() { dnname = itemRemark });
                                }
                            }

                            DengJiaoFlag = dishesChangNameEditFromcls.dishesstatus;
                            remarkTemporary = dishesEditorFromcls.remarkTemp;
                            MenuClsTmp.dishesname = dishesChangNameEditFromcls.DisheschangName;
                            MenuClsTmp.changDishesName = dishesChangNameEditFromcls.DisheschangName;
                            MenuClsTmp.price = dishesEditorFromcls.DisheschangPrice;
                            MenuClsTmp.count = dishesChangNameEditFromcls.count;
                            // The count from the dialog replaces the scanned count for the rest of
                            // the method, including the grdOrderAdd call.
                            DishesCounti = dishesChangNameEditFromcls.count;
                        }
                    }
                    else
                    {
                        // Refreshes dishSecendList with the remark groups for this dish's category
                        // and topping ids, before the topping check below.
                        dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, MenuClsTmp.rcId, MenuClsTmp.tpids);
                        if (DishesMethodClass.getToppingBool(MenuClsTmp.tpids))
                        {
                            // When getToppingBool returns true, the topping window opens.
                            // Cancelling it stops the add. Confirming it marks the dish as having
                            // a practice chosen.
                            if (!OpentopPingGroupsWindowVoid(1, MenuClsTmp, 0, DishesCounti, 0))
                            {
                                return;
                            }
                            MenuClsTmp.IsChoiceDishesPractice = 1;
                        }
                        else
                        {
                            //重点重新初始化门店加料格式
                            NewToppingGroup();
                            // Only dishes with more than one practice open
                            // DishesUnitPracticeWindow. The lambda replaces
                            // MenuClsTmp.orderPractices with the list the window reports.
                            if (MenuClsTmp.orderPractices.Count > 1)
                            {
                                DishesUnitPracticeWindow DishesUnitPracticeWindowDlgTmp = new DishesUnitPracticeWindow(new DishesClass()
                                {
                                    dishesRcid = MenuClsTmp.rcId,
                                    dishesName = MenuClsTmp.dishesname,
                                    dishesdns = MenuClsTmp.dishesPrices ?? new List<MenuDishesPrice>(),
                                    dishesDps = MenuClsTmp.orderPractices,
                                    remark = MenuClsTmp.remark ?? "",
                                    remarkTemp = MenuClsTmp.remarkTemp ?? "",
                                    detailStatus = MenuClsTmp.detailStatus
                                }, 0, null) { ShowInTaskbar = false, Background = { Opacity = 0.7 }, Owner = this };
                                DishesUnitPracticeWindowDlgTmp.OnSuccessed += new DishesUnitPracticeWindow.OnSuccessHandler((List<disheprice> practiceList) =>
                                {
                                    //重设做法参数
                                    MenuClsTmp.orderPractices = practiceList;
                                });
                                // The shared editor fields are cleared before the dialog. That way
                                // the values read after it come only from this dialog, not from an
                                // earlier dish.
                                dishesEditorFromcls.remark = "";
                                dishesEditorFromcls.remarkTemp = "";
                                dishesEditorFromcls.dishesstatus = 0;
                                bool? IsDialogResultTmp = DishesUnitPracticeWindowDlgTmp.ShowDialog();
                                if (IsDialogResultTmp.Value)
                                {
                                    MenuClsTmp.IsChoiceDishesPractice = 1;
                                    // String.Split on an empty remark returns one empty element.
                                    // In that case the list holds a single blank entry, and
                                    // setToppingAndRemark turns it into an empty remark.
                                    string[] remarkTmp = dishesEditorFromcls.remark.Split('；');
                                    remaksChoiceList = new List<Remarks>();
                                    foreach (string itemRemark in remarkTmp)
                                    {
                                        remaksChoiceList.Add(new Remarks() { dnname = itemRemark });
                                    }
                                    remarkTemporary = dishesEditorFromcls.remarkTemp;
                                    // The status chosen in the dialog goes into DengJiaoFlag,
                                    // which setToppingAndRemark later copies into detailStatus.
                                    // The shared fields are then cleared again for the next dish.
                                    DengJiaoFlag = dishesEditorFromcls.dishesstatus;
                                    dishesEditorFromcls.remark = "";
                                    dishesEditorFromcls.remarkTemp = "";
                                    dishesEditorFromcls.dishesstatus = 0;
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                //得到菜品备注信息
                                List<reportcategory> dishSecendListTmp = dishesApiClass.getDishRemark(MenuClsTmp.rcId, MenuClsTmp.tpids);
                                // The remark window opens only when the first category returned
                                // has at least one remark group whose selectflag is not 2.
                                // Otherwise the dish is added without asking.
                                if (dishSecendListTmp.Count > 0)
                                {
                                    if (dishSecendListTmp[0].remarkgroups.Where(o => o.selectflag != 2).Count() > 0)
                                    {
                                        DishesClass dishesCls = new DishesClass();
                                        dishesCls.packageitemid = MenuClsTmp.packageitemid;
                                        dishesCls.remark = MenuClsTmp.remark;
                                        dishesCls.remarkTemp = MenuClsTmp.remarkTemp;
                                        dishesCls.TaoCanRemark = MenuClsTmp.TaoCanRemark;
                                        dishesCls.TaoCanRemarkTemp = MenuClsTmp.TaoCanRemarkTemp;
                                        dishesCls.dishesPackFlag = MenuClsTmp.packageFlag;
                                        dishesCls.dishesName = MenuClsTmp.dishesname;
                                        dishesCls.dishesNo = MenuClsTmp.dishesNo;
                                        dishesCls.dishesRcid = MenuClsTmp.rcId;
                                        dishesCls.dishesDps = MenuClsTmp.orderPractices;
                                        dishesCls.tpids = MenuClsTmp.tpids ?? new List<DishesTpid>();
                                        // A DishesClass is built from the cloned item for the
                                        // remark window, with gdOrderFlag 0 passed as true.
                                        // Cancelling the window stops the add.
                                        if (!OpenPackRemarksWindowVoid(dishesCls, gdOrderFlag == 0 ? true : false))
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //重点重新初始化门店加料格式
                    NewToppingGroup();

                    //根据菜和订单详细号找菜品信息
                    List<MenuClass> MenuClsTmpList = gdAlreadyOrderMenuClassList.Where(oo => oo.packageZfFlag == 2 && oo.dishesId == (diShesControl.menuclass).dishesId && oo.dnId == (diShesControl.menuclass).dnId && (diShesControl.menuclass).packageitemid == oo.packageitemid).ToList();

                    //去掉按下菜品正在编辑的菜品
                    PackageOrderControl PackageOrderControlTmp = null;
                    // When tcCount is non-zero, earlier ordered package items (packageZfFlag 2)
                    // with the same dish, dnId and packageitemid are collected. The loop runs
                    // backwards so Remove does not skip entries. Items already shown as controls
                    // in gdOrder are dropped, and the last such control is kept.
                    for (int m = MenuClsTmpList.Count - 1; m >= 0; m--)
                    {
                        MenuClass itemMenuClass = MenuClsTmpList[m];
                        for (int i = 0; i < gdOrder.Children.Count; i++)
                        {
                            PackageOrderControl packageOrderControl = gdOrder.Children[i] as PackageOrderControl;
                            if (packageOrderControl.menuclass.billdetailedid == itemMenuClass.billdetailedid)
                            {
                                PackageOrderControlTmp = packageOrderControl;
                                MenuClsTmpList.Remove(itemMenuClass);
                            }
                        }
                    }

                    // With two or more candidates left, PackageDetailBackWindow lets the user pick
                    // one. Its dish name without the first character, its practices, its bill
                    // detail id and its ordered count are then copied onto the new item.
                    if (MenuClsTmpList.Count > 1)
                    {
                        if (PackageDetailBackWindowOpenVoid(MenuClsTmpList))
                        {
                            MenuClsTmp.dishesname = MenuClsTmp.changDishesName = PackageDetailBackMenuCls.dishesname.Substring(1);
                            MenuClsTmp.orderPractices = PackageDetailBackMenuCls.orderPractices;
                            MenuClsTmp.billdetailedid = PackageDetailBackMenuCls.billdetailedid;
                            MenuClsTmp.TaoCanDetailMaxTuiCount = PackageDetailBackMenuCls.count;
                            // The earlier item's toppings are rescaled from its ordered count to
                            // the new count by setAlreadyListToppings.
                            toppingsChoiceList = dishesApiClass.setAlreadyListToppings(PackageDetailBackMenuCls.toppingsList, PackageDetailBackMenuCls.count, DishesCounti);
                        }
                        else
                        {
                            // Cancelling the picker resets the shared PackageDetailBackMenuCls so
                            // a stale choice is not reused, and the add stops.
                            PackageDetailBackMenuCls = new MenuClass();
                            return;
                        }
                    }
                    else
                    {
                        PackageDetailBackMenuCls = new MenuClass();
                        if (MenuClsTmpList.Count > 0)
                        {
                            // With exactly one candidate, its data is copied without a dialog, in
                            // the same way as a picked item.
                            MenuClsTmp.dishesname = MenuClsTmp.changDishesName = MenuClsTmpList[0].dishesname.Substring(1);
                            MenuClsTmp.orderPractices = MenuClsTmpList[0].orderPractices;
                            MenuClsTmp.billdetailedid = MenuClsTmpList[0].billdetailedid;
                            MenuClsTmp.TaoCanDetailMaxTuiCount = MenuClsTmpList[0].count;
                            toppingsChoiceList = dishesApiClass.setAlreadyListToppings(MenuClsTmpList[0].toppingsList, MenuClsTmpList[0].count, DishesCounti);
                        }
                        else if (PackageOrderControlTmp != null)
                        {
                            // No candidate is left, but the dish already has a control in gdOrder.
                            // Running that control's txtbJia handler updates the existing line,
                            // and the method returns without adding a new one.
                            TextBlock txtBkTmp = PackageOrderControlTmp.FindName("txtbJia") as TextBlock;
                            if (txtBkTmp != null)
                            {
                                OrderEditTxtbJia_MouseLeftButtonUp(txtBkTmp, null);
                            }
                            return;
                        }
                    }
                }
                //设置菜品数量
                setToppingAndRemark(MenuClsTmp, toppingsChoiceList, remarkTemporary);
                // Toppings, remarks and status are applied before grdOrderAdd, so the added line
                // carries them. The shared editor fields are then zeroed so the next click starts
                // clean.
                grdOrderAdd(MenuClsTmp, DishesCounti, diShesControl.getDishesPackReturnsCls);
                dishesChangNameEditFromcls.DisheschangName = "";
                dishesEditorFromcls.DisheschangPrice = 0;
                dishesChangNameEditFromcls.count = 0;
                dishesChangNameEditFromcls.dishesstatus = 0;
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
            }
            catch (Exception ex)
            {
                // Any failure in the checks or dialogs is logged with its source, inner exception,
                // message and stack trace, and no line is added.
                Api.WriteLog("DishesPackDetailsWindow:", "DishesOrMnemonicDishesMouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the package return picker as a modal child of this window. The return value is the
        /// dialog's result, and the OnSuccessed lambda stores the chosen item in
        /// PackageDetailBackMenuCls. Callers read that field only when true is returned.
        /// </summary>
        private bool PackageDetailBackWindowOpenVoid(List<MenuClass> MenuclsListTmp)
        {
            CloseKeyboards();
            PackageDetailBackWindow PackageDetailBackWindowDlgTmp = new PackageDetailBackWindow(MenuclsListTmp) { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0.7 } };
            PackageDetailBackWindowDlgTmp.OnSuccessed += new PackageDetailBackWindow.OnSuccessHandler((MenuClass MenuclsTmp) =>
            {
                PackageDetailBackMenuCls = MenuclsTmp;
            });
            //添加捆绑包退菜选择窗口
            return PackageDetailBackWindowDlgTmp.ShowDialog().Value;
        }

        #endregion

        /// <summary>
        /// Copies the collected toppings, DengJiaoFlag status and temporary remark onto the item.
        /// It then rebuilds remark by joining remaksChoiceList with the full-width semicolon: for
        /// example, "spicy" and "no onion" give "spicy；no onion". remaksChoiceList itself is not
        /// cleared here.
        /// </summary>
        private void setToppingAndRemark(MenuClass MenuClsTmp, List<Toppings> ToppingTmpList, string remarkTemporaryTmp)
        {
            MenuClsTmp.toppingsList = ToppingTmpList;
            MenuClsTmp.detailStatus = DengJiaoFlag;
            // The remark must be emptied before the join. Otherwise the dish's original remark
            // would be kept and the choices added to it.
            MenuClsTmp.remark = "";//一定要清空备注
            MenuClsTmp.remarkTemp = remarkTemporaryTmp;
            if (remaksChoiceList.Count > 0)
            {
                for (int i = 0; i < remaksChoiceList.Count; i++)
                {
                    // The first non-empty piece is written without a separator. Blank pieces leave
                    // the remark empty, so the separator is only added after real text.
                    if (string.IsNullOrEmpty(MenuClsTmp.remark))
                    {
                        MenuClsTmp.remark += remaksChoiceList[i].dnname;
                    }
                    else
                    {
                        MenuClsTmp.remark = MenuClsTmp.remark + "；" + remaksChoiceList[i].dnname;
                    }
                }
            }
            else
            {
                // An empty choice list leaves the remark empty. NewToppingGroup then resets the
                // shop's topping state for the next dish.
                MenuClsTmp.remark = "";
            }
            //重点重新初始化门店加料格式
            NewToppingGroup();
        }
    }
}
