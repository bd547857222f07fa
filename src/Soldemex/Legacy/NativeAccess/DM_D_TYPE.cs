namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Record types of the engine's data management, the same codes as SFConstants.TYPE_*.
	/// </summary>
	internal static class DM_D_TYPE
	{
		public const int INT = SFConstants.TYPE_INT;
		public const int REAL = SFConstants.TYPE_REAL;
		public const int STRING = SFConstants.TYPE_STRING;
	}
}
