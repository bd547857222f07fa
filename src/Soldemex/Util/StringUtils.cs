namespace Soldemex.Util
{
	/// <summary>Small string helpers.</summary>
	public static class StringUtils
	{
		public const string EMPTY = "";

		/// <summary>True for null or "".</summary>
		public static bool IsEmpty(string s)
		{
			return s == null || s.Length == 0;
		}

		/// <summary>
		/// Cuts the string into consecutive pieces of at most max characters, e.g. 600 characters
		/// with max 255 give 255, 255 and 90.
		/// </summary>
		public static string[] Cut(string s, int max)
		{
			int count = (s.Length + max - 1) / max;
			string[] parts = new string[count];
			for (int i = 0; i < count; i++)
				parts[i] = s.Substring(i * max, System.Math.Min(max, s.Length - i * max));
			return parts;
		}

		/// <summary>The 0-based index of the first element equal to value (ordinal), -1 if none.</summary>
		public static int Search(string[] arr, string value)
		{
			for (int i = 0; i < arr.Length; i++)
			{
				if (string.Equals(arr[i], value, System.StringComparison.Ordinal)) return i;
			}
			return -1;
		}
	}
}
