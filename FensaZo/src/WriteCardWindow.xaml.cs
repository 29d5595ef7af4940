/*
 * Dialog that writes one dish and a quantity onto an RF tag of a smart disk. The constructor
 * receives the dish, and Loaded shows its name. The quantity is typed on the keyboard or on an
 * on-screen keypad whose keys edit the text box at the caret. Every text change runs CheckNum, and
 * the keypad's OK, submit and close buttons move focus to the confirm button only when it passes.
 * Confirm builds the tag payload and calls the disk write; on a usable result it raises
 * OnSuccessed with that result and closes with DialogResult true, while cancel raises OnSuccessed
 * with an empty string and closes with false.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;

namespace FensaZo
{
    /// <summary>
    /// WriteCardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WriteCardWindow : Window
    {
        /// <summary>
        /// Replaced by the constructor argument. Loaded and Queding_Click read dishesName and
        /// dishesNo from it, and Unloaded sets it to null.
        /// </summary>
        DishesClass dishescls = new DishesClass();
        public delegate void OnSuccessHandler(string strTmp);   //定义一个类型
        /// <summary>
        /// Subscribers receive the text returned by the tag write after a successful confirm, or an
        /// empty string on cancel.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        public WriteCardWindow( DishesClass dishesclass)
        {
            InitializeComponent();
            this.dishescls = dishesclass;
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OnSuccessed("");
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Only checks for empty text here. The range is enforced by CheckNum on each text
            // change, which resets bad input to 1.
            if (string.IsNullOrEmpty(txtCount.Text.ToString()))
            {
                ToastControlsClass.makeText(this.gdrow, Application.Current.TryFindResource("str_PleaseenterthecorrectNum").ToString()).show();
                return;
            }
            // Tag payload is the dish number left-padded to 5 digits plus the quantity left-padded
            // to 2, e.g. dish "12" and quantity "3" give "0001203". CheckNum keeps the quantity to
            // whole numbers from 1 to 99.
            string ss = dishescls.dishesNo.PadLeft(5, '0') + txtCount.Text.ToString().PadLeft(2, '0');
            // Writes to the first entry of Public.intelligenceTypeList, with the payload encoded
            // by Encoding.Default. The returned text decides the outcome below.
            StringBuilder sc = PublicClass.intelligenceTypeInfrastru.intelligenceDiskCommons.SetIntelligenceDiskTryWriteRFTag(Public.intelligenceTypeList[0],Encoding.Default.GetBytes(ss));
            if (sc != null&&!string.IsNullOrEmpty(sc.ToString()))
            {
                // This one returned message is treated as a prompt rather than a success: it is
                // shown, and the window stays open so the user can retry.
                if(sc.ToString()=="请放餐卡")
                {
                    ToastControlsClass.makeText(this.gdrow, sc.ToString()).show();
                    return;
                }
                 OnSuccessed(sc.ToString());
            }
            else
            {
                // A null or empty result means nothing usable came back, so the dialog stays open
                // and shows an instruction toast.
                ToastControlsClass.makeText(this.gdrow, Application.Current.TryFindResource("str_PleasePutTheSignatureOnTheSmartDiskAndClickOKToCompleteTheCardWriting").ToString()).show();
                return;
            }
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteCardWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception raised while clearing is swallowed, so unloading never fails here.
                dishescls = null;
                this.gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteCardWin_Loaded(object sender, RoutedEventArgs e)
        {
            this.lblDishesName.Content = dishescls.dishesName;
        }
        /// <summary>
        /// 数量输入变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCount_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Runs on every change, including changes made by the keypad and by CheckNum itself
            // when it resets the text to 1.
            CheckNum();
        }
        #region 数量键盘控件

        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (txtCount == null) return;
            string key = e.Num;//按键字符
            int index = 0;
            if (string.IsNullOrEmpty(key))
                return;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:  //数字及小数点
                case CalculatorKeyType.Point:
                    index = txtCount.SelectionStart;
                    // Replaces the current selection with the key text at the caret. For example,
                    // text 12 with the caret at 1 and key 5 becomes 152. Assigning Text fires
                    // TxtCount_TextChanged and therefore CheckNum.
                    txtCount.Text = txtCount.Text.Substring(0, index) + key + txtCount.Text.Substring(index + txtCount.SelectedText.Length);
                    // The 00 key inserts two characters, so the caret advances by two to land
                    // after them.
                    if (key.Equals("00"))
                    {
                        index += 2;
                    }
                    else
                    {
                        index += 1;
                    }
                    txtCount.Focus();
                    txtCount.Select(index, 0);
                    break;
                case CalculatorKeyType.Delete://退格
                    index = txtCount.SelectionStart;
                    // With a selection, the selection is removed and the caret stays at its start.
                    // Without one, the character before the caret is removed, e.g. 152 with the
                    // caret at 2 becomes 12 with the caret at 1.
                    int tmpIndex = txtCount.SelectedText.Length > 0 ? index : index - 1;
                    // At position 0 with nothing selected there is nothing to delete, and this
                    // check also keeps tmpIndex from going negative.
                    if (index > 0 || txtCount.SelectedText.Length > 0)
                    {
                        txtCount.Text = txtCount.Text.Substring(0, tmpIndex) + txtCount.Text.Substring(index + txtCount.SelectedText.Length);
                        txtCount.Focus();
                        txtCount.Select(tmpIndex, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    // Empty text makes CheckNum return false without a toast, so the field can be
                    // cleared before a new value is typed.
                    txtCount.Text = "";
                    break;
                case CalculatorKeyType.OK:
                    if (!CheckNum())
                    {
                        break;
                    }
                    this.queding.Focus();
                    break;
            }
        }

        /// <summary>
        /// Collapses the keypad, freeing its layout space, but only once the quantity passes
        /// CheckNum.
        /// </summary>
        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            if (!CheckNum())
            {
                return;
            }
            this.queding.Focus();
            (sender as Calculator1).Visibility = Visibility.Collapsed;
        }

        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            if (!CheckNum())
            {
                return;
            }
            // Hidden keeps the keypad's layout space, unlike the Collapsed state used on submit.
            this.calculator11.Visibility = Visibility.Hidden;
            this.queding.Focus();
        }

        private bool CheckNum()
        {
            // Rule: the quantity must be a whole number of digits from 1 up to 99. Empty
            // text fails without a message, and any other failure resets the text to "1".
            if (!string.IsNullOrEmpty(txtCount.Text.ToString().Trim()))
            {
                if (!Patterns.IsFloat(txtCount.Text.ToString().Trim()))
                {
                    ToastControlsClass.makeText(this.gdrow, Application.Current.TryFindResource("str_Thediscountshouldbebetween199").ToString()).show();
                    txtCount.Text = "1";
                    return false;
                }
                else
                {
                    int countValue;
                    // NumberStyles.None accepts digits only, so text such as 2.5 or +3 fails here
                    // whatever IsFloat returned. Values 0 and 100 fail the range check, and every
                    // failure resets the text to 1.
                    if (!int.TryParse(txtCount.Text.ToString().Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out countValue) || countValue <= 0 || countValue > 99)
                    {
                        ToastControlsClass.makeText(this.gdrow, Application.Current.TryFindResource("str_Thediscountshouldbebetween199").ToString()).show();
                        txtCount.Text = "1";
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        private void TxtCount_GotFocus(object sender, RoutedEventArgs e)
        {
            // In full-keyboard mode the on-screen keypad is hidden; otherwise it is shown whenever
            // the count box gains focus.
            if (Public.isFullKeyboard)
            {
                this.calculator11.Visibility = Visibility.Hidden;
            }
            else
            {
                this.calculator11.Visibility = Visibility.Visible;
            }
            // Focus and SelectAll are queued at Background priority so they run after the current
            // input event finishes. If they ran immediately, the click that gave focus would place
            // the caret and undo the selection.
            Dispatcher.BeginInvoke
                   (DispatcherPriority.Background,
                    new Action(() =>
                           {
                               Keyboard.Focus(this.txtCount);
                               this.txtCount.SelectAll();
                           }));
        }
        #endregion
    }
}
