// Stand-in for amspkeq.exe, the AutoEQ optimiser that AutoEQ/AutoEQ.cs starts as
//   amspkeq -cmd <fs> "<speaker file>" asr|csv "<output file>" "<target file>" -noprompt
// in the folder holding registeraddress.cfg ("address=0x11,0x21,...", "output_format=20").
// It designs, greedily, one peaking-EQ biquad per address: the correction wanted is the target
// curve minus the speaker response (level-matched by its mean), the filter goes at the largest
// remaining deviation with that gain (clamped to the target file's gain clamp in dB, 12 dB when
// that is 0) and a Q from the deviation's half-gain width, its response is subtracted, and so on.
// Filters left once the curve is flat are pass-through.
// The speaker file, csv or asr, is read as lines holding a frequency and a gain.
// Each output line is the address then 20 hex bytes: B0 B1 B2 A1 A2 as big-endian 32-bit two's
// complement words with 23 fraction bits (1.0 = 00 80 00 00, as CalteZa.Common.DapShortFixed
// reads them), a0 normalised to 1 and A1/A2 negated (y += a1*y[n-1] + a2*y[n-2]).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Amspkeq
{
    static class Program
    {
        const double DefaultMaxGain = 12.0, MinQ = 0.5, MaxQ = 8.0, FlatDb = 0.1;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static int Main(string[] args)
        {
            try
            {
                if (args.Length < 6 || args[0] != "-cmd")
                    throw new ArgumentException("usage: amspkeq -cmd <fs> <speaker> asr|csv <output> <target> [-noprompt]");
                double fs = double.Parse(args[1], Inv);
                List<double[]> speaker = ReadPairs(File.ReadAllLines(args[2]));
                if (speaker.Count == 0) throw new InvalidDataException("no frequency/gain pairs in " + args[2]);
                string[] target = File.ReadAllLines(args[5]);
                string[] addresses = ReadAddresses("registeraddress.cfg");
                File.WriteAllLines(args[4], Design(fs, speaker, target, addresses));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("amspkeq: " + e.Message);
                return 1;
            }
        }

        /// <summary>Lines holding two numbers (comma, semicolon, tab or space separated) as (Hz, dB).</summary>
        static List<double[]> ReadPairs(IEnumerable<string> lines)
        {
            var pts = new List<double[]>();
            foreach (string line in lines)
            {
                var nums = new List<double>();
                foreach (string tok in line.Split(new[] { ',', ';', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    double v;
                    if (double.TryParse(tok, NumberStyles.Float, Inv, out v)) nums.Add(v);
                }
                if (nums.Count >= 2 && nums[0] > 0) pts.Add(new[] { nums[0], nums[1] });
            }
            return pts.OrderBy(p => p[0]).ToList();
        }

        static string[] ReadAddresses(string cfg)
        {
            foreach (string line in File.ReadAllLines(cfg))
                if (line.StartsWith("address="))
                    return line.Substring(8).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToArray();
            throw new InvalidDataException("no address line in " + cfg);
        }

        /// <summary>Gain at f, interpolated linearly over log frequency and held flat past the ends.</summary>
        static double Interp(List<double[]> pts, double f)
        {
            if (f <= pts[0][0]) return pts[0][1];
            for (int i = 1; i < pts.Count; i++)
                if (f <= pts[i][0])
                {
                    double t = Math.Log(f / pts[i - 1][0]) / Math.Log(pts[i][0] / pts[i - 1][0]);
                    return pts[i - 1][1] + t * (pts[i][1] - pts[i - 1][1]);
                }
            return pts[pts.Count - 1][1];
        }

        static IEnumerable<string> Design(double fs, List<double[]> speaker, string[] target, string[] addresses)
        {
            // Target file: mode line, gain clamp line, then the curve points. -zerocurve is flat.
            string mode = target.Length > 0 ? target[0].Trim() : "-zerocurve";
            int clamp = 0;
            if (target.Length > 1) int.TryParse(target[1].Trim(), out clamp);
            double maxGain = clamp > 0 ? clamp : DefaultMaxGain;
            List<double[]> tgt = mode == "-zerocurve" ? null : ReadPairs(target.Skip(2));
            if (tgt != null && tgt.Count == 0) tgt = null;

            int n = 240;
            double fLo = 20, fHi = Math.Min(20000, 0.45 * fs);
            double[] f = new double[n], err = new double[n];
            for (int i = 0; i < n; i++)
            {
                f[i] = fLo * Math.Pow(fHi / fLo, i / (double)(n - 1));
                err[i] = (tgt == null ? 0 : Interp(tgt, f[i])) - Interp(speaker, f[i]);
            }
            double mean = err.Average();
            for (int i = 0; i < n; i++) err[i] -= mean;

            foreach (string addr in addresses)
            {
                int k = 0;
                for (int i = 1; i < n; i++) if (Math.Abs(err[i]) > Math.Abs(err[k])) k = i;
                double[] c = { 1, 0, 0, 0, 0 };
                if (Math.Abs(err[k]) >= FlatDb)
                {
                    double gain = Math.Max(-maxGain, Math.Min(maxGain, err[k]));
                    // Half-gain points either side give the bandwidth in octaves.
                    int lo = k, hi = k;
                    while (lo > 0 && err[lo - 1] * err[k] > 0 && Math.Abs(err[lo - 1]) > Math.Abs(err[k]) / 2) lo--;
                    while (hi < n - 1 && err[hi + 1] * err[k] > 0 && Math.Abs(err[hi + 1]) > Math.Abs(err[k]) / 2) hi++;
                    double bw = Math.Max(Math.Log(f[hi] / f[lo], 2), 0.05);
                    double q = Math.Max(MinQ, Math.Min(MaxQ, 1 / (2 * Math.Sinh(Math.Log(2) / 2 * bw))));
                    c = Peaking(fs, f[k], gain, q);
                    for (int i = 0; i < n; i++) err[i] -= ResponseDb(c, f[i], fs);
                    Console.WriteLine("{0}: peaking {1:F1} Hz {2:F2} dB Q {3:F2}", addr, f[k], gain, q);
                }
                else
                    Console.WriteLine("{0}: pass-through", addr);
                var sb = new StringBuilder(addr);
                for (int j = 0; j < 5; j++)
                {
                    uint w = (uint)(int)Math.Round((j < 3 ? c[j] : -c[j]) * (1 << 23));
                    for (int b = 3; b >= 0; b--) sb.Append(' ').Append(((w >> (8 * b)) & 0xFF).ToString("X2"));
                }
                yield return sb.ToString();
            }
        }

        /// <summary>Peaking EQ (RBJ cookbook) as b0, b1, b2, a1, a2 with a0 = 1.</summary>
        static double[] Peaking(double fs, double f0, double gainDb, double q)
        {
            double a = Math.Pow(10, gainDb / 40), w0 = 2 * Math.PI * f0 / fs, alpha = Math.Sin(w0) / (2 * q), cs = Math.Cos(w0);
            double a0 = 1 + alpha / a;
            return new[] { (1 + alpha * a) / a0, -2 * cs / a0, (1 - alpha * a) / a0, -2 * cs / a0, (1 - alpha / a) / a0 };
        }

        /// <summary>|H(e^jw)| in dB for H = (b0 + b1 z^-1 + b2 z^-2) / (1 + a1 z^-1 + a2 z^-2).</summary>
        static double ResponseDb(double[] c, double f, double fs)
        {
            double w = 2 * Math.PI * f / fs, c1 = Math.Cos(w), s1 = Math.Sin(w), c2 = Math.Cos(2 * w), s2 = Math.Sin(2 * w);
            double nr = c[0] + c[1] * c1 + c[2] * c2, ni = -(c[1] * s1 + c[2] * s2);
            double dr = 1 + c[3] * c1 + c[4] * c2, di = -(c[3] * s1 + c[4] * s2);
            return 10 * Math.Log10((nr * nr + ni * ni) / (dr * dr + di * di));
        }
    }
}
