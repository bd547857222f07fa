namespace Soldemex
{
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	/// <summary>Splitting text with regular expressions.</summary>
	public static class RegexUtils
	{
		/// <summary>
		/// Splits s on separator, except inside parts enclosed in quote, which are kept whole
		/// (quotes included); empty pieces are dropped. E.g. (a="x y" b, " ", "\"") gives a="x y", b.
		/// </summary>
		public static IEnumerable<string> ParseSeparatedValues(string s, string separator, string quote)
		{
			string sep = Regex.Escape(separator), q = Regex.Escape(quote);
			string pattern = "(?:" + q + ".*?" + q + "|(?!" + sep + ").)+";
			foreach (Match m in Regex.Matches(s, pattern, RegexOptions.Singleline))
				yield return m.Value;
		}
	}
}
