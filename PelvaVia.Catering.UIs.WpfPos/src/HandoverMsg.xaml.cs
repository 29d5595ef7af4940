/*
 * Shows a full-screen, semi-transparent dialog that carries out a shift handover in the background
 * and then reports the result. The constructor starts the `handover` method on a worker task. That
 * method sends the payment details through `Api.ShiftPayment`, copies the returned shift into the
 * shared `Public` state, and then runs `uploadData`, which asks the operate service to sync data.
 * Every control change from the worker goes through `Dispatcher.Invoke`. The OK button stays
 * disabled until a result is shown. Clicking it raises `OnSuccessed` with the `sucesse` flag
 * written by the worker, then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts; namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class HandoverMsg : Window
    {
        public delegate void OnSuccessHandler(bool sucess);
        public delegate void delegate1();

        /// <summary>
        /// Raised once when the window is dismissed through OK or the close image, carrying the
        /// flag set by the handover and upload steps.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        private int opentype;
        private int IS_MANG;
        private string jm;
        private string jc;
        /// <summary>
        /// Written on the worker thread by `handover` and `uploadData`, and read on the UI thread
        /// when OK is clicked.
        /// </summary>
        private bool sucesse;
        private Thread uploadThread;
        private Thread updateProgressThread;
        private List<PaymentDetailsListItem> pl = new List<PaymentDetailsListItem>();
        private List<ShiftPaymentReturn> shiftInfoList = new List<ShiftPaymentReturn>();
        private ManualResetEvent mEvent = new ManualResetEvent(true);

        /// <summary>
        /// `pl` is the list of payment lines sent to the server, `opentype` becomes the request
        /// `type`, and `Is_Mang` selects whether negative balances are listed after the upload.
        /// </summary>
        public HandoverMsg(List<PaymentDetailsListItem> pl, int opentype, int Is_Mang)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.btnOk.Click += new RoutedEventHandler(this.btnOk_Click);
            // `TouchEventArgs` derives from `RoutedEventArgs`, so the same handler can serve both
            // the touch and the click events.
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.btnOk_Click);
            // The button and the close image stay disabled until the handover either fails or
            // finishes its upload.
            this.btnOk.IsEnabled = false;
            this.imgCha.IsEnabled = false;
            base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SolidColorBrush solidColorBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background = solidColorBrush;
            // The brush was just created and is not frozen, so its opacity can be changed in place
            // to dim the screen behind the dialog.
            this.Background.Opacity = 0.7;
            base.WindowStyle = WindowStyle.None;
            // WPF only allows transparency on a window with `WindowStyle.None`, so these two
            // settings must be made together, before the window is shown.
            base.AllowsTransparency = true;
            base.WindowState = WindowState.Maximized;
            this.pl = pl;
            this.opentype = opentype;
            this.IS_MANG = Is_Mang;
            this.Gif.AnimatedGIFControlLoaded(2);
            this.Gif.StartAnimate();
            // `handover` runs off the UI thread because it makes blocking service calls, and that
            // is why it marshals every control change back through the dispatcher.
            Task.Factory.StartNew(delegate
            {
                this.handover();
            });
        }
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // `e` is null when the method is called from `Image_PreviewMouseDown`.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Setting `DialogResult` throws `InvalidOperationException` unless the window was
                // opened with `ShowDialog`. In that case the catch path still raises the event and
                // closes the window.
                base.DialogResult = new bool?(true);
                if (this.OnSuccessed != null)
                {
                    this.OnSuccessed(this.sucesse);
                }
                this.pl = null;
                this.shiftInfoList = null;
                base.Close();
            }
            catch (Exception ex)
            {
                if (this.OnSuccessed != null)
                {
                    this.OnSuccessed(this.sucesse);
                }
                this.pl = null;
                this.shiftInfoList = null;
                base.Close();
                Api.WriteLog("HandoverMsg", string.Concat(new object[]{"btnOk_Click出错:", ex.Source, ex.InnerException, ex.Message, ex.StackTrace}));
            }
        }
        private void handover()
        {
            // Returns true on success and fills the `jm`, `jc` and `shiftInfoList` fields as out
            // values.
            if (Api.ShiftPayment(new ShiftPaymentRequest
            {
                billshiftid = Api.billshiftid,
                epno = Public.LoginNo,
                shift = Api.shift,
                paymentdetails = this.pl,
                type = this.opentype,
                computerip = Public.LocalIpV4HostIP,
                ismang = this.IS_MANG
            }, out this.jm, out this.jc, out this.shiftInfoList))
            {
                // Only the first returned entry is used to set the current shift, and an empty or
                // null list leaves the `Public` values unchanged.
                if (this.shiftInfoList != null && this.shiftInfoList.Count<ShiftPaymentReturn>() > 0)
                {
                    Public.BillShiftid = this.shiftInfoList[0].billshiftid;
                    Public.Shift = this.shiftInfoList[0].shift;
                    Public.paydate = this.shiftInfoList[0].paydate;
                    Public.dayvalue = this.shiftInfoList[0].dayvalue;
                    Public.OpenShiftType = this.shiftInfoList[0].type;
                }
                base.Dispatcher.Invoke(new Action(delegate
                {
                    this.sp_state.Visibility = Visibility.Hidden;
                }), new object[0]);
                // `uploadData` runs on this same worker thread, so the handover result shown to
                // the user waits until the upload call returns.
                this.uploadData();
                this.sucesse = true;
            }
            else
            {
                // On failure the upload is skipped, and the button is enabled directly so that the
                // user can dismiss the dialog.
                base.Dispatcher.Invoke(new Action(delegate
                {
                    this.btnOk.IsEnabled = true;
                    this.img_state.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/unsuccse.png"));
                    this.sp_state.Visibility = Visibility.Visible;
                    this.lbl_state.Content = Application.Current.TryFindResource("m_handover_004").ToString();
                    this.messageContent.Text = Application.Current.TryFindResource("m_handover_003").ToString();
                }), new object[0]);
                this.sucesse = false;
            }
            // The loading animation is stopped on both branches, after the result controls have
            // been shown.
            base.Dispatcher.Invoke(new Action(delegate
            {
                this.Gif.Visibility = Visibility.Collapsed;
                this.Gif.StopAnimate();
            }), new object[0]);
        }
        private void uploadData()
        {
            this.messageContent.Dispatcher.Invoke(new Action(delegate
            {
                this.messageContent.Text = Application.Current.TryFindResource("str_Uploadingoperatingdatadonotturnoff").ToString();
            }), new object[0]);
            // `code` starts as "0", but `UploadData` resets it to "" before the service call. If
            // the service returns null, `code` stays "" and the failure branch below is taken.
            string msg = "";
            string code = "0";
            this.UploadData(out msg, out code);
            this.btnOk.Dispatcher.Invoke(new Action(delegate
            {
                this.btnOk.IsEnabled = true;
            }), new object[0]);
            // A service code of "0" means the upload succeeded, and any other value, including "",
            // shows the red failure message.
            if (code == "0")
            {
                this.btnOk.Dispatcher.Invoke(new Action(delegate
                {
                    this.img_state.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/success.png"));
                    this.sp_state.Visibility = Visibility.Visible;
                    this.lbl_state.Content = Application.Current.TryFindResource("str_Uploadsuccessfully").ToString();
                    this.messageContent.Text = Application.Current.TryFindResource("m_handover_001").ToString();
                    this.BtnIsenabledTrue();
                }), new object[0]);
                this.sucesse = true;
            }
            else
            {
                this.btnOk.Dispatcher.Invoke(new Action(delegate
                {
                    Grid.SetRow(this.sp_state, 0);
                    Grid.SetRow(this.sp_state, 0);
                    this.img_state.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/unsuccse.png"));
                    this.sp_state.Visibility = Visibility.Visible;
                    this.lbl_state.Content = Application.Current.TryFindResource("str_Uploadsuccessfully").ToString();
                    this.messageContent.Text = Application.Current.TryFindResource("m_handover_002").ToString();
                    this.messageContent.Foreground = new SolidColorBrush(Colors.Red);
                    this.BtnIsenabledTrue();
                }), new object[0]);
                this.sucesse = true;
            }
            this.btnOk.Dispatcher.Invoke(new Action(delegate
            {
                // When `IS_MANG` is 1, each payment line with a negative balance is added as a
                // label. For example, a balance of -12.5 is shown as "-12.50" after the name,
                // which is cut by `bSubstring(name, 0, 12)`.
                if (this.IS_MANG == 1)
                {
                    foreach (PaymentDetailsListItem current in this.pl)
                    {
                        if (current.balance < 0.0)
                        {
                            // The first negative line makes the panel visible and clears any
                            // earlier labels, and later lines are appended to it.
                            if (this.txtMsg1.Visibility != Visibility.Visible)
                            {
                                this.txtMsg1.Visibility = Visibility.Visible;
                                this.svMsgValue.Visibility = Visibility.Visible;
                                this.WPMsgValue.Children.Clear();
                            }
                            this.WPMsgValue.Children.Add(new Label
                            {
                                Content = bSubstringClass.bSubstring(current.pmname, 0, 12) + "：" + current.balance.ToString("F2"),
                                Width = 250.0,
                                FontSize = 20.0
                            });
                        }
                    }
                    // This return only ends the dispatched delegate, so the hint is left visible
                    // when negative lines were found.
                    return;
                }
                // Reached when `IS_MANG` is not 1, so the negative-balance hint stays hidden.
                this.txtMsg1.Visibility = Visibility.Collapsed;
            }), new object[0]);
        }
        private void BtnIsenabledTrue()
        {
            this.btnOk.IsEnabled = true;
            this.btnOk.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            this.imgCha.IsEnabled = true;
        }
        /// <summary>
        /// Lets the close image act like OK, but only once the button has been enabled by a result.
        /// </summary>
        private void Image_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (this.btnOk.IsEnabled)
            {
                this.btnOk_Click(null, null);
            }
        }
        /// <summary>
        /// Calls `GetCompareDBToMerchant(false)` and passes back its message and code. A null
        /// response leaves both values as "".
        /// </summary>
        private void UploadData(out string msg, out string code)
        {
            msg = "";
            code = "";
            PelvaVia.Catering.Service.Operate.OperateService operateService = new PelvaVia.Catering.Service.Operate.OperateService();
            ApiModel getCompareDBToMerchantAPi = operateService.GetCompareDBToMerchant(false);
            if (getCompareDBToMerchantAPi != null)
            {
                msg = getCompareDBToMerchantAPi.msg;
                code = getCompareDBToMerchantAPi.code;
            }
        }
        /// <summary>
        /// Stops the animation, removes the generated labels and drops the references to the lists.
        /// If any of this throws, the catch block still stops the animation.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                base.Dispatcher.Invoke(new Action(delegate
                {
                    this.Gif.Visibility = Visibility.Collapsed;
                    this.Gif.StopAnimate();
                }), new object[0]);
                this.WPMsgValue.Children.Clear();
                this.mEvent = new ManualResetEvent(false);
                this.pl = null;
                this.jm = "";
                this.jc = "";
                this.shiftInfoList = null;
            }
            catch (Exception)
            {
                base.Dispatcher.Invoke(new Action(delegate
                {
                    this.Gif.StopAnimate();
                }), new object[0]);
                this.mEvent = new ManualResetEvent(false);
            }
        }
    }
}
