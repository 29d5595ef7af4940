/*
 * Searches the package's dish list by dish number, barcode, mnemonic or Chinese name, and shows
 * the matches either as a keyboard-navigable mnemonic list or as a paged dish grid.
 * SearchDishesList posts the search to the UI dispatcher and fills searchDishesInfoList and the
 * barcode fields, which getBarCodeCountOrWeightCount and getDishesNoToSearchStr read afterwards.
 * Mnemonic rows are reused controls named MnemonicDishesCtl0, MnemonicDishesCtl1 and so on, marked
 * as selected by their grid background brush. A quantity TextBox inside each row checks what is
 * typed and, on Enter, passes the dish to DishesOrMnemonicDishesMouseDown. When full-keyboard mode
 * is off, a popup soft keyboard is built on load and opened by clicks on text boxes; further
 * helpers map topping lists to their topping groups.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.PackageDishes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// DishesPackDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {
        #region 弹出键盘设置
        /// <summary>
        /// Builds the popup keyboard for textBox and places it relative to gdJc, pushed down by
        /// gdJc's ActualHeight so it sits below that grid. ActualHeight is read only once, here, so
        /// a later resize of gdJc does not move the popup. The popup is added to gdJc's children
        /// and starts closed. Its Close event runs CloseKeyboards.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            //创建一个Popup对象     
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = gdJc;
            popupKeyboards.VerticalOffset = gdJc.ActualHeight;
            popupKeyboards.PopupAnimation = PopupAnimation.None;
            popupKeyboards.IsOpen = false;
            WpfControls.KeyBoards keyboards = new WpfControls.KeyBoards(textBox);
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;
            gdJc.Children.Add(popupKeyboards);
        }

        /// <summary>
        /// Forwards the keyboard control's own close request to the shared close routine, so
        /// closing from the keyboard and closing on focus loss take the same path.
        /// </summary>
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// The box gets focus even in full-keyboard mode. The full-keyboard test comes before
        /// popupKeyboards is read because Loaded only creates the popup when that mode is off.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (Public.isFullKeyboard)
                return;
            // A click while the popup is already open does nothing, so the keyboard is not rebuilt
            // or moved while in use.
            if (popupKeyboards.IsOpen)
                return;
            else
            {
                OpenKeyboards(sender as TextBox);
            }
        }

        /// <summary>
        /// Losing focus on a hooked text box always closes the popup keyboard, so it never stays
        /// open for a box that no longer has input.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }
        #endregion

        /// <summary>
        /// The unused object parameter matches a callback delegate signature. The work is posted
        /// through Dispatcher.BeginInvoke, so the caller may run on any thread while the controls
        /// are read and changed on the UI thread.
        /// </summary>
        void SearchDishesList(object statue)
        {
            try
            {
                //防止其他线程来更改UI上的控件或者把不属于UI控件的线程来跟UI控件交互，修改里面的值
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string orgno = "";
                    // In full-keyboard mode an empty search box hides the result list. The
                    // empty-text test below then returns, so nothing else happens.
                    if (Public.isFullKeyboard)
                    {
                        if (DishesNoToSearch.Text == "")
                        {
                            gdDishesSV.Visibility = Visibility.Collapsed;
                        }
                    }

                    // Trimmed text that is empty ends the search. Otherwise the barcode fields are
                    // reset before matching, so values left by an earlier scan cannot reach the
                    // quantity calculation; only a recognised barcode sets them again.
                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {
                        orgno = DishesNoToSearch.Text.ToString().Trim();
                        //记录有条码数据
                        setBarCodeParameterInitialization();

                        // Matching runs only when setRequestsClass.dihsesListKd has entries, even
                        // though the matching itself filters PackDetailTmpList. Otherwise the
                        // method returns without any message.
                        if (setRequestsClass.dihsesListKd.Count > 0)
                        {
                            // Input made only of digits is tested against the barcode rules first.
                            // Numbers that match no barcode rule fall back to substring matching.
                            if (ValidateUtil.IsNumber(orgno))
                            {
                                if (BasicsStaticInformationClass.CheckBarcodeBool(orgno))
                                {
                                    // GetPackDetailsDishByBarcode returns the matching dishes and,
                                    // through out parameters, the dish number, the quantity or
                                    // weight, and the unit property carried by the barcode.
                                    searchDishesInfoList = BasicsStaticInformationClass.GetPackDetailsDishByBarcode(PackDetailTmpList, orgno, out barCodeDishesNo, out barCodeQuantityOrWeightCount, out barCodeUnitnoproperty);
                                    // A null result means the barcode type was not recognised. An
                                    // empty list means no dish matched. Both clear the search box
                                    // and show a toast.
                                    if (searchDishesInfoList == null)
                                    {
                                        DishesNoToSearchCler();
                                        Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_UnrecognizedBarcodeType").ToString()).show();
                                        return;
                                    }
                                    if (searchDishesInfoList.Count == 0)
                                    {
                                        DishesNoToSearchCler();
                                        Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                        return;
                                    }
                                    // Only counted items (unit property 1) have the 999 limit
                                    // here, so a barcode carrying 1200 pieces is refused while a
                                    // weighed item (property 0) is not checked.
                                    if (barCodeUnitnoproperty == 1 && barCodeQuantityOrWeightCount > 999)
                                    {
                                        DishesNoToSearchCler();
                                        Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thenumbercannotexceed999").ToString()).show();
                                        return;
                                    }
                                }
                                else
                                {
                                    // A number that is not a barcode matches the dish number as a
                                    // case-sensitive substring, or the barcode or mnemonic
                                    // ignoring case. Results are ordered by dish number and cut to
                                    // 20; for example "12" matches both "0123" and "1200".
                                    searchDishesInfoList = PackDetailTmpList.Where(o => o.dishesno.Contains(orgno) || o.barcode.ToUpper().Contains(orgno.ToUpper()) || o.mnemonic.ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.dishesno).Take(20).ToList();
                                }
                            }
                            else if (ValidateUtil.IsHasCHZN(orgno))
                            {
                                // Input containing Chinese matches only the dish name. Shorter
                                // names come first, so the closest name is likely at the top, and
                                // at most 20 are kept.
                                searchDishesInfoList = PackDetailTmpList.Where(o => o.dishesname.Contains(orgno)).OrderBy(o => o.dishesname.Length).Take(20).ToList();
                            }
                            else
                            {
                                // Any other input searches the same three fields as the numeric
                                // case but orders by mnemonic length. For "gb", a two-letter
                                // mnemonic "GB" comes before "GBJD".
                                searchDishesInfoList = PackDetailTmpList.Where(o => o.dishesno.Contains(orgno) || o.mnemonic.ToUpper().Contains(orgno.ToUpper()) || o.barcode.ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.mnemonic.Length).Take(20).ToList();
                            }

                            // Full-keyboard mode shows the matches in the mnemonic list. Otherwise
                            // the paged grid is reloaded from page 1 with the same search result.
                            if (Public.isFullKeyboard)
                            {
                                gdDishesSV.Visibility = Visibility.Visible;
                                LoadMnemonicGrdDishes(searchDishesInfoList);
                            }
                            else
                            {
                                GetLoadGridDishesVoid();
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }));
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "SearchDishesList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 记录条码信息
        /// </summary>
        private void setBarCodeParameterInitialization()
        {
            // -1 in both numeric fields means "no barcode". getBarCodeCountOrWeightCount depends
            // on barCodeUnitnoproperty being -1 to keep the typed quantity.
            barCodeDishesNo = "";//菜品编号(来自条码)
            barCodeQuantityOrWeightCount = -1;//数量或者重量(来自条码)
            barCodeUnitnoproperty = -1;//菜品单位属性(0是称重，1是计件)
        }

        /// <summary>记录条码信息</summary>
        /// <param name="DishesNoToSearchStr">菜品编号</param>
        /// <returns></returns>
        private string getDishesNoToSearchStr(string DishesNoToSearchStr)
        {
            // For digit-only text that matches a barcode rule, this returns barCodeDishesNo from
            // the last search, not the text itself. The result is correct only after
            // SearchDishesList has run for the same text; after a reset it is the empty string.
            // Any other input is returned unchanged.
            string rulesNumber = "";
            if (ValidateUtil.IsNumber(DishesNoToSearchStr))
            {
                if (BasicsStaticInformationClass.CheckBarcodeBool(DishesNoToSearchStr))
                {
                    rulesNumber = barCodeDishesNo;
                }
                else
                {
                    rulesNumber = DishesNoToSearchStr;
                }
            }
            else
            {
                rulesNumber = DishesNoToSearchStr;
            }
            return rulesNumber;
        }

        /// <summary>用条码识别后更新菜品数量及重量(来自条码)</summary>
        /// <param name="DishesCountTmp"></param>
        /// <param name="CountTmp"></param>
        /// <param name="WeightCountTmp"></param>
        private void getBarCodeCountOrWeightCount(double DishesCountTmp, out double CountTmp, out double WeightCountTmp)
        {
            // With no barcode (-1) the typed count is kept and the weight is 0. A weighed barcode
            // (0) gives count 1 and the barcode value as weight, e.g. 0.356 gives count 1, weight
            // 0.356. Property 1, or any other value, makes the barcode quantity the count and
            // ignores the typed one: typed 3 with a barcode of 5 gives 5.
            CountTmp = DishesCountTmp;
            WeightCountTmp = 0;
            if (barCodeUnitnoproperty != -1)
            {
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

        private void GetLoadGridDishesVoid()
        {
            // Hides the mnemonic list and reloads the grid from page 1 with the current
            // searchDishesInfoList. The page counter is reset, so an earlier page number never
            // carries over to a new result.
            gdDishesSV.Visibility = Visibility.Collapsed;//菜品列表隐藏
            dishesCurentPage = 1;
            LoadGridDishesVoid(searchDishesInfoList,dishesCurentPage);
        }

        /// <summary>
        /// 过滤菜品UI显示
        /// </summary>
        private void LoadMnemonicGrdDishes(List<getDishesPackReturnsClass> JsonModellist)
        {
            try
            {
                #region 先把页面进行清空
                // Row controls are reused between searches, so every visible row is hidden first.
                // Rows whose grid background prints as "#fff2f2f2" are passed to the MouseLeave
                // routine first, so a reused row does not start out still marked.
                for (int i = 0; i < gdDishes.Children.Count; i++)
                {
                    PackDishesMnemonicControl dishesCtl = gdDishes.Children[i] as PackDishesMnemonicControl;
                    if (dishesCtl != null && dishesCtl.Visibility == Visibility.Visible)
                    {
                        if ((dishesCtl.FindName("MnemonicDishesGrid") as Grid).Background.ToString().ToLower() == "#fff2f2f2")
                        {
                            MnemonicDishesCtl_MouseLeave(dishesCtl, null);
                        }
                        dishesCtl.Visibility = Visibility.Collapsed;
                    }
                }
                #endregion

                TuiFiltration(JsonModellist);

                MenuClass dishes = new MenuClass();
                // index counts only the rows actually filled, separate from i, because matches can
                // be skipped when tcCount is not 0. This keeps the filled rows contiguous: if
                // matches 0 and 2 are kept, controls 0 and 1 are used.
                int index = 0;
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    dishes = DishesMethodClass.DishesPackReturnsClassToMenuClass(JsonModellist[i],dishesClass.packageitemid,dishesClass.packagedetailedid);
                    // When tcCount is not 0, each dish's limit comes from
                    // AlreadyPackageOrderDetailSumCount. A result of 0 or below skips the dish;
                    // otherwise the value is stored in TaoCanMaxTuiCount.
                    if (tcCount != 0)
                    {
                        double tuiSumCountTmp = AlreadyPackageOrderDetailSumCount(dishes);
                        if (tuiSumCountTmp <= 0)
                            continue;
                        dishes.TaoCanMaxTuiCount = tuiSumCountTmp;
                    }

                    // Rows are found by the name "MnemonicDishesCtl" plus index. If there are more
                    // matches than named controls, the extra matches are not shown and index stops
                    // advancing.
                    PackDishesMnemonicControl MnemonicDishesCtl = gdDishes.FindName("MnemonicDishesCtl" + index.ToString()) as PackDishesMnemonicControl;
                    if (MnemonicDishesCtl != null)
                    {
                        MnemonicDishesCtl.Visibility = Visibility.Visible;
                        MnemonicDishesCtl.MenuCls = dishes;
                        MnemonicDishesCtl.getDishesPackReturnsCls = JsonModellist[i];
                        //处理dishesId
                        MnemonicDishesCtl.TabIndex = dishes.dishesId;
                        // Dishes_Load runs while TabIndex still holds this row's own dish id. The
                        // next line then replaces it with the selected dish's id.
                        MnemonicDishesCtl.Dishes_Load(dishes);
                        MnemonicDishesCtl.TabIndex = dishesClass.dishesId;//我们再把选中菜品记录的菜品ID赋给控件，等下添加菜品更新使用

                        MnemonicDishesCtl.Focusable = true;
                        // Quantity-box handlers are wired only when tcCount is 0. Each is removed
                        // before it is added because the controls are reused, so repeated searches
                        // still leave exactly one subscription per handler.
                        if (tcCount == 0)
                        {
                            TextBox txtbEcouTmp = ((FrameworkElement)MnemonicDishesCtl).FindName("txtbEcou") as TextBox;
                            if (txtbEcouTmp != null)
                            {
                                txtbEcouTmp.PreviewKeyDown -= txtMnemonicDishesCtl_PreviewKeyDown;
                                txtbEcouTmp.TextChanged -= txtMnemonicDishesCtl_TextChanged;
                                txtbEcouTmp.LostFocus -= txtMnemonicDishesCtl_LostFocus;
                                txtbEcouTmp.PreviewKeyDown += new KeyEventHandler(txtMnemonicDishesCtl_PreviewKeyDown);
                                txtbEcouTmp.TextChanged += txtMnemonicDishesCtl_TextChanged;
                                txtbEcouTmp.LostFocus += txtMnemonicDishesCtl_LostFocus;
                            }
                        }

                        index++;
                        // Only the row built from the first match (i == 0) is highlighted. If that
                        // match was skipped, no row starts highlighted.
                        if (i == 0)
                        {
                            MnemonicDishesCtl_MouseEnter(MnemonicDishesCtl, null);
                        }
                    }
                }
                // Scrolls the list back to the top so a new result starts at its first row.
                SVgdDishes.ScrollToHome();
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "LoadMnemonicGrdDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #region 离开获焦点事件 lostKeyboardFocus=""

        /// <summary>
        /// 离开时数量文本框重置为1并隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMnemonicDishesCtl_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row is found as the text box's parent Grid's parent, so this relies on the
                // box sitting directly in a Grid inside the row control. Leaving the box puts "1"
                // back and hides the box and its label, discarding an edit that was never
                // confirmed with Enter.
                FrameworkElement MicDishesCtl = (FrameworkElement)((sender as TextBox).Parent as Grid).Parent as PackDishesMnemonicControl;
                TextBox txtbEcouTmp = MicDishesCtl.FindName("txtbEcou") as TextBox;

                if (txtbEcouTmp != null)
                {
                    txtbEcouTmp.Text = "1";
                    txtbEcouTmp.Visibility = Visibility.Hidden;
                }

                TextBlock CountNameTmp = MicDishesCtl.FindName("CountName") as TextBlock;
                if (CountNameTmp != null)
                {
                    CountNameTmp.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "txtMnemonicDishesCtl_LostFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 文字改变事件 textChange= ""
        /// <summary>
        /// 菜品数量改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMnemonicDishesCtl_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any rejected value shows a toast and is set back to "1". That change raises
                // TextChanged again, and "1" passes every check. Refocus and select-all are queued
                // at Background priority so they run after the current input has been handled.
                TextBox txtbEcouTmp = sender as TextBox;
                DependencyObject MnemonicDishesCtl = (txtbEcouTmp.Parent as Grid).Parent;

                // Text that Patterns.IsInt rejects is refused at once, before the range and
                // decimal checks.
                if (!Patterns.IsInt(txtbEcouTmp.Text.ToString().Trim()))
                {
                    Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                    txtbEcouTmp.Text = "1";
                    // The shared field se carries the box into the deferred lambda, which runs
                    // after this handler has returned.
                    se = txtbEcouTmp;
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        System.Windows.Input.Keyboard.Focus(se);
                        se.SelectAll();
                    }));
                    return;
                }
                // Values above 999 are refused: "1000" is set back to "1" while "999" is kept.
                if (txtbEcouTmp.Text.Length >= 1)
                {
                    if (double.Parse(txtbEcouTmp.Text) > 999)
                    {
                        Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Thenumbercannotexceed999").ToString()).show();
                        txtbEcouTmp.Text = "1";
                        se = txtbEcouTmp;
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            System.Windows.Input.Keyboard.Focus(se);
                            se.SelectAll();
                        }));
                        return;
                    }
                }
                // More than two digits after the decimal point is refused, e.g. "1.234"; "1.23" is
                // kept. No return is needed because this is the last check.
                if (txtbEcouTmp.Text.IndexOf(".") != -1)
                {
                    if (txtbEcouTmp.Text.Substring(txtbEcouTmp.Text.IndexOf(".") + 1).Length > 2)
                    {
                        Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_OnlyTwoDecimalDigitsCanBeEntered").ToString()).show();
                        txtbEcouTmp.Text = "1";
                        se = txtbEcouTmp;
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            System.Windows.Input.Keyboard.Focus(se);
                            se.SelectAll();
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "txtMnemonicDishesCtl_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 键盘按下事件 PreviewKeyDown=""
        private void txtMnemonicDishesCtl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox txtbEcouTmp = sender as TextBox;
                PackDishesMnemonicControl MnemonicDishesCtl = (txtbEcouTmp.Parent as Grid).Parent as PackDishesMnemonicControl;

                // The text is parsed on every key press, not only on Enter, so an empty or
                // non-numeric box throws here and is caught and logged below.
                double DishesCount = 0;
                double WeightCount = 0;
                //设置计数
                getBarCodeCountOrWeightCount(double.Parse(txtbEcouTmp.Text), out DishesCount, out WeightCount);
                // Enter with a positive count adds the dish only while the quantity box is
                // visible. After a barcode search the count comes from the barcode, not from the
                // typed text.
                if (e.Key == Key.Return && DishesCount > 0)
                {
                    if (txtbEcouTmp.Visibility == Visibility.Visible)//这个时候已经编辑了菜品的数量，通过回车快捷键来控制
                    {
                        // A new PackDishesControls(1, 1) only carries the row's data to the shared
                        // add routine. Afterwards the box, the highlight and the search text are
                        // reset for the next entry.
                        DishesOrMnemonicDishesMouseDown(new PackDishesControls(1, 1) { getDishesPackReturnsCls = MnemonicDishesCtl.getDishesPackReturnsCls, menuclass = MnemonicDishesCtl.MenuCls }, DishesCount);
                        txtbEcouTmp.Text = "1";
                        MnemonicDishesCtl_MouseLeave(MnemonicDishesCtl, null);
                        DishesNoToSearchCler();
                    }
                }
                else if (e.Key == Key.Return && DishesCount == 0)
                {
                    Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Thenumberofdishescannotbe0").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "txtMnemonicDishesCtl_PreviewKeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // e is null when this is called from the row's Enter handling, hence the guard.
            // Marking the event handled stops it from bubbling further.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Api.WriteLog("DishesPackDetailsWindow:", "过滤的菜品鼠标按下事件");
                PackDishesMnemonicControl MnemonicDishesCtl = sender as PackDishesMnemonicControl;
                // A double click always adds quantity 1. Thread.Sleep(200) then blocks the UI
                // thread for 200 ms before the search is cleared.
                DishesOrMnemonicDishesMouseDown(new PackDishesControls(1, 1) { getDishesPackReturnsCls = MnemonicDishesCtl.getDishesPackReturnsCls, menuclass = MnemonicDishesCtl.MenuCls }, 1);
                Thread.Sleep(200);
                DishesNoToSearchCler();
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "MnemonicDishesCtl_MouseDoubleClick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void MnemonicDishesCtl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                PackDishesMnemonicControl dishesCtl = sender as PackDishesMnemonicControl;
                // The row's Grid row number is used as its index in gdDishes.Children, so row n
                // must be child n for the arrow keys to move to the right neighbour.
                int index = Grid.GetRow(dishesCtl);//当前序列号
                //向下方向键
                if (e.Key == Key.Down)
                {
                    // Down moves the highlight and focus to the next child, as long as one exists.
                    // Up below does the same toward index 0.
                    if ((index + 1) < gdDishes.Children.Count)
                    {
                        //把之前选中的菜品设置为没有选中状态
                        PackDishesMnemonicControl dishesctl1 = gdDishes.Children[index] as PackDishesMnemonicControl;
                        MnemonicDishesCtl_MouseLeave(dishesctl1, null);
                        //给选中的菜品设置为选中状态
                        PackDishesMnemonicControl dishesctl2 = gdDishes.Children[index + 1] as PackDishesMnemonicControl;
                        MnemonicDishesCtl_MouseEnter(dishesctl2, null);
                        dishesctl2.Focus();
                    }
                }
                //向上方向键
                else if (e.Key == Key.Up)
                {
                    if ((index - 1) >= 0)
                    {
                        //把之前选中的菜品设置为没有选中状态
                        PackDishesMnemonicControl dishesctl1 = gdDishes.Children[index] as PackDishesMnemonicControl;
                        MnemonicDishesCtl_MouseLeave(dishesctl1, null);
                        //给选中的菜品设置为选中状态
                        PackDishesMnemonicControl dishesctl2 = gdDishes.Children[index - 1] as PackDishesMnemonicControl;
                        MnemonicDishesCtl_MouseEnter(dishesctl2, null);
                        dishesctl2.Focus();
                    }
                }
                else if (e.Key == Key.Return)
                {
                    //回车显示数量文本框
                    if (tcCount == 0)
                    {
                        MicDishesCtlGetLinetext(dishesCtl);
                        TextBox txtbEcou = ((FrameworkElement)dishesCtl).FindName("txtbEcou") as TextBox;
                        TextBlock CountName = ((FrameworkElement)dishesCtl).FindName("CountName") as TextBlock;
                        if (CountName != null)
                            CountName.Visibility = Visibility.Visible;
                        txtbEcou.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        MnemonicDishesCtl_MouseDoubleClick(sender, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "MnemonicDishesCtl_PreviewKeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>设置过滤菜品的数量文本编辑器编辑状态</summary>
        /// <param name="MicDishesCtl"></param>
        private void MicDishesCtlGetLinetext(PackDishesMnemonicControl MicDishesCtl)
        {
            try
            {
                // se holds the box for the queued lambda. Focus is deferred at Normal priority so
                // it runs after the calling handler has made the box visible.
                TextBox txtbEcouTmp = ((FrameworkElement)MicDishesCtl).FindName("txtbEcou") as TextBox;
                se = txtbEcouTmp;
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    System.Windows.Input.Keyboard.Focus(se);
                    se.SelectAll();
                }));//值输入进去后，变成获取焦点状态
                txtbEcouTmp = null;
                MicDishesCtl = null;
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "MicDishesCtlGetLinetext出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// Sets the row back to the unselected brush. A sender that is not a row control throws a
        /// NullReferenceException, which is caught and logged.
        /// </summary>
        private void MnemonicDishesCtl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                PackDishesMnemonicControl val = sender as PackDishesMnemonicControl;
                (val.FindName("MnemonicDishesGrid") as Grid).Background = new SolidColorBrush(colorWhite);
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "MnemonicDishesCtl_MouseLeave出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 选中搜索菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Sets the selection brush. Unlike MouseLeave, a null or non-row sender is skipped
            // without an exception.
            try
            {
                PackDishesMnemonicControl val = sender as PackDishesMnemonicControl;
                if (val != null)
                {
                    (val.FindName("MnemonicDishesGrid") as Grid).Background = new SolidColorBrush(colorf2f2f2);
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "MnemonicDishesCtl_MouseEnter出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseDown(object sender, RoutedEventArgs e)
        {
            // Handling the event stops it from reaching parent elements, which would otherwise
            // react to the same press.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                PackDishesMnemonicControl MnemonicDishesCtl = sender as PackDishesMnemonicControl;
                if (MnemonicDishesCtl != null)
                {
                    //把之间选中的菜品设置为没有选中状态
                    for (int i = 0; i < gdDishes.Children.Count; i++)
                    {
                        PackDishesMnemonicControl dishesCtl = gdDishes.Children[i] as PackDishesMnemonicControl;
                        if ((dishesCtl.FindName("MnemonicDishesGrid") as Grid).Background.ToString().ToLower() == "#fff2f2f2")
                        {
                            MnemonicDishesCtl_MouseLeave(dishesCtl, null);
                        }
                    }
                    //给选中的菜品设置为选中状态
                    MnemonicDishesCtl_MouseEnter(MnemonicDishesCtl, null);
                    MnemonicDishesCtl.Focus();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "MnemonicDishesCtl_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The popup keyboard exists only when full-keyboard mode is off. Any exception while
        /// creating it is swallowed without logging.
        /// </summary>
        private void DishesPackDetailsWin_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //系统调用产生弹出式软件键盘
                if (!Public.isFullKeyboard)
                {
                    CreateKeyboards(DishesNoToSearch);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// In full-keyboard mode the search box gets focus once the content has been rendered, so
        /// typing can start at once.
        /// </summary>
        private void DishesPackDetailsWin_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                if (Public.isFullKeyboard)
                {
                    DishesNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "DishesPackDetailsWin_ContentRendered出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 根据备注ID获取备注口味或者做法详情
        /// </summary>
        /// <param name="toppinggroupsid">备注ID</param>
        /// <returns>备注分类信息</returns>
        private Toppinggroups GetToppinggroups(int toppinggroupsid)
        {
            // Linear search by groupid; the first match wins. If no group matches, a new empty
            // Toppinggroups is returned rather than null, so the caller still gets one entry per
            // id.
            Toppinggroups toppinggroups = new Toppinggroups();
            for (int i = 0; i < setRequestsClass.toppinggroups.Count; i++)
            {
                if (toppinggroupsid == setRequestsClass.toppinggroups[i].groupid)
                {
                    toppinggroups = setRequestsClass.toppinggroups[i];
                    break;
                }
            }
            return toppinggroups;
        }
        /// <summary>
        /// 根据做法列表生成做法详情，返回一个菜品做法详情列表
        /// </summary>
        /// <param name="toppingList">菜品做法详情</param>
        /// <returns>菜品做法详情列表</returns>
        private List<Toppinggroups> GetToppinggroupsList(List<Toppings> toppingList)
        {
            // Only back-to-back repeats of remarkid are collapsed, so ids 3,3,5,3 become 3,5,3 and
            // produce three groups. A null or empty list gives an empty result.
            List<Toppinggroups> toppinggroupsList = new List<Toppinggroups>();
            List<Toppings> toppingsTmpList = new List<Toppings>();
            int topingsTempId = 0;
            if (toppingList != null)
            {
                for (int i = 0; i < toppingList.Count; i++)
                {
                    if (toppingsTmpList.Count == 0)
                    {
                        toppingsTmpList.Add(toppingList[i]);
                        topingsTempId = toppingList[i].remarkid;
                    }
                    else if (topingsTempId != toppingList[i].remarkid)
                    {
                        toppingsTmpList.Add(toppingList[i]);
                        topingsTempId = toppingList[i].remarkid;
                    }
                }
            }

            for (int i = 0; i < toppingsTmpList.Count; i++)
            {
                Toppinggroups toppinggroups = GetToppinggroups(toppingsTmpList[i].remarkid);
                toppinggroupsList.Add(toppinggroups);
            }
            return toppinggroupsList;
        }

        /// <summary>
        /// Touch handlers focus the box themselves, as the existing comments explain.
        /// </summary>
        private void TxtbEcou_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as TextBox).Focus();//触屏按下不会自动获取焦点，需要手动获取
        }
        private void DishesNoToSearch_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as TextBox).Focus();//触屏按下不会自动获取焦点，需要手动获取
        }

        /// <summary>
        /// Same flow as TextBox_PreviewMouseUp, but on mouse down and with every exception
        /// swallowed.
        /// </summary>
        private void lblDishesName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                (sender as TextBox).Focus();
                if (Public.isFullKeyboard) return;
                if (popupKeyboards.IsOpen) return;
                else
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
            catch { }
        }

    }
}
