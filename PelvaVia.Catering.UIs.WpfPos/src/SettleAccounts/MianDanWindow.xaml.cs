/*
 * Collects a reason for a free order (reasonType 0) or for rounding off an amount (reasonType 1).
 * Preset reasons come from a static list and appear as selectable tiles. An optional text box
 * takes a typed reason, with a pop-up on-screen keyboard unless the full keyboard is in use. The
 * chosen or typed reason is kept in mdly. OK passes it to OnSuccessed and closes with DialogResult
 * true. With no reason, OK keeps the window open and shows a prompt. Cancel and Escape raise
 * OnCanceled and close. Pressing Enter walks focus forward and submits once focus reaches OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// MianDanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MianDanWindow : Window
    {
        /// <summary>
        /// reasonType 1 selects rounding reasons and their title and prompt; 0 selects free-order
        /// reasons.
        /// </summary>
        private int reasonType = 0;
        /// <summary>
        /// The reason that will be returned: the text of the selected tile, "" after a tile is
        /// deselected, or the trimmed typed text when any was entered.
        /// </summary>
        private string mdly;
        /// <summary>
        /// Set by Enter in the preview handler and cleared by btnOk_GotFocus. OK therefore fires
        /// when focus lands on it through an Enter press. The flag stays set until OK next gains
        /// focus.
        /// </summary>
        private bool isFocusClickButton = false;
        /// <summary>
        /// Created once in Window_Loaded when the full keyboard is off, and null otherwise or after
        /// unload. Callers check it for null before use.
        /// </summary>
        Popup popupKeyboards;
        TextBox focusedTextBox;

        public delegate void OnSuccessHandler(string MDLY);
        public event MianDanWindow.OnSuccessHandler OnSuccessed;

        public delegate void OnCancelHandler();
        /// <summary>
        /// Raised by both the Cancel button and the Escape key, before the window closes.
        /// </summary>
        public event MianDanWindow.OnCancelHandler OnCanceled;

        /// <summary>
        /// OrtherBool shows the typed-reason box, but the reasonType checks below override it for reasonType 0
        /// and 1.
        /// </summary>
        public MianDanWindow(bool OrtherBool, bool paymentCheck, int reasonType = 0)
        {
            this.reasonType = reasonType;
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            
            // Hidden keeps the text box's layout space, while Collapsed elsewhere removes it. For
            // reasonType 0 and 1 this choice is replaced further down.
            if (OrtherBool)
            {
                this.spOrther.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.spOrther.Visibility = System.Windows.Visibility.Hidden;
            }
            // spReturn is shown only when paymentCheck is true and takes no space otherwise.
            if (paymentCheck)
            {
                this.spReturn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.spReturn.Visibility = System.Windows.Visibility.Collapsed;
            }

            this.Loaded += new RoutedEventHandler(this.MianDanWindow_Loaded);
            this.btnOk.Click += new System.Windows.RoutedEventHandler(this.btnOk_Click);
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.btnOk_Click);
            this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.BtnCancel_Click);
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(this.BtnCancel_Click);
            // Escape raises OnCanceled and closes the window, but it does not set DialogResult,
            // unlike the Cancel button.
            this.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    if (OnCanceled != null)
                    {
                        OnCanceled();
                    }
                    Close();
                }
            };
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.MianDanWindow_PreviewKeyDown);
            this.btnOk.GotFocus += new System.Windows.RoutedEventHandler(this.btnOk_GotFocus);

            if (reasonType == 1)
            {
                this.spOrther.Visibility = System.Windows.Visibility.Collapsed;
                // Rounding reasons are always picked from tiles, so the typed-reason box is
                // removed and the rounding title is shown.
                titleLabel.Content = Application.Current.TryFindResource("str_MoLingLiYou").ToString();
            }
            else if (reasonType == 0)
            {
                // Takes the first entry whose Item1 is 1. The typed box is hidden only when that
                // entry exists and its Item2 is 0. For example, (1, 0) hides the box, while (1,
                // 1), no match or a null list shows it.
                var tuple = Public.IsOpentCustomReasonList == null ? null : Public.IsOpentCustomReasonList.Where(s => s.Item1 == 1).FirstOrDefault();
                if (tuple != null && tuple.Item2 == 0)
                {
                    this.spOrther.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.spOrther.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Subscribers are told before DialogResult is set and the window closes.
                if (OnCanceled != null)
                {
                    OnCanceled();
                }
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void btnOk_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.isFocusClickButton)
            {
                // The flag is cleared first so this synthetic click runs once per Enter press.
                this.isFocusClickButton = false;
                e.Handled = true;
                this.btnOk_Click(sender, e);
            }
        }

        private void MianDanWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter first checks the focused radio button if it is unchecked. It then moves focus
            // to the next element, so repeated Enter presses step toward OK and btnOk_GotFocus
            // submits.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.isFocusClickButton = true;
                UIElement uIElement = System.Windows.Input.Keyboard.FocusedElement as UIElement;
                if (uIElement is System.Windows.Controls.RadioButton)
                {
                    System.Windows.Controls.RadioButton rb = uIElement as System.Windows.Controls.RadioButton;
                    if (!rb.IsChecked.Value)
                    {
                        rb.IsChecked = true;
                    }
                }
                //这是dev6.3里增加的默认选中轮询时 最后一个其他按钮 的快捷键功能
                if (uIElement is System.Windows.Controls.RadioButton)
                {
                    // Takes the last element in the reason panel. If it is an unchecked
                    // RadioButton, focus moves on from that element instead of the focused one. If
                    // it is not a RadioButton at all, uIElement becomes null and focus does not
                    // move.
                    System.Windows.Controls.RadioButton rb = mainPanelWrap.Children[mainPanelWrap.Children.Count - 1] as System.Windows.Controls.RadioButton;
                    if (rb == null || !rb.IsChecked.Value)
                    {
                        uIElement = rb;
                    }
                }
                
                if (uIElement != null)
                {
                    TraversalRequest traversalRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    uIElement.MoveFocus(traversalRequest);
                }
                // Marking Enter handled stops the focused control from also acting on the key.
                e.Handled = true;
            }

            //第二个点击不切换问题
            if(e.Key == System.Windows.Input.Key.Down)
            {
                UIElement uIElement = System.Windows.Input.Keyboard.FocusedElement as UIElement;
                if (uIElement is System.Windows.Controls.RadioButton)
                {
                    
                    System.Windows.Controls.RadioButton rb = mainPanelWrap.Children[mainPanelWrap.Children.Count - 1] as System.Windows.Controls.RadioButton;
                    if (rb != null)
                    {
                        System.Windows.Controls.RadioButton cc = uIElement as System.Windows.Controls.RadioButton;
                        if (cc.Content.ToString() == rb.Content.ToString())
                        {
                            TraversalRequest traversalRequest = new TraversalRequest(FocusNavigationDirection.Next);
                            uIElement.MoveFocus(traversalRequest);
                        }
                    }
                }
            }
        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // A non-empty typed reason replaces any selected tile. Blank or all-space text leaves
            // the tile choice as it was.
            if (this.txtOrther.Text.Trim().Length > 0)
            {
                this.mdly = this.txtOrther.Text.Trim();
            }

            // With no reason, OK keeps the window open and shows a prompt that matches reasonType.
            if (this.mdly != null && this.mdly != "")
            {
                // The reason goes to subscribers before DialogResult and Close, so they receive it
                // while the window still exists.
                if (OnSuccessed != null)
                {
                    OnSuccessed(this.mdly);
                }
                this.DialogResult = new bool?(true);
                this.Close();
            }
            else
            {
                // The prompt text matches the kind of reason being asked for.
                if (reasonType == 1)
                {
                    Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_MoLingLiYou").ToString()).show();
                }
                else
                {
                    Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_Pleasechoosethereasonforfreeorder").ToString()).show();
                }
            }
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MianDanWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Public.isFullKeyboard == true)
            {
                // With the full keyboard in use, the txt_focus element is collapsed.
                this.txt_focus.Visibility = Visibility.Collapsed;
            }
            // reasonType 1 reads the rounding remarks; every other value reads the free-order
            // remarks. A null or empty list adds no tiles, leaving only the typed box.
            List<dictionary> reasons = (reasonType == 1) ? BasicsStaticInformationClass.MoLingRemarkList : BasicsStaticInformationClass.MianDanRemarkList;
            if (reasons != null && reasons.Count() > 0)
            {
                foreach (dictionary item in reasons)
                {
                    // Each tile is 190 by 50 with 18-point text, shows the entry's dnname, and
                    // keeps a 12-unit gap to its right and below.
                    ContentViewControl contentViewControl = new ContentViewControl(190.0, 50.0, item.dnname, 18.0, "#333333");
                    contentViewControl.Margin = new System.Windows.Thickness(0.0, 0.0, 12.0, 12.0);
                    // Mouse and touch both route to rb_Checked, which handles selection for all
                    // tiles.
                    contentViewControl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rb_Checked);
                    contentViewControl.TouchDown += new EventHandler<TouchEventArgs>(this.rb_Checked);
                    this.mainPanelWrap.Children.Add(contentViewControl);
                }
            }
        }

        /// <summary>
        /// 原因选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Records whether the tapped tile was already checked before all tiles are
                // unchecked.
                bool falg = false;
                ContentViewControl btn = sender as ContentViewControl;

                if (ContentViewControlService.IsChecked(btn))
                {
                    falg = true;
                }

                foreach (var c in this.mainPanelWrap.Children)
                {
                    // Clearing every tile keeps at most one reason selected at a time.
                    ContentViewControlService.UnCheck(c as ContentViewControl);
                }

                // Tapping the selected tile again deselects it and empties mdly. Tapping another
                // tile selects it and stores its ContentValue.
                if (falg)
                {
                    this.mdly = "";
                }
                else
                {
                    this.mdly = btn.ContentValue;
                    ContentViewControlService.CheckGreen(btn);
                }
                
            }
            catch (Exception err)
            {
                // Errors are logged and not rethrown, so a failed tap leaves the window open.
                WebUtils.WriteLog("mianDanWindow", "rb_Checked错误:" + err.Message + err.StackTrace + err.Source);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Public.isFullKeyboard)
            {
                // The pop-up keyboard is built only for the typed-reason box and only when the
                // full keyboard is off.
                CreateKeyboards(this.txtOrther);
            }
        }

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            // Make sure this is set here, 
            // otherwise if you double click on the textbox the double click won't get to the textbox, it will instead maximise the window
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                // The keyboard opens only if it was created and is not already open, so repeated
                // taps do not reopen it.
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }

        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            { return; }
            // Closing before changing PlacementTarget and reopening makes the pop-up show again
            // below the new text box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb; // The attached textbox becomes parent of keyboard
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // Keyboard must stay open when mouse is down on keyboard, otherwise it will mess up the Touch key event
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
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // The keyboard types into the given text box. Its Close event funnels into
            // CloseKeyboards.
            var kbs = new KeyBoards(textBox);
            kbs.Close += KeyBoards_Close;
            popupKeyboards.Child = kbs;

            // Adding the pop-up to rootGrid puts it in this window's visual tree; Window_Unloaded
            // clears it again.
            rootGrid.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pop-up and text box references are dropped and rootGrid is emptied, which
                // also removes the keyboard pop-up. Errors here are ignored.
                popupKeyboards = null;
                focusedTextBox = null;
                this.rootGrid.Children.Clear();
            }
            catch (Exception)
            {

            }
        }

        private void TxtOrther_TouchDown(object sender, TouchEventArgs e)
        {
            // Make sure this is set here, 
            // otherwise if you double click on the textbox the double click won't get to the textbox, it will instead maximise the window
            (sender as TextBox).Focus();
        }

    }
}
