/*
 * Tests three parts of the program without a device: the Visualizer's spectrum of known signals,
 * the ValuesTab tables against the device's index encoding, and an IniFile write and read-back.
 * Each test builds its own objects. The INI test works on its own temporary file and deletes it at
 * the end.
 */
using BlankApp.Common;
using BlankApp.Visual;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BlankApp.Tests
{
    public class VisualizerTests
    {
        private const int Size = 2048;
        private const double SampleRate = 44100;

        [Fact]
        public void Sine_PeaksInItsBin()
        {
            Visualizer visualizer = new Visualizer(Size);
            // Nothing has been pushed yet, so there is no spectrum to return.
            Assert.Null(visualizer.GetSpectrumData());
            int bin = 100;
            // Bin 100 is 100 × 44100 / 2048 ≈ 2153.3 Hz, exactly 100 whole cycles across the 2048
            // samples. That keeps the energy in that one bin instead of spreading it into its
            // neighbours.
            double frequency = bin * SampleRate / Size;
            visualizer.PushSampleData(Enumerable.Range(0, Size).Select(i => Math.Sin(2 * Math.PI * frequency * i / SampleRate)).ToArray());

            double[] spectrum = visualizer.GetSpectrumData();

            Assert.Equal(Size / 2, spectrum.Length);
            Assert.Equal(bin, Array.IndexOf(spectrum, spectrum.Max()));
            // A full-scale sine must read within 1 dB of 0 at its own bin. Twenty bins away, about
            // 430 Hz, it must be at least 60 dB lower.
            Assert.InRange(spectrum[bin], -1, 1);
            Assert.True(spectrum[bin + 20] < -60);
        }

        [Fact]
        public void Silence_HasNoLevel()
        {
            Visualizer visualizer = new Visualizer(Size);
            visualizer.PushSampleData(new double[Size]);

            // All-zero input must leave every bin at or below the configured floor, not merely
            // low.
            Assert.All(visualizer.GetSpectrumData(), level => Assert.True(level <= NLogConfig.LowerLimitingdB));
        }
    }

    public class ValuesTabTests
    {
        /// <summary>
        /// The device carries a gain as its 0.2 dB step count above -24 and a frequency as a
        /// table index; the tables must give back those values and stay ascending for the
        /// closest-value search.
        /// </summary>
        [Fact]
        public void Tables_MatchTheDeviceIndexes()
        {
            // 0 dB lies 24 dB above -24, which is 24 / 0.2 = 120 steps.
            Assert.Equal(120, Array.IndexOf(ValuesTab.EQ_GainTab, 0.0));
            // 6.4 dB is (6.4 + 24) / 0.2 = 152 steps. The rounding keeps a quotient such as
            // 151.9999 from being truncated to 151.
            Assert.Equal(6.4, ValuesTab.EQ_GainTab[(int)Math.Round((6.4 + 24) / 0.2)]);
            Assert.Equal((200, 202000, 362), (ValuesTab.FreqTable.First(), ValuesTab.FreqTable.Last(), ValuesTab.FreqTable.Length));
            foreach (var table in new[] { ValuesTab.FreqTable.Select(f => (double)f).ToArray(), ValuesTab.EQ_GainTab, ValuesTab.EQ_QTab })
            {
                // Every neighbouring pair must rise strictly, so equal entries fail too.
                Assert.True(table.Zip(table.Skip(1), (a, b) => a < b).All(x => x));
            }
            Assert.Contains(1.0, ValuesTab.EQ_QTab);
        }
    }

    public class IniFileTests
    {
        [Fact]
        public void WrittenValues_AreReadBackInTheirSections()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "[System]", "Lang=1", "[Load]", "ModeName1=Old" });
            IniFile ini = new IniFile(path);

            ini.WriteString("System", "ControlerIP", "10.0.0.5");
            ini.WriteString("Load", "ModeName1", "New");
            ini.WriteString("Other", "Key", "7");

            Assert.Equal("10.0.0.5", ini.GetString("System", "ControlerIP", null));
            Assert.Equal(1, ini.GetInt("System", "Lang", 0));
            Assert.Equal("New", ini.GetString("Load", "ModeName1", null));
            Assert.Equal(7, ini.GetInt("Other", "Key", 0));
            // Lang exists only under System, so the lookup under Load falls back to the default;
            // keys are found per section.
            Assert.Equal("dflt", ini.GetString("Load", "Lang", "dflt"));
            File.Delete(path);
        }
    }
}
