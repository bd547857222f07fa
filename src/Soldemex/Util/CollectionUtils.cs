/*
 * Max and Min start from the opposite infinity, so an empty array yields negative infinity for Max
 * and positive infinity for Min. A string is also looked up in a sequence regardless of case.
 */
namespace Soldemex.Util
{
	using System;
	using System.Collections.Generic;

	/// <summary>Helpers over plain collections.</summary>
	public static class CollectionUtils
	{
		public static double Max(double[] values)
		{
			double max = double.NegativeInfinity;
			foreach (double value in values) max = Math.Max(max, value);
			return max;
		}

		public static double Min(double[] values)
		{
			double min = double.PositiveInfinity;
			foreach (double value in values) min = Math.Min(min, value);
			return min;
		}

		/// <summary>True if the collection holds the value, ignoring case.</summary>
		public static bool CollectionContainsIgnoreCase(IEnumerable<string> collection, string value)
		{
			foreach (string item in collection)
			{
				// The ordinal comparison ignores culture, and two nulls count as equal.
				if (string.Equals(item, value, StringComparison.OrdinalIgnoreCase)) return true;
			}
			return false;
		}
	}
}
