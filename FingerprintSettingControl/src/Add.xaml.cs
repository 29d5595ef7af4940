/*
 * Enrolls a new fingerprint in a full-screen, semi-transparent dialog by collecting three scans
 * raised by FingerprintService.Instance.doWorkEvent. The first scan is checked against the
 * fingerprints already held in PublicClass.fingerprintListResponseModel, and each later scan must
 * match the first. Once three scans are accepted, the OK button merges them into one template,
 * stores it as Base64 in Data and closes the dialog with DialogResult true. The handler is
 * subscribed when the content renders and removed when the window closes.
 */
using ElectronicEquipment.Fingerprint;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Fingerprint;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FingerprintSettingControl
{
    /// <summary>
    /// 新增指纹窗口
    /// </summary>
    public partial class Add : Window
    {
        /// <summary>
        /// Number of accepted scans, from 0 to 3; it rises in step with dataList, so dataList.Count
        /// always equals it after a scan is handled.
        /// </summary>
        private int count;

        /// <summary>
        /// Base64 template, set only when OK merges three scans successfully.
        /// </summary>
        public string Data
        {
            get;
            set;
        }

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap hands to the caller.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        public Add()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            Background.Opacity = 0.7;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
            // Click and TouchDown both call the same handlers, so mouse and touch behave alike.
            btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            btnCancel.TouchDown += (s, e) =>
            {
                BtnCancel_Click(s, e);
            };
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += (s, e) =>
            {
                BtnOk_Click(s, e);
            };
            ContentRendered += (s, e) =>
            {
                // Subscribing to the shared singleton here, and unsubscribing on Closed, keeps the
                // service from calling a closed window.
                FingerprintService.Instance.doWorkEvent += Instance_doWorkEvent;
            };
            this.Closed += delegate
            {
                FingerprintService.Instance.doWorkEvent -= Instance_doWorkEvent;
            };
        }
        /// <summary>
        /// Trimmed scan buffers in the order they were accepted; index 0 is the reference for
        /// matching.
        /// </summary>
        List<byte[]> dataList = new List<byte[]>();
        private void Instance_doWorkEvent(System.Drawing.Bitmap image, byte[] data, int len)
        {
            try
            {
                // Work is posted to the window's dispatcher so the controls, count and dataList
                // are changed on the UI thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // After three accepted scans, further scans are ignored until OK fails and
                    // resets the state.
                    if (count >= 3)
                    {
                        return;
                    }
                    // The incoming buffer may be longer than the scan, so only the first len bytes
                    // are kept.
                    data = data.Take(len).ToArray();
                    // Only the first scan is screened against registered fingerprints, and only
                    // when the list response is present, has code "0" and holds fingerprints.
                    if (count == 0 && PublicClass.fingerprintListResponseModel != null
                        && PublicClass.fingerprintListResponseModel.code == "0"
                        && PublicClass.fingerprintListResponseModel.list != null
                        && PublicClass.fingerprintListResponseModel.list.Count > 0
                        && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists != null
                        && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Count > 0)
                    {
                        int n = 1;
                        // The service's list is rebuilt on each first-scan attempt. For example,
                        // two entries holding 2 and 1 fingerprints are added with ids 1, 2 and 3.
                        FingerprintService.Instance.Clear();
                        foreach (FingerprintList_Info_List item in PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists)
                        {
                            if (item.fingerPrintCount == 0)
                            {
                                continue;
                            }
                            foreach (FingerprintList_Info_List_Fingerprint info in item.fingerPrints)
                            {
                                FingerprintService.Instance.Add(FingerprintService.Instance.Base64ToByte(info.fingerprint), n++);
                            }
                        }
                        // A positive result rejects the scan with a reminder; count stays 0, so
                        // the next scan is screened again.
                        if (FingerprintService.Instance.Identify(data) > 0)
                        {
                            new SimpleReminder((Application.Current.FindResource("m_202112041021")).ToString(), 3).ShowDialog();
                            return;
                        }
                    }
                    // Later scans are compared with the first accepted scan; any result other than
                    // 1 rejects the scan without counting it.
                    if (count > 0 && FingerprintService.Instance.Match(dataList[0], data) != 1)
                    {
                        new SimpleReminder((Application.Current.FindResource("m_202112041020")).ToString(), 3).ShowDialog();
                        return;
                    }
                    // Incremented before the texts are built, so the formatted message shows 1 or
                    // 2, and the third scan shows the completion text.
                    count++;
                    //将Bitmap转换为BitmapSource
                    var hObject = image.GetHbitmap();
                    img.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hObject, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    if (count == 3)
                    {
                        msg1.Text = (Application.Current.FindResource("m_202112041341")).ToString();
                        msg3.Text = "";
                    }
                    else
                    {
                        msg1.Text = (Application.Current.FindResource("m_202112061402")).ToString();
                        msg3.Text = string.Format((Application.Current.FindResource("m_202112061404")).ToString(), count);
                    }
                    msg2.Text = (Application.Current.FindResource("m_202112061403")).ToString();
                    DeleteObject(hObject);
                    dataList.Add(data);
                }));
            }
            catch
            {

            }
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // A null argument is tolerated.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // OK does nothing until exactly three scans are held.
                if (dataList.Count == 3)
                {
                    int len = 0;
                    // Merge returns the template bytes and writes their length into len, which
                    // ByteToBase64 then uses.
                    var data = FingerprintService.Instance.Merge(dataList[0], dataList[1], dataList[2], ref len);
                    if (data != null)
                    {
                        var base64Template = FingerprintService.Instance.ByteToBase64(data, len);
                        // An empty Base64 result leaves the dialog open with its state unchanged.
                        if (!string.IsNullOrEmpty(base64Template))
                        {
                            this.Data = base64Template;
                            DialogResult = true;
                            Close();
                        }
                    }
                    else
                    {
                        // When the merge fails, the reminder is shown and then every field is
                        // reset, so enrollment restarts from the first scan.
                        new SimpleReminder((Application.Current.FindResource("m_202112061030")).ToString(), 3).ShowDialog();
                        count = 0;
                        img.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/指纹1.png", UriKind.Relative));
                        msg1.Text = (Application.Current.FindResource("m_202112061401")).ToString();
                        msg3.Text = "";
                        msg2.Text = "";
                        dataList.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("指纹插件", "(BtnOk_Click)保存指纹错误：" + ex.Message + ex.StackTrace);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting DialogResult to false tells ShowDialog callers that no template was
            // produced.
            DialogResult = false;
            Close();
        }
    }
}
