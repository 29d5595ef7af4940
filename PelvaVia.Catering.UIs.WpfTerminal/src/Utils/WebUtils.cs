namespace PelvaVia.Catering.UIs.WpfTerminal.Utils
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Web;

    public class WebUtils
    {
        private StringBuilder strBuilder = new StringBuilder();
        /// <summary>
        /// 0x1d4c0 is 120000 milliseconds, two minutes. GetWebRequest copies it into each request
        /// as it is built, so a change applies only to requests built afterwards.
        /// </summary>
        private int _timeout = 0x1d4c0;
        /// <summary>
        /// Every request from this instance shares this container, so cookies set by one reply go
        /// out with later requests from the same WebUtils.
        /// </summary>
        private CookieContainer cookieContainer = new CookieContainer();

        public int Timeout
        {
            get
            {
                return this._timeout;
            }
            set
            {
                this._timeout = value;
            }
        }

        public string DoPost(string url, IDictionary<string, string> parameters, string charset)
        {
            HttpWebRequest webRequest = this.GetWebRequest(url, "POST");
            webRequest.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
            try
            {
                // The body bytes use the same charset that BuildQuery escaped with, and the
                // content type names that charset, so the form is decoded consistently.
                byte[] bytes = Encoding.GetEncoding(charset).GetBytes(BuildQuery(parameters, charset));
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                    stream.Dispose();
                }
                HttpWebResponse response = (HttpWebResponse) webRequest.GetResponse();
                // The reply is decoded with the character set the server reports. When it reports
                // none, the request charset is used instead.
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(response.CharacterSet) ? charset : response.CharacterSet);
                string responseText = this.GetResponseAsString(response, encoding);
                if (response != null)
                {
                    response.Close();
                }
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                response = null;
                webRequest = null;
                return responseText;
            }
            catch (Exception)
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                webRequest = null;
                throw new ApplicationException("远程接口没有响应");
            }
        }

        public string ReturnResult(string return_code, string return_msg, string return_msg_code)
        {
            // A fresh builder replaces the field on each call, so only these three elements are
            // returned. For example, ReturnResult("SUCCESS", "OK", "0") gives
            // <xml><return_code>SUCCESS</return_code><return_msg>OK</return_msg><return_msg_code>0</return_msg_code></xml>.
            this.strBuilder = new StringBuilder();
            this.strBuilder.Append("<xml>");
            this.strBuilder.Append("<return_code>" + return_code + "</return_code>");
            this.strBuilder.Append("<return_msg>" + return_msg + "</return_msg>");
            this.strBuilder.Append("<return_msg_code>" + return_msg_code + "</return_msg_code>");
            this.strBuilder.Append("</xml>");
            return this.strBuilder.ToString();
        }

        public string DoGet(string url, IDictionary<string, string> parameters, string charset)
        {
            if ((parameters != null) && (parameters.Count > 0))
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
            HttpWebRequest webRequest = this.GetWebRequest(url, "GET");
            webRequest.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
            try
            {
                HttpWebResponse response = (HttpWebResponse) webRequest.GetResponse();
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(response.CharacterSet) ? charset : response.CharacterSet);
                string responseText = this.GetResponseAsString(response, encoding);
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
                webRequest = null;
                response = null;
                return responseText;
            }
            catch (Exception)
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                webRequest = null;
                throw new ApplicationException("Get远程接口没有响应");
            }
        }

        public HttpWebRequest GetWebRequest(string url, string method)
        {
            // These ServicePointManager settings are process-wide, so every call changes them for
            // all web requests in the process. 0x390 is 912, and 0x7fffffff is int.MaxValue, which
            // lifts the per-host connection limit.
            ServicePointManager.DefaultConnectionLimit = 0x390;
            ServicePointManager.UseNagleAlgorithm = false;
            GC.Collect();
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
            request.CookieContainer = this.cookieContainer;
            request.ServicePoint.ConnectionLimit = 0x7fffffff;
            request.ServicePoint.UseNagleAlgorithm = false;
            // Each request uses HTTP/1.0 without keep-alive, without a proxy, without Expect:
            // 100-continue and without following redirects.
            request.AllowAutoRedirect = false;
            request.ServicePoint.Expect100Continue = false;
            request.Method = method;
            request.KeepAlive = false;
            request.Proxy = null;
            request.ProtocolVersion = HttpVersion.Version10;
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            request.Timeout = this._timeout;
            return request;
        }

        public string GetResponseAsString(HttpWebResponse rsp, Encoding encoding)
        {
            StringBuilder builder = new StringBuilder();
            Stream responseStream = null;
            StreamReader reader = null;
            try
            {
                try
                {
                    responseStream = rsp.GetResponseStream();
                }
                catch (WebException exception)
                {
                    // When getting the stream throws a WebException, the body is read from the
                    // response carried by that exception.
                    responseStream = exception.Response.GetResponseStream();
                }
                reader = new StreamReader(responseStream, encoding);
                int charCode = -1;
                // The body is read one character at a time and NUL characters are skipped, so a
                // body padded with '\0' comes back without them.
                while ((charCode = reader.Read()) > -1)
                {
                    char ch = (char) charCode;
                    if (ch != '\0')
                    {
                        builder.Append(ch);
                    }
                }
            }
            finally
            {
                // The reader, the stream and the response are all closed here, so the caller gets
                // back a response that is already closed.
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                    responseStream = null;
                }
                if (rsp != null)
                {
                    rsp.Close();
                    rsp = null;
                }
            }
            return builder.ToString();
        }

        public static string BuildQuery(IDictionary<string, string> parameters, string charset)
        {
            StringBuilder builder = new StringBuilder();
            bool hasParam = false;
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                string key = pair.Key;
                string value = pair.Value;
                // A pair with a null or empty key or value is left out entirely. Keys are written
                // as given and only values are URL-encoded in the charset, so {a: "x y", b: ""}
                // gives "a=x+y".
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    if (hasParam)
                    {
                        builder.Append("&");
                    }
                    builder.Append(key);
                    builder.Append("=");
                    builder.Append(HttpUtility.UrlEncode(value, Encoding.GetEncoding(charset)));
                    hasParam = true;
                }
            }
            return builder.ToString();
        }

        public static string GetApiUrl()
        {
            try
            {
                return new Uri(Common.ApiURL).Host;
            }
            catch (Exception)
            {
                return "127.0.0.1";
            }
        }

        public static string ManualGetApiUrl(string Urls, int ApiType)
        {
            string host = "127.0.0.1";
            try
            {
                host = new Uri(Urls).Host;
                // With ApiType 0 the host is replaced by Public.ServerIP, and with any other value
                // by Public.YunServerIP. Replace changes every occurrence of the host text in the
                // URL, while the scheme, port and path stay as they are.
                if (ApiType == 0)
                {
                    return Urls.Replace(host, PelvaVia.Catering.Commons.Public.ServerIP);
                }
                return Urls.Replace(host, PelvaVia.Catering.Commons.Public.YunServerIP);
            }
            catch (Exception)
            {
                return "127.0.0.1";
            }
        }
    }
}
