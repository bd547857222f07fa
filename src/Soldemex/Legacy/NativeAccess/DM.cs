using System;

namespace Soldemex.Legacy.NativeAccess
{
    /** Extension class to Soldemex description acess. Consists of static methods accesing descriptions.
     * <p>The methods in this class correspond to functions in the Soldemex Script 
	 * named with pattern DM_"functionname" except methods which names are not keywords 
	 * in Soldemex script. 
	 * </p>
	 * <p>Documentation of the funcions is inherited from Soldemex script.</p>
	 */


    /** Class containing static methods to access descriptions
     */
    public class DM
	{ 		
 	    public const int ID = 12;

        public const string INFO_DATE = "date";
        public const string INFO_DESCRIPTION_TYPE = "dtype";
        public const string INFO_NAME = "name";
        public const string INFO_OWNER = "owner";
        public const  string INFO_SIZE = "size";
        public const string INFO_TYPE = "type";
        public const string INFO_DESCRIPTION_DATE = "date";
        /// <summary>
        /// INFO_DATE and INFO_DESCRIPTION_DATE share the same key "date".
        /// </summary>
        public const int INFO_INVALID_REFERENCE_NUMBER = 0;

        public static Object GetInfo(long soldemexPointer, string informationRequired)
        {
            // Only "type" and "size" requests map native error 19209 to
            // NObjectType.InvalidReferenceNumber; every other error is rethrown. Other keys go
            // unguarded to the same call.
            if (informationRequired.Equals(INFO_TYPE) || informationRequired.Equals(INFO_SIZE))
                try
                {
                    return ServiceFunctionUtil.Invoke(ID, "INFO", new Object[] { soldemexPointer, informationRequired });
                }
                catch (SoldemexNativeException okE)
                {
                    if (okE.SoldemexErrorCode == 19209 || (okE.InnerException as SoldemexNativeException)?.SoldemexErrorCode == 19209)
                    {
                        return NObjectType.InvalidReferenceNumber;
                    }
                    // "throw okE" restarts the stack trace at this line.
                    throw okE;
                }
            return ServiceFunctionUtil.Invoke(ID, "INFO", new Object[] { soldemexPointer, informationRequired });
        }


        private DM()
        {
        }

	    /// <summary>
	    /// Returns a pointer to description.
        /// </summary>
        /// <param name="name">Description name.</param>
        /// <returns>Soldemex pointer or, if description is not found,
        /// an invalid reference number.
        /// </returns>
		public static long Get(string name) 
        {
            return DMWrapper.FindDescription(name);
        }
		
		
		/// <summary>
		/// A non-empty name must not already be in memory, or an ArgumentException is thrown. An
		/// empty name skips the check and yields a description that cannot be found by name. Type
		/// -2 is always used.
		/// </summary>
		public static long Create(string name)
        {
            if (name.Length > 0)
            {
                if (DM.Exists(name) != 0)
                    throw new ArgumentException("A description named " + name + " already exists");
            }
            long nomedp = DMExt.CreateDescription(name, -2);
            return nomedp;
        }

        public static long Create()
        {
            long nomedp = DMExt.CreateDescription("", -2);
            return nomedp;
        }

	    /// <summary>
	    /// Create a new description in main memory
        /// </summary>
        /// <param name="name">Description name.
        /// Used when searching for the description. If the name has zero
        /// length the description will not be searchable by name.
        /// </param>
        /// <param name="typeNr">Description type number.</param>
        /// <param name="opts">Insert "?" into this argument to have the system 
        /// ask a name for the description.</param>
        /// <returns>A Soldemex pointer to the new description.</returns>
		public static long Create(string name, int typeNr, string opts)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "CREATE", name, typeNr, opts);
        }
		
	    /// <summary>
        /// Checks on existence of a description in main memory descriptions only.
	    /// </summary>
	    /// <param name="name">Description name. </param>
	    /// <returns>
	    /// <code>1</code> if description <code>name</code>
        /// exists, otherwise <code>0</code>
        /// </returns>
		public static int Exists(string name)
        {
            int existi;
            // Existence means FindDescription returned a nonzero pointer, so only descriptions in
            // main memory count.
            if (Get(name) == 0)
                existi = 0;
            else
                existi = 1;
            return existi;
        }
		
	    /** Deletes a description from main memory.
	     * @param descriptionPtr   pointer to the description.
	     * @throws SoldemexNativeException soldemex error happened.
	     */
	    public static void Delete(long descriptionPtr)
	    {
            DMWrapper.DeleteDescription(descriptionPtr);
	    }
		

	    /// <summary>
        /// Deletes the given description from the main memory only.
        /// </summary>
        /// <param name="name">Name of the description. Wild cards not allowed.</param>
		public static void Delete(string name)
        {
            ServiceFunctionUtil.InvokePlain(ID, "DELETE", name);
        }
		
		/**
		 * Lists the given Soldemex item.
		 * @param <code>soldemexRecordPointer</code> soldemex record pointer.
		 * @throws SoldemexNativeException soldemex error happened.	
		 */
		public static int List(long soldemexRecordPointer)
        {
            // Pointer 0 is rejected here before reaching the engine.
            if (soldemexRecordPointer == 0)
                throw new ArgumentException("0 is not a valid Soldemex pointer");
            return (int)(double)ServiceFunctionUtil.InvokePlain(ID, "LIST", soldemexRecordPointer);

        }



		/**
		 * Gets value of a description record using the first location
		 * in the record which contains the parameter in the record.
		 * @param <code>description</code> a Soldemex description
		 * @param <code>recNr</code> parameter/number.
         * @param <code>opt</code> record options
         * @return Soldemex record element.
         */
        public static long Rec(long description, int recNr, int opt)
        {
            return (long)DMWrapper.GetRecordAt(description, recNr, opt);
        }

	    /// <summary>
	    /// Gets the value of a description record using the first location
        /// in the record which contains the parameter in the record. 
        /// </summary>
        /// <param name="description">Description pointer.</param>
        /// <param name="recNr">Parameter/number. </param>
        /// <returns>Soldemex record element or 0 if not found.</returns>
		public static long Rec(long description, int recNr) 
		{ 
			return (long)DMWrapper.GetRecord(description,recNr);
		}

		/**
		 * Creates a new record inside a description or another record.
		 * @param <code>descriptionOrRecordPointer</code> a soldemex pointer.
		 * @param <code>recordNumber</code> parameter/number that identifies the record.
		 * @param <code>recordType</code> the type of the record.
		 * @param <code>options</code> a string which may contain "F".
		 * @return create record soldemex pointer.		 
		 * @throws SoldemexNativeException soldemex error happened.	
		 */
		public static long Newrec(long descriptionOrRecordPointer, int recordNumber, int recordType, string options)
        {
		    return (long)ServiceFunctionUtil.InvokePlain(ID, "NEWREC", descriptionOrRecordPointer, recordNumber, recordType, options);
        }

	    /// <summary>
	    /// Creates a new record.
        /// </summary>
        /// <param name="descriptionOrRecordPointer">Soldemex pointer.</param>
        /// <param name="recordNumber">Number/parameter of the record.</param>
        /// <param name="recordType">Record type.</param>
        /// <returns>New record pointer</returns>
        public static long Newrec(long descriptionOrRecordPointer, int recordNumber, int recordType)
        {
            // The size is 0 and so is the location, and for a description a location of 0 means
            // the record is created first.
            return (long)DMWrapper.CreateRecord(descriptionOrRecordPointer, recordNumber, recordType, 0, 0);
        }

		/**
		 * Returns the number of records in a description or a record.
		 * @param      description description pointer.
		 * @return     amount of records.		 
		 * @throws SoldemexNativeException soldemex error happened.	
		 */
		public static int Records(long description)
        {
            // Starting from parameter 0 counts all records.
            int records = DMWrapper.RecordCount(description, 0);
            return records;
        }

	    /// <summary>
	    /// Returns the number of records in a description or a record.
        /// </summary>
        /// <param name="description">Description pointer.</param>
        /// <param name="recNr">Record number to start counting. All records with
        /// this or higher parameter are considered.
        /// </param>
        /// <returns>Number of records.</returns>
		public static int Records(long description, int recNr)
        {
            int records = DMWrapper.RecordCount(description, recNr);
            return records;
        }

		/**
		 * Copies a record.
		 * @param <code>rec1</code> record 1.
		 * @param <code>rec2</code> record 2.
	     * @throws SoldemexNativeException soldemex error happened.	
         */
        public static void Copy(long rec1, long rec2)
        {
            DMWrapper.CopyRecord(rec1, rec2);
        }
   	}		
}
