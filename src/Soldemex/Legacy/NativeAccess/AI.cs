using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
	///<summary>
	///Service functions for Macro Language
	///</summary>
	public sealed class AI
	{
		///<summary>
		///Error code in case of generic exception
		///</summary>
		public const int SUBSYSTEM_ID = 15;

		private AI()
		{
		}

		/// <summary>
		/// RUN service function
		/// </summary>
		/// <param name="macro"></param>
		public static void Run(string macro)
		{
			// Passes the macro text unchanged to the RUN function of subsystem 15.
			ServiceFunctionUtil.InvokePlain(SUBSYSTEM_ID, "RUN", macro);
		}
	}
}
