using PelvaVia.Catering.Commons;
using System;
using Xunit;

namespace PelvaVia.Catering.Tests.Commons
{
    // A real IPlugger names WPF's ContentControl, which mono cannot load; this type only counts
    // how often the look-ups create it (the result is then null as it is no IPlugger).
    public class CountingPlugin
    {
        public static int Created;
        public CountingPlugin() { Created++; }
    }

    public class PublicPluginTests
    {
        public PublicPluginTests()
        {
            // As Global.GetPlugins records an exported plug-in: type, PluginName, PluginType.
            Public.Pluggers.RemoveAll(p => p.Item1 == typeof(CountingPlugin));
            Public.Pluggers.Add(new Tuple<Type, string, string>(typeof(CountingPlugin), "TestPluggerControl", "TestPluggerWindow"));
        }

        [Fact]
        public void GetPluginByName_CreatesTheLoadedPlugin()
        {
            int before = CountingPlugin.Created;
            Public.GetPluginByName("TestPluggerControl");
            Assert.Equal(before + 1, CountingPlugin.Created);
        }

        [Fact]
        public void GetPluginByType_CreatesTheLoadedPlugin()
        {
            int before = CountingPlugin.Created;
            Public.GetPluginByType("TestPluggerWindow");
            Assert.Equal(before + 1, CountingPlugin.Created);
        }

        [Fact]
        public void UnknownPlugin_IsNull()
        {
            int before = CountingPlugin.Created;
            Assert.Null(Public.GetPluginByName("NoSuchControl"));
            Assert.Null(Public.GetPluginByType("TestPluggerControl"));
            Assert.Equal(before, CountingPlugin.Created);
        }
    }
}
