/*
 * Builds the filter choices of the report window and keeps track of them, using panels of check
 * boxes and radio buttons whose labels come from data or from the str_All resource. The loader
 * methods add an All entry first. They then add one item per record from
 * BasicsStaticInformationClass or EmployeeService, wire the items to Checked and TouchDown
 * handlers (and, for practices and sales modes, to Unchecked handlers too), and finally check the
 * first child so its handler records the starting state. The check box Checked handlers keep All
 * and specific items from staying checked together, and rebuild window fields holding the selected
 * ids and a comma-terminated string of names. The Unchecked handlers rebuild the same fields from
 * the boxes that are still checked. Unchecking a box inside a Checked handler raises that box's
 * Unchecked event at once, so the order of steps inside these handlers decides which values
 * remain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.User;


namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        #region  ========报表类型

        /// <summary>
        /// 营业日报。支付类型。点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_yyrbpt_Unchecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds yyrb_ptids, yyrb_ptname and yyrb_ptnames after a payment-type box is
            // cleared. All three start empty, so nothing from an earlier selection survives the
            // rebuild.
            if (e != null)
                e.Handled = true;
            // Moves keyboard focus off the clicked box onto txt_focus.
            txt_focus.Focus();
            yyrb_ptids = new List<int>();
            yyrb_ptname = "";
            yyrb_ptnames = "";
            CheckBox dr = sender as CheckBox;
            WrapPanel txt = dr.Parent as WrapPanel;
            // Clearing the All box stops here, leaving an empty id list and empty names. The All
            // box is recognised by both its caption matching the str_All resource and its Tag
            // being the text "0".
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && dr.Tag.ToString() == "0")
                return;
            // The cast in this loop expects every child of the panel to be a CheckBox. Example:
            // with boxes tagged 3 "Cash" and 5 "Card" still checked, yyrb_ptids becomes [3, 5] and
            // both name strings become "Cash,Card,", each name followed by a comma.
            foreach (CheckBox chb in txt.Children)
            {
                if (chb.IsChecked.Value)
                {
                    // Tag must hold text that int.Parse accepts; otherwise the FormatException
                    // leaves this handler.
                    int id = int.Parse(chb.Tag.ToString());
                    yyrb_ptids.Add(id);
                    yyrb_ptname += chb.Content.ToString() + ",";
                    yyrb_ptnames += chb.Content.ToString() + ",";
                }
            }
        }

        /// <summary>
        /// 菜品销售统计。班次 取消 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxspt_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same rebuild as the payment-type Unchecked handler, applied to the shift panel.
            // cpxs_shifts and cpxs_ptnames start empty and are refilled from the boxes still
            // checked, and clearing the All box returns early with both left empty.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            cpxs_ptnames = "";
            cpxs_shifts = new List<int>();
            CheckBox dr = sender as CheckBox;
            WrapPanel txt = dr.Parent as WrapPanel;
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && dr.Tag.ToString() == "0")
                return;
            foreach (CheckBox chb in txt.Children)
            {
                if (chb.IsChecked.Value)
                {
                    int id = int.Parse(chb.Tag.ToString());
                    cpxs_shifts.Add(id);
                    cpxs_ptnames += chb.Content.ToString() + ",";
                }
            }
        }

        /// <summary>
        /// 营业日报。折扣类型 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_yyrbct_Checked(object sender, RoutedEventArgs e)
        {
            // Checking All clears every other box in the panel and records the All label with an
            // empty yyrbct_stid. Checking a specific discount type unchecks All and gathers the
            // ids and comma-terminated names of the checked specific boxes.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            yyrb_ctnames = "";
            yyrbct_stid = new List<int>();
            CheckBox dr = sender as CheckBox;
            // Sets the sender checked explicitly, so the handler gives the same result when it is
            // called for a box whose state has not changed yet.
            dr.IsChecked = true;
            // All is picked out here by caption alone, while the Unchecked handlers also require
            // Tag "0".
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                            box.IsChecked = false;
                    }
                }
                // An empty yyrbct_stid together with the str_All label is how the All choice is
                // recorded for discount types.
                yyrbct_stid = new List<int>();
                yyrb_ctnames = Application.Current.TryFindResource("str_All").ToString();
                return;
            }
            foreach (var chb in (dr.Parent as WrapPanel).Children)
            {
                if (chb is CheckBox)
                {
                    CheckBox box = chb as CheckBox;
                    if (box.IsChecked.Value)
                    {
                        // A checked All box found while a specific type is being chosen is
                        // unchecked instead of counted, so All and specific types do not stay
                        // checked together.
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            int id = int.Parse(box.Tag.ToString());
                            yyrbct_stid.Add(id);
                            yyrb_ctnames += box.Content.ToString() + ",";
                        }
                        else
                            box.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 菜品销售统计。折扣类型 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxsct_Checked(object sender, RoutedEventArgs e)
        {
            // Follows the discount-type pattern for the dish-sales discount panel, with two
            // additions. It first empties cpxs_shifts, dropping shift ids gathered earlier. While
            // rb_Wj is checked, it refuses the choice by unchecking the sender and returning.
            if (e != null)
                e.Handled = true;
            // This runs before the rb_Wj test, so cpxs_shifts is emptied even when the check is
            // refused.
            cpxs_shifts = new List<int>();
            txt_focus.Focus();
            if (rb_Wj.IsChecked.Value == true)
            {
                (sender as CheckBox).IsChecked = false;
                if (e != null)
                    e.Handled = true;
                return;
            }
            // Reached only when rb_Wj is unchecked; from here the handler works like
            // cb_yyrbct_Checked, but on cpxsct_stid and cpxs_ctnames.
            cpxs_ctnames = "";
            cpxsct_stid = new List<int>();
            CheckBox dr = sender as CheckBox;
            dr.IsChecked = true;
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                            box.IsChecked = false;
                    }
                }
                // For All, cpxs_ctnames takes the str_All text and cpxsct_stid stays empty.
                cpxs_ctnames = Application.Current.TryFindResource("str_All").ToString();
                cpxsct_stid = new List<int>();
                return;
            }
            foreach (var chb in (dr.Parent as WrapPanel).Children)
            {
                if (chb is CheckBox)
                {
                    CheckBox box = chb as CheckBox;
                    if (box.IsChecked.Value)
                    {
                        // All found checked during a specific choice is unchecked rather than
                        // parsed, so its Tag is never added as an id.
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            int id = int.Parse(box.Tag.ToString());
                            cpxsct_stid.Add(id);
                            cpxs_ctnames += box.Content.ToString() + ",";
                        }
                        else
                            box.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 菜品销售统计。班次选择2点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxspt_Checked(object sender, RoutedEventArgs e)
        {
            // Shift counterpart of cb_cpxsct_Checked. Each of the two handlers empties the other's
            // id list, so right after either one runs, at most one of cpxs_shifts and cpxsct_stid
            // holds ids.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            cpxsct_stid = new List<int>();//折扣类型集合
            // A refused choice still leaves cpxsct_stid emptied by the line above.
            if (rb_Wj.IsChecked.Value == true)
            {
                (sender as CheckBox).IsChecked = false;
                e.Handled = true;
                return;
            }
            cpxs_ptnames = "";
            cpxs_shifts = new List<int>();//班次类型集合
            CheckBox dr = sender as CheckBox;
            dr.IsChecked = true;
            // As in the discount handler, choosing All unchecks the specific shift boxes and
            // records the str_All label with an empty cpxs_shifts.
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                            box.IsChecked = false;
                    }
                }
                cpxs_ptnames = Application.Current.TryFindResource("str_All").ToString();
                cpxs_shifts = new List<int>();
                return;
            }
            // Example: with shift boxes tagged 1 "Lunch" and 2 "Dinner" checked, cpxs_shifts
            // becomes [1, 2] and cpxs_ptnames becomes "Lunch,Dinner,".
            foreach (var chb in (dr.Parent as WrapPanel).Children)
            {
                if (chb is CheckBox)
                {
                    CheckBox box = chb as CheckBox;
                    if (box.IsChecked.Value)
                    {
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            int id = int.Parse(box.Tag.ToString());
                            cpxs_shifts.Add(id);
                            cpxs_ptnames += box.Content.ToString() + ",";
                        }
                        else
                            box.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 营业日报。支付类型.点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_yyrbpt_Checked(object sender, RoutedEventArgs e)
        {
            // Payment-type Checked handler. It fills yyrb_ptids and builds two name strings,
            // yyrb_ptname and yyrb_ptnames, in the same way.
            if (e != null)
                e.Handled = true;

            txt_focus.Focus();
            yyrb_ptids = new List<int>();
            yyrb_ptname = "";
            yyrb_ptnames = "";
            CheckBox dr = sender as CheckBox;
            dr.IsChecked = true;
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                            box.IsChecked = false;
                    }
                }
                // In the All case yyrb_ptids stays empty and yyrb_ptnames is set to the str_All
                // text. yyrb_ptname has the All caption appended rather than assigned, so it ends
                // with that caption after whatever it held when the loop finished.
                yyrb_ptids = new List<int>();
                yyrb_ptname += dr.Content.ToString();
                yyrb_ptnames = Application.Current.TryFindResource("str_All").ToString();
                return;
            }
            // For a specific type, each checked non-All box adds its id once and its caption plus
            // a comma to both strings, in panel order.
            foreach (var chb in (dr.Parent as WrapPanel).Children)
            {
                if (chb is CheckBox)
                {
                    CheckBox box = chb as CheckBox;
                    if (box.IsChecked.Value)
                    {
                        if (box.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            int id = int.Parse(box.Tag.ToString());
                            yyrb_ptids.Add(id);
                            yyrb_ptname += box.Content.ToString() + ",";
                            yyrb_ptnames += box.Content.ToString() + ",";
                        }
                        else
                            box.IsChecked = false;
                    }
                }
            }
        }

        #endregion
        #region ========报表类型 菜品销售统计

        /// <summary>
        /// 加载做法
        /// </summary>
        private void LoadPractice()
        {
            // Fills wp_Practice with an All box tagged "0", followed by one box per practice
            // tagged with its practiceid, each wired to the practice Checked, Unchecked and
            // TouchDown handlers. The empty catch swallows any exception, leaving whatever boxes
            // were added up to that point.
            try
            {
                // The All box is added first. cb_cpxsPractice_Checked relies on this: when the box
                // is unchecked there, its Unchecked event resets the id list before any specific
                // ids are gathered.
                CheckBox cb_1 = new CheckBox();
                cb_1.Tag = "0";
                cb_1.Style = (Style)FindResource("cb_styleReport");
                cb_1.Content = Application.Current.TryFindResource("str_All").ToString();
                cb_1.Checked += new RoutedEventHandler(cb_cpxsPractice_Checked);
                cb_1.Unchecked += new RoutedEventHandler(cb_cpxsPractice_Unchecked);
                cb_1.TouchDown += new EventHandler<TouchEventArgs>(cb_cpxsPractice_TouchDown);
                wp_Practice.Children.Add(cb_1);
                List<DishPractice> listPractice = BasicsStaticInformationClass.GetPracticeForPosReport();
                // A null or empty practice list leaves only the All box in the panel.
                if (listPractice != null && listPractice.Count > 0)
                {
                    for (int i = 0; i < listPractice.Count; i++)
                    {
                        CheckBox cb = new CheckBox();
                        cb.Content = listPractice[i].practicename;
                        cb.Tag = listPractice[i].practiceid;
                        cb.Style = (Style)FindResource("cb_styleReport");
                        cb.Checked += new RoutedEventHandler(cb_cpxsPractice_Checked);
                        cb.Unchecked += new RoutedEventHandler(cb_cpxsPractice_Unchecked);
                        cb.TouchDown += new EventHandler<TouchEventArgs>(cb_cpxsPractice_TouchDown);
                        wp_Practice.Children.Add(cb);
                    }
                }
                // Checking the first child (All) raises cb_cpxsPractice_Checked, which puts
                // cpxs_practiceid, cpxs_practicenames and their Temp copies into the All state.
                if (wp_Practice.Children.Count > 0)
                    (wp_Practice.Children[0] as CheckBox).IsChecked = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// CheckBox触屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void cb_cpxsPractice_TouchDown(object sender, TouchEventArgs e)
        {
            // Toggles the box by hand and calls the matching handler. Marking the touch handled
            // keeps WPF from promoting it to a mouse click that would toggle the box a second
            // time.
            if (e != null)
                e.Handled = true;
            try
            {
                CheckBox dr = sender as CheckBox;
                if (dr != null)
                {
                    if (dr.IsChecked.Value == true)
                    {
                        // Setting IsChecked already raises the wired Unchecked or Checked event,
                        // so the handler runs twice. Both runs rebuild from the panel's current
                        // state and end with the same values.
                        dr.IsChecked = false;
                        cb_cpxsPractice_Unchecked(dr, e);
                    }
                    else
                    {
                        dr.IsChecked = true;
                        cb_cpxsPractice_Checked(dr, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 菜品做法。做法制法 选择点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxsPractice_Checked(object sender, RoutedEventArgs e)
        {
            // Practice Checked handler. It identifies All by its Tag converting to 0, so a
            // practice whose id is 0 would behave as the All box.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            cpxs_practicenames = "";
            cpxs_practiceid = new List<int>();//做法id集合
            CheckBox dr = sender as CheckBox;
            dr.IsChecked = true;
            // Convert.ToInt32 accepts both the string "0" on the All box and the practiceid values
            // on the other boxes.
            if (System.Convert.ToInt32(dr.Tag) == 0)
            {
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (System.Convert.ToInt32(box.Tag) != 0)
                            box.IsChecked = false;
                    }
                }
                // These are written again after the loop. Unchecking each specific box raises
                // cb_cpxsPractice_Unchecked, and with All now checked that handler refills the
                // fields with id 0 and the All caption plus a comma. These two lines overwrite
                // that result.
                cpxs_practiceid = new List<int>();
                cpxs_practicenames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                // Example: All is checked and the box tagged 7 is checked. The loop meets All
                // first and unchecks it, and its Unchecked event replaces cpxs_practiceid with a
                // new empty list and empties the names. The loop then adds 7 to the new list,
                // giving [7] and "Name,".
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (box.IsChecked.Value)
                        {
                            if (System.Convert.ToInt32(box.Tag) != 0)
                            {
                                int id = int.Parse(box.Tag.ToString());
                                cpxs_practiceid.Add(id);
                                cpxs_practicenames += box.Content.ToString() + ",";
                            }
                            else
                                box.IsChecked = false;
                        }
                    }
                }
            }

            // The Temp fields receive the result. The id list is shared by reference, which stays
            // valid because every handler replaces cpxs_practiceid with a new list instead of
            // clearing the old one.
            practiceidTemp = cpxs_practiceid;
            practicenamesTemp = cpxs_practicenames;
        }

        /// <summary>
        /// 菜品做法。做法制法 取消 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxsPractice_Unchecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the practice selection from the boxes still checked. Clearing the All box
            // returns early with empty values and skips updating the Temp fields, which keep their
            // previous contents.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            cpxs_practicenames = "";
            cpxs_practiceid = new List<int>();
            CheckBox dr = sender as CheckBox;
            WrapPanel txt = dr.Parent as WrapPanel;
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && dr.Tag.ToString() == "0")
                return;
            // The cast expects every child of wp_Practice to be a CheckBox; the tag of each
            // checked box is parsed with int.Parse.
            foreach (CheckBox chb in txt.Children)
            {
                if (chb.IsChecked.Value)
                {
                    int id = int.Parse(chb.Tag.ToString());
                    cpxs_practiceid.Add(id);
                    cpxs_practicenames += chb.Content.ToString() + ",";
                }
            }
            practiceidTemp = cpxs_practiceid;
            practicenamesTemp = cpxs_practicenames;
        }

        #endregion
        #region 菜品销售统计 选择条件 加载销售方式

        /// <summary>
        /// 菜品销售统计。 销售方式 加载
        /// </summary>
        private void LoadShopShow()
        {
            // Builds two panels from one shop-show list. The boxes in wp_ShopShow drive the
            // cpxs_shopshow handlers. The boxes in cpsdxs_ShopShow wire only Checked and
            // TouchDown, both to cpsdxs_cpxsShopShow_Checked. Each panel starts with its own All
            // box tagged "0".
            CheckBox cb_1 = new CheckBox();
            cb_1.Tag = "0";
            cb_1.Style = (Style)FindResource("cb_styleReport");
            cb_1.Content = Application.Current.TryFindResource("str_All").ToString();
            cb_1.Checked += new RoutedEventHandler(cb_cpxsShopShow_Checked);
            cb_1.Unchecked += new RoutedEventHandler(cb_cpxsShopShow_Unchecked);
            cb_1.TouchDown += new EventHandler<TouchEventArgs>(Cb_shopShow_TouchDown);
            wp_ShopShow.Children.Add(cb_1);

            cb_1 = new CheckBox();
            cb_1.Tag = "0";
            cb_1.Style = (Style)FindResource("cb_styleReport");
            cb_1.Content = Application.Current.TryFindResource("str_All").ToString();
            cb_1.Checked += new RoutedEventHandler(cpsdxs_cpxsShopShow_Checked);
            // cpsdxs_cpxsShopShow_Checked takes RoutedEventArgs. Delegate contravariance lets it
            // serve as the TouchDown handler, because TouchEventArgs derives from RoutedEventArgs.
            cb_1.TouchDown += new EventHandler<TouchEventArgs>(cpsdxs_cpxsShopShow_Checked);
            cpsdxs_ShopShow.Children.Add(cb_1);

            // No try/catch surrounds this code. A null list throws at Count, and a missing style
            // throws from FindResource; both exceptions reach the caller.
            List<StoreDisplayClass> listShopShow = BasicsStaticInformationClass.GetShopShowForPosReport();
            if (listShopShow.Count > 0)
            {
                for (int i = 0; i < listShopShow.Count; i++)
                {
                    CheckBox cb = new CheckBox();
                    cb.Content = listShopShow[i].storecategoryname;
                    cb.Tag = listShopShow[i].id;
                    cb.Style = (Style)FindResource("cb_styleReport");
                    cb.Checked += new RoutedEventHandler(cb_cpxsShopShow_Checked);
                    cb.Unchecked += new RoutedEventHandler(cb_cpxsShopShow_Unchecked);
                    cb.TouchDown += new EventHandler<TouchEventArgs>(Cb_shopShow_TouchDown);
                    wp_ShopShow.Children.Add(cb);

                     // A second, separate box is created for each entry because a WPF element can
                     // belong to only one parent panel.
                     cb = new CheckBox();
                    cb.Content = listShopShow[i].storecategoryname;
                    cb.Tag = listShopShow[i].id;
                    cb.Style = (Style)FindResource("cb_styleReport");
                    cb.Checked += new RoutedEventHandler(cpsdxs_cpxsShopShow_Checked);
                    cb.TouchDown += new EventHandler<TouchEventArgs>(cpsdxs_cpxsShopShow_Checked);
                    cpsdxs_ShopShow.Children.Add(cb);
                }
            }

            // Checking each panel's first child (All) raises its Checked handler, which records
            // the starting All selection.
            if (wp_ShopShow.Children.Count > 0)
                (wp_ShopShow.Children[0] as CheckBox).IsChecked = true;
            if (cpsdxs_ShopShow.Children.Count > 0)
                (cpsdxs_ShopShow.Children[0] as CheckBox).IsChecked = true;
        }

        /// <summary>
        /// CheckBox触屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_shopShow_TouchDown(object sender, TouchEventArgs e)
        {
            // Same manual toggle as the practice TouchDown handler, routed to the sales-mode
            // handlers. Handling the touch keeps it from also acting as a click.
            if (e != null)
                e.Handled = true;
            try
            {
                CheckBox dr = sender as CheckBox;
                if (dr != null)
                {
                    if (dr.IsChecked.Value == true)
                    {
                        dr.IsChecked = false;
                        cb_cpxsShopShow_Unchecked(dr, e);
                    }
                    else
                    {
                        dr.IsChecked = true;
                        cb_cpxsShopShow_Checked(dr, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 菜品销售统计。销售类型 选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxsShopShow_Checked(object sender, RoutedEventArgs e)
        {
            // Sales-mode Checked handler, built like the practice handler but with no Temp copies.
            // The tag decides the case: 0 selects All, and any other value selects that single
            // sales mode.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            cpxs_shopshownames = "";
            cpxs_shopshowid = new List<int>();
            CheckBox dr = sender as CheckBox;
            dr.IsChecked = true;
            if (System.Convert.ToInt32(dr.Tag) == 0)
            {
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (System.Convert.ToInt32(box.Tag) != 0)
                            box.IsChecked = false;
                    }
                }
                // Written again after the loop because unchecking the other boxes raises
                // cb_cpxsShopShow_Unchecked. While All is checked, that handler refills these
                // fields with id 0 and the All caption.
                cpxs_shopshowid = new List<int>();
                cpxs_shopshownames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                // All is the first child, so its Unchecked event empties the fields before any
                // specific ids are collected.
                foreach (var chb in (dr.Parent as WrapPanel).Children)
                {
                    if (chb is CheckBox)
                    {
                        CheckBox box = chb as CheckBox;
                        if (box.IsChecked.Value)
                        {
                            if (System.Convert.ToInt32(box.Tag) != 0)
                            {
                                int id = int.Parse(box.Tag.ToString());
                                cpxs_shopshowid.Add(id);
                                cpxs_shopshownames += box.Content.ToString() + ",";
                            }
                            else
                                box.IsChecked = false;
                        }
                    }
                }
            }
        }
        

        /// <summary>
        /// 菜品销售统计。销售类型 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_cpxsShopShow_Unchecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the sales-mode ids and names from the boxes still checked. Clearing the All
            // box returns early with both left empty.
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            cpxs_shopshownames = "";
            cpxs_shopshowid = new List<int>();
            CheckBox dr = sender as CheckBox;
            WrapPanel txt = dr.Parent as WrapPanel;
            if (dr.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && dr.Tag.ToString() == "0")
                return;
            foreach (CheckBox chb in txt.Children)
            {
                if (chb.IsChecked.Value)
                {
                    int id = int.Parse(chb.Tag.ToString());
                    cpxs_shopshowid.Add(id);
                    cpxs_shopshownames += chb.Content.ToString() + ",";
                }
            }
        }
        #endregion

        #region  单个服务员日报 服务员 选择

        /// <summary>
        /// 加载服务员
        /// </summary>
        private void GetEp()
        {
            // Asks EmployeeService for the user list and fills the staff panels only when a
            // response arrives with code "0". Any other result leaves the panels empty.
            EmployeeService svc = new EmployeeService();
            ApiModel<employees> SM = svc.GetUserlist(new getUserListRequestsClass() { type = 0, deleteFlag = 1 }, true);
            if (SM != null && SM.code == "0")
            {
                LoadEp(SM.list);
            }
        }

        /// <summary>
        /// 加载 服务员
        /// </summary>
        /// <param name="staff"></param>
        private void LoadEp(List<employees> staff)
        {
            // The All pseudo-employee has an empty epno. It is kept in field em and inserted at
            // index 0 of the caller's list, which this method modifies.
            em = new employees
            {
                epno = "",
                epname = Application.Current.TryFindResource("str_All").ToString()
            };
            staff.Insert(0, em);
            if (staff.Count() > 0)
            {
                // For each employee four radio buttons are made, one per panel. Radio buttons that
                // share a parent panel form one group, so each panel allows a single choice. The
                // wp_tctjep and wp_zctjep buttons carry the whole employees object because their
                // handlers choose between epno and omp_id. The other two panels carry only epno.
                foreach (var em in staff)
                {
                    RadioButton rb_min = new RadioButton();
                    RadioButton rb_max = new RadioButton();
                    RadioButton rb_min1 = new RadioButton();
                    RadioButton rb_max1 = new RadioButton();
                    rb_min.Content = em.epname;
                    rb_max.Content = em.epname;
                    rb_min1.Content = em.epname;
                    rb_max1.Content = em.epname;
                    rb_min.Tag = em;
                    rb_max.Tag = em;
                    rb_min1.Tag = em.epno;
                    rb_max1.Tag = em.epno;
                    rb_min.Checked += new RoutedEventHandler(rb_tcmxep_Checked);
                    rb_min.TouchDown += new EventHandler<TouchEventArgs>(rb_tcmxep_Checked);
                    rb_max.Checked += new RoutedEventHandler(rb_zcmxep_Checked);
                    rb_max.TouchDown += new EventHandler<TouchEventArgs>(rb_zcmxep_Checked);
                    rb_min1.Checked += new RoutedEventHandler(rb_hyczep_Checked);
                    rb_min1.TouchDown += new EventHandler<TouchEventArgs>(rb_hyczep_Checked);
                    rb_max1.Checked += new RoutedEventHandler(rb_djbgep_Checked);
                    rb_max1.TouchDown += new EventHandler<TouchEventArgs>(rb_djbgep_Checked);
                    rb_min.Style = (Style)FindResource("rb_styleReport");
                    rb_max.Style = (Style)FindResource("rb_styleReport");
                    rb_min1.Style = (Style)FindResource("rb_styleReport");
                    rb_max1.Style = (Style)FindResource("rb_styleReport");
                    wp_tctjep.Children.Add(rb_min);
                    wp_zctjep.Children.Add(rb_max);
                    wp_hyczczy.Children.Add(rb_min1);
                    wp_djbgczy.Children.Add(rb_max1);
                }
                // Checking each panel's first child selects All and runs that panel's handler,
                // which sets an empty number and the All label.
                if (wp_tctjep.Children.Count > 0)
                    (wp_tctjep.Children[0] as RadioButton).IsChecked = true;
                if (wp_zctjep.Children.Count > 0)
                    (wp_zctjep.Children[0] as RadioButton).IsChecked = true;
                if (wp_hyczczy.Children.Count > 0)
                    (wp_hyczczy.Children[0] as RadioButton).IsChecked = true;
                if (wp_djbgczy.Children.Count > 0)
                    (wp_djbgczy.Children[0] as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// 转出明细 服务员选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_zcmxep_Checked(object sender, RoutedEventArgs e)
        {
            // Transfer-out detail waiter choice. All, detected by caption, stores an empty
            // zcmx_epnos. For a named waiter, the number stored is omp_id while rb_historyZcmx is
            // checked and epno otherwise.
            if (e != null)
                e.Handled = true;
            RadioButton rb = sender as RadioButton;
            // Set explicitly because the TouchDown path calls this handler without the button
            // having been checked.
            rb.IsChecked = true;
            // A staff member whose name equals the str_All text would be treated as All, since
            // only the caption is compared.
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                if (rb_historyZcmx.IsChecked.Value)
                {
                    // rb_historyZcmx is read only at the moment of selection. Changing it later
                    // does not update zcmx_epnos until a waiter is chosen again.
                    zcmx_epnos = (rb.Tag as employees).omp_id;
                }
                else
                {
                    zcmx_epnos = (rb.Tag as employees).epno;
                }
                zcmx_epnames = rb.Content.ToString();
            }
            else
            {
                zcmx_epnos = "";
                zcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
            }
        }

        /// <summary>
        /// 堂餐明细 服务员选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_tcmxep_Checked(object sender, RoutedEventArgs e)
        {
            // Dine-in detail waiter choice. It works like the transfer-out handler but reads
            // rb_historyTcmx and writes tcmx_epnos and tcmx_epnames.
            if (e != null)
                e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                if (rb_historyTcmx.IsChecked.Value)
                {
                    tcmx_epnos = (rb.Tag as employees).omp_id; 
                    tcmx_epnames = rb.Content.ToString();
                }
                else
                {
                    tcmx_epnos = (rb.Tag as employees).epno;
                    tcmx_epnames = rb.Content.ToString();
                }
            }
            else
            {
                tcmx_epnos = "";
                tcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
            }
        }

        /// <summary>
        /// 会员储值交易报表 服务员选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_hyczep_Checked(object sender, RoutedEventArgs e)
        {
            // Member stored-value waiter choice. Tag already holds the epno string, so it is used
            // directly, and All stores an empty number.
            if (e != null)
                e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                hycz_epnos = rb.Tag.ToString();
                hycz_epnames = rb.Content.ToString();
            }
            else
            {
                hycz_epnos = "";
                hycz_epnames = Application.Current.TryFindResource("str_All").ToString();
            }
        }

        /// <summary>
        /// 单个服务员日报 服务员选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_djbgep_Checked(object sender, RoutedEventArgs e)
        {
            // Single-waiter daily report choice. Like the stored-value handler, it copies epno
            // from Tag, or stores an empty number for All.
            if (e != null)
                e.Handled = true;
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                djbg_epnos = rb.Tag.ToString();
                djbg_epnames = rb.Content.ToString();
            }
            else
            {
                djbg_epnos = "";
                djbg_epnames = Application.Current.TryFindResource("str_All").ToString();
            }
        }

        #endregion
        #region  ========赠菜明细

        /// <summary>
        /// 加载赠送原因
        /// </summary>
        private void LoadGiveRemark()
        {
            // Builds listZCLY from three parts: an All entry kept in field d, then
            // GiveRemarkList(true), then MaiZengGiveRemarkList. It then adds one radio button per
            // entry to wp_zcreason, in that order.
            listZCLY = new List<dictionary>();
            d = new dictionary
            {
                dnname = Application.Current.TryFindResource("str_All").ToString()
            };
            listZCLY.Insert(0, d);
            // GiveRemarkList(true) is called again for the Count on every step and for each
            // element, so the loop expects repeated calls to return the same list.
            for (int i = 0; i < BasicsStaticInformationClass.GiveRemarkList(true).Count; i++)
            {
                listZCLY.Add(BasicsStaticInformationClass.GiveRemarkList(true)[i]);
            }
            for (int i = 0; i < BasicsStaticInformationClass.MaiZengGiveRemarkList.Count; i++)
            {
                listZCLY.Add(BasicsStaticInformationClass.MaiZengGiveRemarkList[i]);
            }
            for (int i = 0; i < listZCLY.Count; i++)
            {
                RadioButton rb = new RadioButton();
                rb.Content = listZCLY[i].dnname;
                // Tag holds the reason name rather than an id. For the All entry, that name is the
                // str_All text.
                rb.Tag = listZCLY[i].dnname;
                rb.Style = (Style)FindResource("rb_styleReport");
                rb.Checked += new RoutedEventHandler(rb_giveremark_Checked);
                rb.TouchDown += new EventHandler<TouchEventArgs>(rb_giveremark_Checked);
                wp_zcreason.Children.Add(rb);
            }
            // Checking the first button selects All and raises rb_giveremark_Checked for the
            // initial state.
            if (wp_zcreason.Children.Count > 0)
                (wp_zcreason.Children[0] as RadioButton).IsChecked = true;
        }

        #endregion
    }
}
