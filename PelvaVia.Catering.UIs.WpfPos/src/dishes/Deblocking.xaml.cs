/*
 * Keeps a full-width window open until the logged-in employee proves who they are, either by
 * typing a password or by swiping a card into a text box. Public.orglogintype decides at
 * construction which input is shown first, and the two tab handlers switch between the password
 * panel and the card panel. Both paths send a UserValidateRequest through OperateService: a
 * password request carries type 1 with the login number, and a card request carries type 2 with
 * the card number. BasicsStaticInformationClass.DeblockingBool is set true while the window exists
 * and is cleared only by thisCloseVoid, just before Close.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// Interaction logic for Deblocking.xaml
    /// </summary>
    public partial class Deblocking : Window
    {
        /// <summary>
        /// A single service instance, reused by both UserValidate overloads for every validation
        /// call.
        /// </summary>
        OperateService operateService = new OperateService();
        public Deblocking()
        {
            InitializeComponent();
            // Raises the shared flag as the window is built; thisCloseVoid is the only place here
            // that clears it.
            BasicsStaticInformationClass.DeblockingBool = true;
            this.ResizeMode = ResizeMode.NoResize;
            // Pins the window to the top-left corner and stretches it across the primary screen
            // width; height is left to the XAML.
            this.Top = 0;
            this.Left = 0; 
            this.Width = SystemParameters.PrimaryScreenWidth;
            CollapsedOrVisible();

        }
        //自动设置Visibility
        public void CollapsedOrVisible()
        {
            // Mode 1 starts on card swipe: it hides the password panel, keypad and button grid,
            // then shows and focuses the card box so incoming keystrokes land there. Any other
            // value starts on password entry.
            if (Public.orglogintype == 1)
            {
                this.PanelCQc.Visibility = Visibility.Collapsed;
                this.mainWrap.Visibility = Visibility.Collapsed;
                this.gdButton.Visibility = Visibility.Collapsed;
                this.sp_swipecard.Visibility = Visibility.Visible;
                this.txt_swipecard.Focus();
                return;
            }
            this.PanelCQc.Visibility = Visibility.Visible;
            this.mainWrap.Visibility = Visibility.Visible;
            this.gdButton.Visibility = Visibility.Visible;
            this.sp_swipecard.Visibility = Visibility.Collapsed;
            this.pb_pwd.Focus();
            
        }

        /// <summary>
        /// Api方法接口
        /// </summary>
        #region 

        /// <summary>
        ///验证员工
        /// </summary>
        /// <param name="request"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void UserValidate(UserValidateRequest request, out string code, out string msg)
        {
            // These empty defaults stand when the service returns null, so a caller comparing code
            // to "0" treats that case as a failure.
            code = "";
            msg = "";
            UserValidateReturnModel result = operateService.GetUserValidateService(request, true);          
            if (result != null)
            {
                code = result.code;
                msg = result.msg;               
            }
        }
        /// <summary>
        /// Card variant that also hands back the matched employee; user ends up null when the
        /// service returns null or a missing or empty list, and the card handler reads null as an
        /// invalid card.
        /// </summary>
        private void UserValidate(UserValidateRequest request, out string code, out string msg,out UserValidateReturn user)
        {
            code = "";
            msg = "";
            user = new UserValidateReturn();
            UserValidateReturnModel result = operateService.GetUserValidateService(request, true);
            if (result != null)
            {
                code = result.code;
                msg = result.msg;
                // Only the first list entry is used; any further matches are ignored.
                if(result.list!=null&&result.list.Count>0)
                user = result.list[0];
                else
                {
                    user = null;
                }
            }
            else
            {
                user = null;
            }
        }
        #endregion

        /// <summary>
        /// Looks for the MainWindow once content has rendered. If it is minimized, this window is
        /// hidden and the flag re-asserted; if it is not minimized, or no MainWindow exists,
        /// nothing changes.
        /// </summary>
        private void DeblockingName_ContentRendered(object sender, EventArgs e)
        {
            foreach (Window wind in App.Current.Windows)
            {
                if (wind is MainWindow)
                {
                    if (wind.WindowState != WindowState.Minimized)
                    {
                        return;
                    }
                    BasicsStaticInformationClass.DeblockingBool = true;
                    this.Visibility = Visibility.Hidden;
                    return;
                }
            }
        }

        /// <summary>
        /// A touch gives focus to the password box, which the on-screen keypad needs before it will
        /// type; any exception from Focus is swallowed.
        /// </summary>
        private void Pb_pwd_TouchDown(object sender, TouchEventArgs e)
        {
            try {
                ((PasswordBox)sender).Focus();
            }
            catch (Exception) { }
            
        }

        /// <summary>
        /// On-screen keypad handler. Digits are injected as real key presses through keybd_event
        /// rather than appended to Password, so the PasswordBox receives them as typed input; this
        /// happens only while pb_pwd has focus.
        /// </summary>
        private void KeyBoardForMember_KeyClick(object sender, CalculatorArgs e)
        {
            // Every key, Delete and DeleteAll included, must carry a non-empty Num or it is
            // dropped here.
            if (string.IsNullOrEmpty(e.Num))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Letter:
                    if (this.pb_pwd.IsFocused)
                    {
                        switch (e.Num)
                        {
                            case "1":
                                keybd_event(System.Windows.Forms.Keys.D1, 0, 0, 0);
                                break;
                            case "2":
                                keybd_event(System.Windows.Forms.Keys.D2, 0, 0, 0);
                                break;
                            case "3":
                                keybd_event(System.Windows.Forms.Keys.D3, 0, 0, 0);
                                break;
                            case "4":
                                keybd_event(System.Windows.Forms.Keys.D4, 0, 0, 0);
                                break;
                            case "5":
                                keybd_event(System.Windows.Forms.Keys.D5, 0, 0, 0);
                                break;
                            case "6":
                                keybd_event(System.Windows.Forms.Keys.D6, 0, 0, 0);
                                break;
                            case "7":
                                keybd_event(System.Windows.Forms.Keys.D7, 0, 0, 0);
                                break;
                            case "8":
                                keybd_event(System.Windows.Forms.Keys.D8, 0, 0, 0);
                                break;
                            case "9":
                                keybd_event(System.Windows.Forms.Keys.D9, 0, 0, 0);
                                break;
                            case "0":
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                                break;
                            // Double zero sends two press/release pairs (flag 2 is key-up), typing
                            // 0 twice.
                            case "00":
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                                break;

                        }
                    }

                    break;
                case CalculatorKeyType.Delete:
                    if (this.pb_pwd.IsFocused)
                    {
                        keybd_event(System.Windows.Forms.Keys.Back, 0, 0, 0);
                    }

                    break;
                case CalculatorKeyType.DeleteAll:
                    // Clear-all writes the property directly, so it works whether or not the box
                    // has focus.
                    this.pb_pwd.Password = "";
                    break;
            }
        }


        /// <summary>
        /// Password tab click: marks the event handled, restyles the tabs with the clicked Border
        /// as selected, then shows the keypad and buttons and focuses pb_pwd.
        /// </summary>
        private void txtbPwd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            txtBorderBackground(sender);
            txtbPwdMouseDown();
        }
        private void txtbPwdMouseDown()
        {
            this.sp_swipecard.Visibility = Visibility.Collapsed;
            this.mainWrap.Visibility = Visibility.Visible;
            this.gdButton.Visibility = Visibility.Visible;
            this.pb_pwd.Focus();
        }
        /// <summary>
        /// Card tab click: shows and focuses the card box and hides the keypad and buttons, then
        /// restyles the tabs.
        /// </summary>
        private void txtbswipecard_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            txtbswipecardMouseDown();
            txtBorderBackground(sender);
        }
        private void txtbswipecardMouseDown()
        {
            this.sp_swipecard.Visibility = Visibility.Visible;
            this.txt_swipecard.Focus();
            this.mainWrap.Visibility = Visibility.Collapsed;
            this.gdButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 切换选项卡背景
        /// </summary>
        private void txtBorderBackground(object sender)
        {
            BrushConverter brush = new BrushConverter();               
            // Only a Border sender is restyled; any other sender leaves every tab as it was.
            Border chosenTab = sender as Border;
            if (chosenTab != null)
            {
                chosenTab.Background = (Brush)brush.ConvertFromString("White");
                // The selected tab drops its bottom edge and turns white, while the other tabs get
                // a full border and a grey background.
                chosenTab.BorderThickness = new Thickness(1, 1, 1, 0);
                var tabPanel = chosenTab.Parent as StackPanel;
                for (int i = 0; i < tabPanel.Children.Count; i++)
                {
                    var tab = tabPanel.Children[i] as Border;
                    // Sibling tabs that are not Visible are skipped and keep their current look.
                    if (tab!=null&&tab.Visibility==Visibility.Visible)
                    {
                        if (tab != chosenTab)
                        {
                            tab.Background = (Brush)brush.ConvertFromString("#f2f2f2");
                            tab.BorderThickness = new Thickness(1, 1, 1, 1);  
                        }
                    }
                }
            }                      
        }

        #region
        /// <summary>
        /// 模拟键盘输入密码。 
        /// </summary>
        /// <param name="bVk"></param>
        /// <param name="bScan"></param>
        /// <param name="dwFlags"></param>
        /// <param name="dwExtralnfo"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        static extern int keybd_event(System.Windows.Forms.Keys bVk, byte bScan, int dwFlags, int dwExtralnfo);

        #endregion

        /// <summary>
        /// Confirm button: validates the trimmed password against the logged-in employee number
        /// Public.LoginNo, so the window closes only for that employee.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            string code = "";
            string msg = "";

            //验证员工密码
            UserValidateRequest request = new UserValidateRequest();
            request.type = 1;
            request.password = this.pb_pwd.Password.Trim();
            request.epno = Public.LoginNo;
            UserValidate(request,out code,out msg);
            // Any code other than "0", including the empty default from a null result, shows the
            // service message, clears the box and refocuses it for another try.
            if (code != "0")
            {
                Toast.makeText(this.mainWrap, msg).show();
                this.pb_pwd.Clear();
                this.pb_pwd.Focus();
                return;
            }
            thisCloseVoid(e);
        }
        /// <summary>
        /// The single exit path for both unlock routes: clears the shared flag, then closes.
        /// </summary>
        private void thisCloseVoid(RoutedEventArgs e)
        {
            if (e!= null) e.Handled = true;
            BasicsStaticInformationClass.DeblockingBool = false;
            this.Close();
        }
        #region
        //禁用特殊键
        private void CommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Reports every command routed here as unavailable and stops the event from bubbling
            // further, so those commands cannot run in this window.
            e.CanExecute = false;
            e.Handled = true;
        }


        /// <summary>
        /// Time of the previous non-Return key-up in the card box; it starts at DateTime.MinValue,
        /// so the first key always counts as slow.
        /// </summary>
        DateTime dtLastInputTime;
        /// <summary>
        /// Card box key handler. Return validates the box's text, while any other key feeds a
        /// timing filter that tells rapid bursts of input from slow typing.
        /// </summary>
        private void txt_swipecard_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
              
            if (e.Key == System.Windows.Input.Key.Return || //keyboard.
                    e.Key == System.Windows.Input.Key.Return) //numeric keypad.
            {
                string code = "";
                string msg = "";

                //验证员工编号
                UserValidateRequest request = new UserValidateRequest();
                // Type 2 looks the employee up by card number alone; no password or employee
                // number is sent.
                request.type = 2;
                request.cardno = this.txt_swipecard.Text.ToString();
                UserValidateReturn user = new UserValidateReturn();
                UserValidate(request, out code, out msg,out user);
                // The box is cleared before any result is shown, so every attempt starts empty.
                this.txt_swipecard.Clear();
                // Checks run in order: no match, then a different employee than Public.LoginNo
                // (the message is filled with the login number and name), then a non-zero code.
                // Only an input that passes all three closes the window.
                if (user == null)
                {
                    Toast.makeText(this.sp_swipecard, App.Current.TryFindResource("str_Invalidemployeecard").ToString()).show();
                    return;
                }
                else if(user.epno!=Public.LoginNo)
                {
                    string content = string.Format(App.Current.TryFindResource("str_PleaseSwipe").ToString(), Public.LoginNo, Public.loginName);
                    Toast.makeText(this.sp_swipecard, content).show();
                    return;
                }
                else if (code != "0")
                {
                    Toast.makeText(this.sp_swipecard, msg).show();
                    return;
                }
                else
                {
                    thisCloseVoid(e);
                }
            }
            else
            {
                TextBox tb = (TextBox)sender;
                DateTime dtNow = DateTime.Now;
                // If more than 100 ms passed since the previous key-up, the box is wiped. Example:
                // keys arriving 10 ms apart keep accumulating, but a key released 300 ms after the
                // last one empties the box, so slow hand typing cannot build a card number.
                if (dtNow.Subtract(dtLastInputTime).TotalMilliseconds > 100)//换成您觉得合适的时间。 
                {
                    if (!string.IsNullOrEmpty(tb.Text))
                    {
                        tb.Text = "";
                        e.Handled = true;
                    }
                }
                // Updated on every non-Return key, whether or not the box was cleared.
                dtLastInputTime = dtNow;
            }
        }
        #endregion
    }
}
