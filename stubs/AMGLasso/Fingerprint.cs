// Stand-in for AMG.Lasso.Fingerprint of the AMG LASSO SDK (outside code that can't be had here).
// It computes an audio fingerprint from the PCM samples it pulls: one 32-bit sub-fingerprint per
// 0.1 s from the signs of band-energy differences (33 bands, 300-3000 Hz) across bands and time.
using System;
using System.Collections.Generic;

namespace AMG.Lasso
{
    public class Fingerprint
    {
        public delegate byte[] GetSamplesDelegate(int skipTimeMs);

        private const int MaxSeconds = 30;
        private const int FrameSize = 2048;
        private const int Bands = 33;
        private const double MinHz = 300.0;
        private const double MaxHz = 3000.0;

        private readonly uint[] code;

        public string Album { get; set; }
        public string Artist { get; set; }
        public string Song { get; set; }
        public string ReleaseDate { get; set; }
        public int TrackNumber { get; set; }
        public string FileName { get; set; }
        public int Bitrate { get; set; }

        private Fingerprint(uint[] code)
        {
            this.code = code;
        }

        /// <summary>
        /// The sub-fingerprints, 10 a second.
        /// </summary>
        public uint[] Code
        {
            get { return code; }
        }

        /// <summary>
        /// Reads up to 30 one-second blocks through getSamples and fingerprints them. Throws when
        /// the format is not usable or too little audio comes back.
        /// </summary>
        public static Fingerprint Generate(int durationMs, int bytesPerSample, int sampleRate, int channels, GetSamplesDelegate getSamples)
        {
            if (getSamples == null || bytesPerSample < 1 || bytesPerSample > 4 || sampleRate < 8000 || channels < 1)
            {
                throw new ArgumentException("unsupported audio format");
            }
            int blockAlign = bytesPerSample * channels;
            int seconds = Math.Min(MaxSeconds, durationMs / 1000);
            List<float> mono = new List<float>(seconds * sampleRate);
            for (int sec = 0; sec < seconds; sec++)
            {
                byte[] buf = getSamples(0);
                if (buf == null || buf.Length < blockAlign)
                {
                    break;
                }
                for (int pos = 0; pos + blockAlign <= buf.Length; pos += blockAlign)
                {
                    double sum = 0;
                    for (int ch = 0; ch < channels; ch++)
                    {
                        sum += ReadSample(buf, pos + ch * bytesPerSample, bytesPerSample);
                    }
                    mono.Add((float)(sum / channels));
                }
            }

            int hop = sampleRate / 10;
            int frames = (mono.Count - FrameSize) / hop + 1;
            if (frames < 2)
            {
                throw new InvalidOperationException("not enough audio to fingerprint");
            }

            double[][] energy = new double[frames][];
            double[] re = new double[FrameSize];
            double[] im = new double[FrameSize];
            int[] bandEdge = new int[Bands + 1];
            for (int b = 0; b <= Bands; b++)
            {
                double hz = MinHz * Math.Pow(MaxHz / MinHz, (double)b / Bands);
                bandEdge[b] = Math.Max(1, Math.Min(FrameSize / 2, (int)(hz * FrameSize / sampleRate)));
            }
            for (int f = 0; f < frames; f++)
            {
                for (int i = 0; i < FrameSize; i++)
                {
                    double w = 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (FrameSize - 1));
                    re[i] = mono[f * hop + i] * w;
                    im[i] = 0;
                }
                Fft(re, im);
                energy[f] = new double[Bands];
                for (int b = 0; b < Bands; b++)
                {
                    double e = 0;
                    for (int k = bandEdge[b]; k < Math.Max(bandEdge[b] + 1, bandEdge[b + 1]); k++)
                    {
                        e += re[k] * re[k] + im[k] * im[k];
                    }
                    energy[f][b] = e;
                }
            }

            uint[] result = new uint[frames - 1];
            for (int f = 1; f < frames; f++)
            {
                uint bits = 0;
                for (int b = 0; b < Bands - 1; b++)
                {
                    double d = (energy[f][b] - energy[f][b + 1]) - (energy[f - 1][b] - energy[f - 1][b + 1]);
                    if (0 < d)
                    {
                        bits |= 1u << b;
                    }
                }
                result[f - 1] = bits;
            }
            return new Fingerprint(result);
        }

        /// <summary>
        /// The catalogue form of the fingerprint (base64 of the sub-fingerprints, little endian).
        /// </summary>
        public override string ToString()
        {
            byte[] bytes = new byte[code.Length * 4];
            Buffer.BlockCopy(code, 0, bytes, 0, bytes.Length);
            return Convert.ToBase64String(bytes);
        }

        internal static uint[] Parse(string text)
        {
            byte[] bytes = Convert.FromBase64String(text.Trim());
            uint[] result = new uint[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, result, 0, result.Length * 4);
            return result;
        }

        /// <summary>
        /// Lowest bit error rate of a against b over shifts of up to 3 s, counting only shifts
        /// where at least 2 s overlap. 1.0 when they never overlap that much.
        /// </summary>
        internal static double BitErrorRate(uint[] a, uint[] b)
        {
            double best = 1.0;
            for (int shift = -30; shift <= 30; shift++)
            {
                int errors = 0;
                int count = 0;
                for (int i = Math.Max(0, -shift); i < a.Length && i + shift < b.Length; i++)
                {
                    uint x = a[i] ^ b[i + shift];
                    while (x != 0)
                    {
                        x &= x - 1;
                        errors++;
                    }
                    count++;
                }
                if (20 <= count)
                {
                    best = Math.Min(best, errors / (32.0 * count));
                }
            }
            return best;
        }

        private static double ReadSample(byte[] buf, int pos, int bytesPerSample)
        {
            if (bytesPerSample == 1)
            {
                return (buf[pos] - 128) / 128.0;
            }
            int value = 0;
            for (int i = 0; i < bytesPerSample; i++)
            {
                value |= buf[pos + i] << (8 * i + 8 * (4 - bytesPerSample));
            }
            return value / 2147483648.0;
        }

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
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double ang = -2 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                {
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(ang * k), wi = Math.Sin(ang * k);
                        int p = i + k, q = i + k + len / 2;
                        double xr = re[q] * wr - im[q] * wi;
                        double xi = re[q] * wi + im[q] * wr;
                        re[q] = re[p] - xr; im[q] = im[p] - xi;
                        re[p] += xr; im[p] += xi;
                    }
                }
            }
        }
    }
}
