using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Utils;

namespace Soldemex.TableProcessing.Legacy
{
	/// <summary>
	/// Represents a collection of columns in a table.
	/// </summary>
    public class NColumnCollection : IList, IList<NColumn>, IWrapEnumerable, ICollectionChanged
	{
        private readonly SortedDictionary<int, NColumn> _cachedColumns;
		private readonly object _lock;
        private readonly NTable _owner;
        private NStringRecord _checkDefinitions;
        private NIntegerRecord _checkStatus;
        private double[] _coefficient;
        private CollectionChangedEventHandler _collectionChangedEventHandler;
        private SoldemexPointer[] _columns;
        private int[] _definition_status;
        private NStringRecord _editableColumns;
        private NStringRecord _fixedColumns;
        private double[] _format;
        private NStringRecord _formulas;
        private bool _hasWritableColumns;
        private NStringRecord _headers;
        private NStringRecord _helpTexts;
        private long _listVersion;
        private NStringRecord _names;
        private NumberFormatInfo[] _numberFormat;
        private NIntegerRecord _record91;
        private NIntegerRecord _record99;
        private NStringRecord _types;
        private int[] _unit;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of the collection.</param>
        protected internal NColumnCollection(NTable owner)
        {
			_lock = new object();
			_listVersion = 0L;
			_owner = owner;
			_cachedColumns = new SortedDictionary<int, NColumn>();
		}

        /// <summary>
        /// Derives a column's status from the table metadata. On a combined table every column
        /// starts as Combined, and only columns named in the editable list fall back to Normal and
        /// go through the checks below. Later checks override earlier ones: Key replaces
        /// Calculated, and a fixed column becomes KeyFixed if it is the key, otherwise Fixed.
        /// </summary>
        private NColumnStatus PrivateGetColumnStatus(int index)
        {
            NColumnStatus result = NColumnStatus.Normal;
            if (Table.IsCombined)
            {
                result = NColumnStatus.Combined;
                if (_editableColumns != null && _editableColumns.Contains(_names[index]))
                    result = NColumnStatus.Normal;
            }

            if (result == NColumnStatus.Normal)
            {
                // The values in _record91 are compared against 1-based positions, so the 0-based
                // index is shifted by one here.
                int num = index + 1;
                int definitionStatus = _definition_status[index];
                int num2 = _record91[1];
                // Columns positioned after the count held in _record91[1] are reported as Hidden
                // straight away, so Key, Calculated and Fixed are never applied to them.
                if (num > num2)
                    return NColumnStatus.Hidden;
                // Any definition status above 1 marks a column whose values are produced rather
                // than entered. Plain columns are added with 1, formula columns with 1000 and
                // apply columns with 2000.
                if (definitionStatus > 1)
                    result = NColumnStatus.Calculated;
                // _record91[0] holds the 1-based position of the key column. For example, a value
                // of 3 makes index 2 the key.
                if (num == _record91[0])
                    result = NColumnStatus.Key;
                if (_fixedColumns != null && _fixedColumns.Contains(_names[index]))
                {
                    if (result == NColumnStatus.Key)
                        result = NColumnStatus.KeyFixed;
                    else
                        result = NColumnStatus.Fixed;
                }
            }
            return result;
        }

        internal void RefreshMetadata()
        {
            // The list version is bumped before any array is replaced, so enumerators started on
            // the old layout stop instead of reading arrays that no longer match.
            WrapEnumerator.ModifyListVersion(this);
            _names = (NStringRecord) Table.Description.GetRecordByNumber(1);
            _types = (NStringRecord) Table.Description.GetRecordByNumber(2);
            _formulas = (NStringRecord) Table.Description.GetRecordByNumber(4);
            _headers = (NStringRecord) Table.Description.GetRecordByNumber(6);
            _helpTexts = (NStringRecord) Table.Description.GetRecordByNumber(41);
            _fixedColumns = (NStringRecord) Table.Description.GetRecordByNumber(34);
            _editableColumns = (NStringRecord) Table.Description.GetRecordByNumber(39);
            _record91 = (NIntegerRecord) Table.Description.GetRecordByNumber(91);
            _record99 = (NIntegerRecord) Table.Description.GetRecordByNumber(99);
            // All per-column arrays are sized from the name record and indexed in parallel with
            // it. Every lookup by index relies on these arrays having the same length as _names.
            int recordCount = _names.Count;
            _definition_status = new int[recordCount];
            _unit = new int[recordCount];
            _format = new double[recordCount];
            _coefficient = new double[recordCount];
            _columns = new SoldemexPointer[recordCount];
            _numberFormat = new NumberFormatInfo[recordCount];
            // The native call is skipped for a table without columns, which leaves every array
            // empty.
            if (recordCount > 0)
            {
                // The dimensions are requested by the native call but not kept after it.
                int[] arrayDimensions = new int[recordCount];
                TPWrapper.GetColumnParameters(Table.Handle, recordCount, _definition_status, arrayDimensions, _unit, _format, _coefficient, _columns);
            }
            _checkDefinitions = (NStringRecord) Table.Description.GetRecordByNumber(35);
            _checkStatus = (NIntegerRecord) Table.Description.GetRecordByNumber(36);
            _hasWritableColumns = false;
            // Writability is decided once per refresh. The loop only stops testing statuses after
            // the first column whose numeric status value is below 3, so the result depends on the
            // ordering of the NColumnStatus values.
            for (int i = 0; i < recordCount; i++)
            {
                // A NumberFormatInfo is prepared once per column from its format exponent, so that
                // parsing and printing do not rebuild it for every cell.
                _numberFormat[i] = ConversionUtils.GetNumberFormat(_format[i]);
                if (!_hasWritableColumns && (int) PrivateGetColumnStatus(i) < 3)
                    _hasWritableColumns = true;
            }
            // The cached column objects are dropped last. Wrappers built for the old layout may
            // point at the wrong index or pointer, so they must not survive a refresh.
            _cachedColumns.Clear();
        }

        /// <summary>
        /// Reference to the owner table.
        /// </summary>
        public NTable Table => _owner;

        /// <summary>
        /// Reference to the column with the given index.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Column with the given index.</returns>
        public NColumn this[int index]
		{
			get
            {
                // Metadata is refreshed before the bounds check, because Count and _columns must
                // describe the current layout.
                if (Table.IsStale)
                    Table.RefreshTableMetadata();
                // An index out of range returns null rather than throwing. Callers such as the Key
                // property rely on this when no key exists.
                if (index < 0 || index >= Count)
                    return null;
                // Column wrappers are created lazily and then reused until the next metadata
                // refresh clears the cache.
                if (!_cachedColumns.ContainsKey(index) || (_cachedColumns[index] == null))
                    _cachedColumns[index] = GetColumn(this, index, _columns[index]);
                return _cachedColumns[index];
            }
		}

        /// <summary>
        /// Reference to the column with the given name.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Column associated with the name.</returns>
        public NColumn this[string name]
        {
            get
            {
                int index = IndexOf(name);
                // An unknown name yields null, consistent with the index indexer.
                if (index < 0)
                    return null;
                return this[index];
            }
        }

        /// <summary>
        /// Key column.
        /// </summary>
        public NStringColumn Key
        {
            get
            {
                // KeyIndex is -1 when the table has no key column.
                if (KeyIndex < 0)
                    return null;
                // The key column is always a string column, because the KeyIndex setter rejects
                // any other type.
                return (NStringColumn) this[KeyIndex];
            }
        }

        /// <summary>
        /// Name of the key column.
        /// </summary>
        public string KeyName
        {
            get
            {
                NColumn column = Key;
                if (column == null)
                    return string.Empty;
                return column.Name;
            }
            set
            {
                // The name is resolved case-insensitively, and the actual checks are done by the
                // KeyIndex setter.
                KeyIndex = GetColumnIndex(value);
            }
        }

        /// <summary>
        /// Index of the key column.
        /// </summary>
        public int KeyIndex
        {
            get
            {
                if (Table.IsStale)
                    Table.RefreshTableMetadata();
                // The native index is 1-based. A native result of 0 therefore becomes -1, which
                // this class treats as "no key column".
                return TPWrapper.GetTableKeyColumnIndex(Table.Handle) - 1;
            }
            set
            {
                NColumn column = this[value];
                // Only string columns can serve as the key.
                if (column.Type != NColumnType.String)
                    throw new SoldemexNativeException(NOSErrorCategory.kError, 1004, 19);
                // Key values must be unique, so a column that already holds duplicates is refused
                // before the native call.
                if (column.HasDuplicates)
                    throw new SoldemexNativeException(NOSErrorCategory.kError, 19718, 19);
                string name = column.Name;
                // The key is set by name, with the length passed explicitly to the native side.
                TPWrapper.SetKeyColumn(Table.Handle, name, name.Length);
            }
        }

        /// <summary>
        /// Indicates whether there is (at least one) column that uses "Normal" column status. This information is not always cheaply available. Hence, a true value is returned if there is at least one column that uses "Normal" status but we are not sure whether it is read-only for use at the moment.
        /// </summary>
        public bool HasWritableColumns => _hasWritableColumns;

        /// <summary>
        /// Returns the index of the given column.
        /// </summary>
        /// <param name="name">Name used to identify the column.</param>
        /// <returns>Index of the column with the given name, or -1 if no such column exists.</returns>
        public int IndexOf(string name)
        {
            return GetColumnIndex(name);
        }

        /// <summary>
        /// Returns the index of the given column.
        /// </summary>
        /// <param name="columnPointer">Column object to search for.</param>
        /// <returns>Index of the column, or -1 if the column was not found.</returns>
        public int IndexOf(SoldemexPointer columnPointer)
        {
            // The lookup compares pointers against those read at the last metadata refresh.
            return Array.IndexOf(_columns, columnPointer);
        }

        /// <summary>
        /// Determines whether the collection contains a column.
        /// </summary>
        /// <param name="name">Name to search for.</param>
        /// <returns>True if the collection contains the specified column.</returns>
        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        /// <summary>
        /// Determines whether the collection contains a column.
        /// </summary>
        /// <param name="columnPointer">Column pointer to search for.</param>
        /// <returns>True if the collection contains the specified column.</returns>
        public bool Contains(SoldemexPointer columnPointer)
        {
            return IndexOf(columnPointer) >= 0;
        }

        /// <summary>
        /// Removes the specified column from the table.
        /// </summary>
        /// <param name="name">Column name.</param>
        public void Remove(string name)
        {
            RemoveAt(GetColumnIndex(name));
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="type">Type of the column.</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn Add(string name, NColumnType type, bool hidden)
        {
            // Every structural change first verifies that the table may currently be modified; the
            // check itself is not shown.
            Table.CheckIfTabeIsUsedByST(false);
            // The fifth argument selects the kind of definition. All overloads use 1 for a plain
            // column, 1000 for a formula column and 2000 for an apply column, and the sixth
            // argument carries the formula or table name for that kind.
            NTable.AddTableColumn(Table.Handle, name, 0, (int) type, 1, "", hidden, out int columnIndex, out SoldemexPointer columnPointer);
            // The column is read through the indexer. This refreshes stale metadata and builds the
            // wrapper for the new position.
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="type">Type of the column.</param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn Add(string name, NColumnType type)
        {
            return Add(name, type, false);
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="standardQuantity">Code indicating a standard quantity (column name is created automatically).</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn Add(int standardQuantity, bool hidden)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // With an empty name and a nonzero quantity code, the name comes from the standard
            // quantity. The type argument is 0 in this case.
            NTable.AddTableColumn(Table.Handle, "", standardQuantity, 0, 1, "", hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="standardQuantity">Code indicating a standard quantity (column name is created automatically).</param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn Add(int standardQuantity)
        {
            return Add(standardQuantity, false);
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="quantityName">Text code for the column.</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <returns>Reference to the newly added column.</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Column name is not used for query.")]
        public NColumn Add(string quantityName, bool hidden)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // Quantity names are uppercased to match how column names are stored, so that later
            // lookups by name find the column.
            quantityName = quantityName.ToUpperInvariant();
            NTable.AddTableColumn(Table.Handle, quantityName, 0, 0, 1, "", hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="quantityName">Text code for the column.</param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn Add(string quantityName)
        {
            return Add(quantityName, false);
        }

        /// <summary>
        /// Adds a new numeric column defined by collumn formulas to the table.
        /// The give formula is evaluated for all table rows to produce values for the new column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="type">Type of the column.</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <param name="formula">A Soldemex expression that is evaluated for each table row.
        /// The expression can have references to columns in the table (that are directly used as normal variable references),
        /// as well as numbers, operators, and functions that are all defined in Soldemex Script.
        /// </param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn AddFormula(string name, NColumnType type, bool hidden, string formula)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // The 1000 marker makes the native side treat the last string as a formula evaluated
            // per row.
            NTable.AddTableColumn(Table.Handle, name, 0, (int) type, 1000, formula, hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new numeric column defined by collumn formulas to the table.
        /// The give formula is evaluated for all table rows to produce values for the new column.
        /// </summary>
        /// <param name="standardQuantity">Code indicating a standard quantity (column name is created automatically).</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <param name="formula">A Soldemex expression that is evaluated for each table row.
        /// The expression can have references to columns in the table (that are directly used as normal variable references),
        /// as well as numbers, operators, and functions that are all defined in Soldemex Script.
        /// </param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn AddFormula(int standardQuantity, bool hidden, string formula)
        {
            Table.CheckIfTabeIsUsedByST(false);
            NTable.AddTableColumn(Table.Handle, "", standardQuantity, 0, 1000, formula, hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column defined by collumn formulas to the table.
        /// The give formula is evaluated for all table rows to produce values for the new column.
        /// </summary>
        /// <param name="quantityName">Text code for the column.</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <param name="formula">A Soldemex expression that is evaluated for each table row.
        /// The expression can have references to columns in the table (that are directly used as normal variable references),
        /// as well as numbers, operators, and functions that are all defined in Soldemex Script.
        /// </param>
        /// <returns>Reference to the newly added column.</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Column name is not used for query.")]
        public NColumn AddFormula(string quantityName, bool hidden, string formula)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // The quantity name is uppercased for the same reason as in Add.
            quantityName = quantityName.ToUpperInvariant();
            NTable.AddTableColumn(Table.Handle, quantityName, 0, 0, 1000, formula, hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column defined by applying a routine to the result of another routine to the table.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="type">Type of the column.</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <param name="tableName">
        /// The name of a table that is the "initial value" to apply the reduction procedure of the current
        /// table to determine the column to add.
        /// </param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn AddApply(string name, NColumnType type, bool hidden, string tableName)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // The 2000 marker makes the native side treat the last string as the name of the table
            // to apply.
            NTable.AddTableColumn(Table.Handle, name, 0, (int) type, 2000, tableName, hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column defined by applying a routine to the result of another routine to the table.
        /// </summary>
        /// <param name="standardQuantity">Code indicating a standard quantity (column name is created automatically).</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <param name="tableName">
        /// The name of a table that is the "initial value" to apply the reduction procedure of the current
        /// table to determine the column to add.
        /// </param>
        /// <returns>Reference to the newly added column.</returns>
        public NColumn AddApply(int standardQuantity, bool hidden, string tableName)
        {
            Table.CheckIfTabeIsUsedByST(false);
            NTable.AddTableColumn(Table.Handle, "", standardQuantity, 0, 2000, tableName, hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Adds a new column defined by applying a routine to the result of another routine to the table.
        /// </summary>
        /// <param name="quantityName">Text code for the column.</param>
        /// <param name="hidden">Indicates whether the column is hidden.</param>
        /// <param name="tableName">
        /// The name of a table that is the "initial value" to apply the reduction procedure of the current
        /// table to determine the column to add.
        /// </param>
        /// <returns>Reference to the newly added column.</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Column name is not used for query.")]
        public NColumn AddApply(string quantityName, bool hidden, string tableName)
        {
            Table.CheckIfTabeIsUsedByST(false);
            quantityName = quantityName.ToUpperInvariant();
            NTable.AddTableColumn(Table.Handle, quantityName, 0, 0, 2000, tableName, hidden, out int columnIndex, out SoldemexPointer columnPointer);
            return this[columnIndex];
        }

        /// <summary>
        /// Changes the layout of the column.
        /// </summary>
        /// <param name="columnIndex">The index of which the column is to be moved.</param>
        /// <param name="newColumnIndex">The new index of the column.</param>
        public void SetColumnIndex(int columnIndex, int newColumnIndex)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // Columns are moved by native index. Cached wrappers are refreshed only through the
            // metadata refresh.
            NTable.MoveTableColumn(Table.Handle, columnIndex, newColumnIndex);
        }

        /// <summary>
        /// Changes the layout of the column.
        /// </summary>
        /// <param name="columnName">The name of which the column is to be moved.</param>
        /// <param name="newColumnIndex">The new index of the column.</param>
        public void SetColumnIndex(string columnName, int newColumnIndex)
        {
            // An unknown name gives -1, which is passed on to the native move unchanged.
            int index = GetColumnIndex(columnName);
            SetColumnIndex(index, newColumnIndex);
        }

        /// <summary>
        /// Returns the index of a column from its name.
        /// </summary>
        /// <param name="name">Name used to identify the column.</param>
        /// <returns>0-based index of the column.</returns>
        /// <remarks>The search is case insensitive.</remarks>
        public int GetColumnIndex(string name)
        {
            // This method refreshes the collection's own metadata rather than the whole table,
            // unlike the other accessors.
            if (Table.IsStale)
                RefreshMetadata();
            // Column names are stored in uppercase and soldemex converts table queries to uppercase.

            if (!_names.Contains(name.ToUpperInvariant()))
                return -1;
            return _names.IndexOf(name.ToUpperInvariant());
        }

        /// <summary>
        /// Returns the name of a column from its index.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Name of column.</returns>
        public string GetColumnName(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return _names[index];
        }

        /// <summary>
        /// Returns the definition status for a column (simple, algebraic, variable).
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Definition status.</returns>
        public NColumnDefinitionStatus GetColumnDefinitionStatus(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return (NColumnDefinitionStatus) _definition_status[index];
        }

        /// <summary>
        /// Returns the definition status for a column (simple, algebraic, variable).
        /// </summary>
        /// <param name="name">Name used to identify the column.</param>
        /// <returns>Definition status.</returns>
        public NColumnDefinitionStatus GetColumnDefinitionStatus(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnDefinitionStatus(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the status (editable, calculated, hidden, ...) for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Column status.</returns>
        public NColumnStatus GetColumnStatus(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return PrivateGetColumnStatus(index);
        }

        /// <summary>
        /// Returns the status (editable, calculated, hidden, ...) for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Column status.</returns>
        public NColumnStatus GetColumnStatus(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnStatus(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the header for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Header string.</returns>
        public string GetColumnHeader(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            // An empty or absent header falls back to the column name, so a header is never blank
            // while a name exists.
            if (((SoldemexPointer) _headers == SoldemexPointer.None) || (_headers[index] == ""))
                return GetColumnName(index);
            return _headers[index];
        }

        /// <summary>
        /// Returns the header for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Header string.</returns>
        public string GetColumnHeader(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnHeader(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the help text for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Help text.</returns>
        public string GetColumnHelpText(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            // When the table has no help text record at all, an empty string is returned for every
            // column.
            if ((SoldemexPointer) _helpTexts == SoldemexPointer.None)
                return "";
            return _helpTexts[index];
        }

        /// <summary>
        /// Returns the help text for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Help text.</returns>
        public string GetColumnHelpText(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnHelpText(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the type string (usually, a unit) for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Type string.</returns>
        public string GetColumnType(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            // An empty or absent type string falls back to the column name, just as headers do.
            if (((SoldemexPointer) _types == SoldemexPointer.None) || (_types[index] == ""))
                return GetColumnName(index);
            return _types[index];
        }

        /// <summary>
        /// Returns the type string (usually, a unit) for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Type string.</returns>
        public string GetColumnType(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            int index = GetColumnIndex(name);
            // This overload repeats the index version's fallback after resolving the name.
            if (((SoldemexPointer) _types == SoldemexPointer.None) || (_types[index] == ""))
                return GetColumnName(index);
            return _types[index];
        }

        /// <summary>
        /// Returns the number format for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Exponent of the format (e.g. 2.0 means 100).</returns>
        public double GetColumnFormat(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return _format[index];
        }

        /// <summary>
        /// Returns the number format for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Exponent of the format (e.g. 2.0 means 100).</returns>
        public double GetColumnFormat(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnFormat(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the coefficient for the column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Coefficient of the column value (e.g. 0.01 means that value is half as compared to 0.02) used mainly in termos of measure units.</returns>
        public double GetColumnCoefficient(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return _coefficient[index];
        }

        /// <summary>
        /// Returns the coefficient for the column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Coefficient of the column value (e.g. 0.01 means that value is half as compared to 0.02) used mainly in termos of measure units.</returns>
        public double GetColumnCoefficient(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnCoefficient(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the unit index for the column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Unit index.</returns>
        public int GetColumnUnit(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return _unit[index];
        }

        /// <summary>
        /// Returns the unit index for the column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Unit index.</returns>
        public int GetColumnUnit(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnUnit(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the status for a column value.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        /// <param name="columnIndex">Column index.</param>
        /// <returns>Cell status.</returns>
        public NValueStatus GetValueStatus(int rowIndex, int columnIndex)
        {
            // Cell statuses are stored in one record per column, numbered 90000 plus the 1-based
            // column index. For example, column 0 uses record 90001 and column 4 uses record
            // 90005.
            NIntegerRecord record = (NIntegerRecord) Table.Description.GetRecordByNumber(90000 + columnIndex + 1);
            // A column without a status record reports every cell as Calculated.
            if (record == null)
                return NValueStatus.Calculated;
            return (NValueStatus) record[rowIndex];
        }

        /// <summary>
        /// Returns the number formatting for a column.
        /// </summary>
        /// <param name="index">Column index.</param>
        /// <returns>Column number format.</returns>
        public NumberFormatInfo GetColumnNumberFormat(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return _numberFormat[index];
        }

        /// <summary>
        /// Returns the number formatting for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Column number format.</returns>
        public NumberFormatInfo GetColumnNumberFormat(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnNumberFormat(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the column check definition.
        /// </summary>
        /// <param name="index">Column index.</param>
        /// <remarks>
        /// Column checks are used to evaluate whether a column contains permitted values upon saving
        /// (and this information is either ignored or displayed in the user interface).
        /// </remarks>
        /// <returns>Check definition expression.</returns>
        public string GetColumnCheckDefinition(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            // With no check record, null is returned rather than an empty string. Callers test
            // with IsNullOrEmpty.
            if (_checkDefinitions == null)
                return null;
            return _checkDefinitions[index];
        }

        /// <summary>
        /// Returns the column check definition.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <remarks>
        /// Column checks are used to evaluate whether a column contains permitted values upon saving
        /// (and this information is either ignored or displayed in the user interface).
        /// </remarks>
        /// <returns>Check definition expression.</returns>
        public string GetColumnCheckDefinition(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnCheckDefinition(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the check status for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <remarks>
        /// Column checks are used to evaluate whether a column contains permitted values upon saving
        /// (and this information is either ignored or displayed in the user interface).
        /// </remarks>
        /// <returns>Status of the check.</returns>
        public int GetColumnCheckStatus(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            // With no check status record, 0 is reported for every column.
            if (_checkStatus == null)
                return 0;
            return _checkStatus[index];
        }

        /// <summary>
        /// Returns the check status for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <remarks>
        /// Column checks are used to evaluate whether a column contains permitted values upon saving
        /// (and this information is either ignored or displayed in the user interface).
        /// </remarks>
        /// <returns>Status of the check.</returns>
        public int GetColumnCheckStatus(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnCheckStatus(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns true if the column has a non-empty check definition (i.e. has permitted value restrictions).
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <remarks>
        /// Column checks are used to evaluate whether a column contains permitted values upon saving
        /// (and this information is either ignored or displayed in the user interface).
        /// </remarks>
        /// <returns>Boolean indicating whether a check definition exists for the column.</returns>
        public bool GetColumnCheckHasValues(int index)
        {
            string checkDefinition = GetColumnCheckDefinition(index);
            if (string.IsNullOrEmpty(checkDefinition))
                return false;
            // The definition is passed with a trailing space appended, and only a result of
            // exactly 1 counts as having values.
            return ADWrapper.CheckCriterion(checkDefinition + " ") == 1;
        }

        /// <summary>
        /// Returns true if the column has a non-empty check definition (i.e. has permitted value restrictions).
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <remarks>
        /// Column checks are used to evaluate whether a column contains permitted values upon saving
        /// (and this information is either ignored or displayed in the user interface).
        /// </remarks>
        /// <returns>Boolean indicating whether a check definition exists for the column.</returns>
        public bool GetColumnCheckHasAlternatives(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnCheckHasValues(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the permitted values for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <remarks>
        /// If column checks have been used to specify that the column can
        /// have only certain values, this method will return a list of all permitted values for the column.
        /// </remarks>
        /// <returns>All permitted values for the column.</returns>
        public IList GetColumnCheckValues(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            object[] result = null;
            if (GetColumnCheckHasValues(index))
            {
                // A temporary description is created with Overwrite, so that an earlier one with
                // the same name is replaced. It is disposed at the end of the block, so the values
                // must be copied out before then.
                using (NDescription description = NDescription.Create(string.Format("TABLE_{0:D12}_COLUMN_{0:D12}_CHECK_VALUES", Table.Description.SoldemexPointer, index), NDescriptionCreateOptions.Overwrite))
                {
                    int valueCount;
                    // The value record is created with the column's own type, so the criterion
                    // values arrive as int, double or string.
                    NRecord valuesRecord = description.CreateRecord((NRecordType) this[index].Type);
                    ADWrapper.GetCriterionValues(GetColumnCheckDefinition(index), (SoldemexPointer) valuesRecord, out valueCount);
                    if (valueCount > 0)
                    {
                        // The values are copied into managed objects, because the record goes away
                        // with the description.
                        result = new object[valueCount];
                        for (int i = 0; i < valueCount; i++)
                            result[i] = valuesRecord[i];
                        // The permitted values are returned in ascending order of their own type.
                        Array.Sort(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the permitted values for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <remarks>
        /// If column checks have been used to specify that the column can
        /// have only certain values, this method will return a list of all permitted values for the column.
        /// </remarks>
        /// <returns>All permitted values for the column.</returns>
        public IList GetColumnCheckValues(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnCheckValues(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the permitted values for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <remarks>
        /// If column checks have been used to specify that the column can
        /// have only certain values, this method will return a list of all permitted values for the column.
        /// The values are returned as strings.
        /// </remarks>
        /// <returns>All permitted values for the column.</returns>
        public IList<string> GetColumnCheckStringValues(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            string[] result = null;
            // Null propagates: with no permitted values, this method also returns null.
            IList checkValues = GetColumnCheckValues(index);
            if (checkValues != null)
            {
                NColumn column = this[index];
                NColumnType columnType = column.Type;
                result = new string[checkValues.Count];
                for (int i = 0; i < checkValues.Count; i++)
                {
                    // Each value is formatted with the column's own conversion, so numbers use the
                    // column's number format.
                    result[i] = column.GetValueAsString(checkValues[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the permitted values for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <remarks>
        /// If column checks have been used to specify that the column can
        /// have only certain values, this method will return a list of all permitted values for the column.
        /// The values are returned as strings.
        /// </remarks>
        /// <returns>All permitted values for the column.</returns>
        public IList<string> GetColumnCheckStringValues(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnCheckStringValues(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the formula for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <remarks>
        /// If the column has been defined by a column formula, i.e. it's not a normal 
        /// column, this method will return the column formula; the user can edit this
        /// formula to change how the values for the column are calculated.
        /// </remarks>
        /// <returns>Column formula.</returns>
        public string GetColumnFormula(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            // A table without a formula record reports an empty formula for every column.
            if (_formulas == null)
                return "";
            return _formulas[index];
        }

        /// <summary>
        /// Returns the formula for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <remarks>
        /// If the column has been defined by a column formula, i.e. it's not a normal 
        /// column, this method will return the column formula; the user can edit this
        /// formula to change how the values for the column are calculated.
        /// </remarks>
        /// <returns>Column formula.</returns>
        public string GetColumnFormula(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnFormula(GetColumnIndex(name));
        }

        /// <summary>
        /// Returns the column formula record for a column.
        /// </summary>
        /// <param name="index">Index of the column.</param>
        /// <returns>Column formula record, or null if the column doesn't have any column formulas.</returns>
        public NRecord GetColumnFormulaRecord(int index)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            int definitionStatus = (int) GetColumnDefinitionStatus(index);
            // Only definition statuses from 101 to 199 have a formula record. Any other status, or
            // a missing _record99, yields null.
            if ((_record99 == null) || (definitionStatus <= 100) || (definitionStatus >= 200))
                return null;
            // The slot is the definition status minus 101, and it holds a pointer that is cast to
            // a record. For example, status 101 reads slot 0 and status 105 reads slot 4.
            return (NRecord) ((SoldemexPointer)_record99[definitionStatus - 101]);
        }

        /// <summary>
        /// Returns the column formula record for a column.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <returns>Column formula record, or null if the column doesn't have any column formulas.</returns>
        public NRecord GetColumnFormulaRecord(string name)
        {
            if (Table.IsStale)
                Table.RefreshTableMetadata();
            return GetColumnFormulaRecord(GetColumnIndex(name));
        }

        #region ICollection Members
        
        /// <summary>
        /// Number of columns in the collection.
        /// </summary>
        public int Count
		{
			get
            {
                if (Table.IsStale)
                    Table.RefreshTableMetadata();
                // The name record defines the column count, and all the parallel arrays share its
                // length.
                return _names.Count;
            }
		}

		/// <summary> 
		/// Always returns true.
		/// </summary>
		public bool IsReadOnly
		{
			get { return true; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
            return GetEnumerator();
		}

        int IList.Add(object value)
        {
            ((ICollection<NColumn>) this).Add((NColumn) value);
            // Add through this interface always throws NotSupportedException before an index is
            // computed.
            return ((IList<NColumn>) this).IndexOf((NColumn) value);
        }

        /// <summary>
        /// Determines whether the collection contains a specific column.
        /// </summary>
        /// <param name="value">The object to locate in the collection</param>
        /// <returns>true if value is found; otherwise, false.</returns>
        bool IList.Contains(object value)
        {
            return ((ICollection<NColumn>) this).Contains((NColumn) value);
        }
        
        /// <summary>
        /// Returns the index of a column in the collection.
        /// </summary>
        /// <param name="value">Column to find the index for.</param>
        /// <returns>
        /// Zero-based index of the value in the collection, or -1 if the item was not found.
        /// </returns>
        int IList.IndexOf(object value)
        {
            // The index comes from the column object itself, not from a search.
            return ((IList<NColumn>) this).IndexOf((NColumn) value);
        }

        void IList.Insert(int index, object value)
        {
            ((IList<NColumn>) this).Insert(index, (NColumn) value);
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsFixedSize
        {
            get { return true; }
        }

        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        void IList.Remove(object value)
        {
            ((ICollection<NColumn>) this).Remove((NColumn) value);
        }

        void IList.Clear()
        {
            Clear();
        }

        object IList.this[int index]
        {
            get { return ((IList<NColumn>) this)[index]; }
            set { ((IList<NColumn>) this)[index] = (NColumn) value; }
        }

        /// <summary>
        /// Copies the complete collection to compatible one-dimensional array, starting at the specified target index.
        /// </summary>
        /// <param name="array">Target array.</param>
        /// <param name="index">Starting index.</param>
        public void CopyTo(Array array, int index)
        {
            // Count is read once, so the array is filled for the layout at the time of the call.
            int count = Count;
            for (int i = 0; i < count; i++)
                array.SetValue(this[i], index + i);
        }

		/// <summary> 
		/// Indicates whether the collection is currently locked by another thread.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
			    // The collection counts as locked if either the private lock or the instance
			    // itself is held by another thread. Each lock is released immediately after a
			    // successful probe.
			    if (!Monitor.TryEnter(_lock))
			        return true;
			    Monitor.Exit(_lock);
                if (!Monitor.TryEnter(this))
                    return true;
                Monitor.Exit(this);
                return false;
			}
		}

		/// <summary>
		/// Basic object thread synchronisation.
		/// </summary>
		public object SyncRoot => _lock;

	    #endregion

		#region ICollectionChanged Members

		/// <summary>
		/// Collection changed event.
		/// </summary>
		public event CollectionChangedEventHandler CollectionChanged
		{
		    add { _collectionChangedEventHandler += value; }
		    remove { _collectionChangedEventHandler -= value; }
		}

		/// <summary>
		/// Notifies that collection has changed.
		/// </summary>
		/// <param name="action">Change action that has occurred.</param>
		/// <param name="index">Index of the change.</param>
		public void NotifyCollectionChangedEvent(CollectionChangedAction action, int index)
		{
            // The version is bumped before the handlers run, so enumerators already in progress
            // see the change even if a handler throws.
            WrapEnumerator.ModifyListVersion(this);
            if (_collectionChangedEventHandler != null)
                _collectionChangedEventHandler(this, new CollectionChangedEventArgs(action, index));
		}

        #endregion

        #region IList<NColumn> Members

        int IList<NColumn>.IndexOf(NColumn item)
        {
            // A column created with index -1 through the table or pointer constructors reports -1
            // here and is therefore not contained.
            return item.Index;
        }

        void IList<NColumn>.Insert(int index, NColumn item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the column at the given index.
        /// </summary>
        /// <param name="index">Index of the column to be removed.</param>
        public void RemoveAt(int index)
        {
            Table.CheckIfTabeIsUsedByST(false);
            // An out-of-range index is rejected before the native call. The reported parameter
            // name is "columnIndex".
            if ((index < 0) || (index >= Count))
                throw new ArgumentException("Invalid column index.", "columnIndex");
            NTable.DeleteTableColumn(Table.Handle, index);
        }

        NColumn IList<NColumn>.this[int index]
        {
            get { return this[index]; }
            set
            {
                // Both branches end in members that throw NotSupportedException, so setting an
                // element always fails.
                if (index < Count)
                    ((IList<NColumn>) this).Insert(index, value);
                else
                    ((ICollection<NColumn>) this).Add(value);
            }
        }

        #endregion

        #region ICollection<NColumn> Members

        void ICollection<NColumn>.Add(NColumn item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes all columns from the collection.
        /// </summary>
        public void Clear()
        {
            // Count is evaluated again on every pass, and index 0 is removed each time, until the
            // table reports no columns.
            while (Count > 0)
                RemoveAt(0);
        }

        bool ICollection<NColumn>.Contains(NColumn item)
        {
            return ((IList<NColumn>) this).IndexOf(item) >= 0;
        }

        /// <summary>
        /// Copies the elements to an array, starting at a particular index.
        /// </summary>
        /// <param name="array">Target array.</param>
        /// <param name="arrayIndex">Index in the array to start copying to.</param>
        public void CopyTo(NColumn[] array, int arrayIndex)
        {
            int n = 0;
            // Copying goes through the enumerator, so a change to the collection during the copy
            // stops it.
            foreach (NColumn item in this)
            {
                array[arrayIndex + n] = item;
                n++;
            }
        }

        bool ICollection<NColumn>.Remove(NColumn item)
        {
            throw new NotSupportedException();
        }
		#endregion

        #region IEnumerable<NColumn> Members

        /// <summary>
        /// Returns a typed enumerator for the collection of columns.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<NColumn> GetEnumerator()
        {
            // The enumerator tracks ListVersion, and a refresh or change notification increments
            // it.
            return new WrapEnumerator<NColumn>(this);
        }

        #endregion

		#region ListVersion proprety

		/// <summary>
		/// Version number of the list (used for MoveNext).
		/// </summary>
		long IWrapEnumerable.ListVersion
		{
			get => _listVersion;
		    set { _listVersion = value; }
		}

	    #endregion

        #region Internal utilities

        /// <summary>
        /// Creates a single column object.
        /// </summary>
        /// <param name="columns">Owner of the new column.</param>
        /// <param name="index">Index of the column in the owner collection.</param>
        /// <param name="soldemexPointer">SoldemexPointer to the column in Soldemex.</param>
        /// <returns>Column object.</returns>
        protected internal static NColumn GetColumn(NColumnCollection columns, int index, SoldemexPointer soldemexPointer)
        {
            // The wrapper class is chosen from the native record type of the column storage. Any
            // type other than integer, double or string throws.
            NColumnType columnType = (NColumnType) DMWrapper.GetRecordType(soldemexPointer);
            switch (columnType)
            {
                case NColumnType.Integer:
                    return new NIntegerColumn(columns, index, soldemexPointer);
                case NColumnType.Double:
                    return new NDoubleColumn(columns, index, soldemexPointer);
                case NColumnType.String:
                    return new NStringColumn(columns, index, soldemexPointer);
                default:
                    throw new ApplicationException(string.Format("Invalid column type identifier '{0}'.", columnType));
            }
        }
		#endregion
    }

    /// <summary>
    /// Floating-point column in a table.
    /// </summary>
    /// <remarks>
    /// Soldemex floating-point columns are exposed as <see cref="double">double</see> values.
    /// </remarks>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double")]
    public class NDoubleColumn : NColumn<double>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of the column.</param>
        /// <param name="index">Index of the column.</param>
        /// <param name="soldemexPointer">SoldemexPointer to the column's value storage.</param>
        protected internal NDoubleColumn(NColumnCollection owner, int index, SoldemexPointer soldemexPointer) : base(owner, index, soldemexPointer) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="table">Owner table of the column.</param>
        /// <param name="soldemexPointer">SoldemexPointer to the column's value storage.</param>
        protected internal NDoubleColumn(NTable table, SoldemexPointer soldemexPointer) : this(table.Columns, -1, soldemexPointer) { }

        /// <summary>
        /// Constructor that can be used when accessing records through tables is not required (e.g. reading a record).
        /// </summary>
        /// <param name="soldemexPointer">SoldemexPointer to the table column.</param>
        protected internal NDoubleColumn(SoldemexPointer soldemexPointer) : base(soldemexPointer) { }

        /// <summary>
        /// Reference to the underlying record.
        /// </summary>
        public NDoubleRecord Record => (NDoubleRecord) base.Record;

        /// <summary>
        /// Parses a string value to column value type.
        /// </summary>
        /// <param name="value">String to be parsed.</param>
        /// <returns>Parsed value.</returns>
        protected override object ParseStringValue(string value)
        {
            // Parsing accepts float syntax in the column's own number format, not the current
            // culture's.
            return double.Parse(value, NumberStyles.Float, NumberFormatInfo);
        }

        /// <summary>
        /// Converts a column value to string.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <returns>String representation of the value.</returns>
        protected internal override string GetValueAsString(object value)
        {
            return ConversionUtils.ToString((double) value, NumberFormatInfo);
        }

        /// <summary>
        /// Sets the string value of a cell in the column.
        /// </summary>
        /// <param name="rowIndex">Index of the row in the owner table.</param>
        /// <param name="value">Value to be set.</param>
        public override void SetStringValue(int rowIndex, string value)
        {
            // An asterisk or an empty string clears the cell instead of storing a value.
            if ((value == "*") || (string.IsNullOrEmpty(value)))
                ClearValue(rowIndex);
            else
                Table[rowIndex, Index] = ConversionUtils.ToDouble(value, NumberFormatInfo);
        }
    }

    /// <summary>
    /// Integer column in a table.
    /// </summary>
    /// <remarks>
    /// Soldemex integer columns are exposed as <see cref="int">int</see> values.
    /// </remarks>
    public class NIntegerColumn : NColumn<int>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of the column.</param>
        /// <param name="index">Index of the column.</param>
        /// <param name="soldemexPointer">SoldemexPointer to the column's value storage.</param>
        protected internal NIntegerColumn(NColumnCollection owner, int index, SoldemexPointer soldemexPointer) : base(owner, index, soldemexPointer) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="table">Owner table of the column.</param>
        /// <param name="soldemexPointer">SoldemexPointer to the column's value storage.</param>
        protected internal NIntegerColumn(NTable table, SoldemexPointer soldemexPointer) : this(table.Columns, -1, soldemexPointer) { }

        /// <summary>
        /// Constructor that can be used when accessing records through tables is not required (e.g. reading a record).
        /// </summary>
        /// <param name="soldemexPointer">SoldemexPointer to the table column.</param>
        protected internal NIntegerColumn(SoldemexPointer soldemexPointer) : base(soldemexPointer) { }

        /// <summary>
        /// Reference to the underlying record.
        /// </summary>
        public NIntegerRecord Record => (NIntegerRecord) base.Record;
        /// <summary>
        /// Values are read through the record's long accessors. Range checks on the index are left
        /// to the record.
        /// </summary>
        public long GetValueAsLong(int index) => Record.GetValueAsLong(index);
        public long[] GetValuesAsLong() => Record.GetValuesAsLong();
        public long[] GetValuesAsLong(int startIndex, int count) => Record.GetValuesAsLong(startIndex, count);
        protected override object ParseStringValue(string value) => int.Parse(value, NumberStyles.Integer, NumberFormatInfo);
        protected internal override string GetValueAsString(object value) => ConversionUtils.ToString((int) value, NumberFormatInfo);

        /// <summary>
        /// Sets the string value of a cell in the column.
        /// </summary>
        /// <param name="rowIndex">Index of the row in the owner table.</param>
        /// <param name="value">Value to be set.</param>
        public override void SetStringValue(int rowIndex, string value)
        {
            // An asterisk or an empty string clears the cell, just as for double columns. Any
            // other text is converted with the column's number format.
            if ((value == "*") || string.IsNullOrEmpty(value))
                ClearValue(rowIndex);
            else
                Table[rowIndex, Index] = ConversionUtils.ToInt(value, NumberFormatInfo);
        }
    }
}
