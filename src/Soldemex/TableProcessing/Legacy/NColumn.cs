using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace Soldemex.TableProcessing.Legacy
{
	/// <summary>
	/// Represents a SOLDEMEX table column.
	/// </summary>
	[Serializable()]
	public abstract class NColumn : IList, IWrapEnumerable
	{
		/// <summary>
		/// Upper bound on the length of a column name.
		/// </summary>
		public const int NAME_MAX_LENGTH = 24;
		#region Fields
		/// <summary>
		/// An index of -1 passed to the constructor is resolved by looking the pointer up in the
		/// owner collection.
		/// </summary>
		private readonly int _columnIndex = -1;
		// gets initialized in contructor 
		private readonly object _lock;
		// gets initialized in contructor 
		private readonly NColumnCollection _owner;
		private readonly NRecord _record;
		private long _listVersion;
		#endregion
		#region Constructor
		/// <summary>
		/// Base of all table columns. Values live in the native record; metadata such as name,
		/// status and formula are read through the owner collection by column index on each access.
		/// </summary>
		protected internal NColumn(NColumnCollection owner, int index, SoldemexPointer soldemexPointer)
		{
			// Every metadata property dereferences Owner, so a column without an owner is rejected
			// at construction.
			if (owner == null)
				throw new ArgumentException("A column must have an owner", "owner");
			_record = (NRecord)soldemexPointer;
			_owner = owner;
			_columnIndex = index;
			// When resolved through the owner, the lookup needs _owner already assigned, so this
			// step must stay after that assignment.
			if (_columnIndex == -1)
				_columnIndex = Owner.IndexOf(soldemexPointer);
			_lock = new object();
		}
		protected internal NColumn(NTable table, SoldemexPointer soldemexPointer) : this(table.Columns, -1, soldemexPointer)
		{
		}
		/// <summary>
		/// Finds the owning table of the native record, then resolves the column index through that
		/// table's column collection.
		/// </summary>
		protected internal NColumn(SoldemexPointer soldemexPointer)
			: this(NTable.Get(DMWrapper.GetRecordOwner(soldemexPointer)), soldemexPointer)
		{
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets the column owner.
		/// </summary>
		/// <value>The column owner.</value>
		public NColumnCollection Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Gets the column name.
		/// </summary>
		/// <value>The column name.</value>
		public string Name
		{
			get
			{
				return Owner.GetColumnName(Index);
			}
		}

		/// <summary>
		/// Gets the table.
		/// </summary>
		/// <value>The table.</value>
		public NTable Table
		{
			get
			{
				return Owner.Table;
			}
		}

		/// <summary>
		/// Gets the column header.
		/// </summary>
		/// <value>The column header.</value>
		public string Header
		{
			get
			{
				return Owner.GetColumnHeader(Index);
			}
		}

		/// <summary>
		/// Gets the column help text.
		/// </summary>
		/// <value>The column help text.</value>
		public string HelpText
		{
			get
			{
				return Owner.GetColumnHelpText(Index);
			}
		}

		/// <summary>
		/// Gets the column type.
		/// </summary>
		/// <value>The column type.</value>
		public NColumnType Type
		{
			get
			{
				return (NColumnType)Record.Type;
			}
		}

		/// <summary>
		/// Gets the type that is used to store data at runtime.
		/// </summary>
		/// <value>The type that is used to store data at runtime.</value>
		public Type RuntimeType
		{
			get
			{
				return Type.GetRuntimeType();
			}
		}

		/// <summary>
		/// Gets a value indicating whether this column is the column key.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this is the column key; otherwise, <c>false</c>.
		/// </value>
		public bool IsKey
		{
			get
			{
				// Only a string column can be the key, even when the owner's key index points at a
				// column of another type.
				return Type == NColumnType.String && Owner.KeyIndex == Index;
			}
		}

		/// <summary>
		/// Gets a value giving information about whether the column has been declared, is toggle, or neither.
		/// </summary>
		/// <value>The definition status.</value>
		public NColumnDefinitionStatus DefinitionStatus
		{
			get
			{
				return Owner.GetColumnDefinitionStatus(Index);
			}
		}

		/// <summary>
		/// Gets the column status.
		/// </summary>
		/// <value>The column status.</value>
		public NColumnStatus Status
		{
			get
			{
				return Owner.GetColumnStatus(Index);
			}
		}

		/// <summary>
		/// Gets the column format.
		/// </summary>
		/// <value>The column format.</value>
		public double Format
		{
			get
			{
				return Owner.GetColumnFormat(Index);
			}
		}
		/// <summary>
		/// Gets the information about the effective number format in which the column values are represented.
		/// </summary>
		public NumberFormatInfo NumberFormatInfo
		{
			get
			{
				return Owner.GetColumnNumberFormat(Index);
			}
		}

		/// <summary>
		/// Gets the column unit.
		/// </summary>
		/// <value>The column unit.</value>
		public int Unit
		{
			get
			{
				return Owner.GetColumnUnit(Index);
			}
		}

		/// <summary>
		/// Gets the column coefficient.
		/// </summary>
		/// <value>The column coefficient.</value>
		public double Coefficient
		{
			get
			{
				return Owner.GetColumnCoefficient(Index);
			}
		}

		/// <summary>
		/// Gets the column check definition.
		/// </summary>
		/// <value>The column check definition.</value>
		public string CheckDefinition
		{
			get
			{
				return Owner.GetColumnCheckDefinition(Index);
			}
		}

		/// <summary>
		/// Gets the column check status.
		/// </summary>
		/// <value>The column check status.</value>
		public int CheckStatus
		{
			get
			{
				return Owner.GetColumnCheckStatus(Index);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column check has values.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the column check has values; otherwise, <c>false</c>.
		/// </value>
		public bool CheckHasValues
		{
			get
			{
				return Owner.GetColumnCheckHasValues(Index);
			}
		}

		/// <summary>
		/// Gets the column check values.
		/// </summary>
		/// <value>The column check values.</value>
		public IList CheckValues
		{
			get
			{
				return Owner.GetColumnCheckValues(Index);
			}
		}

		/// <summary>
		/// Gets the column check values as string list.
		/// </summary>
		/// <value>The column check values.</value>
		public IList<string> CheckStringValues
		{
			get
			{
				return Owner.GetColumnCheckStringValues(Index);
			}
		}

		/// <summary>
		/// Gets the column formula.
		/// This returns the code of the formula language.
		/// </summary>
		/// <value>The column formula.</value>
		public string Formula
		{
			get
			{
				return Owner.GetColumnFormula(Index);
			}
		}

		/// <summary>
		/// Gets the column formula record.
		/// </summary>
		/// <value>The column formula record.</value>
		public NRecord FormulaRecord
		{
			get
			{
				return Owner.GetColumnFormulaRecord(Index);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this column is of toggle definition.
		/// A toggle column is a special column where a formula is attached to, which
		/// is only composed of a toggle directive. The value of the column can always
		/// be changed, but at the next change, the value passes to the next element in
		/// the toggle list. When the last element of the toggle list is reached, the next value
		/// is the first element.
		/// </summary>
		/// <value><c>true</c> if this instance is toggle; otherwise, <c>false</c>.</value>
		public bool IsToggle
		{
			get
			{
				return DefinitionStatus == NColumnDefinitionStatus.Toggle;
			}
		}

		/// <summary>
		/// If this column is a toggle definition, this
		/// gets a list of the values it toggles between.
		/// Otherwise it is <c>null</c> (that is if <see cref="IsToggle"/> is <c>false</c>).
		/// </summary>
		/// <value>The toggle values.</value>
		public object[] ToggleValues
		{
			get
			{
				if (!IsToggle)
					return null;
				// Non-string columns parse each text entry into the column's value type, so the
				// comparisons in the indexer setter run against typed values.
				string[] strValues = ToggleStringValues;
				NColumnType t = Type;
				if (t == NColumnType.String)
					return strValues;
				object[] values = new object[strValues.Length];
				for (int i = 0; i < values.Length; i++)
					values[i] = ParseStringValue(strValues[i]);
				return values;
			}
		}
		public string[] ToggleStringValues
		{
			get
			{
				if (!IsToggle)
					return null;
				// The first six characters of the formula are skipped as the toggle directive, the
				// rest is split on commas, and empty entries are dropped. For a formula such as a
				// six-character directive followed by " a,b,,c", the result is { "a", "b", "c" }.
				return (Formula.Substring(6).Trim().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			}
		}

		/// <summary>
		/// Gets the quantity symbol of the column type.
		/// </summary>
		/// <value>The quantity.</value>
		public string QuantitySymbol
		{
			get
			{
				return Owner.GetColumnType(Index);
			}
		}
		/// <summary>
		/// Gets the quantity of the column type.
		/// </summary>
		/// <value>The quantity.</value>
		public IQuantity Quantity
		{
			get
			{
				return ADExt.GetQuantity(QuantitySymbol);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is writable.
		/// </summary>
		/// <value><c>true</c> if this instance is writable; otherwise, <c>false</c>.</value>
		public bool IsWritable
		{
			get
			{
				return !IsReadOnly;
			}
		}
		/// <summary>
		/// Gets the index of this column inside the collection.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{
			get
			{
				return _columnIndex;
			}
		}

		public NRecord Record
		{
			get
			{
				return _record;
			}
		}

		/// <summary>
		/// Gets the number of values in the column.
		/// </summary>
		/// <value>The size.</value>
		public int Size
		{
			get
			{
				return Record.Size;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column contains duplicate values.
		/// </summary>
		/// <value><c>true</c> if the column has duplicates; otherwise, <c>false</c>.</value>
		public bool HasDuplicates
		{
			get
			{
				return Record.HasDuplicates;
			}
		}

		/// <summary>
		/// Gets the distinct values of the column.
		/// </summary>
		/// <value>The distinct values.</value>
		public object[] DistinctValues
		{
			get
			{
				return Record.DistinctValues;
			}
		}

		/// <summary>
		/// Gets the string representations of the distinct values of the column.
		/// </summary>
		/// <value>The distinct values as strings.</value>
		public string[] DistinctStringValues
		{
			get
			{
				object[] values = DistinctValues;
				string[] strValues = new string[values.Length];
				for (int i = 0; i < values.Length; i++)
					strValues[i] = GetValueAsString(values[i]);
				return strValues;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this column is read-only.
		/// </summary>
		/// <value><c>true</c> if this column is read-only; otherwise, <c>false</c>.</value>
		public bool IsReadOnly
		{
			get
			{
				// A column is read-only when its table is read-only or its status ranks above
				// Writable; the order of the NColumnStatus values matters here.
				return Table.IsReadOnly || Status > NColumnStatus.Writable;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
		public override int GetHashCode()
		{
			// Combines reference identity with the table's hash, so two distinct wrappers of the
			// same column hash differently.
			return base.GetHashCode() ^ (Table.GetHashCode());
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			// base.Equals is reference equality, so the index and handle comparison below only
			// ever runs for the same instance.
			if (!base.Equals(obj)) return false;
			if (!(obj is NColumn)) return false;
			var oCol = (NColumn)obj;
			return oCol.Index == Index && oCol.Table.Handle == Table.Handle;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			// The native type symbol is shown beside the enum name, because the record type may
			// hold a value not defined in NColumnType.
			sb.AppendFormat("{0} [{1}:{2}] ({3}) : ", Name, DefinitionStatus, Status, Owner.GetColumnType(Index));
			try
			{
				// Enum.GetName returns null rather than throwing for an undefined value; the catch
				// handles an argument that is not an NColumnType value.
				sb.Append(Enum.GetName(typeof(NColumnType), Type));
			}
			catch (ArgumentException)
			{
				sb.Append("unknown");
			}
			sb.AppendFormat(" column from table {0}, size {1}.", Table.Name, Size);
			return sb.ToString();
		}
		/// <summary>
		/// Parses the string to retrieve the SOLDEMEX value of the type of this column.
		/// </summary>
		/// <param name="value">The string to parse.</param>
		/// <returns>The SOLDEMEX value.</returns>
		protected abstract object ParseStringValue(string value);

		/// <summary>
		/// Gets the string representation of the specified SOLDEMEX value.
		/// </summary>
		/// <param name="value">The SOLDEMEX value.</param>
		/// <returns>A string representation of the SOLDEMEX value.</returns>
		protected internal abstract string GetValueAsString(object value);

		public abstract void SetStringValue(int rowIndex, string value);

		/// <summary>
		/// Gets the status of a cell in the column given the row index of the column.
		/// </summary>
		/// <param name="rowIndex">The index of the row in the column.</param>
		/// <returns>The value status, which is <see cref="NValueStatus.Given"/> if the column definition status is <see cref="NColumnDefinitionStatus.None"/>.</returns>
		public NValueStatus GetValueStatus(int rowIndex)
		{
			// Columns with no definition report Given for every row without asking the owner.
			if (DefinitionStatus <= NColumnDefinitionStatus.None)
				return NValueStatus.Given;
			return Owner.GetValueStatus(rowIndex, Index);
		}
		/// <summary>
		/// Gets a value indicating whether this instance is the given value at the specified row.
		/// </summary>
		/// <param name="rowIndex">The index of the row in the column.</param>
		/// <returns>
		/// 	<c>true</c> if value is not from definition; otherwise, <c>false</c>.
		/// </returns>
		public bool IsValueModified(int rowIndex)
		{
			// Only declared or toggle columns can hold a value that differs from their definition.
			if (DefinitionStatus < NColumnDefinitionStatus.Declared)
				return false;
			NValueStatus status = GetValueStatus(rowIndex);
			// Values ranking above Given or at or below JustGivingIn count as modified, so this
			// depends on the order of the NValueStatus values.
			return status > NValueStatus.Given || status <= NValueStatus.JustGivingIn;
		}
		/// <summary>
		/// Clears the cell from its original value, leaving the given value at the specified row.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		public void ClearValue(int rowIndex)
		{
			Table.Rows[rowIndex].ClearValue(Index);
		}

		#region IList Members
		int IList.Add(object value)
		{
			throw new NotSupportedException();
		}

		void IList.Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Determines whether [contains] [the specified value].
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>
		/// 	<c>true</c> if [contains] [the specified value]; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(object value)
		{
			return IndexOf(value) >= 0;
		}
		/// <summary>
		/// Returns the index at which the specified value occurs.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The index.</returns>
		public int IndexOf(object value)
		{
			return Record.IndexOf(value);
		}
		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="T:System.Collections.IList"></see> has a fixed size.
		/// </summary>
		/// <returns>true if the <see cref="T:System.Collections.IList"></see> has a fixed size; otherwise, false.</returns>
		public bool IsFixedSize
		{
			// Columns never grow or shrink through this interface, so Add, Insert, Remove and
			// Clear all throw.
			get { return true; }
		}
		void IList.Remove(object value)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Gets or sets the <see cref="System.Object"/> at the specified index.
		/// </summary>
		/// <value></value>
		public object this[int index]
		{
			get
			{
				return Record[index];
			}
			set
			{
				// Toggle columns bypass the table's normal assignment. A value outside the toggle
				// list advances the cell to the next entry and wraps to the first after the last.
				// With values { A, B, C } and the cell at C, any foreign value yields A.
				if (IsToggle)
				{
					if (!IsWritable)
					{
						throw new InvalidOperationException(string.Format("Column \"{0}\" is not writable.", Name));
					}
					object[] values = ToggleValues;
					// A null write selects the first toggle value; with an empty list, null is
					// left and nothing is written.
					if (value == null && values.Length > 0)
						value = values[0];
					if (value != null)
					{
						if (Array.IndexOf(values, value) < 0)
						{
							// value do not belong to values, provide next value
							int curIndex = Array.IndexOf(values, this[index]);
							if (curIndex < 0)
								curIndex = 0;
							else
								curIndex++;
							if (curIndex >= values.Length) curIndex = 0;
							// This check always holds after the wrap above, since values is
							// non-empty whenever value is not null.
							if (curIndex < values.Length)
								value = values[curIndex];
						}
						Record[index] = value;
						// The native table event uses one-based column and row numbers, so both
						// indices are incremented.
						TPWrapper.RaiseTableEvent((SoldemexPointer)190007L, Table.Handle, Index + 1, index + 1);
					}
				}
				else
				{
					// Non-toggle writes go through the table indexer, which applies the table's
					// own checks.
					Table[index, Index] = value;
				}
			}
		}

		void IList.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region ICollection Members
		/// <summary>
		/// Copies the elements of the <see cref="T:System.Collections.ICollection"></see> to an <see cref="T:System.Array"></see>, starting at a particular <see cref="T:System.Array"></see> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"></see> that is the destination of the elements copied from <see cref="T:System.Collections.ICollection"></see>. The <see cref="T:System.Array"></see> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in <paramref name="array"></paramref> at which copying begins.</param>
		public void CopyTo(Array array, int index)
		{
			Record.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="T:System.Collections.ICollection"></see>.
		/// </summary>
		/// <returns>The number of elements contained in the <see cref="T:System.Collections.ICollection"></see>.</returns>
		public int Count
		{
			get { return Size; }
		}

		/// <summary>
		/// Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection"></see> is synchronized (thread safe).
		/// </summary>
		/// <returns>true if access to the <see cref="T:System.Collections.ICollection"></see> is synchronized (thread safe); otherwise, false.</returns>
		public bool IsSynchronized
		{
			get
			{
				// we don't know each objects becomes synchronized...
				if (!System.Threading.Monitor.TryEnter(_lock))
					return true;
				System.Threading.Monitor.Exit(_lock);
				if (!System.Threading.Monitor.TryEnter(this))
					return true;
				System.Threading.Monitor.Exit(this);
				return false;
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"></see>.
		/// </summary>
		/// <returns>An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"></see>.</returns>
		public object SyncRoot
		{
			get { return _lock; }
		}

		#endregion


		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator GetEnumerator()
		{
			return new WrapEnumerator(this);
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

		#endregion

		/// <summary>
		/// Gets the string representation of the SOLDEMEX value in the column at the specified index.
		/// </summary>
		/// <param name="rowIndex">Index of the row in the column.</param>
		/// <returns>
		/// A string representation of the value.
		/// </returns>
		public string GetStringValue(int rowIndex)
		{
			return GetValueAsString(this[rowIndex]);
		}
		/// <summary>
		/// Gets the value at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The value.</returns>
		public object GetValueAt(int index)
		{
			return this[index];
		}
		/// <summary>
		/// Sets the value at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value to add.</param>
		public void SetValueAt(int index, object value)
		{
			this[index] = value;
		}

		/// <summary>
		/// Gets the values as a new <see cref="T:NList"/>
		/// of the specified range.
		/// </summary>
		/// <param name="beginIndex">The index of the first element to get.</param>
		/// <param name="endIndex">The index of the last element to get.</param>
		/// <returns>The new list instance.</returns>
		public IList GetValues(int beginIndex, int endIndex)
		{
			// endIndex is inclusive, so the count is endIndex - beginIndex + 1. For 2 and 5 that
			// is 4 values; an empty column gives GetValues() a count of 0.
			return Record.GetValues(beginIndex, endIndex - beginIndex + 1);
		}
		/// <summary>
		/// Gets the values as a new <see cref="T:NList"/>
		/// of the range which begins at the specified index and 
		/// ends to the end of the col.
		/// </summary>
		/// <param name="beginIndex">The index of the first element to get.</param>
		/// <returns></returns>
		public IList GetValues(int beginIndex)
		{
			return GetValues(beginIndex, Count - 1);
		}
		/// <summary>
		/// Gets the values as a new <see cref="T:NList"/>.
		/// </summary>
		/// <returns></returns>
		public IList GetValues()
		{
			return GetValues(0, Count - 1);
		}

		/// <summary>
		/// Sets the specified range of values in the receiver, starting at
		/// the specified destination index and taking items from the specified
		/// values array.
		/// </summary>
		/// <param name="startIndex">The start index in the receiver.</param>
		/// <param name="values">The values to set.</param>
		/// <param name="beginIndex">The index of the first element in values to start from.</param>
		/// <param name="endIndex">The index of the last element in values to end with.</param>
		public void SetValues(int startIndex, IList values, int beginIndex, int endIndex)
		{
			// Writability is checked once up front, but every cell write still goes through the
			// indexer and its toggle rules.
			if (!IsWritable)
				throw new InvalidOperationException(string.Format("Column \"{0}\" is not writable.", Name));
			var setValueExs = new List<TableAssignValueException>();
			// An endIndex below beginIndex yields a non-positive length, and nothing is written.
			int copyLength = endIndex - beginIndex + 1;
			// Failed cells are collected and thrown together once all cells are tried, so good
			// values stay written even when the call throws. Other exception types stop the loop
			// at once.
			for (int i = 0; i < copyLength; i++)
			{
				var value = values[beginIndex + i];
				try
				{
					this[startIndex + i] = value;
				}
				catch (TableAssignValueException setValueEx)
				{
					setValueExs.Add(setValueEx);
				}
			}

			if (setValueExs.Count > 0)
				throw new TableAssignValuesException(setValueExs);
		}

		/// <summary>
		/// Sets the specified range of values in the receiver, starting at
		/// the specified destination index and taking items from the specified
		/// values array.
		/// </summary>
		/// <param name="startIndex">The start index in the receiver.</param>
		/// <param name="values">The values to set.</param>
		/// <param name="beginIndex">The index of the first element in values to start from.</param>
		public void SetValues(int startIndex, IList values, int beginIndex)
		{
			SetValues(startIndex, values, beginIndex, values.Count - 1);
		}
		/// <summary>
		/// Sets the specified range of values in the receiver, starting at
		/// the specified destination index and taking items from the specified
		/// values array.
		/// </summary>
		/// <param name="startIndex">The start index in the receiver.</param>
		/// <param name="values">The values to set.</param>
		public void SetValues(int startIndex, IList values)
		{
			SetValues(startIndex, values, 0, values.Count - 1);
		}

		/// <summary>
		/// Sets the range of values of this column taking values from the specified
		/// range of values, and starting item index 0.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="beginIndex">The index of the first element in values to start from.</param>
		/// <param name="endIndex">The index of the last element in values to end with.</param>
		public void SetValues(IList values, int beginIndex, int endIndex)
		{
			SetValues(0, values, beginIndex, endIndex);
		}
		/// <summary>
		/// Sets the range of values of this column taking values from the specified
		/// range of values, starting at the specified index.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="beginIndex">The index of the first element in values to start from.</param>
		public void SetValues(IList values, int beginIndex)
		{
			SetValues(0, values, beginIndex, values.Count - 1);
		}
		/// <summary>
		/// Set the values of the array to this column, taking the first item in the
		/// specified array.
		/// </summary>
		/// <param name="values">The values.</param>
		public void SetValues(IList values)
		{
			SetValues(0, values, 0, values.Count - 1);
		}
		public object Get(int index)
		{
			return Record.Get(index);
		}
		#endregion
	}

	/// <summary>
	/// Represents a typed SOLDEMEX table column.
	/// </summary>
	public abstract class NColumn<T> : NColumn, IList<T>
	{
		#region Constructor
		protected internal NColumn(NColumnCollection owner, int index, SoldemexPointer soldemexPointer) : base(owner, index, soldemexPointer)
		{
		}
		protected internal NColumn(NTable table, SoldemexPointer soldemexPointer) : this(table.Columns, -1, soldemexPointer)
		{
		}
		protected internal NColumn(SoldemexPointer soldemexPointer) : base(soldemexPointer)
		{
		}
		#endregion
		public new NRecord<T> Record
		{
			get
			{
				// Throws InvalidCastException if the record's element type is not T.
				return ((NRecord<T>)base.Record);
			}
		}

		/// <summary>
		/// If <see cref="NColumn.HasDuplicates"/> is <c>true</c>,
		/// gets the list of distinct values of this (
		/// values are in the same relative order they have in this); otherwise, this column itself.
		/// </summary>
		/// <value>The distinct values.</value>
		public new T[] DistinctValues
		{
			get { return Record.DistinctValues; }
		}

		#region IList<T> Members

		public new T this[int index]
		{
			get
			{
				return (T)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		void IList<T>.Insert(int index, T item)
		{
			throw new NotSupportedException();
		}

		void IList<T>.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		void ICollection<T>.Add(T item)
		{
			throw new NotSupportedException();
		}

		bool ICollection<T>.Remove(T item)
		{
			throw new NotSupportedException();
		}

		void ICollection<T>.Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Determines the index of a specific item in this instance.
		/// </summary>
		/// <param name="item">The object to locate in this instance.</param>
		/// <returns>
		/// The index of item if found in the list; otherwise, -1.
		/// </returns>
		public new int IndexOf(T item)
		{
			return base.IndexOf(item);
		}

		/// <summary>
		/// Determines whether this instance contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in this instance.</param>
		/// <returns>
		/// true if value is found in this instance; otherwise, false.
		/// </returns>
		public new bool Contains(T item)
		{
			return base.Contains(item);
		}

		/// <summary>
		/// Copies the elements of this instance to an System.Array, starting at a particular System.Array index.
		/// </summary>
		/// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from this instance. The System.Array must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public new void CopyTo(T[] array, int arrayIndex)
		{
			base.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Calls the public typed GetEnumerator, so both enumeration paths use the same typed
		/// enumerator.
		/// </summary>
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Gets the value at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The value.</returns>
		public new T GetValueAt(int index)
		{
			return (T)base.GetValueAt(index);
		}
		/// <summary>
		/// Sets the value at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value to add.</param>
		public void SetValueAt(int index, T value)
		{
			base.SetValueAt(index, value);
		}

		/// <summary>
		/// Gets the values as a new <see cref="T:NList{T}"/>
		/// of the specified range.
		/// </summary>
		/// <param name="beginIndex">The index of the first element to get.</param>
		/// <param name="endIndex">The index of the last element to get.</param>
		/// <returns>The new list instance.</returns>
		public new IList<T> GetValues(int beginIndex, int endIndex)
		{
			return (IList<T>)base.GetValues(beginIndex, endIndex);
		}
		/// <summary>
		/// Gets the values as a new <see cref="T:NList{T}"/>
		/// of the range which begins at the specified index and 
		/// ends to the end of the col.
		/// </summary>
		/// <param name="beginIndex">The index of the first element to get.</param>
		/// <returns></returns>
		public new IList<T> GetValues(int beginIndex)
		{
			return GetValues(beginIndex, this.Size - 1);
		}
		/// <summary>
		/// Gets the values as a new <see cref="T:NList{T}"/>.
		/// </summary>
		/// <returns></returns>
		public new IList<T> GetValues()
		{
			return GetValues(0);
		}
		public new T Get(int index)
		{
			return (T)base.Get(index);
		}

		#region IEnumerable<T> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
		/// </returns>
		public new IEnumerator<T> GetEnumerator()
		{
			return new WrapEnumerator<T>(this);
		}

		#endregion
	}
}
