/*
 * Records a reserve cash amount for the logged-in employee and current shift. The payment methods
 * of type 1 are shown as radio buttons in pages of four. LoadPayMent rebuilds the grid for the
 * page held in index, and rbnPayMent_Click moves to the next page. On confirm, the typed amount is
 * checked, then sent with the selected payment id to OperateService.GetAddWithDrawMoneyService.
 * The text box handlers strip bad characters as they are typed. GetPayMentID and CheckPayMent read
 * the checked state back from the grid's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;


namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class StandbyGold : Window
    {
        #region 变量
        /// <summary>
        /// Zero-based page of pmList now shown; rbnPayMent_Click advances it and wraps to 0, and
        /// LoadPayMent reads it.
        /// </summary>
        private int index;
        /// <summary>
        /// Number of four-slot pages, set by LoadPayMent as count divided by 4, rounded up.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Scratch reference reused for each button LoadPayMent creates; it only points at the last
        /// one built.
        /// </summary>
        private RadioButton rbnPayMent;
        /// <summary>
        /// Payment methods with pmtype 1, taken from the shared cache; GetPayMentID falls back to
        /// its first entry when the grid has at most one child.
        /// </summary>
        List<payment> pmList = new List<payment>();
        #endregion
        #region 构造
        public StandbyGold()
        {
            InitializeComponent();

            // Fixes the size and stretches the window across the primary screen's width.
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            txtbEpname.Text = Public.loginName;
            txtbShiftNo.Text = string.Format(Application.Current.TryFindResource("str_Shift0").ToString(), Public.Shift);
            // Queued at Loaded priority so the focus call runs after the window is laid out, when
            // the text box can accept focus.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new GetFocusHandler(GetFoc));
            LoadPayMent();
        }

        #endregion
        #region 取消
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marks the click handled so it does not bubble further before the window closes.
                e.Handled = true;
            }
            Close();
        }
        #endregion
        #region 确定
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RaiseBillClass rb = new RaiseBillClass();

            string LoginNo = Public.LoginNo;
            string txt_money = txtZtCode.Text.ToString().Trim();
            // CheckPayMent is true when the checked button is an empty filler slot, so that case
            // counts as no payment method chosen.
            if (CheckPayMent())
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_PleaseChoosePaymentMethod").ToString()).show();
                txtZtCode.Focus();
                return;
            }
            if (txt_money.Length < 1)
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Pleasefillintheamountofthereserve").ToString()).show();
                txtZtCode.Focus();
                return;
            }
            // A lone "." is caught here with the same message as an empty field, before the
            // numeric format check.
            if (txt_money.Length == 1 && txt_money == ".")
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Pleasefillintheamountofthereserve").ToString()).show();
                txtZtCode.Focus();
                return;
            }
            if (!ValidateUtil.IsMoney2(txtZtCode.Text.ToString().Trim()))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                txtZtCode.Focus();
                return;
            }
            // The text is re-read without Trim here; IsMoney2 above has already accepted the
            // trimmed form.
            if (Convert.ToDecimal(txtZtCode.Text.ToString()) <= Convert.ToDecimal("0"))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Theenteredvaluebegreaterthan0").ToString()).show();
                txtZtCode.Focus();
                return;
            }
            // Accepted range is above 0 and at most 100000, so 100000 passes and 100000.01 is
            // rejected.
            if (Convert.ToDecimal(txtZtCode.Text.ToString()) > Convert.ToDecimal(100000))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Theenteredamountcannotbegreaterthan100000").ToString()).show();
                txtZtCode.Focus();
                return;
            }

            rb.waiterepid = LoginNo;
            rb.grantepno = LoginNo;
            // Fixed type code 2 for this record; the logged-in employee is both the waiter and the
            // granting employee.
            rb.wmtype = 2;
            rb.payshift = int.Parse(Public.Shift);
            rb.amount = double.Parse(txt_money);
            // Uses the shared pay date, formatted as year-month-day, rather than the current
            // clock.
            rb.date = Public.paydate.ToString("yyyy-MM-dd");
            rb.computerip = Public.LocalIpV4HostIP;
            rb.pmid = GetPayMentID();
            // Both stay empty when the service returns null, so codeerrorinfo.Equals("0") is false
            // and the message box shows with an empty text.
            string msgerrorinfo = "";
            string codeerrorinfo = "";
            var serviceData = new PelvaVia.Catering.Service.Operate.OperateService().GetAddWithDrawMoneyService(rb, true);

            if (serviceData != null)
            {
                msgerrorinfo = serviceData.msg;
                codeerrorinfo = serviceData.code;
            }
            // Code "0" means success: the service message is toasted and the window closes. Any
            // other code keeps the window open and shows the message in a modal box.
            if (codeerrorinfo.Equals("0"))
            {
                Toast.makeText(gdStandby, msgerrorinfo).show();

                Close();
                return;

            }
            MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msgerrorinfo, MsgBoxButton.OK, MsgBoxImage.Information) { Owner = this, ShowInTaskbar = false }; msgbox.ShowDialog();

        }
        #endregion
        #region 加载付款方式
        private void LoadPayMent()
        {
            try
            {
                // Reloads the shared payment list when it is null or empty, before it is filtered.
                if (BasicsStaticInformationClass.PaymentListsForSettleAccounts == null || BasicsStaticInformationClass.PaymentListsForSettleAccounts.Count == 0)
                {
                    Api.WriteLog("StandbyGold:", "付款方式实体空，重新获取");
                    BasicsStaticInformationClass.PaymentListLoad();
                }

                #region  第二种
                pmList = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(o => o.pmtype == 1).ToList();
                int count = pmList.Count;

                // With zero or one matching method the grid is hidden and GetPayMentID uses pmList
                // directly. Otherwise the grid is cleared and rebuilt for the current page.
                if (pmList.Count > 1)
                {
                    grdPayMent.Children.Clear();
                    // Example: 9 methods gives 9 % 4 = 1, so pageCount = 2 + 1 = 3.
                    pageCount = (count % 4 == 0) ? (count / 4) : (count / 4 + 1);
                    for (int i = 0; i < 4; i++)
                    {
                        // Slot i on page index shows pmList[i + index * 4]. With 9 methods and
                        // index 2, column 0 holds item 8 and columns 1 to 3 get empty fillers.
                        if ((i + index * 4) < count)
                        {
                            rbnPayMent = new RadioButton();
                            rbnPayMent.Content = pmList[i + index * 4].pmname;
                            // Tag carries the payment id, which GetPayMentID converts back to an
                            // int.
                            rbnPayMent.Tag = pmList[i + index * 4].pmid;
                            rbnPayMent.Style = (Style)FindResource("rad_PayMent");
                            rbnPayMent.Click += new RoutedEventHandler(rbnPayMent_Click);
                            rbnPayMent.TouchDown += new EventHandler<TouchEventArgs>(rbnPayMent_Click);

                            grdPayMent.Children.Add(rbnPayMent);
                            Grid.SetColumn(rbnPayMent, i);
                        }
                        else
                        {
                            // Filler buttons keep the column layout fixed at four; their empty Tag
                            // lets CheckPayMent detect them, and they get no click handler.
                            rbnPayMent = new RadioButton();
                            rbnPayMent.Content = "";
                            rbnPayMent.Tag = "";
                            rbnPayMent.Style = (Style)FindResource("rad_PayMentNull");
                            grdPayMent.Children.Add(rbnPayMent);
                            Grid.SetColumn(rbnPayMent, i);
                        }
                        if (i > 0)
                        {
                            // Every slot after the first is pulled one pixel left, so it overlaps
                            // its neighbour.
                            rbnPayMent.Margin = new Thickness(-1, 0, 0, 0);

                        }
                    }
                    // Column 5 holds a ">" button tagged "0" when there is more than one page;
                    // rbnPayMent_Click treats that tag as "next page". With a single page, an
                    // empty filler takes that column instead.
                    if (pageCount > 1)
                    {
                        rbnPayMent = new RadioButton();
                        rbnPayMent.Content = ">";
                        rbnPayMent.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        rbnPayMent.Tag = "0";
                        rbnPayMent.Click += new RoutedEventHandler(rbnPayMent_Click);
                        rbnPayMent.TouchDown += new EventHandler<TouchEventArgs>(rbnPayMent_Click);
                        rbnPayMent.Style = (Style)FindResource("rad_PayMent");
                        grdPayMent.Children.Add(rbnPayMent);
                        Grid.SetColumn(rbnPayMent, 5);
                        rbnPayMent.Margin = new Thickness(-1, 0, 0, 0);

                    }
                    else
                    {
                        rbnPayMent = new RadioButton();
                        rbnPayMent.Content = "";
                        rbnPayMent.Tag = "";
                        rbnPayMent.Style = (Style)FindResource("rad_PayMentNull");
                        grdPayMent.Children.Add(rbnPayMent);
                        Grid.SetColumn(rbnPayMent, 5);
                        rbnPayMent.Margin = new Thickness(-1, 0, 0, 0);

                    }
                    (grdPayMent.Children[0] as RadioButton).IsChecked = true;
                    grdPayMent.Visibility = Visibility.Visible;
                }
                else
                {
                    grdPayMent.Visibility = Visibility.Hidden;
                }
                #endregion

            }
            catch (System.Exception err)
            {
                // Exceptions are logged, not rethrown, so a failed load leaves the grid as it was.
                string infomationerr = "autoTableStatusTimer_Elapsed出错:" + err.Source + err.InnerException + err.Message + err.StackTrace;
                Api.WriteLog(Application.Current.TryFindResource("str_Tableinterface").ToString(), infomationerr);

            }
        }
        #endregion
        #region 备用金设置
        private void txtZtCode_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            string strText = txtZtCode.Text.ToString();
            if (!string.IsNullOrEmpty(strText.Trim()))
            {
                // When the text is not a valid amount, the last character is removed and the caret
                // is moved to the end. Only the newest character is dropped, which assumes input
                // was added at the end.
                if (!ValidateUtil.IsMoney2(strText.Trim()))
                {
                    Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                    txtZtCode.Text = strText.Remove(strText.Length - 1);
                    txtZtCode.Select(txtZtCode.Text.Length, 0);
                    e.Handled = true;
                    return;
                }

                // Caps the text at 8 characters, counting the decimal point.
                if (strText.Length > 8)
                {
                    Toast.makeText(gdStandby, Application.Current.TryFindResource("str_EnterUpToEightDigits").ToString()).show();
                    txtZtCode.Text = strText.Remove(strText.Length - 1);
                    txtZtCode.Select(txtZtCode.Text.Length, 0);
                    e.Handled = true;
                    return;
                }

                // This check trims typed text once its value passes 1000000; the confirm button
                // applies the tighter 100000 limit.
                if (strText.Length > 1 && Convert.ToDouble(strText) > 1000000)
                {
                    Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Theenteredamountcannotbegreaterthan100000").ToString()).show();
                    txtZtCode.Text = strText.Remove(strText.Length - 1);
                    txtZtCode.Select(txtZtCode.Text.Length, 0);
                    e.Handled = true;
                    return;
                }
            }
        }
        #region 备用金验证
        private void TxtZtCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any composition text that Patterns.IsNumber does not accept; setting Handled
            // stops the text from reaching the box.
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                e.Handled = true;
                return;
            }
            // A sign character that passed the number check is still rejected, with the message
            // that the value must be above 0.
            if ("-".Equals(e.Text) || "+".Equals(e.Text))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Theenteredvaluebegreaterthan0").ToString()).show();
                e.Handled = true;
                return;

            }
            e.Handled = false;
        }
        #endregion
        #endregion
        #region 付款方式选择
        private void rbnPayMent_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtZtCode.Focus();
            RadioButton rad = sender as RadioButton;
            rad.IsChecked = true;
            // Only the ">" button has Tag "0", so this branch turns paging into a button press: it
            // unchecks the button, moves to the next page and rebuilds the grid.
            if (rad != null && Convert.ToInt32(rad.Tag) == 0)
            {
                rad.IsChecked = false;
                try
                {
                    // Example with pageCount 3: index goes 0 to 1 to 2, then wraps back to 0.
                    if (index + 1 < pageCount)
                    {
                        index++;
                    }
                    else
                    {
                        index = 0;
                    }
                    LoadPayMent();
                }
                catch (Exception)
                {

                    throw;
                }

            }
  
        }
        #endregion
        #region 获取付款方式
        /// <summary>
        /// 获取付款方式
        /// </summary>

        private int GetPayMentID()
        {
            RadioButton rbtn;
            int pmid = 0;
            // The loop runs only when the grid has more than one child. It returns the Tag of the
            // first checked button, or 0 if none is checked.
            int count = grdPayMent.Children.Count;
            if (count > 1)
            {
                for (int i = 0; i < count; i++)
                {
                    rbtn = grdPayMent.Children[i] as RadioButton;
                    if (rbtn != null)
                    {
                        if ((bool)rbtn.IsChecked)
                        {
                            pmid = Convert.ToInt32(rbtn.Tag);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (pmList != null && pmList.Count > 0)
                {
                    pmid = pmList[0].pmid;
                }
                else
                {
                    // Built-in id 3 is used and logged only when pmList is null or empty.
                    pmid = 3;
                    Api.WriteLog("StandbyGold:", "备用金使用内置付款方式id=3");
                }
            }
            return pmid;
        }
        #endregion
        #region 点击付款方式是否没有选择
        private bool CheckPayMent()
        {
            RadioButton rbtn;
            bool bRst = false;
            // The scan runs only when the grid has more than one child; otherwise the result is
            // false and the method counts as chosen.
            int count = grdPayMent.Children.Count;
            if (count > 1)
            {
                for (int i = 0; i < count; i++)
                {
                    rbtn = grdPayMent.Children[i] as RadioButton;
                    if (rbtn != null)
                    {
                        // The cast to bool throws if IsChecked is null.
                        if ((bool)rbtn.IsChecked && rbtn.Tag.ToString() == "")
                        {
                            bRst = true;
                            break;
                        }
                    }
                }
            }
            return bRst;
        }
        #endregion
        #region 验证输入
        private void txtZtCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same filter as TxtZtCode_PreviewTextInput, but it uses ValidateUtil.IsMoney2 on the
            // new text and rejects only "-".
            if (!ValidateUtil.IsMoney2(e.Text))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }
            if ("-".Equals(e.Text))
            {
                Toast.makeText(gdStandby, Application.Current.TryFindResource("str_Theenteredvaluebegreaterthan0").ToString()).show();
                if (e != null)
                {
                    e.Handled = true;
                }
                return;

            }
            if (e != null)
            {
                e.Handled = false;
            }
        }
        #endregion
        #region Grid_MouseDown
        private void Grid_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // A click on the grid is handled here and focus goes back to the amount box, so
                // clicks outside it keep keyboard input in the field.
                e.Handled = true;
            }
            txtZtCode.Focus();

        }
        #endregion
        #region 全局键盘判断
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        #endregion
        #region 获取焦点
        private void GetFoc()
        {
            txtZtCode.Focus();
        }
        #endregion
        #region 释放
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases the window's references to the employee and shift text blocks when the
                // window unloads; any exception is swallowed.
                txtbEpname = null;
                txtbShiftNo = null;
            }
            catch (Exception)
            {

            }
        }
        #region TxtZtCode_TouchDown
        private void TxtZtCode_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        #endregion
        #endregion

        /// <summary>
        /// Parameterless delegate used to queue GetFoc on the dispatcher from the constructor.
        /// </summary>
        public delegate void GetFocusHandler();
    }
}
