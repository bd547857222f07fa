/*
 * Tests of table transfers between PostgreSQL tables reached over ODBC and native project tables,
 * all run through a TransferManager that looks up links and mappings by their registered names.
 * The helpers build option dictionaries from key/value pairs, create and drop tables, and flatten
 * a row set or native table into one string so a whole table can be checked with one assertion. A
 * test registers its links (or a mapping), calls TransferRowSet with source and target options,
 * and then reads the target back. Native-table tests must run inside an Engine or SoldemexSession
 * and open project CARGOSHIP through the native stub first.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using C5;
using GartaVia.Project.Legacy;
using GartaVia.Tableprocessing;
using GartaVia.Tableprocessing.Legacy;
using GartaVia.Tableprocessing.Transfer;
using GartaVia.Tableprocessing.Transfer.Bootstrap;
using GartaVia.Tableprocessing.Transfer.Link;
using GartaVia.Tableprocessing.Transfer.Link.Napanative;
using GartaVia.Tableprocessing.Transfer.Link.Rdbms;
using GartaVia.Tableprocessing.Transfer.Mapping;
using Soldemex;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing;
using Soldemex.TableProcessing.Legacy;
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
                // The environment variable takes priority; without it the tests use a local server
                // on port 55432.
                return Environment.GetEnvironmentVariable("GARTAVIA_TEST_ODBC")
                       ?? "Driver={PostgreSQL Unicode};Server=localhost;Port=55432;Database=postgres;Uid=gartavia";
            }
        }

        static RdbmsLink DbLink()
        {
            var link = new RdbmsLink();
            // Every table helper below starts from these link options, so the connection-url goes
            // along with each per-table call.
            link.TransferOptions = Opts("connection-url", Odbc);
            return link;
        }

        static IDictionary<string, object> Opts(params object[] kv)
        {
            var d = new HashDictionary<string, object>();
            // Keys sit at even positions and values at odd ones, so Opts("table-name", "t") gives
            // one entry; an odd count makes kv[i + 1] run past the end of the array.
            for (int i = 0; i < kv.Length; i += 2) d.Add((string)kv[i], kv[i + 1]);
            return d;
        }

        static IDictionary<string, object> With(IDictionary<string, object> opts, params object[] kv)
        {
            // Starts from the given options and adds the extra pairs, so a helper can add
            // "table-name" on top of a link's connection settings.
            var d = new HashDictionary<string, object>(opts);
            for (int i = 0; i < kv.Length; i += 2) d.Add((string)kv[i], kv[i + 1]);
            return d;
        }

        static void DropDbTable(IResourceLink link, string name)
        {
            var opts = With(link.TransferOptions, "table-name", name);
            ITransaction tx = link.GetTransaction(opts);
            // Drops the table only if it exists, so a test can ask for an absent table whatever
            // the state of an earlier run.
            if (tx.TableExists(name, opts)) tx.DeleteTable(name, opts);
            tx.Commit();
        }

        static IDictionary<object, object> Row(string id, double v)
        {
            // The keys match the columns DbTable creates, so these dictionaries can be inserted
            // without a mapping.
            var r = new HashDictionary<object, object>();
            r.Add("ID", id);
            r.Add("V", v);
            return r;
        }

        /// <summary>A fresh database table (ID key, V) holding the given rows.</summary>
        static void DbTable(IResourceLink link, string name, params IDictionary<object, object>[] rows)
        {
            // Tables made through this overload always get a key column.
            DbTable(link, name, true, rows);
        }

        static void DbTable(IResourceLink link, string name, bool keyed, params IDictionary<object, object>[] rows)
        {
            var opts = With(link.TransferOptions, "table-name", name);
            ITransaction tx = link.GetTransaction(opts);
            // Dropping first means the table holds exactly the given rows, even if an earlier run
            // left rows behind.
            if (tx.TableExists(name, opts)) tx.DeleteTable(name, opts);
            IList<Column> cols = new ArrayList<Column>();
            // With keyed false, ID is an ordinary column, so two rows can share an ID; the
            // rollback test needs this to build a source that breaks a keyed target.
            cols.Add(new Column("ID", typeof(string), keyed));
            cols.Add(new Column("V", typeof(double)));
            tx.CreateTable(new TableMetaData(name, cols), opts);
            foreach (var r in rows) tx.InsertRow(r, opts);
            tx.Commit();
        }

        /// <summary>The rows of a database table, values in column order, through the link.</summary>
        static string DbRows(IResourceLink link, string name, string where = null)
        {
            // The quoted "ID" keeps the uppercase column name in PostgreSQL, which folds unquoted
            // names to lowercase, and ordering by it makes the output string predictable.
            var opts = With(link.TransferOptions, "table-name", name, "order-by-clause", "\"ID\"");
            if (where != null) opts.Add("where-clause", where);
            ITransaction tx = link.GetTransaction(opts);
            string s = Rows(tx.GetRowSet(opts));
            tx.Commit();
            return s;
        }

        static string Rows(RowSet rs)
        {
            var s = "";
            var rows = rs.Rows;
            while (rows.MoveNext())
            {
                var r = (IDictionary<object, object>)rows.Current;
                // Values follow the metadata column order and rows are separated by single spaces;
                // rows (H1, 1.0) and (H2, 2.0) give "H1,1 H2,2" because a double of 1.0 formats as
                // "1", and an empty set gives "".
                s += (s == "" ? "" : " ") + string.Join(",", rs.Metadata.Columns.Select(c => r.Get(c.Name)));
            }
            return s;
        }

        static string Rows(NTable t)
        {
            var s = "";
            for (int i = 0; i < t.RowCount; i++)
                s += (s == "" ? "" : " ") + string.Join(",", Enumerable.Range(0, t.ColumnCount).Select(c => t[i, c]));
            return s;
        }

        /// <summary>
        /// The native stub registers a project under a name, with a file path and a versions
        /// string, before NProject can open it.
        /// </summary>
        [DllImport("napaapi")]
        static extern void napaapi_stub_AddProject(string name, string path, string versions);

        /// <summary>Opens project CARGOSHIP through the program; its tables are the native ones.</summary>
        static NProjectVersion Project()
        {
            string file = Path.Combine(Path.GetTempPath(), "gv-cargoship.db");
            // The project file is created empty in the temp folder and overwritten on every call.
            File.WriteAllText(file, "");
            // Registers version "A" so that DefaultVersion below has a version to return.
            napaapi_stub_AddProject("CARGOSHIP", file, "A");
            var pv = (NProjectVersion)new NProject("CARGOSHIP").DefaultVersion;
            // The version must be opened before its TableBuilder can create tables.
            pv.OpenVer();
            return pv;
        }

        /// <summary>A native table TAB*name (ID key, VOLUME, DECK, NOTE) with rows (id, volume, deck, note).</summary>
        static NTable Cargo(NProjectVersion pv, string name, params object[] cells)
        {
            ITableBuilder tb = pv.TableBuilder;
            tb.Name = name;
            // The true argument marks ID as the key column; the test of this builder shows that
            // the created table is named TAB*name.
            tb.AddColumn("ID", typeof(string), true);
            tb.AddColumn("VOLUME", typeof(double), false);
            tb.AddColumn("DECK", (int)ColumnType.INTEGER);
            tb.AddColumn("NOTE", (int)ColumnType.STRING);
            NTable t = tb.Create();
            // Cells are taken four at a time, one row each: eight cells give two rows, in the
            // column order ID, VOLUME, DECK, NOTE.
            for (int i = 0; i < cells.Length; i += 4)
                t.Rows.Add(cells.Skip(i).Take(4).ToArray());
            return t;
        }

        [Fact]
        public void DynamicMappingUpdatesInsertsAndDeletesByKey()
        {
            var src = DbLink();
            var tgt = DbLink();
            // The source holds H1=1 and H2=2, and the target holds H1=9 and H3=3, so one transfer
            // must update, insert and delete.
            DbTable(src, "k_src", Row("H1", 1.0), Row("H2", 2.0));
            DbTable(tgt, "k_tgt", Row("H1", 9.0), Row("H3", 3.0));
            var manager = new TransferManager();
            manager.RegisterResourceLink("src", src);
            manager.RegisterResourceLink("tgt", tgt);

            manager.TransferRowSet(Opts("link-name", "src", "table-name", "k_src"),
                                   Opts("link-name", "tgt", "table-name", "k_tgt",
                                        "delete-rows-not-in-source-set", true));

            // H1 was updated from 9 to 1, H2 was inserted, and H3 was removed because it is not in
            // the source set.
            Assert.Equal("H1,1 H2,2", DbRows(tgt, "k_tgt"));

            // one link on both sides: the caller's own target transaction is left to the caller
            var opts = With(src.TransferOptions, "table-name", "k_tgt");
            // This transaction is passed as the fourth argument, with null in the third, and both
            // sides use the same link.
            ITransaction tx = src.GetTransaction(opts);
            manager.TransferRowSet(Opts("link-name", "src", "table-name", "k_src"),
                                   Opts("link-name", "src", "table-name", "k_tgt"), null, tx);
            Assert.False(tx.Closed);
            // Rolling back discards the second transfer's writes.
            tx.Rollback();
        }

        [Fact]
        public void PreconfiguredMappingCreatesTheTargetAndWritesRowsByKey()
        {
            var db = DbLink();
            DbTable(db, "k_pre_src", Row("H1", 1.0), Row("H2", 2.0));
            var manager = new TransferManager();
            manager.RegisterResourceLink("db", db);
            // Dropping the target makes the mapping's create-missing-table path run on the first
            // transfer.
            DropDbTable(db, "k_pre");
            var mapping = new PreconfiguredTableMapping(
                Opts("link-name", "db", "table-name", "k_pre_src"),
                Opts("link-name", "db", "table-name", "k_pre", "create-missing-table", true,
                     "include-all-columns-from-source", false, "separate-insert-and-update", false));
            mapping.AddColumnInfo("ID", true, typeof(string));
            // V is mapped as int, so the source value 7.4 arrives in the target as 7.
            mapping.AddColumnInfo("V", false, typeof(int));
            manager.RegisterMapping("pre", mapping);

            // The registered mapping supplies both sides' settings, so the target options are
            // empty.
            manager.TransferRowSet(Opts("mapping-name", "pre"), Opts());
            // Rebuilding the source with H1=7.4 and H3=3 makes the second run update H1 and insert
            // H3; H2 stays because deletion of missing rows is not requested.
            DbTable(db, "k_pre_src", Row("H1", 7.4), Row("H3", 3.0));
            manager.TransferRowSet(Opts("mapping-name", "pre"), Opts());

            Assert.Equal("H1,7 H2,2 H3,3", DbRows(db, "k_pre"));
        }

        [Fact]
        public void AFailedTransferRollsBackTheRowsWrittenBeforeTheFault()
        {
            var db = DbLink();
            // The unkeyed source has H1 twice, so the second insert into the keyed k_fail target
            // must fail.
            DbTable(db, "k_dup", false, Row("H1", 1.0), Row("H1", 2.0));
            DbTable(db, "k_fail");
            var manager = new TransferManager();
            manager.RegisterResourceLink("src", db);
            // The target uses its own link instance, separate from the source link.
            manager.RegisterResourceLink("tgt", DbLink());

            Assert.ThrowsAny<Exception>(() => manager.TransferRowSet(
                Opts("link-name", "src", "table-name", "k_dup"), Opts("link-name", "tgt", "table-name", "k_fail")));

            // k_fail is empty, so the first H1 row written before the failure was rolled back too.
            Assert.Equal("", DbRows(db, "k_fail"));
        }
    
        [Fact]
        public void LinksAndMappingsComeFromTheirXmlFilesAndBadFilesAreReported()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gv-transfer-" + Guid.NewGuid()));
            string linkXml = Path.Combine(dir.FullName, "db.xml"), mappingXml = Path.Combine(dir.FullName, "map.xml");
            // The implementation class is given by its full type name, and Escape keeps quotes or
            // ampersands in the connection string from breaking the attribute.
            File.WriteAllText(linkXml, "<link name='db' implementation-class='"
                + typeof(RdbmsLink).FullName + "'><parameter name='connection-url' value='"
                + SecurityElement.Escape(Odbc) + "'/><parameter name='schema'>none</parameter></link>");
            // Parameters are given both as value attributes and as element content or a value
            // child, so both forms are read.
            File.WriteAllText(mappingXml, "<mapping name='m'><source-parameters>"
                + "<parameter name='link-name' value='db'/><parameter name='table-name' value='x_src'/>"
                + "</source-parameters><target-parameters><parameter name='link-name' value='db'/>"
                + "<parameter name='table-name' value='x_tgt'/><parameter name='create-missing-table'><value>true</value></parameter>"
                + "</target-parameters><column-mappings><column name='ID' key='true' data-type='string'/>"
                + "<column name='V' data-type='integer'/></column-mappings></mapping>");
            var manager = new TransferManager();
            new ResourceLinkXMLInitializer(manager).Initialize(new FileInfo(linkXml));
            new MappingXMLInitializer(manager).Initialize(new FileInfo(mappingXml));
            var db = manager.GetResourceLink("db");
            DbTable(db, "x_src", Row("H1", 1.6));
            DropDbTable(db, "x_tgt");

            manager.TransferRowSet(Opts("mapping-name", "m"), Opts());

            // The mapping types V as integer, so the source value 1.6 arrives as 2.
            Assert.Equal("H1,2", DbRows(db, "x_tgt"));
            Assert.Throws<SystemException>(() => new ResourceLinkXMLInitializer(manager)
                .Initialize(new FileInfo(Path.Combine(dir.FullName, "missing.xml"))));
            // A truncated element stands in for a malformed link file; the exception message must
            // mention "Malformed".
            File.WriteAllText(linkXml, "<link name='db'");
            var ex = Assert.Throws<SystemException>(() => new ResourceLinkXMLInitializer(manager).Initialize(new FileInfo(linkXml)));
            Assert.Contains("Malformed", ex.Message);
            // The temp folder is removed only if all earlier assertions pass.
            dir.Delete(true);
        }
    
        [Fact]
        public void TableBuilderCreatesANativeTableOnce()
        {
            using (new Engine())
            {
                NProjectVersion pv = Project();
                NTable t = Cargo(pv, "CARGO_I");

                Assert.Equal("TAB*CARGO_I", t.Name);
                // The type names come from the builder: typeof(string) and typeof(double) become
                // String and Double, and the ColumnType constants become Integer and String.
                Assert.Equal("ID:String VOLUME:Double DECK:Integer NOTE:String",
                             string.Join(" ", t.Columns.ToC5().Select(c => c.Name + ":" + c.Type)));
                Assert.Equal("ID", t.Columns.Key.Name);
                // Looking up the bare name returns the same instance that the builder created.
                Assert.Same(t, pv.GetTable("CARGO_I"));
                ITableBuilder again = pv.TableBuilder;
                again.Name = "CARGO_I";
                again.AddColumn("ID", NTableBuilder.KEY_COLUMN);
                // A second builder that reuses an existing table name reports that it cannot
                // create, and Create throws.
                Assert.False(again.Creatable);
                Assert.Throws<InvalidOperationException>(() => again.Create());
            }
        }

        [Fact]
        public void StaticSubsetCopiesTheRowsMeetingTheCriterion()
        {
            using (new Engine())
            {
                NTable t = Cargo(Project(), "CARGO_J", "H1", 1.0, 1, "a", "H2", 5.0, 2, "b", "H3", 2.0, 3, "c");

                // VOLUME values 1.0, 5.0 and 2.0 leave H1 and H3, so the subset has two rows with
                // H3 at index 1.
                StaticSubsetTable subset = t.GetStaticSubset("VOLUME < 3");

                Assert.Equal(2, subset.Size);
                Assert.Equal("H3", subset.GetRows()[1].Get("ID"));
                Assert.Equal(2.0, subset.GetRows()[1].Get("VOLUME"));
                // The subset's row list does not accept added rows.
                Assert.ThrowsAny<Exception>(() => subset.GetRows().Add(subset.GetRows()[0]));
            }
        }

        [Fact]
        public void NativeTablesTransferThroughTheSoldemexLink()
        {
            using (new SoldemexSession())
            {
                NProjectVersion pv = Project();
                NTable cargo = Cargo(pv, "CARGO_L", "H1", 1.5, 1, "a", "H2", 2.5, 2, "b");
                // the host answers EVENTS(level) with the level before
                ServiceFunctionUtil.InvokePlain(TP.ID, "EVENTS", TP.EVENTS_WA_ONLY);
                var manager = new TransferManager();
                manager.RegisterResourceLink("soldemex", new SoldemexLink(SoldemexFactory.DefaultInstance));
                var source = Opts("link-name", "soldemex", "table-name", "CARGO_L");
                var target = Opts("link-name", "soldemex", "table-name", "CARGO_L2", "create-missing-table", true);

                // The first transfer creates CARGO_L2 and copies both rows into it.
                manager.TransferRowSet(source, target);
                // Changes row 0's VOLUME from 1.5 to 7.5, so the second transfer must update H1 in
                // place.
                cargo[0, 1] = 7.5;
                manager.TransferRowSet(source, Opts("link-name", "soldemex", "table-name", "CARGO_L2",
                                                    "separate-insert-and-update", false));

                NTable copy = pv.GetTable("CARGO_L2");
                Assert.Equal("ID", copy.Columns.Key.Name);
                // The copy keeps ID as its key and shows the updated volume.
                Assert.Equal("H1,7.5,1,a H2,2.5,2,b", Rows(copy));
                // Passing 1 returns the level that was set before, which must still be
                // EVENTS_WA_ONLY.
                Assert.Equal((double)TP.EVENTS_WA_ONLY, ServiceFunctionUtil.InvokePlain(TP.ID, "EVENTS", 1));

                // an int key and a date column first: the table holds a string key and no date
                var opts = Opts("table-name", "CARGO_N");
                ITransaction tx = manager.GetResourceLink("soldemex").GetTransaction(opts);
                IList<Column> cols = new ArrayList<Column>();
                cols.Add(new Column("AT", typeof(DateTime)));
                cols.Add(new Column("ID", typeof(int), true));
                cols.Add(new Column("V", typeof(double)));
                tx.CreateTable(new TableMetaData("CARGO_N", cols), opts);
                var row = new HashDictionary<object, object>();
                row.Add("ID", 1);
                row.Add("V", 1.5);
                tx.InsertRow(row, opts);
                row.Add("V", 2.5);
                // Updates the row just inserted by its key, so V goes from 1.5 to 2.5.
                tx.UpdateRow(row, opts);
                Assert.Equal("1,2.5", Rows(tx.GetRowSet(opts)));
                tx.Commit();
            }
        }

        [Fact]
        public void NativeTableGoesIntoADatabaseTableAndBack()
        {
            using (new SoldemexSession())
            {
                NProjectVersion pv = Project();
                NTable cargo = Cargo(pv, "CARGO_M", "H1", 1.5, 1, "a", "H2", 2.5, 2, "b");
                var db = DbLink();
                DropDbTable(db, "m_cargo");
                var manager = new TransferManager();
                manager.RegisterResourceLink("soldemex", new SoldemexLink(SoldemexFactory.DefaultInstance));
                manager.RegisterResourceLink("db", db);
                var source = Opts("link-name", "soldemex", "table-name", "CARGO_M");

                // The database table is created from the native table's columns.
                manager.TransferRowSet(source, Opts("link-name", "db", "table-name", "m_cargo", "create-missing-table", true));
                Assert.Equal("H1,1.5,1,a H2,2.5,2,b", DbRows(db, "m_cargo"));
                cargo[0, 1] = 3.5;
                cargo.Rows.RemoveByKey("H2");
                // The note written as "null" comes back as SQL NULL: it prints as empty below, and
                // the IS NULL clause later selects it.
                cargo.Rows.Add("H3", 4.5, 3, "null");
                manager.TransferRowSet(source, Opts("link-name", "db", "table-name", "m_cargo",
                                                    "delete-rows-not-in-source-set", true));
                // H1 carries the new volume, H2 was deleted because it is missing from the source,
                // and H3 was added.
                Assert.Equal("H1,3.5,1,a H3,4.5,3,", DbRows(db, "m_cargo"));
                // The where-clause picks H3 (null note) and H1 (deck 1), and the descending order
                // puts H3 first; the native copy keeps that order.
                manager.TransferRowSet(Opts("link-name", "db", "table-name", "m_cargo", "where-clause", "\"NOTE\" IS NULL OR \"DECK\" = 1",
                                            "order-by-clause", "\"ID\" DESC"),
                                       Opts("link-name", "soldemex", "table-name", "CARGO_M2", "create-missing-table", true));

                Assert.Equal("H3,4.5,3, H1,3.5,1,a", Rows(pv.GetTable("CARGO_M2")));
                var opts = With(db.TransferOptions, "table-name", "m_cargo");
                ITransaction tx = db.GetTransaction(opts);
                // Flushing removes the rows and leaves the table in place; deleting it afterwards
                // means TableExists must report false before commit.
                tx.FlushTable("m_cargo", opts);
                Assert.Equal("", Rows(tx.GetRowSet(opts)));
                tx.DeleteTable("m_cargo", opts);
                Assert.False(tx.TableExists("m_cargo", opts));
                tx.Commit();
            }
        }
    }
}
