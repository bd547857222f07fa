namespace Soldemex
{
	using System.Security;

	/// <summary>XML text helpers (the debug log writes XML).</summary>
	public static class XmlUtils
	{
		/// <summary>Escapes the five XML special characters; null gives null.</summary>
		public static string Escape(string s)
		{
			return SecurityElement.Escape(s);
		}
	}
}
