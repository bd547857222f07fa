namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Service function utilities.
	/// </summary>
	public sealed class SFConstants
	{
		/// <summary>
		/// Native boolean and type codes. The values must match the native side.
		/// </summary>
		public const int SOLDEMEX_TRUE = 1;
		public const int SOLDEMEX_FALSE = 0;
		public const int TYPE_INT = 1;
		public const int TYPE_REAL = 2;
		public const int TYPE_STRING = 3;
		public const long SOLDEMEX_NULL_POINTER = 0;
		internal const int ERROR_MSG_MAX_LENGTH = 1024;
		internal const string ERROR_EXPLANATION_FULL = "F";
		internal const string ERROR_EXPLANATION_ONLY_FIRST_LINE = " ";
		internal const int ERROR_LAST = 1;
		internal const int ERROR_RESET_LAST = 2;
		public const int ROW_NOT_FOUND = -1;
		/// <summary>NDBC module ID for Soldemex Legacy. Added module information to keep track of Soldemex sub-systems.</summary>
		public const int NDBC_MODULE_ID = 59000;

		private SFConstants()
		{
		}
	}	
}
