/*
 * A dialog that edits a temporary remark, prefilled from the constructor argument. Confirming
 * passes the trimmed text through OnSuccessed, and cancelling passes an empty string; both then
 * close the window. When Public.isFullKeyboard is false, tapping the text box shows an on-screen
 * keyboard popup hosted in the WindowShowDialog panel, which is emptied on unload.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// 推优品项创建临时 备注 窗
    /// </summary>
    public partial class ToppingGroupsTemporaryRemarkWindow : System.Windows.Window
    {
        /* 父 子窗口传值委托事件 */
        public delegate void OnSuccessHandler(string RemarkTmp);
        /// <summary>
        /// Subscribers receive the trimmed remark on confirm, or an empty string on cancel or when
        /// closing throws.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        public ToppingGroupsTemporaryRemarkWindow(string RemarkTmp)
        {
            InitializeComponent();
            txtbBzTmp.Text = RemarkTmp;
        }

        #region 键盘


        /// <summary>
        /// Stays null until the first tap, because CreateKeyboards builds it on demand.
        /// </summary>
        private Popup popupKeyboards;

        private TextBox focusedTextBox = null;//被激活的输入框对象 

        /// <summary>
        /// 显示虚拟键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {

            if (Public.isFullKeyboard == true) return;

            // The popup is closed first so that reopening it places it under the new target.
            popupKeyboards.IsOpen = false;
            //显示小键盘的输入框
            popupKeyboards.PlacementTarget = tb;

            focusedTextBox = tb;//将输入点设置在当前TextBox中

            popupKeyboards.IsOpen = true;//打开键盘

            // The popup stays open only while tb has keyboard focus, which is why
            // TextBox_PreviewMouseUp focuses the box before calling this.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;//保持输入焦点
        }

        /// <summary>
        /// 键盘隐藏
        /// </summary>
        private void CloseKeyboards()
        {
            // The null check covers a LostFocus that fires before any popup has been created.
            if (Public.isFullKeyboard == false && popupKeyboards != null) popupKeyboards.IsOpen = false;

        }

        /// <summary>
        ///生成虚拟键盘
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            //生成键盘
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;//允许透明
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;//键盘的位置
            //键盘动画
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;//键盘状态
            KeyBoards keyBoards = new KeyBoards(textBox);
            keyBoards.Close += KeyBoards_Close;//绑定键盘关闭事件
            popupKeyboards.Child = keyBoards;
            // Each call adds another popup to WindowShowDialog.Children, and they are removed only
            // in the Unloaded handler.
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        /// <summary>
        /// 销毁键盘事件
        /// </summary>
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }


        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            tb.Focus();
            if (Public.isFullKeyboard == false)
            {
                // A new popup and keyboard are built whenever none exists or the current one is
                // closed; an already open popup is reused.
                if (popupKeyboards == null || !popupKeyboards.IsOpen)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }

        }

        /// <summary>
        ///失去焦点时隐藏键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }


        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbTmp = sender as TextBox;
            // The Uid records the keyboard mode in effect when the box gained focus: 0 for full
            // keyboard, 1 otherwise.
            if (Public.isFullKeyboard)
            {
                tbTmp.Uid = "0";
            }
            else
            {
                tbTmp.Uid = "1";
            }
        }
        #endregion

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                // Cancelling reports an empty remark, and false becomes the ShowDialog result.
                OnSuccessed("");
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                OnSuccessed("");
                Close();
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                string RemarkTmp = "";

                // Null or empty text gives an empty remark, and any other text is trimmed; for
                // example, "  less spicy " becomes "less spicy".
                if (string.IsNullOrEmpty(txtbBzTmp.Text))
                {
                    RemarkTmp = "";
                }
                else
                {
                    RemarkTmp = txtbBzTmp.Text.Trim();
                }

                OnSuccessed(RemarkTmp);
                this.DialogResult = true;
                this.Close();

            }
            catch (Exception ex)
            {
                OnSuccessed("");
                Close();
            }
        }

        private void ToppingGroupsTemporaryRemarkWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // This removes the popups added by CreateKeyboards.
                WindowShowDialog.Children.Clear();//临时备注窗 
            }
            catch (Exception ex)
            {
                WriteLog("TopPingGroupsWin_Unloaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Prefixes entries with the window name, and any exception thrown by the logger is
        /// swallowed.
        /// </summary>
        private void WriteLog(string content)
        {
            try
            {
                WebUtils.WriteLog("ToppingGroupsTemporaryRemarkWindow：", content);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A touch only gives the box focus; the keyboard popup is opened by the PreviewMouseUp
        /// handler.
        /// </summary>
        private void TxtbBzTmp_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox tb = sender as TextBox;
            tb.Focus();
        }
    }
}
