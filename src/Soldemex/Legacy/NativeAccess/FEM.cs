using System;
using ILOG.J2CsMapping.Collections;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Service functions for finite element method.<br>
	/// Pseudo class: all methods come from class FEMWrapper. (FEM is a key constant used when calling methods of FEMWrapper).
	///</summary>
	public class FEM
	{
		///<summary>
		///Error code in case of generic exception
		///</summary>
		public const int ID = 25;

		public static void GetModel(String name)
		{
			// Loads a model by sending a GET command.
			Command("GET " + name);
		}

		/// <summary>
		/// DMR method
		/// </summary>
		/// <param name="name"></param>
		/// <param name="opt"></param>
		/// <returns></returns>
		public static long Dmr(String name, String opt)
		{
			// Result is cast to long, so a different return type throws; no object (none) gives 0.
			return (long)(ServiceFunctionUtil.InvokePlain(ID, "DMR", name, opt) ?? 0L);
		}

		/// <summary>
		/// COMMAND method
		/// </summary>
		/// <param name="command"></param>
		public static void Command(string command)
		{
			ServiceFunctionUtil.InvokePlain(ID, "COMMAND", new Object[]{command});
		}
	}
}
