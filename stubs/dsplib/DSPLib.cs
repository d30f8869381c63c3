// Stand-in for DSPLib (the CodeProject "DSPLib" FFT/DSP source library), which StareFFT uses and
// which is not a NuGet package. Own code, compiled into AlbeNex.LR.UI6, with only the members
// StareFFT calls: a real FFT giving the single-sided RMS-scaled spectrum and its frequency span,
// window coefficients, element-wise multiply, magnitude/dBV conversion and the peak search.
using System;
using System.Numerics;

namespace DSPLib
{
    /// <summary>
    /// Real-input FFT of a fixed length (plus optional zero padding). Execute returns bins 0..N/2,
    /// scaled to RMS amplitude: a sine of peak A gives A/sqrt(2) in its bin.
    /// </summary>
    internal class FFT
    {
        private uint _length;
        private uint _total;

        public void Initialize(uint inputDataLength, uint zeroPaddingLength = 0)
        {
            _length = inputDataLength;
            _total = inputDataLength + zeroPaddingLength;
        }

        public Complex[] Execute(double[] timeSeries)
        {
            int n = (int)_total;
            Complex[] data = new Complex[NextPow2(n)];
            for (int i = 0; i < System.Math.Min(timeSeries.Length, (int)_length); i++)
            {
                data[i] = new Complex(timeSeries[i], 0);
            }
            Complex[] spectrum = data.Length == n ? Radix2(data) : Dft(data, n);
            int half = n / 2 + 1;
            Complex[] result = new Complex[half];
            double scale = System.Math.Sqrt(2.0) / _length;
            for (int i = 0; i < half; i++)
            {
                result[i] = spectrum[i] * scale;
            }
            // DC and Nyquist have no mirrored half
            result[0] /= System.Math.Sqrt(2.0);
            if (n % 2 == 0)
            {
                result[half - 1] /= System.Math.Sqrt(2.0);
            }
            return result;
        }

        public double[] FrequencySpan(double samplingFrequencyHz)
        {
            int half = (int)_total / 2 + 1;
            double[] span = new double[half];
            for (int i = 0; i < half; i++)
            {
                span[i] = i * samplingFrequencyHz / _total;
            }
            return span;
        }

        private static int NextPow2(int n)
        {
            int p = 1;
            while (p < n)
            {
                p <<= 1;
            }
            return p;
        }

        private static Complex[] Dft(Complex[] data, int n)
        {
            Complex[] result = new Complex[n];
            for (int k = 0; k < n; k++)
            {
                Complex sum = Complex.Zero;
                for (int t = 0; t < n; t++)
                {
                    double a = -2 * System.Math.PI * k * t / n;
                    sum += data[t] * new Complex(System.Math.Cos(a), System.Math.Sin(a));
                }
                result[k] = sum;
            }
            return result;
        }

        private static Complex[] Radix2(Complex[] data)
        {
            int n = data.Length;
            Complex[] a = (Complex[])data.Clone();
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
                    Complex t = a[i];
                    a[i] = a[j];
                    a[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double ang = -2 * System.Math.PI / len;
                Complex wl = new Complex(System.Math.Cos(ang), System.Math.Sin(ang));
                for (int i = 0; i < n; i += len)
                {
                    Complex w = Complex.One;
                    for (int k = 0; k < len / 2; k++)
                    {
                        Complex u = a[i + k];
                        Complex v = a[i + k + len / 2] * w;
                        a[i + k] = u + v;
                        a[i + k + len / 2] = u - v;
                        w *= wl;
                    }
                }
            }
            return a;
        }
    }

    internal static class DSP
    {
        internal static class Window
        {
            internal enum Type
            {
                Hamming
            }

            public static double[] Coefficients(Type type, uint points)
            {
                double[] w = new double[points];
                for (int i = 0; i < points; i++)
                {
                    w[i] = points > 1 ? 0.54 - 0.46 * System.Math.Cos(2 * System.Math.PI * i / (points - 1)) : 1.0;
                }
                return w;
            }

            internal static class ScaleFactor
            {
                /// <summary>
                /// Gain that restores a signal's amplitude after windowing (1 / mean coefficient).
                /// </summary>
                public static double Signal(double[] windowCoefficients)
                {
                    double sum = 0;
                    foreach (double c in windowCoefficients)
                    {
                        sum += c;
                    }
                    return windowCoefficients.Length / sum;
                }
            }
        }

        internal static class Math
        {
            public static double[] Multiply(double[] a, double[] b)
            {
                double[] r = new double[a.Length];
                for (int i = 0; i < a.Length; i++)
                {
                    r[i] = a[i] * b[i];
                }
                return r;
            }
        }

        internal static class ConvertComplex
        {
            public static double[] ToMagnitude(Complex[] raw)
            {
                double[] r = new double[raw.Length];
                for (int i = 0; i < raw.Length; i++)
                {
                    r[i] = raw[i].Magnitude;
                }
                return r;
            }
        }

        internal static class ConvertMagnitude
        {
            public static double[] ToMagnitudeDBV(double[] magnitude)
            {
                double[] r = new double[magnitude.Length];
                for (int i = 0; i < magnitude.Length; i++)
                {
                    double m = magnitude[i] <= 0 ? double.Epsilon : magnitude[i];
                    r[i] = 20.0 * System.Math.Log10(m);
                }
                return r;
            }
        }

        internal static class Analyze
        {
            public static uint FindMaxPosition(double[] data)
            {
                uint pos = 0;
                for (uint i = 1; i < data.Length; i++)
                {
                    if (data[i] > data[pos])
                    {
                        pos = i;
                    }
                }
                return pos;
            }
        }
    }
}
