namespace Soldemex.Utils
{
	using System;
	using System.Globalization;

	/// <summary>Number text conversions for table cells and variables.</summary>
	public static class ConversionUtils
	{
		/// <summary>
		/// The number format of a native column format: invariant, with the format's value as the
		/// number of decimals (0 to 99).
		/// </summary>
		public static NumberFormatInfo GetNumberFormat(double format)
		{
			NumberFormatInfo info = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
			info.NumberDecimalDigits = Math.Max(0, Math.Min(99, (int)Math.Round(format)));
			return info;
		}

		/// <summary>The shortest text that reads back as the same value, e.g. 3 → "3", 1.5 → "1.5".</summary>
		public static string ToString(double value, IFormatProvider provider)
		{
			return value.ToString("R", provider);
		}

		public static string ToString(int value, IFormatProvider provider)
		{
			return value.ToString(provider);
		}

		public static double ToDouble(string value, IFormatProvider provider)
		{
			return double.Parse(value, NumberStyles.Float, provider);
		}

		public static int ToInt(string value, IFormatProvider provider)
		{
			return int.Parse(value, NumberStyles.Integer, provider);
		}

		public static bool TryToInt(string value, IFormatProvider provider, out int result)
		{
			return int.TryParse(value, NumberStyles.Integer, provider, out result);
		}

		public static bool TryToDouble(string value, IFormatProvider provider, out double result)
		{
			return double.TryParse(value, NumberStyles.Float, provider, out result);
		}
	}
}
