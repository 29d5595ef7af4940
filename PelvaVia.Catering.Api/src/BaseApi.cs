/*
 * Wraps calls to the catering back end as typed results. Get serializes the request object to
 * JSON, packs it with session values from Public through CreateParamsMap, and sends it with
 * WebUtils as a POST or GET. It then logs the reply when configured to and deserializes it into an
 * ApiModel subtype. With isBlock set, the request runs on a worker task while a loading window is
 * shown on the calling thread, and the worker closes that window through the captured Dispatcher.
 * Any failure inside Get is logged to an hourly text file and returned as default(T), which is
 * null, so callers must check for null.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Models.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.Api
{
    public class BaseApi
    {
        public static readonly string WebApiUrl = ConfigurationManager.AppSettings["web_url"].Substring(0, ConfigurationManager.AppSettings["web_url"].IndexOf(":8899") + 5);
        /// <summary>
        /// This is the base address every derived API class shown passes to GetApiUrl before
        /// calling Get.
        /// </summary>
        public static readonly string ApiURL = ConfigurationManager.AppSettings["api_url"];
        public static readonly string WlApiURL = ConfigurationManager.AppSettings["wl_url"];
        public static readonly string TakeOutFoodApiURL = ConfigurationManager.AppSettings["takeoutfood_url"];
        public static readonly string WXApiURL = ConfigurationManager.AppSettings["WX_url"];//微信跳转接口url
        public static readonly string ALApiURL = ConfigurationManager.AppSettings["WX_urlAL"];//支付宝跳转接口url



        protected string GetApiUrl(string apiUrl, string serverIp)
        {
            Uri apiUri = new Uri(apiUrl);
            string apiHostName = apiUri.Host;
            return apiUrl.Replace(apiHostName, serverIp);


        }
        /// <summary>
        /// Returns the deserialized reply, a T carrying code "44444" when the API is marked
        /// disconnected, or default(T) when the reply is empty or any step throws.
        /// </summary>
        protected virtual T Get<T>(string url, string method, object data, string httpMethod, bool isBlock, string charset = "utf-8", bool IsInLog = false, bool IsOutLog = false) where T : ApiModel, new()
        {

            try
            {
                // Request logging needs isDebug set to "1" and the method missing from
                // filterMethod. Because the match is a substring search for "," plus the method, a
                // filterMethod of ",getBill_v3" also hides "getBill".
                if (GetConfigValue("isDebug", "0") == "1" && GetConfigValue("filterMethod", "").IndexOf("," + method) < 0)
                {
                    WriteLog("[入参]：" + method, JsonConvert.SerializeObject(data ?? new { }));
                }

                // getSnKey and online.do still go out while Public.IsConnectedApi is false, so
                // those two calls can run before a connection is marked; every other method is
                // answered locally with code "44444" and the localized resource message.
                if (!Public.IsConnectedApi && method != "getSnKey" && method != "online.do")
                {
                    return new T() { code = "44444", msg = Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString() };
                }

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
                        // The dispatcher is taken on the calling thread so the worker can later
                        // close the loading window on the thread that created it.
                        dispatcher = Dispatcher.CurrentDispatcher;
                        //开始创建。。
                        waiting = new PageWaitingService(PageWaitingType.PolygonWaiting).CreatePageWaiting();
                    }
                    catch
                    {
                        // If the loading window cannot be created, isBlock is cleared so the plain
                        // request in the !isBlock branch below still runs.
                        isShowLoading = false;
                        isBlock = false;
                        WriteLog("[loading 错误]", "url:" + url + ",method:" + method);
                    }
                    if (isShowLoading)
                    {
                        Exception workerError = null;
                        // The worker writes json, startTime and endTime, which the calling method
                        // reads after _Show returns.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            try
                            {
                            startTime = DateTime.Now;
                            if (httpMethod == "post")
                            {
                                json = new WebUtils().DoPost(url, CreateParamsMap(method, JsonConvert.SerializeObject(data ?? new { })), charset);
                            }
                            else
                            {
                                json = new WebUtils().DoGet(url, CreateParamsMap(method, JsonConvert.SerializeObject(data ?? new { })), charset);
                            }
                            // Elapsed time is kept to three decimals with a seconds suffix, so
                            // 0.4567 seconds is logged as "0.457秒".
                            endTime = ((DateTime.Now - startTime).TotalSeconds).ToString("f3") + "秒";
                            }
                            catch (Exception workerEx)
                            {
                                workerError = workerEx;
                            }
                            finally
                            {
                            // Closing runs in finally so the loading window is closed whether the
                            // request succeeded or threw.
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
                            // A worker exception is rethrown here so the outer catch logs it and
                            // returns default(T), the same as in the non-blocking path.
                            throw workerError;
                        }
                    }
                }
                if (!isBlock)
                {
                    startTime = DateTime.Now;
                    if (httpMethod == "post")
                    {
                        json = new WebUtils().DoPost(url, CreateParamsMap(method, JsonConvert.SerializeObject(data ?? new { })), charset);
                    }
                    else
                    {
                        json = new WebUtils().DoGet(url, CreateParamsMap(method, JsonConvert.SerializeObject(data ?? new { })), charset);
                    }
                    endTime = ((DateTime.Now - startTime).TotalSeconds).ToString("f3") + "秒";
                }

                // Reply logging uses the same isDebug and filterMethod rule as the request log.
                // IsOutLog forces the reply into the log only when that rule does not already
                // apply, so nothing is written twice.
                if (GetConfigValue("isDebug", "0") == "1" && GetConfigValue("filterMethod", "").IndexOf("," + method) < 0)
                {
                    WriteLog("[回参]：" + method + ",[用时]：" + endTime, json);
                }
                else if (IsOutLog)
                {
                    WriteLog("[回参]：" + method + ",[用时]：" + endTime, json);
                }

                JsonSerializerSettings jsonSetting = new JsonSerializerSettings();

                jsonSetting.NullValueHandling = NullValueHandling.Include;

                // An empty reply gives null instead of a T. Explicit null members in the JSON are
                // applied to the result as nulls.
                if (json != "")
                {
                    return JsonConvert.DeserializeObject<T>(json, jsonSetting);

                }
                else
                {
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                // The log keeps the url, method, message, stack trace and inner exception, because
                // callers only see a null result.
                WriteLog("GetOrPost出错：[url:" + url + "],[method:" + method + "]", ex.Message + ex.StackTrace + ex.InnerException);
                return default(T);
            }
        }


        /// <summary>
        /// Returns the appSettings value for key, or defaultValue when the key is absent or reading
        /// the configuration throws.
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

        /// <summary>
        /// Appends one line per call: the time with milliseconds, the executing assembly version,
        /// module and content. Empty content writes nothing, and errors are swallowed so logging
        /// never breaks a request.
        /// </summary>
        private void WriteLog(string module, string content)
        {
            if (string.IsNullOrEmpty(content))
                return;

            try
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                content = string.Format("{0} {1} {2} {3}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), version, module, content);
                // Folders are nested as log\ then year and two-digit month joined, then the
                // two-digit day, under the application base directory.
                string log_file_folder = System.AppDomain.CurrentDomain.BaseDirectory + "log\\" + string.Format("{0}{1}\\{2}\\", DateTime.Now.Year, DateTime.Now.Month.ToString().PadLeft(2, '0'), DateTime.Now.Day.ToString().PadLeft(2, '0'));
                if (!Directory.Exists(log_file_folder))
                    Directory.CreateDirectory(log_file_folder);

                // One file is kept per hour, named by year, month, day and hour.
                log_file_folder += string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));
                // Append mode adds to the hour's file, and FileShare.ReadWrite lets the file stay
                // open elsewhere while this write happens.
                using (System.IO.FileStream exstream = new System.IO.FileStream(log_file_folder, System.IO.FileMode.Append, System.IO.FileAccess.Write,
                          System.IO.FileShare.ReadWrite, 1024, false))
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);
                    exstream.Write(bytes, 0, bytes.Length);
                    exstream.Close();
                }
            }
            catch { }
        }

        private IDictionary<string, string> CreateParamsMap(string method, string bizContentJson)
        {
            // Every request carries the same session values from Public next to the method name
            // and the JSON body.
            return WindowCommon.CreateParamsMap(Public.LanguageId, Public.Language, Public.Contury, Public.omsid.ToString(), Public.LocalIpV4HostIP, method, Public.OgnNo, Public.License, bizContentJson);
        }

        /// <summary>
        /// Posts data as method, like Get with "post", and gives back the reply text as it came,
        /// for replies that do not have the ApiModel shape.
        /// </summary>
        protected string PostText(string url, string method, object data, string charset = "utf-8")
        {
            // It runs no connection check, no logging and no exception handling, so a failure in
            // DoPost reaches the caller.
            return new WebUtils().DoPost(url, CreateParamsMap(method, JsonConvert.SerializeObject(data ?? new { })), charset);
        }
    }
}
