/*
 * Shows the bills of one table that can be reversed, three per page as radio buttons, along with
 * the dish lines of the selected bill. Counters_Load posts a getBill request built from the login
 * number, table, shift and pay date, keeps the bill list, and calls LoadBills for page zero.
 * Checking a radio button stores its bill in the shared bill field and fills the detail grid. In
 * full-keyboard mode, focusing a button checks it. The OK button then opens
 * BackSettleAccountReason with that bill. The arrow images, the keyboard handlers and LoadBills
 * all share pageIndex and pageCount.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Windows;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;



namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class BackSettleAccountDetail : System.Windows.Window
    {
        System.Collections.Generic.IDictionary<string, string> paramsMap;
        private string _tableno;
        private System.Windows.Controls.RadioButton rad;
        private BackSettleBillBinding bsbBinding;

        private WebUtils webutils = new WebUtils();
        private string billno = "";
        private string billid = "";
        /// <summary>
        /// Selected bill read by btn_ok_Click; Rad_Checked replaces it, and Counters_Load sets it
        /// to null when the server returns no bills for the first group.
        /// </summary>
        PelvaVia.Catering.Models.bill bill = new PelvaVia.Catering.Models.bill();


        /// <summary>
        /// Full bill list that every page is cut from; LoadBills is always called with this list.
        /// </summary>
        private List<PelvaVia.Catering.Models.bill> listBill;

        /// <summary>
        /// Zero-based page shown now; pageCount is recomputed by each LoadBills call, so paging
        /// uses the count of the last list drawn.
        /// </summary>
        private int pageIndex;
        private int pageCount;

        private BackSettleAccountMain _winMain;

        private delegate void delegateCountersLoad();

        /// <summary>
        /// Loads synchronously with no table number and no main window, so the request carries a
        /// null tableno.
        /// </summary>
        public BackSettleAccountDetail()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Counters_Load();
        }
        public BackSettleAccountDetail(string tableno, BackSettleAccountMain winMain)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this._tableno = tableno;
            this._winMain = winMain;
            this.lbtitle.Content = string.Format(System.Windows.Application.Current.TryFindResource("str_Select0tablewithdrawbill").ToString(), _tableno.ToString());
            // Counters_Load is queued at Render priority so the constructor returns first; the
            // request still runs later on the UI thread.
            spBillList.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new delegateCountersLoad(Counters_Load));
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 向下翻账单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgDown_MouseDown(object sender, MouseButtonEventArgs e)
        {
            imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/down2-on.png", UriKind.Relative));
            // Stops at the last page: with 7 bills pageCount is 3, so pageIndex can only reach 2.
            if (pageIndex + 1 < pageCount)
            {
                pageIndex++;
            }
            else
            {
                return;
            }
            LoadBills(this.listBill, this.pageIndex);
        }

        private void ImgDown_MouseUp(object sender, MouseButtonEventArgs e)
        {
            imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/down2.png", UriKind.Relative));
        }
        /// <summary>
        /// 向上翻账单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up2-on.png", UriKind.Relative));
            // Stops at page 0; pressing up there only changes the image.
            if (this.pageIndex - 1 >= 0)
            {
                this.pageIndex--;
            }
            else
            {
                return;
            }
            LoadBills(this.listBill, this.pageIndex);
        }

        private void ImgUp_MouseUp(object sender, MouseButtonEventArgs e)
        {
            imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up2.png", UriKind.Relative));
        }


        private void Counters_Load()
        {
            this.WriteLog(System.Windows.Application.Current.TryFindResource("str_Getbill").ToString());//获取账单
            GetBillClass getBillclass = new GetBillClass();
            paramsMap = new System.Collections.Generic.Dictionary<string, string>();
            string epno = PelvaVia.Catering.Commons.Public.LoginNo;
            getBillclass.epno = epno;
            getBillclass.tableno = _tableno;

            string ShiftStr = PelvaVia.Catering.Commons.Public.Shift;
            // A null shift is sent as 1; a non-numeric shift string makes Int32.Parse throw.
            getBillclass.payshift = Int32.Parse(ShiftStr == null ? "1" : ShiftStr);
            getBillclass.paydate = PelvaVia.Catering.Commons.Public.paydate.ToString("yyyy-MM-dd"); ;


            JsonSerializerSettings settings = new JsonSerializerSettings();

            string json = JsonConvert.SerializeObject(getBillclass, settings);

            // The JSON payload is wrapped under the method name getBill and posted as UTF-8 to the
            // configured API URL.
            paramsMap = APICommons.CreateParamsMap("getBill", json);
            string result = webutils.DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
            paramsMap = null;
            JObject jsonObject = (JObject)JsonConvert.DeserializeObject(result);// 将json数据转化为
            string msg = jsonObject["msg"].ToString();
            string code = jsonObject["code"].ToString();
            // Code "0" means success; any other code shows the server's msg in a toast and leaves
            // the current list on screen.
            if (code == "0")
            {
                string listJson = jsonObject["list"].ToString();
                List<PelvaVia.Catering.Models.ZtBill> backSettleAccountMainList = Classloc
                    .DeserializeJsonToList<PelvaVia.Catering.Models.ZtBill>(listJson);
                // A null or empty result does not redraw, so the previously shown bills stay.
                if (backSettleAccountMainList != null && backSettleAccountMainList.Count > 0)
                {
                    // Only the first ZtBill's billlist is used. If it is empty, listBill is
                    // cleared.
                    if (backSettleAccountMainList[0].billlist != null && backSettleAccountMainList[0].billlist.Count>0)
                    {
                        this.listBill = backSettleAccountMainList[0].billlist;
                    }
                    else
                    {
                        this.listBill = new List<PelvaVia.Catering.Models.bill>();
                        this.bill = null;
                    }
                    // Every reload starts again on the first page.
                    this.pageIndex = 0;
                    this.LoadBills(this.listBill, this.pageIndex);
                }
            }
            else
            {
                Toast.makeText(this.gdBackSettleAccountDetail, msg).show();
            }
        }

        private void LoadBills(List<bill> bills, int pageIndex)
        {
            int listCount = bills.Count;
            // Ceiling of count/3: 7 bills give 2+1 = 3 pages, 6 give 2, and 0 give 0.
            pageCount = listCount % 3 == 0 ? listCount / 3 : listCount / 3 + 1;
            spBillList.Children.Clear();
            // Shows at most three bills starting at pageIndex*3; with 7 bills, page 2 shows only
            // the bill at index 6.
            for (int j = 0; j < 3; j++)
            {
                if (j + pageIndex * 3 >= listCount)
                {
                    break;
                }
                rad = new System.Windows.Controls.RadioButton();
                // The label drops the first four characters of the bill number; a number shorter
                // than four characters makes Remove throw.
                rad.Content = bills[j + pageIndex * 3].billno.Remove(0, 4);
                rad.Tag = bills[j + pageIndex * 3];
                rad.Style = this.FindResource("rad_bill") as Style;
                if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
                {
                    // In full-keyboard mode, focus selects the bill and the arrow keys page past
                    // the ends of the visible list.
                    rad.GotFocus += Rad_GotFocus;
                    rad.PreviewKeyDown += Rad_PreviewKeyDown;
                }

                rad.Checked += Rad_Checked;
                // Each row binds the full bill number, the total with two decimals and the pay
                // time as HH:mm:ss.
                bsbBinding = new BackSettleBillBinding();
                bsbBinding.billno = bills[j + pageIndex * 3].billno;
                bsbBinding.totalconsume = bills[j + pageIndex * 3].totalconsume.ToString("0.00");
                bsbBinding.paytime = bills[j + pageIndex * 3].paytime.ToString("HH:mm:ss");
                rad.DataContext = bsbBinding;
                spBillList.Children.Add(rad);
            }
            // The first bill of the page is always selected. In full-keyboard mode this is done by
            // focusing it, queued so it runs after the new children are in place, and Rad_GotFocus
            // then checks it. Either path ends in Rad_Checked loading its details.
            if (spBillList.Children.Count > 0)
            {
                if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                    {
                        System.Windows.Input.Keyboard.Focus(spBillList.Children[0] as RadioButton);
                    }));
                }
                else
                {
                    (spBillList.Children[0] as System.Windows.Controls.RadioButton).IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Down on the last button of the page or Up on the first runs the paging handlers with
        /// null arguments, which they do not read. The key is not marked handled.
        /// </summary>
        private void Rad_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                var ctl = (sender as RadioButton);
                var lastCtl = spBillList.Children[spBillList.Children.Count - 1] as RadioButton;
                if (ctl == lastCtl)
                {
                    ImgDown_MouseDown(null, null);
                    ImgDown_MouseUp(null, null);
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                var ctl = (sender as RadioButton);
                var lastCtl = spBillList.Children[0] as RadioButton;
                if (ctl == lastCtl)
                {
                    ImgUp_MouseDown(null, null);
                    ImgUp_MouseUp(null, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Checking on focus makes arrow-key movement change the selected bill.
        /// </summary>
        private void Rad_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var ctl = sender as RadioButton;
            ctl.IsChecked = true;
        }
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            // Tag holds the bill object that LoadBills attached to this button.
            bill = ((RadioButton)sender).Tag as bill;
            if (bill != null)
            {
                // The table number is written onto the bill so the reason window receives it with
                // the bill.
                bill.tableno = _tableno;
                billno = bill.billno;
                billid = bill.billid.ToString();
            }
            if (bill != null && bill.billdetailed != null)
            {
                // When billdetailed is null, the grid keeps the rows of the previously selected
                // bill.
                dgBillInfo.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new delegateLoadBillInfo(LoadBillInfo), bill.billdetailed);
            }
            if (bill != null)
            {
                lblPmname.Text = bill.pmname;
            }
        }

        private delegate void delegateLoadBillInfo(List<BillDetailInfo> billInfo);
        /// <summary>
        /// Maps each detail line to a grid row. czcount wins whenever it is non-zero: count 2 with
        /// czcount -1 shows -1.
        /// </summary>
        private void LoadBillInfo(List<BillDetailInfo> billInfo)
        {
            List<BillInfoBind> billRows = new List<BillInfoBind>();
            BillInfoBind bind;
            foreach (BillDetailInfo bi in billInfo)
            {
                bind = new BillInfoBind();
                bind.value1 = bi.dishesname;
                if (bi.czcount != 0)
                {
                    bind.value2 = bi.czcount;
                }
                else
                {
                    bind.value2 = bi.count;
                }
                bind.value3 = bi.sendtime.ToString("HH:mm:ss");
                bind.value4 = bi.useepname;
                billRows.Add(bind);
            }
            // The grid's DataContext is replaced as a whole list each time.
            dgBillInfo.DataContext = billRows;
            bind = new BillInfoBind();
            billRows=new List<BillInfoBind>();
        }
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected bill with a bill number. The modal reason window gets the main
            // window, this window and the bill.
            if (bill != null && !string.IsNullOrEmpty(bill.billno))
            {
                var BackSettleAccountReasonwindow = new BackSettleAccountReason(this._winMain, this, this.bill)
                {
                    Owner = this.Owner,
                    ShowInTaskbar = false
                };
                BackSettleAccountReasonwindow.ShowDialog();
            }
            else
            {
                Toast.makeText(this.gdBackSettleAccountDetail, System.Windows.Application.Current.TryFindResource("str_Pleaseselectthebilltobereversed").ToString()).show();
            }
        }
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void WriteLog(string content)
        {
            // Every log line from this window is filed under the str_Checkoutrecersed resource
            // text.
            Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Checkoutrecersed").ToString(), content);
        }

        /// <summary>
        /// Clears the bill buttons and drops references when the window unloads; any exception is
        /// swallowed.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                spBillList.Children.Clear();
                dgBillInfo = null;
                bill = null;
                rad = null;
                bsbBinding = null;
                listBill = null;
                _winMain = null;
            }
            catch (Exception)
            {
            }
        }

    }

    /// <summary>
    /// Row for the detail grid: value1 is the dish name, value2 the quantity, value3 the send time
    /// and value4 the useepname.
    /// </summary>
    public class BillInfoBind
    {
        public string value1 { get; set; }
        public double value2 { get; set; }
        public string value3 { get; set; }

        public string value4 { get; set; }
    }

    /// <summary>
    /// Returns "red" when the value's text starts with "-" and an empty string otherwise, so
    /// negative numbers can be coloured.
    /// </summary>
    public class MyColorConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = value.ToString();
            try
            {
                if (text.StartsWith("-"))
                {
                    return "red";
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// One-way only; ConvertBack always returns an empty string.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "";
        }
    }
}
