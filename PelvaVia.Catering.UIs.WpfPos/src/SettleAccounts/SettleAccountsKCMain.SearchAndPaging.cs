/*
 * Drives the quick-checkout sales screen's dish search and list paging, and opens its modal dish
 * dialogs. Paging handlers clamp or wrap a requested page, store it in a shared page field and
 * redraw the category, remark-type or remark grid. Typed or on-screen-keyboard input in
 * txtQuantitynoAmountOrderno is validated as it changes and searched by dish number, mnemonic,
 * Chinese name or barcode. Barcode lookups leave the decoded dish number, count and unit property
 * in shared fields, which the Enter handler reads when it orders the first match. The dialog
 * openers (unit/practice, price change, weighing, package details, batch remark) first close the
 * keyboard popup and return values through OnSuccessed callbacks into fields such as
 * DPracticeTmpList, KeGaiJiaPrice and CzCount.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Data;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Windows.Media.Effects;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain
    {
        /// <summary>
        /// Removes from MenuCls.remark every entry that also appears in remarkZheng; both strings
        /// are lists separated by the full-width semicolon '；'. For example, remark "A；B；C" and
        /// remarkZheng "B" give the list [A, B, C]. B matches at index 1 and is removed, the loop
        /// builds "A；C；", and the trailing separator is cut to leave "A；C". A null remark throws
        /// before the field is cleared, so the error is only logged and the remark stays as it was.
        /// </summary>
        private static void FilterRemark(PelvaVia.Catering.Models.MenuClass MenuCls)
        {
            try
            {
                List<string> lstRemark = new List<string>();
                List<string> lstRemarkZheng = new List<string>();

                // The length checks keep an empty string as an empty list, so Split never adds a
                // single "" entry.
                if (MenuCls.remark.Length > 0)
                {
                    lstRemark = MenuCls.remark.Split(new char[] { '；' }).ToList();
                }
                if (MenuCls.remarkZheng.Length > 0)
                {
                    lstRemarkZheng = MenuCls.remarkZheng.Split(new char[] { '；' }).ToList();
                }


                // Entries match only by exact, case-sensitive Equals; surrounding spaces are not
                // trimmed, so "A" and " A" count as different.
                if (lstRemark.Count > 0 && lstRemarkZheng.Count > 0)
                {
                    for (int j = 0; j < lstRemarkZheng.Count; j++)
                    {
                        for (int i = 0; i < lstRemark.Count; i++)
                        {
                            if (lstRemarkZheng[j].Equals(lstRemark[i]))
                            {
                                lstRemark.RemoveAt(i);
                            }
                        }
                    }
                }

                // The remark is cleared before it is rebuilt, so if every entry was filtered out
                // it ends up as "".
                MenuCls.remark = "";

                if (lstRemark.Count > 0)
                {
                    for (int i = 0; i < lstRemark.Count; i++)
                    {
                        MenuCls.remark += lstRemark[i] + "；";
                    }
                    // Each entry was appended with a trailing '；'; this drops the last one so the
                    // result has separators only between entries.
                    MenuCls.remark = MenuCls.remark.Substring(0, MenuCls.remark.Length - 1);
                }


            }
            catch (Exception ex)
            {
                WriteLog("过滤备注FilterRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Returns the child of gdOrder at index i as an OrderControl (null if that child is
        /// another type) and fills the ref outputs for the dish's unit. With exactly one unit in
        /// dishesdns, its dnid and pricea are used. Otherwise, including an empty unit list, the
        /// static raddnTabIndex and raddnpricea on getFormReturnsCls are used. dpidflag is always
        /// reset to 0.
        /// </summary>
        private PelvaVia.Catering.FastFood.FastFoodControl.OrderControl Getorderediti(DishesClass diShesCtrCls, ref int dnidflag, ref int dpidflag, ref double dnidPricea, int i)
        {

            OrderControl orderctr0 = gdOrder.Children[i] as OrderControl;

            if (diShesCtrCls.dishesdns.Count == 1)
            {
                dnidflag = diShesCtrCls.dishesdns[0].dnid;
                dnidPricea = diShesCtrCls.dishesdns[0].pricea;
            }
            else
            {
                dnidflag = PelvaVia.Catering.Models.Returns.getFormReturnsCls.raddnTabIndex;
                dnidPricea = PelvaVia.Catering.Models.Returns.getFormReturnsCls.raddnpricea;
            }

            dpidflag = 0;
            return orderctr0;
        }


        /// <summary>
        /// Shows DishesUnitPracticeWindow modally in mode 1 over this window. If the window raises
        /// OnSuccessed, DPracticeTmpList is replaced by the list it reports. Returns the dialog
        /// result; any exception is logged and gives false.
        /// </summary>
        private bool OpenDishesUnitPractices(DishesClass dishescontrolCls)
        {
            try
            {
                KeyBoards_Close();
                WriteLog("打开DishesUnitPracticeWindow窗口");
                PelvaVia.Catering.UIs.WpfPos.dishes.DishesUnitPracticeWindow dishesUnitpracticeW = new PelvaVia.Catering.UIs.WpfPos.dishes.DishesUnitPracticeWindow(dishescontrolCls, 1);
                dishesUnitpracticeW.Owner = this;
                dishesUnitpracticeW.ShowInTaskbar = false;
                dishesUnitpracticeW.OnSuccessed += delegate (List<PelvaVia.Catering.Models.disheprice> PracticeTmpList)
                {
                    DPracticeTmpList = new List<disheprice>();
                    DPracticeTmpList = PracticeTmpList;
                };
                dishesUnitpracticeW.Background.Opacity = 0.7;
                return (bool)dishesUnitpracticeW.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("OpenDishesUnitPractices出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Shows the price-change dialog, and its OnSuccessed callback stores the entered price in
        /// KeGaiJiaPrice. A cancelled dialog returns false. If the price equals the first unit's
        /// pricea, the result is true without any check. A changed price needs the
        /// ModifiedDishesPrice privilege, either held by the current user or granted through the
        /// Authorizations prompt for table KCtableNo.
        /// </summary>
        private bool OpendishesChangPriceWin(DishesClass DishesCls)
        {
            try
            {
                KeyBoards_Close();
                WriteLog("打开dishesChangPriceWindow窗口");
                dishesChangPriceWindow dishesWin = new dishesChangPriceWindow(DishesCls);
                dishesWin.Owner = this;
                dishesWin.ShowInTaskbar = false;
                dishesWin.OnSuccessed += delegate (double PriceNo)
                {
                    KeGaiJiaPrice = PriceNo;
                };
                dishesWin.Background.Opacity = 0.7;
                if (dishesWin.ShowDialog().Value)
                {
                    // Compares only against dishesdns[0] with exact double equality. An empty unit
                    // list throws here, and the exception is logged and returns false.
                    if (KeGaiJiaPrice != DishesCls.dishesdns[0].pricea)
                    {
                        if (APICommons.ValidatePrivilege("ModifiedDishesPrice") == true)
                        {
                            return true;
                        }
                        else
                        {
                            //菜品权限
                            if (Authorizations(FastFoodClass.KCtableNo, "", "ModifiedDishesPrice") == true)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                WriteLog("OpendishesChangPriceWin出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Opens the weighing dialog with the current KeGaiJiaPrice and the result of
        /// returngdOrderList(0). The value it reports through OnSuccessed is stored in CzCount. The
        /// method returns whether the dialog was confirmed, and an exception is logged and gives
        /// false.
        /// </summary>
        private bool OpendishesWeighWin(DishesClass DishesCls)
        {
            try
            {
                KeyBoards_Close();
                WriteLog("打开dishesWeighWindow窗口");
                dishesWeighWindow dishesWin = new dishesWeighWindow(DishesCls, KeGaiJiaPrice, returngdOrderList(0));
                dishesWin.Owner = this;
                dishesWin.ShowInTaskbar = false;
                dishesWin.OnSuccessed += delegate (double PriceNo)
                {
                    CzCount = PriceNo;
                };
                dishesWin.Background.Opacity = 0.7;
                if (dishesWin.ShowDialog().Value)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                WriteLog("OpendishesWeighWin出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Returns false before any window is built when the dish is null or
        /// CheckMemberpayMethodBoolVoid fails. The package window's constructor reports through its
        /// out parameter whether it can be shown.
        /// </summary>
        private bool OpenDishesPackageDetail(DishesClass dishescontrolCls, int BzFlag, int isAdd, double packageCounts, int sellflag)
        {
            try
            {
                KeyBoards_Close();
                if (dishescontrolCls == null)
                {
                    return false;
                }
                if (!CheckMemberpayMethodBoolVoid())
                {
                    return false;
                }
                // The second-to-last argument comes from KCType.Tag: an empty tag means 1, and any
                // other tag is parsed as an int. A non-numeric tag throws FormatException, which
                // is logged and returns false.
                DishesPackDetailsWindow dishesdetailsW = new DishesPackDetailsWindow(dishescontrolCls, PelvaVia.Catering.Commons.FastFoodClass.KCtableNo, BzFlag, new Grid(), gdOrder, 1, out int result, packageCounts, isAdd, sellflag, false, (KCType.Tag.ToString() == "" ? 1 : int.Parse(KCType.Tag.ToString())), 0);
                // The dialog is shown only when the constructor set result to 1; any other value
                // returns false without showing it.
                if (result == 1)
                {
                    WriteLog("打开DishesPackDetailsWindow窗口");
                    dishesdetailsW.Owner = this;
                    dishesdetailsW.ShowInTaskbar = false;
                    return (bool)dishesdetailsW.ShowDialog();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                WriteLog("OpenDishesPackageDetail出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// 菜谱方案大类下一页按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CategoryNext_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The label named CategoryUp steps back one page, and any other sender steps forward.
            // Out-of-range pages are clamped by reportcategoryBinding, so clicks at either end
            // simply redraw the same page.
            if (e != null)
            {
                e.Handled = true;
            }

            if ((sender as System.Windows.Controls.Label).Name == "CategoryUp")
            {
                reportcategoryBinding(reportcategorypage - 1);
            }
            else
            {
                reportcategoryBinding(reportcategorypage + 1);
            }

            txtQuantitynoAmountOrdernoFocus();
            CollapsedRemarkList();
        }

        /// <summary>
        /// 菜谱方案大类列表绑定
        /// </summary>
        /// <param name="currentPage"></param>
        public void reportcategoryBinding(int currentPage)
        {
            // Clamps the requested page into 1..reportcategoryPages, stores it in
            // reportcategorypage, and redraws from reportcategoryYiJiTmpList. For example, with 3
            // pages a request for 4 becomes 3 and a request for 0 becomes 1.
            try
            {
                #region LoadGridReportCategory

                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                // The upper clamp runs last, so when reportcategoryPages is 0 a request for 1 ends
                // up stored as page 0.
                if (currentPage >= reportcategoryPages)
                {
                    currentPage = reportcategoryPages;
                }
                reportcategorypage = currentPage;
                LoadGridReportCategory(reportcategoryYiJiTmpList, reportcategorypage);
                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// The remark-type radio button acts as a "next page" button: it advances rcRemarkPage by
        /// one, and rcRemarkBinding wraps past the last page back to 1.
        /// </summary>
        private void RemarkType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton rdoRemarkType = sender as RadioButton;
            if (rdoRemarkType != null)
            {
                // Unchecking at once lets the next click raise Checked again; a radio button that
                // stays checked would not fire on later clicks.
                rdoRemarkType.IsChecked = false;
                rcRemarkBinding(rcRemarkPage + 1);
            }
        }

        /// <summary>
        /// Does nothing when both remarkList and typeListRT are empty. Unlike category paging, a
        /// page beyond rcRemarkPages wraps to 1 instead of stopping. For example, with 2 pages, a
        /// request for 3 from page 2 becomes 1. The grid is redrawn from rcRemarkTmpList.
        /// </summary>
        public void rcRemarkBinding(int currentPage)
        {
            try
            {
                if (remarkList.Count == 0 && typeListRT.Count == 0)
                {
                    return;
                }

                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                if (rcRemarkPages < currentPage)
                {
                    currentPage = 1;
                }
                rcRemarkPage = currentPage;
                LoadGrdRemark(rcRemarkTmpList, rcRemarkPage);



            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Works the same way as RemarkType_Checked: the radio button unchecks itself so it can
        /// fire again, then requests the next remark-list page.
        /// </summary>
        private void LblRemarkListNext_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton rdoListNext = sender as RadioButton;
            if (rdoListNext != null)
            {
                rdoListNext.IsChecked = false;
                rcRemarkListBinding(rcRemarkListPage + 1);
            }
        }

        /// <summary>
        /// Returns early when rcRemarkTmpList is empty. Otherwise it wraps to page 1 past
        /// rcRemarkListPages and redraws the remarks for remarkrow through LoadRemark with lsr.
        /// </summary>
        public void rcRemarkListBinding(int currentPage)
        {
            try
            {
                if (rcRemarkTmpList.Count == 0)
                {
                    return;
                }

                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                if (rcRemarkListPages < currentPage)
                {
                    currentPage = 1;
                }
                rcRemarkListPage = currentPage;
                LoadRemark(remarkrow, rcRemarkListPage, lsr);
            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the pressed colour on a dish tile. Tiles whose dishesId is 0 are left unchanged,
        /// and any exception is swallowed.
        /// </summary>
        private void dishesControl_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                DishesKCControl dishesControl = sender as DishesKCControl;
                if (dishesControl != null)
                {
                    if (dishesControl.dishesclass.dishesId == 0)
                    {
                        return;
                    }
                    Grid dishesCtrGrid = dishesControl.FindName("dishesCtrGrid") as Grid;
                    if (dishesCtrGrid != null)
                    {
                        dishesCtrGrid.Background = new SolidColorBrush(colorc6c6c6);
                    }
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Restores a dish tile's own background from its bgcolor string, at half opacity when
        /// guqingflag is -2. If bgcolor cannot be converted to a Color, the exception is swallowed
        /// and the tile keeps the pressed colour.
        /// </summary>
        private void dishesControl_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                DishesKCControl dishesControl = sender as DishesKCControl;
                if (dishesControl != null)
                {
                    if (dishesControl.dishesclass.dishesId == 0)
                    {
                        return;
                    }
                    Grid dishesCtrGrid = dishesControl.FindName("dishesCtrGrid") as Grid;
                    if (dishesCtrGrid != null)
                    {
                        dishesCtrGrid.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(dishesControl.dishesclass.bgcolor));

                        if (dishesControl.dishesclass.guqingflag == -2)
                        {
                            dishesCtrGrid.Background.Opacity = 0.5;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Any mouse movement over a tile restores its normal look by calling the MouseUp handler
        /// with null event args. The pressed colour therefore only lasts while the pointer is
        /// still. This null call is why the handlers check e before setting Handled.
        /// </summary>
        private void dishesControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                dishesControl_MouseUp(sender, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the extra payment panel, the remark list and the keyboard, then opens the
        /// batch-remark dialog with no category list. Only a confirmed dialog applies the chosen
        /// remarks to the order lines.
        /// </summary>
        private void batchRemark_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            morePayWrapCanvasVoid();
            CollapsedRemarkList();
            KeyBoards_Close();
            if (OpenBatchRemark(null))
            {
                setRemarkZheng();
            }
        }

        /// <summary>
        /// Applies the batch remark in the static BatchRemarkFromcls.batchremarkZheng to each order
        /// line in gdOrder, passing the line's current remark along with it. Every child that is
        /// not a GroupControl is cast as an OrderControl. Lines with packageFlag 1 are skipped, and
        /// LocalCtl is called on each updated line to refresh it.
        /// </summary>
        private void setRemarkZheng()
        {
            foreach (var groupControlType in gdOrder.Children)
            {
                if (groupControlType.GetType() != typeof(GroupControl))
                {
                    OrderControl orderControl = groupControlType as OrderControl;
                    if (orderControl.MenuCls.packageFlag != 1)
                    {
                        orderEditRemarkVoid(orderControl.MenuCls, orderControl.MenuCls.remark, PelvaVia.Catering.Models.Returns.BatchRemarkFromcls.batchremarkZheng);
                        orderControl.LocalCtl();
                    }
                }
            }
        }

        /// <summary>
        /// Has no try/catch, so exceptions from building or showing BatchRemark reach the caller.
        /// The window is given the list, allRemarkFlag and true.
        /// </summary>
        private bool OpenBatchRemark(List<PelvaVia.Catering.Models.Returns.OrderReportcategoryClassList> JsonModellist, bool allRemarkFlag = false)
        {
            WriteLog("打开BatchRemark窗口");
            PelvaVia.Catering.UIs.WpfPos.dishes.BatchRemark batchRemarkW = new PelvaVia.Catering.UIs.WpfPos.dishes.BatchRemark(JsonModellist, allRemarkFlag, true);
            batchRemarkW.Owner = this;
            batchRemarkW.ShowInTaskbar = false;
            batchRemarkW.Background.Opacity = 0.7;
            return (bool)batchRemarkW.ShowDialog();
        }

        /// <summary>
        /// Shows the pressed colour on a category paging label; CategoryNext_MouseUp restores its
        /// normal colour.
        /// </summary>
        private void CategoryNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Label CtlSelected = sender as Label;
            if (CtlSelected != null)
            {
                CtlSelected.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3A7790"));
            }
        }

        private void CategoryNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Label CtlSelected = sender as Label;
            if (CtlSelected != null)
            {
                CtlSelected.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCE8F8"));
            }
        }

        /// <summary>
        /// Validation runs only when checkQuantitynoAmountOrderno allows it. Text that fails
        /// IsNumberNoSign loses its last character unless the popup keyboard is open, which lets
        /// letters and names through for mnemonic and name searches. Text with a dot that fails
        /// IsMoney2 is also cut. Each cut changes Text and raises this handler again, so cutting
        /// repeats until the text passes or is empty.
        /// </summary>
        private void txtQuantitynoAmountOrderno_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (checkQuantitynoAmountOrderno())
            {
                if (!PelvaVia.Catering.Commons.Patterns.IsNumberNoSign(txtQuantitynoAmountOrderno.Text.ToString().Trim())
                && !popupKeyboards.IsOpen)
                {
                    textQuantitynoAmountOrdernoRemoveLast();
                    return;
                }

                if (txtQuantitynoAmountOrderno.Text.Contains(@".") &&
                    !PelvaVia.Catering.Commons.ValidateUtil.IsMoney2(txtQuantitynoAmountOrderno.Text.ToString().Trim()))
                {
                    textQuantitynoAmountOrdernoRemoveLast();
                    return;
                }

                if (imgQuantityNoCha.Visibility != Visibility.Visible)
                {
                    imgQuantityNoCha.Visibility = Visibility.Visible;
                }
                // Live searching happens only while the popup keyboard is open; with a physical
                // keyboard the search waits for Enter in the PreviewKeyDown handler.
                if (popupKeyboards.IsOpen)
                {
                    SearchDishesList(getStringQuantitynoAmountOrderno());
                }
            }
        }

        /// <summary>
        /// Trims the text and drops its last character, then moves the caret to the end so typing
        /// continues there. For example, "12a" becomes "12". Math.Max keeps Remove from getting -1
        /// when the text is only whitespace, so "  " becomes "". Errors are ignored.
        /// </summary>
        private void textQuantitynoAmountOrdernoRemoveLast()
        {
            try
            {
                if (txtQuantitynoAmountOrderno.Text.Length >= 1)
                {
                    txtQuantitynoAmountOrderno.Text = txtQuantitynoAmountOrderno.Text.ToString().Trim().Remove(Math.Max(txtQuantitynoAmountOrderno.Text.Trim().Length - 1, 0));
                    txtQuantitynoAmountOrderno.Select(txtQuantitynoAmountOrderno.Text.Length, 0);
                }
            }
            catch { }

        }


        /// <summary>
        /// Shows the pressed colour on a dish paging label. MouseMove and MouseUp reset it to
        /// white.
        /// </summary>
        private void lblDishesNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Label CtrlSlected = sender as Label;
            if (CtrlSlected != null)
            {
                CtrlSlected.Background = new SolidColorBrush(colorc6c6c6);
            }
        }

        private void lblDishesNext_MouseMove(object sender, MouseEventArgs e)
        {
            lblDishesNext_MouseUp(sender, null);
        }

        private void lblDishesNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Label CtrlSlected = sender as Label;
            if (CtrlSlected != null)
            {
                CtrlSlected.Background = new SolidColorBrush(colorWhite);
            }
        }

        /// <summary>
        /// The clear icon empties the entry box through txtQuantitynoAmountOrdernoCler.
        /// </summary>
        private void imgQuantityNoCha_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtQuantitynoAmountOrdernoCler();
        }

        /// <summary>
        /// Toggles invoice printing. A Tag of "0" switches it on, and any other Tag switches it
        /// off.
        /// </summary>
        private void SetInvoice_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (SetInvoice.Tag.ToString() == "0")
            {
                SetInvoiceVoid(true);
            }
            else
            {
                SetInvoiceVoid(false);
            }
        }

        /// <summary>
        /// Stores the state in SetInvoice.Tag as the int 1 or 0, which the click handler reads back
        /// through ToString. The caption and colour are set to match the state, with the caption
        /// text taken from application resources.
        /// </summary>
        private void SetInvoiceVoid(Boolean TypeBool)
        {
            if (TypeBool)
            {
                //发票打印
                SetInvoice.Tag = 1;
                SetInvoice.Content = Application.Current.TryFindResource("str_Issueinvoice").ToString();
                SetInvoice.Foreground = brushf6f913;
            }
            else
            {
                SetInvoice.Tag = 0;
                SetInvoice.Content = Application.Current.TryFindResource("str_SetInvoice").ToString();
                SetInvoice.Foreground = brushWhite;
            }
        }

        /// <summary>
        /// Clears the entry box and hides the payment and remark panels, then opens the on-screen
        /// keyboard for the dish-number box if it is not already open.
        /// </summary>
        private void DishesNoSearch_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtQuantitynoAmountOrdernoCler();
            morePayWrapCanvasVoid();
            CollapsedRemarkList();
            if (!popupKeyboards.IsOpen)
            {
                OpenKeyboards(txtQuantitynoAmountOrderno);
            }
        }

        #region Keyboards
        /// <summary>
        /// 创建键盘
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            // Closes any open keyboard first, then builds a new transparent popup. With
            // RelativePoint placement and a vertical offset of gdFunctionType's height, its top
            // edge sits at the bottom of that grid. The keyboard's Close event is wired to
            // KeyBoards_Close.
            KeyBoards_Close();
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = gdFunctionType;
            popupKeyboards.VerticalOffset = gdFunctionType.ActualHeight;
            popupKeyboards.PopupAnimation = PopupAnimation.None;
            popupKeyboards.IsOpen = false;
            keyBoards = new KeyBoards(textBox);
            keyBoards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = keyBoards;
            this.gdFunctionType.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// Needs CreateKeyboards to have run first, since popupKeyboards is used without a null
        /// check. Setting IsOpen to false and then true reopens the popup even if it was already
        /// open. currentTxt records the target box.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            popupKeyboards.IsOpen = false;
            currentTxt = tb;
            popupKeyboards.IsOpen = true;

            // The popup stays open on outside clicks only if the target box has keyboard focus;
            // otherwise clicking elsewhere closes it.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// Safe to call before the popup exists. Closing an open keyboard also clears the entry
        /// box, so each dialog opener that calls KeyBoards_Close discards half-typed input.
        /// </summary>
        private void CloseKeyboards()
        {
            if (popupKeyboards != null && popupKeyboards.IsOpen)
            {
                popupKeyboards.IsOpen = false;
                txtQuantitynoAmountOrdernoCler();
            }
        }
        #endregion

        /// <summary>
        /// The search is queued on the dispatcher, so it runs after the current TextChanged
        /// handling. The surrounding try only covers the queuing, not the search itself. The
        /// barcode fields are reset before each search, and an empty string shows the full dish
        /// list on page 1.
        /// </summary>
        private void SearchDishesList(string DishesNoToSearch)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DishesNoToSearch != "")
                    {
                        setBarCodeParameterInitialization();
                        // No search runs until the dish list dihsesListKd has been loaded.
                        if (PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd.Count > 0)
                        {
                            List<Dishes> dishestmplist = searchDishesInfoSeleckList(DishesNoToSearch);
                            if (dishestmplist != null)
                            {
                                LoadGridDishesVoid(dishestmplist, 1, 0);
                            }
                        }
                    }
                    else
                    {
                        LoadGridDishesVoid(PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd, 1, 0);
                    }
                }), null);
            }
            catch (Exception ex)
            {
                WriteLog("KCSearchDishesList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Chooses a search by the shape of the input. Digits that CheckBarcodeBool accepts are
        /// decoded by GetDishByBarcode, which also fills the three barCode fields. Other digits,
        /// and input that is neither all digits nor Chinese, match dish number or mnemonic
        /// (case-insensitive), plus the extra matches GetDishesContainsVoid adds, capped at 20.
        /// Chinese text matches dish names, capped at 20.
        /// </summary>
        private List<Dishes> searchDishesInfoSeleckList(string DishesNoToSearch)
        {
            List<Dishes> dishestmplist = new List<Dishes>();
            if (ValidateUtil.IsNumber(DishesNoToSearch))
            {
                if (BasicsStaticInformationClass.CheckBarcodeBool(DishesNoToSearch))
                {
                    dishestmplist = BasicsStaticInformationClass.GetDishByBarcode(DishesNoToSearch, out barCodeDishesNo, out barCodeQuantityOrWeightCount, out barCodeUnitnoproperty);

                    // A null result means the barcode could not be decoded and an empty list means
                    // no dish was found. Each clears the entry box and shows its own toast, and
                    // the null is returned to the caller unchanged.
                    if (dishestmplist == null)
                    {
                        txtQuantitynoAmountOrdernoCler();
                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_UnrecognizedBarcodeType").ToString()).show();
                    }
                    else
                    {
                        if (dishestmplist.Count == 0)
                        {
                            txtQuantitynoAmountOrdernoCler();
                            Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                        }
                    }
                }
                else
                {
                    dishestmplist = PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd.Where(o => o.dishesno.Contains(DishesNoToSearch) || o.mnemonic.ToUpper().Contains(DishesNoToSearch.ToUpper())).ToList();
                    dishestmplist.AddRange(BasicsStaticInformationClass.GetDishesContainsVoid(PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd, DishesNoToSearch, dishestmplist));
                    // The cap is applied after the extra matches are appended, so direct number
                    // and mnemonic matches come first in the 20 results.
                    dishestmplist = dishestmplist.Take(20).ToList();
                }
            }
            else if (ValidateUtil.IsHasCHZN(DishesNoToSearch))
            {
                dishestmplist = PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd.Where(o => o.dishesname.Contains(DishesNoToSearch)).Take(20).ToList();
            }
            else
            {
                dishestmplist = PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd.Where(o => o.dishesno.Contains(DishesNoToSearch) || o.mnemonic.ToUpper().Contains(DishesNoToSearch.ToUpper())).ToList();
                dishestmplist.AddRange(BasicsStaticInformationClass.GetDishesContainsVoid(PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd, DishesNoToSearch, dishestmplist));
                dishestmplist = dishestmplist.Take(20).ToList();
            }
            return dishestmplist;
        }

        /// <summary>
        /// Moving over the title bar closes the keyboard, and the entry box is cleared with it.
        /// </summary>
        private void windowTitleControl1_MouseMove(object sender, MouseEventArgs e)
        {
            CloseKeyboards();
        }




        #region "结算--点卡"
        /// <summary>
        /// Returns true as soon as one payment in the checkout list has pmtype 3, 4, 6, 7 or 13. It
        /// returns false for an empty list or when no payment has one of those types.
        /// </summary>
        private bool CheckPayment()
        {
            bool bPaymentFlag = false;
            List<PaymentListItem> paymentList = GetCheckOutPaymentList();
            if (paymentList.Count > 0)
            {
                for (int i = 0; i < paymentList.Count; i++)
                {
                    if (paymentList[i].pmtype == 3 ||
                        paymentList[i].pmtype == 4 ||
                        paymentList[i].pmtype == 6 ||
                        paymentList[i].pmtype == 7 ||
                        paymentList[i].pmtype == 13
                        )
                    {
                        bPaymentFlag = true;
                        break;
                    }
                }
            }
            return bPaymentFlag;
        }



        #endregion

        /// <summary>
        /// 显示更多支付方式时，隐藏按钮未选中
        /// </summary>
        private void morePayWrapCanvasVoid()
        {
            // Only acts when the extra payment panel is shown: it clears the checked payment radio
            // buttons, then collapses the panel.
            if (morePayWrapCanvas.Visibility == Visibility.Visible)
            {
                payMethodRadIsCheckedFalse();
                morePayWrapCanvasCollapsed();
            }
        }

        /// <summary>
        /// The foreach casts every child of payMethod1's grid1 to RadioButton, so that grid must
        /// hold only radio buttons.
        /// </summary>
        private void payMethodRadIsCheckedFalse()
        {
            Grid payMethodGrid = payMethod1.FindName("grid1") as Grid;
            if (payMethodGrid != null)
            {
                foreach (RadioButton item in payMethodGrid.Children)
                {
                    if (item != null)
                    {
                        if (item.IsChecked == true)
                        {
                            item.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the remark list and unchecks every radio button in grdremark so the same buttons
        /// can fire Checked again; children that are not radio buttons are skipped.
        /// </summary>
        private void CollapsedRemarkList()
        {
            if (grdRemarkList.Visibility == Visibility.Visible)
            {
                grdRemarkList.Visibility = Visibility.Collapsed;
            }
            for (int i = 0; i < grdremark.Children.Count; i++)
            {
                RadioButton rdoNum = grdremark.Children[i] as RadioButton;
                if (rdoNum != null)
                {
                    if (rdoNum.IsChecked == true)
                    {
                        rdoNum.IsChecked = false;
                    }
                }
            }
        }


        private void imgClose_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            CollapsedRemarkList();
        }

        /// <summary>
        /// 输入菜品编号后，回车键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtQuantitynoAmountOrderno_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // On Enter with non-empty text and a loaded dish list, searches and shows the results.
            // The first result is ordered as if its tile were tapped when it matches the input
            // exactly; otherwise the box is cleared and a "not found" toast is shown. A null
            // result from an unreadable barcode stops here, since its toast was already shown.
            // Exceptions are swallowed.
            try
            {
                TextBox textBox = sender as TextBox;
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    if (textBox.Text.ToString().Trim() != "")
                    {
                        if (PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd.Count > 0)
                        {
                            List<Dishes> dishestmplist = searchDishesInfoSeleckList(getStringQuantitynoAmountOrderno());
                            if (dishestmplist != null)
                            {
                                LoadGridDishesVoid(dishestmplist, 1, 0);
                                if (dishestmplist.Count > 0)
                                {
                                    // The exact-match test: both numbers are zero-padded to the
                                    // length from PublicClass.dishesNoStrLength and compared. For
                                    // example, if that length is 5, input "12" and dish number
                                    // "12" both become "00012" and match. Otherwise a price
                                    // entry's barcode may equal the input in upper case; for a
                                    // decoded barcode, getDishesNoToSearchStr substitutes
                                    // barCodeDishesNo.
                                    if ((dishestmplist[0].dishesno.PadLeft(PublicClass.dishesNoStrLength(dishestmplist[0].dishesno), '0') == getDishesNoToSearchStr(getStringQuantitynoAmountOrderno().Trim().PadLeft(PublicClass.dishesNoStrLength(dishestmplist[0].dishesno), '0'))) || (dishestmplist[0].dishesPrices != null && dishestmplist[0].dishesPrices.Where(t => t.barcode.ToUpper() == getDishesNoToSearchStr(getStringQuantitynoAmountOrderno().Trim().ToUpper())).Count() > 0))
                                    {
                                        DishesKCControl dishesControlFO = new DishesKCControl();
                                        dishesControlFO.dishesclass = DishesMethodClass.DishesToDishesClass(dishestmplist[0], null, 1, 0);
                                        // An unit property of -1 means no barcode has been decoded
                                        // since the last reset. In that case the typed number,
                                        // padded to five digits, is used with quantity 1 and unit
                                        // property 1.
                                        if (barCodeUnitnoproperty == -1)
                                        {
                                            barCodeDishesNo = getDishesNoToSearchStr(getStringQuantitynoAmountOrderno().Trim().PadLeft(5, '0'));
                                            barCodeQuantityOrWeightCount = 1;
                                            barCodeUnitnoproperty = 1;
                                        }
                                        dishesControl_MouseLeftButtonUp(dishesControlFO, null);
                                    }
                                    else
                                    {
                                        txtQuantitynoAmountOrdernoCler();
                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                    }
                                }
                                else
                                {
                                    txtQuantitynoAmountOrdernoCler();
                                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The -1 values and the empty string mark that no barcode has filled these fields; the
        /// Enter handler checks barCodeUnitnoproperty for -1.
        /// </summary>
        private void setBarCodeParameterInitialization()
        {
            barCodeDishesNo = "";
            barCodeQuantityOrWeightCount = -1;
            barCodeUnitnoproperty = -1;
        }

        /// <summary>
        /// For digit strings that CheckBarcodeBool accepts, returns barCodeDishesNo, the number
        /// decoded by the last GetDishByBarcode call, so that call must have run for the same input
        /// first. Any other string is returned unchanged.
        /// </summary>
        private string getDishesNoToSearchStr(string DishesNoToSearchStr)
        {
            string strDishesNoToSearch = "";
            if (ValidateUtil.IsNumber(DishesNoToSearchStr))
            {
                if (BasicsStaticInformationClass.CheckBarcodeBool(DishesNoToSearchStr))
                {
                    strDishesNoToSearch = barCodeDishesNo;
                }
                else
                {
                    strDishesNoToSearch = DishesNoToSearchStr;
                }
            }
            else
            {
                strDishesNoToSearch = DishesNoToSearchStr;
            }



            return strDishesNoToSearch;
        }

    }
}
