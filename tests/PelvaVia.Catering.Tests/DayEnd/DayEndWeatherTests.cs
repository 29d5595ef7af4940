using PelvaVia.Catering.Service.Operate;
using Xunit;

namespace PelvaVia.Catering.Tests.DayEnd
{
    /// <summary>
    /// The weather entries 037 EndDayWindow.EndDayqueding_Click asks for (OperateService.GetWeatherList,
    /// "getspecialeventssetting") before it opens its weather picker (WPF).
    /// </summary>
    [Collection("Api")]
    public class DayEndWeatherTests
    {
        private readonly ApiFixture api;

        public DayEndWeatherTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void DayEndListsTheStoresWeatherEntries()
        {
            api.Server.AddWeather("W37", "Heavy rain");

            var weathers = new OperateService().GetWeatherList(false);

            Assert.Equal("0", weathers.code);
            Assert.Contains(weathers.list, w => w.specialeventsNo == "W37" && w.specialeventsName == "Heavy rain");
        }
    }
}
