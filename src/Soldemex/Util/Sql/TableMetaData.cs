/*
 * The constructor sorts the columns in one pass into parallel lists: all columns, the key columns,
 * their names, the non-key names and the key columns' indexes in the full list. Nothing changes
 * these lists afterwards. The getters hand out read-only views, so the lists stay as built.
 */
using System;
using C5;

namespace Soldemex.Util.Sql
{
    /// <summary>
    /// The columns of a table in their order, with the key described by the columns' key flags.
    /// The name may be null (rows read by a free query).
    /// </summary>
    public class TableMetaData
    {
        private readonly String _name;
        private readonly IList<Column> _columns;
        private readonly IList<Column> _keyColumns;
        private readonly IList<String> _keyColumnNames;
        private readonly IList<String> _nonKeyColumnNames;
        private readonly IList<int> _keyColumnPositions;

        public TableMetaData(String name, IList<Column> cols)
        {
            _name = name;
            _columns = new ArrayList<Column>();
            _keyColumns = new ArrayList<Column>();
            _keyColumnNames = new ArrayList<String>();
            _nonKeyColumnNames = new ArrayList<String>();
            _keyColumnPositions = new ArrayList<int>();
            foreach (Column col in cols)
            {
                if (col.Key)
                {
                    _keyColumns.Add(col);
                    _keyColumnNames.Add(col.Name);
                    // _columns.Count is read before the column is added, so it is that column's
                    // index. For example, columns a, k1, b, k2 with k1 and k2 as keys give
                    // positions 1 and 3.
                    _keyColumnPositions.Add(_columns.Count);
                }
                else
                {
                    _nonKeyColumnNames.Add(col.Name);
                }
                _columns.Add(col);
            }
        }

        /// <summary>
        /// This rebuilds every list from the copy's columns through the main constructor, so the
        /// key lists follow the same flags; only the name differs.
        /// </summary>
        public TableMetaData(String newName, TableMetaData copy) : this(newName, copy._columns)
        {
        }

        public String Name
        {
            get { return _name; }
        }

        public IList<Column> Columns
        {
            // Each call wraps the private list in a new view whose changes throw, so callers
            // cannot alter the metadata.
            get { return new GuardedList<Column>(_columns); }
        }

        public IList<Column> KeyColumns
        {
            get { return new GuardedList<Column>(_keyColumns); }
        }

        public IList<String> KeyColumnNames
        {
            get { return new GuardedList<String>(_keyColumnNames); }
        }

        public IList<String> NonKeyColumnNames
        {
            get { return new GuardedList<String>(_nonKeyColumnNames); }
        }

        public IList<int> KeyColumnPositions
        {
            get { return new GuardedList<int>(_keyColumnPositions); }
        }

        /// <summary>
        /// A table with no key column gives false.
        /// </summary>
        public bool HasKey()
        {
            return _keyColumns.Count > 0;
        }

        public Column Column4name(String name)
        {
            // This is an exact, case-sensitive match; the first column in order with that name
            // wins, and null is returned when none matches.
            foreach (Column col in _columns)
                if (col.Name == name)
                    return col;
            return null;
        }

        public Column Column4nameIgnoreCase(String name)
        {
            // When names differ only by case, the earlier column is returned.
            foreach (Column col in _columns)
                if (String.Equals(col.Name, name, StringComparison.OrdinalIgnoreCase))
                    return col;
            return null;
        }
    }
}
