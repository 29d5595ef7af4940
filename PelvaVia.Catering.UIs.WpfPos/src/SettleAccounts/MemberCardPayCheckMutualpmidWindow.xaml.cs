/*
 * Dialog with two modes chosen by ContentType. With 1, it asks the user to choose between the item
 * named by MarketingName and a dish voucher, with those texts as the button labels. With any other
 * value, it shows the localized conflict message with the marketing amount and the owed price. OK
 * returns DialogResult true and Cancel false, so in mode 1 true means the voucher button and false
 * the MarketingName button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 会员卡支付检查与之并存的支付维权窗口
    /// </summary>
    public partial class MemberCardPayCheckMutualpmidWindow:System.Windows.Window
    {      
        public MemberCardPayCheckMutualpmidWindow(string MarketingName,
            string  payMentName,
            double MarketingAmount,
            string owePrice,
            int ContentType=0,
            string dishesPlan="")
        {            
            InitializeComponent();
           ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            grdMain.Background.Opacity = 0.7;

            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);

            // Mode 1 hides txt0, txt2 and gd1, so the message and amount texts are not shown.
            if(ContentType==1)
            {
                txt0.Visibility=Visibility.Collapsed;
                txt2.Visibility=Visibility.Collapsed;
                gd1.Visibility=Visibility.Collapsed;
                txt1.Text=Application.Current.TryFindResource("str_PleaseChooseToUseTheCouponsOrKeepTheOriginalActivity").ToString();
                btnCancel.Content=MarketingName;
                btnOk.Content=Application.Current.TryFindResource("str_Dishesvoucher").ToString();
            }
            else
            {
                // Same m_104 format as CheckMutualPmidWindow: an empty MarketingName leaves the
                // first placeholder blank, otherwise it is wrapped in 【】.
                txt2.Text=dishesPlan+string.Format(Application.Current.TryFindResource("m_104").ToString(),string.IsNullOrEmpty(MarketingName)?"":"【"+MarketingName+"】",payMentName);
                // The amount is formatted to two decimals, whereas owePrice is shown exactly as
                // passed.
                m2.Text=MarketingAmount.ToString("f2");
                m3.Text=owePrice;
            }
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            #region 因为触控的TouchPoint模式会触发两次,为了避免触发两次
            if(e!=null)
            {
                e.Handled=true;
            }
            #endregion
            this.DialogResult = false;
            this.Close();
        }

        void BtnOk_Click(object sender,RoutedEventArgs e)
        {
            #region 因为触控的TouchPoint模式会触发两次,为了避免触发两次
            if(e!=null)
            {
                e.Handled=true;
            }
            #endregion
            this.DialogResult=true;
            this.Close();
        }

        void MemberCardPayCheckMutualpmidWin_Unloaded(object sender,RoutedEventArgs e)
        {
            try
            {
                // Empties the root grid on unload; errors are ignored.
                grdMain.Children.Clear();
            }
            catch(Exception)
            {

            }
        }
    }
}
