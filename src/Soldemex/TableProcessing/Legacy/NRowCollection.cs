using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace Soldemex.TableProcessing.Legacy
{
	/// <summary>
	/// Row objects are created lazily and cached by index; insert and remove shift the cache so an
	/// NRow held by a caller keeps pointing at the same table row.
	/// </summary>
	public class NRowCollection : IList, IList<NRow>, IWrapEnumerable, ICollectionChanged
	{
		private readonly SortedDictionary<int, NRow> _cachedRows;

		private readonly object _lock;
		private readonly NTable _owner;

		private CollectionChangedEventHandler _collectionChangedEventHandler;

		private long _listVersion;

		protected internal NRowCollection(NTable owner)
		{
			_lock = new object();
			_owner = owner;
			_cachedRows = new SortedDictionary<int, NRow>();
		}

		private object ExtractKeyColumnKey(ICollection columns)
		{
			if (columns == null)
				return null;

			// Returns null when the table has no key column, so callers treat that the same as no
			// key given.
			if (Table.Columns.KeyIndex < 0)
				return null;

			IEnumerator enumerator = columns.GetEnumerator();
			string keyColumnName = Table.Columns.Key.Name;
			int keyColumnIndex = Table.Columns.KeyIndex;

			while (enumerator.MoveNext())
			{
				object columnKey = enumerator.Current;

				if (columnKey is int)
				{
					if ((int) columnKey == keyColumnIndex)
						return columnKey;
				}
				else if (columnKey is string)
				{
					if ((string) columnKey == keyColumnName)
						return columnKey;
				}
				else if (columnKey is NColumn)
				{
					if (((NColumn) columnKey).Index == keyColumnIndex
						&& ((NColumn) columnKey).Name == keyColumnName)
						return columnKey;
				}
				else
				{
					throw new SoldemexException(string.Format("Unsupported column designator type \"{0}\"",
															columnKey.GetType().Name));
				}
			}

			return null;
		}

		private string ExtractKeyValue(IDictionary values)
		{
			if (Table.Columns.KeyIndex < 0)
				return null;

			object keyColumnKey = ExtractKeyColumnKey(values.Keys);

			if (keyColumnKey == null)
				return null;

			// Key values must be strings; a key column given with a null or non-string value
			// throws.
			if (!(values[keyColumnKey] is string))
				throw new SoldemexException("Soldemex table accept only string column as key column.");

			return (string) values[keyColumnKey];
		}

		private IDictionary GetMappedValues(IList values)
		{
			IDictionary mappedValues = new Dictionary<int, object>();

			int i = 0;

			foreach (object value in values)
			{
				// Values beyond the column count are dropped; e.g. five values for three columns
				// map only indexes 0 to 2.
				if (i >= Table.ColumnCount)
					break;

				mappedValues[i] = value;
				i++;
			}

			return mappedValues;
		}


		#region Properties

		internal ICollection<int> CachedIndeces
		{
			get
			{
				return _cachedRows.Keys;
			}
		}

		/// <summary>
		/// The table that row collection belongs to.
		/// </summary>
		public NTable Table
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// A specific row by index in collection.
		/// </summary>
		public NRow this[int index]
		{
			get
			{
				if (Table.IsStale)
					Table.RefreshTableMetadata();

				// A row cached at index Count is returned although it lies past the end.
				if (index == Count && _cachedRows.ContainsKey(index))
					return _cachedRows[index];

				// Out-of-range indexes give null rather than throwing.
				if (index < 0 || index >= Count)
					return null;

				if (!_cachedRows.ContainsKey(index) || _cachedRows[index] == null)
					_cachedRows[index] = new NRow(this, index);

				return _cachedRows[index];
			}
		}

		/// <summary>
		/// A specific row by key.
		/// </summary>
		public NRow this[string key]
		{
			get
			{
				if (Table.IsStale)
					Table.RefreshTableMetadata();

				int rowIndex = IndexOfKey(key);

				if (rowIndex < 0)
					return null;

				return this[rowIndex];
			}
		}

		#endregion


		#region Collection methods (IDictionary + IList)

		/// <summary>
		/// Returns a row index that has the given key.
		/// </summary>
		/// <param name="key">A key column's content.</param>
		public int IndexOfKey(string key)
		{
			// Null or empty keys never match a row.
			if (String.IsNullOrEmpty(key))
				return -1;

			if (Table.Columns.KeyIndex < 0)
				return -1;

			return Table.Columns.Key.IndexOf(key);
		}

		/// <summary>
		/// Check if a rows has the given key.
		/// </summary>
		/// <param name="key">A key column's content.</param>
		public bool ContainsKey(string key)
		{
			return IndexOfKey(key) >= 0;
		}

		/// <summary>
		/// Adds an empty row.
		/// </summary>
		/// <returns>Added row.</returns>
		public NRow Add()
		{
			return Add(null as IDictionary);
		}

		/// <summary>
		/// Adds a row using the array as the initial values in columns order.
		/// </summary>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Added row.</returns>
		public NRow Add(params object[] values)
		{
			return Add(GetMappedValues(values));
		}

		/// <summary>
		/// Adds a row using the array as the initial values in columns order.
		/// </summary>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Added row.</returns>
		public NRow Add(IList values)
		{
			return Add(GetMappedValues(values));
		}

		/// <summary>
		/// Adds a row using the key-value collection as the initial values.
		/// </summary>
		/// <param name="values">A key-value collection of column index to values.</param>
		/// <returns>Added row.</returns>
		public NRow Add(IDictionary values)
		{
			Table.CheckIfTabeIsUsedByST(false);
			// Add takes its own undo point, and Insert takes another before the change.
			Table.CreateUndoPoint();

			return Insert(Count, values);
		}

		/// <summary>
		/// Inserts a row using the array as the initial values in columns order.
		/// </summary>
		/// <param name="index">An index of inserted row.</param>
		/// <returns>Inserted row.</returns>
		public NRow Insert(int index)
		{
			return Insert(index, null as IDictionary);
		}

		/// <summary>
		/// Inserts a row using the array as the initial values in columns order.
		/// </summary>
		/// <param name="index">An index of inserted row.</param>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Inserted row.</returns>
		public NRow Insert(int index, params object[] values)
		{
			return Insert(index, GetMappedValues(values));
		}

		/// <summary>
		/// Inserts a row using the array as the initial values in columns order.
		/// </summary>
		/// <param name="index">An index of inserted row.</param>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Inserted row.</returns>
		public NRow Insert(int index, IList values)
		{
			return Insert(index, GetMappedValues(values));
		}

		/// <summary>
		/// Inserts a row using the key-value collection as the initial values.
		/// </summary>
		/// <param name="index">An index of inserted row.</param>
		/// <param name="values">A key-value collection of column index to values.</param>
		/// <returns>Inserted row.</returns>
		public NRow Insert(int index, IDictionary values)
		{
			Table.CheckIfTabeIsUsedByST(false);
			Table.CreateUndoPoint();

			// An index outside 0..Count-1 appends at the end instead of throwing.
			if (index >= 0 && index < Count)
			{
				int oldRowsCount = Count;
				// make sure that all row objects reflect existing tables rows not existing rows copies
				for (int i = oldRowsCount; i > index; i--)
				{
					if (_cachedRows.ContainsKey(i - 1))
					{
						_cachedRows[i] = _cachedRows[i - 1];
						_cachedRows[i].Index = i;
					}
					else
						_cachedRows.Remove(i);
				}

				// The slot at the insert position is cleared so a fresh NRow is created for the
				// new table row.
				if (_cachedRows.ContainsKey(index))
					_cachedRows.Remove(index);
			}
			else
			{
				index = Count;
			}

			NRow insertedRow = null;
			bool rowsCountIncreased = false;

			// Native trigger does table events notification
			// (see NTable.InternalAddLineEventHandler for more details).
			// We suppress it to insert and update the table before
			// table event notification.
			try
			{
				// Cleared so the native add event is not raised before the values are written; the
				// finally block restores it on every path.
				Table.TriggerAddLineEvent = false;

				TPWrapper.SetTableSize(Table.Handle, index + 1, 1);
				rowsCountIncreased = true;
				insertedRow = Update(index, values);
			}
			finally
			{
				// restore native trigger
				Table.TriggerAddLineEvent = true;

				// notify that row was added
				// (rows count is already increased and 
				// row is already inserted)
				if (rowsCountIncreased && insertedRow != null)
					TPWrapper.RaiseTableEvent((SoldemexPointer) 190010L, Table.Handle, 0, insertedRow.Index + 1);				
			}

			return insertedRow;
		}

		/// <summary>
		/// Updates a row at given index using the key-value collection as the initial values.
		/// </summary>
		/// <param name="index">An index of updated row.</param>
		/// <param name="values">A key-value collection of column index to values.</param>
		/// <returns>Updated row.</returns>
		public NRow Update(int index, IDictionary values)
		{
			// Each cell write is attempted; failures are collected and thrown together after all
			// columns are tried, so valid values stay written.
			var valuesAssignExceptions = new List<TableAssignValueException>();

			if (values != null)
			{
				foreach (object columnKey in values.Keys)
				{
					// Column designators may be an index, a column name or an NColumn; other types
					// throw before that column is written.
					int columnIndex = 0;

					if (columnKey is int)
					{
						columnIndex = (int) columnKey;
					}
					else if (columnKey is string)
					{
						columnIndex = Table.Columns.GetColumnIndex((string) columnKey);
					}
					else if (columnKey is NColumn)
					{
						columnIndex = ((NColumn) columnKey).Index;
					}
					else
					{
						throw new SoldemexException(string.Format("Unsupported column designator type \"{0}\"",
																columnKey.GetType().Name));
					}

					try
					{
						Table[index, columnIndex] = values[columnKey];
					}
					catch (TableAssignValueException ex)
					{
						valuesAssignExceptions.Add(ex);
					}
				}
			}

			if (valuesAssignExceptions.Count > 0)
				throw new TableAssignValuesException(valuesAssignExceptions);

			return this[index];
		}

		/// <summary>
		/// Updates a row at given index using the array as the initial values in columns order.
		/// </summary>
		/// <param name="index">An index of updated row.</param>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Updated row.</returns>
		public NRow Update(int index, IList values)
		{
			return Update(index, GetMappedValues(values));
		}

		/// <summary>
		/// Updates a row at given index using the array as the initial values in columns order.
		/// </summary>
		/// <param name="index">An index of updated row.</param>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Updated row.</returns>
		public NRow Update(int index, params object[] values)
		{
			return Update(index, GetMappedValues(values));
		}

		/// <summary>
		/// Updates a row that matches the key using the array as the initial values in columns order.
		/// </summary>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Updated row.</returns>
		/// <exception cref="SoldemexException">Given key not found or table does not have a key.</exception>
		public NRow UpdateByKey(IDictionary values)
		{
			string key = ExtractKeyValue(values);

			int index = IndexOfKey(key);

			if (index < 0)
			{
				// The message differs depending on whether the table has a key column at all.
				if (!(Table.Columns.KeyIndex < 0))
					throw new SoldemexException(string.Format("Can not update - given key \"{0}\" not found.", key));

				throw new SoldemexException(string.Format("Can not update - use Update with index parameter.", key));
			}

			return Update(index, values);
		}

		/// <summary>
		/// Updates a row matching the key with given string key using the array as 
		/// the initial values in columns order.
		/// </summary>
		/// <param name="key">Key to found row.</param>
		/// <param name="values">An array of initial values.</param>
		/// <returns>Updated row.</returns>
		/// <exception cref="SoldemexException">Given key not found or table does not have a key.</exception>
		public NRow UpdateByKey(string key, IDictionary values)
		{
			int index = IndexOfKey(key);

			if (index < 0)
			{
				if (!(Table.Columns.KeyIndex < 0))
					throw new SoldemexException(string.Format("Can not update - given key \"{0}\" not found.", key));

				throw new SoldemexException(string.Format("Can not update - use Update with index parameter.", key));
			}

			return Update(index, values);
		}

		/// <summary>
		/// Updates a row that matches the key using the key-value collection as the initial values.
		/// </summary>
		/// <param name="values">A key-value collection of column index to values.</param>
		/// <returns>Updated row.</returns>
		/// <exception cref="SoldemexException">Given key not found or table does not have a key.</exception>
		public NRow UpdateByKey(IList values)
		{
			return UpdateByKey(GetMappedValues(values));
		}

		/// <summary>
		/// Updates a row that matches the key using the key-value collection as the initial values.
		/// </summary>
		/// <param name="values">A key-value collection of column index to values.</param>
		/// <returns>Updated row.</returns>
		/// <exception cref="SoldemexException">Given key not found or table does not have a key.</exception>
		public NRow UpdateByKey(params object[] values)
		{
			return UpdateByKey(GetMappedValues(values));
		}

		/// <summary>
		/// Removes a row with the given string key.
		/// </summary>
		/// <param name="key">Key to found row.</param>
		public void RemoveByKey(string key)
		{
			int index = IndexOfKey(key);

			if (index < 0)
				return;

			RemoveAt(index);
		}

		/// <summary>
		/// Removes a row at given index.
		/// </summary>
		/// <param name="index">Row's index.</param>
		public void RemoveAt(int index)
		{
			Table.CheckIfTabeIsUsedByST(false);
			Table.CreateUndoPoint();

			int oldRowsCount = Count;
			// make new last row reflects old last row list not ghost rows
			for (int i = index; i < oldRowsCount - 1; i++)
				if (_cachedRows.ContainsKey(i + 1))
				{
					_cachedRows[i + 1].Index = i;
					_cachedRows[i] = _cachedRows[i + 1];
				}
				else
					_cachedRows.Remove(i);

			// make old last row reflect an old completely removed row not a copy of old last row
			if (_cachedRows.ContainsKey(oldRowsCount - 1))
				_cachedRows.Remove(oldRowsCount - 1);

			TPWrapper.SetTableSize(Table.Handle, index + 1, -1);
		}

		/// <summary>
		/// Removes all rows.
		/// </summary>
		public void Clear()
		{
			// The cache is emptied first so no NRow keeps an index into the emptied table.
			_cachedRows.Clear();
			TPWrapper.SetTableSize(Table.Handle, 0, 0);
		}

		/// <summary>
		/// The number of rows in the table.
		/// </summary>
		public int Count
		{
			get
			{
				return Table.RowCount;
			}
		}

		/// <summary>
		/// Checks if the table is in read-only mode.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return Table.IsReadOnly;
			}
		}

		#endregion


		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IList Members

		int IList.Add(object value)
		{
			((ICollection<NRow>) this).Add((NRow) value);

			return ((IList) this).IndexOf(value);
		}

		bool IList.Contains(object value)
		{
			return ((ICollection<NRow>) this).Contains((NRow) value);
		}

		int IList.IndexOf(object value)
		{
			return ((IList<NRow>) this).IndexOf((NRow) value);
		}

		void IList.Insert(int index, object value)
		{
			((IList<NRow>) this).Insert(index, (NRow) value);
		}

		public bool IsFixedSize
		{
			get
			{
				// Combined tables report a fixed size.
				return Table.IsCombined;
			}
		}

		void IList.Remove(object value)
		{
			((ICollection<NRow>) this).Remove((NRow) value);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				((IList<NRow>) this)[index] = (NRow) value;
			}
		}

		#endregion


		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			int count = Count;

			for (int i = 0; i < count; i++)
				array.SetValue(this[i], index + i);
		}

		public bool IsSynchronized
		{
			get
			{
				if (!Monitor.TryEnter(_lock))
					return true;

				Monitor.Exit(_lock);

				if (!Monitor.TryEnter(this))
					return true;

				Monitor.Exit(this);

				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return _lock;
			}
		}

		#endregion


		#region Events

		public event CollectionChangedEventHandler CollectionChanged
		{
			add
			{
				_collectionChangedEventHandler += value;
			}
			remove
			{
				_collectionChangedEventHandler -= value;
			}
		}

		public void NotifyCollectionChangedEvent(CollectionChangedAction action, int index)
		{
			WrapEnumerator.ModifyListVersion(this);

			if (_collectionChangedEventHandler != null)
				_collectionChangedEventHandler(this, new CollectionChangedEventArgs(action, index));
		}

		#endregion


		#region IList<NRow> Members

		int IList<NRow>.IndexOf(NRow item)
		{
			if (item == null)
				return -1;

			return item.Index;
		}

		void IList<NRow>.Insert(int index, NRow item)
		{
			// The row itself is passed as a list of its cell values, so this inserts a copy of its
			// current contents.
			Insert(index, item);
		}

		NRow IList<NRow>.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// The setter inserts rather than replaces: an index below Count inserts a copy,
				// any other index appends one.
				if (index < Count)
				{
					((IList<NRow>) this).Insert(index, value);
				}
				else
				{
					((ICollection<NRow>) this).Add(value);
				}
			}
		}

		#endregion

		#region ICollection<NRow> Members

		void ICollection<NRow>.Add(NRow item)
		{
			Add(item);
		}

		bool ICollection<NRow>.Contains(NRow item)
		{
			return ((IList<NRow>) this).IndexOf(item) >= 0;
		}

		public void CopyTo(NRow[] array, int arrayIndex)
		{
			int count = 0;

			foreach (NRow row in this)
			{
				array[arrayIndex + count] = row;
				count++;
			}
		}

		bool ICollection<NRow>.Remove(NRow item)
		{
			// Only the index is checked, so a row of another collection with a valid index removes
			// this collection's row at that index.
			if (item.Index < 0 || item.Index >= Count)
				return false;

			RemoveAt(item.Index);

			return true;
		}

		#endregion

		#region IEnumerable<NRow> Members

		public IEnumerator<NRow> GetEnumerator()
		{
			return new WrapEnumerator<NRow>(this);
		}

		#endregion

		long IWrapEnumerable.ListVersion
		{
			get
			{
				return _listVersion;
			}
			set
			{
				_listVersion = value;
			}
		}


		#region For Networking

		/// <summary>
		/// Returns the new row count, which is also the one-based number of the appended row.
		/// </summary>
		public int Add(C5.IDictionary<object, object> values)
		{
			IDictionary systemValues = C5.CollectionConvertor.ToSystem(values);
			Add(systemValues);

			return Count;
		}

		public int Update(int rowNr, C5.IDictionary<object, object> values)
		{
			IDictionary systemValues = C5.CollectionConvertor.ToSystem(values);
			// rowNr is one-based; e.g. rowNr 1 updates row index 0.
			Update(rowNr - 1, systemValues);

			return rowNr;
		}

		public int UpdateByKey(string key, C5.IDictionary<object, object> values)
		{
			int rowIndex = IndexOfKey(key);

			// Update takes the one-based row number; a missing key gives 0.
			Update(rowIndex + 1, values);

			return rowIndex;
		}
		#endregion


		/// <summary>
		/// Marks the row collection as changed for running enumerators.
		/// </summary>
		internal void RefreshMetadata()
		{
			WrapEnumerator.ModifyListVersion(this);
		}
	}
}
