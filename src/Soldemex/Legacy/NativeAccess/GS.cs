using C5;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Static wrapper over service-function subsystem 23.
	/// </summary>
	public sealed class GS
	{
		public const int SUBSYSTEM_ID = 23;

		private GS()
		{
		}

		/// <summary>Returns the name of the current GA section.</summary>
		/// <returns>the current section of GA loaded in SOLDEMEX.</returns>
		public static string Current()
		{
			// The native call returns an untyped object, and this cast expects a string.
			string tmpName = (string) ServiceFunctionUtil.InvokePlain(
				GS.SUBSYSTEM_ID,
				"current");
			return tmpName;
		}

		/// <summary>Returns the current GA section.</summary>
		public static int Section()
		{
			// The native side returns the number as a double, so it is unboxed to double first and
			// then truncated to int.
			int tmpName = (int) (double) ServiceFunctionUtil.InvokePlain(
				GS.SUBSYSTEM_ID,
				"section"); 
			return tmpName;
		}

		/// <summary>Gets the opt parameter as an index.</summary>
		/// <returns>Subsection id</returns>
		public static long Section(string opt)
		{
			// Truncated to int, then widened to long on return.
			int tmpName = (int) (double) ServiceFunctionUtil.InvokePlain(
				GS.SUBSYSTEM_ID,
				"section",
				opt);
			return tmpName;
		}

		/// <summary>Fetches the names of all current voids, as specified in the void loading table (void names and void groups).</summary>
		public static string[] Voidnames()
		{
			// The temporary description exists only to hold the result record and is removed in
			// the finally block.
			NDescription tmpNDescriptionRecord = NDescription.Create();
			try
			{
				NStringRecord tmpNStringRecord = tmpNDescriptionRecord.CreateStringRecord();
				ServiceFunctionUtil.InvokePlain(
					GS.SUBSYSTEM_ID,
					"voidnames",
					tmpNStringRecord.SoldemexPointer);
				// The values are copied out before the finally block removes the record that holds
				// them.
				return CollectionConvertor.ToC5<string>(tmpNStringRecord.GetValues()).ToArray();
			}
			finally
			{
				tmpNDescriptionRecord.Remove();
			}
		}
	}
}
