using System;
using System.Data.Odbc;

namespace Soldemex.Util.Sql
{
    /// <summary>
    /// Facts about the database behind an open connection.
    /// </summary>
    public static class DatabaseMetaData
    {
        public static String GetCatalog(OdbcConnection con)
        {
            return con.Database;
        }
    }
}
