using System.IO;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.UIs.WpfPos;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.Start
{
    /// <summary>
    /// The licence check the POS runs at start (App.OnStartup, LoginWindow): 1 (no licence) and
    /// 2 (licence unreadable) make the login window refuse and exit.
    /// </summary>
    public class LicenseTests
    {
        // Before the test method compiles: it names 026 types whose fields are WPF types.
        public LicenseTests()
        {
            WpfStandIn.Install();
        }

        [Fact]
        public void CheckLicenseRefusesMissingOrUnreadableLicence()
        {
            Public.backgroundType = 0;
            File.Delete(Validates.LicenseFilePath);
            try
            {
                Assert.Equal(1, BasicsStaticInformationClass.CheckLicense());

                File.WriteAllText(Validates.LicenseFilePath, "not a licence");
                Assert.Equal(2, BasicsStaticInformationClass.CheckLicense());
            }
            finally
            {
                File.Delete(Validates.LicenseFilePath);
            }
        }
    }
}
