/*
 * Sends GET requests or URL-encoded form POSTs with a timeout and returns the whole response body
 * as text, read through ReadResponse. Every exception is swallowed and turned into an empty
 * string, including a bad URL, a timeout, or an error status that HttpWebRequest raises. Callers
 * therefore cannot tell a failure from an empty body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// HTTP calls to the store server's API. A failed call gives an empty string: callers treat an
    /// empty answer as "server not reached" and retry.
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// GET，timeout毫秒
        /// </summary>
        public static string Get(string url, int timeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                return ReadResponse(request, Encoding.UTF8);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// POST表单（application/x-www-form-urlencoded），timeout毫秒
        /// </summary>
        public static string Post(string url, Dictionary<string, string> parameters, string charset, int timeout)
        {
            try
            {
                Encoding encoding = Encoding.GetEncoding(charset);
                // Keys are joined as they are, while values go through Uri.EscapeDataString and
                // null values become empty. For example, {a: "x y"} gives a=x%20y.
                string form = string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
                // Escaped values are plain ASCII, so the charset affects only the key bytes, the
                // Content-Type header and the decoding of the answer.
                byte[] body = encoding.GetBytes(form);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.Timeout = timeout;
                request.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
                // The length must be set before GetRequestStream, and exactly that many bytes are
                // written.
                request.ContentLength = body.Length;
                using (Stream rs = request.GetRequestStream())
                {
                    rs.Write(body, 0, body.Length);
                }
                // The answer is decoded with the same charset used for the request.
                return ReadResponse(request, encoding);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Throws for error status codes; both callers catch that and return an empty string.
        /// </summary>
        private static string ReadResponse(HttpWebRequest request, Encoding encoding)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
