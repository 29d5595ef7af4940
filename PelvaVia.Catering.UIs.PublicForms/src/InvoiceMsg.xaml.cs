/*
 * Issues an invoice in a modal window that shows a loading animation while the request runs and
 * then either closes or shows an error. The constructor stores the invoice parameters, and
 * Window_Loaded sets up the waiting view and starts PostInvoiceOperation on a new thread. That
 * method builds a recharge invoice request (type 1) or a bill invoice request (type 2), calls the
 * service, and sends every UI change back through the Dispatcher. On success the window closes
 * with DialogResult true; on failure ReturnMsgInStr swaps the waiting view for a message with an
 * OK button, which closes it with false.
 */
using CSWPFAnimatedGIF;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Service.Print;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Report;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// InvoiceMsg.xaml 的交互逻辑
    /// </summary>
    public partial class invoiceMsg : Window
    {
        private int InvoiceType;
        private string businessNo;
        private int LanguageID;

        /// <summary>
        /// The constructor always overwrites this, so the empty-string initializer never takes
        /// effect.
        /// </summary>
        private string ossFileName = "";//报表打印地址

        private List<double> invoiceList = new List<double>();
        /// <summary>
        /// ossFileName defaults to the literal string "null", which PostInvoiceOperation uses to
        /// choose the bill print service over the report print service; invoiceList defaults to
        /// null and replaces the field's empty list.
        /// </summary>
        public invoiceMsg(int invoiceRedOrNo, int invoiceType, string businessno, int languageid, string ossFileName = "null", List<double> invoiceList = null)
        {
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
            catch (Exception)
            {
                // An exception from InitializeComponent or the assignments is swallowed after
                // queuing the animation stop, so any fields not yet assigned keep their defaults.
                LoadingStopAnimate();
            }
        }

        private void LoadingStopAnimate()
        {
            // BeginInvoke lets this be called from any thread; the animation stop runs later on
            // the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                    UpLoading.StopAnimate();
                    UpLoading.Visibility = Visibility.Collapsed;
            }));
        }

        //开启当前窗体的线程
        Thread threaddd;
        /// <summary>
        /// Passed on unchanged as invoiceRedOrNo in both invoice requests.
        /// </summary>
        private int invoiceRedOrNo;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If WindowLoaded throws, for example on a missing resource key, the outer catch
                // logs it and the invoice thread is never started.
                WindowLoaded();
                try
                {
                    // The service call runs off the UI thread so the loading animation keeps
                    // playing while the request waits.
                    threaddd = new Thread(PostInvoiceOperation); //创建线程
                    threaddd.Start();
                }
                catch (Exception ex)
                {
                    WriteLog("staticApiTestNet出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {

                WriteLog("invoiceMsg_Loaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void WindowLoaded()
        {
            messageContent1.Text = "";
            messageContent1.Visibility = Visibility.Collapsed;

            // TryFindResource returns null for a missing key, and the ToString call then throws.
            messageContent2.Text = Application.Current.TryFindResource("str_Invoiceamountisbeinggeneratedpleasewait").ToString();
            messageContent2.Visibility = Visibility.Visible;

            // The close control stays visible during loading, so the user can leave before the
            // request finishes.
            gdClse.Visibility = Visibility.Visible;
            imgTanhao.Visibility = Visibility.Collapsed;
            btnOK.Visibility = Visibility.Collapsed;

            // Queued with BeginInvoke, so the animation starts after the Loaded handler has
            // returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                    UpLoading.Visibility = Visibility.Visible;
                                    UpLoading.AnimatedGIFControlLoaded(2);
                                    //图片播放速度速度
                                    UpLoading.StartAnimate();
                            }));

        }

        /// <summary>
        /// 发票开具接口
        /// </summary>
        private void PostInvoiceOperation()
        {
            try
            {
                // Any InvoiceType other than 1 or 2 does nothing, leaving the window in its
                // waiting state with only the close control.
                switch (InvoiceType)
                {
                    case 1://充值发票
                        PrintCityPaymentRequest printCityPayment = new PrintCityPaymentRequest();
                        printCityPayment.computerip = Public.LocalIpV4HostIP;
                        printCityPayment.epno = Public.LoginNo;
                        printCityPayment.reprint = 2;
                        printCityPayment.businessno = businessNo;
                        printCityPayment.invoiceRedOrNo = invoiceRedOrNo;// 增加红蓝发票

                        string msg = "";
                        string code = "";

                        ApiModel apiModelCityPayment = new PrintService().GetPrintCityPayment(printCityPayment, false);
                        // A null result leaves code as "", which falls to the last branch and
                        // shows an empty message.
                        if (apiModelCityPayment != null)
                        {
                            msg = apiModelCityPayment.msg;
                            code = apiModelCityPayment.code;
                        }

                        // "0" means success; "-1" and "-2" map to fixed resource messages, and any
                        // other code shows the server's own msg.
                        if (code == "0")
                        {
                            // Stopping the animation and closing must run on the UI thread, hence
                            // the Dispatcher.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                    UpLoading.StopAnimate();
                                    UpLoading.Visibility = Visibility.Collapsed;
                                    CloseOk();
                            }));
                        }
                        else if (code == "-1")
                        {
                            ReturnMsgInStr(Application.Current.TryFindResource("str_Insufficientbillableamount").ToString(),
                                Application.Current.TryFindResource("str_ThisrechargerecordhasalreadybeenpartiallypaidTheinvoicehasbeenissuedPleaserefilltheremaininginvoicesatthetimeofconsumption").ToString());
                        }
                        else if (code == "-2")
                        {
                            ReturnMsgInStr(Application.Current.TryFindResource("str_Invoicingfailedpleasetryagainlater").ToString(), "");
                        }
                        else
                        {
                            ReturnMsgInStr(msg, "");
                        }
                        break;
                    case 2://账单发票

                        BillPrintRequests billPrintRequest = new BillPrintRequests();
                        billPrintRequest.computerip = Public.LocalIpV4HostIP;
                        billPrintRequest.epno = Public.LoginNo;
                        billPrintRequest.billno = businessNo;
                        billPrintRequest.billtype = 2;
                        billPrintRequest.type = 3;
                        billPrintRequest.printtype = 0;
                        billPrintRequest.printlanguageid = LanguageID;
                        billPrintRequest.invoiceRedOrNo = invoiceRedOrNo;// 增加红蓝发票
                        // Splitting is requested only for two or more amounts; a list with a
                        // single amount prints as an unsplit invoice.
                        if (invoiceList != null && invoiceList.Count > 1)
                        {
                            billPrintRequest.invoiceSplit = 1;
                            billPrintRequest.splitPriceList = invoiceList;
                        }

                        ApiModel apiModel = null;
                        //账单打印类型=0
                        if (ossFileName == "null")
                        {
                            apiModel = new OperateService().GetBillPrintService(billPrintRequest, false);
                        }
                        else //账单打印类型=4
                        {
                            apiModel = new ReportService().Print(new Omp_Print_Report_RequestModel() { reportType = 4, computerIp = Public.LocalIpV4HostIP, fileOSSUrl = ossFileName, reportQuery = billPrintRequest }, true);
                        }

                        // Invoke blocks the worker thread until the UI thread has checked the
                        // result, unlike the type 1 branch, which checks the code on the worker
                        // thread.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            string msg1 = "";
                            string code1 = "";

                            if (apiModel != null)
                            {
                                msg1 = apiModel.msg;
                                code1 = apiModel.code;
                            }

                            if (code1 == "0")
                            {
                                // The nested BeginInvoke queues the close to run after this
                                // delegate returns.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                        UpLoading.StopAnimate();
                                        UpLoading.Visibility = Visibility.Collapsed;
                                        CloseOk();
                                }));
                            }
                            else
                            {
                                ReturnMsgInStr(msg1, "");
                            }
                        }), null);
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception here is only logged, so the window can remain in its waiting state.
                WriteLog("PostInvoiceOperation出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 输出提示内容
        /// </summary>
        /// <param name="Content1"></param>
        /// <param name="Content2"></param>
        private void ReturnMsgInStr(string Content1, string Content2)
        {
            // Safe to call from the worker thread because all control changes are marshalled to
            // the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                    UpLoading.StopAnimate();
                    UpLoading.Visibility = Visibility.Collapsed;

                    messageContent1.Text = Content1;
                    messageContent1.Visibility = Visibility.Visible;

                    messageContent2.Text = Content2;
                    messageContent2.Visibility = Visibility.Visible;

                    // Hiding the close control leaves the OK button as the way out, and that path
                    // sets DialogResult false.
                    gdClse.Visibility = Visibility.Collapsed;//关闭按钮

                    imgTanhao.Visibility = Visibility.Visible;
                    btnOK.Visibility = Visibility.Visible;
            }));
        }


        /// <summary>
        /// 开具成功后关闭本窗体
        /// </summary>
        private void CloseOk()
        {
            try
            {
                // Setting DialogResult throws when the window was not opened with ShowDialog; the
                // catch still closes it.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 关闭本窗体    按【确定】按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Reuses the close handler with null arguments, so confirming an error closes with
            // DialogResult false.
            gdClse_MouseLeftButtonUp(null, null);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadingStopAnimate();
                // Clearing gdMain removes the animation control and the rest of the content once
                // the window unloads.
                this.gdMain.Children.Clear();
            }
            catch (Exception)
            {
                LoadingStopAnimate();
            }
        }

        /// <summary>
        /// 关闭本窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdClse_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        private void WriteLog(string content)
        {
            // Every log entry is filed under the localized reprint invoice title.
            WebUtils.WriteLog(Application.Current.TryFindResource("str_Reprintinvoice").ToString(), content);
        }
    }
}
