/*
 * Turns audio samples into a spectrum: it keeps the last bufferSamples samples (a power of two),
 * and GetSpectrumData windows them (Hann), transforms them with an FFT and gives the level of each
 * of the bufferSamples / 2 frequency bins in dB, where a full-scale sine reads 0 dB.
 */
using System;
using System.Linq;

namespace BlankApp.Visual
{
    public class Visualizer
    {
        /// <summary>
        /// Level given to a bin with no energy at all.
        /// </summary>
        private const double SilenceDb = -200;
        private readonly double[] samples;
        private int count;
        private int next;
        private readonly object gate = new object();

        public Visualizer(int bufferSamples)
        {
            samples = new double[bufferSamples];
        }

        public void PushSampleData(double[] data)
        {
            lock (gate)
            {
                foreach (double sample in data)
                {
                    samples[next] = sample;
                    next = (next + 1) % samples.Length;
                }
                count = Math.Min(samples.Length, count + data.Length);
            }
        }

        /// <summary>
        /// Null until a whole buffer of samples has arrived.
        /// </summary>
        public double[] GetSpectrumData()
        {
            int n = samples.Length;
            double[] re = new double[n];
            double[] im = new double[n];
            lock (gate)
            {
                if (count < n) return null;
                for (int i = 0; i < n; i++)
                {
                    double hann = 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (n - 1));
                    re[i] = samples[(next + i) % n] * hann;
                }
            }
            Fft(re, im);
            double[] spectrum = new double[n / 2];
            for (int i = 0; i < spectrum.Length; i++)
            {
                // 2/n for one side of the spectrum, times 2 for the Hann window's gain.
                double amplitude = Math.Sqrt(re[i] * re[i] + im[i] * im[i]) * 4 / n;
                spectrum[i] = amplitude > 0 ? Math.Max(SilenceDb, 20 * Math.Log10(amplitude)) : SilenceDb;
            }
            return spectrum;
        }

        /// <summary>
        /// Each value becomes the mean of itself and its neighbours up to radius away on each side.
        /// </summary>
        public static double[] MakeSmooth(double[] data, int radius)
        {
            double[] smooth = new double[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                int from = Math.Max(0, i - radius);
                int to = Math.Min(data.Length - 1, i + radius);
                smooth[i] = data.Skip(from).Take(to - from + 1).Average();
            }
            return smooth;
        }

        /// <summary>
        /// In-place radix-2 FFT; the length must be a power of two.
        /// </summary>
        private static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    (re[i], re[j]) = (re[j], re[i]);
                    (im[i], im[j]) = (im[j], im[i]);
                }
            }
            for (int length = 2; length <= n; length <<= 1)
            {
                double angle = -2 * Math.PI / length;
                for (int start = 0; start < n; start += length)
                {
                    for (int k = 0; k < length / 2; k++)
                    {
                        double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
                        int a = start + k, b = a + length / 2;
                        double tr = re[b] * wr - im[b] * wi;
                        double ti = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - tr;
                        im[b] = im[a] - ti;
                        re[a] += tr;
                        im[a] += ti;
                    }
                }
            }
        }
    }
}
