/*
 * Window listing print jobs that failed at kitchen printers, as cards four to a page, each of
 * which can be reprinted or opened to see its dishes. Checked jobs can be sent to
 * DeleteExceptionalPrinters in one batch. Each card's detail and reprint text blocks carry the job
 * object in their Tag, so the handlers read the job straight from the sender. After a reprint or
 * batch action succeeds, the list is fetched again with datatype 0 and rebuilt by LoadgdWdy, the
 * scroll offset is reset, and Global.ServiceWindow.ExceptionalPrinterHandle is called, as also
 * happens once after first render. The list and detail views share one close image.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Table;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// kitchenPrintErrWindow.xaml 的交互逻辑
    /// </summary>
    public partial class kitchenPrintErrWindow : Window
    {
        /// <summary>
        /// Holds the card most recently built by LoadgdWdy; the full set of cards lives in
        /// gdWdy.Children.
        /// </summary>
        private kitchenPrintControl kitchenPrintCtl;
        /// <summary>
        /// Holds the detail row most recently built by LoadgdWdyDetail; all rows live in
        /// gdWdyDetail.Children.
        /// </summary>
        private kitchenPrintDetailControl kitchenPrintDetailCtl;
        /// <summary>
        /// Shared service for single reprints and list refreshes; the batch handler creates its own
        /// instance for the delete call.
        /// </summary>
        private PrintService printService = new PrintService();
        /// <summary>
        /// List fetched again after a reprint or batch action; the list passed to the constructor
        /// is only drawn, not stored here.
        /// </summary>
        private List<getExceptionalPrintersClass> getExceptionalPrintersCls;
        /// <summary>
        /// One-based page shown in lblPage; the up and down handlers move it one step at a time.
        /// </summary>
        private int pageNum;//當前顯示第幾頁
        /// <summary>
        /// Set by LoadgdWdy by rounding up at four cards per page, e.g. 9 jobs give 3 pages.
        /// </summary>
        private int pageCount;//一共顯示多少頁
        /// <summary>
        /// Vertical offset of the list scroller in pixels, moved in 360-pixel steps (one page) and
        /// reset to 0 after each refresh.
        /// </summary>
        private double OffsetHeightForDishe = 0;
        /// <summary>
        /// Starts in list view with the detail scroller and its arrows hidden, then fills the cards
        /// from the given list.
        /// </summary>
        public kitchenPrintErrWindow(List<getExceptionalPrintersClass> getExceptionalPrintersList)
        {
            InitializeComponent();
            // c is the select-all control; its label is the str_All resource with two leading
            // spaces.
            this.c.Content = "  " + Application.Current.TryFindResource("str_All").ToString();
            this.lblTitle.Content = Application.Current.TryFindResource("str_Taskreminderofabnormalprint").ToString();
            this.gdSV.Visibility = Visibility.Visible;
            this.up.Visibility = Visibility.Visible;
            this.down.Visibility = Visibility.Visible;
            this.lblPage.Visibility = Visibility.Visible;
            this.gdSVDetail.Visibility = Visibility.Hidden;
            this.upMx.Visibility = Visibility.Hidden;
            this.downMx.Visibility = Visibility.Hidden;
            LoadgdWdy(getExceptionalPrintersList);
            // Subscribing to ContentRendered delays the ExceptionalPrinterHandle call until the
            // window has first been drawn. The call then runs on a separate task, so the window
            // does not wait for it.
            this.ContentRendered += delegate
            {
                Task.Factory.StartNew(
                    delegate
                    {
                        Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                    });
            };

        }

        #region 数据初始化加载
        /// <summary>
        /// 获取列表列表添加进四格里面
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void LoadgdWdy(List<getExceptionalPrintersClass> JsonModellist)
        {
            try
            {
                // Clears the cards first, so a null list leaves the panel empty. Otherwise each
                // job becomes one kitchenPrintControl whose Tag is the job's printer info id.
                gdWdy.Children.Clear();
                if (JsonModellist == null) return;
                int count = JsonModellist.Count;//数据数量
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        this.kitchenPrintCtl = new kitchenPrintControl(JsonModellist[i]);
                        kitchenPrintCtl.Tag = JsonModellist[i].printerinfoid;
                        // FindName looks for the named text blocks inside the card; a card without
                        // one simply gets no handler for it.
                        TextBlock txtbxq = kitchenPrintCtl.FindName("txtbXq") as TextBlock;
                        TextBlock txtbby = kitchenPrintCtl.FindName("txtbBy") as TextBlock;
                        if (txtbxq != null)
                        {
                            txtbxq.Tag = JsonModellist[i];
                            // Mouse down and touch down share one handler, which marks the event
                            // handled.
                            txtbxq.MouseLeftButtonDown += new MouseButtonEventHandler(txtbXq_MouseUp);
                            txtbxq.TouchDown += new EventHandler<TouchEventArgs>(txtbXq_MouseUp);
                        }
                        if (txtbby != null)
                        {
                            txtbby.Tag = JsonModellist[i];
                            txtbby.MouseLeftButtonDown += new MouseButtonEventHandler(txtbBy_MouseUp);
                            txtbby.TouchDown += new EventHandler<TouchEventArgs>(txtbBy_MouseUp);
                        }
                        gdWdy.Children.Add(kitchenPrintCtl);
                    }
                    //菜品项总数
                    if (gdWdy.Children.Count > 0)
                    {
                        // The grid is made 360 pixels tall per page, so one 360-pixel scroll step
                        // lands on the next page. For example, 5 jobs give 2 pages and a height of
                        // 720. With an empty list this block is skipped, so the label and page
                        // fields keep their earlier values.
                        pageNum = 1;
                        pageCount = count % 4 == 0 ? count / 4 : (count / 4) + 1;
                        lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                        gdWdy.Height = pageCount * 360;
                    }
                }
                // Scrolls back to the top to match page 1; refreshing callers then set
                // OffsetHeightForDishe to 0 to keep the paging offset in step.
                gdSV.ScrollToHome();
            }
            catch (Exception ex)
            {
                // Errors are logged with source, inner exception, message and stack trace, and the
                // panel keeps whatever cards were already added.
                Api.WriteLog("kitchenPrintErrWindow", "LoadgdWdy出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 获取明细列表添加进详情面板
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void LoadgdWdyDetail(getExceptionalPrintersClass JsonModellist)
        {
            try
            {
                // Clears before the null check, so a null job shows an empty detail list;
                // otherwise each dish detail becomes one kitchenPrintDetailControl row.
                gdWdyDetail.Children.Clear();
                if (JsonModellist == null) return;
                int count = JsonModellist.printerDishesdetails.Count;//数据数量
                foreach (var item in JsonModellist.printerDishesdetails)
                {
                    this.kitchenPrintDetailCtl = new kitchenPrintDetailControl(item);
                    gdWdyDetail.Children.Add(kitchenPrintDetailCtl);
                }
                // Each newly loaded detail list starts scrolled to the top.
                gdSVDetail.ScrollToHome();
            }
            catch (Exception ex)
            {
                Api.WriteLog("kitchenPrintErrWindow", "LoadgdWdyDetail出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 补打操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbBy_MouseUp(object sender, RoutedEventArgs e)
        {
            // Reprints one job: the job comes from the sender's Tag, set in LoadgdWdy, and its
            // printer info id and printer type go to GetReprinting. A null result does nothing.
            if (e != null) e.Handled = true;
            var getExceptionalPrintersClass = (sender as TextBlock).Tag as getExceptionalPrintersClass;
            reprintingClass requestModel = new reprintingClass();
            requestModel.printerinfoid = getExceptionalPrintersClass.printerinfoid;
            requestModel.printerType = getExceptionalPrintersClass.printerType;
            ApiModel resultAPI = printService.GetReprinting(requestModel, true);
            if (resultAPI != null)
            {
                string resultMsg = resultAPI.msg;
                // Code "0" means success; the job list is then fetched again and redrawn, and the
                // refresh is skipped if that fetch fails or returns no list.
                if (resultAPI.code == "0")
                {
                    ExceptionalPrinterType typeCls = new ExceptionalPrinterType();
                    typeCls.datatype = 0;
                    GetExceptionalPrintersClassModel getExceptionalPrintersClassModel = printService.GetExceptionalPrinters(typeCls, true);
                    if (getExceptionalPrintersClassModel != null && getExceptionalPrintersClassModel.code == "0")
                    {
                        if (getExceptionalPrintersClassModel.list != null)
                        {
                            getExceptionalPrintersCls = new List<getExceptionalPrintersClass>();
                            getExceptionalPrintersCls = getExceptionalPrintersClassModel.list;
                            LoadgdWdy(getExceptionalPrintersCls);

                            // LoadgdWdy scrolled to the top, so the paging offset goes back to 0;
                            // then ExceptionalPrinterHandle is called, as after first render.
                            OffsetHeightForDishe = 0;
                            Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                        }
                    }
                }
                else
                {
                    // On any other code, the service message is shown in an error box owned by
                    // this window.
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                        resultMsg,
                        mbb: MsgBoxButton.OK, icon: MsgBoxImage.Error)
                             {
                                 Owner = this,
                                 ShowInTaskbar = false
                             }.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 详情操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbXq_MouseUp(object sender, RoutedEventArgs e)
        {
            // Switches to the detail view by showing the detail scroller and its arrows and hiding
            // the list scroller, list arrows, page label and b1. It then loads the dishes of the
            // job held in the sender's Tag.
            if (e != null) e.Handled = true;
            TextBlock textB = sender as TextBlock;
            this.gdSVDetail.Visibility = Visibility.Visible;
            this.upMx.Visibility = Visibility.Visible;
            this.downMx.Visibility = Visibility.Visible;
            this.gdSV.Visibility = Visibility.Hidden;
            this.up.Visibility = Visibility.Hidden;
            this.down.Visibility = Visibility.Hidden;
            this.lblPage.Visibility = Visibility.Hidden;
            this.b1.Visibility = Visibility.Hidden;
            LoadgdWdyDetail(textB.Tag as getExceptionalPrintersClass);
        }
        #endregion

        #region 界面关闭
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            // While the detail view is visible, the close image acts as a back button: it clears
            // the dishes and restores the list controls, including b1. Only from the list view
            // does it close the window with DialogResult false.
            if (e != null) e.Handled = true;
            if (this.gdSVDetail.Visibility == Visibility.Visible)
            {
                this.gdWdyDetail.Children.Clear();
                this.gdSVDetail.Visibility = Visibility.Hidden;
                this.upMx.Visibility = Visibility.Hidden;
                this.downMx.Visibility = Visibility.Hidden;
                this.gdSV.Visibility = Visibility.Visible;
                this.up.Visibility = Visibility.Visible;
                this.down.Visibility = Visibility.Visible;
                this.lblPage.Visibility = Visibility.Visible;
                b1.Visibility = Visibility.Visible;
            }
            else
            {
                this.DialogResult = false;
                this.Close();
            }
        }
        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // On unload, clears both panels and drops references to the cards, the fetched list
            // and several named elements; exceptions are ignored.
            try
            {
                this.gdWdyDetail.Children.Clear();
                this.gdWdy.Children.Clear();
                kitchenPrintDetailCtl = null;
                kitchenPrintCtl = null; ;
                getExceptionalPrintersCls = null;
                lblTitle = null;
                ImgClose = null;
                up = null;
                upMx = null;
                down = null;
                downMx = null;

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region  分页的点击事件
        /// <summary>
        /// 向上按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void up_MouseDown(object sender, RoutedEventArgs e)
        {
            // Swaps in the pressed arrow image; up_MouseUp restores the normal one.
            if (e != null) e.Handled = true;
            try
            {
                this.up.Source = new System.Windows.Media.Imaging.BitmapImage(
                                  new System.Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", System.UriKind.Relative));
                // Moves back one page only while the offset is above 0, e.g. from offset 720 on
                // page 3/3 to offset 360 on page 2/3.
                if (OffsetHeightForDishe > 0)
                {
                    pageNum--;
                    lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                    OffsetHeightForDishe = OffsetHeightForDishe - 360;
                    gdSV.ScrollToVerticalOffset(OffsetHeightForDishe);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 向下按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                // Shows the pressed arrow image; down_MouseUp puts back the normal one.
                this.down.Source = new System.Windows.Media.Imaging.BitmapImage(
                                  new System.Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", System.UriKind.Relative));
                // Moves forward only while the offset is below the scroller's ScrollableHeight and
                // the page is not the last. With 3 pages, offsets 0 and 360 can advance, but at
                // 720 the page is 3 of 3 and nothing moves.
                if (OffsetHeightForDishe < gdSV.ScrollableHeight)
                {
                    if (pageNum < pageCount)
                    {
                        pageNum++;
                        lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                        OffsetHeightForDishe = OffsetHeightForDishe + 360;
                        gdSV.ScrollToVerticalOffset(OffsetHeightForDishe);
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 向上按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Restores the normal up arrow once the press ends.
            this.up.Source = new System.Windows.Media.Imaging.BitmapImage(
                                new System.Uri("/PelvaVia.Catering.Images;component/dishes/uptoushang.png", System.UriKind.Relative));
        }
        /// <summary>
        /// 向下按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Restores the normal down arrow once the press ends.
            this.down.Source = new System.Windows.Media.Imaging.BitmapImage(
                              new System.Uri("/PelvaVia.Catering.Images;component/dishes/downtouxia.png", System.UriKind.Relative));
        }
        /// <summary>
        /// 详情窗口页面向上按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upMx_MouseDown(object sender, RoutedEventArgs e)
        {
            // The detail view scrolls by the scroller's own PageUp rather than fixed 360-pixel
            // steps.
            if (e != null) e.Handled = true;
            try
            {
                this.upMx.Source = new System.Windows.Media.Imaging.BitmapImage(
                                  new System.Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", System.UriKind.Relative));
                gdSVDetail.PageUp();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 详情窗口页面向下按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downMx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                this.downMx.Source = new System.Windows.Media.Imaging.BitmapImage(
                                  new System.Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", System.UriKind.Relative));
                // At offset 0 or at the bottom, Tag is set to "down"; at the bottom the view is
                // also scrolled to the end first. No other value is assigned, so once set, every
                // later press runs PageDown.
                double scrollheight = gdSVDetail.ScrollableHeight;
                double OffsetHeight = gdSVDetail.VerticalOffset;
                if (OffsetHeight == 0)
                {
                    gdSVDetail.Tag = "down";
                }
                else if (OffsetHeight == scrollheight)
                {
                    gdSVDetail.Tag = "down";
                    gdSVDetail.ScrollToEnd();
                }
                if (gdSVDetail.Tag.ToString() == "down")
                {
                    gdSVDetail.PageDown();
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 详情窗口页面向上按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upMx_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Restores the normal arrow image for the detail view's up button.
            this.upMx.Source = new System.Windows.Media.Imaging.BitmapImage(
                                   new System.Uri("/PelvaVia.Catering.Images;component/dishes/uptoushang.png", System.UriKind.Relative));
        }
        /// <summary>
        /// 详情窗口页面向下按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downMx_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Restores the normal arrow image for the detail view's down button.
            this.downMx.Source = new System.Windows.Media.Imaging.BitmapImage(
                              new System.Uri("/PelvaVia.Catering.Images;component/dishes/downtouxia.png", System.UriKind.Relative));
        }

        /// <summary>
        /// 滚动条鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdSV_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
        /// <summary>
        /// 滚动条鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdWdy_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
        #endregion

        #region 批量补打
        /// <summary>
        /// 批量补打
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Collects the printer info ids of every checked card; with none checked nothing more
            // happens. Any exception ends the action without a message.
            if (e != null) e.Handled = true;
            try
            {
                List<int> printerinfoids = new List<int>();
                foreach (var item in gdWdy.Children)
                {
                    kitchenPrintControl ctrl = item as kitchenPrintControl;
                    if (ctrl.IsCheck)
                    {
                        printerinfoids.Add(ctrl.ExceptionPrintInfo.printerinfoid);

                    }
                }
                if (printerinfoids.Count > 0)
                {
                    // Asks for confirmation in a ClearPrintJobReminder owned by this window; only
                    // a true result goes on.
                    ClearPrintJobReminder wd = new ClearPrintJobReminder();
                    wd.Owner = this;
                    bool? dr = wd.ShowDialog();
                    if (dr.Value)
                    {
                        // The ids are sent to DeleteExceptionalPrinters through a new
                        // PrintService; on code "0" a success reminder is shown before the list is
                        // refreshed like a single reprint.
                        ApiModel getExceptionalPrintersClassModel = new PrintService().DeleteExceptionalPrinters(printerinfoids, true);
                        if (getExceptionalPrintersClassModel != null && getExceptionalPrintersClassModel.code == "0")
                        {
                            string successText = Application.Current.FindResource("str_Operatedsuccessfully").ToString();
                            SimpleReminder s = new SimpleReminder(successText, 2);
                            s.ShowDialog();
                            ExceptionalPrinterType typeCls = new ExceptionalPrinterType();
                            typeCls.datatype = 0;
                            GetExceptionalPrintersClassModel getExceptionalPrintersClassModel1 = printService.GetExceptionalPrinters(typeCls, true);
                            if (getExceptionalPrintersClassModel1 != null && getExceptionalPrintersClassModel1.code == "0")
                            {
                                if (getExceptionalPrintersClassModel1.list != null)
                                {
                                    getExceptionalPrintersCls = new List<getExceptionalPrintersClass>();
                                    getExceptionalPrintersCls = getExceptionalPrintersClassModel1.list;
                                    LoadgdWdy(getExceptionalPrintersCls);

                                    OffsetHeightForDishe = 0;
                                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                                }
                            }
                        }
                        else
                        {
                            // On any other code, or a null result, the reminder shows the service
                            // message, which is null when there was no result.
                            SimpleReminder s = new SimpleReminder(getExceptionalPrintersClassModel?.msg, 2);
                            s.ShowDialog();
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 全选点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_Click(object sender, RoutedEventArgs e)
        {
            // Sets every card's check state to the select-all control's state; exceptions are
            // ignored.
            if (e != null) e.Handled = true;
            try
            {
                foreach (var item in gdWdy.Children)
                {
                    kitchenPrintControl ctrl = item as kitchenPrintControl;
                    ctrl.SetCheck(c.IsChecked.Value);
                }
            }
            catch
            {
            }
        }
        #endregion

    }
}
