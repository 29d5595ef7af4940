/*
 * Manages the pending-order grid `gdOrder` in the ordering window: it adds a picked dish, merges
 * it into a matching row, and keeps totals and the auxiliary screen in step. `grdOrderAdd` builds
 * a `MenuClass` for the dish and counts special-offer quantities already on the table and still
 * pending in the grid. When an offer limit is passed, it splits the quantity between an offer line
 * and a regular-price line. It then either raises the count of the first matching row or creates a
 * new `OrderEdit` row, which `CurrentLine` highlights. `Getorderediti` supplies the spec, price
 * and practices that the matching compares, and `gdOrderCount` recomputes the totals label and,
 * when the auxiliary screen is open, rebuilds its data through `FuPingBillDetailAdd`. Row text-box
 * handlers show a numeric keypad on focus and push the edited count back through the editor state
 * on lost focus.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes {
    #region using
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.UIs.PublicForms;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Diagnostics;
    #endregion
    public partial class DishesWindow : System.Windows.Window, IPluginHost {
        #region 单张增加下单界面菜品
        /// <summary>  
        /// 单张增加下单界面菜品
        /// </summary>
        /// <param name="diShesControlCls">菜品类</param>
        /// <param name="DishesCounti">菜品数量</param>
        /// <param name="WeightCounti">菜品份量</param>
        /// <param name="menuc">菜品类</param>
        /// <param name="dishesPackcount">菜品套餐数量标志</param>
        private void grdOrderAdd(DishesClass diShesControlCls, double DishesCounti, double WeightCounti, MenuClass menuc, bool dishesPackcount, bool PackageOnlyZhuCai, List<Toppings> ToppingsTmpList, int isFormClickDishes = 0) {
            // Any exception in the whole add is written to the log and swallowed, so a failure
            // part-way leaves the grid and `menuc` as far as they got.
            try {
                // Ends up holding the row that received the dish: the matched row, or the new
                // `orderEdit` when none matched. It is the row whose editor may be opened at the
                // end.
                OrderEdit oitTmp = null;
                // These three are refilled by `Getorderediti` through `ref` on each loop pass;
                // their values depend only on the dish and the spec/practice choices, not on the
                // row index.
                int dnidflag = 0; //规格标志
                List<disheprice> dpTmplist = new List<disheprice>();//做法临时数据
                double dnidPricea = 0;//规格标志价格
                // `Specialoffercount` and `SpecialofferCzCount` total offer quantities already on
                // the table's order list. The `Old` pair totals matching rows still pending in
                // `gdOrder`. Both are added to the new quantity and compared with
                // `menuc.limitnum`.
                double Specialoffercount = 0.0;
                double SpecialofferCzCount = 0.0;
                double SpecialoffercountOld = 0.0;
                double SpecialofferCzCountOld = 0.0;
                // The `menuc` argument is replaced here, so the value passed in is never read. The
                // row model is built from the dish, the waiter tag, the weight, a discount of 100,
                // package details, the chosen practices and the toppings.
                menuc = DishesMethodClass.DishesClassToMenuClass(diShesControlCls, this.WaiterName.Tag.ToString(), WeightCounti, 100, packagedetailed, PackageOnlyZhuCai, false, DPracticeTmpList, ToppingsTmpList);

                // For price-changeable or at-will dishes, when the `PriceChangingDishes` setting
                // is on, the price typed in the editor replaces both `price` and `pricea`.
                if (menuc.changpriceflag == 1 || menuc.isatwillpack == 1) {
                    if (Public.PriceChangingDishes) {
                        menuc.price = dishesEditorFromcls.DisheschangPrice;
                        menuc.pricea = dishesEditorFromcls.DisheschangPrice;
                    }
                }
                // When `MutexReminder` returns 1 for this dish and spec, the offer is dropped and
                // the price falls back to `pricea`, so none of the limit logic below runs.
                if (menuc.specialOffer == 1 && MutexReminder(menuc.dishesId, menuc.dishesname, menuc.dnId, 1) == 1) {
                    menuc.specialOffer = 0;
                    menuc.price = menuc.pricea;
                }

                // Only undiscounted (`discountflag` 0, `discount` 100) offer lines of the same
                // dish and spec count here. Meal-mark lines, lines the helper rejects by package
                // item or spell-food id, and lines from another source table are left out. The
                // query reads the first entry of `tableInfoList`, so that list must not be empty.
                if (menuc.specialOffer == 1) {
                    ///特价菜单品总点菜数量
                    List<getMenuByTableMenuListItem> val = setRequestsClass.tableInfoList[0].orderDishesList.Where(o =>
                         o.dishesid == diShesControlCls.dishesId
                         && o.discountflag == 0 && o.discount == 100
                         && o.specialOffer == 1 && o.dnid == menuc.dnId
                         && o.ismealmark == 0
                         && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid)
                        && o.sourcetableno == deskClass.strTableNo
                         ).ToList();
                    if (val != null) {
                        #region 特价菜当前点的数量
                        // Adds up both the count and the `czcount` of every matched table line.
                        foreach (var o in val) {
                            Specialoffercount += o.count;
                            SpecialofferCzCount += o.czcount;
                        }
                        #endregion
                    }
                    val = null;
                }

                #region 计算当前菜品(做法相同，规格相同，备注相同)数量
                // Pending grid rows count toward the limit when they match dish number, spec,
                // package detail, base price `pricea`, free flag, `byDishesId`, meal-mark flag and
                // are themselves offer rows. Practices and toppings are ignored, so differently
                // prepared offer rows still share one limit.
                if (menuc.specialOffer == 1) {
                    SpecialoffercountOld = 0;
                    SpecialofferCzCountOld = 0;
                    ///历史下单总数量
                    for (int i = 0; i < gdOrder.Children.Count; i++) {
                        OrderEdit oitOld = Getorderediti(diShesControlCls, ref dnidflag, ref dpTmplist, ref dnidPricea, i);
                        if (diShesControlCls.dishesNo == oitOld.menuclass.dishesNo
                            && oitOld.menuclass.dnId == dnidflag
                            && oitOld.menuclass.packagedetailedid == menuc.packagedetailedid
                            && oitOld.menuclass.pricea == dnidPricea
                            && oitOld.menuclass.freeflag == menuc.freeflag
                            && oitOld.menuclass.byDishesId == menuc.byDishesId
                            && oitOld.menuclass.specialOffer == 1
                            && oitOld.menuclass.mealmarkflag == menuc.mealmarkflag
                            ) {
                            SpecialoffercountOld += oitOld.menuclass.count;
                            SpecialofferCzCountOld += oitOld.menuclass.czCount;
                        }
                    }
                }
                // Set to 1 once a row has absorbed the quantity; while 0, a new row is created
                // after the loop.
                int isExists = 0;
                ///相同菜的判断
                for (int i = 0; i < gdOrder.Children.Count; i++) {
                    OrderEdit oitCur = Getorderediti(diShesControlCls, ref dnidflag, ref dpTmplist, ref dnidPricea, i);

                    if (diShesControlCls.dishesChangnameFlag == 0) {//没改名
                        // An unrenamed package dish never merges into an existing row.
                        if (diShesControlCls.dishesPackFlag == 1) {
                            continue;
                        }
                        // For meal-mark dishes when `choosedishesflag` is 1 or 2,
                        // `checkMealmarkDetail` validates the current rows; on failure its message
                        // is toasted and the whole add ends with nothing added.
                        if ((Public.choosedishesflag == 1 || Public.choosedishesflag == 2)
                            && menuc.mealmarkflag == 1 && menuc.mkGroups != null) {
                            string ttt = "";
                            if (!DishesMethodClass.checkMealmarkDetail(getGdOrderChildren(), menuc, DishesCounti, out ttt)) {
                                Toast.makeText(this.grdDishes, ttt).show();
                                return;
                            }
                        }
                        if (menuc.specialOffer == 1 && menuc.isNoWeighing == 0) {
                            // Example: limit 3, table 1, pending 1, new 2 gives 4, which is over
                            // 3, so the quantity is split.
                            double WeightCounti1 = DishesCounti + Specialoffercount + SpecialoffercountOld;
                            if (WeightCounti1 > menuc.limitnum) {
                                // With the window's `check` flag set, the whole new quantity goes
                                // at regular price. Otherwise the row keeps only the overflow (4 −
                                // 3 = 1). `specialofferAdd` adds the still-allowed part (3 − 2 =
                                // 1) as an offer line, or `limitnum` when existing counts already
                                // exceed it. Nothing is added at offer price when existing counts
                                // equal the limit.
                                if (check) {
                                    menuc.count = DishesCounti;
                                } else {
                                    menuc.count = DishesCounti = WeightCounti1 - menuc.limitnum;
                                    if (Specialoffercount + SpecialoffercountOld != menuc.limitnum) {
                                        if (Specialoffercount + SpecialoffercountOld < menuc.limitnum) {
                                            specialofferAdd(menuc, menuc.limitnum - (Specialoffercount + SpecialoffercountOld));
                                        } else {
                                            specialofferAdd(menuc, menuc.limitnum);
                                        }
                                    }
                                }
                                // The remainder becomes a regular item: offer flag and limit are
                                // cleared, and the price is the single spec's `pricea` or the spec
                                // price returned by the spec form. Clearing the flag also keeps
                                // this split from repeating on later loop passes.
                                menuc.specialOffer = 0;
                                menuc.limitnum = 0;
                                if (diShesControlCls.dishesdns.Count == 1) {
                                    menuc.price = diShesControlCls.dishesdns[0].pricea;
                                } else {
                                    menuc.price = getFormReturnsCls.raddnpricea;
                                }
                            }
                        }
                        // Merge rule: same dish number, spec, practices and toppings, and same
                        // package detail. The row's `pricea` must equal the new price. The row
                        // must have no remark and the same free flag, `byDishesId`, offer and
                        // meal-mark flags, and it must not be a weighed dish.
                        if (diShesControlCls.dishesNo == oitCur.menuclass.dishesNo
                            && oitCur.menuclass.dnId == dnidflag
                            && dishesApiClass.CheckEntity(oitCur.menuclass.orderPractices, dpTmplist)
                            && dishesApiClass.CheckEntityToppingsNew(oitCur.menuclass.toppingsList, menuc.toppingsList, true)
                            && oitCur.menuclass.packagedetailedid == menuc.packagedetailedid
                            && oitCur.menuclass.pricea == menuc.price
                            && oitCur.menuclass.remark == ""
                            && oitCur.menuclass.freeflag == menuc.freeflag
                            && oitCur.menuclass.byDishesId == menuc.byDishesId
                            && oitCur.menuclass.specialOffer == menuc.specialOffer
                            && oitCur.menuclass.mealmarkflag == menuc.mealmarkflag
                            && oitCur.menuclass.isNoWeighing == 0
                            ) {
                            // If the count box is not found, the row is still treated as matched
                            // and the dish is not added elsewhere.
                            TextBox txtbEcou = oitCur.FindName("txtbEcou") as TextBox;
                            if (txtbEcou != null) {
                                if (dishesPackcount) {
                                    // Package-count mode sets the row count to the package count
                                    // outright rather than adding to it.
                                    txtbEcou.Text = getDishesPackReturnsList.packageCount.ToString();
                                    oitCur.menuclass.count = double.Parse(txtbEcou.Text);
                                    gdOrderCount();
                                } else {
                                    // Only paid, non-gift lines are capped by the offer limit;
                                    // free or gift lines just add.
                                    if (menuc.freeflag != 1
                                        && menuc.byDishesId == 0
                                        ) {
                                        if (menuc.specialOffer == 1) {
                                            // Within the limit, the full quantity is added to the
                                            // row.
                                            if (DishesCounti + Specialoffercount + SpecialoffercountOld <= menuc.limitnum) {
                                                txtbEcou.Text = (Convert.ToDouble(txtbEcou.Text) + DishesCounti).ToString();
                                                oitCur.menuclass.count = double.Parse(txtbEcou.Text);
                                            } else {
                                                // The row is raised to the most the limit allows and
                                                // `DishesCounti` keeps the rest. Example: limit 3,
                                                // table 1, pending 1 (this row, count 1), new 2.
                                                // Allowed 1, so `DishesCounti` becomes 1 and the row
                                                // becomes 3 − 1 − (1 − 1) = 2.
                                                if (menuc.limitnum - Specialoffercount - SpecialoffercountOld > 0) {
                                                    DishesCounti -= menuc.limitnum - Specialoffercount - SpecialoffercountOld;
                                                    txtbEcou.Text = (menuc.limitnum - Specialoffercount - (SpecialoffercountOld - Convert.ToDouble(txtbEcou.Text))).ToString();
                                                    oitCur.menuclass.count = double.Parse(txtbEcou.Text);
                                                }

                                                // The rest turns into a regular-price item, and
                                                // `continue` keeps scanning for a regular row with
                                                // matching attributes. If none is found, the new-row
                                                // branch below creates one for `DishesCounti`.
                                                menuc.specialOffer = 0;
                                                menuc.limitnum = 0;
                                                if (diShesControlCls.dishesdns.Count == 1) {
                                                    menuc.price = diShesControlCls.dishesdns[0].pricea;
                                                } else {
                                                    menuc.price = getFormReturnsCls.raddnpricea;
                                                }
                                                continue;
                                            }
                                        } else {
                                            txtbEcou.Text = (Convert.ToDouble(txtbEcou.Text) + DishesCounti).ToString();
                                            oitCur.menuclass.count = double.Parse(txtbEcou.Text);
                                        }
                                    } else {
                                        txtbEcou.Text = (Convert.ToDouble(txtbEcou.Text) + DishesCounti).ToString();
                                        oitCur.menuclass.count = double.Parse(txtbEcou.Text);
                                    }
                                    gdOrderCount();
                                }
                            }
                            // Marks the match, highlights the row and remembers it for the editor
                            // popup.
                            isExists = 1;
                            CurrentLine(oitCur);
                            oitTmp = oitCur;
                            break;
                        }
                    } else {//改名
                        // A renamed dish merges only with a row of the same dish number and the
                        // same changed name and price from the rename editor. That row must have
                        // no toppings and the same remark, and it grows by the rename editor's
                        // count. `oitTmp` stays null here, so the fallback below uses `orderEdit`.
                        if (diShesControlCls.dishesNo == oitCur.menuclass.dishesNo
                            && oitCur.menuclass.changDishesName == dishesChangNameEditFromcls.DisheschangName
                            && oitCur.menuclass.price == dishesChangNameEditFromcls.DisheschangPrice
                            && dishesApiClass.CheckEntityToppingsNew(oitCur.menuclass.toppingsList, new List<Toppings>(), true)
                            && oitCur.menuclass.remark == menuc.remark
                            ) {
                            TextBox txtbEcou = oitCur.FindName("txtbEcou") as TextBox;
                            if (txtbEcou != null) {
                                txtbEcou.Text = (Convert.ToDouble(txtbEcou.Text) + dishesChangNameEditFromcls.count).ToString();
                                oitCur.menuclass.count = double.Parse(txtbEcou.Text);
                                gdOrderCount();
                            }
                            isExists = 1;
                            CurrentLine(oitCur);
                            break;
                        }
                    }
                }
                #endregion

                // No row matched, so the count for a new row is chosen before it is built.
                if (isExists == 0) {
                    if (dishesPackcount) {//更改菜品套餐数量
                        menuc.count = getDishesPackReturnsList.packageCount;
                    } else {
                        if (diShesControlCls.dishesChangnameFlag == 0) {//没改名
                            // The same offer split as above applies to a new row. Example: limit
                            // 2, nothing on table or pending, new 5. The new row gets 3 at regular
                            // price and `specialofferAdd` adds the 2 offer items.
                            if (menuc.specialOffer == 1 && menuc.isNoWeighing == 0) {
                                double WeightCounti1 = DishesCounti + Specialoffercount + SpecialoffercountOld;
                                if (WeightCounti1 - menuc.limitnum <= 0) {
                                    menuc.count = DishesCounti;
                                } else {
                                    double Specialoffercounti = WeightCounti1 - menuc.limitnum;
                                    menuc.count = Specialoffercounti;
                                    if (Specialoffercount + SpecialoffercountOld != menuc.limitnum) {
                                        if (Specialoffercount + SpecialoffercountOld < menuc.limitnum) {
                                            specialofferAdd(menuc, menuc.limitnum - (Specialoffercount + SpecialoffercountOld));
                                        } else {
                                            specialofferAdd(menuc, menuc.limitnum);
                                        }
                                    }

                                    menuc.specialOffer = 0;
                                    menuc.limitnum = 0;
                                    if (diShesControlCls.dishesdns.Count == 1) {
                                        menuc.price = diShesControlCls.dishesdns[0].pricea;
                                    } else {
                                        menuc.price = getFormReturnsCls.raddnpricea;
                                    }

                                }
                            } else {
                                // When `choosedishesflag` is 0, the quantity is taken as given.
                                // When it is 1 or 2, meal-mark dishes are validated first. Any
                                // other value leaves the count as `DishesClassToMenuClass` set it.
                                if (Public.choosedishesflag == 0) {
                                    menuc.count = DishesCounti;
                                } else if (Public.choosedishesflag == 1 || Public.choosedishesflag == 2) {
                                    if (menuc.mealmarkflag == 1 && menuc.mkGroups != null) {
                                        string ttt = "";
                                        if (!DishesMethodClass.checkMealmarkDetail(getGdOrderChildren(), menuc, DishesCounti, out ttt)) {
                                            Toast.makeText(this.grdDishes, ttt).show();
                                            return;
                                        }

                                        menuc.count = DishesCounti;
                                    } else {
                                        menuc.count = DishesCounti;
                                    }
                                }
                            }
                        } else {//改名
                            // A renamed dish takes its count from the rename editor, not from
                            // `DishesCounti`.
                            menuc.count = dishesChangNameEditFromcls.count;
                        }
                    }

                    // The lines below work on the `orderEdit` field as the row built for `menuc`.
                    LoadNoOrder(menuc);

                    // The new row gets the editor and batch remarks, the highlight, and the next
                    // free grid row.
                    DanZhengClRemark(orderEdit);
                    CurrentLine(orderEdit);
                    Grid.SetRow(orderEdit, dishesListWRow);
                    MenuClass mn = orderEdit.menuclass;
                    TextBox txtbEcou = orderEdit.FindName("txtbEcou") as TextBox;
                    // Gift lines and package rows get a read-only count box. Other rows return
                    // focus to the search box on key-down and get the keypad and commit handlers.
                    if (mn.byDishesId != 0 || mn.packageFlag == 1) {
                        txtbEcou.IsEnabled = false;
                        txtbEcou.Focusable = false;
                    } else {
                        orderEdit.TextOnKeyDown += (ss, ee) => {
                            DishesNoToSearch.Focus();
                        };
                        orderEdit.TextFocus += OrderEdit_TextFocus;
                        orderEdit.TextLostFocus += OrderEdit_TextLostFocus;
                    }
                    gdOrder.Children.Add(orderEdit);
                    #region 计算当前行，上下键判定
                    // Advances the row index so the next new row goes below this one; both
                    // branches leave it one higher.
                    if (dishesListWRow == 0) {
                        dishesListWRow = 1;
                    } else {
                        dishesListWRow++;
                    }

                    #endregion
                }
                // Runs even after a merge, which already recounted, so the totals label and
                // auxiliary screen match the final grid.
                gdOrderCount();
                gdOrderSV.ScrollToBottom();
                // Falls back to the `orderEdit` field when no `OrderEdit` row was merged,
                // including the renamed-dish merge.
                if (oitTmp == null) {
                    if (orderEdit != null) {
                        oitTmp = orderEdit;
                    }
                }

                // With the popup-count setting on and the add coming from a dish click, the row
                // editor opens on `oitTmp`. This happens for weighed dishes when the scale is
                // enabled, or for dishes that are not renamed, not price-changed, not a package
                // and have no spell food.
                if (Public.ChineseFoodPopupModifyDishesCount && isFormClickDishes == 1) {
                    if (
                        (Public.IsOpenElectronicScale && menuc.isNoWeighing == 1)
                        || (menuc.changnameFlag == 0 && menuc.changpriceflag == 0
                            && menuc.packageFlag == 0 && menuc.Spellfood == null)
                        ) {
                        CloseKeyboards();
                        RoutedEventArgs Post_button_args = new RoutedEventArgs(UIElement.MouseDownEvent, "1");
                        orderEdit_MouseDown(oitTmp, Post_button_args);
                    }
                } else {
                    // Otherwise, outside price-changing mode, weighed dishes open the editor on
                    // `orderEdit` with null args. This always happens when the scale is enabled;
                    // without the scale it happens only when `weighingdishes` is 0.
                    if (Public.PriceChangingDishes) {

                    } else {
                        if (Public.IsOpenElectronicScale && menuc.isNoWeighing == 1) {
                            CloseKeyboards();
                            orderEdit_MouseDown(orderEdit, null);
                        } else if ((!Public.IsOpenElectronicScale) && menuc.isNoWeighing == 1 && (Public.weighingdishes == 0)) {
                            CloseKeyboards();
                            orderEdit_MouseDown(orderEdit, null);
                        }
                    }

                }
            } catch (Exception ex) {
                // The log entry joins source, inner exception, message and stack trace with no
                // separators.
                WriteLog("grdOrderAdd出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// Hides the keypad, returns focus to the search box and commits the edited count through
        /// `OrderEdit_TextChanged`.
        /// </summary>
        private void OrderEdit_TextLostFocus(object sender, EventArgs e) {
            DishesNoToSearch.Focus();
            cal_tableOpr.Visibility = Visibility.Collapsed;
            OrderEdit_TextChanged(sender, e);
        }
        #region 选中文本框的份量，做法，加价 外带的数量
        /// <summary>
        /// 选中文本框的份量，做法，加价 外带的数量
        /// </summary>
        /// <param name="sender">文本框</param>
        /// <param name="e">文本返回数值</param>
        private void OrderEdit_TextFocus(object sender, EventArgs e) {
            // Only in non-full-keyboard mode is the keypad placed near the box. If the box bottom
            // plus 290 passes the work-area height, the keypad top lands 285 above the box top;
            // otherwise it lands 5 below the box bottom. Example: box Y 700, height 40, work area
            // 900: 1030 > 900, so Y becomes 375 and the margin top becomes 415.
            txt_Input = sender as TextBox;
            if (Public.isFullKeyboard == false) {
                Point p5 = new Point(0, 0);
                Point p6 = txt_Input.TranslatePoint(p5, DishesWindowShow);
                double inputHeight = txt_Input.ActualHeight;
                if ((p6.Y + inputHeight + 285 + 5) > SystemParameters.WorkArea.Height) {
                    p6.Y -= 285 + inputHeight;
                } else {
                    p6.Y += 5;
                }
                cal_tableOpr.Margin = new Thickness(20, p6.Y + inputHeight, 0, 0);
                cal_tableOpr.Visibility = Visibility.Visible;
            }
        }
        private void OrderEdit_TextChanged(object sender, EventArgs e) {
            TextBox txtb = sender as TextBox;
            // Finds the row by walking TextBox → StackPanel → Grid → OrderEdit, so it depends on
            // that exact layout inside `OrderEdit`.
            var editedRow = ((txtb.Parent as StackPanel).Parent as Grid).Parent as OrderEdit;
            MenuClass menuc1 = editedRow.menuclass;
            if (menuc1 == null) {
                return;
            }
            // Copies the row's price, name, status and remarks into the shared
            // `dishesEditorFromcls` so `orderEditRemarkMouseDown` applies them as if edited in the
            // editor.
            dishesEditorFromcls.DisheschangPrice = menuc1.price;
            dishesEditorFromcls.DisheschangName = menuc1.changDishesName;
            dishesEditorFromcls.dishesstatus = menuc1.detailStatus;
            dishesEditorFromcls.remarkTemp = menuc1.remarkTemp;
            dishesEditorFromcls.remark = menuc1.remark;
            Double count;
            // `TryParse` leaves 0 on unparsable text, and 0 is turned into 1, so an empty or
            // invalid box commits a count of 1.
            Double.TryParse(txtb.Text.Trim(), out count);
            dishesEditorFromcls.count = count == 0 ? 1 : count;
            // Toppings are passed with duplicates removed by `Distinct`.
            orderEditRemarkMouseDown(editedRow, menuc1, menuc1.orderPractices, DishesMethodClass.setToppingListTmp(menuc1.toppingsList.Distinct().ToList()));

            // Editor remark state is cleared after it has been applied so the next edit starts
            // empty.
            dishesApiClass.ClsdishesEditorremark();
            // Only lines with `byDishesId` 0 are passed to `MaiZengAddOrDeleteClass`.
            if (menuc1.byDishesId == 0) {
                MaiZengAddOrDeleteClass(menuc1);
            }
            gdOrderCount();
            DishesNoToSearch.Focus();
        }
        #endregion
        #region 附屏菜品数据更新
        /// <summary>
        /// Swaps the pending amount into the auxiliary-screen totals: the previous pending amount
        /// is subtracted and the new one added to `consume`, `totalconsume` and `ShangQianJe`.
        /// Example: `consume` 150, old pending 30, new 45 gives 165, and 45 is then stored as the
        /// old pending amount.
        /// </summary>
        private void FuPingBillDetailAdd(string lbljecou) {
            setRequestsClass.FuPinggetMenuByTableModel.FuPingDataSource = 1;
            setRequestsClass.FuPinggetMenuByTableModel.consume = setRequestsClass.FuPinggetMenuByTableModel.consume - setRequestsClass.FuPinggetMenuByTableModel.FuPingWeiXiaDanConsumeOld + Convert.ToDouble(lbljecou);
            setRequestsClass.FuPinggetMenuByTableModel.totalconsume = setRequestsClass.FuPinggetMenuByTableModel.totalconsume - setRequestsClass.FuPinggetMenuByTableModel.FuPingWeiXiaDanConsumeOld + Convert.ToDouble(lbljecou);
            setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe = setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe - setRequestsClass.FuPinggetMenuByTableModel.FuPingWeiXiaDanConsumeOld + Convert.ToDouble(lbljecou);
            setRequestsClass.FuPinggetMenuByTableModel.FuPingWeiXiaDanConsumeOld = Convert.ToDouble(lbljecou);
            // Removes the entries the helper picks by `billdetailedid`, then re-adds one entry per
            // grid row, so repeated calls rebuild the list rather than appending to it.
            setRequestsClass.FuPinggetMenuByTableModel.list.RemoveAll(o => WindowCommon.CheckEqualSignZeroStringValue(o.billdetailedid, true));
            getMenuByTableMenuListItem getMenuByTableModelAdd;
            foreach (OrderEdit oit in gdOrder.Children) {
                getMenuByTableModelAdd = new getMenuByTableMenuListItem();
                getMenuByTableModelAdd.billdetailedid = oit.menuclass.billdetailedid;
                getMenuByTableModelAdd.count = oit.menuclass.count;
                getMenuByTableModelAdd.czcount = oit.menuclass.czCount;
                getMenuByTableModelAdd.dandiscountflag = oit.menuclass.dandiscountflag;
                getMenuByTableModelAdd.detailstatus = oit.menuclass.detailStatus;
                getMenuByTableModelAdd.discount = oit.menuclass.discount;
                getMenuByTableModelAdd.dishesid = oit.menuclass.dishesId;
                // Dashes are stripped from the dish name before it is sent to the auxiliary
                // screen.
                getMenuByTableModelAdd.dishesname = oit.menuclass.dishesname.Trim().Replace("-", "");
                getMenuByTableModelAdd.dishesno = oit.menuclass.dishesNo;
                getMenuByTableModelAdd.dnid = oit.menuclass.dnId;
                getMenuByTableModelAdd.dnname = oit.menuclass.dnname;
                getMenuByTableModelAdd.freeflag = oit.menuclass.freeflag;
                getMenuByTableModelAdd.isnoweighing = oit.menuclass.isNoWeighing;
                getMenuByTableModelAdd.mnemonic = oit.menuclass.mnemonic;
                getMenuByTableModelAdd.packageflag = oit.menuclass.packageFlag;
                getMenuByTableModelAdd.packageitemid = oit.menuclass.packageitemid;
                getMenuByTableModelAdd.packagezfflag = oit.menuclass.packageZfFlag;
                getMenuByTableModelAdd.orderPractices = new List<disheprice>();
                getMenuByTableModelAdd.orderPractices = oit.menuclass.orderPractices;
                // Toppings are grouped when the id changes from the previous item, each entry
                // counting every occurrence of that id in the list. Example: A, A, B gives A×2 and
                // B×1. A non-zero `isfree` becomes 2, and any exception keeps the entries built so
                // far.
                if (oit.menuclass.toppingsList != null) {
                    getMenuByTableModelAdd.toppings = new List<Toppings>();
                    try {
                        Toppings toppingsAdd = new Toppings();
                        int id = 0;
                        foreach (Toppings ToppingsTmp in oit.menuclass.toppingsList) {
                            if (ToppingsTmp.tpid != id) {
                                toppingsAdd = new Toppings();
                                toppingsAdd.tpname = ToppingsTmp.tpname;
                                toppingsAdd.tpid = ToppingsTmp.tpid;
                                toppingsAdd.pricea = ToppingsTmp.addprice;
                                toppingsAdd.price = toppingsAdd.pricea;
                                toppingsAdd.count = oit.menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                                if (ToppingsTmp.isfree == 0) {
                                    toppingsAdd.isfree = ToppingsTmp.isfree;
                                } else {
                                    toppingsAdd.isfree = 2;
                                }
                                getMenuByTableModelAdd.toppings.Add(toppingsAdd);
                                id = ToppingsTmp.tpid;
                            }
                        }
                    } catch (Exception) { }
                } else {
                    getMenuByTableModelAdd.toppings = new List<Toppings>();
                }
                getMenuByTableModelAdd.price = oit.menuclass.price;
                getMenuByTableModelAdd.pricea = oit.menuclass.pricea;
                getMenuByTableModelAdd.rcid = oit.menuclass.rcId;
                getMenuByTableModelAdd.remark = oit.menuclass.remark;
                getMenuByTableModelAdd.rpjiajiaamount = oit.menuclass.rpjiajiaAmount;
                AuxiliaryScreenClass.FuPinggetMenuByTablesetMentListItemAdd(getMenuByTableModelAdd);
            }
            getMenuByTableModelAdd = null;
        }
        #endregion
        #region 取下单行及其规格、做法
        /// <summary>
        /// Returns row `i` (null if that child is not an `OrderEdit`) and fills the spec id, spec
        /// price and practices used for matching. With a single spec, its id is used, plus `price`
        /// for change-price or at-will dishes and `pricea` otherwise. With several specs, the spec
        /// form's choice is used. With no practices the list is empty, with one it is the dish's
        /// own list, and with more it is the chosen `DPracticeTmpList`.
        /// </summary>
        private OrderEdit Getorderediti(DishesClass diShesCtrCls, ref int dnidflag, ref List<disheprice> dpTmplist, ref double dnidPricea, int i) {
            var oitTmp = gdOrder.Children[i] as OrderEdit;
            if (diShesCtrCls.dishesdns.Count == 1) {//只有一个规格时
                dnidflag = diShesCtrCls.dishesdns[0].dnid;
                //如果菜品是改价菜或者随时打 取当前规格的price
                if (diShesCtrCls.dishesChangpriceFlag == 1 || diShesCtrCls.isatwillpack == 1) {
                    dnidPricea = diShesCtrCls.dishesdns[0].price;

                } else {
                    dnidPricea = diShesCtrCls.dishesdns[0].pricea;
                }
            } else {
                dnidflag = getFormReturnsCls.raddnTabIndex;
                dnidPricea = getFormReturnsCls.raddnpricea;
            }

            if (diShesCtrCls.dishesDps.Count == 0) {
                dpTmplist = new List<disheprice>();
                return oitTmp;
            } else if (diShesCtrCls.dishesDps.Count == 1) {
                dpTmplist = diShesCtrCls.dishesDps;
                return oitTmp;
            } else {
                dpTmplist = DPracticeTmpList;
                return oitTmp;
            }
        }
        #endregion
        #region 选择单张菜品的备注
        /// <summary>
        /// Copies the single and whole-order remarks onto the new row, using "" when empty. Package
        /// remarks are copied only when set, so an existing value is kept otherwise. The category
        /// remark applies only when the row's `fatherrcid` is in `ReportCategoryFidList`. The row
        /// then redraws its remarks.
        /// </summary>
        private void DanZhengClRemark(OrderEdit orderEdit) {
            try {
                if (!string.IsNullOrEmpty(dishesEditorFromcls.remark)) {
                    orderEdit.menuclass.remark = dishesEditorFromcls.remark;
                } else {
                    orderEdit.menuclass.remark = "";
                }
                if (!string.IsNullOrEmpty(dishesEditorFromcls.remarkTemp)) {
                    orderEdit.menuclass.remarkTemp = dishesEditorFromcls.remarkTemp;
                } else {
                    orderEdit.menuclass.remarkTemp = "";
                }
                if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZheng)) {
                    orderEdit.menuclass.remarkZheng = BatchRemarkFromcls.batchremarkZheng;
                } else {
                    orderEdit.menuclass.remarkZheng = "";
                }
                if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZhengTemp)) {
                    orderEdit.menuclass.remarkZhengTemp = BatchRemarkFromcls.batchremarkZhengTemp;
                } else {
                    orderEdit.menuclass.remarkZhengTemp = "";
                }
                if (!string.IsNullOrEmpty(BatchRemarkFromcls.TaoCanRemark)) {
                    orderEdit.menuclass.TaoCanRemark = BatchRemarkFromcls.TaoCanRemark;
                }
                if (!string.IsNullOrEmpty(BatchRemarkFromcls.TaoCanRemarkTemp)) {
                    orderEdit.menuclass.TaoCanRemarkTemp = BatchRemarkFromcls.TaoCanRemarkTemp;
                }
                for (int i = 0; i < BatchRemarkFromcls.ReportCategoryFidList.Count; i++) {
                    if (BatchRemarkFromcls.ReportCategoryFidList[i].reportcategoryfid == orderEdit.menuclass.fatherrcid) {
                        if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkCL)) {
                            orderEdit.menuclass.remarkCL = BatchRemarkFromcls.batchremarkCL;
                        } else {
                            orderEdit.menuclass.remarkCL = "";
                        }
                        if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkCLTemp)) {
                            orderEdit.menuclass.remarkCLTemp = BatchRemarkFromcls.batchremarkCLTemp;
                        } else {
                            orderEdit.menuclass.remarkCLTemp = "";
                        }
                    }
                }
                orderEdit.DanZhengClRemark(orderEdit.menuclass);
            } catch (Exception ex) {
                WriteLog("DanZhengClRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 点击加菜之后 改变当前点击颜色
        private void CurrentLine(OrderEdit orderEdit) {
            try {
                // Scans from the last row and un-highlights only the first row found in the
                // highlight colour, restoring grey text at size 16.
                for (int i = gdOrder.Children.Count - 1; i >= 0; i--) {
                    FrameworkElement Fe = gdOrder.Children[i] as OrderEdit as FrameworkElement;
                    TextBlock lblTmp = Fe.FindName("lblName") as TextBlock;
                    Label lblJgTmp = Fe.FindName("lblJg") as Label;
                    if (lblTmp.Foreground.ToString() == color0f8a72.ToString()) {
                        lblTmp.Foreground = new SolidColorBrush(color666666);
                        lblJgTmp.Foreground = new SolidColorBrush(color666666);
                        lblTmp.FontSize = 16;
                        lblJgTmp.FontSize = 16;
                        break;
                    }
                }
                // The target row is then drawn in the highlight colour at size 18.
                TextBlock lblName = orderEdit.FindName("lblName") as TextBlock;
                if (lblName != null) {
                    lblName.Foreground = new SolidColorBrush(color0f8a72);
                    lblName.FontSize = 18;
                }
                Label lblJg = orderEdit.FindName("lblJg") as Label;
                if (lblName != null) {
                    lblJg.Foreground = new SolidColorBrush(color0f8a72);
                    lblJg.FontSize = 18;
                }
            } catch (Exception ex) {
                WriteLog("CurrentLine出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 菜品数量，加价金额计算
        private void gdOrderCount() {
            try {
                // `GetgdOrderCount` is queued on the dispatcher and runs only after the current UI
                // work finishes.
                this.Dispatcher.BeginInvoke(new DelegateDishesWindowI1(GetgdOrderCount));
                int dishesCount = 0;
                double cl_jie_jiage = 0;

                // The totals are computed on `Clone` results of each row's `menuclass`, not on the
                // rows' own objects.
                List<MenuClass> getgdorderMenuList = new List<MenuClass>();
                for (int i = 0; i < gdOrder.Children.Count; i++) {
                    var oIt = gdOrder.Children[i] as OrderEdit;
                    if (oIt != null && oIt.menuclass != null) {
                        getgdorderMenuList.Add(oIt.menuclass.Clone() as MenuClass);
                    }
                }
                PublicClass.getDishesOriginalAmount(getgdorderMenuList, out dishesCount, out cl_jie_jiage);

                // The label shows count and amount with two decimals, for example "5 / 128.00".
                lblCpCou.Content = dishesCount + " / " + cl_jie_jiage.ToString("F2");
                // When the auxiliary screen is open, its data is rebuilt with the same amount
                // text.
                if (getfromWindowFlagClass.FuPingOpenFlag) {
                    FuPingBillDetailAdd(cl_jie_jiage.ToString("F2"));
                }
            } catch (Exception ex) {
                WriteLog("gdOrderCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
