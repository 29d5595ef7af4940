/*
 * Shows dishes in a paged grid of fixed cells, reads and checks the quantity box, handles a click
 * on a dish cell, and writes order totals and discount rows to the screen. Binding clamps the
 * requested page and hands it to LoadGridDishesVoid. LoadGridDishes collapses every cell, works
 * out the page count and first item, then queues one DishesCtlVoidVisibleOrCollapsed1 call per
 * cell on the dispatcher. That callback finds the cell by the row and column name that
 * grdDishesAddVoid registered, and the bottom-right cell decides between a dish and the next-page
 * label. A click validates the count, which may come from the StartnumOrSumnumControl plugin,
 * before passing the dish on. InterfaceAssignment takes a supplied model or builds one from the
 * order grid, then shows packing, totals, deposit, discounts and a rounding row.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelvaVia.Catering.Models;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.WpfControls;
using System.Windows.Media;
using System.Windows.Input;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Plugger;
using System.Windows.Data;
using System.Windows.Interop;
using System.ComponentModel.Composition;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Requests;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using PelvaVia.Catering.FastFood;
using ElectronicEquipment.GuestDisplay;
#endregion

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region MyKC void

        /// <summary>
        /// 绑定
        /// </summary>
        public void Binding(int currentPage)
        {
            try
            {
                // A page of 0 or below becomes 1.
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }

                // dishesPages holds the count from the last grid load, so a request past the last
                // page wraps to the first; with dishesPages 3, asking for page 4 shows page 1.
                if (dishesPages < currentPage)
                {
                    currentPage = 1;
                }
                // The clamped page is stored in dishesCurentPage and that stored value is what
                // gets loaded.
                dishesCurentPage = currentPage;
                LoadGridDishesVoid(PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd, dishesCurentPage, currentReportCategory);
            }
            catch(Exception ex)
            {
                // Failures are only logged, and the caller gets no signal.
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加载菜品列表
        /// </summary>
        /// <param name="JsonModellist">菜品列表</param>
        /// <param name="currentPage">当前页</param>
        private void LoadGridDishes(List<Dishes> JsonModellist, int currentPage)
        {
            try
            {
                // When GuQingOnOffBool is off, dishes with guqingflag -2 are dropped before
                // paging, so they count toward neither pages nor cell positions.
                if (!Public.GuQingOnOffBool)
                {
                    JsonModellist = JsonModellist.Where(s => s.guqingflag != -2).ToList();
                }

                // Every child from index KCDishesPanelRowColsCount down to 0 is collapsed first,
                // so grdDishes must hold at least KCDishesPanelRowColsCount + 1 children or the
                // indexer throws into the catch. Cells become visible again only through the
                // callbacks queued below.
                for (int i = KCDishesPanelRowColsCount; i >= 0; i--)
                {
                    // DishesCtl is a shared field that DishesCtlVoidVisibleOrCollapsed1 also
                    // writes.
                    DishesCtl = null;
                    DishesCtl = grdDishes.Children[i] as DishesKCControl;
                    if (DishesCtl != null && DishesCtl.Visibility == Visibility.Visible)
                    {
                        DishesCtl.Visibility = Visibility.Collapsed;
                    }
                }
                // With an empty list nothing is queued, so every cell stays collapsed and
                // dishesPages keeps its old value.
                int JsonListCount = JsonModellist.Count;
                if (JsonListCount > 0)
                {
                    // Pages advance by tmpinteger dishes, which is one less than
                    // KCDishesPanelRowColsCount.
                    int z = 0, tmpinteger = KCDishesPanelRowColsCount - 1;

                    if (JsonListCount > KCDishesPanelRowColsCount)
                    {
                        // This is ceiling division by tmpinteger. If KCDishesPanelRowColsCount
                        // were 20, tmpinteger is 19, so 45 dishes give 45 / 19 + 1 = 3 pages and
                        // 38 dishes give exactly 2. A list no longer than
                        // KCDishesPanelRowColsCount is one page.
                        dishesPages = JsonListCount % (tmpinteger) == 0 ? JsonListCount / (tmpinteger) : JsonListCount / (tmpinteger) + 1;
                    }
                    else
                    {
                        dishesPages = 1;
                    }
                    // Each branch gives a start index of (currentPage - 1) * tmpinteger. With
                    // tmpinteger 19, page 1 starts at item 0 and page 3 at item 38.
                    if (currentPage != dishesPages)//不是最后一页
                    {
                        z = (currentPage - 1) * (tmpinteger);//第零页多一行不显示
                    }
                    else
                    {
                        if (currentPage == 1)
                        {
                            z = 0;//第零页多一行不显示
                        }
                        else
                        {
                            z = (currentPage - 1) * (tmpinteger);//第一页开始
                        }
                    }

                    // Cells are filled row by row, left to right, and z advances once per cell, so
                    // a page shows consecutive items starting at z.
                    for (int i = 0; i < KCDishesPanelRows; i++)
                    {
                        for (int j = 0; j < KCDishesPanelColumns; j++)
                        {
                            DishesClass dishesCla;
                            if (z < JsonListCount)
                            {
                                dishesCla = DishesMethodClass.DishesToDishesClass(JsonModellist[z], null, 1, 0);
                                // A dish that cannot be converted leaves its cell collapsed. z
                                // still advances, so the next dish goes into the next cell, not
                                // this one.
                                if (dishesCla == null)
                                {
                                    z++;
                                    continue;
                                }
                                // BeginInvoke only queues the update on the grid's dispatcher. The
                                // collapse loop above has finished before any callback is queued.
                                // The page number and list count travel along so the bottom-right
                                // cell can choose between dish and next-page label.
                                grdDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoidVisibleOrCollapsed(DishesCtlVoidVisibleOrCollapsed1), dishesCla, i, j, currentPage, JsonListCount);
                            }
                            else
                            {
                                // Past the end of the list a cell gets a new, empty DishesClass
                                // and is still made visible as a blank cell. The click handler
                                // returns early for any dish whose dishesId is 0.
                                dishesCla = new DishesClass();
                                grdDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoidVisibleOrCollapsed(DishesCtlVoidVisibleOrCollapsed1), dishesCla, i, j, currentPage, JsonListCount);
                            }
                            z++;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Failures are only logged, and cells collapsed above stay collapsed.
                WriteLog("LoadGridDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 备注父控件中的子控件是否显示下一页
        /// </summary>
        private void grdRemarkLastOneVisibility(bool TypeBool)
        {
            // Reads the last child of grdremark; an empty grid makes the indexer throw, and a last
            // child that is not a RadioButton changes nothing. RemarkType is moved into the
            // bottom-right cell either way. TypeBool true shows the radio button there, false
            // shows RemarkType.
            RadioButton rb = grdremark.Children[grdremark.Children.Count - 1] as RadioButton;
            if (rb != null)
            {
                if (TypeBool)
                {
                    Grid.SetColumn(RemarkType, grdremark.ColumnDefinitions.Count - 1);
                    Grid.SetRow(RemarkType, grdremark.RowDefinitions.Count - 1);

                    rb.Visibility = Visibility.Visible;
                    RemarkType.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Grid.SetColumn(RemarkType, grdremark.ColumnDefinitions.Count - 1);
                    Grid.SetRow(RemarkType, grdremark.RowDefinitions.Count - 1);

                    rb.Visibility = Visibility.Collapsed;
                    RemarkType.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 备注列表父控件中的子控件是否显示下一页
        /// </summary>
        private void grdRemarkListLastOneVisibility(bool TypeBool)
        {
            // This is the same swap as for grdremark, with lblRemarkListNext in the bottom-right
            // cell of grdRemarkList. It also throws when the grid has no children.
            RadioButton rb = grdRemarkList.Children[grdRemarkList.Children.Count - 1] as RadioButton;
            if (rb != null)
            {
                if (TypeBool)
                {
                    Grid.SetColumn(lblRemarkListNext, grdRemarkList.ColumnDefinitions.Count - 1);
                    Grid.SetRow(lblRemarkListNext, grdRemarkList.RowDefinitions.Count - 1);

                    rb.Visibility = Visibility.Visible;
                    lblRemarkListNext.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Grid.SetColumn(lblRemarkListNext, grdRemarkList.ColumnDefinitions.Count - 1);
                    Grid.SetRow(lblRemarkListNext, grdRemarkList.RowDefinitions.Count - 1);

                    rb.Visibility = Visibility.Collapsed;
                    lblRemarkListNext.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 设置报表父控件中的子控件是否显示下一页
        /// </summary>
        private void grdReportCategoryLastOneVisibility(bool TypeBool)
        {
            // The last child trades places with CategoryNext in the final column of the last row.
            // TypeBool true shows the radio button, false shows CategoryNext.
            RadioButton rb = grdreportcategory.Children[grdreportcategory.Children.Count - 1] as RadioButton;
            if (rb != null)
            {
                if (TypeBool)
                {
                    rb.Visibility = Visibility.Visible;

                    CategoryNext.Visibility = Visibility.Collapsed;
                    Grid.SetColumn(CategoryNext, grdreportcategory.ColumnDefinitions.Count - 1);
                    Grid.SetRow(CategoryNext, grdreportcategory.RowDefinitions.Count - 1);
                }
                else
                {
                    rb.Visibility = Visibility.Collapsed;

                    CategoryNext.Visibility = Visibility.Visible;
                    Grid.SetColumn(CategoryNext, grdreportcategory.ColumnDefinitions.Count - 1);
                    Grid.SetRow(CategoryNext, grdreportcategory.RowDefinitions.Count - 1);
                }
            }
            // The child before the last trades places with CategoryUp one column to the left,
            // which needs at least two children. Each slot is checked on its own, so a
            // non-RadioButton in one slot does not stop the other.
            rb = grdreportcategory.Children[grdreportcategory.Children.Count - 2] as RadioButton;
            if (rb != null)
            {
                if (TypeBool)
                {
                    rb.Visibility = Visibility.Visible;
                    CategoryUp.Visibility = Visibility.Collapsed;
                    Grid.SetColumn(CategoryUp, grdreportcategory.ColumnDefinitions.Count - 2);
                    Grid.SetRow(CategoryUp, grdreportcategory.RowDefinitions.Count - 1);
                }
                else
                {
                    rb.Visibility = Visibility.Collapsed;
                    CategoryUp.Visibility = Visibility.Visible;
                    Grid.SetColumn(CategoryUp, grdreportcategory.ColumnDefinitions.Count - 2);
                    Grid.SetRow(CategoryUp, grdreportcategory.RowDefinitions.Count - 1);
                }
            }
        }
        /// <summary>
        /// 设置菜品父控件中的子控件是否显示下一页
        /// </summary>
        private void GrdDishesLastOneVisibility(bool TypeBool)
        {
                // The child at index KCDishesPanelRowColsCount is treated as the bottom-right dish
                // cell, and lblDishesNext sits in the last row and column. TypeBool true shows the
                // dish there, false shows the next-page label.
                DishesKCControl dishesCtl = grdDishes.Children[KCDishesPanelRowColsCount] as DishesKCControl;
                if (dishesCtl != null)
                {
                    if (TypeBool)
                    {
                        dishesCtl.Visibility = Visibility.Visible;
                        lblDishesNext.Visibility = Visibility.Collapsed;
                        Grid.SetColumn(lblDishesNext, KCDishesPanelColumns - 1);
                        Grid.SetRow(lblDishesNext, KCDishesPanelRows - 1);
                    }
                    else
                    {
                        dishesCtl.Visibility = Visibility.Collapsed;
                        lblDishesNext.Visibility = Visibility.Visible;
                        Grid.SetColumn(lblDishesNext, KCDishesPanelColumns - 1);
                        Grid.SetRow(lblDishesNext, KCDishesPanelRows - 1);
                    }                    
                }
        }

        /// <summary>
        /// grdDishes添加空间
        /// </summary>
        /// <param name="dishesClaTmp">菜品信息</param>
        /// <param name="prowi">父控件行</param>
        /// <param name="colnumberi">父控件列</param>
        private void grdDishesAddVoid(DishesClass dishesClaTmp, int prowi, int colnumberi)
        {
            try
            {
                DishesKCControl dishesControl = new DishesKCControl();
                if (dishesControl != null)
                {
                    // The name joins row and column with no separator: row 2, column 3 gives
                    // dishesKCCtlName23. DishesCtlVoidVisibleOrCollapsed1 finds cells by the same
                    // pattern. RegisterName throws for a name already registered in the scope, and
                    // the catch logs it.
                    grdDishes.RegisterName("dishesKCCtlName" + prowi.ToString() + colnumberi.ToString(), dishesControl);
                    dishesControl.dishesclass = dishesClaTmp;
                    dishesControl.Dishes_Load(dishesClaTmp, Public.OrderNoOnOffBool);
                    // TabIndex carries the dish id.
                    dishesControl.TabIndex = dishesClaTmp.dishesId;
                    // A left mouse press and a touch-down both go to the same click handler, which
                    // accepts either through RoutedEventArgs.
                    dishesControl.MouseLeftButtonDown += new MouseButtonEventHandler(dishesControl_MouseLeftButtonUp);
                    dishesControl.TouchDown += new EventHandler<TouchEventArgs>(dishesControl_MouseLeftButtonUp);

                    dishesControl.MouseDown += new MouseButtonEventHandler(dishesControl_MouseDown);
                    dishesControl.MouseUp += new MouseButtonEventHandler(dishesControl_MouseUp);
                    dishesControl.MouseMove += new MouseEventHandler(dishesControl_MouseMove);

                    // Only row 0 draws a top border and only column 0 a left border, while every
                    // cell draws right and bottom, so shared edges are one line thick. Row 0,
                    // column 2 gets (0,1,1,1) as left, top, right, bottom.
                    dishesControl.BorderBrush = new SolidColorBrush(colorLightGray);
                    if (prowi == 0)
                    {
                        if (colnumberi == 0)
                        {
                            dishesControl.BorderThickness = new Thickness(1, 1, 1, 1);
                        }
                        else
                        {
                            dishesControl.BorderThickness = new Thickness(0, 1, 1, 1);
                        }
                    }
                    else
                    {
                        if (colnumberi == 0)
                        {
                            dishesControl.BorderThickness = new Thickness(1, 0, 1, 1);
                        }
                        else
                        {
                            dishesControl.BorderThickness = new Thickness(0, 0, 1, 1);
                        }
                    }
                    // The control is added first, then placed with the Grid row and column
                    // attached properties.
                    grdDishes.Children.Add(dishesControl);
                    Grid.SetColumn(dishesControl, colnumberi);
                    Grid.SetRow(dishesControl, prowi);
                }
            }
            catch(Exception ex)
            {
                WriteLog("grdDishesAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 菜品
        /// </summary>
        /// <param name="dishesClaTmp">菜品信息</param>
        /// <param name="prowi">父控件行</param>
        /// <param name="colnumberi">父控件列</param>
        private void DishesCtlVoidVisibleOrCollapsed1(DishesClass dishesClaTmp, int prowi, int colnumberi, int currentPage, int c)
        {
            try
            {
                // Finds the cell that grdDishesAddVoid registered. If no control exists under that
                // row and column name, nothing is updated, including the next-page handling below.
                DishesCtl = grdDishes.FindName("dishesKCCtlName" + prowi.ToString() + colnumberi.ToString()) as DishesKCControl;

                if (DishesCtl != null)
                {
                    DishesCtl.Visibility = Visibility.Visible;
                    DishesCtl.dishesclass = dishesClaTmp;
                    DishesCtl.Dishes_Load(dishesClaTmp, Public.OrderNoOnOffBool);
                    DishesCtl.TabIndex = dishesClaTmp.dishesId;
                    // The badge uses the GetDishesCountListCls entry for this dish with DishesType
                    // 0. A dish with no entry gets a new object with Count 0 and a collapsed
                    // badge. The Count text and the bddishe border visibility are then bound to
                    // that object. The lookup reads the shared DishesCtl field that was set just
                    // above.
                    GetDishesCountClass GetDishesCountClassTmp = GetDishesCountListCls.Where(s => s.DishesId == DishesCtl.dishesclass.dishesId && s.DishesType == 0).FirstOrDefault();
                    if (GetDishesCountClassTmp == null)
                    {
                        GetDishesCountClassTmp = new GetDishesCountClass() { Count = 0, IsView = Visibility.Collapsed };
                    }
                    (DishesCtl.FindName("Count") as TextBlock).SetBinding(TextBlock.TextProperty, new Binding("Count") { Source = GetDishesCountClassTmp });
                    (DishesCtl.FindName("bddishe") as Border).SetBinding(Border.VisibilityProperty, new Binding("IsView") { Source = GetDishesCountClassTmp });
                    // Only the bottom-right cell sets the next-page control. On page 1 of a list
                    // no longer than KCDishesPanelRowColsCount, the dish stays; on page 1 of a
                    // longer list, and on every later page, the label covers it. With
                    // KCDishesPanelRowColsCount 20, 15 dishes keep the dish, while 45 dishes show
                    // the label on all three pages. If that cell's dish failed to convert, this
                    // code never runs for it.
                    if ((colnumberi == (KCDishesPanelColumns - 1)) && (prowi == (KCDishesPanelRows - 1)))
                    {
                        if (currentPage == 1)
                        {
                            if (c <= KCDishesPanelRowColsCount)
                            {
                                GrdDishesLastOneVisibility(true);
                            }
                            else
                            {
                                GrdDishesLastOneVisibility(false);
                            }
                        }
                        else
                        {
                            GrdDishesLastOneVisibility(false);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                WriteLog("DishesCtlVoidVisibleOrCollapsed1出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 获取字符串类型的数量或重量
        /// </summary>
        /// <returns></returns>
        private double getDoubleQuantitynoAmountOrderno()
        {
            // Starting at 1 means an empty box, an open popupKeyboards, or text that double.Parse
            // rejects all give 1. Rejected text such as "abc" is logged and 1 is returned.
            double quantity = 1;
            try
            {
                if (string.IsNullOrEmpty(txtQuantitynoAmountOrderno.Text.Trim()))
                {
                    quantity = 1;
                }
                else if (popupKeyboards.IsOpen)
                {
                    quantity = 1;
                }
                else
                {
                    quantity = double.Parse(txtQuantitynoAmountOrderno.Text.Trim());
                }
            }
            catch (Exception)
            {
                WriteLog("getDoubleQuantitynoAmountOrderno出错:" + txtQuantitynoAmountOrderno.Text);
            }
            return quantity;
        }

        /// <summary>
        /// 获取字符串类型的数量或重量
        /// </summary>
        /// <returns></returns>
        private double getDoubleQuantitynoAmountOrderno(object sender)
        {
            // Follows the same rules as the parameterless overload, except that the empty-box and
            // open-keyboard cases ask getStartnumOrSumnum for a value based on the clicked dish.
            // Unparsable text still gives 1 without the plugin.
            double quantity = 1;
            try
            {
                if (string.IsNullOrEmpty(txtQuantitynoAmountOrderno.Text.Trim()))
                {
                    quantity = getStartnumOrSumnum(1, sender);
                }
                else if (popupKeyboards.IsOpen)
                {
                    quantity = getStartnumOrSumnum(1, sender);
                }
                else
                {
                    quantity = double.Parse(txtQuantitynoAmountOrderno.Text.Trim());
                }
            }
            catch (Exception)
            {
                WriteLog("getDoubleQuantitynoAmountOrderno出错:" + txtQuantitynoAmountOrderno.Text);
            }
            return quantity;
        }

        /// <summary>
        /// 获取字符串类型的数量或重量
        /// </summary>
        /// <returns></returns>
        private double getStartnumOrSumnum(double DishesCounti, object sender)
        {
            // With no sender the given count comes back unchanged.
            if (sender == null)
            {
                return DishesCounti;
            }
            var toemcontrol = sender as DishesKCControl;
            // Only a DishesKCControl holding a dish with a non-zero dishesId is used. Otherwise,
            // or when no plugin named StartnumOrSumnumControl is found, the count is returned as
            // given.
            if (toemcontrol != null && toemcontrol.dishesclass != null && toemcontrol.dishesclass.dishesId != 0)
            {
                IPlugger plugger = Public.GetPluginByName("StartnumOrSumnumControl");
                if (plugger != null)
                {
                    // The count goes in through sr, and the dish's id, number, startnum and sumnum
                    // go in through a MenuClass, along with gdOrder. Whatever sr.count holds after
                    // Execute becomes the result.
                    var sr = new StartnumOrSumnumClass();
                    sr.count = DishesCounti;
                    plugger.Register(0, sr, new MenuClass { dishesId = toemcontrol.dishesclass.dishesId, dishesNo = toemcontrol.dishesclass.dishesNo, startnum = toemcontrol.dishesclass.startnum, sumnum = toemcontrol.dishesclass.sumnum }, gdOrder);
                    plugger.Execute("");
                    DishesCounti = sr.count;
                }
            }
            return DishesCounti;
        }
        /// <summary>
        /// 获取字符串类型的数量或重量
        /// </summary>
        /// <returns></returns>
        private string getStringQuantitynoAmountOrderno()
        {
            return txtQuantitynoAmountOrderno.Text.Trim();
        }
        /// <summary>
        /// 清空数量框
        /// </summary>
        private void txtQuantitynoAmountOrdernoCler()
        {
            // Besides emptying the box, this resets the barcode parameters and puts focus back in
            // the box.
            txtQuantitynoAmountOrderno.Text = "";
            setBarCodeParameterInitialization();
            txtQuantitynoAmountOrderno.Focus();
        }

        /// <summary>
        /// 获取数量框焦点
        /// </summary>
        private void txtQuantitynoAmountOrdernoFocus()
        {
            morePayWrapCanvasVoid();
            txtQuantitynoAmountOrderno.Focus();
        }

        /// <summary>
        /// 检测数量框是否有字符
        /// </summary>
        /// <returns>true有,false无</returns>
        private bool checkQuantitynoAmountOrderno()
        {
            // Text made only of whitespace counts as empty.
            if (string.IsNullOrEmpty(txtQuantitynoAmountOrderno.Text.Trim()))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 比较数量框金额是否大于结账总额
        /// </summary>
        /// <returns>false大于</returns>
        private bool checkQuantitynoAmountOrdernoAndTxtbtotalconsume()
        {
            // Returns false only when the box holds a number larger than the Txtbtotalconsume
            // total, after clearing the box and showing a toast. For example, 50 against 48.50
            // fails and 48.50 against 48.50 passes. An empty box passes, while non-numeric text in
            // either box makes double.Parse throw out of this method.
            if (checkQuantitynoAmountOrderno() && double.Parse(txtQuantitynoAmountOrderno.Text.Trim()) > double.Parse(Txtbtotalconsume.Text.Trim()))
            {
                txtQuantitynoAmountOrdernoCler();
                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_OverpaymentPleasemodifythepaymentmethodtorecheckout").ToString()).show();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for an entered value of exactly 0, after clearing the box and showing a
        /// toast. Nothing here checks the text first, so an empty or non-numeric box makes
        /// double.Parse throw.
        /// </summary>
        private bool checkQuantitynoAmountOrderno0()
        {
            if (double.Parse(txtQuantitynoAmountOrderno.Text.Trim()) == 0)
            {
                txtQuantitynoAmountOrdernoCler();
                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseenteravalidquantity").ToString()).show();
                return false;
            }
            return true;
        }
        /// <summary>
        /// 菜品按钮点击
        /// </summary>
        private void dishesControl_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Mouse and touch both arrive here, and marking the event handled stops it from
            // bubbling further. The null check allows direct calls without event args.
            if (e != null)
                e.Handled = true;

            morePayWrapCanvasVoid();
            CollapsedRemarkList();

            // When CheckMemberpayMethodBoolVoid returns false, the click is dropped before any
            // quantity is read.
            if (!CheckMemberpayMethodBoolVoid())
            {
                return;
            }
            double money = 0;
            // The quantity comes from the box, or from the plugin when the box is empty or the
            // keyboard is open. getBarCodeCountOrWeightCount turns it into the DishesCounti field
            // and an amount in money.
            getBarCodeCountOrWeightCount(getDoubleQuantitynoAmountOrderno(sender), out DishesCounti, out money);//计算菜品重量和金额
            #region
            // Checks run only when the box has text: the count must pass Patterns.IsInt, be
            // non-zero and be at most 999, so 999 is accepted and 1000 refused. Each refusal
            // clears the box and shows a toast. A count taken from an empty box is not checked.
            if (checkQuantitynoAmountOrderno())
            {
                if (!Patterns.IsInt(DishesCounti.ToString().Trim()))
                {
                    txtQuantitynoAmountOrdernoCler();
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                    return;
                }
                if (0 == DishesCounti)
                {
                    txtQuantitynoAmountOrdernoCler();
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                    return;
                }
                if (DishesCounti > 999)
                {
                    txtQuantitynoAmountOrdernoCler();
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Overthemaximumorderquantity").ToString()).show();
                    return;
                }
            }
            #endregion

            // A cell whose dishesId is 0 is ignored here, after the quantity steps above have
            // already run.
            DishesKCControl dishesCtl = sender as DishesKCControl;
            if (dishesCtl.dishesclass.dishesId == 0)
            {
                return;
            }
            // Every price option's isChoice is reset to 0 before the list is stored in
            // dishepriceList, so a choice left from an earlier click does not carry over.
            if (dishesCtl.dishesclass.dishesDps.Count > 0)
            {
                for (int s = 0; s < dishesCtl.dishesclass.dishesDps.Count; s++)
                {
                    dishesCtl.dishesclass.dishesDps[s].isChoice = 0;
                }
            }
            dishepriceList = dishesCtl.dishesclass.dishesDps;

            #region
            // The dish, count and money go on to the order. spZHAOLINGOrspSurplus and
            // SAM_MenuModelEqualcheckOutPreview run only after that.
            DishesOrMnemonicDishesMouseDown(dishesCtl.dishesclass, DishesCounti, money);//点击菜品加载给订单列表 和 加载给订单列表按钮处理
            #endregion
            spZHAOLINGOrspSurplus(true);
            SAM_MenuModelEqualcheckOutPreview(2, true, 0);
        }

        /// <summary>
        /// 判断菜品列表是否有菜品
        /// </summary>
        /// <returns>true有,false无</returns>
        public bool CheckgdOrderCountBool()
        {
            // A grid whose only child is exactly a GroupControl counts as empty, and because this
            // compares GetType, a subclass would not match. [GroupControl] gives false,
            // [GroupControl, another control] gives true, and an empty grid gives false.
            if (gdOrder.Children.Count == 1 && gdOrder.Children[0].GetType() == typeof(GroupControl))
            {
                return false;
            }
            if (gdOrder.Children.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断付款列表是否有会员卡付款
        /// </summary>
        /// <returns></returns>
        private bool CheckMemberpayMethodBool()
        {
            // Gives true as soon as any child of payMethodWrap is a MemberCardPayResultPanel (the
            // FastFood control type from the using alias). An empty wrap gives false.
            if (payMethodWrap.Children.Count > 0)
            {
                foreach (var payMethoditem in payMethodWrap.Children)
                {
                    if (payMethoditem is MemberCardPayResultPanel)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// 接口赋值
        /// </summary>
        /// <param name="getMenuByTableTmp">菜品信息</param>
        private void InterfaceAssignment(getMenuByTableModel getMenuByTableTmp, bool lackamountBool)
        {
            // A supplied model is used as the same object, so setting changeamount below also
            // changes the caller's model. With null, the model is built from the order grid
            // instead.
            getMenuByTableModel SAM_MenuModelTmp = new getMenuByTableModel();
            if (getMenuByTableTmp != null)
            {
                SAM_MenuModelTmp = getMenuByTableTmp;
            }
            else
            {
                #region 酒楼单独判断a
                // KCType.Tag must hold an integer string, or int.Parse throws and nothing below
                // runs. servicename and teaname are copied from the current SAM_MenuModel, and the
                // item list is rebuilt by converting each row from returngdOrderList(0).
                SAM_MenuModelTmp = gdOrderCompute(returngdOrderList(0), int.Parse(KCType.Tag.ToString()), MainFunctionTypeInt);
                SAM_MenuModelTmp.servicename = SAM_MenuModel.servicename;
                SAM_MenuModelTmp.teaname = SAM_MenuModel.teaname;
                SAM_MenuModelTmp.list = new List<getMenuByTableMenuListItem>();
                foreach (MenuClass d in returngdOrderList(0))
                {
                    SAM_MenuModelTmp.list.Add(PublicClass.getMenuClassToMenuByTableMenuListItem(d));
                }
                #endregion
            }
            try
            {
                // Any failure in GetGroupList is swallowed, so the totals are still shown.
                GetGroupList(groupList, SAM_MenuModelTmp);
            }
            catch(Exception) { }
            // The packing panel appears only for dningtype 3 with a non-zero packing amount. Every
            // other case hides it and shows 0.00.
            if (SAM_MenuModelTmp.dningtype == 3)
            {
                if (SAM_MenuModelTmp.packing != 0)
                {
                    gdCanHe.Visibility = Visibility.Visible;
                    TxtbpackingAmount.Text = SAM_MenuModelTmp.packing.ToString("F2");
                }
                else
                {
                    gdCanHe.Visibility = Visibility.Collapsed;
                    TxtbpackingAmount.Text = "0.00";
                }
            }
            else
            {
                gdCanHe.Visibility = Visibility.Collapsed;
                TxtbpackingAmount.Text = "0.00";
            }

            Txtbconsume.Text = SAM_MenuModelTmp.consume.ToString("F2");
            Txtbtotalconsume.Text = SAM_MenuModelTmp.totalconsume.ToString("F2");
            
            // When a deposit control exists, CalculateDeposit runs and its DepositAmount is added
            // to the displayed total by parsing the F2 text back. For example, 88.00 plus 20 shows
            // 108.00. The model's totalconsume is left as it was.
            if (depositControl != null)
            {
                CalculateDeposit();
                Txtbtotalconsume.Text = (double.Parse(Txtbtotalconsume.Text) + depositControl.DepositAmount).ToString("f2");
            }

            // The log line is always written. The guest display gets the total text, deposit
            // included, only when Public.GuestDisplay is on.
            WriteLog("客显开关：" + Public.GuestDisplay + ", 发送数据：" + Txtbtotalconsume.Text);
            if (Public.GuestDisplay)
            {
                GuestDisplayService.Instance.SendData(Txtbtotalconsume.Text);
            }
            ///修改优惠券优惠金额显示
            setTxbEnableCouponInfoVoid(SAM_MenuModelTmp, enableCouponPrice, getMenuByTableTmp == null ? false : true);
            // Discount rows are rebuilt from scratch on every call, one row per positive component
            // with a type code. The codes are freeamount 1, specialoffer 2, discountscheme 3,
            // discountamount 4 to 6 by dstype, buyagainsale 7, priceDiff 8 and rounding 9.
            gdYouHuiChildrenClear();
            if (SAM_MenuModelTmp.freeamount > 0)
            {
                gdYouHuiAddVoid(Application.Current.TryFindResource("str_freeDiscount").ToString(), SAM_MenuModelTmp.freeamount, 1);
            }
            if (SAM_MenuModelTmp.specialoffer > 0)
            {
                gdYouHuiAddVoid(Application.Current.TryFindResource("str_Specialoffer").ToString(), SAM_MenuModelTmp.specialoffer, 2);
            }
            #region 处理所有折扣显示
            if (SAM_MenuModelTmp.discountscheme > 0)
            {
                gdYouHuiAddVoid(Application.Current.TryFindResource("str_Singleproductdiscount").ToString(), SAM_MenuModelTmp.discountscheme, 3);
            }
            // discountamount gets at most one row, since dstype holds one value. The mapping is 1
            // to code 4, 2 to code 5, 3 to code 6, 4 to code 4 using discountname with no fallback
            // label, and 5 to code 6. Any other dstype gives no row, though the amount still
            // enters the rounding sum.
            if (SAM_MenuModelTmp.discountamount > 0 && SAM_MenuModelTmp.dstype == 1)
            {
                gdYouHuiAddVoid(string.IsNullOrEmpty(SAM_MenuModelTmp.discountname) ? Application.Current.TryFindResource("str_Orderdiscount").ToString() : SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 4);
            }
            if (SAM_MenuModelTmp.discountamount > 0 && SAM_MenuModelTmp.dstype == 2)
            {
                gdYouHuiAddVoid(string.IsNullOrEmpty(SAM_MenuModelTmp.discountname) ? Application.Current.TryFindResource("str_Specialofferforreduction").ToString() : SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 5);
            }
            if (SAM_MenuModelTmp.discountamount > 0 && SAM_MenuModelTmp.dstype == 3)
            {
                // backgroundType 1 and 2 both fall back to the str_Memberdiscount label, and any
                // other value falls back to str_Membermarketing.
                switch (Public.backgroundType)
                {
                    case 1:
                        gdYouHuiAddVoid(string.IsNullOrEmpty(SAM_MenuModelTmp.discountname) ? Application.Current.TryFindResource("str_Memberdiscount").ToString() : SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 6);
                        break;
                    case 2:
                        gdYouHuiAddVoid(string.IsNullOrEmpty(SAM_MenuModelTmp.discountname) ? Application.Current.TryFindResource("str_Memberdiscount").ToString() : SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 6);
                        break;
                    default:
                        gdYouHuiAddVoid(string.IsNullOrEmpty(SAM_MenuModelTmp.discountname) ? Application.Current.TryFindResource("str_Membermarketing").ToString() : SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 6);
                        break;
                }
            }
            if (SAM_MenuModelTmp.discountamount > 0 && SAM_MenuModelTmp.dstype == 4)
            {//厅面舍位
                gdYouHuiAddVoid(SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 4);
            }
            if (SAM_MenuModelTmp.discountamount > 0 && SAM_MenuModelTmp.dstype == 5)
            {
                gdYouHuiAddVoid(string.IsNullOrEmpty(SAM_MenuModelTmp.discountname) ? Application.Current.TryFindResource("str_strSpecialoffer").ToString() : SAM_MenuModelTmp.discountname, SAM_MenuModelTmp.discountamount, 6);
            }
            if (SAM_MenuModelTmp.buyagainsale > 0)
            {
                gdYouHuiAddVoid(Application.Current.TryFindResource("str_ZaiMaiDiscount").ToString(), SAM_MenuModelTmp.buyagainsale, 7);
            }
            if (SAM_MenuModelTmp.priceDiff > 0)
            {
                gdYouHuiAddVoid(Application.Current.TryFindResource("str_priceDiffAmount").ToString(), SAM_MenuModelTmp.priceDiff, 8);
            }
            #endregion
            // The rounding amount is whatever the listed components leave unexplained: consume
            // minus every discount minus totalconsume, rounded to cents with halves away from
            // zero. With consume 100.00, discountamount 10.00 and totalconsume 89.50 it is 0.50.
            // Only exactly 0 is skipped, so a negative result also gets a row. Packing and deposit
            // are not part of this sum.
            double zero = Math.Round(SAM_MenuModelTmp.consume - SAM_MenuModelTmp.freeamount - SAM_MenuModelTmp.specialoffer - SAM_MenuModelTmp.discountscheme - SAM_MenuModelTmp.discountamount - SAM_MenuModelTmp.buyagainsale - SAM_MenuModelTmp.priceDiff - SAM_MenuModelTmp.totalconsume, 2, MidpointRounding.AwayFromZero);
            if (zero != 0)
            {
                gdYouHuiAddVoid(Application.Current.TryFindResource("str_Zeroing").ToString(), zero, 9);
            }
            // changeamount is overwritten with the result even when it is 0.
            SAM_MenuModelTmp.changeamount = zero;

            // The toast appears only when the caller passes lackamountBool true and the model's
            // lackamount is non-zero. Its text is formatted with SAM_MenuModel.lackamount.
            if (SAM_MenuModelTmp.lackamount != 0 && lackamountBool)
            {
                Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Itsstill0beforeitcanbeused").ToString(), SAM_MenuModel.lackamount)).show();
            }

            // The finished model goes to setFuPingMenuByTableModelVoid, and Change runs last,
            // after every text field above has been written.
            setFuPingMenuByTableModelVoid(SAM_MenuModelTmp);
            Change();
        }

        #endregion
    }
}
