namespace Soldemex.Script
{
	/// <summary>
	/// Plain stand-in: would start the program's script engine when the program runs in a work environment (NAPAWORK
	/// set). The engine is not part of this assembly, so nothing is started and
	/// ScriptProxy.Initialized stays false.
	/// </summary>
	public static class Initializer
	{
		public static void Initialize()
		{
		}
	}
}
