namespace Soldemex.Util
{
	using System.Globalization;

	/// <summary>Reads a value given as text (options, XML attributes) as the value it denotes.</summary>
	public static class Converter
	{
		/// <summary>
		/// "true"/"false" (any case) give a bool, integer text an int, other numeric text a double,
		/// anything else the string itself; null gives null.
		/// </summary>
		public static object Convert(string value)
		{
			if (value == null) return null;
			bool b;
			if (bool.TryParse(value.Trim(), out b)) return b;
			int i;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			double d;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			return value;
		}
	}
}
