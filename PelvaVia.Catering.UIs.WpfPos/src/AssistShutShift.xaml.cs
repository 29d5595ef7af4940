/*
 * Loads a shift's book amounts per payment method, shows them three per page, lets the operator
 * enter a counted amount for each, and sends those amounts to the server as the shift's hand-over
 * data. The constructor fetches the book amounts through ShiftService and builds one panel per
 * entry. Each panel and each amount box is registered in g_bookAmount under a generated name, and
 * the paging handlers and BtnOK_Click later find those controls by the same names. The on-screen
 * calculator edits whichever amount box last took focus. If the fetch fails, the OK button is
 * hidden; otherwise OK validates and posts every entry, raises btnOkMouseDown and closes with a
 * true dialog result.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Shifts;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Newtonsoft.Json;
using Color = System.Windows.Media.Color;
using Graphics = System.Drawing.Graphics;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// AssistShutShift.xaml 的交互逻辑
    /// </summary>
    public partial class AssistShutShift : Window
    {
        /// <summary>
        /// Raised by the OK button after the server has accepted the shift data; it is invoked
        /// without a null check, so a handler must be attached before OK can be pressed.
        /// </summary>
        public delegate void btnMouseDown();
        public event btnMouseDown btnOkMouseDown;

        /// <summary>
        /// Entries from the book-amount request. Their order fixes the index i used in each
        /// "stackpanel" name and the column each panel goes into.
        /// </summary>
        List<HandoverModel> bookAmounts = new List<HandoverModel>();
        /// <summary>
        /// Current page, counted from 1. It is moved only by the up and down handlers and is kept
        /// between 1 and zongpage.
        /// </summary>
        int currentpage = 1;
        /// <summary>
        /// Page count at three entries per page. LoadBookAmount sets it; if that method never runs,
        /// it stays at 1.
        /// </summary>
        int zongpage = 1;
        /// <summary>
        /// The amount box that most recently received focus. cal_NumClick edits only this box and
        /// does nothing while it is still null.
        /// </summary>
        TextBox txt_input;
        getManagerInspectReturns managerInspet = new getManagerInspectReturns();//上送服务器交班数据
        public AssistShutShift(getManagerInspectReturns getManagerInspect)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Title = getManagerInspect.epno + "-" + getManagerInspect.epname;
            // getBookAmount runs before managerInspet is assigned, so it works from its parameter
            // rather than the field.
            getBookAmount(getManagerInspect);
            managerInspet = getManagerInspect;
        }

        /// <summary>
        ///获取账面相关数据
        /// </summary>
        private void getBookAmount(getManagerInspectReturns getManagerInspect)
        {
            GetBookAmountRequst getBookAmountRequst = new GetBookAmountRequst
            {
                epno = getManagerInspect.epno,
                billshiftid = getManagerInspect.billshiftid
            };
            // The book amounts are requested by employee number and bill shift id.
            BookAmountModel bookAmountModel = new ShiftService().GetBookAmount(getBookAmountRequst, true);
            // Only a non-null model with code "0" counts as success. Any other result logs the
            // message, which may be null, and hides OK, so nothing can be submitted from this
            // window.
            if (bookAmountModel != null && bookAmountModel.code == "0")
            {
                bookAmounts = bookAmountModel.list;
                LoadBookAmount();
                btnOK.Visibility = Visibility.Visible;
            }
            else
            {
                WriteLog(bookAmountModel?.msg);
                btnOK.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// 加载账面相关数据
        /// </summary>
        private void LoadBookAmount()
        {
            // Ceiling division by three: 7 entries give 7/3+1 = 3 pages, 6 give 2, and 0 give 0.
            // With 0 pages the page label is not touched.
            zongpage = bookAmounts.Count % 3 == 0 ? bookAmounts.Count / 3 : bookAmounts.Count / 3 + 1;
            if (zongpage > 0)
            {
                txt_page.Text = "1/" + zongpage;
            }
            for (int i = 0; i < bookAmounts.Count; i++)
            {
                StackPanel stackPanel = new StackPanel();
                // Panels are named by list index so the paging handlers can find panel
                // (page-1)*3+j.
                g_bookAmount.RegisterName("stackpanel" + i, stackPanel);
                stackPanel.Visibility = Visibility.Collapsed;
                Grid grid = new Grid();
                TextBlock textBlock1 = new TextBlock();
                textBlock1.Text = bookAmounts[i].pmname;
                textBlock1.FontSize = 18;
                textBlock1.HorizontalAlignment = HorizontalAlignment.Left;
                grid.Children.Add(textBlock1);
                TextBlock textBlock2 = new TextBlock();
                textBlock2.Text = bookAmounts[i].amount.ToString();
                textBlock2.FontSize = 18;
                textBlock2.HorizontalAlignment = HorizontalAlignment.Right;
                grid.Children.Add(textBlock2);
                Grid grid1 = new Grid();
                TextBlock textBlock3 = new TextBlock();
                textBlock3.Text = Application.Current.TryFindResource("str_Paymentamount").ToString();
                textBlock3.FontSize = 18;
                textBlock3.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock3.Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999"));
                grid1.Children.Add(textBlock3);
                TextBox textBox = new TextBox();
                textBox.Text = bookAmounts[i].amount.ToString();
                textBox.BorderThickness = new Thickness(0, 0, 0, 1);
                textBox.FontSize = 18;
                textBox.HorizontalAlignment = HorizontalAlignment.Right;
                textBox.GotFocus += new RoutedEventHandler(TextBox_GotFocus);
                // When two entries share a pmid, only the first entry's box gets the name.
                // BtnOK_Click then reads that first box for both entries, and the later box is
                // never read.
                if (this.g_bookAmount.FindName("pmid" + bookAmounts[i].pmid) == null)
                {
                    this.g_bookAmount.RegisterName("pmid" + bookAmounts[i].pmid, textBox);
                }
                grid1.Children.Add(textBox);
                stackPanel.Children.Add(grid);
                stackPanel.Children.Add(grid1);
                // Entry i goes to column i%3, so each page's three entries sit side by side. For
                // example, entries 3, 4 and 5 (page 2) go to s_bookAmount1, 2 and 3.
                if (i % 3 == 0)
                {
                    s_bookAmount1.Children.Add(stackPanel);
                }
                else if (i % 3 == 1)
                {
                    s_bookAmount2.Children.Add(stackPanel);
                }
                else
                {
                    s_bookAmount3.Children.Add(stackPanel);
                }
                // Only the first page's panels start out visible.
                if (i < 3)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }
        }
        private void TextBlock4_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text that double.TryParse rejects is cleared and a toast is shown, so an empty
            // box counts as rejected as well.
            string txt = (sender as TextBox).Text.ToString();
            double val = 0;
            if (!double.TryParse(txt, out val))
            {
                (sender as TextBox).Text = "";
                Toast.makeText(gdAssist, Application.Current.TryFindResource("str_Pleaseenterthecorrectamount").ToString()).show();
            }
        }


        private void WriteLog(string content)
        {
            SettleAccounts.Api.WriteLog("AssistClosing", content);
        }
        /// <summary>
        /// 关闭辅助界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clse_MouseDown(object sender, RoutedEventArgs e)
        {
            // e may be null when this is called directly rather than raised by the control.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Setting DialogResult throws when the window was not opened with ShowDialog. The
                // catch still closes the window in that case.
                this.DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                Close();
            }
        }

        /// <summary>
        /// 计算器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cal_NumClick(object sender, CalculatorArgs e)
        {
            if (txt_input == null) return;
            string val = e.Num;
            if (string.IsNullOrEmpty(val)) return;

            int selectPos;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                    // The key text replaces the current selection, or is inserted at the caret if
                    // nothing is selected, and the caret moves past it. "00" moves the caret two
                    // places. Example: "12" with the caret at 1 and key "5" gives "152" with the
                    // caret at 2.
                    selectPos = txt_input.SelectionStart;
                    txt_input.Text = txt_input.Text.Substring(0, selectPos) +
                                      val +
                                      txt_input.Text.Substring(selectPos + txt_input.SelectedText.Length);
                    if (val == "00")
                    {
                        selectPos += 2;
                    }
                    else
                    {
                        selectPos++;
                    }
                    txt_input.Focus();
                    txt_input.Select(selectPos, 0);
                    break;
                case CalculatorKeyType.Delete:
                    selectPos = txt_input.SelectionStart;
                    // With a selection, the selection is deleted and the caret stays at its start.
                    // Without one, the character before the caret is deleted. At position 0 with
                    // no selection nothing changes. Example: "152" with the caret at 2 gives "12"
                    // with the caret at 1.
                    int indexDel = txt_input.SelectedText.Length > 0 ? selectPos : selectPos - 1;
                    if (selectPos != 0 || txt_input.SelectedText.Length > 0)
                    {
                        txt_input.Text = txt_input.Text.Substring(0, indexDel) +
                                         txt_input.Text.Substring(selectPos + txt_input.SelectedText.Length);
                        txt_input.Focus();
                        txt_input.Select(indexDel, 0);
                    }
                    break;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            txt_input = sender as TextBox;
        }
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
            };
            ShiftPaymentRequest shiftPaymentRequest = new ShiftPaymentRequest();
            shiftPaymentRequest.epno = managerInspet.epno;
            shiftPaymentRequest.shift = managerInspet.shift + "";
            shiftPaymentRequest.billshiftid = managerInspet.billshiftid;
            // The local IPv4 address is taken from Public; the other fixed fields are sent as
            // given.
            shiftPaymentRequest.computerip = Public.LocalIpV4HostIP;
            shiftPaymentRequest.type = 0;
            shiftPaymentRequest.ismang = 0;
            shiftPaymentRequest.closeshifttype = 2;
            List<PaymentDetailsListItem> paymentDetails = new List<PaymentDetailsListItem>();
            // Boxes are checked in list order. The first empty or non-numeric box shows a toast
            // and ends the whole submission, so no request is sent and later boxes are not
            // checked.
            foreach (HandoverModel model in bookAmounts)
            {
                double parsedAmount = 0;
                PaymentDetailsListItem paymentDetailsList = new PaymentDetailsListItem();
                paymentDetailsList.pmid = model.pmid;
                paymentDetailsList.pmname = model.pmname;
                // The box is found by the same "pmid" name registered in LoadBookAmount.
                TextBox txt = this.g_bookAmount.FindName("pmid" + model.pmid) as TextBox;
                if (txt.Text == "")
                {
                    Toast.makeText(gdAssist, Application.Current.TryFindResource("str_Paymentamountcannotbeempty").ToString()).show();
                    return;
                }
                if (!double.TryParse(txt.Text, out parsedAmount))
                {
                    Toast.makeText(gdAssist, Application.Current.TryFindResource("str_Pleaseenterthecorrectamountofthebilltransaction").ToString()).show();
                    // The invalid box gets focus with all its text selected, ready to be retyped
                    // with the calculator.
                    txt.Focus();
                    txt.SelectAll();
                    return;
                }
                // balance is copied unchanged from the book data; only chackamount comes from the
                // operator.
                paymentDetailsList.balance = model.balance;
                // The amount is rounded to two decimals with midpoints away from zero, so 12.3456
                // becomes 12.35 and 12.3449 becomes 12.34.
                paymentDetailsList.chackamount = Math.Round(double.Parse(txt.Text), 2, MidpointRounding.AwayFromZero);
                paymentDetailsList.pmtype = model.pmtype;
                paymentDetails.Add(paymentDetailsList);
            }
            shiftPaymentRequest.paymentdetails = paymentDetails;
            ApiModel<ShiftPaymentReturn> shiftPaymentReturn = new ShiftService().ShiftPayment(shiftPaymentRequest, true);
            string msg = shiftPaymentReturn?.msg;
            string code = shiftPaymentReturn?.code;
            // A failed or missing response is logged and the window stays open without raising
            // the event.
            if (shiftPaymentReturn == null || shiftPaymentReturn?.code != "0")
            {
                WriteLog(msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    Toast.makeText(gdAssist, msg).show();
                }
                return;
            }
            // The event is raised before DialogResult is set, so handlers run while this window is
            // still open.
            btnOkMouseDown();
            try
            {
                // Outside ShowDialog this assignment throws; the exception is ignored and Close
                // still runs.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
            }
            Close();
        }

        private void img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Every panel is hidden first. The page then advances unless it is already the last,
            // and that page's panels are shown: three, or only the remainder on the last page.
            // Example: with 7 entries, moving to page 3 shows only panel 6, because 7%3 = 1.
            if (bookAmounts.Count > 0)
            {
                for (int i = 0; i < bookAmounts.Count; i++)
                {
                    (g_bookAmount.FindName("stackpanel" + i) as StackPanel).Visibility = Visibility.Collapsed;
                }
                if (currentpage < zongpage)
                {
                    currentpage++;
                }
                txt_page.Text = currentpage + "/" + zongpage;
                // mod is the number of entries on the last page; a count that divides by three
                // means the last page is full.
                int mod = bookAmounts.Count % 3 == 0 ? 3 : bookAmounts.Count % 3;
                if (currentpage == zongpage)
                {
                    for (int i = 0; i < mod; i++)
                    {
                        (g_bookAmount.FindName("stackpanel" + ((currentpage - 1) * 3 + i)) as StackPanel).Visibility =
                            Visibility.Visible;
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        (g_bookAmount.FindName("stackpanel" + ((currentpage - 1) * 3 + i)) as StackPanel).Visibility =
                            Visibility.Visible;
                    }
                }
            }
        }

        private void img_up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // This mirrors img_down_MouseDown but steps back, stopping at page 1. Example: with 7
            // entries, going back from page 2 to page 1 shows panels 0 to 2.
            if (bookAmounts.Count > 0)
            {
                for (int i = 0; i < bookAmounts.Count; i++)
                {
                    (g_bookAmount.FindName("stackpanel" + i) as StackPanel).Visibility = Visibility.Collapsed;
                }
                if (currentpage > 1)
                {
                    currentpage--;
                }
                txt_page.Text = currentpage + "/" + zongpage;
                int mod = bookAmounts.Count % 3 == 0 ? 3 : bookAmounts.Count % 3;
                // When there is only one page, page 1 is also the last page, so only mod panels
                // are shown.
                if (currentpage == zongpage)
                {
                    for (int i = 0; i < mod; i++)
                    {
                        (g_bookAmount.FindName("stackpanel" + ((currentpage - 1) * 3 + i)) as StackPanel).Visibility =
                            Visibility.Visible;
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        (g_bookAmount.FindName("stackpanel" + ((currentpage - 1) * 3 + i)) as StackPanel).Visibility =
                            Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// 页面卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // References to named controls, data and the inspect record are dropped, and the three
            // column panels and the main grid are emptied. Any exception raised along the way is
            // swallowed. After this, bookAmounts and managerInspet are null.
            try
            {
                lblTitle = null;
                grdPage = null;
                g_bookAmount = null;
                txt_input = null;
                txt_page = null;
                btnOK = null;
                clse = null;
                img_down = null;
                img_up = null;
                Cal = null;
                bookAmounts = null;
                managerInspet = null;
                s_bookAmount1.Children.Clear();
                s_bookAmount2.Children.Clear();
                s_bookAmount3.Children.Clear();
                s_bookAmount1 = null;
                s_bookAmount2 = null;
                s_bookAmount3 = null;
                grdMain.Children.Clear();
                grdMain = null;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
