/*
 * A WPF dialog that shows a waiting spinner, sends one invoice request on a worker thread, then
 * closes itself with DialogResult true on success or switches to a warning view with an OK button
 * on failure. The constructor only stores the request inputs, and Window_Loaded sets the waiting
 * view before it starts the thread that runs PostInvoiceOperation. The worker touches controls
 * only through the Dispatcher, so the finished result is always applied on the UI thread. Both the
 * close area and the OK button end the dialog with DialogResult false.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// invoiceMsg.xaml 的交互逻辑
    /// </summary>
    public partial class invoiceMsg : Window
    {
        /// <summary>
        /// 类型（1.充值开票，2.堂食开票）
        /// </summary>
        int InvoiceType = 0;
        /// <summary>
        /// 业务单号（会员号或订单号）
        /// </summary>
        string businessNo = "";
        /// <summary>
        /// Sent as printlanguageid, and only in the dine-in branch.
        /// </summary>
        int LanguageID = 0;
        /// <summary>
        /// Holds the worker started in Window_Loaded; nothing joins or stops it.
        /// </summary>
        System.Threading.Thread threaddd;
        /// <summary>
        /// Forwarded unchanged into both request types.
        /// </summary>
        int invoiceRedOrNo = 0;

        /// <summary>
        /// Read only when Public.backgroundType is 1, as the report request's fileOSSUrl.
        /// </summary>
        string ossFileName = "";
        /// <summary>
        /// The constructor overwrites this default with its argument, so the field can be null and
        /// readers check for that.
        /// </summary>
        List<double> invoiceList = new List<double>();
        /// <summary>
        /// 发票提示窗口
        /// </summary>
        public invoiceMsg(int invoiceRedOrNo, int invoiceType, string businessno, int languageid, string ossFileName = "", List<double>invoiceList = null)
        {
            // On an exception the catch queues LoadingStopAnimate and returns, so any field not
            // yet assigned keeps its default.
            try
            {
                InitializeComponent();
                this.invoiceRedOrNo = invoiceRedOrNo;
                this.InvoiceType = invoiceType;
                this.businessNo = businessno;
                this.LanguageID = languageid;
                this.ossFileName = ossFileName;
                this.invoiceList = invoiceList;
            }
            catch (Exception ex)
            {

                this.LoadingStopAnimate();
                return;
            }

        }

        /// <summary>
        /// Stops and hides the spinner through BeginInvoke, so it may be called from any thread and
        /// runs later on the UI thread.
        /// </summary>
        void LoadingStopAnimate()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                this.UpLoading.StopAnimate();
                this.UpLoading.Visibility = Visibility.Collapsed;

            }));
        }

        /// <summary>
        /// 窗体加载函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The spinner start is queued before the thread exists, so the worker's later
                // BeginInvoke updates, queued at the same priority, run after it.
                this.WindowLoaded();
               
                try
                {
                    // The request runs off the UI thread so the window keeps repainting the
                    // animation while it waits.
                    this.threaddd = new System.Threading.Thread(new System.Threading.ThreadStart(this.PostInvoiceOperation));
                    this.threaddd.Start();
                }
                catch (Exception ex)
                {
                    // Catches only failures to create or start the thread; exceptions inside
                    // PostInvoiceOperation are handled there.
                    WriteLog("staticApiTestNet出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                }
            }
            catch (Exception ey)
            {
                WriteLog("invoiceMsg_Loaded出错:" + ey.Source + ey.InnerException + ey.Message + ey.StackTrace);
            }
        }

        /// <summary>
        /// Sets the waiting view, which ReturnMsgInStr later reverses: line one empty and hidden,
        /// line two showing the wait text, close area shown, warning icon and OK button hidden.
        /// </summary>
        private void WindowLoaded()
        {
            this.messageContent1.Text = "";
            this.messageContent1.Visibility = Visibility.Collapsed;
            this.messageContent2.Text = System.Windows.Application.Current.TryFindResource("str_Invoiceamountisbeinggeneratedpleasewait").ToString();
            this.messageContent2.Visibility = Visibility.Visible;
            this.gdClse.Visibility = Visibility.Visible;
            this.imgTanhao.Visibility = Visibility.Collapsed;
            this.btnOK.Visibility = Visibility.Collapsed;

            
                //开启加载
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.UpLoading.Visibility = Visibility.Visible;
                    UpLoading.AnimatedGIFControlLoaded(2);
                    UpLoading.StartAnimate();
                }));
         }



        /// <summary>
        /// Runs on the worker thread and branches on InvoiceType; a value other than 1 or 2 sends
        /// nothing and changes no controls.
        /// </summary>
        void PostInvoiceOperation()
        {
            try
            {
                if (InvoiceType == 1)
                {
                    // Recharge invoice: businessNo is sent as the business number of the payment
                    // record.
                    PrintCityPaymentRequest request = new PrintCityPaymentRequest();
                    request.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;
                    request.epno = PelvaVia.Catering.Commons.Public.LoginNo;
                    request.reprint = 2;
                    request.businessno = businessNo;
                    request.invoiceRedOrNo = invoiceRedOrNo;
                    // Split fields are sent only for two or more amounts; for example {100, 50}
                    // sets invoiceSplit 1 with both amounts, while a null, empty or one-item list
                    // sends neither field.
                    if (invoiceList != null && invoiceList.Count > 1)
                    {
                        request.invoiceSplit = 1;
                        request.splitPriceList = invoiceList;
                    }
                    string Msg = "";
                    string Code = "";
                    // When the call returns null, Code stays empty and the final else shows an
                    // empty message.
                    PelvaVia.Catering.Models.Common.ApiModel aa = new PrintService().GetPrintCityPayment(request, false);
                    if (aa != null)
                    {
                        Msg = aa.msg;
                        Code = aa.code;
                    }
                    // "0" closes with success, "-1" and "-2" show fixed localized texts, and any
                    // other code shows the server's own msg.
                    if (Code == "0")
                    {
                        // The UI changes are marshalled because this method runs on the worker
                        // thread.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.UpLoading.StopAnimate();
                            this.UpLoading.Visibility = Visibility.Collapsed;
                            CloseOk();

                        }));
                    }
                    else if (Code == "-1")
                    {
                        ReturnMsgInStr(System.Windows.Application.Current.TryFindResource("str_Insufficientbillableamount").ToString(), System.Windows.Application.Current.TryFindResource("str_ThisrechargerecordhasalreadybeenpartiallypaidTheinvoicehasbeenissuedPleaserefilltheremaininginvoicesatthetimeofconsumption").ToString());
                    }
                    else if (Code == "-2")
                    {
                        ReturnMsgInStr(System.Windows.Application.Current.TryFindResource("str_Invoicingfailedpleasetryagainlater").ToString(), "");
                    }
                    else
                    {
                        ReturnMsgInStr(Msg, "");
                    }
                }
                else if (InvoiceType == 2)
                {
                    // Dine-in invoice: businessNo is sent as the bill number.
                    BillPrintRequests Requests = new BillPrintRequests();
                    Requests.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;
                    Requests.epno = PelvaVia.Catering.Commons.Public.LoginNo;
                    Requests.billno = businessNo;
                    Requests.billtype = 2;
                    Requests.type = 3;//1小票2发票3大小票
                    Requests.printtype = 0;
                    Requests.printlanguageid = LanguageID;
                    Requests.invoiceRedOrNo = invoiceRedOrNo;
                    if (invoiceList != null && invoiceList.Count > 1)
                    {
                        Requests.invoiceSplit = 1;
                        Requests.splitPriceList = invoiceList;
                    }

                    PelvaVia.Catering.Models.Common.ApiModel aa = null;
                    // Public.backgroundType picks the service: 0 and 2 call OperateService
                    // directly, and 1 wraps the same bill request in a report-print request of
                    // reportType 4. Any other value leaves aa null, so the warning view shows an
                    // empty message.
                    if (Public.backgroundType == 0 || Public.backgroundType == 2)
                    {
                        aa = new OperateService().GetBillPrintService(Requests, false);
                    }
                    else if (Public.backgroundType == 1)
                    {
                        Omp_Print_Report_RequestModel request = new Omp_Print_Report_RequestModel();
                        request.reportType = 4;
                        request.computerIp = Public.LocalIpV4HostIP;
                        request.fileOSSUrl = ossFileName;
                        request.reportQuery = Requests;

                        aa = new ReportService().Print(request, true);
                    }

                    // Invoke blocks the worker until this delegate has run; on success it queues a
                    // further BeginInvoke, so the close happens after this delegate returns.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        string Msg = "";
                        string Code = "";
                        if (aa != null)
                        {
                            Msg = aa.msg;
                            Code = aa.code;
                        }
                        if (Code == "0")
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.UpLoading.StopAnimate();
                                this.UpLoading.Visibility = Visibility.Collapsed;
                                CloseOk();

                            }));
                        }
                        else { ReturnMsgInStr(Msg, ""); }
                    }));

                }
            }
            catch (Exception ex)
            {
                // Exceptions here are only logged; no branch below switches the view.
                WriteLog("PostInvoiceOperation出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Turns the waiting view into the warning view: it stops the spinner, shows both texts
        /// even when the second is empty, swaps the close area for the warning icon, and shows OK.
        /// </summary>
        void ReturnMsgInStr(string Content1,string Content2)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpLoading.StopAnimate();
                this.UpLoading.Visibility = Visibility.Collapsed;
                this.messageContent1.Text = Content1;
                this.messageContent1.Visibility = Visibility.Visible;
                this.messageContent2.Text = Content2;
                this.messageContent2.Visibility = Visibility.Visible;
                this.gdClse.Visibility = Visibility.Collapsed;
                this.imgTanhao.Visibility = Visibility.Visible;
                this.btnOK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 确认按钮操作关闭窗体
        /// </summary>
        private void CloseOk()
        {
            // Reached only from the success path; setting DialogResult throws when the window was
            // not opened with ShowDialog, and the catch then still closes it.
            try
            {
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Reuses the close-area handler with null arguments, so confirming an error gives the
        /// caller DialogResult false.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Passing null is allowed because that handler checks e before marking it handled.
            this.gdClse_MouseLeftButtonUp(null, null);
        }

        #region  卸载窗体
        /// <summary>
        /// 卸载窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the spinner and clears gdMain's children when the window is unloaded; the
            // catch repeats only the stop.
            try
            {
                this.LoadingStopAnimate();
                this.gdMain.Children.Clear();
            }
            catch (Exception ex)
            {
                this.LoadingStopAnimate();
            }
        }
        #endregion

        #region 关闭
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdClse_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Also called from btnOK_Click with a null e.
            if (e != null)
                e.Handled = true;
            try
            {
                // Any close through this path reports cancellation to the caller; the catch closes
                // the window even if DialogResult cannot be set.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                this.Close();
            }
        }
        #endregion

 

        /// <summary>
        /// Forwards every log entry to Api.WriteLog, using the localized text of the
        /// "str_Reprintinvoice" resource as its first argument.
        /// </summary>
        void WriteLog(string content)
        {
            Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Reprintinvoice").ToString(), content);
        }
    }
}
