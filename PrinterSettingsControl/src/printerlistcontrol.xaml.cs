/*
 * Lists printers page by page and lets the user add, edit and delete them through the
 * printer-settings service. Loaded queues LoadedVoid, which fetches the list on a worker task,
 * sends the result back to the UI thread to rebuild the panel, and shows the invoice channel.
 * spPrintlistBind slices printerdeviceList by pageIndex and a pageSize taken from the panel's
 * height. It wires each row's delete and edit images to handlers that find the row's printer in
 * Tag. Add, edit and delete post blocking requests and, on code "0", reload the whole list through
 * LoadedVoid.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace PrinterSettingsControl
{
    /// <summary>
    /// PrinterListControl.xaml 的交互逻辑
    /// </summary>
    public partial class PrinterListControl : UserControl
    {
        #region 参数
        /// <summary>
        /// Each control creates its own TradeService, and every request from this control goes
        /// through that one instance.
        /// </summary>
        TradeService TradeService = new TradeService();
        /// <summary>
        /// Replaced on each load; the worker task first assigns an empty list, and the UI thread
        /// then assigns the fetched list before binding.
        /// </summary>
        List<printerdevice> printerdeviceList = new List<printerdevice>();

        /// <summary>
        /// pageIndex is the zero-based page shown; pageSize (rows per page) and pageCount (total
        /// pages) are recomputed on each bind.
        /// </summary>
        int pageIndex = 0;
        int pageSize = 0;
        int pageCount = 0;

        /// <summary>
        /// Holds only the most recently built row; the rows of the page are kept as the panel's
        /// children.
        /// </summary>
        PrinterControl PrinterCtl;

        /// <summary>
        /// Parameterless delegate used to queue LoadedVoid through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void DelegateLoaded();
        #endregion

        #region 构造函数
        public PrinterListControl()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 加载完成的时候
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Queued with BeginInvoke, so LoadedVoid runs later on the UI thread instead of
                // inside the Loaded handler itself.
                this.Dispatcher.BeginInvoke(new DelegateLoaded(LoadedVoid));
            }
            catch (Exception)
            {
            }
        }

        private void InitInvoiceChannel()
        {
            // Channel 0 picks one resource text and any other value picks the other; either one is
            // joined to the same prefix text with a colon.
            if (Public.InvoiceChannel == 0)
            {
                fpKey.Content = Application.Current.FindResource("m_202111060924").ToString() + ": " + Application.Current.FindResource("m_202111060925").ToString();
            }
            else
            {
                fpKey.Content = Application.Current.FindResource("m_202111060924").ToString() + ": " + Application.Current.FindResource("m_202111060926").ToString();
            }
        }

        #region 加载完成的时候
        /// <summary>
        /// 加载完成的时候
        /// </summary>
        private void LoadedVoid()
        {
            try
            {
                // The service call runs off the UI thread; every change to controls is sent back
                // through Dispatcher.Invoke, because WPF elements may only be touched on the
                // thread that owns them.
                Task.Factory.StartNew(() =>
                {
                    printerdeviceList = new List<printerdevice>();
                    printerdevice printerdeviceMode = new printerdevice();
                    // operationtype 20 is the code this control sends to fetch the list; the add,
                    // edit and delete paths below send 21, 22 and 23.
                    printerdeviceMode.operationtype = 20;
                    var DbforprinterService = TradeService.DbforprinterService(printerdeviceMode);
                    // A null response, which the service returns on any exception, leaves the
                    // panel and pager as they were.
                    if (DbforprinterService != null)
                    {
                        if (DbforprinterService.code == "0")
                        {
                            // An empty or missing list resets to one empty page instead of
                            // binding, so the pager reads 1/1 rather than the 1/0 that a count of
                            // zero items would give.
                            if (DbforprinterService.printerdevices != null && DbforprinterService.printerdevices.Count > 0)
                            {
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    printerdeviceList = DbforprinterService.printerdevices;
                                    spPrintlistBind();
                                }));
                            }
                            else
                            {
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    setPageInit();
                                }));
                            }
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                setPageInit();
                                // On a non-zero code the page is cleared and the server's msg is
                                // shown as a toast over the list.
                                ToastControlsClass.makeText(spPrintlist, DbforprinterService.msg).show();
                            }));
                        }
                    }
                });

                // Runs right after the task is started, without waiting for the fetch to finish.
                InitInvoiceChannel();//初始化发票渠道
            }
            catch (Exception ex)
            {
                WriteLog("LoadedVoid:出错" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Empties the panel and shows page 1 of 1, the state used whenever there is no list to
        /// show.
        /// </summary>
        private void setPageInit()
        {
            spPrintlist.Children.Clear();
            pageIndex = 0;
            pageCount = 1;
            lbl_pageShow.Content = string.Format("{0}/{1}", pageIndex + 1, pageCount);
        }
        #endregion

        private void spPrintlistBind()
        {
            try
            {
                spPrintlist.Children.Clear();
                // Each row is taken as 60 units high; e.g. a panel 430 high gives pageSize 7, and
                // 15 printers then give pageCount 3 (15 / 7 is 2 remainder 1, rounded up).
                pageSize = (int)(spPrintlist.ActualHeight / 60);  //一页展示数量;
                pageCount = (printerdeviceList.Count % pageSize == 0) ? (printerdeviceList.Count / pageSize) : ((printerdeviceList.Count / pageSize) + 1); //一共多少页
                // Keeps pageIndex in range after a reload shrinks the list or the height changes;
                // e.g. pageIndex 2 with a new pageCount of 2 goes back to the first page, not the
                // last.
                if (pageIndex + 1 > pageCount)
                {
                    pageIndex = 0;
                }
                lbl_pageShow.Content = string.Format("{0}/{1}", pageIndex + 1, pageCount);
                // Skip and Take pick the rows of the current page; with pageSize 7, page index 2
                // starts at item 14, and a short last page just holds fewer rows.
                var sh = printerdeviceList.Skip(pageIndex * pageSize).Take(pageSize).ToList(); //要展示的数据
                foreach (var item in sh)
                {
                    PrinterCtl = new PrinterControl(item);

                    // The images are looked up by name in the row's XAML; if a name is not found,
                    // that action is not wired for the row.
                    Image imgDelete = PrinterCtl.FindName("imgDelete") as Image;
                    if (imgDelete != null)
                    {
                        imgDelete.MouseLeftButtonDown += ImgDelete_MouseLeftButtonDown;
                        // Touch and mouse both go to the same handler, whose RoutedEventArgs
                        // parameter fits both events.
                        imgDelete.TouchDown += ImgDelete_MouseLeftButtonDown;
                        // Tag carries the row's printerdevice, which the handlers read back to
                        // know which printer to act on.
                        imgDelete.Tag = item;
                    }

                    Image imgEdit = PrinterCtl.FindName("imgEdit") as Image;
                    if (imgEdit != null)
                    {
                        imgEdit.MouseLeftButtonDown += ImgEdit_MouseLeftButtonDown;
                        imgEdit.TouchDown += ImgEdit_MouseLeftButtonDown;
                        imgEdit.Tag = item;
                    }
                    spPrintlist.Children.Add(PrinterCtl);
                }
            }
            catch (Exception)
            {
            }
        }

        private void GdAdd_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Marking the event handled first keeps it from bubbling to parent elements; the other
            // click handlers here do the same.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                printerdevice printerdeviceTmp = new printerdevice();
                printerdeviceTmp.pdtype = 0; //打印机类型（0小票 1标签 2针式 3其他）
                printerdeviceTmp.printbrand = 5; //打印品牌（0佳博 1芯烨 2映美 3普通 4富士通 5通用 6其他 7芯燁4030 8芯燁快递单 9佳博4030）
                printerdeviceTmp.porttype = 2; //接口类型（1串口 2网口 3并口 4驱动端口）
                printerdeviceTmp.papertype = 80; //打印机规格
                printerdeviceTmp.zhitaiflag = 2; //开启重复开台打印厨打小票（1开启 2关闭）
                printerdeviceTmp.port = ""; //接口存储值（串口USB1,并口LPT1,驱动端口“”,端口为“打印机名称”,以太网不填）
                printerdeviceTmp.baudrate = 9600; //波特率
                printerdeviceTmp.jiezhang_printbackdishes = 0; //打印结账是否退菜(0否 1是)
                printerdeviceTmp.jiezhang_printcategorysub = 0; //打印结账是否栏目小计(0否 1是)
                printerdeviceTmp.yujie_printbackdishes = 0; //打印预结是否退菜(0否 1是)
                printerdeviceTmp.yujie_printcategorysub = 0; //打印预结是否栏目小计(0否 1是)
                // true selects add mode, so a confirmed result is posted with operationtype 21.
                printAddOrEditWindowOpenVoid(printerdeviceTmp, true);
            }
            catch (Exception ex)
            {
                WriteLog("添加打印机:出错" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 打印机新增或修改窗口
        /// </summary>
        private void printAddOrEditWindowOpenVoid(printerdevice printerdeviceTmp, bool AddBool)
        {
            try
            {
                // Set by the OnSuccessed handler; if the window closes without raising that event,
                // it stays null and nothing is posted.
                printerdevice printerdeviceOnSuccess = null;
                printAddOrEditWindow printAddOrEditW = new printAddOrEditWindow(printerdeviceTmp);
                // Owner ties the dialog to this control's window, and ShowDialog below blocks
                // until the dialog closes.
                printAddOrEditW.Owner = Window.GetWindow(this);
                printAddOrEditW.ShowInTaskbar = false;
                printAddOrEditW.OnSuccessed += (printerdevice printerdevicetmp) =>
                {
                    printerdeviceOnSuccess = printerdevicetmp;
                };

                // Only a dialog result of true goes on to post.
                if (printAddOrEditW.ShowDialog().Value)
                {
                    if (printerdeviceOnSuccess != null)
                    {
                        printerdevice printerdeviceResquest = new printerdevice();
                        if (AddBool)
                        {
                            // The object returned by the window is reused as the request with only
                            // operationtype set, so all of its edited fields are sent to the
                            // server.
                            printerdeviceResquest = printerdeviceOnSuccess;
                            printerdeviceResquest.operationtype = 21;
                        }
                        else
                        {
                            printerdeviceResquest = printerdeviceOnSuccess;
                            printerdeviceResquest.operationtype = 22;
                        }

                        // Posted with isBlock true, unlike the list fetch, which uses the default
                        // false.
                        var DbforprinterServiceResp = PostDbforprinterService(printerdeviceResquest);
                        if (DbforprinterServiceResp != null)
                        {
                            if (DbforprinterServiceResp.code == "0")
                            {
                                // On success the whole list is fetched again rather than patched
                                // in place; pageIndex is kept if it is still in range.
                                this.Dispatcher.BeginInvoke(new DelegateLoaded(LoadedVoid));
                            }
                            else
                            {
                                ToastControlsClass.makeText(spPrintlist, DbforprinterServiceResp.msg).show();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("打印机新增或修改窗口:出错" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// All add, edit and delete requests go through here, so they share the blocking flag.
        /// </summary>
        private DbforprinterServiceModel PostDbforprinterService(printerdevice printerdeviceReq)
        {
            return TradeService.DbforprinterService(printerdeviceReq, true);
        }

        private void ImgDelete_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Image img = sender as Image;
                if (!(img == null || img.Tag == null))
                {
                    // A delete request carries only operationtype 23 and the row's pdguid, none of
                    // the printer's other fields.
                    printerdevice printerdeviceResquest = new printerdevice();
                    printerdeviceResquest.operationtype = 23;
                    printerdeviceResquest.pdguid = (img.Tag as printerdevice).pdguid;

                    var DbforprinterServiceResp = PostDbforprinterService(printerdeviceResquest);
                    if (DbforprinterServiceResp != null)
                    {
                        if (DbforprinterServiceResp.code == "0")
                        {
                            // On success the server's msg is shown as a toast and the list is
                            // reloaded; on failure only the msg is shown.
                            ToastControlsClass.makeText(spPrintlist, DbforprinterServiceResp.msg).show();
                            this.Dispatcher.BeginInvoke(new DelegateLoaded(LoadedVoid));
                        }
                        else
                        {
                            ToastControlsClass.makeText(spPrintlist, DbforprinterServiceResp.msg).show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("删除打印机:出错" + ex.Message + ex.StackTrace);
            }
        }

        private void ImgEdit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Image img = sender as Image;
                if (!(img == null || img.Tag == null))
                {
                    // Opens the editor in edit mode on the row's own printerdevice object from the
                    // list, which is posted with operationtype 22 if confirmed.
                    printAddOrEditWindowOpenVoid(img.Tag as printerdevice, false);
                }
            }
            catch (Exception ex)
            {
                WriteLog("修改打印机:出错" + ex.Message + ex.StackTrace);
            }
        }

        private void Img_up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The pressed image is swapped on mouse down and put back in Img_up_MouseUp.
            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up-on.png"));
            // Paging only changes pageIndex and rebinds from printerdeviceList, with no new
            // request.
            if (pageIndex > 0)
            {
                pageIndex--;
                spPrintlistBind();
            }
        }
        private void Img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down-on.png"));
            // Stops at the last page, pageCount - 1; e.g. with 3 pages, index 2 does not advance.
            if (pageIndex < pageCount - 1)
            {
                pageIndex++;
                spPrintlistBind();
            }
        }
        private void Img_up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up.png"));
        }
        private void Img_down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down.png"));
        }

        private void WriteLog(string content)
        {
            // Log entries are filed under the localized printer-settings resource text.
            WebUtils.WriteLog(Application.Current.TryFindResource("str_Printersettings").ToString(), content);
        }

        private void fpValue_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The invoice channel window is modal and topmost; the label is refreshed after it
            // closes, whatever its result.
            InvoiceChannelSetWindow printAddOrEditW = new InvoiceChannelSetWindow();
            printAddOrEditW.Topmost = true;
            printAddOrEditW.ShowDialog();
            InitInvoiceChannel();
        }
    }
}
