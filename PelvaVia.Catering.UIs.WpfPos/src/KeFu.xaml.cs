/*
 * Opens a draggable window whose browser control loads a web page; the page address carries the
 * logged-in merchant and user values held in Public.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// KeFu.xaml 的交互逻辑
    /// </summary>
    public partial class KeFu : Window
    {
        public KeFu()
        {
            InitializeComponent();
            // The drag handler is attached only after Loaded. From then on, pressing the left
            // button anywhere on the window moves it.
            Loaded += (r, s) =>
            {
                MouseDown += (x, y) =>
                {
                    if (y.LeftButton == MouseButtonState.Pressed)
                    {
                        this.DragMove();
                    }
                };
            };
            // The user value is LoginId when backgroundType is 0 and omp_epid otherwise. type is
            // "1" without a skill group and "3" with one. The address is logged before it is
            // loaded.
            string url = "https://support.example/chat/pc/v2/index.html?sysnum=YOUR_SYSNUM&channelid=2&from=iframe&partnerid=8"
                + (Public.merchantid)
               + (Public.backgroundType == 0 ? Public.LoginId + "" : Public.omp_epid)
               + "&realname=" + Public.loginName
               + "&customer_fields={\"customField1\":\"" + Public.merchantname + "\"}"
               + "&groupID=" + Public.skillgroup
               + "&type=" + (string.IsNullOrEmpty(Public.skillgroup) ? "1" : "3");
            WebUtils.WriteLog("客服页面: ", url);
            web.Source = new Uri(url);
        }

        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
