using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Service.Operate;
using Xunit;

namespace PelvaVia.Catering.Tests.FastFood
{
    /// <summary>
    /// The fast-food screen's rules that run without WPF: its bill number (KCFunctionClass) and the
    /// checks and conversions its price and weighing windows run on each keystroke.
    /// </summary>
    public class FastFoodTests
    {
        [Fact]
        public void BillNumberIsUtcMillisecondsSinceEpochWithoutThePoint()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                long before = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
                string billno = KCFunctionClass.GetTimestamp();
                long after = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;

                Assert.True(billno.All(char.IsDigit), billno);
                // Whole milliseconds come first; any fraction digits follow with the point removed.
                long ms = long.Parse(billno.Substring(0, after.ToString().Length));
                Assert.InRange(ms, before, after);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WeighedAmountIsConvertedFromScaleUnitToDishUnit()
        {
            // dishesweighwindow: the scale unit defaults to 千克, the dish unit to 斤.
            var service = new OperateService();
            Assert.Equal("3.000", service.WeightConvert("千克", "斤", "1.5"));
            Assert.Equal("1.500", service.WeightConvert("克", "斤", "750"));
            Assert.Equal("0.750", service.WeightConvert("斤", "千克", "1.5"));
            Assert.Equal("1.5", service.WeightConvert("斤", "斤", "1.5"));
        }
    }
}
