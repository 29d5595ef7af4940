/*
 * Confirmation dialog for take-out back and refund decisions. The constructor picks the title,
 * message and button captions from resource strings according to backType and backTapeValue. The
 * two buttons close the window with DialogResult true or false for the caller's ShowDialog. Types
 * 1 and 2 each have an agree form (value 1) and a reject form (any other value). Type 3 changes
 * text only when its value is 1, and every other combination keeps the XAML defaults.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// TakeOutFoodBackMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodBackMsgWindow : Window
    {
        /// <summary>
        /// backType picks the kind of request (1 withdraw, 2 partial refund, 3 the entry prompt).
        /// backTapeValue 1 picks the agree or entry wording.
        /// </summary>
        public TakeOutFoodBackMsgWindow(int backType, int backTapeValue)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // The width is stretched to the primary screen width, and resizing is turned off.
            this.Width = SystemParameters.PrimaryScreenWidth;
            if (backType == 1)
            {
                if (backTapeValue == 1)
                {
                    lblTitel.Content = Application.Current.TryFindResource("str_Agreetoreturnareminder").ToString();
                    lblMsg.Visibility = Visibility.Visible;
                    lblMsg.Content = Application.Current.TryFindResource("str_Doyouagreewiththecustomerswithdrawrequest").ToString();
                    btn_ok.Content = Application.Current.TryFindResource("str_Confirmagree").ToString();
                }
                else
                {
                    lblTitel.Content = Application.Current.TryFindResource("str_Refusewithdrawreminder").ToString();
                    lblMsg.Visibility = Visibility.Visible;
                    lblMsg.Content = Application.Current.TryFindResource("str_Areyousuretorejectthecustomerswithdrawrequest").ToString();
                    btn_ok.Content = Application.Current.TryFindResource("str_Confirmrejection").ToString();
                }
            }
            else if (backType == 2)
            {
                if (backTapeValue == 1)
                {
                    lblTitel.Content = Application.Current.TryFindResource("str_Agreetopartialrefundreminder").ToString();
                    lblMsg.Visibility = Visibility.Visible;
                    lblMsg.Content = Application.Current.TryFindResource("str_Areyousureyouagreetothecustomertoapplyforapartialrefund").ToString();
                    btn_ok.Content = Application.Current.TryFindResource("str_Confirmagree").ToString();
                }
                else
                {
                    lblTitel.Content = Application.Current.TryFindResource("str_Rejectpartialrefundreminder").ToString();
                    lblMsg.Visibility = Visibility.Visible;
                    lblMsg.Content = Application.Current.TryFindResource("str_Areyousurerefusecustomertoapplyforapartialrefund").ToString();
                    btn_ok.Content = Application.Current.TryFindResource("str_Confirmrejection").ToString();
                }
            }
            else if (backType == 3)
            {
                // Type 3 with a value other than 1 changes nothing, so the XAML text stays.
                if (backTapeValue == 1)
                {
                    lblTitel.Content = Application.Current.TryFindResource("str_Systemnote").ToString();
                    // Hidden rather than Collapsed keeps lblMsg's layout space while txtSuoDanMsg
                    // is shown.
                    lblMsg.Visibility = Visibility.Hidden;
                    txtSuoDanMsg.Visibility = Visibility.Visible;
                    btn_ok.Content = Application.Current.TryFindResource("str_Forcedentry").ToString();
                    // Only type 3 relabels the cancel button; the other types keep its XAML
                    // caption.
                    btn_cancel.Content = Application.Current.TryFindResource("str_Cancelentry").ToString();
                }
            }
        }

        /// <summary>
        /// 不操作 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click from reaching parent elements.
            if (e != null)
                e.Handled = true;

            WriteLog("btn_cancel_Click再考虑会or取消");
            // ShowDialog returns false to the caller. Setting DialogResult requires the window to
            // have been opened with ShowDialog.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 同意退/拒绝退
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            WriteLog("btn_ok_Click同意退or强行进入");
            // ShowDialog returns true, which the caller reads as agree, reject confirmed, or
            // forced entry, depending on the form shown.
            DialogResult = true;
            Close();
        }

        private void WriteLog(string content)
        {
            // Logging failures are swallowed so a button click never throws because of the log.
            try
            {
                Api.WriteLog("TakeOutFoodBackMsgWindow", content);
            }
            catch (Exception)
            {

            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Named control fields are cleared on unload, so no code may touch these controls
                // after the window unloads.
                lblTitel = null;
                imgtanhao = null;
                lblMsg = null;
                txtSuoDanMsg = null;
                btn_cancel = null;
                btn_ok = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
