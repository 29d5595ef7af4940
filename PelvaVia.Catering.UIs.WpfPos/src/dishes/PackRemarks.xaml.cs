/*
 * Shows a remark dialog for one dish using either a per-dish grouped remark layout with selection
 * rules or the general remark dictionary, returning the choice through shared static fields. For
 * non-package dishes the constructor asks getDishRemark for the dish's groups; if any come back it
 * queues an RcRemarksControl build on the dispatcher, otherwise it builds a RemarksControl,
 * registering either in grdBz as "RemarkCtl". queding_Click finds whichever was registered, checks
 * group rules for the grouped control, joins selected names with the full-width semicolon and
 * appends the free text. When Public.isFullKeyboard is off, a popup on-screen keyboard serves the
 * free-text box.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// PackRemarks.xaml 的交互逻辑
    /// </summary>
    public partial class PackRemarks : Window
    {
        /// <summary>
        /// Popup with the on-screen keyboard; it stays null when Public.isFullKeyboard is set.
        /// </summary>
        private Popup popupKeyboards;
        private TextBox focusedTextBox;
        /// <summary>
        /// Dish being edited; its dishesPackFlag chooses the data source in the constructor and the
        /// target fields on confirm, and the queued build reads it after the constructor returns.
        /// </summary>
        DishesClass DishesCls;
        /// <summary>
        /// Set only when the general RemarksControl is built; it stays null when the grouped
        /// control is used.
        /// </summary>
        RemarksControl Remark;
        /// <summary>
        /// Signature for the queued call that builds the grouped control from a list of remark
        /// groups and the DengJiaoVisibilityBool flag.
        /// </summary>
        delegate void delegateDishesRcRemarkWindow(List<reportcategory> dishSecendList,bool DengJiaoVisibilityBool);
        /// <summary>
        /// 编辑备注
        /// </summary>
        public PackRemarks(DishesClass dishesClass, bool allRemarkFlag, bool ProvisionalRemarksBool)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
   
            DishesCls = dishesClass;

            FormTitleName.Content = dishesClass.dishesName + Application.Current.TryFindResource("str_Notes").ToString();
            // The package fields are shared static state; null becomes an empty string so the ==
            // "" checks and += appends on confirm work.
            if (BatchRemarkFromcls.TaoCanRemark == null)
            {
                BatchRemarkFromcls.TaoCanRemark = "";
            }
            if (BatchRemarkFromcls.TaoCanRemarkTemp == null)
            {
                BatchRemarkFromcls.TaoCanRemarkTemp = "";
            }
            if (DishesCls.dishesPackFlag == 0)
            {
                if (allRemarkFlag)
                {
                    // Groups configured for this dish by dishesRcid and tpids; a non-empty list
                    // switches to the grouped control, with allRemarkFlag passed on as
                    // DengJiaoVisibilityBool.
                    List<reportcategory> dishSecendListTmp = dishesApiClass.getDishRemark(DishesCls.dishesRcid, DishesCls.tpids);
                    if (dishSecendListTmp.Count > 0)
                    {
                        // BeginInvoke queues the build at Render priority, so it runs after the
                        // constructor returns; until then grdBz holds no remark control and the
                        // free-text box is not filled.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, true);
                    }
                    else
                    {
                        LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                    }
                }
                else
                {
                    List<reportcategory> dishSecendListTmp = dishesApiClass.getDishRemark(DishesCls.dishesRcid, DishesCls.tpids);
                    if (dishSecendListTmp.Count > 0)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, false);
                    }
                    else
                    {
                        // With no configured groups the general list is used, dropping dictionary
                        // entries whose dnid is 9999 when allRemarkFlag is false.
                        LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                    }
                }
            }
            else
            {
                // For package dishes the status comes from the shared
                // dishesEditorFromcls.dishesstatus; with allRemarkFlag the current remarks are the
                // shared BatchRemarkFromcls values, without it the dish's own package fields with
                // dnid 9999 entries dropped.
                if (allRemarkFlag)
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), BatchRemarkFromcls.TaoCanRemark, BatchRemarkFromcls.TaoCanRemarkTemp, dishesEditorFromcls.dishesstatus);
                else
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), dishesClass.TaoCanRemark, dishesClass.TaoCanRemarkTemp, dishesEditorFromcls.dishesstatus);
            }
            // Hidden keeps the box's layout space; custom remarks off then overrides either
            // setting with Collapsed, which removes it from layout.
            if (ProvisionalRemarksBool)
                txtbQtBzx.Visibility = Visibility.Visible;
            else
                txtbQtBzx.Visibility = Visibility.Hidden;

            if (Public.IsOpenCustomRemarks == 0) txtbQtBzx.Visibility = Visibility.Collapsed;//IsOpenCustomRemarks备注是否可以自定义录入
        }
        /// <summary>
        /// Target of the queued call; loads the grouped control with the dish's plain remark fields
        /// and status, and it is queued only in the dishesPackFlag 0 branch.
        /// </summary>
        void DishesEditorLoadRemark(List<reportcategory> dishSecendListTmp, bool DengJiaoVisibilityBool)
        {
            LoadGridRemarkControl(dishSecendListTmp, DishesCls.remark, DishesCls.remarkTemp, DishesCls.detailStatus, DengJiaoVisibilityBool);
        }

        /// <summary>
        /// Grouped overload; it registers under the same "RemarkCtl" name, so queding_Click tells
        /// the two control kinds apart by casting.
        /// </summary>
        void LoadGridRemarkControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag,bool DengJiaoVisibilityBool)
        {
            RcRemarksControl RemarkRC = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, DengJiaoVisibilityBool);
            grdBz.RegisterName("RemarkCtl", RemarkRC);
            grdBz.Children.Add(RemarkRC);
            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// General overload; it also keeps the control in the Remark field.
        /// </summary>
        void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks, statusFlag);

            grdBz.RegisterName("RemarkCtl", Remark);
            grdBz.Children.Add(Remark);

            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// Fills the free-text box by splitting on the full-width semicolon and concatenating
        /// pieces with no separator: "a；b" becomes "ab", and null or empty leaves the box empty.
        /// </summary>
        void setTxtbQtBzx(string remarktemps)
        {
            txtbQtBzx.Text = "";
            if (remarktemps != "" && remarktemps != null)
            {
                string[] rz = remarktemps.Split('；');
                for (int j = 0; j < rz.Length; j++)
                {
                    txtbQtBzx.Text += rz[j];
                }
            }
            else
            {
                txtbQtBzx.Text = "";
            }
        }
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Setting DialogResult on a window shown with ShowDialog also closes it; if the
                // window was not shown as a dialog WPF throws, and the catch still closes it.
                DialogResult = false;
                Close();
            }
            catch (Exception)
            {
                Close();
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Shared outputs are reset before the group checks below, so a failed check
                // returns with them already emptied and the dialog still open.
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
                dishesEditorFromcls.dishesstatus = 0;
           
                // Only one cast can succeed because a single control was registered under
                // "RemarkCtl"; if neither is found, only the status 0 and the free text are
                // written.
                RemarksControl Remark = grdBz.FindName("RemarkCtl") as RemarksControl;
                RcRemarksControl RemarkRc = grdBz.FindName("RemarkCtl") as RcRemarksControl;

                if (Remark != null)
                {
                    // Package fields are reset only in the general-control branch; the grouped
                    // branch never writes them.
                    if (DishesCls.dishesPackFlag == 1)
                    {
                        BatchRemarkFromcls.TaoCanRemark = "";
                        BatchRemarkFromcls.TaoCanRemarkTemp = "";
                    }
                    if (Remark != null)
                    {
                        //是否等叫
                        if (Remark.privateDengJiaoFlag == 1)
                        {
                            dishesEditorFromcls.dishesstatus = 1;
                        }
                        else
                        {
                            dishesEditorFromcls.dishesstatus = 0;
                        }
                        // Rejoins the general control's selection with the full-width semicolon,
                        // the first piece with no prefix; package dishes write TaoCanRemark,
                        // others dishesEditorFromcls.remark.
                        string[] rz = Remark.privateSelectedRemark.Split('；');
                        for (int i = 0; i < rz.Length; i++)
                        {
                            if (DishesCls.dishesPackFlag == 1)
                            {
                                if (BatchRemarkFromcls.TaoCanRemark == "")
                                {
                                    BatchRemarkFromcls.TaoCanRemark += rz[i].ToString();
                                }
                                else
                                {
                                    BatchRemarkFromcls.TaoCanRemark = BatchRemarkFromcls.TaoCanRemark + "；" + rz[i].ToString();
                                }
                            }
                            else
                            {
                                if (dishesEditorFromcls.remark == "")
                                {
                                    dishesEditorFromcls.remark += rz[i].ToString();
                                }
                                else
                                {
                                    dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + rz[i].ToString();
                                }
                            }
                        }
                    }
                }
                else if (RemarkRc != null)
                {
                    // privateDengJiaoFlag 1 marks status 1; any other value leaves 0.
                    if (RemarkRc.privateDengJiaoFlag == 1)
                    {
                        dishesEditorFromcls.dishesstatus = 1;
                    }
                    else
                    {
                        dishesEditorFromcls.dishesstatus = 0;
                    }
                    int tmpFlag = 0;
                    // Checks each group against CheckRemarksTmp, which maps each selected remark
                    // to its group id. selectflag 0 needs exactly selectcount entries from that
                    // group, selectflag 1 exactly one, and other flags are not checked. Example:
                    // selectflag 0 with selectcount 2 passes with two matching entries and fails
                    // with one or three.
                    foreach (Remarkgroups remarkgroups in RemarkRc.dishSecend.remarkgroups)
                    {
                        // The counter restarts for each group so counts from one group never add
                        // to the next.
                        tmpFlag = 0;
                        if (remarkgroups.selectflag == 0)//必须选择
                        {
                            foreach (KeyValuePair<Remarks, int> a in RemarkRc.CheckRemarksTmp)
                            {
                                if (a.Value == remarkgroups.groupid)
                                {
                                    tmpFlag++;
                                }
                            }
                            if (tmpFlag == remarkgroups.selectcount)
                            {
                                continue;
                            }
                            else
                            {
                                // The localized format string is filled with the group's
                                // remarktypename; returning here skips DialogResult and Close,
                                // leaving the window open for another try.
                                Toast.makeText(grdBz,
                                    string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), remarkgroups.remarktypename)).show();
                                return;
                            }
                        }
                        else if (remarkgroups.selectflag == 1)
                        {
                            foreach (KeyValuePair<Remarks, int> a in RemarkRc.CheckRemarksTmp)
                            {
                                if (a.Value == remarkgroups.groupid)
                                {
                                    tmpFlag++;
                                }
                            }
                            if (tmpFlag != 1)
                            {
                                Toast.makeText(grdBz,
                                    string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), remarkgroups.remarktypename)).show();
                                return;
                            }
                        }
                    }
                    // Joins the dnname of every selected remark with the full-width semicolon in
                    // the dictionary's enumeration order; this branch writes only
                    // dishesEditorFromcls.remark, whatever the pack flag.
                    foreach (KeyValuePair<Remarks, int> a in RemarkRc.CheckRemarksTmp)
                    {
                        if (dishesEditorFromcls.remark == "")
                        {
                            dishesEditorFromcls.remark += a.Key.dnname;
                        }
                        else
                        {
                            dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + a.Key.dnname;
                        }
                    }
                }

                // The temp fields were cleared earlier only for the paths shown above:
                // dishesEditorFromcls.remarkTemp always, TaoCanRemarkTemp only in the
                // general-control branch, and this append adds the box text.
                if (DishesCls.dishesPackFlag == 1)
                {
                    BatchRemarkFromcls.TaoCanRemarkTemp += txtbQtBzx.Text;
                }
                else
                {
                    dishesEditorFromcls.remarkTemp += txtbQtBzx.Text;
                }

                DialogResult = true;
                Close();
            }
            catch (Exception)
            {
                // A failure before DialogResult is set closes the window without it, so ShowDialog
                // reports false.
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The popup keyboard is built only when the full keyboard setting is off, and always
            // targets the free-text box.
            if (!Public.isFullKeyboard)
                CreateKeyboards(txtbQtBzx);
        }

        private void TextBox_MouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    // Opens only when a popup exists and is closed, so repeated clicks do not
                    // reposition an open keyboard.
                    OpenKeyboards(sender as TextBox);
                }
        }

        #region 键盘

        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
                return;
            // Closing before retargeting makes the popup reposition under tb when reopened; it
            // then survives outside clicks only while tb has keyboard focus.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // The keyboard writes into the given box and raises Close when dismissed, which hides
            // the popup; the popup is added to gdBz, not grdBz.
            KeyBoards kb = new KeyBoards(textBox);
            kb.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = kb;
            gdBz.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        #endregion 键盘
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references and removes the built controls when the window unloads; any
                // exception here is swallowed.
                DishesCls = null;
                Remark = null;
                grdBz.Children.Clear();
                popupKeyboards = null;
                focusedTextBox = null;
                gdBz.Children.Clear();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Touch only focuses the box and does not open the popup keyboard itself.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
