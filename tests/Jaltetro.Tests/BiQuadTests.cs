using System;
using BiQuad;
using NUnit.Framework;

namespace Jaltetro.Tests
{
	[TestFixture]
	public class BiQuadTests
	{
		// Expected values worked out separately with the audio-EQ cookbook formulas (same
		// bilinear transform pre-warped at Fc), fs = 48 kHz, as {b0, b1, b2, a1, a2} with A negated.
		[TestCase("HP Butterworth 2", 100, 0, 0.707, 0.9907853256, -1.9815706512, 0.9907853256, 1.9814857646, -0.9816555378)]
		[TestCase("LP Linkwitz Riley 2", 1000, 0, 0.5, 0.0037836977, 0.0075673953, 0.0037836977, 1.7539529260, -0.7690877166)]
		[TestCase("EQ", 1000, 6, 1, 1.0439530870, -1.8953207239, 0.8677222848, 1.8953207239, -0.9116753718)]
		[TestCase("Notch", 1000, 0, 2, 0.9683996212, -1.9202296564, 0.9683996212, 1.9202296564, -0.9367992424)]
		[TestCase("Phase Shift", 1000, 0, 0.7, 0.8294361862, -1.8137851060, 1.0, 1.8137851060, -0.8294361862)]
		[TestCase("Bass Shelf", 200, 6, 0, 1.0064455779, -1.9686123523, 0.9631200583, 1.9688501074, -0.9693278811)]
		[TestCase("Treble Shelf", 5000, -6, 0, 0.5847991562, -0.5649439223, 0.1998046636, 1.2365209273, -0.4561808248)]
		[TestCase("HP Butterworth 1", 1000, 0, 0, 0.9384882315, -0.9384882315, 0, 0.8769764630, 0)]
		public void SecondOrderDesignsMatchHandComputedCoefficients(string kind, double fc, double gain, double q, double b0, double b1, double b2, double a1, double a2)
		{
			double[] c;
			switch (kind)
			{
				case "HP Butterworth 2": c = BiQuadCoefficients.SecondOrder(true, fc, q, 48000); break;
				case "LP Linkwitz Riley 2": c = BiQuadCoefficients.SecondOrder(false, fc, q, 48000); break;
				case "EQ": c = BiQuadCoefficients.EQ(fc, gain, q, 48000); break;
				case "Notch": c = BiQuadCoefficients.Notch(fc, q, 48000); break;
				case "Phase Shift": c = BiQuadCoefficients.PhaseShift(fc, q, 48000); break;
				case "Bass Shelf": c = BiQuadCoefficients.BassShelf(fc, gain, 48000); break;
				case "Treble Shelf": c = BiQuadCoefficients.TrebleShelf(fc, gain, 48000); break;
				default: c = BiQuadCoefficients.Butterworth1(true, fc, 48000); break;
			}
			Assert.That(c, Is.EqualTo(new[] { b0, b1, b2, a1, a2 }).Within(1e-9));
		}

		[Test]
		public void ChebychevLowPassRipplesDownToTheRippleAtDcAndAtFc()
		{
			double[] c = BiQuadCoefficients.Chebychev(false, 1000, 1, 48000);
			Assert.That(MagnitudeDb(c, 0, 48000), Is.EqualTo(-1).Within(1e-9));
			Assert.That(MagnitudeDb(c, 1000, 48000), Is.EqualTo(-1).Within(1e-9));
			Assert.That(MagnitudeDb(c, 10000, 48000), Is.LessThan(-30));
		}

		private static double MagnitudeDb(double[] c, double f, double fs)
		{
			double w = 2 * Math.PI * f / fs;
			double nr = c[0] + c[1] * Math.Cos(w) + c[2] * Math.Cos(2 * w), ni = -c[1] * Math.Sin(w) - c[2] * Math.Sin(2 * w);
			double dr = 1 - c[3] * Math.Cos(w) - c[4] * Math.Cos(2 * w), di = c[3] * Math.Sin(w) + c[4] * Math.Sin(2 * w);
			return 10 * Math.Log10((nr * nr + ni * ni) / (dr * dr + di * di));
		}
	}
}
