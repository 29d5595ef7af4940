/*
 * Checks that a missing or unreadable Pos.dat beside the test binary leaves PosInfo with an empty
 * number after ValidatePosInfo.
 */
using PelvaVia.Catering.PosInfos;
using System;
using System.IO;
using Xunit;

namespace PelvaVia.Catering.Tests.PosInfos
{
    public class ValidatesTests
    {
        private static readonly string PosDat = AppDomain.CurrentDomain.BaseDirectory + "Pos.dat";

        [Fact]
        public void NoDataFile_IsRefused()
        {
            // File.Delete does not throw when the file is already absent, so this also runs on a
            // clean directory.
            File.Delete(PosDat);
            PosInfo.PosNo = "1";
            Assert.False(Validates.ValidatePosExist(1));
            Validates.ValidatePosInfo(1);
            Assert.Equal("", PosInfo.PosNo);
            Assert.Equal("", PosInfo.PosPwd);
        }

        [Fact]
        public void UndecodableDataFile_IsRefused()
        {
            try
            {
                File.WriteAllText(PosDat, "not a licence");
                PosInfo.PosNo = "1";
                // The file exists, so the existence check passes; only reading it fails, which
                // still clears PosNo.
                Assert.True(Validates.ValidatePosExist(1));
                Validates.ValidatePosInfo(1);
                Assert.Equal("", PosInfo.PosNo);
            }
            finally
            {
                // Deleted even when an assertion fails, so the other test does not meet this file.
                File.Delete(PosDat);
            }
        }
    }
}
