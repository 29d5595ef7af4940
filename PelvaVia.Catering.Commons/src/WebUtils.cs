/*
 * Sends form-encoded GET and POST requests, returns the response text, and writes hourly log
 * files. DoPost and DoGet both URL-encode the parameter dictionary with BuildQuery. They look up a
 * config entry in Public.apiConfig by the "method" parameter, build the request through
 * GetWebRequest, and read the reply through GetResponseAsString. GetWebRequest picks a timeout
 * from the URL and body contents, stores it in _timeout, and lets a config entry override the
 * request's timeout. On failure both methods return a JSON string with code 44444 from
 * ReturnResult, and one CookieContainer serves every request made through the same instance.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// Http连接操作帮助类
    /// </summary>
    public sealed class WebUtils
    {
        private StringBuilder strBuilder = new StringBuilder();

        //请求超时默认为5秒
        private int _timeout = 5000;
        /// <summary>
        /// GetWebRequest overwrites _timeout on every call, so a value set here never reaches the
        /// next request.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        /// <summary>
        /// This container is shared by every request this instance creates, so cookies from one
        /// response are sent with later requests on the same instance.
        /// </summary>
        private CookieContainer cookieContainer = new CookieContainer();
        /// <summary>
        /// Holds the encoded body of the most recent DoPost. It feeds GetWebRequest's timeout
        /// choice and the log lines.
        /// </summary>
        private string parametersStr = string.Empty;

        //线程锁
        private static List<Tuple<string, int>> methodLogList = new List<Tuple<string, int>>();

        /// <summary>
        /// 执行HTTP POST请求。
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="parameters">请求参数</param>
        /// <param name="charset">编码字符集</param>
        /// <returns>HTTP响应</returns>
        public string DoPost(string url, IDictionary<string, string> parameters, string charset)
        {
            // A null or empty dictionary leaves the body empty. GetWebRequest then finds none of
            // the markers that raise the timeout.
            if (parameters != null && parameters.Count > 0)
            {

                parametersStr = BuildQuery(parameters, charset);
            }
            else
            {
                parametersStr = "";
            }
            //获取方法名
            string tempMethodName = "";
            if (parameters != null)
            {
                // TryGetValue leaves tempMethodName null when there is no "method" key. The lookup
                // below treats null like an empty name.
                parameters.TryGetValue("method", out tempMethodName);
            }
            ApiConfigViewModel apiModel = Public.apiConfig.Find(s => s.name.ToLower() == (string.IsNullOrEmpty(tempMethodName) ? "" : tempMethodName).ToLower());

            string resultTimeOut = ReturnResult("44444", Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString(), "");
            HttpWebRequest request = null;
            // GetWebRequest inspects parametersStr to choose the timeout, so the query must be
            // built before this call.
            request = GetWebRequest(url, "POST", parametersStr, apiModel);

            byte[] data = null;

            // BuildQuery runs again here to build the body. A null dictionary throws at this
            // point, ends in the general catch, and returns the default result.
            try
            {
                //发送POST数据
                data = Encoding.GetEncoding(charset).GetBytes(BuildQuery(parameters, charset));
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                    reqStream.Close();
                    reqStream.Dispose();
                }
                //记录日志方法二：线程锁-去重
                parameters.TryGetValue("method", out tempMethodName);
                var m = tempMethodName;
                // How much is logged depends on the method name. Polled methods log only their
                // name, on calls 1, 31, 61 and so on. The second group logs its name on every
                // call. Every other method logs the whole URL-decoded body.
                switch (m)
                {
                    case "online.do":
                    case "getSnKey":
                    case "tablestatus":
                    case "getExceptionalPrinters":
                    case "tick.msgget":
                    case "tablecall.query":
                        try
                        {
                            // The static list is shared by all instances and threads. The lock
                            // keeps each find, remove and add step atomic. Tuples cannot change,
                            // so the count is bumped by swapping the entry for a new one.
                            lock (methodLogList)
                            {
                                var methodModel = methodLogList.Find(s => s.Item1 == tempMethodName);
                                if (methodModel == null)
                                {
                                    WriteLog("P", tempMethodName);
                                    methodLogList.Add(new Tuple<string, int>(tempMethodName, 1));
                                }
                                else
                                {
                                    methodLogList.Remove(methodModel);
                                    methodModel = new Tuple<string, int>(tempMethodName, methodModel.Item2 + 1);
                                    methodLogList.Add(methodModel);
                                    // After the 31st call the counter has reached 31. The entry
                                    // resets to 1 and the name is logged again, which gives one
                                    // log line per 30 calls.
                                    if (methodModel.Item2 > 30)
                                    {
                                        methodLogList.Remove(methodModel);
                                        methodLogList.Add(new Tuple<string, int>(tempMethodName, 1));
                                        WriteLog("P", tempMethodName);
                                    }
                                }
                            }
                            break;
                        }
                        catch (Exception)
                        {
                            WriteLog("methodLogList:出错", "lock (methodLogList)");
                            break;
                        }
                    case "getMenuCategory":
                    case "getUserlist":
                    case "getPayment":
                    case "getLicenseInfo":
                    case "getByDntype":
                    case "getReadingcard":
                    case "getAdvertisingsettings":
                    case "compareDBFromMerchant":
                    case "getecopartorder":
                    case "getTakeOutBill":
                    case "eco.getBackorder":
                    case "compareDBToMerchant":
                    case "getElectronicscale":
                    case "getsysconfig":
                        WriteLog("P", tempMethodName);
                        break;
                    default:
                        WriteLog("P", HttpUtility.UrlDecode(parametersStr));
                        break;
                }

                HttpWebResponse rsp = (HttpWebResponse)request.GetResponse();

                // When the response names no charset, the caller's charset is used, so an unknown
                // name in either place throws into the general catch.
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(rsp.CharacterSet) ? charset : rsp.CharacterSet);
                // GetResponseAsString closes rsp itself, so the Close below repeats it.
                var responseText = GetResponseAsString(rsp, encoding);
                if (rsp != null)
                {
                    rsp.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
                rsp = null;
                request = null;
                return responseText;
            }
            catch (WebException ex)//访问超时确认接口
            {
                WriteLog("P", "WebExceptionError:[Url:" + url + "],[method:" + tempMethodName + "]" + ex.StackTrace + ex.Message + ex.Source + ex.Data);
                // With no matching config entry, the default reconnect message stays. With an
                // entry, the isintranet flag chooses between the reconnect text and the m_1000
                // text.
                if (apiModel != null)
                {
                    WriteLog("[Api请求超时] 接口名称:", "" + apiModel.name + ", 超时时间：" + apiModel.timeout + ", 是否内网：" + (apiModel.isintranet == 1 ? "是" : "否") + "");
                    if (apiModel.isintranet == 1)//内网超时-接口有问题重连
                    {
                        resultTimeOut = ReturnResult("44444", Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString(), "");
                    }
                    else//外网超时提示检查网络
                    {
                        resultTimeOut = ReturnResult("44444", Application.Current.FindResource("m_1000").ToString(), "");
                    }
                }
                // Abort failures are swallowed so teardown cannot replace the returned result.
                if (request != null)
                {
                    try
                    {
                        request.Abort();
                        request = null;
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                if (request != null)
                {
                    try
                    {
                        request.Abort();
                        request = null;
                    }
                    catch { }
                }
                WriteLog("P", "Error:" + e.StackTrace + e.Message + e.Source + e.Data);
                // These branches only add a log line that names the interface family, chosen by
                // the first endpoint name the URL contains. The returned result stays the default.
                if (url.Contains("galnelor.do"))
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "CRM接口，请重试！");
                }
                else if (url.Contains("weixin.do"))
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "微信接口，请重试！");
                }
                else if (url.Contains("alipay.do"))
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "支付宝接口请重试！");
                }
                else if (url.Contains("tuanquanApi.do"))
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "新美大接口请重试！");
                }
                else if (url.Contains("eco.do"))
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "外卖电商接口请重试！");
                }
                else if (url.Contains("credit.do"))//挂账
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "挂账接口请重试！");
                }
                else
                {
                    WriteLog("P", HttpUtility.UrlDecode(parametersStr) + "api远程接口请重试！");
                }
            }
            return resultTimeOut;
        }

        //写日志功能
        public static void WriteLog(string module, string content)
        {
            // Null or empty content writes nothing. Each entry is one line of time with
            // milliseconds, assembly version, module and content.
            if (string.IsNullOrEmpty(content)) return;
            try
            {
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                content = string.Format("{0} {1} {2} {3}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), version, module, content);
                // The folder is log, then year and zero-padded month joined, then zero-padded day,
                // all under the app base directory. The file name is yyyyMMddHH.txt, which gives
                // one file per hour.
                string info = AppDomain.CurrentDomain.BaseDirectory + "log\\" +
                    string.Format("{0}{1}\\{2}\\", DateTime.Now.Year, DateTime.Now.Month.ToString().PadLeft(2, '0'), DateTime.Now.Day.ToString().PadLeft(2, '0'));

                if (!Directory.Exists(info))
                {
                    Directory.CreateDirectory(info);
                }

                info = info + string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));
                // Append mode with FileShare.ReadWrite lets other handles keep the file open. The
                // surrounding catch swallows every IO error, so WriteLog does not throw.
                using (FileStream fs = new FileStream(info, FileMode.Append, FileAccess.Write,
                    FileShare.ReadWrite, 1024, false))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(content);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Concatenates msg and code into a JSON string, so ("44444", "x", "") gives
        /// {"msg":"x","code":"44444"}. The message is inserted as given.
        /// </summary>
        public string ReturnResult(string return_code, string return_msg, string return_msg_code)
        {

            strBuilder = new StringBuilder();
            string xml = "{\"msg\":\"" + return_msg + "\",\"code\":\"" + return_code + "\"}";
            strBuilder.Append(xml);
            return strBuilder.ToString();
        }
        /// <summary>
        /// 执行HTTP GET请求。
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="parameters">请求参数</param>
        /// <returns>HTTP响应</returns>
        public string DoGet(string url, IDictionary<string, string> parameters, string charset)
        {
            // Parameters are appended with & when the URL already holds a ? and with ? otherwise.
            // An empty or null dictionary leaves the URL unchanged.
            if (parameters != null && parameters.Count > 0)
            {
                if (url.Contains("?"))
                {
                    url = url + "&" + BuildQuery(parameters, charset);
                }
                else
                {
                    url = url + "?" + BuildQuery(parameters, charset);
                }
            }
            //获取方法名
            string tempMethodName = "";
            if (parameters != null)
            {
                parameters.TryGetValue("method", out tempMethodName);
            }
            ApiConfigViewModel model = Public.apiConfig.Find(s => s.name.ToLower() == (string.IsNullOrEmpty(tempMethodName) ? "" : tempMethodName).ToLower());

            string resultTimeOut = ReturnResult("44444", Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString(), "");
            // An empty parametersString means the billToProperty and database.operation timeouts
            // never apply to GET. The online.do and getSnKey checks still see the URL.
            HttpWebRequest request = GetWebRequest(url, "GET", "", model);
            // This overrides the UTF-8 content type set in GetWebRequest with the caller's
            // charset.
            request.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
            // A call with parameters is always logged. A call without parameters is logged unless
            // its URL contains online.do.
            if (parameters != null && parameters.Count > 0)
            {
                WriteLog("G", HttpUtility.UrlDecode(url));
            }
            else if (!url.Contains("online.do"))
            {
                WriteLog("G", HttpUtility.UrlDecode(url));
            }
            try
            {
                HttpWebResponse rsp = (HttpWebResponse)request.GetResponse();

                // A missing response charset falls back to the caller's charset. An unknown name
                // throws into the general catch.
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(rsp.CharacterSet) ? charset : rsp.CharacterSet);
                var result = GetResponseAsString(rsp, encoding);
                if (request != null)
                {
                    request.Abort();
                }
                if (rsp != null)
                {
                    rsp.Close();
                }
                request = null;
                rsp = null;
                return result;
            }
            catch (WebException e)
            {
                WriteLog("P", "WebExceptionError:[Url:" + url + "],[method:" + tempMethodName + "]" + e.StackTrace + e.Message + e.Source + e.Data);

                if (model != null)
                {
                    // The intranet-dependent message is chosen only for Timeout or
                    // RequestCanceled. Other WebExceptions, such as HTTP error statuses, keep the
                    // default message.
                    if (e.Status == WebExceptionStatus.Timeout || e.Status == WebExceptionStatus.RequestCanceled)
                    {
                        WriteLog("[Api请求超时] 接口名称:", "" + model.name + ", 超时时间：" + model.timeout + ", 是否内网：" + (model.isintranet == 1 ? "是" : "否") + "");
                        if (model.isintranet == 1)//内网超时-接口有问题重连
                        {
                            resultTimeOut = ReturnResult("44444", Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString(), "");
                        }
                        else//外网超时提示检查网络
                        {
                            resultTimeOut = ReturnResult("44444", Application.Current.FindResource("m_1000").ToString(), "");
                        }
                    }
                }
                
                if (request != null)
                {
                    try
                    {
                        request.Abort();
                        request = null;
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                // The general catch logs both URL and method, then returns the default reconnect
                // result.
                WriteLog("P", "ExceptionError:[Url:" + url + "],[method:" + tempMethodName + "]" + e.StackTrace + e.Message + e.Source + e.Data);
                if (request != null)
                {
                    try
                    {
                        request.Abort();
                        request = null;
                    }
                    catch { }
                }
            }
            return resultTimeOut;

        }

        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
                                                SslPolicyErrors errors)
        {
            // Accepts the server certificate only when validation reported no SSL policy errors.
            return errors == SslPolicyErrors.None;
        }

        public HttpWebRequest GetWebRequest(String url, String method, String parametersString, ApiConfigViewModel apiConfig)
        {
            // These assignments are process-wide and run again on every request built.
            ServicePointManager.DefaultConnectionLimit = 912;
            ServicePointManager.UseNagleAlgorithm = false;
            GC.Collect();
            // Applies only when the scheme is https and the URL names ixletix-gateway or
            // ixletix-web. It installs the certificate callback and TLS 1.2 for the whole process,
            // which stay for later requests, then rewrites http: to https: and removes :8899.
            if (!string.IsNullOrEmpty(Public.scheme) && Public.scheme.ToLower() == "https" && (url.Contains("ixletix-gateway") || url.Contains("ixletix-web")))
            {
                //校验证书
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;//另外还有两个Ssl3|Tls方案传输层安全性协议
                url = url.Replace("http:", "https:");
                url = url.Replace(":8899", "");//去掉端口
            }
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.CookieContainer = cookieContainer;
            req.ServicePoint.ConnectionLimit = Int32.MaxValue;
            req.ServicePoint.UseNagleAlgorithm = false;
            req.AllowAutoRedirect = false;
            req.ServicePoint.Expect100Continue = false;
            req.Method = method;
            req.KeepAlive = false;
            req.Proxy = null;
            req.ProtocolVersion = HttpVersion.Version10;
            req.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            req.UserAgent
                = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            //设置url请求超时时间
            if (url.Contains("ixletix-api"))
            {
                // For ixletix-api URLs the checks run in order. billToProperty in the body gives
                // 600000 ms, then online.do or getSnKey in the URL gives 3000 ms, then
                // database.operation in the body gives 1200000 ms. Anything else gives 60000 ms,
                // and a URL without ixletix-api gets 10000 ms.
                if (parametersString.Contains("billToProperty"))
                {
                    _timeout = 600000;
                }
                else if (url.Contains("online.do") || url.Contains("getSnKey"))
                {
                    _timeout = 3000;
                }
                else if (parametersString.Contains("database.operation"))
                {
                    _timeout = 1200000;//20*60*1000
                }
                else
                {
                    _timeout = 60000;
                }
            }
            else
            {
                _timeout = 10000;
            }
            // _timeout keeps the URL-based value even when a config entry overrides req.Timeout
            // below, so the Timeout property reports the URL-based value.
            req.Timeout = _timeout;

            if (apiConfig != null)//为该接口配置超时时间
            {
                // The config timeout is in seconds, so 15 becomes 15000 ms and replaces the value
                // chosen above.
                req.Timeout = apiConfig.timeout * 1000;
            }
            return req;
        }

        /// <summary>
        /// 把响应流转换为文本。
        /// </summary>
        /// <param name="rsp">响应流对象</param>
        /// <param name="encoding">编码方式</param>
        /// <returns>响应文本</returns>
        public string GetResponseAsString(HttpWebResponse rsp, Encoding encoding)
        {
            // Reads the body char by char and drops each NUL char. The finally block closes
            // reader, stream and response even when reading throws, so callers receive an already
            // closed rsp.
            StringBuilder result = new StringBuilder();
            Stream stream = null;
            StreamReader reader = null;

            try
            {
                // 以字符流的方式读取HTTP响应
                try
                {
                    stream = rsp.GetResponseStream();
                    // This 60 s limit applies to each read from the body and is separate from the
                    // request timeout.
                    stream.ReadTimeout = 60 * 1000;
                }
                catch (WebException ex)
                {
                    // If GetResponseStream throws a WebException, the response carried by the
                    // exception is read instead. That exception must carry a Response, or this
                    // line throws.
                    stream = ex.Response.GetResponseStream();
                }

                reader = new StreamReader(stream, encoding);

                int readIndex = -1;
                while ((readIndex = reader.Read()) > -1)
                {
                    char readChar = (char)readIndex;
                    // For example, a stream holding a, NUL, b returns "ab".
                    if (readChar == 0)//解决偶现乱码问题
                    {
                        continue;
                    }
                    result.Append(readChar);
                }

            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                }
                if (rsp != null)
                {
                    rsp.Close();
                    rsp = null;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// 组装普通文本请求参数。
        /// </summary>
        /// <param name="parameters">Key-Value形式请求参数字典</param>
        /// <param name="charset">编码字符集</param>
        /// <returns>URL编码后的请求数据</returns>
        public static string BuildQuery(IDictionary<string, string> parameters, string charset)
        {
            // Joins pairs as key=value with & between them. Values are URL-encoded in the given
            // charset and keys are left as they are. Pairs with an empty key or an empty value are
            // dropped, so {a:"1", b:"", c:"x y"} gives a=1&c=x+y.
            StringBuilder postData = new StringBuilder();
            bool hasParam = false;

            // Pairs appear in the dictionary's enumeration order, and a null dictionary throws
            // here.
            IEnumerator<KeyValuePair<string, string>> dem = parameters.GetEnumerator();
            while (dem.MoveNext())
            {
                string name = dem.Current.Key;
                string value = dem.Current.Value;
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                {
                    if (hasParam)
                    {
                        postData.Append("&");
                    }
                    postData.Append(name);
                    postData.Append("=");
                    string encodedValue = HttpUtility.UrlEncode(value, Encoding.GetEncoding(charset));
                    postData.Append(encodedValue);
                    hasParam = true;
                }
            }

            // With no kept pairs the result is an empty string and no separator is ever written.
            return postData.ToString();
        }

    }
}
