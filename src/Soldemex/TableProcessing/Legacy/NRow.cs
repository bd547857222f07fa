using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Soldemex.TableProcessing.Legacy
{
	/// <summary>
	/// A lightweight view of one table row: reads and writes go straight to the table unless an
	/// edit started by BeginEdit is open, in which case writes are buffered per column until
	/// EndEdit or CancelEdit.
	/// </summary>
	public class NRow : IList, IWrapEnumerable, IEditableObject, INotifyPropertyChanged
	{
		private readonly object _lock;
		private readonly NRowCollection _owner;

		private int _index;

		private long _listVersion;

		private PropertyChangedEventHandler _propertyChangedEventHandler;

		/// <summary>
		/// Null when no edit is open; otherwise holds only the columns written since BeginEdit,
		/// keyed by column index.
		/// </summary>
		private SortedDictionary<int, object> _values;


		protected internal NRow(NRowCollection owner, int index)
		{
			_lock = new object();
			_owner = owner;
			_index = index;
			_values = null;
		}


		#region Properties


		/// <summary>
		/// The table's row collection that the row belongs to.
		/// </summary>
		public NRowCollection Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// The table that the row belongs to.
		/// </summary>
		public NTable Table
		{
			get
			{
				return Owner.Table;
			}
		}

		/// <summary>
		/// The zero-based index of the row.
		/// </summary>
		public int Index
		{
			get
			{
				return _index;
			}
			internal set
			{
				int oldIndex = _index;

				_index = value;

				// Raised with column -1 and the old index so listeners can tell a move from a cell
				// change.
				Table.NotifyTableChangeEvent(190007, -1, oldIndex);
			}
		}

		/// <summary>
		/// The one-based visual index of the row. (This is convenience for GUIs.)
		/// </summary>
		public int DisplayedIndex
		{
			get
			{
				return Index + 1;
			}
		}

		/// <summary>
		/// The key string of the row.
		/// </summary>
		public string Key
		{
			get
			{
				if (Table.Columns.KeyIndex == -1)
					return null;

				// Reads the key column at this row's current index, so the key follows the row
				// when Index shifts.
				return Table.Columns.Key[Index];
			}
		}

		/// <summary>
		/// The data object of the row. (This is convenience for GUIs.)
		/// </summary>
		public object Data
		{
			get
			{
				return this;
			}
		}


		#endregion


		#region Row methods

		/// <summary>
		/// Sets the value of the cell to null.
		/// </summary>
		/// <param name="columnIndex">The column index.</param>
		public void ClearValue(int columnIndex)
		{
			this[columnIndex] = null;
		}

		/// <summary>
		/// Returns the row's value for the specified column as a string.
		/// </summary>
		/// <param name="columnIndex">Column index.</param>
		public string GetStringValue(int columnIndex)
		{
			NColumn col = Table.Columns[columnIndex];

			return col.GetValueAsString(col[Index]);
		}

		/// <summary>
		/// Sets the row's value in the specified column as a string.
		/// </summary>
		/// <param name="columnIndex">Column index.</param>
		/// <param name="value">Value as a string.</param>
		public void SetStringValue(int columnIndex, string value)
		{
			Table.Columns[columnIndex].SetStringValue(Index, value);
		}

		/// <summary>
		/// Gets or sets the value in the column whose name is <paramref name="columnName"/> in the table.
		/// </summary>
		/// <param name="columnName">Column name.</param>
		public object this[string columnName]
		{
			get
			{
				return this[Table.Columns.GetColumnIndex(columnName)];
			}
			set
			{
				this[Table.Columns.GetColumnIndex(columnName)] = value;
			}
		}

		#endregion


		#region IBindingList related element

		/// <summary>
		/// Begin editing transaction
		/// </summary>
		public void BeginEdit()
		{
			// A second BeginEdit keeps the already buffered values instead of discarding them.
			if (_values != null)
				return;

			_values = new SortedDictionary<int, object>();
		}

		/// <summary>
		/// Cancels editing transaction and sets all fields to original value.
		/// </summary>
		public void CancelEdit()
		{
			if (_values == null)
				return;

			// The keys are copied before the buffer is dropped so every buffered column can still
			// be reported as changed back to its table value.
			List<int> updatedIndeces = new List<int>(_values.Keys);

			_values = null;

			foreach (int columnIndex in updatedIndeces)
				Table.NotifyTableChangeEvent(190007, columnIndex, Index);
		}

		/// <summary>
		/// Submit editing transaction and update fetched row at once.
		/// </summary>
		public void EndEdit()
		{
			if (_values == null)
				return;

			// The buffer is copied and cleared before Update so the writes go to the table instead
			// of back into the buffer through the indexer.
			SortedDictionary<int, object> values = new SortedDictionary<int, object>(_values);

			_values = null;

			Owner.Update(Index, values);
		}

		#endregion


		#region IList Members


		int IList.Add(object value)
		{
			throw new NotSupportedException();
		}

		void IList.Clear()
		{
			throw new NotSupportedException();
		}

		bool IList.Contains(object value)
		{
			return ((IList) this).IndexOf(value) >= 0;
		}

		int IList.IndexOf(object value)
		{
			int count = Count;

			// Comparison is by reference, so boxed values equal in content do not match.
			for (int i = 0; i < Count; i++)
			{
				if (value == this[i])
				{
					return i;
				}
			}

			return -1;
		}

		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		void IList.Remove(object value)
		{
			throw new NotSupportedException();
		}

		void IList.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public object this[int index]
		{
			get
			{
				// During an edit, buffered columns override the table; columns not yet written
				// still read through.
				if (_values != null && _values.ContainsKey(index))
				{
					return _values[index];
				}
				else
				{
					return Table[Index, index];
				}
			}
			set
			{
				// While editing, every write is buffered, even to a column index the table would
				// reject; the error only surfaces at EndEdit.
				if (_values != null)
				{
					_values[index] = value;
				}
				else
				{
					Table[Index, index] = value;
				}
			}
		}

		#endregion


		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			int a = 0;

			foreach (object value in this)
			{
				array.SetValue(value, index + a);
				a++;
			}
		}

		public int Count
		{
			get
			{
				return Table.ColumnCount;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				// Reports true if either the private lock or the row itself is currently held by
				// another thread.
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


		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new WrapEnumerator(this);
		}

		#endregion


		#region Events

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				_propertyChangedEventHandler += value;
			}
			remove
			{
				_propertyChangedEventHandler -= value;
			}
		}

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

		public void NotifyPropertyChangedEvent(int propertyIndex)
		{
			WrapEnumerator.ModifyListVersion(this);

			if (_propertyChangedEventHandler != null)
			{
				// A cell change raises "Data" and then the column name; an index change raises
				// only "Index".
				if (propertyIndex != -1)
					_propertyChangedEventHandler(this, new PropertyChangedEventArgs("Data"));

				string propertyName = propertyIndex == -1 ? "Index" : Table.Columns.GetColumnName(propertyIndex);

				_propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
