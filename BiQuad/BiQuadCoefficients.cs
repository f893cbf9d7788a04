using System;

namespace BiQuad
{
	/// <summary>
	/// Biquad designs shared by the designer form (MainForm.Calculate*) and the PEQ dialog. Each
	/// is the bilinear transform, pre-warped at Fc, of an analog prototype
	/// H(s) = (B[0]s² + B[1]s + B[2]) / (A[0]s² + A[1]s + A[2]), as in PfcTAS570x3x2InputMux's CalculateButterworth2.
	/// Results are {b0, b1, b2, a1, a2} with a0 normalised to 1 and the A terms stored negated,
	/// i.e. H(z) = (b0 + b1·z⁻¹ + b2·z⁻²) / (1 − a1·z⁻¹ − a2·z⁻²).
	/// </summary>
	public static class BiQuadCoefficients
	{
		public const double ButterworthQ = 0.707;
		public const double BesselQ = 0.58;
		public const double LinkwitzRileyQ = 0.5;

		/// <summary>First order (b2 = a2 = 0), as PfcTAS570x3x2InputMux's CalculateButterworth1 for the high pass.</summary>
		public static double[] Butterworth1(bool isHighPass, double fc, double fs)
		{
			double Wc = 2 * Math.PI * fc;
			double Wd = Wc / Math.Tan(Math.PI * fc / fs);
			double b0 = (isHighPass ? Wd : Wc) / (Wd + Wc);
			return new double[] { b0, isHighPass ? -b0 : b0, 0, -(Wc - Wd) / (Wd + Wc), 0 };
		}

		/// <summary>Second-order high/low pass with pole quality q: Butterworth 2, Bessel 2,
		/// Linkwitz Riley 2 and Variable Q 2 differ only in q.</summary>
		public static double[] SecondOrder(bool isHighPass, double fc, double q, double fs)
		{
			double Wc = 2 * Math.PI * fc;
			double[] BNS = isHighPass ? new double[] { 1, 0, 0 } : new double[] { 0, 0, Wc * Wc };
			return Bilinear(BNS, new double[] { 1, Wc / q, Wc * Wc }, fc, fs);
		}

		/// <summary>Second-order Chebyshev (type I) with the given pass-band ripple in dB; Fc is
		/// the edge of the ripple band.</summary>
		public static double[] Chebychev(bool isHighPass, double fc, double rippleDb, double fs)
		{
			double Wc = 2 * Math.PI * fc;
			double eps = Math.Sqrt(Math.Pow(10, rippleDb / 10) - 1);
			double v = Math.Log(1 / eps + Math.Sqrt(1 / (eps * eps) + 1)) / 2;
			double sigma = Math.Sinh(v) * Math.Sin(Math.PI / 4), omega = Math.Cosh(v) * Math.Cos(Math.PI / 4);
			double w0sq = sigma * sigma + omega * omega, k = 1 / Math.Sqrt(1 + eps * eps);
			if (isHighPass)
				return Bilinear(new double[] { k, 0, 0 }, new double[] { 1, 2 * sigma / w0sq * Wc, Wc * Wc / w0sq }, fc, fs);
			return Bilinear(new double[] { 0, 0, k * w0sq * Wc * Wc }, new double[] { 1, 2 * sigma * Wc, w0sq * Wc * Wc }, fc, fs);
		}

		/// <summary>Peaking EQ: gainDb at fc, bandwidth fc/q.</summary>
		public static double[] EQ(double fc, double gainDb, double q, double fs)
		{
			double Wc = 2 * Math.PI * fc, A = Math.Pow(10, gainDb / 40);
			return Bilinear(new double[] { 1, A * Wc / q, Wc * Wc }, new double[] { 1, Wc / (A * q), Wc * Wc }, fc, fs);
		}

		/// <summary>Second-order all-pass: unit gain, phase −180° at fc.</summary>
		public static double[] PhaseShift(double fc, double q, double fs)
		{
			double Wc = 2 * Math.PI * fc;
			return Bilinear(new double[] { 1, -Wc / q, Wc * Wc }, new double[] { 1, Wc / q, Wc * Wc }, fc, fs);
		}

		public static double[] Notch(double fc, double q, double fs)
		{
			double Wc = 2 * Math.PI * fc;
			return Bilinear(new double[] { 1, 0, Wc * Wc }, new double[] { 1, Wc / q, Wc * Wc }, fc, fs);
		}

		/// <summary>Second-order shelf (slope 1): gainDb above fc, half of it at fc.</summary>
		public static double[] TrebleShelf(double fc, double gainDb, double fs)
		{
			double Wc = 2 * Math.PI * fc, A = Math.Pow(10, gainDb / 40), S = Math.Sqrt(2 * A) * Wc;
			return Bilinear(new double[] { A * A, A * S, A * Wc * Wc }, new double[] { 1, S, A * Wc * Wc }, fc, fs);
		}

		/// <summary>Second-order shelf (slope 1): gainDb below fc, half of it at fc.</summary>
		public static double[] BassShelf(double fc, double gainDb, double fs)
		{
			double Wc = 2 * Math.PI * fc, A = Math.Pow(10, gainDb / 40), S = Math.Sqrt(2 * A) * Wc;
			return Bilinear(new double[] { A, A * S, A * A * Wc * Wc }, new double[] { A, S, Wc * Wc }, fc, fs);
		}

		/// <summary>Pass-through, the same 1,0,0,0,0 the form writes for a cleared filter.</summary>
		public static double[] AllPass()
		{
			return new double[] { 1, 0, 0, 0, 0 };
		}

		private static double[] Bilinear(double[] BNS, double[] ANS, double fc, double fs)
		{
			double Wd = 2 * Math.PI * fc / Math.Tan(Math.PI * fc / fs);
			double K = Wd * Wd;
			double A = ANS[0] * K + ANS[1] * Wd + ANS[2];
			return new double[] {
				(BNS[0] * K + BNS[1] * Wd + BNS[2]) / A,
				(-2 * BNS[0] * K + 2 * BNS[2]) / A,
				(BNS[0] * K - BNS[1] * Wd + BNS[2]) / A,
				-(-2 * ANS[0] * K + 2 * ANS[2]) / A,
				-(ANS[0] * K - ANS[1] * Wd + ANS[2]) / A };
		}
	}
}
