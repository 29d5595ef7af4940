/*
 * Sends report requests whose body is already a string to the URL read from ompReport_url. Get
 * follows the same flow as BaseApi.Get: it checks the connection flag, optionally shows a loading
 * window while a worker task does the HTTP call, logs, and deserializes into an ApiModel subtype.
 * It differs in that the request is always a POST through ReportHttpRequest, the input is logged
 * whenever the method is not filtered, and the raw reply text is stored on the result in jsonData.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Models.Common;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Threading;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.Api
{
    public class OmpReportBaseApi
    {

        public static readonly string OmpReportUrl = ConfigurationManager.AppSettings["ompReport_url"];//omp对外接口url


        /// <summary>
        /// data is posted as given, with no serialization, and any failure returns default(T) after
        /// being logged through WebUtils.WriteLog.
        /// </summary>
        protected virtual T Get<T>(string url, string method, string data, bool isBlock = false, string charset = "utf-8", bool IsOutLog = false) where T : ApiModel, new()
        {
            try
            {
                // Unlike BaseApi, the request log depends only on filterMethod and not on isDebug,
                // so it is written unless the method appears after a comma in that setting.
                if (GetConfigValue("filterMethod", "").IndexOf("," + method) < 0)
                {
                    WebUtils.WriteLog("[入参]", "url:" + url + ",method:" + method + ",para:" + data);
                }

                // No method is exempt here: while disconnected, every call returns code "44444"
                // with the localized message.
                if (!Public.IsConnectedApi)
                    return new T() { code = "44444", msg = Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString() };

                string json = string.Empty;
                DateTime startTime = DateTime.Now;
                string endTime = string.Empty;
                if (isBlock)
                {
                    //由于代理项目是一直监控线程中消息 如代理项目有问题情况 可能导致loading加载框无法正常关闭 所以添加异常捕获
                    bool isShowLoading = true;
                    Dispatcher dispatcher = null;
                    IPageWaiting waiting = null;
                    try
                    {
                        dispatcher = Dispatcher.CurrentDispatcher;
                        //开始创建。。
                        waiting = new PageWaitingService(PageWaitingType.PolygonWaiting).CreatePageWaiting();
                    }
                    catch
                    {
                        // Clearing isBlock sends the request through the plain path further down
                        // when the loading window cannot be created.
                        isShowLoading = false;
                        isBlock = false;
                        WebUtils.WriteLog("[loading 错误]", "url:" + url + ",method:" + method + ",para:" + data);
                    }
                    if (isShowLoading)
                    {
                        Exception workerError = null;
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            try
                            {
                            startTime = DateTime.Now;

                            // Report requests always go out as POST, and the method name is passed
                            // separately from the body.
                            json = new ReportHttpRequest().DoPost(url, method, data, charset);
                            endTime = ((DateTime.Now - startTime).TotalSeconds).ToString("f3") + "秒";
                            }
                            catch (Exception workerEx)
                            {
                                workerError = workerEx;
                            }
                            finally
                            {
                            dispatcher.Invoke(new Action(() =>
                            {
                                if (waiting != null)
                                {
                                    waiting._Close();
                                }
                            }));
                            }
                        });

                        waiting._Show();
                        if (workerError != null)
                        {
                            // A worker error is thrown on to the outer catch, which logs it and
                            // returns default(T).
                            throw workerError;
                        }
                    }
                }

                if (!isBlock)
                {
                    startTime = DateTime.Now;
                    json = new ReportHttpRequest().DoPost(url, method, data, charset);
                    endTime = ((DateTime.Now - startTime).TotalSeconds).ToString("f3") + "秒";
                }

                if (GetConfigValue("isDebug", "0") == "1" && GetConfigValue("filterMethod", "").IndexOf("," + method) < 0)
                {
                    WebUtils.WriteLog("[回参]：" + method + ",[用时]：" + endTime, json);
                }
                else if (IsOutLog)
                {
                    WebUtils.WriteLog("[回参]：" + method + ",[用时]：" + endTime, json);
                }

                JsonSerializerSettings jsonSetting = new JsonSerializerSettings();

                jsonSetting.NullValueHandling = NullValueHandling.Include;

                if (json != "")
                {
                    // If the reply deserializes to null, for example the text "null", setting
                    // jsonData throws and the outer catch returns default(T).
                    T result = JsonConvert.DeserializeObject<T>(json, jsonSetting);
                    // jsonData keeps the exact reply text so callers can read fields that T does
                    // not declare.
                    result.jsonData = json;
                    return result;
                }
                else
                {
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                // The error log includes the posted data, because this method receives the body
                // already as text.
                WebUtils.WriteLog("OmpReportBaseApi-Get出错：[url:" + url + "],[para:" + data + "]", ex.Message + ex.StackTrace + ex.InnerException);
                return default(T);
            }
        }


        /// <summary>
        /// Same lookup as in BaseApi: the appSettings value, or defaultValue when the key is
        /// missing or reading throws.
        /// </summary>
        private string GetConfigValue(string key, string defaultValue)
        {
            try
            {
                // 从配置文件中读取
                if (ConfigurationManager.AppSettings[key] != null)
                {
                    return ConfigurationManager.AppSettings[key].ToString();
                }
                else
                {
                    return defaultValue;
                }
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}
