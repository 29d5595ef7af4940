/*
 * Builds the report window's filter panels and keeps their selection lists current. For payment
 * methods, member-recharge and voided-document payment methods, cost departments and business
 * locations, it fills wrap panels with check boxes, each panel led by a localized "All" box.
 * Checking "All" clears the other boxes and leaves the id list empty; checking another box clears
 * "All" and rebuilds the list from every checked box. Setting IsChecked in code raises the Checked
 * and Unchecked handlers at once, so the handlers re-enter one another, and the order of the
 * resets inside them decides the final lists. Touch handlers toggle a box and then call the same
 * handlers directly. The file also presets the order-time combo boxes and, on close, releases
 * cached data and opens the next window.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {

        /// <summary>
        /// 设置下单时间
        /// </summary>
        void InitOrderTime()
        {
            // Presets the four time combo boxes to a one-hour window ending now, matching items by
            // their two-digit text. For example, at 14:07 the start becomes "13" and "07" and the
            // end "14" and "07". The chosen text is also stored in startHour, startMinute, endHour
            // and endMinute, and any of those still null or empty afterwards gets a default.
            int count;
            if (cmb_dyrzStartHour.Items.Count > 0)
            {
                for (count = 0; count < cmb_dyrzStartHour.Items.Count; count++)
                {
                    var hour = cmb_dyrzStartHour.Items[count].ToString();
                    // The target is formatted with "00", so an item matches only if its text has
                    // the same two-digit form, such as "09". When the current hour is 0 the target
                    // text is "-01", which no item equals, so startHour keeps whatever value it
                    // had.
                    if (hour == (DateTime.Now.Hour - 1).ToString("00"))
                    {
                        // The chained assignment puts the same text into the selection and the
                        // field, and the loop stops at the first match.
                        cmb_dyrzStartHour.SelectedItem = startHour = (DateTime.Now.Hour - 1).ToString("00");
                        break;
                    }
                }
            }
            if (cmb_dyrzStartMinute.Items.Count > 0)
            {
                for (int i = 0; i < cmb_dyrzStartMinute.Items.Count; i++)
                {
                    var minute = cmb_dyrzStartMinute.Items[i].ToString();
                    // Both minute boxes are matched against the current minute, so the start and
                    // end minutes normally hold the same text.
                    if (minute == DateTime.Now.Minute.ToString("00"))
                    {
                        cmb_dyrzStartMinute.SelectedItem = startMinute = DateTime.Now.Minute.ToString("00");
                        break;
                    }
                }
            }
            if (cmb_dyrzEndHour.Items.Count > 0)
            {
                for (int i = 0; i < cmb_dyrzEndHour.Items.Count; i++)
                {
                    var hour = cmb_dyrzEndHour.Items[i].ToString();
                    // The end hour is the current hour, one above the start hour chosen earlier.
                    if (hour == DateTime.Now.Hour.ToString("00"))
                    {
                        cmb_dyrzEndHour.SelectedItem = endHour = DateTime.Now.Hour.ToString("00");
                        break;
                    }
                }
            }
            if (cmb_dyrzEndMinute.Items.Count > 0)
            {
                for (int i = 0; i < cmb_dyrzEndMinute.Items.Count; i++)
                {
                    var minute = cmb_dyrzEndMinute.Items[i].ToString();

                    if (minute == DateTime.Now.Minute.ToString("00"))
                    {
                        cmb_dyrzEndMinute.SelectedItem = endMinute = DateTime.Now.Minute.ToString("00");
                        break;
                    }
                }
            }

            // These defaults apply only when no item matched and the field held no earlier value;
            // a value left from an earlier call is kept.
            if (string.IsNullOrEmpty(startHour))
            {
                startHour = "00";
            }
            if (string.IsNullOrEmpty(startMinute))
            {
                startMinute = "00";
            }
            if (string.IsNullOrEmpty(endHour))
            {
                endHour = "00";
            }

            if (string.IsNullOrEmpty(endMinute))
            {
                // The end minute defaults to "59", not "00", so when every field falls back the
                // window is 00:00 to 00:59.
                endMinute = "59";
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        void CloseReportMain()
        {
            // Sets the window's cached lists, request objects, selection fields and some control
            // references to null, then opens the next window and closes this one. An exception
            // during the clearing is swallowed, so the navigation below still runs.
            try
            {
                // The flag lives in a static class, so the value set here stays in effect after
                // this window has closed.
                Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                authorizationRequestsClass = null;
                listPayMent = null;
                listPaymentForHycz = null;
                b = null;
                listBl = null;
                listPe = null;
                periodTimeReturns = null;
                periodTimes = null;
                em = null;
                listZCLY = null;
                d = null;
                listBillSourse = null;
                listBusinessType = null;
                listTCLY = null;
                dishesList = null;
                listDishes = null;
                listCaiLei = null;
                rc = null;
                zdcxreq = null;
                yyrbreq = null;
                cpxsreq = null;
                tcmxreq = null;
                idNes = null;
                zcmxreq = null;
                reporthycz = null;
                s = null;
                reportdjbg = null;
                brb = null;
                l1 = null;
                l2 = null;
                l3 = null;
                l4 = null;
                l5 = null;
                l6 = null;
                l7 = null;
                l8 = null;
                list_yyrb = null;
                lists = null;
                bind = null;
                list1 = null;
                list1b = null;
                list2b = null;
                list3b = null;
                list_cpxs = null;
                list_tztj = null;
                listCpxsNew = null;
                re = null;
                reLast = null;
                reZj = null;
                listTcNew = null;
                tcRe = null;
                listBillDetails = null;
                details = null;
                listItems = null;
                billlst = null;
                lbl_timeStart = null;
                lbl_timeEnd = null;
                txt_input = null;
                zdcx_blids = null;
                zdcx_pmids = null;
                yyrb_blidname = null;
                yyrb_blids = null;
                yyrb_ptname = null;
                yyrb_ptids = null;
                cpxs_shifts = null;
                cpxs_rcids = null;
                cpxs_cdids = null;
                cpxs_blids = null;
                tcmx_shifts = null;
                tcmx_backRemarks = null;
                tcmx_epnos = null;
                zcmx_giveRemarks = null;
                zcmx_epnos = null;
                hycz_epnos = null;
                djbg_epnos = null;
                list_tzmx = null;
            }
            catch
            {

            }
            // The static login setting picks the next window: exactly "0" opens MainWindow, and
            // any other value, null included, opens SettleAccountsKCMain.
            if (Public.strLoginbyDefault == "0")
            {
                var frm = new MainWindow();
                // The next window is shown before Close is called, so one of the application's
                // windows stays open through the switch.
                frm.Show();
            }
            else
            {
                var frpm = new SettleAccountsKCMain(true, 1, 0);
                frpm.Show();
            }
            Close();
            WindowCommon.FlushMemory();
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        private List<payment> ApiGetPayMent()
        {
            // Makes a new list on each call and copies the item references from the static
            // PaymentLists into it. Because of this, the callers' later Insert of an "All" entry
            // changes only the copy, not the static list. The new list is also stored in
            // listPayMent, so after LoadPayMentForHycz or LoadPayMentForDjbg call this,
            // listPayMent refers to the same list object as their own field.
            listPayMent = new List<payment>();
            if (BasicsStaticInformationClass.PaymentLists == null || BasicsStaticInformationClass.PaymentLists.Count == 0)
            {
                // A null or empty static list gives an empty list, never null, so callers can
                // Insert into the result at once.
                return listPayMent;
            }
            else
            {
                foreach (payment oo in BasicsStaticInformationClass.PaymentLists)
                {
                    listPayMent.Add(oo);
                }
            }
            return listPayMent;
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        private void LoadPayMent()
        {
            // Builds the payment filter in wp_payment. An "All" entry with pmid 0 goes first, and
            // each entry becomes a check box whose Tag holds the pmid as an int, which the
            // handlers read back with int.Parse.
            listPayMent = ApiGetPayMent();
            listPayMent.Insert(0, new payment()
            {
                pmid = 0,
                pmname = Application.Current.TryFindResource("str_All").ToString()
            });
            foreach (var o in listPayMent)
            {
                var cb = new System.Windows.Controls.CheckBox();
                cb.Content = o.pmname;
                cb.Tag = o.pmid;
                cb.Uid = "0";
                cb.Style = (Style)FindResource("cb_styleReport");
                // Every box gets the same three handlers; the touch handler toggles the box itself
                // and then calls the other two.
                cb.Checked += Cb_Pm_Checked;
                cb.Unchecked += Cb_Pm_Unchecked;
                cb.TouchDown += Cb_pm_TouchDown;
                wp_payment.Children.Add(cb);
            }
            // Checking the first box, "All", raises Cb_Pm_Checked at once. The selection therefore
            // starts as All with an empty zdcx_pmids, unless rb_notBill_zdcx is already checked,
            // in which case the box is unchecked again.
            if (wp_payment.Children.Count > 0)
            {
                ((wp_payment.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
        }

        /// <summary>
        /// 支付方式点击：分体机触发Touch 2019/11/21添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pm_TouchDown(object sender, TouchEventArgs e)
        {
            // Marks the touch as handled, so WPF does not promote it to mouse input; the box is
            // toggled only by the code below and not a second time by a promoted click.
            if (e != null)
            {
                e.Handled = true;
            }
            // Exceptions from the toggle or the handlers are swallowed here, so a failed touch
            // leaves the box in whatever state it had reached.
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Setting IsChecked raises the Checked or Unchecked routed event, which
                    // already runs the matching handler, and the direct call then runs it a second
                    // time. Each handler rebuilds its lists from scratch, so the repeat gives the
                    // same result.
                    if (cb.IsChecked == true)
                    {
                        cb.IsChecked = false;
                        Cb_Pm_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_Pm_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 自定义查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_Pm_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Rebuilds zdcx_pmids and zdcx_pmnames from every box still checked in the same panel.
            // Names are joined with a trailing comma, so two remaining boxes "Cash" and "Card"
            // give "Cash,Card,".
            zdcx_pmnames = "";
            zdcx_pmids = new List<int>();
            System.Windows.Controls.CheckBox tt = sender as System.Windows.Controls.CheckBox;
            System.Windows.Controls.WrapPanel wp = tt.Parent as System.Windows.Controls.WrapPanel;
            // When the box being unchecked is "All" itself, both fields stay empty. Cb_Pm_Checked
            // depends on this: when it unchecks "All" during its loop, the lists must not be
            // refilled before it adds the specific boxes.
            if (tt.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var j in wp.Children)
                {
                    System.Windows.Controls.CheckBox cb = j as System.Windows.Controls.CheckBox;
                    if (cb.IsChecked.Value)
                    {
                        // Tag holds the int pmid, so ToString followed by int.Parse recovers it;
                        // the "All" box has Tag 0.
                        int pmid = int.Parse(cb.Tag.ToString());
                        zdcx_pmids.Add(pmid);
                        zdcx_pmnames += cb.Content.ToString() + ",";
                    }
                }
            }
        }

        /// <summary>
        /// 自定义查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_Pm_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            // While rb_notBill_zdcx is checked, payment boxes cannot be checked. The box is
            // unchecked again, which raises Cb_Pm_Unchecked and rebuilds the lists from the boxes
            // still checked, and then this handler returns.
            if (rb_notBill_zdcx.IsChecked.Value)
            {
                (sender as System.Windows.Controls.CheckBox).IsChecked = false;
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }
            zdcx_pmnames = "";
            zdcx_pmids = new List<int>();
            System.Windows.Controls.CheckBox cb1 = sender as System.Windows.Controls.CheckBox;
            // Setting true on a box that is already checked raises no new Checked event, so this
            // line cannot make the handler call itself.
            cb1.IsChecked = true;
            // Here the "All" box is identified by its Tag text "0"; Cb_Pm_Unchecked identifies it
            // by its localized Content instead.
            if (cb1.Tag.ToString() == "0")
            {
                System.Windows.Controls.WrapPanel wp2 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var zz in wp2.Children)
                {
                    if (zz is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = zz as System.Windows.Controls.CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            // Each uncheck raises Cb_Pm_Unchecked, which refills zdcx_pmids and
                            // zdcx_pmnames from the boxes still checked, including All with id 0.
                            cb.IsChecked = false;
                        }
                    }
                }
                // These resets must come after the loop, because the Unchecked handlers raised
                // inside it leave partial lists behind. The final state for All is an empty id
                // list and a name text equal to the localized All string.
                zdcx_pmids = new List<int>();
                zdcx_pmnames =  Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                // A specific box was checked. The loop walks the panel, removes the check from
                // "All" and collects every checked box. For example, with Cash already checked and
                // All off, checking Card gives zdcx_pmids with both pmids in panel order and the
                // name text "Cash,Card,".
                System.Windows.Controls.WrapPanel wp1 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var z in wp1.Children)
                {
                    if (z is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = z as System.Windows.Controls.CheckBox;
                        if (cb.IsChecked.Value)
                        {
                            if (cb.Tag.ToString() == "0")
                            {
                                // Unchecking All raises Cb_Pm_Unchecked with All as the sender,
                                // which only replaces both fields with empty values. Because
                                // LoadPayMent puts All first, nothing has been collected yet when
                                // this happens.
                                cb.IsChecked = false;
                            }
                            else
                            {
                                int pmid = int.Parse(cb.Tag.ToString());
                                zdcx_pmids.Add(pmid);
                                zdcx_pmnames += cb.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载会员充值支付方式
        /// </summary>
        private void LoadPayMentForHycz()
        {
            // Builds the member-recharge payment filter in wp_hyczpayment. The list from
            // ApiGetPayMent gets an "All" entry with pmtype 1 and no pmid set, so its pmid has the
            // default value 0.
            listPaymentForHycz = new List<payment>();
            listPaymentForHycz = ApiGetPayMent();
            listPaymentForHycz.Insert(0, new payment()
            {
                pmname = Application.Current.TryFindResource("str_All").ToString(),
                pmtype = 1
            });
            foreach (var pm in listPaymentForHycz)
            {
                // A box is added only for entries whose pmtype is 7, 1, 3 or 12 and whose pmid is
                // outside 17 to 20 inclusive; for example, pmid 18 is skipped and pmid 21 is kept.
                // "All" passes because it has pmtype 1 and pmid 0.
                if (pm.pmtype == 7 || pm.pmtype == 1 || pm.pmtype == 3 || pm.pmtype == 12)
                {
                    if (pm.pmid < 17 || pm.pmid > 20)
                    {
                        var cb19 = new System.Windows.Controls.CheckBox();
                        cb19.Content = pm.pmname;
                        // Unlike the main payment panel, Tag holds the whole payment object, and
                        // the handlers read pmid from it through an as-cast.
                        cb19.Tag = pm;
                        cb19.Uid = "0";
                        cb19.Style = (Style)FindResource("cb_styleReport");
                        cb19.Checked += Cb_pmhycz_Checked;
                        cb19.Unchecked += Cb_pmhycz_Unchecked;
                        cb19.TouchDown += Cb_pmhycz_TouchDown;
                        wp_hyczpayment.Children.Add(cb19);
                    }
                }
            }
            // Checking the first box raises Cb_pmhycz_Checked, so the panel starts on All with an
            // empty hycz_pmids.
            if (wp_hyczpayment.Children.Count > 0)
            {
                ((wp_hyczpayment.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
        }

        /// <summary>
        /// 会员充值点击：Touch用于分体机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pmhycz_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Uses the same toggle as Cb_pm_TouchDown: the property change raises the
                    // routed handler, and the direct call runs it again with the same resulting
                    // list.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_pmhycz_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_pmhycz_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pmhycz_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Rebuilds hycz_pmids from every checked box in the panel, whichever box was
            // unchecked. Unlike Cb_Pm_Unchecked there is no All test, so a checked All adds its
            // pmid 0.
            hycz_pmids = new List<int>();
            var wp = ((sender as System.Windows.Controls.CheckBox).Parent as System.Windows.Controls.WrapPanel);
            foreach (var vv in wp.Children)
            {
                var cb = vv as System.Windows.Controls.CheckBox;
                if (cb.IsChecked.Value)
                {
                    int pmid = (cb.Tag as payment).pmid;
                    hycz_pmids.Add(pmid);
                }
            }
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pmhycz_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            hycz_pmids = new List<int>();
            System.Windows.Controls.CheckBox cb1 = sender as System.Windows.Controls.CheckBox;
            cb1.IsChecked = true;
            // All is identified by its localized Content here, because Tag holds a payment object.
            if (cb1.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wp2 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var zz in wp2.Children)
                {
                    if (zz is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = zz as System.Windows.Controls.CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            // Each uncheck raises Cb_pmhycz_Unchecked, which refills hycz_pmids
                            // with the checked boxes, All's 0 among them; the reset after the loop
                            // clears that again.
                            cb.IsChecked = false;
                        }
                    }
                }
                hycz_pmids = new List<int>();
            }
            else
            {
                var wp1 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var z in wp1.Children)
                {
                    if (z is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = z as System.Windows.Controls.CheckBox;
                        if (cb.IsChecked.Value)
                        {
                            // Unchecking All ends this handler at once. The Cb_pmhycz_Unchecked it
                            // raises has already rebuilt hycz_pmids from all boxes still checked,
                            // including the one just clicked, so that list is the result. All is
                            // the first child, so nothing has been collected here before it.
                            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cb.IsChecked = false;
                                return;
                            }
                            else
                            {
                                int pmid = (cb.Tag as payment).pmid;
                                hycz_pmids.Add(pmid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载单据作废支付方式
        /// </summary>
        private void LoadPayMentForDjbg()
        {
            // Builds the voided-document payment filter in wp_djbgpayment from a fresh
            // ApiGetPayMent copy, with "All" first and a "Gift" entry second. Both have pmtype 1,
            // so they pass the filter below, which uses the same types and pmid range as
            // LoadPayMentForHycz.
            listPaymentForDjbg = new List<payment>();
            listPaymentForDjbg = ApiGetPayMent();
            listPaymentForDjbg.Insert(0, new payment()
            {
                pmname = Application.Current.TryFindResource("str_All").ToString(),
                pmtype = 1
            });
            // The Gift entry has pmid -666, which is below 17, so it gets a box, and checking that
            // box puts -666 into djbg_pmids.
            listPaymentForDjbg.Insert(1, new payment()
            {
                pmname = Application.Current.TryFindResource("str_Gift").ToString(),
                pmtype = 1,
                pmid = -666
            });
            foreach (var pm in listPaymentForDjbg)
            {
                if (pm.pmtype == 7 || pm.pmtype == 1 || pm.pmtype == 3 || pm.pmtype == 12)
                {
                    if (pm.pmid < 17 || pm.pmid > 20)
                    {
                        var cb23 = new System.Windows.Controls.CheckBox();
                        cb23.Content = pm.pmname;
                        cb23.Tag = pm;
                        cb23.Uid = "0";
                        cb23.Style = (Style)FindResource("cb_styleReport");
                        cb23.Checked += Cb_pmdjbg_Checked;
                        cb23.Unchecked += Cb_pmdjbg_Unchecked;
                        cb23.TouchDown += Cb_pmdjbg_TouchDown;
                        wp_djbgpayment.Children.Add(cb23);
                    }
                }
            }
            // Checking the first box raises Cb_pmdjbg_Checked, so the panel starts on All with an
            // empty djbg_pmids.
            if (wp_djbgpayment.Children.Count > 0)
            {
                ((wp_djbgpayment.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
        }

        /// <summary>
        /// 单据支付支付方式点击：Touch用于分体机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pmdjbg_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Uses the same toggle as Cb_pm_TouchDown, calling the voided-document
                    // handlers; each of them runs twice per touch.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_pmdjbg_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_pmdjbg_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 单据作废
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pmdjbg_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Like Cb_Pm_Unchecked, this leaves djbg_pmids empty when All itself is unchecked, and
            // otherwise collects the pmid of every checked box from its payment Tag.
            djbg_pmids = new List<int>();
            System.Windows.Controls.CheckBox tt23 = sender as System.Windows.Controls.CheckBox;
            System.Windows.Controls.WrapPanel wp23 = tt23.Parent as System.Windows.Controls.WrapPanel;
            if (tt23.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var oo in wp23.Children)
                {
                    System.Windows.Controls.CheckBox cb = oo as System.Windows.Controls.CheckBox;
                    if (cb.IsChecked.Value)
                    {
                        int pmid = (cb.Tag as payment).pmid;
                        djbg_pmids.Add(pmid);
                    }
                }
            }
        }

        /// <summary>
        /// 单据作废
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_pmdjbg_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            djbg_pmids = new List<int>();
            System.Windows.Controls.CheckBox cb1 = sender as System.Windows.Controls.CheckBox;
            cb1.IsChecked = true;
            // Follows the same All logic as Cb_pmhycz_Checked, except in the specific branch.
            // There, unchecking All does not return: its Unchecked handler only empties
            // djbg_pmids, and the loop goes on to collect the checked boxes.
            if (cb1.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wp2 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var zz in wp2.Children)
                {
                    if (zz is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = zz as System.Windows.Controls.CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cb.IsChecked = false;
                        }
                    }
                }
                // This reset is needed after the loop because each box unchecked above raised
                // Cb_pmdjbg_Unchecked, which refilled djbg_pmids with the pmid 0 of the
                // still-checked All.
                djbg_pmids = new List<int>();
            }
            else
            {
                var wp1 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var z in wp1.Children)
                {
                    if (z is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = z as System.Windows.Controls.CheckBox;
                        if (cb.IsChecked.Value)
                        {
                            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cb.IsChecked = false;
                            }
                            else
                            {
                                int pmid = (cb.Tag as payment).pmid;
                                djbg_pmids.Add(pmid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载出品部门
        /// </summary>
        private void LoadCostDept()
        {
            // Fetches the cost departments from reportService and passes the list to LoadDept when
            // the result code is "0". Any exception, including one thrown in LoadDept, is logged
            // with a localized prefix and not rethrown.
            try
            {
                string code = "";
                string msg = "";
                var result = reportService.CostDepartment(true);
                if (result != null)
                {
                    code = result.code;
                    msg = result.msg;
                }

                // code stays "" when the result is null, so a null result goes to the message box
                // with an empty message.
                if (code == "0")
                {
                    var deptReturns = result.list;
                    LoadDept(deptReturns);
                }
                else
                {
                    // The dialog is owned by this window and blocks until it is dismissed;
                    // ShowInTaskbar is set only after ShowDialog returns.
                    var msgbox = new MsgBox(
                        System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(),
                        msg,
                        MsgBoxButton.OK, 0)
                    { Owner = this };
                    msgbox.ShowDialog();
                    msgbox.ShowInTaskbar = false;
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Failedtogettheproductdepartment").ToString() + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加载出品部门
        /// </summary>
        private void LoadDept(List<DepartmentReturns> dept)
        {
            // Inserts "All" with cdid 0 at the front of the list it is given, so the caller's list
            // is changed. Each department becomes a box in wp_cpxsdept whose Tag is the int cdid,
            // which the handlers read back with int.Parse. When called from LoadCostDept, a null
            // list throws here and the exception is logged there.
            dept.Insert(0, new DepartmentReturns()
            {
                cdid = 0,
                cdname = Application.Current.TryFindResource("str_All").ToString()
            });
            foreach (var o in dept)
            {
                var cb = new System.Windows.Controls.CheckBox();
                cb.Content = o.cdname;
                cb.Tag = o.cdid;
                cb.Uid = "0";
                cb.Style = (Style)FindResource("cb_styleReport");
                cb.Checked += Cb_Dept_Checked;
                cb.Unchecked += Cb_Dept_Unchecked;
                cb.TouchDown += Cb_dept_TouchDown;
                wp_cpxsdept.Children.Add(cb);
            }
            // Checking the first box raises Cb_Dept_Checked, so the panel starts on All with an
            // empty cpxs_cdids and cpxs_deptnames set to the All text.
            if (wp_cpxsdept.Children.Count > 0)
            {
                ((wp_cpxsdept.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
        }

        /// <summary>
        /// 出品部门点击：Touch用于分体机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_dept_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Toggles the box and runs the department handlers, following the same pattern
                    // as Cb_pm_TouchDown.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_Dept_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_Dept_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 出品部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_Dept_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            // Rebuilds cpxs_cdids and cpxs_deptnames from every checked box, with no All test, so
            // a still-checked All adds cdid 0 and its name. Cb_Dept_Checked clears those leftovers
            // after each of its loops that unchecks boxes.
            cpxs_deptnames = "";
            cpxs_cdids = new List<int>();
            var wp = ((sender as System.Windows.Controls.CheckBox).Parent as System.Windows.Controls.WrapPanel);
            foreach (var vv in wp.Children)
            {
                var cb = vv as System.Windows.Controls.CheckBox;
                if (cb.IsChecked.Value)
                {
                    int cdid = int.Parse(cb.Tag.ToString());
                    cpxs_cdids.Add(cdid);
                    cpxs_deptnames += cb.Content.ToString() + ",";
                }
            }
        }

        /// <summary>
        /// 出品部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_Dept_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            cpxs_deptnames = "";
            cpxs_cdids = new List<int>();
            System.Windows.Controls.CheckBox cb1 = sender as System.Windows.Controls.CheckBox;
            cb1.IsChecked = true;
            // All is identified by its localized Content in this handler.
            if (cb1.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                var wp2 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var zz in wp2.Children)
                {
                    if (zz is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = zz as System.Windows.Controls.CheckBox;
                        if (cb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cb.IsChecked = false;
                        }
                    }
                }
                // This must come after the loop, because each uncheck above raised
                // Cb_Dept_Unchecked, which filled the lists with the checked All. Afterwards, All
                // means an empty id list and the All text as the name.
                cpxs_cdids = new List<int>();
                cpxs_deptnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                var wp1 = cb1.Parent as System.Windows.Controls.WrapPanel;
                foreach (var z in wp1.Children)
                {
                    if (z is System.Windows.Controls.CheckBox)
                    {
                        System.Windows.Controls.CheckBox cb = z as System.Windows.Controls.CheckBox;
                        if (cb.IsChecked.Value)
                        {
                            // Choosing a specific department unchecks "All" first. That raises
                            // Cb_Dept_Unchecked, which refills cpxs_cdids from every checked box,
                            // so both lists are emptied again before this loop adds the boxes.
                            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cb.IsChecked = false;
                                cpxs_cdids = new List<int>();
                                cpxs_deptnames = "";
                            }
                            else
                            {
                                // Example: with A checked and All off, checking B gives cpxs_cdids
                                // with A's and B's cdid in panel order and cpxs_deptnames "A,B,".
                                int cdid = int.Parse(cb.Tag.ToString());
                                cpxs_cdids.Add(cdid);
                                cpxs_deptnames += cb.Content.ToString() + ",";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载营业点
        /// </summary>
        private void LoadBusinessloc(List<businessloc> businesslocList)
        {
            // Builds three parallel business-location filters from one list. For each location a
            // box is added to wp_zdcxbl, wp_cpxsbl and wp_yyrbbl, and each panel has its own
            // Checked, Unchecked and TouchDown handlers. A null argument gives only the All entry
            // in each panel.
            listBl = new List<businessloc>();
            if (businesslocList != null)
            {
                foreach (businessloc oo in businesslocList)
                {
                    // b is set to the item itself, so listBl holds the same objects as
                    // businesslocList, and b is left referring to the last one.
                    b = new businessloc();
                    b = oo;
                    listBl.Add(b);
                }
            }
            // All, with blid 0, goes first in every panel, and each Tag holds the int blid.
            listBl.Insert(0, new businessloc()
            {
                blid = 0,
                blname = Application.Current.TryFindResource("str_All").ToString()
            });
            foreach (var o in listBl)
            {
                var cb1 = new System.Windows.Controls.CheckBox();
                var cb2 = new System.Windows.Controls.CheckBox();
                var cb3 = new System.Windows.Controls.CheckBox();
                cb1.Content = o.blname;
                cb2.Content = o.blname;
                cb3.Content = o.blname;
                cb1.Tag = o.blid;
                cb2.Tag = o.blid;
                cb3.Tag = o.blid;
                cb1.Uid = "0";
                cb2.Uid = "0";
                cb3.Uid = "0";
                cb1.Checked += Cb_Zdcx_Checked;
                cb1.Unchecked += Cb_Zdcx_Unchecked;
                cb1.TouchDown += Cb_zdcx_TouchDown;
                cb2.Checked += Cb_Cpxs_Checked;
                cb2.Unchecked += Cb_Cpxs_Unchecked;
                cb2.TouchDown += Cb_cpxs_TouchDown;
                cb3.Checked += Cb_Yyrb_Checked;
                cb3.Unchecked += Cb_Yyrb_Unchecked;
                cb3.TouchDown += Cb_yyrb_TouchDown;
                cb1.Style = (Style)FindResource("cb_styleReport");
                cb2.Style = (Style)FindResource("cb_styleReport");
                cb3.Style = (Style)FindResource("cb_styleReport");
                wp_zdcxbl.Children.Add(cb1);
                wp_cpxsbl.Children.Add(cb2);
                wp_yyrbbl.Children.Add(cb3);
            }
            // Checking the first box in each panel raises that panel's Checked handler, once per
            // panel, in this order: Cb_Zdcx_Checked, Cb_Cpxs_Checked, Cb_Yyrb_Checked.
            if (wp_zdcxbl.Children.Count > 0)
            {
                ((wp_zdcxbl.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
            if (wp_cpxsbl.Children.Count > 0)
            {
                ((wp_cpxsbl.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
            if (wp_yyrbbl.Children.Count > 0)
            {
                ((wp_yyrbbl.Children[0] as System.Windows.Controls.CheckBox)).IsChecked = true;
            }
        }

        /// <summary>
        /// 运营日报点击：Touch用于分体机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_yyrb_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Uses the same toggle pattern as Cb_pm_TouchDown, routed to Cb_Yyrb_Unchecked
                    // or Cb_Yyrb_Checked. Because setting IsChecked raises those handlers as well,
                    // each one runs twice per touch.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_Yyrb_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_Yyrb_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 产品销售营业点点击：Touch用于分体机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_cpxs_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Uses the same toggle pattern, routed to Cb_Cpxs_Unchecked or
                    // Cb_Cpxs_Checked, which run once through the raised event and once through
                    // the direct call.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_Cpxs_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_Cpxs_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 账单查询营业点点击：Touch用于分体机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_zdcx_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var cb = sender as System.Windows.Controls.CheckBox;
                if (cb != null)
                {
                    // Uses the same toggle pattern, routed to Cb_Zdcx_Unchecked or
                    // Cb_Zdcx_Checked; the touch is marked handled first, so no promoted mouse
                    // click toggles the box again.
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_Zdcx_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_Zdcx_Checked(cb, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
