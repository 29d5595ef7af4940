/*
 * Posts a string body to a URL and returns the response text, or a JSON error string when the call
 * fails. DoPost first looks up a per-method entry in Public.apiConfig, which can set the
 * instance's _timeout. Only then does it build the request through GetWebRequest, which copies
 * _timeout into the request. It writes the encoded body and reads the reply through
 * GetResponseAsString, which also closes the response. Failures are logged through
 * WebUtils.WriteLog and return a JSON string with code 44444, whose message text comes from WPF
 * application resources.
 */
using PelvaVia.Catering.Models.Config;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// Http连接操作帮助类
    /// </summary>
    public sealed class ReportHttpRequest
    {
        private string parametersStr = string.Empty;

        //请求超时默认为60秒
        private int _timeout = 60000;

        /// <summary>
        /// 执行HTTP POST请求。默认60秒连接
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="method">接口名称</param>
        /// <param name="data">请求参数</param>
        /// <param name="charset">字符集</param>
        /// <returns></returns>
        public string DoPost(string url, string method, string data, string charset)
        {
            //获取配置
            ApiConfigViewModel model = Public.apiConfig.Find(s => s.name.ToLower() == (string.IsNullOrEmpty(method) ? "" : method).ToLower());
            // The config timeout is in seconds, so a value of 30 becomes 30000 ms. The new value
            // stays in the field, so a later call on the same instance with no matching entry
            // keeps it instead of the 60000 default.
            if (model != null)//为该接口配置超时时间
            {
                _timeout = model.timeout * 1000;
            }
            // This default result is returned from any catch that does not replace it. It is built
            // before the try so both catch blocks can fall through to it.
            string resultTimeOut = "{\"code\":\"44444\",\"msg\":\"" + Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString() + "\"}";
            // GetWebRequest reads _timeout, so the lookup above must run first. This call sits
            // outside the try, so a URL that WebRequest.Create rejects throws out of DoPost
            // instead of returning the default result.
            HttpWebRequest request = GetWebRequest(url, "POST");

            // The try covers encoding, sending and reading. An unknown charset name, a connection
            // failure, a timeout or an HTTP error status each ends in one of the catches below.
            try
            {
                //发送POST数据

                byte[] data2Bytes = Encoding.GetEncoding(charset).GetBytes(data);
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data2Bytes, 0, data2Bytes.Length);
                    reqStream.Close();
                    reqStream.Dispose();
                }

                // GetResponse blocks until headers arrive or req.Timeout elapses. A timeout or a
                // non-success status code surfaces as a WebException.
                HttpWebResponse rsp = (HttpWebResponse)request.GetResponse();

                // An empty CharacterSet reads as UTF-8. An unknown one makes GetEncoding throw,
                // and the call ends in the general catch with the default result.
                Encoding encoding = string.IsNullOrEmpty(rsp.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(rsp.CharacterSet);
                // GetResponseAsString closes rsp in its finally block, so the Close below runs on
                // a response that is already closed.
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
                WebUtils.WriteLog("P", "WebExceptionError:[Url:" + url + "],[method:" + method + "]" + ex.StackTrace + ex.Message + ex.Source + ex.Data);
                // With no matching config entry, the default reconnect message stays. With an
                // entry, isintranet == 1 keeps the same reconnect text, and any other value
                // switches to the m_1000 resource text.
                if (model != null)
                {
                    WebUtils.WriteLog("[Api请求超时] 接口名称:", "" + model.name + ", 超时时间：" + model.timeout + ", 是否内网：" + (model.isintranet == 1 ? "是" : "否") + "");
                    if (model.isintranet == 1)//内网超时-接口有问题重连
                    {
                        resultTimeOut = "{\"code\":\"44444\",\"msg\":\"" + Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString() + "\"}";
                    }
                    else//外网超时提示检查网络
                    {
                        resultTimeOut = "{\"code\":\"44444\",\"msg\":\"" + Application.Current.FindResource("m_1000").ToString() + "\"}";
                    }
                }
                // Abort is wrapped in its own try so an error while tearing down cannot escape and
                // replace the result.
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
                // Failures that are not a WebException, such as an unknown charset, only log and
                // return the default reconnect result.
                WebUtils.WriteLog("P", "Error:" + e.StackTrace + e.Message + e.Source + e.Data);

            }
            return resultTimeOut;


        }


        /// <summary>
        /// Builds a new request on every call, with its own empty CookieContainer, so no cookies
        /// carry from one call to the next. The ServicePointManager assignments are process-wide
        /// and affect every later request in the process, not only this one.
        /// </summary>
        private HttpWebRequest GetWebRequest(string url, string method)
        {
            ServicePointManager.DefaultConnectionLimit = 912;
            ServicePointManager.UseNagleAlgorithm = false;
            GC.Collect();
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            req.CookieContainer = new CookieContainer();
            req.ServicePoint.ConnectionLimit = Int32.MaxValue;
            req.ServicePoint.UseNagleAlgorithm = false;
            req.AllowAutoRedirect = false;
            req.ServicePoint.Expect100Continue = false;
            req.Method = method;
            req.KeepAlive = false;
            req.Proxy = null;
            // HTTP/1.0 with KeepAlive off makes each call open and close its own connection. A
            // null Proxy bypasses any system proxy.
            req.ProtocolVersion = HttpVersion.Version10;
            // The header always declares JSON in UTF-8, whatever charset DoPost used to encode the
            // body.
            req.ContentType = "application/json;charset=UTF-8";
            req.Timeout = _timeout;
            return req;

        }
        /// <summary>
        /// 把响应流转换为文本。
        /// </summary>
        /// <param name="rsp">响应流对象</param>
        /// <param name="encoding">编码方式</param>
        /// <returns>响应文本</returns>
        private string GetResponseAsString(HttpWebResponse rsp, Encoding encoding)
        {
            // Reads the whole body one char at a time and drops every NUL char. The finally block
            // closes reader, stream and response even when reading throws.
            StringBuilder result = new StringBuilder();
            Stream stream = null;
            StreamReader reader = null;

            try
            {
                // 以字符流的方式读取HTTP响应
                try
                {
                    stream = rsp.GetResponseStream();
                    // ReadTimeout bounds each blocking read at 60 s, separately from the request
                    // timeout.
                    stream.ReadTimeout = 60 * 1000;
                }
                catch (WebException ex)
                {
                    // If GetResponseStream throws a WebException, the method reads the response
                    // carried by the exception instead. If that exception has no Response, this
                    // line throws.
                    stream = ex.Response.GetResponseStream();
                }

                reader = new StreamReader(stream, encoding);

                int readIndex = -1;
                while ((readIndex = reader.Read()) > -1)
                {
                    char readChar = (char)readIndex;
                    // Read returns -1 only at end of stream, and char code 0 is skipped, so a body
                    // of a, NUL, b yields "ab".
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



    }
}
