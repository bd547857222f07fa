using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.ComponentModel;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;
using GartaVia.Tableprocessing;


namespace Soldemex.TableProcessing.Legacy
{
	/// <summary>
	/// Class that represents the table type in NX.
	/// </summary>
	public class NTable
		: IDisposable, IList<NRow>, ITypedList, IBindingListView, ICancelAddNew
	{
	 #region NTableConstants
        /// <summary>
        /// Maximum length of the table name
        /// </summary>
        public const int NAME_MAX_LENGTH = 128;
        /// <summary>
        /// Default prefix for the runtime table names
        /// </summary>
        public const string DEFAULT_TABLE_PREFIX = "TAB";

		static NTable()
		{
			// Extract an array of available table events.
			List<int> tableEvents = new List<int>();
			foreach (System.Reflection.FieldInfo field in typeof(SoldemexNativeEventArgs).GetFields(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
			{
				// Every public static field with this prefix must hold an int; any other type
				// makes the cast fail and the type initializer throw.
				if (field.Name.StartsWith("TP_"))
					 tableEvents.Add((int)field.GetValue(null));
			}

			// Explicitly add TP_ChangeDependentRecords event that is inconsistantly named compared to others.
			tableEvents.Add(100015);
            g_tableEvents = tableEvents.ToArray();
		}
        #endregion

        public delegate void UpdateDelegate(NTable table);

        #region NTableSomeBitbucket
        #region NTableCaching

        private static readonly SortedDictionary<int, NTable.TableInfo> g_cached_tables = new SortedDictionary<int, NTable.TableInfo>();
        private static readonly SortedDictionary<int, int> g_cached_tables_count = new SortedDictionary<int, int>();
        private static readonly int[] g_tableEvents;
        private static bool g_eventsRegistered;
        private static void RegisterEventsHandler()
        {
            // The dispatcher handler is attached only once the cache holds a table. The
            // constructor caches the table before calling this.
            if (!g_eventsRegistered)
            {
                g_eventsRegistered = g_cached_tables.Count > 0;
                if (g_eventsRegistered)
                    NativeEventDispatcher.RegisterHandler(g_tableEvents, EventOccurred);
            }
            else
            {
                    foreach(int eventid in g_tableEvents)
                        MNWrapper.RegisterEvent(eventid);
            }
        }

        private static void UnregisterEventsHandler()
        {
            if (g_eventsRegistered)
            {
                // The handler is detached only when the cache has become empty, so other live
                // tables keep receiving events.
                g_eventsRegistered = g_cached_tables.Count > 0;
                if (!g_eventsRegistered)
                    NativeEventDispatcher.RemoveHandler(g_tableEvents, EventOccurred);
            }
            else
            {
                    foreach(int eventid in g_tableEvents)
                        MNWrapper.UnRegisterEvent(eventid);
            }
        }

        private static void EventOccurred(object sender, SoldemexNativeEventArgs e)
        {
            int eventNumber = e.EventNumber;
            string tableName = ""; // default empty value

             switch(e.SubsysID)
            {
            	case 19:
					int tableHandle = -1;    // default value when event parameters do not contain table information
					
					// table name is always first event parameter
	                // followed by table reference in event for column insertion/removal
	                // validate event parameters
	                if (e.EventParameters.Count > 0)
	                {
	                    // A leading string is taken as the table name and the next parameter as
	                    // the candidate handle. A leading int or double is itself the handle. Any
	                    // other shape leaves the handle at -1.
	                    object eventParameter = e[0];
	                    // table name is always first event parameter
	                    if (tableHandle < 0 && eventParameter is string)
	                    {
	                        tableName = (string)e[0];
	                        // reset event parameter
	                        if (e.EventParameters.Count > 1)
	                            eventParameter = e[1];
	                    }
	
	                    // table reference is always second event parameter
	                    if (eventParameter is int || eventParameter is double)
	                        tableHandle = Convert.ToInt32(eventParameter);
	                }
	
	                // Events whose handle matches no cached entry are ignored.
	                TableInfo cachedTable = FindCachedTable(tableHandle);
	                
	                // if no table has been found then ignore event
	                if (!TableInfo.None.Equals(cachedTable))
	                {
	                    int column = -1;
	                    int line = -1;
	                    switch (eventNumber)
	                    {
	                        case 190007:
	                        case 190008:
	                            column = Convert.ToInt32(e[1]) - 1;
	                            line = Convert.ToInt32(e[2]) - 1;
	                            cachedTable.Table.NotifyTableChangeEvent(eventNumber, column, line);
	                            break;
	                        case 190010:
	                        case 190011:
	                            line = Convert.ToInt32(e[1]) - 1;
	                            cachedTable.Table.NotifyTableChangeEvent(eventNumber, column, line);
	                            break;
	                        case 190030:
	                            // Dispose is skipped when this table started the removal itself,
	                            // so the removal is not requested twice. Listeners are notified
	                            // either way.
	                            if (!cachedTable.Table._removingTable)
	                                cachedTable.Table.Dispose();
	                            cachedTable.Table.NotifyTableChangeEvent(eventNumber, e.EventParameters);
	                            break;
	                        case 190012:
	                        case 190013:
	                        case 190014:
	                            // The column number is optional. With a single parameter it stays
	                            // -1 and is passed on as -1.
	                            if (e.EventParameters.Count>1)
	                                column = Convert.ToInt32(e[1]) - 1;
	                            // The table is marked stale before listeners run. A handler that
	                            // reads Columns then triggers RefreshTableMetadata and sees the
	                            // new layout.
	                            MakeTableStale(cachedTable.Table);
	                            cachedTable.Table.NotifyTableChangeEvent(eventNumber, column);
	                            break;
	                        default:
	                            // Other events also mark the table stale and pass the raw
	                            // parameters on as TableOtherChangedEventArgs.
	                            MakeTableStale(cachedTable.Table);
	                            cachedTable.Table.NotifyTableChangeEvent(eventNumber, e.EventParameters);
	                            break;
	                    }
	                }
                break;
                
                case 10: //TABLE_PROCESSING
					// Dispose every cached table.
					// Get all tables from cache to avoid 'collection was modified' (dunno exactly why...)
		                List<TableInfo> tabs = new List<TableInfo>(g_cached_tables.Values);
		
		                // Dispose removes entries from g_cached_tables, so the loop runs over a
		                // copy. Enumerating the SortedDictionary while it changes would throw
		                // InvalidOperationException.
		                foreach(TableInfo tab in tabs)
				        {
		                    cachedTable = tab;
		                    cachedTable.Table.Dispose();
				        }
				return;
            }
        }

        /// <summary>
        /// Cache entries are reference counted per hash key. Each constructor for an already cached
        /// key adds one, each RemoveTableFromCache removes one, and the entry goes only at zero.
        /// </summary>
        private static bool AddTableToCache(NTable table)
        {
            int tableHashCode = table.GetHashCode();
            lock (g_cached_tables)
            {
                if (IsTableCached(table))
                {
                    ++g_cached_tables_count[tableHashCode];
                    return true;
                }
                g_cached_tables[tableHashCode] = new TableInfo(table, true, true);
                g_cached_tables_count[tableHashCode] = 1;
            }
            return false;
        }

        private static bool RemoveTableFromCache(NTable table)
        {
            // The result tells whether the table was cached before the decrement, even when the
            // entry survives with a lower count.
            bool found = IsTableCached(table);
            if (table != null)
            {
                int tableHashCode = table.GetHashCode();
                lock (g_cached_tables)
                {
                    if (g_cached_tables.ContainsKey(tableHashCode))
                    {
                        --g_cached_tables_count[tableHashCode];
                        if (g_cached_tables_count[tableHashCode] <= 0)
                        {
                            g_cached_tables.Remove(tableHashCode);
                            g_cached_tables_count.Remove(tableHashCode);
                        }
                    }
                }
            }
            return found;
        }

        private static TableInfo FindCachedTable(int tableHandle)
        {
            // Get all tables from cache to avoid 'collection was modified' (dunno exactly why...)
            List<TableInfo> tables = new List<TableInfo>(g_cached_tables.Values);

            // The loop runs over a copy because RemoveTableFromCache may change g_cached_tables
            // inside it. An entry whose handle now maps to a different description counts as
            // outdated and loses one cache reference. The search goes on and may still return a
            // later entry.
            foreach(TableInfo tab in tables)
            {
                if (tab.Handle == tableHandle)
                {
                    if (tab.SoldemexPointer == TPWrapper.GetDescriptionFromTableHandle(tableHandle))
                        return tab;
                    else
                        RemoveTableFromCache(tab.Table);
                }
            }
            
            return TableInfo.None;
        }

        private static TableInfo FindCachedTable(SoldemexPointer tablePointer, bool isCurrentTable)
        {
            // Get all tables from cache to avoid 'collection was modified' (dunno exactly why...)
            List<TableInfo> tables = new List<TableInfo>(g_cached_tables.Values);

            foreach (TableInfo tab in tables)
            {
                if (tab.SoldemexPointer == tablePointer)
                {
                    int tableHandle = TPWrapper.GetTableHandleFromDescription(tablePointer);

                    // A native handle of 0 is accepted only when isCurrentTable is set. The
                    // constructor relies on this to recover the handle of a cached table when its
                    // description no longer yields one. Any other mismatch drops one cache
                    // reference.
                    if (tab.Handle == tableHandle || (isCurrentTable && tableHandle == 0))
                        return tab;
                    else
                        RemoveTableFromCache(tab.Table);
                }
            }

            return TableInfo.None;
        }

        private static TableInfo FindCachedTable(SoldemexPointer tablePointer)
        {
            return FindCachedTable(tablePointer, false);
        }

        private static int FindCachedTableHandle(SoldemexPointer tablePointer)
        {
            return FindCachedTable(tablePointer, true).Handle;
        }

        private static bool IsTableCached(NTable table)
        {
            return table != null && g_cached_tables.ContainsKey(table.GetHashCode());
        }

        private static bool IsTableValid(NTable table)
        {
            return IsTableCached(table) && g_cached_tables[table.GetHashCode()].IsValid;
        }

        private static bool IsTableValid(int tableHandle)
        {
            TableInfo tableInfo = FindCachedTable(tableHandle);

            if (!TableInfo.None.Equals(tableInfo))
                return tableInfo.IsValid;

            return false;
        }

        private static bool IsTableStale(NTable table)
        {
            // A table that is not in the cache counts as stale.
            return !IsTableCached(table) || g_cached_tables[table.GetHashCode()].IsStale;
        }

        private static void MakeTableStale(NTable table)
        {
            if (IsTableCached(table))
            {
                int hashCode;
                lock(g_cached_tables)
                {
                    hashCode = table.GetHashCode();
                    TableInfo tableInfo = g_cached_tables[hashCode];
                    // The fields are readonly, so the entry is rebuilt with the stale flag set and
                    // its validity kept.
                    g_cached_tables[hashCode] = new TableInfo(tableInfo.Table, true, tableInfo.IsValid);
                }
            }
        }

        private static void ResetTableStale(NTable table)
        {
            if (IsTableCached(table))
            {
                int hashCode;
                lock (g_cached_tables)
                {
                    hashCode = table.GetHashCode();
                    TableInfo tableInfo = g_cached_tables[hashCode];
                    g_cached_tables[hashCode] = new TableInfo(tableInfo.Table, false, tableInfo.IsValid);
                }
            }
        }

        protected internal static bool IsTableCombined(int tableHandle)
        {
            if (!IsTableValid(tableHandle))
                return false;

            using (NDescription description = new NDescription())
            using (NRecord records = description.CreateRecord(NRecordType.Integer))
            {
                TPWrapper.GetTableParts(tableHandle, records, "");
                return records.Count > 0;
            }
        }

        protected internal static bool IsTableReadOnly(int tableHandle)
        {
            // A handle that is not a valid cached table counts as read-only. A valid one is
            // read-only only when combined, that is, when GetTableParts returns at least one
            // record.
            if (!IsTableValid(tableHandle))
                return true;

            return IsTableCombined(tableHandle);
        }

        #endregion

	#region Helpers

        /// <summary>
        /// This is an immutable snapshot of a cached table's flags, so stale changes replace the
        /// whole entry. None is compared through ValueType.Equals, which compares all fields, and
        /// only None has _isEmpty set.
        /// </summary>
        private struct TableInfo
        {
            private bool _isEmpty;
            public readonly bool IsStale;
            public readonly bool IsValid;
            public readonly NTable Table;

            public TableInfo(NTable table, bool isStale, bool isValid)
            {
                _isEmpty = false;
                Table = table;
                IsStale = isStale;
                IsValid = isValid;
            }

            private static TableInfo EmptyTableInfo()
            {
                TableInfo tableInfo = new TableInfo(null, true, false);
                tableInfo._isEmpty = true;
                return tableInfo;
            }

            /// <summary>
            /// None has no table, so Handle and SoldemexPointer return -1 and SoldemexPointer.None
            /// without touching the null Table.
            /// </summary>
            public int Handle { get { return _isEmpty ? -1 : Table.Handle; } }
            public SoldemexPointer SoldemexPointer { get { return _isEmpty ? SoldemexPointer.None : Table.Description.SoldemexPointer; } }

            public static readonly TableInfo None = EmptyTableInfo();
        }

        #endregion

        #endregion

	#region NTableFields

	private readonly NColumnCollection _columns;
	private readonly NDescription _description;
	private readonly NRowCollection _rows;
	private PropertyDescriptor _sortProperty = null;
	private ListSortDirection _sortDirection = ListSortDirection.Ascending;
	private ListSortDescriptionCollection _sortDescriptions = new ListSortDescriptionCollection();
	private int _handle = -1;
	private ListChangedEventHandler _listChangedEventHandler;
	private NRow _newRow = null;
	private NStringRecord _notes;
	private bool _removingTable = false;
	private TableChangedHandler _tableChangedHandler;
	private bool _undoActivated = false;
	private bool _undoActive = false;
	private UpdateDelegate _updateEvent;

	/// <summary>
	/// HACK: For resolving if new line was added from ITypedList interface(trigger event on cell) or from the direct call(don't trigger event on cell)
	/// </summary>
	private bool _triggerNewLineEvent = true;

	/// <summary>
	/// HACK: For resolving if new line was added from ITypedList interface(trigger event on cell) or from the direct call(don't trigger event on cell)
	/// </summary>
	internal bool TriggerAddLineEvent
	{
		get { return _triggerNewLineEvent; }
		set { _triggerNewLineEvent = value; }
	}

	/// <summary>
	/// Checks if this table is stale and should be refreshed before usage.
	/// </summary>
	internal bool IsStale { get { return IsTableStale(this); } }

	internal void RefreshTableMetadata(bool force)
	{
		if (!IsValid)
		    throw new SoldemexException("This table is not in valid state to be accessed.");
		_notes = (NStringRecord)Description.GetRecordByNumber(3333);
		_columns.RefreshMetadata();
		_rows.RefreshMetadata();
		// A forced refresh reloads metadata but leaves the stale flag set.
		if (!force)
		    ResetStale();
	}

	internal void RefreshTableMetadata()
	{
		RefreshTableMetadata(false);
	}

	internal void CheckIfTabeIsUsedByST(bool remove)
	{
		// Only tables with prefix "PLATES" are checked; remove selects -5 instead of 5.
		if ("PLATES" == ExtractPrefix(Name) && STWrapper.IsTableUsedByST(Description.SoldemexPointer, (remove) ? -5 : 5))
		    throw new SoldemexNativeException(NOSErrorCategory.kError, 24331, 19);
	}

	private void MakeStale()
	{
		MakeTableStale(this);
	}

	private void ResetStale()
	{
		ResetTableStale(this);
	}

	#region AssignmentValue

	protected internal static void Assign(int tableHandle, int rowIndex, int columnIndex, object value, bool create_undo)
	{
		// Only int, double and string reach the native call. Null raises SoldemexException and any
		// other type raises ArgumentException.
		if (!(value is int) && !(value is double) && !(value is string))
		{
		    if (value == null)
		        throw new SoldemexException("Values in a soldemex table can not be null");
		    else
		        throw new ArgumentException(string.Format("Unsupported table value type \"{0}\".", value.GetType().Name));
		}
		string flg = string.Empty;
		// "I" is appended only when an undo step should be recorded.
		if (create_undo)
		    flg += "I";
		// Indexes are passed 1-based: row 0, column 2 goes to the native side as column 3, row 1.
		if (value is int)
		    TPWrapper.SetTableValue(tableHandle, columnIndex + 1, rowIndex + 1, Convert.ToInt32(value), 0, "", flg);
		else if (value is double)
		    TPWrapper.SetTableValue(tableHandle, columnIndex + 1, rowIndex + 1, 0, Convert.ToDouble(value), "", flg);
		else if (value is string)
		    TPWrapper.SetTableValue(tableHandle, columnIndex + 1, rowIndex + 1, 0, 0, Convert.ToString(value), flg);
	}

	protected internal static void ClearAssignment(int tableHandle, int rowIndex, int columnIndex, bool create_undo)
	{
		// Unlike Assign, the flag string always starts with "*". "I" is added under the same rule,
		// and all value arguments are empty.
		string flg = "*";
		if (create_undo)
		    flg += "I";
		TPWrapper.SetTableValue(tableHandle, columnIndex + 1, rowIndex + 1, 0, 0, "", flg);
	}

	#endregion

	#region Columns

	protected internal static void AddTableColumn(int tableHandle, string columnName, int quantity, int type, int definitionStatus, string formula, bool hidden, out int index, out SoldemexPointer columnSoldemexPointer)
	{
		// The name is always uppercased, and hidden is passed inverted: true sends 0, false sends
		// 1. The index comes back 1-based and is returned 0-based.
		TPWrapper.AddTableColumn(tableHandle, columnName.ToUpper(), quantity, type, definitionStatus, formula, hidden ? 0 : 1, out index, out columnSoldemexPointer);
		index = index - 1;
	}

	protected internal static void MoveTableColumn(int tableHandle, int columnIndex, int newColumnIndex)
	{
		TPWrapper.MoveTableColumn(tableHandle, columnIndex + 1, newColumnIndex + 1);
	}

	protected internal static void DeleteTableColumn(int tableHandle, int index)
	{
		TPWrapper.DeleteTableColumn(tableHandle, index + 1);
		// The event is raised with the same 1-based index. EventOccurred turns it back into a
		// 0-based column removal for the cached table.
		TPWrapper.RaiseTableEvent((SoldemexPointer)190014L, tableHandle, index+1, 0);
	}

	#endregion

	#region Undo

	private void ActivateUndo()
	{
		// Native undo is activated once per instance. Later changes to IsUndoActive neither repeat
		// nor reverse it.
		if (!_undoActivated)
		{
		    _undoActivated = true;
		    ActivateUndo(Handle);
		}
	}

	private void PurgeUndo()
	{
		if (_undoActive)
		    PurgeUndo(Handle);
	}

	protected internal static void ActivateUndo(int tableHandle)
	{
		TPWrapper.SetTableUndo(tableHandle, "A");
	}

	protected internal static void PurgeUndo(int tableHandle)
	{
		TPWrapper.SetTableUndo(tableHandle, "P");
	}

	internal void CreateUndoPoint()
	{
		if (_undoActive)
		    CreateUndoPoint(Handle);
	}

	protected internal static void CreateUndoPoint(int tableHandle)
	{
		TPWrapper.SetTableUndo(tableHandle, "IA");
	}

	protected internal static void Undo(int tableHandle, bool update)
	{
		TPWrapper.UndoRedo(tableHandle, (update) ? "" : "N");
	}

	protected internal static void Redo(int tableHandle, bool update)
	{
		TPWrapper.UndoRedo(tableHandle, (update) ? "R" : "RN");
	}

	#endregion

	#endregion

	#region NTable

	#region Events

	public event TableChangedHandler TableChanged
	{
		add { _tableChangedHandler += value; }
		remove { _tableChangedHandler -= value; }
	}

	public void NotifyTableChangeEvent(int eventNr, int col, int line)
	{
		// A negative line means the event names no row. For 190007 and 190008, a col of -1 or more
		// notifies each row currently cached in Rows, and a lower col resets both collections and
		// the binding list.
		if (line < 0)
		{
			//Column change or row count change
			switch (eventNr)
			{
				case 190007:
				case 190008:
				    if (TriggerAddLineEvent)
				    {
				        if (col >= -1)
				        {
				            foreach (int i in Rows.CachedIndeces)
				            {
				                Rows[i].NotifyPropertyChangedEvent(col);
				                Rows.NotifyCollectionChangedEvent(CollectionChangedAction.Replace, i);
				            }
				        }
				        else
				        {
				            this.Columns.NotifyCollectionChangedEvent(CollectionChangedAction.Reset, col);
				            this.Rows.NotifyCollectionChangedEvent(CollectionChangedAction.Reset, line);
				        }
				        NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.Reset, line));
				    }
				    break;
			}
		}
		else
		{
			//Row change
			switch (eventNr)
			{
				case 190007:
				case 190008:
				    // While TriggerAddLineEvent is false, cell changes and row insertions raise no
				    // notifications. Row removals (190011) are always reported.
				    if (TriggerAddLineEvent)
				    {
				        if (col >= -1) //Single cell value changed
				            this.Rows[line].NotifyPropertyChangedEvent(col);
				        else
				        {
				            //Notify that values in all cells of the given line changed 
				            int cc = this.ColumnCount;
				            // With no single column given, every column of the row is reported as
				            // changed.
				            for (int i = 0; i < cc; i++)
				                this.Rows[line].NotifyPropertyChangedEvent(i);
				        }
				        this.Rows.NotifyCollectionChangedEvent(CollectionChangedAction.Replace, line);
				        this.NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.ItemChanged, line));
				    }
				    break;
				case 190010:

				    if (TriggerAddLineEvent)
				    {
				        this.Rows.NotifyCollectionChangedEvent(CollectionChangedAction.Insert, line);
				        this.NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.ItemAdded, line));
				    }
				    break;

				case 190011:

				    this.Rows.NotifyCollectionChangedEvent(CollectionChangedAction.Remove, line);
				    this.NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.ItemDeleted, line));
				    break;
			}
		}

		// Change listeners and TableChanged run for every event number, including those the switch
		// ignores.
		NotifyUpdateEvent();

		if (_tableChangedHandler != null)
		    _tableChangedHandler(this, new TableContentsChangedEventArgs(this, (TableContentsChangeType)eventNr, col, line));
	}

	public void NotifyTableChangeEvent(int eventNr, int col)
	{
		//Column change
		switch (eventNr)
		{
			case 190014:
			    this.Columns.NotifyCollectionChangedEvent(CollectionChangedAction.Remove, col);
			    NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.PropertyDescriptorDeleted, col));
			    break;
			case 190013:
			    this.Columns.NotifyCollectionChangedEvent(CollectionChangedAction.Replace, col);
			    NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, col, new NColumnDescriptor(this.Columns, col)));
			    break;
			case 190012:
			    this.Columns.NotifyCollectionChangedEvent(CollectionChangedAction.Insert, col);
			    NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.PropertyDescriptorAdded, col, new NColumnDescriptor(this.Columns, col)));
			    break;
			default:
			    this.Columns.NotifyCollectionChangedEvent(CollectionChangedAction.Reset, col);
			    this.Rows.NotifyCollectionChangedEvent(CollectionChangedAction.Reset, -1);
			    NotifyListChangedEvent(new ListChangedEventArgs(ListChangedType.Reset, -1));
			    break;
		}

		NotifyUpdateEvent();

		if (_tableChangedHandler != null)
		    _tableChangedHandler(this, new TableStructureChangedEventArgs(this, (TableStructureChangeType)eventNr, col));
	}

	public void NotifyTableChangeEvent(int eventNr, IList<object> args)
	{
		if (_tableChangedHandler != null)
		    _tableChangedHandler(this, new TableOtherChangedEventArgs(this, eventNr, args));
	}

	public void AddChangeListener(ITableChangeListener handlerObject)
	{
		// Removal works because delegates built from the same target and method compare equal.
		_updateEvent += new UpdateDelegate(handlerObject.Update);
	}

	public void RemoveChangeListener(ITableChangeListener handlerObject)
	{
		_updateEvent -= new UpdateDelegate(handlerObject.Update);
	}

	public void NotifyUpdateEvent()
	{
		if (_updateEvent != null)
		    _updateEvent(this);
	}

	#endregion

	#region ITypedList

	#region ListAccessors

	public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
	{
		// Marking the table stale makes the next Columns access reload metadata.
		MakeStale();
		PropertyDescriptor[] pds = new PropertyDescriptor[ColumnCount];
		int length = pds.Length;
		for (int i = 0; i < length; i++)
			pds[i] = new NColumnDescriptor(Columns, i);
		return new PropertyDescriptorCollection(pds);
	}

	public string GetListName(PropertyDescriptor[] listAccessors)
	{
		if (listAccessors != null)
		    return Name + " [Unkown operation]";
		return Name;
	}

	#endregion

	public PropertyDescriptor GetPropertyDescriptor(string columnName)
	{
		return new NColumnDescriptor(Columns, Columns.GetColumnIndex(columnName));
	}

	#endregion

	#region IBindingList

	#region Edit
	public bool AllowNew { get { return this.IsWritable; } }
	public object AddNew()
	{
		return _newRow = Rows.Add();
	}

	public bool AllowEdit { get { return this.IsWritable; } }
	public bool AllowRemove { get { return this.IsWritable; } }

	#endregion

	#region Sorting
	public bool SupportsSorting { get { return true; } }

	public void ApplySort(PropertyDescriptor property, ListSortDirection direction, bool raiseUpdateEvent)
	{
		// The descriptor is compared by reference together with the direction. Repeating the
		// current sort returns without calling the native sort.
		if (property == this.SortProperty && direction == this.SortDirection)
		    return;
		_sortProperty = property;
		_sortDirection = direction;
		string flag = string.Empty;
		// Descending adds "R" and a suppressed update adds "N". Each call sorts by one column,
		// with no second column.
		if (direction == System.ComponentModel.ListSortDirection.Descending)
		    flag += "R";
		if (!raiseUpdateEvent)
		    flag += "N";
		SortTable(this, _sortProperty.Name, "", flag);
	}

	public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
	{
		this.ApplySort(property, direction, true);
	}

	public void RemoveSort()
	{
		// Only the recorded sort state is cleared; the native row order stays as it is.
		_sortProperty = null;
		_sortDirection = ListSortDirection.Ascending;
		_sortDescriptions = new ListSortDescriptionCollection();
	}

	public ListSortDirection SortDirection { get { return _sortDirection; } }
	public PropertyDescriptor SortProperty { get { return _sortProperty; } }
	public bool IsSorted { get { return !(_sortProperty == null); } }

	#endregion

	#region Searching
	public bool SupportsSearching { get { return true; } }

	public int Find(PropertyDescriptor property, object key)
	{
		NColumnDescriptor pd = property as NColumnDescriptor;
		if (pd == null)
		    return -1;
		NColumn column = pd.Column;
		// The key is converted to the column's runtime type, so "5" finds 5 in an integer column.
		// A key that cannot be converted makes Convert.ChangeType throw. Descriptors not created
		// by this table give -1.
		object k = Convert.ChangeType(key, column.RuntimeType);
		return column.IndexOf(k);
	}

	public void AddIndex(PropertyDescriptor property)
	{
	}

	public void RemoveIndex(PropertyDescriptor property)
	{
	}
	#endregion

	#region Notifications
	public bool SupportsChangeNotification { get { return true; } }

	public event ListChangedEventHandler ListChanged
	{
		add { _listChangedEventHandler += value; }
		remove { _listChangedEventHandler -= value; }
	}

	public void NotifyListChangedEvent(ListChangedEventArgs args)
	{
		// While a row from AddNew is pending, every ListChanged except ItemDeleted is withheld.
		// Binding clients see only deletions until EndNew or CancelNew clears _newRow.
		if ((_newRow == null || args.ListChangedType == ListChangedType.ItemDeleted) && _listChangedEventHandler != null)
		    _listChangedEventHandler(this, args);
	}
	#endregion

	#region Sort Descriptors
	public bool SupportsAdvancedSorting { get { return true; } }

	public void ApplySort(ListSortDescriptionCollection sorts)
	{
		_sortDescriptions = sorts;
		if (_sortDescriptions.Count > 0)
		{
		    // Each description is a separate single-column native sort. All but the last are sent
		    // without an update event, so only the final sort raises one. A description equal to
		    // the current sort is skipped by the early return.
		    for (int i = 0; i < _sortDescriptions.Count - 1; i++)
		    {
		        ListSortDescription d = _sortDescriptions[i];
		        ApplySort(d.PropertyDescriptor, d.SortDirection, false);
		    }
		    ListSortDescription desc = _sortDescriptions[_sortDescriptions.Count - 1];
		    ApplySort(desc.PropertyDescriptor, desc.SortDirection);
		}
	}

	public ListSortDescriptionCollection SortDescriptions { get { return _sortDescriptions; } }

	#endregion

	#region Filtering
	public bool SupportsFiltering { get { return false; } }

	public string Filter
	{
		get { throw new NotSupportedException(); }
		set { throw new NotSupportedException(); }
	}

	public void RemoveFilter()
	{
		throw new NotSupportedException();
	}

	#endregion

	#endregion

	#region ICancelAddNew

	public void CancelNew(int itemIndex)
	{
		if (_newRow != null)
		{
		    // The pending row is removed by its current index; itemIndex is not used.
		    Rows.RemoveAt(_newRow.Index);
		    _newRow = null;
		}
	}

	public void EndNew(int itemIndex)
	{
		if (_newRow != null)
		    _newRow = null;
	}

	#endregion

	#region Constructors

	protected internal NTable(SoldemexPointer soldemexPointer)
	{
		_handle = -1;
		_sortDescriptions = new ListSortDescriptionCollection();

		// The handle is resolved in this order: the description's own handle, then a cached table
		// with the same description, then a lookup by table name. As a last step the description
		// is turned into a table under its own name, or under "TAB*UNKNOWN_<pointer>", and the
		// pointer is read back from the new handle. A pointer that is not positive skips all of
		// this and leaves the handle at -1.
		if (soldemexPointer > 0)
		{
		    _handle = TPWrapper.GetTableHandleFromDescription(soldemexPointer);
		    if (_handle == 0)
		    {
		        _handle = FindCachedTableHandle(soldemexPointer);
		        if (_handle < 0)
		        {
		            string tableName;
		            TPWrapper.GetTableName(-soldemexPointer, out tableName, 0);
		            if (tableName != "")
		                TPWrapper.GetTableRefnr(tableName, out _handle, out soldemexPointer);
		        }
		    }
		    if (_handle < 0)
		    {
		        string name;
		        DMWrapper.GetDescriptionName(soldemexPointer, out name);
		        if (name == "")
		            name = "TAB*UNKNOWN_" + soldemexPointer;
		        _handle = TPWrapper.GetTableFromDescription(soldemexPointer, name, "D");
		        if (_handle >= 0)
		            soldemexPointer = TPWrapper.GetDescriptionFromTableHandle(_handle);
		    }
		}
		_description = new NDescription(soldemexPointer);
		bool cached = false;
		// Only tables with a positive handle are cached and get column and row collections. For
		// any other handle IsValid is false, so RefreshTableMetadata throws SoldemexException and
		// no instance is returned.
		if (Handle > 0)
		{
		    // True means the key was already cached and only its count went up.
		    // RefreshTableMetadata then runs forced and leaves the stale flag as it is. A fresh
		    // entry starts stale and valid, and the unforced refresh clears the stale flag.
		    cached = AddTableToCache(this);
		    _columns = new NColumnCollection(this);
		    _rows = new NRowCollection(this);
		    RegisterEventsHandler();
		}
		RefreshTableMetadata(cached);
	}

	protected internal NTable(int tableReference)
		: this(TPWrapper.GetDescriptionFromTableHandle(tableReference))
	{
	}

	protected internal NTable(NDescription description)
		: this(description.SoldemexPointer)
	{
	}

	#endregion

	#region Properties

	public NDescription Description { get { return _description; } }
	public string Name
	{
		get
		{
		    string name;
		    // The name is read from the native side on every access, limited to NAME_MAX_LENGTH.
		    TPWrapper.GetTableName(Handle, out name, NAME_MAX_LENGTH);
		    return name;
		}
	}
	public int Handle { get { return _handle; } }

	public bool IsCombined { get { return IsTableCombined(Handle); } }

	/// <summary>
	/// Checks if table is writable.
	/// </summary>
	public bool IsWritable { get { return (!IsReadOnly); } }

	/// <summary>
	/// Checks if table is in valid state to be accessed
	/// </summary>
	public bool IsValid { get { return IsTableValid(this); } }

	/// <summary>
	/// Without a notes record a new empty list is returned on each call, so additions to it are not
	/// kept.
	/// </summary>
	public IList<string> Notes { get { return _notes == null ? new List<string>() : (IList<string>)_notes; } }
	public NColumnCollection Columns { get { if (IsStale) RefreshTableMetadata(); return _columns; } }
	public int ColumnCount { get { return _columns.Count; } }
	public NRowCollection Rows { get { return _rows; } }
	public int RowCount { get { return TPWrapper.GetTableRowsCount(Handle); } }
	public int Size { get { return RowCount; } }

	public NRow this[int index] { get { return Rows[index]; } }
	public NRow this[string key] { get { return Rows[key]; } }
	public object this[int rowIndex, int columnIndex]
	{
		get
		{
		    if (columnIndex < 0 || columnIndex >= ColumnCount)
		        throw new ArgumentException("Invalid column index.", "columnIndex");
		    return Columns[columnIndex][rowIndex];
		}
		set
		{
		    // Every failure here, including the column range check, is rethrown as
		    // TableAssignValueException carrying row, column and value.
		    try
		    {
		        if (columnIndex < 0 || columnIndex >= ColumnCount)
		            throw new ArgumentException("Invalid column index.", "columnIndex");
		        CheckIfTabeIsUsedByST(false);
		        NColumn column = Columns[columnIndex];
		        // Toggle columns take the value unconverted and handle it themselves.
		        if (column.IsToggle)
		        {
		            column[rowIndex] = value;
		            return;
		        }

		        // Null clears the cell instead of storing a value. ClearValueAt may re-enter this
		        // setter with a typed zero, so a failure there is wrapped twice.
		        if (value == null)
		            ClearValueAt(rowIndex, columnIndex);
		        else
		        {
		            // The value is converted to the column type before Assign. Convert.ToInt32
		            // rounds to even, so 2.5 stores 2 and 3.5 stores 4, and strings are parsed
		            // with the current culture. Other column types pass the value unchanged, and
		            // Assign rejects anything but int, double and string.
		            switch (column.Type)
		            {
		                case NColumnType.Integer:
		                    value = Convert.ToInt32(value);
		                    break;
		                case NColumnType.Double:
		                    value = Convert.ToDouble(value);
		                    break;
		                case NColumnType.String:
		                    value = Convert.ToString(value);
		                    break;
		                default:
		                    break;
		            }

		            Assign(Handle, rowIndex, columnIndex, value, IsUndoActive);
		        }
		    }
		    catch (Exception ex)
		    {
		        throw new TableAssignValueException(rowIndex, columnIndex, value, ex);
		    }
		}
	}

	public object this[string rowKey, int columnIndex]
	{
		get
		{
		    int rowIndex = Rows.IndexOfKey(rowKey);
		    return Columns[columnIndex][rowIndex];
		}
		set
		{
		    int rowIndex = -1;
		    try
		    {
		        // Only the key lookup is wrapped here, with rowIndex -1 when the key is not found.
		        // The assignment below sits outside the try, so its own failure is wrapped once.
		        if (Columns.KeyIndex < 0)
		            throw new ArgumentException("Table doesn't have a key column. Set value with row index", "rowKey");
		        rowIndex = Rows.IndexOfKey(rowKey);
		        if (rowIndex < 0)
		            throw new ArgumentException(string.Format("Row with the given key (\"{0}\") doesn't exist.", rowKey), "rowKey");
		    }
		    catch (Exception ex)
		    {
		        throw new TableAssignValueException(rowIndex, columnIndex, value, ex);
		    }
		    this[rowIndex, columnIndex] = value;
		}
	}

	public object this[int rowIndex, string columnName]
	{
		get
		{
		    return Columns[columnName][rowIndex];
		}
		set
		{
		    int columnIndex = Columns.GetColumnIndex(columnName);
		    this[rowIndex, columnIndex] = value;
		}
	}

	public object this[string rowKey, string columnName]
	{
		get
		{
		    int rowIndex = Rows.IndexOfKey(rowKey);
		    return Columns[columnName][rowIndex];
		}
		set
		{
		    int columnIndex = Columns.GetColumnIndex(columnName);
		    this[rowKey, columnIndex] = value;
		}
	}

	public bool IsUndoActive
	{
		get { return _undoActive; }
		set
		{
		    // Setting false only stops Undo, Redo, CreateUndoPoint and ClearUndo from reaching the
		    // native side and drops the undo flag on assignments. Native undo stays activated.
		    _undoActive = value;
		    if (_undoActive)
		        ActivateUndo();
		}
	}

	public bool IsReadOnly
	{
		get
		{
		    // Any writable column makes the table writable, even when it is combined. AllowNew,
		    // AllowEdit and AllowRemove follow this through IsWritable.
		    if (Columns.HasWritableColumns)
		        return false;
		    return IsTableReadOnly(Handle);
		}
	}

	#endregion

	#region Methods

	public void Dispose()
	{
		if (_removingTable)
		    return;
		if (Handle != -1)
		{
		    // This check runs first, so if it throws, the table stays cached, registered and
		    // attached to its native handle.
		    CheckIfTabeIsUsedByST(true);
		    // Removal from the cache must come before _handle is reset. The cache key is
		    // GetHashCode, which mixes in Handle, so after the reset this entry could no longer be
		    // found. UnregisterEventsHandler comes after the removal so that it sees the smaller
		    // cache and detaches the native handler only once the last table is gone.
		    RemoveTableFromCache(this);
		    UnregisterEventsHandler();
		    // _removingTable is set only around the native removal. The handler for event 190030
		    // checks it and skips a nested Dispose, and Dispose itself returns at once while it is
		    // set.
		    _removingTable = true;
		    TPWrapper.RemoveTable(Handle, SoldemexPointer.None, SoldemexPointer.None, "!P");
		    _removingTable = false;
		    _handle = -1;
		}
		Description.Dispose();
	}

	public void Remove()
	{
		Dispose();
	}

	public override bool Equals(object obj)
	{
		// base.Equals is reference equality, so only this same instance can compare equal, and
		// only while it is cached and valid.
		if (!base.Equals(obj))
		    return false;
		if (!(obj is NTable))
		    return false;
		
		NTable table = (NTable)obj;
		return table.IsValid && table.GetHashCode() == this.GetHashCode();
	}

	public override int GetHashCode()
	{
		// This value is the cache key, and it changes when Dispose resets Handle to -1.
		return Description.GetHashCode() ^ Handle.GetHashCode();
	}

	public override string ToString()
	{
		int rowCount = RowCount;
		int columnCount = ColumnCount;
		string rowCountFormat = "{{0,{0}}}";
		int headerFieldSize = Name.Length;
		// Row numbers are right-aligned to the width of the name and cut to it. For a 5-character
		// name the format is "{0,5}", so row 1 prints as "    1" and row 123456 as "12345".
		rowCountFormat = string.Format(rowCountFormat, Name.Length);
		List<string> datiesFormats = new List<string>();
		List<int> fieldSizes = new List<int>();
		StringBuilder sb = new StringBuilder(Name);
		int i = 0;
		for (; i < columnCount; i++)
		{
		    string typeDesc = Columns.GetColumnType(i);
		    NColumn column = Columns[i];
		    sb.AppendFormat("  {0} ({1}) : {2}", column.Name, typeDesc, column.Type);
		    // The width matches the header text "  name (type) : Type", whose fixed characters add
		    // 8. Lengths 4, 1 and 6 give 19: each value is padded to 17 after two spaces, and
		    // longer text is cut at 19. Double columns use the column's decimal digits.
		    fieldSizes.Insert(i, column.Name.Length + typeDesc.Length + column.Type.ToString().Length + 8);
		    if (column.Type == NColumnType.Double)
		        datiesFormats.Insert(i, string.Format("  {{0,{0}:F{1}}}", fieldSizes[i] - 2, column.NumberFormatInfo.NumberDecimalDigits));
		    else
		        datiesFormats.Insert(i, string.Format("  {{0,{0}}}", fieldSizes[i] - 2));
		}
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
		    sb.AppendLine();
		    sb.Append(string.Format(rowCountFormat, (rowIndex + 1)).Substring(0, headerFieldSize));
		    i = 0;
		    for (; i < columnCount; i++)
		        sb.Append(string.Format(datiesFormats[i], this[rowIndex, i]).Substring(0, fieldSizes[i]));
		}
		return sb.ToString();
	}

	#region Undo

	public void Undo(bool update)
	{
		if (_undoActive)
		    Undo(Handle, update);
	}

	public void Undo()
	{
		Undo(true);
	}

	public void Redo(bool update)
	{
		if (_undoActive)
		    Redo(Handle, update);
	}

	public void Redo()
	{
		Redo(true);
	}

	public void ClearUndo()
	{
		PurgeUndo();
	}

	#endregion

	public object GetValueAt(int rowIndex, int columnIndex)
	{
		return this[rowIndex, columnIndex];
	}

	public T GetValueAt<T>(int rowIndex, int columnIndex)
	{
		return (T)this[rowIndex, columnIndex];
	}

	public bool SetValueAt(int rowIndex, int columnIndex, object value)
	{
		this[rowIndex, columnIndex] = value;
		return true;
	}

	public void ClearValueAt(int rowIndex, int columnIndex)
	{
		NColumn column = Columns[columnIndex];
		// Key cells cannot be emptied. Below Composite status the cell gets its type's zero value
		// ("" for strings) through the indexer, so the undo flag applies; types outside the switch
		// are left unchanged. Composite and higher use ClearAssignment.
		if (column.IsKey)
		    throw new InvalidOperationException("Key value cannot be empty.");
		if (column.DefinitionStatus < NColumnDefinitionStatus.Composite)
		{
		    switch (column.Type)
		    {
		        case NColumnType.Integer:
		            this[rowIndex, columnIndex] = 0;
		            break;
		        case NColumnType.Double:
		            this[rowIndex, columnIndex] = 0.0;
		            break;
		        case NColumnType.String:
		            this[rowIndex, columnIndex] = "";
		            break;
		    }
		}
		else
		    ClearAssignment(Handle, rowIndex, columnIndex, IsUndoActive);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// Evaluates version to a long string with a given prefix. (Used to avoid collition between runtime tables with the same name.)
	/// </summary>
	/// <param name="tableName">Version of the table.</param>
	/// <param name="prefix">Prefix to be included to the runtime version.</param>
	/// <returns></returns>
	public static string EnsurePrefix(string tableName, string prefix)
	{
		// A null or empty prefix falls back to "TAB". The check is case-insensitive and anchored
		// at the start, so "tab*X" is returned unchanged and "X" becomes "TAB*X". The prefix goes
		// into the pattern unescaped.
		if (string.IsNullOrEmpty(prefix))
		    prefix = DEFAULT_TABLE_PREFIX;

		if (System.Text.RegularExpressions.Regex.IsMatch(tableName, string.Format(@"^{0}\*", prefix), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.ECMAScript | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
		    return tableName;

		return string.Format("{0}*{1}", prefix, tableName);
	}

	public static string EnsurePrefix(string tableName)
	{
		// Any '*' anywhere counts as a prefix here, so "A*B" is returned unchanged.
		if (ContainsPrefix(tableName))
		    return tableName;

		return EnsurePrefix(tableName, DEFAULT_TABLE_PREFIX);
	}

	public static string ExtractPrefix(string tableName)
	{
		// Only the first '*' splits the name: "TAB*A*B" gives prefix "TAB" and actual name "A*B".
		// Without '*' the prefix is null and the actual name is the whole string. "*A" gives
		// prefix "".
		int pos = tableName.IndexOf('*');
		if (pos < 0)
		    return null;

		return tableName.Substring(0, pos);
	}

	public static string ExtractActualName(string tableName)
	{
		int pos = tableName.IndexOf('*');
		if (pos < 0)
		    return tableName;

		++pos;
		return tableName.Substring(pos, tableName.Length - pos);
	}

	public static bool ContainsPrefix(string tableName)
	{
		return tableName.IndexOf('*') >= 0;
	}

	/// <summary>
	/// Reads a table from DB.
	/// </summary>
	/// <param name="name">Name of the table.</param>
	/// <param name="arguments">All arguments that the current table functions require.</param>
	/// <returns>Soldemex table.</returns>
	public static NTable Read(string name, params object[] arguments)
	{
		// The prefixed name comes first, followed by the caller's arguments in order. The result
		// is taken as a table handle, and anything below 1 makes Get return null.
		object[] args = new object[arguments.Length + 1];
		args[0] = EnsurePrefix(name);
		arguments.CopyTo(args, 1);
		return Get(Convert.ToInt32(
		    ServiceFunctionUtil.Invoke(TP.ID,
		    "READ", args))
		);
	}
	/// <summary>
	/// Reads a table from DB.
	/// </summary>
	/// <param name="name">Name of the table.</param>
	/// <param name="version">Version of the table.</param>
	/// <param name="dbUnit">Unit in which will the table initially be displayed.</param>
	/// <param name="project">Project in which the table will be saved.</param>
	/// <param name="options">Options that read process uses.</param>
	/// <returns>Soldemex table.</returns>
	public static NTable Read(string name, string version, int dbUnit, string project, string options)
	{
		return Read(name, new object[] {	version, dbUnit, project, options });
	}

	/// <summary>
	/// Saves the table to DB
	/// </summary>
	/// <param name="tableHandle">Table handle/reference.</param>
	/// <param name="newName">New name for the table.</param>
	/// <param name="version">Version with hich the table will be saved.</param>
	/// <param name="dbUnit">DB unit in which the table is.</param>
	/// <param name="project">Project in which the table will be saved.</param>
	public static void Save(int tableHandle, string newName, string version, int dbUnit, string project)
	{
		newName = EnsurePrefix(newName);
		// A null project leaves out the last argument instead of passing null.
		if (project == null)
		    ServiceFunctionUtil.Invoke(TP.ID,
		        "WRITE",
		        new object[] {
		            tableHandle,
		            newName,
		            version,
		            dbUnit });
		else
		    ServiceFunctionUtil.Invoke(TP.ID,
		        "WRITE",
		        new object[] {
		            tableHandle,
		            newName,
		            version,
		            dbUnit,
		            project });
	}
	/// <summary>
	/// Saves the table to DB
	/// </summary>
	/// <param name="tableHandle">Table handle/reference.</param>
	/// <param name="newName">New name for the table.</param>
	/// <param name="version">Version with hich the table will be saved.</param>
	/// <param name="dbUnit">DB unit in which the table is.</param>
	public static void Save(int tableHandle, string newName, string version, int dbUnit)
	{
		Save(tableHandle, newName, version, dbUnit, null);
	}

	public static bool IsTableInRuntime(string name)
	{
		try
		{
		    CheckIfTableIsInRunTime(name);
		    return true;
		}
		catch (SoldemexException)
		{
		    return false;
		}
	}

	protected internal static void CheckTableModel(SoldemexPointer model)
	{
		// Without a model nothing is checked. A model that has record 90 is rejected as combined.
		// If record 5 exists and its first entry is not record 50, a record 50 is created on it; a
		// missing first entry is left alone.
		if (SoldemexPointer.None == model)
		    return;
		if (DMWrapper.GetRecord(model, 90) != SoldemexPointer.None)
		    throw new SoldemexNativeException("The model is combined.", 3, 19608, 19);
		SoldemexPointer dict = DMWrapper.GetRecord(model, 5);
		if (SoldemexPointer.None != dict)
		{
		    SoldemexPointer dictFmlRec = DMWrapper.GetRecordAt(dict, 0, 1);
		    if (SoldemexPointer.None != dictFmlRec)
		    {
		        if (DMWrapper.GetRecordNumber(dictFmlRec) != 50)
		            TPWrapper.CreateRecord50(dict, out dictFmlRec);
		    }
		}
	}

	protected internal static void CheckIfTableIsInRunTime(string name)
	{
		int handle;
		SoldemexPointer soldemexPointer;
		TPWrapper.GetTableRefnr(name, out handle, out soldemexPointer);
		// Any pointer found for the name means a runtime table already uses it, so creation stops
		// here.
		if (SoldemexPointer.None != soldemexPointer)
		    throw new SoldemexException(string.Format("Table with \"{0}\" already exists in run time.", name));
	}

	public static NTable CreateFromDescription(NDescription description)
	{
		TPWrapper.ConvertDescriptionToTable(description);
		return new NTable(description);
	}

	public static NTable Get(SoldemexPointer tablePointer)
	{
		if (tablePointer == SoldemexPointer.None)
		    return null;

		NTable table = null;
		// A cached table is returned as is, so repeated calls share one instance.
		TableInfo tableInfo = FindCachedTable(tablePointer);

		if (!TableInfo.None.Equals(tableInfo))
		    table = tableInfo.Table;
		else
		    table = new NTable(tablePointer);

		return table;
	}

	public static NTable Get(int tableHandle)
	{
		// Handles below 1 give null.
		if (tableHandle < 1)
		    return null;
		
		NTable table = null;
		TableInfo tableInfo = FindCachedTable(tableHandle);

		if (!TableInfo.None.Equals(tableInfo))
		    table = tableInfo.Table;
		else
		    table = new NTable(tableHandle);

		return table;
	}

	public static SoldemexPointer GetModel(string name, out int dbUnit)
	{
		dbUnit = 0;
		NOSErrorCategory kind = NOSErrorCategory.kError;
		string prefix = ExtractPrefix(name);
		// An empty prefix, as in "*A", is treated like no prefix. Unprefixed "NM" and the prefixes
		// "TAB" and "WG" (case-sensitive) have no model and give SoldemexPointer.None. Other
		// prefixed names are cut to the prefix plus '*'.
		if (string.IsNullOrEmpty(prefix))
		{
		    if ("NM".Equals(name))
		        return SoldemexPointer.None;
		}
		else
		{
		    kind = NOSErrorCategory.kSysWarning;
		    if (DEFAULT_TABLE_PREFIX.Equals(prefix) || "WG".Equals(prefix))
		        return SoldemexPointer.None;
		    name = string.Format("{0}*", prefix);
		}
		// "MODEL" is appended unless already present: "PLATES*A" looks up "PLATES*MODEL" and "FOO"
		// looks up "FOOMODEL". A missing model is reported as a system warning for prefixed names
		// and as an error otherwise.
		if (!name.EndsWith("MODEL", StringComparison.InvariantCultureIgnoreCase))
		    name = string.Format("{0}MODEL", name);
		SoldemexPointer soldemexPointer = DBWrapper.LoadDescriptionMulti(name, 1, 7, out dbUnit, "PC");
		if (SoldemexPointer.None == soldemexPointer)
		    throw new SoldemexNativeException("Model not found.", (int)kind, 19601, 19);
		return soldemexPointer;
	}

	#region Create

	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <param name="model">Handle to model description.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, int dbUnit, SoldemexPointer model, string options)
	{
		// The prefix is added first, so the existence check and the native creation use the same
		// name. Both checks throw before anything is created. version.Length is read, so a null
		// version throws NullReferenceException.
		name = EnsurePrefix(name);
		CheckIfTableIsInRunTime(name);
		CheckTableModel(model);
		return Get(TPWrapper.CreateTable(name, version, version.Length, dbUnit, model, options));
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <param name="model">Handle to model description.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, int dbUnit, SoldemexPointer model)
	{
		return Create(name, version, dbUnit, model, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, int dbUnit)
	{
		return Create(name, version, dbUnit, (SoldemexPointer)0L, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="model">Handle to model description.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, SoldemexPointer model)
	{
		return Create(name, version, 1, model, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version)
	{
		return Create(name, version, 1, (SoldemexPointer)0L, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, int dbUnit, string options)
	{
		return Create(name, version, dbUnit, (SoldemexPointer)0L, options);
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="model">Handle to model description.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, SoldemexPointer model, string options)
	{
		return Create(name, version, 1, model, options);
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="version">Version of the new table.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, string version, string options)
	{
		return Create(name, version, 1, (SoldemexPointer)0L, options);
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <param name="model">Handle to model description.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, int dbUnit, SoldemexPointer model, string options)
	{
		name = EnsurePrefix(name);
		CheckIfTableIsInRunTime(name);
		CheckTableModel(model);
		// Without a version, "" and length -1 are passed.
		return Get(TPWrapper.CreateTable(name, "", -1, dbUnit, model, options));
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <param name="model">Handle to model description.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, int dbUnit, SoldemexPointer model)
	{
		return Create(name, dbUnit, model, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, int dbUnit)
	{
		return Create(name, dbUnit, (SoldemexPointer)0L, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="model">Handle to model description.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, SoldemexPointer model)
	{
		return Create(name, 1, model, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name)
	{
		return Create(name, 1, (SoldemexPointer)0L, "O");
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="dbUnit">DB Unit in which the DB table will be saved.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, int dbUnit, string options)
	{
		return Create(name, dbUnit, (SoldemexPointer)0L, options);
	}
	/// <summary>
	/// Creates and initializes a new table with a given name.
	/// </summary>
	/// <param name="name">Name of the new table.</param>
	/// <param name="model">Handle to model description.</param>
	/// <param name="options">Options used in create table function.</param>
	/// <returns>Instance of a newly created table.</returns>
	public static NTable Create(string name, SoldemexPointer model, string options)
	{
		return Create(name, 1, model, options);
	}
	#endregion

	#region Load Save In Current WA
	public static void LoadTableInCurrentWA(NTable table)
	{
		TPWrapper.LoadTableInCurrentWA(table.Handle);
	}

	public static void LoadTableInCurrentWASelect(NTable table, IList<string> columns)
	{
		using (NDescription d = NDescription.Create(""))
		using (NRecord rec = (NRecord)DMExt.ListToRec(d, columns as IList))
		{
			TPWrapper.LoadTableInCurrentWASelect(table.Handle, rec);
		}
	}

	public void LoadInCurrentWA()
	{
		LoadTableInCurrentWA(this);
	}
	public void LoadInCurrentWA(IList<string> columns)
	{
		LoadTableInCurrentWASelect(this, columns);
	}

	public void Save(string newName, string version, int dbUnit, string project)
	{
		// Only this overload checks IsValid; the other instance overloads call the static Save
		// directly.
		if (!IsValid)
		    throw new SoldemexException(string.Format("Table \"{0}\" cannot be written to DB.", Name));
		Save(Handle, newName, version, dbUnit, project);
	}

	public void Save(string newName, string version, int dbUnit)
	{
		Save(Handle, newName, version, dbUnit);
	}

	public void Save(string newName, int dbUnit)
	{
		Save(newName, "", dbUnit);
	}

	public void Save(string newName, string version, bool inDBUnit2)
	{
		// inDBUnit2 selects unit 2, otherwise unit 1.
		Save(newName, version, inDBUnit2 ? 2 : 1);
	}

	public void Save(string newName, string version)
	{
		Save(newName, version, 1);
	}

	public void Save(string newName, bool inDBUnit2)
	{
		Save(newName, "", inDBUnit2);
	}

	public void Save(string newName)
	{
		Save(newName, "", 1);
	}

	public void Save(int dbUnit)
	{
		Save(Name, "", dbUnit);
	}

	public void Save()
	{
		Save(Name, "", 1);
	}

	#endregion

	#region Sorting

	public static void SortTable(NTable table, int columnIndex, int columnIndex2, string options)
	{
		NColumn c1Col = table.Columns[columnIndex];
		NColumn c2Col = table.Columns[columnIndex2];
		TPWrapper.SortTable(table.Handle, (c1Col == null) ? SoldemexPointer.None : c1Col.Record.SoldemexPointer, (c2Col == null) ? SoldemexPointer.None : c2Col.Record.SoldemexPointer, options);
	}

	public static void SortTable(NTable table, string columnName, string columnName2, string options)
	{
		NColumn c1Col = table.Columns[columnName];
		NColumn c2Col = table.Columns[columnName2];
		TPWrapper.SortTable(table.Handle, (c1Col == null) ? SoldemexPointer.None : c1Col.Record.SoldemexPointer, (c2Col == null) ? SoldemexPointer.None : c2Col.Record.SoldemexPointer, options);
	}

	#endregion

	#endregion

	#endregion

    #region NTableExtensibility

    #region Subsets

        public GartaVia.Tableprocessing.StaticSubsetTable GetStaticSubset(string criterion)
        {
            int[] rows = Soldemex.Legacy.NativeAccess.TP.Subsel(this.Name, criterion);
            return new GartaVia.Tableprocessing.StaticSubsetTable(this, rows);
        }

    #endregion

    #region NTableSpecifics

    /// <summary>
    /// Special table for quick element column information.
    /// </summary>
    private class NColumnDescriptor
        : PropertyDescriptor
    {
        /// <summary>
        /// Create a NColumnDescriptor with a specific name, index and atributes.
        /// </summary>
        /// <param name="columnIndex">Index of the column for which to create the soldeMex table column.</param>
        /// <param name="attrs">Atributes of the elemnt column.</param>
        public NColumnDescriptor(NColumnCollection columns, int columnIndex, System.Attribute[] attrs) : base(columns[columnIndex] == null ? string.Format("UNKNOWN_COLUMN_{0}", columnIndex) : columns[columnIndex].Name, attrs)
        {
            this._columnIndex = columnIndex;
            this._columns = columns;
        }

        /// <summary>
        /// Create a NColumnDescriptor with a specific name and index.
        /// </summary>
        /// <param name="columnIndex">Index of the column for which to create the soldeMex table column.</param>
        public NColumnDescriptor(NColumnCollection columns, int columnIndex) : this(columns, columnIndex, null)
        {
        }

        /// <summary>
        /// The column is looked up by index on each access, so after columns move, a descriptor
        /// follows the position and not the original column.
        /// </summary>
        public NColumn Column { get { return _columns[_columnIndex]; } }

        public override string DisplayName
        {
            get { return Column.Header; }
        }

        public override string Description
        {
            get { return Column.HelpText; }
        }

        public override Type ComponentType
        {
            get { return typeof(NRow); }
        }

        public override Type PropertyType
        {
            get { return Column.RuntimeType; }
        }

        public override bool IsReadOnly
        {
            // This always reports writable, so CanResetValue is always true and a reset clears the
            // cell through the column.
            get { return false; }
        }

        public override bool SupportsChangeEvents
        {
            get { return true; }
        }

        public override object GetValue(object component)
        {
            return ((NRow)component)[Column.Index];
        }

        public override void SetValue(object component, object value)
        {
            ((NRow)component)[Column.Index] = value;
        }

        public override bool CanResetValue(object component)
        {
            return !IsReadOnly;
        }

        public override void ResetValue(object component)
        {
            NRow row = (NRow)component;
            Column.ClearValue(row.Index);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        readonly int _columnIndex;
        readonly NColumnCollection _columns;
    }
   
    #endregion

    #region Maintaining map between .Net and C5 types(C5DotNet specific)

        public C5.IDictionary<string, object> GetRow(int index)
        {
            // index is 1-based here; GetRow(string) adds 1 to the 0-based key index. Duplicate
            // column names make Dictionary.Add throw ArgumentException.
            NRow row = this.Rows[index - 1];
            Dictionary<string, object> dict = new Dictionary<string, object>();
            for (int i = 0; i < this.ColumnCount; i++)
                dict.Add(this.Columns[i].Name, row[i]);
            return C5.CollectionConvertor.ToC5(dict);
        }

        public C5.IDictionary<string, object> GetRow(string key)
        {
            return GetRow(Rows.IndexOfKey(key) + 1);
        }

    #endregion
    #endregion

     #region List
        /// <summary>
        /// Removes all elements from this table.
        /// </summary>
        public void Clear()
        {
        	_rows.Clear();
        }
        #region IList (non generic)

        /// <exclude/>
        int IList.Add(object value) {
        	( (ICollection<NRow>)this ).Add( (NRow)value );
        	// The index is found by searching after the add, so a row present twice reports its
        	// first position.
        	return ((IList<NRow>)this).IndexOf( (NRow)value );
        }

        /// <exclude/>
        bool IList.Contains(object value) {
        	if (value is NRow) return ((ICollection<NRow>)this).Contains( (NRow)value);
        	return false;
        }

        /// <exclude/>
       	int IList.IndexOf(object value) {
        	if (value is NRow) return ((IList<NRow>)this).IndexOf( (NRow)value );
       		return -1;
        }

        /// <exclude/>
        void IList.Insert(int index, object value) {
        	((IList<NRow>)this).Insert(index, (NRow)value);
        }

        public bool IsFixedSize { get { return Rows.IsFixedSize; } }

        /// <exclude/>
        public void Remove(object value) {
        	((ICollection<NRow>)this).Remove((NRow)value);
        }

        /// <exclude/>
        object IList.this[int index] {

            get { return ((IList<NRow>)this)[index]; }

            set { ((IList<NRow>)this)[index] = (NRow)value; }
        }
        #endregion

		#region ICollection (non-generic)

		/// <summary>
		/// Copies this table to an array.
		/// </summary>
		/// <param name="array">Destination array</param>
		/// <param name="index">Index of first element in destination array where copying should start</param>
		/// <exclude/>
		public void CopyTo(Array array, int index)
		{
			_rows.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
		    get
		    {
		        if (Rows.IsSynchronized)
		            return true;
		        //Simple way to check if this table is currently locked
		        if (!Monitor.TryEnter(this))
		            return true;
		        Monitor.Exit(this);
		        return false;
		    }
		}

		public object SyncRoot { get { return Rows.SyncRoot; } }

		#endregion

		#region IList<NRow>

		int IList<NRow>.IndexOf(NRow item)
		{
			return ((IList<NRow>)Rows).IndexOf(item);
		}

		void IList<NRow>.Insert(int index, NRow item)
		{
			((IList<NRow>)Rows).Insert(index, item);
		}

		/// <summary>
		/// Removes the row at the specified index.
		/// </summary>
		/// <param name="index">Index of the element to be removed.</param>
		public void RemoveAt(int index)
		{
			Rows.RemoveAt(index);
		}

		/// <summary>
		/// Gets or sets the row at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the row to get or set.</param>
		/// <returns>The row at the specified index.</returns>
		NRow IList<NRow>.this[int index]
		{
			get
			{
			    return ((IList<NRow>)Rows)[index];
			}
			set
			{
			    ((IList<NRow>)Rows)[index] = value;
			}
		}

		#endregion

		#region ICollection<NRow>

		void ICollection<NRow>.Add(NRow item)
		{
			((ICollection<NRow>)Rows).Add(item);
		}

		bool ICollection<NRow>.Contains(NRow item)
		{
			return ((ICollection<NRow>)Rows).Contains(item);
		}

		/// <summary>
		/// Copies the rows of this <see cref="NTable"/> to an array, starting at a particular array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the rows copied from this <see cref="NTable"/>.</param>
		/// <param name="arrayIndex"> The zero-based index in array at which copying begins.</param>
		public void CopyTo(NRow[] array, int arrayIndex)
		{
			Rows.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Gets the number of rows currently contained in this <see cref="NTable"/>.
		/// </summary>
		public int Count { get { return Rows.Count; } }

		/// <summary>
		/// Gets a value indicating whether the rows of this <see cref="NTable"/> are read-only.
		/// </summary>
		bool ICollection<NRow>.IsReadOnly { get { return Rows.IsReadOnly; } }

		/// <summary>
		/// Removes the first occurence of a specific row from this <see cref="NTable"/>.
		/// </summary>
		/// <param name="item">The row to remove from this <see cref="NTable"/>.</param>
		/// <returns>true if row was successfully removed from this <see cref="NTable"/>; otherwise, false. This method also returns false if row is not found in this <see cref="NTable"/>.</returns>
		bool ICollection<NRow>.Remove(NRow item)
		{
			return ((ICollection<NRow>)Rows).Remove(item);
		}

		#endregion

		#region IEnumerable<NRow>
		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="NTable"/> of rows.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> for the <see cref="NTable"/>.</returns>
		public IEnumerator<NRow> GetEnumerator()
		{
			return Rows.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the table of <see cref="NRow">rows</see>.
		/// </summary>
		/// <returns>An enumerator that can be used to iterate through the element collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return Rows.GetEnumerator();
		}
		#endregion
    #endregion
    }
}
