/*
 * Collects a member card number for the point-of-sale and turns it into a member account. Input
 * can come from a typed or on-screen-keypad entry box, a hidden box fed by fast keystroke bursts,
 * or a background thread polling the first configured IC card reader. Each path calls
 * MemberCommon.UserAccount, drops accounts that are not in effect, asks the user to choose when
 * several remain, then closes the window and raises OnSuccessed with the account and the shop id
 * from the latest lookup. Cancelling raises OnSuccessed with two nulls instead. The reader thread
 * runs only while the shared getfromWindowFlagClass.setthreaddLogin flag is true, so every path
 * that finishes or cancels clears that flag first.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.member;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// InputWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VipInputWindow : Window, IPluginHost
    {
        /// <summary>
        /// Reads card IDs for the polling thread started in the constructors.
        /// </summary>
        private ICCardReaderClass ICCardReader = new ICCardReaderClass();
        /// <summary>
        /// The box that KeyBoard_KeyClick edits; it is set only when TxtCardNo gains focus, so the
        /// keypad does nothing until then.
        /// </summary>
        private TextBox txt_input;
        private Thread threadFindCard;
        /// <summary>
        /// Card number found by GetUserInfoByCoupon, read by BtnOk_Click only while success is
        /// true.
        /// </summary>
        private string vipNoStr = "";
        /// <summary>
        /// Buffers text typed into TxtCardNo from a leading ';' until a trailing '?' arrives, so
        /// the number between them can be cut out in one step.
        /// </summary>
        private string realmemcode = "";
        /// <summary>
        /// Written by every UserAccount call as an out value and passed to OnSuccessed, so it
        /// always holds the shop id of the most recent lookup.
        /// </summary>
        private string shopid;
        /// <summary>
        /// True only during the nested BtnOk_Click call made from GetUserInfoByCoupon; it stops
        /// that call from trying the coupon lookup a second time.
        /// </summary>
        private bool success;
        /// <summary>
        /// Time of the last key in TxtHideCardNo, used to tell a fast burst of keys from slow
        /// manual typing.
        /// </summary>
        private DateTime dtLastInputTime;//上次输入值的时间
        /// <summary>
        /// Raised with the chosen account and shop id on success, or with (null, null) when the
        /// user cancels or closes.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        public VipInputWindow()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Access has to be checked before the card number is set so the right input box is
            // shown and focused.
            ValidateAuth();
            SetMemberTag();

            // The reader thread is started only when reading IC cards is turned on; without it
            // threadFindCard stays null, and the close paths check for null before stopping it.
            if (Public.IsStartFindICCard)
            {
                threadFindCard = new Thread(FindICCard);
                threadFindCard.Start();
            }
        }

        //seat点输入保留之前的会员卡号
        public VipInputWindow(string cardno)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            ValidateAuth();
            // Keeps the card number already entered, with the caret placed after its last
            // character so typing continues from there.
            this.TxtCardNo.Text = cardno;
            this.TxtCardNo.SelectionStart = this.TxtCardNo.Text.Length;
            SetMemberTag();

            if (Public.IsStartFindICCard)
            {
                threadFindCard = new Thread(FindICCard);
                threadFindCard.Start();
            }
        }
        /// <summary>
        /// The PreEnterMemberNumber privilege shows the visible entry panel and focuses TxtCardNo.
        /// Without it, only the hidden box is used and focused, and the OK and Cancel buttons are
        /// collapsed and disabled, so input has to arrive as keystrokes ending in Enter.
        /// </summary>
        private void ValidateAuth()
        {

            if (APICommons.ValidatePrivilege("PreEnterMemberNumber"))
            {
                sp_show.Visibility = Visibility.Visible;
                imgClose.Visibility = Visibility.Collapsed;
                ImgHideCard.Visibility = Visibility.Collapsed;
                TxtCardNo.Focus();
            }
            else
            {
                imgClose.Visibility = Visibility.Visible;
                ImgHideCard.Visibility = Visibility.Visible;
                sp_show.Visibility = Visibility.Collapsed;
                btn_cancel.Visibility = Visibility.Collapsed;
                btn_ok.Visibility = Visibility.Collapsed;
                btn_ok.IsEnabled = false;
                TxtHideCardNo.Focus();
            }

        }
        /// <summary>
        /// 刷卡录入会员号
        /// </summary>
        private void FindICCard()
        {
            // Runs on a background thread, so every change to the window goes through Dispatcher.
            try
            {
                PublicClass.SoundPlayer(3);
                // Setting the shared flag here lets the other handlers stop the loop by clearing
                // it.
                getfromWindowFlagClass.setthreaddLogin = true;
                while (true)
                {
                    if (getfromWindowFlagClass.setthreaddLogin)
                    {
                        // Polls about once a second while the flag is set.
                        Thread.Sleep(1000);
                        // With no reader configured the loop shows a toast each pass and tries
                        // again instead of ending.
                        if (Public.ReadCardDeviceCls.Count == 0)
                        {
                            Dispatcher.BeginInvoke(new Action(() => {

                                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
                            }));
                            continue;
                        }
                        string errMsg = null;
                        string readCardID = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out errMsg);
                        // Putting the read ID into TxtCardNo also runs TxtCardNo_TextChanged on
                        // the UI thread.
                        Dispatcher.BeginInvoke(new Action(() => {
                            if (readCardID.Trim() != "")
                            {
                                TxtCardNo.Text = readCardID;
                            }

                        }));

                        if (!string.IsNullOrEmpty(errMsg))//出错
                        {
                            Dispatcher.BeginInvoke(new Action(() => {
                                Toast.makeText(GrdMsgShow, errMsg).show();
                            }));
                        }
                        else if (!string.IsNullOrEmpty(readCardID))
                        {
                            string msg = "", cardno;
                            // The same lookup as the other paths but with false as the fifth
                            // argument; the out value cardno acts as a status, and only "0" leads
                            // to reading the account list.
                            List<UserAccountInfo> userList = member.MemberCommon.UserAccount(readCardID, out msg, out cardno, out shopid, false, 0);
                            if (cardno == "0")
                            {
                                if (userList != null && userList.Count > 0)
                                {

                                    userList.RemoveAll(u => !u.in_effect);
                                    if (userList != null && userList.Count > 0)
                                    {
                                        // The flag is cleared before the account is loaded so the
                                        // loop cannot read another card while the window is
                                        // closing.
                                        getfromWindowFlagClass.setthreaddLogin = false;
                                        Dispatcher.BeginInvoke(new Action(() => {
                                            LoadMemberInfo(userList[0]);
                                        }));
                                        // A match ends the thread after the load is queued on the
                                        // UI thread.
                                        threadFindCard.Abort();
                                        break;
                                    }
                                    else
                                    {
                                        // Invoke rather than BeginInvoke blocks this thread until
                                        // the invalid-card hint is closed, so no further reads
                                        // happen while it is shown.
                                        Dispatcher.Invoke(new Action(() => {
                                            new InvalidCardHint { Owner = this, ShowInTaskbar = false }.ShowDialog();

                                        }));
                                    }
                                }
                                else
                                {
                                    Dispatcher.BeginInvoke(new Action(() => {
                                        Toast.makeText(GrdMsgShow, msg).show();
                                        TxtCardNo.Focus();
                                    }));
                                }
                            }
                            else
                            {
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Toast.makeText(GrdMsgShow, msg).show();
                                    TxtCardNo.Focus();
                                }));
                            }
                        }
                    }
                }//开启循环读取会员信息卡

            }
            catch (Exception)
            {
                Dispatcher.BeginInvoke(new Action(() => { }));
                threadFindCard.Abort();
            }
        }
        /// <summary>
        /// 确定输入的会员卡号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // e is null when GetUserInfoByCoupon calls this handler directly.
            if (e != null)
            {
                e.Handled = true;
            }
            string msg, cardno;
            string cardno2 = "";
            // On the nested call the number comes from the coupon lookup rather than from the text
            // box.
            if (success)
            {
                cardno2 = vipNoStr;
            }
            else
            {
                cardno2 = TxtCardNo.Text.ToString();
            }
            if (string.IsNullOrEmpty(cardno2))
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseswipeorenterthecardnumber").ToString()).show();
                return;
            }
            // Status "0" with a non-empty list means accounts were found; any other status, or an
            // empty list, falls through to the coupon lookup on the first pass.
            List<UserAccountInfo> userList = member.MemberCommon.UserAccount(cardno2, out msg, out cardno, out shopid, true, 0);
            if (cardno == "0")
            {
                if (userList != null && userList.Count > 0)
                {
                    // Reset here so a nested call that finds a member leaves the flag false, as
                    // the first pass expects.
                    success = false;
                    userList.RemoveAll(u => !u.in_effect);
                    if (userList != null && userList.Count > 0)
                    {
                        // The reader thread is stopped once a usable account exists, so a card
                        // read cannot race the choice made below.
                        if (threadFindCard != null)
                        {
                            getfromWindowFlagClass.setthreaddLogin = false;
                            try { threadFindCard.Abort(); }
                            catch (Exception) { }
                        }
                        // With several accounts the MemberSelect dialog reports the choice through
                        // its event; a null choice only refocuses the box, and the window stays
                        // open.
                        if (userList.Count > 1)
                        {
                            UserAccountInfo user = null;
                            member.MemberSelect select = new member.MemberSelect(userList, 1);
                            select.MemberSelectEvent += delegate (UserAccountInfo userTmp)
                            {
                                if (userTmp != null)
                                {
                                    user = userTmp;
                                }
                                else
                                {
                                    TxtCardNo.Focus();
                                }
                            };
                            select.Owner = this;
                            select.ShowInTaskbar = false;
                            select.ShowDialog();
                            if (user != null)
                            {
                                LoadMemberInfo(user);
                            }
                            TxtCardNo.Focus();
                        }
                        else
                        {
                            LoadMemberInfo(userList[0]);
                        }
                    }
                    else
                    {
                        // Every account found was out of effect, so the hint is shown and the
                        // window stays open for another try.
                        new InvalidCardHint { Owner = this, ShowInTaskbar = false }.ShowDialog();
                    }
                }
                else
                {
                    // Example: a typed number that matches no member goes to GetUserInfoByCoupon
                    // on the first pass; if that lookup yields card 8001, this handler runs again
                    // with 8001, and if 8001 also fails it ends here with a toast instead of
                    // looping.
                    if (!success)
                    {
                        GetUserInfoByCoupon(cardno2);
                    }
                    else
                    {
                        Toast.makeText(GrdMsgShow, msg).show();
                        this.TxtCardNo.Focus();
                        this.TxtCardNo.Text = "";
                    }
                }
            }
            else
            {
                if (!success)
                {
                    GetUserInfoByCoupon(cardno2);
                }
                else
                {
                    Toast.makeText(GrdMsgShow, msg).show();
                    this.TxtCardNo.Focus();
                    this.TxtCardNo.Text = "";
                }
            }
        }

        /// <summary>
        /// 通过券号获取会员信息
        /// </summary>
        /// <param name="cno"></param>
        private void GetUserInfoByCoupon(string cno)
        {
            string msg, backstr;
            // Resolves the entered value as a coupon; backstr "0" with a non-null result is the
            // only case treated as a match.
            UserAccountInfoForCard ret = member.MemberCommon.UserGetc2uinfo(cno, out msg, out backstr, true, 0);
            if (backstr == "0" && ret != null)
            {
                // Sets success for the nested call and clears it afterwards, so later clicks read
                // the text box again.
                success = true;
                vipNoStr = ret.cno.ToString();
                BtnOk_Click(null, null);
                success = false;
            }
            else
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("NoMemberInformationIsFound").ToString()).show();
                this.TxtCardNo.Focus();
                this.TxtCardNo.Text = "";
            }
        }
        /// <summary>
        /// 加载会员信息
        /// </summary>
        /// <param name="user"></param>
        private void LoadMemberInfo(UserAccountInfo user)
        {
            // The window closes before OnSuccessed is raised, so the subscriber gets the account
            // after this window is gone.
            if (user != null)
            {
                this.Close();
               
                OnSuccessed(user, this.shopid);
            }

        }
        /// <summary>
        /// 输入框值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCardNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
                TextBox txt = sender as TextBox;
                try
                {
                    WebUtils.WriteLog("VipInputWindow", txt.Name + ",会员卡号:" + txt.Text);
                }
                catch { }
                // Reached when the buffer is complete, usually in the nested call raised by
                // clearing the box below. Longer than 19 characters with '=': the text from index
                // 1 up to the character before '='; for ";1234567890123456=2512?", '=' is at 17,
                // leng is 16, and the result is "1234567890123456". Longer than 19 without '=':
                // the 16 characters starting at index 3. Otherwise the leading and trailing
                // characters are dropped.
                if (realmemcode.EndsWith("?") && realmemcode.Length > 2)
                {
                    if (realmemcode.Length > 19)
                    {
                        if (realmemcode.Contains('='))
                        {
                            int leng = realmemcode.IndexOf('=') - 1;
                            txt.Text = realmemcode.Substring(1, leng);
                            txt.Select(leng, 0);
                            realmemcode = "";
                        }
                        else
                        {
                            txt.Text = realmemcode.Substring(3, 16);
                            txt.Select(16, 0);
                            realmemcode = "";
                        }
                    }
                    else
                    {
                        int leng = realmemcode.Length - 2;
                        txt.Text = realmemcode.Substring(1, leng);
                        txt.Select(leng, 0);
                        realmemcode = "";
                    }
                }
                else if (txt.Text.StartsWith(";") || realmemcode.Length > 0)
                {
                    realmemcode += txt.Text;
                    txt.Text = "";
                }
                else if (txt.Text.Length > 50)
                {
                    var memCode = txt.Text;
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_EnterUpToFifty").ToString()).show();
                    txt.Text = memCode.Remove(memCode.Length - 1);
                    txt.Select(txt.Text.Length, 0);
                }

                // Uses the change that started this event, even when the branches above have
                // already rewritten the text.
                TextChange[] changes = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(changes, 0);

                int offset = changes[0].Offset;
                if (changes[0].AddedLength > 0)
                {
                    if (txt.Text.Length > 0)
                    {
                        // Undoes input that ValidateUtil.IsVipNO rejects: an edit at offset 0
                        // loses only its first character, any other edit loses all it added, and
                        // the caret goes back to the edit point.
                        if (!ValidateUtil.IsVipNO(txt.Text))
                        {
                            if (offset == 0)
                            {
                                txt.Text = txt.Text.Remove(offset, 1);
                                return;
                            }
                            else
                            {
                                txt.Text = txt.Text.Remove(offset, changes[0].AddedLength);
                                txt.Select(offset, 0);
                            }
                        }
                    }
                }
            }
         
        
        }
        /// <summary>
        /// Focus always empties the box and makes it the on-screen keypad's target, so it does not
        /// keep text from earlier input.
        /// </summary>
        private void TxtCardNo_GotFocus(object sender, RoutedEventArgs e)
        {
            TxtCardNo.Clear();
            TxtCardNo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            txt_input = sender as TextBox;
        }

        /// <summary>
        /// Only logs each change; all parsing of this box happens on Enter in
        /// TxtHideCardNo_PreviewKeyDown.
        /// </summary>
        private void TxtHideCardNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox txt = sender as TextBox;
                WebUtils.WriteLog("VipInputWindow", txt.Name + ",会员卡号:" + txt.Text);
            }
            catch { }
        }
        /// <summary>
        /// 隐藏输入会员卡的焦点文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtHideCardNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Enter completes the collected text, which is trimmed and, when wrapped in ';' and
            // '?', cut down with the same rules as TxtCardNo_TextChanged: ";12345678?" has length
            // 10, so leng is 8 and the number is "12345678".
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                var txt = sender as TextBox;
                var cardno = txt.Text.Trim().ToString();
                if (!string.IsNullOrEmpty(cardno))
                {
                    var strCardNo = "";
                    if (cardno.StartsWith(";") && cardno.EndsWith("?"))
                    {
                        if (cardno.Length > 19)
                        {
                            if (cardno.Contains('='))
                            {
                                int leng = cardno.IndexOf('=') - 1;
                                strCardNo = cardno.Substring(1, leng);
                            }
                            else
                            {
                                strCardNo = cardno.Substring(3, 16);
                            }
                        }
                        else
                        {
                            int leng = cardno.Length - 2;
                            strCardNo = cardno.Substring(1, leng);
                        }
                    }
                    else
                    {
                        strCardNo = cardno;
                    }
                    string msg, dicCardInOut;
                    // Handles the result like BtnOk_Click, except that nothing falls back to the
                    // coupon lookup and every failure empties the box and refocuses it for the
                    // next swipe.
                    List<UserAccountInfo> userList = member.MemberCommon.UserAccount(strCardNo, out msg, out dicCardInOut, out shopid, true, 0);
                    if (dicCardInOut == "0")
                    {
                        if (userList != null && userList.Count > 0)
                        {
                            userList.RemoveAll(u => !u.in_effect);
                            if (userList != null && userList.Count > 0)
                            {
                                if (threadFindCard != null)
                                {
                                    getfromWindowFlagClass.setthreaddLogin = false;
                                    try { threadFindCard.Abort(); }catch (Exception) { }
                                }
                                if (userList.Count > 1)
                                {
                                    UserAccountInfo user = null;
                                    member.MemberSelect select = new member.MemberSelect(userList, 1);
                                    select.MemberSelectEvent += delegate (UserAccountInfo userTmp)
                                    {
                                        if (userTmp != null)
                                        {
                                            user = userTmp;
                                        }
                                        else
                                        {
                                            txt.Text = "";
                                            txt.Focus();
                                        }
                                    };
                                    select.Owner = this;
                                    select.ShowInTaskbar = false;
                                    select.ShowDialog();
                                    if (user != null)
                                    {
                                        LoadMemberInfo(user);
                                    }
                                }
                                else
                                {
                                    LoadMemberInfo(userList[0]);
                                }
                            }
                            else
                            {
                                new InvalidCardHint { Owner = this, ShowInTaskbar = false }.ShowDialog();
                                txt.Text = "";
                                txt.Focus();
                            }
                        }
                        else
                        {
                            Toast.makeText(GrdMsgShow, msg).show();
                            txt.Text = "";
                            txt.Focus();
                        }
                    }
                    else
                    {
                        Toast.makeText(GrdMsgShow, msg).show();
                        txt.Text = "";
                        txt.Focus();
                    }
                }
                else
                {
                    Toast.makeText(ImgHideCard, Application.Current.TryFindResource("str_Pleaseswipeorscanthecode").ToString()).show();
                    txt.Text = "";
                    txt.Focus();
                }
            }
            else
            {
                // A key arriving more than 100 ms after the previous one, while the box holds
                // text, empties the box and is swallowed. Keys at 0, 20 and 40 ms build up one
                // entry; a key at 500 ms wipes it, so slow typing never reaches Enter with stale
                // text.
                var txt = sender as TextBox;
                DateTime now = DateTime.Now;

                if (now.Subtract(dtLastInputTime).TotalMilliseconds > 100 && !string.IsNullOrEmpty(txt.Text))
                {
                    txt.Text = "";
                    e.Handled = true;
                }
                // Updated for every key, swallowed ones included, so the next gap is measured from
                // this key.
                dtLastInputTime = now;
            }
        }
        /// <summary>
        /// 取消s输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Stops the reader thread before closing so it cannot load a member after the user has
            // cancelled.
            if (threadFindCard != null)
            {
                getfromWindowFlagClass.setthreaddLogin = false;
                try { threadFindCard.Abort(); } catch (Exception) { }
            }
            this.Close();
            // A null account tells the subscriber that no member was chosen.
            OnSuccessed(null, null);
        }
        /// <summary>
        /// 关闭输入会员卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (threadFindCard != null)
            {
                getfromWindowFlagClass.setthreaddLogin = false;
                try { threadFindCard.Abort(); } catch (Exception) { }
            }
            this.Close();
            OnSuccessed(null, null);
        }
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }
        /// <summary>
        /// Only marks the event handled; CanExecute itself is not set.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Edits txt_input at the caret: for "1234" with the caret at 2, key "9" gives "12934" with
        /// the caret at 3. Delete removes the character before the caret and does nothing at
        /// position 0. Selection length is ignored, so a selection is not replaced.
        /// </summary>
        private void KeyBoard_KeyClick(object sender, CalculatorArgs e)
        {
            if (this.txt_input != null)
            {
                string num = e.Num;
                if (string.IsNullOrEmpty(num))
                { return; }
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Operator:
                    case CalculatorKeyType.Point:
                        {
                            int cursorLocation = txt_input.SelectionStart;
                            txt_input.Text = this.txt_input.Text.Substring(0, cursorLocation) + num + txt_input.Text.Substring(cursorLocation);
                            cursorLocation += num.Length;
                            txt_input.Select(cursorLocation, 0);

                        }
                        break;
                    case CalculatorKeyType.Delete:
                        {
                            int cursorLocation = txt_input.SelectionStart;
                            if (cursorLocation == 0)
                            {
                                return;
                            }
                            txt_input.Text = this.txt_input.Text.Substring(0, cursorLocation - 1) + txt_input.Text.Substring(cursorLocation);
                            cursorLocation--;
                            txt_input.Select(cursorLocation, 0);

                        }
                        break;
                    case CalculatorKeyType.DeleteAll:
                        {
                            txt_input.Clear();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void BtnMemberTag_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // A local flag, separate from the field of the same name, that is true only once
                // an account has been chosen.
                bool success = false;
                
                UserAccountInfo userinfo = null;
                if (string.IsNullOrEmpty(TxtCardNo.Text.Trim()))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_PleaseEnterTheCardNumberOrMobileNumber").ToString()).show();
                    return;
                }

                string msg, cardno;
                // Unlike the other paths, this lookup keeps accounts that are not in effect.
                List<UserAccountInfo> userList = member.MemberCommon.UserAccount(TxtCardNo.Text.ToString().Trim(), out msg, out cardno, out shopid, true, 0);
                if (userList == null || userList.Count == 0)
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_MemberDoesNotExist").ToString()).show();
                    return;
                }
                if (cardno == "0")
                {

                    if (userList.Count > 1)
                    {
                        member.MemberSelect select = new member.MemberSelect(userList, 1);
                        select.MemberSelectEvent += delegate (UserAccountInfo user)
                        {
                            userinfo = user;
                        };
                        select.Owner = this;
                        select.ShowInTaskbar = false;
                        // A choice counts only when the selection dialog returns true; closing it
                        // in any other way shows no label.
                        if ((bool)select.ShowDialog())
                        {
                            success = true;
                        }
                    }
                    else
                    {
                        userinfo = userList[0];
                        success = true;
                    }
                    //成功弹出会员标签
                    if (success)
                    {
                        try
                        {
                            // The label window comes from the MembershipLabel plugin; it receives
                            // the whole account list and the chosen account, and is shown modally
                            // over this window with a translucent background.
                            IPlugger plugin = Public.GetPluginByType("MembershipLabel");
                            if (plugin != null)
                            {
                                plugin.Register(userList, userinfo);
                                Window Container = plugin.GetContentControl() as Window;
                                Container.Owner = this;
                                Container.Background.Opacity = 0.3;
                                Container.ShowInTaskbar = false;
                                Container.ShowDialog();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Plugin errors are logged and the input window stays open.
                            Api.WriteLog("VipInputWindow, BtnMemberTag_Click[错误]:", ex.Message + ex.StackTrace);
                        }
                    }
                }
                else
                {
                    Toast.makeText(GrdMsgShow, msg).show();
                    TxtCardNo.Text = "";
                    TxtCardNo.Focus();
                }
              
            }
            catch (Exception)
            { }
        }
        //平板屏幕，软键盘弹不出来，这里处理一下
        private void TxtCardNo_TouchDown(object sender, TouchEventArgs e)
        {
            // Focusing on touch also runs TxtCardNo_GotFocus, which clears the box.
            var txt = sender as TextBox;
            txt.Focus();
        }
        //设置是否显示会员标签
        private void SetMemberTag()
        {
            int yzorwsh = Public.yzorwsh;
            // Hidden, not Collapsed, so the button keeps its place in the layout when
            // Public.yzorwsh is 7.
            if (yzorwsh == 7)
            {
                BtnMemberTag.Visibility = Visibility.Hidden;
            }
            else
            {
                BtnMemberTag.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// The signature of OnSuccessed; both arguments are null when the window is cancelled.
        /// </summary>
        public delegate void OnSuccessHandler(UserAccountInfo userinfo, string shopid);
    }
}
