/*
 * Carries out table transfers against native NTable tables for one transaction of a SoldemexLink.
 * Every table name goes through NTable.EnsurePrefix before a cache lookup, and opened tables and
 * their metadata are cached per transaction. Row operations find the table through the
 * "table-name" entry of the request parameters, and updates and deletes match rows by the string
 * form of the key. The value TP.Events(-2) returns at construction is passed back to TP.Events on
 * Commit and on Rollback. The nested iterators read rows through this transaction's cache.
 */
using System;
using System.Collections;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util.Sql;
using C5;

namespace GartaVia.Tableprocessing.Transfer.Link.Napanative
{
	public class SoldemexTransaction : TransactionSkeletonImpl
	{
		private readonly SoldemexLink _owner;

		/// <summary>
		/// SoldemexTableIterator passes these options as request parameters when it reads metadata.
		/// </summary>
		internal readonly IDictionary<string, object> _options;
		/// <summary>
		/// Both caches are keyed by the prefixed table name, and RemoveFromCache drops a name from
		/// both.
		/// </summary>
		private readonly IDictionary<string, NTable> _tableCache;
		private readonly IDictionary<string, TableMetaData> _metadataCache;

		private readonly int _eventStateAtTransactionStart;

		internal SoldemexTransaction(SoldemexLink owner, IDictionary<string, object> options)
		{
			_metadataCache = new HashDictionary<string, TableMetaData>();
			_tableCache = new HashDictionary<string, NTable>();

			_owner = owner;
			_options = options;
			// Read before any table work, so that CleanUp can hand the same value back to
			// TP.Events when the transaction ends.
			_eventStateAtTransactionStart = TP.Events(-2);
		}

		public override void WriteRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras)
		{
			// A missing table throws before any row is touched.
			string tableName = (string) paras.Get("table-name");
			NTable nTable = GetTable(tableName);
			if (nTable == null)
			{
				throw new SoldemexRuntimeException("Table missing: " + tableName);
			}
			TableMetaData metaData = GetTableMetaData(tableName, paras);
			if (metaData.HasKey())
			{
				// For a keyed table, the row with the key is updated, or the row appended when no row
				// has it. For a table without a key, the row is appended.
				string key = Convert.ToString(rowValues.Get(metaData.KeyColumnNames[0]));
				if (nTable.Rows.ContainsKey(key))
					nTable.Rows.UpdateByKey(key, rowValues.ToSystem());
				else
					nTable.Rows.Add(rowValues.ToSystem());
			}
			else
			{
				nTable.Rows.Add(rowValues.ToSystem());
			}
		}

		public override void InsertRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras)
		{
			// Appends without checking the key, unlike WriteRow, which updates a row whose key is
			// already present.
			string tableName = (string) paras.Get("table-name");
			NTable nTable = GetTable(tableName);
			if (nTable == null)
			{
                throw new SoldemexRuntimeException("Table missing: " + tableName);
			}
			nTable.Rows.Add(rowValues.ToSystem());
		}

		public override void UpdateRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras)
		{
			string tableName = (string) paras.Get("table-name");
			TableMetaData metaData = GetTableMetaData(tableName, paras);
			// Only the first key column is used. CreateTable rejects multipart keys, and it stores
			// int keys as strings, so the key value is converted to string.
			String keyName = metaData.KeyColumnNames[0];

			NTable nTable = GetTable(tableName);
			string keyString = Convert.ToString(rowValues.Get(keyName));
			nTable.Rows.UpdateByKey(keyString, rowValues.ToSystem());
		}

		public override void DeleteRows(IIndexed<object> keys, IDictionary<string, object> paras)
		{
			// A missing table is ignored. Each key is converted to a string, the same form
			// WriteRow and UpdateRow use to match rows.
			NTable nTable = GetTable((string) paras.Get("table-name"));
			if (nTable == null)
				return; // Ok even if the table is missing
			System.Collections.Generic.IEnumerator<object> keyIt = keys.GetEnumerator();
			while (keyIt.MoveNext())
			{
				nTable.Rows.RemoveByKey(Convert.ToString(keyIt.Current));
			}
		}

		public override void FlushTable(string tableName, IDictionary<string, object> requestParams)
		{
            throw new NotSupportedException("Not implemented yet");
		}

		public override RowSet GetRowSet(IDictionary<string, object> paras)
		{
			string tableName = (string) paras.Get("table-name");
			// The iterator and the metadata both come from this transaction's caches, so a table
			// created in this transaction is read through the same NTable.
			return new RowSet(new SoldemexTableIterator(this, tableName), paras, GetTableMetaData(tableName, paras));
		}

		public override IEnumerator GetKeyValuesForTable(string tableName, IDictionary<string, object> requestParams)
		{
			TableMetaData metadata = GetTableMetaData(tableName, requestParams);
			if (metadata == null)
				throw new SystemException("Table " + tableName + " not found");
			// A table without a key gives null, not an empty enumerator, so callers must check for
			// null.
			return (metadata.HasKey())
				       ? new SoldemexKeyIterator(this, tableName)
				       : null;
		}

		public override void Commit()
		{
			// CleanUp restores the TP.Events value first; base.Commit then sets Closed.
			CleanUp();
			base.Commit();
		}

		public override void Rollback()
		{
			CleanUp();
			base.Rollback();
		}

		private void CleanUp()
		{
			TP.Events(_eventStateAtTransactionStart);
		}

		public override bool SupportsRollback()
		{
			// Rollback only restores the TP.Events value and closes the transaction; no row change
			// is undone.
			return false;
		}

		public override void CreateTable(TableMetaData metadata, IDictionary<string, object> requestParams)
		{
			// Example: a key column "ID" of type int is replaced at its key position by a string
			// column "ID" that is still a key, so the key 42 is stored as "42". Two key columns
			// throw, and so does a single double key.
			IList<Column> keyCols = metadata.KeyColumns;

			if (keyCols.Count > 1)
				throw new SystemException("Soldemex does not support multipart keys");
			if (keyCols.Count == 1)
			{
				Column k = keyCols[0];
				Type type = k.Type;
				if (!(typeof (string).Equals(type) || typeof (int).Equals(type)))
					throw new SystemException("Illegal key column type " + type.FullName);

				if (typeof (int).Equals(type))
				{
					// Key column is an int.
					// For this we create a key column with string type and force update our metadata as well.
					int idPos = metadata.KeyColumnPositions[0];
					IList<Column> col = new ArrayList<Column>(metadata.Columns);
					Column idCol = col[idPos];
					col[idPos] = new Column(idCol.Name, typeof (string), true);
					metadata = new TableMetaData(metadata.Name, col);
				}
			}

			ITableBuilder tb = _owner.TableBuilder;
			tb.Name = metadata.Name;
			var cols = metadata.Columns.GetEnumerator();
			IList<Column> created = new ArrayList<Column>();
			while (cols.MoveNext())
			{
				Column col = cols.Current;
				Type type = col.Type;
				// Object and DateTime columns are left out of the native table and of the cached
				// metadata.
				if (typeof (object).Equals(type) || typeof (DateTime).Equals(type)) continue;
				tb.AddColumn(col.Name, col.Type, col.Key);
				created.Add(col);
			}
			NTable nTable = tb.Create();
			AddToCache(nTable.Name, nTable);
			// Cached under the prefixed name, listing only the columns actually created.
			_metadataCache.Add(NTable.EnsurePrefix(metadata.Name), new TableMetaData(metadata.Name, created));
		}

		public override void DeleteTable(string tableName, IDictionary<string, object> requestParams)
		{
			tableName = NTable.EnsurePrefix(tableName);
			// A cached table is removed through its NTable, and an uncached one is removed by name
			// through TP.Remove.
			NTable nTable = RemoveFromCache(tableName);
			if (nTable != null)
			{
				nTable.Remove();
			}
			else
			{
				TP.Remove(NTable.EnsurePrefix(tableName));
			}
		}

		public override bool TableExists(string tableName, IDictionary<string, object> requestParams)
		{
			// Opening the table through GetTable also caches it when it is found.
			return(GetTable(tableName) != null);
		}

		public override TableMetaData GetTableMetaData(string tableName, IDictionary<string, object> requestParams)
		{
			tableName = NTable.EnsurePrefix(tableName);
			TableMetaData metadata = _metadataCache.Get(tableName);
			if (metadata != null) return metadata;
			// On a cache miss, metadata is built from the native columns, each native type mapped
			// to its CLR class and its key flag kept, and then cached. A missing table gives null
			// without caching anything.
			NTable nTable = GetTable(tableName);
			if (nTable == null) return null;
			IList<Column> cols = new ArrayList<Column>();
            
			IList<NColumn> columns = nTable.Columns.ToC5();
			foreach (NColumn c in columns)
			{
				cols.Add(new Column(c.Name, NColumnTypeExtensionMethods.GetCorrespondingClass(c.Type), c.IsKey));
			}
			metadata = new TableMetaData(tableName, cols);
			_metadataCache.Add(tableName, metadata);
			return metadata;
		}

		/// <summary>
		/// Checks the cache first and then asks the owning link. Only a found table is cached, so a
		/// missing name is asked for again on every call.
		/// </summary>
		internal NTable GetTable(string name)
		{
			name = NTable.EnsurePrefix(name);
			NTable nTable = _tableCache.Get(name);
			if (nTable != null) return nTable;
			nTable = _owner.GetNTable(name);
			if (nTable != null)
				AddToCache(name, nTable);
			return nTable;
		}

		private NTable RemoveFromCache(string tableName)
		{
			tableName = NTable.EnsurePrefix(tableName);
			NTable nTable;
			_tableCache.Remove(tableName, out nTable);
			_metadataCache.Remove(tableName);
			return nTable;
		}

		private void AddToCache(string tableName, NTable table)
		{
			tableName = NTable.EnsurePrefix(tableName);
			_tableCache.Add(tableName, table);
		}

		#region Iterator class helpers

		/// <summary>
		/// MoveNext only compares the counter with the row count taken at construction. Reading
		/// Current raises the counter and then reads the key at that row, so each MoveNext must be
		/// followed by exactly one read of Current. Example with 3 rows: the reads get rows 1, 2
		/// and 3, and MoveNext then returns false because the counter is 3.
		/// </summary>
		internal class SoldemexKeyIterator : IEnumerator
		{
			private readonly NTable _sourceTable;
			private readonly NStringColumn _keyColumn;
			private readonly int _rowsInSourceTable;
			private int _currentRow;
			private readonly SoldemexTransaction outer_SoldemexTransaction;

			internal SoldemexKeyIterator(SoldemexTransaction soldemexTransaction, string sourceTableName)
			{
				outer_SoldemexTransaction = soldemexTransaction;
				_currentRow = 0;
				_sourceTable = outer_SoldemexTransaction.GetTable(sourceTableName);
				// The row count is fixed here, so rows added later are not visited.
				_rowsInSourceTable = _sourceTable.RowCount;
				_keyColumn = _sourceTable.Columns.Key;
			}

			public object Current
			{
				get
				{
					return _keyColumn.Get(_currentRow = _currentRow + 1);
				}
			}

			public virtual bool MoveNext()
			{
				return _currentRow < _rowsInSourceTable;
			}

			public void Reset()
			{
                throw new NotSupportedException();
			}

			public virtual void Remove()
			{
                throw new NotSupportedException("Not implemented yet");
			}
		}

		internal class SoldemexTableIterator : IEnumerator
		{
			private readonly string[] _columnNames;
			private readonly NTable _sourceTable;
			private readonly int _rowsInSourceTable;
			private int _currentRow;
			private readonly SoldemexTransaction outer_SoldemexTransaction;

			internal SoldemexTableIterator(SoldemexTransaction soldemexTransaction, string sourceTableName)
			{
				outer_SoldemexTransaction = soldemexTransaction;
				_currentRow = 0;
				_sourceTable = outer_SoldemexTransaction.GetTable(sourceTableName);
				_rowsInSourceTable = _sourceTable.RowCount;
				TableMetaData meta = outer_SoldemexTransaction.GetTableMetaData(sourceTableName, outer_SoldemexTransaction._options);
				IList<Column> columns = meta.Columns;
				// Column names follow the metadata order; Current pairs the i-th name with the
				// cell at column position i.
				_columnNames = new string[columns.Count];
				for (int i = 0; i < _columnNames.Length; i++)
				{
					Column col = columns[i];
					_columnNames[i] = col.Name;
				}
			}

			public object Current
			{
				get
				{
					// Each read builds a new dictionary for the row at the counter, using 0-based
					// row and column positions, and then advances the counter, so exactly one read
					// must follow each MoveNext.
					IDictionary<object, object> row = new HashDictionary<object, object>();
					for (int i = 0; i < _columnNames.Length; i++)
					{
						row.Add(_columnNames[i], _sourceTable[_currentRow, i]);
					}
					_currentRow++;
					return row;
				}
			}

			public virtual bool MoveNext()
			{
				return _currentRow < _rowsInSourceTable;
			}

			public void Reset()
			{
				throw new NotSupportedException();
			}

			public virtual void Remove()
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}

		#endregion Iterator class helpers
	}
}
