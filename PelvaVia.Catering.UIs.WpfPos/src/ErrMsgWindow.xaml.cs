/*
 * Shows an error title and its details in a dialog that is as wide as the primary screen and
 * cannot be resized. The cancel button closes it with a false result. The sync button queues a
 * thread-pool job, closes the dialog with the same false result, and logs any exception raised
 * while doing so. The queued job then starts BasicsStaticInformationClass.GetNewData
 * asynchronously through a delegate, and the completion callback ends that call.
 */
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Threading;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// ErrMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ErrMsgWindow : Window
    {
        /// <summary>
        /// Matches the signature of GetNewData so it can be wrapped and run with
        /// BeginInvoke/EndInvoke.
        /// </summary>
        public delegate void AsyncdelegateGetNewData(object udpMsgStr);
        public ErrMsgWindow(string Msg, string Msgcontent)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            lblMsg.Content = Msg;
            txtMsgcontent.Text = Msgcontent;
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            // Null is tolerated so the handler can be called directly without event arguments.
            if (e != null)
                e.Handled = true;
            DialogResult = false;
            Close();
        }


        private void TongBubtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // The work item is queued before the window closes, so the sync outlives the
                // dialog.
                ThreadPool.QueueUserWorkItem(new WaitCallback(AsyGetNewData));
                DialogResult = false;
                Close();
            }
            catch (System.Exception ex)
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Startsync").ToString(), ex.Data.ToString() + ex.Message + ex.StackTrace);
            }
        }

        private void CallbackMethodGetNewData(System.IAsyncResult ar)
        {
            AsyncdelegateGetNewData del = ar.AsyncState as AsyncdelegateGetNewData;
            // EndInvoke finishes the asynchronous call and rethrows here any exception GetNewData
            // raised.
            del.EndInvoke(ar);
        }

        private void AsyGetNewData(object udpMsgStr)
        {
            var del = new AsyncdelegateGetNewData(BasicsStaticInformationClass.GetNewData);
            // The delegate is passed as its own state so the callback can recover it; udpMsgStr is
            // null, since QueueUserWorkItem without a state argument passes null.
            del.BeginInvoke(udpMsgStr, new System.AsyncCallback(CallbackMethodGetNewData), del);
        }
    }
}
