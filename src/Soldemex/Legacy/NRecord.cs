namespace Soldemex.Legacy
{
    using System;
    using System.Collections;
    using Soldemex.Legacy.NativeAccess;
    using Soldemex.CollectionExtensions;

    /// <summary>
    /// Represents the GRecord and DRecord objects.
    /// </summary>
    public abstract class NRecord : NObject, IWrapEnumerable, IList
    {
        /// <summary>
        /// Cached after the first read of ElementType.
        /// </summary>
        private Type _elementType = null;
        /// <summary>
        /// None marks the type as not read yet. Type resolves it once from the native store.
        /// </summary>
        private NRecordType _type = NRecordType.None;

        public NRecord(long soldemexPointer)
            : base(soldemexPointer)
        {
            // The lock object is created in this base constructor. Every other constructor chains
            // to it, so SyncRoot is never null.
            _lock = new Object();
        }

        /// <summary>
        /// Creates the native record by record number and position before the wrapper is built.
        /// </summary>
        public NRecord(NDescription description, int recordNumber, int size, NRecordPosition position, NRecordType type)
            : this(CreateRecord(description, recordNumber, type, size, position))
        {
            
        }

        /// <summary>
        /// Creates the native record at a 0-based index, or at the end when the index is -1.
        /// </summary>
        public NRecord(NDescription description, int index, int size, NRecordType type)
            : this(Create(description, index, type, size))
        {
        }
                
        public NRecord(NDescription description, int index, NRecordType type)
            : this(description, index, 0, type)
        {
        }

        /// <summary>
        /// Index -1 places the record last.
        /// </summary>
        public NRecord(NDescription description, NRecordType type)
            : this(description, -1, 0, type)
        {
        }

        /// <summary>
        /// New instance of the <see cref="NRecord"/>.
        /// </summary>
        /// <param name="soldemexPointer"><see cref="SoldemexPointer"/> description is associated with.</param>
        public NRecord(SoldemexPointer soldemexPointer)
            : this((long)soldemexPointer)
        {
        }

        #region Lists wrappers
        /// <summary>
        /// Gets or sets items in the record.
        /// </summary>
        /// <remarks><see cref="IList.Count"/> property of the list must have the same value as record's <see cref="NObject.Size"/> property.</remarks>
        public IList Items
        {
            get
            {
                // Returns a fresh copy of every item. Changing that list does not change the
                // record.
                return GetItems();
            }
            set 
            {
                // The whole list is written from index 0. Its count should match Size.
                SetItems(value);
            }
        }

        /// <summary>
        /// A record type.
        /// </summary>
        public NRecordType Type
        {
            get
            {
                // Read only once. After the first read the type is cached for the life of the
                // wrapper.
                if (_type == NRecordType.None)
                {
                    _type = (NRecordType)this.ObjectType;
                }

                return _type;
            }
        }

        /// <summary>
        /// Type of the elements stored in the record.
        /// </summary>
        public Type ElementType
        {
            get
            {
                if (_elementType == null)
                {
                    // Asks the derived class once, then caches the result.
                    _elementType = GetElementType();
                }

                return _elementType;
            }
        }

        /// <summary>
        /// Gets or sets the record number.
        /// </summary>
        public int Number
        {
            get
            {
                return DMWrapper.GetRecordNumber(this);
            }
            set
            {
                // Renumbering changes the order the native side reports, so open enumerators are
                // invalidated.
                DMWrapper.SetRecordNumber(this, value);
                WrapEnumerator.ModifyListVersion(this);
            }
        }

        /// <summary>
        /// Gets whether the record contains any item more than once.
        /// </summary>
        public bool HasDuplicates
        {
            get
            {
                // Count is read once. Each item is compared only with the items after it, so the
                // cost grows with the square of the count.
                int count = Count;
                for (int i = 0; i < count - 1; ++i)
                {
                    // Searching from i + 1 means an item never matches itself.
                    if (IndexOf(this[i], i + 1) >= 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the items of the record without repetitions.
        /// </summary>
        public object[] DistinctValues
        {
            get
            {
                // Allocated at the full count, then trimmed to the number of distinct items found.
                object[] distinct = new object[Count];
                IList items = Items;
                int distinctCount = 0;
                for (int i = 0; i < items.Count; ++i)
                {
                    // The null slots not yet filled are also searched. A null item therefore
                    // counts as already present and is never kept.
                    if (!Soldemex.CollectionExtensions.CollectionExtensions.Contains(distinct, items[i]))
                    {
                        // The first occurrence wins and order is kept. For example, [a, b, a]
                        // gives [a, b].
                        distinct[distinctCount++] = items[i];
                    }
                }

                // Trims the empty tail. An empty record gives an empty array.
                Array.Resize(ref distinct, distinctCount);
                return distinct;
            }
        }

        /// <summary>
        /// Gets or sets the first item of the record.
        /// </summary>
        public object Value
        {
            get
            {
                // An empty record gives null and does not throw.
                if (Count > 0)
                {
                    return this[0];
                }

                return null;
            }
            set
            {
                // With items present, the first one is replaced. With none, the value is added.
                if (Count > 0)
                {
                    this[0] = value;
                }
                else
                {
                    Add(value);
                }
            }
        }
        
        #endregion

        #region Object properties
        public override NObject Owner
        {
            get
            {
                // Read from the native store on each access. DeleteRecords relies on this for its
                // ownership check.
                return (NObject)DMWrapper.GetRecordOwner(this);
            }
        }

        public override NObjectType ObjectType
        {
            get
            {
                // The native record type is cast to NObjectType. Type casts it on to NRecordType.
                return (NObjectType)DMWrapper.GetRecordType(this);
            }
        }

        /// <summary>
        /// Number of items in the record.
        /// </summary>
        public override int Size
        {
            get
            {
                return DMWrapper.GetRecordSize(this);
            }
            set
            {
                // Negative sizes are rejected. Zero empties the record, as Clear does.
                if (value < 0)
                {
                    throw new ArgumentException("Size can not be negative");
                }

                // The version is bumped before the resize, so open enumerators are invalidated
                // even if the native call throws.
                WrapEnumerator.ModifyListVersion(this);
                DMWrapper.SetRecordSize(SoldemexPointer, value);
            }
        }

        /// <summary>
        /// Date and time the owner of the record was last modified.
        /// </summary>
        public override DateTime DateTime
        {
            get
            {
                // Records have no date of their own, so the owner's date is used.
                return Owner.DateTime;
            }
        }

        /// <summary>
        /// Name of the record, its record number.
        /// </summary>
        public override string Name
        {
            get
            {
                // The name is the record number as text, so records that share a number share a
                // name.
                return Number.ToString();
            }
        }
        #endregion

        #region Template methods (Abstract)
        
        /// <summary>
        /// To be implemented by the derived class to define element type.
        /// </summary>
        /// <returns>Element Type</returns>
        protected abstract Type GetElementType();

        /// <summary>
        /// Determines the index of the first occurrence of the specified item in <see cref="NRecord"/>
        /// using the element's Equals operator, starting search at the specified index.
        /// </summary>
        /// <param name="item">Object to find its location within the list.</param>
        /// <param name="index">Index to start at.</param>
        /// <returns>Index of the first occurrence of the specified item. If it is not found -1 is returned.</returns>
        protected abstract int IndexOfInternal(object item, int index);

        /// <summary>
        /// To be implemented by deriving class.
        /// </summary>
        /// <param name="index">Index of the items.</param>
        /// <param name="value">Items to set.</param>
        protected abstract void SetItemValue(int index, object value);

        /// <summary>
        /// To be implemented by deriving class.
        /// </summary>
        /// <param name="index">Index of the items.</param>
        /// <returns>Item.</returns>
        protected abstract object GetItemValue(int index);

        /// <summary>
        /// To be implemented by deriving class.
        /// </summary>
        /// <param name="index">Index of the items.</param>
        /// <param name="count">The number of items to return.</param>
        protected abstract IList GetItems(int index, int count);

        /// <summary>
        /// To be implemented by deriving class.
        /// </summary>
        /// <param name="index">Index of the items.</param>
        /// <param name="list">List to add.</param>
        /// <param name="startIndex">Index of be gin copying from.</param>
        /// <param name="count">The number of items to copy.</param>
        protected abstract void SetItems(int index, IList list, int startIndex, int count);

        #endregion

        #region List Wrapper's Default Implementation - Protected members
        /// <summary>
        /// Sets an item in the record.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <param name="value">New item.</param>
        private void SetItemValueInternal(int index, object value)
        {
            // The native write happens first, then the version is bumped to invalidate open
            // enumerators.
            SetItemValue(index, value);
            WrapEnumerator.ModifyListVersion(this);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <param name="list">New items.</param>
        /// <param name="startIndex">Index to start at.</param>
        /// <param name="count">The number of items to copy.</param>
        private void SetItemsInternal(int index, IList list, int startIndex, int count)
        {
            // Every bulk write goes through here, so the version is bumped once per batch.
            SetItems(index, list, startIndex, count);
            WrapEnumerator.ModifyListVersion(this);
        }

        /// <summary>
        /// Gets all items in the record.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <returns>All items in the record starting at the given index.</returns>
        protected IList GetItems(int index)
        {
            // Reads from index to the end. For example, Size 5 and index 2 read 3 items.
            return GetItems(index, Size - index);
        }

        /// <summary>
        /// Gets all items in the record.
        /// </summary>
        /// <returns>All items in the record.</returns>
        protected IList GetItems()
        {
            return GetItems(0, Size);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <param name="list">New items.</param>
        /// <param name="startIndex">Index to start at.</param>
        protected void SetItems(int index, IList list, int startIndex)
        {
            // Copies from startIndex to the end of the source list. For example, a list of 4 with
            // startIndex 1 writes 3 items.
            SetItemsInternal(index, list, startIndex, list.Count - startIndex);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <param name="list">New items.</param>
        protected void SetItems(int index, IList list)
        {
            SetItemsInternal(index, list, 0, list.Count);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="list">New items.</param>
        /// <param name="startIndex">Index to start at.</param>
        /// <param name="count">The number of items to copy.</param>
        protected void SetItems(IList list, int startIndex, int count)
        {
            SetItemsInternal(0, list, startIndex, count);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="list">New items.</param>
        /// <param name="startIndex">Index to start at.</param>
        protected void SetItems(IList list, int startIndex)
        {
            SetItemsInternal(0, list, startIndex, list.Count - startIndex);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="list">New items.</param>
        protected void SetItems(IList list)
        {
            SetItemsInternal(0, list, 0, list.Count);
        }
        # endregion

        #region List Wrapper's Default Implementation - Public members
        /// <summary>
        /// Gets all items in the record.
        /// </summary>
        /// <param name="startIndex">Start of range.</param>
        /// <param name="count">End of range.</param>
        /// <returns>All items between indexes in the record.</returns>
        public IList GetValues(int startIndex, int count)
        {
            return GetItems(startIndex, count);
        }

        /// <summary>
        /// Gets all items in the record.
        /// </summary>
        /// <param name="beginIndex">Start of range.</param>
        /// <returns>All items in the record starting at the given index.</returns>
        public IList GetValues(int beginIndex)
        {
            // Reads from beginIndex to the end.
            return GetValues(beginIndex, Count - beginIndex);
        }

        /// <summary>
        /// Gets all items in the record.
        /// </summary>
        /// <returns>All items in the record.</returns>
        public IList GetValues()
        {
            return GetValues(0, Count);
        }

        /// <summary>
        /// Sets items in the record.
        /// </summary>
        /// <param name="values">Values to be inserted into the record.</param>
        public void Add(IList values)
        {
            // Writes starting at Count, which appends the values after the current last item.
            SetItemsInternal(Count, values, 0, values.Count);
        }

        /// <summary>
        /// Determines the index of the first occurrence of the specified item in <see cref="NRecord"/>
        /// using the element's Equals operator, starting search at the specified index.
        /// </summary>
        /// <param name="item">Object to find its location within the list.</param>
        /// <param name="index">Index to start at.</param>
        /// <returns>Return index of the first occurrence of the specified item. If it is not found -1 is returned.</returns>
        public int IndexOf(object item, int index)
        {
            // Searching is left to the derived class for its element type.
            return IndexOfInternal(item, index);
        }
        
        /// <summary>
        /// Gets the next instance of a record with the given record number.
        /// </summary>
        /// <param name="recordNumber">Number of a record.</param>
        /// <param name="index">Record index.</param> 
        /// <returns>New instance of a <see cref="NRecord"/> based on the search parameters.</returns>
        public NRecord Next(int recordNumber, int index)
        {
            // The index is passed as given here, not shifted by one, unlike the 0-based indexers.
            return (NRecord)DMWrapper.GetRecordAt(this, recordNumber, index);
        }
        
        /// <summary>
        /// Gets the next record owned by the same description with the same record number.
        /// </summary>
        /// <param name="recordNumber">Number of a record.</param>
        /// <returns>New instance of a <see cref="NRecord"/> based on the search parameters.</returns>        
        public NRecord Next(int recordNumber)
        {
            // Step 1 gives the very next record with this number.
            return this.Next(recordNumber, 1);
        }
        
        /// <summary>
        /// Gets the next record owned by the same description.
        /// </summary>
        /// <returns>New instance of a <see cref="NRecord"/> based on the search parameters.</returns>        
        public NRecord Next()
        {
            // Record number 0 with step 1 gives the next record of any number.
            return this.Next(0, 1);
        }
        
        /// <summary>
        /// Searches the record for a string ignoring case.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <returns>Index inside the data of the record.</returns>
        public int Find(string text)
        {
            // Returns the index the native call reports. This method does not shift it.
            return DMWrapper.FindStringInRecord(SoldemexPointer, text);
        }
                                            
        /// <summary>
        /// Inserts a set of new empty items into the record.
        /// </summary>
        /// <param name="index">Insert location.</param>
        /// <param name="numberOfElements">Number of items to insert.</param>  
        /// <remarks>Index start at 0 unlike find, next and other methods.</remarks>
        /// <remarks>This method will also update MaxSize property.</remarks>
        public void InsertElements(int index, int numberOfElements)
        {
            // The native call is 1-based, so 0-based index 0 becomes 1.
            DMWrapper.InsertOrRemoveElements(this, index + 1, numberOfElements);
            // Inserting moves the later items along, so open enumerators are invalidated.
            WrapEnumerator.ModifyListVersion(this);
        }

        /// <summary>
        /// Removes a set of items from the record.
        /// </summary>
        /// <param name="index">Remove location.</param>
        /// <param name="numberOfElements">Number of items to remove.</param>
        /// <remarks>Index start at 0 unlike find, next and other methods.</remarks>
        public void RemoveElements(int index, int numberOfElements)
        {
            // A negative count tells the native call to remove elements rather than insert them.
            DMWrapper.InsertOrRemoveElements(this, index + 1, -numberOfElements);
            WrapEnumerator.ModifyListVersion(this);
        }


        /// <summary>
        /// Gets an item at the position specified by the index in the record.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <returns>A <see cref="NRecord"/> item located at the position specified by the index in the record.</returns>
        /// <remarks>
        /// Indexes start at 1 (unlike find, next and others methods).
        /// Index has the same role like DRecord function DGet
        /// but starts from 1 as in C++ interface like other methods.
        /// </remarks>
        [Obsolete("This method is replaced by this[int index] getter.")]
        public object Get(int index)
        {
            // 1-based: Get(1) returns this[0].
            return this[index - 1];
        }
        
        /// <summary>
        /// Sets an item at the position specified by the index in the record.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <param name="value">items to set in the record.</param>
        /// <remarks>
        /// Indexes start at 1 (unlike find, next and others methods).
        /// Index has the same role like DRecord function DSet
        /// but starts from 1 as in C++ interface like other methods.
        /// </remarks>
        [Obsolete("This method is replaced by this[int index] setter.")]
        public void Set(int index, object value)
        {
            // 1-based: Set(1, v) writes this[0]. An index past the end grows the record.
            this[index - 1] = value;
        }
        
        /// <summary>
        /// Sets items in the <see cref="NRecord"/>.
        /// </summary>
        /// <param name="list">A Soldemex list.</param>
        [Obsolete("This method is replaced by Items property getter and setter.")]
        public void SetItemsFrom(IList list)
        {
            this.Items = list;
        }
        #endregion

        #region Data storing
        /// <summary>
        /// Stores single <see cref="NRecord"/> or <see cref="IList"/> after last element.
        /// </summary>
        /// <param name="recordOrList">A <see cref="NRecord"/> or <see cref="IList"/> to be inserted.</param>
        public void Append(IList recordOrList, bool ignoreDuplicates = false)
        {            
            IList list = recordOrList;
            // Duplicates are filtered only for string records. Other types always append the full
            // list.
            if (ignoreDuplicates && this.Type == NRecordType.String)
            {
                ArrayList filteredList = new ArrayList(list.Count);
                foreach (Object value in list)
                {
                   // Each value is checked only against the record's current items, not against
                   // earlier values in the same list.
                   if (!this.Contains(value))
                   {
                       filteredList.Add(value);
                   }
                }

                // Converted to a typed array of the record's element type before appending.
                list = filteredList.ToArray(this.GetElementType());
            }

            // Appends after the last item and bumps the version.
            this.Add(list);
        }

        #endregion

        #region Object public methods & properties
        /// <inheritdoc />
        public override string ToString()
        {
            return $"{base.ToString()}, Number={Number}, Items Count={Size}";
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // The native record is deleted only when it is held in memory and the store is open.
            if (this.IsInMemory && APIExt.IsSoldemexOpened)
            {
                Delete(this);
            }
            base.Dispose();
            // Bumped after disposal, so any enumerator still open fails on its next step.
            WrapEnumerator.ModifyListVersion(this);
        }
        #endregion

        #region IList methods
        /// <summary>
        /// Adds an item to the record.
        /// </summary>
        /// <param name="value">The Object to add to the record.</param>
        /// <returns>An index where the object value was added.</returns>
        public int Add(object value)
        {
            // Inserting at Count places the value last. The returned index is the new Count minus
            // one.
            Insert(Count, value);
            return Count - 1;
        }
        
        /// <summary>
        /// Makes the record items empty.
        /// </summary> 
        public void Clear()
        {
            // Shrinks the record to zero items, which also invalidates open enumerators.
            Size = 0;
        }
        
        /// <summary>
        /// Implements determining whether the record contains a specific value ignoring
        /// case of a strings value.
        /// </summary>
        /// <param name="value">An item to check if it exists in the record.</param>
        /// <returns>True if object value is found; otherwise false.</returns>
        public bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        /// <summary>
        /// Inserts an item to the record at the specified index.
        /// </summary>
        /// <param name="index">Index to start at.</param>
        /// <param name="value">An item to insert into the record.</param>
        /// <remarks>This method may change the given record size and hence may change MaxSize property.</remarks>
        public void Insert(int index, object value)
        {
            // The slot is opened first, because the native side can only insert, not replace. The
            // write then fills it.
            InsertElements(index, 1);
            this[index] = value;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the record.
        /// </summary>
        /// <param name="value">Object to remove from the record.</param>
        public void Remove(object value)
        {
            // IndexOf will not check or alter record size
            // so RemoveAt only has to deal with raveling.
            int index = IndexOf(value);
            // A value that is missing leaves the record unchanged.
            if (index < 0)
            {
                return;
            }

            RemoveAt(index);
        }
        
        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <remarks>This method may change the given record size and hence may change MaxSize property.</remarks>
        public void RemoveAt(int index)
        {
            // Removes one item and moves later items back.
            RemoveElements(index, 1);
        }
        
        /// <summary>
        /// Determines the index of a specific item in the record.
        /// </summary>
        /// <param name="value">An item to search the record.</param>
        /// <returns>Index of an object value or -1 if it was not found.</returns>
        /// <remarks>This method will not check or alter this record's size.</remarks>
        public int IndexOf(object value)
        {
            // Starts the search at the first item.
            return this.IndexOf(value, 0);
        }

        public bool IsFixedSize
        {
            get
            {
                // Records can grow and shrink, so the size is never fixed.
                return false;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <param name="index">Thezero-based index of the item to get or set.</param>
        /// <remarks>Index start at 0 unlike find, next and other methods.</remarks>
        public object this[int index]
        {
            get
            {
                // Reads through the derived class. This getter does not grow the record.
                return GetItemValue(index);
            }
            set
            {              
                // N.B. Soldemex can only insert elements not replace elements like desired
                // for this indexer.  To fake it, we expand record's size when we have to.
                if (index >= Count)
                {
                    // Grows the record just enough to reach the index. For example, with Count 3,
                    // index 5 inserts 3 empty items, and the write fills the last one.
                    InsertElements(Count, index - Count + 1);
                }
                SetItemValueInternal(index, value);
            }
        }

        /// <summary>
        /// Copies the whole <see cref="NRecord"/> to a compatible one-dimensional Array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">
        /// Source <see cref="Array"/>.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in the source <see cref="Array"/> at which copying begins.
        /// </param>
        public void CopyTo(Array array, int arrayIndex)
        {
            // Copies Size items. The target must have room from arrayIndex onward.
            Array.Copy(Items.ToArray(), 0, array, arrayIndex, Size);
        }
        
        /// <summary>
        /// Gets the number of elements stored in the record.
        /// </summary>
        public int Count
        {
            get 
            { 
                // Always the native size, so every read makes a native call.
                return Size; 
            }
        }

        /// <summary>
        /// Returns a value indicating whether access to a collection is synchronized (thread-safe).
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
			    if (!(System.Threading.Monitor.TryEnter(_lock)))
			    {
					return true;
				}
				else
				{
					System.Threading.Monitor.Exit(_lock);
			        if (!System.Threading.Monitor.TryEnter(this)) 
                    { 
                        return true; 
                    }
                    else
                    {
                        System.Threading.Monitor.Exit(this);
                        return false;
                    }
				}
            }
        }

        object _lock;

        /// <summary>
        /// Gets an object that can be used to synchronize access to a collection.
        /// </summary>
        public object SyncRoot 
        { 
            get 
            { 
                // This is the lock object from the constructor, not the record itself.
                return _lock; 
            } 
        }
        #endregion
                               
        #region IEnumerable methods and members
        /// <summary>
        /// Bumped by every change. WrapEnumerator compares it to detect changes during iteration.
        /// </summary>
        long _listVersion;

        long IWrapEnumerable.ListVersion
        {
            get { return _listVersion; }
            set { _listVersion = value; }
        }

        /// <summary>
        /// Returns an enumerator which allows us to
        /// enumerate over each item in the record.
        /// </summary>
        /// <returns>An enumerator over each item in the record.</returns>
        public IEnumerator GetEnumerator()
        {
            // The enumerator tracks ListVersion, so changing the record during iteration is
            // detected.
            return new WrapEnumerator(this);
        }
        #endregion  

        #region Operators "methods"
        /// <summary>
        /// Converter from SoldemexPointer to NRecord.
        /// </summary>
        /// <param name="soldemexPointer">SoldemexPointer.</param>
        /// <returns>NRecord</returns>
        public static implicit operator NRecord(SoldemexPointer soldemexPointer)
        {
            // None gives null.
            if (soldemexPointer == SoldemexPointer.None)
            {
                return null;
            }

            // A pointer that is not a record gives null because of the "as" cast.
            return NObject.GetSoldemexObject((long)soldemexPointer) as NRecord;
        }

        /// <summary>
        /// Converter from NRecord to SoldemexPointer.
        /// </summary>
        /// <param name="record">NRecord.</param>
        /// <returns>SoldemexPointer</returns>
        public static implicit operator SoldemexPointer(NRecord record)
        {
            if (record == null)
            {
                // Null gives None, which matches the opposite conversion.
                return SoldemexPointer.None;
            }

            return record.SoldemexPointer;
        }        

        #endregion

        #region Helpers

        private static SoldemexPointer Create(SoldemexPointer descriptionSoldemexPointer, int recordIndex, NRecordType type, int size, NRecordPosition position)
        {
            // Type None creates nothing and returns None.
            if (type == NRecordType.None)
            {
                return SoldemexPointer.None;
            }

            // Only First uses recordIndex. Other positions are passed straight through.
            if (position == NRecordPosition.First)
            {
                // The implicit conversion wraps the pointer as a description so its Size and
                // records can be read.
                NDescription description = descriptionSoldemexPointer;
                // An index inside 1 to Size-1 inserts relative to the record at index-1. For
                // example, with Size 5, index 3 uses description[2].
                if (recordIndex > 0 && recordIndex < description.Size)
                {
                    NRecord record = description[recordIndex - 1];
                    return DMWrapper.CreateRecord(record, 0, (int)type, size, (SoldemexPointer)0L);
                }

                // An index below 1 passes 0 as the position.
                if (recordIndex < 1)
                {
                    return DMWrapper.CreateRecord(descriptionSoldemexPointer, 0, (int)type, size, (SoldemexPointer)0L);
                }

                // An index at or past Size passes -1 as the position.
                return DMWrapper.CreateRecord(descriptionSoldemexPointer, 0, (int)type, size, (SoldemexPointer)(-1L));
            }

            // Record number 0 is used here. Other positions are cast to a pointer as given.
            return DMWrapper.CreateRecord(descriptionSoldemexPointer, 0, (int)type, size, (SoldemexPointer)((long)position));
        }

        private static SoldemexPointer CreateRecord(SoldemexPointer descriptionSoldemexPointer, int recordNumber, NRecordType type, int size, NRecordPosition position)
        {
            // Unlike Create, this passes the record number straight through with the position.
            return DMWrapper.CreateRecord(descriptionSoldemexPointer, recordNumber, (int)type, size, (SoldemexPointer)((long)position));
        }

        private static SoldemexPointer Create(SoldemexPointer descriptionSoldemexPointer, int recordIndex, NRecordType type, int size)
        {
            // Index -1 means append as Last. Any other index uses First with that index.
            return recordIndex == -1 ? 
                Create(descriptionSoldemexPointer, 0, type, size, NRecordPosition.Last) :
                Create(descriptionSoldemexPointer, recordIndex, type, size, NRecordPosition.First);
        }

        private static SoldemexPointer Create(SoldemexPointer descriptionSoldemexPointer, NRecordType type)
        {
            // Appends an empty record at the end.
            return Create(descriptionSoldemexPointer, -1, type, 0);
        }

        private static void Delete(SoldemexPointer soldemexPointer)
        {
            // A zero pointer means there is no native record, so nothing is deleted.
            if (soldemexPointer != (SoldemexPointer)0L)
            {
                DMWrapper.DeleteRecord(soldemexPointer);
            }
        }

        /// <summary>
        /// Creates record.
        /// </summary>
        /// <param name="soldemexPointer">SoldemexPointer.</param>
        /// <returns>NRecord instance.</returns>
        public static NRecord Create(long soldemexPointer)
        {
            // A zero pointer gives null through the implicit conversion from None.
            if (soldemexPointer == 0L)
            {
                return SoldemexPointer.None;
            }

            // The wrapper subclass is chosen from the native record type.
            switch ((NRecordType)DMWrapper.GetRecordType((SoldemexPointer)soldemexPointer))
            {
                case NRecordType.Integer:
                    return new NIntegerRecord(soldemexPointer);
                case NRecordType.Double:
                    return new NDoubleRecord(soldemexPointer);
                case NRecordType.String:
                    return new NStringRecord(soldemexPointer);
            }

            // Any other native type gives null, not an exception.
            return null;
        }
        #endregion
    }
}
