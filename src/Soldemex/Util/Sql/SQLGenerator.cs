/*
 * Assembles each statement by plain string concatenation, and every identifier goes through Quote.
 * Join emits each quoted name with a suffix and puts separators only between names. The "?"
 * markers appear in list order, so a caller binds parameters in that order. For UpdateRow that
 * means the set columns first and then the keys, and for DeleteRow the keys alone. CreateTable
 * maps each column's .NET type through SqlType.
 */
using System;
using System.Data.Odbc;
using System.Text;
using C5;

namespace Soldemex.Util.Sql
{
    /// <summary>
    /// Builds the SQL text of the row statements. Every value is a "?" parameter; identifiers are
    /// quoted. In a table-and-columns list, entry 0 is the table, the last numKeys entries are the
    /// key columns and the rest are the columns to set.
    /// </summary>
    public static class SQLGenerator
    {
        public static String SelectCols(String table, IList<String> cols)
        {
            // For example, table t with columns a and b gives SELECT "a", "b" FROM "t".
            return "SELECT " + Join(cols, 0, cols.Count, "", ", ") + " FROM " + Quote(table);
        }

        public static String CreateTable(String table, IList<Column> cols, OdbcConnection con, int varcharLen)
        {
            StringBuilder sql = new StringBuilder("CREATE TABLE " + Quote(table) + " (");
            // Key names are gathered in column order, so the PRIMARY KEY clause lists them in the
            // order they appear in cols.
            IList<String> keys = new ArrayList<String>();
            for (int i = 0; i < cols.Count; i++)
            {
                Column col = cols[i];
                if (i > 0) sql.Append(", ");
                sql.Append(Quote(col.Name)).Append(' ').Append(SqlType(col, varcharLen));
                if (col.Key) keys.Add(col.Name);
            }
            // A table with no key column gets no PRIMARY KEY clause at all.
            if (keys.Count > 0)
                sql.Append(", PRIMARY KEY (").Append(Join(keys, 0, keys.Count, "", ", ")).Append(')');
            return sql.Append(')').ToString();
        }

        public static String InsertRow(IList<String> tableAndCols)
        {
            StringBuilder marks = new StringBuilder();
            // There is one marker per entry after the table entry, e.g. [t, a, b] gives INSERT
            // INTO "t" ("a", "b") VALUES (?, ?).
            for (int i = 1; i < tableAndCols.Count; i++)
                marks.Append(i > 1 ? ", ?" : "?");
            return "INSERT INTO " + Quote(tableAndCols[0]) + " (" + Join(tableAndCols, 1, tableAndCols.Count, "", ", ")
                   + ") VALUES (" + marks + ")";
        }

        public static String UpdateRow(IList<String> tableAndCols, int numKeys)
        {
            // firstKey is the index of the first key column, e.g. [t, a, b, k] with numKeys 1
            // gives 3, so SET covers entries 1 and 2 and WHERE covers entry 3.
            int firstKey = tableAndCols.Count - numKeys;
            // With no column to set (firstKey 1), the first key column is assigned to itself, e.g.
            // [t, k] gives UPDATE "t" SET "k" = "k" WHERE "k" = ?, so only the key parameters are
            // bound.
            String set = firstKey > 1
                             ? Join(tableAndCols, 1, firstKey, " = ?", ", ")
                             : Quote(tableAndCols[firstKey]) + " = " + Quote(tableAndCols[firstKey]);
            return "UPDATE " + Quote(tableAndCols[0]) + " SET " + set + KeyCondition(tableAndCols, numKeys);
        }

        public static String DeleteRow(IList<String> tableAndCols, int numKeys)
        {
            return "DELETE FROM " + Quote(tableAndCols[0]) + KeyCondition(tableAndCols, numKeys);
        }

        private static String KeyCondition(IList<String> tableAndCols, int numKeys)
        {
            // Each of the last numKeys entries becomes "name" = ?, joined by AND.
            return " WHERE " + Join(tableAndCols, tableAndCols.Count - numKeys, tableAndCols.Count, " = ?", " AND ");
        }

        private static String SqlType(Column col, int varcharLen)
        {
            // Only string, int and double columns are mapped, and any other type throws; every
            // string column gets the same length varcharLen.
            if (typeof(String).Equals(col.Type)) return "VARCHAR(" + varcharLen + ")";
            if (typeof(int).Equals(col.Type)) return "INTEGER";
            if (typeof(double).Equals(col.Type)) return "DOUBLE PRECISION";
            throw new SoldemexRuntimeException("No SQL type for column " + col.Name + " of type " + col.Type);
        }

        private static String Join(IList<String> names, int from, int to, String suffix, String separator)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = from; i < to; i++)
            {
                if (i > from) sb.Append(separator);
                // The suffix follows every name, while the separator goes only between names; an
                // empty range (from equal to to) gives "".
                sb.Append(Quote(names[i])).Append(suffix);
            }
            return sb.ToString();
        }

        private static String Quote(String name)
        {
            // Embedded double quotes are doubled, so a"b becomes "a""b". A null name becomes the
            // empty quoted identifier.
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
