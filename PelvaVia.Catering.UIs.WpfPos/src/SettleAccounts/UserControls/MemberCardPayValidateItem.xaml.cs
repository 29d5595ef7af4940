/*
 * Shows one member card's part of a payment and collects the check that the deal preview asks for:
 * a payment password, an SMS code, or nothing. The constructor stores the preview parameters and
 * the paid amounts and wires focus and mouse handlers on the password and code boxes. On Loaded
 * the control builds the title, the list of amounts paid by coupons, points and balance, and the
 * reward text. Focusing either box raises OpenKeyboardHandler and leaving it raises
 * CloseKeyboardHandler, so the host can show its own keyboard. A reset-password button asks the
 * member service to reset the card's transaction password, directly or after an authorization
 * dialog.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Setting;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MemberCardPayValidateItem.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPayValidateItem : UserControl
    {
        /// <summary>
        /// Raised with the focused password or code box when it gains focus, so the host can place
        /// a keyboard against it.
        /// </summary>
        public event RoutedEventHandler OpenKeyboardHandler;
        /// <summary>
        /// Raised when the password or code box loses focus; the sender is the box and the event
        /// args are always null.
        /// </summary>
        public event EventHandler CloseKeyboardHandler;

        /// <summary>
        /// Preview data for this card; Loaded reads it for the title, the check row and the
        /// rewards, and the reset reads its card number.
        /// </summary>
        public MemberCardPayValidateItemParms Parms;
        private Popup popupNumericKeyboard;
        private PasswordBox focusedTextBox;
        /// <summary>
        /// Amounts this card pays by coupon, dish coupon, points and balance, plus the member phone
        /// used for the title.
        /// </summary>
        PaySuccessfulResultInfo eMpay;
        public MemberCardPayValidateItem(MemberCardPayValidateItemParms parms, PaySuccessfulResultInfo mPays)
        {
            // Handlers are attached after InitializeComponent because the named boxes exist only
            // after it runs.
            InitializeComponent();
            this.Parms = parms;
            this.eMpay = mPays;
            this.Loaded += MemberCardPayValidateItem_Loaded;
            this.pwd.GotFocus += pwd_GotFocus;
            this.pwd.LostFocus += pwd_LostFocus;
            this.pwd.PreviewMouseDown += pwd_PreviewMouseDown;

            this.verifyCode.GotFocus += verifyCode_GotFocus;
            this.verifyCode.LostFocus += verifyCode_LostFocus;
            this.verifyCode.PreviewMouseDown += verifyCode_PreviewMouseDown;
            // The reset-password button appears only when the preview asks for a payment password.
            if (parms.DealPreviewResult.verify_password)
            {
                //设置会员时的选择会员卡时显示重置密码的按钮
               czmm.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs only while the code box does not have focus. It marks the click handled and gives
        /// the box focus, so the first tap focuses it instead of going elsewhere.
        /// </summary>
        void verifyCode_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                txt.Focus();
            }
        }

        /// <summary>
        /// Re-attaches the mouse handler removed in verifyCode_GotFocus, so the next click on the
        /// unfocused box again forces focus. The attach and detach pairs keep at most one copy
        /// attached.
        /// </summary>
        void verifyCode_LostFocus(object sender, RoutedEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt != null)
            {
                if (CloseKeyboardHandler != null)
                {
                    this.CloseKeyboardHandler(sender, null);
                }

                txt.PreviewMouseDown += verifyCode_PreviewMouseDown;
            }
        }

        /// <summary>
        /// Detaches the forcing mouse handler while the box has focus, so later clicks inside it
        /// act normally, for example to place the caret.
        /// </summary>
        void verifyCode_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var txt = sender as TextBox;

                if (OpenKeyboardHandler != null)
                {
                    this.OpenKeyboardHandler(txt, e);
                }

                txt.SelectAll();

                txt.PreviewMouseDown -= verifyCode_PreviewMouseDown;
            }
        }
        /// <summary>
        /// Same focus-forcing step as verifyCode_PreviewMouseDown, for the password box.
        /// </summary>
        void pwd_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            PasswordBox txt = sender as PasswordBox;
            if (txt != null)
            {
                txt.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-attaches the password box's forcing handler after focus leaves, mirroring
        /// verifyCode_LostFocus.
        /// </summary>
        void pwd_LostFocus(object sender, RoutedEventArgs e)
        {
            var txt = sender as PasswordBox;
            if (txt != null)
            {
                if (CloseKeyboardHandler != null)
                {
                    this.CloseKeyboardHandler(sender, null);
                }

                txt.PreviewMouseDown += pwd_PreviewMouseDown;
            }
        }

        void pwd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var txt = sender as PasswordBox;

                if (OpenKeyboardHandler != null)
                {
                    this.OpenKeyboardHandler(txt, e);
                }

                // Selecting all lets the next keystroke replace an old password instead of adding
                // to it.
                txt.SelectAll();

                txt.PreviewMouseDown -= pwd_PreviewMouseDown;
            }
        }

        /// <summary>
        /// Fills the control when it is shown, reading both Parms and eMpay.
        /// </summary>
        void MemberCardPayValidateItem_Loaded(object sender, RoutedEventArgs e)
        {
            int yzorwsh;
            yzorwsh = Public.yzorwsh;
            // When Public.yzorwsh is 7 the title uses the member phone if it is non-empty and
            // otherwise falls back to the card number. Any other value always shows the card
            // number.
            if (yzorwsh == 7)
            {
                this.lbTitle.Content = (string.Format("{0}", !string.IsNullOrEmpty(this.eMpay.MemberPhone) ? this.eMpay.MemberPhone : this.Parms.MemberCardNo));
            }
            else
            {
                this.lbTitle.Content = (string.Format("{0}", this.Parms.MemberCardNo));
            }
            var coupons = Parms.DealPreviewResult.coupons;
            // Password takes precedence: if both password and SMS checks are set, only the
            // password box is used. With neither set, the whole check row is collapsed.
            if (Parms.DealPreviewResult.verify_password)
            {
                this.lbVerifyName.Content = Application.Current.TryFindResource("str_Paymentpassword").ToString();
            }
            else if (Parms.DealPreviewResult.verify_sms)
            {
                this.lbVerifyName.Content = Application.Current.TryFindResource("str_Verificationcode").ToString();
                verifyCode.Visibility = System.Windows.Visibility.Visible;
                pwd.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.VerifyRow.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Each positive amount adds a caption label and a value label formatted with two
            // decimals plus the currency word, so 12.5 shows as "12.50" and the word.
            if (this.eMpay.CashForCoupons > 0)
            {
                Label lbCoupons = new Label()
                {
                    Content = Application.Current.TryFindResource("str_Usemembervouchers").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"))
                };
                this.SpCoupons.Children.Add(lbCoupons);
                Label lbCouponsValue = new Label()
                {
                    Content = this.eMpay.CashForCoupons.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F36B5D")),
                    Margin = new Thickness(10, 0, 30, 0),
                };
                this.SpCoupons.Children.Add(lbCouponsValue);
            }
            if (this.eMpay.CashForDishesCoupons > 0)
            {
                Label lbDishesCoupons = new Label()
                {
                    Content = Application.Current.TryFindResource("str_Usememberdishvoucher").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"))
                };
                this.SpCoupons.Children.Add(lbDishesCoupons);
                Label lbDishesCouponsValue = new Label()
                {
                    Content = this.eMpay.CashForDishesCoupons.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F36B5D")),
                    Margin = new Thickness(10, 0, 30, 0),
                };
                this.SpCoupons.Children.Add(lbDishesCouponsValue);
            }
            if (this.eMpay.CashForCredit > 0)
            {
                Label lbCredit = new Label()
                {
                    Content = Application.Current.TryFindResource("str_Usememberpoints").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"))
                };
                Label lbCreditValue = new Label()
                {
                    Content = this.eMpay.CashForCredit.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F36B5D")),
                    Margin = new Thickness(10, 0, 30, 0),
                };
                // Pairs are always added two labels at a time, so SpCoupons holds 0, 2 or 4
                // children. A count below 3 means at most one pair is already there. Example: with
                // only the coupon amount set, points go into SpCoupons as the second pair. If both
                // coupon amounts are set, points go to SpCredit.
                if (this.SpCoupons.Children.Count < 3)
                {
                    this.SpCoupons.Children.Add(lbCredit);
                    this.SpCoupons.Children.Add(lbCreditValue);
                }
                else
                {
                    this.SpCredit.Children.Add(lbCredit);
                    this.SpCredit.Children.Add(lbCreditValue);
                }
            }
            if (this.eMpay.CashForBalance > 0)
            {
                Label lbBalance = new Label()
                {
                    Content = Application.Current.TryFindResource("str_Usememberpredeposit").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"))
                };
                Label lbBalanceValue = new Label()
                {
                    Content = this.eMpay.CashForBalance.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString(),
                    Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F36B5D")),
                    Margin = new Thickness(10, 0, 30, 0),
                };
                // Same two-pair limit for the balance. Example: coupons and points both set leaves
                // 4 children, so the balance moves to SpCredit.
                if (this.SpCoupons.Children.Count < 3)
                {
                    this.SpCoupons.Children.Add(lbBalance);
                    this.SpCoupons.Children.Add(lbBalanceValue);
                }
                else
                {
                    this.SpCredit.Children.Add(lbBalance);
                    this.SpCredit.Children.Add(lbBalanceValue);
                }
            }
            var rewardText = "";

            // Reward text joins the points award and one formatted piece per coupon, in that
            // order.
            if (Parms.DealPreviewResult.receive_credit > 0)
            {
                rewardText += string.Format(Application.Current.TryFindResource("str_Reward0points").ToString(), Parms.DealPreviewResult.receive_credit.ToString());
            }
            if (coupons != null && coupons.Count > 0)
            {
                foreach (var c in coupons)
                {
                    rewardText += string.Format(Application.Current.TryFindResource("str_0piece1").ToString(), c.num, c.name);
                }
            }
            // Hidden, unlike Collapsed, keeps the title's space in the layout when there is no
            // reward.
            if (rewardText == "")
            {
                this.LblAwardsTitel.Visibility = Visibility.Hidden;
            }
            else
            {
                this.LblAwardsTitel.Visibility = Visibility.Visible;
                // The last character of the joined text is removed before it is shown.
                this.TxbAwards.Text = rewardText.Remove(rewardText.Length - 1, 1);
            }
        }

        /// <summary>
        /// Closing before retargeting makes the popup re-place itself against the new element when
        /// it is reopened. StaysOpen is set from the element's keyboard focus, so an unfocused
        /// target lets an outside click close the popup.
        /// </summary>
        private void OpenNumericKeyboard(UIElement tb)
        {
            this.popupNumericKeyboard.IsOpen = false;
            this.popupNumericKeyboard.PlacementTarget = tb;
            this.popupNumericKeyboard.IsOpen = true;
            this.popupNumericKeyboard.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseNumericKeyboard()
        {
            this.popupNumericKeyboard.IsOpen = false;
        }

        /// <summary>
        /// Builds the numeric keyboard popup above its target with a slide animation. It is added
        /// to rootGrid so it joins the control's element tree, and its NumClick feeds
        /// keyboard_NumClick.
        /// </summary>
        private void CreateNumericKeyboard()
        {
            this.popupNumericKeyboard = new Popup();
            this.popupNumericKeyboard.AllowsTransparency = true;
            this.popupNumericKeyboard.Placement = PlacementMode.Top;
            this.popupNumericKeyboard.PopupAnimation = PopupAnimation.Slide;
            this.popupNumericKeyboard.IsOpen = false;
            NumericKeyboard keyboard = new NumericKeyboard();
            keyboard.NumClick += this.keyboard_NumClick;
            this.popupNumericKeyboard.Child = keyboard;
            this.rootGrid.Children.Add(this.popupNumericKeyboard);

        }

        /// <summary>
        /// Edits focusedTextBox's password from keypad keys. Digits are accepted only while fewer
        /// than 6 characters are entered; Delete and DeleteAll always work. Example: "12345" plus 6
        /// gives "123456", a further 7 is ignored, and Delete gives "12345".
        /// </summary>
        void keyboard_NumClick(object sender, CalculatorArgs e)
        {
            var inputValue = focusedTextBox.Password;
            string oldValue = focusedTextBox.Password;

            if (inputValue.Length < 6 || e.KeyType != CalculatorKeyType.Num)
            {
                //输入数字
                if (e.KeyType == CalculatorKeyType.Num)
                {
                    oldValue += e.Num;
                }
                //退位
                else if (e.KeyType == CalculatorKeyType.Delete)
                {
                    // Delete on an empty password leaves it empty instead of calling Substring
                    // with a negative length.
                    if (oldValue.Length > 0)
                    {
                        oldValue = oldValue.Substring(0, oldValue.Length - 1);
                    }
                }
                //清屏
                else if (e.KeyType == CalculatorKeyType.DeleteAll)
                {
                    oldValue = string.Empty;
                }
                focusedTextBox.Password = oldValue;
            }
        }


        /// <summary>
        /// Accepts 1 to 9 digits, optionally followed by a dot and up to 2 digits. "12", "12." and
        /// "12.34" match; "", ".5" and "12.345" do not.
        /// </summary>
        private bool IS_NUM(string str)
        {
            System.Text.RegularExpressions.Regex regex =
                new System.Text.RegularExpressions.Regex("^([0-9]{1,9}(\\.[0-9]{0,2})?)$");
            return regex.IsMatch(str);
        }


        /// <summary>
        /// Focus-forcing click handler for TextBoxes that use the local numeric keyboard; works
        /// like the password and code handlers.
        /// </summary>
        void TextBox_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                txt.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closes the local keyboard popup and re-attaches the forcing click handler, undoing
        /// TextBox_GotFocus.
        /// </summary>
        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt != null)
            {
                this.CloseNumericKeyboard();
                txt.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(TextBox_PreviewMouseDown);
            }
        }

        /// <summary>
        /// Opens the local popup against the box and detaches the forcing click handler while the
        /// box has focus.
        /// </summary>
        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var txt = sender as TextBox;
                OpenNumericKeyboard(txt);
                txt.SelectAll();
                txt.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(TextBox_PreviewMouseDown);
            }
        }

        /// <summary>
        /// Undoes the last typed character when the text is not a valid amount per IS_NUM, is above
        /// the limit stored in the box's Tag, or contains a dot while the box's StackPanel sits
        /// directly in a Grid. Example: with Tag "50", typing "60" parses to 60, which is above 50,
        /// so the text goes back to "6". The single | evaluates both sides.
        /// </summary>
        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
                var txt = sender as TextBox;
                var spMember = txt.Parent as StackPanel;
                var isDecimal = false;
                if (spMember.Parent.GetType() == typeof(Grid))
                {
                    if (txt.Text.IndexOf(".") > -1)
                    {
                        isDecimal = true;
                    }
                }
                double newValue = 0;
                // A failed parse leaves newValue at 0, so only IS_NUM rejects such text.
                double.TryParse(txt.Text.Trim(), out newValue);
                if ((IS_NUM(txt.Text) == false ||
                    newValue > double.Parse(txt.Tag.ToString()))
                    | isDecimal)
                {
                    // Empty text fails IS_NUM but has nothing to remove, so it is left as is.
                    if (txt.Text.Length > 0)
                    {
                        txt.Text = txt.Text.Remove(txt.Text.Length - 1);
                        // Puts the caret back at the end after the text is shortened.
                        txt.Select(txt.Text.Length, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Caps the password at 6 characters. Setting Password raises this event again, but with 6
        /// characters it stops.
        /// </summary>
        private void pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var txt = sender as PasswordBox;
            if (txt.Password.Length > 6)
            {
                txt.Password = txt.Password.Remove(6);
            }
        }

        /// <summary>
        /// Caps the SMS code at 6 characters the same way; the reassignment raises TextChanged once
        /// more with no further change.
        /// </summary>
        private void verifyCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt.Text.Length > 6)
            {
                txt.Text = txt.Text.Remove(6);
            }
        }

        /// <summary>
        /// Resets the card's transaction password. If the operator has the MemberResetpassword
        /// privilege, the reset runs at once and the method returns. Otherwise an authorization
        /// dialog must succeed first. Both paths show a success reminder, or log and show the
        /// service message on failure.
        /// </summary>
        private void imgButtonczmm_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            //这是进入设置会员时的重置密码
            string code = null;
            string msg = null;

            if (APICommons.ValidatePrivilege("MemberResetpassword"))
            {
                if (UserResetTransSecret(out msg, out code))
                {
                    var mpbr = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_Memberpasswordresetsuccessfully").ToString(), 2);
                    mpbr.ShowDialog();
                }
                else
                {
                    Api.WriteLog("MemberCardPayValidateItem,", string.Format(Application.Current.TryFindResource("str_Memberresetpasswordfailed0").ToString(), msg));
                    var mpbr = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(msg, 2);
                    mpbr.ShowDialog();
                }
                return;
            }
            // Arguments: time-type authorization (1), no table numbers or detail, the reset
            // privilege, and bill type 0.
            if (Authorize(1, "", "", "MemberResetpassword", 0))
            {
                if (UserResetTransSecret(out msg, out code))
                {
                    var mpbr = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_Memberpasswordresetsuccessfully").ToString(), 2);
                    mpbr.ShowDialog();
                }
                else
                {
                    Api.WriteLog("MemberCardPayValidateItem,", string.Format(Application.Current.TryFindResource("str_Memberresetpasswordfailed0").ToString(), msg));
                    var mpbr = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(msg, 2);
                    mpbr.ShowDialog();
                }
            }


        }
        /// <summary>
        /// 重置密码（门店管理会员的重置密码）
        /// </summary>
        private bool UserResetTransSecret(out string msg, out string code)
        {
            var membrerRestModel = new MembrerResetClass
            {
                cno = Parms.MemberCardNo
            };
            msg = "";
            code = "";
            var employeeService = new EmployeeService();
            var resultModel = employeeService.GetUserresetTransSecret(membrerRestModel, true);
            if (resultModel != null)
            {
                msg = resultModel.msg;
                code = resultModel.code;
            }

            if (code == "0")
            {
                var resultJosn = resultModel.list;
                if (resultJosn != null)
                {
                    WeiLiveModelResult wlm = resultJosn.res;
                    if (wlm != null)
                        if (wlm.result == "SUCCESS")
                            return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 授权
        /// </summary>
        /// <param name="iAccreditType">授权口令类型（0、次数口令，1、时间口令）</param>
        /// <param name="iAccreditbillType">单据类型(0:反结账，1:退菜，2:退赠，3:整单退，4:单单退，5:并单退)</param>
        /// <returns></returns>
        private bool Authorize(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Shows a topmost modal authorization window kept off the taskbar with a 0.7-opacity
            // background, and returns its dialog result.
            PelvaVia.Catering.UIs.PublicForms.AuthorizationWindow authorizationWindow = new PelvaVia.Catering.UIs.PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null)
            { Topmost = true, ShowInTaskbar = false, Background = { Opacity = 0.7 } };
            return (bool)authorizationWindow.ShowDialog();
        }

        /// <summary>
        /// Touch does not raise the mouse preview handlers, so a touch focuses the code box
        /// directly.
        /// </summary>
        private void VerifyCode_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();  
        }

        /// <summary>
        /// Any exception from the cast or Focus is swallowed, so a touch never ends with an error.
        /// </summary>
        private void Pwd_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                (sender as PasswordBox).Focus();
            }
            catch (Exception)
            {
            }
           
        }

        /// <summary>
        /// Input for one card's validation item. DealPreviewResult drives which check is shown and
        /// the rewards, and MemberCardNo is used for the title and for the password reset.
        /// </summary>
        public class MemberCardPayValidateItemParms
        {
            public DealPreviewReturn DealPreviewResult { get; set; }

            public DealPreviewRequest DealPreviewBizContent { get; set; }

            public string MemberCardNo { get; set; }
            public string MemberName { get; set; }
            public string MemberType { get; set; }
        }

    }
}
