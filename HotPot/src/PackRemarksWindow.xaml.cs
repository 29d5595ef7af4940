/*
 * Shows a dialog for picking a dish's remarks. The constructor loads report categories and remark
 * dictionaries from HotPotService, then places one of two remark controls into grdBz under the
 * name "RemarkCtl". RcRemarksControl is used when the dish's category has remark groups; otherwise
 * RemarksControl is used. Confirming finds whichever control was registered, checks the group
 * selection counts for the grouped control, and raises OnSuccessed with the chosen remarks, the
 * free text and a flag. Cancelling raises OnSuccessed with empty values. A popup keyboard for the
 * free-text box is built on load unless a full keyboard is configured.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace HotPot
{
    /// <summary>
    /// PackRemarksWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PackRemarksWindow : Window
    {
        /// <summary>
        /// Flat remark entries and their types, both filled from RemarkLoad(3) and used only when
        /// the dish's category has no remark groups.
        /// </summary>
        List<dictionary> remarkList = new List<dictionary>();
        List<dictionaryTypeClass> remarkTypeList = new List<dictionaryTypeClass>();
        List<reportcategory> reportcategoryLists_V2 = new List<reportcategory>();
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Receives the chosen remarks, the free-text box content and a flag that is 0 or 1.
        /// </summary>
        public delegate void OnSuccessHandler(List<Remarks> remaksList, string remarkTmps, int dengJiaoFlag);
        Popup popupKeyboards;
        TextBox focusedTextBox;
        private DishesClass DishesCls;
        /// <summary>
        /// Rebuilt from scratch on every confirm, so an attempt that fails validation leaves
        /// nothing behind.
        /// </summary>
        List<Remarks> remarkOutList = new List<Remarks>();
        private RemarksControl Remark;
        /// <summary>
        /// Copied from the control's privateDengJiaoFlag on confirm; it is reset to 0 first.
        /// </summary>
        int dengJiaoOutFlag = 0;
        /// <summary>
        /// allRemarkFlag works differently on the two paths. On the grouped path it is passed on as
        /// DengJiaoVisibilityBool. On the flat path, true keeps every remark entry and false drops
        /// those with dnid 9999.
        /// </summary>
        public PackRemarksWindow(DishesClass dishesClass, bool allRemarkFlag)
        {
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;

            reportcategoryLists_V2 = new HotPotService().reportcategory_Load_V2();
            Tuple<List<dictionary>, List<dictionaryTypeClass>> remarks = new HotPotService().RemarkLoad(3);
            remarkList = remarks.Item1;
            remarkTypeList = remarks.Item2;
            DishesCls = dishesClass;
            FormTitleName.Content = dishesClass.dishesName + System.Windows.Application.Current.TryFindResource("str_Notes").ToString();

            if (allRemarkFlag == true)
            {
                // Keeps only the categories that have at least one remark group and whose rcid
                // matches the dish's category.
                List<reportcategory> dishSecendListTmp = this.reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == DishesCls.dishesRcid).ToList();
                if (dishSecendListTmp.Count > 0)
                {
                    // The grouped control is added through the dispatcher at Render priority, so
                    // it appears after the constructor returns. The flat control is added
                    // synchronously.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, true);
                }
                else
                {
                    LoadGridRemarkControl(remarkTypeList, remarkList, dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                }
            }
            else
            {
                List<reportcategory> dishSecendListTmp = this.reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == DishesCls.dishesRcid).ToList();
                if (dishSecendListTmp.Count > 0)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, false);
                }
                else
                {
                    LoadGridRemarkControl(remarkTypeList, remarkList.Where(o => o.dnid != 9999).ToList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                }
            }

            // Hidden, unlike Collapsed, keeps the free-text box's layout space while it is
            // invisible.
            if (Public.IsOpenCustomRemarks == 0)
            {
                txtbQtBzx.Visibility = Visibility.Hidden;
            }
        }

        private delegate void delegateDishesRcRemarkWindow(List<reportcategory> dishSecendList, bool DengJiaoVisibilityBool);
        private void DishesEditorLoadRemark(List<reportcategory> dishSecendListTmp, bool DengJiaoVisibilityBool)
        {
            LoadGridRemarkControl(dishSecendListTmp, DishesCls.remark, DishesCls.remarkTemp, DishesCls.detailStatus, DengJiaoVisibilityBool);
        }

        private void LoadGridRemarkControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag, bool DengJiaoVisibilityBool)
        {
            RcRemarksControl m_remarkCtl = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, DengJiaoVisibilityBool);
            // Registering under "RemarkCtl" is what lets queding_Click find the control with
            // FindName. The constructor calls only one of the two loaders, so the name is
            // registered once per window.
            grdBz.RegisterName("RemarkCtl", m_remarkCtl);
            grdBz.Children.Add(m_remarkCtl);

            setTxtbQtBzx(remarktemps);
        }

        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            // A null remark string becomes "" for this control; the grouped loader passes its
            // string through unchanged.
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks == null ? "" : remarks, statusFlag);
            this.grdBz.RegisterName("RemarkCtl", Remark);
            this.grdBz.Children.Add(Remark);
            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// Splits on the full-width semicolon and joins the parts with no separator, so "a；b" shows
        /// as "ab". Null or empty input gives an empty box.
        /// </summary>
        private void setTxtbQtBzx(string remarktemps)
        {
            txtbQtBzx.Text = "";
            if ((remarktemps != "") && (remarktemps != null))
            {
                string[] remarktempsArray = (remarktemps.Split('；'));

                for (int i = 0; i < remarktempsArray.Length; i++)
                {
                    txtbQtBzx.Text = txtbQtBzx.Text + remarktempsArray[i];
                }
            }
            else
            {
                txtbQtBzx.Text = "";
            }

        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                // Cancelling reports an empty list, an empty string and flag 0 to the subscriber
                // before closing. If anything in the block throws, the catch still closes the
                // window.
                OnSuccessed(new List<Remarks>(), "", 0);
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                remarkOutList = new List<Remarks>();
                dengJiaoOutFlag = 0;
                // The registered control's type shows which loader ran in the constructor.
                if (grdBz.FindName("RemarkCtl") is RemarksControl)
                {
                    var remarkCtl = grdBz.FindName("RemarkCtl") as RemarksControl;
                    if (remarkCtl != null)
                    {
                        if (remarkCtl.privateDengJiaoFlag == 1)
                        {
                            dengJiaoOutFlag = 1;
                        }
                        else
                        {
                            dengJiaoOutFlag = 0;
                        };
                        // Each part of the semicolon-separated selection becomes a Remarks object
                        // with only dnname set. An empty selection string splits into one empty
                        // part, giving one entry with an empty name.
                        string[] strs = remarkCtl.privateSelectedRemark.Split('；');
                        for (int i = 0; i < strs.Length; i++)
                        {
                            remarkOutList.Add(new Remarks { dnname = strs[i] });
                        }
                    }

                }
                else if (grdBz.FindName("RemarkCtl") is RcRemarksControl)
                {
                    var remarkCtl = grdBz.FindName("RemarkCtl") as RcRemarksControl;
                    if (remarkCtl != null)
                    {
                        if (remarkCtl.privateDengJiaoFlag == 1)
                        {
                            dengJiaoOutFlag = 1;
                        }
                        else
                        {
                            dengJiaoOutFlag = 0;
                        }
                        // Validates each remark group against the entries checked for it, matched
                        // by group id. With selectflag 0, exactly selectcount entries must be
                        // checked. With selectflag 1, exactly one must be checked. Other
                        // selectflag values are not checked. For example, with selectcount 2 and
                        // one entry checked, a reminder naming the group is shown.
                        foreach (var item in remarkCtl.dishSecend.remarkgroups)
                        {
                            int count = 0;
                            if (item.selectflag == 0)
                            {
                                foreach (var rm in remarkCtl.CheckRemarksTmp)
                                {
                                    if (rm.Value == item.groupid)
                                    {
                                        count += 1;
                                    }
                                }

                                if (count != item.selectcount)
                                {
                                    (new SimpleReminder(string.Format(System.Windows.Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), item.remarktypename), 3)).ShowDialog();
                                    // Returning here leaves the dialog open and does not raise
                                    // OnSuccessed, so the user can correct the selection.
                                    return;
                                }
                            }
                            else if (item.selectflag == 1)
                            {
                                foreach (var rm in remarkCtl.CheckRemarksTmp)
                                {
                                    if (rm.Value == item.groupid)
                                    {
                                        count += 1;
                                    }
                                }

                                if (count != 1)
                                {
                                    (new SimpleReminder(string.Format(System.Windows.Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), item.remarktypename), 3)).ShowDialog();
                                    return;
                                }
                            }
                        }
                        // Removing each Key before adding it keeps a single copy per equal remark,
                        // in the order CheckRemarksTmp enumerates.
                        foreach (var remarkitem in remarkCtl.CheckRemarksTmp)
                        {
                            remarkOutList.Remove(remarkitem.Key);
                            remarkOutList.Add(remarkitem.Key);
                        }
                    }
                }

                // The free text is passed exactly as shown in the box. On the flat path the flag
                // comes from the flat control.
                OnSuccessed(remarkOutList, txtbQtBzx.Text, dengJiaoOutFlag);
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When a full keyboard is configured no popup is created. popupKeyboards then stays
            // null, which TextBox_MouseUp and CloseKeyboards check for.
            if (!Public.isFullKeyboard)
                this.CreateKeyboards(txtbQtBzx);
        }

        private void TextBox_MouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // The keyboard opens only if it is not already open, so repeated clicks do not
            // reposition it.
            if (!Public.isFullKeyboard && popupKeyboards != null && !popupKeyboards.IsOpen)
            {
                this.OpenKeyboards(sender as TextBox);
            }
        }

        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
                return;

            // Closing before changing PlacementTarget makes the popup reopen below the newly
            // targeted box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;

            this.focusedTextBox = tb;

            popupKeyboards.IsOpen = true;
            // When StaysOpen is false, a WPF Popup closes on a click outside it. Here that happens
            // only if the box lacked keyboard focus at the moment it opened.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard && popupKeyboards != null)
                popupKeyboards.IsOpen = false;
        }

        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            // The keyboard is bound to the box passed in at creation. Its Close event routes back
            // to CloseKeyboards to hide the popup.
            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += new KeyBoards.CloseHandler(this.KeyBoards_Close);
            popupKeyboards.Child = keyboards;

            // The popup is hosted in gdBz, which Window_Unloaded clears along with grdBz.
            gdBz.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            this.CloseKeyboards();
        }

        /// <summary>
        /// Drops the references to the dish, the flat control, the popup and the focused box, and
        /// empties both grids. Any exception during this cleanup is swallowed.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DishesCls = null;
                Remark = null;
                grdBz.Children.Clear();
                popupKeyboards = null;
                focusedTextBox = null;
                gdBz.Children.Clear();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// A touch only focuses the box; unlike a mouse-up, it does not open the popup keyboard.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
