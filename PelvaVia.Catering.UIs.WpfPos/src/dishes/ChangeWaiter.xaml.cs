/*
 * Shows a modal picker of staff from BasicsStaticInformationClass.userInfoList as pages of radio
 * buttons, and leaves the chosen staff member in the static WPuser fields. The constructor loads
 * the list, draws the first page and resets WPTabIndex to -1. Clicking a button writes WPTabIndex,
 * WPusername and WPuserno, and queding_Click closes with true only when the grid is not empty and
 * WPTabIndex is no longer -1. Text in txtbNamem filters the list into searchUserInfoList, and the
 * next-page image cycles pageIndexUser over whichever list is active. Unless Public.isFullKeyboard
 * is set, a popup on-screen keyboard is built for the search box and opened and closed as its
 * focus changes.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// ChangeWaiter.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeWaiter : Window
    {
        public ChangeWaiter()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            LoadUserInfo();
            WPusersAdd(userInfoList);

            // -1 means no staff member is picked yet, and queding_Click will not accept while it
            // stays -1. The field is static, so this also discards a choice left over from an
            // earlier opening of the dialog.
            PelvaVia.Catering.Models.Returns.WPuser.WPTabIndex = -1;
            if (!Public.isFullKeyboard)
            {
                // The popup keyboard exists only in this mode, so TextBox_PreviewMouseUp and
                // CloseKeyboards check popupKeyboards for null before using it.
                CreateKeyboards(this.txtbNamem);
            }


        }
        string msg;
        string code;
        private userinfo userInfo = new userinfo();
        private RadioButton raddn;

        private List<employees> userInfoList = new List<employees>();
        private void LoadUserInfo()
        {
            // Takes the shared list reference itself; the search filter reads it and builds new
            // lists from it.
            userInfoList = BasicsStaticInformationClass.userInfoList;
        }
        /// <summary>
        /// pageCountUser is set by WPusersAdd for the list last drawn. pageIndexUser is the
        /// zero-based page shown and goes back to 0 only on a new search or when
        /// ImgNextTable_MouseDown wraps.
        /// </summary>
        int pageCountUser = 0;
        int pageIndexUser = 0;
        private void SearchUserInfo()
        {
            WPusersAdd(searchUserInfoList);
        }

        List<employees> searchUserInfoList = new List<employees>();

        /// <summary>
        /// Rebuilds the grid with one page of up to 19 radio buttons, starting at offset
        /// pageIndexUser * 19 in userinfos and laid out 4 per row in rows 0 to 4. An empty list
        /// leaves the grid blank and pageCountUser unchanged.
        /// </summary>
        private void WPusersAdd(List<employees> userinfos)
        {
            WPuser.Children.Clear();
            if (userinfos.Count > 0)
            {
                int tableCount = userinfos.Count;

                // Ceiling division into pages of 19. For 45 staff, 45 % 19 = 7, so there are 45 /
                // 19 + 1 = 3 pages, and page index 2 shows items 38 to 44.
                pageCountUser = tableCount % 19 == 0 ? tableCount / 19 : tableCount / 19 + 1;
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (i * 4 + j + pageIndexUser * 19 < tableCount)
                        {
                            // The last cell of the 5 by 4 block is left empty, which is why each
                            // page holds 19 buttons rather than 20.
                            if (i == 4 && j == 3)
                            {
                                break;
                            }
                            CaseRadio caseRadio = null;
                          
                                caseRadio = new CaseRadio();
                                caseRadio.LoadCase2(userinfos[i * 4 + j + pageIndexUser * 19].epno,
                                    userinfos[i * 4 + j + pageIndexUser * 19].epname.bSubstring(0, 8));
                            raddn = new RadioButton();

                            raddn.Content = caseRadio;
                            // The Tag keeps the employees record that raddn_Click reads back when
                            // the button is chosen.
                            raddn.Tag = userinfos[i * 4 + j + pageIndexUser * 19];
                            raddn.Width = 133;
                            raddn.Height = 50;
                            raddn.Style = (Style)this.FindResource("RadioButton");
                            raddn.Click += new RoutedEventHandler(raddn_Click);
                            // Mouse clicks and touch both run the same handler, which marks the
                            // event handled.
                            raddn.TouchDown += new EventHandler<TouchEventArgs>(raddn_Click);
                            WPuser.Children.Add(raddn);
                            Grid.SetColumn(raddn, j);
                            Grid.SetRow(raddn, i);
                        }
                    }
                }
                // The next-page image is added only when there is more than one page, at column 4
                // of row 5, outside the button block.
                if (pageCountUser > 1)
                {
                    Image imgNextTable = new Image();
                    Uri iconUri1 = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
                    imgNextTable.Source = new BitmapImage(iconUri1);
                    imgNextTable.MouseUp += new MouseButtonEventHandler(ImgNextTable_MouseUp);
                    imgNextTable.MouseLeftButtonDown += new MouseButtonEventHandler(ImgNextTable_MouseDown);
                    imgNextTable.TouchDown += new EventHandler<TouchEventArgs>(ImgNextTable_MouseDown);
                    imgNextTable.Width = 133;
                    imgNextTable.Height = 50;
                    WPuser.Children.Add(imgNextTable);
                    Grid.SetColumn(imgNextTable, 4);
                    Grid.SetRow(imgNextTable, 5);
                }


            }
        }

        /// <summary>
        /// Shows the pressed icon, moves to the next page, wraps to the first page after the last,
        /// and then redraws. With 3 pages the index goes 0, 1, 2, 0.
        /// </summary>
        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri iconUri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(iconUri);
            try
            {
                if (pageIndexUser + 1 < pageCountUser)
                {
                    pageIndexUser = pageIndexUser + 1;
                }
                else
                {
                    pageIndexUser = 0;
                }

                // Paging redraws from searchUserInfoList while search text is present, otherwise from the full staff list.
                WPusersAdd(txtbNamem.Text.Trim().Length > 0 ? searchUserInfoList : userInfoList);

            }
            catch (Exception)
            {

                throw;
            }



        }

        /// <summary>
        /// Puts the normal icon back on the image that received the release.
        /// </summary>
        private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri iconUri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(iconUri);
        }

        /// <summary>
        /// Stores the chosen staff member in the static WPuser fields, which outlive this window.
        /// Any TabIndex value other than -1 tells queding_Click that a choice was made.
        /// </summary>
        private void raddn_Click(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {

                rb.IsChecked = true;

                employees m1 = rb.Tag as employees;

                PelvaVia.Catering.Models.Returns.WPuser.WPTabIndex = int.Parse(rb.TabIndex.ToString());
                PelvaVia.Catering.Models.Returns.WPuser.WPusername = m1.epname;
                PelvaVia.Catering.Models.Returns.WPuser.WPuserno = m1.epno;
            }
        }

        /// <summary>
        /// Cancel: DialogResult false ends ShowDialog without a choice, and the static WPuser
        /// fields are left as they are.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            WPuser.Children.Clear();
            this.Close();
        }

        /// <summary>
        /// Confirm: shows a toast and stays open when no buttons are shown, for example after the
        /// search box was emptied, or when no button has been clicked since the window opened.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (WPuser.Children.Count == 0)
            {
                Toast.makeText(this.gdChangeWaiter, Application.Current.TryFindResource("str_Pleasechooseanattendant").ToString()).show();
                return;
            }
            if (WPuser.Children.Count > 0 && PelvaVia.Catering.Models.Returns.WPuser.WPTabIndex == -1)
            {
                Toast.makeText(this.gdChangeWaiter,Application.Current.TryFindResource("str_Pleasechooseanattendant").ToString()).show();
                return;
            }


            this.DialogResult = true;
            WPuser.Children.Clear();
            this.Close();
        }

        /// <summary>
        /// 搜索页面内容触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbNamem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the text fires txtbNamem_TextChanged with empty text, which blanks the grid
            // until something is typed.
            txtbNamem.Text = "";
            txtbNamem.FontSize = 20;
            txtbNamem.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            // Uid records which keyboard mode was active when the box got focus: "0" for the full
            // keyboard and "1" for the popup one.
            if (Public.isFullKeyboard)
            {
                txtbNamem.Uid = "0";
            }
            else
            {
                txtbNamem.Uid = "1";
            }
        }

        private void txtbNamem_TextChanged(object sender, TextChangedEventArgs e)
        {
            string orgno = "";
            if (txtbNamem.Text.ToString().Trim() == "")
            {
                // Empty search text blanks the grid instead of showing everyone;
                // lvseSearch_MouseDown is the way back to the full list.
                WPuser.Children.Clear();
            }
            if (txtbNamem.Text.ToString().Trim().Length > 0)
            {
                orgno = txtbNamem.Text.ToString().Trim();

                // Staff with a null epenname are skipped even when their epno matches. epno is
                // matched against the text as typed, and epenname against the upper-cased text, so
                // typing "ab" finds an epenname containing "AB".
                searchUserInfoList = userInfoList.Where(o => o.epenname!=null && (o.epno.Contains(orgno) || o.epenname.Contains(orgno.ToUpper()))).ToList();
                // A new filter always starts again at the first page.
                pageIndexUser = 0;
                SearchUserInfo();
            }


        }




        /// <summary>
        /// Drops the references to the lists and the keyboard, clears the popup host and calls
        /// WindowCommon.FlushMemory. Any exception here is swallowed so that closing completes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                userInfo = null;
                raddn = null;
                userInfoList = null;
                searchUserInfoList = null;
                popupKeyboards = null;
                focusedTextBox = null;
                WindowShowDialog.Children.Clear();
                WindowCommon.FlushMemory();
            }
            catch (Exception)
            {
            }



        }

        /// <summary>
        /// Clearing the text first blanks the grid through txtbNamem_TextChanged; the full list is
        /// then drawn at the current pageIndexUser, which is not reset here.
        /// </summary>
        private void lvseSearch_MouseDown(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            txtbNamem.Text = "";
            WPusersAdd(userInfoList);
        }

        Popup popupKeyboards;
        TextBox focusedTextBox;

        #region Event Handlers

        /// <summary>
        /// Opens the keyboard only when it exists and is closed, so clicking in the box while the
        /// keyboard is open does not reopen it.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }

        /// <summary>
        /// Closing the popup before changing PlacementTarget and opening it again makes it appear
        /// under the new box. StaysOpen follows keyboard focus, so a popup opened for an unfocused
        /// box closes on the next click outside it.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
                return;
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                    popupKeyboards.IsOpen = false;
            }
        }

        /// <summary>
        /// Builds the popup once, placed below the box, holding a KeyBoards control bound to
        /// textBox whose Close event hides it. Adding it to WindowShowDialog lets Window_Closed
        /// remove it.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {

            popupKeyboards = new Popup();

            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            KeyBoards key = new KeyBoards(textBox);
            key.Close += KeyBoards_Close;
            popupKeyboards.Child = key;
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        #endregion

        /// <summary>
        /// Touch gives the box focus, so txtbNamem_GotFocus runs just as it does for a mouse click.
        /// </summary>
        private void TxtbNamem_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Hides the popup keyboard whenever the box loses focus.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {

            CloseKeyboards();
        }
    }
}
