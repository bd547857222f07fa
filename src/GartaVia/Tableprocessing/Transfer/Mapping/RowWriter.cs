/*
 * Writes rows into a target table through a transaction, choosing per row whether to insert,
 * update or skip. When key tracking is needed, the constructor loads every existing key of the
 * table into a sorted set. WriteRow removes each incoming row's key from that set, updating the
 * row if the key was there and inserting it if not. Finish then deletes the keys still left, which
 * are the target rows that no written row matched, so all WriteRow calls must come before Finish.
 */
using System;
using C5;
using GartaVia.Tableprocessing.Transfer.Link;
using Soldemex.Util;
using Soldemex.Util.Sql;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
    internal class RowWriter
    {
        /// <summary>
        /// Holds the keys of target rows not yet matched by a written row, and is null when key
        /// tracking is off. With a single-part key the entries are the key values; otherwise they
        /// are whole rows, ordered by a MapComparator built from the key column names.
        /// </summary>
        readonly IIndexedSorted<Object> _keysOfExistingRows;

        private readonly string _keyColName;

        private readonly bool _writeNewRows;

        private readonly bool _updateExistingRows;

        private readonly bool _deleteRowsNotInSourceSet;

        private readonly bool _separateInsertAndUpdate;

        readonly bool _keyValuesNeeded;

        readonly bool _singlePartKey;

        private readonly ITransaction _transaction;

        readonly IDictionary<String, Object> _writeOptions;

        
        internal RowWriter(IDictionary<String, Object> options, ITransaction transaction,
            IList<Column> targetKeyColumns)
        {
            _writeOptions = options;
            _transaction = transaction;
            // Each of these four options must be present as a bool, since unboxing a missing value
            // throws.
            _writeNewRows = (bool) options.Get(TransferManager.WRITE_NEW_ROWS);
            _updateExistingRows = (bool) options.Get(TransferManager.UPDATE_EXISTING_ROWS);
            _deleteRowsNotInSourceSet = (bool) options.Get(TransferManager.DELETE_ROWS_NOT_IN_SOURCE_SET);
            _separateInsertAndUpdate = (bool) options.Get(TransferManager.SEPARATE_INSERT_AND_UPDATE);

            // Without explicit key columns, the table's key is looked up through the transaction
            // by the table-name option.
            if (targetKeyColumns == null)
            {
                targetKeyColumns = transaction.GetTableKey((string) options.Get(TransferManager.TABLE_NAME), options);
            }

            // Key tracking is needed only when the table has a key and the options ask for more
            // than writing every row. Example: with write-new and update both true,
            // separate-insert-and-update false and delete false, this is false and every row goes
            // straight to the transaction.
            _keyValuesNeeded = targetKeyColumns.Count > 0 &&
                               (_separateInsertAndUpdate || _deleteRowsNotInSourceSet || !_writeNewRows ||
                                !_updateExistingRows);
            _singlePartKey = targetKeyColumns.Count == 1;

            if (_keyValuesNeeded)
            {
                if (_singlePartKey)
                {
                    _keyColName = targetKeyColumns[0].Name;
                    _keysOfExistingRows = new TreeSet<Object>();
                }
                else
                {
                    _keyColName = null;
                    IList<Object> names = new ArrayList<Object>();
                    foreach (Column column in targetKeyColumns)
                    {
                        names.Add(column.Name);
                    }
                    _keysOfExistingRows = new TreeSet<Object>(new MapComparator<Object>(names));
                }
                // Preloads all existing keys, so that WriteRow decides between insert and update
                // with a set lookup.
                System.Collections.IEnumerator keys = transaction.GetKeyValuesForTable((string) options.Get(TransferManager.TABLE_NAME), options);
                while (keys.MoveNext())
                {
                    _keysOfExistingRows.Add(keys.Current);
                }
            }
            else
            {
                _keyColName = null;
                _keysOfExistingRows = null;
            }
        }

        internal void WriteRow(IDictionary<Object, Object> row)
        {
            // Without key tracking, rows are handed to the transaction's WriteRow and no insert or
            // update choice is made here.
            if (!_keyValuesNeeded)
            {
                _transaction.WriteRow(row, _writeOptions);
                return;
            }

            // For a composite key the whole row is the lookup value, and the set's comparator,
            // built from the key column names, does the matching.
            Object id = _singlePartKey? row.Get(_keyColName) : row;

            // remove the row from the list of existing keys if present
            if (_keysOfExistingRows.Remove(id))
            {
                // key already existed
                if (_updateExistingRows)
                {
                    // just update
                    _transaction.UpdateRow(row, _writeOptions);
                }
            }
            else
            {
                // A key that is not in the set is treated as new and skipped when writing new rows
                // is off. A key that was present is skipped when updating is off. A key that
                // occurs twice in the source is found only the first time, so its second row goes
                // down this branch.
                if (_writeNewRows)
                {
                    _transaction.InsertRow(row, _writeOptions);
                }
            }
        }

        internal void Finish()
        {
            if (_deleteRowsNotInSourceSet)
            {
                // The keys remaining here were never written in this run, so those target rows are
                // deleted.
                _transaction.DeleteRows(_keysOfExistingRows, _writeOptions);
            }
        }
    }
}
