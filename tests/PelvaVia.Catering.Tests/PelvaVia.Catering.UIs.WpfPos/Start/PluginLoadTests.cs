using System;
using System.IO;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Start
{
    /// <summary>
    /// At start (ServiceWindow) the POS loads the plug-ins the build puts in its Plugins folder
    /// with Global.GetPlugins; its screens then ask for them by name or type (Public.GetPluginByName/ByType).
    /// </summary>
    public class PluginLoadTests
    {
        // Every name/type 026 asks for that a built plug-in answers (grep GetPluginByName(" / GetPluginByType(").
        private static readonly string[] AskedNames =
        {
            "BackCheckout", "ConfirmScanPaymentControl", "DayEndControl", "FastFoodSoldOutWindowContorl", "FensaZo", "HotPot",
            "ICCardSettingName", "IsatwillpackSetCountWindow", "ManualPromotionControl", "MemberDealMutualControl",
            "MemberServicesContorl", "MobilePayGetOpenIDWindowContorl", "MobilePaymentVoiceReminder", "NavigationControl",
            "OMPFullMinusControl", "PosRegisterContorl", "PrinterSettingControl", "PromotionControl",
            "ScanCodeToConfirmPaymentControl", "StartnumOrSumnumControl", "TiktokCouponsPayContorl",
        };
        private static readonly string[] AskedTypes = { "CheckCouponsDishesWindow", "DalberexPayRefundWindow", "MembershipLabel" };

        // Before the test method compiles: it names Global, whose fields are WPF types.
        public PluginLoadTests()
        {
            WpfStandIn.Install();
        }

        [Fact]
        public void GetPluginsLoadsEveryPluginTheScreensAskFor()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string built = Path.GetFullPath(Path.Combine(baseDir, "../../../../PelvaVia.Catering.UIs.WpfPos/bin/Debug/Plugins"));
            // GetPlugins lists "Plugins" under the current directory and loads BaseDirectory + item;
            // the two meet where BaseDirectory ends with a separator (Windows). This test host's
            // doesn't, so the loaded copies also go where the code's own join points.
            foreach (string plugins in new[] { Path.Combine(baseDir, "Plugins"), baseDir + "Plugins" })
            {
                Directory.CreateDirectory(plugins);
                foreach (string dll in Directory.GetFiles(built, "*.dll"))
                    File.Copy(dll, Path.Combine(plugins, Path.GetFileName(dll)), true);
            }
            string cwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = baseDir;
                Global.GetPlugins();
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            var loaded = Public.Pluggers.ToList();
            string[] missing = AskedNames.Where(n => !loaded.Any(p => p.Item2 == n))
                .Concat(AskedTypes.Where(t => !loaded.Any(p => p.Item3 == t))).ToArray();
            Assert.Empty(missing);
            // The plug-ins that are no WPF control are created as the screens create them (the
            // others' constructors load their XAML, which needs WPF).
            foreach (string name in new[] { "PromotionControl", "DayEndControl", "MemberDealMutualControl", "StartnumOrSumnumControl" })
                Assert.NotNull(Public.GetPluginByName(name));
            Assert.Equal("CheckTheAmountOfGive.CheckTheAmountOfGiveMain", Public.GetPluginByType("Give").GetType().FullName);
        }

        [Fact]
        public void GetPluginsSkipsASymbolsFileBesideThePlugins()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string built = Path.GetFullPath(Path.Combine(baseDir, "../../../../PelvaVia.Catering.UIs.WpfPos/bin/Debug/Plugins"));
            string plugins = Path.Combine(baseDir, "Plugins");
            Directory.CreateDirectory(plugins);
            foreach (string dll in Directory.GetFiles(built, "*.dll"))
                File.Copy(dll, Path.Combine(plugins, Path.GetFileName(dll)), true);
            File.WriteAllText(Path.Combine(plugins, "DayEnd.pdb"), "not an assembly");
            int before = Public.Pluggers.Count(p => p.Item2 == "DayEndControl");
            try
            {
                Global.GetPlugins();
            }
            finally
            {
                File.Delete(Path.Combine(plugins, "DayEnd.pdb"));
            }

            Assert.Equal(before + 1, Public.Pluggers.Count(p => p.Item2 == "DayEndControl"));
        }
    }
}
