/*
 * Exposes a table as a variable source, where each row is a variable named by its primary-key
 * column and each column is a property that every variable shares. Two caches, variable names by
 * row position and property names by column position, are rebuilt by Refresh whenever Table is
 * assigned. After that, the TableChanged handler keeps them in step and turns table notifications
 * into Changed and NamesChanged events. The mutating methods only edit the table; the caches and
 * events change only when the table reports those edits back. ConvertFromVariable and
 * ConvertToVariable translate between stored strings and typed values according to a type code.
 */
using System;
using Soldemex.TableProcessing.Legacy;
using Soldemex.TableProcessing;
using System.Globalization;
using Soldemex.Utils;
using System.Collections.Generic;
using System.Text;


namespace Soldemex.Variables.Sources
{
    public class VardefTableVariableSource:IVariableSource
    {
        /// <summary>
        /// Backing table; it is replaced only through the Table setter, so the TableChanged
        /// subscription moves with it.
        /// </summary>
        private NTable _table;

        private VariableSourceChangedHandler _changedHandler;
        private VariableSourceNamesChangedHandler _namesChanged;

        /// <summary>
        /// Position of the primary-key column, captured in Refresh; every row-name lookup in
        /// TableChanged reads this column.
        /// </summary>
        private int _nameColumnIndex;
        private string _name;

        /// <summary>
        /// Slot i holds the name of row i, or null for a row with no name yet, so the list length
        /// follows the row count rather than the number of named variables.
        /// </summary>
        private IList<String> _variablesNames;
        /// <summary>
        /// Slot i holds the name of column i; the property methods ignore the variable argument
        /// because every row has the same columns.
        /// </summary>
        private IList<String> _propertiesNames;

        public VardefTableVariableSource(NTable table)
        {
            _variablesNames = new List<string>();
            _propertiesNames = new List<string>();
            // Assigned last so both lists exist before the setter's Refresh fills them.
            Table = table;
        }

        /// <summary>
        /// The name is passed through NTable.EnsurePrefix with "VARDEF" before reading, and the
        /// loaded table then goes through the same setter path as the other constructor.
        /// </summary>
        public VardefTableVariableSource(string tableName):this(NTable.Read(NTable.EnsurePrefix(tableName,"VARDEF")))
        {
        }

        public NTable Table
        {
            get { return _table; }
            set
            {
                // Detaching from the old table first stops its later changes from editing caches
                // that now describe the new one.
                if (_table != null)
                {
                    _table.TableChanged -= TableChanged;
                }
                _table = value;
                if (_table != null)
                {
                    _table.TableChanged += TableChanged;
                }
                // Runs even for null, which leaves both lists empty and Name null.
                Refresh();
            }
        }

        public void Refresh()
        {
            var tbl = Table;

            // The caches are cleared before the null check, so a null table gives an empty source
            // that still raises a Refresh change.
            _name = null;

            _variablesNames.Clear();
            _propertiesNames.Clear();

            if (tbl != null)
            {
                _name = tbl.Name;

                _nameColumnIndex = tbl.Columns.KeyIndex;
                // Throws for a table without a primary key, after Name has been set and the lists
                // cleared.
                VariableSourceException.CheckCondition((_nameColumnIndex >= 0), "Invalid VARDEF table format.",
                    "Primary key column (\"ID\") doesn't exists.");

                int index;
                string name;

                foreach (NRow row in tbl.Rows)
                {
                    index = row.Index;
                    // Padding with nulls makes Insert valid when a row's Index lies past the
                    // current end; for rows enumerated in index order 0, 1, 2 the count already
                    // equals the index, so each name is simply appended.
                    while (_variablesNames.Count < index)
                    {
                        _variablesNames.Add(null);
                    }
                    name = (string)(row[_nameColumnIndex]);
                    // An empty name is stored as null, so an unnamed row keeps its slot without
                    // matching a lookup for an empty name.
                    if (String.IsNullOrEmpty(name))
                    {
                        _variablesNames.Insert(row.Index, null);
                    }
                    else
                    {
                        _variablesNames.Insert(row.Index, name);
                    }
                }

                foreach (NColumn column in tbl.Columns)
                {
                    index = column.Index;
                    while (_propertiesNames.Count < index)
                    {
                        _propertiesNames.Add(null);
                    }
                    // Columns use the same pad-then-insert placement, and the key column is
                    // included, so it also counts as a property.
                    _propertiesNames.Insert(column.Index, column.Name);
                }
            }

            RaiseChanged(new VariableSourceChangedArgs(VariableSourceChangeActions.Refresh));
        }

        public void Save()
        {
            var tbl = Table;
            if (tbl != null)
            {
                tbl.Save();
            }
        }

        public bool VariableExists(string variableName)
        {
            // A plain list search, linear in the number of rows.
            return _variablesNames.Contains(variableName);
        }

        public bool PropertyExists(string variableName, string propertyName)
        {
            return _propertiesNames.Contains(propertyName);
        }
        
        public int VariablesCount
        {
            get
            {
                return _variablesNames.Count;
            }
        }

        public IList<String> VariableNames
        {
            get
            {
                // Returns an array copy, so changes to the result do not reach the cache; unnamed
                // rows appear as null entries.
                return (new List<String>(_variablesNames)).ToArray();
            }
        }

        public int GetPropertiesCount(string variableName)
        {
            return _propertiesNames.Count;
        }

        public IList<String> GetPropertyNames(string variableName)
        {
            return (new List<String>(_propertiesNames)).ToArray();
        }

        public object GetPropertyValue(string variableName, string propertyName)
        {
            // Unknown or empty variable names and unknown properties give null instead of reaching
            // the table indexers.
            if ((String.IsNullOrEmpty(variableName)) || (!_variablesNames.Contains(variableName)) ||
                (!_propertiesNames.Contains(propertyName)))
            {
                return null;
            }

            // The table is indexed by key value to find the row, then by column name.
            return Table[variableName][propertyName];
        }

        public void SetPropertyValue(string variableName, string propertyName, object propertyValue)
        {
            // No existence check here; the table's own indexers decide what an unknown name does,
            // and any change comes back through TableChanged.
            Table[variableName][propertyName] = propertyValue;
        }

        public string VariableTypePropertyName
        {
            get
            {
                return "TYPE";
            }
        }

        public string VariableValuePropertyName
        {
            get
            {
                return "VALUE";
            }
        }

        /// <summary>
        /// Turns a stored string into a typed value; both arguments must be strings, or an
        /// InvalidOperationException names the wrong type.
        /// </summary>
        public object ConvertFromVariable(object value, object type)
        {
            if (!(type is string))
            {
                throw new InvalidOperationException(
                    $"Invalid data type for variable type (should be String): {(type != null ? type.GetType().Name : "<none>")}");
            }

            if (!(value is string))
            {
                throw new InvalidOperationException(
                    $"Invalid data type for value type (should be String): {(value != null ? value.GetType().Name : "<none>")}");
            }

            var val = (string)value;

            var dir = "";
            var usage = "";
            var tp = (string)type;
            tp = tp.ToUpperInvariant();
            if ((tp.StartsWith("I")) || (tp.StartsWith("E")))
            {
                dir = tp.Substring(0, 1);
                tp = tp.Substring(1).Trim();
            }
            if (tp.Length > 0)
            {
                if (tp.Length > 1)
                {
                    usage = tp.Substring(1).Trim();
                }
                tp = tp.Substring(0, 1);
            }

            switch (tp)
            {
                case "N":
                    // An empty numeric value means no value and maps to null.
                    if (string.IsNullOrEmpty(val))
                    {
                        return null;
                    }
                    int intVal;
                    // Integer parsing is tried before double, so text accepted by both comes back
                    // as int; only text rejected by both raises FormatException.
                    if (ConversionUtils.TryToInt(val, CultureInfo.InvariantCulture, out intVal))
                    {
                        return intVal;
                    }
                    double dblVal;
                    if (ConversionUtils.TryToDouble(val, CultureInfo.InvariantCulture, out dblVal))
                    {
                        return dblVal;
                    }
                    throw new FormatException($"Invalid value: {val}");
                case "":
                case "S":
                    return val;
            }

            throw new InvalidOperationException(
                $"Unknown variable type: {tp}");
        }

        /// <summary>
        /// Turns an int, double or string into the string that is stored, parsing the type code the
        /// same way ConvertFromVariable does.
        /// </summary>
        public object ConvertToVariable(object value, object type)
        {
            if (!(type is string))
            {
                throw new InvalidOperationException(
                    $"Invalid data type for variable type (should be String): {(type != null ? type.GetType().Name : "<none>")}");
            }

            if ((!(value is string)) && (!(value is int)) && (!(value is double)))
            {
                throw new InvalidOperationException(
                    $"Invalid data type for value type (should be int, double or string): {(value != null ? value.GetType().Name : "<none>")}");
            }

            var dir = "";
            var usage = "";

            var tp = (string)type;
            tp = tp.ToUpperInvariant();
            if ((tp.StartsWith("I")) || (tp.StartsWith("E")))
            {
                dir = tp.Substring(0, 1);
                tp = tp.Substring(1).Trim();
            }
            if (tp.Length > 0)
            {
                if (tp.Length > 1)
                {
                    usage = tp.Substring(1).Trim();
                }
                tp = tp.Substring(0, 1);
            }

            // A lone asterisk maps to null before the type letter is examined, so it is accepted
            // even with an unknown type code.
            if ((value is string) && ("*" == (string)value))
            {
                return null;
            }

            switch (tp)
            {
                case "N":
                    // A string is first run through ConvertFromVariable, which checks that it is
                    // numeric and yields an int or double that is then reformatted with the
                    // invariant culture; an empty string ends as null.
                    if (value is string)
                    {
                        value = ConvertFromVariable(value, type);
                        if (null == value)
                        {
                            return null;
                        }
                    }
                    if (value is int)
                    {
                        return ConversionUtils.ToString((int)value, CultureInfo.InvariantCulture);
                    }
                    if (value is double)
                    {
                        return ConversionUtils.ToString((double)value, CultureInfo.InvariantCulture);
                    }
                    throw new FormatException($"Invalid value type: {value} [{value.GetType().Name}]");
                case "":
                case "S":
                    switch (usage)
                    {
                        // With usage NAME only the text before the first space is kept: type "S
                        // NAME" with value "Pump 1" stores "Pump".
                        case "NAME":
                            var sval = value.ToString();
                            var idx = sval.IndexOf(' ');
                            if (idx >= 0)
                            {
                                return sval.Substring(0,idx);
                            }
                            return sval;
                    }
                    // Any other usage stores the value's own ToString, which for an int or double
                    // follows the current culture rather than the invariant culture used for type
                    // N.
                    return value.ToString();
            }

            throw new InvalidOperationException($"Unknown variable type: {tp}");
        }

        public void AddVariable(string variableName)
        {
            // The caches are not touched here; they change only when the table reports the new
            // line to TableChanged.
            Table.Rows.Add(new[] { (object)variableName });
        }

        public void InsertVariable(int index, string variableName)
        {
            Table.Rows.Insert(index, new[] { (object)variableName });
        }

        public void DeleteVariable(string variableName)
        {
            Table.Rows.RemoveByKey(variableName);
        }

        public void AddProperty(string variableName, string propertyName)
        {
            // Adds a string column, which gives the property to every variable; the variable name
            // is not used.
            Table.Columns.Add(propertyName, NColumnType.String);
        }

        public void DeleteProperty(string variableName, string propertyName)
        {
            Table.Columns.Remove(propertyName);
        }

        public void RenameVariable(string oldVariableName, string newVariableName)
        {
            // Writes the new name into the column named ID, looked up by name rather than through
            // the key index found in Refresh; the name cache is updated only through a table
            // notification.
            Table[oldVariableName]["ID"] = newVariableName;
        }

        public void RenameProperty(string variableName, string oldPropertyName, string newPropertyName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit accessors over private delegates so that the raise helpers can invoke them
        /// directly.
        /// </summary>
        public event VariableSourceChangedHandler Changed
        {
            add
            {
                _changedHandler += value;
            }
            remove
            {
                _changedHandler -= value;
            }
        }

        public event VariableSourceNamesChangedHandler NamesChanged
        {
            add
            {
                _namesChanged += value;
            }
            remove
            {
                _namesChanged -= value;
            }
        }

        public void Rename(string newSourceName)
        {
            throw new NotImplementedException();
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Notes
        {
            get
            {
                // Table notes are joined with line breaks; with no table the result is null rather
                // than empty.
                if (_table != null)
                {
                    var sb = new StringBuilder();

                    foreach (string s in _table.Notes)
                    {
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();
                        }
                        sb.Append(s);
                    }

                    return sb.ToString();
                }
                return null;
            }
            set
            {
                if (_table != null)
                {
                    // Environment.NewLine is collapsed first and lone CRs second, so on a platform
                    // whose newline is CRLF a CRLF pair splits into one note, not two with an
                    // empty one between; the old notes are then replaced wholesale.
                    var notes = value.Replace(Environment.NewLine, "\n");
                    notes = notes.Replace("\r", "\n");

                    _table.Notes.Clear();

                    foreach(string note in notes.Split('\n'))
                    {
                        _table.Notes.Add(note);
                    }
                }
            }
        }

        public bool HasDefaultValue(string variableName)
        {
            // True when the VALUE cell of the variable's row is not marked as modified; the row is
            // found by name and its Index is passed to the column.
            return (!Table.Columns[VariableValuePropertyName].IsValueModified(Table.Rows[variableName].Index));
        }

        private void RaiseChanged(VariableSourceChangedArgs args)
        {
            // The null check allows raising with no subscribers.
            if (_changedHandler != null)
            {
                _changedHandler(args);
            }
        }

        private void RaiseNamesChanged(VariableSourceNamesChangeType type, string oldName, string newName)
        {
            if (_namesChanged != null)
            {
                _namesChanged(type, oldName, newName);
            }
        }

        /// <summary>
        /// Keeps both caches in step with the table and forwards each change as a Changed or
        /// NamesChanged event, relying on notification positions matching the cache slots that
        /// Refresh and this handler maintain.
        /// </summary>
        private void TableChanged(object source, TableChangedEventArgs eventArgs)
        {
            string rowName = null;
            string colName = null;
            object cellValue = null;

            switch(eventArgs.ChangeMode)
            {
                case TableChangeMode.Structure:
                    TableStructureChangedEventArgs sargs = (TableStructureChangedEventArgs)eventArgs;

                    // Structure notifications without a column position are ignored.
                    if (sargs.Column >= 0)
                    {
                        int c = sargs.Column;

                        switch(sargs.ChangeType)
                        {
                            case TableStructureChangeType.NewColumn:
                                colName = Table.Columns[c].Name;
                                // Same pad-then-insert placement as Refresh, so the names of later
                                // columns shift up by one.
                                while (_propertiesNames.Count < c)
                                {
                                    _propertiesNames.Add(null);
                                }
                                _propertiesNames.Insert(c, colName);
                                RaiseChanged(new VariableSourceChangedArgs(VariableSourceChangeActions.AddProperty, null, colName));
                                break;
                            case TableStructureChangeType.DelColumn:
                                // The name is read from the cache before its slot is removed,
                                // which shifts later names down by one.
                                colName = _propertiesNames[c];
                                _propertiesNames.RemoveAt(c);
                                RaiseChanged(new VariableSourceChangedArgs(VariableSourceChangeActions.RemoveProperty, null, colName));
                                break;
                            case TableStructureChangeType.ChgColumn:
                                //nothing to do yet
                                break;
                        }
                    }
                    break;
                case TableChangeMode.Contents:
                    TableContentsChangedEventArgs cargs = (TableContentsChangedEventArgs)eventArgs;

                    // A row that moves raises a change with column -1 and its old line while its Index
                    // is already the new one; the AddLine or DelLine that follows shifts the names.
                    if ((cargs.Column < 0) && (cargs.Line >= 0) && (cargs.ChangeType == TableContentsChangeType.Change) &&
                        (Table.Rows[cargs.Line].Index != cargs.Line))
                    {
                        break;
                    }
                    // A cell value is read only when both a line and a column are given.
                    if ((cargs.Column >= 0) && (cargs.Line >= 0))
                    {
                        cellValue = Table.Rows[cargs.Line][cargs.Column];
                    }
                    if (cargs.Column >= 0)
                    {
                        colName = Table.Columns[cargs.Column].Name;
                    }
                    // A deleted line is not read back from the table; its name comes from the
                    // cache below.
                    if (cargs.Line >= 0 && cargs.ChangeType != TableContentsChangeType.DelLine)
                    {
                        rowName = (string)Table.Rows[cargs.Line][_nameColumnIndex];
                    }

                    switch (cargs.ChangeType)
                    {
                        case TableContentsChangeType.AddLine:
                            // The line is announced when it is inserted (maybe still without a name)
                            // and again once its values are written; it becomes a variable when it
                            // first has a name.
                            if (_variablesNames.Count < Table.RowCount)
                            {
                                // Inserts only when the cache is shorter than the table, so the
                                // second announcement of the same line does not add another slot.
                                _variablesNames.Insert(cargs.Line, null);
                            }
                            // Filling only an empty slot keeps AddVariable from firing twice for
                            // the same line.
                            if (!String.IsNullOrEmpty(rowName) && _variablesNames[cargs.Line] == null)
                            {
                                _variablesNames[cargs.Line] = rowName;
                                RaiseChanged(new VariableSourceChangedArgs(VariableSourceChangeActions.AddVariable, rowName));
                            }
                            break;
                        case TableContentsChangeType.DelLine:
                            var removedName = _variablesNames[cargs.Line];
                            _variablesNames.RemoveAt(cargs.Line);
                            // Unnamed lines disappear without an event.
                            if (removedName != null)
                            {
                                RaiseChanged(new VariableSourceChangedArgs(VariableSourceChangeActions.RemoveVariable, removedName));
                            }
                            break;
                        case TableContentsChangeType.Change:
                        case TableContentsChangeType.Update:
                            // A non-null value means one cell changed.
                            if (cellValue != null)
                            {
                                if (cargs.Column == _nameColumnIndex)
                                {
                                    var oldName = _variablesNames[cargs.Line];
                                    _variablesNames[cargs.Line] = rowName;
                                    // A line that gets its first name becomes a variable.
                                    if (oldName == null)
                                    {
                                        // An empty new name puts the slot back to null, so no
                                        // event is raised.
                                        if (String.IsNullOrEmpty(rowName))
                                            _variablesNames[cargs.Line] = null;
                                        else
                                            RaiseChanged(new VariableSourceChangedArgs(VariableSourceChangeActions.AddVariable, rowName));
                                    }
                                    else
                                        RaiseNamesChanged(VariableSourceNamesChangeType.Variable, oldName, rowName);
                                }
                                else
                                {
                                    // Any other cell change is reported as a modification of that
                                    // property.
                                    RaiseChanged(
                                        new VariableSourceChangedArgs(VariableSourceChangeActions.ModifyVariable, rowName,
                                                                      colName, cellValue));
                                }
                            }
                            else
                            {
                                // Without a cell value, a named line means the whole row is
                                // refreshed: the name slot is rewritten, a rename is raised even
                                // when the name is unchanged, and every non-key property is
                                // reported as modified. A non-key cell cleared to null on a named
                                // row also lands here.
                                if (rowName != null)
                                {
                                    var oldName = _variablesNames[cargs.Line];
                                    _variablesNames[cargs.Line] = rowName;
                                    RaiseNamesChanged(VariableSourceNamesChangeType.Variable, oldName, rowName);

                                    for (int i = 0; i < Table.ColumnCount; i++)
                                    {
                                        if (i == _nameColumnIndex)
                                        {
                                            continue;
                                        }
                                        RaiseChanged(
                                           new VariableSourceChangedArgs(VariableSourceChangeActions.ModifyVariable, rowName,
                                                                          _propertiesNames[i],
                                                                          Table.Rows[cargs.Line][i]));
                                    }
                                }
                                else if (colName != null)
                                {
                                    // Otherwise a known column is refreshed across every row: for
                                    // the key column each row's name is re-read and reported as a
                                    // rename, and for any other column each row's value is
                                    // reported.
                                    for (int i = 0; i < Table.RowCount; i++)
                                    {
                                        rowName = (string)Table[i][_nameColumnIndex];
                                        if (cargs.Column == _nameColumnIndex)
                                        {
                                            var oldName = _variablesNames[i];
                                            _variablesNames[i] = rowName;
                                            RaiseNamesChanged(VariableSourceNamesChangeType.Variable, oldName, rowName);
                                        }
                                        else
                                        {
                                            RaiseChanged(
                                                new VariableSourceChangedArgs(VariableSourceChangeActions.ModifyVariable, rowName,
                                                                              colName, Table.Rows[i][cargs.Column]));
                                        }
                                    }
                                }
                            }
                            break;
                    }
                    break;
                case TableChangeMode.Other:
                    var oargs = (TableOtherChangedEventArgs)eventArgs;
                    switch(oargs.EventNumber)
                    {
                        // Only this event number is handled; the source name is re-read from the
                        // table and reported as a rename of the source.
                        case 190023:
                            var oldName = Name;
                            _name = Table.Name;
                            RaiseNamesChanged(VariableSourceNamesChangeType.Source, oldName, Name);
                            break;
                    }
                    break;
            }
        }
    }
}
