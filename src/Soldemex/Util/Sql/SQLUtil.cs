using System;
using System.Data.Odbc;
using SCG = System.Collections.Generic;

namespace Soldemex.Util.Sql
{
    /// <summary>
    /// Queries on the database's own description of its tables.
    /// </summary>
    public static class SQLUtil
    {
        /// <summary>
        /// The primary key columns of a table in key order; empty for a keyless or unknown table.
        /// The schema narrows the search when given; the catalog is the connection's own.
        /// </summary>
        public static SCG.IList<String> GetKeyColNames(OdbcConnection con, String table, String catalog, String schema,
                                                       OdbcTransaction tx)
        {
            String sql = "SELECT kcu.column_name FROM information_schema.table_constraints tc"
                         + " JOIN information_schema.key_column_usage kcu"
                         + " ON kcu.constraint_schema = tc.constraint_schema"
                         + " AND kcu.constraint_name = tc.constraint_name AND kcu.table_name = tc.table_name"
                         + " WHERE tc.constraint_type = ? AND tc.table_name = ?"
                         + (schema != null ? " AND tc.table_schema = ?" : "")
                         + " ORDER BY kcu.ordinal_position";
            SCG.List<String> names = new SCG.List<String>();
            using (OdbcCommand cmd = new OdbcCommand(sql, con, tx))
            {
                cmd.Parameters.AddWithValue("type", "PRIMARY KEY");
                cmd.Parameters.AddWithValue("table", table);
                if (schema != null)
                    cmd.Parameters.AddWithValue("schema", schema);
                using (OdbcDataReader rs = cmd.ExecuteReader())
                {
                    while (rs.Read())
                        names.Add(rs.GetString(0));
                }
            }
            return names;
        }
    }
}
