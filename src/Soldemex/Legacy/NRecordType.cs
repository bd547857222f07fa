using System;

namespace Soldemex.Legacy
{
	/// <summary>
	/// Describes the type of records available in a description.
	/// <ul>
	/// 	<li> Integer </li>
	/// 	<li> Double </li>
	/// 	<li> String </li>
	/// </ul>
	/// </summary>
	/// @see Soldemex.Legacy.NDescription
	public enum  NRecordType
	{
        /// <summary>
        /// The codes match NColumnType.
        /// </summary>
        None = 0,
		
        Integer = 1,
		
        Double = 2,
		
        String = 3
	}
}
