using System;
using System.IO;
using System.Security;
using C5;
using GartaVia.Tableprocessing.Transfer;
using GartaVia.Tableprocessing.Transfer.Bootstrap;
using GartaVia.Tableprocessing.Transfer.Link;
using GartaVia.Tableprocessing.Transfer.Link.Rdbms;
using GartaVia.Tableprocessing.Transfer.Mapping;
using Soldemex.Util.Sql;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>
    /// Table transfer jobs. The database is the PostgreSQL server named by GARTAVIA_TEST_ODBC
    /// (see README), reached through unixODBC's psqlODBC driver.
    /// </summary>
    public class TransferTests
    {
        static string Odbc
        {
            get
            {
                return Environment.GetEnvironmentVariable("GARTAVIA_TEST_ODBC")
                       ?? "Driver={PostgreSQL Unicode};Server=localhost;Port=55432;Database=postgres;Uid=gartavia";
            }
        }

        static RdbmsLink DbLink()
        {
            var link = new RdbmsLink();
            link.TransferOptions = Opts("connection-url", Odbc);
            return link;
        }

        static IDictionary<string, object> Opts(params object[] kv)
        {
            var d = new HashDictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2) d.Add((string)kv[i], kv[i + 1]);
            return d;
        }

        static IDictionary<string, object> With(IDictionary<string, object> opts, params object[] kv)
        {
            var d = new HashDictionary<string, object>(opts);
            for (int i = 0; i < kv.Length; i += 2) d.Add((string)kv[i], kv[i + 1]);
            return d;
        }

        static void DropDbTable(IResourceLink link, string name)
        {
            var opts = With(link.TransferOptions, "table-name", name);
            ITransaction tx = link.GetTransaction(opts);
            if (tx.TableExists(name, opts)) tx.DeleteTable(name, opts);
            tx.Commit();
        }

        static IDictionary<object, object> Row(string id, double v)
        {
            var r = new HashDictionary<object, object>();
            r.Add("ID", id);
            r.Add("V", v);
            return r;
        }

        /// <summary>A fresh database table (ID key, V) holding the given rows.</summary>
        static void DbTable(IResourceLink link, string name, params IDictionary<object, object>[] rows)
        {
            DbTable(link, name, true, rows);
        }

        static void DbTable(IResourceLink link, string name, bool keyed, params IDictionary<object, object>[] rows)
        {
            var opts = With(link.TransferOptions, "table-name", name);
            ITransaction tx = link.GetTransaction(opts);
            if (tx.TableExists(name, opts)) tx.DeleteTable(name, opts);
            IList<Column> cols = new ArrayList<Column>();
            cols.Add(new Column("ID", typeof(string), keyed));
            cols.Add(new Column("V", typeof(double)));
            tx.CreateTable(new TableMetaData(name, cols), opts);
            foreach (var r in rows) tx.InsertRow(r, opts);
            tx.Commit();
        }

        /// <summary>The rows of a database table as "ID=V" in key order, through the link.</summary>
        static string DbRows(IResourceLink link, string name, string where = null)
        {
            var opts = With(link.TransferOptions, "table-name", name, "order-by-clause", "\"ID\"");
            if (where != null) opts.Add("where-clause", where);
            ITransaction tx = link.GetTransaction(opts);
            var rows = tx.GetRowSet(opts).Rows;
            var s = "";
            while (rows.MoveNext())
            {
                var r = (IDictionary<object, object>)rows.Current;
                s += (s == "" ? "" : " ") + r.Get("ID") + "=" + r.Get("V");
            }
            tx.Commit();
            return s;
        }

        [Fact]
        public void DynamicMappingUpdatesInsertsAndDeletesByKey()
        {
            var src = DbLink();
            var tgt = DbLink();
            DbTable(src, "k_src", Row("H1", 1.0), Row("H2", 2.0));
            DbTable(tgt, "k_tgt", Row("H1", 9.0), Row("H3", 3.0));
            var manager = new TransferManager();
            manager.RegisterResourceLink("src", src);
            manager.RegisterResourceLink("tgt", tgt);

            manager.TransferRowSet(Opts("link-name", "src", "table-name", "k_src"),
                                   Opts("link-name", "tgt", "table-name", "k_tgt",
                                        "delete-rows-not-in-source-set", true));

            Assert.Equal("H1=1 H2=2", DbRows(tgt, "k_tgt"));
        }

        [Fact]
        public void PreconfiguredMappingCreatesTheTargetAndWritesRowsByKey()
        {
            var db = DbLink();
            DbTable(db, "k_pre_src", Row("H1", 1.0), Row("H2", 2.0));
            var manager = new TransferManager();
            manager.RegisterResourceLink("db", db);
            DropDbTable(db, "k_pre");
            var mapping = new PreconfiguredTableMapping(
                Opts("link-name", "db", "table-name", "k_pre_src"),
                Opts("link-name", "db", "table-name", "k_pre", "create-missing-table", true,
                     "include-all-columns-from-source", false, "separate-insert-and-update", false));
            mapping.AddColumnInfo("ID", true, typeof(string));
            mapping.AddColumnInfo("V", false, typeof(int));
            manager.RegisterMapping("pre", mapping);

            manager.TransferRowSet(Opts("mapping-name", "pre"), Opts());
            DbTable(db, "k_pre_src", Row("H1", 7.4), Row("H3", 3.0));
            manager.TransferRowSet(Opts("mapping-name", "pre"), Opts());

            Assert.Equal("H1=7 H2=2 H3=3", DbRows(db, "k_pre"));
        }

        [Fact]
        public void AFailedTransferRollsBackTheRowsWrittenBeforeTheFault()
        {
            var db = DbLink();
            DbTable(db, "k_dup", false, Row("H1", 1.0), Row("H1", 2.0));
            DbTable(db, "k_fail");
            var manager = new TransferManager();
            manager.RegisterResourceLink("src", db);
            manager.RegisterResourceLink("tgt", DbLink());

            Assert.ThrowsAny<Exception>(() => manager.TransferRowSet(
                Opts("link-name", "src", "table-name", "k_dup"), Opts("link-name", "tgt", "table-name", "k_fail")));

            Assert.Equal("", DbRows(db, "k_fail"));
        }
    
        [Fact]
        public void LinksAndMappingsComeFromTheirXmlFilesAndBadFilesAreReported()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gv-transfer-" + Guid.NewGuid()));
            string linkXml = Path.Combine(dir.FullName, "db.xml"), mappingXml = Path.Combine(dir.FullName, "map.xml");
            File.WriteAllText(linkXml, "<link name='db' implementation-class='"
                + typeof(RdbmsLink).FullName + "'><parameter name='connection-url' value='"
                + SecurityElement.Escape(Odbc) + "'/><parameter name='schema'>none</parameter></link>");
            File.WriteAllText(mappingXml, "<mapping name='m'><source-parameters>"
                + "<parameter name='link-name' value='db'/><parameter name='table-name' value='x_src'/>"
                + "</source-parameters><target-parameters><parameter name='link-name' value='db'/>"
                + "<parameter name='table-name' value='x_tgt'/><parameter name='create-missing-table' value='true'/>"
                + "</target-parameters><column-mappings><column name='ID' key='true' data-type='string'/>"
                + "<column name='V' data-type='integer'/></column-mappings></mapping>");
            var manager = new TransferManager();
            new ResourceLinkXMLInitializer(manager).Initialize(new FileInfo(linkXml));
            new MappingXMLInitializer(manager).Initialize(new FileInfo(mappingXml));
            var db = manager.GetResourceLink("db");
            DbTable(db, "x_src", Row("H1", 1.6));
            DropDbTable(db, "x_tgt");

            manager.TransferRowSet(Opts("mapping-name", "m"), Opts());

            Assert.Equal("H1=2", DbRows(db, "x_tgt"));
            Assert.Throws<SystemException>(() => new ResourceLinkXMLInitializer(manager)
                .Initialize(new FileInfo(Path.Combine(dir.FullName, "missing.xml"))));
            File.WriteAllText(linkXml, "<link name='db'");
            var ex = Assert.Throws<SystemException>(() => new ResourceLinkXMLInitializer(manager).Initialize(new FileInfo(linkXml)));
            Assert.Contains("Malformed", ex.Message);
            dir.Delete(true);
        }
    }
}
