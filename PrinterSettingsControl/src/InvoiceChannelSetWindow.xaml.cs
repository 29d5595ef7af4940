/*
 * Shows a full-screen, semi-transparent dialog for choosing invoice channel 0 or 1, preselected
 * from Public.InvoiceChannel. Confirming sends the choice through SettingService, and only when
 * the reply code is "0" stores it back in Public.InvoiceChannel and broadcasts it over the socket;
 * otherwise a reminder shows the reply message.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Setting;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using System.Windows;

namespace PrinterSettingsControl
{
    /// <summary>
    /// InvoiceChannelSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InvoiceChannelSetWindow : Window
    {
        public InvoiceChannelSetWindow()
        {
            InitializeComponent();

            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
            this.btnCancelCol.Width = new System.Windows.GridLength(50, System.Windows.GridUnitType.Star);
            this.btnOkCol.Width = new System.Windows.GridLength(50, System.Windows.GridUnitType.Star);

            this.btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            // Both buttons route Click and TouchDown to one handler each; TouchEventArgs derives
            // from RoutedEventArgs, so one method serves both events.
            this.btnCancel.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(BtnCancel_Click);
            this.btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            this.btnOk.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(BtnOk_Click);

            // Any nonzero stored value selects rb2, so it displays as the second channel.
            if (Public.InvoiceChannel == 0)
            {
                rb1.IsChecked = true;
            }
            else
            {
                rb2.IsChecked = true;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            // Only two values come out: rb1 gives 0 and anything else gives 1, matching the load
            // logic in the constructor.
            int invoiceChannel = (rb1.IsChecked.Value) ? 0 : 1;

            var settingService = new SettingService();
            ApiModel apimodel = settingService.SetInvoiceChannel(invoiceChannel, true);

            if (apimodel != null && apimodel.code == "0")//设置成功
            {
                Public.InvoiceChannel = invoiceChannel;
                CommonService commonService = new CommonService();
                // Peers receive a message shaped as name;value, for example "InvoiceChannel;1"
                // after choosing rb2.
                commonService.RequestSocketBroadcast("InvoiceChannel;" + Public.InvoiceChannel, false);
            }
            else
            {
                new SimpleReminder(apimodel?.msg, 3).ShowDialog();
            }

            // The dialog reports true here even when the setting call failed and the reminder was
            // shown.
            this.DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            this.DialogResult = false;
            this.Close();
        }
    }
}
