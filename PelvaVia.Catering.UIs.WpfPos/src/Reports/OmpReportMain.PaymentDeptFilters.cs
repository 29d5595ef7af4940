/*
 * Builds the multi-select filter panels of the report window (payment methods for three reports,
 * one department panel, and the same business locations repeated in three panels) and keeps the
 * matching id fields in step as boxes are clicked or touched. Every Load method inserts an "All"
 * entry at index 0 and checks the first box at the end. That raises the panel's Checked handler,
 * so the fields start in the All state, where an empty id list means no filter. The Checked
 * handlers set IsChecked on other boxes, which re-enters the Unchecked handlers synchronously, so
 * several steps exist only to undo what that re-entry wrote. The file also presets a one-hour time
 * range in four combo boxes, and on closing it releases the window's data before opening the next
 * window.
 */
namespace PelvaVia.Catering.UIs.WpfPos.Reports {
    public partial class OmpReportMain : System.Windows.Window, System.Windows.Markup.IComponentConnector, 
        System.Windows.Markup.IStyleConnector {
        
        /// <summary>
        /// Presets the four time combo boxes to a one-hour range ending now: at 14:07 the start
        /// becomes 13:07 and the end 14:07. Each pick compares an item's ToString() with a
        /// two-digit string, so items must render as text like "07". A box with no matching item
        /// keeps its selection, and its field keeps whatever value it already had.
        /// </summary>
        private void InitOrderTime() {
            // 处理单个小时起始时间
            if (this.cmb_dyrzStartHour.Items.Count > 0) {
                // The loop stops at the first match; the chained assignment writes the same
                // two-digit text into the field and into the box's selection.
                for (int i = 0; (i < this.cmb_dyrzStartHour.Items.Count); i = (i + 1)) {
                    string item = this.cmb_dyrzStartHour.Items[i].ToString();
                    // At hour 0, Hour - 1 is -1 and formats as "-01", which matches no two-digit
                    // item, so no start hour is picked here and the fallback further down applies
                    // if startHour is still empty.
                    if ((item == ((System.DateTime.Now.Hour - 1)).ToString("00"))) {
                        this.cmb_dyrzStartHour.SelectedItem = this.startHour = ((System.DateTime.Now.Hour - 1)).ToString("00");
                        break;
                    }
                }
            }
            // Start and end minutes both use the current minute, so when both hours are found the
            // range spans one hour.
            if (this.cmb_dyrzStartMinute.Items.Count > 0) {
                for (int i = 0; (i < this.cmb_dyrzStartMinute.Items.Count); i = (i + 1)) {
                    string item = this.cmb_dyrzStartMinute.Items[i].ToString();
                    if ((item == System.DateTime.Now.Minute.ToString("00"))) {
                        this.cmb_dyrzStartMinute.SelectedItem = this.startMinute = System.DateTime.Now.Minute.ToString("00");
                        break;
                    }
                }
            }
            // 处理单个小时结束时间
            if (this.cmb_dyrzEndHour.Items.Count > 0) {
                for (int i = 0; (i < this.cmb_dyrzEndHour.Items.Count); i = (i + 1)) {
                    string item = this.cmb_dyrzEndHour.Items[i].ToString();
                    if ((item == ((System.DateTime.Now.Hour)).ToString("00"))) {
                        this.cmb_dyrzEndHour.SelectedItem = this.endHour = ((System.DateTime.Now.Hour)).ToString("00");
                        break;
                    }
                }
            }
            if (this.cmb_dyrzEndMinute.Items.Count > 0) {
                for (int i = 0; (i < this.cmb_dyrzEndMinute.Items.Count); i = (i + 1)) {
                    string item = this.cmb_dyrzEndMinute.Items[i].ToString();
                    if ((item == System.DateTime.Now.Minute.ToString("00"))) {
                        this.cmb_dyrzEndMinute.SelectedItem = this.endMinute = System.DateTime.Now.Minute.ToString("00");
                        break;
                    }
                }
            }
            // Fallbacks for values still null or empty, such as when a combo box has no items:
            // start 00:00 and end minute 59, so a full fallback gives 00:00 to 00:59.
            if (string.IsNullOrEmpty(startHour)) {
                startHour = "00";
            }
            if (string.IsNullOrEmpty(startMinute)) {
                startMinute = "00";
            }
            if (string.IsNullOrEmpty(endHour)) {
                endHour = "00";
            }
            if (string.IsNullOrEmpty(endMinute)) {
                endMinute = "59";
            }
        }
        
        /// <summary>
        /// Leaves the report screen. It sets the static autoTableStatusStarOrStop flag to true and
        /// drops the window's report data, request objects and filter lists. It then opens the next
        /// window and closes this one.
        /// </summary>
        private void CloseReportMain() {
            // Every release runs inside a try with an empty catch, so an exception while clearing
            // references never stops the navigation below.
            try {
                PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                authorizationRequestsClass = null;
                this.listPayMent = null;
                this.listPaymentForHycz = null;
                this.b = null;
                this.listBl = null;
                this.listPe = null;
                this.periodTimeReturns = null;
                this.periodTimes = null;
                this.em = null;
                this.listZCLY = null;
                this.d = null;
                this.listBillSourse = null;
                this.listBusinessType = null;
                this.listTCLY = null;
                this.dishesList = null;
                this.listDishes = null;
                this.listCaiLei = null;
                this.rc = null;
                this.zdcxreq = null;
                this.yyrbreq = null;
                this.cpxsreq = null;
                this.tcmxreq = null;
                idNes = null;
                this.zcmxreq = null;
                this.reporthycz = null;
                this.s = null;
                this.reportdjbg = null;
                this.brb = null;
                this.l1 = null;
                this.l2 = null;
                this.l3 = null;
                this.l4 = null;
                this.l5 = null;
                this.l6 = null;
                this.l7 = null;
                this.l8 = null;
                this.list_yyrb = null;
                this.lists = null;
                this.bind = null;
                list1 = null;
                list1b = null;
                list2b = null;
                list3b = null;
                this.list_cpxs = null;
                this.list_tztj = null;
                listCpxsNew = null;
                this.re = null;
                this.reLast = null;
                this.reZj = null;
                this.listTcNew = null;
                this.tcRe = null;
                this.listBillDetails = null;
                details = null;
                this.listItems = null;
                this.billlst = null;
                this.lbl_timeStart = null;
                this.lbl_timeEnd = null;
                this.txt_input = null;
                this.zdcx_blids = null;
                this.zdcx_pmids = null;
                this.yyrb_blidname = null;
                this.yyrb_blids = null;
                this.yyrb_ptname = null;
                this.yyrb_ptids = null;
                this.cpxs_shifts = null;
                this.cpxs_rcids = null;
                this.cpxs_cdids = null;
                this.cpxs_blids = null;
                this.tcmx_shifts = null;
                this.tcmx_backRemarks = null;
                this.tcmx_epnos = null;
                this.zcmx_giveRemarks = null;
                this.zcmx_epnos = null;
                this.hycz_epnos = null;
                this.djbg_epnos = null;
                list_tzmx = null;
            }
            catch {
            }
            // Only the exact string "0" opens MainWindow; any other value, including null, opens
            // SettleAccountsKCMain with the arguments true, 1 and 0.
            if ((PelvaVia.Catering.Commons.Public.strLoginbyDefault == "0")) {
                MainWindow mainWindow = new MainWindow();
                mainWindow.Show();
            }
            else {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.SettleAccountsKCMain settleAccountsKCWindow = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.SettleAccountsKCMain(true, 1, 0);
                settleAccountsKCWindow.Show();
            }
            // The next window is already shown when this one closes, and FlushMemory runs last,
            // after the references above were released.
            this.Close();
            PelvaVia.Catering.Commons.WindowCommon.FlushMemory();
        }
        
        /// <summary>
        /// Returns a new list holding the items of the static
        /// BasicsStaticInformationClass.PaymentLists, or an empty list when that is null or has no
        /// items. The result is also assigned to listPayMent, so each caller replaces that field.
        /// Because the list object is new, callers can insert their "All" entries without touching
        /// the static list; the items themselves are the same references.
        /// </summary>
        private System.Collections.Generic.List<PelvaVia.Catering.Models.payment> ApiGetPayMent() {
            this.listPayMent = new System.Collections.Generic.List<PelvaVia.Catering.Models.payment>();
            // 所有付款验证
            if (((BasicsStaticInformationClass.PaymentLists == null) 
                        || (BasicsStaticInformationClass.PaymentLists.Count == 0))) {
                return this.listPayMent;
            }
            foreach (PelvaVia.Catering.Models.payment Items in BasicsStaticInformationClass.PaymentLists) {
                this.listPayMent.Add(Items);
            }
            return this.listPayMent;
        }
        
        /// <summary>
        /// Fills wp_payment with one checkbox per payment behind an "All" entry. Each Tag holds the
        /// pmid as an int, and the handlers parse it back from its text.
        /// </summary>
        private void LoadPayMent() {
            this.listPayMent = this.ApiGetPayMent();
            // The All entry gets pmid 0, and Cb_Pm_Checked recognizes All by a Tag of "0", so any
            // box whose pmid is 0 behaves as All there.
            PelvaVia.Catering.Models.payment all = new PelvaVia.Catering.Models.payment();
            all.pmid = 0;
            // TryFindResource returns null for a missing key, so "str_All" must exist as a
            // resource or ToString throws here.
            all.pmname = System.Windows.Application.Current.TryFindResource("str_All").ToString();
            this.listPayMent.Insert(0, all);
            // After this loop the first box, All, is checked. Unless rb_notBill_zdcx is checked,
            // that raises Cb_Pm_Checked, which leaves zdcx_pmids empty and zdcx_pmnames set to the
            // All text.
            foreach (PelvaVia.Catering.Models.payment Item in this.listPayMent) {
                System.Windows.Controls.CheckBox payment = new System.Windows.Controls.CheckBox();
                payment.Content = Item.pmname;
                payment.Tag = Item.pmid;
                // 标识集合为空 1：表示空
                payment.Uid = "0";
                payment.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                payment.Checked += new System.Windows.RoutedEventHandler(this.Cb_Pm_Checked);
                payment.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_Pm_Unchecked);
                payment.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_pm_TouchDown);
                this.wp_payment.Children.Add(payment);
            }
            // 默认选中“全部”
            if ((this.wp_payment.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_payment.Children[0])).IsChecked = true;
            }
        }
        
        /// <summary>
        /// Toggles a payment box on touch. Here a null IsChecked counts as unchecked, so an
        /// indeterminate box becomes checked. Setting IsChecked already raises the routed event and
        /// its handler, and the handler is then called again directly with the TouchEventArgs,
        /// which is a RoutedEventArgs. Both runs rebuild the fields from the boxes, so the second
        /// run ends in the same state. Any exception is swallowed.
        /// </summary>
        private void Cb_pm_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                // Marking the touch handled keeps it from reaching further handlers; the toggle is
                // done by hand below.
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    System.Nullable<bool> cbChecked = cb.IsChecked;
                    if (((cbChecked.GetValueOrDefault() == true) 
                                && cbChecked.HasValue)) {
                        cb.IsChecked = false;
                        this.Cb_Pm_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_Pm_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
        
        /// <summary>
        /// Rebuilds zdcx_pmids and the comma-terminated zdcx_pmnames from every box still checked
        /// in the sender's panel: Cash and Card give "Cash,Card,". When the box being unchecked is
        /// All, both stay empty. Cb_Pm_Checked relies on that when it unchecks All. Every child is
        /// cast to CheckBox without a type check, and each Tag must parse as an int.
        /// </summary>
        private void Cb_Pm_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            this.zdcx_pmnames = "";
            this.zdcx_pmids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            System.Windows.Controls.WrapPanel pm = (cb.Parent as System.Windows.Controls.WrapPanel);
            if ((cb.Content.ToString() != System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                foreach (object item in pm.Children) {
                    System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                    if (cbItem.IsChecked.Value) {
                        int id = int.Parse(cbItem.Tag.ToString());
                        this.zdcx_pmids.Add(id);
                        this.zdcx_pmnames = (this.zdcx_pmnames 
                                    + (cbItem.Content.ToString() + ","));
                    }
                }
            }
        }
        
        /// <summary>
        /// Keeps All and specific payments mutually exclusive: checking All unchecks the others,
        /// and checking a specific payment unchecks All. An empty zdcx_pmids together with
        /// zdcx_pmnames equal to the All text means no payment filter. Each IsChecked change on
        /// another box runs Cb_Pm_Unchecked before the next line here, so the order of steps
        /// decides the final field values.
        /// </summary>
        private void Cb_Pm_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            // 聚焦
            this.txt_focus.Focus();
            // While rb_notBill_zdcx is checked, no payment box can be checked. The box is
            // reverted, which raises Cb_Pm_Unchecked to rebuild the fields from the remaining
            // checked boxes, and the method ends. Focus has already moved to txt_focus at this
            // point.
            if (this.rb_notBill_zdcx.IsChecked.Value) {
                (sender as System.Windows.Controls.CheckBox).IsChecked = false;
                if ((e != null)) {
                    e.Handled = true;
                }
                return;
            }
            this.zdcx_pmnames = "";
            this.zdcx_pmids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            // This has no effect when the box is already checked, as it is when reached through
            // the Checked event; it matters only for direct calls.
            cb.IsChecked = true;
            // Tag "0" is the pmid that LoadPayMent gave the All entry.
            if ((cb.Tag.ToString() == "0")) {
                foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                    if ((item is System.Windows.Controls.CheckBox)) {
                        System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                        if ((cbItem.Content.ToString() 
                                    != System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                            cbItem.IsChecked = false;
                        }
                    }
                }
                // Unchecking the other boxes ran Cb_Pm_Unchecked for each. Because All was already
                // checked, those runs put id 0 and the All name into the fields, so both are reset
                // here to the All state.
                this.zdcx_pmids = new System.Collections.Generic.List<int>();
                this.zdcx_pmnames = System.Windows.Application.Current.TryFindResource("str_All").ToString();
                return;
            }
            // A specific payment was checked. All is the first child, so unchecking it runs
            // Cb_Pm_Unchecked first, which empties both fields because its sender is All; the ids
            // gathered after it start from empty. For example, with All checked, checking a box
            // with pmid 3 named Card ends with zdcx_pmids = [3] and zdcx_pmnames = "Card,".
            foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                if ((item is System.Windows.Controls.CheckBox)) {
                    System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                    if (cbItem.IsChecked.Value) {
                        if ((cbItem.Tag.ToString() == "0")) {
                            cbItem.IsChecked = false;
                        }
                        else {
                            int id = int.Parse(cbItem.Tag.ToString());
                            this.zdcx_pmids.Add(id);
                            this.zdcx_pmnames = (this.zdcx_pmnames 
                                        + (cbItem.Content.ToString() + ","));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fills wp_hyczpayment with payments of type 7, 1, 3 or 12, except pmids 17 to 20, behind
        /// an "All" entry. Unlike LoadPayMent, each Tag holds the whole payment object, and the
        /// handlers read pmid from it. Because ApiGetPayMent also assigns listPayMent, after this
        /// call listPayMent and listPaymentForHycz refer to the same list, and that list includes
        /// the All entry inserted below.
        /// </summary>
        private void LoadPayMentForHycz() {
            this.listPaymentForHycz = new System.Collections.Generic.List<PelvaVia.Catering.Models.payment>();
            this.listPaymentForHycz = this.ApiGetPayMent();
            PelvaVia.Catering.Models.payment all = new PelvaVia.Catering.Models.payment();
            // 只显示主类型的
            all.pmname = System.Windows.Application.Current.TryFindResource("str_All").ToString();
            // Type 1 lets the All entry pass the type filter below, so it is the first box in the
            // panel.
            all.pmtype = 1;
            this.listPaymentForHycz.Insert(0, all);
            foreach (PelvaVia.Catering.Models.payment Item in this.listPaymentForHycz) {
                if (((((Item.pmtype == 7) 
                            || (Item.pmtype == 1)) 
                            || (Item.pmtype == 3)) 
                            || (Item.pmtype == 12))) {
                    // pmids 17 through 20 get no box even when their type qualifies; for example,
                    // pmid 18 with type 1 is skipped.
                    if (((Item.pmid >= 17) 
                                && (Item.pmid <= 20))) {
                        continue;
                    }
                    System.Windows.Controls.CheckBox payment = new System.Windows.Controls.CheckBox();
                    payment.Content = Item.pmname;
                    payment.Tag = Item;
                    // 标识集合为空 1：表示空
                    payment.Uid = "0";
                    payment.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                    payment.Checked += new System.Windows.RoutedEventHandler(this.Cb_pmhycz_Checked);
                    payment.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_pmhycz_Unchecked);
                    payment.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_pmhycz_TouchDown);
                    // The panel's first box is then checked, which raises Cb_pmhycz_Checked with
                    // All as sender and leaves hycz_pmids empty.
                    this.wp_hyczpayment.Children.Add(payment);
                }
            }
            // 默认选中“全部”
            if ((this.wp_hyczpayment.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_hyczpayment.Children[0])).IsChecked = true;
            }
        }
        
        /// <summary>
        /// Same toggle as Cb_pm_TouchDown, but it reads IsChecked.Value. An indeterminate box makes
        /// that throw InvalidOperationException, which the empty catch swallows, so nothing
        /// toggles.
        /// </summary>
        private void Cb_pmhycz_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        this.Cb_pmhycz_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_pmhycz_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
        
        /// <summary>
        /// Rebuilds hycz_pmids from the pmid of every checked box. Unlike Cb_Pm_Unchecked, it keeps
        /// no names and has no All test, so a checked All box adds its own pmid; Cb_pmhycz_Checked
        /// clears the list after such a pass.
        /// </summary>
        private void Cb_pmhycz_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            this.hycz_pmids = new System.Collections.Generic.List<int>();
            foreach (object item in ((sender as System.Windows.Controls.CheckBox).Parent as System.Windows.Controls.WrapPanel).Children) {
                System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                if (cbItem.IsChecked.Value) {
                    int id = (cbItem.Tag as PelvaVia.Catering.Models.payment).pmid;
                    this.hycz_pmids.Add(id);
                }
            }
        }
        
        /// <summary>
        /// Applies the same All-versus-specific rule as Cb_Pm_Checked to hycz_pmids, where an empty
        /// list means All. All is recognized by its text rather than its Tag, and rb_notBill_zdcx
        /// is not consulted. Any box whose name equals the All text is treated as All.
        /// </summary>
        private void Cb_pmhycz_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            this.txt_focus.Focus();
            this.hycz_pmids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            cb.IsChecked = true;
            if ((cb.Content.ToString() == System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                    if ((item is System.Windows.Controls.CheckBox)) {
                        System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                        if ((cbItem.Content.ToString() 
                                    != System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                            cbItem.IsChecked = false;
                        }
                    }
                }
                // Unchecking the other boxes ran Cb_pmhycz_Unchecked, which added the
                // still-checked All box's pmid, so the list is emptied again.
                this.hycz_pmids = new System.Collections.Generic.List<int>();
            }
            else {
                foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                    if ((item is System.Windows.Controls.CheckBox)) {
                        System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                        if (cbItem.IsChecked.Value) {
                            if ((cbItem.Content.ToString() 
                                        == System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                                // Returning right after unchecking All is enough, because the
                                // Unchecked event it raises has already rebuilt hycz_pmids from
                                // the boxes still checked. For example, with All checked, checking
                                // pmid 5 ends with hycz_pmids = [5].
                                cbItem.IsChecked = false;
                                return;
                            }
                            else {
                                int id = (cbItem.Tag as PelvaVia.Catering.Models.payment).pmid;
                                this.hycz_pmids.Add(id);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds wp_djbgpayment the same way as the hycz panel, with one extra entry at index 1
        /// that is named by "str_Gift" and has pmid -666. With type 1 and an id outside 17 to 20,
        /// it appears right after All. As with the hycz panel, listPayMent ends up as the same list
        /// as listPaymentForDjbg.
        /// </summary>
        private void LoadPayMentForDjbg() {
            this.listPaymentForDjbg = new System.Collections.Generic.List<PelvaVia.Catering.Models.payment>();
            this.listPaymentForDjbg = this.ApiGetPayMent();
            PelvaVia.Catering.Models.payment all = new PelvaVia.Catering.Models.payment();
            // 只显示主类型的
            all.pmname = System.Windows.Application.Current.TryFindResource("str_All").ToString();
            all.pmtype = 1;
            this.listPaymentForDjbg.Insert(0, all);
            all = new PelvaVia.Catering.Models.payment();
            // 只显示主类型的
            all.pmname = System.Windows.Application.Current.TryFindResource("str_Gift").ToString();
            all.pmtype = 1;
            // Checking this box puts -666 into djbg_pmids alongside any real pmids.
            all.pmid = -666;
            this.listPaymentForDjbg.Insert(1, all);
            // Same type filter and 17 to 20 exclusion as LoadPayMentForHycz; the first box checked
            // afterwards is All.
            foreach (PelvaVia.Catering.Models.payment Item in this.listPaymentForDjbg) {
                if (((((Item.pmtype == 7) 
                            || (Item.pmtype == 1)) 
                            || (Item.pmtype == 3)) 
                            || (Item.pmtype == 12))) {
                    if (((Item.pmid >= 17) 
                                && (Item.pmid <= 20))) {
                        continue;
                    }
                    System.Windows.Controls.CheckBox payment = new System.Windows.Controls.CheckBox();
                    payment.Content = Item.pmname;
                    payment.Tag = Item;
                    // 标识集合为空 1：表示空
                    payment.Uid = "0";
                    payment.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                    payment.Checked += new System.Windows.RoutedEventHandler(this.Cb_pmdjbg_Checked);
                    payment.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_pmdjbg_Unchecked);
                    payment.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_pmdjbg_TouchDown);
                    this.wp_djbgpayment.Children.Add(payment);
                }
            }
            // 默认选中“全部”
            if ((this.wp_djbgpayment.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_djbgpayment.Children[0])).IsChecked = true;
            }
        }
        
        /// <summary>
        /// Same touch toggle as Cb_pmhycz_TouchDown, applied to the djbg boxes, with the same
        /// swallowed exception when IsChecked is null.
        /// </summary>
        private void Cb_pmdjbg_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        this.Cb_pmdjbg_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_pmdjbg_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
        
        /// <summary>
        /// Rebuilds djbg_pmids from the pmids of the checked boxes, but leaves the list empty when
        /// the box being unchecked is All. Cb_pmdjbg_Checked depends on that empty list when it
        /// unchecks All.
        /// </summary>
        private void Cb_pmdjbg_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            this.djbg_pmids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            System.Windows.Controls.WrapPanel pm = (cb.Parent as System.Windows.Controls.WrapPanel);
            if ((cb.Content.ToString() != System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                foreach (object item in pm.Children) {
                    System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                    if (cbItem.IsChecked.Value) {
                        int id = (cbItem.Tag as PelvaVia.Catering.Models.payment).pmid;
                        this.djbg_pmids.Add(id);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same mutual exclusion of All and specific entries for djbg_pmids, where an empty list
        /// means All and All is recognized by its text.
        /// </summary>
        private void Cb_pmdjbg_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            this.txt_focus.Focus();
            this.djbg_pmids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            cb.IsChecked = true;
            if ((cb.Content.ToString() == System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                    if ((item is System.Windows.Controls.CheckBox)) {
                        System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                        if ((cbItem.Content.ToString() 
                                    != System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                            cbItem.IsChecked = false;
                        }
                    }
                }
                // Unchecking the other boxes ran Cb_pmdjbg_Unchecked with a non-All sender, which
                // added the checked All box's pmid, so the list is emptied again.
                this.djbg_pmids = new System.Collections.Generic.List<int>();
            }
            else {
                // Unlike the hycz handler, this loop goes on after unchecking All. That unchecking
                // raised Cb_pmdjbg_Unchecked, which replaced djbg_pmids with a new empty list, and
                // the later checked boxes add their ids to that new list. For example, checking
                // Gift while All is checked ends with djbg_pmids = [-666].
                foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                    if ((item is System.Windows.Controls.CheckBox)) {
                        System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                        if (cbItem.IsChecked.Value) {
                            if ((cbItem.Content.ToString() 
                                        == System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                                cbItem.IsChecked = false;
                            }
                            else {
                                int id = (cbItem.Tag as PelvaVia.Catering.Models.payment).pmid;
                                this.djbg_pmids.Add(id);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fetches departments with reportService.CostDepartment(true) and passes the list to
        /// LoadDept only when code is "0". A null response leaves code and msg empty, which leads
        /// to the message box with an empty message. Any exception, including one thrown inside
        /// LoadDept, is logged as the localized failure text followed by the message and stack
        /// trace.
        /// </summary>
        private void LoadCostDept() {
            // 加载成本部门
            try {
                string code = "";
                string msg = "";
                PelvaVia.Catering.Models.Returns.DepartmentReturnsModel departmentTextModel = this.reportService.CostDepartment(true);
                if ((departmentTextModel != null)) {
                    code = departmentTextModel.code;
                    msg = departmentTextModel.msg;
                }
                if ((code == "0")) {
                    System.Collections.Generic.List<PelvaVia.Catering.Models.Returns.DepartmentReturns> dept = departmentTextModel.list;
                    this.LoadDept(dept);
                }
                else {
                    // Any non-"0" code shows the service's msg text in a modal box owned by this
                    // window.
                    MsgBox msgBox = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), msg, PelvaVia.Catering.WpfControls.MsgBoxButton.OK, PelvaVia.Catering.WpfControls.MsgBoxImage.Information);
                    msgBox.Owner = this;
                    msgBox.ShowDialog();
                    msgBox.ShowInTaskbar = false;
                }
            }
            catch (System.Exception err) {
                this.WriteLog((System.Windows.Application.Current.TryFindResource("str_Failedtogettheproductdepartment").ToString() 
                                + (err.Message + err.StackTrace)));
            }
        }
        
        /// <summary>
        /// Inserts an "All" entry with cdid 0 into the list passed in, then adds one checkbox per
        /// department to wp_cpxsdept, each with its cdid as an int Tag. A null list throws at the
        /// Insert, which LoadCostDept catches and logs. The first box is checked at the end, which
        /// raises Cb_Dept_Checked and sets cpxs_cdids empty and cpxs_deptnames to the All text.
        /// </summary>
        private void LoadDept(System.Collections.Generic.List<PelvaVia.Catering.Models.Returns.DepartmentReturns> dept) {
            PelvaVia.Catering.Models.Returns.DepartmentReturns all = new PelvaVia.Catering.Models.Returns.DepartmentReturns();
            all.cdid = 0;
            all.cdname = System.Windows.Application.Current.TryFindResource("str_All").ToString();
            dept.Insert(0, all);
            foreach (PelvaVia.Catering.Models.Returns.DepartmentReturns Item in dept) {
                System.Windows.Controls.CheckBox department = new System.Windows.Controls.CheckBox();
                department.Content = Item.cdname;
                department.Tag = Item.cdid;
                // 标识集合为空 1：表示空
                department.Uid = "0";
                department.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                department.Checked += new System.Windows.RoutedEventHandler(this.Cb_Dept_Checked);
                department.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_Dept_Unchecked);
                department.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_dept_TouchDown);
                this.wp_cpxsdept.Children.Add(department);
            }
            // 默认选中“全部”
            if ((this.wp_cpxsdept.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_cpxsdept.Children[0])).IsChecked = true;
            }
        }
        
        /// <summary>
        /// Touch toggle for the department boxes. Setting IsChecked raises the matching handler,
        /// which is then called again directly. A null IsChecked throws at .Value, and the empty
        /// catch swallows it.
        /// </summary>
        private void Cb_dept_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        this.Cb_Dept_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_Dept_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
        
        /// <summary>
        /// Rebuilds cpxs_cdids and the comma-terminated cpxs_deptnames from every checked box.
        /// Unlike the payment version, it rebuilds even when All is the box being unchecked; All is
        /// then unchecked itself and so is left out. Every child is cast to CheckBox and its Tag
        /// parsed as an int.
        /// </summary>
        private void Cb_Dept_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            // 聚焦
            this.txt_focus.Focus();
            this.cpxs_deptnames = "";
            this.cpxs_cdids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            System.Windows.Controls.WrapPanel dept = (cb.Parent as System.Windows.Controls.WrapPanel);
            foreach (object item in dept.Children) {
                System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                if (cbItem.IsChecked.Value) {
                    int id = int.Parse(cbItem.Tag.ToString());
                    this.cpxs_cdids.Add(id);
                    this.cpxs_deptnames = (this.cpxs_deptnames 
                                + (cbItem.Content.ToString() + ","));
                }
            }
        }
        
        /// <summary>
        /// Keeps All and specific departments mutually exclusive, as Cb_Pm_Checked does for
        /// payments. An empty cpxs_cdids together with cpxs_deptnames equal to the All text means
        /// no department filter.
        /// </summary>
        private void Cb_Dept_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            // 聚焦
            this.txt_focus.Focus();
            this.cpxs_deptnames = "";
            this.cpxs_cdids = new System.Collections.Generic.List<int>();
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            cb.IsChecked = true;
            if ((cb.Content.ToString() == System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                    if ((item is System.Windows.Controls.CheckBox)) {
                        System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                        if ((cbItem.Content.ToString() 
                                    != System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                            cbItem.IsChecked = false;
                        }
                    }
                }
                // Unchecking the other boxes ran Cb_Dept_Unchecked, which added the still-checked
                // All box's cdid 0 and name, so both fields are reset here to the All state.
                this.cpxs_cdids = new System.Collections.Generic.List<int>();
                this.cpxs_deptnames = System.Windows.Application.Current.TryFindResource("str_All").ToString();
                return;
            }
            // Example: with All checked, checking cdid 2 named Kitchen reaches All first and
            // unchecks it, ending with cpxs_cdids = [2] and cpxs_deptnames = "Kitchen,".
            foreach (object item in (cb.Parent as System.Windows.Controls.WrapPanel).Children) {
                if ((item is System.Windows.Controls.CheckBox)) {
                    System.Windows.Controls.CheckBox cbItem = (item as System.Windows.Controls.CheckBox);
                    if (cbItem.IsChecked.Value) {
                        if ((cbItem.Content.ToString() 
                                    == System.Windows.Application.Current.TryFindResource("str_All").ToString())) {
                            cbItem.IsChecked = false;
                            // The Unchecked handler has now rebuilt the ids and names from every checked box.
                            return;
                        }
                        else {
                            int id = int.Parse(cbItem.Tag.ToString());
                            this.cpxs_cdids.Add(id);
                            this.cpxs_deptnames = (this.cpxs_deptnames 
                                        + (cbItem.Content.ToString() + ","));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds three business-location panels from the same data, wp_zdcxbl, wp_cpxsbl and
        /// wp_yyrbbl, each with an "All" entry with blid 0 first. Each box has its location blid as
        /// its Tag. Each panel's boxes are wired only to that panel's handlers, so a check in one
        /// panel does not change the others. A null list yields panels holding only All.
        /// </summary>
        private void LoadBusinessloc(System.Collections.Generic.List<PelvaVia.Catering.Models.businessloc> businesslocList) {
            this.listBl = new System.Collections.Generic.List<PelvaVia.Catering.Models.businessloc>();
            if ((businesslocList != null)) {
                // listBl is a new list, but it holds the same location objects that were passed
                // in.
                foreach (PelvaVia.Catering.Models.businessloc dr in businesslocList) {
                    this.b = new PelvaVia.Catering.Models.businessloc();
                    this.b = dr;
                    this.listBl.Add(this.b);
                }
            }
            PelvaVia.Catering.Models.businessloc all = new PelvaVia.Catering.Models.businessloc();
            all.blid = 0;
            all.blname = System.Windows.Application.Current.TryFindResource("str_All").ToString();
            this.listBl.Insert(0, all);
            // Each location gets a separate CheckBox per panel because a WPF element can have only
            // one parent panel.
            foreach (PelvaVia.Catering.Models.businessloc Item in this.listBl) {
                System.Windows.Controls.CheckBox cb_zdcx = new System.Windows.Controls.CheckBox();
                System.Windows.Controls.CheckBox cb_cpxs = new System.Windows.Controls.CheckBox();
                System.Windows.Controls.CheckBox cb_yyrb = new System.Windows.Controls.CheckBox();
                cb_zdcx.Content = Item.blname;
                cb_cpxs.Content = Item.blname;
                cb_yyrb.Content = Item.blname;
                cb_zdcx.Tag = Item.blid;
                cb_cpxs.Tag = Item.blid;
                cb_yyrb.Tag = Item.blid;
                // 标识集合为空 1：表示空
                cb_zdcx.Uid = "0";
                cb_cpxs.Uid = "0";
                cb_yyrb.Uid = "0";
                cb_zdcx.Checked += new System.Windows.RoutedEventHandler(this.Cb_Zdcx_Checked);
                cb_zdcx.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_Zdcx_Unchecked);
                cb_zdcx.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_zdcx_TouchDown);
                cb_cpxs.Checked += new System.Windows.RoutedEventHandler(this.Cb_Cpxs_Checked);
                cb_cpxs.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_Cpxs_Unchecked);
                cb_cpxs.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_cpxs_TouchDown);
                cb_yyrb.Checked += new System.Windows.RoutedEventHandler(this.Cb_Yyrb_Checked);
                cb_yyrb.Unchecked += new System.Windows.RoutedEventHandler(this.Cb_Yyrb_Unchecked);
                cb_yyrb.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Cb_yyrb_TouchDown);
                cb_zdcx.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                cb_cpxs.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                cb_yyrb.Style = ((System.Windows.Style)(this.FindResource("cb_styleReport")));
                this.wp_zdcxbl.Children.Add(cb_zdcx);
                this.wp_cpxsbl.Children.Add(cb_cpxs);
                this.wp_yyrbbl.Children.Add(cb_yyrb);
            }
            // 默认选中“全部”
            if ((this.wp_zdcxbl.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_zdcxbl.Children[0])).IsChecked = true;
            }
            // The default All check is made once per panel, so each panel's Checked handler runs
            // with its own first box as sender.
            if ((this.wp_cpxsbl.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_cpxsbl.Children[0])).IsChecked = true;
            }
            if ((this.wp_yyrbbl.Children.Count > 0)) {
                ((System.Windows.Controls.CheckBox)(this.wp_yyrbbl.Children[0])).IsChecked = true;
            }
        }
        
        /// <summary>
        /// Touch toggle for the wp_yyrbbl boxes. Setting IsChecked raises Cb_Yyrb_Checked or
        /// Cb_Yyrb_Unchecked through the subscriptions made in LoadBusinessloc, and the same
        /// handler is then called again directly. A null IsChecked throws at .Value, and the empty
        /// catch ends the touch with no change.
        /// </summary>
        private void Cb_yyrb_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        this.Cb_Yyrb_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_Yyrb_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
        
        /// <summary>
        /// Same touch toggle for the wp_cpxsbl boxes, using Cb_Cpxs_Checked and Cb_Cpxs_Unchecked,
        /// which run once through the event and once through the direct call.
        /// </summary>
        private void Cb_cpxs_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        this.Cb_Cpxs_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_Cpxs_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
        
        /// <summary>
        /// Same touch toggle for the wp_zdcxbl boxes, using Cb_Zdcx_Checked and Cb_Zdcx_Unchecked.
        /// Any exception, including one from an indeterminate box, is swallowed.
        /// </summary>
        private void Cb_zdcx_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            if ((e != null)) {
                e.Handled = true;
            }
            try {
                System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
                if ((cb != null)) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        this.Cb_Zdcx_Unchecked(cb, e);
                    }
                    else {
                        cb.IsChecked = true;
                        this.Cb_Zdcx_Checked(cb, e);
                    }
                }
            }
            catch (System.Exception err) {
            }
        }
    }
}
