/*
 * Shows a dialog as wide as the primary screen that collects a reason and then reverses the
 * settlement of one bill. The constructor loads the reason tiles, and MainLoad then picks a layout
 * from the bill's payments: either an acknowledge-only notice or the reason picker with or without
 * refund text. Btn_Ok_Click requires a bill number and a chosen reason, obtains privilege or
 * authorization, and calls CounterCheckout, which calls the trade service and then reports
 * refunds. The fields remark (set by tile clicks), billMin and AuthorizationRequestsCls (set by
 * Authorize, read by CounterCheckout) carry state between these steps, so authorization must run
 * before CounterCheckout.
 */
namespace BackCheckout
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Common;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.SettleAccounts;
    using PelvaVia.Catering.Service.Trade;
    using PelvaVia.Catering.UIs.PublicForms;
    // Its message boxes take an MsgBoxImage, the form of the POS's own MsgBox.
    using MsgBox = PelvaVia.Catering.UIs.WpfPos.MsgBox;
    using ContentViewControlService = PelvaVia.Catering.UIs.WpfPos._AppCode.Control.ContentViewControlService;
    using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
    using PelvaVia.Catering.WpfControls;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// BackSettleAccountReason.xaml 的交互逻辑
    /// </summary>
    public partial class BackSettleAccountReason : Window
    {
        /// <summary>
        /// Text of the selected reason tile; it stays empty until a tile is clicked, and OK refuses
        /// to proceed while it is empty.
        /// </summary>
        private string remark = "";
        /// <summary>
        /// 反结账明细
        /// </summary>
        private bill billMin = null;
        /// <summary>
        /// 授权实体
        /// </summary>
        private AuthorizationRequestsClass AuthorizationRequestsCls = null;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bill"></param>
        public BackSettleAccountReason(bill bill)
        {
            InitializeComponent();
            // The size is fixed and the width follows the primary screen, so the dialog spans the
            // screen horizontally.
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.billMin = bill;
            //加载备注
            LoadRemarks();
            //加载页面
            MainLoad();
        }
        /// <summary>
        /// 加载
        /// </summary>
        private void MainLoad()
        {
            // Without a bill or bill number only a reminder is shown, and the window keeps its
            // default layout.
            if (billMin != null && !string.IsNullOrEmpty(billMin.billno))
            {
                lbltitle.Content = string.Format(Application.Current.TryFindResource("str_Pleasechoosethereasonforwithdrawcheckout").ToString(), billMin.tableno);
                // Any payment with pmtype 7 whose pmid is not 11, 22 or 23 switches the window
                // into notice mode, where OK only closes it.
                var conList = billMin.counterBillPay.Where(o => o.pmtype == 7).Where(oo => (oo.pmid != 11 && oo.pmid != 22 && oo.pmid != 23)).ToList();
                if (conList.Count > 0)
                {
                    lbltitle.Content = Application.Current.TryFindResource("str_Systemnote").ToString();
                    gdReason.Visibility = Visibility.Hidden;
                    gdYhkMsg.Visibility = Visibility.Visible;
                    // Collapsing the cancel column to zero stars leaves the OK button as the only
                    // choice.
                    btnCancel.Width = new GridLength(0, GridUnitType.Star);
                    btnOk.Width = new GridLength(100, GridUnitType.Star);
                    btn_ok.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    // Btn_Ok_Click treats Tag 1 as an acknowledgement: it closes with DialogResult
                    // true and runs no reversal.
                    btn_ok.Tag = 1;
                }
                else
                {
                    // Payments with pmtype 2, 3, 4, 6 or 13, or pmtype 7 with pmid 11, lead to the
                    // refund text, but only while closeaccountsrefuntBool is 1.
                    var cardList = billMin.counterBillPay.Where(o => o.pmtype == 2 || o.pmtype == 3 || o.pmtype == 4 || o.pmtype == 6 || o.pmtype == 13).ToList();
                    var tickLIst = billMin.counterBillPay.Where(o => o.pmtype == 7).Where(oo => oo.pmid == 11).ToList();
                    if (cardList.Count > 0 || tickLIst.Count > 0)
                    {
                        if (Public.closeaccountsrefuntBool == 1)
                        {
                            string mmsg = "";
                            // A payment with pmtype 3 and pmid 2 appends an extra warning to the
                            // refund line.
                            if (billMin.counterBillPay.Where(o => o.pmtype == 3).Where(oo => oo.pmid == 2).ToList().Count > 0)
                            {
                                mmsg = Application.Current.TryFindResource("str_IfrefundauthorityinWeChatpaymentBackEndisselectedtherefundwillnotbeissuedautomatically").ToString();
                            }
                            else
                            {
                                mmsg = "";
                            }

                            txtMsg1.Text = Application.Current.TryFindResource("str_Aftercheckoutreversedtheamountofthepaymentlistedbelowwillbereturnedthroughoriginalpaymentmethod").ToString();
                            // The line is the refund label, then the bill's pmname, then the
                            // optional warning from above.
                            txtMsg2.Text = Application.Current.TryFindResource("str_Paymentmethodforrefund").ToString() + billMin.pmname + mmsg;
                            txtMsg2.TextAlignment = TextAlignment.Left;
                            txtMsg2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                            txtMsg2.FontSize = 18;
                            txtMsg2.Width = 560;
                            txtMsg2.MaxWidth = 560;
                            txtMsg2.Margin = new Thickness(75, 10, 0, 0);
                        }
                        else
                        {
                            // With refunds off, the refund image, texts and reason label are
                            // hidden, and the reason panel moves up and grows to 400.
                            this.img1.Visibility = Visibility.Hidden;
                            this.txtMsg1.Visibility = Visibility.Hidden;
                            this.txtMsg2.Visibility = Visibility.Hidden;
                            this.lblreason.Visibility = Visibility.Hidden;
                            this.gdReason.Margin = new Thickness(0, 0, 0, 0);
                            this.gdYhkMsg.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                            this.gdYhkMsg.Height = 400;

                        }
                    }
                    else
                    {
                        // With no matching payments the layout is the same as the refunds-off
                        // case.
                        this.img1.Visibility = Visibility.Hidden;
                        this.txtMsg1.Visibility = Visibility.Hidden;
                        this.txtMsg2.Visibility = Visibility.Hidden;
                        this.lblreason.Visibility = Visibility.Hidden;
                        this.gdReason.Margin = new Thickness(0, 0, 0, 0);
                        this.gdYhkMsg.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        this.gdYhkMsg.Height = 400;
                    }
                }
            }
            else
            {
                Window MsgWindow = new SimpleReminder(Application.Current.TryFindResource("str_Pleaseselectthebilltobereversed").ToString(), 3);
                MsgWindow.ShowDialog();
            }


        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // DialogResult false tells the caller that nothing was reversed.
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                // Tag "1" is the notice-mode acknowledgement; any other tag runs the reversal
                // path.
                if ((sender as Button).Tag.ToString() != "1")
                {
                    if (billMin.billno == null || billMin.billno == "")
                    {
                        Window MsgWindow1 = new SimpleReminder(System.Windows.Application.Current.TryFindResource("str_Pleaseselectbillforcheckout").ToString(), 3);
                        MsgWindow1.ShowDialog();
                        return;
                    }
                    if (remark == "")
                    {
                        Window MsgWindow1 = new SimpleReminder(Application.Current.TryFindResource("str_Pleasechoosethereasonforwithdrawcheckout").ToString(), 3);
                        MsgWindow1.ShowDialog();
                        return;
                    }

                    if (billMin.billno != null || billMin.billno != "")
                    {
                        // A user holding the BackCheckingOut privilege reverses directly.
                        // Otherwise the authorization window must return true first, and the ||
                        // short-circuit skips CounterCheckout when it does not.
                        if (new BackCheckOutService().ValidatePrivilege("BackCheckingOut"))
                        {
                            if (!CounterCheckout(billMin.billno)) return;
                        }
                        else
                        {
                            if (!Authorize(1, "", "", "BackCheckingOut", 0) || !CounterCheckout(billMin.billno)) return;
                        }
                    }
                  
                    // Reached only after CounterCheckout returned true; on false the window stays
                    // open so the user can retry.
                    this.winClose();
                }
                else
                {
                    this.winClose();
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged with its source, inner exception and stack trace, and a
                // generic failure box is shown; the window stays open.
                WriteLog("btn_ok_Click方法" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                MsgBox box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecheckoutreversedfailedpleasetryagain").ToString(), MsgBoxButton.OK, default(MsgBoxImage)) { Owner = this, ShowInTaskbar = false };
                box.ShowDialog();
            }

        }
        /// <summary>
        /// 弹窗关闭
        /// </summary>
        private void winClose()
        {
            // DialogResult is set before Close so the caller's ShowDialog returns true.
            this.DialogResult = true;
            this.Close();
        }
        #region 逻辑判断
        /// <summary>
        /// 逻辑判断反结账 退款操作
        /// </summary>
        /// <returns></returns>
        private bool CounterCheckout(string orderNo)
        {
            // Holds the JSON of the service response and stays empty when the response is null;
            // the void step receives it.
            string logModelResult = "";
            CouCheckoutClass logModel = new CouCheckoutClass();
            // The operator number is the authorizer's accreditNo when Authorize ran in this
            // window, otherwise the logged-in user's number.
            if (AuthorizationRequestsCls != null)
            {
                logModel.epno = AuthorizationRequestsCls.accreditNo;
            }
            else
            {
                string epno1 = Public.LoginNo;
                logModel.epno = epno1;
            }
            logModel.appPayInAdvanceOrder = billMin.appPayInAdvanceOrder;
            if (billMin.appPayInAdvanceOrder == 0)//0正常账单 1未接单预付单
            {
                logModel.billid = billMin.billid;
            }
            else
            {
                logModel.billid = billMin.billno;//未接单预付单 id 不存在 所以用单号
            }
            logModel.remark = remark;//反结账原因
            // The same refund switch is sent to the service and, further down, chooses between the
            // void path and the plain message path.
            logModel.closeaccountsrefunt = Public.closeaccountsrefuntBool;
            logModel.computerip = Public.LocalIpV4HostIP;//IP地址
            PaymentListItemModel result = new TradeService().GetCounterCheckout(logModel, true);
            if (result != null)
            {
                logModelResult = JsonConvert.SerializeObject(result);
            }
            WriteLog("接口返回信息" + logModelResult);
            bool succeeded = false;

            // Code "0" counts as success, and so does a nonzero code listed in
            // BackCheckOutService.codeArray; any other code is a failure. For example, code "0"
            // gives true, while a code not in the array gives false and its msg is shown at the
            // end.
            if (result.code != "0" && BackCheckOutService.codeArray.Contains(result.code))
            {
                succeeded = true;
            }
            else if (result.code != "0")
            {
                succeeded = false;
            }
            else if (result.code == "0")
            {
                succeeded = true;
            }


            // With refunds enabled, the void step runs after the checkout whatever succeeded is, and
            // its messages are shown before any failure reminder.
            if (Public.closeaccountsrefuntBool == 1)
            {


                List<string> listMsg = new List<string>();
                bool reflag = false;
                string errorMsg = "";
                // The void call gets the order number and the serialized response. On true, any
                // returned messages or a false reflag open the detail window; otherwise a plain
                // success box is shown. On false, errorMsg is shown.
                if (new BackCheckOutService().CancellationpaymentVoid(orderNo, logModelResult, out listMsg, out reflag, out errorMsg))
                {

                    if (listMsg.Count > 0 || reflag == false)
                    {
                        // Owned by this window's owner rather than this window.
                        new BackSettleAccountMsg(listMsg, reflag) { ShowInTaskbar = false, Owner = this.Owner, }.ShowDialog();
                        //显示反结账提示信息
                    }
                    else
                    {
                        Window MsgWindow1 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Checkoutreversedsuccess").ToString(), MsgBoxButton.OK, default(MsgBoxImage)) { Owner = this, ShowInTaskbar = false };
                        MsgWindow1.ShowDialog();
                    }

                }
                else
                {
                    //失败信息
                    Window MsgWindow1 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), errorMsg, MsgBoxButton.OK, default(MsgBoxImage)) { Owner = this, ShowInTaskbar = false };
                    MsgWindow1.ShowDialog();
                }
            }
            else
            {
                // Without refunds, getCodeAddPmname fills listMsg from the response code and
                // returns reflag; the resulting window is topmost and has no owner.
                List<string> listMsg = new List<string>();
                bool reflag = false;
                reflag = new BackCheckOutService().getCodeAddPmname(listMsg, reflag, result.code);
                if (listMsg.Count > 0 || reflag == false)
                {
                    new BackSettleAccountMsg(listMsg, reflag) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                }

            }

            // The failure reminder comes after all refund and void messages, and the false return
            // keeps the dialog open.
            if (succeeded == false)
            {
                Window MsgWindow1 = new SimpleReminder(result?.msg, 3);
                MsgWindow1.ShowDialog();
            }
            return succeeded;
        }
        #endregion
        #region 授权
        /// <summary>
        /// 授权
        /// </summary>
        /// <returns></returns>
        private bool Authorize(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Opens a modal authorization window for the given privilege number over this one.
            AuthorizationWindow authorizationWindow = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
            authorizationWindow.Owner = this;
            authorizationWindow.ShowInTaskbar = false;

            authorizationWindow.Background.Opacity = 0.7;
            // The window's result is cast to bool. Its request object is copied whichever way the
            // dialog ended, and CounterCheckout later reads it for the operator number.
            bool bl = (bool)authorizationWindow.ShowDialog();
            AuthorizationRequestsCls = authorizationWindow.AuthorizationRequestsCls;
            return bl;
        }
        #endregion

        #region 备注
        /// <summary>
        /// 加载备注
        /// </summary>
        private void LoadRemarks()
        {
            // Creates one tile per reason entry, labelled with dnname. Mouse and touch both go to
            // Radiobutton_Click.
            List<dictionary> dicList = new BackCheckOutService().CounterCheckRemarkList();
            foreach (var item in dicList)
            {
                ContentViewControl cb = new ContentViewControl(145, 40, item.dnname, 18, "#333333");
                cb.Margin = new Thickness(10, 10, 0, 0);
                cb.MouseLeftButtonDown += new MouseButtonEventHandler(Radiobutton_Click);//单击
                cb.TouchDown += new EventHandler<TouchEventArgs>(Radiobutton_Click);//单击
                this.reasonList.Children.Add(cb);
            }
        }
        /// <summary>
        /// 单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Radiobutton_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            ContentViewControl cContentViewControl = sender as ContentViewControl;
            // The clicked tile's ContentValue becomes the reason. All tiles are unchecked and then
            // only the clicked one is checked, so exactly one stays selected.
            remark = cContentViewControl.ContentValue;

            foreach (var child in this.reasonList.Children)
            {
                ContentViewControlService.UnCheck(child as ContentViewControl);
            }
            ContentViewControlService.CheckGreen(cContentViewControl);
        }
        #endregion
        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the bill and the tiles on unload; any exception here is ignored.
                billMin = null;
                this.reasonList.Children.Clear();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 写log
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Every entry is written under the localized str_Checkoutreversed resource as its
            // first argument.
            new BackCheckOutService().WriteLog(Application.Current.TryFindResource("str_Checkoutreversed").ToString(), content);
        }
    }
}
