/*
 * Collects a supervisor authorization, either as an employee number plus password or as a swiped
 * card, and sends it to the server as an "accredit" request. The two modes are switched by the two
 * label MouseUp handlers, which set usetype and show either the number/password panel or the card
 * panel. Btn_Confirm_Click builds the request from the constructor arguments and the entered
 * credentials, and posts it through Webpost. For card mode it first checks the card through
 * UserValidate. On success the window closes with DialogResult true, and the caller can read the
 * public AuthorizationRequestsCls.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Windows.Media;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using PelvaVia.Catering.Models.Returns;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 授权窗口
    /// </summary>
    public partial class AuthorizationWindow : Window
    {
        #region 私有变量

        /// <summary>
        /// Constructor arguments kept until confirm, when they are copied unchanged into the
        /// request's tableno, billdetailedid, pvno, accreditType and billType.
        /// </summary>
        string Authorizationtableno;
        int Authorizationbillbackdetailed;
        string privilegenos;
        int iAccreditType;
        int ibillType;
        /// <summary>
        /// 数据库ID
        /// </summary>
        int dsid;

        /// <summary>
        /// Text box that the on-screen calculator edits. It is set when the employee-number box
        /// gains focus, and NumClick falls back to that same box if it is still null.
        /// </summary>
        TextBox tbname;

        private WebUtils webUtils = new WebUtils();

        /// <summary>
        /// Holds the result of the last card check. UserValidate replaces it on every card confirm
        /// and sets it to null when the server returns no list entries.
        /// </summary>
        private UserValidateReturn user = new UserValidateReturn();
        /// <summary>
        /// Recreated on every confirm press, so after the dialog closes with true it holds the
        /// request that was sent. In card mode with a non-"0000" table, its accreditNo also carries
        /// the card holder's epno.
        /// </summary>
        public AuthorizationRequestsClass AuthorizationRequestsCls;
        #endregion

        /// <summary>
        /// 0 means employee number plus password and 1 means card swipe. Confirm reads it to pick
        /// the credential fields and the epno rule.
        /// </summary>
        int usetype = 0;

        #region 构造函数
        /// <summary>
        /// Builds the window for an authorization and sets the visible heading from
        /// FormTitleString; dsid stays 0.
        /// </summary>
        public AuthorizationWindow(int accreditTypeFlag, string vtableno, int ibillbackdetailed, string privilegeno, int accreditbillType, string FormTitleString)
        {
            InitializeComponent();

            ResizeMode = ResizeMode.NoResize;
            // Stretches the window across the full primary screen width; resizing is disabled on
            // the line above.
            Width = SystemParameters.PrimaryScreenWidth;
            authorizationNo.Focus();
            Authorizationtableno = vtableno;
            Authorizationbillbackdetailed = ibillbackdetailed;
            privilegenos = privilegeno;
            iAccreditType = accreditTypeFlag;
            ibillType = accreditbillType;
            FormTitle.Content = FormTitleString;
            // Both branches make Esc trigger cancel and Enter trigger confirm.
            if (Public.isFullKeyboard)
            {
                //解决选择是默认Enter键带焦点问题
                btn_cancel.IsCancel = true;
                btn_confirm.IsDefault = true;
            }
            else
            {
                //解决选择是默认Enter键带焦点问题
                btn_cancel.IsCancel = true;
                btn_confirm.IsDefault = true;
            }
        }


        /// <summary>
        /// Same setup as the other constructor, but it also stores the database id sent as dsid and
        /// leaves the heading as defined in XAML.
        /// </summary>
        public AuthorizationWindow(int accreditTypeFlag, string vtableno, int ibillbackdetailed, string privilegeno, int accreditbillType, int dsids)
        {
            InitializeComponent();

            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            authorizationNo.Focus();
            Authorizationtableno = vtableno;
            Authorizationbillbackdetailed = ibillbackdetailed;
            privilegenos = privilegeno;
            iAccreditType = accreditTypeFlag;
            ibillType = accreditbillType;
            dsid = dsids;
            if (Public.isFullKeyboard)
            {
                //解决选择是默认Enter键带焦点问题
                btn_cancel.IsCancel = true;
                btn_confirm.IsDefault = true;
            }
            else
            {
                //解决选择是默认Enter键带焦点问题
                btn_cancel.IsCancel = true;
                btn_confirm.IsDefault = true;
            }
        }
        #endregion

        #region 事件

        #region 数字按钮
        /// <summary>
        /// Handles the on-screen number pad. Edits go into the employee-number box directly or into
        /// the password box as synthesized keystrokes, depending on which one has focus; when
        /// neither is focused, nothing happens.
        /// </summary>
        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (tbname == null)
            {
                tbname = authorizationNo;
            }
            if (string.IsNullOrEmpty(e.Num))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    {
                        if (authorizationNo.IsFocused)
                        {
                            // Replaces the current selection with the pressed digits and then puts
                            // the caret after them. Example: text "12", caret at 1, key "5" gives
                            // "152" with the caret at 2; key "00" moves the caret two places.
                            int position = tbname.SelectionStart;
                            tbname.Text = tbname.Text.Substring(0, position) + e.Num + tbname.Text.Substring(position + tbname.SelectedText.Length);
                            if (e.Num == "00")
                                position += 2;
                            else
                                position += 1;
                            tbname.Focus();
                            tbname.Select(position, 0);

                        }
                        else if (authorizationPwd.IsFocused)
                        {
                            // The password box is fed through simulated key presses via
                            // keybd_event, so the box itself inserts the digit at its own caret.
                            switch (e.Num)
                            {
                                case "1":
                                    keybd_event(System.Windows.Forms.Keys.D1, 0, (0), 0);
                                    break;
                                case "2":
                                    keybd_event(System.Windows.Forms.Keys.D2, 0, (0), 0);
                                    break;
                                case "3":
                                    keybd_event(System.Windows.Forms.Keys.D3, 0, (0), 0);
                                    break;
                                case "4":
                                    keybd_event(System.Windows.Forms.Keys.D4, 0, (0), 0);
                                    break;
                                case "5":
                                    keybd_event(System.Windows.Forms.Keys.D5, 0, (0), 0);
                                    break;
                                case "6":
                                    keybd_event(System.Windows.Forms.Keys.D6, 0, (0), 0);
                                    break;
                                case "7":
                                    keybd_event(System.Windows.Forms.Keys.D7, 0, (0), 0);
                                    break;
                                case "8":
                                    keybd_event(System.Windows.Forms.Keys.D8, 0, (0), 0);
                                    break;
                                case "9":
                                    keybd_event(System.Windows.Forms.Keys.D9, 0, (0), 0);
                                    break;
                                case "0":
                                    keybd_event(System.Windows.Forms.Keys.D0, 0, (0), 0);
                                    break;
                                // Sends two full press/release pairs of the 0 key; flag 2 marks a
                                // key-up event.
                                case "00":
                                    keybd_event(System.Windows.Forms.Keys.D0, 0, (0), 0);
                                    keybd_event(System.Windows.Forms.Keys.D0, 0, (2), 0);
                                    keybd_event(System.Windows.Forms.Keys.D0, 0, (0), 0);
                                    keybd_event(System.Windows.Forms.Keys.D0, 0, (2), 0);
                                    break;
                            }
                        }
                    }
                    break;
                case CalculatorKeyType.Delete:
                    {
                        if (authorizationNo.IsFocused)
                        {
                            int position = tbname.SelectionStart;
                            // Without a selection, one character before the caret is removed; with
                            // a selection, the selection is removed. Example: "1234", caret 2
                            // gives p=1 and "134" with the caret at 1. At caret 0 with no
                            // selection, nothing is changed.
                            int p = tbname.SelectedText.Length > 0 ? position : position - 1;
                            if (position != 0 || tbname.SelectedText.Length > 0)
                            {
                                tbname.Text = tbname.Text.Substring(0, p) + tbname.Text.Substring(position + tbname.SelectedText.Length);
                                tbname.Focus();
                                tbname.Select(p, 0);
                            }
                        }
                        else if (authorizationPwd.IsFocused)
                        {
                            keybd_event(System.Windows.Forms.Keys.Back, 0, (0), 0);
                        }
                    }
                    break;
                // Clears whichever of the two inputs currently has focus.
                case CalculatorKeyType.DeleteAll:
                    {
                        if (authorizationNo.IsFocused)
                        {
                            authorizationNo.Clear();
                        }
                        else if (authorizationPwd.IsFocused)
                        {
                            authorizationPwd.Clear();
                        }
                    }
                    break;
            }
        }
        #endregion

        #region 输入框获取焦点，全部选择
        private void AuthorizationNo_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = authorizationNo;
            var texBox = sender as TextBox;
            texBox.SelectAll();
            // Removes the mouse hook while the box is focused, so later clicks place the caret
            // normally; LostFocus adds it back.
            texBox.PreviewMouseDown -= AuthorizationNo_PreviewMouseDown;
        }
        private void AuthorizationPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            var texBox = sender as PasswordBox;
            texBox.SelectAll();
        }
        #endregion

        #region 输入框文本改变
        private void AuthorizationNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only warns with a toast when the trimmed text is not numeric; the text itself is
            // kept.
            if (!string.IsNullOrEmpty(authorizationNo.Text.Trim()) && !Patterns.IsNumber(authorizationNo.Text.ToString().Trim()))
            {
                Toast.makeText(gdAuthorization, Application.Current.TryFindResource("str_TheenteredEmployeeNOisnotinthecorrectformat").ToString()).show();
            }
        }
        /// <summary>
        /// Serializes the request, posts it to the API under the given method name and returns true
        /// only when the reply's code is "0". On success it also sets the global
        /// Public.AuthorizationMaxdiscount from "discountceiling", or to 100 when the reply has no
        /// such property. The code and msg outputs are read from the reply in every case.
        /// </summary>
        private bool Webpost(object objecttype, string methodtype, out string code, out string msg)
        {
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            string jsonstr = JsonConvert.SerializeObject(objecttype, jsonsetting);
            IDictionary<string, string> paramsMap = new Dictionary<string, string>();
            paramsMap = APICommons.CreateParamsMap(methodtype, jsonstr);
            string rstString = webUtils.DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
            paramsMap = null;
            JObject returnJson = (JObject)JsonConvert.DeserializeObject(rstString);
            msg = returnJson["msg"].ToString();
            code = returnJson["code"].ToString();
            if (code == "0")
            {
                if (returnJson.Property("discountceiling") != null)
                {
                    Public.AuthorizationMaxdiscount = Convert.ToDouble(returnJson["discountceiling"].ToString().Trim());
                }
                else
                {
                    Public.AuthorizationMaxdiscount = 100;
                }
                return true;
            }
            return false;
        }

        #endregion

        #region 确认

        /// <summary>
        /// Validates the input for the current mode, fills the request and posts it; any failure is
        /// shown as a toast and the window stays open.
        /// </summary>
        private void Btn_Confirm_Click(object sender, RoutedEventArgs e)
        {
            AuthorizationRequestsCls = new AuthorizationRequestsClass();
            if (usetype == 0)
            {
                if (string.IsNullOrEmpty(authorizationNo.Text.ToString()))
                {
                    Toast.makeText(gMsg, Application.Current.TryFindResource("str_PleaseentertheauthorizedEmployeeNO").ToString()).show();
                    authorizationNo.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(authorizationPwd.Password.ToString()))
                {
                    Toast.makeText(gMsg, Application.Current.TryFindResource("str_Pleaseentertheauthorizeduserpassword").ToString()).show();
                    authorizationPwd.Focus();
                    return;
                }
                AuthorizationRequestsCls.type = 0;
                AuthorizationRequestsCls.accreditNo = authorizationNo.Text;
                AuthorizationRequestsCls.accreditPwd = authorizationPwd.Password;

            }
            else
            {
                // In card mode the card number is first sent to "user.validate" with type 2. Only
                // a "0" code lets the request go on as type 1; otherwise the card box is cleared
                // and the server message is shown.
                UserValidateRequest params1 = new UserValidateRequest();
                params1.type = 2;
                params1.cardno = txt_swipcard.Text.ToString();
                UserValidate(params1, out string ucodes, out string umsgs, out user);
                if (ucodes != "0")
                {
                    txt_swipcard.Clear();
                    Toast.makeText(sp_swipecard, umsgs).show();
                    return;
                }
                else
                {
                    AuthorizationRequestsCls.type = 1;
                    AuthorizationRequestsCls.accreditCardNo = txt_swipcard.Text.ToString();
                    txt_swipcard.Clear();
                }
            }
            AuthorizationRequestsCls.billdetailedid = Authorizationbillbackdetailed;
            AuthorizationRequestsCls.tableno = Authorizationtableno;
            // Without a logged-in user, epno is the entered employee number in password mode and
            // null in card mode; otherwise it is always the login number.
            if (string.IsNullOrEmpty(Public.LoginNo))
            {
                if (usetype == 0)
                {
                    AuthorizationRequestsCls.epno = authorizationNo.Text;
                }
                else
                {
                    AuthorizationRequestsCls.epno = null;
                }
            }
            else
            {
                AuthorizationRequestsCls.epno = Public.LoginNo;
            }
            AuthorizationRequestsCls.pvno = privilegenos;
            AuthorizationRequestsCls.accreditType = iAccreditType;
            AuthorizationRequestsCls.billType = ibillType;
            AuthorizationRequestsCls.dsid = dsid;
            if (Webpost(AuthorizationRequestsCls, "accredit", out string codes, out string msgs))
            {
                // For any table other than "0000", a second "accredit" post is sent with
                // accreditType 2, except for the "WipeZero" privilege. Its result is not checked,
                // and the dialog still closes with true.
                if (AuthorizationRequestsCls.tableno != "0000")
                {
                    AuthorizationRequestsCls.accreditType = 2;
                    if (AuthorizationRequestsCls.pvno != "WipeZero")
                    {
                        Webpost(AuthorizationRequestsCls, "accredit", out string code1, out string msg1);
                    }
                    // This runs after the second post, so only the caller sees the card holder's
                    // employee number in accreditNo.
                    if (usetype == 1 && user != null)
                    {
                        AuthorizationRequestsCls.accreditNo = user.epno;
                    }
                }
                DialogResult = true;
                Close();
            }
            else
            {
                // In card mode a "0402" reply is shown with the local invalid-card text instead of
                // the server message.
                if (codes == "0402" && usetype == 1)
                {
                    msgs = Application.Current.TryFindResource("str_Invalidemployeecard").ToString();
                    txt_swipcard.Focus();
                }
                Toast.makeText(gMsg, msgs).show();
            }
        }

        #endregion

        #region 退出
        /// <summary>
        /// Closes the dialog with false; no request is sent.
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion

        //解决输入框鼠标点击文字全选问题
        private void AuthorizationNo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs only while the box is unfocused. It focuses the box and swallows the click, so
            // the SelectAll done in GotFocus is not undone by the click placing a caret.
            var texBox = sender as TextBox;
            texBox.Focus();
            e.Handled = true;
        }

        private void AuthorizationNo_LostFocus(object sender, RoutedEventArgs e)
        {
            var texBox = sender as TextBox;
            texBox.PreviewMouseDown += AuthorizationNo_PreviewMouseDown;
        }

        /// <summary>
        /// Posts the request to "user.validate" and returns the reply's code and msg. The user is
        /// the first entry of "list", or null when "list" is missing or empty.
        /// </summary>
        private void UserValidate(UserValidateRequest request, out string code, out string msg, out UserValidateReturn user)
        {
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            string jsonstr = JsonConvert.SerializeObject(request, jsonsetting);
            // paramsMap is a static field, so all instances of this window share it.
            paramsMap = new Dictionary<string, string>();
            paramsMap = APICommons.CreateParamsMap("user.validate", jsonstr);
            webUtils = new WebUtils();
            string rstString = webUtils.DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
            JObject returnJson = (JObject)JsonConvert.DeserializeObject(rstString);
            code = returnJson["code"].ToString();
            msg = returnJson["msg"].ToString();
            user = new UserValidateReturn();
            if (returnJson.Property("list") != null && returnJson["list"].ToArray().Count() > 0)
            {
                string listJson = returnJson["list"].ToString();
                user = listJson.DeserializeJsonToList<UserValidateReturn>()[0];
            }
            else
                user = null;
        }



        private void Txt_swipcard_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the card box submits at once through the confirm handler, with null sender
            // and args, and marks the key as handled.
            if (e.Key== Key.Enter || e.Key == Key.Return)
            {
                Btn_Confirm_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Switches to card mode: it restyles the two tabs, hides the number/password panel and
        /// number pad, shows the card panel and focuses the card input.
        /// </summary>
        private void Lbl_Swipecard_MouseUp(object sender, MouseButtonEventArgs e)
        {
            usetype = 1;
            lbl_useno.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
            lbl_useno.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            lbl_useno.BorderThickness = new Thickness(1);
            lbl_swipecard.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            lbl_swipecard.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_swipecard.BorderThickness = new Thickness(0, 1, 1, 0);
            sp_swipecard.Visibility = Visibility.Visible;
            grdBtn.Visibility = Visibility.Collapsed;
            gdAuthorization.Visibility = Visibility.Collapsed;
            txt_swipcard.Focus();
        }

        /// <summary>
        /// Switches back to number/password mode and clears both inputs, so no earlier entry
        /// survives the switch.
        /// </summary>
        private void Lbl_Useno_MouseUp(object sender, MouseButtonEventArgs e)
        {
            usetype = 0;
            lbl_useno.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            lbl_useno.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_useno.BorderThickness = new Thickness(1,1,1,0);
            lbl_swipecard.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
            lbl_swipecard.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            lbl_swipecard.BorderThickness = new Thickness(0, 1, 1, 1);
            sp_swipecard.Visibility = Visibility.Collapsed;
            grdBtn.Visibility = Visibility.Visible;
            gdAuthorization.Visibility = Visibility.Visible;
            authorizationNo.Focus();
            authorizationNo.Clear();
            authorizationPwd.Clear();
        }

        private static WebUtils webUtils2 = new WebUtils();
        private static IDictionary<string, string> paramsMap = null;

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the references to the named controls when the window unloads; any
                // exception raised here is ignored.
                authorizationNo = null;
                authorizationPwd = null;
                sp_swipecard = null;
                grdBtn = null;
                btn_cancel = null;
                btn_confirm = null;
                label1 = null;
                lbl_swipecard = null;
                lbl_useno = null;
                label2 = null;
            }
            catch (Exception)
            {
            }
        }

        #region  keybd_eventKeyDown回车事件为切换焦点
        /// <summary>
        /// Turns Enter into a move to the next focusable element and marks the key as handled
        /// before the base handler runs.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        #endregion

        /// <summary>
        /// Win32 keyboard-event import from user32 used by the number pad; the virtual key is
        /// passed as a Windows Forms Keys value.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int keybd_event(System.Windows.Forms.Keys bVk, byte bScan, int dwFlags, int dwExtralnfo);
    }
}



#endregion
