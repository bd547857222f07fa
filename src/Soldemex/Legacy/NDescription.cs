namespace Soldemex.Legacy
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Soldemex.Legacy.NativeAccess;
    using Soldemex.Util;
    using Soldemex;
    using Soldemex.CollectionExtensions;

    /// <summary>
    /// Represent the description object in SOLDEMEX file system.
    /// </summary>
    public class NDescription : NObject, IEnumerable<NRecord>
    {
        /// <summary>
        /// Default record number of a description.
        /// </summary>
        public const int DEFAULT_RECORD_NUMBER = 1;

        #region Private members

        /// <summary>
        /// Validates nothing and throws nothing, so the calls to it in Name, NamePrefix,
        /// SoldemexPointer and the record factories add no check of their own.
        /// </summary>
        private void CheckState() {
        }
	
        /// <summary>
        /// Set only by Dispose, so a second Dispose does not delete the native description again.
        /// </summary>
        bool _isDisposed;
        /// <summary>
        /// Holds the name until the first lookup by name finds the native description; after that
        /// it is cleared and Name asks the native store again.
        /// </summary>
        string _name;
        #endregion

        #region Public constructor
        
        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="type">NDescriptionType.</param>
        /// <param name="options">NDescriptionCreateOption.</param>
        internal NDescription(string name, NDescriptionType type, NDescriptionCreateOptions options)
            : this(CreateDescription(name, type, options))
        {
            // Assigned after the chained constructor has already created or found the native
            // description under this name.
            _name = name;
        }

        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        internal NDescription(string name)
            : this(name, NDescriptionType.None, NDescriptionCreateOptions.Permanent)
        {
        }

        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="type">NDescriptionType.</param>
        internal NDescription(string name, NDescriptionType type)
            : this(name, type, NDescriptionCreateOptions.Permanent)
        {
        }

        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="options">NDescriptionCreateOption.</param>
        internal NDescription(string name, NDescriptionCreateOptions options)
            : this(name, NDescriptionType.None, options)
        {
        }

        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        public NDescription()
            : this(String.Empty, NDescriptionType.None, NDescriptionCreateOptions.Permanent)
        {
        }
        
        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="type">NDescriptionType.</param>
        public NDescription(NDescriptionType type)
            : this(String.Empty, type, NDescriptionCreateOptions.Permanent)
        {
        }
        
        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="soldemexPointer"><see cref="SoldemexPointer"/> description is associated with.</param>
        public NDescription(Int64 soldemexPointer)
            : base(soldemexPointer)
        {
            // A wrapper made from an existing pointer has no cached name, so Name is read from the
            // native store.
            _isDisposed = false;
        }
        
        /// <summary>
        /// New instance of the <see cref="NDescription"/>.
        /// </summary>
        /// <param name="soldemexPointer"><see cref="SoldemexPointer"/> description is associated with.</param>
        public NDescription(SoldemexPointer soldemexPointer)
            : this((Int64)soldemexPointer)
        {            
        }
      
        #endregion

        #region Public methods
        #region IEnumerable<NRecord> methods
        /// <summary>
        /// Returns an enumerator which allows us to enumerate over all records in the description.
        /// </summary> 
        /// <returns>A <see cref="IEnumerator"/>.</returns>
        public IEnumerator<NRecord> GetEnumerator()
        {
            // The count is read once, so records added during enumeration are not visited. The
            // records come through the 0-based indexer.
            return GetRecords(0, Size).GetEnumerator();
        }
        
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        #endregion
        
        /// <summary>
        /// Gets number or records in description.
        /// </summary>
        /// <returns>Number of records.</returns>
        public int GetNumberOfRecords()
        {
            // Same value as Size. It asks the native store on every call and is never cached.
            return this.Size;
        }
        
        /// <summary>
        /// Gets number of records with particular record number in the description.
        /// </summary>
        /// <param name="recNr">Record number.</param>
        /// <returns>Number of records with particular record number.</returns>        
        public int GetNumberOfRecords(int recNr)
        {
            // Walks the whole chain of records with this number, so the cost grows with the number
            // of matches. It returns 0 when none match.
            return this.GetRecordsByNumber(recNr).Length;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Array of records.
        /// </summary>
        public NRecord[] Records
        {
            get 
            {
                // The cast holds because GetRecords builds a plain array. A new array is built on
                // each access, so changes to it do not touch the description.
                return (NRecord[])GetRecords(0, Size); 
            }
        }
        
        /// <summary>
        /// Gets flag describing behavior of NDescription in respect to update. See <see cref="NDescriptionType"/>.
        /// </summary>
        public NDescriptionType Type
        {
            get
            {
                // Read from the native store on each access, because the native side may change
                // the type.
                return (NDescriptionType)NativeAccess.DMWrapper.GetDescriptionType(this);                
            }
        }

        public string TypeAsString
        {
            get
            {
                NDescriptionType type = this.Type;
                
                // Values outside the enum fall through to the range checks below.
                if (Enum.IsDefined(typeof(NDescriptionType), type))
                {
                    return type.ToString();
                }
                
                // The range 1001 to 1009 counts as an unnamed geometric kind; for example, 1004
                // gives "unknown geometric object".
                if ((int)type >= 1001 && (int)type <= 1009)
                {
                    return "unknown geometric object";
                }
                
                // The range 1011 to 1013 counts as unnamed container loading objects. The value
                // 1010 matches neither range.
                if ((int)type >= 1011 && (int)type <= 1013)
                {
                    return "unknown container loading object";
                }
                
                // Any other undefined value gives null, not an empty string, so callers must
                // handle null.
                return null;
            }
        }
        
        /// <summary>
        /// Gets a <see cref="NRecord"/> instance at the given index.
        /// </summary>
        /// <remarks>Index start at 0 unlike find, next and other methods.</remarks>
        /// <param name="index">Zero based index of the record in the description.</param>
        /// <returns>Instance of <see cref="NRecord"/>.</returns>
        [Obsolete("This method is replaced by GetRecordAt(int index).")]
        public NRecord this[int index] 
        {
            get
            {
                // Converts the 0-based index to the 1-based position the native call expects, with
                // record number 0 passed as the filter. For example, index 0 asks for position 1.
                return (NRecord)NativeAccess.DMWrapper.GetRecordAt(this, 0, index + 1);
            }
        }

        public override NObject Owner 
        {
            get 
            { 
                // A description is top level, so it never has an owner.
                return null; 
            }
        }

        public override NObjectType ObjectType
        { 
            get 
            { 
                return NObjectType.Description; 
            }
        }
        
        /// <summary>
        /// Number of records in the description.
        /// </summary>
        public override int Size
        {
            get
            {
                // Record number 0 is passed, so every record is counted whatever its number.
                return DMWrapper.RecordCount(this, 0);
            }
            set
            {
                // Only negative values are rejected. Zero is allowed and empties the description.
                if (value < 0)
                {
                    throw new ArgumentException("Size can not be negative");
                }

                // This goes through the SoldemexPointer property, which may first resolve the
                // description by its name.
                DMWrapper.SetRecordSize(SoldemexPointer, value);
            }
        }

        /// <summary>
        /// Date and time description was last modified.
        /// </summary>
        public override DateTime DateTime
        {
            get
            {
                // The native date value is converted to a DateTime by ADExt.
                return ADExt.SoldemexDateTime2DateTime(DMWrapper.GetDescriptionDate(this));
            }
        }

        /// <summary>
        /// Name of the description.
        /// </summary>
        public override string Name
        {
            get
            {
                CheckState();
                // A cached name is returned without asking the native store.
                if (_name != null)
                {
                    return _name;
                }

                // Also caches the fetched name, so later reads skip the native call.
                DMWrapper.GetDescriptionName(this, out _name);
                return _name;
            }
        }

        /// <summary>
        /// Gets the name prefix of the description.
        /// </summary>
        public string NamePrefix
        {
            get
            {
                CheckState();
                string fullName = Name;

                // A null or empty name has no prefix.
                if (StringUtils.IsEmpty(fullName))
                {
                    return null;
                }

                // An opening parenthesis wins over an asterisk. An asterisk is looked for only
                // when there is no parenthesis.
                int charIndex = fullName.IndexOf('(');
                if (charIndex == -1)
                {
                    charIndex = fullName.IndexOf('*');
                }

                // Returns null when neither character is present (-1) and also when the name
                // starts with it (0), so a prefix is never empty.
                if (charIndex <= 0)
                {
                    return null;
                }

                // The delimiter stays in the result. For example, "ABC(12)" gives "ABC(" and
                // "HULL*" gives "HULL*".
                return fullName.Substring(0, charIndex + 1);
            }
        }
        
        /// <summary>
        /// Gets or sets <see cref="SoldemexPointer"/> of the description object.
        /// </summary>
        public override SoldemexPointer SoldemexPointer
        {
            get
            {
                CheckState();
                // The stored pointer is the fallback whenever the lookup by name finds nothing.
                long currentSoldemexPointer = (long) base.SoldemexPointer;

                // once the object is created and it has a pointer assigning it by hand makes no sense.
                if (string.IsNullOrEmpty(_name))
                {
                    // With no cached name, the stored pointer is returned without a lookup.
                    return (SoldemexPointer)currentSoldemexPointer;
                }

                // Looks the description up by name on every access until a lookup succeeds.
                long foundSoldemexPointer = (long)DMWrapper.FindDescription(Name);
                if (foundSoldemexPointer != 0L)
                {
                    // Clearing the name first means later calls take the early return above and do
                    // not search by name again.
                    _name = null;
                    SoldemexPointer = (SoldemexPointer)foundSoldemexPointer;
                    return (SoldemexPointer)foundSoldemexPointer;
                }

                // The name is kept when nothing was found, so the next access searches again.
                return (SoldemexPointer)currentSoldemexPointer;
            }
        }
        #endregion
                        
        #region Public methods
        /// <inheritdoc />
        public override string ToString()
        {
            // Reading Type and Size here makes native calls, so ToString needs an open native
            // store.
            return $"{base.ToString()}, Type={Type}, Records Count={Size}";
        }
        
        /// <inheritdoc />
        public override void Dispose()
        {
            // Makes repeated disposal harmless.
            if (_isDisposed) return;
            // The native description is deleted only when it is held in memory and the native
            // store is open. Otherwise only the managed wrapper is released.
            if (this.IsInMemory && APIExt.IsSoldemexOpened)
            {
                // Deleted before base.Dispose, while the pointer is still valid.
                Delete(SoldemexPointer);
            }
            
            base.Dispose();
            // Set last, so an exception during deletion leaves the wrapper able to be disposed
            // again.
            _isDisposed = true;
        }
        
        /// <summary>
        /// Removes the description from the file system.
        /// </summary>
        public void Remove()
        {
            // Removal is disposal, so the wrapper must not be used afterwards.
            Dispose();
        }

        /// <summary>
        /// Makes the description empty.
        /// </summary>        
        public void Clear()
        {
            // Empties the records but keeps the description and its name.
            Clear(this);
        }
        
        /// <summary>
        /// Clears content of the description.
        /// </summary>
        /// <param name="record">Record whose pointer is passed to the clearing.</param>
        public void ClearContentsAfterRecord(NRecord record)
        {
            // The record's pointer is passed to the native emptying call instead of the
            // description's pointer.
            Clear(record.SoldemexPointer);
        }

        /// <summary>
        /// Appends records from the given description.
        /// </summary>
        /// <param name="description">Description containing records being appended.</param>
        public void Append(NDescription description)
        {
            // Enumerating the source reads its count once at the start. Appending a description to
            // itself therefore copies only the records it started with.
            foreach (NRecord rec in description)
            {
                // Each copy keeps the source record's type, number and size, and is always placed
                // last, so the order is kept.
                NRecord realRec = CreateRecordWithNumber(rec.Type, rec.Number, rec.Size, NRecordPosition.Last);
                // Copies the items after the size is set, because the items setter expects a list
                // whose count matches the record's size.
                realRec.Items = rec.Items;
            }
        }

        /// <summary>
        /// Gets all records in the description.
        /// </summary>
        /// <param name="index">Starting index.</param>
        /// <param name="count">Number of records to return.</param>
        /// <returns>Sequence of <see cref="NRecord"/>.</returns>
        public IList<NRecord> GetRecords(int index, int count)
        {
            // A negative count throws from the array allocation. A count of zero gives an empty
            // list.
            NRecord[] records = new NRecord[count];
            for (int i = 0; i < count; ++i)
            {
                // The 0-based indexer is used. For example, index 2 with count 3 reads native
                // positions 3, 4 and 5.
                records[i] = this[index + i];
            }

            return records;
        }
        
        /// <summary>
        /// Gets <see cref="NRecord"/> instance at the given index.
        /// </summary>
        /// <param name="index">1-based index of a <see cref="NRecord"/>.</param>
        /// <returns>Instance of a <see cref="NRecord"/>.</returns>
        public NRecord GetRecordAt(int index)
        {
            // Moves from 1-based to 0-based: GetRecordAt(1) calls this[0], which asks the native
            // store for position 1.
            return this[index - 1];
        }

                
        /// <summary>
        /// Gets the first <see cref="NRecord"/> with the given record number.
        /// </summary> 
        /// <param name="recordNumber">Record number.</param>
        /// <returns>Instance of a <see cref="NRecord"/> based on the search parameters.</returns>
        public NRecord GetRecordByNumber(int recordNumber)
        {
            // Returns null when no record has this number, by way of the implicit conversion from
            // None.
            return (NRecord)DMWrapper.GetRecord(this, recordNumber);
        }
                
        /// <summary>
        /// Gets <see cref="NRecord"/> at the given index with the given <i>record number</i>.
        /// </summary>
        /// <param name="recordNumber">Record number.</param>
        /// <param name="index">Index.</param>
        /// <returns>Instance of a <see cref="NRecord"/>.</returns>        
        public NRecord GetRecordByNumber(int recordNumber, int index)
        {
            // The index is 0-based here. For example, index 0 gives the first record with this
            // number.
            return (NRecord)DMWrapper.GetRecordAt(this, recordNumber, index + 1);
        }
                
        /// <summary>
        /// Gets all records with the given <i>record number</i>.
        /// </summary>
        /// <param name="recordNumber">Record number.</param>
        /// <returns>Array of <see cref="NRecord"/>.</returns>
        public NRecord[] GetRecordsByNumber(int recordNumber)
        {
            List<NRecord> list = new List<NRecord>();
            // Each step asks for the next record with the same number after the current one. The
            // walk stops when the conversion gives null.
            for (NRecord rec = (NRecord)DMWrapper.GetRecord(this, recordNumber); rec != null; rec = (NRecord)DMWrapper.GetRecordAt(rec, recordNumber, 1))
            {
                list.Add(rec);
            }

            // The result is empty, not null, when there are no matches.
            return list.ToArray();
        }
                                
        /// <summary>
        /// Gets count of records, optionally only those with the given record number.
        /// </summary>  
        /// <param name="recordNumber">Number of record to get info about</param>
        /// <returns>
        /// Count of records in the description.
        /// </returns>       
        public int GetRecordsInfo(int? recordNumber = null)
        {
            // Without a number this is the total record count. With a number, the whole chain of
            // matching records is walked.
            return recordNumber.HasValue ? GetRecordsByNumber(recordNumber.Value).Length : this.Size;
        }

        /// <summary>
        /// Gets count of records and fills array of all record's numbers if the description is composite.
        /// </summary>  
        /// <param name="recordNumbers">Array of numbers of records in description</param>
        /// <returns>
        /// Count of records in the description.
        /// </returns>
        public int GetRecordsInfo(INList<int> recordNumbers)
        {
            // The caller's list is cleared first, so the numbers it held before are lost.
            recordNumbers.Clear();
            // Numbers are added in record order and repeats are kept. The returned count therefore
            // equals the description's Size.
            foreach (NRecord record in GetRecords(0, this.Size))
            {
                recordNumbers.Add(record.Number);
            }

            return recordNumbers.Count;
        }
        #endregion

        #region Help methods for Records manipulation
        /// <summary>
        /// Creates a record with the specified <b>type</b> within the description at the specified index.
        /// </summary>
        /// <param name="type">Record type different than <see cref="NRecordType.None"/>.</param>
        /// <param name="index">Zero-based record index or -1 to add a new record at the end of the description.</param>
        /// <param name="size">Record size.</param>
        /// <returns>An NRecord instance.</returns>
        /// <exception cref="ApplicationException">Thrown when type is invalid.</exception>
        /// <remarks>
        /// Reading or manipulating records inside a description requires an index to that
        /// particular record. This function makes it easy to find a particular record. Since the
        /// description records are considered to be in sequential order the index argument refers to
        /// that index in the list of records contained in the description.
        /// </remarks>  
        public NRecord CreateRecord(NRecordType type, int index, int size)
        {            
            // Type checking and dispatch happen in the static helper, which throws for types other
            // than Integer, Double and String.
            return CreateRecord(type, this, index, size);
        }
            
        /// <summary>
        /// Creates a record with the specified <b>type</b> within the description at the specified index.
        /// </summary>
        /// <param name="type">Record type different than <see cref="NRecordType.None"/>.</param>
        /// <param name="index">Zero-based record index or -1 to add a new record at the end of the description.</param>
        /// <returns>An NRecord instance.</returns>
        /// <exception cref="ApplicationException">Thrown when type is invalid.</exception>
        /// <remarks>
        /// Reading or manipulating records inside a description requires an index to that
        /// particular record. This function makes it easy to find a particular record. Since the
        /// description records are considered to be in sequential order the index argument refers to
        /// that index in the list of records contained in the description.
        /// </remarks>  
        public NRecord CreateRecord(NRecordType type, int index)
        {
            // Size 0 creates an empty record at the given index.
            return this.CreateRecord(type, index, 0);
        }
        
        /// <summary>
        /// Creates a record with the specified <b>type</b> within the description.
        /// </summary>
        /// <param name="type">Record type different than <see cref="NRecordType.None"/>.</param>
        /// <returns>An NRecord instance.</returns>
        /// <exception cref="ApplicationException">Thrown when type is invalid.</exception>
        /// <seealso cref="CreateInt32Record()"/>
        /// <seealso cref="CreateDoubleRecord()"/>
        /// <seealso cref="CreateStringRecord()"/>
        public NRecord CreateRecord(NRecordType type)
        {
            // Index -1 means the new record goes at the end.
            return this.CreateRecord(type, -1, 0);
        }
        
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <param name="recordType">Record <see cref="NRecordType"/> indicating the type of new record.</param>
        /// <param name="recNr">Record number.</param>
        /// <param name="size">The number of items stored in a <i>record</i>.</param>
        /// <param name="position">Written in a relation to the newly created record and the parameter <b>size</b>.</param>
        /// <returns>Instance of the created record.</returns>
        /// <remarks>Be aware that MaxSize record property will also be changed. If the <i>size</i> parameter is less than a record size it makes no sense.</remarks>
        /// <seealso cref="CreateInt32Record(int, int, NRecordPosition)"/>
        /// <seealso cref="CreateDoubleRecord(int, int, NRecordPosition)"/>
        /// <seealso cref="CreateStringRecord(int, int, NRecordPosition)"/>
        public NRecord CreateRecordWithNumber(NRecordType recordType, int recNr, int size, NRecordPosition position)
        {            
            // The position is passed through to the record constructor as given.
            return CreateRecordWithNumber(recordType, this, recNr, size, position);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <param name="recordType">Record <see cref="NRecordType"/> indicating the type of new record.</param>
        /// <param name="recNr">Record number.</param>
        /// <returns>Instance of the created record.</returns>
        /// <seealso cref="CreateInt32Record(int)"/>
        /// <seealso cref="CreateDoubleRecord(int)"/>
        /// <seealso cref="CreateStringRecord(int)"/>
        public NRecord CreateRecordWithNumber(NRecordType recordType, int recNr)
        {
            // Defaults to size 0, placed first.
            return this.CreateRecordWithNumber(recordType, recNr, 0, NRecordPosition.First);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <param name="recordType">Record <see cref="NRecordType"/> indicating the type of new record.</param>      
        /// <returns>Instance of the created record.</returns>
        /// <seealso cref="CreateInt32Record()"/>
        /// <seealso cref="CreateDoubleRecord()"/>
        /// <seealso cref="CreateStringRecord()"/>
        public NRecord CreateRecordWithNumber(NRecordType recordType)
        {
            // Record number 1 is the default. This matches DEFAULT_RECORD_NUMBER, which is not
            // referenced here.
            return this.CreateRecordWithNumber(recordType, 1);
        }
                
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <param name="recordType">Record <see cref="NRecordType"/> indicating the type of new record.</param>    
        /// <param name="recNr">Record number.</param>
        /// <param name="size">The number of items stored in a <i>record</i>.</param>
        /// <param name="record"><see cref="NRecord"/> before created record is to be inserted.</param>        
        /// <returns>Instance of the created record.</returns>
        /// <remarks>Be aware that MaxSize record property will also be changed. If the <i>size</i> parameter is less than a record size it makes no sense.</remarks>
        public NRecord CreateRecordWithNumberBefore(NRecordType recordType, int recNr, int size, NRecord record)
        {            
            // The position is derived from the record that the new record must precede.
            return CreateRecordWithNumberBefore(recordType, this, recNr, size, record);
        }

        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>        
        /// <param name="recNr">Record number.</param>
        /// <param name="size">The number of items stored in a <i>record</i>.</param>
        /// <param name="location">Written in a relation to the newly created record and the parameter <b>size</b>.</param>
        /// <returns>Instance of the created record.</returns>
        /// <remarks>Be aware that MaxSize record property will also be changed. If the <i>size</i> parameter is less than a record size it makes no sense.</remarks>
        public NIntegerRecord CreateInt32Record(int recNr, int size, NRecordPosition location)
        {
            // The cast holds because the helper returns NIntegerRecord for Integer.
            CheckState();
            return (NIntegerRecord)this.CreateRecordWithNumber(NRecordType.Integer, recNr, size, location);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>        
        /// <param name="recNr">Record number.</param>
        /// <returns>Instance of the created record.</returns>
        public NIntegerRecord CreateInt32Record(int recNr)
        {
            CheckState();
            return (NIntegerRecord)this.CreateRecordWithNumber(NRecordType.Integer, recNr);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <returns>Instance of the created record.</returns>
        public NIntegerRecord CreateInt32Record()
        {
            CheckState();
            return (NIntegerRecord)this.CreateRecordWithNumber(NRecordType.Integer);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>        
        /// <param name="recNr">Record number.</param>
        /// <param name="size">The number of items stored in a <i>record</i>.</param>
        /// <param name="location">Written in a relation to the newly created record and the parameter <b>size</b>.</param>
        /// <returns>Instance of the created record.</returns>
        /// <remarks>Be aware that MaxSize record property will also be changed. If the <i>size</i> parameter is less than a record size it makes no sense.</remarks>
        public NDoubleRecord CreateDoubleRecord(int recNr, int size, NRecordPosition location)
        {
            // The cast holds because the helper returns NDoubleRecord for Double.
            CheckState();
            return (NDoubleRecord)this.CreateRecordWithNumber(NRecordType.Double, recNr, size, location);
        }
        
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <param name="recNr">Record number.</param>
        /// <returns>Instance of the created record.</returns>
        public NDoubleRecord CreateDoubleRecord(int recNr)
        {
            CheckState();
            return (NDoubleRecord)this.CreateRecordWithNumber(NRecordType.Double, recNr);
        }
        
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>
        /// <returns>Instance of the created record.</returns>
        public NDoubleRecord CreateDoubleRecord()
        {
            CheckState();
            return (NDoubleRecord)this.CreateRecordWithNumber(NRecordType.Double);
        }
        
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>        
        /// <param name="recNr">Record number.</param>
        /// <param name="size">The number of items stored in a <i>record</i>.</param>
        /// <param name="record"><see cref="NRecord"/> before created record is to be inserted.</param>        
        /// <returns>Instance of the created record.</returns>
        /// <remarks>Be aware that MaxSize record property will also be changed. If the <i>size</i> parameter is less than a record size it makes no sense.</remarks>
        public NDoubleRecord CreateDoubleRecordBefore(int recNr, int size, NRecord record)
        {
            // The new record is inserted before the given record.
            CheckState();
            return (NDoubleRecord)this.CreateRecordWithNumberBefore(NRecordType.Double, recNr, size, record);
        }
                                        
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>        
        /// <param name="recNr">Record number.</param>
        /// <param name="size">The number of items stored in a <i>record</i>.</param>
        /// <param name="location">Written in a relation to the newly created record and the parameter <b>size</b>.</param>
        /// <returns>Instance of the created record.</returns>
        /// <remarks>Be aware that MaxSize record property will also be changed. If the <i>size</i> parameter is less than a record size it makes no sense.</remarks>
        public NStringRecord CreateStringRecord(int recNr, int size, NRecordPosition location)
        {
            // The cast holds because the helper returns NStringRecord for String.
            CheckState();
            return (NStringRecord)this.CreateRecordWithNumber(NRecordType.String, recNr, size, location);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>        
        /// <param name="recNr">Record number.</param>
        /// <returns>Instance of the created record.</returns>
        public NStringRecord CreateStringRecord(int recNr)
        {
            CheckState();
            return (NStringRecord)this.CreateRecordWithNumber(NRecordType.String, recNr);
        }
            
        /// <summary>
        /// Creates a new record with the specified <i>record number</i>.
        /// </summary>      
        /// <returns>Instance of the created record.</returns>
        public NStringRecord CreateStringRecord()
        {
            CheckState();
            return (NStringRecord)this.CreateRecordWithNumber(NRecordType.String);
        }
        #endregion

        #region Deletion record methods
        /// <summary>
        /// Deletes the record from the description.
        /// </summary>
        /// <param name="record"><see cref="NRecord"/> instance to be deleted.</param>
        /// <remarks>Parameter <b>record</b> must belong to the description. If the description does not contain a given record an <see cref="ArgumentException"/> exception is thrown.</remarks>
        public void DeleteRecord(NRecord record)
        {
            // Only the given record is deleted. It must belong to this description.
            DeleteRecords(record, NRecordDeleteOptions.OnlyGiven);
        }

        /// <summary>
        /// Deletes records starting from given record and judging from options parameter.
        /// </summary>
        /// <param name="givenRecord">Record to delete or to find record which delete has certain range.</param>
        /// <param name="options">NRecordDeleteOptions.</param>
        /// <param name="startRecord">Record, the range's end is given record.</param>
        /// <remarks>Records given as parameters must belong to the description. If any of them do not, an <see cref="ArgumentException"/> exception is thrown.</remarks>
        public void DeleteRecords(NRecord givenRecord, NRecordDeleteOptions options, NRecord startRecord)
        {
        
            // Owner is read from the native store, so a record belonging to another description is
            // rejected before any deletion. The start record is checked only when it is given.
            if (!givenRecord.Owner.Equals(this) ||
                startRecord != null && !startRecord.Owner.Equals(this))
            {
                // Thrown before any native call, so nothing is deleted when the check fails.
                throw new ArgumentException("The record given as a parameter must belong to the description");
            }
            
            if (startRecord == null)
            {
                // Without a start record, the description itself marks the start of the range.
                DMWrapper.DeleteRecords(this, givenRecord, (int)options);
            }
            else
            {
                // With a start record, the range runs from it to the given record, as the options
                // allow.
                DMWrapper.DeleteRecords(startRecord, givenRecord, (int)options);
            }
        }
        
        /// <summary>
        /// Deletes records starting from given record and judging from options parameter.
        /// </summary>
        /// <param name="givenRecord">Record to delete or to find record which delete has certain range.</param>
        /// <param name="options">NRecordDeleteOptions</param>
        /// <remarks>Records given as parameters must belong to the description. If any of them do not, an <see cref="ArgumentException"/> exception is thrown.</remarks>
        public void DeleteRecords(NRecord givenRecord, NRecordDeleteOptions options)
        {
            // A null start record means the range starts at the description.
            DeleteRecords(givenRecord, options, null);
        }

        /// <summary>
        /// Deletes records starting from the beginning to this record.
        /// </summary>
        /// <param name="givenRecord">Record which is the end of the range.</param>
        public void DeleteRecords(NRecord givenRecord)
        {
            // The range runs from the start of the description up to the given record.
            DeleteRecords(givenRecord, NRecordDeleteOptions.FromOwnerToGiven);
        }
        #endregion

        #region Record transfer methods
        /// <summary>
        /// Moves records to description.
        /// </summary>
        /// <param name="rec1">The records copying started from.</param>
        /// <param name="rec2">The records include in the range of the copying.</param>
        public void MoveRecordsToEnd(NRecord rec1, NRecord rec2)
        {
            // The range from rec1 through rec2 moves to the end of this description, so these
            // records leave their old place.
            DMExt.MoveRecords((long)rec1.SoldemexPointer, (long)rec2.SoldemexPointer, (long)SoldemexPointer);
        }
        #endregion

        #region "Operators" methods
        /// <summary>
        /// Cast operator.
        /// </summary>
        /// <param name="soldemexPointer">SoldemexPointer.</param>
        /// <returns>NDescription instance.</returns>
        public static implicit operator NDescription(SoldemexPointer soldemexPointer)
        {
            // None gives null, so a missing pointer never produces a wrapper.
            if (soldemexPointer == SoldemexPointer.None)
            {
                return null;
            }

            // Any pointer that does not belong to a description gives null because of the "as"
            // cast.
            return NObject.GetSoldemexObject((long)soldemexPointer) as NDescription;
        }
        
        /// <summary>
        /// Cast operator.
        /// </summary>
        /// <param name="description">NDescription.</param>
        /// <returns>SoldemexPointer instance.</returns>
        public static implicit operator SoldemexPointer(NDescription description)
        {
            if (description == null)
            {
                // Null gives None, which matches the opposite conversion.
                return SoldemexPointer.None;
            }

            return description.SoldemexPointer;
        }
        #endregion
            
        #region Public static methods        
        /// <summary>
        /// Creates <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="type">NDescriptionType.</param>
        /// <param name="options">NDescriptionCreateOption.</param>
        /// <returns>NDescription.</returns>
        public static NDescription Create(string name, NDescriptionType type, NDescriptionCreateOptions options)
        {
            // The instance constructor creates the native description or reuses one according to
            // the options.
            return new NDescription(name, type, options);
        }
        
        /// <summary>
        /// Creates <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="type">NDescriptionType.</param>
        /// <returns>NDescription.</returns>
        public static NDescription Create(string name, NDescriptionType type)
        {
            // The static overloads default to None, while the public constructors default to
            // Permanent, so the two ways of creating a description differ in protection.
            return Create(name, type, NDescriptionCreateOptions.None);
        }

        /// <summary>
        /// Creates <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="options">NDescriptionCreateOption.</param>
        /// <returns>NDescription.</returns>
        public static NDescription Create(string name, NDescriptionCreateOptions options)
        {
            return Create(name, NDescriptionType.None, options);
        }
        
        /// <summary>
        /// Creates <see cref="NDescription"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>NDescription.</returns>
        public static NDescription Create(string name)
        {
            // No Overwrite or KeepExisting flag is set, so a name that already exists makes
            // creation throw.
            return Create(name, NDescriptionType.None, NDescriptionCreateOptions.None);
        }

        /// <summary>
        /// Creates <see cref="NDescription"/>.
        /// </summary>
        /// <returns>NDescription.</returns>
        public static NDescription Create()
        {
            // An empty name skips the lookup, so every call creates a new description.
            return Create(String.Empty, NDescriptionType.None, NDescriptionCreateOptions.None);
        }
                
        /// <summary>
        /// Finds description with the specified by <b>name</b> parameter name.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>NDescription.</returns>
        public static NDescription Find(string name)
        {
            SoldemexPointer soldemexPointer = DMWrapper.FindDescription(name);
            if (soldemexPointer == SoldemexPointer.None)
            {
                return null;
            }

            // Goes through the implicit conversion, which gives null if the pointer is not a
            // description.
            return (NDescription)soldemexPointer;
        }

        /// <summary>
        /// Creates <see cref="NDescription"/> with <i>curve</i> type.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>NDescription instance with <see cref="NDescriptionType.Curve"/> type.</returns>
        public static NDescription CreateCurveDescription(string name)
        {
            // When curve witch the name has been created before and it is not archived 
            // work wrong, because DMWrapper.CreateDescription return 0 and next we try to set record size. 
            // That operation fails. -> Cannot write to a closed DBUFile.
            // So we must search and delete noArchived curve.
            NDescription noArchivedCurve = NDescription.Find(name);
            // Any description with this name is disposed first, so creating the curve does not hit
            // the existing-name path.
            if (noArchivedCurve != null)
            {
                noArchivedCurve.Dispose();
            }

            // Created without the Overwrite or KeepExisting flag. This works only because the old
            // one was removed just above.
            return Create(name, NDescriptionType.Curve);
        }

        /// <summary>
        /// Deletes description with the given by <b>name</b> parameter name.
        /// </summary>
        /// <param name="name">Name.</param>
        public static void Delete(string name)
        {
            // Deleting a name that does not exist does nothing.
            NDescription description = Find(name);
            if (description != null)
            {
                // Disposal deletes the native description only when it is in memory and the store
                // is open.
                description.Dispose();
            }
        }
        
        /// <summary>
        /// Deletes description <b>description</b>.
        /// </summary>
        /// <param name="description">NDescription.</param>
        public static void Delete(NDescription description)
        {
            // Null is allowed and does nothing.
            if (description != null)
            {
                description.Dispose();
            }
        }
        #endregion

        #region Helper methods
        private static NRecord CreateRecord(NRecordType type, NDescription description, int index, int size)
        {
            // Only the three value types are handled. None and any other value reach the throw
            // below.
            switch (type)
            {
                case NRecordType.Integer:
                    return new NIntegerRecord(description, index, size);
                case NRecordType.Double:
                    return new NDoubleRecord(description, index, size);
                case NRecordType.String:
                    return new NStringRecord(description, index, size);
            }

            throw new ApplicationException(String.Format("Invalid type identifier '{0}'.", type));
        }

        /// <summary>
        /// Dispatches on type. The record number and position go to the record constructor.
        /// </summary>
        private static NRecord CreateRecordWithNumber(NRecordType type, NDescription description, int recNr, int size, NRecordPosition position)
        {
            switch (type)
            {
                case NRecordType.Integer:
                    return new NIntegerRecord(description, recNr, size, position);
                case NRecordType.Double:
                    return new NDoubleRecord(description, recNr, size, position);
                case NRecordType.String:
                    return new NStringRecord(description, recNr, size, position);
            }

            throw new ApplicationException(String.Format("Invalid type identifier '{0}'.", type));
        }

        private static NRecord CreateRecordWithNumberBefore(NRecordType type, NDescription description, int recNr, int size, NRecord record)
        {
            // The position argument carries the negated pointer of the record to insert before,
            // cast to int. For example, a record at pointer 500 is sent as position -500.
            NRecordPosition position = (NRecordPosition)(int)-((long)record);
            return CreateRecordWithNumber(type, description, recNr, size, position);
        }

        private static SoldemexPointer CreateDescription(string name, NDescriptionType type, NDescriptionCreateOptions options)
        {
            SoldemexPointer SoldemexPointer = SoldemexPointer.None;
            // Only named descriptions are looked up. An unnamed one is always created new.
            if (!string.IsNullOrEmpty(name))
            {
                SoldemexPointer = Find(name);
            }
            // The three flags are tested on their own, so more than one can be set.
            bool overwrite = (options & NDescriptionCreateOptions.Overwrite) == NDescriptionCreateOptions.Overwrite;
            bool keep = (options & NDescriptionCreateOptions.KeepExisting) == NDescriptionCreateOptions.KeepExisting;
            bool permanent = (options & NDescriptionCreateOptions.Permanent) == NDescriptionCreateOptions.Permanent;

            // An existing name with neither Overwrite nor KeepExisting throws. Overwrite and
            // KeepExisting both avoid the exception.
            if (name != "" && SoldemexPointer != SoldemexPointer.None && !overwrite && !keep)
            {
                throw new SoldemexNativeException($@"Description with name ""{name}"" already exists.", 0x3, 0x71C9, 0xC);
            }

            // Creates the description only when none exists. Protection applies only to newly
            // created descriptions.
            if (SoldemexPointer == SoldemexPointer.None)
            {
                SoldemexPointer = DMWrapper.CreateDescription(name, (int)type);
                if (permanent)
                {
                    // Applied right after creation, before any records exist.
                    DMWrapper.ProtectDescription(SoldemexPointer);
                }
            }
            else
            {
                // An existing description is emptied unless KeepExisting is set. When both flags
                // are set, KeepExisting wins and the contents stay.
                if (!keep)
                {
                    Clear(SoldemexPointer);
                }
            }

            return SoldemexPointer;
        }

        private static void Delete(SoldemexPointer soldemexPointer)
        {
            // A zero pointer means there is no native description, so nothing is deleted.
            if (soldemexPointer != (SoldemexPointer)0L)
            {
                DMWrapper.DeleteDescription(soldemexPointer);
            }
        }

        private static void Clear(SoldemexPointer soldemexPointer)
        {
            // Removes the records but keeps the description.
            DMWrapper.EmptyDescription(soldemexPointer);
        }
        #endregion
    }
}
