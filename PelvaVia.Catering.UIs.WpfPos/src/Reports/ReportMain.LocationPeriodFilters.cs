/*
 * Builds the report window's filter panels and keeps the chosen ids and comma-joined captions in
 * form fields as boxes change. These panels are shift periods, shift types, and the handover-print
 * printer and document-type buttons. LoadPeriodTime fetches periods through BasicDataService and
 * fills three period panels, then always calls LoadClassType, which fills two shift-type panels
 * according to Public.shiftflag. LoadPrinterAndDocumentType fetches printers into the printer
 * panel, and checking a printer reloads the document-type panel from the cached lists. In the
 * Checked handlers shown here, the localized All box (str_All) excludes the others: checking All
 * unchecks the rest and empties the id list, and checking another box unchecks All. The touch
 * handlers toggle a box in code and then call the same Checked/Unchecked handler directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {

        /// <summary>
        /// 菜品销售统计、菜品销售班次统计时间段数据
        /// </summary>
        List<PeriodTimeListItem> periodTimes;

        #region 交班打印zd

        /// <summary>
        /// 交班打印机数据
        /// </summary>
        List<PrinterInfo> listPrinterInfo;

        /// <summary>
        /// 打印机对应单据类型全量，用于展开获取指定打印机对应单据类型
        /// </summary>
        List<DocumentTypeAll> listDTA;

        #endregion


        #region 指定菜品

        /// <summary>
        /// 营业日报班次
        /// </summary>
        private void Cb_Yyrb_Unchecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the yyrb selection after a box is cleared: both name fields and the id list
            // are reset first, then refilled from every box still checked in the same panel.
            if (e != null)
            {
                // Marking the event handled stops it from bubbling further up the element tree.
                e.Handled = true;
            }
            // Focus moves to txt_focus so the check box does not keep keyboard focus.
            txt_focus.Focus();
            yyrb_blids = new List<int>();
            yyrb_blidname = "";
            yyrb_blnames = "";
            CheckBox cb = sender as CheckBox;
            WrapPanel wp = cb.Parent as WrapPanel;

            // Unchecking the All box needs both tests, the current localized All caption and the
            // string Tag "0". It returns with the fields already emptied, so nothing stays
            // selected.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            // Every child of the panel is read as a CheckBox whose Tag parses as an int. Ids and
            // captions are appended in panel order, each caption followed by a comma. Example:
            // with boxes tagged 2 and 4 still checked, yyrb_blids becomes [2, 4] and each name
            // field ends with a trailing comma after the second caption.
            foreach (UIElement ui in wp.Children)
            {
                CheckBox item = ui as CheckBox;
                if (item.IsChecked.Value)
                {
                    int id = int.Parse(item.Tag.ToString());
                    yyrb_blids.Add(id);
                    // yyrb_blidname and yyrb_blnames receive identical text in this handler.
                    yyrb_blidname += (item.Content.ToString() + ",");
                    yyrb_blnames += (item.Content.ToString() + ",");
                }
            }
        }
        /// <summary>
        /// 菜品销售统计
        /// </summary>
        private void Cb_Cpxs_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same rebuild as Cb_Yyrb_Unchecked, writing only cpxs_blids and cpxs_blnames.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            cpxs_blnames = "";
            cpxs_blids = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wp = cb.Parent as WrapPanel;

            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            foreach (UIElement ui in wp.Children)
            {
                CheckBox item = ui as CheckBox;
                if (item.IsChecked.Value)
                {
                    int id = int.Parse(item.Tag.ToString());
                    cpxs_blids.Add(id);
                    cpxs_blnames += (item.Content.ToString() + ",");
                }
            }
        }

        /// <summary>
        /// 指定菜品统计
        /// </summary>
        private void Cb_Zdcx_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same rebuild as Cb_Yyrb_Unchecked, writing only zdcx_blids and zdcx_blnames.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            zdcx_blnames = "";
            zdcx_blids = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wp = cb.Parent as WrapPanel;

            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            foreach (UIElement ui in wp.Children)
            {
                CheckBox item = ui as CheckBox;
                if (item.IsChecked.Value)
                {
                    int id = int.Parse(item.Tag.ToString());
                    zdcx_blids.Add(id);
                    zdcx_blnames += (item.Content.ToString() + ",");
                }
            }
        }

        /// <summary>
        /// 选择营业日报班次
        /// </summary>
        private void Cb_Yyrb_Checked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the yyrb selection after a box is checked, keeping the All box and the
            // individual boxes mutually exclusive.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            yyrb_blids = new List<int>();
            yyrb_blidname = "";
            yyrb_blnames = "";
            CheckBox cb = sender as CheckBox;
            // Setting IsChecked matters when the handler is called directly, as the touch handlers
            // do. When the box raised Checked itself, it is already checked and nothing changes.
            cb.IsChecked = true;
            // Checking All unchecks every other box in the panel and leaves an empty id list
            // together with the All caption as the whole selection.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                WrapPanel wp = cb.Parent as WrapPanel;
                foreach (UIElement ui in wp.Children)
                {
                    if (ui is CheckBox)
                    {
                        CheckBox cbox = ui as CheckBox;
                        if (cbox.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbox.IsChecked = false;
                        }
                    }
                }
                // The field was reset to "" above, so += leaves exactly the All caption here.
                yyrb_blidname += cb.Content.ToString();
                yyrb_blnames = cb.Content.ToString();
                yyrb_blids = new List<int>();
                return;
            }
            else
            {
                // For any other box, the selection is rebuilt from all checked boxes. A checked
                // All box met on the way is unchecked and the collected values are reset, so
                // anything gathered before it is dropped. Example: panel [All, P1 (Tag 1), P2 (Tag
                // 2)] with All checked, user checks P2: All is cleared and the fields reset, then
                // P2 gives ids [2] and names "P2,".
                WrapPanel wp = cb.Parent as WrapPanel;
                foreach (UIElement ui in wp.Children)
                {
                    if (ui is CheckBox)
                    {
                        CheckBox cbox = ui as CheckBox;
                        if (cbox.IsChecked.Value)
                        {
                            if (cbox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbox.IsChecked = false;
                                yyrb_blids = new List<int>();
                                yyrb_blidname = ""; yyrb_blnames = "";
                            }
                            else
                            {

                                int id = int.Parse(cbox.Tag.ToString());
                                yyrb_blids.Add(id);
                                yyrb_blidname += (cbox.Content.ToString() + ",");
                                yyrb_blnames += (cbox.Content.ToString() + ",");

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 选择菜品销售统计
        /// </summary>
        private void Cb_Cpxs_Checked(object sender, RoutedEventArgs e)
        {
            // Same All/individual exclusion as Cb_Yyrb_Checked, for cpxs_blids and cpxs_blnames.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            cpxs_blnames = ""; cpxs_blids = new List<int>();
            CheckBox cb = sender as CheckBox;
            // Needed for direct calls from touch code; it has no effect when the box already
            // raised Checked.
            cb.IsChecked = true;
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                WrapPanel wp = cb.Parent as WrapPanel;
                foreach (UIElement ui in wp.Children)
                {
                    if (ui is CheckBox)
                    {
                        CheckBox cbox = ui as CheckBox;
                        if (cbox.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbox.IsChecked = false;
                        }
                    }
                }
                // The stored name comes from the resource rather than the box caption. The two are
                // equal whenever the All test above passed.
                cpxs_blnames = Application.Current.TryFindResource("str_All").ToString(); cpxs_blids = new List<int>();
                return;
            }
            else
            {
                // Rebuilds from every checked box. Meeting a checked All box unchecks it and
                // resets the fields before later boxes are added.
                WrapPanel wp = cb.Parent as WrapPanel;
                foreach (UIElement ui in wp.Children)
                {
                    if (ui is CheckBox)
                    {
                        CheckBox cbox = ui as CheckBox;
                        if (cbox.IsChecked.Value)
                        {
                            if (cbox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cpxs_blids = new List<int>();
                                cbox.IsChecked = false;
                                cpxs_blnames = "";
                            }
                            else
                            {

                                int id = int.Parse(cbox.Tag.ToString());
                                cpxs_blids.Add(id);
                                cpxs_blnames += (cbox.Content.ToString() + ",");

                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 选择指定菜品
        /// </summary>
        private void Cb_Zdcx_Checked(object sender, RoutedEventArgs e)
        {
            // Same All/individual exclusion as Cb_Yyrb_Checked, for zdcx_blids and zdcx_blnames.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            zdcx_blnames = "";
            zdcx_blids = new List<int>();
            CheckBox cb = sender as CheckBox;
            cb.IsChecked = true;
            // Choosing All unchecks the other boxes and stores the All caption with an empty id
            // list.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                WrapPanel wp = cb.Parent as WrapPanel;
                foreach (UIElement ui in wp.Children)
                {
                    if (ui is CheckBox)
                    {
                        CheckBox cbox = ui as CheckBox;
                        if (cbox.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbox.IsChecked = false;
                        }
                    }
                }
                zdcx_blnames = Application.Current.TryFindResource("str_All").ToString();
                zdcx_blids = new List<int>();
                return;
            }
            else
            {
                zdcx_blnames = "";
                zdcx_blids = new List<int>();
                // Ids are gathered in panel order, for example checked boxes tagged 5 and 7 give
                // [5, 7] and two comma-terminated captions.
                WrapPanel wp = cb.Parent as WrapPanel;
                foreach (UIElement ui in wp.Children)
                {
                    if (ui is CheckBox)
                    {
                        CheckBox cbox = ui as CheckBox;
                        if (cbox.IsChecked.Value)
                        {
                            if (cbox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbox.IsChecked = false;
                                zdcx_blnames = "";
                                zdcx_blids = new List<int>();
                            }
                            else
                            {

                                int id = int.Parse(cbox.Tag.ToString());
                                zdcx_blids.Add(id);
                                zdcx_blnames += (cbox.Content.ToString() + ",");

                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 交班打印zd
        /// <summary>
        /// 获取交班打印机、单据类型
        /// </summary>
        /// <returns></returns>
        private List<PrinterInfo> ApigetPrinterAndDocumentType()
        {
            // On reply code "0" the full document-type list is stored in listDTA as a side effect,
            // and the printer list is returned. Any other reply shows a modal message owned by
            // this window and returns null. An exception returns null with no message.
            try
            {
                BasicDataService bds = new BasicDataService();
                PrintInfoModel pim = bds.getPrintInfo(false);
                if (pim != null && pim.code == "0")
                {
                    // listDTA is assigned only here, so a failed call leaves its previous value in
                    // place.
                    listDTA = pim.printerinfobill;
                    return pim.list;
                }
                // When the response itself is null, pim?.msg passes null as the message text.
                MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), pim?.msg);
                mb.Owner = this;
                mb.ShowInTaskbar = false;
                mb.ShowDialog();
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 初始化打印机和单据类型
        /// </summary>
        void LoadPrinterAndDocumentType()
        {
            // A null or empty printer list leaves the printer panel untouched and skips loading
            // document types.
            listPrinterInfo = ApigetPrinterAndDocumentType();
            if (listPrinterInfo != null && listPrinterInfo.Count() > 0)
            {
                // A pseudo-printer with an empty pdguid and the All caption goes first. Its empty
                // Tag later makes LoadDocumentType list every document type.
                listPrinterInfo.Insert(0, new PrinterInfo() { pdguid = "",pdname = Application.Current.TryFindResource("str_All").ToString() });
                foreach (PrinterInfo pi in listPrinterInfo)
                {
                    // wp_dyrzPrint is not cleared beforehand, so each call appends another set of
                    // printer buttons.
                    RadioButton rb = new RadioButton();
                    rb.Content = pi.pdname;
                    rb.Tag = pi.pdguid;
                    rb.Uid = "0";
                    rb.Style = (Style)FindResource("rb_styleReport");
                    // Both Checked and TouchDown go to rdo_printer_Checked. TouchEventArgs derives
                    // from RoutedEventArgs, so one method serves both events.
                    rb.Checked += rdo_printer_Checked;
                    rb.TouchDown += rdo_printer_Checked;

                    wp_dyrzPrint.Children.Add(rb);
                }
                // Checking the first (All) button raises Checked, which already loads the full
                // document-type list. The explicit call below runs it again, and because
                // LoadDocumentType clears the panel first the list is not doubled.
                if (wp_dyrzPrint.Children.Count > 0)
                {
                    (wp_dyrzPrint.Children[0] as RadioButton).IsChecked = true;
                }
                LoadDocumentType("");
            }
        }

        void LoadDocumentType(string printerID)
        {
            try
            {
                // Clearing first makes each call replace the document-type buttons instead of
                // appending to them.
                wp_dyrzDocumentType.Children.Clear();
                //额外增加全部单据类型
                RadioButton rb1 = new RadioButton();
                // The All document type with an empty Tag is always the first button, whatever
                // printer is chosen.
                rb1.Content = Application.Current.TryFindResource("str_All").ToString();
                rb1.Tag = "";
                rb1.Uid = "0";
                rb1.Style = (Style)FindResource("rb_styleReport");
                wp_dyrzDocumentType.Children.Add(rb1);

                // An empty printerID, from the All printer, lists every entry of listDTA. Any
                // other id lists only that printer's own printerdevicetypebillList.
                if (printerID == "")
                {
                    if (listDTA != null && listDTA.Count > 0)
                    {
                        foreach (DocumentTypeAll dta in listDTA)
                        {
                            RadioButton rb = new RadioButton();
                            rb.Content = dta.pibaliasname;
                            rb.Tag = dta.pibguid;
                            rb.Uid = "0";
                            rb.Style = (Style)FindResource("rb_styleReport");
                            wp_dyrzDocumentType.Children.Add(rb);
                        }
                    }
                }
                else if (listPrinterInfo != null && listPrinterInfo.Count() > 0)
                {
                    foreach (PrinterInfo pi in listPrinterInfo)
                    {
                        // Only the first printer whose pdguid matches is used; the break skips any
                        // later duplicate.
                        if (pi.pdguid == printerID)
                        {
                            foreach (DocumentType dt in pi.printerdevicetypebillList)
                            {
                                RadioButton rb = new RadioButton();
                                rb.Content = dt.pibaliasname;
                                rb.Tag = dt.pibguid;
                                rb.Uid = "0";
                                rb.Style = (Style)FindResource("rb_styleReport");
                                wp_dyrzDocumentType.Children.Add(rb);
                            }

                            break;
                        }
                    }
                }
                // The All button added above is always present here, so it becomes the selected
                // button after every reload.
                if (wp_dyrzDocumentType.Children.Count > 0)
                {
                    (wp_dyrzDocumentType.Children[0] as RadioButton).IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged through WriteLog. Buttons already added before the
                // failure stay in the panel.
                WriteLog("LoadDocumentType出错：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles both a click-check and a touch on a printer button by reloading the document
        /// types for that printer.
        /// </summary>
        void rdo_printer_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton rdo = sender as RadioButton;
            // On touch the button may not be checked yet. Setting it raises Checked, which runs
            // this handler once more, and each run rebuilds the document-type panel from scratch.
            rdo.IsChecked = true;

            // The Tag holds the printer's pdguid, or "" for the All button.
            string printerID = rdo.Tag.ToString();
            LoadDocumentType(printerID);
        }
        #endregion


        #region 时间段
        /// <summary>
        /// 加载时间段
        /// </summary>
        /// <returns></returns>
        private List<GetPeriodTimeReturn> ApigetPeriodTime()
        {
            // A null response returns null without any message, and only a reply code other than
            // "0" shows the server's msg in a modal box. Exceptions also return null silently.
            try
            {
                BasicDataService bds = new BasicDataService();
                PeriodResponseModel pim = bds.GetPeriodTime(true);
                if (pim == null)
                {
                    return null;
                }
                if (pim.code != "0")
                {
                    MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), pim.msg);
                    mb.Owner = this;
                    mb.ShowInTaskbar = false;
                    mb.ShowDialog();
                    return null;
                }
                return pim.list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 加载时间段，营业日报、营业班次日报和菜品销售统计、菜品销售班次统计展示不一样
        /// </summary>
        void LoadPeriodTime()
        {
            // The raw reply is kept in the periodTimeReturns field and is null when the fetch
            // fails.
            periodTimeReturns = ApigetPeriodTime();
            // periodTimes is never null after this line, so the block below always runs. The "All" box
            // is added to each period panel even when the period fetch fails.
            this.periodTimes = new List<PeriodTimeListItem>();
            if (periodTimeReturns != null && periodTimeReturns.Count() > 0)
            {
                // Only the first returned record is read. Its five numbered id/name pairs become
                // five list items in that order, so a successful reply always yields five periods,
                // whatever their values.
                GetPeriodTimeReturn pt = periodTimeReturns[0];
                 this.periodTimes.Add(new PeriodTimeListItem() { ptid = pt.ptid, ptname = pt.ptname });
                 this.periodTimes.Add(new PeriodTimeListItem() { ptid = pt.ptid2, ptname = pt.ptname2 });
                 this.periodTimes.Add(new PeriodTimeListItem() { ptid = pt.ptid3, ptname = pt.ptname3 });
                 this.periodTimes.Add(new PeriodTimeListItem() { ptid = pt.ptid4, ptname = pt.ptname4 });
                 this.periodTimes.Add(new PeriodTimeListItem() { ptid = pt.ptid5, ptname = pt.ptname5 });
            }
            if (this.periodTimes != null)
            {
                // The All entry goes in at index 0 without a ptid, so its Tag holds that
                // property's default value.
                this.periodTimes.Insert(0, new PeriodTimeListItem() { ptname = Application.Current.TryFindResource("str_All").ToString() }) ;
                foreach (PeriodTimeListItem timetask in this.periodTimes)
                {
                    // Each period gets three separate CheckBox instances, one per panel, because a
                    // WPF element can have only one parent.
                    CheckBox cb = new CheckBox();
                    cb.Content = timetask.ptname;
                    cb.Tag = timetask.ptid;
                    cb.Uid = "0";
                    cb.Style = (Style)FindResource("cb_styleReport");
                    cb.Checked += cb_yyrbpt_Checked;
                    cb.Unchecked += cb_yyrbpt_Unchecked;
                    cb.TouchDown += Cb_yyrbpt_TouchDown;//触屏
                    wp_yyrbpt.Children.Add(cb);

                    CheckBox cb1 = new CheckBox();
                    cb1.Content = timetask.ptname;
                    cb1.Tag = timetask.ptid;
                    cb1.Uid = "0";
                    cb1.Style = (Style)FindResource("cb_styleReport");
                    cb1.Checked += cb_cpxspt_Checked;
                    cb1.Unchecked += cb_cpxspt_Unchecked;
                    cb1.TouchDown += Cb_cpxspt_TouchDown;
                    wp_cpxspt.Children.Add(cb1);

                    CheckBox cb2 = new CheckBox();
                    cb2.Content = timetask.ptname;
                    cb2.Tag = timetask.ptid;
                    cb2.Uid = "0";
                    cb2.Style = (Style)FindResource("cb_styleReport");
                    cb2.Checked += cb_cpxspt_Checked;
                    cb2.Unchecked += cb_cpxspt_Unchecked;
                    // Boxes in wp_zdxcpt share the cpxs Checked/Unchecked handlers but have their
                    // own touch handler.
                    cb2.TouchDown += Cb_zdxcpt_TouchDown;
                    wp_zdxcpt.Children.Add(cb2);
                }
                // Checking the first box, All, in each panel raises its Checked handler, so every
                // period panel starts with All selected.
                if (wp_yyrbpt.Children.Count > 0)
                {
                    (wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;
                }
                if (wp_cpxspt.Children.Count > 0)
                {
                    (wp_cpxspt.Children[0] as CheckBox).IsChecked = true;
                }
                if (wp_zdxcpt.Children.Count > 0)
                {
                    (wp_zdxcpt.Children[0] as CheckBox).IsChecked = true;
                }
            }

            // The shift-type choices are shown only when Public.shiftflag is 1 or more. Any
            // exception from setting their visibility is ignored.
            if (Public.shiftflag >= 1)
            {
                try
                {
                    rbClassType.Visibility = Visibility.Visible;
                    rb_cpxsct.Visibility = Visibility.Visible;
                }
                catch
                { }
            }
            // LoadClassType runs on every path, including after a failed period fetch.
            LoadClassType();
        }

        /// <summary>
        /// 触屏事件
        /// </summary>
        private void Cb_zdxcpt_TouchDown(object sender, TouchEventArgs e)
        {
            // Marking the touch handled keeps WPF from promoting it to mouse input, so the box is
            // toggled only by the code below and not again by a click.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The box is toggled by hand and the matching handler is called directly with the
                // touch args. Any exception is swallowed with no message.
                CheckBox cbox = sender as CheckBox;
                if (cbox != null)
                {
                    if (cbox.IsChecked.Value)
                    {
                        cbox.IsChecked = false;
                        cb_cpxspt_Unchecked(cbox, e);
                    }
                    else
                    {
                        cbox.IsChecked = true;
                        cb_cpxspt_Checked(cbox, e);
                    }
                }
            }
            catch (Exception)
            { }

        }

        private void Cb_cpxspt_TouchDown(object sender, TouchEventArgs e)
        {
            // Same touch toggle as Cb_zdxcpt_TouchDown, for the boxes in wp_cpxspt.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox cbox = sender as CheckBox;
                if (cbox != null)
                {
                    if (cbox.IsChecked.Value)
                    {
                        cbox.IsChecked = false;
                        cb_cpxspt_Unchecked(cbox, e);
                    }
                    else
                    {
                        cbox.IsChecked = true;
                        cb_cpxspt_Checked(cbox, e);
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// 营业日报时间段触屏事件
        /// </summary>
        private void Cb_yyrbpt_TouchDown(object sender, TouchEventArgs e)
        {
            // Same touch toggle, driving the yyrbpt Checked/Unchecked handlers for wp_yyrbpt.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox cbox = sender as CheckBox;
                if (cbox != null)
                {
                    // Checked boxes are cleared and cleared boxes are checked, so each touch flips
                    // the state once.
                    if (cbox.IsChecked.Value)
                    {
                        cbox.IsChecked = false;
                        cb_yyrbpt_Unchecked(cbox, e);
                    }
                    else
                    {
                        cbox.IsChecked = true;
                        cb_yyrbpt_Checked(cbox, e);
                    }
                }
            }
            catch (Exception)
            { }
        }
        #endregion

        #region 班次类型
        /// <summary>
        /// 加载班次类型
        /// </summary>
        void LoadClassType()
        {
            // The All box carries the string Tag "0", which the Unchecked handlers test to
            // recognise it. Shift boxes carry int Tags.
            CheckBox cbAll = new CheckBox();
            cbAll.Tag = "0";
            cbAll.Style = (Style)FindResource("cb_styleReport");
            cbAll.Content = Application.Current.TryFindResource("str_All").ToString();
            cbAll.Checked += cb_yyrbct_Checked;
            cbAll.Unchecked += cb_yyrbct_Unchecked;
            cbAll.TouchDown += CbAll_TouchDown;
            wp_yyrbct.Children.Add(cbAll);

            // A second, separate All box is created because the cpxs shift-type panel needs its
            // own element.
            CheckBox cbAll2 = new CheckBox();
            cbAll2.Tag = "0";
            cbAll2.Style = (Style)FindResource("cb_styleReport");
            cbAll2.Content = Application.Current.TryFindResource("str_All").ToString();
            cbAll2.Checked += cb_cpxsct_Checked;
            cbAll2.Unchecked += cb_cpxsct_Unchecked;
            cbAll2.TouchDown += CbAll_cpxs_TouchDown;
            wp_cpxsct.Children.Add(cbAll2);
            // Public.shiftflag 1 gives two shifts and 2 gives three. Any other value leaves only
            // the All boxes. The panels are not cleared, so each call appends another set.
            if (Public.shiftflag == 1)
            {
                //正常两班
                for (int i = 1; i <= 2; i++)
                {
                    CheckBox cb1 = new CheckBox();
                    CheckBox cb2 = new CheckBox();
                    if (i == 1)
                    {
                        cb1.Tag = i;
                        cb1.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
                        cb2.Tag = i;
                        cb2.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
                    }
                    if (i == 2)
                    {
                        // The second of two shifts gets Tag 3, not 2. For i = 2 the Tag is i + 1 =
                        // 3, the same Tag the night shift has in the three-shift layout.
                        cb1.Tag = i + 1;
                        cb1.Content = Application.Current.TryFindResource("str_NightShift").ToString();
                        cb2.Tag = i + 1;
                        cb2.Content = Application.Current.TryFindResource("str_NightShift").ToString();
                    }

                    // Each pair gets its own box in each panel: cb1 goes to wp_yyrbct and cb2 goes
                    // to wp_cpxsct.
                    cb1.Style = (Style)FindResource("cb_styleReport");
                    cb2.Style = (Style)FindResource("cb_styleReport");

                    cb1.Checked += cb_yyrbct_Checked;
                    cb1.Unchecked += cb_yyrbct_Unchecked;
                    cb1.TouchDown += CbAll_TouchDown;

                    wp_yyrbct.Children.Add(cb1);



                    cb2.Checked += cb_cpxsct_Checked;
                    cb2.Unchecked += cb_cpxsct_Unchecked;
                    cb2.TouchDown += CbAll_cpxs_TouchDown;
                    wp_cpxsct.Children.Add(cb2);
                }
            }
            if (Public.shiftflag == 2)
            {
                // With three shifts the Tags equal i: morning 1, middle 2, night 3.
                for (int i = 1; i <= 3; i++)
                {
                    CheckBox cb1 = new CheckBox();
                    CheckBox cb2 = new CheckBox();
                    cb1.Tag = i;
                    cb2.Tag = i;
                    if (i == 1)
                    {
                        cb1.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
                        cb2.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
                    }
                    if (i == 2)
                    {
                        cb1.Content = Application.Current.TryFindResource("str_MiddleShift").ToString();
                        cb2.Content = Application.Current.TryFindResource("str_MiddleShift").ToString();
                    }
                    if (i == 3)
                    {
                        cb1.Content = Application.Current.TryFindResource("str_NightShift").ToString();
                        cb2.Content = Application.Current.TryFindResource("str_NightShift").ToString();
                    }

                    cb1.Style = (Style)FindResource("cb_styleReport");
                    cb2.Style = (Style)FindResource("cb_styleReport");

                    cb1.Checked += cb_yyrbct_Checked;
                    cb1.Unchecked += cb_yyrbct_Unchecked;
                    cb1.TouchDown += CbAll_TouchDown;

                    cb2.Checked += cb_cpxsct_Checked;
                    cb2.Unchecked += cb_cpxsct_Unchecked;
                    cb2.TouchDown += CbAll_cpxs_TouchDown;

                    wp_yyrbct.Children.Add(cb1);
                    wp_cpxsct.Children.Add(cb2);
                }
            }
            // Checking the All box at index 0 raises its Checked handler, so both shift-type
            // panels start on All.
            if (wp_yyrbct.Children.Count > 0)
            {
                (wp_yyrbct.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_cpxsct.Children.Count > 0)
            {
                (wp_cpxsct.Children[0] as CheckBox).IsChecked = true;
            }
        }

        /// <summary>
        /// 菜品销售班次统计，全部触屏事件
        /// </summary>
        private void CbAll_cpxs_TouchDown(object sender, TouchEventArgs e)
        {
            // Same touch toggle as the period panels, driving the cpxsct handlers. Despite the
            // name, it is attached to every box in wp_cpxsct, not only All.
            if (e != null)
            {
                e.Handled= true;
            }
            try
            {
                CheckBox cbox = sender as CheckBox;
                if (cbox != null)
                {
                    // The box is flipped in code and the handler is called directly, and any
                    // exception is swallowed.
                    if (cbox.IsChecked.Value)
                    {
                        cbox.IsChecked = false;
                        cb_cpxsct_Unchecked(cbox, e);
                    }
                    else
                    {
                        cbox.IsChecked = true;
                        cb_cpxsct_Checked(cbox, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 营业班次日报全部触屏事件
        /// </summary>
        private void CbAll_TouchDown(object sender, TouchEventArgs e)
        {
            // Touch toggle for every box in wp_yyrbct, including the shift boxes, calling the
            // yyrbct handlers directly.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox cbox = sender as CheckBox;
                if (cbox != null)
                {
                    if (cbox.IsChecked.Value)
                    {
                        cbox.IsChecked = false;
                        cb_yyrbct_Unchecked(cbox, e);
                    }
                    else
                    {
                        cbox.IsChecked = true;
                        cb_yyrbct_Checked(cbox, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 班次日报班次类型
        /// </summary>
        private void cb_yyrbct_Unchecked(object sender, RoutedEventArgs e)
        {
            // Rebuilds yyrbct_stid and yyrb_ctnames from the boxes still checked. Unchecking the
            // All box leaves both empty.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            yyrb_ctnames = "";
            yyrbct_stid = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wp = cb.Parent as WrapPanel;

            // Shift boxes have int Tags 1 to 3, whose ToString is never "0", so only the All box
            // takes this return.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            // Example with three shifts: morning (1) and night (3) still checked give stid [1, 3]
            // and ctnames holding both captions, each followed by a comma.
            foreach (UIElement ui in wp.Children)
            {
                CheckBox item = ui as CheckBox;
                if (item.IsChecked.Value)
                {
                    int id = int.Parse(item.Tag.ToString());
                    yyrbct_stid.Add(id);
                    yyrb_ctnames += (item.Content.ToString() + ",");
                }
            }
        }
        /// <summary>
        /// 菜品销售统计班次类型
        /// </summary>
        private void cb_cpxsct_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same rebuild for the cpxs shift-type panel, writing cpxsct_stid and cpxs_ctnames.
            if (e != null)
            {
                e.Handled = true;
            }
            txt_focus.Focus();
            cpxs_ctnames = "";
            cpxsct_stid = new List<int>();
            CheckBox cb = sender as CheckBox;
            WrapPanel wp = cb.Parent as WrapPanel;

            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && cb.Tag.ToString() == "0")
            {
                return;
            }
            // Ids follow panel order, for example morning and night in the two-shift layout give
            // [1, 3].
            foreach (UIElement ui in wp.Children)
            {
                CheckBox item = ui as CheckBox;
                if (item.IsChecked.Value)
                {
                    int id = int.Parse(item.Tag.ToString());
                    cpxsct_stid.Add(id);
                    cpxs_ctnames += (item.Content.ToString() + ",");
                }
            }

        }
        #endregion
    }

}
