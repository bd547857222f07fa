namespace Soldemex.Util
{
	using System.Collections.Generic;
	using System.Text;

	/// <summary>Decoding of the program's native (UTF-8) strings, and joining.</summary>
	public static class StringUtil
	{
		/// <summary>Decodes a NUL-terminated UTF-8 string; null for a null pointer.</summary>
		public static unsafe string NewStringUTF8(sbyte* text)
		{
			if (text == null) return null;
			int length = 0;
			while (text[length] != 0) length++;
			return new string(text, 0, length, Encoding.UTF8);
		}

		/// <summary>Decodes the bytes up to the first NUL (or all of them) as UTF-8.</summary>
		public static string NewStringUTF8(byte[] bytes)
		{
			int length = System.Array.IndexOf(bytes, (byte)0);
			if (length < 0) length = bytes.Length;
			return Encoding.UTF8.GetString(bytes, 0, length);
		}

		public static string Join(IEnumerable<string> values, string separator)
		{
			return string.Join(separator, values);
		}
	}
}
