namespace Soldemex.Legacy  {
    
    using _IList = C5.IList<string>;
	using System.Collections;
	
	
	/// <summary> Utility methods to work with <tt>NDescription</tt>s.</summary>
	public sealed class NDescriptionUtils {
		private NDescriptionUtils() {
		}
		
		/// <summary>
		/// Wraps generic functionality to be used wanted, but not become C# specific.
		/// Block must find exact NRecord from Table.<p>
		/// If method overrides method with variable parameter size "recordNumber",
		/// which when translated, will be the last mandatory parameter. </summary>
		/// <param name="descr">Description within operation is wanted.</param>
		/// <param name="recordNumber">RecordNumber to be removed.</param>
		/// <param name="maxRecordNumber">Max Record Number of this description.</param>
		public static void  RemoveAndDecreaseSubsequentRecordNumbers(NDescription descr, int recordNumber, int maxRecordNumber) {
			// The target record is deleted first so that its number is free before the next record
			// shifts down into it.
			NRecord record = descr.GetRecordByNumber(recordNumber);
			descr.DeleteRecord(record);
			
			// Each later record is renumbered down by one, up to maxRecordNumber; the loop stops
			// at the first gap.
			while (recordNumber < maxRecordNumber) {
				record = descr.GetRecordByNumber(++recordNumber);
				if (record == null) return ;
				record.Number = recordNumber - 1;
			}
		}
		
		/// <summary> Wraps generic functionality to be used wanted, but not become C# specific.
		/// Block must find exact NRecords from Table.<p>
		/// If method overrides method with variable parameter size "recordNumber",
		/// which when translated, will be the last mandatory parameter.
		/// </summary>
		/// <param name="descr">Description within operation is wanted.</param>
		/// <param name="recordNumber">First record number to be returned.</param>
		/// <param name="maxNumber">Max Record Number of this description.</param>
		public static C5.IList<NRecord> GetRecordsWithSubsequentNumbers(NDescription descr, int recordNumber, int maxNumber) {
			C5.IList<NRecord> records = new C5.ArrayList<NRecord>();
			// Collection stops at the first missing number or after maxNumber, whichever comes
			// first, so a gap cuts the result short.
			for (NRecord record = descr.GetRecordByNumber(recordNumber); record != null && recordNumber <= maxNumber; record = descr.GetRecordByNumber(++recordNumber)) {
				records.Add(record);
			}
			
			return records;
		}
		
		/// <summary> Wraps generic functionality to be used wanted, but not become C# specific.
		/// Block must find exact NRecord from Table.<p>
		/// If method overrides method with variable parameter size "recordNumber",
		/// which when translated, will be the last mandatory parameter. </summary>
		/// <param name="descr">Description within operation is wanted.</param>
		/// <param name="recordNumber">Record number to start searching from.</param>
		/// <param name="maxNumber">Record number to stop searching.</param>
		public static int GetNextFreeRecordNumber(NDescription descr, int recordNumber, int maxNumber) {
			NRecord record = null;
			
			// Both bounds are inclusive; if every number in the range is taken, an exception is
			// thrown rather than returning a sentinel.
			while (recordNumber <= maxNumber) {
				record = descr.GetRecordByNumber(recordNumber);
				if (record == null) return recordNumber;
				recordNumber++;
			}
			
			throw new System.SystemException("No free record number found within range.");
		}
		
		/// <summary> Returns the string values of a record filled by the given filler.
		/// </summary>
        /// <param name="filler">IRecordFiller to be handled.</param>
		public static _IList GetStringRecord(IRecordFiller filler) {
            var descr = NDescription.Create();
            try {
                NStringRecord record = descr.CreateStringRecord();
                filler.Fill(record);
                // The values are copied into a C5 list before the finally block removes the
                // description.
                return C5.CollectionConvertor.ToC5<string>(record.GetValues());
            } finally {
                descr.Remove();	
            }
		}
	}
}
