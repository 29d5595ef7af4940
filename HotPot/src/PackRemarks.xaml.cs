/*
 * Shows a modal remark picker for one dish and returns the chosen remarks through public
 * properties. The constructor loads the category remark groups and the general remark dictionary.
 * It then places one picker control into grdBz under the name "RemarkCtl": a category-based
 * RcRemarksControl when the dish's category has remark groups, otherwise a RemarksControl. The
 * confirm handler looks that control up by name and checks the selection counts of category
 * groups. It then fills ReturnRemark, ReturnRemarkTemp and DengJiao and closes with DialogResult
 * true. A popup soft keyboard tied to the free-text box is created on load unless the full
 * keyboard setting is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using System.Windows.Threading;
namespace HotPot
{
    /// <summary>
    /// PackRemarks.xaml 的交互逻辑
    /// </summary>
    public partial class PackRemarks : Window
    {
        #region "变量定义"
        // 创建一个键盘控件的弹出窗口
        private Popup popupKeyboards;
        // 在哪个控件上显示小键盘
        private TextBox focusedTextBox;
        //报表备注
        DishesClass DishesCls;
        //备注
        private RemarksControl Remark;

        /// <summary>
        /// Remark dictionary entries from RemarkLoad(3); the constructor inserts a fixed hold entry
        /// with dnid 9999 at index 0.
        /// </summary>
        List<dictionary> RemarkList = new List<dictionary>();
        /// <summary>
        /// Remark types from the same RemarkLoad call, handed to RemarksControl together with
        /// RemarkList.
        /// </summary>
        List<dictionaryTypeClass> RemarkTypeList = new List<dictionaryTypeClass>();
        //点菜类别备注
        List<reportcategory> reportcategoryLists_V2 = new List<reportcategory>();
        /// <summary>
        /// Set on confirm to 1 when the picker's privateDengJiaoFlag is 1, otherwise 0; stays 0 if
        /// the dialog is cancelled.
        /// </summary>
        public int DengJiao { get; set; }
        /// <summary>
        /// Selected remark names joined with the full-width semicolon '；'; confirm appends to it
        /// rather than resetting it, and the window closes after a successful confirm.
        /// </summary>
        public string ReturnRemark { get; set; } = "";
        /// <summary>
        /// Receives the free-text box content on confirm.
        /// </summary>
        public string ReturnRemarkTemp { get; set; } = "";
        #endregion
        #region "自定义事件及事件触发"

        /// <summary>
        /// allRemarkFlag decides whether the fixed hold remark is offered and whether the category
        /// picker shows its DengJiao option; ProvisionalRemarksBool decides whether the free-text
        /// box is visible.
        /// </summary>
        public PackRemarks(DishesClass dishesClass,bool allRemarkFlag, bool ProvisionalRemarksBool)
        {
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
           this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;

            //点菜类别备注
            reportcategoryLists_V2 = new HotPotService().reportcategory_Load_V2();
            Tuple<List<dictionary>, List<dictionaryTypeClass>> tuple1 = new HotPotService().RemarkLoad(3);
            RemarkList = tuple1.Item1;
            RemarkTypeList = tuple1.Item2;
            // 插入自定义的固定备注：保留要求
            dictionary dictionary = new dictionary();
            // dnid 9999 is the key the non-all branch below filters on to remove this entry again.
            dictionary.dnid = 9999;
            dictionary.dnname = Application.Current.TryFindResource("str_Hold").ToString();
            dictionary.order = 0;
            dictionary.remarkid = -1;
            RemarkList.Insert(0, dictionary);
            DishesCls = dishesClass;
            FormTitleName.Content = dishesClass.dishesName + Application.Current.TryFindResource("str_Notes").ToString();
            if (allRemarkFlag)
            {
                // A category qualifies only if it has at least one remark group and its rcid
                // equals the dish's category; any match switches the dialog to the category
                // picker.
                List<reportcategory> dishSecendListTmp = reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == DishesCls.dishesRcid).ToList();
                //菜品满足点菜类别备注
                if (dishSecendListTmp.Count > 0)
                {
                    // The category picker is built later through the dispatcher at Render
                    // priority, after the constructor returns, with the list and true passed as
                    // delegate arguments; the else branch builds the plain picker at once with the
                    // full list, hold entry included.
                    Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, true);
                }
                else
                {
                    LoadGridRemarkControl(RemarkTypeList, RemarkList, dishesClass.remark,dishesClass.remarkTemp, dishesClass.detailStatus);
                    
                }
            }
            else
            {
                List<reportcategory> dishSecendListTmp = reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == DishesCls.dishesRcid).ToList();
                //菜品满足点菜类别备注
                if (dishSecendListTmp.Count > 0)
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, false);
                }
                else
                {
                    // Same choice as above, but the DengJiao option is hidden and the dnid 9999
                    // hold entry is filtered out, so the hold remark appears only when
                    // allRemarkFlag is true.
                    LoadGridRemarkControl(RemarkTypeList, RemarkList.Where(o => o.dnid != 9999).ToList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);

                }
              
            }
            if (ProvisionalRemarksBool)
            {
                txtbQtBzx.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                txtbQtBzx.Visibility = System.Windows.Visibility.Hidden;
            }
            // Runs last, so an IsOpenCustomRemarks value of 0 collapses the box even when
            // ProvisionalRemarksBool made it visible.
            if (Public.IsOpenCustomRemarks == 0)
            {
                txtbQtBzx.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Matches DishesEditorLoadRemark so the constructor can queue it with
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void delegateDishesRcRemarkWindow(List<reportcategory> dishSecendList, bool DengJiaoVisibilityBool);
        private void DishesEditorLoadRemark(List<reportcategory> dishSecendListTmp, bool DengJiaoVisibilityBool)
        {
            // Reads the remark strings and status from DishesCls, which the constructor set before
            // queuing this call.
            LoadGridRemarkControl(dishSecendListTmp, DishesCls.remark,DishesCls.remarkTemp, DishesCls.detailStatus, DengJiaoVisibilityBool);
        }
        private void LoadGridRemarkControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag, bool DengJiaoVisibilityBool)
        {
            RcRemarksControl dishPackRemarksCtl = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, DengJiaoVisibilityBool);
            // Both overloads register under the same name "RemarkCtl", and queding_Click tells the
            // two kinds apart with as-casts; RegisterName rejects a name already registered in the
            // scope, so only one overload may run per window.
            grdBz.RegisterName("RemarkCtl", dishPackRemarksCtl);
            grdBz.Children.Add(dishPackRemarksCtl);
            setTxtbQtBzx(remarktemps);
        }
        //不需要点菜类别备注
        private  void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            // This overload also keeps the control in the Remark field, which Window_Unloaded
            // clears.
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks, statusFlag);
            grdBz.RegisterName("RemarkCtl", Remark);
            grdBz.Children.Add(Remark);
            setTxtbQtBzx(remarktemps);
        }
        /// <summary>
        /// Splits the stored temporary remark on '；' and concatenates the pieces with no separator,
        /// so "a；b" shows as "ab"; null or empty just clears the box.
        /// </summary>
        private void setTxtbQtBzx(string remarktemps)
        {
            txtbQtBzx.Text = "";
            if (remarktemps != "" && remarktemps != null)
            {
                string[] remartempls = remarktemps.Split('；');

                for (int i = 0; i < remartempls.Length; i++)
                {
                    txtbQtBzx.Text += remartempls[i];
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
                {
                    e.Handled = true;
                }
                // Assigning DialogResult throws when the window was not opened with ShowDialog;
                // the catch still closes it.
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                Close();
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                // Only one of these casts can succeed, since the name maps to a single control.
                RemarksControl dishPackRemarksCtl = grdBz.FindName("RemarkCtl") as RemarksControl;
                RcRemarksControl rcPackRemarksCtl = grdBz.FindName("RemarkCtl") as RcRemarksControl;
                if (dishPackRemarksCtl != null)
                {
                    if (dishPackRemarksCtl != null)
                    {
                        if (dishPackRemarksCtl.privateDengJiaoFlag == 1)
                        {
                            DengJiao = 1;
                        }
                        else
                        {
                            DengJiao = 0;
                        }
                        // Splits and rejoins with '；'; while ReturnRemark is still empty a piece
                        // is added without a separator, so leading empty pieces vanish: "；a；b"
                        // gives "a；b".
                        string[] remarkList = dishPackRemarksCtl.privateSelectedRemark.Split('；');
                        for (int i = 0; i < remarkList.Length; i++)
                        {
                            if (ReturnRemark == "")
                            {
                                ReturnRemark += remarkList[i].ToString();
                            }
                            else
                            {
                                ReturnRemark += "；" + remarkList[i].ToString();
                            }
                        }
                    }
                }
                else if (rcPackRemarksCtl != null)
                {
                    if (rcPackRemarksCtl.privateDengJiaoFlag == 1)
                    {
                        DengJiao = 1;
                    }
                    else
                    {
                        DengJiao = 0;
                    }
                    int CheckCount = 0;
                    // Each remark group is checked by counting the CheckRemarksTmp pairs whose
                    // Value equals its groupid; groups whose selectflag is neither 0 nor 1 are not
                    // checked.
                    foreach (var item in rcPackRemarksCtl.dishSecend.remarkgroups)
                    {
                        CheckCount = 0;
                        if (item.selectflag == 0)//多选
                        {
                            foreach (var remark in rcPackRemarksCtl.CheckRemarksTmp)
                            {
                                if (remark.Value == item.groupid)
                                {
                                    CheckCount++;
                                }
                            }
                            // Multi-select groups need exactly selectcount choices; with
                            // selectcount 2 and one choice, the reminder shows and the method
                            // returns, leaving the dialog open and ReturnRemark untouched.
                            if (CheckCount != item.selectcount)
                            {
                                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString()
                            , item.remarktypename), 3).ShowDialog();
                                return;
                            }
                        }
                        else if (item.selectflag == 1)//单选
                        {
                            foreach (var remark in rcPackRemarksCtl.CheckRemarksTmp)
                            {
                                if (remark.Value == item.groupid)
                                {
                                    CheckCount++;
                                }
                            }
                            // Single-select groups need exactly one choice, so both zero and two
                            // fail.
                            if (CheckCount != 1)
                            {
                                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString()
                            , item.remarktypename), 3).ShowDialog();
                                return;
                            }
                        }
                    }
                    // Reached only when every group passed; names are joined with '；' in
                    // CheckRemarksTmp order.
                    foreach (var remark in rcPackRemarksCtl.CheckRemarksTmp)
                    {
                        if (ReturnRemark == "")
                        {
                            ReturnRemark += remark.Key.dnname;
                        }
                        else
                        {
                            ReturnRemark += "；" + remark.Key.dnname;
                        }
                    }
                }



                    // Appended for either picker kind, and also when no picker was found, in which
                    // case DengJiao keeps its previous value.
                    ReturnRemarkTemp += txtbQtBzx.Text;
                
                
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                // Any error closes the window without setting DialogResult, so the caller sees it
                // as not confirmed.
                Close();
            }
        }
        #endregion
        #region "事件及事件触发"
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 在 WPF 的窗口中创建键盘控件
            if (!Public.isFullKeyboard)
            {
                // With the full keyboard on, popupKeyboards stays null, which TextBox_MouseUp and
                // CloseKeyboards check before use.
                CreateKeyboards(txtbQtBzx);
            }
        }
        /// <summary>
        /// Focuses first, then opens the keyboard only if it exists and is closed, so repeated
        /// clicks do not reopen it.
        /// </summary>
        private void TextBox_MouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // 如果鼠标在 TextBox 中单击，显示软键盘
            if (!Public.isFullKeyboard && popupKeyboards != null && !popupKeyboards.IsOpen)
            {
                // 在 TextBox 下方显示
                OpenKeyboards(sender as TextBox);
            }
        }


        // 打开软键盘
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing before changing PlacementTarget and reopening places the popup under tb
            // again; StaysOpen keeps it open on outside clicks only while tb holds keyboard focus.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            //制定哪个文本框获得焦点
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;

        }
        // 关闭软键盘
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard && popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }
        // 在代码创建一个自定义控件，并添加到网格上
        private void CreateKeyboards(TextBox textBox)
        {
            // 使用 WPF 本身弹出控件
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // 然后把软键盘控件放里面
            var kb = new KeyBoards(textBox);
            //关闭
            kb.Close += KeyBoards_Close;
            popupKeyboards.Child = kb;
            // The popup is hosted in gdBz, a different grid from grdBz, which holds the picker;
            // the keyboard control is bound to textBox at creation, while focusedTextBox only
            // records the last target of OpenKeyboards.
            gdBz.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close()
        {
            // Raised by the keyboard control's Close event.
            CloseKeyboards();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references and empties both grids on unload; any exception here is
                // swallowed.
                DishesCls = null;
                Remark = null;
                grdBz.Children.Clear();
                popupKeyboards = null;
                focusedTextBox = null;
                gdBz.Children.Clear();
              
            }
            catch (Exception err)
            {

            }
        }

        /// <summary>
        /// Touch only focuses the box; opening the keyboard is left to TextBox_MouseUp.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        #endregion
    }
}
