/*
 * Runs the manual day-end closing after the check in DayEndClass. The constructor either stores
 * the authorization number (flag 1) or turns the window into a notice with one acknowledge button
 * (flag 0). It then fills the date and bill-count text from the check response.
 * EndDayqueding_Click collects weather choices, sends the closing request with isend 1 and shows
 * the outcome. A "3006" response may open DayEndMsg and resend the request through the same
 * handler. EndDayOK_Click reuses both click handlers according to its Tag, and Window_Unloaded
 * stops the GIF and drops the control references.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DayEnd
{
    /// <summary>
    /// EndDayWindow.xaml
    /// </summary>
    public partial class EndDayWindow : Window
    {
        #region 属性
        /// <summary>
        /// 获取云端下发已有授权码
        /// </summary>
        private string accreditNo;
        /// <summary>
        /// 日结接口操作调用
        /// </summary>
        OperateService operateService = new OperateService();
        /// <summary>
        /// 已选天气编号
        /// </summary>
        private string tempWeather = "";

        #endregion

        #region 构造 EndDayWindow
        /// <summary>
        /// accreditno carries two meanings. When isendFlag is 1 it is the authorization number;
        /// otherwise it is the service message shown in lbl2.
        /// </summary>
        public EndDayWindow(string accreditno, int isendFlag, LogisticsdayendModel model)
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
                // Tag 0 routes the acknowledge button through EndDayOK_Click to
                // EndDayquxiao_Click, so pressing it only closes the window.
                EndDayOK.Tag = 0;
                EndDayOK.Visibility = Visibility.Visible;
            }
            //判断变量是否为空
            GetEndDateRemind(model);
        }

        /// <summary>
        /// model must not be null, because paydate is read directly; DayEndClass opens this window
        /// only for codes taken from a non-null response. With an empty paydate, all four texts
        /// keep their XAML values.
        /// </summary>
        private void GetEndDateRemind(LogisticsdayendModel model)
        {
            if (!String.IsNullOrEmpty(model.paydate))
            {
                // Convert.ToDateTime parses with the current culture and throws on text it cannot
                // read.
                DateTime paydate = Convert.ToDateTime(model.paydate);
                int month = paydate.Month;
                int day = paydate.Day;
                string Eng_month = "";
                // Language "3" formats the month as an English name and every other language as a
                // number. For a paydate in March on day 5, str_EndDateRemind2 receives "March" and
                // 5 instead of 3 and 5.
                if (Public.LanguageId == "3")
                {
                    switch(month)
                    {
                        case 1:
                            Eng_month = "January";
                            break;
                        case 2:
                            Eng_month = "February";
                            break;
                        case 3:
                            Eng_month = "March";
                            break;
                        case 4:
                            Eng_month = "April";
                            break;
                        case 5:
                            Eng_month = "May";
                            break;
                        case 6:
                            Eng_month = "June";
                            break;
                        case 7:
                            Eng_month = "July";
                            break;
                        case 8:
                            Eng_month = "August";
                            break;
                        case 9:
                            Eng_month = "September";
                            break;
                        case 10:
                            Eng_month = "October";
                            break;
                        case 11:
                            Eng_month = "November";
                            break;
                        case 12:
                            Eng_month = "December";
                            break;
                    }
                    runDate.Text = string.Format(Application.Current.TryFindResource("str_EndDateRemind2").ToString(), Eng_month, day);
                }
                else
                {
                    runDate.Text = string.Format(Application.Current.TryFindResource("str_EndDateRemind2").ToString(), month, day);
                }
                txtRun1.Text = Application.Current.TryFindResource("str_EndDateRemind1").ToString();
                txtRun2.Text = Application.Current.TryFindResource("str_EndDateRemind3").ToString();
                txtRun3.Text = Application.Current.TryFindResource("str_EndDateRemind4").ToString();
                // Concatenating with an empty string turns billcount into text.
                runCount.Text = model.billcount + "";
            }
        }
        #endregion

        #region 取消 EndDayquxiao_Click

        /// <summary>
        /// 取消
        /// </summary>
        private void EndDayquxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            this.Close();
        }
        #endregion

        #region 确定 EndDayqueding_Click

        /// <summary>
        /// 确定
        /// </summary>
        private void EndDayqueding_Click(object sender, RoutedEventArgs e)
        {
            // A clicked button with Tag "0" marks the first run, so the store's weather types are
            // offered first. A Button tagged "1", as built for a retry after "3006", skips that
            // step and reuses the tempWeather already collected.
            if (e != null) { e.Handled = true; }
            try
            {
                //本餐别天气
                //当sender不为空的情况下判定为点击《确定》按钮会触发此代码里的逻辑
                if ((sender as Button).Tag.ToString() == "0")
                {
                    //查询此门店已设置的天气类型
                    var queryWeatherModel = new OperateService().GetWeatherList(true);
                    // Weather selection opens only when the query succeeds with at least one
                    // entry. Otherwise the closing request goes out with an empty
                    // specialeventsNos.
                    if (queryWeatherModel != null)
                    {
                        if (queryWeatherModel.code == "0" && queryWeatherModel.list != null && queryWeatherModel.list.Count>0)
                        {
                            WeatherSelectWindow weatherSelectWin = new WeatherSelectWindow(queryWeatherModel.list);
                            weatherSelectWin.Owner = this;
                            weatherSelectWin.ShowInTaskbar = false;
                            weatherSelectWin.Background.Opacity = 0;
                            var dialogResult = weatherSelectWin.ShowDialog();
                            // Cancelling the weather choice closes this window without sending the
                            // closing request.
                            if (!dialogResult.Value) { Close(); return; }
                            foreach (var part in weatherSelectWin.selectValue)
                            {
                                // Each key is appended with a trailing comma that is trimmed
                                // later. For example, choosing keys A and B gives "A,B," and then
                                // "A,B".
                                tempWeather += part.Key+ ",";
                            }
                        }
                    }
                }
                // BeginInvoke queues the GIF start on the dispatcher instead of running it inline.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    //显示GIF动画
                    GifEndDay.Visibility = Visibility.Visible;
                    GifEndDay.AnimatedGIFControlLoaded(2);
                    GifEndDay.StartAnimate();
                }));
                // The prompt, icon, date text and buttons are hidden, so only the waiting message
                // remains.
                lbl2.Visibility = Visibility.Visible;
                lbl2.Text = Application.Current.TryFindResource("str_Dailyclosingprocesspleasewait").ToString();
                img1.Visibility = Visibility.Hidden;
                lbl1.Visibility = Visibility.Hidden;
                txtDate.Visibility = Visibility.Hidden;
                gdEndDayButton.Visibility = Visibility.Hidden;
                logisticsdayendClass paraModel = new logisticsdayendClass();
                // The authorization number kept by the constructor goes with isend 1, which marks
                // this as the closing request rather than the check.
                paraModel.epno = accreditNo;
                paraModel.isend = 1;
                paraModel.id = Public.id.ToString();
                paraModel.specialeventsNos = tempWeather.TrimEnd(',');
                LogisticsdayendModel model = operateService.GetLogisticsdayendService(paraModel, true);
                // The request object is replaced by an empty one, and this empty instance is what
                // DayEndMsg receives in the "3006" branch.
                paraModel = new logisticsdayendClass();
                string code = "";
                string msg = "";
                if (model != null)
                {
                    code = model.code;
                    msg = model.msg;
                }
                // Success swaps the waiting text for the check icon and completion message. It
                // also shows the acknowledge button with Tag 0, which closes the window.
                if (code == "0")
                {
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        GifEndDay.StopAnimate();//gif动画关闭
                        GifEndDay.Visibility = Visibility.Hidden;
                    }));
                    img1.Visibility = Visibility.Visible;
                    img1.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/duigou.png", UriKind.Relative));
                    lbl1.Visibility = Visibility.Visible;
                    lbl1.Text = Application.Current.TryFindResource("str_Manualdailyclosingcompleted").ToString();
                    lbl2.Visibility = Visibility.Hidden;
                    EndDayOK.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    EndDayOK.Tag = 0;
                    EndDayOK.Visibility = Visibility.Visible;

                }
                else if (code == "3006")
                {
                    //校验权限相关信息
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        GifEndDay.StopAnimate();//gif动画关闭
                        GifEndDay.Visibility = Visibility.Hidden;
                    }));
                    // Only background types 1 and 2 offer the retry prompt; other types just show
                    // msg in a reminder.
                    switch (Public.backgroundType)
                    {
                        case 1:
                        case 2:
                            {
                                var win = new DayEndMsg(code, paraModel);
                                win.Owner = this;
                                win.ShowInTaskbar = false;
                                win.Background.Opacity = 0.7;
                                // Confirming re-enters this handler with a Tag "1" button and a
                                // null event, so the whole closing sequence runs again inside this
                                // call. Declining closes the window.
                                var pullAgain = (bool)win.ShowDialog();
                                if (pullAgain)
                                {
                                    //确定重新拉取
                                    EndDayqueding_Click(new Button() { Tag = "1" }, null);
                                }
                                else
                                {
                                    EndDayquxiao_Click(null, null);
                                }
                                break;
                            }
                        default:
                            {
                                new SimpleReminder(msg, 2).ShowDialog();
                                break;
                            }
                    }
                }
                else
                {
                    // Any other code, including the empty one from a null response, leaves the
                    // service message in lbl1 while the buttons stay hidden.
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        GifEndDay.StopAnimate();//gif动画关闭
                        GifEndDay.Visibility = Visibility.Hidden;
                    }));
                    lbl1.Visibility = Visibility.Visible;
                    lbl1.Text = msg;
                    lbl2.Visibility = Visibility.Hidden;
                }
                txtDate.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                // On an exception only the GIF is stopped; the texts and buttons keep the state
                // they had when it was thrown.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    GifEndDay.StopAnimate();//gif动画关闭
                    GifEndDay.Visibility = Visibility.Hidden;
                }));
            }

        }
        #endregion

        #region 确定EndDayOK_Click

        /// <summary>
        /// 确定
        /// </summary>
        private void EndDayOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // Tag is stored as the integer 0 above, and ToString turns it into "0", so the
                // string comparison matches. Any other Tag calls EndDayqueding_Click with a null
                // sender.
                if ((sender as Button).Tag.ToString() == "0")
                {
                    EndDayquxiao_Click(null, null);
                }
                else
                {
                    EndDayqueding_Click(null, null);
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 写日志信息 WriteLog

        void WriteLog(string content)
        {
            // Logs content with the localized str_Manualdailyclosing text as its title, through
            // WebUtils.
            WebUtils.WriteLog(Application.Current.TryFindResource("str_Manualdailyclosing").ToString(), content);
        }
        #endregion

        #region 卸载当前view Window_Unloaded

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The GIF stop is queued on the dispatcher, while the field assignments below run
                // at once.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    GifEndDay.StopAnimate();//gif动画关闭
                    GifEndDay.Visibility = Visibility.Hidden;
                }));
                // These generated control fields are null after unload, so no code in this class
                // may use them afterwards.
                lbltitel = null;
                clse = null;
                img1 = null;
                lbl1 = null;
                lbl2 = null;
                EndDayOK = null;
                EndDayquxiao = null;
                EndDayqueding = null;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
