/*
 * Fills a read-only card for one takeout order from the object passed to the constructor, and
 * decides which labels and action buttons are visible. The constructor works in a fixed sequence:
 * plain text fields, the delivery-type and order-type labels, the status switch, a delivery-button
 * region gated by Public.takeoutstatus, the platform caption and icon from source, rider info,
 * then the print buttons. Later blocks overwrite visibility set by earlier ones, so the order of
 * these blocks decides the final state. Captions come from application resources by key. On unload
 * the control drops its references to its named elements and to the order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls.TakeOutFoodCtl
{
    /// <summary>
    /// TakeOutFoodlistRecordCtl.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodlistRecordCtl : UserControl
    {
        /// <summary>
        /// Holds the order shown by this card; the constructor replaces this default instance with
        /// its argument, and UserControl_Unloaded sets it to null.
        /// </summary>
        public setwaimaiorderReturnsClass getwaimaiorderReturnsCls = new setwaimaiorderReturnsClass();

        /// <summary>
        /// The argument and its deliveryList must be non-null, because members of both are read
        /// directly. Every resource key looked up below must exist: TryFindResource returns null
        /// for a missing key, and calling ToString on that null throws.
        /// </summary>
        public TakeOutFoodlistRecordCtl(setwaimaiorderReturnsClass waimaiorderReturnsCls)
        {
            InitializeComponent();
            getwaimaiorderReturnsCls = waimaiorderReturnsCls;//赋值给全局变量

            lblNumberNo.Text = getwaimaiorderReturnsCls.daytofbid.ToString();//交易号
            lblorderNo.Text = getwaimaiorderReturnsCls.billno;//单号

            address.Text = getwaimaiorderReturnsCls.address;//地址

            // The first matching test wins, so isfarodd 1 takes priority over deliverytype 86/87
            // and over ordertype 2. If none matches, txtbkTakeOutType keeps its XAML text.
            // Example: ordertype 2 with deliverytype 87 shows str_DalberexDelivery, not
            // str_Selftakeatstore.
            if (getwaimaiorderReturnsCls.isfarodd == 1)
            {
                txtbkTakeOutType.Text = Application.Current.TryFindResource("str_Yuandan").ToString();
            }
            else if (getwaimaiorderReturnsCls.deliverytype == 86 || getwaimaiorderReturnsCls.deliverytype == 87)
            {
                txtbkTakeOutType.Text = Application.Current.TryFindResource("str_DalberexDelivery").ToString();
            }
            else if (getwaimaiorderReturnsCls.ordertype == 2)
            {
                txtbkTakeOutType.Text = Application.Current.TryFindResource("str_Selftakeatstore").ToString();
            }
            else if (getwaimaiorderReturnsCls.deliverytype == -1) 
            {
                txtbkTakeOutType.Text = Application.Current.TryFindResource("str_SelfDistribution").ToString();
            }

            // An ordertype other than 1, 2 or 3 leaves the ordertype text block's XAML text
            // unchanged.
            if (getwaimaiorderReturnsCls.ordertype == 1)
            {
                ordertype.Text = Application.Current.TryFindResource("str_Takeawaydelivery").ToString();
            }
            else if (getwaimaiorderReturnsCls.ordertype == 2)
            {
                ordertype.Text = Application.Current.TryFindResource("str_Selftakeatstore").ToString();
            }
            else if (getwaimaiorderReturnsCls.ordertype == 3)
            {
                ordertype.Text = Application.Current.TryFindResource("str_Stayin").ToString();
            }
            contact.Text = getwaimaiorderReturnsCls.contact;
            // Example: mobile "A" with phone "B" shows "A/B"; a null or empty phone shows just
            // "A".
            mobile.Text = getwaimaiorderReturnsCls.mobile + (string.IsNullOrEmpty(getwaimaiorderReturnsCls.phone) ? "" : "/" + getwaimaiorderReturnsCls.phone);
            dinnersnumber.Text = getwaimaiorderReturnsCls.dinners_number.ToString();

            // The "# " prefix is always written, so a null or empty dayIndex shows "# ".
            lblday_index.Text = "# " + (string.IsNullOrEmpty(getwaimaiorderReturnsCls.dayIndex) ? "" : getwaimaiorderReturnsCls.dayIndex);

            lblorderidNo.Text = getwaimaiorderReturnsCls.outorderid;
            comment.Text = getwaimaiorderReturnsCls.comment;
            createtime.Text = getwaimaiorderReturnsCls.createtime;
            AppointmentTime.Text = getwaimaiorderReturnsCls.diningtime;

            // The invoice and taxpayer rows are collapsed whenever their value is null or empty,
            // so an empty row takes no space in the layout.
            if (string.IsNullOrEmpty(getwaimaiorderReturnsCls.invoiceinfo))
            {
                spinvoiceinfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                spinvoiceinfo.Visibility = Visibility.Visible;
                invoiceinfo.Text = getwaimaiorderReturnsCls.invoiceinfo;
            }

            if (string.IsNullOrEmpty(getwaimaiorderReturnsCls.taxerid))
            {
                spTaxpayerIdentificationNumber.Visibility = Visibility.Collapsed;
            }
            else
            {
                spTaxpayerIdentificationNumber.Visibility = Visibility.Visible;
                taxerid.Text = getwaimaiorderReturnsCls.taxerid;
            }


            // The paid icon shows only when ispaid is exactly 1.
            if (getwaimaiorderReturnsCls.ispaid == 1)
            {
                imgTakeOLPay.Visibility = Visibility.Visible;
            }
            else
            {
                imgTakeOLPay.Visibility = Visibility.Collapsed;
            }

            // Sets the status label and the base visibility of the action buttons for each
            // tofbstatur. An unlisted status, or status 0 when yudingdan is false, leaves the
            // label and every button at its XAML default. Buttons a case does not name also keep
            // their defaults, and later blocks can still change several of them.
            switch (getwaimaiorderReturnsCls.tofbstatur)
            {
                case 0:
                    if (getwaimaiorderReturnsCls.yudingdan)
                    {
                        // A new reserved order offers only cancellation here. PrintAMealbtnBuYin
                        // can still reappear in the print block below when printlines is above 0.
                        lblorderStatus.Text = Application.Current.TryFindResource("str_Neworder").ToString();
                        HaveAMeal.Visibility = Visibility.Collapsed;
                        PrintCheckOutbtn.Visibility = Visibility.Collapsed;
                        PrintAMealbtn.Visibility = Visibility.Collapsed;
                        PrintAMealbtnBuYin.Visibility = Visibility.Collapsed;
                        Cancelbtn.Visibility = Visibility.Visible;
                    }
                    break;
                case 19:
                    lblorderStatus.Text = Application.Current.TryFindResource("str_Orderreceived").ToString();
                    HaveAMeal.Visibility = Visibility.Visible;
                    PrintCheckOutbtn.Visibility = Visibility.Collapsed;
                    Cancelbtn.Visibility = Visibility.Visible;

                    // For source 86 with ordertype 2, this overrides the lines above: btnFinish
                    // and the checkout print button show and HaveAMeal is hidden.
                    if (getwaimaiorderReturnsCls.source == 86 && getwaimaiorderReturnsCls.ordertype == 2)
                    {
                        btnFinish.Visibility = Visibility.Visible;
                        HaveAMeal.Visibility = Visibility.Collapsed;
                        PrintCheckOutbtn.Visibility = Visibility.Visible;
                    }
                    break;

                case 18:
                    // Status 18 hides every action button and the rider rows. The delivery region
                    // below also ends with both delivery buttons collapsed for this status,
                    // because each branch there that shows one requires tofbstatur 4 or 25.
                    lblorderStatus.Text = Application.Current.TryFindResource("str_Invalidorder").ToString();
                    HaveAMeal.Visibility = Visibility.Collapsed;
                    PrintCheckOutbtn.Visibility = Visibility.Collapsed;
                    PrintAMealbtn.Visibility = Visibility.Collapsed;
                    PrintAMealbtnBuYin.Visibility = Visibility.Collapsed;
                    Cancelbtn.Visibility = Visibility.Collapsed;
                    LblriderInformation.Visibility = Visibility.Collapsed;
                    riderinformationname.Visibility = Visibility.Collapsed;
                    riderinformationtel.Visibility = Visibility.Collapsed;
                    btnDistribution.Visibility = Visibility.Collapsed;
                    btnCancellationOfDistribution.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                case 25:
                    // Statuses 4 and 25 share one label and button set. The block after the switch
                    // hides btnFinish only for isfarodd 1 or deliverytype 86/87, so the
                    // deliverytype -1 case below keeps it visible.
                    lblorderStatus.Text = Application.Current.TryFindResource("str_Mealdelivery").ToString();
                    HaveAMeal.Visibility = Visibility.Collapsed;
                    PrintCheckOutbtn.Visibility = Visibility.Visible;
                    Cancelbtn.Visibility = Visibility.Visible;
                    //自配送想完成订单就显示完成按钮
                    if (getwaimaiorderReturnsCls.source == 86 && getwaimaiorderReturnsCls.deliverytype == -1)
                    {
                        btnFinish.Visibility = Visibility.Visible;
                    }
                    break;

                case 5:
                    lblorderStatus.Text = Application.Current.TryFindResource("str_Completed").ToString();
                    HaveAMeal.Visibility = Visibility.Collapsed;
                    PrintCheckOutbtn.Visibility = Visibility.Visible;
                    // Completed orders keep the checkout print button but replace its caption with
                    // the reprint text.
                    PrintCheckOutbtn.Content = Application.Current.TryFindResource("str_Reprintcheckoutbill").ToString();
                    Cancelbtn.Visibility = Visibility.Visible;
                    btnDistribution.Visibility = Visibility.Collapsed;
                    btnCancellationOfDistribution.Visibility = Visibility.Collapsed;

                    break;

                default:
                    break;
            }
            //外卖订单，元单、奥蜜和富朗
            if (getwaimaiorderReturnsCls.isfarodd == 1
                || getwaimaiorderReturnsCls.deliverytype == 86
                || getwaimaiorderReturnsCls.deliverytype == 87)
            {
                // Runs after the status switch, so btnFinish ends up collapsed for these orders
                // even when case 19 or case 4/25 made it visible.
                btnFinish.Visibility = Visibility.Collapsed;
            }

            //   btnDistribution           配送
            //   btnCancellationOfDistribution  取消配送

            #region 配送状态
            if (Public.takeoutstatus == 0)
            {
                // With Public.takeoutstatus 0, an order with no delivery entries or with ordertype
                // 2 gets neither delivery button. Otherwise the choice depends on isautodelivery,
                // isnotificationdelivery, and whether tofbstatur is 4 or 25.
                if (getwaimaiorderReturnsCls.deliveryList.Count == 0 || getwaimaiorderReturnsCls.ordertype == 2)
                {
                    btnDistribution.Visibility = Visibility.Collapsed;
                    btnCancellationOfDistribution.Visibility = Visibility.Collapsed;
                }
                else if (getwaimaiorderReturnsCls.isautodelivery == 1)//是否是自动配送 1是自动配送 0是手动配送 
                {
                    //isnotificationdelivery  是否已通知配送 -999未通知 -998正在通知 其它数-骑手ID  正在配送
                    //是自动配送，并且未通知，配送中
                    if (getwaimaiorderReturnsCls.isnotificationdelivery == -999
                        && (getwaimaiorderReturnsCls.tofbstatur == 4 || getwaimaiorderReturnsCls.tofbstatur == 25))//已配送
                    {
                        // In automatic mode, -999 with status 4 or 25 offers cancellation, not
                        // dispatch.
                        btnCancellationOfDistribution.Visibility = Visibility.Visible;//取消配送
                        btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                    }
                    //是自动配送，通知中上传返回的-998，配送中
                    else if ((getwaimaiorderReturnsCls.isnotificationdelivery == -998 || getwaimaiorderReturnsCls.isnotificationdelivery == 0)
                        && (getwaimaiorderReturnsCls.tofbstatur == 4 || getwaimaiorderReturnsCls.tofbstatur == 25))//已配送
                    {
                        // The tests run in order, and a value of 0 matches here before the next
                        // test, which would also accept 0 because it only excludes -999 and -998.
                        // Example: 0 with tofbstatur 4 shows btnDistribution, while 7 with
                        // tofbstatur 25 falls through to the next test and shows
                        // btnCancellationOfDistribution.
                        btnDistribution.Visibility = Visibility.Visible;//立即配送
                        btnCancellationOfDistribution.Visibility = Visibility.Collapsed;//取消配送
                    }
                    //是自动配送，通知中上传返回的>0，配送中
                    else if (getwaimaiorderReturnsCls.isnotificationdelivery != -999 && getwaimaiorderReturnsCls.isnotificationdelivery != -998
                        && (getwaimaiorderReturnsCls.tofbstatur == 4 || getwaimaiorderReturnsCls.tofbstatur == 25))//已配送
                    {
                        btnCancellationOfDistribution.Visibility = Visibility.Visible;//取消配送
                        btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                    }
                    else
                    {
                        // In automatic mode, any status other than 4 or 25 hides both buttons,
                        // whatever isnotificationdelivery holds.
                        btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                        btnCancellationOfDistribution.Visibility = Visibility.Collapsed;//取消配送
                    }
                }
                //不是自动配送
                else
                {
                    // In manual mode, -999 with a status other than 4 or 25 hides both buttons.
                    // The else branch below covers every other combination.
                    if (getwaimaiorderReturnsCls.isnotificationdelivery == -999 && getwaimaiorderReturnsCls.tofbstatur != 4 && getwaimaiorderReturnsCls.tofbstatur != 25)
                    {
                        btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                        btnCancellationOfDistribution.Visibility = Visibility.Collapsed;//取消配送
                    }
                    else
                    {
                        //未配送，正在配送中
                        if ((getwaimaiorderReturnsCls.isnotificationdelivery == -999 || getwaimaiorderReturnsCls.isnotificationdelivery == 0)
                            && (getwaimaiorderReturnsCls.tofbstatur == 4 || getwaimaiorderReturnsCls.tofbstatur == 25))//已配送
                        {
                            // Both -999 and 0 count as not yet dispatched here; with tofbstatur 4
                            // or 25 they show btnDistribution, and any other value with those
                            // statuses shows cancellation. Example: 0 with tofbstatur 25 shows
                            // btnDistribution.
                            btnDistribution.Visibility = Visibility.Visible;//立即配送
                            btnCancellationOfDistribution.Visibility = Visibility.Collapsed;//取消配送
                        }
                        else if (getwaimaiorderReturnsCls.isnotificationdelivery != -999
                            && (getwaimaiorderReturnsCls.tofbstatur == 4 || getwaimaiorderReturnsCls.tofbstatur == 25))//已配送
                        {
                            btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                            btnCancellationOfDistribution.Visibility = Visibility.Visible;//取消配送
                        }
                        else
                        {
                            // Reached when isnotificationdelivery is not -999 and tofbstatur is
                            // neither 4 nor 25, so both buttons stay hidden.
                            btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                            btnCancellationOfDistribution.Visibility = Visibility.Collapsed;//取消配送
                        }
                    }

                }
            }
            else
            {
                // Any non-zero Public.takeoutstatus hides both delivery buttons, regardless of the
                // order's delivery fields.
                btnDistribution.Visibility = Visibility.Collapsed;//立即配送
                btnCancellationOfDistribution.Visibility = Visibility.Collapsed;//取消配送
            }
            #endregion

            // Sets the platform caption and icon from source. Sources 11, 2 and 23 and any
            // unlisted value share TakeQita.png but each uses its own caption resource. The image
            // URIs are relative pack URIs into the component resources of the
            // PelvaVia.Catering.Images assembly.
            switch (getwaimaiorderReturnsCls.source)
            {
                case 5:
                    txtimgName.Text = Application.Current.TryFindResource("str_Baidutakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeBaiDu.png", UriKind.Relative));
                    break;
                case 9:
                    txtimgName.Text = Application.Current.TryFindResource("str_MEITUANtakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/Takemeituan.png", UriKind.Relative));
                    break;
                case 10:
                    txtimgName.Text = Application.Current.TryFindResource("str_ELEMEtakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeEleMe.png", UriKind.Relative));
                    break;
                case 3:
                    txtimgName.Text = Application.Current.TryFindResource("str_WeChattakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/Takeweixin.png", UriKind.Relative));
                    break;
                case 11:
                    txtimgName.Text = Application.Current.TryFindResource("str_Goinghome").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", UriKind.Relative));
                    break;
                case 2:
                    txtimgName.Text = Application.Current.TryFindResource("str_Traffictakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", UriKind.Relative));
                    break;
                case 86:
                    txtimgName.Text = Application.Current.TryFindResource("str_Aomitakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/aomirecord.png", UriKind.Relative));
                    break;
                case 23:
                    txtimgName.Text = Application.Current.TryFindResource("str_FENGSHItakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", UriKind.Relative));
                    break;
                default:
                    txtimgName.Text = Application.Current.TryFindResource("str_Othertakeaway").ToString();
                    imgTakeEleMe.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", UriKind.Relative));
                    break;
            }


            //骑士信息
            if (getwaimaiorderReturnsCls.riderinformationname != "" && getwaimaiorderReturnsCls.riderinformationname != null &&
                getwaimaiorderReturnsCls.riderinformationtel != "" && getwaimaiorderReturnsCls.riderinformationtel != null)
            {
                // Rider rows show only when both name and phone are non-empty; if either is
                // missing they are collapsed and RiderTB keeps its XAML text. This block runs
                // after the status switch, so it decides the rider rows for every status, 18
                // included.
                LblriderInformation.Visibility = Visibility.Visible;
                riderinformationname.Text = getwaimaiorderReturnsCls.riderinformationname;
                riderinformationname.Visibility = Visibility.Visible;
                riderinformationtel.Text = getwaimaiorderReturnsCls.riderinformationtel;
                riderinformationtel.Visibility = Visibility.Visible;
                RiderTB.Text = Application.Current.TryFindResource("str_RefreshRiderInformation").ToString();
            }
            else
            {
                LblriderInformation.Visibility = Visibility.Collapsed;
                riderinformationname.Visibility = Visibility.Collapsed;
                riderinformationtel.Visibility = Visibility.Collapsed;
            }

            // For status 18 the print buttons keep the state the switch gave them. Otherwise,
            // example: status 19 with printlines 2 shows PrintAMealbtnBuYin and hides
            // PrintAMealbtn, while printlines 0 hides PrintAMealbtnBuYin and shows PrintAMealbtn.
            // With printlines 0 and status 0, PrintAMealbtn keeps its earlier visibility.
            if (getwaimaiorderReturnsCls.tofbstatur != 18)
            {
                if (getwaimaiorderReturnsCls.printlines > 0)
                {
                    PrintAMealbtnBuYin.Visibility = Visibility.Visible;
                    PrintAMealbtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PrintAMealbtnBuYin.Visibility = Visibility.Collapsed;
                    if (getwaimaiorderReturnsCls.tofbstatur != 0)
                    {
                        PrintAMealbtn.Visibility = Visibility.Visible;
                    }
                }
            }
           

            //是否是预订单:yurding
            if (getwaimaiorderReturnsCls.yudingdan)
            {
                // The reservation icon is shown exactly when yudingdan is true and collapsed
                // otherwise.
                imgYuyue.Visibility = Visibility.Visible;
            }
            else
            {
                imgYuyue.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the named elements and the order field to null, which releases this control's
        /// references to them. After it runs, none of these fields can be used to update the card.
        /// The assignments sit in a try with an empty catch, so any exception among them is
        /// discarded and unloading goes on.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                address = null;
                Cancelbtn = null;
                comment = null;
                contact = null;
                createtime = null;
                AppointmentTime = null;
                dinnersnumber = null;
                gdTakeOutFoodlistRecordCtl = null;
                getwaimaiorderReturnsCls = null;
                HaveAMeal = null;
                imgTakeEleMe = null;
                imgTakeOLPay = null;
                imgTakeOutFoodRecordOn = null;
                invoiceinfo = null;
                lbladdress = null;
                lblcomment = null;
                lblContact = null;
                lblcreatetime = null;
                lbldinnersnumber = null;
                lblday_index = null;
                lblinvoiceinfo = null;
                lblmobile = null;
                lblNoo = null;
                lblNumberNo = null;
                lblOrder = null;
                lblorderidNo = null;
                lblorderNo = null;
                lblOrderStatu = null;
                lblorderStatus = null;
                lblren = null;
                LblriderInformation = null;
                lbltaxerid = null;
                mobile = null;
                PrintAMealbtn = null;
                PrintAMealbtnBuYin = null;
                PrintCheckOutbtn = null;
                riderinformationname = null;
                riderinformationtel = null;
                RiderTB = null;
                taxerid = null;
                imgYuyue=null;
                lblordertype = null;
                ordertype = null;
                btnCancellationOfDistribution = null;
                btnDistribution=null;
                ordertype=null;
            }
            catch (Exception)
            {

            }
        }
    }
}
