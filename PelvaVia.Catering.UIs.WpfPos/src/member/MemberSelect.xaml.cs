/*
 * Shows member accounts three per page in a full-screen, dimmed window and returns the one the
 * user picks by click, touch or Enter. The constructor stores the list and mode, wires the paging
 * and close images, and draws page 0; the up and down handlers move the shared pageIndex and
 * redraw through LoadUser. A pick sets DialogResult, closes the window and raises
 * MemberSelectEvent with the member. In mode 0 only members whose charge_flag is "1" can be
 * picked; in any other mode every member can.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Commons;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    /// <summary>
    /// MemberSelect.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSelect : Window
    {
        /// <summary>
        /// Source list for every page; replaced by the constructor, set to null on Closed and reset
        /// to an empty list on Unloaded.
        /// </summary>
        private List<UserAccountInfo> userListS = new List<UserAccountInfo>();
        /// <summary>
        /// Recomputed by each LoadUser call from the list size.
        /// </summary>
        private int page_count;//总页数
        private int pageIndex;//当前页
        /// <summary>
        /// Mode passed as rov: 0 limits picks to members with charge_flag "1", any other value
        /// accepts every member.
        /// </summary>
        private int rechargeOrVip;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userList">远程会员列表</param>
        /// <param name="rov">参数0表示消费充值的会员选择窗口，1表示VIP管理的会员选择窗口</param>
        public MemberSelect(List<UserAccountInfo> userList, int rov)
        {
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Closed += new EventHandler(MemberSelect_Closed);
            this.ContentRendered += new EventHandler(MemberSelect_ContentRendered);
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Black at 0.3 opacity with AllowsTransparency and no window style lets the maximized
            // window dim whatever is behind it; AllowsTransparency is set here because WPF rejects
            // changing it once the window is shown.
            this.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            Background.Opacity = 0.3;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            userListS = userList;
            rechargeOrVip = rov;
            
            // Mouse and touch share one handler each, which takes RoutedEventArgs so both event
            // argument types fit.
            imgUp.MouseLeftButtonDown += new MouseButtonEventHandler(ImgUp_MouseDown);
            imgUp.TouchDown += new EventHandler<TouchEventArgs>(ImgUp_MouseDown);
            imgUp.MouseUp += new MouseButtonEventHandler(ImgUp_MouseUp);

            imgDown.MouseUp += new MouseButtonEventHandler(ImgDown_MouseUp);
            imgDown.MouseLeftButtonDown += new MouseButtonEventHandler(ImgDown_MouseDown);
            imgDown.TouchDown += new EventHandler<TouchEventArgs>(ImgDown_MouseDown);

            imgClose.MouseLeftButtonDown += new MouseButtonEventHandler(ImgClose_MouseDown);
            imgClose.TouchDown += new EventHandler<TouchEventArgs>(ImgClose_MouseDown);

            pageIndex = 0;
            LoadUser(userListS, pageIndex, rechargeOrVip);
        }

        /// <summary>
        /// 关闭按钮触击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from routing on to containing elements; the other
            // handlers do the same.
            if (e != null)
            {
                e.Handled = true;
            }

            this.Close();
        }

        /// <summary>
        /// 下一页触击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The pressed image is set before the bounds check, so it appears even on the last
            // page; ImgDown_MouseUp restores the normal image.
            imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn-on.png", System.UriKind.Relative));
            // With 3 pages, pageIndex 2 gives 3 < 3 false, so nothing is redrawn; with an empty
            // list page_count is 0 and paging down never moves.
            if (pageIndex + 1 < this.page_count)
            {
                pageIndex++;
            }
            else
            {
                return;
            }

            LoadUser(userListS, pageIndex, rechargeOrVip);
        }

        /// <summary>
        /// 下一页抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgDown_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn.png", System.UriKind.Relative));
        }
        /// <summary>
        /// 上一页触击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up-on.png", System.UriKind.Relative));
            // On page 0 the index stays put and no redraw happens.
            if (pageIndex - 1 >= 0)
            {
                pageIndex--;
            }
            else
            {
                return;
            }

            LoadUser(userListS, pageIndex, rechargeOrVip);
        }

        /// <summary>
        /// 上一页抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgUp_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up.png", System.UriKind.Relative));
        }

        private void MemberSelect_Closed(object sender, EventArgs e)
        {
            // Drops the list reference once the window has closed.
            userListS = null;
        }

        public delegate void MemberSelectDelegate(UserAccountInfo user);

        /// <summary>
        /// Raised with the chosen member after the window closes, or with null when cancelled.
        /// </summary>
        public event MemberSelectDelegate MemberSelectEvent;

        /// <summary>
        /// 加载会员
        /// </summary>
        /// <param name="listUser"></param>
        /// <param name="pageIndex"></param>
        private void LoadUser(List<UserAccountInfo> listUser, int pageIndex,int rov)
        {
            
            // Payments matching the two pmid values are filtered once per page draw and passed to
            // every card.
            List<payment> paymentXJList = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t=> t.pmid == PublicClass.Pmid1001).ToList();
            List<payment> paymentCardList = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == PublicClass.Pmid1003).ToList();

            int count = listUser.Count;
            // Ceiling division: 7 members give 7 % 3 = 1, so 7 / 3 + 1 = 3 pages.
            int pageCount = count % 3 == 0 ? count / 3 : count / 3 + 1;
            this.page_count = pageCount;
            // Old cards are removed so each page shows only its own slice.
            grdMemInfo.Children.Clear();

            for (int i = 0; i < 3; i++)
            {
                // Stops early on a short last page: with 7 members, page 2 shows index 6 and
                // breaks at i = 1 because 1 + 6 >= 7.
                if (i + pageIndex * 3 >= count)
                {
                    break;
                }

                MemberCardItem mci = new MemberCardItem(listUser[i + pageIndex * 3],rov, paymentXJList, paymentCardList);
                mci.MouseLeftButtonDown += new MouseButtonEventHandler(Mci_MouseDown);
                mci.TouchDown += new EventHandler<TouchEventArgs>(Mci_MouseDown);
                mci.Margin = new Thickness(0, 10, 0, 0);
                // Card i of the page goes to grid row i, so rows 0 to 2 are used.
                Grid.SetRow(mci, i);
                if (Public.isFullKeyboard)
                {
                    // Enter returns the card's member, with the same charge_flag check applied
                    // to taps and clicks.
                    mci.PreviewKeyDown += new KeyEventHandler(Mci_PreviewKeyDown);
                    // The card's radio button takes keyboard focus in full-keyboard mode.
                    RadioButton rad = mci.FindName("radIsSelected") as RadioButton;
                    rad.GotFocus += new RoutedEventHandler(Rad_GotFocus);
                    if (i == 0)
                    {
                        // Focus is posted at Background priority so it runs after higher-priority
                        // dispatcher work such as layout of the newly added cards.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            Keyboard.Focus(rad);
                        }));
                     
                    }
                }
                grdMemInfo.Children.Add(mci);
            }
            // Shows the one-based page over the total; an empty list shows "1/0".
            this.lblPage.Content = string.Format("{0}/{1}", pageIndex + 1, this.page_count);
        }

        //全键盘相关操作
        private void Mci_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 当前处于Enter
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                var userAccountInfo = (sender as MemberCardItem).UserInfo;
                // In mode 0 a member without charge_flag "1" is ignored and the window stays open.
                if (rechargeOrVip == 0 && userAccountInfo.charge_flag != "1")
                {
                    return;
                }
                // Result is set and the window closed before the event is raised, so handlers run
                // after this window is gone.
                this.DialogResult = true;
                this.Close();
                MemberSelectEvent(userAccountInfo);
            }
        }

        /// <summary>
        /// Checking the radio on focus makes the focused card look selected while tabbing through
        /// cards.
        /// </summary>
        private void Rad_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton).IsChecked = true;
        }

        private void Mci_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The card holds the member it was built from in LoadUser.
            UserAccountInfo userAccountInfo = (sender as MemberCardItem).UserInfo;

            //参数0表示消费充值的会员选择窗口，1表示VIP管理的会员选择窗口
            if (rechargeOrVip == 0)//会员消费充值时，会员要是正常才返回
            {
                // Members with any other charge_flag do nothing on tap, matching the Enter path.
                if (userAccountInfo.charge_flag == "1")
                {
                    this.DialogResult = true;
                    this.Close();
                    MemberSelectEvent(userAccountInfo);
                }
            }
            else
            {//VIP时直接返回
                this.DialogResult = true;
                this.Close();
                MemberSelectEvent(userAccountInfo);
            }
        }

        private void MemberSelect_ContentRendered(object sender, EventArgs e)
        {
            // Enables input only once the content has been drawn.
            this.IsEnabled = true;
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Cancelling returns false and raises the event with null so listeners can tell no
            // member was picked.
            this.DialogResult = false;
            this.Close();
            MemberSelectEvent(null);
        }

        private void MemberSelectName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resets the list and clears gdchout on unload; any exception thrown here is
                // caught and dropped.
                userListS = new List<UserAccountInfo>();
                gdchout.Children.Clear();
                gdchout = null;
                
            }
            catch (Exception)
            {
                
            }
        }
    }
}
