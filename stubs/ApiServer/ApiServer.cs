// Stand-in for the POS's cloud API server (the maker's server, which can't be had here).
// It listens on 127.0.0.1, reads the form the POS, terminal and print service send
// (method, posNo, timeStamp, version, bizContent, sign …) and answers in the JSON shape their
// models read ({ code, msg, data … }). Each area adds ApiServer.<Area>.cs with a Register<Area>()
// method; the handlers keep their own state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<JObject, object>> handlers = new Dictionary<string, Func<JObject, object>>();
        private readonly object sync = new object();

        public int Port { get; private set; }

        /// <summary>The base URL to put in api_url and the other *_url settings.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Every call received, in order: method name and its form fields.</summary>
        public List<KeyValuePair<string, IDictionary<string, string>>> Calls { get; } = new List<KeyValuePair<string, IDictionary<string, string>>>();

        public ApiServer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            Handle("getLicenseInfo", biz => new { code = "1", msg = "licence refused" });
            // schemaOMP 0: the POS keeps its own licence check (039 CommonService.OnLine); paydate: the business day.
            Handle("online.do", biz => new { code = "0", msg = "", schemaOMP = 0, paydate = DateTime.Today.ToString("yyyy-MM-dd") });
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                         .Where(m => m.Name.StartsWith("Register") && m.GetParameters().Length == 0))
            {
                m.Invoke(this, null);
            }
        }

        protected void Handle(string method, Func<JObject, object> handler)
        {
            handlers[method] = handler;
        }

        public ApiServer Start()
        {
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return this;
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (var source in new[] { ctx.Request.Url.Query.TrimStart('?'), body })
            {
                var values = HttpUtility.ParseQueryString(source, Encoding.UTF8);
                foreach (string key in values.AllKeys.Where(k => k != null)) form[key] = values[key];
            }
            string method;
            if (!form.TryGetValue("method", out method))
                method = ctx.Request.Url.AbsolutePath.Trim('/');
            string bizContent;
            // The report centre (ApiServer.OmpReport.cs) is posted its request as a JSON body.
            if (!form.TryGetValue("bizContent", out bizContent) && body.TrimStart().StartsWith("{"))
                bizContent = body;

            object result;
            lock (sync)
            {
                Calls.Add(new KeyValuePair<string, IDictionary<string, string>>(method, form));
                Func<JObject, object> handler;
                if (!handlers.TryGetValue(method, out handler))
                {
                    result = new { code = "404", msg = "unknown method " + method };
                    // A file not kept (the report bucket's, read by path) is not found.
                    if (ctx.Request.HttpMethod == "GET" && !form.ContainsKey("method"))
                        ctx.Response.StatusCode = 404;
                }
                else
                {
                    try { result = handler(string.IsNullOrEmpty(bizContent) ? new JObject() : JObject.Parse(bizContent)); }
                    catch (Exception ex) { result = new { code = "500", msg = ex.Message }; }
                }
            }
            var bytes = Encoding.UTF8.GetBytes(result as string ?? JsonConvert.SerializeObject(result));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        /// <summary>Runs the stand-in alone: ApiServer.exe [port], until Enter or end of input.</summary>
        public static void Main(string[] args)
        {
            using (var server = new ApiServer(args.Length > 0 ? int.Parse(args[0]) : 8899).Start())
            {
                Console.WriteLine("API stand-in listening on " + server.Url);
                if (Console.In.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
