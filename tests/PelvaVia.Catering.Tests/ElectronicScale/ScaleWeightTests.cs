/*
 * Feeds fixed text frames to ElectronicScaleClass.GetWeight through a ScaleSerialPort set in the
 * static ComPortClass.serialPort. It checks the weight string and the stable flag for each brand
 * and type.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Stubs;
using Xunit;

namespace PelvaVia.Catering.Tests.ElectronicScale
{
    // One class, so the tests sharing ComPortClass.serialPort run one after another.
    public class ScaleWeightTests
    {
        /// <summary>
        /// Replaces the shared port on each call, so each test reads only its own frames.
        /// </summary>
        private static string Read(int brand, int type, string frames, out bool stable)
        {
            ComPortClass.serialPort = new ScaleSerialPort(frames);
            string err;
            string weight = new ElectronicScaleClass().GetWeight(
                new getElectronicScaleClass { electronicscalebrand = brand, electronicscaletype = type }, out err, out stable);
            Assert.Equal("", err);
            return weight;
        }

        [Fact]
        public void JianYu_StableFrame()
        {
            bool stable;
            Assert.Equal("1.25", Read(2, 3, "ST,GS,1.250,kg\r\n", out stable));
            Assert.True(stable);
        }

        [Fact]
        public void JianYu_UnstableFrame_SkipsBrokenLine()
        {
            bool stable;
            // The bare "0.3" line is expected to be skipped; the US frame then gives 0.5,
            // unstable.
            Assert.Equal("0.5", Read(2, 3, "0.3\r\nUS,GS,0.500,kg\r\n", out stable));
            Assert.False(stable);
        }

        [Fact]
        public void DaHua_GramsFrame()
        {
            bool stable;
            // Brand 3, type 4 frames carry grams: 1250 comes back as "1.25".
            Assert.Equal("1.25", Read(3, 4, "1250    0    0\n\r", out stable));
            Assert.True(stable);
        }
    }
}
