/*
 * Static entry points that native code calls to reach the scripting layer. Most calls go through a
 * script-side class named Soldemex::FortranGartaVia, which is looked up once through ScriptProxy
 * and then cached. A native error is turned into a managed SoldemexNativeException that carries
 * the native stack.
 */
using System;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.NativeAPI;
using GartaVia.Analytics;
using Soldemex.Script;

namespace Soldemex
{
  /// <summary>
  /// Interface for all calls to ProjectManager from Fortran
	/// At the same time, this interface can be used
	/// as a notification service for SoldemexLegacy
  /// </summary>
  public static class FortranGartaVia
	{
    [NativeAccessible(SetFortranError = false)]
    public static bool ScriptingInitialized() { return ScriptProxy.Initialized; }

    [NativeAccessible(SetFortranError = false)]
		public static void Exception(string message, string stackTrace)
		{
			// The message comes first, followed by the native stack placed between START and END
			// marker lines.
			string d = string.Format("{1}{0}= Native Stack START ={0}{2}= Native Stack END =",
															Environment.NewLine, message, stackTrace);
			throw new SoldemexNativeException(d, (int)ExceptionLogEntry.ExceptionLevel.Exception, -1, 0);
		}

    [NativeAccessible(SetFortranError = false)]
    public static bool UnitTestRunning()
    {
      // Because of the short-circuit, the script class is never looked up before scripting has
      // been initialized.
      return ScriptingInitialized() && ScriptFortranGartaVia.UnitTestRunning();
    }

		[NativeAccessible(SetFortranError = false)]
		public static void RunRuby(SoldemexPointer valuesType, SoldemexPointer numericValues, SoldemexPointer stringValues, int valuesCount)
		{
			ScriptFortranGartaVia.RunRuby((NObject)valuesType, (NObject)numericValues, (NObject)stringValues, valuesCount);
		}

		private static dynamic g_ScriptFortranGartaVia = null;
		public static dynamic ScriptFortranGartaVia
		{
			get
			{
				if (g_ScriptFortranGartaVia == null)
				{
					// The class is looked up on first use and kept as a dynamic object, so its
					// members are bound at run time.
					g_ScriptFortranGartaVia = ScriptProxy.Instance.GetClass("Soldemex::FortranGartaVia");
				}
				return g_ScriptFortranGartaVia;
			}
		}
	}
}
