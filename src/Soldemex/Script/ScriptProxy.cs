using System;

namespace Soldemex.Script
{
	/// <summary>
	/// Plain stand-in of the way into the program's script engine, which is not part of this project;
	/// until it is started, Initialized stays false and FortranGartaVia asks it for nothing.
	/// </summary>
	public sealed class ScriptProxy
	{
		public static readonly ScriptProxy Instance = new ScriptProxy();

		private ScriptProxy()
		{
		}

		public static bool Initialized { get; internal set; }

		public dynamic GetClass(string name)
		{
			throw new InvalidOperationException(string.Format("Soldemex Script is not initialized, class {0} is not available.", name));
		}
	}
}
