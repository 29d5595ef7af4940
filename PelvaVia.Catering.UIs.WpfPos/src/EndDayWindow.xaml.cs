/*
 * Runs the manual daily-closing dialog. The constructor either keeps the number to close with or
 * turns the window into a notice with a single close button. The confirm click shows a wait
 * animation and posts a logisticsdayend request on a worker thread through WebPostOut. It then
 * parses the JSON reply and shows either success or the server message. WebPostOut serialises the
 * payload, builds the parameters through APICommons and posts to one of two API addresses, and
 * EndDayOK reuses the cancel or confirm handler according to its Tag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// EndDayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EndDayWindow : Window
    {
        public WebUtils webutils = new WebUtils();
        IDictionary<string, string> paramsMap;
        private string accreditNo;

        /// <summary>
        /// An isendFlag of 1 keeps accreditno for the request's epno field. Any other value shows
        /// accreditno as notice text, hides gdEndDayButton and shows EndDayOK with Tag 0, so
        /// pressing it only closes the window.
        /// </summary>
        public EndDayWindow(string accreditno,int isendFlag)
        {
            InitializeComponent();
            if (isendFlag == 1)
            {
                accreditNo = accreditno;
            }
            else
            {
                lbltitel.Content = Application.Current.TryFindResource("str_Systemnote").ToString();
                lbl1.Text = Application.Current.TryFindResource("str_Dailyclosingisallowedafterallshiftsareclosed").ToString(); 
                lbl2.Text = accreditno;
                gdEndDayButton.Visibility = Visibility.Hidden;
                EndDayOK.Content = Application.Current.TryFindResource("str_Understood").ToString();
                EndDayOK.Tag = 0;
                EndDayOK.Visibility = Visibility.Visible;
            }
        }

        private void EndDayquxiao_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void EndDayqueding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Queued on the dispatcher, the animation start runs once this handler yields at
                // the await below, while the label changes that follow are made right away.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    GifEndDay.Visibility = Visibility.Visible;
                    GifEndDay.AnimatedGIFControlLoaded(2);
                    GifEndDay.StartAnimate();
                }));
                lbl2.Visibility = Visibility.Visible;
                lbl2.Text = Application.Current.TryFindResource("str_Dailyclosingprocesspleasewait").ToString(); ;
                img1.Visibility = Visibility.Hidden;
                lbl1.Visibility = Visibility.Hidden;
                gdEndDayButton.Visibility = Visibility.Hidden;

                logisticsdayendClass loginoutstype = new logisticsdayendClass();
                loginoutstype.epno = accreditNo;
                loginoutstype.isend = 1;
                loginoutstype.id = Public.id.ToString();
                string ts = string.Empty;
                // Task.Run keeps the blocking HTTP post off the UI thread. ts receives the reply
                // body, or an empty string when WebPostOut caught an error.
                await Task.Run(() => WebPostOut(loginoutstype, "logisticsdayend", 0, out ts));
                // If the window was closed during the post, its controls are not touched, since
                // Window_Unloaded has nulled their fields.
                if (!IsLoaded)
                {
                    return;
                }
                loginoutstype = new logisticsdayendClass();
                // Anything but a JSON object carrying code and msg throws here or on the next
                // lines, and the catch hides the animation, shows the error and the buttons again.
                JObject jounrs = (JObject)JsonConvert.DeserializeObject(ts);
                string cycode = jounrs["code"].ToString();
                string msg = jounrs["msg"].ToString();
                // A code of "0" counts as success; any other code shows the server's msg in lbl1.
                if (cycode == "0")
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GifEndDay.StopAnimate();
                        GifEndDay.Visibility = Visibility.Hidden;
                    }));
                    img1.Visibility = Visibility.Visible;
                    img1.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/duigou.png", UriKind.Relative));
                    lbl1.Visibility = Visibility.Visible;
                    lbl1.Text = Application.Current.TryFindResource("str_Manualdailyclosingcompleted").ToString(); ;
                    lbl2.Visibility = Visibility.Hidden;
                    EndDayOK.Content = Application.Current.TryFindResource("str_Understood").ToString(); ;
                    // Tag 0 makes EndDayOK close the window instead of confirming again.
                    EndDayOK.Tag = 0;
                    EndDayOK.Visibility = Visibility.Visible;
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GifEndDay.StopAnimate();
                        GifEndDay.Visibility = Visibility.Hidden;
                    }));
                    // After a refused closing, gdEndDayButton stays hidden, unlike in the catch
                    // below, which shows it again.
                    lbl1.Visibility = Visibility.Visible;
                    lbl1.Text = msg;
                    lbl2.Visibility = Visibility.Hidden;
                }
            }
            catch (System.Exception ex)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    GifEndDay.StopAnimate();
                    GifEndDay.Visibility = Visibility.Hidden;
                }));
                // Any failure above lands here: the exception message replaces the wait text and
                // gdEndDayButton reappears, so the closing can be tried again.
                lbl2.Text = ex.Message;
                gdEndDayButton.Visibility = Visibility.Visible;
                WriteLog("EndDayqueding_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Serialises objecttype to indented JSON (null gives "{}"), wraps it with methodtype
        /// through APICommons.CreateParamsMap and posts it as UTF-8. Errors are logged and give an
        /// empty body instead of propagating.
        /// </summary>
        private void WebPostOut(object objecttype, string methodtype, int UrlType, out string bodyString)
        {
            try
            {
                string postresult = string.Empty;
                string json = "";
                JsonSerializerSettings tsettings = new JsonSerializerSettings();
                if (objecttype == null)
                {
                    json = "{}";
                }
                else
                {
                    json = JsonConvert.SerializeObject(objecttype, Newtonsoft.Json.Formatting.Indented, tsettings);
                }
                tsettings.NullValueHandling = NullValueHandling.Ignore;
                paramsMap = new Dictionary<string, string>();
                paramsMap = APICommons.CreateParamsMap(methodtype, json);
                // UrlType 0 posts to GetApiUrl and 1 to GetTakeOutFoodApiUrl; any other value
                // sends nothing and returns an empty body.
                if (UrlType == 0)
                {
                    postresult = webutils.DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
                }
                else if (UrlType == 1)
                {
                    postresult = webutils.DoPost(APICommons.GetTakeOutFoodApiUrl(), paramsMap, "UTF-8");
                }
                paramsMap = null;
                bodyString = postresult;
            }
            catch (Exception er)
            {
                WriteLog("WebPostOut出错:" + er.Source + er.InnerException + er.Message + er.StackTrace);
                bodyString = "";
            }
        }

        /// <summary>
        /// Tag "0" (set as int 0, whose ToString is "0") closes the window; any other Tag runs the
        /// confirm handler again. A null Tag throws on ToString, and the empty catch swallows it,
        /// so the click does nothing.
        /// </summary>
        private void EndDayOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn.Tag.ToString() == "0")
                {
                    EndDayquxiao_Click(null, null);
                }
                else
                {
                    EndDayqueding_Click(null, null);
                }
            }
            catch (Exception)
            {
            }
        }

        private void WriteLog(string content)
        {
            // Every entry goes to Api.WriteLog with the str_Manualdailyclosing resource text as
            // its first argument.
            Api.WriteLog(Application.Current.TryFindResource("str_Manualdailyclosing").ToString(), content);
        }

        /// <summary>
        /// On unload, drops the parameter map, swaps in a fresh WebUtils, queues the animation stop
        /// and clears the control fields. The empty catch swallows any exception.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                paramsMap = null;
                webutils = new WebUtils();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    GifEndDay.StopAnimate();
                    GifEndDay.Visibility = Visibility.Hidden;
                }));
                lbltitel = null;
                clse = null;
                img1 = null;
                lbl1 = null;
                lbl2 = null;
                EndDayOK = null;
                EndDayquxiao = null;
                EndDayqueding = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
