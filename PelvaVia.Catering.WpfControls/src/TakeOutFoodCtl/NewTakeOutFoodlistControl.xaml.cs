/*
 * Builds one list entry for a takeout order. The constructor copies the order's number, address,
 * contact, phone and total into named text elements, picks a source label and badge image from the
 * order's numeric source code, and shows a marker only when yudingdan is true. The order object
 * stays in a public field so other code can read it. On unload, the handler clears the element
 * fields and that reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.WpfControls.TakeOutFoodCtl
{
    /// <summary>
    /// 新的外卖单列表Ctl
    /// </summary>
    public partial class NewTakeOutFoodlistControl : UserControl
    {
        /// <summary>
        /// This starts as an empty instance, but the constructor replaces it with the caller's
        /// order object.
        /// </summary>
        public setwaimaiorderReturnsClass setwaimaiorderReturnsCls = new setwaimaiorderReturnsClass();
        public NewTakeOutFoodlistControl(setwaimaiorderReturnsClass waimaiorderReturnsCls)
        {
            InitializeComponent();
            setwaimaiorderReturnsCls = waimaiorderReturnsCls;

            // The order number is shown as the plain ToString of daytofbid, with no padding or
            // formatting.
            this.lblNumber.Text = setwaimaiorderReturnsCls.daytofbid.ToString();
            this.address.Text = setwaimaiorderReturnsCls.address;
            this.contact.Text = setwaimaiorderReturnsCls.contact;
            this.mobile.Text = setwaimaiorderReturnsCls.mobile;
            // F2 always shows two decimal places and rounds as needed, so 12.5 becomes "12.50" and
            // 3.456 becomes "3.46". The decimal separator comes from the current culture.
            this.totalprice.Text = setwaimaiorderReturnsCls.totalprice.ToString("F2");
            // Each listed source code sets both the label text, looked up by key in application
            // resources, and the badge image. Codes 11, 2 and 23 use the same image as the default
            // branch and differ only in label text. Any unlisted code, such as 0, falls to
            // default.
            switch (setwaimaiorderReturnsCls.source)
            {
                case 5:
                    // For source 5 the label is left empty, so only the image marks the source.
                    this.lblImgName.Content = "";
                    // Images load from pack URIs of the form "/assembly;component/path". Each file
                    // must therefore be built as a resource of the separate images assembly.
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeBaidu.png", System.UriKind.Relative));
                    break;
                case 9:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_MEITUANtakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/Takemeituan.png", System.UriKind.Relative));
                    break;
                case 10:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_ELEMEtakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeEleMe.png", System.UriKind.Relative));
                    break;
                case 3:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_WeChattakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/Takeweixin.png", System.UriKind.Relative));
                    break;
                case 11:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_Goinghome").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", System.UriKind.Relative));
                    break;
                case 2:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_Traffictakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", System.UriKind.Relative));
                    break;
                case 86:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_Aomitakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/aominew.png", System.UriKind.Relative));
                    break;
                case 23:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_FENGSHItakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", System.UriKind.Relative));
                    break;
                default:
                    this.lblImgName.Content = Application.Current.TryFindResource("str_Othertakeaway").ToString();
                    this.imgTakeEleMe.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/TakeQita.png", System.UriKind.Relative));
                    break;
            }
            if (setwaimaiorderReturnsCls.yudingdan)
            {
                this.imgYuyue.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, rather than Collapsed, keeps the marker's layout space, so entries with
                // and without it line up alike.
                this.imgYuyue.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clears every named element field and the order reference when the control unloads. Only
        /// the constructor sets these fields, so nothing refills them, and code touching the
        /// control afterwards sees null. The empty catch discards any exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Acceptbtn = null;
                this.address = null;
                this.contact = null;
                this.gdNewTakeOutFoodlistCtl = null;
                this.imgaddress = null;
                this.imgcustomer = null;
                this.imgTakeEleMe = null;
                this.imgTakeOutFoodRecordOn = null;
                this.imgYuyue = null;
                this.imgTel = null;
                this.lblImgName = null;
                this.lblNO = null;
                this.lblNumber = null;
                this.mobile = null;
                this.Rejectbtn = null;
                // After unload, readers of setwaimaiorderReturnsCls on this control get null.
                this.setwaimaiorderReturnsCls = null;
                this.totalprice = null;
                this.txtddje = null;
                this.txtjefh = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
