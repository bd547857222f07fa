using System;
using C5;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Static wrappers over table service function 19.
    /// </summary>
    public sealed class TP
    {
        public const int NAME_MAX_LENGTH = 128;

        /// <summary>
        /// Service function ID
        /// </summary>
        public const int ID = 19;

        /// <summary>
        /// TPEVENTS parameter values
        /// </summary>
        public const int EVENTS_ALL = 1;
        /// <summary>
        /// Values for Events: 1 all events, -1 work-area events only, -2 none.
        /// </summary>
        public const int EVENTS_WA_ONLY = -1;
        public const int EVENTS_NONE = -2;

        /// <summary>
        /// WAREAS properties
        /// </summary>
		public const String WAREAS_ID = "id";
        public const String WAREAS_PREFIX = "prefix";
        public const String WAREAS_PROMPT = "prompt";
        public const String WAREAS_TABLE = "table";

        public const int NULL_TABLE_HANDLE = 0;

        /// <summary>
        /// Column status values.
        /// </summary>
        public const int CSTATUS_NORMAL = 0;
        /// <summary>
        /// Codes returned by Cstatus.
        /// </summary>
        public const int CSTATUS_KEY = 1;
        public const int CSTATUS_CALCULATED = 2;
        public const int CSTATUS_COMBINED = 3;
        public const int CSTATUS_FIXED = 4;
        public const int CSTATUS_HIDDEN = 5;
        public const int CSTATUS_KEY_FIXED = 6;

        public static readonly IList<String> KNOWN_PREFIXES;

        static TP()
        {
            // Read-only list; attempts to modify it throw.
            KNOWN_PREFIXES = Collections.UnmodifiableList<String>(
                C5.Utils.Arrays.AsList(new String[] { "TAB*", "ARR*", "PAR*", "STR*", "STT*", "EQP*", "EQT*", "WG*",
                "STDEF*", "CNTT*", "MN*", "OTYP*", "SEAMDEF*", "TRANSL*", "PDEF*", "ROUTES*",
                "BLOCKS*", "ELEMENTS*", "NODES*", "ELE*", "SUBD*", "MGR*", "MRK*", "MST*", "ER*", "OPT*", "FHD*" })
            );
        }

        /// <summary>
        /// Hiding the constructor - this class contains static function only
        /// </summary>
        private TP()
        {
        }

        /// <exception cref="SystemException"></exception>
        public static void Command(String commandToExecute)
        {
            ServiceFunctionUtil.InvokePlain(ID, "COMMAND", new Object[] { commandToExecute });
        }

        /// <summary>
        /// Execute TABLE/WRITE Table#
        /// </summary>
        public static void Write(int handle)
        {
            ServiceFunctionUtil.InvokePlain(ID, "WRITE", new Object[] { handle });
        }

        public static void Write(int handle, String name, String version, int unit)
        {
            throw new NotSupportedException("Not implemented yet - make wrapper rssr");
        }

        /// <summary>
        /// Sets the level of table messaging.
        /// </summary>
        /// <returns> previous level</returns>
        public static int Events(int level)
        {
            // The engine sets the level and answers the previous one as a number; an empty
            // result gives 0.
            object prevLvl = ServiceFunctionUtil.InvokePlain(ID, "EVENTS", new Object[] { level });
            if (Util.StringUtils.EMPTY.Equals(prevLvl))
                return 0;
            return (int)(double)prevLvl;
        }

        /// <returns>if &lt; 0 a failure occurred, otherwise the number of matching indices</returns>
	    public static int Subsel(String name, String criterion, long rec)
        {
            // A negative result signals failure; otherwise it is the number of matching indices
            // written to rec.
            double a = (double)ServiceFunctionUtil.InvokePlain(ID, "SUBSEL", new Object[] { name, criterion, rec });
            return (int)a;
        }

        /// <summary>
        /// Executes TABLE/SUBSEL Table#, criterion, NDESC,
        /// returning the result as a primitive int array.
        /// </summary>
        /// <param name="name">table name</param>
        /// <param name="criterion">a well formed criterion</param>
        /// <returns>an int[] with array object indices</returns>
        /// <exception cref="Exception"></exception>
        public static int[] Subsel(String name, String criterion)
        {
            NDescription desc = NDescription.Create();
            try
            {
                NIntegerRecord row = desc.CreateInt32Record();
                // The count return is ignored here, so a failure gives whatever the record holds.
                Subsel(name, criterion, row.SoldemexPointer);
                /// pull out the results
                int[] res = row.Values;
                return res;
            }
            finally
            {
                desc.Remove();
            }
        }

        public static void Source(int tableHandle, long targetStrRecordPtr, String opts)
        {
            ServiceFunctionUtil.InvokePlain(ID, "SOURCE", new Object[] { tableHandle, targetStrRecordPtr, opts });
        }

        /// <exception cref="NotSupportedException"></exception>
        public static int Read(String name)
        {
            throw new NotSupportedException("Does not work yet");
        }

        /// <returns>refnr of looked up table</returns>
        public static int Tabref(String name)
        {
            // A null or empty name gives 0, the null table handle, without asking the engine.
            if (Util.StringUtils.IsEmpty(name)) return 0;
            long[] table = new long[1];
            int[] res = new int[1];
            TPWrapper.GetTableRefnr(name, res, table);
            int refnr = res[0];
            // If the table is not loaded yet, it is loaded and the handle from the load is
            // returned.
            if (refnr == 0)
            {
                refnr = TPWrapper.LoadTable(name);
            }
            return refnr;
        }

        public static long Tables()
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "TABLES", new Object[] { });
        }

        public static Object NEW(String name, String key, long cols, long qnt, String opt)
        {
            // The result type depends on the option: without "D" a handle is returned as int, with
            // "D" a long. opt must not be null.
            if (opt.IndexOf("D") == -1)
                return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "NEW", new Object[] { name, key, cols, qnt, opt }));

            return new Nullable<long>((long)ServiceFunctionUtil.InvokePlain(ID, "NEW", new Object[] { name, key, cols, qnt, opt }));
        }

        /// <summary>
        /// Get a descriptor for a table.
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <returns>the descriptor for the given table, or <code>0</code>, if table does not exist</returns>
        public static long Dmr(String tableName)
        {
            try
            {
                return (long)ServiceFunctionUtil.InvokePlain(ID, "DMR", new Object[] { tableName });
            }
            catch (SoldemexNativeException e)
            {
                /// (19703,null,"Reference to a non-existent table [@]\n")
                if (e.SoldemexErrorCode == 19703)
                {
                    return 0;
                }
                throw e;
            }
        }

        /// <summary>
        /// Look up dmr for given table handle, returns 0 if the table does not exist.
        /// </summary>
        public static long Dmr(int tableHandle)
        {
            try
            {
                return (long)ServiceFunctionUtil.InvokePlain(ID, "DMR", new Object[] { tableHandle });
            }
            catch (SoldemexNativeException e)
            {
                /// (19703,null,"Reference to a non-existent table [@]\n")
                if (e.SoldemexErrorCode == 19703)
                    return 0;
                throw e;
            }
        }

        /// <exception cref="SystemException"></exception>
        public static void Remove(int tableHandle)
        {
            ServiceFunctionUtil.InvokePlain(ID, "REMOVE", new Object[] { tableHandle });
        }

        public static void Remove(String tableName)
        {
            ServiceFunctionUtil.InvokePlain(ID, "REMOVE", new Object[] { tableName });
        }

        public static String Qnt(int tableHandle, int colNr)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "QNT", new Object[] { tableHandle, colNr });
        }

        public static String Name(int tableHandle)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "NAME", new Object[] { tableHandle });
        }

        public static String GetPrefix(int it)
        {
            // The prefix buffer holds 33 characters.
            JStringTransporter str = JStringTransporter.GetStringTransporter(33);
            TPWrapper.GetTablePrefix(it, (string[])str);
            return str.OutString;
        }

        public static int Nln(int tableHandle)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "NLN", new Object[] { tableHandle }));
        }

        public static int Nln(String tableName)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "NLN", new Object[] { tableName }));
        }

        public static int Ncol(int tableHandle)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "NCOL", new Object[] { tableHandle }));
        }

        public static long Columns(int tableHandle)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "COLUMNS", new Object[] { tableHandle });
        }

        public static long Columns(String tableName)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "COLUMNS", new Object[] { tableName });
        }

        public static long Columns(int tableHandle, String prop)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "COLUMNS", new Object[] { tableHandle, prop });
        }

        public static long Columns(String tableName, String prop)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "COLUMNS", new Object[] { tableName, prop });
        }

        public static int Cstatus(int tableHandle, int colNr)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "CSTATUS", new Object[] { tableHandle, colNr }));
        }

        public static int Cstatus(int tableHandle, String colName)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "CSTATUS", new Object[] { tableHandle, colName }));
        }

        public static int Cstatus(String tableName, int colNr)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "CSTATUS", new Object[] { tableName, colNr }));
        }

        public static int Cstatus(String tableName, String colName)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "CSTATUS", new Object[] { tableName, colName }));
        }

        public static int Colid(int tableHandle, String colName)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "COLID", new Object[] { tableHandle, colName }));
        }

        public static String Colid(int tableHandle, int colNr)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "COLID", new Object[] { tableHandle, colNr });
        }

        public static String Colid(String tableName, int colNr)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "COLID", new Object[] { tableName, colNr });
        }

        public static int Colid(String tableName, String colName)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "COLID", new Object[] { tableName, colName }));
        }

        /// <summary>
        /// Returns information about a column.  For the "TI" property an <code>Integer</code> is returned.
        /// </summary>
        /// <param name="tableHandle">handle of the table or 0</param>
        /// <param name="colName">name of column in table</param>
        /// <param name="property">the requested column property</param>
        /// <returns>property of a column</returns>
        public static Object Colprop(int tableHandle, String colName, String property)
        {
            // The column name is resolved to a column number first and then handed to the numeric
            // overload.
            return Colprop(tableHandle, Colid(tableHandle, colName), property);
        }

        /// <summary>
        /// Get key of a given table.  If the option parameter contains an "I", then the index of the
        /// column is returned as an <code>Integer</code>, otherwise the name of the column is
        /// returned as a <code>String</code>.<p>
        /// executes TABLE/KEY Table#,option
        /// </summary>
        public static Object Key(int tableHandle, String opts)
        {
            // The "I" check is case-sensitive; any other option string returns the key name.
            if (opts.IndexOf("I") != -1)
                return KeyIndex(tableHandle);
            return KeyName(tableHandle);
        }

        /// <summary>
        /// Get index of key of a given table.
        /// </summary>
        public static int KeyIndex(int tableHandle)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "KEY", new Object[] { tableHandle, "I" }));
        }

        /// <summary>
        /// Get name of key of a given table.
        /// </summary>
        public static String KeyName(int tableHandle)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "KEY", new Object[] { tableHandle });
        }

        /// <summary>
        /// Returns information about a column.  For the "TI" property an <code>Integer</code> is returned.
        /// </summary>
        /// <param name="tableHandle">handle of the table or 0</param>
        /// <param name="colNr">index of column in table</param>
        /// <param name="property">the requested column property</param>
        /// <returns>property of a column</returns>
        public static Object Colprop(int tableHandle, int colNr, String property)
        {
            Object retval = ServiceFunctionUtil.InvokePlain(ID, "COLPROP", new Object[] { tableHandle, colNr, property });
            // For "TI" the engine's double is converted to int; other properties are returned
            // unchanged.
            if ("TI".Equals(property))
                retval = System.Convert.ToInt32((double)retval);
            return retval;
        }

        /// <summary>
        /// Returns information about a column.  For the "TI" property an <code>Integer</code> is returned.
        /// </summary>
        /// <param name="tableName">name of the table</param>
        /// <param name="colNr">index of column in table</param>
        /// <param name="property">the requested column property</param>
        /// <returns>property of a column</returns>
        public static Object Colprop(String tableName, int colNr, String property)
        {
            Object retval = ServiceFunctionUtil.InvokePlain(ID, "COLPROP", new Object[] { tableName, colNr, property });
            if ("TI".Equals(property))
                retval = System.Convert.ToInt32((double)retval);
            return retval;
        }

        /// <summary>
        /// Returns information about a column.  For the "TI" property an <code>Integer</code> is returned.
        /// </summary>
        /// <param name="tableName">name of the table</param>
        /// <param name="colName">name of column in table</param>
        /// <param name="property">the requested column property</param>
        /// <returns>property of a column</returns>
        public static Object Colprop(String tableName, String colName, String property)
        {
            Object retval = ServiceFunctionUtil.InvokePlain(ID, "COLPROP", new Object[] { tableName, colName, property });
            if ("TI".Equals(property))
                retval = System.Convert.ToInt32((double)retval);
            return retval;
        }

        /// <summary>
        /// Executes TABLE/COLUMN table#, column
        /// </summary>
        /// <param name="colId">integer column id</param>
        /// <returns>table# of the column</returns>
        /// <exception cref="SystemException"></exception>
        public static long Column(int tableHandle, int colId)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "COLUMN", new Object[] { tableHandle, colId });
        }

        /// <summary>
        /// Returns table# of the column.  Like Column(int, int) but takes column name as parameter.
        /// </summary>
        /// <param name="colName">name of column (identifier)</param>
        /// <returns>table# of the column</returns>
        /// <exception cref="SystemException"></exception>
        public static long Column(int tableHandle, String colName)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "COLUMN", new Object[] { tableHandle, colName });
        }

        public static long Parts(int tableHandle)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "PARTS", new Object[] { tableHandle });
        }

        /// <summary>
        /// Returns record nr from key.
        /// </summary>
        /// <returns>the record nr (&gt; 0) or -1, if key not found</returns>
        /// <exception cref="SystemException"></exception>
        public static int Lnr(int tableHandle, String key)
        {
            try
            {
                /// its a double
                return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "LNR", new Object[] { tableHandle, key }));
            }
            catch (SoldemexNativeException e)
            {
                // Error 19720 (key not found) gives -1.
                if (e.SoldemexErrorCode == 19720) // reference to non-length key
                {
                    return -1;
                }
                throw e;
            }
        }

        /// <returns>index of greatest line number in given table</returns>
        public static int Addline(int tableHandle, int line)
        {
            // Line 0 means append after the last line, e.g. 5 lines gives line 6. Since line is
            // then nonzero, the check on the return always yields that line.
            if (line == 0) line = Nln(tableHandle) + 1;
            ServiceFunctionUtil.InvokePlain(ID, "ADDLINE", new Object[] { tableHandle, line });
            return line == 0 ? Nln(tableHandle) : line;
        }

        /// <returns>index of greatest line number in given table</returns>
        public static int Addline(int tableHandle)
        {
            return Addline(tableHandle, 0);
        }

        /// <returns>true if deleted line index was greater or equal 1, otherwise the reference
        ///          did not exist and nothing has been done</returns>
        /// <exception cref="Exception"></exception>
        public static bool Delline(int tableHandle, int line)
        {
            try
            {
                ServiceFunctionUtil.InvokePlain(ID, "DELLINE", new Object[] { tableHandle, line });
                return true;
            }
            catch (SoldemexNativeException e)
            {
                // Error 19714 (line does not exist) gives false.
                if (e.SoldemexErrorCode == 19714) // reference to non-existing line
                {
                    return false;
                }
                throw e;
            }
        }

        /// <returns>true if line has been found and removed, false otherwise</returns>
        /// <exception cref="Exception"></exception>
        public static bool Delline(int tableHandle, String key)
        {
            try
            {
                ServiceFunctionUtil.InvokePlain(ID, "DELLINE", new Object[] { tableHandle, key });
                return true;
            }
            catch (SoldemexNativeException e)
            {
                // Error 19720 (key not found) gives false.
                if (e.SoldemexErrorCode == 19720) // reference to non-existing line by key
                {
                    return false;
                }
                throw e;
            }
        }

        /// <param name="value_ren">Strings are passed as-is, other values are converted
        ///                         to <code>double</code></param>
        public static void Assign(int tableHandle, int colNr, int line, Object value_ren, String opt)
        {
            if (value_ren is String)
            {
                ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", new Object[] { tableHandle, colNr, line, (String)value_ren, opt });
            }
            else if (value_ren != null)
            {
                Assign(tableHandle, colNr, line, System.Convert.ToDouble(value_ren), opt);
            }
            else
            {
                throw new SoldemexRuntimeException("Cannot write a null value to a table");
            }
        }

        public static void Assign(int tableHandle, int colNr, int line, Object value_ren)
        {
            // "G" is the default option for Assign.
            Assign(tableHandle, colNr, line, value_ren, "G");
        }

        public static void Assign(int tableHandle, int colNr, int line, double value_ren, String opt)
        {
            ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", new Object[] { tableHandle, colNr, line, value_ren, opt });
        }

        public static void Assign(int tableHandle, int colNr, int line, double value_ren)
        {
            Assign(tableHandle, colNr, line, value_ren, "G");
        }

        public static void Assign(int tableHandle, String colName, int line, Object value_ren, String opt)
        {
            if (value_ren is String)
            {
                ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", new Object[] { tableHandle, colName, line, (String)value_ren, opt });
            }
            else if (value_ren != null)
            {
                Assign(tableHandle, colName, line, System.Convert.ToDouble(value_ren), opt);
            }
            else
            {
                throw new SoldemexRuntimeException("Cannot write a null value to a table");
            }
        }

        public static void Assign(int tableHandle, String colName, int line, Object value_ren)
        {
            Assign(tableHandle, colName, line, value_ren, "G");
        }

        public static void Assign(int tableHandle, String colName, int line, double value_ren, String opt)
        {
            ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", new Object[] { tableHandle, colName, line, value_ren, opt });
        }

        public static void Assign(int tableHandle, String colName, int line, double value_ren)
        {
            Assign(tableHandle, colName, line, value_ren, "G");
        }

        /// <summary>
        /// Get a value from the given table keyed by column number and line.
        /// <p/>
        /// If the column is designated integer the value is returned as an Integer instance,
        /// otherwise the value is returned as delivered.
        /// </summary>
        /// <param name="tableHandle">table refnr</param>
        /// <param name="colNr">column nr</param>
        /// <param name="line">line index</param>
        public static Object Value(int tableHandle, int colNr, int line)
        {
            // An extra engine call reads column type "T" first so that values of "I" columns come
            // back as int.
            bool requiresInt = "I".Equals(Colprop(tableHandle, colNr, "T"));
            Object retval = ServiceFunctionUtil.InvokePlain(ID, "VALUE", new Object[] { tableHandle, colNr, line });
            return requiresInt ? System.Convert.ToInt32(retval) : retval;
        }

        /// <summary>
        /// Get a numeric value from a column in the table (keyed by column number, line number).
        /// </summary>
        public static double ValueReal(int tableHandle, int colNr, int line)
        {
            // The value is unboxed straight to double, so it throws InvalidCastException if the
            // column holds a string.
            return (double)ServiceFunctionUtil.InvokePlain(ID, "VALUE", new Object[] { tableHandle, colNr, line });
        }

        /// <summary>
        /// Executes WAREAS
        /// </summary>
        public static long Wareas()
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "WAREAS", new Object[] { });
        }

        public static long Wareas(String property)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "WAREAS", new Object[] { property });
        }

        public static String Warea()
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "WAREA", new Object[] { });
        }

        public static String Warea(int tableHandle)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "WAREA", new Object[] { tableHandle });
        }
    }
}
