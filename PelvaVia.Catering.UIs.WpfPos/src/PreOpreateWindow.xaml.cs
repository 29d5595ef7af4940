/*
 * Collects a table's guest count and the staff member credited with the order, and passes both
 * back through OnSuccessed. LoadUser draws staff from BasicsStaticInformationClass.userInfoList as
 * radio buttons, 34 per page, and adds a next-page image that cycles the pages. The guest count
 * comes from a physical keyboard or an on-screen calculator that edits the text box around its
 * caret. TextChanged clears non-numeric input, and BtnOK_Click rejects bad values before raising
 * the event and closing.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Linq;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// PreOrateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PreOpreateWindow : System.Windows.Window
    {
        public delegate void OnSuccessHandler(int memberNum,string useepno);

        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// Set by the constructor; only tableno is read here, to detect a '-' in the table number.
        /// </summary>
        private string tableno = "";

        private string tablename = "";

        /// <summary>
        /// Page count and zero-based current page of the staff list. LoadUser recomputes the count
        /// and ImgNextTable_MouseDown moves the index.
        /// </summary>
        private int pageCountUser;

        private int pageIndexUser;


        /// <summary>
        /// Staff number of the selected order taker. It starts as the constructor's epno, is
        /// replaced whenever a staff button is checked, and is passed to OnSuccessed.
        /// </summary>
        private string useepno="";

        int memberNum=0;
        public PreOpreateWindow()
        {
            InitializeComponent();     
            ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            
        }

        public PreOpreateWindow(string tableNo, string tableName, int memberNum ,string epno)
        {
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.tableno = tableNo;
            this.tablename = tableName;
            this.memberNum = memberNum;
          
            this.TxtMemberNum.Text = memberNum.ToString();
            this.Background.Opacity = 0.7d;
            useepno=epno;
            //写这个是因为要区分AB账单
            if (Public.choosedishesflag!=0)
            {
                // The guest count becomes read-only and unfocusable if choosedishesflag is
                // non-zero. The same happens if choosepayment is 1, the table number contains '-'
                // and the count is 0. CalCulOut_NumClick then ignores keypad input too.
                TxtMemberNum.IsReadOnly = true;
                TxtMemberNum.Focusable = false;
            }else if (Public.choosepayment == 1 && tableno.Contains('-') && memberNum == 0)//先结吧就餐人数置灶
            {
                TxtMemberNum.IsReadOnly = true;
                TxtMemberNum.Focusable = false;
            }
            LoadUser();//加载点单员
        }

        /// <summary>
        /// 加载点单员
        /// </summary>
        private void LoadUser()
        {
            // Clearing removes the previous page's buttons and the next-page image, because every
            // call rebuilds the whole page.
            WpUser.Children.Clear();
            var Users = BasicsStaticInformationClass.userInfoList;
            if (Users.Count > 0)
            {
                int UserCount = Users.Count;
                //判断有多少页
                pageCountUser = UserCount % 34 == 0 ? UserCount / 34 : (UserCount / 34 + 1);
                for (int i = 0; i < 7; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        // The staff index is row*5 + column, offset by 34 per page. On page 1 of
                        // 40 staff, cells (0,0) to (1,0) take indices 34 to 39 and the rest stay
                        // empty.
                        if (i * 5 + j + pageIndexUser * 34 < UserCount)
                        {
                            // The 7x5 grid has 35 cells but a page holds 34, so the last cell is
                            // skipped. Otherwise page 0 would also show index 34, which starts
                            // page 1.
                            if (i == 6 && j == 4)
                            {
                                break;
                            }
                            //防止控件重用
                            System.Windows.Controls.RadioButton btn = new System.Windows.Controls.RadioButton();
                            btn.Content = Users[i * 5 + j + pageIndexUser * 34].epname;
                            btn.Tag = Users[i * 5 + j + pageIndexUser * 34];
                            btn.Style = (System.Windows.Style)FindResource("RadioButton5");
                            btn.Width = 98;
                            btn.Height = 40;
                            btn.GroupName = "emp";
                            btn.Checked += Rad_Checked;
                            btn.TouchDown += Rad_Checked;
                            // IsChecked is set after the Checked handler is attached, so
                            // Rad_Checked fires and writes the same epno back to useepno.
                            if (Users[i * 5 + j + pageIndexUser * 34].epno == useepno)
                            {
                                btn.IsChecked = true;
                            }
                            // Without the ModifiedWaiter privilege the buttons are dimmed and
                            // disabled, so the preselected staff member stays fixed.
                            if (!APICommons.ValidatePrivilege("ModifiedWaiter"))//权限控制
                            {
                                btn.Opacity = 0.7;
                                btn.IsEnabled = false;
                            }
                            WpUser.Children.Add(btn);
                            System.Windows.Controls.Grid.SetColumn(btn, j);
                            System.Windows.Controls.Grid.SetRow(btn, i);
                        }
                    }
                }
                // The next-page image is added only when there is more than one page, at row 7,
                // column 5, outside the staff buttons.
                if (pageCountUser > 1)
                {
                    System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                    Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
                    img.MouseUp += ImgNextTable_MouseUp;
                    img.MouseLeftButtonDown += ImgNextTable_MouseDown;
                    img.TouchDown += ImgNextTable_MouseDown;
                    img.Width =98;
                    img.Height =40;
                    System.Windows.Controls.Grid.SetColumn(img, 5);
                    System.Windows.Controls.Grid.SetRow(img, 7);
                    WpUser.Children.Add(img);
                }
            }
        }

        /// <summary>
        /// 向下翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNextTable_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;

            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext-on.png", UriKind.Relative);
            image.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
            try
            {

                // After the last page the index wraps to the first; with 2 pages, index 1 goes
                // back to 0.
                if (pageIndexUser + 1 < pageCountUser)
                {
                    pageIndexUser++;
                }
                else
                {
                    pageIndexUser = 0;
                }
                LoadUser();
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void ImgNextTable_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;

            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
            image.Source = new System.Windows.Media.Imaging.BitmapImage(uri);

        }


        /// <summary>
        /// This handler is also wired to TouchDown, so IsChecked is set explicitly for touch
        /// presses. The Tag holds the employees record whose epno becomes the selection.
        /// </summary>
        private void Rad_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;

            System.Windows.Controls.RadioButton rad = sender as System.Windows.Controls.RadioButton;
            rad.IsChecked = true;
            employees users = rad.Tag as employees;
            useepno = users.epno;
        }

        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;

            Close();
        }

        private void BtnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;            

            // Checks run in order: empty, then non-numeric, then over 999, and each failure clears
            // and refocuses the box. For example, 1000 brings up the person-count reminder, while
            // 12 raises OnSuccessed(12, useepno).
            if (string.IsNullOrEmpty(TxtMemberNum.Text.ToString()))
            {
                Toast.makeText(this.GrdMsgshow, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofguests").ToString()).show();
                TxtMemberNum.Text = "";
                TxtMemberNum.Focus();
                return;
            }

            if (!string.IsNullOrWhiteSpace(this.TxtMemberNum.Text.ToString()) && ValidateUtil.IsNumber(this.TxtMemberNum.Text.ToString()))
            {
                if (int.Parse(TxtMemberNum.Text.Trim()) > 999)
                {                             
                    new SimpleReminder(Application.Current.TryFindResource("str_PersonCount").ToString(),2).ShowDialog();
                    TxtMemberNum.Text = "";
                    TxtMemberNum.Focus();
                    return;
                }

                //必须放到Close()前面，不然数量不准确
                OnSuccessed(int.Parse(this.TxtMemberNum.Text.ToString()),useepno);
                Close();
            }
            else 
            {
                Toast.makeText(this.GrdMsgshow, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofguests").ToString()).show();               
                this.TxtMemberNum.Text = "";
                this.TxtMemberNum.Focus();
            }
        }

        private void CalCulOut_SubmitClick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TxtMemberNum.Text.ToString()))
            {
                Toast.makeText(this.GrdMsgshow, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofguests").ToString()).show();
                TxtMemberNum.Focus();
                return;
            }
            // The keypad hides only once a count has been entered; an empty box keeps it open and
            // refocuses it.
            this.CalCulNum.Visibility = System.Windows.Visibility.Hidden;
        }

        private void CalCulOut_NumClick(object sender, PelvaVia.Catering.WpfControls.CalculatorArgs e)
        {
            // Keypad presses are ignored while the count is read-only.
            if (!TxtMemberNum.IsReadOnly)
            {
                string Num = e.Num;
                if (string.IsNullOrEmpty(Num))
                {
                    return;
                }
                switch (e.KeyType)
                {
                    case PelvaVia.Catering.WpfControls.CalculatorKeyType.Num:
                    case PelvaVia.Catering.WpfControls.CalculatorKeyType.BillNum://账单号
                        #region num
                        {
                            int i = TxtMemberNum.SelectionStart;//获取光标开始位置

                            // The key text replaces any selection at the caret: text 12 with the
                            // caret at 1 and key 00 gives 1002.
                            TxtMemberNum.Text = TxtMemberNum.Text.Substring(0, i) + Num + TxtMemberNum.Text.Substring(i + TxtMemberNum.SelectedText.Length);
                            // The caret moves past the inserted text: two places for the 00 key
                            // and one otherwise, so in the example it lands at 3.
                            if (Num.Equals("00"))
                            {
                                i = i + 2;
                            }
                            else
                            {
                                i++;
                            }
                            TxtMemberNum.Select(i, 0);
                        }
                        #endregion
                        break;
                    case PelvaVia.Catering.WpfControls.CalculatorKeyType.Delete:
                        #region bs
                        {
                            int i = TxtMemberNum.SelectionStart;//获取光标开始位置
                            // With a selection, the selection is removed and the caret stays at
                            // its start. Without one, the character before the caret goes, so 123
                            // with the caret at 2 becomes 13 with the caret at 1.
                            int j = TxtMemberNum.SelectedText.Length > 0 ? i : i - 1;//获取光标删除位置
                            // With the caret at the start and nothing selected there is nothing to
                            // delete.
                            if (i == 0 && TxtMemberNum.SelectedText.Length <= 0)
                            {
                                break;
                            }
                            TxtMemberNum.Text = TxtMemberNum.Text.Substring(0, j) + TxtMemberNum.Text.Substring(i + TxtMemberNum.SelectedText.Length);
                            TxtMemberNum.Focus();
                            TxtMemberNum.Select(j, 0);
                        }
                        #endregion
                        break;
                    case PelvaVia.Catering.WpfControls.CalculatorKeyType.DeleteAll:
                        TxtMemberNum.Text = "";
                        break;
                }
            }
        }

        private void TxtMemberNum_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // The on-screen keypad is shown only when full-keyboard mode is off.
            if (Commons.Public.isFullKeyboard == false)
            {
                this.CalCulNum.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.CalCulNum.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void TxtMemberNum_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Runs after every edit, keypad insertions included. Clearing the text re-enters this
            // handler with an empty string, which passes.
            if (!string.IsNullOrEmpty(TxtMemberNum.Text.ToString()) && !Patterns.IsNumberNoSign(TxtMemberNum.Text.ToString()))
            {
                Toast.makeText(this.GrdMsgshow, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofguests").ToString()).show();               
                TxtMemberNum.Text = "";
                TxtMemberNum.Focus();
                return;
            }
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A touch press focuses the box explicitly, so GotFocus can decide whether to show the
        /// keypad.
        /// </summary>
        private void TxtMemberNum_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).Focus();
        }

     
    }
}
