/*
 * Sends form-encoded HTTP GET and POST requests and returns the response body as text. DoPost and
 * DoGet both build their request through GetWebRequest, which picks the timeout from the URL. They
 * read the reply through GetResponseAsString, which also closes the response. BuildQuery turns the
 * parameter dictionary into the query or body string. On any failure either method returns the
 * JSON text from ReturnResult instead of throwing. Each instance keeps its own cookies, timeout
 * and last POST query string. The log counter for frequent POST methods is static and shared by
 * all instances under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Dynamic;
using Newtonsoft.Json;
using System.Web;
using WinPrintSrv;

namespace DbEngine
{
    /// <summary>
    /// http请求访问类.
    /// 可以用来发送GET、POST请求
    /// </summary>
    public sealed class WebUtils
    {
        #region 变量

        /// <summary>
        /// Only ReturnResult uses this builder, and it replaces the builder on every call.
        /// </summary>
        private StringBuilder strBuilder = new StringBuilder();
        /// <summary>
        /// 获取或设置请求api服务远程端的超时时间，以毫秒为单位
        /// </summary>
        private int _timeout = 5000;
        /// <summary>
        /// Holds the query string of the latest DoPost on this instance, so the catch block can log
        /// which request failed.
        /// </summary>
        string parametersStr = string.Empty;
        #endregion

        /// <summary>
        /// 获取或设置请求api服务远程端的超时时间，以毫秒为单位
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            // GetWebRequest overwrites _timeout from the URL on every call, so a value set here is
            // replaced when the next request is built.
            set { _timeout = value; }
        }

        #region 普通请求
        /// <summary>
        /// 前台缓存Post请求方法
        /// </summary>
        /// <param name="url">api访问地址</param>
        /// <param name="parameters">请求参数集合</param>
        /// <param name="charset">编码格式</param>
        /// <returns>服务端返回结果</returns>
        private static System.Collections.Generic.List<System.Tuple<string, int>> methodLogList = new System.Collections.Generic.List<System.Tuple<string, int>>();

        /// <summary>
        /// The response is decoded with the server's declared charset when it sends one, otherwise
        /// with charset. Any exception while writing the body, logging or reading the reply is
        /// logged and turned into the fixed error JSON.
        /// </summary>
        public string DoPost(string url, IDictionary<string, string> parameters,string charset)
        {
            //用于log排査问题
            if (parameters != null && parameters.Count > 0)
            {
                parametersStr = BuildQuery(parameters, charset);
            }
            else
            {
                parametersStr = "";
            }

            // The request is created before the try block, so an exception from WebRequest.Create
            // reaches the caller instead of becoming the error JSON.
            HttpWebRequest webRequest = GetWebRequest(url, "POST", parametersStr);

            HttpWebResponse webResponse = null;

            try
            {
                // The body is encoded with the given charset, matching the charset used to
                // URL-encode each value in BuildQuery.
                byte[] postData = Encoding.GetEncoding(charset).GetBytes(BuildQuery(parameters, charset));
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                    stream.Close();
                    stream.Dispose();
                }
                string method;
                // Without a "method" key, method stays null, and a null string matches no case, so
                // the switch falls to default.
                parameters.TryGetValue("method", out method);
                switch (method)
                {
                    // The counter for this method lives in the static list, so counts add up
                    // across all WebUtils instances.
                    case "DbforprinterService":
                        //DbforprinterService接口调用频繁，因此限制300次记录一次日志
                        try
                        {
                            lock (methodLogList)
                            {
                                // Tuples are immutable, so a new count is stored by removing the
                                // old tuple and adding a replacement.
                                var tuple = methodLogList.Find(s => s.Item1 == method);
                                if (tuple == null)//要取的值不存在
                                {
                                    //记录
                                    WriteLogClass.WriteLog("P", method);
                                    //记录列表
                                    methodLogList.Add(new Tuple<string, int>(method, 1));
                                }
                                else//存在
                                {
                                    //先remove tuple
                                    methodLogList.Remove(tuple);
                                    //再add tuple
                                    tuple = new Tuple<string, int>(method, tuple.Item2 + 1);
                                    methodLogList.Add(tuple);
                                    // The first call logs only the method name and stores a count
                                    // of 1. The call that raises the count to 301 resets it to 1
                                    // and logs the full query, so after the first log there is one
                                    // log per 300 calls.
                                    if (tuple.Item2 > 300)
                                    {
                                        //remove掉条数取整数的tuple
                                        methodLogList.Remove(tuple);
                                        //再add 1(tuple)
                                        methodLogList.Add(new Tuple<string, int>(method, 1));
                                        //记录
                                        WriteLogClass.WriteLog("P", parametersStr);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A failure in the counting is logged, and the request still goes on
                            // to be sent.
                            WriteLogClass.WriteLog("P", "methodLogList:出错 lock (methodLogList)");
                        }

                        break;
                    default:
                        //需要记录解压前的
                        WriteLogClass.WriteLog("P", HttpUtility.UrlDecode(parametersStr));
                        break;
                }

                //发送POST数据请求服务器
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(webResponse.CharacterSet) ? charset : webResponse.CharacterSet);
                string strResult = GetResponseAsString(webResponse, encoding);

                if (webResponse != null)
                {
                    webResponse.Close();
                }

                if (webRequest != null)
                {
                    webRequest.Abort();
                }

                webResponse = null;
                webRequest = null;
                return strResult;
            }
            catch (Exception eHttp)//http访问出错
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                webRequest = null;
                WriteLogClass.WriteLog("P",
                    "Error:" + eHttp.StackTrace + eHttp.Message + eHttp.Source + eHttp.Data);
                WriteLogClass.WriteLog("P",
                    HttpUtility.UrlDecode(parametersStr) + "api远程接口请重试！");
                // The caller gets the same JSON shape as ReturnResult, carrying the fixed error
                // code, instead of an exception.
                return ReturnResult("44444", "网络不给力，正在尝试重连...", "");
            }
        }

        /// <summary>
        /// 返回字符串
        /// </summary>
        /// <returns></returns>
        public string ReturnResult(string return_code, string return_msg, string return_msg_code)
        {
            strBuilder = new StringBuilder();
            // Values are joined in as they are, e.g. ReturnResult("44444", "x", "") gives
            // {"msg":"x","code":"44444"}.
            string jsonStr = "{\"msg\":\"" + return_msg + "\",\"code\":\"" + return_code + "\"}";
            strBuilder.Append(jsonStr);
            return strBuilder.ToString();
        }

        /// <summary>
        /// 前台Get请求方法
        /// </summary>
        /// <param name="url">api访问地址</param>
        /// <param name="parameters">请求参数集合</param>
        /// <param name="charset">编码格式</param>
        /// <returns>服务端返回结果</returns>
        public string DoGet(string url, IDictionary<string, string> parameters, string charset)
        {
            // Parameters go into the URL: "a.do" with {k: "v"} becomes "a.do?k=v", and "a.do?x=1"
            // becomes "a.do?x=1&k=v".
            if (parameters != null && parameters.Count > 0)
            {
                //url中含有？则参数连接符为& 否则为？
                if (url.Contains("?"))
                {
                    url = url + "&" + BuildQuery(parameters, charset);
                }
                else
                {
                    url = url + "?" + BuildQuery(parameters, charset);
                }
            }

            var webRequest = GetWebRequest(url, "GET", "");
            // This replaces the UTF-8 content type set in GetWebRequest with the caller's charset.
            webRequest.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
            //加入日志
            if (parameters != null && parameters.Count > 0)
            {
                WriteLogClass.WriteLog("G", HttpUtility.UrlDecode(url));
            }
            else//没带参数的话 
            {
                // A GET without parameters to an online.do URL is not logged, while every other
                // GET is.
                if (!url.Contains("online.do"))//OnLine();接口输出大量重复日志20200617
                {
                    WriteLogClass.WriteLog("G", HttpUtility.UrlDecode(url));
                }
            }

            try
            {
                //发送Get请求
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                // As in DoPost, a charset declared by the server wins over the charset argument.
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(webResponse.CharacterSet) ? charset : webResponse.CharacterSet);
                string strResult = GetResponseAsString(webResponse, encoding);

                if (webRequest != null)
                {
                    webRequest.Abort();
                }

                if (webResponse != null)
                {
                    webResponse.Close();
                }

                webRequest = null;
                webResponse = null;
                return strResult;
            }
            catch (Exception)//http访问出错
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                webRequest = null;

                // Unlike DoPost, a failed GET is not logged and only returns the error JSON.
                return ReturnResult("44444", "网络不给力，请稍后重试", "");
            }
        }
        #endregion
        /// <summary>
        /// 获取HttpWebRequest对象
        /// </summary>
        /// <param name="url">请求链接</param>
        /// <param name="method">请求方法 get post</param>
        /// <param name="parametersString">参数</param>
        /// <returns></returns>
        /// 

        private CookieContainer cookieContainer = new CookieContainer();
        /// <summary>
        /// The ServicePointManager settings below are static, so each call changes them for every
        /// later request in the process.
        /// </summary>
        public HttpWebRequest GetWebRequest(string url, string method, string parametersString)
        {
            ServicePointManager.DefaultConnectionLimit = 912;
            ServicePointManager.UseNagleAlgorithm = false;

            GC.Collect();
            var webRequest = (HttpWebRequest)WebRequest.Create(url);

            // Sharing one container lets cookies set by one response go out with later requests
            // from the same instance.
            webRequest.CookieContainer = cookieContainer;
            webRequest.ServicePoint.ConnectionLimit = Int32.MaxValue;
            webRequest.ServicePoint.UseNagleAlgorithm = false;
            webRequest.AllowAutoRedirect = false;
            webRequest.ServicePoint.Expect100Continue = false;
            webRequest.Method = method;
            // KeepAlive off together with HTTP 1.0 makes every request open a new connection.
            webRequest.KeepAlive = false;
            //禁用代理服务器  Using Proxy settings, could cause high server resource
            webRequest.Proxy = null;
            //Connetion Close, no keep-alive
            webRequest.ProtocolVersion = HttpVersion.Version10;
            webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            //给webProxy添加UserAgent  
            webRequest.UserAgent =
                "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

            //超时
            if (url.Contains("ixletix-api"))
            {
                // URLs containing the checked API name get 5000 ms for online.do and 60000 ms for
                // any other path; all other URLs get 10000 ms.
                if (url.Contains("online.do"))
                {
                    _timeout = 5000;
                }
                else
                {
                    _timeout = 60000;
                }
            }
            else
            {
                //防止局域网断开之后 就无法联网
                _timeout = 10000;
            }
            // This timeout covers getting the request stream and the response, not reading the
            // body.
            webRequest.Timeout = _timeout;

            return webRequest;
        }
        /// <summary>
        /// 把响应流转换为文本。
        /// </summary>
        /// <param name="rsp">响应流对象</param>
        /// <param name="encoding">编码方式</param>
        /// <returns>响应文本</returns>
        public string GetResponseAsString(HttpWebResponse rsp, Encoding encoding)
        {
            // Characters are read one at a time and every '\0' is dropped, so a body "a\0b" comes
            // back as "ab".
            StringBuilder result = new StringBuilder();
            Stream stream = null;
            StreamReader reader = null;

            try
            {
                // Each read on the body stream may wait up to 120000 ms, two minutes. If getting
                // the stream raises WebException, the stream of the exception's response is read
                // instead.
                try
                {
                    // 以字符流的方式读取HTTP响应 
                    stream = rsp.GetResponseStream();
                    //超时
                    stream.ReadTimeout = 120000;
                }
                catch (WebException webEx)
                {
                    //解决异常404、500
                    stream = webEx.Response.GetResponseStream();
                }

                reader = new StreamReader(stream, encoding);

                int ch = -1;
                while ((ch = reader.Read()) > -1)
                {
                    char c = (char)ch;
                    if (c != '\0')
                    {
                        result.Append(c);
                    }
                }

            }
            finally
            {
                // 释放资源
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
                // The response itself is closed here too, so the Close that DoPost and DoGet call
                // afterwards is on a response already closed.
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
        /// <returns>URL编码后的请求数据</returns>
        public static string BuildQuery(IDictionary<string, string> parameters, string charset)
        {
            // Parameters are kept in enumeration order, and a name or value that is null or empty
            // drops that pair. For example, {a: "1", b: "", c: "x y"} gives "a=1&c=x+y".
            StringBuilder postData = new StringBuilder();
            bool hasParam = false;

            IEnumerator<KeyValuePair<string, string>> dem = parameters.GetEnumerator();
            while (dem.MoveNext())
            {
                string name = dem.Current.Key;
                string value = dem.Current.Value;
                // 忽略参数名或参数值为空的参数
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                {
                    // The "&" goes in only before the second and later kept pairs, so no separator
                    // leads or trails.
                    if (hasParam)
                    {
                        postData.Append("&");
                    }

                    postData.Append(name);
                    postData.Append("=");
                    // Only values are URL-encoded, using the given charset; names are appended
                    // exactly as given.
                    string postValue = HttpUtility.UrlEncode(value, Encoding.GetEncoding(charset));
                    postData.Append(postValue);
                    hasParam = true;
                }
            }

            return postData.ToString();
        }
    }
}
