/*
 * Error notice with a single acknowledge button; closing through it sets DialogResult to true, and
 * in full keyboard mode Enter triggers it. The constructor dims the window background to 0.7
 * opacity and wires the button's click and touch events to one handler.
 */
using PelvaVia.Catering.Commons;
using System;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class CheckOutError:Window
    {      
        public CheckOutError()
        {
            InitializeComponent();
            this.Background.Opacity = 0.7;

            if(Public.isFullKeyboard)
            {
                btnIKnow.IsDefault = true;
            }
            else
            {
                btnIKnow.IsDefault = false;
            }

            btnIKnow.Click += BtnIKnow_Click;
            btnIKnow.TouchDown+=BtnIKnow_Click;
        }

        private void BtnIKnow_Click(object sender,RoutedEventArgs e)
        {
            #region 因为触控的TouchPoint模式会触发两次,为了避免触发两次
            if(e!=null)
            {
                e.Handled=true;
            }
            #endregion
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Unloaded(object sender,RoutedEventArgs e)
        {
            try
            {
                // Releases the window's references to its named elements when unloaded; errors are
                // ignored.
                grdMain = null;
                lblTitle = null;
                lbl1 = null;
                txb1 = null;
                btnIKnow = null;
                img1 = null;
                spMsg = null;
            }
            catch(Exception)
            {
            }
        }
    }
}
