/*
 * Shows a dialog where the user picks one discount reason from a row of tiles, can also type a
 * free-text reason, and reports the result through OnSuccessed. The field disreason holds the
 * current choice. Clicking a tile highlights only that tile, stores its text and clears the text
 * box. Clicking into the text box clears the tile highlight and disreason, then opens a popup
 * on-screen keyboard unless full-keyboard mode is on. OK joins the tile reason and the typed text
 * and refuses an empty result. Cancel reports an empty string.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// PreDiscountReason.xaml 的交互逻辑
    /// </summary>
    public partial class PreDiscountReason : Window
    {
        /// <summary>
        /// Created by CreateKeyboards on the first click into the text box, so it is null until
        /// then.
        /// </summary>
        Popup popupKeyboards;
        TextBox focusedTextBox;

        /// <summary>
        /// Empty means no reason is chosen; LoadDiscountReason fills it when a preselected name
        /// matches a tile.
        /// </summary>
        private string disreason = "";
        //DiscountRemarkList:储存原因list集合；
        public PreDiscountReason(List<dictionary> DiscountRemarkList, string SelectDiscountRemarkTmp = "")
        {
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            LoadDiscountReason(DiscountRemarkList, SelectDiscountRemarkTmp);
            // GotFocus is wired to Rad_Checked, so focusing the first tile also selects it: with
            // no preselection, the first reason starts out chosen.
            if (this.WpReason.Children.Count > 0 && string.IsNullOrEmpty(SelectDiscountRemarkTmp))
            {
                (this.WpReason.Children[0] as PelvaVia.Catering.WpfControls.ContentViewControl).Focus();
            }
            // The free-text box is hidden only when an entry with Item1 == 3 exists and its Item2
            // is 0; a null list or a missing entry leaves it visible.
            var haveOther = Public.IsOpentCustomReasonList == null ? null : Public.IsOpentCustomReasonList.Where(p => p.Item1 == 3).FirstOrDefault();
            if (haveOther != null && haveOther.Item2 == 0)
            {
                this.txtbQtBzx.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.txtbQtBzx.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Adds one 190x45 tile per dictionary entry to WpReason and styles the preselected tile as
        /// checked.
        /// </summary>
        private void LoadDiscountReason(List<dictionary> DiscountRemarkListTmp, string SelectDiscountRemarkTmp)
        {
            foreach (var item in DiscountRemarkListTmp)
            {
                var dis = new PelvaVia.Catering.WpfControls.ContentViewControl(190, 45, item.dnname, 18, "#333333");
                dis.Margin = new Thickness(10, 10, 0, 0);

                // The match is by exact name, so a preselected value that matches no tile leaves
                // every tile unchecked and disreason empty.
                if (!string.IsNullOrEmpty(SelectDiscountRemarkTmp) && item.dnname == SelectDiscountRemarkTmp)
                {
                    disreason = SelectDiscountRemarkTmp;
                    dis.SetCheckImage(new Uri("/PelvaVia.Catering.Images;component/Public/check-green.png", UriKind.Relative), 18, 18);
                    dis.SetBackground("#E1FFF8");
                    dis.SetBorder(2, "#1FAE92");
                    dis.SetImageVisible();
                }

                // Mouse, touch and focus all go to the same handler, so keyboard tabbing selects a
                // tile just as clicking does.
                dis.MouseLeftButtonDown += Rad_Checked;
                dis.TouchDown += Rad_Checked;
                dis.GotFocus += Rad_Checked;

                WpReason.Children.Add(dis);

            }
        }
        /// <summary>
        /// Resets every tile to the unchecked style, then checks the sender, stores its
        /// ContentValue and clears the typed text, so only one tile is ever checked after this
        /// runs.
        /// </summary>
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Marking the event handled keeps it from bubbling to parent elements.
                    e.Handled = true;
                }
                ContentViewControl Rad = sender as ContentViewControl;
                for (int i = 0; i < WpReason.Children.Count; i++)
                {
                    (WpReason.Children[i] as PelvaVia.Catering.WpfControls.ContentViewControl).SetBackground("#FFFFFF");
                    (WpReason.Children[i] as PelvaVia.Catering.WpfControls.ContentViewControl).SetBorder(1, "#999999");
                    (WpReason.Children[i] as PelvaVia.Catering.WpfControls.ContentViewControl).SetImageCollapsed();
                }
                // Focusing the tile can raise GotFocus and re-enter this handler, which only
                // repeats the same styling.
                Rad.Focus();
                Rad.SetCheckImage(new Uri("/PelvaVia.Catering.Images;component/Public/check-green.png", UriKind.Relative), 18, 18);
                Rad.SetBackground("#E1FFF8");
                Rad.SetBorder(2, "#1FAE92");
                Rad.SetImageVisible();
                disreason = Rad.ContentValue;
                txtbQtBzx.Text = "";
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the dialog stays open.
                WebUtils.WriteLog("PreDiscountReason", "Rad_Checked错误:" + ex.Message + ex.StackTrace + ex.Source);

            }
        }

        /// <summary>
        /// Closing before reopening moves the popup to the new target; it stays open only while the
        /// text box holds keyboard focus.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }

            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;

            this.focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard && popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }
        /// <summary>
        /// Builds a popup that slides in below its target and holds a keyboard bound to textBox. It
        /// is added to WindowShowDialog so it sits in this window's tree.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            var keyboards = new PelvaVia.Catering.WpfControls.KeyBoards(textBox);
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;
            WindowShowDialog.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        /// <summary>
        /// Typing a free reason replaces any tile choice: disreason is cleared and the checked tile
        /// is reset. The loop stops at the first checked tile.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            disreason = "";
            foreach (PelvaVia.Catering.WpfControls.ContentViewControl item in WpReason.Children)
            {
                if (item != null && item.IsImageVisible)
                {
                    item.SetBackground("#ffffff");
                    item.SetBorder(1, "#999999");
                    item.SetImageCollapsed();
                    break;
                }
            }

            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                // A new keyboard is built whenever none exists or the current one is closed, so it
                // is bound to the clicked text box.
                if (popupKeyboards == null || popupKeyboards.IsOpen == false)
                {
                    CreateKeyboards(sender as TextBox);
                }

                OpenKeyboards(sender as TextBox);
            }
        }
        /// <summary>
        /// Leaving the text box hides the keyboard.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }
        //取消
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Subscribers receive an empty reason on cancel.
            OnSuccessed("");
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// The reason is the final text from OK, or an empty string from Cancel.
        /// </summary>
        public delegate void OnSuccessHandler(string reason);

        public event OnSuccessHandler OnSuccessed;//折扣完事件


        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Example: tile "VIP" plus typed "birthday" gives "VIP；birthday"; typed text alone
            // gives "birthday".
            if (!string.IsNullOrEmpty(this.txtbQtBzx.Text.Trim()))
            {
                if (string.IsNullOrEmpty(disreason))
                {
                    disreason += this.txtbQtBzx.Text.Trim();
                }
                else
                {
                    disreason += "；" + this.txtbQtBzx.Text.Trim();
                }
            }

            if (string.IsNullOrEmpty(disreason))
            {
                // The toast appears in GrdMsgshow with a localized resource text, and the dialog
                // stays open so the user can choose.
                ToastControlsClass.makeText(GrdMsgshow, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                return;
            }
            // Subscribers run before DialogResult is set, while the dialog is still open.
            OnSuccessed(disreason);
            this.DialogResult = true;
            this.Close();
        }


        /// <summary>
        /// Touch only focuses the box; the keyboard is opened by the PreviewMouseUp handler.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
