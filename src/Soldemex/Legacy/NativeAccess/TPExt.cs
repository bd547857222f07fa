namespace Soldemex.Legacy.NativeAccess
{
	using System;
	
	using NPointer = Soldemex.Legacy.SoldemexPointer;
	
	/// <summary> Methods not belonging to official TP API
	/// 
	/// </summary>
	public sealed class TPExt
	{
		private TPExt()
		{
		}
		
		/// <summary>
		/// Wraps tppref. </summary>
		/// <param name="tableName">Table name.</param>
		/// <returns>A two element array containing the number of columns and the pointer
		/// reference to the runtime table (0 if table is not present in the memory).</returns>
		public static long[] GetTableReference(System.String tableName)
		{
			// The native call fills the handle slot first and the column count separately; the two
			// are then swapped so the caller sees the count in element 0 and the pointer reference
			// in element 1.
			long[] handle = new long[2];
			int[] columnCount = new int[1];
			{
				TPWrapper.GetTableRefnr(tableName, columnCount, handle);
			}
			// Order matters here: the pointer reference must be moved to element 1 before element
			// 0 is overwritten with the column count.
			handle[1] = handle[0];
			handle[0] = columnCount[0];
			return handle;
		}
		
		/// <summary>
		/// Checks whether a table is currently present in the runtime memory. </summary>
		/// <param name="tableName">Table name.</param>
		/// <returns><c>True</c> when the table was found from memory, otherwise <c>False</c>.</returns>
		public static bool IsTableInRuntimeMemory(System.String tableName)
		{
			// Only element 1, the pointer reference, is tested, so a table not loaded in memory
			// counts as not present.
			long[] handle = GetTableReference(tableName);
			return (handle[1] != 0);
		}
	}
}
