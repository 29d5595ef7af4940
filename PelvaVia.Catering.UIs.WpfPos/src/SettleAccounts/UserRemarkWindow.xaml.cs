/*
 * Shows a screen-wide, semi-transparent window for editing one remark, and reports the result
 * through OnSuccessed before closing. OK passes the trimmed text, while Cancel passes back the
 * remark the window was created with. When Public.isFullKeyboard is false, an on-screen KeyBoards
 * popup is built once in the constructor, bound to txtRemark and reopened on mouse-up; otherwise
 * Enter and Esc drive the buttons. Edits are capped at 200 characters, and on unload the control
 * references are dropped.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows.Controls.Primitives;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class UserRemarkWindow : Window
    {
        /// <summary>
        /// Stays null when Public.isFullKeyboard is true, since CreateKeyboards is only called
        /// otherwise; the keyboard methods check the flag or null first.
        /// </summary>
        Popup popupKeyboards;
        TextBox focusedTextBox;

        public delegate void OnSuccessHandler(string remark);
        public event OnSuccessHandler OnSuccessed;



        /// <summary>
        /// Copy of the remark passed in, kept so Cancel can report it unchanged after the box was
        /// edited.
        /// </summary>
        string Remarks = "";
        public UserRemarkWindow(string remark)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // 页面宽度自适应
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Background.Opacity = 0.7;
            // IsCancel and IsDefault map Esc and Enter to Cancel and OK only with a full keyboard;
            // with the on-screen keyboard those keys don't close the window.
            if (Public.isFullKeyboard)
            {
                btnCancel.IsCancel = true;
                btnOK.IsDefault = true;
            }
            else
            {
                btnCancel.IsCancel = false;
                btnOK.IsDefault = false;
            }

            txtRemark.Text = remark;
            Remarks = remark;
            txtRemark.Focus();
            // The KeyBoards control is bound to txtRemark when built, so the popup only ever types
            // into this box.
            if (!Public.isFullKeyboard) { CreateKeyboards(txtRemark); }

            // 光标移动到最后
            txtRemark.SelectionStart = txtRemark.Text.Length;
            this.Unloaded += UserRemarkWindow_Unloaded;
        }


        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserRemarkWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                lblTitle = null;
                txtRemark = null;
                btnCancel = null;
                btnOK = null;
                popupKeyboards = null;
                focusedTextBox = null;
                grdMain.Children.Clear();
                grdMain = null;
            }
            catch (Exception) { }
        }


        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Cancel still raises OnSuccessed, but with the original remark, so the caller sees no
            // change.
            OnSuccessed(Remarks);
            Close();
        }
        /// <summary>
        /// 提交确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            string Remark = txtRemark.Text.ToString().Trim();
            OnSuccessed(Remark);
            Close();
        }

        /// <summary>
        /// 获取鼠标点击事件，弹出输入法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRemark_MouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                // Only an existing, closed popup is reopened; in full-keyboard mode popupKeyboards
                // is null and nothing happens.
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }


        #region  键盘
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard) { return; }
            // Closing, moving PlacementTarget and then reopening shows the popup again below the
            // given box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            this.focusedTextBox = tb;

            popupKeyboards.IsOpen = true;
            // When the box lacks keyboard focus StaysOpen is false, so WPF closes the popup on a
            // click outside it.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard) { return; }
            if (popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;

            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;

            // Adding the popup to grdMain ties it to this window; the Unloaded handler removes it
            // again by clearing grdMain.
            this.grdMain.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        #endregion
        private void txtRemark_TextChanged(object sender, TextChangedEventArgs e)
        {
            string Remark = txtRemark.Text.ToString().Trim();
            // The cap applies to the trimmed text: at 201 characters a toast shows and the box
            // becomes the first 200, which raises this handler again and passes; surrounding
            // spaces are lost by that assignment.
            if (Remark.Length > 200)
            {

                Toast.makeText(this.grdMain, System.Windows.Application.Current.TryFindResource("str_NoteCannotExceed200Characters").ToString()).show();
                txtRemark.Text = Remark.Remove(Remark.Length - 1);
            }
        }

        private void TxtRemark_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
