/*
 * The value tables the device's table indexes stand for. A frequency, gain or Q travels as its
 * index in one of these tables, so every decoder, encoder and control uses the same ones.
 */
using System;
using System.Linq;

namespace BlankApp.Common
{
    public static class ValuesTab
    {
        /// <summary>
        /// 362 frequencies in tenths of Hz, from 20.0 Hz to 20200 Hz in equal ratio steps.
        /// </summary>
        public static readonly int[] FreqTable = Enumerable.Range(0, 362)
            .Select(i => (int)Math.Round(200 * Math.Pow(1010, i / 361.0))).ToArray();

        /// <summary>
        /// Gains in dB from -24 to +24 in 0.2 dB steps, so the index of a gain is (gain + 24) / 0.2.
        /// </summary>
        public static readonly double[] EQ_GainTab = Enumerable.Range(0, 241)
            .Select(i => Math.Round(-24 + i * 0.2, 1)).ToArray();

        /// <summary>
        /// Q (and shelf slope S) values from 0.1 to 20 in steps of 0.1.
        /// </summary>
        public static readonly double[] EQ_QTab = Enumerable.Range(1, 200)
            .Select(i => Math.Round(i * 0.1, 1)).ToArray();
    }
}
