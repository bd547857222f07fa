using System;

namespace Soldemex.TableProcessing
{
    /// <summary> 
    /// Describes the possible column types. 
    /// </summary>
    public enum NColumnType
	{
        /// <summary>
        /// The same codes as NRecordType.
        /// </summary>
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3
	}
}
