#region

using System;
using System.Collections.Generic;
using Soldemex.TableProcessing.Legacy;

#endregion

namespace Soldemex.TableProcessing {
    /// <summary>
    /// Events used if the table has changed.
    /// </summary>
    public class TableChangedEventArgs : EventArgs {
        private readonly TableChangeMode _changeMode;
        private readonly int _col;
        private readonly NTable _table;

        /// <summary>
        /// Internal constructors mean only this assembly can create these arguments.
        /// </summary>
        internal TableChangedEventArgs(NTable table, TableChangeMode changeMode, int col) {
            _table = table;
            _changeMode = changeMode;
            _col = col;
        }

        /// <summary>
        /// Column reports -1 when built through this overload.
        /// </summary>
        internal TableChangedEventArgs(NTable table, TableChangeMode changeMode)
            : this(table, changeMode, -1) {
        }

        /// <summary>Table that was changed</summary>
        public NTable Table {
            get { return _table; }
        }

        /// <summary>Mode of the changes in the table</summary>
        public TableChangeMode ChangeMode {
            get { return _changeMode; }
        }

        /// <summary>Column that was changed</summary>
        public int Column {
            get { return _col; }
        }
    }

    /// <summary>
    /// Events used if a table content has been deleted or inserted a row
    /// </summary>
    public sealed class TableContentsChangedEventArgs : TableChangedEventArgs {
        private readonly TableContentsChangeType _changeType;
        private readonly int _line;

        /// <summary>
        /// ChangeMode is always Contents here. The column comes before the line, the reverse of
        /// TableAssignValueException.
        /// </summary>
        internal TableContentsChangedEventArgs(NTable table, TableContentsChangeType changeType,
            int col, int line)
            : base(table, TableChangeMode.Contents, col) {
            _changeType = changeType;
            _line = line;
        }

        /// <summary>
        /// Type of the contents change (delete or insert)
        /// </summary>
        public TableContentsChangeType ChangeType {
            get { return _changeType; }
        }

        /// <summary>Line that was changed</summary>
        public int Line {
            get { return _line; }
        }
    }

    /// <summary>
    /// Events used for other changes in the table
    /// </summary>
    public sealed class TableOtherChangedEventArgs : TableChangedEventArgs {
        private readonly IList<object> _changeArgs;
        private readonly int _eventNr;

        /// <summary>
        /// ChangeMode is always Other and Column always -1. The argument list is kept without
        /// copying, so later changes by its owner show through ChangeArguments.
        /// </summary>
        internal TableOtherChangedEventArgs(NTable table, int eventNr, IList<object> changeArgs)
            : base(table, TableChangeMode.Other) {
            _eventNr = eventNr;
            _changeArgs = changeArgs;
        }

        /// <summary>Number of the external event</summary>
        public int EventNumber {
            get { return _eventNr; }
        }

        /// <summary>
        /// Array with all arguments that where send with the event
        /// </summary>
        public IList<object> ChangeArguments {
            get { return _changeArgs; }
        }
    }

    /// <summary>
    /// Events used when the structure of the table changed
    /// </summary>
    public sealed class TableStructureChangedEventArgs : TableChangedEventArgs {
        private readonly TableStructureChangeType _changeType;

        /// <summary>
        /// ChangeMode is always Structure for this type.
        /// </summary>
        internal TableStructureChangedEventArgs(NTable table, TableStructureChangeType changeType,
            int col)
            : base(table, TableChangeMode.Structure, col) {
            _changeType = changeType;
        }

        /// <summary>
        /// Column reports -1 when no column is given.
        /// </summary>
        internal TableStructureChangedEventArgs(NTable table, TableStructureChangeType changeType)
            : this(table, changeType, -1) {
        }

        /// <summary>
        /// What structure change happened (add, delete, move or ranem column);
        /// </summary>
        public TableStructureChangeType ChangeType {
            get { return _changeType; }
        }
    }
}
