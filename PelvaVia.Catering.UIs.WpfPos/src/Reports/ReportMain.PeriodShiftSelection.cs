/*
 * Builds and tracks the report filter selections on the report window: wrap panels of "All" plus
 * item check boxes for practices and store categories, and radio-button panels for employees and
 * give-away reasons, each with the first entry ticked by default. Each check-box Checked or
 * Unchecked handler rebuilds a matching pair of form fields, a list of the ticked boxes' integer
 * Tags and a comma-terminated string of their captions, from scratch on every call. An empty id
 * list together with the localized "All" text means no restriction. Touch handlers toggle the box
 * themselves and then call the same handlers directly. Unticking sibling boxes inside a handler
 * can raise their own handlers, which rewrite those same fields, so where each handler writes its
 * fields matters.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class ReportMain : Window
    {
        #region 默认加载条件

        /// <summary>
        /// Rebuilds yyrb_ptids, yyrb_ptname and yyrb_ptnames from whatever boxes in the sender's
        /// panel are still ticked once the sender has been unticked. Example: with boxes A (Tag 3)
        /// and B (Tag 5) ticked, unticking A leaves ids [5] and both names "B,".
        /// </summary>
        private void cb_yyrbpt_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            yyrb_ptids = new List<int>();
            yyrb_ptname = "";
            yyrb_ptnames = "";
            CheckBox cb = sender as CheckBox;
            WrapPanel wb = (cb.Parent as WrapPanel);
            // Unticking the "All" box, recognised by its localized caption and a Tag of "0",
            // leaves the fields cleared, with an empty list and empty names rather than the "All"
            // text that the Checked handler writes.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            // Every child is cast to CheckBox and its Tag parsed with int.Parse, so the panel is
            // expected to hold only check boxes with numeric Tags.
            foreach (var item in wb.Children)
            {
                CheckBox cb1 = item as CheckBox;
                if (cb1.IsChecked.Value)
                {
                    int id = int.Parse(cb1.Tag.ToString());
                    yyrb_ptids.Add(id);
                    yyrb_ptname += cb1.Content.ToString() + ",";
                    yyrb_ptnames += cb1.Content.ToString() + ",";
                }
            }
        }

        /// <summary>
        /// Same rebuild as cb_yyrbpt_Unchecked, but into cpxs_shifts and cpxs_ptnames; it does not
        /// touch cpxsct_stid.
        /// </summary>
        private void cb_cpxspt_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            cpxs_ptnames = "";
            cpxs_shifts = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wb = (cb.Parent as WrapPanel);
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            foreach (var item in wb.Children)
            {
                CheckBox cb1 = item as CheckBox;
                if (cb1.IsChecked.Value)
                {
                    int id = int.Parse(cb1.Tag.ToString());
                    cpxs_shifts.Add(id);
                    cpxs_ptnames += cb1.Content.ToString() + ",";
                }
            }
        }

        /// <summary>
        /// Keeps "All" and specific items mutually exclusive within the sender's panel and rebuilds
        /// yyrbct_stid and yyrb_ctnames to match.
        /// </summary>
        private void cb_yyrbct_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            yyrb_ctnames = "";
            yyrbct_stid = new List<int>();
            CheckBox cb = sender as CheckBox;
            // The box is ticked again explicitly so the handler behaves the same when it is called
            // directly rather than raised by the box itself.
            cb.IsChecked = true;
            // "All" is recognised here by its caption alone, which is looked up from the
            // application resources on every comparison.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbInfo.IsChecked = false;
                        }
                    }
                }
                // The fields are reset after the loop because unticking the siblings may raise
                // their Unchecked handlers, which write to these same fields; writing last leaves
                // an empty id list and the "All" caption as the result.
                yyrbct_stid = new List<int>();
                yyrb_ctnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                // Picking a specific item unticks "All" and gathers every ticked item. Example: A
                // (Tag 3) already ticked and B (Tag 5) now ticked gives ids [3, 5] and names
                // "A,B,", keeping the trailing comma.
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.IsChecked.Value)
                        {
                            if (cbInfo.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbInfo.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(cbInfo.Tag.ToString());
                                yyrbct_stid.Add(id);
                                yyrb_ctnames += cbInfo.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same selection logic as cb_yyrbct_Checked, writing cpxsct_stid and cpxs_ctnames, with an
        /// extra guard tied to rb_Wj.
        /// </summary>
        private void cb_cpxsct_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Clearing cpxs_shifts first makes choosing here discard the id list that
            // cb_cpxspt_Checked builds, so only one of the two id lists stays filled; the name
            // strings are not cleared across.
            cpxs_shifts = new List<int>();
            txt_focus.Focus();
            // While rb_Wj is checked no selection is accepted: the sender is unticked again and
            // the fields keep their earlier values, apart from cpxs_shifts, which was already
            // cleared above.
            if (rb_Wj.IsChecked.Value)
            {
                ((CheckBox)(sender)).IsChecked = false;
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }
            cpxs_ctnames = "";
            cpxsct_stid = new List<int>();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbInfo.IsChecked = false;
                        }
                    }
                }
                cpxs_ctnames = Application.Current.TryFindResource("str_All").ToString();
                cpxsct_stid = new List<int>();
            }
            else
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.IsChecked.Value)
                        {
                            if (cbInfo.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbInfo.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(cbInfo.Tag.ToString());
                                cpxsct_stid.Add(id);
                                cpxs_ctnames += cbInfo.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of cb_cpxsct_Checked for the cpxs_shifts / cpxs_ptnames pair, including the rb_Wj
        /// guard.
        /// </summary>
        private void cb_cpxspt_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            // This clears the other panel's list, cpxsct_stid, before the guard, so even a refused
            // selection empties it.
            cpxsct_stid = new List<int>();
            if (rb_Wj.IsChecked.Value)
            {
                ((CheckBox)(sender)).IsChecked = false;
                e.Handled = true;
                return;
            }
            cpxs_ptnames = "";
            cpxs_shifts = new List<int>();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbInfo.IsChecked = false;
                        }
                    }
                }
                cpxs_ptnames = Application.Current.TryFindResource("str_All").ToString();
                cpxs_shifts = new List<int>();
            }
            else
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.IsChecked.Value)
                        {
                            if (cbInfo.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbInfo.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(cbInfo.Tag.ToString());
                                cpxs_shifts.Add(id);
                                cpxs_ptnames += cbInfo.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same selection logic as cb_yyrbct_Checked, filling yyrb_ptids and writing the ticked
        /// captions into both yyrb_ptname and yyrb_ptnames.
        /// </summary>
        private void cb_yyrbpt_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            yyrb_ptids = new List<int>();
            yyrb_ptname = "";
            yyrb_ptnames = "";
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbInfo.IsChecked = false;
                        }
                    }
                }
                yyrb_ptids = new List<int>();
                // Both name fields are written after the loop, so yyrb_ptname holds just the
                // "All" text.
                yyrb_ptname = cb.Content.ToString();
                yyrb_ptnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                // Both name strings are built identically in this branch, so they hold the same
                // text.
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.IsChecked.Value)
                        {
                            if (cbInfo.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbInfo.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(cbInfo.Tag.ToString());
                                yyrb_ptids.Add(id);
                                yyrb_ptname += cbInfo.Content.ToString() + ",";
                                yyrb_ptnames += cbInfo.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载做法
        /// </summary>
        private void LoadPractice()
        {
            try
            {
                // The "All" box carries the string Tag "0", while item boxes carry practiceid; the
                // handlers compare with Convert.ToInt32(Tag) or Tag.ToString(), which treats both
                // alike.
                CheckBox cb = new CheckBox();
                cb.Tag = "0";
                cb.Style = (Style)this.FindResource("cb_styleReport");
                cb.Content = Application.Current.TryFindResource("str_All").ToString();
                cb.Checked += cb_cpxsPractice_Checked;
                cb.Unchecked += cb_cpxsPractice_Unchecked;
                cb.TouchDown += cb_cpxsPractice_TouchDown;
                this.wp_Practice.Children.Add(cb); ;

                // Every exception thrown while the panel is built is caught and ignored below, so
                // a failure leaves the panel with whatever boxes were already added.
                List<DishPractice> practices = BasicsStaticInformationClass.GetPracticeForPosReport();
                if (practices != null && practices.Count > 0)
                {
                    for (int i = 0; i < practices.Count; i++)
                    {
                        CheckBox cb1 = new CheckBox();
                        cb1.Content = practices[i].practicename;
                        cb1.Tag = practices[i].practiceid;
                        cb1.Style = (Style)this.FindResource("cb_styleReport");
                        cb1.Checked += cb_cpxsPractice_Checked;
                        cb1.Unchecked += cb_cpxsPractice_Unchecked;
                        cb1.TouchDown += cb_cpxsPractice_TouchDown;
                        this.wp_Practice.Children.Add(cb1);

                    }
                }
                // Ticking the first child, the "All" box, raises cb_cpxsPractice_Checked, which
                // sets the initial empty id list and "All" caption along with the Temp copies.
                if (wp_Practice.Children.Count > 0)
                {
                    ((CheckBox)(wp_Practice.Children[0])).IsChecked = true;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Touch toggles the box itself: setting IsChecked raises the Checked or Unchecked event,
        /// and the handler is then called once more directly. Each handler rebuilds its fields from
        /// nothing, so the second call gives the same result.
        /// </summary>
        void cb_cpxsPractice_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox checkbox = sender as CheckBox;
                if (checkbox != null)
                {
                    if (checkbox.IsChecked.Value)
                    {
                        checkbox.IsChecked = false;
                        cb_cpxsPractice_Unchecked(checkbox, e);
                    }
                    else
                    {
                        checkbox.IsChecked = true;
                        cb_cpxsPractice_Checked(checkbox, e);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Practice version of the "All"/item exclusion; unlike the caption-based handlers above,
        /// "All" is recognised by a Tag value of 0.
        /// </summary>
        private void cb_cpxsPractice_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            cpxs_practicenames = "";
            cpxs_practiceid = new List<int>();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            // Unticking the item boxes raises cb_cpxsPractice_Unchecked for each one, which
            // rewrites cpxs_practiceid and the Temp fields, so the reset after the loop is what
            // leaves the final "All" state.
            if (Convert.ToInt32(cb.Tag) == 0)
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (Convert.ToInt32(cbInfo.Tag) != 0)
                        {
                            cbInfo.IsChecked = false;
                        }
                    }
                }
                cpxs_practiceid = new List<int>();
                cpxs_practicenames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.IsChecked.Value)
                        {
                            // "All" is the panel's first child, so when it is unticked here its
                            // Unchecked handler clears the fields and returns before any item is
                            // appended in this loop.
                            if (Convert.ToInt32(cbInfo.Tag) == 0)
                            {
                                cbInfo.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(cbInfo.Tag.ToString());
                                cpxs_practiceid.Add(id);
                                cpxs_practicenames += cbInfo.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
            // The Temp fields receive the same list object, not a copy; because each handler call
            // creates a new list rather than clearing the old one, they keep this result until a
            // handler writes them again.
            practiceidTemp = cpxs_practiceid;
            practicenamesTemp = cpxs_practicenames;
        }

        /// <summary>
        /// Rebuilds cpxs_practiceid and cpxs_practicenames from the still-ticked boxes and copies
        /// them to the Temp fields, as the Checked handler does.
        /// </summary>
        private void cb_cpxsPractice_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            cpxs_practicenames = "";
            cpxs_practiceid = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wb = (cb.Parent as WrapPanel);
            // The early return also skips the Temp assignments below, so after "All" is unticked
            // the Temp fields still refer to the previous selection.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            foreach (var item in wb.Children)
            {
                CheckBox cb1 = item as CheckBox;
                if (cb1.IsChecked.Value)
                {
                    int id = int.Parse(cb1.Tag.ToString());
                    cpxs_practiceid.Add(id);
                    cpxs_practicenames += cb1.Content.ToString() + ",";
                }
            }
            practiceidTemp = cpxs_practiceid;
            practicenamesTemp = cpxs_practicenames;
        }

        /// <summary>
        /// 加载出品单
        /// </summary>
        private void LoadShopShow()
        {
            // Two parallel panels are filled from the same store-category list: wp_ShopShow boxes
            // use the Checked, Unchecked and touch handlers in this file, while cpsdxs_ShopShow
            // boxes route both Checked and TouchDown to cpsdxs_cpxsShopShow_Checked and have no
            // Unchecked handler.
            CheckBox cb = new CheckBox();
            cb.Tag = "0";
            cb.Style = (Style)this.FindResource("cb_styleReport");
            cb.Content = Application.Current.TryFindResource("str_All").ToString();
            cb.Checked += cb_cpxsShopShow_Checked;
            cb.Unchecked += cb_cpxsShopShow_Unchecked;
            cb.TouchDown += Cb_shopShow_TouchDown;
            this.wp_ShopShow.Children.Add(cb); ;

            CheckBox cba = new CheckBox();
            cba.Tag = "0";
            cba.Style = (Style)this.FindResource("cb_styleReport");
            cba.Content = Application.Current.TryFindResource("str_All").ToString();
            cba.Checked += cpsdxs_cpxsShopShow_Checked;
            cba.TouchDown += cpsdxs_cpxsShopShow_Checked;
            this.cpsdxs_ShopShow.Children.Add(cba); ;

            // Each category's id becomes the Tag and its storecategoryname the caption in both
            // panels. There is no try/catch here, so an exception propagates to the caller.
            if (BasicsStaticInformationClass.sdclist.Count > 0)
            {
                for (int i = 0; i < BasicsStaticInformationClass.sdclist.Count; i++)
                {
                    CheckBox cb1 = new CheckBox();
                    cb1.Content = BasicsStaticInformationClass.sdclist[i].storecategoryname;
                    cb1.Tag = BasicsStaticInformationClass.sdclist[i].id;
                    cb1.Style = (Style)this.FindResource("cb_styleReport");
                    cb1.Checked += cb_cpxsShopShow_Checked;
                    cb1.Unchecked += cb_cpxsShopShow_Unchecked;
                    cb1.TouchDown += Cb_shopShow_TouchDown;
                    this.wp_ShopShow.Children.Add(cb1);

                    CheckBox cb2 = new CheckBox();
                    cb2.Content = BasicsStaticInformationClass.sdclist[i].storecategoryname;
                    cb2.Tag = BasicsStaticInformationClass.sdclist[i].id;
                    cb2.Style = (Style)this.FindResource("cb_styleReport");
                    cb2.Checked += cpsdxs_cpxsShopShow_Checked;
                    cb2.TouchDown += cpsdxs_cpxsShopShow_Checked;
                    this.cpsdxs_ShopShow.Children.Add(cb2);
                }
            }
            // Ticking the "All" box in each panel raises its Checked handler, which sets the
            // starting selection for that panel.
            if (wp_ShopShow.Children.Count > 0)
            {
                ((CheckBox)(wp_ShopShow.Children[0])).IsChecked = true;
            }
            if (cpsdxs_ShopShow.Children.Count > 0)
            {
                ((CheckBox)(cpsdxs_ShopShow.Children[0])).IsChecked = true;
            }
        }

        /// <summary>
        /// Touch toggle for the wp_ShopShow boxes, working as cb_cpxsPractice_TouchDown does.
        /// </summary>
        private void Cb_shopShow_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox checkbox = sender as CheckBox;
                if (checkbox != null)
                {
                    if (checkbox.IsChecked.Value)
                    {
                        checkbox.IsChecked = false;
                        cb_cpxsShopShow_Unchecked(checkbox, e);
                    }
                    else
                    {
                        checkbox.IsChecked = true;
                        cb_cpxsShopShow_Checked(checkbox, e);
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Store-category version of the Tag-based "All"/item exclusion, writing cpxs_shopshowid
        /// and cpxs_shopshownames; there are no Temp copies here.
        /// </summary>
        private void cb_cpxsShopShow_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            cpxs_shopshownames = "";
            cpxs_shopshowid = new List<int>();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            if (Convert.ToInt32(cb.Tag) == 0)
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (Convert.ToInt32(cbInfo.Tag) != 0)
                        {
                            cbInfo.IsChecked = false;
                        }
                    }
                }
                // Written after the loop for the same reason as in the practice handler: the
                // sibling boxes' Unchecked handlers rewrite these fields while they are unticked.
                cpxs_shopshowid = new List<int>();
                cpxs_shopshownames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                var wb = cb.Parent as WrapPanel;
                foreach (var item in wb.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbInfo = item as CheckBox;
                        if (cbInfo.IsChecked.Value)
                        {
                            if (Convert.ToInt32(cbInfo.Tag) == 0)
                            {
                                cbInfo.IsChecked = false;
                            }
                            else
                            {
                                int id = int.Parse(cbInfo.Tag.ToString());
                                cpxs_shopshowid.Add(id);
                                cpxs_shopshownames += cbInfo.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds cpxs_shopshowid and cpxs_shopshownames from the still-ticked boxes; unticking
        /// "All" leaves both empty.
        /// </summary>
        private void cb_cpxsShopShow_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            txt_focus.Focus();
            cpxs_shopshownames = "";
            cpxs_shopshowid = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wb = (cb.Parent as WrapPanel);
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            foreach (var item in wb.Children)
            {
                CheckBox cb1 = item as CheckBox;
                if (cb1.IsChecked.Value)
                {
                    int id = int.Parse(cb1.Tag.ToString());
                    cpxs_shopshowid.Add(id);
                    cpxs_shopshownames += cb1.Content.ToString() + ",";
                }
            }
        }
        /// <summary>
        /// 获取服务员
        /// </summary>
        private void GetEp()
        {
            // Requests the employee list with type 0 and deleteFlag 1; only a response with code
            // "0" fills the panels, and any other response leaves them empty.
            ApiModel<employees> apiResult = new EmployeeService().GetUserlist(new getUserListRequestsClass
            {
                type = 0,
                deleteFlag = 1
            }, true);

            if (apiResult != null && apiResult.code == "0")
            {
                LoadEp(apiResult.list);
            }
        }
        /// <summary>
        /// 服务员
        /// </summary>
        /// <param name="staff"></param>
        private void LoadEp(List<employees> staff)
        {
            // The "All" entry has an empty epno and is inserted at the front of the list passed
            // in, so the caller's list gains that entry and it becomes each panel's first radio
            // button.
            em = new employees();
            em.epno = "";
            em.epname = Application.Current.TryFindResource("str_All").ToString();
            staff.Insert(0, em);
            if (staff.Count() > 0)
            {
                foreach (var item in staff)
                {
                    // One radio button per employee is created for each of four panels. Without a
                    // GroupName, WPF groups radio buttons by their parent panel, so each panel
                    // keeps its own single choice.
                    RadioButton rb = new RadioButton();
                    RadioButton rb1 = new RadioButton();
                    RadioButton rb2 = new RadioButton();
                    RadioButton rb3 = new RadioButton();
                    rb.Content = item.epname;
                    rb1.Content = item.epname;
                    rb2.Content = item.epname;
                    rb3.Content = item.epname;

                    rb.Tag = item.epno;
                    rb1.Tag = item.epno;
                    rb2.Tag = item.epno;
                    rb3.Tag = item.epno;

                    // The touch events reuse the Checked handlers, whose RoutedEventArgs parameter
                    // also accepts TouchEventArgs; setting IsChecked inside them raises Checked,
                    // so a touch runs the handler twice with the same result.
                    rb.Checked += rb_tcmxep_Checked;
                    rb.TouchDown += rb_tcmxep_Checked;
                    rb1.Checked += rb_zcmxep_Checked;
                    rb1.TouchDown += rb_zcmxep_Checked;
                    rb2.Checked += rb_hyczep_Checked;
                    rb2.TouchDown += rb_hyczep_Checked;
                    rb3.Checked += rb_djbgep_Checked;
                    rb3.TouchDown += rb_djbgep_Checked;

                    rb.Style = (Style)this.FindResource("rb_styleReport");
                    rb1.Style = (Style)this.FindResource("rb_styleReport");
                    rb2.Style = (Style)this.FindResource("rb_styleReport");
                    rb3.Style = (Style)this.FindResource("rb_styleReport");

                    wp_tctjep.Children.Add(rb);
                    wp_zctjep.Children.Add(rb1);
                    wp_hyczczy.Children.Add(rb2);
                    wp_djbgczy.Children.Add(rb3);
                }

                // Checking the "All" button in each panel runs its handler, so every epnos field
                // starts as "" and every epnames field as the "All" text.
                if (wp_tctjep.Children.Count > 0)
                {
                    ((RadioButton)(wp_tctjep.Children[0])).IsChecked = true;
                }
                if (wp_zctjep.Children.Count > 0)
                {
                    ((RadioButton)(wp_zctjep.Children[0])).IsChecked = true;
                }
                if (wp_hyczczy.Children.Count > 0)
                {
                    ((RadioButton)(wp_hyczczy.Children[0])).IsChecked = true;
                }
                if (wp_djbgczy.Children.Count > 0)
                {
                    ((RadioButton)(wp_djbgczy.Children[0])).IsChecked = true;
                }
            }

        }
        /// <summary>
        /// Stores the chosen employee for zcmx: the Tag becomes zcmx_epnos and the caption
        /// zcmx_epnames; "All", detected by caption, gives an empty number.
        /// </summary>
        private void rb_zcmxep_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            // The "All" choice is told apart by its caption, not by its empty Tag, so an employee
            // whose name matched the localized "All" text would count as "All".
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                zcmx_epnos = rb.Tag.ToString();
                zcmx_epnames = rb.Content.ToString();
            }
            else
            {
                zcmx_epnos = "";
                zcmx_epnames = Application.Current.TryFindResource("str_All").ToString();

            }
        }

        /// <summary>
        /// Same as rb_zcmxep_Checked but for tcmx_epnos and tcmx_epnames.
        /// </summary>
        private void rb_tcmxep_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                tcmx_epnos = rb.Tag.ToString();
                tcmx_epnames = rb.Content.ToString();
            }
            else
            {
                tcmx_epnos = "";
                tcmx_epnames = Application.Current.TryFindResource("str_All").ToString();

            }
        }

        /// <summary>
        /// Same as rb_zcmxep_Checked but for hycz_epnos and hycz_epnames.
        /// </summary>
        private void rb_hyczep_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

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
        /// Same as rb_zcmxep_Checked but for djbg_epnos and djbg_epnames.
        /// </summary>
        private void rb_djbgep_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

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

        /// <summary>
        /// 加载赠菜原因
        /// </summary>
        private void LoadGiveRemark()
        {
            // listZCLY is rebuilt with an "All" entry that has only dnname set, followed by every
            // GiveRemarkList(true) entry and then every MaiZengGiveRemarkList entry, in that
            // order.
            listZCLY = new List<dictionary>();
            d = new dictionary();
            d.dnname = Application.Current.TryFindResource("str_All").ToString();
            listZCLY.Insert(0, d);
            // GiveRemarkList(true) is called for the bound and for each element, so the loop
            // relies on it returning the same list on every call.
            for (int i = 0; i < BasicsStaticInformationClass.GiveRemarkList(true).Count; i++)
            {
                listZCLY.Add(BasicsStaticInformationClass.GiveRemarkList(true)[i]);
            }

            for (int j = 0; j < BasicsStaticInformationClass.MaiZengGiveRemarkList.Count; j++)
            {
                listZCLY.Add(BasicsStaticInformationClass.MaiZengGiveRemarkList[j]);
            }

            foreach (var item in listZCLY)
            {
                RadioButton rb = new RadioButton();
                rb.Content = item.dnname;
                // The reason text itself is used as both caption and Tag; no id is kept.
                rb.Tag = item.dnname;
                rb.Style = (Style)this.FindResource("rb_styleReport");
                rb.Checked += rb_giveremark_Checked;
                rb.TouchDown += rb_giveremark_Checked;
                this.wp_zcreason.Children.Add(rb); ;
            }
            // Checking "All" first sets zcmx_giveRemarks to "" and zcmx_reasons to the "All" text
            // through rb_giveremark_Checked.
            if (wp_zcreason.Children.Count > 0)
            {
                ((RadioButton)(wp_zcreason.Children[0])).IsChecked = true;
            }
        }

        /// <summary>
        /// zcmx_giveRemarks holds the chosen reason, or "" for "All", while zcmx_reasons always
        /// holds the displayed caption, including the "All" text.
        /// </summary>
        private void rb_giveremark_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            if (rb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                zcmx_giveRemarks = rb.Content.ToString();
                zcmx_reasons = rb.Content.ToString();
            }
            else
            {
                zcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
                zcmx_giveRemarks = "";

            }
        }

        #endregion 默认加载条件
    }
}
