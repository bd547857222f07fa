namespace Soldemex.Util
{
	using System;
	using System.IO;

	/// <summary>Facts about the running process.</summary>
	public static class EnvironmentExt
	{
		/// <summary>The directory of the executable that runs the program.</summary>
		public static string AppDir
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
		}
	}
}
