using System;
using System.Configuration;
using PelvaVia.Catering.Stubs;
using Xunit;

// Mono loads the POS and the WPF stand-in less reliably when test classes run side by side: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvaVia.Catering.Tests
{
    /// <summary>
    /// Starts the API stand-in once, on the port of the api_url setting (BaseApi reads it once,
    /// in a static field), and points the POS's server address at it. Share it with
    /// [Collection("Api")].
    /// </summary>
    public class ApiFixture : IDisposable
    {
        public ApiServer Server { get; }

        public ApiFixture()
        {
            WpfStandIn.Install();
            Uri api = new Uri(ConfigurationManager.AppSettings["api_url"]);
            // Mono's System.Web (HttpUtility, which the POS's WebUtils encodes its forms with) swaps the
            // process's settings for an empty web site's at its first use: let it swap now and put them back,
            // for every setting read later (BaseApi's static fields, ALiOSSHelper's oss_url on each call).
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            object settings = configSystem?.GetValue(null);
            System.Web.HttpUtility.UrlEncode("=");
            configSystem?.SetValue(null, settings);
            Server = new ApiServer(api.Port).Start();
            Connect(api.Host);
        }

        private static void Connect(string host)
        {
            // The POS sets these once its server answers (026 Global); the stand-in Application
            // holds the message BaseApi and WebUtils read for an unanswered call.
            new System.Windows.Application().AddResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect", "The API interface is not responding. Trying to reconnect");
            PelvaVia.Catering.Commons.Public.ServerIP = host;
            PelvaVia.Catering.Commons.Public.IsConnectedApi = true;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
