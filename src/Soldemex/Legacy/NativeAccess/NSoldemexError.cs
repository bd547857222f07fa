namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Host error codes that mean the object asked for is not there.
	/// </summary>
	public enum NSoldemexError
	{
		/// <summary>No object of that name</summary>
		SOLDEMEX_UNDEFINED_OBJECT = SoldemexNativeException.OBJECT_NOT_FOUND,

		/// <summary>The object has no valid reference yet</summary>
		SOLDEMEX_UNINITIALIZED_OBJECT = SoldemexNativeException.INCORRECT_REFERENCE_NR,

		/// <summary>The description of the object is missing</summary>
		SOLDEMEX_MISSING_DESCRIPTION = SoldemexNativeException.GRAIN_CARGO_SPACE_NOT_FOUND
	}
}
