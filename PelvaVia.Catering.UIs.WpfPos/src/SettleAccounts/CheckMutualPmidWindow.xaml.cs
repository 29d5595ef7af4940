/*
 * Full-screen-width confirmation dialog that shows a localized message built from a discount name
 * and a payment name, along with two amount texts passed in as strings. It reports the choice
 * through DialogResult: true for OK, false for Cancel. Each button answers clicks and touches with
 * the same handler.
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
    /// 检查与之并存的支付维权窗口
    /// </summary>
    public partial class CheckMutualPmidWindow:System.Windows.Window
    {     
        public CheckMutualPmidWindow(string discountName,
            string  payMentName,
            string discountAmount,
            string oweConsume,
            string dishesPlan="")
        {            
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
           
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);

            // dishesPlan is prepended as given; an empty discount name leaves the first
            // placeholder blank, otherwise it is wrapped in 【】, e.g. "Member Day" becomes 【Member
            // Day】.
            m1.Text = dishesPlan+string.Format(Application.Current.TryFindResource("m_104").ToString(), string.IsNullOrEmpty(discountName)?"":"【"+discountName+"】",payMentName);
            m2.Text =discountAmount;
            m3.Text=oweConsume;
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            #region 因为触控的TouchPoint模式会触发两次,为了避免触发两次
            if(e!=null)
            {
                e.Handled=true;
            }
            #endregion
            // The caller receives false from ShowDialog; OK below gives true.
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

        void CheckMutualPmidWin_Unloaded(object sender,RoutedEventArgs e)
        {
            try
            {
                // Clears the root panel's children when unloaded, ignoring any exception.
                CheckMutualPmidWinMain.Children.Clear();
            }
            catch(Exception)
            {

            }
        }
    }
}
