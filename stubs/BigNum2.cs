// Stand-in for the BigNum2 big-number library (BigNum2.BigFloat and the BF helpers): an exact big
// decimal, a BigInteger mantissa times a power of ten.
using System;
using System.Globalization;
using System.Numerics;

namespace BigNum2
{
	public struct BigFloat
	{
		/// <summary>The value is mantissa * 10^exponent.</summary>
		public readonly BigInteger mantissa;
		public readonly int exponent;

		public BigFloat(BigInteger mantissa, int exponent)
		{
			this.mantissa = mantissa;
			this.exponent = exponent;
		}

		public static BigFloat operator *(BigFloat a, BigFloat b)
		{
			return new BigFloat(a.mantissa * b.mantissa, a.exponent + b.exponent);
		}
	}
}

public static class BF
{
	public static BigNum2.BigFloat FromBigInt(BigInteger value)
	{
		return new BigNum2.BigFloat(value, 0);
	}

	/// <summary>Drops the fraction (toward zero).</summary>
	public static BigInteger ToBigInt(BigNum2.BigFloat value)
	{
		if (value.exponent >= 0)
			return value.mantissa * BigInteger.Pow(10, value.exponent);
		return BigInteger.Divide(value.mantissa, BigInteger.Pow(10, -value.exponent));
	}

	/// <summary>The double's shortest round-trip decimal ("R"), exactly.</summary>
	public static BigNum2.BigFloat num(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
			throw new ArgumentOutOfRangeException("value", "not a finite number: " + value);
		string text = value.ToString("R", CultureInfo.InvariantCulture);
		int exponent = 0;
		int e = text.IndexOfAny(new[] { 'E', 'e' });
		if (e >= 0)
		{
			exponent = int.Parse(text.Substring(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
			text = text.Substring(0, e);
		}
		int dot = text.IndexOf('.');
		if (dot >= 0)
		{
			exponent -= text.Length - dot - 1;
			text = text.Remove(dot, 1);
		}
		return new BigNum2.BigFloat(BigInteger.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture), exponent);
	}
}
