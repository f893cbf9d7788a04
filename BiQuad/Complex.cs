namespace ComplexLibrary
{
	/// <summary>
	/// Complex number for the frequency-response charts: a thin value type over
	/// System.Numerics.Complex with the members the form calls (Abs, Angle in radians).
	/// </summary>
	public struct Complex
	{
		private System.Numerics.Complex value;

		public Complex(double real, double imaginary)
		{
			value = new System.Numerics.Complex(real, imaginary);
		}

		private Complex(System.Numerics.Complex value)
		{
			this.value = value;
		}

		public static implicit operator Complex(double real)
		{
			return new Complex(real, 0.0);
		}

		public static Complex operator +(Complex a, Complex b) { return new Complex(a.value + b.value); }
		public static Complex operator -(Complex a, Complex b) { return new Complex(a.value - b.value); }
		public static Complex operator *(Complex a, Complex b) { return new Complex(a.value * b.value); }
		public static Complex operator /(Complex a, Complex b) { return new Complex(a.value / b.value); }

		public double Abs()
		{
			return value.Magnitude;
		}

		public double Angle()
		{
			return value.Phase;
		}
	}
}
