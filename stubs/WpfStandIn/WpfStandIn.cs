// Stand-in for the WPF runtime (PresentationFramework, and PresentationCore's Visibility), which
// Mono doesn't have. Mono compiles a whole method at its first call, so a method that names a WPF type
// anywhere, even in a branch the test doesn't take (BaseApi.Get, WebUtils.DoPost), fails to load
// without it. Install() answers the load of PresentationFramework and PresentationCore with this
// assembly, which holds only the WPF members those methods name. On Windows the real WPF loads first
// and this is never asked for.
using System.Collections.Generic;
using System.Reflection;

namespace PelvaVia.Catering.Tests
{
    public static class WpfStandIn
    {
        private static bool installed;

        public static void Install()
        {
            if (installed) return;
            installed = true;
            System.AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string name = new AssemblyName(e.Name).Name;
                return name == "PresentationFramework" || name == "PresentationCore" ? typeof(WpfStandIn).Assembly : null;
            };
        }
    }
}

namespace System.Windows
{
    /// <summary>The running application: Current, and the string resources the code looks up.</summary>
    public class Application
    {
        private readonly Dictionary<object, object> resources = new Dictionary<object, object>();

        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        /// <summary>Stand-in only: what the language dictionary would hold.</summary>
        public void AddResource(object key, object value)
        {
            resources[key] = value;
        }

        public object FindResource(object resourceKey)
        {
            object value;
            if (!resources.TryGetValue(resourceKey, out value))
                throw new KeyNotFoundException("resource '" + resourceKey + "' not found");
            return value;
        }

        public object TryFindResource(object resourceKey)
        {
            object value;
            resources.TryGetValue(resourceKey, out value);
            return value;
        }
    }

    public class Window
    {
    }

    /// <summary>PresentationCore's: report row models (026 Reports) hold it, so deserialising them loads it.</summary>
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }

    public enum MessageBoxResult
    {
        OK = 1
    }

    /// <summary>A message box (031 YDZFS.SetDeviceFeedback's error path): nobody reads it here.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return MessageBoxResult.OK;
        }
    }
}
