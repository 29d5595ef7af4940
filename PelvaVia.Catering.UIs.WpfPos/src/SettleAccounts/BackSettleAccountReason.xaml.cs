/*
 * Dialog for reversing a settled bill's checkout. The owning main and detail windows and the bill
 * are passed in; the constructor builds one radio button per configured reason and then picks a
 * layout from the bill's payment records. Clicking a reason stores its text in remark. On OK the
 * reason is required, the user's privilege is checked or an authorization dialog is shown, and the
 * counterCheckout request is posted. The response is passed to a shared parser, and the dialog
 * plus both owning windows are then closed. In the notice-only layout, OK just closes all three
 * windows.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CC = PelvaVia.Catering.Commons.Public;
using Newtonsoft.Json;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// BackSettleAccountReason.xaml
    /// </summary>
    public partial class BackSettleAccountReason : Window
    {
            private WebUtils webutils = new WebUtils();
            /// <summary>
            /// Rebuilt on each request and set back to null once the post returns.
            /// </summary>
            private IDictionary<string, string> paramsMap;
            private BackSettleAccountMain _winMain;
            private BackSettleAccountDetail _winDetail;
            /// <summary>
            /// Bill being reversed; read for billno, billid, tableno, pmname and its counterBillPay
            /// list.
            /// </summary>
            private bill billMin;
            /// <summary>
            /// Text of the chosen reason; the empty string means no reason is chosen yet and blocks
            /// OK.
            /// </summary>
            private string remark = "";
            /// <summary>
            /// Filled only by Authorize; when set, its accreditNo replaces the login number as the
            /// operator sent with the request.
            /// </summary>
            private AuthorizationRequestsClass AuthorizationRequestsCls;

            public BackSettleAccountReason(BackSettleAccountMain winMain, BackSettleAccountDetail winDetail, bill bill)
            {
                InitializeComponent();
                this.ResizeMode = ResizeMode.NoResize;
                this.Width = SystemParameters.PrimaryScreenWidth;
                this._winMain = winMain;
                _winDetail = winDetail;
                this.billMin = bill;

                // Reasons are loaded before MainLoad, so the radio buttons exist even when
                // MainLoad later hides the reason area.
                LoadRemarks();

                MainLoad();
            }

            private void MainLoad()
            {
                // Without a bill number, no layout change is made and only a toast is shown;
                // counterBillPay itself is not checked for null here.
                if (this.billMin != null && !string.IsNullOrEmpty(billMin.billno))
                {
                    lbltitle.Content = string.Format(Application.Current.TryFindResource("str_Select0reasonoftablecheckoutreversed").ToString(), billMin.tableno);
                    // First case: any payment with pmtype 7 whose pmid is not 11. Such a bill gets
                    // a notice-only layout instead of the reason picker.
                    if ((from o in billMin.counterBillPay
                         where o.pmtype == 7
                         select o).ToList().Where(oo => oo.pmid != 11).Count() > 0)
                    {
                        this.lbltitle.Content = Application.Current.TryFindResource("str_Systemnote").ToString();
                        this.gdReason.Visibility = Visibility.Collapsed;
                        this.gdYhkMsg.Visibility = Visibility.Visible;
                        // Giving the cancel column zero star width and the OK column all of it
                        // leaves a single full-width OK button.
                        btnCancel.Width = new GridLength(0, GridUnitType.Star);
                        btnOk.Width = new GridLength(100, GridUnitType.Star);
                        btn_ok.Content = Application.Current.TryFindResource("str_Understood").ToString();
                        // Tag 1 makes Btn_Ok_Click skip the checkout and only close the windows;
                        // the other layouts rely on a different Tag value set outside this method.
                        btn_ok.Tag = 1;
                    }
                    else if ((from o in billMin.counterBillPay
                              where o.pmtype == 2
                              || o.pmtype == 3
                              || o.pmtype == 4
                              || o.pmtype == 6
                              || o.pmtype == 13
                              select o).ToList().Count() > 0 || (from o in billMin.counterBillPay
                                                                 where o.pmtype == 7
                                                                 select o).ToList().Where(oo => oo.pmid == 11).Count() > 0)
                    {
                        string messageString = "";
                        // A pmtype 3 payment with pmid 2 appends an extra resource message after
                        // the payment name; otherwise nothing is appended.
                        if ((from o in billMin.counterBillPay
                             where o.pmtype == 3
                             select o).ToList().Where(oo => oo.pmid == 2).Count() > 0)
                        {
                            messageString = Application.Current.TryFindResource("str_IfrefundauthorityinWeChatpaymentBackEndisselectedtherefundwillnotbeissuedautomatically").ToString();
                        }
                        else
                        {
                            messageString = "";
                        }
                        txtMsg1.Text = Application.Current.TryFindResource("str_Aftercheckoutreversedtheamountofthepaymentlistedbelowwillbereturnedthroughoriginalpaymentmethod").ToString();
                        // The refund method shown is the bill-level pmname, not a list built from
                        // the individual payment records.
                        txtMsg2.Text = Application.Current.TryFindResource("str_Paymentmethodforrefund").ToString() + billMin.pmname + messageString;
                        txtMsg2.TextAlignment = TextAlignment.Left;
                        txtMsg2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        txtMsg2.FontSize = 18;
                        txtMsg2.Width = 560;
                        txtMsg2.MaxWidth = 560;
                        txtMsg2.Margin = new Thickness(75, 10, 0, 0);
                    }
                    else
                    {
                        // Any other payment mix hides the refund message and image, leaving only
                        // the reason list at the top of a 400-high area.
                        img1.Visibility = Visibility.Collapsed;
                        txtMsg1.Visibility = Visibility.Collapsed;
                        txtMsg2.Visibility = Visibility.Collapsed;
                        lblreason.Visibility = Visibility.Collapsed;
                        gdReason.Margin = new Thickness(0, 0, 0, 0);
                        gdYhkMsg.VerticalAlignment = VerticalAlignment.Top;
                        gdYhkMsg.Height = 400;
                    }
                }
                else
                {
                    Toast.makeText(gdBackSettleAccountReason, Application.Current.TryFindResource("str_Pleaseselectthebilltobereversed").ToString()).show();
                }

            }

            private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
            {
                this.Close();
            }

            private void Btn_Ok_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    Button btn = sender as Button;
                    // Tag is converted to a string before the check, so a button with no Tag
                    // throws here and ends in the catch block below.
                    if (btn.Tag.ToString() != "1")
                    {
                        if (billMin.billno == null || billMin.billno == "")
                        {
                            Toast.makeText(gdBackSettleAccountReason, Application.Current.TryFindResource("str_Pleaseselectbillforcheckout").ToString()).show();
                            return;
                        }
                        // remark is set only by Radiobutton_Click, so the user must have clicked a
                        // reason at least once.
                        if (remark == "")
                        {
                            Toast.makeText(gdBackSettleAccountReason, Application.Current.TryFindResource("str_Pleasechoosethereasonforwithdrawcheckout").ToString()).show();
                            return;
                        }
                        if (billMin.billno != null || billMin.billno != "")
                        {
                            // If the logged-in user lacks BackCheckingOut, the authorization
                            // dialog is opened; if that dialog returns false, no request is sent.
                            if (APICommons.ValidatePrivilege("BackCheckingOut"))
                            {
                                CounterCheckout(billMin.billno);
                            }
                            else
                            {
                                if (Authorize(1, "", 0, "BackCheckingOut", 0))
                                {
                                    CounterCheckout(billMin.billno);
                                }
                            }

                        }

                        // Reached whether the checkout succeeded, failed or was never sent, so the
                        // dialog and both owning windows close in every case that gets this far.
                        winClose();

                    }
                    else
                    {
                        winClose();
                    }
                }
                catch (Exception t)
                {
                    // Any exception, including one thrown by the request or parsing, is logged
                    // with source, inner exception, message and stack, then reported as a failed
                    // reversal; the windows stay open.
                    WriteLog("btn_ok_Click方法" + t.Source + t.InnerException + t.Message + t.StackTrace);
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecheckoutreversedfailedpleasetryagain").ToString(), MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }
            }

            /// <summary>
            /// Closes this dialog first and then the detail and main windows that opened it, which
            /// returns the user past the whole reversal flow.
            /// </summary>
            private void winClose()
            {
                Close();
            _winDetail.Close();
            _winMain.Close();
            }

            private void CounterCheckout(string orderNo)
            {
                var callObj = new PelvaVia.Catering.Models.Requests.CouCheckoutClass();

                paramsMap = new Dictionary<string, string>();
                string epno;
                // An operator number from an authorization in this dialog takes priority;
                // otherwise the logged-in user's number is sent.
                if (AuthorizationRequestsCls != null)
                {
                    callObj.epno = AuthorizationRequestsCls.accreditNo;
                }
                else
                {
                    epno = CC.LoginNo;
                    callObj.epno = epno;
                }
                callObj.billid = billMin.billid;
                callObj.remark = remark;

                var jsSettings = new JsonSerializerSettings();
                string data = Newtonsoft.Json.JsonConvert.SerializeObject(callObj, jsSettings);

                // The serialized body of operator, billid and remark is wrapped with the
                // "counterCheckout" method name before being posted as UTF-8.
                paramsMap = APICommons.CreateParamsMap("counterCheckout", data);
                string res = webutils.DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
                paramsMap = null;
                WriteLog("接口返回信息" + res);

                List<string> printerNameList;
                bool isInBackend;
                string msg;
                // The shared parser decides success from the raw response and reports printer
                // names and a backend flag through out parameters; on failure msg carries the text
                // shown to the user.
                if (dishesApiClass.CancellationpaymentVoid(0, orderNo, res, out printerNameList, out isInBackend, out msg))
                {
                    // The follow-up window is needed when at least one printer name came back or
                    // the reversal was not handled in the backend; otherwise a simple success box
                    // is enough.
                    if (printerNameList.Count > 0 || !isInBackend)
                    {
                        BackSettleAccountMsg backSettleAccountMsg = new BackSettleAccountMsg(printerNameList, isInBackend);
                        backSettleAccountMsg.ShowInTaskbar = false;
                        // Owned by this dialog's owner, not by this dialog, because this dialog is
                        // closed just before the follow-up window is shown.
                        backSettleAccountMsg.Owner = this.Owner;
                        this.Close();
                        backSettleAccountMsg.ShowDialog();
                    }
                    else
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Checkoutreversedsuccess").ToString(), MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                    }
                }
                else
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }
            }

            /// <summary>
            /// 授权
            /// </summary>
            /// <param name="iAccreditType">授权类型0表示服务员编号；1表示刷卡</param>
            /// <param name="tablenos">桌台编号</param>
            /// <param name="ibillbackdetailed">是否撤单，菜品撤单传0</param>
            /// <param name="privilegeno">权限编码</param>
            /// <param name="iAccreditbillType">授权单据类型：0未下单；1方案一已点菜，待下单；2方案二已点菜，待下单 ；3已下单</param>
            private bool Authorize(int iAccreditType, string tablenos, int ibillbackdetailed, string privilegeno, int iAccreditbillType)
            {
                PublicForms.AuthorizationWindow winAccreditCard = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed.ToString(), privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_EnterEmployeeNOorswipecardauthorization").ToString());

                winAccreditCard.Owner = this;
                winAccreditCard.ShowInTaskbar = false;
                winAccreditCard.Background.Opacity = 0.7;

                //授权返回
                bool isreturn = winAccreditCard.ShowDialog().Value; ;
                AuthorizationRequestsCls = winAccreditCard.AuthorizationRequestsCls;
                return isreturn;

            }

            private void LoadRemarks()
            {
                List<dictionary> remarksList = BasicsStaticInformationClass.CounterCheckRemarkList;
                // One styled radio button per configured reason, in list order; the button's
                // content is the reason's dnname, which later becomes remark.
                foreach (var q in remarksList)
                {
                    var rb = new RadioButton();
                    rb.Style = (Style)FindResource("rad_reason");
                    rb.Content = q.dnname;
                    rb.Click += Radiobutton_Click;
                    reasonList.Children.Add(rb);
                }

            }

            private void Radiobutton_Click(object sender, RoutedEventArgs e)
            {
                var rb = sender as RadioButton;
                // Marks the button as checked explicitly and copies its text, so remark always
                // matches the last button clicked.
                rb.IsChecked = true;
                remark = rb.Content.ToString();
            }

            private void Window_Unloaded(object sender, RoutedEventArgs e)
            {
                try
                {
                    // Drops the bill reference and the generated reason buttons when the window
                    // unloads; any exception during this cleanup is ignored.
                    billMin = null;
                    reasonList.Children.Clear();
                }
                catch
                {

                }
            }

            private void WriteLog(string content)
            {
                // Every log line from this dialog is filed under the reversed-checkout resource
                // string as its category.
                Api.WriteLog(Application.Current.TryFindResource("str_Checkoutreversed").ToString(), content);
            }

        }
}
