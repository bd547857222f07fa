using System;
using System.Collections.Generic;
using Soldemex.Util;
using System.Collections;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Extension class to Java interface to Soldemex.
    /// </summary>
    /// <remarks>
    /// <para>Contains wrapper methods to the Soldemex routines
    /// that access Soldemex descriptions.</para>
    /// </remarks>
    public static class DMExt
    {
        #region constants

        internal const int REC_POSITION_FIRST = 0;
        internal const int REC_POSITION_LAST = -1;

        public const string TMP_PREFIX = "_TMP";

        /// <summary>
        /// The new restored record is added in the description as the
        /// last record.
        /// </summary>
        public const int REC_LOCATION_LAST = -1;

        /// <summary>
        /// Position the parameter in its old location if there already is a
        /// parameter with the same code number.
        /// </summary>
        public const int REC_LOCATION_LAST_UNLESS_EXISTS = 1;

        /// <summary>
        /// The new record is added in the description as the first record.
        /// </summary>
        public const int REC_LOCATION_FIRST = 0;
        #endregion




        /// <summary>
        /// The temporary description and record are both disposed when this returns, so callers get
        /// only the Items list read while the record was still alive.
        /// </summary>
        internal static IList ReturnArrayFromTempRecord(NRecordType type, Func<SoldemexPointer, object> actionWithRecord)
        {
            using (NDescription temporaryDescription = new NDescription())
            {
                using (NRecord soldemexRec = temporaryDescription.CreateRecord(type))
                {
                    actionWithRecord(soldemexRec.SoldemexPointer);
                    return soldemexRec.Items;
                }
            }
        }




        #region LISTTOREC

        /**
         * Converts a List containing Integer, String or Double elements to on
         * Soldemex record, which is placed inside the given parent description or
         * parent record.
         * <p>
         * NOTE: ApplicationException if the list contains elements of some other
         *       class!
         *
         * @param      Soldemex parent pointer to description or record to which the
         *             newly created Soldemex record is placed to.
         * @param      list a list of Integers, Doubles or Strings
         * @return     Soldemex pointer to record containing given list's contents.
         */
        internal static SoldemexPointer ListToRec(NDescription parentDescription, IList list)
        {
            // type detection as Double/Integer/String
            // all elements are same and have this type
            Type listtype = list.GetType();
            // Arrays report their element type directly. Other lists are searched up the base type
            // chain for the first generic type with exactly one type argument. Non-generic
            // collections such as ArrayList have none and throw.
            Type elementtype = null;
            if (listtype.HasElementType)
            {
                elementtype = listtype.GetElementType();
            }
            else
            {
                while (listtype != null && !listtype.IsGenericType)
                    listtype = listtype.BaseType;

                if (listtype != null && listtype.IsGenericType && listtype.GetGenericArguments().Length == 1)
                {
                    elementtype = listtype.GetGenericArguments()[0];
                }
                else
                {
                    throw new ApplicationException("IList should have element type defined in order to be converted to Soldemex record");
                }
            }

            NRecord r = parentDescription.CreateRecord(RecordTypeFromClrType(elementtype));
            // Items is assigned only for non-empty lists, so an empty list leaves an empty record
            // of the detected type.
            if (list.Count > 0)
                r.Items = list;
            return r.SoldemexPointer;
        }

        private static NRecordType RecordTypeFromClrType(Type elementType)
        {
            // float and double become real records, int and long become integer records, and
            // string becomes a string record; any other element type throws.
            if (elementType == typeof(Single) || elementType == typeof(Double))
            {
                return NRecordType.Double;
            }
            else if (elementType == typeof(int) || elementType == typeof(Int64))
            {
                return NRecordType.Integer;
            }
            else if (elementType == typeof(String))
            {
                return NRecordType.String;
            }
            else
            {
                throw new ApplicationException("IList element type not supported for Soldemex record conversion: " + elementType);
            }
        }

        #endregion // LISTTOREC









        #region STRINGS



        /// <summary>
        /// Gets the elements of a string record as a string array.
        /// </summary>
        /// <param name="stringrec">string record</param>
        /// <returns>String array filled by elements of the record.</returns>
        internal static string[] GetStringRecordElements(SoldemexPointer stringrec)
        {
            // Record elements are numbered from 1, so element i is stored at array slot i-1.
            string[] stringarray = new string[DMWrapper.GetRecordSize(stringrec)];
            for (int i = 1; i <= stringarray.Length; i++)
            {
                stringarray[i - 1] = DMWrapper.GetStringRecElem(stringrec, i);
            }
            return stringarray;
        }

        /// <summary>
        /// Gets a range of the elements of a string record as a string array.
        /// </summary>
        /// <param name="stringrec">string record</param>
        /// <param name="from">first index, starting from 1</param>
        /// <param name="to">last index, or -1 for the end of the record</param>
        /// <param name="bufferSize_ignored">not used</param>
        /// <returns>String array filled by elements of the record.</returns>
        public static string[] GetStringRecordElements(SoldemexPointer stringrec, int from, int to, int bufferSize_ignored)
        {
            return GetStringRecordElements(stringrec, from, to);
        }

        /// <summary>
        /// Gets a range of the elements of a string record as a string array.
        /// </summary>
        /// <param name="stringrec">string record</param>
        /// <param name="from">first index, starting from 1</param>
        /// <param name="to">last index, or -1 for the end of the record</param>
        /// <returns>String array filled by elements of the record.</returns>
        public static string[] GetStringRecordElements(SoldemexPointer stringrec, int from, int to)
        {
            // The checks run only when the record is non-empty, so an empty record returns an
            // empty array whatever indices are given.
            if (stringrec.Pointer <= 0)
                throw new ArgumentException("Illegal record number ( stringrec = " + stringrec + ")");

            string[] elements = GetStringRecordElements(stringrec);
            // from=1 with to=-1 returns the full array without copying.
            bool wholeRecord = to == -1 && from == 1;
            if (elements.Length > 0)
            {
                if (to != -1 && (to - from > elements.Length || to < from))
                    throw new IndexOutOfRangeException("given indices from=" + from + " and to=" + to + " are not suitable for string rec of size " + elements.Length);
                if (to != -1 && to < 0)
                    throw new ArgumentException("Ending index is positive or -1 ( to = " + to + ")");
                if (to != -1 && from > to)
                    throw new ArgumentException("Starting index larger then ending index ( from = " + from + ", to = " + to + ")");
                if (from < 1)
                    throw new ArgumentException("Value of from must be at least 1 ( from = " + from + ")");

                // from is converted to a 0-based start while to stays inclusive in 1-based form,
                // so the count is to-from. For example, from=2 and to=4 gives the elements at
                // slots 1 to 3, which is three items.
                from--;
                if (!wholeRecord)
                {
                    if (to == -1)
                        to = elements.Length;
                    string[] range = new string[to - from];
                    Array.Copy(elements, from, range, 0, to - from);
                    elements = range;
                }
            }
            return elements;
        }

        #endregion //STRINGS

        #region DESCRIPTIONS AND RECORDS

        #region GETDESCRIPTIONCONTENTS

        /**
         * Gets items in a description placed into an array.
         *
         * @param      descr Soldemex pointer to a description which
         *             contents are returned in a list.
         * @return     array containing the contents of the description.
         * @throws     SoldemexNativeException soldemex error happened.
         */
        internal static SoldemexPointer[] GetDescriptionContents(SoldemexPointer descr)
        {
            // record count in description
            int count = DMWrapper.getDescriptionRecordCount(descr);
            // The first record comes from GetFirstLastRecord and each following one is reached
            // with NextRecord, so exactly count pointers are collected in description order.
            SoldemexPointer[] contents = new SoldemexPointer[count];
            if (count > 0)
            {
                int n;
                SoldemexPointer i = DMWrapper.GetFirstLastRecord(descr, out n);
                contents[0] = i;
                for (int j = 1; j < count; j++)
                {
                    i = DMWrapper.NextRecord(i, 0, out n);
                    contents[j] = i;
                }
            }
            return contents;
        }
        #endregion // GETDESCRIPTIONCONTENTS

		// specialized methods

		public static long[] GetLongDescriptionContents(long descptr)
		{
			SoldemexPointer[] soldemexPointers = GetDescriptionContents(descptr);
			long[] result = new long[soldemexPointers.Length];
			for(int i = 0; i < soldemexPointers.Length; i++)
				result[i] = soldemexPointers[i];
			return result;
		}

		// Get functions

		/// <summary>
		/// Gets soldemex pointers from the record starting at the given position
		/// </summary>
		/// <param name="soldemexPointer">pointer to soldemex record</param>
		/// <param name="startIndex">index of the first item</param>
		/// <param name="numElems">number of items</param>
		/// <returns></returns>
		public static long[] GetLongs(long soldemexPointer, int startIndex, int numElems)
		{
			// Indices are passed through unchanged, and GetLongs(ptr) starts at 1, so a range
			// covers startIndex to startIndex+numElems-1.
			long[] result = new long[numElems];
			for(int i = 0; i < numElems; i++)
				result[i] = (long)DMWrapper.GetSoldemexPointer(soldemexPointer, startIndex + i);
			return result;
		}

		//-------------------------------------------------
        #region WRAPPER functions for DM functions in soldemex


        /// <summary>
        /// Create a description.
        /// </summary>
        /// <param name="name">name of the description</param>
        /// <param name="type">number of the description type</param>
        /// <returns>\Soldemex pointer to the newly created description.</returns>
		public static long CreateDescription(string name, int type)
        {
            long createdDescriptionptr = DMWrapper.CreateDescription(name, type);
            return createdDescriptionptr;
        }


        /// <summary>Empties description (but not the description itself).</summary>
        /// <param name="soldemexPtr">soldemex pointer</param>
		public static void EmptyDescription(long soldemexPtr)
        {
            DMWrapper.EmptyDescription(soldemexPtr);
        }


        /// <summary>Gets current position of a description or a record.</summary>
        /// <param name="soldemexPtr">soldemex pointer</param>
        /// <returns>current position of the description.</returns>
		public static int GetRecordNumber(long soldemexPtr) 
		{
			return DMWrapper.GetRecordNumber(soldemexPtr);
		}



        /// <summary>
        /// Set current position of a description or a record.
        /// </summary>
        /// <param name="soldemexPtr">Soldemex pointer of a description or a record.</param>
        /// <param name="recNumber">number of the parameter which location will become
        /// the current position</param>
        public static void SetRecordNumber(long soldemexPtr, int recNumber)
        {
            DMWrapper.SetRecordNumber(soldemexPtr, recNumber);
        }



        
        /// <summary>
	    /// Gets number of records in a description.
	    /// </summary>
	    /// <param name="descptr">soldemex pointer to description.</param>
        /// <returns>number of parameters n the description.</returns>
		public static int GetDescriptionRecordCount(long descptr) 
		{
			return DMWrapper.getDescriptionRecordCount(descptr);
		}

        /// <summary>
        /// Gets a double from a record at the given position
        /// </summary>
        /// <param name="soldemexPtr">soldemex pointer to record</param>
        /// <param name="index">index of the item</param>
        /// <returns>item</returns>
        public static double GetDoubleRecordElement(long soldemexPtr, int index)
        {
            return DMWrapper.GetReal(soldemexPtr, index);
        }


        /// <summary>
	    /// Sets a new value to the given position in a real record.
	    /// </summary>
	    /// <param name="soldemexPtr">soldemex pointer</param>
	    /// <param name="value_ren">value to be set</param>
		public static void SetDoubleRecordElement(long soldemexPtr, int index, double value_ren) 
		{
			DMWrapper.SetRealRecElement(soldemexPtr, index, value_ren);
		}

        /// <summary>
	    /// Sets new values starting from the given position in a real record.
	    /// </summary>
	    /// <param name="soldemexPtr">soldemex pointer</param>
	    /// <param name="values">values to be set</param>
		public static void SetDoubleRecordElements(long soldemexPtr, int index, double[] values) 
		{
			DMWrapper.PutRealArray(soldemexPtr, index, values.Length, values);
		}

		/// <summary>
		/// gets the values of double record from startIndex to endIndex
		/// </summary>
		/// <param name="doubleRecordPointer"></param>
		/// <param name="startIndex"></param>
		/// <param name="endIndex"></param>
		/// <returns></returns>
		public static double[] GetDoubles(long doubleRecordPointer, int startIndex, int endIndex)
		{
			// Both ends are inclusive; for example, 1 to 5 allocates 5 doubles. An empty record
			// gives endIndex 0 and a zero-length array.
			double[] result = new double[endIndex - startIndex + 1];
			DMWrapper.GetReals(doubleRecordPointer, startIndex, result.Length, result);
			return result;
		}

		public static double[] GetDoubles(long doubleRecordPointer)
		{
			return GetDoubles(doubleRecordPointer, 1, GetRecordSize(doubleRecordPointer));
		}

		public static long[] GetLongs(long intRecordPointer)
		{
			return GetLongs(intRecordPointer, 1, GetRecordSize(intRecordPointer));
		}
		

		/// <summary>
		/// Get type of a record.
		/// </summary>
		/// <param name="recptr">soldemex pointer to record</param>
		/// <returns>type of the record</returns>
		public static int RecordType(long recptr) 
		{
			return DMWrapper.GetRecordType(recptr);
		}

        /// <summary>
        /// Gets an integer from an integer record at the given position
        /// </summary>
        /// <param name="intRecordPointer">soldemex pointer to record</param>
        /// <param name="index">index of the item</param>
        /// <returns>item at the index</returns>
        public static int GetIntRecordElement(long intRecordPointer, int index)
        {
            return DMWrapper.GetInteger(intRecordPointer, index);
        }

        /// <summary>
	    /// Sets a new value to the given position in an integer record.
	    /// </summary>
	    /// <param name="recPtr">soldemex pointer</param>
	    /// <param name="value_ren">value to be set</param>
		public static void SetIntRecordElement(long recPtr, int index, int value_ren) 
		{
            DMWrapper.SetIntRecElement(recPtr, index, value_ren);
		}

        /// <summary>
	    /// Sets new values starting from the given position in an integer record.
	    /// </summary>
	    /// <param name="soldemexPtr">soldemex pointer</param>
	    /// <param name="values">values to be set</param>
		public static void SetIntRecordElements(long soldemexPtr, int index, int[] values) 
		{
			DMWrapper.PutIntArray(soldemexPtr, index, values.Length, values);
		}
		
		/// <summary>
        /// Set a string record element.
	    /// </summary>
	    /// <param name="recPtr">A soldemex pointer.</param>
	    /// <param name="index">Index to the element in the string record.</param>
	    /// <param name="value_ren">The string to set.</param>
		public static void SetStringRecordElement(long recPtr, int index, string value_ren) 
		{
            DMWrapper.SetStringRecElement(recPtr, index, value_ren);
		}

		/// <summary>
		/// Get a string record element.
		/// </summary>
		/// <param name="stringRecordPointer">A soldemex pointer to the string record.</param>
		/// <param name="index"> Index to the element in the	string record. </param>
		/// <returns>A string at indexed position in record soldemexPtr</returns>
		public static string GetString(long stringRecordPointer, int index) 
		{ 
			return DMWrapper.GetStringRecElem(stringRecordPointer , index);
		}

		public static string[] GetStrings(long stringRecordPointer, int startIndex, int endIndex, int fetchBufferSize)
		{
            string[] result = GetStringRecordElements(stringRecordPointer, startIndex, endIndex, fetchBufferSize);
			return result;
		}

        /// <summary>Create new record into a description or record as the first record.</summary>
        /// <param name="desc">soldemex pointer to a description or record</param>
        /// <param name="recnr">code number ("parameter")</param>
        /// <param name="type">record type </param>
        /// <returns>A soldemex pointer to the created record.</returns>
		public static long CreateRecord(long desc, int recnr, int type)
		{
			return CreateRecord(desc, recnr, type, 0, 0);
		}

        /// <summary>Create new record into a description or record.</summary>
        /// <param name="recnr">code number ("parameter")</param>
        /// <param name="type">record type </param>
        /// <param name="location">location: a Soldemex pointer to the current position 
        /// before which the record is created; if negative (-ORP) the 
        /// position* is the position where to add the element refered by Soldemex 
        /// pointer. If 0 the record will be created as the first record in the 
        /// description, in case of a description. If the create record method 
        /// is called with a record soldemex pointer, 0 has no meaning, unless also 
        /// option F is specified in the options argument.
        /// In this case ORP (0) means the record will be inserted last 
        /// in the record to work very much like Add-method.
        /// </param>
        /// <returns>A soldemex pointer to the created record.</returns>
		public static long CreateRecord(long desc, int recnr, int type, int size, int location)
		{
			return DMWrapper.CreateRecord(desc, recnr, type, size, location);
		}



        /// <summary>Delete the indicated record</summary>
        /// <param name="recPtr">soldemex pointer to the record</param>
		public static void DeleteRecord(long recPtr) 
		{
			DMWrapper.DeleteRecord(recPtr);
		}

		/// <summary>
		/// Gets the size of a record.
		/// </summary>
		/// <param name="recordPointer">ordinary soldemex record pointer.</param>
        /// <returns>size of the record.</returns>
		public static int GetRecordSize(long recordPointer) 
		{
			return DMWrapper.GetRecordSize(recordPointer);
		}

		/// <summary>
		/// Sets the size of a record.
		/// </summary>
		/// <param name="recPtr"></param>
		/// <param name="size"></param>
		public static void SetRecordSize(long recPtr, int size)
		{
			DMWrapper.SetRecordSize(recPtr, size); 
		}

		/// <summary>
		/// Delete elemtns from a record.
		/// </summary>
		/// <param name="recPtr">Soldemex pointer to a record. </param>
		/// <param name="index">Index to the other elements from which the given
		/// number of elements are deleted in the next parameter.</param>
		/// <param name="numberOfElements">How many items are deleted in the record.</param>
		public static void DeleteRecordElements(long recPtr, int index, int numberOfElements)
		{
			// The native call takes a signed count, where a negative count removes elements and a
			// positive count inserts blank ones.
			DMWrapper.InsertOrRemoveElements(recPtr, index, -numberOfElements);
		}

		/// <summary>
		/// Insert new elements made of blanks to a record.
		/// </summary>
		/// <param name="recPtr">Soldemex pointer a record. </param>
		/// <param name="index">Index to the other elements.</param>
		/// <param name="numberOfElements">The number of blank elements to add.</param>
		public static void InsertRecordElements(long recPtr, int index, int numberOfElements)
		{
			DMWrapper.InsertOrRemoveElements(recPtr, index, numberOfElements);
		}

		#region FIND
        /// <summary>
        /// Searches the first occurrence of a string in a record as a string
        /// from the current element.
        /// </summary>
        /// <param name="recPtr">A soldemex pointer to a record.</param>
        /// <param name="s">The string to search.</param>
        /// <returns>The position of the string from the beginning. 0 if not found.</returns>
		public static int Find(long recPtr, string s) 
		{
			return DMWrapper.FindStringInRecord(recPtr, s);
		}
		#endregion

        public static long FindDescription(string name)
        {
            return (long)DMWrapper.FindDescription(name);
        }        

        /// <summary>
        /// Moves the contents of a complete record, or a part of a record to 
        /// another description or record. The contents of the description moved 
        /// is moved. The record is placed according to the insertion position requested. 
        /// This may overwrite the items if the insertion position is not at the end.
        /// </summary>
        /// <param name="rec1">From a record soldemex pointer. The contents of the whole record 
        /// is moved unless a pointer to any location inside a record is used.</param>
        /// <param name="rec2">To a description or record soldemex pointer (to the beginning 
        /// of the record).</param>
        /// <param name="desc">The insertion position. It is passed negated to the move.</param>
		public static void MoveRecords(long rec1, long rec2, long desc) 
		{
            // The insertion position is negated before the call, following the native meaning of a
            // negative location as an "add at this position" pointer.
            DMWrapper.MoveRecords(rec1, rec2, -desc);
		}

        public static string GetUniqueName(string prefix)
        {
            JStringTransporter name;
            // Allocates a 257-character buffer for the name the engine returns.
            name = JStringTransporter.GetStringTransporter(257);
            DMWrapper.GetUniqueName(prefix, name);
            return name.OutString;
        }

        /// <summary>
        /// Unique name for a temporary description, prefix _TMP
        /// </summary>
        public static string TemporaryName
        {
            get
            {
                // Each call yields a new name by post-incrementing the counter, for example
                // _TMP123 then _TMP124. The increment is not thread-safe.
                return TMP_PREFIX + (_tmpNameExtension++);
            }
        }

        /// <summary>
        /// Starts from the current millisecond (0 to 999), so names differ between runs only by
        /// that seed.
        /// </summary>
        private static long _tmpNameExtension = DateTime.Now.Millisecond;

        #endregion //WRAPPER functions for def. functions in soldemex

		/// <summary>
		/// returns the type of the description as integer
		/// </summary>
		/// <param name="soldemexPointer"></param>
		/// <returns></returns>
		public static int TypeInfo(long soldemexPointer)
		{
            return Convert.ToInt32(DM.GetInfo(soldemexPointer, "type"));
		}


		#endregion //DESCRIPTIONS AND RECORDS

        /// <summary>
        /// Checks if a description pointer refers to a real description.
        /// </summary>
        /// <param name="pointer"></param>
        /// <returns>true/false</returns>
		public static bool IsValidReferenceNumber(long pointer)
        {
            return DMWrapper.CheckReferenceNumber(pointer);
        }


        /// <summary>
        /// Prints statistics of the free storage to the output file with code name "PRINTOUT".
        /// </summary>
        /// <remarks>
        /// This doesn't work if soldemex is run in GUI mode!
        /// (intended for debugging)
        /// </remarks>
        public static void PrintFreeStorageStatistics()
        {
            // The current destinations of list class 4 are saved, output is redirected to
            // destination 210 for the print, and then the saved destinations are restored. An
            // exception from the print skips the restore.
            int[] dests = APExt.GetListClassDestinations(4);
            APExt.SetListClassDestinations(4, 210, -1);
            DMWrapper.PrintFreeStorageStatistics(4);
            APExt.SetListClassDestinations(4, dests[0], dests[1]);
        }
    }
}
