/*
 * Loads the store's take-out settings from the service when the window is built, shows each flag
 * as a pair of on/off images, and posts the flags back when they are confirmed or when take-out is
 * switched on. Which image of each pair is visible is the only record of the chosen values: the
 * mouse handlers swap the pairs, and PostSetecoconfig reads their visibility to build the request.
 * A response code other than "0" shows a message box with the service's message. On success,
 * SetParameter copies the values into shared static fields and the parent window.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.Commons;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    /// <summary>
    /// TakeOutFoodSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodSettingWindow : Window
    {
        /// <summary>
        /// Used both to read the current configuration and to save the edited one.
        /// </summary>
        TakeOutFoodService takeOutFoodService = new TakeOutFoodService();

        /// <summary>
        /// SetParameter writes the saved auto-receive value into this window as a string.
        /// </summary>
        private TakeOutOnlineRetailersWindow parent;

        /// <summary>
        /// When winflag comes back false, the service call has failed and the window has already
        /// been closed, so the caller should not show it.
        /// </summary>
        public TakeOutFoodSettingWindow(TakeOutOnlineRetailersWindow parentWindow, out bool winflag)
        {
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

            parent = parentWindow;

            TakeOutGetwaimaiorderClass TakeOutFoodRecivePageCls = new TakeOutGetwaimaiorderClass();
            TakeOutFoodRecivePageCls.store_id = Public.OgnNo;
            TakeOutFoodRecivePageCls.limit = 1;
            // These start empty so that a null response leaves code as "", which is not "0" and so
            // takes the failure path with an empty message.
            string msg="";
            string code = "";
            
            GetEcoConfigClass GetEcoConfig = takeOutFoodService.Getecoconfig(TakeOutFoodRecivePageCls, true);

            if (GetEcoConfig != null)
            {
                msg = GetEcoConfig.msg;
                code = GetEcoConfig.code;
            }
            // Returns before any field of GetEcoConfig is read, so a null response never reaches
            // the lines below.
            if (code != "0")
            {
                MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg,
                MsgBoxButton.OK);
                msgbox.Topmost = true;
                msgbox.ShowInTaskbar = false;
                msgbox.ShowDialog();
                winflag = false;
                this.Close();
                return;

            }

            #region   今日接单状态
            // A value of 0 shows the not-opened panel and its image in place of the on/off panel;
            // any other value shows the on/off panel.
            if (GetEcoConfig.istakeout == 0)
            {
                imgTakeOutNotOpenoff.Visibility = Visibility.Visible;
                SpTakeOutNotOpened.Visibility = Visibility.Visible;
                SpOnOrOff.Visibility = Visibility.Collapsed;
            }
            else
            {
                imgTakeOutNotOpenoff.Visibility = Visibility.Collapsed;
                SpTakeOutNotOpened.Visibility = Visibility.Collapsed;
                SpOnOrOff.Visibility = Visibility.Visible;
            }
            #endregion


            // The handlers are called with null arguments, so they only set the images and the
            // label, with no toast. isonline "1" runs imgoff_MouseDown, which makes imgon visible;
            // imgon being visible is what PostSetecoconfig later reads as online.
            if (GetEcoConfig.isonline == "1")
            {
                imgoff_MouseDown(null, null);
            }
            else
            {
                imgon_MouseDown(null, null);
            }
            // isautoreceive "1" leaves imgshopon visible, and any other value leaves imgshopoff
            // visible.
            if (GetEcoConfig.isautoreceive == "1")
            {
                imgshopoff_MouseDown(null, null);
            }
            else
            {
                imgshopon_MouseDown(null, null);
            }

            winflag = true;
        }
        /// <summary>
        /// A click on the visible "on" image switches the store to suspended orders. Nothing is
        /// sent to the service until the settings are confirmed.
        /// </summary>
        private void imgon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgon.Visibility = Visibility.Collapsed;
            imgoff.Visibility = Visibility.Visible;

            lblAutoReceive.Text = Application.Current.TryFindResource("str_Thestoresuspendsorders").ToString();
            // A toast is shown only for a real click, not when the constructor sets the initial
            // state.
            if (e != null)
            {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Thestoresuspendsorders").ToString()).show();
            }

        }

        private void imgoff_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgon.Visibility = Visibility.Visible;
            imgoff.Visibility = Visibility.Collapsed;
            lblAutoReceive.Text = Application.Current.TryFindResource("str_Storeacceptsorder").ToString();

            if (e != null)
            {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Storeacceptsorder").ToString()).show();
            }
        }

        /// <summary>
        /// Turns automatic order receiving on by showing imgshopon; imgshopon_MouseDown does the
        /// reverse.
        /// </summary>
        private void imgshopoff_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgshopon.Visibility = Visibility.Visible;
            imgshopoff.Visibility = Visibility.Collapsed;
            if (e != null)
            {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Turnonautomaticorder").ToString()).show();
            }
        }
        private void imgshopon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgshopon.Visibility = Visibility.Collapsed;
            imgshopoff.Visibility = Visibility.Visible;
            if (e != null)
            {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Turnoffautomaticorder").ToString()).show();
            }
        }

        /// <summary>
        /// On failure the window stays open, so the toggles can be changed and confirmed again. On
        /// success the values are applied before the dialog result is set.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            TakeOutFoodSettingClass TakeOutFoodSettingCls;
            string msg;
            string code;
            PostSetecoconfig(out TakeOutFoodSettingCls, out msg, out code);
            if (code != "0")
            {
                MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg,
                MsgBoxButton.OK);
                msgbox.Topmost = true;
                msgbox.ShowInTaskbar = false;
                msgbox.ShowDialog();
                return;
            }

            SetParameter(TakeOutFoodSettingCls);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Builds the request from the images' visibility: imgshopon visible gives isautoreceive 1,
        /// imgon visible gives isonline 1, and imgTakeOutNotOpenoff visible gives istakeout 0. For
        /// example, a store loaded with isonline "1" still has imgon visible, so it posts isonline
        /// 1 unless it was toggled.
        /// </summary>
        private void PostSetecoconfig(out TakeOutFoodSettingClass TakeOutFoodSettingCls, out string msg, out string code)
        {
            TakeOutFoodSettingCls = new TakeOutFoodSettingClass();

            if (imgshopon.Visibility == Visibility.Visible)
            {
                TakeOutFoodSettingCls.isautoreceive = 1;
            }
            else
            {
                TakeOutFoodSettingCls.isautoreceive = 0;
            }

            if (imgon.Visibility == Visibility.Visible)
            {
                TakeOutFoodSettingCls.isonline = 1;
            }
            else
            {
                TakeOutFoodSettingCls.isonline = 0;
            }

            if (imgTakeOutNotOpenoff.Visibility == Visibility.Visible)
            {
                TakeOutFoodSettingCls.istakeout = 0;
            }
            else
            {
                TakeOutFoodSettingCls.istakeout = 1;
            }
            

            // With a null response, code stays "", which every caller treats as a failure.
            msg = "";
            code = "";

            ApiModel ApiCls= takeOutFoodService.Setecoconfig(TakeOutFoodSettingCls, true);

            if (ApiCls != null)
            {
                msg = ApiCls.msg;
                code = ApiCls.code;
            }


        }

        /// <summary>
        /// Closes without posting, so any toggles made in this window are dropped.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The image is hidden before posting because PostSetecoconfig derives istakeout from it,
        /// so the request sends istakeout 1 together with the current online and auto-receive
        /// choices.
        /// </summary>
        private void ImgTakeOutNotOpenoff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgTakeOutNotOpenoff.Visibility = Visibility.Collapsed;


            //接收外卖
            TakeOutFoodSettingClass TakeOutFoodSettingCls;
            string msg;
            string code;
            PostSetecoconfig(out TakeOutFoodSettingCls, out msg, out code);
            if (code != "0")
            {
                // Shows the image again so the screen keeps matching the setting that was not
                // saved.
                imgTakeOutNotOpenoff.Visibility = Visibility.Visible;
                MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg,
                MsgBoxButton.OK);
                msgbox.Topmost = true;
                msgbox.ShowInTaskbar = false;
                msgbox.ShowDialog();
                return;
            }

            // Unlike the confirm button, success here applies the values and switches to the
            // on/off panel while the window stays open.
            SetParameter(TakeOutFoodSettingCls);

            SpTakeOutNotOpened.Visibility = Visibility.Collapsed;
            SpOnOrOff.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Writes into shared state outside this window: a static field, a field on Public, and the
        /// parent window. istakeout is not copied anywhere here.
        /// </summary>
        private void SetParameter(TakeOutFoodSettingClass TakeOutFoodSettingCls)
        {
            TakeOutFoodApiClass.AutoreceiveType = TakeOutFoodSettingCls.isautoreceive;
            Public.ecoisonline = TakeOutFoodSettingCls.isonline;
            parent.isautoreceiveString = TakeOutFoodSettingCls.isautoreceive.ToString();
        }
    }
}
