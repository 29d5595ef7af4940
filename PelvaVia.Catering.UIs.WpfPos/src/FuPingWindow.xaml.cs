/*
 * Runs the customer-facing second-screen window, which shows rotating advertising images and,
 * while a bill is active, that bill beside them. The constructor sizes the images to the
 * non-primary screen, queues the first image load and starts a one-second DispatcherTimer. Each
 * tick reads the shared advertising settings and the shared bill model held in static classes. It
 * counts ticks toward a rotation by ForImage1234, pages the bill list, and switches the layout
 * between full-screen advertising and bill-plus-advertising. Exceptions during image loading and
 * the bill refresh are swallowed, so the timer keeps running.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
 using System.Windows.Controls.Primitives; 
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// FuPingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FuPingWindow : Window
    {
        /// <summary>
        /// 委托
        /// </summary>
        private delegate void DelegateStatement(Models.Returns.getMenuByTableModel mtmList, int screenType, int datasource, int isCollectDeposit = 1);

        /// <summary>
        /// Parameterless delegate used to queue ForImage1234 on the window's Dispatcher, both from
        /// the constructor and when the tick counter reaches the configured speed.
        /// </summary>
        private delegate void DelegateForImage1234();

        /// <summary>
        /// 统计速度
        /// </summary>
        private int speedInt;

        //下图统计个数
        int count = 4;

        /// <summary>
        /// Running position in the advertising image list, which ForImage1234 reads modulo count. A
        /// rotation that runs before the first tick still sees count at its initial 4, so it
        /// indexes only the first four images.
        /// </summary>
        int index = 0;

        /// <summary>
        /// Drives both the image rotation and the bill refresh. It is created and started in the
        /// constructor, then stopped and rearmed by every tick.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dTimerX = null;

        /// <summary>
        /// Current bitmaps for image1 to image4. ForImage1234 replaces each one with a new
        /// BitmapImage on every load.
        /// </summary>
        BitmapImage BImg1 = new BitmapImage();
        BitmapImage BImg2 = new BitmapImage();
        BitmapImage BImg3 = new BitmapImage();
        BitmapImage BImg4 = new BitmapImage();
        /// <summary>
        /// ScrollableHeight of the bill list, captured by a queued dispatcher action after each
        /// bill reload. The tick compares the current offset against it to detect the bottom.
        /// </summary>
        double billScrollableHeight;
        double scrollOffset;

        public FuPingWindow()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // The window width follows the primary screen, while ImageInit sizes the images from
            // the bounds of the non-primary screen.
            Width = SystemParameters.PrimaryScreenWidth;
            if (BasicsStaticInformationClass.GetAdvertisingReturnsCls == null)
            {
                // Loads the advertising settings if they are not loaded yet. The tick and
                // ForImage1234 read imglist, speed and billshowflag from this shared object.
                BasicsStaticInformationClass.GetAdvertisingsettingsVoid(true);
            }

            ImageInit();
            // Queued rather than called directly, so the first images load after the constructor
            // returns. After that, images change only when speedInt reaches the configured speed.
            this.Dispatcher.BeginInvoke(new DelegateForImage1234(ForImage1234));

            dTimerX = new System.Windows.Threading.DispatcherTimer();
            dTimerX.Tick += new EventHandler(dTimer10s_Tick);
            //设置时间间隔  1秒
            dTimerX.Interval = new TimeSpan(0, 0, 0, 1);
            dTimerX.Start();
        }

        public void ImageInit()
        {
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;

            // With several non-primary screens the last one processed wins, and with only a
            // primary screen nothing changes. image1 fills the screen, while image2 to image4 each
            // take a third of the width left after 317 pixels and 24% of the height: 1920x1080
            // gives about 534.3 x 259.0.
            foreach (System.Windows.Forms.Screen SC in screens)
            {
                if (!SC.Primary)
                {
                    image1.Width = SC.Bounds.Width;
                    image1.Height = SC.Bounds.Height;
                    image2.Width = ((SC.Bounds.Width - 317) * .3333);
                    image2.Height = ((SC.Bounds.Height - 1) * .24);

                    image3.Width = ((SC.Bounds.Width - 317) * .3333);
                    image3.Height = ((SC.Bounds.Height - 1) * .24);

                    image4.Width = ((SC.Bounds.Width - 317) * .3333);
                    image4.Height = ((SC.Bounds.Height - 1) * .24);

                    gdleftDetail.Height = SC.Bounds.Height;
                }
            }
        }

        /// <summary>
        /// 定时器轮换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void dTimer10s_Tick(object sender, EventArgs e)
        {
            // Stopping here and restarting at each exit makes the next one-second interval begin
            // only after this tick's work is done.
            dTimerX.Stop();

            // Without settings or an image list, the tick only rearms the timer, so the bill panel
            // is not updated either.
            if (BasicsStaticInformationClass.GetAdvertisingReturnsCls == null || BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist == null)
            {
                dTimerX.Start();
                return;
            }

            // Keeps count in step with the list so that ForImage1234's modulo indexing covers
            // every image.
            count = BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist.Count;


            // speedInt counts ticks since the last rotation. With speed 5, ticks raise it to 1
            // through 5 and the sixth tick resets it and rotates, so images change every speed+1
            // seconds and no scrolling happens on that tick.
            if (speedInt >= BasicsStaticInformationClass.GetAdvertisingReturnsCls.speed)
            {
                speedInt = 0;
                this.Dispatcher.BeginInvoke(new DelegateForImage1234(ForImage1234));
            }
            else
            {
                speedInt = speedInt + 1;
                scrollOffset = statement_scrollviewer.VerticalOffset;
                // Paging runs only when speedInt is 1, 4, 7 and so on, once every third counted
                // tick. When the offset is neither 0 nor the captured bottom, Tag keeps its
                // previous direction.
                if (speedInt % 3 == 1)
                {
                    // billScrollableHeight holds the ScrollableHeight captured after the last bill refresh. An offset
                    // equal to it means the bottom was reached, so the view jumps home. The next
                    // scroll step at offset 0 switches the direction back to "down".
                    if (scrollOffset == 0)
                    {
                        statement_scrollviewer.Tag = "down";
                    }
                    else if (scrollOffset == billScrollableHeight)
                    {
                        statement_scrollviewer.Tag = "up";
                        statement_scrollviewer.ScrollToHome();
                    }

                    if (statement_scrollviewer.Tag.ToString() == "down")
                    {
                        statement_scrollviewer.PageDown();
                    }
                }
            }

            try
            {

                // Because && binds tighter than ||, the bill shows in two cases: a non-empty bill
                // number other than "1-666666" with billshowflag 1, or CheckFuPingBillBool finding
                // items for data source 4.
                if (!string.IsNullOrEmpty(Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.billno) && Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.billno != "1-666666" && BasicsStaticInformationClass.GetAdvertisingReturnsCls.billshowflag == 1 || CheckFuPingBillBool())
                {
                    // Data source 4 uses the plain bill title. Other sources format the table
                    // number and append "-name" when a table name exists.
                    if (Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.FuPingDataSource == 4)
                    {
                        lblTou.Content = string.Format(Application.Current.TryFindResource("str_Bill").ToString());
                    }
                    else
                    {
                        lblTou.Content = string.Format(Application.Current.TryFindResource("str_01bill").ToString(), Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.tableno, string.IsNullOrEmpty(Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.tablename) ? "" : string.Format("-{0}", Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.tablename));
                    }
                    // The total is shown with two decimals, so 12.5 becomes 12.50.
                    LblConsum.Content = Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe.ToString("F2");
                    // Reloads the bill list through the Dispatcher with screen type 1, passing the
                    // model's data source and deposit flag.
                    this.Dispatcher.BeginInvoke(new DelegateStatement(statement1.LoadBillList), Models.Requests.setRequestsClass.FuPinggetMenuByTableModel, 1, Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.FuPingDataSource, Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.FuPingIsCollectDeposit);
                    statement1.Visibility = Visibility.Visible;
                    gdleftDetail.Visibility = Visibility.Visible;
                    grdRightXiao.Visibility = Visibility.Visible;

                    System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
                    // With the bill visible, image1 leaves 315 pixels of width for the bill and
                    // takes 76% of the height, the share above the 24%-high small images. On
                    // 1920x1080 that is 1605 x about 820.0.
                    foreach (System.Windows.Forms.Screen SC in screens)
                    {
                        if (!SC.Primary)
                        {
                            image1.Width = SC.Bounds.Width - 315;
                            image1.Height = ((SC.Bounds.Height - 1) * .76);
                        }
                    }

                    // This is queued after the bill reload so that ScrollableHeight reflects the
                    // newly laid-out list when billScrollableHeight is read.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        billScrollableHeight = statement_scrollviewer.ScrollableHeight;


                    }));
                }
                else
                {
                    // With no bill, the title and total are reset and the bill is hidden.
                    // statement1 is Hidden and keeps its layout space, while the grids are
                    // Collapsed. image1 then returns to full screen.
                    lblTou.Content = Application.Current.TryFindResource("str_Bill").ToString();
                    LblConsum.Content = "0.00";
                    statement1.Visibility = Visibility.Hidden;
                    gdleftDetail.Visibility = Visibility.Collapsed;
                    grdRightXiao.Visibility = Visibility.Collapsed;
                    System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
                    foreach (System.Windows.Forms.Screen SC in screens)
                    {
                        if (!SC.Primary)
                        {
                            image1.Width = SC.Bounds.Width;
                            image1.Height = SC.Bounds.Height;
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            // Reached after both branches and after any swallowed error, so rotation and refresh
            // keep running.
            dTimerX.Start();
        }


        /// <summary>
        /// 检查副屏账单条件true有账单
        /// </summary>
        /// <returns>true有账单</returns>
        private bool CheckFuPingBillBool()
        {
            // True only when billshowflag is 1, the data source is 4, and either the dish list or
            // the payment list has at least one entry. This lets such bills show through the
            // tick's second condition without a bill number.
            bool bBool = false;
            //非美团线上点检查菜品和支付list如果有值表示有账单
            if (BasicsStaticInformationClass.GetAdvertisingReturnsCls.billshowflag == 1 && Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.FuPingDataSource == 4)
            {
                if (Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.list != null && Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.list.Count() > 0)
                {
                    bBool = true;
                }
                if (Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem != null && Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem.Count() > 0)
                {
                    bBool = true;
                }
            }
            return bBool;
        }

        /// <summary>
        /// Fills the four image slots from imglist. With more than four images, the slots take
        /// consecutive entries starting at index modulo count, and index then advances by count+1,
        /// so the window slides by one image per call. With 6 images, the calls show 0-3, then 1-4,
        /// then 2-5. Failed loads are swallowed.
        /// </summary>
        private void ForImage1234()
        {
            try
            {
                //慢处理
                BImg1.CacheOption = BitmapCacheOption.OnLoad;
                BImg2.CacheOption = BitmapCacheOption.OnLoad;
                BImg3.CacheOption = BitmapCacheOption.OnLoad;
                BImg4.CacheOption = BitmapCacheOption.OnLoad;

                // With four or fewer images, the first four entries are shown in fixed order and
                // index is left unchanged.
                if (BasicsStaticInformationClass.GetAdvertisingReturnsCls == null || BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist.Count() <= 4)
                {
                    BImg1 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[0], UriKind.RelativeOrAbsolute));
                    image1.Source = BImg1;
                    BImg2 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[1], UriKind.RelativeOrAbsolute));
                    image2.Source = BImg2;
                    BImg3 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[2], UriKind.RelativeOrAbsolute));
                    image3.Source = BImg3;
                    BImg4 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[3], UriKind.RelativeOrAbsolute));
                    image4.Source = BImg4;
                    return;
                }

                BImg1 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[index % count], UriKind.RelativeOrAbsolute));
                image1.Source = BImg1;

                index++;

                BImg2 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[index % count], UriKind.RelativeOrAbsolute));
                image2.Source = BImg2;

                index++;

                BImg3 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[index % count], UriKind.RelativeOrAbsolute));
                image3.Source = BImg3;

                index++;

                BImg4 = new BitmapImage(new Uri(BasicsStaticInformationClass.GetAdvertisingReturnsCls.imglist[index % count], UriKind.RelativeOrAbsolute));
                image4.Source = BImg4;

                index++;

                // Adds count-3 to the four steps above, which is 3 more for 6 images, giving the
                // net advance of count+1.
                for (int i = 0; i <= count - 4; i++)
                {
                    index++;
                }
                if (index == count * 5)
                {
                    index = 0;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            try
            {
                // Writes the content under the localized auxiliary-screen title, and any failure,
                // including a missing resource, is ignored.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Auxiliaryscreeninterface").ToString(), content);
            }
            catch (Exception)
            {
            }
        }
    }
}
