/*
 * Runs the print service's private FrmMain.CheckLicense by reflection, first with no licence file
 * and then with a plain-text file, and expects it to fail with a different message each time.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using PelvaVia.Catering.Licenses;
using WinPrintSrv;
using Xunit;

namespace PelvaVia.Catering.Tests.PrintService
{
    /// <summary>The print service's own licence check (FrmMain.CheckLicense) over Validates.</summary>
    public class LicenceCheckTests
    {
        private static string Check()
        {
            // The form is built without running any constructor, so no window setup runs before
            // the check.
            FrmMain frm = (FrmMain)FormatterServices.GetUninitializedObject(typeof(FrmMain));
            // After Invoke, this array holds the single out parameter, the failure message.
            object[] args = { null };
            bool ok = (bool)typeof(FrmMain).GetMethod("CheckLicense", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frm, args);
            Assert.False(ok);
            return (string)args[0];
        }

        [Fact]
        public void NoLicenceFile_IsNotLicensed_AndUnreadableFile_IsInvalid()
        {
            File.Delete(Validates.LicenseFilePath);
            Assert.Equal("授权文件不存在,打印服务未授权", Check());
            try
            {
                File.WriteAllText(Validates.LicenseFilePath, "not a licence");
                Assert.Equal("授权文件不合法,打印服务未授权", Check());
            }
            finally
            {
                File.Delete(Validates.LicenseFilePath);
            }
        }
    }
}
