/*
 * Shows a dialog as wide as the primary screen for picking and typing remarks on one dish, and
 * hands the result back through shared static fields rather than through the dish object. The
 * constructor reads the dish's current remarks and builds a RemarksControl inside grdBz,
 * registered as "RemarkCtl"; it takes the plain remark fields or the package (TaoCan) fields
 * depending on dishesPackFlag. queding_Click later finds that control by name, joins its selection
 * with the full-width semicolon and writes it, with the free text, to dishesEditorFromcls or
 * BatchRemarkFromcls. When Public.isFullKeyboard is off, a popup on-screen keyboard is built on
 * load and opened when the free-text box is clicked.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// PackRemark.xaml 的交互逻辑
    /// </summary>
    public partial class PackRemark : Window
    {
        /// <summary>
        /// Popup holding the on-screen keyboard; it stays null when Public.isFullKeyboard is set,
        /// which is why TextBox_MouseUp checks it before opening.
        /// </summary>
        private Popup popupKeyboards;
        private TextBox focusedTextBox;
        /// <summary>
        /// Dish being edited; its dishesPackFlag decides whether the plain remark fields or the
        /// package fields are read here and written on confirm.
        /// </summary>
        DishesClass DishesCls;
        /// <summary>
        /// Holds the control built by LoadGridRemarkControl; queding_Click does not read this field
        /// but looks the control up by its registered name.
        /// </summary>
        RemarksControl Remark;
        /// <summary>
        /// 编辑备注
        /// </summary>
        public PackRemark(DishesClass dishesClass, bool allRemarkFlag)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
   
            DishesCls = dishesClass;

            // TryFindResource returns null when the key is missing, so the "str_Notes" resource
            // must exist for ToString to succeed.
            FormTitleName.Content = dishesClass.dishesName + Application.Current.TryFindResource("str_Notes").ToString();
            // The package remark fields are shared static state; turning null into an empty string
            // lets the == "" checks and += appends in queding_Click work.
            if (BatchRemarkFromcls.TaoCanRemark == null)
            {
                BatchRemarkFromcls.TaoCanRemark = "";
            }
            if (BatchRemarkFromcls.TaoCanRemarkTemp == null)
            {
                BatchRemarkFromcls.TaoCanRemarkTemp = "";
            }
            // Flag 0 loads the dish's plain remark and remarkTemp, any other value loads its
            // package fields; without allRemarkFlag, dictionary entries whose dnid is 9999 are
            // left out of the list.
            if (DishesCls.dishesPackFlag == 0)
            {
                if (allRemarkFlag)
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                else
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
            }
            else
            {
                if (allRemarkFlag)
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), dishesClass.TaoCanRemark, dishesClass.TaoCanRemarkTemp, dishesClass.detailStatus);
                else
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), dishesClass.TaoCanRemark, dishesClass.TaoCanRemarkTemp, dishesClass.detailStatus);
            }
            // With custom remarks off the free-text box is collapsed, but queding_Click still
            // appends its text, which after loading is the existing remarkTemp content.
            if (Public.IsOpenCustomRemarks == 0) txtbQtBzx.Visibility = Visibility.Collapsed;//IsOpenCustomRemarks备注是否可以自定义录入

        }
        /// <summary>
        /// Builds the selectable remark control from the type and entry lists, the current remarks
        /// and the status, then fills the free-text box from remarktemps.
        /// </summary>
        void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks, statusFlag);

            // Registering "RemarkCtl" a second time in the same name scope throws, so this must
            // run only once per window.
            grdBz.RegisterName("RemarkCtl", Remark);
            grdBz.Children.Add(Remark);

            txtbQtBzx.Text = "";
            if (remarktemps != "" && remarktemps != null)
            {
                // Pieces are concatenated with no separator, so a stored value of "a；b" shows as
                // "ab"; null or empty leaves the box empty.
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
        //点击备注
        private void ctrRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Toggles one remark tile: Tag 0 means unselected, so a click gives it the highlight
            // 2-pixel border and Tag 1, and a second click restores the grey 1-pixel border and
            // Tag 0; Tag must parse as an integer or Int32.Parse throws.
            RemarkControl ctr = sender as RemarkControl;
            if (ctr != null)
            {
                Border bd = ctr.FindName("bdRemark") as Border;
                // The shared remark string is emptied on every tile click; queding_Click rebuilds
                // it from the control's selection.
                dishesEditorFromcls.remark = "";
                if (bd != null)
                {
                    if (Int32.Parse(ctr.Tag.ToString()) == 0)
                    {
                        bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        bd.BorderThickness = new Thickness(2, 2, 2, 2);
                        ctr.Tag = 1;
                    }
                    else
                    {
                        bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                        bd.BorderThickness = new Thickness(1, 1, 1, 1);
                        ctr.Tag = 0;
                    }
                }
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
                // Shared outputs are reset first so values from an earlier edit do not carry over;
                // package fields are reset only for package dishes, the only case that rebuilds
                // them below.
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
                dishesEditorFromcls.dishesstatus = 0;
                if (DishesCls.dishesPackFlag == 1)
                {
                    BatchRemarkFromcls.TaoCanRemark = "";
                    BatchRemarkFromcls.TaoCanRemarkTemp = "";
                }
                RemarksControl Remark = grdBz.FindName("RemarkCtl") as RemarksControl;
                // If the control is not found, the status stays 0 and only the free text is
                // written.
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
                    // Splits the selection on the full-width semicolon and rejoins it, the first
                    // piece with no prefix; an empty selection yields one empty piece, leaving the
                    // target "". Package dishes write TaoCanRemark, others
                    // dishesEditorFromcls.remark.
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
                // The temp field was cleared above, so after this append it equals the box text.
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
