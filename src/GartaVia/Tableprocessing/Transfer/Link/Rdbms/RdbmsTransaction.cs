/*
 * Transfers table data over one ODBC connection inside a single transaction. Rows are inserted,
 * updated or deleted through cached parameterized commands, tables are created, emptied or
 * dropped, and tables or free queries are read back as row sets. StatementManager keeps one
 * StatementTuple per table and column set, and each tuple builds its insert, update and delete
 * commands lazily on the shared connection and transaction. A tuple is created only after
 * GetTableMetaData has run for its table, and that call also fills the per-table provider-type map
 * that PerformDBOperation reads. Commit runs pending batches, disposes the cached commands,
 * commits and then closes the connection.
 */
using System;
using System.Collections;
using Soldemex.Util;
using Soldemex.Util.Sql;
using C5;
using System.Data.Odbc;
using System.Data;
using System.Diagnostics;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
using DB = Soldemex.Util.Sql.DatabaseMetaData;
using SCG = System.Collections.Generic;

namespace GartaVia.Tableprocessing.Transfer.Link.Rdbms
{
    /// <summary>
    /// Holds the connection, the transaction begun on it and the batch flag for the whole life of
    /// the object, and every command it creates is bound to that connection and transaction.
    /// </summary>
    public class RdbmsTransaction : TransactionSkeletonImpl
    {
        private const int COL_NAME_INDEX  = 4;
        private const int COL_DATATYPE_INDEX = 5;

        private readonly RdbmsLink _owner;
        /// <summary>
        /// Read once in the constructor, then passed to every tuple operation; it also decides
        /// whether Commit calls ExecuteBatch first.
        /// </summary>
        private readonly Boolean _batchMode;

        private readonly StatementManager _statementManager;
        private OdbcConnection _connection;
        private readonly OdbcTransaction _transaction;

        /// <summary>
        /// Maps each table name to a map from column name to ODBC provider type, filled by
        /// GetTableMetaData; PerformDBOperation consults it when turning a "null" string into SQL
        /// NULL, and a column missing from it raises an error there.
        /// </summary>
        private readonly IDictionary<string,IDictionary<string, int?>> _jdbcColumnTypes;

        /// <summary>
        /// The transfer options must hold "transaction-isolation" and "batch-mode"; the transaction
        /// is started here, so it is already open before any row is written.
        /// </summary>
        internal RdbmsTransaction(RdbmsLink owner, OdbcConnection con, IDictionary<String, Object> transferOptions)
        {
            _jdbcColumnTypes = new C5.HashDictionary<string, IDictionary<string,int?>>();

            _statementManager = new StatementManager(this);
            _owner = owner;
            _connection = con;
            // The option is unboxed straight to int, so it has to be stored as a boxed int holding
            // an IsolationLevel value.
            _transaction = con.BeginTransaction((IsolationLevel)(int)transferOptions.Get("transaction-isolation"));
            try
            {
                // If "batch-mode" is absent or null, the nullable cast is empty and .Value throws
                // InvalidOperationException, which this catch does not wrap.
                _batchMode = ((Boolean?) transferOptions.Get("batch-mode")).Value;

            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not check for batch support", ex);
            }
        }
        
        public override void WriteRow(IDictionary<Object, Object> rowValues, IDictionary<String, Object> paras)
        {
            // A row of a keyed table updates the row with its key; it is inserted when none has it.
            TableMetaData meta = GetTableMetaData((String) paras.Get("table-name"), paras);
            // Short-circuit order matters here. A missing table gives null metadata and goes
            // straight to insert, and so does a table without keys. For a keyed table the update
            // is tried first, and an affected-row count of 0 (no row with those key values) falls
            // through to the insert.
            if (meta == null || !meta.HasKey() || DoUpdateRow(rowValues, paras) == 0)
                InsertRow(rowValues, paras);
        }

        /// <summary>
        /// The set of keys in rowValues selects the cached tuple, so rows with the same column set
        /// reuse one insert command, and a row with a different set gets its own tuple.
        /// </summary>
        public override void InsertRow(IDictionary<Object, Object> rowValues, IDictionary<String, Object> paras)
        {
            String tableName = (String) paras.Get("table-name");
            // The list follows the enumeration order of rowValues.Keys and serves as the lookup
            // key into the table's tuple map.
            IIndexed<String> insertCols =
                new HashedArrayList<String>(rowValues.Keys.Count);
            foreach (Object key in rowValues.Keys)
                insertCols.Add((String)key);

            // The option must be present as a Boolean. When it is true, a value equal to "null" in
            // any letter case is written as SQL NULL.
            Boolean convertNullStrs = ((Boolean?) paras.Get("convert-null-strings-on-write")).Value;
            try
            {
                StatementTuple tuple = _statementManager.GetStatementTuple(tableName, insertCols, paras);
                // Values are bound in the tuple's own column order, not in the order of rowValues.
                tuple.PerformInsert(rowValues, _batchMode,convertNullStrs);
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Trouble inserting row into db", ex);
            }
        }

        public override void UpdateRow(IDictionary<Object, Object> rowValues, IDictionary<String, Object> paras)
        {
            // The affected-row count that WriteRow relies on is dropped here.
            DoUpdateRow(rowValues, paras);
        }

        /// <summary>
        /// Returns the number of rows the UPDATE changed, so 0 means no row had the key values. The
        /// tuple lists the table name, then the non-key columns present in rowValues, then all key
        /// columns, and the update command is generated from that list and the key count.
        /// </summary>
        private int DoUpdateRow(IDictionary<Object, Object> rowValues, IDictionary<String, Object> paras)
        {
            String tableName = (String) paras.Get("table-name");
            IIndexed<String> insertCols =
                new HashedArrayList<String>(rowValues.Keys.Count);
            foreach (Object key in rowValues.Keys)
                insertCols.Add((String)key);

            Boolean convertNullStrs = ((Boolean?) paras.Get("convert-null-strings-on-write")).Value;
            try
            {
                StatementTuple tuple = _statementManager.GetStatementTuple(tableName, insertCols, paras);
                return tuple.PerformUpdate(rowValues, _batchMode,convertNullStrs);
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Trouble updating row", ex);
            }
        }

        /// <summary>
        /// An empty key collection returns before any metadata lookup. The first key decides the
        /// form used for all the rest: a dictionary is a compound key bound from the key columns,
        /// and anything else is bound as a single value.
        /// </summary>
        public override void DeleteRows(IIndexed<Object> keys, IDictionary<String, Object> paras)
        {
            Boolean convertNullStrs = ((Boolean?) paras.Get("convert-null-strings-on-write")).Value;
            SCG.IEnumerator<Object> keyIterator = keys.GetEnumerator();
            if (!keyIterator.MoveNext())
                return;
            String tableName = (String) paras.Get("table-name");
            // Reuses whatever tuple is already cached for the table. Deletes bind only key values,
            // and every tuple ends with all key columns, so any of them serves.
            StatementTuple tuple = _statementManager.GetStatementTuple(tableName, paras);
            Object firstKey = keyIterator.Current;
            try
            {
                // Every later key is cast the same way as the first, so each key must have the
                // same form.
                if (firstKey is IDictionary<Object, Object>)
                {
                    tuple.PerformDelete((IDictionary<Object, Object>)firstKey, _batchMode,convertNullStrs);
                    while (keyIterator.MoveNext())
                        tuple.PerformDelete((IDictionary<Object, Object>)keyIterator.Current, _batchMode, convertNullStrs);
                }
                else
                {
                    tuple.PerformDelete(firstKey, _batchMode,convertNullStrs);
                    while (keyIterator.MoveNext())
                        tuple.PerformDelete(keyIterator.Current, _batchMode, convertNullStrs);
                }
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Trouble deleting row", ex);
            }
        }

        /// <summary>
        /// Empties the table with an unconditional DELETE run inside this transaction. The name is
        /// quoted with QuoteIdentifier, so it is matched exactly as given.
        /// </summary>
        public override void FlushTable(String tableName, IDictionary<String, Object> requestParams)
        {
            try
            {
                OdbcConnection con = Connection;
                OdbcCommand stmt = NewCommand("DELETE FROM " + QuoteIdentifier(tableName));
                stmt.ExecuteReader();
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not delete table " + tableName, ex);
            }
        }

        /// <summary>
        /// A supplied "sql-query" is run as is. Without one, SELECT * is built on the quoted
        /// "table-name", with "where-clause" and "order-by-clause" appended verbatim; for example
        /// Orders with id&gt;5 gives SELECT * FROM "Orders" WHERE id&gt;5. In the code, setIsTable
        /// stays true only when a query was supplied.
        /// </summary>
        public override RowSet GetRowSet(IDictionary<String, Object> paras)
        {
            String tableName = (String) paras.Get("table-name");
            var setIsTable = true;
            String sqlStatement = (String) paras.Get("sql-query");
            if(sqlStatement == null)
            {
                if (tableName == null)
                    throw new SoldemexRuntimeException("No source table name provided");
                string whereClause = (string) paras.Get("where-clause");
                string orderByClause = (string) paras.Get("order-by-clause");
                sqlStatement = "SELECT * FROM " + QuoteIdentifier(tableName) + (whereClause!=null?" WHERE "+whereClause:"") 
                    +(orderByClause!=null?" ORDER BY "+orderByClause:"");
                setIsTable=false;
            }

            try
            {
                OdbcConnection con = Connection;
                OdbcCommand stmt = NewCommand(sqlStatement);
                OdbcDataReader rs = stmt.ExecuteReader();
                DataTable metaData = rs.GetSchemaTable();
                IList<String> keyColNames = C5.Collections.EmptyList<String>();
                String origTableName = null;
                // Key columns are always looked up for a table read. For a supplied query they are
                // looked up only when OriginTableName finds a single base table; short-circuiting
                // means the assignment inside the condition runs only in the query case.
                if(!setIsTable || (origTableName = OriginTableName(metaData))!=null)
                {
                    string schema = (string) paras.Get("schema");
                    // For a query without a table name, the base table name found in the result
                    // becomes the metadata name.
                    if (tableName == null)
                        tableName = origTableName;
                    // The key lookup uses the passed name for a table read and the base table name
                    // for a query.
                    var setTableName = !setIsTable?tableName:origTableName;
                    // The catalog comes from the connection, the schema comes from the request
                    // parameters, and the lookup runs within this transaction.
                    keyColNames = C5.CollectionConvertor.ToC5<String>(SQLUtil.GetKeyColNames(con, setTableName,
                                                          DB.GetCatalog(con), schema, _transaction));
                }
                int numCols = rs.FieldCount;
                IList<String> colNames = new ArrayList<String>(numCols);
                for (int i = 0; i < numCols; i++)
                {
                    colNames.Add(rs.GetName(i));
                }

                // If we're dealing with a table and there are primary keys and they are all among the
                // verified columns then we'll grant all primary keys. Otherwise zero primary keys can
                // be assumed.
                Boolean allOrNoneAreKeys = !setIsTable || (keyColNames.Count > 0 && colNames.ContainsAll(keyColNames));

                // For a table read every key column is flagged. For a query, keys are flagged only
                // when all key columns of the base table appear in the result; with keys id and
                // region, a query returning only id flags none.
                IList<Column> columns = new ArrayList<Column>(numCols);
                for (int i = 0; i < numCols; i++)
                {
                    // The .NET type of each column comes from the reader; the key flag depends on
                    // the rule computed above.
                    Type colClass = rs.GetFieldType(i);

                    String col = colNames[i];
                    Boolean isKey = allOrNoneAreKeys && keyColNames.Contains(col);
                    Column column = new Column(col, colClass, isKey);
                    columns.Add(column);
                }
                TableMetaData resultSetMetaData =
                    new TableMetaData(tableName, columns);
                // The reader stays open and is handed to the iterator, so rows are read lazily as
                // the row set is consumed.
                return new RowSet(new ResultSet2MapIterator(rs), paras, resultSetMetaData);
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not get row set", ex);
            }
        }

        /// <summary>
        /// Single-column keys yield one plain value per row, and compound keys yield a
        /// column-to-value dictionary per row. The reader stays open for the returned iterator.
        /// </summary>
        public override IEnumerator GetKeyValuesForTable(
                String tableName, IDictionary<String, Object> requestParams)
        {
            try
            {
                OdbcConnection con = Connection;
                IList<String> keyColNames = C5.CollectionConvertor.ToC5<String>(SQLUtil.GetKeyColNames(con, tableName,
                                                DB.GetCatalog(con), (String) requestParams.Get("schema"), _transaction));
                if (keyColNames == null)
                    return null;
                // The query selects only the key columns of the table.
                String query = SQLGenerator.SelectCols(tableName,keyColNames);
                OdbcCommand stmt = NewCommand(query);
                OdbcDataReader rs = stmt.ExecuteReader();
                if (keyColNames.Count > 1)
                    return new ResultSet2MapIterator(rs);
                return new ResultSetObjectIterator(rs);
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not get key values", ex);
            }
        }

        /// <summary>
        /// Steps run in order: pending batches, disposing of the cached commands, commit, closing
        /// the connection, then the base class commit. An OdbcException at any step skips the steps
        /// after it and is rethrown wrapped.
        /// </summary>
        public override void Commit()
        {
            try
            {
                if (_batchMode)
                {
                    _statementManager.ExecuteBatch();
                }
                CleanUp();
                _transaction.Commit();
                _connection.Close();
                base.Commit();
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not commit", ex);
            }
        }

        /// <summary>
        /// Does nothing when there is no connection. Otherwise it closes the connection first, then
        /// disposes the cached commands and runs the base rollback.
        /// </summary>
        public override void Rollback()
        {
            if (Connection != null)
            {
                try
                {
                    Connection.Close();
                    CleanUp();
                    base.Rollback();
                }
                catch (OdbcException ex)
                {
                    throw new SoldemexRuntimeException("Could not roll back", ex);
                }
            }
        }

        private void CleanUp()
        {
            _statementManager.Close();
        }

        public override Boolean SupportsRollback()
        {
            throw new NotSupportedException("Not implemented yet");
        }

        /// <summary>
        /// The DDL text comes from SQLGenerator, built from the table name, the columns, the open
        /// connection and the value 256, and it runs inside the transaction.
        /// </summary>
        public override void CreateTable(
            TableMetaData metadata, IDictionary<String, Object> requestParams)
        {
            OdbcConnection con = Connection;
            try 
            {
                String stmt = SQLGenerator.CreateTable(metadata.Name, metadata.Columns, con, 256);
                OdbcCommand create = NewCommand(stmt);
                create.ExecuteNonQuery();
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not create table " + metadata.Name, ex);
            }
        }

        /// <summary>
        /// Drops the table by its quoted name inside the transaction.
        /// </summary>
        public override void DeleteTable(String tableName, IDictionary<String, Object> requestParams)
        {
            try
            {
                OdbcConnection con = Connection;
                OdbcCommand cmdObj = NewCommand("DROP TABLE " + QuoteIdentifier(tableName));
                cmdObj.ExecuteReader();
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not delete table " + tableName, ex);
            }
        }

        /// <summary>
        /// Counts the rows of information_schema.tables whose table_name equals the argument, and
        /// any count above zero means the table exists. The name is bound to the ODBC "?" marker,
        /// which is matched by position, not by the parameter name.
        /// </summary>
        public override bool TableExists(string tableName, IDictionary<string, Object> requestParams)
        {
            try
            {
                String schema = (string) _owner.TransferOptions.Get("schema");
                using (OdbcCommand cmd = NewCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = ?"))
                {
                    cmd.Parameters.AddWithValue("table_name", tableName);
                    return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
                }
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not check for table " + tableName, ex);
            }
        }

        /// <summary>
        /// Returns null for a missing table. Otherwise it reads key names from the database
        /// metadata and column names and types from the schema of an empty query, then records each
        /// column's provider type for the null-string handling.
        /// </summary>
        public override TableMetaData GetTableMetaData(string tableName, IDictionary<string, Object> requestParams)
        {
            if (!TableExists(tableName, requestParams))
                return null;
            try
            {
                OdbcConnection con = Connection;
                SCG.IList<String> keyColNames = SQLUtil.GetKeyColNames(con, tableName, DB.GetCatalog(con),
                                                                       (String) requestParams.Get("schema"), _transaction);
                IList<Column> columns = new ArrayList<Column>();
                IDictionary<String, int?> colTypes = new HashDictionary<String, int?>();
                // WHERE 1=0 returns no rows but still gives the full column schema; the using
                // blocks dispose the reader and the command afterwards.
                using (OdbcCommand cmd = NewCommand("SELECT * FROM " + QuoteIdentifier(tableName) + " WHERE 1=0"))
                using (OdbcDataReader rs = cmd.ExecuteReader())
                {
                    DataTable schemaTable = rs.GetSchemaTable();
                    for (int i = 0; i < rs.FieldCount; i++)
                    {
                        String col = rs.GetName(i);
                        columns.Add(new Column(col, rs.GetFieldType(i), keyColNames.Contains(col)));
                        // Row i of the schema table describes column i of the reader, so
                        // ProviderType lines up with the column name.
                        colTypes.Add(col, Convert.ToInt32(schemaTable.Rows[i]["ProviderType"]));
                    }
                }
                // Registers this table's column types under its name, where PerformDBOperation
                // later looks them up.
                _jdbcColumnTypes.Add(tableName, colTypes);
                return new TableMetaData(tableName, columns);
            }
            catch (OdbcException ex)
            {
                throw new SoldemexRuntimeException("Could not read the columns of table " + tableName, ex);
            }
        }

        internal OdbcConnection Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// Every command is enlisted in this transaction, as ADO.NET requires for commands on a
        /// connection with a pending local transaction.
        /// </summary>
        private OdbcCommand NewCommand(String sql)
        {
            return new OdbcCommand(sql, _connection, _transaction);
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it, so my"tab becomes
        /// "my""tab", and null gives "".
        /// </summary>
        private static String QuoteIdentifier(String name)
        {
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        // Answers the name of table from which a result set was produced, or null if the
        // result set is the product of more than one table.
        private static String OriginTableName(DataTable meta)
        {
            String name = null;
            foreach (DataRow col in meta.Rows)
            {
                String colTable = col["BaseTableName"] as String;
                // Any column with an empty or missing BaseTableName, or two columns from different
                // tables, gives null. A result with no columns also gives null, because name is
                // never set.
                if (String.IsNullOrEmpty(colTable) || (name != null && !name.Equals(colTable)))
                    return null;
                name = colTable;
            }
            return name;
        }


        /// <summary>
        /// A two-level cache from table name to column-name list to tuple. The tuples own their
        /// commands; Close and ExecuteBatch forward to every tuple of every table.
        /// </summary>
        internal class StatementManager
        {
            private readonly IDictionary<String, IDictionary<IIndexed<string>, StatementTuple>> _dbStatements;

            public StatementManager(RdbmsTransaction rdbmsTransaction)
            {
                Transaction = rdbmsTransaction;
                _dbStatements = new C5.HashDictionary<string, IDictionary<IIndexed<string>, StatementTuple>>();
            }

            internal StatementTuple GetStatementTuple(String tableName,
                   IIndexed<String> colNamesToUse, IDictionary<String, Object> paras)
            {
                // Creates and registers an empty map the first time a table is seen.
                IDictionary<IIndexed<string>, StatementTuple> tupleMap = GetTupleMap(tableName);
                StatementTuple tuple = tupleMap.Get(colNamesToUse);
                if (tuple == null)
                {
                    // A new tuple fetches fresh table metadata, which also records the column
                    // types the tuple needs when binding.
                    tuple = new StatementTuple(Transaction, colNamesToUse,
                                               Transaction.GetTableMetaData(tableName, paras), this);
                    tupleMap.Add(colNamesToUse, tuple);
                }
                return tuple;
            }

            internal StatementTuple GetStatementTuple(
                String tableName, IDictionary<String, Object> paras)
            {
                // If don't know update statements for the provided column names AND don't
                // know insert statement properly, then we need to get info about the table.        

                IDictionary<IIndexed<String>, StatementTuple> tupleMap = GetTupleMap(tableName);
                // Any existing tuple of the table is returned, since every tuple ends with all the
                // key columns.
                SCG.IEnumerator<StatementTuple> tupleIterator = tupleMap.Values.GetEnumerator();
                if (tupleIterator.MoveNext())
                {
                    return tupleIterator.Current;
                }
                else
                {
                    // Otherwise a tuple is built from the key column list alone. It then holds
                    // only the table name and the keys, and is cached under that list.
                    TableMetaData meta = Transaction.GetTableMetaData(tableName, paras);
                    IList<String> keyCols = meta.KeyColumnNames;
                    IIndexed<String> keyColNames =
                        new HashedArrayList<String>(keyCols);
                    StatementTuple tuple = new StatementTuple(Transaction, keyColNames, meta, this);
                    tupleMap.Add(keyColNames, tuple);
                    return tuple;
                }
            }

            public IDictionary<IIndexed<String>, StatementTuple> GetTupleMap(String tableName)
            {
                IDictionary<IIndexed<String>, StatementTuple> tupleMap = _dbStatements.Get(tableName);
                if (tupleMap == null)
                {
                    tupleMap = new C5.HashDictionary<IIndexed<String>, StatementTuple>();
                    _dbStatements.Add(tableName, tupleMap);
                }
                return tupleMap;
            }

            protected internal RdbmsTransaction Transaction { get; private set; }

            internal void Close()
            {
                foreach (IDictionary<IIndexed<String>, StatementTuple> tupleMap in _dbStatements.Values)
                {
                    foreach (StatementTuple tuple in tupleMap.Values)
                        tuple.Close();
                }
            }

            internal void ExecuteBatch()
            {
                foreach (var tupleMap in _dbStatements.Values)
                {
                    foreach(var tuple in tupleMap.Values)
                        tuple.ExecuteBatch();
                }
            }
        }


        /// <summary>
        /// Exposes an open data reader as an IEnumerator whose row shape subclasses define. The
        /// cursor status records whether a Read has already positioned the next row. MoveNext reads
        /// and stores the outcome, and Next either reads for itself or uses the row MoveNext
        /// positioned, then resets the status so the following Next reads again.
        /// </summary>
        private abstract class ResultSetIteratorBase: IEnumerator
        {
            protected internal const int NEXT_ROW_ALREADY_ACTIVE = 1;
            protected internal const int NEXT_ROW_DOES_NOT_EXIST = 2;
            protected internal const int NEXT_ROW_NOT_CHECKED = 3;

            private readonly OdbcDataReader _resultSet;
            private int _rowCursorStatus;

            protected internal OdbcDataReader ResultSet
            {
                get { return _resultSet; }
            }

            internal ResultSetIteratorBase(OdbcDataReader rs)
            {
                _rowCursorStatus = NEXT_ROW_NOT_CHECKED;
                _resultSet = rs;
            }

            /// <summary>
            /// Advances the reader and records whether a row is now active; OdbcException is
            /// rethrown wrapped.
            /// </summary>
            public virtual bool MoveNext()
            {
                bool hasNext;
                try
                {
                    hasNext = _resultSet.Read();
                }
                catch (OdbcException ex)
                {
                    throw new SoldemexRuntimeException("Problem using result set", ex);
                }
                _rowCursorStatus = hasNext ? NEXT_ROW_ALREADY_ACTIVE : NEXT_ROW_DOES_NOT_EXIST;
                return hasNext;
            }

            /// <summary>
            /// After MoveNext returns true, Next returns that row without another Read; two Next
            /// calls in a row read two rows. After MoveNext has returned false, Next throws
            /// InvalidOperationException.
            /// </summary>
            public virtual Object Next()
            {

                switch (_rowCursorStatus)
                {
                    case NEXT_ROW_NOT_CHECKED:
                        try
                        {
                            if (!_resultSet.Read())
                                throw new InvalidOperationException();
                        }
                        catch (OdbcException ex)
                        {
                            throw new SoldemexRuntimeException("Problem using result set", ex);
                        }
                        Object nextObj = DoGetRowValue();
                        _rowCursorStatus = NEXT_ROW_NOT_CHECKED;
                        return nextObj;
                    case NEXT_ROW_ALREADY_ACTIVE:
                        Object ret = DoGetRowValue();
                        _rowCursorStatus = NEXT_ROW_NOT_CHECKED; // active, but not this one
                        return ret;
                    case NEXT_ROW_DOES_NOT_EXIST:
                        throw new InvalidOperationException();
                    default:
                        throw new SystemException("Unknown cursor position type (should never happen)");
                }
            }

            public virtual void Remove()
            {
                throw new NotSupportedException("Not implemented");
            }

            protected internal abstract Object DoGetRowValue();


            /// <summary>
            /// Builds a new value from the reader's current row on every access, without moving the
            /// cursor.
            /// </summary>
            public object Current
            {
                get { return DoGetRowValue(); }
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Captures the column names by index once. Each row then becomes a new dictionary from
        /// name to value, with DBNull turned into null. C5's Add rejects duplicate keys, so the
        /// result's column names must be distinct.
        /// </summary>
        private class ResultSet2MapIterator : ResultSetIteratorBase
        {
            private readonly IDictionary<int?, String> _rowIndices2names;
            private readonly int _colCount;

            internal ResultSet2MapIterator(OdbcDataReader rs)
                : base(rs)
            {
                try
                {
                    _colCount = rs.FieldCount;
                    _rowIndices2names = new C5.HashDictionary<int?, string>();
                    for (int i = 0; i < _colCount; i++)
                    {
                        _rowIndices2names.Add(i, rs.GetName(i));
                    }
                }
                catch (OdbcException ex)
                {
                    throw new SoldemexRuntimeException("Problem using result set", ex);
                }
            }

            protected internal override Object DoGetRowValue()
            {
                IDictionary<Object, Object> ret = new HashDictionary<object, object>();
                try
                {
                    for (int i = 0; i < _colCount; i++)
                    {
                        ret.Add(
                            _rowIndices2names.Get(i),
                            ResultSet.IsDBNull(i) ? null : ResultSet.GetValue(i));
                    }
                }
                catch (OdbcException ex)
                {
                    throw new SoldemexRuntimeException("Problem using result set", ex);
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns only column 0 of each row, with DBNull turned into null; GetKeyValuesForTable
        /// uses it for single-column keys.
        /// </summary>
        private class ResultSetObjectIterator : ResultSetIteratorBase
        {
            internal ResultSetObjectIterator(OdbcDataReader rs) : base(rs)
            {
            }

            protected internal override Object DoGetRowValue()
            {
                try
                {
                    return ResultSet.IsDBNull(0) ? null : ResultSet.GetValue(0);
                }
                catch (OdbcException ex)
                {
                    throw new SoldemexRuntimeException("Problem reading the result set", ex);
                }
            }
        }

        /// <summary>
        /// Index 0 of _tableAndColumns is the table name, followed by the requested non-key columns
        /// in metadata order, then every key column. For table t with key id, non-keys a and b, and
        /// requested {b, id}, the list is [t, b, id], _numKeys is 1 and _firstKeyIndex is 2.
        /// Inserts and updates bind from index 1, and compound deletes bind from _firstKeyIndex.
        /// </summary>
        public class StatementTuple
        {
            private readonly IList<String> _tableAndColumns;
            private readonly StatementManager _owner;
            private readonly int _numKeys;
            private readonly int _firstKeyIndex;
            private RdbmsTransaction _outerTransaction;
            private OdbcCommand _insertStatement;
            private OdbcCommand _updateStatement;
            private OdbcCommand _deleteStatement;

            internal StatementTuple(
                  RdbmsTransaction rdbmsTransaction, IIndexed<String> colNamesToUse,
                  TableMetaData meta, StatementManager owner)
            {
                _outerTransaction = rdbmsTransaction;
                _tableAndColumns = new ArrayList<String>();
                _owner = owner;
                String tableName = meta.Name;
                IList<String> keyCols = meta.KeyColumnNames;
                IList<String> otherCols = meta.NonKeyColumnNames;
                _numKeys = keyCols.Count;

                _tableAndColumns.Add(tableName);

                foreach (String col in otherCols)
                    if (colNamesToUse.Contains(col))
                        _tableAndColumns.Add(col);
                foreach (String col in keyCols)
                    _tableAndColumns.Add(col);

                // Key columns always sit at the end, so this index is where they start.
                _firstKeyIndex = _tableAndColumns.Count - _numKeys;
            } // ctor

            public String TableName
            {
                get { return _tableAndColumns[0]; }
            }

            
            /// <summary>
            /// Built on first use and then reused for every row; parameters are cleared after each
            /// execution so the next row binds afresh.
            /// </summary>
            public OdbcCommand InsertStatement
            {
                get
                {
                    if (_insertStatement == null)
                    {
                        _insertStatement = _owner.Transaction.NewCommand(SQLGenerator.InsertRow(_tableAndColumns));
                    }
                    return _insertStatement;
                }
            }

            public OdbcCommand UpdateStatement
            {
                get
                {
                    if (_updateStatement == null)
                    {
                        _updateStatement = _owner.Transaction.NewCommand(
                            SQLGenerator.UpdateRow(_tableAndColumns, _numKeys));
                    }
                    return _updateStatement;
                }
            }

            public OdbcCommand DeleteStatement
            {
                get
                {
                    if (_deleteStatement == null)
                    {
                        _deleteStatement = _owner.Transaction.NewCommand(
                            SQLGenerator.DeleteRow(_tableAndColumns, _numKeys));
                    }
                    return _deleteStatement;
                }
            }
            
            internal void PerformInsert(IDictionary<object, object> values, bool batchMode, bool convertNullStrs)
            {
                PerformDBOperation(InsertStatement, values, batchMode,convertNullStrs);
            }

            internal int PerformUpdate(IDictionary<object, object> values, bool batchMode, bool convertNullStrs)
            {
                return PerformDBOperation(UpdateStatement, values, batchMode,convertNullStrs);
            }

            internal void PerformDelete(Object key, bool batchMode, bool convertNullStrs)
            {
                OdbcCommand stmt = DeleteStatement;
                // With conversion on, a key equal to "null" in any letter case becomes SQL NULL.
                if(convertNullStrs && key is String && "null".Equals((String)key,StringComparison.InvariantCultureIgnoreCase))
                {
                    key = null;
                }
                // Binds the single key value as the only parameter and runs the command at once,
                // then clears the parameters for reuse.
                stmt.Parameters.AddWithValue(TableName, key ?? DBNull.Value);
                stmt.ExecuteNonQuery();
                stmt.Parameters.Clear();
            }

            internal void PerformDelete(IDictionary<Object, Object> compoundKey, bool batchMode, bool convertNullStrs)
            {
                // Binds only the key columns, starting at _firstKeyIndex, taking each value from
                // the compound key dictionary by column name.
                PerformDBOperation(DeleteStatement, compoundKey, batchMode, _firstKeyIndex, convertNullStrs);
            }

            public int PerformDBOperation(
                OdbcCommand statement, IDictionary<object, object> values, bool batchMode, bool convertNullStrs)
            {
                // Index 1 skips the table name, so every non-key and key column of the tuple is
                // bound in order.
                return PerformDBOperation(statement, values, batchMode, 1, convertNullStrs);
            }

            /// <summary>
            /// Parameters are positional: AddWithValue follows _tableAndColumns from beginColIndex,
            /// which has to match the order of the "?" markers in the generated SQL. Null or
            /// missing values are bound as DBNull, and the return value is the affected-row count
            /// from ExecuteNonQuery.
            /// </summary>
            public int PerformDBOperation(OdbcCommand statement, IDictionary<object, object> values, bool batchMode, int beginColIndex, bool convertNullStrs)
            {
                IDictionary<String, int?> colTypes = _owner.Transaction._jdbcColumnTypes.Get(TableName);
                for (int i=beginColIndex;i<_tableAndColumns.Count;i++)
                {
                    String colName = _tableAndColumns[i];
                    Object val = values.Get(colName);
                    // A (null in disguise) is written as SQL NULL
                    if(convertNullStrs && val is String && "null".Equals((String)val,StringComparison.InvariantCultureIgnoreCase))
                    {
                        // "NULL" for a column b becomes DBNull only if b has a provider type
                        // recorded for this table; otherwise the error below is thrown.
                        int? colType = colTypes.Get(colName);
                        if (!colType.HasValue)
                        {
                            throw new SoldemexRuntimeException("Could not figure out type of column "+colName);
                        }
                        val = null;
                    }
                    statement.Parameters.AddWithValue(colName, val ?? DBNull.Value);
                }
                int count = statement.ExecuteNonQuery();
                statement.Parameters.Clear();
                return count;
            }


            /// <summary>
            /// Disposes the insert and update commands and swallows OdbcException, so one failed
            /// dispose neither stops the other nor aborts the commit path.
            /// </summary>
            internal void Close()
            {
                try
                {
                    if (_insertStatement != null)
                        _insertStatement.Dispose();
                }
                catch (OdbcException)
                {
                    // Nothing we do
                } // Ignore
                try
                {
                    if (_updateStatement != null)
                        _updateStatement.Dispose();
                }
                catch (OdbcException)
                {
                    // Nothing we do
                } // Ignore
            }

            internal void ExecuteBatch()
            {
            }
        } // StatementTuple
    }
}
