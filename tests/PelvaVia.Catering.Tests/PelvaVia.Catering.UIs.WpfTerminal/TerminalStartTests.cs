using System;
using System.Collections.Generic;
using System.IO;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using TerminalCommon = PelvaVia.Catering.UIs.WpfTerminal.Api.Common;
using Xunit;

namespace PelvaVia.Catering.Tests.Terminal
{
    /// <summary>
    /// The terminal service's start (031 StartWindow): the base stations of this computer's addresses
    /// written to TXT\基站.txt and TXT\点菜机.txt by getBaseStation.CreateBasestationsFileContent,
    /// and the kitchen display's operators made by getKdsUser.CreateKdsUserFileContent (StartWindow's
    /// CreateYGB writes that content to 员工表.txt through its WPF window), and the handsets' data files
    /// (getMenuCategory, getByDntype). Stations 37 and 38, handsets 3701 and 3801, and operator 3790
    /// are this file's.
    /// </summary>
    [Collection("Api")]
    public class TerminalStartTests
    {
        /// <summary>
        /// The collection's single fixture, whose server state persists across tests, which is why
        /// each test uses its own station, handset and operator numbers.
        /// </summary>
        private readonly ApiFixture api;

        public TerminalStartTests(ApiFixture api)
        {
            this.api = api;
            // ApiURL is static, so each instance re-aims it at this fixture in case another class
            // in the collection changed it.
            TerminalCommon.ApiURL = api.Server.Url + "?";
        }

        [Fact]
        public void StartWritesBaseStationHandsetAndKitchenUserFiles()
        {
            api.Server.AddBaseStation("37", 2, "COM3", "127.0.0.1");
            api.Server.AddHandset("37", "3701");
            api.Server.AddUser("3790", "pw", "Chef");
            // Type 1 is the trailing field expected in the operator's row at the end of the test.
            api.Server.SetKdsUserType("3790", 1);
            string dir = AppDomain.CurrentDomain.BaseDirectory + "TXT\\", msg;

            string started = new getBaseStation().CreateBasestationsFileContent(new getBaseStation.getBaseStationBizContent { computerip = new List<string> { "127.0.0.1" } }, out msg);
            string kdsUsers = new getKdsUser().CreateKdsUserFileContent(out msg);

            // "0" is the success result, and the failure test expects "1".
            Assert.Equal("0", started);
            Assert.Equal("37 COM3", File.ReadAllText(dir + "\\基站.txt"));
            Assert.Equal("3701 37 1 0", File.ReadAllText(dir + "\\点菜机.txt"));
            // msg was overwritten by the kitchen-user call, so this checks that call only.
            Assert.Equal("", msg);
            // The content has one operator per CRLF-separated row, with the number and the padded
            // name run together before the type.
            Assert.Contains("3790Chef    1", kdsUsers.Split(new[] { "\r\n" }, StringSplitOptions.None));
        }

        [Fact]
        public void StartFailsOnceTheServerStopsAnswering()
        {
            api.Server.AddBaseStation("38", 2, "COM4", "127.0.0.2");
            api.Server.AddHandset("38", "3801");
            var stations = new getBaseStation.getBaseStationBizContent { computerip = new List<string> { "127.0.0.2" } };
            string msg;
            // A first passing call proves the station was reachable, so the later failure comes
            // from the URL change alone.
            Assert.Equal("0", new getBaseStation().CreateBasestationsFileContent(stations, out msg));

            // Nothing listens on port 1.
            TerminalCommon.ApiURL = "http://127.0.0.1:1/?";
            try
            {
                Assert.Equal("1", new getBaseStation().CreateBasestationsFileContent(stations, out msg));
                // This call signals failure only through msg, so its return value is not checked.
                new getKdsUser().CreateKdsUserFileContent(out msg);
                Assert.NotEqual("", msg);
            }
            finally
            {
                TerminalCommon.ApiURL = api.Server.Url + "?";
            }
        }

        [Fact]
        public void ReturnReasonWithoutCodeIsReportedAndLeftOut()
        {
            // The null code is the case under test.
            var reason = Tuple.Create(7, (string)null, "no code");
            api.Server.Reasons.Add(reason);
            try
            {
                string msg;
                string content = new getByDntype().GetFoodBackReasonFileContent(out msg);
                Assert.Contains("no code", msg);
                // The remaining reasons are still written, so one bad entry does not empty the
                // file.
                Assert.StartsWith("01", content);
                Assert.DoesNotContain("no code", content);
            }
            finally
            {
                // Reasons belongs to the shared server, so the entry is removed even when an
                // assertion fails.
                api.Server.Reasons.Remove(reason);
            }
        }

        [Fact]
        public void DataFilesReportTheServerNotAnswering()
        {
            // Nothing listens on port 1: StartWindow writes 菜品类别表.txt and 退菜理由表.txt only
            // when msg is empty.
            TerminalCommon.ApiURL = "http://127.0.0.1:1/?";
            try
            {
                string msg;
                // An unreachable server gives empty content plus a message, and StartWindow's
                // empty-msg check then skips the file.
                Assert.Equal("", new getMenuCategory().CreateDishesCategoryFileContent(out msg));
                Assert.NotEqual("", msg);
                Assert.Equal("", new getByDntype().GetFoodBackReasonFileContent(out msg));
                Assert.NotEqual("", msg);
            }
            finally
            {
                TerminalCommon.ApiURL = api.Server.Url + "?";
            }
        }
    }
}
