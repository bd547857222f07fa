namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// SM system wrapper for .NET.
	/// </summary>
	public class SM
	{
		#region Service function ID

		/// <summary>Identifies requests to the SM subsystem.</summary>
		public const int ID = 4;

		#endregion

		#region Constructors

		private SM()
		{
		}

		#endregion

		#region Service Function Interface

		public static void Arr(string name) {
			// Makes the named arrangement current for later SM calls.
			ServiceFunctionUtil.InvokePlain(SM.ID, "ARR", new object[] { name });
		}

		/// <summary>
		/// Gets the current arrangement.
		/// </summary>
		public static string Arr()
		{
			return (string) ServiceFunctionUtil.InvokePlain(SM.ID, "ARR");
		}
		#endregion
	}
}
