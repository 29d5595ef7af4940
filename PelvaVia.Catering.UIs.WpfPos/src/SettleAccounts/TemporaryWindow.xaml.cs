/*
 * Builds a modal dialog for entering a temporary dish's name, price and quantity, prefilled from a
 * DishesClass and returning results through static fields on Returns.dishesChangNameEditFromcls
 * and the OnSuccessed event. The price box is edited with an on-screen calculator that writes into
 * the field `se`. The name box is edited with a popup KeyBoards control unless
 * Public.isFullKeyboard is set. When dishesChangnameFlag is 1, the window opens with the name box
 * focused, and OK first steps focus name → price → quantity before validating. On OK, all three
 * fields are checked in a fixed order, and the first failure shows a toast and returns without
 * closing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class TemporaryWindow : Window
    {
        /// <summary>
        /// The dish passed to the constructor. Its dishesChangnameFlag controls the focus-stepping
        /// and calculator behaviour, and its name and first price are what Cancel reports back.
        /// </summary>
        private DishesClass dishesClass;
        /// <summary>
        /// The text box the calculator keys edit, set by txtTemporaryPrice_GotFocus. While it is
        /// null, calculator1_NumClick ignores key presses.
        /// </summary>
        private TextBox se;
        /// <summary>
        /// Number of toppings for the dish's tpids. When it is above zero, OK accepts only an
        /// integer quantity.
        /// </summary>
        private int toppCount;
        public delegate void OnSuccessHandler(string dishName, string dishPrice);
        /// <summary>
        /// Raised by OK with the entered name and price, and by Cancel with the dish's original
        /// name and first price, so subscribers hear back either way.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        private Popup popupKeyboards;
        private TextBox focusedTextBox;

        public TemporaryWindow(DishesClass dClass)
        {
            this.InitializeComponent();
            // LoadTemporary reads dishesdns[0], so the dish must carry at least one entry in
            // dishesdns.
            this.LoadTemporary(dClass);
            dishesClass = dClass;//这里负责传值给临时菜
            toppCount = DishesMethodClass.getToppingList(dClass.tpids).Count;
        }

        private void LoadTemporary(DishesClass dClass)
        {
            this.txtTemporaryPrice.Text = dClass.dishesdns[0].price.ToString();
            this.txtTemporaryCount.Text = "1";
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            #region 防止按钮双击

            // Marking the routed event handled stops it from travelling further. The null check
            // lets the handler also run when it is called with no event args.
            if (e != null)
            {
                e.Handled = true;
            }
            #endregion

            // With the rename flag set, pressing OK while the name or price box has focus only
            // moves to the next box and selects its text. Validation runs only once neither of
            // those two boxes is focused.
            if (dishesClass.dishesChangnameFlag == 1)
            {
                //名称
                if (txtTemporaryName.IsFocused)
                {
                    txtTemporaryPrice.Focus();
                    txtTemporaryPrice.SelectAll();
                    return;
                }
                //价格
                if (txtTemporaryPrice.IsFocused)
                {
                    txtTemporaryCount.Focus();
                    txtTemporaryCount.SelectAll();
                    return;
                }
            }
          

            string temporaryName = txtTemporaryName.Text.Trim();
            string temporaryPrice = txtTemporaryPrice.Text.Trim();
            string temporaryCount = txtTemporaryCount.Text.Trim();
            // The quantity's float format is checked first. A failure there skips every other
            // check and goes to the final else.
            if (Patterns.IsFloat(temporaryCount))
            {
                if (string.IsNullOrEmpty(temporaryName))
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Youhavententeredthedishname").ToString()).show();
                }
                else if (temporaryName.Length > 24)
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Thenameofthedishisupto7characters").ToString()).show();
                }
                else if (string.IsNullOrEmpty(temporaryPrice))
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Thepricecannotbeempty").ToString()).show();
                    this.txtTemporaryPrice.Focus();
                }
                else if (Patterns.IsFloat(temporaryPrice) && 100000 <= Convert.ToDecimal(temporaryPrice))
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Thepricecantbemorethan100000").ToString()).show();
                    this.txtTemporaryPrice.Focus();
                }
                else if (!Patterns.IsFloat(temporaryPrice))
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Thepriceformatisincorrect").ToString()).show();
                    this.txtTemporaryPrice.Focus();
                }
                else if (Double.Parse(temporaryCount) == 0)
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Thequantitycannotbe0").ToString()).show();
                    this.txtTemporaryCount.Focus();
                }
                else if (Double.Parse(temporaryCount) >= 9999)
                {
                    Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Thenumbercannotbemorethan9999").ToString()).show();
                    this.txtTemporaryCount.Focus();
                }
                else
                {
                    // Dishes with toppings need a whole-number count, for example "2" rather than
                    // "2.5". Other dishes are checked by ValidateUtil.IsMoney2 instead.
                    if (toppCount > 0)
                    {
                        if (!Patterns.IsInt(temporaryCount))
                        {
                            Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                            this.txtTemporaryCount.Focus();
                            return;
                        }
                    }
                    else
                    {
                        if (!ValidateUtil.IsMoney2(temporaryCount))
                        {
                            Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();
                            this.txtTemporaryCount.Focus();
                            return;
                        }
                    }

                    // Results are stored in static fields before the event fires, so a handler can
                    // read them. Setting DialogResult to true ends ShowDialog with success.
                    PelvaVia.Catering.Models.Returns.dishesChangNameEditFromcls.DisheschangName = temporaryName;
                    PelvaVia.Catering.Models.Returns.dishesChangNameEditFromcls.DisheschangPrice = double.Parse(temporaryPrice);
                    PelvaVia.Catering.Models.Returns.dishesChangNameEditFromcls.count = double.Parse(temporaryCount);
                    OnSuccessed.Invoke(temporaryName, temporaryPrice);
                    DialogResult = true;
                    Close();
                }
            }
            else
            {
                Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Pleasefillinthecorrectquantity").ToString()).show();
                this.txtTemporaryCount.Focus();
            }
            
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            #region 防止按钮双击

            if (e != null)
            {
                e.Handled = true;
            }
            #endregion
            // Cancel still raises OnSuccessed, passing the unchanged dish name and the first
            // price.
            OnSuccessed.Invoke(dishesClass.dishesName, dishesClass.dishesdns[0].price.ToString());

          
            DialogResult = false;
            Close();

        }

        /// <summary>
        /// 选中菜名文本框触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTemporaryName_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // With a full hardware keyboard flagged, the box only takes focus and no popup
            // keyboard is shown.
            if (Public.isFullKeyboard)
            {
                return;
            }
            else
            {
                // A new popup and KeyBoards are built whenever none exists or the current one is
                // closed. An open popup is reused and only retargeted.
                if (popupKeyboards == null || !popupKeyboards.IsOpen)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }


        /// <summary>
        /// 打开智能键盘
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing before changing PlacementTarget and reopening makes the popup reposition
            // under the new box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            this.focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // The popup stays open across outside clicks only while the box holds keyboard focus.
            // Otherwise a click elsewhere dismisses it.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭智能键盘
        /// </summary>
        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            if (popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }


        /// <summary>
        /// 创建智能键盘
        /// </summary>
        /// <param name="textBox"></param>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;


            // The KeyBoards control is bound to the box given at creation, and its Close event
            // routes to CloseKeyboards.
            KeyBoards keyboard = new KeyBoards(textBox);
            keyboard.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboard;
            // Adding the popup to WindowShowDialog puts it in this window's tree. Window_Unloaded
            // later clears these children.
            this.WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// 焦点离开，关闭智能键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTemporaryName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus hides the popup but keeps it, so a reopen while still open is not
            // needed.
            CloseKeyboards();
        }



        #region 金额和数量

        /// <summary>
        /// 金额获得焦点事件
        /// </summary>
        private void txtTemporaryPrice_GotFocus(object sender, RoutedEventArgs e)
        {
            // The box that gained focus becomes the calculator target, and all its text is
            // selected so the first key replaces it.
            this.se = (sender as TextBox);
            this.se.SelectAll();
            // While the box is unfocused, the PreviewMouseDown handler swallows clicks so a click
            // only focuses it and keeps the select-all. Once focused, it is detached so clicks
            // place the caret normally. txtTemporaryPrice_LostFocus reattaches it.
            this.se.PreviewMouseDown -= new MouseButtonEventHandler(this.txtTemporaryPrice_PreviewMouseDown);
            this.calculator11.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 功能键盘按钮事件
        /// </summary>
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (se == null)
                return;
            int curCursorPosition;
            string strNum = e.Num;
            if (string.IsNullOrEmpty(strNum))
                return;
            // Digit and point keys insert at the caret, Delete removes one character or the
            // selection, DeleteAll empties the box, and OK validates and moves focus to the OK
            // button.
            CalculatorKeyType keyType = (CalculatorKeyType)e.KeyType;
            switch (keyType)
            {
                case CalculatorKeyType.Num://数字
                case CalculatorKeyType.Point://小数点
                    curCursorPosition = this.se.SelectionStart;
                    // The key's text replaces the current selection. For example, text "12" with
                    // the caret at 1 and the "5" key gives "152".
                    this.se.Text = this.se.Text.Substring(0, curCursorPosition) + strNum + this.se.Text.Substring(curCursorPosition + this.se.SelectedText.Length);
                    // The "00" key inserts two characters, so the caret advances by 2. For the
                    // example above the caret ends at 2, just after "5".
                    if (strNum.Equals("00"))
                    {
                        curCursorPosition += 2;
                    }
                    else
                    {
                        ++curCursorPosition;
                    }
                    this.se.Focus();
                    this.se.Select(curCursorPosition, 0);
                    break;
                case CalculatorKeyType.Delete://退格
                    curCursorPosition = this.se.SelectionStart;
                    // With a selection, the caret stays at its start and the selection is removed.
                    // Without one, the character before the caret goes. For example, "123" with
                    // the caret at 2 becomes "13" with the caret at 1.
                    int nextCursorPosition = (this.se.SelectedText.Length > 0) ? curCursorPosition : (curCursorPosition - 1);
                    //光标前面没有内容且未选中文字时不处理
                    if (curCursorPosition == 0 && this.se.SelectedText.Length == 0)
                    {
                        break;
                    }
                    this.se.Text = this.se.Text.Substring(0, nextCursorPosition) + this.se.Text.Substring(curCursorPosition + this.se.SelectedText.Length);
                    this.se.Focus();
                    this.se.Select(nextCursorPosition, 0);
                    break;
                case CalculatorKeyType.DeleteAll://清空
                    // Clearing leaves the caret and focus as they were.
                    this.se.Text = "";
                    break;
                case CalculatorKeyType.OK:
                    // An invalid number keeps focus in the box. CheckNum has already shown the
                    // toast.
                    if (!CheckNum(this.se.Text))
                    {
                        return;
                    }
                    this.btnOk.Focus();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// 功能键盘提交事件
        /// </summary>
        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            if (!CheckNum(this.se.Text))
            {
                return;
            }
            // Only without the rename flag does Submit jump to the OK button. With the flag set,
            // focus stays for the OK-button stepping logic.
            if (this.dishesClass.dishesChangnameFlag == 0)
            {
                this.btnOk.Focus();
            }
            // Collapsed frees the calculator's layout space, whereas the Close key and LostFocus
            // use Hidden, which keeps it.
            this.calculator11.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 功能键盘关闭事件
        /// </summary>
        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            if (!CheckNum(this.se.Text))
            {
                return;
            }
            this.calculator11.Visibility = Visibility.Hidden;
            if (this.dishesClass.dishesChangnameFlag == 0)
            {
                this.btnOk.Focus();
            }
        }

        /// <summary>
        /// 判断是否为数字
        /// </summary>
        private bool CheckNum(string strNum)
        {
            // Validates the current text of se with Patterns.IsNumber and shows a toast on
            // failure.
            if (!Patterns.IsNumber(this.se.Text))
            {
                Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }
            return true;
        }


        /// <summary>
        /// Cancels the click's default handling and only focuses the box, which then triggers
        /// GotFocus and its select-all.
        /// </summary>
        private void txtTemporaryPrice_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        private void txtTemporaryPrice_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed piece of text must pass Patterns.IsNumber before it reaches the box.
            // Blocked input shows a toast and is discarded.
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText((FrameworkElement)gdTemporary, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                e.Handled = true;
            }
        }

        private void txtTemporaryPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).PreviewMouseDown += new MouseButtonEventHandler(this.txtTemporaryPrice_PreviewMouseDown);
            // Hiding the calculator on focus loss means it reappears only when the price box is
            // focused again.
            this.calculator11.Visibility = Visibility.Hidden;
        }
        #endregion

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references to the dish, boxes and popup, and removes the popups from
                // WindowShowDialog. Any exception during this is swallowed.
                this.dishesClass = null;
                this.se = null;
                this.txtTemporaryName = null;
                this.txtTemporaryPrice = null;
                this.txtTemporaryCount = null;
                this.popupKeyboards = null;
                this.focusedTextBox = null;
                this.WindowShowDialog.Children.Clear();
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// Touch input goes straight to focus, which fires the GotFocus handlers the same way a
        /// click would.
        /// </summary>
        private void TxtTemporaryPrice_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtTemporaryCount_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtTemporaryName_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TemporaryWindowName_Loaded(object sender, RoutedEventArgs e)
        {
            if (dishesClass.dishesChangnameFlag == 1)
            {               
                // In rename mode the name box is focused with its text selected. Calling the
                // mouse-up handler directly with null args opens the popup keyboard without a
                // click.
                txtTemporaryName.Focus();
                txtTemporaryName.SelectAll();
                txtTemporaryName_PreviewMouseUp(this.txtTemporaryName, null);
            }
        }

    }
}
