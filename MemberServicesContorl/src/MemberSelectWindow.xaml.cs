/*
 * Shows a full-screen, semi-transparent picker that lists member accounts three per page as
 * MemberCardItemControl cards, with up and down images for paging and a close image. The
 * constructor stores the list and mode and draws page 0. Each page change rebuilds the grid
 * through LoadUser, which also recomputes the page count. Picking a card sets DialogResult to
 * true, closes the window and then raises MemberSelectEvent with that account; cancelling raises
 * it with null. In mode 0 only accounts whose charge_flag is "1" can be picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using BasicsStaticInformationClass = PelvaVia.Catering.UIs.WpfPos.BasicsStaticInformationClass;
using PublicClass = PelvaVia.Catering.UIs.PublicForms.PublicClass;

namespace MemberServicesContorl
{
    /// <summary>
    /// MemberSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSelectWindow : Window
    {
        /// <summary>
        /// Subscribers receive the chosen account, or null when the picker is cancelled.
        /// </summary>
        public delegate void MemberSelectDelegate(UserAccountInfo user);
        public event MemberSelectDelegate MemberSelectEvent;

        List<UserAccountInfo> userListS = new List<UserAccountInfo>();
        /// <summary>
        /// Number of three-card pages, set by LoadUser; pageIndex is zero-based and kept within 0
        /// to page_count-1 by the paging handlers.
        /// </summary>
        private int page_count;
        private int pageIndex;
        private int rechargeOrVip;
        //0:扩展充值还是VIP切换,1:VIP切换
        public MemberSelectWindow(List<UserAccountInfo> userList,int rov)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Closed += new EventHandler(MemberSelect_Closed);
            this.ContentRendered += new EventHandler(MemberSelect_ContentRendered);

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.3;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            this.userListS = userList;
            this.rechargeOrVip=rov;

            this.imgUp.MouseLeftButtonDown += new MouseButtonEventHandler(ImgUp_MouseDown);
            this.imgUp.TouchDown += new EventHandler<TouchEventArgs>(ImgUp_MouseDown);
            this.imgUp.MouseUp += new MouseButtonEventHandler(ImgUp_MouseUp);
            this.imgDown.MouseUp += new MouseButtonEventHandler(ImgDown_MouseUp);
            this.imgDown.MouseLeftButtonDown += new MouseButtonEventHandler(ImgDown_MouseDown);
            this.imgDown.TouchDown += new EventHandler<TouchEventArgs>(ImgDown_MouseDown);
            this.imgClose.MouseLeftButtonDown += new MouseButtonEventHandler(ImgClose_MouseDown);
            this.imgClose.TouchDown += new EventHandler<TouchEventArgs>(ImgClose_MouseDown);

            this.pageIndex = 0;

            LoadUser(this.userListS, pageIndex,rechargeOrVip);
        }

        void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.Close();
        }

        void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // The pressed image is shown even when already on the last page, before the bounds
            // check returns; MouseUp restores the normal image.
            this.imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn-on.png", UriKind.Relative));
            // With 7 accounts page_count is 3, so pageIndex can only move from 0 to 1 to 2.
            if ((this.pageIndex + 1) < this.page_count)
                this.pageIndex = this.pageIndex + 1;
            else
                return;
            LoadUser(this.userListS, this.pageIndex,rechargeOrVip);
        }

        void ImgDown_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn.png", UriKind.Relative));
        }

        void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up-on.png", UriKind.Relative));
            if ((this.pageIndex - 1) >= 0)
                this.pageIndex = this.pageIndex - 1;
            else
                return;
            LoadUser(this.userListS, this.pageIndex,rechargeOrVip);
        }

        void ImgUp_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up.png", UriKind.Relative));
        }

        /// <summary>
        /// Once the window is gone, drops the account list, clears gdchout's children and releases
        /// the grid reference.
        /// </summary>
        void MemberSelect_Closed(object sender, EventArgs e)
        {
            this.userListS = null;      
            this.gdchout.Children.Clear();
            this.gdchout = null;
        }

        private void LoadUser(List<UserAccountInfo> listUser, int pageIndex, int rov)
        {
            // Settlement payments with pmid Pmid1001 and Pmid1003 are passed to each card, which
            // hides its points line or balance panel when the matching list is empty.
            List<payment> pmCredit = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == PublicClass.Pmid1001).ToList();
            List<payment> pmBalance = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == PublicClass.Pmid1003).ToList();

            int ct = listUser.Count;
            // Ceiling division: 7 accounts give 7 % 3 = 1, so 7 / 3 + 1 = 3 pages. An empty list
            // gives 0 pages, and the label then reads "1/0".
            int count = ct % 3 == 0 ? ct / 3 : ct / 3 + 1;
            this.page_count = count;
            this.grdMemInfo.Children.Clear();
            for (int j = 0; j < 3; j++)
            {
                // Stops early on the last page: with 7 accounts and pageIndex 2, only j = 0 (list
                // index 6) is shown.
                if ((j + pageIndex * 3) >= ct)
                {
                    break;
                }
                MemberCardItemControl mci = new MemberCardItemControl(listUser[j + pageIndex * 3],rov,pmCredit,pmBalance);
                mci.MouseLeftButtonDown += new MouseButtonEventHandler(Mci_MouseDown);
                mci.TouchDown += new EventHandler<TouchEventArgs>(Mci_MouseDown);
                mci.Margin = new Thickness(0, 10, 0, 0);
                Grid.SetRow(mci, j);
                // In full-keyboard mode, Enter picks the card and a radio button that gains focus
                // checks itself, so moving focus moves the selection.
                if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
                {
                    mci.PreviewKeyDown += new KeyEventHandler(Mci_PreviewKeyDown);
                    RadioButton rad = mci.FindName("radIsSelected") as RadioButton;
                    rad.GotFocus += new RoutedEventHandler(Rad_GotFocus);
                    if (j == 0)
                    {
                        // Focus is queued at Background priority so it runs after the new cards
                        // are laid out, placing the keyboard on the first card of the page.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                            System.Windows.Input.Keyboard.Focus(rad);
                        }));
                    }
                }
                this.grdMemInfo.Children.Add(mci);
            }
            this.lblPage.Content = string.Format("{0}/{1}", pageIndex + 1, this.page_count);
        }

        void Mci_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                UserAccountInfo user = (sender as MemberCardItemControl).UserInfo;
                // Mode 0 ignores Enter on accounts whose charge_flag is not "1", matching the
                // mouse path.
                if (rechargeOrVip == 0 && user.charge_flag != "1")
                {
                    return;
                }
                // Setting DialogResult requires the window to have been opened with ShowDialog;
                // the event is raised only after closing.
                this.DialogResult = true;
                this.Close();
                MemberSelectEvent(user);
            }
        }

        void Rad_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton).IsChecked = true;
        }

        void Mci_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // The card's own mouse handler was added in its constructor, before this one, so its
            // radio button is checked first.
            UserAccountInfo user = (sender as MemberCardItemControl).UserInfo;
            // In mode 0, a tap on an account whose charge_flag is not "1" does nothing and leaves
            // the window open.
            if (rechargeOrVip == 0)
            {
                if (user.charge_flag == "1")
                {
                    this.DialogResult = true;
                    this.Close();
                    MemberSelectEvent(user);
                }
            }
            else
            {
                this.DialogResult = true;
                this.Close();
                MemberSelectEvent(user);
            }
        }
        void MemberSelect_ContentRendered(object sender, EventArgs e)
        {
            // Enables input once the content has first rendered.
            this.IsEnabled = true;
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = false;
            this.Close();
            // Raised with null so subscribers can tell a cancel from a choice.
            MemberSelectEvent(null);
        }
    }
}
