using System;

namespace Soldemex.Legacy
{
	   /// <summary>
	   /// Describes where in the database a new record should be created.
	   /// @see Soldemex.Legacy.NRecord#New(Soldemex.Legacy.NObjectType, int, java.lang.String, java.lang.String)
	   /// </summary>
	    public enum NRecordPosition{
	        ///<summary>To create a record as last in the parent description.</summary>
	        Last = -1,
	        ///<summary>To create a record as first in the parent description.</summary>
	        First = 0,
	        ///<summary>To create a record as last in the parent description and if there is another record
	        /// with the same reference number this record is deleted.
	        ///</summary>
	        LastOrOverwrite = 1
	   }
}
