/*
 * Lists the current shift's settled bills page by page, lets the cashier search and filter them,
 * and, for the selected bill, reverses the checkout or reprints receipts, checkout bills and
 * invoices. Searches, paging and mode changes all go through GetBillViewModelBind, which queries
 * the bill service and hands the rows to Bind. Bind builds one BillControl per bill and selects
 * the first one. BindDetail and Bill_Click keep currentClick on the selected card, and the action
 * handlers read that card's Tag. Reversal results reach the host by reflection on methods looked
 * up by name, so Register must supply the host first.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.upgrade;
using PelvaVia.Catering.UIs.PublicForms;
using MsgBox = PelvaVia.Catering.UIs.PublicForms.MsgBox;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using SplitInvoiceReminder = PelvaVia.Catering.UIs.WpfPos.MessageReminder.Report.SplitInvoiceReminder;
using SplitInvoiceWindow = PelvaVia.Catering.UIs.WpfPos.Operate.SplitInvoiceWindow;
using InvoiceReminderWindow = PelvaVia.Catering.UIs.WpfPos.Invoice.InvoiceReminderWindow;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BackCheckout
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "BackCheckout")]
    [ExportMetadata("PluginType", "ShortcutMenu")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class MainControl : UserControl, IPlugger
    {
        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluggerName { get; set; } = "BackCheckout";

        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginType { get; set; } = "ShortcutMenu";

        /// <summary>
        /// Delegate type used only to queue LoadedVoid on the dispatcher from the Loaded handler.
        /// </summary>
        delegate void DelegateLoaded();
        /// <summary>
        /// Zero-based page number. GetBillViewModelBind sends pageIndex + 1, so page 0 here is page
        /// 1 to the service. New searches reset it to 0, and Top_Click and Bottom_Click move it by
        /// one.
        /// </summary>
        private int pageIndex;     //分页当前页
        /// <summary>
        /// Bills per page. It is set once in LoadedVoid from the list panel height and sent
        /// unchanged as the request limit.
        /// </summary>
        private int pageSize;     //分页一页数量
        /// <summary>
        /// Total pages reported by the service, or 1 when the query fails. Bottom_Click stops at
        /// pageCount - 1.
        /// </summary>
        private int pageCount;    //分页总共页数
        /// <summary>
        /// Card whose bill is shown in the detail pane. Bind points it at the first card and
        /// BindDetail at each later pick. The checkout and reprint handlers read its Tag as the
        /// bill to act on.
        /// </summary>
        BillControl currentClick;//当前选中的单据control
        /// <summary>
        /// Number of table-name suggestions now in gdTableName, set by Search_TextChanged. It
        /// bounds the Down key in Search_PreviewKeyDown.
        /// </summary>
        private int tableNameCount;//下拉选框的总数
        /// <summary>
        /// Index into gdTableName.Children of the highlighted suggestion. It is reset to 0 whenever
        /// the list is rebuilt, and Enter uses it to pick that label.
        /// </summary>
        private int selectTableNameIndex;//下拉选框当前选择的
        /// <summary>
        /// 插件宿主
        /// </summary>
        public IPluginHost _host;
        /// <summary>
        /// 虚拟键盘
        /// </summary>
        private Popup popupKeyboards;

        /// <summary>
        /// 构造方法
        /// </summary>
        public MainControl()
        {
            InitializeComponent();
            // LoadedVoid is queued with BeginInvoke instead of running inside this handler, so it
            // runs after the Loaded event returns. It then reads ActualWidth and ActualHeight from
            // the laid-out control.
            Loaded += (s, e) =>
            {
                this.Dispatcher.BeginInvoke(new DelegateLoaded(LoadedVoid));
            };
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void LoadedVoid()
        {
            // The payment and phone boxes take the detail pane width less 250. With billDetail 800
            // wide, both become 550 wide.
            tb_payment.Width = billDetail.ActualWidth - 250;
            tb_phone.Width = billDetail.ActualWidth - 250;
            // Page size is how many 130-unit cards fit in the list height, and the cast drops the
            // remainder. A 650-high panel gives 5, a 700-high panel also gives 5, and a panel
            // under 130 gives 0.
            pageSize = (int)(sp_billList.ActualHeight / 130);
            // The first load runs on a worker thread. GetBillViewModelBind gets back to the UI
            // thread through Dispatcher.Invoke before it touches any control.
            Task.Factory.StartNew(() =>
            {
                //加载单据信息
                GetBillViewModelBind();
            });

            //判断是否使用原生键盘 1是 0不是
            if (Public.isFullKeyboard == false)
            {
                //加载键盘
                CreateKeyboards(search); //加载虚拟键盘
            }
            else
            {
                // With the native keyboard no popup is built, so popupKeyboards stays null. Each
                // later use either checks Public.isFullKeyboard first or tests the popup for null.
                search.Focus();
            }
        }

        /// <summary>
        /// 当前插件为Control对象
        /// </summary>
        /// <returns></returns>
        public ContentControl GetContentControl()
        {
            // Returns the control itself, so the plugin object and its visible content are the
            // same instance.
            return this;
        }

        /// <summary>
        /// 加载插件时调用
        /// </summary>
        /// <param name="host"></param>
        public void Register(IPluginHost host)
        {
            // The stored host is the target of the reflection calls in CheckOut_Click, so a
            // checkout reversal needs Register to have run first.
            _host = host;
        }

        /// <summary>
        /// 卸载插件时调用
        /// </summary>
        public void Unregister()
        {
            // A repeated Unregister, or one without a prior Register, does nothing.
            if (_host == null) { return; }
            // Clears this control's DataContext before the host reference is dropped.
            this.DataContext = null;
            _host = null;
        }

        /// <summary>
        /// 插件命令名称字符串
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 插件命令列表
        /// </summary>
        public List<PluginCommand> Commands { get; private set; }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="cmd"></param>
        public void Execute(string cmd)
        {
        }

        /// <summary>
        /// 加载菜单页面所需相关数据
        /// </summary>
        /// <param name="obj"></param>
        public void Register(params object[] obj)
        {
        }

        /// <summary>
        /// 点击文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            // Any exception here, from the casts or from the suggestion lookup, is swallowed by
            // the empty catch.
            try
            {
                (sender as TextBox).Focus();

                //如果虚拟键盘还没打开过，需要弹出虚拟键盘
                if (!Public.isFullKeyboard)
                {
                    // The keyboard opens only when it is closed. If it is already open, the
                    // mouse-up is left unhandled and the popup stays as it is.
                    if (!popupKeyboards.IsOpen)
                    {
                        if (e != null)
                        {
                            // Marking the event handled stops further routing of this mouse-up
                            // while the keyboard opens.
                            e.Handled = true;
                        }
                        OpenKeyboards(sender as TextBox);
                    }
                }

                // Re-runs the table-name lookup for the text already in the box. In rb_ztm mode,
                // clicking back into the field shows the suggestions again without typing.
                Search_TextChanged(null, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 输入框失去焦点时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving the search box closes the virtual keyboard. CloseKeyboards copes with a
                // popup that was never built.
                CloseKeyboards();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 搜索键盘按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                //按回车检索
                if (e.Key == Key.Return)
                {
                    // Enter always starts from the first page.
                    pageIndex = 0;
                    // In rb_ztm mode with the suggestion list showing, Enter picks the highlighted
                    // label instead of searching the raw text. tableName_Click then copies that
                    // label into the box and runs the search.
                    if (rb_ztm.IsChecked.Value && bdTableName.Visibility == Visibility.Visible)
                    {
                        tableName_Click(gdTableName.Children[selectTableNameIndex], e as System.Windows.Input.KeyEventArgs);
                    }
                    else
                    {
                        // The string sender is not "filter", so a single bill-number hit can go
                        // straight to checkout inside SearchButton_Click.
                        SearchButton_Click("searchEnter", null);
                    }
                }
                else if (e.Key == Key.Up)
                {
                    // Up stops at the first suggestion. The old label is reset to white, the index
                    // moves, and the new label gets the highlight color.
                    if (selectTableNameIndex > 0)
                    {
                        (gdTableName.Children[(int)selectTableNameIndex] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                        selectTableNameIndex--;
                        (gdTableName.Children[(int)selectTableNameIndex] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#aaaaaa"));
                        // Scrolls so the highlighted label sits at the top. The label's position
                        // relative to the viewer plus the current offset gives its position in the
                        // content. A label 90 below the viewer top at offset 30 scrolls the viewer
                        // to 120.
                        double height = svTableName.VerticalOffset;
                        Point pt0 = new Point(0, height);
                        Point pt1 = gdTableName.Children[(int)selectTableNameIndex].TransformToVisual(svTableName).Transform(pt0);
                        svTableName.ScrollToVerticalOffset(pt1.Y);
                    }
                }
                else if (e.Key == Key.Down)
                {
                    // Down stops at the last suggestion, using the count stored when the list was
                    // built.
                    if (selectTableNameIndex < tableNameCount - 1)
                    {
                        (gdTableName.Children[(int)selectTableNameIndex] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                        selectTableNameIndex++;
                        (gdTableName.Children[(int)selectTableNameIndex] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#aaaaaa"));
                        // Uses the same scroll calculation as the Up branch.
                        double height = svTableName.VerticalOffset;
                        Point pt0 = new Point(0, height);
                        Point pt1 = gdTableName.Children[(int)selectTableNameIndex].TransformToVisual(svTableName).Transform(pt0);
                        svTableName.ScrollToVerticalOffset(pt1.Y);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 点击查询单据按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // e is null when code calls this method rather than a click. Only a real click resets
            // the page, so paging and filter calls keep the pageIndex they set.
            if (e != null)
            {
                e.Handled = true;
            }

            // Closes any open keyboard and suggestion list before querying.
            CloseKeyboards();
            bdTableName.Visibility = Visibility.Hidden;

            if (e != null)
            {
                //点击搜索按钮，则重置为第一页
                pageIndex = 0;
            }

            // Only one of the four criteria gets the search text, chosen by the checked radio
            // button; the others stay empty. With empty text all four stay empty, and only the
            // filter values narrow the query.
            string billno = "";
            string tableno = "";
            string memberno = "";

            string tableName = "";
            #region 判断是按什么来查询
            if (search.Text.Trim() != "")
            {
                if (rb_zdh.IsChecked.Value)//账单号
                {
                    billno = search.Text.Trim();
                    tableno = "";
                    tableName = "";
                    memberno = "";
                }
                else if (rb_zth.IsChecked.Value)//桌台号
                {
                    billno = "";
                    tableno = search.Text.Trim();
                    tableName = "";
                    memberno = "";
                }
                else if (rb_ztm.IsChecked.Value)//桌台名
                {
                    billno = "";
                    tableno = "";
                    tableName = search.Text.Trim();
                    memberno = "";
                }
                else if (rb_hyh.IsChecked.Value)//会员号
                {
                    billno = "";
                    tableno = "";
                    tableName = "";
                    memberno = search.Text.Trim();
                }
            }
            #endregion

            // Filter values are comma-wrapped id lists. An empty list or ",0," counts as no
            // filter. Otherwise Trim(',') in the call below strips the wrapping, so ",3,5," is
            // sent as "3,5".
            if (paymentType == "" || paymentType == ",0,")
            {
                paymentType = "";
            }
            if (mealPeriod == "" || mealPeriod == ",0,")
            {
                mealPeriod = "";
            }

            #region 执行查询
            // The price range is sent only when the filter holds exactly two entries, read as
            // minimum then maximum. Here the query runs on the calling thread, so the bill list is
            // rebuilt before the checks below.
            GetBillViewModelBind(billno, tableno, memberno, paymentType.Trim(','), mealPeriod.Trim(','), tableName, totalPrice.Count == 2 ? totalPrice : null);//账单列表
            // Auto-checkout runs CheckOut_Click at once on the bill Bind selected. It needs a
            // sender other than "filter", exactly one row, rb_zdh mode and non-empty text. A null
            // sender skips this block. Paging and table-name picks pass a plain object, so they
            // are checked too.
            if (sender != null)
            {
                if (sender.ToString() != "filter")
                {
                    // Counts the rows of the last query, taken from checkOutList in server order
                    // before sorting.
                    if (checkOutList.Distinct().ToList().Count == 1)
                    {
                        if (rb_zdh.IsChecked.Value)
                        {
                            if (search.Text.Trim().Length > 0)
                            {
                                CheckOut_Click(null, null);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 点击筛选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchFilter_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Closes the keyboard and suggestions before the modal filter window opens.
            CloseKeyboards();
            bdTableName.Visibility = Visibility.Hidden;

            // The filter icon shows its _1 image while the dialog is open and returns to _0
            // afterwards.
            searchFilter.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/filter_1.png", UriKind.Relative));
            // The dialog gets the current meal period, payment type and price range, and this
            // control's height less 40.
            BillFilterWindow billFilter = new BillFilterWindow(ActualHeight - 40, mealPeriod, paymentType, totalPrice);
            billFilter.Owner = Window.GetWindow(this);
            billFilter.ShowDialog();
            // The three filter fields are copied back on every close. Only CloseType "1" searches
            // now; otherwise the values apply to the next search.
            mealPeriod = billFilter.MealPeriod;
            paymentType = billFilter.PaymentType;
            totalPrice = billFilter.TotalPrice;
            searchFilter.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/filter_0.png", UriKind.Relative));
            // The page is reset even when no search follows.
            pageIndex = 0;
            if (billFilter.CloseType == "1")
            {
                // The "filter" sender keeps SearchButton_Click from auto-checking out a single
                // result.
                SearchButton_Click("filter", null);
            }
        }

        /// <summary>
        /// 输入框键盘焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// 检索输入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Suggestions are built only in rb_ztm mode. Other modes ignore typing and search on
            // Enter or the button.
            if (rb_ztm.IsChecked.Value)
            {
                if (search.Text.Trim() == "")
                {
                    bdTableName.Visibility = Visibility.Hidden;
                }
                else
                {
                    // The list is rebuilt from scratch on every text change, with one service call
                    // per change.
                    gdTableName.Children.Clear();
                    // The lookup sends the shift (1 when it is null), the login, the business date
                    // as yyyy-MM-dd and the trimmed text. Results are used only with code "0" and
                    // a non-empty list.
                    var resultList = new UpgradeAndSearchService().GetBillTableNameList(int.Parse(Public.Shift == null ? "1" : Public.Shift), Public.LoginNo, Public.paydate.ToString("yyyy-MM-dd"), search.Text.Trim(), false);
                    if (resultList != null)
                    {
                        if (resultList.code == "0")
                        {
                            if (resultList.list != null)
                            {
                                if (resultList.list.Count > 0)
                                {
                                    foreach (String i in resultList.list)
                                    {
                                        // Each suggestion is a Label whose Content is the table
                                        // name. tableName_Click reads it back and the key handler
                                        // recolors it, so the children must stay Labels.
                                        Label lab = new Label();
                                        lab.Content = i;
                                        lab.FontSize = 20;
                                        lab.MouseLeftButtonUp += tableName_Click;
                                        lab.TouchDown += tableName_Click;
                                        gdTableName.Children.Add(lab);
                                    }
                                }
                            }
                        }
                    }
                    if (gdTableName.Children.Count > 0)
                    {
                        // tableNameCount is set from the suggestions. An empty result clears the
                        // count and hides the list.
                        tableNameCount = gdTableName.Children.Count;
                        // The first suggestion starts highlighted, so Enter right after typing
                        // picks it.
                        selectTableNameIndex = 0;
                        (gdTableName.Children[0] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#aaaaaa"));
                        // The list takes the search border's width, a fixed 150 height and a 415
                        // left margin. It is scrolled to the top so the highlighted first entry
                        // shows.
                        bdTableName.Width = bdsearch.ActualWidth;
                        bdTableName.Height = 150;
                        bdTableName.Margin = new Thickness(415, 0, 0, 0);
                        bdTableName.Visibility = Visibility.Visible;
                        svTableName.ScrollToTop();
                    }
                    else
                    {
                        tableNameCount = 0;
                        bdTableName.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// 台名检索支持与桌号完全一样
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableName_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The sender must be a Label, and its Content becomes the search text. e may be the
            // KeyEventArgs passed on from the Enter key.
            search.Text = (sender as Label).Content.ToString();
            bdTableName.Visibility = Visibility.Hidden;
            // The page is reset here because SearchButton_Click resets it only for a real click,
            // and this call passes no event args.
            pageIndex = 0;
            // A plain object sender would allow auto-checkout only in rb_zdh mode. Suggestions
            // exist only in rb_ztm mode, so a pick never checks out by itself.
            SearchButton_Click(new object(), null);
            // Moves the caret to the end of the picked name and returns focus to the box for more
            // typing.
            search.SelectionStart = search.Text.Length;
            search.Focus();
        }

        /// <summary>
        /// 单选按钮切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rb_zdh_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Checked can fire while the XAML is still loading, before the search box exists;
                // in that case the handler does nothing.
                if (search == null)
                {
                    return;
                }

                // Switching mode clears the text, since it belongs to the previous criterion.
                search.Text = "";
                (sender as RadioButton).IsChecked = true;

                // The placeholder label is taken from a VisualBrush in the search box resources.
                // With several brushes the last one wins. A brush that is not a VisualBrush makes
                // the cast throw into the empty catch.
                Label label = null;
                foreach (Brush brush in search.Resources.Values)
                {
                    label = ((VisualBrush)brush).Visual as Label;
                }

                // The mode is chosen by the name of the button that raised the event. Each branch
                // hides the suggestions and sets the placeholder to the "str_Pleaseenter" text
                // plus that field's resource string.
                if (((RadioButton)e.Source).Name == "rb_zdh")
                {
                    bdTableName.Visibility = Visibility.Hidden;
                    label.Content = System.Windows.Application.Current.FindResource("str_Pleaseenter").ToString() + System.Windows.Application.Current.FindResource("str_Accountnumber").ToString();
                }
                else if (((RadioButton)e.Source).Name == "rb_zth")
                {
                    bdTableName.Visibility = Visibility.Hidden;
                    label.Content = System.Windows.Application.Current.FindResource("str_Pleaseenter").ToString() + System.Windows.Application.Current.FindResource("str_tzmx_dgtch2").ToString();
                }
                else if (((RadioButton)e.Source).Name == "rb_ztm")
                {
                    bdTableName.Visibility = Visibility.Hidden;
                    label.Content = System.Windows.Application.Current.FindResource("str_Pleaseenter").ToString() + System.Windows.Application.Current.FindResource("m_2000").ToString();
                }
                else if (((RadioButton)e.Source).Name == "rb_hyh")
                {
                    bdTableName.Visibility = Visibility.Hidden;
                    label.Content = System.Windows.Application.Current.FindResource("str_Pleaseenter").ToString() + System.Windows.Application.Current.FindResource("str_Membercardnumber").ToString();
                }

                // Changing mode drops every filter and reloads page one without criteria, on the
                // UI thread.
                mealPeriod = "";
                paymentType = "";
                totalPrice = new List<string>();
                pageIndex = 0;
                GetBillViewModelBind();

            }
            catch
            {
            }
        }
        #region 获取符合规则的单据记录
        /// <summary>
        /// checkOutList holds the last query's rows in server order, and SearchButton_Click counts
        /// it for auto-checkout. billList holds the same rows sorted for display.
        /// </summary>
        private List<BackCheckOutViewModel> checkOutList = new List<BackCheckOutViewModel>();
        private List<BackCheckOutViewModel> billList = new List<BackCheckOutViewModel>();
        /// <summary>
        /// Filter state from BillFilterWindow: comma-wrapped meal period and payment id lists and a
        /// two-entry price range. All three are cleared when the search mode changes.
        /// </summary>
        private string mealPeriod = "";
        private string paymentType = "";
        private List<string> totalPrice = new List<string>();
        void GetBillViewModelBind(string billno = "", string tableno = "", string memberno = "", string paytype = "", string ptids = "", string tableName = "", List<string> totalPrice = null)
        {
            // Builds the bill query for the current shift (1 when unset), login and business date,
            // with the page size and the one-based page number.
            GetBillClass getBillClass = new GetBillClass();
            getBillClass.payshift = int.Parse(string.IsNullOrEmpty(Public.Shift) ? "1" : Public.Shift);
            getBillClass.epno = Public.LoginNo;
            getBillClass.paydate = Public.paydate.ToString("yyyy-MM-dd");
            getBillClass.limit = pageSize;//传入每页显示的条数
            getBillClass.page = pageIndex + 1;//第几页
            getBillClass.billno = billno;
            getBillClass.tableno = tableno;
            getBillClass.memberno = memberno;
            getBillClass.paytype = paytype;
            getBillClass.ptids = ptids;
            getBillClass.tableName = tableName;
            // When given, totalPrice must hold a minimum and a maximum that double.Parse accepts.
            // SearchButton_Click passes it only with exactly two entries.
            if (totalPrice != null)
            {
                getBillClass.minprice = double.Parse(totalPrice[0]);
                getBillClass.maxprice = double.Parse(totalPrice[1]);
            }

            // The previous result is replaced, not appended to. A failed query leaves an empty
            // list and shows the no-data view.
            checkOutList = new List<BackCheckOutViewModel>();

            // The service returns bills grouped in ZtBill entries. Each group's billlist is
            // flattened into one row per bill.
            ZtBillModel model = new UpgradeAndSearchService().GetBillModel_v3(getBillClass, true);

            if (model != null && model.code == "0")
            {
                // pageCount comes from the server only on success; any failure or null model sets
                // it to 1.
                pageCount = model.totalPage;
                if (model.list != null && model.list.Count > 0)
                {
                    foreach (ZtBill ztBill in model.list)
                    {
                        foreach (PelvaVia.Catering.Models.bill b1 in ztBill.billlist)
                        {
                            //解析对应数据返回实体类型数据
                            BackCheckOutViewModel viewModel = new BackCheckOutViewModel();
                            viewModel.staffmealflag = b1.staffmealflag;
                            viewModel.BillId = b1.billid;
                            viewModel.AddTime = b1.paytime;
                            viewModel.BillNumber = b1.billno;
                            viewModel.BillType = b1.notype.ToString();
                            viewModel.KcType = b1.dningtype.ToString();
                            viewModel.MealPeriodId = b1.payptid.ToString();
                            viewModel.MemberNumber = b1.memberno;
                            viewModel.Payment = b1.pmname;
                            viewModel.Money = b1.totalreceipts.ToString();
                            viewModel.TableNumber = b1.tableno;
                            viewModel.TableName = b1.tablename;
                            viewModel.PaymentList = b1.counterBillPay;
                            viewModel.printflag = b1.printflag;
                            viewModel.invoiceflag = b1.invoiceflag;
                            viewModel.channels = b1.channels;
                            viewModel.appPayInAdvanceOrder = b1.appPayInAdvanceOrder;

                            viewModel.InvoicePrice = b1.grantinvoice;
                            // PaymentId gathers every pmid with a trailing comma, then gets a
                            // leading one. Starting empty, a bill paid with pmids 3 and 7 ends up
                            // as ",3,7,".
                            foreach (PelvaVia.Catering.Models.CounterBillPay counterBillPay in b1.counterBillPay)
                            {
                                viewModel.PaymentId = viewModel.PaymentId + counterBillPay.pmid.ToString() + ",";
                            }
                            viewModel.PaymentId = "," + viewModel.PaymentId; //为了方便拼接sql语句
                            //菜品明细
                            viewModel.DishList = new List<BackCheckOutDishViewModel>();
                            // Each detail line becomes a dish row, with its send time formatted as
                            // HH:mm:ss.
                            foreach (PelvaVia.Catering.Models.BillDetailInfo distList in b1.billdetailed)
                            {
                                viewModel.DishList.Add(new BackCheckOutDishViewModel { DishName = distList.dishesname, Count = distList.count.ToString(), Date = distList.sendtime.ToString("HH:mm:ss"), UserName = distList.useepname });
                            }
                            checkOutList.Add(viewModel);
                        }
                    }
                }
            }
            else
            {
                pageCount = 1;
            }
            // Rows are shown newest payment first, whatever order the server used; billList is
            // what Bind renders.
            billList = checkOutList.OrderByDescending(c => c.AddTime).ToList();
            // Invoke blocks until Bind finishes. From the first load's worker thread it marshals
            // to the UI thread; from UI-thread callers it runs inline.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Bind();//账单列表
            }));
        }
        /// <summary>
        /// loadMode 0, the only mode used here, also selects the first card. Other values only
        /// rebuild the list.
        /// </summary>
        private void Bind(int loadMode = 0)
        {
            try
            {
                if (billList.Count > 0)
                {
                    nodata.Visibility = Visibility.Hidden;
                    data.Visibility = Visibility.Visible;
                    // Old cards are removed first, so the panel only ever holds the current page.
                    sp_billList.Children.Clear();
                    // Pager text is the one-based page over the total, e.g. "2/5" for pageIndex 1
                    // of five pages.
                    page.Content = string.Format("{0}/{1}", pageIndex + 1, pageCount);
                    bool isFirst = true;
                    foreach (PelvaVia.Catering.Models.BackCheckOutViewModel p in billList)
                    {
                        BillControl bill = new BillControl(p);
                        // loadMode 0 is a fresh load. The first card gets the thick border and becomes
                        // the selected bill, with its detail bound.
                        if (loadMode == 0 && isFirst)
                        {
                            (bill.FindName("bd") as Border).BorderThickness = new Thickness(2);
                            isFirst = false;
                        }
                        //点击账单
                        bill.MouseLeftButtonDown += Bill_Click;
                        bill.TouchDown += Bill_Click;
                        // Tag holds the view model, so Bill_Click, BindDetail and the print
                        // handlers can read the bill back from the card.
                        bill.Tag = p;
                        sp_billList.Children.Add(bill);
                    }
                    if (loadMode == 0)
                    {
                        // The first card becomes the selection for checkout and reprint at once.
                        // Its detail is bound through BeginInvoke, so it fills in after this
                        // method returns.
                        currentClick = sp_billList.Children[0] as BillControl;
                        this.billDetail.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            BindDetail(sp_billList.Children[0] as BillControl);
                        }));
                    }
                }
                else
                {
                    // With no rows, only visibility changes. Cards, currentClick and detail from
                    // the last successful bind stay in place behind the no-data view.
                    nodata.Visibility = Visibility.Visible;
                    data.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// 绑定账单详情
        /// </summary>
        private void BindDetail(BillControl control)
        {
            try
            {
                // Selection changes here, so the card bound last is the one the action buttons act
                // on.
                currentClick = control;
                var p = control.Tag as BackCheckOutViewModel;
                billDetail.DataContext = p.DishList;
                sp_payment.Visibility = Visibility.Visible;
                tb_payment.Text = p.Payment;
                // The phone row is hidden only for an exactly empty member number.
                if (p.MemberNumber == "")
                {
                    sp_phone.Visibility = Visibility.Collapsed;
                }
                else
                {
                    sp_phone.Visibility = Visibility.Visible;
                    tb_phone.Text = p.MemberNumber;
                }
                //绘制按钮状态
                InitRepPint(p);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 点击订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bill_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                CloseKeyboards();
                bdTableName.Visibility = Visibility.Hidden;

                //设置账单选中的相关样式、绑定账单详情
                foreach (BillControl data in sp_billList.Children)
                {
                    // Cards are matched by bill number, not by reference. A matching card gets the
                    // selected border and its detail is bound; all others get the plain 1-wide
                    // border.
                    if ((data.Tag as BackCheckOutViewModel).BillNumber == ((sender as BillControl).Tag as BackCheckOutViewModel).BillNumber)
                    {
                        var test = data.FindName("bd") as Border;
                        test.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        test.BorderThickness = new Thickness(2);
                        BindDetail(data);
                    }
                    else
                    {
                        Border sv = data.FindName("bd") as Border;
                        sv.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb"));
                        sv.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 点击账单向上按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ((Image)sender).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/top_1.png", UriKind.Relative));
            // Re-runs the current search with a plain object sender and no event args, keeping
            // text, mode and filters without resetting the page. At page 0 nothing happens.
            if (pageIndex > 0)
            {
                pageIndex--;
                SearchButton_Click(new object(), null);
            }
        }

        /// <summary>
        /// 点击账单向下按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bottom_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ((Image)sender).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/bottom_1.png", UriKind.Relative));
            // A next page exists only while pageIndex < pageCount - 1. With 5 pages, the index
            // stops at 4.
            if (pageIndex < pageCount - 1)
            {
                pageIndex++;
                SearchButton_Click(new object(), null);
            }
        }

        /// <summary>
        /// 切换页面加载切换图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_DownClick(object sender, RoutedEventArgs e)
        {
            // Press shows the arrow's _0 image; click and mouse leave restore the _1 image.
            if (e != null)
            {
                e.Handled = true;
            }
            ((Image)sender).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/top_0.png", UriKind.Relative));
        }

        /// <summary>
        /// 切换页面加载切换图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bottom_DownClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ((Image)sender).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/bottom_0.png", UriKind.Relative));
        }

        /// <summary>
        /// 鼠标超过后的样式改变相关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/top_1.png", UriKind.Relative));
        }

        /// <summary>
        /// 鼠标超过后的样式改变相关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bottom_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/BackCheckOut/bottom_1.png", UriKind.Relative));
        }

        /// <summary>
        /// 创建虚拟键盘
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            try
            {
                // Built once per load and only when the virtual keyboard is used. The popup opens
                // just below the search box, offset by its height, and is added to the grid so it
                // belongs to this control's tree.
                popupKeyboards = new Popup();
                popupKeyboards.AllowsTransparency = true;
                popupKeyboards.Placement = PlacementMode.RelativePoint;
                popupKeyboards.PlacementTarget = this.search;
                popupKeyboards.VerticalOffset = this.search.ActualHeight;
                popupKeyboards.HorizontalOffset = 0;
                popupKeyboards.PopupAnimation = PopupAnimation.None;
                popupKeyboards.IsOpen = false;
                // The keyboard types into the text box passed in and raises Close, which shuts the
                // popup.
                KeyBoards keyboards = new KeyBoards(textBox);
                keyboards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
                popupKeyboards.Child = keyboards;
                this.grid.Children.Add(popupKeyboards);
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// 打开虚拟键盘
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            try
            {
                //判断是否使用原生键盘 1是 0不是
                if (Public.isFullKeyboard == true)
                {
                    return;
                }

                //设置先把虚拟键盘的IsOpen设置为false再设置为true，保证
                popupKeyboards.IsOpen = false;
                popupKeyboards.IsOpen = true;
                // StaysOpen follows keyboard focus. While the box holds focus the popup survives
                // clicks elsewhere; without focus it closes on the first outside click.
                popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// 关闭虚拟键盘
        /// </summary>
        private void CloseKeyboards()
        {
            try
            {
                // The popup is null when the native keyboard is used, so callers may invoke this
                // freely.
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }

        }

        /// <summary>
        /// 关闭虚拟键盘事件
        /// </summary>
        void KeyBoards_Close()
        {
            // Called from the keyboard's Close event.
            CloseKeyboards();
        }

        /// <summary>
        /// 点击反结账按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckOut_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            CloseKeyboards();
            bdTableName.Visibility = Visibility.Hidden;

            // Nothing can be reversed when the list panel holds no cards.
            if (sp_billList.Children.Count == 0)
            {
                return;
            }

            if (currentClick != null)
            {
                var viewModel = currentClick.Tag as BackCheckOutViewModel;
                //删除现金零头
                try
                {
                    // The local cash-change record for this bill is deleted before the reversal
                    // starts, even if it is later cancelled. Failures here are ignored.
                    FileUtil.DeletePayment(viewModel.BillNumber);
                }
                catch (Exception)
                { }
                // Bills with a BillType other than "0" go through KC, which reverses the order on
                // the server. BillType "0" asks for a reason and passes the view model to the
                // host.
                if (viewModel.BillType != "0")
                {
                    string msg;
                    if (KC(viewModel, out msg))
                    {
                        // The host is called by reflection on its method name; if its type has no
                        // public BackCheckOutKC, nothing happens. The menu and coupon lists passed
                        // are the fields KC just filled, so KC must run first.
                        var method = _host.GetType().GetMethod("BackCheckOutKC");
                        if (method != null)
                        {
                            method.Invoke(_host, new object[] { getMenuByTableModelList, couponList, viewModel.staffmealflag });
                        }
                    }
                    else
                    {
                        // An empty message means the remark window was cancelled or authorization
                        // was not granted, so nothing is shown.
                        if (msg != "")
                        {
                            var methodInfo = _host.GetType().GetMethod("ShowMessage");
                            if (methodInfo != null)
                            {
                                methodInfo.Invoke(_host, new object[] { msg });
                            }
                        }
                    }
                }
                else
                {
                    // The reason window gets a bill built from the view model's id, number,
                    // payment name, payments and advance-order flag.
                    BackSettleAccountReason backReason = new BackSettleAccountReason(new PelvaVia.Catering.Models.bill { appPayInAdvanceOrder = viewModel.appPayInAdvanceOrder, billid = viewModel.BillId, billno = viewModel.BillNumber, pmname = viewModel.Payment, counterBillPay = viewModel.PaymentList });
                    backReason.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                    backReason.Background.Opacity = 0.7;
                    backReason.Owner = Window.GetWindow(this);
                    backReason.ShowInTaskbar = false;
                    // Only a true dialog result reaches the host's BackCheckOutZC.
                    if (backReason.ShowDialog().Value)
                    {
                        var methodInfo = _host.GetType().GetMethod("BackCheckOutZC");
                        if (methodInfo != null)
                        {
                            methodInfo.Invoke(_host, new object[] { viewModel });
                        }
                    }
                }


                // Focus returns to the search box whatever the outcome.
                search.Focus();
            }
        }

        /// <summary>
        /// 判断是否开台
        /// </summary>
        /// <param name="viewModel"></param>
        bool KC(BackCheckOutViewModel viewModel, out string msg)
        {
            // Filled by the remark window's OnSuccessed callback before ShowDialog returns, then
            // sent with the server call.
            string BackSettleAccountRemark = "";
            BackSettleAccountKCWindow backReason = new BackSettleAccountKCWindow(viewModel.BillNumber)
            {
                Background =
                {
                    Opacity = 0.7
                },
                Owner = Window.GetWindow(this),
                ShowInTaskbar = false
            };
            backReason.OnSuccessed += delegate (string Remarks)
            {
                BackSettleAccountRemark = Remarks;
            };
            // Cancelling the remark window ends the reversal silently, with an empty message.
            if (!backReason.ShowDialog().Value)
            {
                msg = "";
                return false;
            }
            string code;
            // With the BackCheckingOut privilege, the server call goes out with no authorization
            // number. Otherwise authorization is requested through Authorizations first.
            if (new BackCheckOutService().ValidatePrivilege("BackCheckingOut"))
            {
                // Returns the order's dishes, plus the result code, message and coupons as out
                // parameters. Success means the code is in BackCheckOutService.codeArray. On
                // failure msg carries the service's text for CheckOut_Click to show.
                getMenuByTableModelList = new BackCheckOutService().ApifastFoodCounterCheckout(viewModel.BillNumber, "", BackSettleAccountRemark, viewModel.KcType, viewModel.appPayInAdvanceOrder, out code, out msg, out couponList);
                if (BackCheckOutService.codeArray.Contains(code))
                {
                    return true;
                }
                return false;
            }
            // Authorization is requested for FastFoodClass.KCtableNo. Whatever type comes back,
            // the request carries accreditNo from AuthorizationReturnsCls.
            if (Authorizations(FastFoodClass.KCtableNo, "", "BackCheckingOut"))
            {
                if (AuthorizationReturnsCls.type == 0)
                {
                    getMenuByTableModelList = new BackCheckOutService().ApifastFoodCounterCheckout(viewModel.BillNumber, AuthorizationReturnsCls.accreditNo, BackSettleAccountRemark, viewModel.KcType, viewModel.appPayInAdvanceOrder, out code, out msg, out couponList);
                }
                else
                {
                    getMenuByTableModelList = new BackCheckOutService().ApifastFoodCounterCheckout(viewModel.BillNumber, AuthorizationReturnsCls.accreditNo, BackSettleAccountRemark, viewModel.KcType, viewModel.appPayInAdvanceOrder, out code, out msg, out couponList);
                }
                if (BackCheckOutService.codeArray.Contains(code))
                {
                    return true;
                }
                return false;
            }
            // A declined authorization also ends silently, with an empty message.
            msg = "";
            return false;
        }

        #region  授权
        /// <summary>
        /// Result of the latest Authorizations call, replaced on each call. KC reads type and
        /// accreditNo from it right after the dialog closes.
        /// </summary>
        PelvaVia.Catering.Models.Requests.AuthorizationRequestsClass AuthorizationReturnsCls = new PelvaVia.Catering.Models.Requests.AuthorizationRequestsClass()
        {
        };


        /// <summary>
        /// 获取授权
        /// </summary>
        /// <param name="tablenos">堂食操作，提交桌号，账单明细ID列表（外卖消费账单、外卖账单账单）</param>
        /// <param name="ibillbackdetailed">账单明细ID（堂食账单）</param>
        /// <param name="privilegeno">权限码</param>
        bool Authorizations(string tablenos, string ibillbackdetailed, string privilegeno)
        {
            // Logs the request parameters before the dialog and the returned authorization after
            // it, under the same resource-string title.
            new BackCheckOutService().WriteLog(System.Windows.Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), string.Format("Authorizations-开始 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4}",
                1, tablenos,
                ibillbackdetailed, privilegeno, 1));

            // Modal authorization window for the given privilege code, kept on top and hidden from
            // the taskbar.
            PelvaVia.Catering.UIs.PublicForms.AuthorizationWindow auth = new AuthorizationWindow(1, tablenos,
                ibillbackdetailed, privilegeno, 1, System.Windows.Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
            auth.Topmost = true;
            auth.ShowInTaskbar = false;
            auth.Background.Opacity = 0.7;
            bool responses = auth.ShowDialog().Value;
            // The window's result object is stored whatever the dialog returned. When it is null,
            // only the dialog result is logged.
            AuthorizationReturnsCls = auth.AuthorizationRequestsCls;
            if (AuthorizationReturnsCls != null)
            {
                new BackCheckOutService().WriteLog(System.Windows.Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(),
                    string.Format("Authorizations-结束 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4};accreditNo:{5},accreditType:{6},pvno:{7},tableno:{8},type:{9},re:{10}",
                    1, tablenos,
                ibillbackdetailed, privilegeno, 1, AuthorizationReturnsCls.accreditNo, AuthorizationReturnsCls.accreditType, AuthorizationReturnsCls.pvno, AuthorizationReturnsCls.tableno, AuthorizationReturnsCls.type, responses.ToString()));
            }
            else
            {
                new BackCheckOutService().WriteLog(System.Windows.Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), string.Format("Authorizations-结束{0}", responses));
            }
            return responses;
        }
        #endregion

        /// <summary>
        /// 绘制按钮
        /// </summary>
        /// <param name="model"></param>
        private void InitRepPint(BackCheckOutViewModel model)
        {
            // Sets the three action buttons from backgroundType and the bill. In mode 0, invoice
            // reprint needs the global invoice switch on and a bill number not starting with "2".
            // Receipt reprint needs a non-zero printflag and BillType "0", and checkout reprint is
            // on. For example, bill "1005" with printflag 1 and BillType "0" under switch 1
            // enables all three. Any other mode leaves the buttons as the previous bill set them.
            if (Public.backgroundType == 0)
            {
                if (Public.invoiceflag == 1)
                {
                    if (model.BillNumber.Substring(0, 1) == "2")
                    {
                        SetRadioButtomEnabled(Btn_byInvoice, false);
                    }
                    else
                    {
                        SetRadioButtomEnabled(Btn_byInvoice, true);
                    }
                }
                else
                {
                    SetRadioButtomEnabled(Btn_byInvoice, false);
                }

                if (model.printflag == 0)
                {
                    SetRadioButtomEnabled(btn_byyj, false);
                }
                else
                {
                    if (model.BillType != "0")
                    {
                        SetRadioButtomEnabled(btn_byyj, false);
                    }
                    else
                    {
                        SetRadioButtomEnabled(btn_byyj, true);
                    }
                }

                SetRadioButtomEnabled(btn_byjz, true);
            }
            else if (Public.backgroundType == 1 || Public.backgroundType == 2)
            {
                //判断连接中心后台的门店后台是否允许补打小票
                if (model.channels == 4)
                {
                    // In modes 1 and 2, a bill with channels 4 disables all three buttons.
                    SetRadioButtomEnabled(btn_byyj, false);
                    SetRadioButtomEnabled(btn_byjz, false);
                    SetRadioButtomEnabled(Btn_byInvoice, false);
                }
                else
                {
                    //判断是否允许补打发票
                    if (model.invoiceflag == 1)//账单已补打
                    {
                        // Here the invoice rule checks the bill's own invoiceflag instead of its
                        // number. An invoiced bill (1) keeps the button off whatever the global
                        // switch says; otherwise the switch decides.
                        SetRadioButtomEnabled(Btn_byInvoice, false);
                    }
                    else
                    {
                        if (Public.invoiceflag == 1)//允许补打
                        {
                            SetRadioButtomEnabled(Btn_byInvoice, true);
                        }
                        else
                        {
                            SetRadioButtomEnabled(Btn_byInvoice, false);
                        }
                    }

                    if (model.printflag == 0)
                    {
                        SetRadioButtomEnabled(btn_byyj, false);
                    }
                    else
                    {
                        if (model.BillType != "0")
                        {
                            SetRadioButtomEnabled(btn_byyj, false);
                        }
                        else
                        {
                            SetRadioButtomEnabled(btn_byyj, true);
                        }
                    }

                    SetRadioButtomEnabled(btn_byjz, true);
                }
            }
        }

        /// <summary>
        /// 补打小票
        /// </summary>
        private void Btn_byyj_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Acts on currentClick and builds a request of type 1 with printtype 0 from its
                // bill.
                var viewModel = currentClick.Tag as BackCheckOutViewModel;
                int languageID = 0;
                PelvaVia.Catering.Models.Requests.BillPrintRequests bill = new PelvaVia.Catering.Models.Requests.BillPrintRequests();
                bill.billId = viewModel.BillId;
                bill.computerip = Public.LocalIpV4HostIP;
                bill.epno = Public.LoginNo;
                bill.billno = viewModel.BillNumber;
                bill.billtype = int.Parse(viewModel.BillType);
                bill.type = 1;
                bill.printtype = 0;

                // With preprinttype 2 the user first picks a language from
                // Public.preprintlanguage; closing that dialog cancels the print.
                if (Public.preprinttype == 2)
                {
                    LanguageChoice result = new LanguageChoice(Public.preprintlanguage)
                    {
                        Topmost = true,
                        Background =
                        {
                            Opacity = 0.7
                        },
                        ShowInTaskbar = false
                    };
                    result.OnSuccessed += delegate (int languageid)
                    {
                        languageID = languageid;
                    };
                    if (!result.ShowDialog().Value)
                    {
                        return;
                    }
                    bill.printlanguageid = languageID;
                }

                // Bills whose number starts with "2" go to the take-out print call with only the
                // number and terminal IP, so the request and language above are not used for them.
                if (viewModel.BillNumber.Substring(0, 1) == "2")
                {
                    PelvaVia.Catering.Models.Requests.TakeOutFoodPrintAMealbtnClass takeAMealbtn = new TakeOutFoodPrintAMealbtnClass();
                    takeAMealbtn.orderid = "";
                    takeAMealbtn.billno = viewModel.BillNumber;
                    takeAMealbtn.computerip = Public.LocalIpV4HostIP;
                    DoBillPrint(takeAMealbtn, "takeOutFoodBillCheckOutPrint");
                }
                else
                {
                    // The advance-order flag is passed as IsOss and decides how DoBillPrint
                    // produces the receipt.
                    DoBillPrint(bill, "billPrint", viewModel.appPayInAdvanceOrder);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 重打结账单
        /// </summary>
        private void Btn_byjz_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The authorization dialog appears only when the login's privilege list lacks
                // reprintBill, since || stops at the first true.
                if (Public.PrivilegeList.Where(o => o.pvno == "reprintBill").Count() > 0 || Authorizations("", "", "reprintBill"))
                {
                    var viewModel = currentClick.Tag as BackCheckOutViewModel;
                    int languageID = 0;
                    PelvaVia.Catering.Models.Requests.BillPrintRequests bill = new PelvaVia.Catering.Models.Requests.BillPrintRequests();
                    bill.billId = viewModel.BillId;
                    bill.billtype = int.Parse(viewModel.BillType);
                    bill.computerip = Public.LocalIpV4HostIP;
                    bill.billno = viewModel.BillNumber;
                    bill.epno = Public.LoginNo;
                    // type is 2 here and 1 in Btn_byyj_Click. DoBillPrint maps 1 to report type 2
                    // and anything else to 3 for advance orders.
                    bill.type = 2;
                    bill.printtype = 0;
                    // Language choice here uses the checkout print settings rather than the
                    // pre-print ones.
                    if (Public.checkprinttype == 2)
                    {
                        LanguageChoice result = new LanguageChoice(Public.checkprintlanguage)
                        {
                            Topmost = true,
                            Background =
                            {
                                Opacity = 0.7
                            },
                            ShowInTaskbar = false
                        };
                        result.OnSuccessed += delegate (int languageid)
                        {
                            languageID = languageid;
                        };
                        if (!result.ShowDialog().Value)
                        {
                            return;
                        }

                        bill.printlanguageid = languageID;
                    }
                    if (viewModel.BillNumber.Substring(0, 1) == "2")
                    {
                        PelvaVia.Catering.Models.Requests.TakeOutFoodPrintAMealbtnClass takeAMealbtn = new TakeOutFoodPrintAMealbtnClass();
                        takeAMealbtn.orderid = "";
                        takeAMealbtn.billno = viewModel.BillNumber;
                        takeAMealbtn.computerip = Public.LocalIpV4HostIP;
                        DoBillPrint(takeAMealbtn, "takeOutFoodBillCheckOutPrint");
                    }
                    else
                    {
                        DoBillPrint(bill, "billPrint", viewModel.appPayInAdvanceOrder, viewModel.InvoicePrice);
                    }
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="objecttype"></param>
        /// <param name="methodtype">billPrint  或者 takeOutFoodBillCheckOutPrint</param>
        void DoBillPrint(object objecttype, string methodtype, int IsOss = 0,double invoicePrice = 0)
        {
            try
            {
                string msg = "";
                string code = "";
                // objecttype must match methodtype: a BillPrintRequests for "billPrint", otherwise
                // a TakeOutFoodPrintAMealbtnClass, or the cast throws into the catch below.
                if (methodtype == "billPrint")
                {
                    ApiModel result1 = null;
                    PelvaVia.Catering.Models.Requests.BillPrintRequests bill = (PelvaVia.Catering.Models.Requests.BillPrintRequests)objecttype;
                    // IsOss 0 prints through the operate service. IsOss 1 first fetches the bill's
                    // detail file URL for the schema and organization, then prints that file as a
                    // report. Any other value sends nothing and leaves code empty.
                    if (IsOss == 0)
                    {
                        result1 = new PelvaVia.Catering.Service.Operate.OperateService().GetBillPrintService(bill, true);
                    }
                    else if (IsOss == 1)
                    {
                        PelvaVia.Catering.Models.Report.Omp.Omp_Zdmx_Report_RequestModel requstModel = new PelvaVia.Catering.Models.Report.Omp.Omp_Zdmx_Report_RequestModel();
                        requstModel.schema = PelvaVia.Catering.Commons.Public.schema;
                        requstModel.ognid = PelvaVia.Catering.Commons.Public.ognId;
                        requstModel.billid = (objecttype as PelvaVia.Catering.Models.Requests.BillPrintRequests).billId;
                        var fileOSSUrl = new PelvaVia.Catering.Service.Report.OmpReportService().GetZdmxOssData(requstModel);
                        // reportType is 2 for a request of type 1 and 3 for anything else.
                        result1 = new PelvaVia.Catering.Service.Report.ReportService().Print(new PelvaVia.Catering.Models.Report.Omp.Omp_Print_Report_RequestModel
                        {
                            reportType = (objecttype as PelvaVia.Catering.Models.Requests.BillPrintRequests).type == 1 ? 2 : 3,
                            computerIp = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP,
                            fileOSSUrl = fileOSSUrl,
                            reportQuery = (objecttype as PelvaVia.Catering.Models.Requests.BillPrintRequests)
                        }, true);
                    }

                    if (result1 != null)
                    {
                        msg = result1.msg;
                        code = result1.code;
                    }
                }
                else
                {
                    ApiModel result1 = new PelvaVia.Catering.Service.TakeOutFood.TakeOutFoodService().TakeOutFoodBillCheckOutPrint(((PelvaVia.Catering.Models.Requests.TakeOutFoodPrintAMealbtnClass)objecttype), true);
                    if (result1 != null)
                    {
                        msg = result1.msg;
                        code = result1.code;
                    }
                }

                // Success is only code "0". A null result keeps code "" and counts as failure,
                // shown with the service message or the generic retry text.
                if (code != "0")
                {
                    MsgBox messagebox;
                    if (string.IsNullOrEmpty(msg))
                    {
                        messagebox = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Pleasetryagainlater").ToString(), MsgBoxButton.OK, 0);
                    }
                    else
                    {
                        messagebox = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0);
                    }
                    messagebox.Topmost = true;
                    messagebox.ShowInTaskbar = false;
                    messagebox.ShowDialog();
                }
                else
                {
                    ((System.Windows.Window)new SimpleReminder(System.Windows.Application.Current.TryFindResource("str_Reprintsuccessfully").ToString(), 3)).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with message and stack trace and reported through a
                // reminder rather than rethrown.
                WebUtils.WriteLog("反结账", System.Windows.Application.Current.TryFindResource("str_Reprintfailed").ToString() + ex.Message + ex.StackTrace);
                ((System.Windows.Window)new SimpleReminder(System.Windows.Application.Current.TryFindResource("str_Reprintfailedpleasetryagain").ToString(), 3)).ShowDialog();
            }
        }

        /// <summary>
        /// 补打发票
        /// </summary>
        private void Btn_byInvoice_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Works on currentClick. When checkprinttype is 2 the language is asked first, and
                // closing that dialog cancels.
                var viewModel = currentClick.Tag as BackCheckOutViewModel;
                int languageID = 0;

                if (Public.checkprinttype == 2)
                {
                    LanguageChoice result = new LanguageChoice(Public.checkprintlanguage)
                    {
                        Topmost = true,
                        Background =
                        {
                            Opacity = 0.7
                        },
                        ShowInTaskbar = false
                    };
                    result.OnSuccessed += delegate (int languageid)
                    {
                        languageID = languageid;
                    };
                    if (!result.ShowDialog().Value)
                    {
                        return;
                    }
                }
                // InvoiceType stays 0 for a first issue and becomes 1 when the user chooses to
                // reissue. splitInvoice stays empty unless the user splits.
                invoiceMsg bill = null;
                List<double> splitInvoice = new List<double>();
                int InvoiceType = 0;
                // For a bill not yet invoiced, the split question appears only when InvoiceSplit
                // is on. returnState 2 aborts, 1 opens the split window, and any other value
                // continues unsplit.
                if (viewModel.invoiceflag == 0)//是否打印发票
                {
                    if (Public.InvoiceSplit == true)
                    {
                        SplitInvoiceReminder splitInvoiceReminder = new SplitInvoiceReminder();
                        splitInvoiceReminder.ShowInTaskbar = false;
                        splitInvoiceReminder.Topmost = true;
                        splitInvoiceReminder.ShowDialog();
                        if (splitInvoiceReminder.returnState == 2)//关闭窗体
                        {
                            return;
                        }
                        else if (splitInvoiceReminder.returnState == 1)//用户选择拆分
                        {
                            SplitInvoiceWindow splitInvoiceWindow = new SplitInvoiceWindow(viewModel.InvoicePrice, MsgBoxButton.OkAndCancel);
                            splitInvoiceWindow.ShowInTaskbar = false;
                            splitInvoiceWindow.Topmost = true;
                            if (!splitInvoiceWindow.ShowDialog().Value)
                            {
                                return;
                            }
                            // A split is kept only with two or more amounts, so a single amount is
                            // treated as no split.
                            if (splitInvoiceWindow.list != null && splitInvoiceWindow.list.Count > 1)
                            {
                                splitInvoice = splitInvoiceWindow.list;//记录拆分金额
                            }
                        }
                    }
                }
                else//已开过发票
                {
                    // For an invoiced bill the reminder decides: 2 aborts, and 1 reissues with the
                    // same optional split step. Any other value continues with InvoiceType 0.
                    InvoiceReminderWindow invoiceReminderWindow = new InvoiceReminderWindow();
                    invoiceReminderWindow.Topmost = true;
                    invoiceReminderWindow.ShowDialog();
                    if (invoiceReminderWindow.returnState == 2)//关闭窗体
                    {
                        return;
                    }
                    else if (invoiceReminderWindow.returnState == 1)//重开
                    {
                        InvoiceType = 1;//发票管理上传类型1发票红冲重开
                        if (Public.InvoiceSplit == true)
                        {
                            SplitInvoiceReminder splitInvoiceReminder = new SplitInvoiceReminder();
                            splitInvoiceReminder.ShowInTaskbar = false;
                            splitInvoiceReminder.Topmost = true;
                            splitInvoiceReminder.ShowDialog();
                            if (splitInvoiceReminder.returnState == 2)//关闭窗体
                            {
                                return;
                            }
                            else if (splitInvoiceReminder.returnState == 1)//用户选择拆分
                            {
                                SplitInvoiceWindow splitInvoiceWindow = new SplitInvoiceWindow(viewModel.InvoicePrice, MsgBoxButton.OkAndCancel);
                                splitInvoiceWindow.ShowInTaskbar = false;
                                splitInvoiceWindow.Topmost = true;
                                if (!splitInvoiceWindow.ShowDialog().Value)
                                {
                                    return;
                                }
                                if (splitInvoiceWindow.list != null && splitInvoiceWindow.list.Count > 1)
                                {
                                    splitInvoice = splitInvoiceWindow.list;//记录拆分金额
                                }
                            }
                        }
                    }
                }

                // Normal bills send the invoice type, the split amounts and the literal text
                // "null" as the file argument. Advance orders send the detail file URL, type 0 and
                // no split, so reissue and split choices are not passed for them.
                if (viewModel.appPayInAdvanceOrder == 0)
                {
                    bill = new invoiceMsg(InvoiceType, 2, viewModel.BillNumber, languageID, "null", splitInvoice);
                }
                else if (viewModel.appPayInAdvanceOrder == 1)
                {
                    PelvaVia.Catering.Models.Report.Omp.Omp_Zdmx_Report_RequestModel requstModel = new PelvaVia.Catering.Models.Report.Omp.Omp_Zdmx_Report_RequestModel();
                    requstModel.schema = PelvaVia.Catering.Commons.Public.schema;
                    requstModel.ognid = PelvaVia.Catering.Commons.Public.ognId;
                    requstModel.billid = viewModel.BillId;
                    var fileOSSUrl = new PelvaVia.Catering.Service.Report.OmpReportService().GetZdmxOssData(requstModel);
                    bill = new invoiceMsg(0, 2, viewModel.BillNumber, languageID, fileOSSUrl, null);
                }

                bill.Topmost = true;
                bill.Background.Opacity = 0.7;
                bill.ShowInTaskbar = false;
                if (bill.ShowDialog().Value)
                {
                    ((System.Windows.Window)new SimpleReminder(System.Windows.Application.Current.TryFindResource("str_Printsuccessfully").ToString(), 3)).ShowDialog();
                    // Only the in-memory row is flagged. In modes 1 and 2, InitRepPint then
                    // disables invoice reprint the next time this bill is bound.
                    viewModel.invoiceflag = 1;
                }
                bill = null;
            }
            catch (Exception)
            {
            }
        }

        #region 订单集合
        //菜品集合
        List<PelvaVia.Catering.Models.Returns.getMenuByTableModel> getMenuByTableModelList = new List<PelvaVia.Catering.Models.Returns.getMenuByTableModel>()
            {
        };
        //优惠卷集合
        List<PelvaVia.Catering.Models.Requests.couponsusedClass> couponList = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>()
            {
        };
        /// <summary>
        /// One brush is shared by every action button. Enabled and disabled states differ only by
        /// opacity (1 versus 0.3) and IsEnabled.
        /// </summary>
        SolidColorBrush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));

        /// <summary>
        /// 按钮状态
        /// </summary>
        private void SetRadioButtomEnabled(RadioButton button, bool IsEnabled)
        {
            if (IsEnabled)
            {
                button.Background = brush999999;
                button.Opacity = 1;
                button.IsEnabled = true;
            }
            else
            {
                button.Background = brush999999;
                button.Opacity = 0.3;
                button.IsEnabled = false;
            }
        }
        #endregion

    }
}
