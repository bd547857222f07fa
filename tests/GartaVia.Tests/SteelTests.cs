/*
 * Tests the steel model API of ship project SHIP against data the tests write into the database
 * themselves. Ship registers and opens the project. On its first call it stores descriptions,
 * surface shapes, rooms and tables through Store, Shape, Geometry and Table, and Model and
 * FemModel are built on top of it. Each test reads main objects, child objects, panels, beams,
 * materials, profiles or FEM meshes back and compares them with the stored numbers. Several tests
 * then create or edit a table, or fire a native event, and check that cached objects are rebuilt.
 * Edits to shared descriptions are undone in finally blocks because later calls read the same
 * data.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using GartaVia.Steel;
using GartaVia.Steel.Fem;
using GartaVia.Steel.Fem.Impl;
using GartaVia.Topology;
using Soldemex;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing;
using Soldemex.TableProcessing.Legacy;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>
    /// Every test that reads the database runs inside an Engine using block; the element geometry,
    /// cross-section and basic-setting tests work only on objects built in memory.
    /// </summary>
    public class SteelTests
    {
        /// <summary>
        /// Registers project SHIP, with its path and version list, before Ship opens it by name.
        /// </summary>
        [DllImport("napaapi")]
        private static extern void napaapi_stub_AddProject(string name, string path, string versions);

        /// <summary>
        /// Returns an int; the test that fires event 240004 expects 1 before it checks that the
        /// model was rebuilt.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_FireEvent(int eventNumber, int pardes);
        /// <summary>
        /// Gives the record number under which Store writes each quantity symbol.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_QuantityNumber(string symbol);
        /// <summary>
        /// Takes an arrangement name and a comma-separated list of compartments, which is read back
        /// later as a panel's AdjacentCompartments.
        /// </summary>
        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetArrangement(string name, string compartments);
        [DllImport("napaapi")]
        private static extern void napaapi_stub_ClearArrangements();

        /// <summary>
        /// Opens project SHIP through the program and stores, once, the steel model the stand-in
        /// answers from: main objects DECK1, BHD2, LINE3, DECK4 and WEB5 with their children, tables and
        /// common area.
        /// </summary>
        private static IProjectVersion Ship()
        {
            // Must come before NProject looks the project up by name on the next line.
            napaapi_stub_AddProject("SHIP", "/tmp/SHIP", "A");
            IProjectVersion pv = new GartaVia.Project.Legacy.NProject("SHIP").DefaultVersion;
            pv.OpenVer();
            // The model description doubles as a marker: once STR*STEEL exists, everything below
            // has already been stored, so repeated calls from Model, FemModel and the tests reopen
            // the version without writing duplicate records.
            if (NDescription.Find("STR*STEEL") != null)
                return pv;
            // MainObjectsByNameCriteriaBoxAndPlane expects GetMainObjects("") to return the main
            // objects in exactly this order.
            NDescription.Create("STR*STEEL").CreateStringRecord(1).Values = new[] { "DECK1", "BHD2", "LINE3", "DECK4", "WEB5", "DECK6" };
            // ST*COMMON names the current tables: CURRENT/M points to STMAT, /P to STPROF, /O to
            // STOPEN and /W to STW, each stored further down.
            // SteelManagerKeepsModelsByNameUntilASteelTableChanges rewrites CURRENT/M in place to
            // check that a missing materials table is reported.
            Store("ST*COMMON", "CURRENT/M", "STMAT", "CURRENT/P", "STPROF", "CURRENT/O", "STOPEN", "CURRENT/W", "STW", "STPDEL", "*");
            // DECK1 carries its own MAT AH36 and STYPE DECK, a box of 0..20 by -5..5 at z
            // 10..10.02, and STDEF D1, which makes STDEF*D1 the table that gives stiffeners
            // without their own MAT a material. The CONN/BHD2 pair is read back as INTERSECTS with
            // an outer boundary.
            Store("ST:DECK1", "ORNT", "Z", "STYPE", "DECK", "MAT", "AH36", "XMIN", 0.0, "XMAX", 20.0, "YMIN", -5.0,
                "YMAX", 5.0, "ZMIN", 10.0, "ZMAX", 10.02, "CONN/BHD2", new[] { 0, 5 }, "STDEF", "D1");
            // The lowercase "y" still gives the vector (0, 1, 0). BHD2 has no MAT or STYPE, and
            // its CONN/DECK1 pair reads back as SAME_PLANE with an inner boundary, so the two
            // directions of one connection differ.
            Store("ST:BHD2", "ORNT", "y", "XMIN", 12.0, "XMAX", 12.02, "YMIN", -5.0, "YMAX", 5.0, "ZMIN", 0.0, "ZMAX", 10.0,
                "CONN/DECK1", new[] { 2, 150 });
            // LINE3 lies at x 40..42 with almost no y and z extent, so none of the box or plane
            // queries on the other objects reach it.
            Store("ST:LINE3", "ORNT", "X", "XMIN", 40.0, "XMAX", 42.0, "YMIN", 0.0, "YMAX", 0.01, "ZMIN", 0.0, "ZMAX", 0.01);
            // S:1 has its own MAT S235, profile FB100X10 (mapped through STPROF), ID L1, trace B1
            // and lower connection BHD2. CSPROP holds the same six values, in the same order, as
            // row two of PrincipalMomentsAndAngleOfCrossSection: V 0.03, area 12, Iu 2, Iv 4, Iuv
            // 1. That is why CrossSectionOfAStiffener expects 1.5857864, 4.4142136 and π/8.
            Store("ST:S:1/DECK1", "XMIN", 0.0, "XMAX", 5.0, "YMIN", 0.0, "YMAX", 0.1, "ZMIN", 10.0, "ZMAX", 10.1,
                "NAME", "DECK1", "L", 5.0, "MAT", "S235", "W", 0.39, "PROFILE", "FB100X10", "AXIS", "X", "PSIDE/A", -2.0, "PSIDE/I", 1.0,
                "ID", "L1", "TRACE", "B1", "NODE1", "BHD2", "CSPROP", new[] { 0, 0.03, 12, 2, 4, 1 },
                "ANGLE", new[] { 10.0, 20, 30, 40, 50 }, "WEB", new[] { 0.0, 0, 1 }, "FLANGE", new[] { 0.0, 1, 0 });
            // stiffener descriptions (trace 1 between parameters 2 and 4 for both) and the leg traces
            Store("STA900*DECK1", "", null);
            // Store stops at its first null value, so STA900*DECK1 exists but has no records; the
            // records are added here by number, two entries each.
            var sd = NDescription.Find("STA900*DECK1");
            sd.CreateInt32Record(1699).Values = new[] { 1, 1 };
            sd.CreateDoubleRecord(1149).Values = new[] { 2.0, 2.0 };
            sd.CreateDoubleRecord(2149).Values = new[] { 4.0, 4.0 };
            // Also left without records, for the same reason.
            Store("STA904*DECK1", "", null);
            // Trace B1 as a surface: points at x 0, 1, 2, 3 and 5 along y = 0, z = 10.
            // StiffenerGeometryAlongItsTrace expects S:1 to run on it from (1, 0, 10) to (3, 0,
            // 10).
            Shape("STA901*DECK1", 0, 0, 10, 1, 0, 10, 2, 0, 10, 3, 0, 10, 5, 0, 10);
            // S:2 has no MAT, so its material comes from row L2 of STDEF*D1, which is AH36 ("high
            // tensile"). Its box x 6..9 is what the plane at x = 7 and the point queries hit.
            Store("ST:S:2/DECK1", "NAME", "DECK1", "ID", "L2", "TRACE", "L5", "XMIN", 6.0, "XMAX", 9.0, "YMIN", 0.0, "YMAX", 0.1, "ZMIN", 10.0, "ZMAX", 10.1);
            // Plate P:1 covers the whole DECK1 box; AREA, W/O and the centre of gravity are read
            // back unchanged in AttributesOfSteelObjects.
            Store("ST:P:1/DECK1", "NAME", "DECK1", "STYPE", "DECK", "PLTH", 0.012, "AREA", 100.0, "MAT", "S235", "XCG", 10.0, "YCG", 0.0,
                "ZCG", 10.0, "W/O", 9.42, "XMIN", 0.0, "XMAX", 20.0, "YMIN", -5.0, "YMAX", 5.0, "ZMIN", 10.0, "ZMAX", 10.02);
            // MH600X400 maps through STOPEN to form MH*600*400; the point (3, 1, 10) lies inside
            // P:1, whose Openings list is expected to contain O:1.
            Store("ST:O:1/DECK1", "OPENING", "MH600X400", "ANG", 0.0, "AREA", 0.5, "X", 3.0, "Y", 1.0, "Z", 10.0);
            Store("ST:V:1/DECK1", "L", 10.0, "SEAM", "BUTT", "AXIS", "Y", "WLDL", 10.0);
            // STID/P ties cutout C:1 to S:1, so GetCutout(S:1) finds it and GetCutout(S:2) returns
            // null.
            Store("ST:C:1/DECK1", "STID/P", "S:1/DECK1", "ANG", 30.0);
            // Read as a tripping bracket; BRID splits at '*' into ShortId G2X3 and the parameters
            // 1.0 and 2.0.
            Store("ST:B:1/DECK1", "GEOMT", 1, "BRID", "G2X3*1.0*2.0", "AREA", 0.05, "PLTH", 0.01);
            // Read as a docking bracket: STID/L1 and STID/L2 become LimitingStiffener1 and 2, and
            // NODE1 and NODE2 become Neighbours in that order. No name is stored, so BracketName
            // is empty.
            Store("ST:B:2/DECK1", "GEOMT", 3, "STID/L1", "S:1/DECK1", "STID/L2", "S:2/DECK1", "NODE1", "DECK1", "NODE2", "BHD2",
                "X", 4.0, "Y", 0.0, "Z", 10.0);
            // Section of FB*100*10: V 0.05, area 24, Iu 4, Iv 2, Iuv 0. This is row one of the
            // constructor test, so the principal moments are 2 and 4.
            Store("ST:FB*100*10", "CSPROP", new[] { 0, 0.05, 24, 4, 2, 0 });
            // the surfaces: DECK1 with a zero-length segment inside its first side, BHD2 starting mid-side
            Shape("DECK1", 0, 0, 10, 1, 0, 10, 1, 0, 10, 2, 0, 10, 2, 1, 10, 0, 1, 10);
            // The five points start at (12, 1, 0), inside the side that the closing segment from
            // (12, 0, 0) continues, so the merged edge runs from y 0 to 2.
            Shape("BHD2", 12, 1, 0, 12, 2, 0, 12, 2, 1, 12, 0, 1, 12, 0, 0);
            // A single segment of length 2 gives LINE3 a panel with exactly one edge.
            Shape("LINE3", 40, 0, 0, 42, 0, 0);
            // two beams of DECK1, as the host describes them: spans, heights, web ends (u, v), connections,
            // and after the flag record the contour (u, v) of each beam
            var beams = NDescription.Create("UNSSPAN*DECK1");
            // One span per beam, 5 then 4, so beams[1].Span is 4.
            beams.CreateDoubleRecord(320).Values = new[] { 5.0, 4.0 };
            beams.CreateDoubleRecord(221).Values = new[] { 0.2, 0.3 };
            // Two u values per beam. The second beam starts at u = 6, and with v = 2 from the next
            // record its start point on the deck at z = 10 is (6, 2, 10).
            beams.CreateDoubleRecord(101).Values = new[] { 0.0, 5, 6, 10 };
            beams.CreateDoubleRecord(102).Values = new[] { 1.0, 1, 2, 2 };
            // One name per web end; only the first end of the first beam names BHD2, the single
            // connection the test expects.
            beams.CreateStringRecord(101610).Values = new[] { "BHD2", "", "", "" };
            beams.CreateInt32Record(100003).Values = new[] { 0, 0 };
            // The contours are appended one beam after another, in beam order, after the flag
            // record.
            for (int i = 0; i < 2; i++)
            {
                beams.CreateDoubleRecord(101, 0, NRecordPosition.Last).Values = new[] { 0.0, 5 };
                beams.CreateDoubleRecord(102, 0, NRecordPosition.Last).Values = new[] { 1.0, 1 };
            }
            beams.CreateDoubleRecord(80101, 0, NRecordPosition.Last).Values = new[] { 0.0, 0, 0, 0 };
            beams.CreateDoubleRecord(80102, 0, NRecordPosition.Last).Values = new[] { 0.0, 1, 0, 1 };
            // A plane surface at x = 10 spanning y -5..5 and z 0..10, stored like any other shape.
            Shape("X=10", 10, -5, 10, 10, 5, 10, 10, 5, 0, 10, -5, 0);
            // DECK4 (4 x 2 at z = 20) crossed by the web WEB5 at x = 2; stiffeners at x = 1 and 3.99992, seams at
            // x = 0.00005 and 0.01505, each the line stored under its id, all across the deck
            Store("ST:DECK4", "ORNT", "Z", "XMIN", 0.0, "XMAX", 4.0, "YMIN", 0.0, "YMAX", 2.0, "ZMIN", 20.0, "ZMAX", 20.0,
                "CONN/WEB5", new[] { 0, 5 });
            Store("ST:WEB5", "ORNT", "X", "XMIN", 2.0, "XMAX", 2.0, "YMIN", 0.0, "YMAX", 2.0, "ZMIN", 15.0, "ZMAX", 25.0,
                "CONN/DECK4", new[] { 0, 5 });
            // WEB5 at x = 2 splits DECK4 into two 2 by 2 halves, which are the two neighbour-bound
            // panels of area 4.
            Shape("DECK4", 0, 0, 20, 4, 0, 20, 4, 2, 20, 0, 2, 20);
            Shape("WEB5", 2, 0, 15, 2, 2, 15, 2, 2, 25, 2, 0, 25);
            // One plate of thickness 0.01 covers all of DECK4, so every seam-bound panel belongs
            // to it.
            Store("ST:P:1/DECK4", "NAME", "DECK4", "PLTH", 0.01, "XMIN", 0.0, "XMAX", 4.0, "YMIN", 0.0, "YMAX", 2.0, "ZMIN", 20.0, "ZMAX", 20.0);
            string[] lines = { "S:1/DECK4", "S:2/DECK4", "V:1/DECK4", "V:2/DECK4" };
            double[] at = { 1, 3.99992, 0.00005, 0.01505 };
            // Each line gets a box of zero x width and a two-point shape from y 0 to 2. The
            // boundaries 0, 0.00005, 0.01505, 1, 2, 3.99992 and 4 cut the 2 m wide deck into
            // 0.0001, 0.03, 1.9699, 2, 3.99984 and 0.00016 m2.
            for (int i = 0; i < lines.Length; i++)
            {
                Store("ST:" + lines[i], "NAME", "DECK4", "XMIN", at[i], "XMAX", at[i], "YMIN", 0.0, "YMAX", 2.0, "ZMIN", 20.0, "ZMAX", 20.1);
                Shape(lines[i], at[i], 0, 20, at[i], 2, 20);
            }
            // WEB5's stiffeners at z = 19 and 24 and its beam, its contour y 0..2, z 18..22, meeting DECK4
            Store("ST:S:1/WEB5", "NAME", "WEB5", "TRACE", "B1", "XMIN", 2.0, "XMAX", 2.1, "YMIN", 0.0, "YMAX", 2.0, "ZMIN", 19.0, "ZMAX", 19.1);
            Store("ST:S:2/WEB5", "NAME", "WEB5", "TRACE", "B2", "XMIN", 2.0, "XMAX", 2.1, "YMIN", 0.0, "YMAX", 2.0, "ZMIN", 24.0, "ZMAX", 24.1);
            // WEB5 has one beam: span 2, web from (0, 20) to (2, 20) in (u, v), first end
            // connected to DECK4.
            var web = NDescription.Create("UNSSPAN*WEB5");
            web.CreateDoubleRecord(320).Values = new[] { 2.0 };
            web.CreateDoubleRecord(221).Values = new[] { 0.4 };
            web.CreateDoubleRecord(101).Values = new[] { 0.0, 2 };
            web.CreateDoubleRecord(102).Values = new[] { 20.0, 20 };
            web.CreateStringRecord(101610).Values = new[] { "DECK4", "" };
            web.CreateInt32Record(100003, 0, NRecordPosition.Last).Values = new[] { 0 };
            web.CreateDoubleRecord(101, 0, NRecordPosition.Last).Values = new[] { 0.0, 2, 2, 0 };
            web.CreateDoubleRecord(102, 0, NRecordPosition.Last).Values = new[] { 18.0, 18, 22, 22 };
            web.CreateDoubleRecord(80101, 0, NRecordPosition.Last).Values = new[] { 0.0, 0 };
            web.CreateDoubleRecord(80102, 0, NRecordPosition.Last).Values = new[] { 0.0, 1 };
            // DECK6 (6 x 3 at z = 30): plates P:1 and P:2 meet at the seam at x = 2.5
            Store("ST:DECK6", "ORNT", "Z", "XMIN", 0.0, "XMAX", 6.0, "YMIN", 0.0, "YMAX", 3.0, "ZMIN", 30.0, "ZMAX", 30.0);
            Shape("DECK6", 0, 0, 30, 6, 0, 30, 6, 3, 30, 0, 3, 30);
            Store("ST:P:1/DECK6", "NAME", "DECK6", "PLTH", 0.01, "XMIN", 0.0, "XMAX", 2.5, "YMIN", 0.0, "YMAX", 3.0, "ZMIN", 30.0, "ZMAX", 30.0);
            Store("ST:P:2/DECK6", "NAME", "DECK6", "PLTH", 0.012, "XMIN", 2.5, "XMAX", 6.0, "YMIN", 0.0, "YMAX", 3.0, "ZMIN", 30.0, "ZMAX", 30.0);
            Store("ST:V:1/DECK6", "NAME", "DECK6", "XMIN", 2.5, "XMAX", 2.5, "YMIN", 0.0, "YMAX", 3.0, "ZMIN", 30.0, "ZMAX", 30.0);
            // The seam line from y 0 to 3 at x = 2.5 separates the panels of the two plates.
            Shape("V:1/DECK6", 2.5, 0, 30, 2.5, 3, 30);
            // the rooms above and below DECK4
            Geometry("R*UP", 4, 0, 0, 20, 4, 2, 25);
            Geometry("R*LOW", 4, 0, 0, 15, 4, 2, 20);
            // Four columns and eight cells make two rows keyed by MAT, with row index 1 being
            // AH36, the row the materials test edits. E is stored as 2.06e8 and read back as
            // 206000 MPa.
            Table("STMAT", new[] { "MAT", "RHO", "DES", "E" }, "S235", 7.85, "mild", 2.06e8, "AH36", 7.80, "high tensile", 2.06e8);
            // Reached through DECK1's STDEF value D1; it maps stiffener IDs L1 and L2 to
            // materials.
            Table("STDEF*D1", new[] { "ID", "MAT" }, "L1", "S235", "L2", "AH36");
            Table("STPROF", new[] { "NAME", "PROFID" }, "HP200X10", "HP*200*10", "FB100X10", "FB*100*10");
            Table("STOPEN", new[] { "NAME", "FORM" }, "MH600X400", "MH*600*400", "C300", "C*300");
            // STW is the CURRENT/W table; the BHD2 row gives DESIGN = D-B because BHD2's own
            // description has no such quantity.
            Table("STW", new[] { "NAME", "DESIGN" }, "DECK1", "D-A", "BHD2", "D-B");
            // Only DECK1 has STYPE DECK; its StructureType reads the description "deck plating"
            // and TGH "WT" as Tightness from this row.
            Table("STT*STD", new[] { "STYPE", "DES", "TGH" }, "DECK", "deck plating", "WT");
            return pv;
        }

        /// <summary>Stores a description holding each quantity (symbol, value) under its record number.</summary>
        private static void Store(string name, params object[] qv)
        {
            // The description is created before any value is checked, so a call whose first value
            // is null still leaves an empty description behind.
            NDescription d = NDescription.Create(name);
            // Values come in (symbol, value) pairs. The loop stops at the first null value, and
            // pairs after it are ignored.
            for (int i = 0; i < qv.Length && qv[i + 1] != null; i += 2)
            {
                // The record number comes from the native symbol lookup, not from the symbol text.
                int nr = napaapi_stub_QuantityNumber((string)qv[i]);
                object v = qv[i + 1];
                // The record type follows the runtime type of the value. A mixed literal such as
                // new[] { 0, 0.03, 12 } is a double[], while new[] { 0, 5 } stays an int[]. Any
                // other value is unboxed as double, which holds for the double literals passed
                // here.
                if (v is string) d.CreateStringRecord(nr).Value = (string)v;
                else if (v is int) d.CreateInt32Record(nr).Value = (int)v;
                else if (v is int[]) d.CreateInt32Record(nr).Values = (int[])v;
                else if (v is double[]) d.CreateDoubleRecord(nr).Values = (double[])v;
                else d.CreateDoubleRecord(nr).Value = (double)v;
            }
        }

        /// <summary>A surface as the host stores it: its points in the records 1001, 1002, 1003.</summary>
        private static void Shape(string name, params double[] xyz)
        {
            Geometry(name, 3, xyz);
        }

        /// <summary>A geometric object of the given type (3 surface, 4 room) with its points.</summary>
        private static void Geometry(string name, int type, params double[] xyz)
        {
            // Wraps a description that DMExt creates with the given geometric type.
            var d = new NDescription(DMExt.CreateDescription(name, type));
            // One record per coordinate axis in x, y, z order, each appended at the end of the
            // description.
            NDoubleRecord[] r =
            {
                d.CreateDoubleRecord(1001, 0, NRecordPosition.Last),
                d.CreateDoubleRecord(1002, 0, NRecordPosition.Last),
                d.CreateDoubleRecord(1003, 0, NRecordPosition.Last)
            };
            // Coordinates are dealt out in turn. Shape("LINE3", 40, 0, 0, 42, 0, 0) puts 40 and 42
            // in 1001, and 0 and 0 in each of 1002 and 1003.
            for (int i = 0; i < xyz.Length; i++)
                r[i % 3].Add(xyz[i]);
        }

        /// <summary>
        /// A table stored in the database, keyed by its first column; a column is text when its first
        /// value is.
        /// </summary>
        private static void Table(string name, string[] columns, params object[] cells)
        {
            // The table is built under the name TAB*NEW and written under its real name by Save.
            NTable t = NTable.Create("TAB*NEW");
            for (int c = 0; c < columns.Length; c++)
                t.Columns.Add(columns[c], cells[c] is string ? NColumnType.String : NColumnType.Double);
            t.Columns.KeyName = columns[0];
            // Cells are cut into rows of columns.Length each; for example, STMAT's eight cells
            // make two rows.
            for (int i = 0; i < cells.Length; i += columns.Length)
                t.Rows.Add(cells.Skip(i).Take(columns.Length).ToArray());
            t.Save(name);
            t.Dispose();
        }

        /// <summary>
        /// Ship runs first, so the steel data exists before the model is asked for by name.
        /// </summary>
        private static ISteelModel Model()
        {
            return Ship().SteelManager.GetModelByName("STR*STEEL");
        }

        [Fact]
        public void SteelManagerKeepsModelsByNameUntilASteelTableChanges()
        {
            using (new Engine())
            {
                ISteelManager sm = Ship().SteelManager;
                // The lookup ignores case, while the model keeps the stored upper-case name.
                ISteelModel m = sm.GetModelByName("str*steel");
                Assert.Equal("STR*STEEL", m.ModelName);
                // The same manager returns one cached instance for the name, also as DefaultModel
                // and as CurrentSteelModel.
                Assert.Same(m, sm.GetModelByName("STR*STEEL"));
                Assert.Same(m, sm.DefaultModel);
                // An unknown model name gives null, not an exception.
                Assert.Null(sm.GetModelByName("STR*NONE"));
                Assert.Same(m, ((GartaVia.Steel.Legacy.NSteelManager)sm).CurrentSteelModel);

                // a model needs the current materials table
                var current = (NStringRecord)NDescription.Find("ST*COMMON").GetRecordByNumber(ADExt.GetRecordNumberOfQuantity("CURRENT/M"));
                // The shared description is edited in place. The finally block restores STMAT
                // because every later Ship call in this and other tests reads it.
                current.Value = "NOTAB";
                try
                {
                    // Asked through a new Ship call rather than sm while CURRENT/M names the table
                    // NOTAB.
                    var e = Assert.Throws<SoldemexRuntimeException>(() => Ship().SteelManager.GetModelByName("STR*STEEL"));
                    Assert.Equal("materials table missing", e.Message);
                }
                finally
                {
                    current.Value = "STMAT";
                }

                // Creating STR*PARTS counts as a steel-table change, so the next lookup builds a
                // new model.
                NTable t = NTable.Create("STR*PARTS");
                t.Columns.Add("ID", NColumnType.String);
                t.Rows.Add("A");
                t.Dispose();
                ISteelModel again = sm.GetModelByName("STR*STEEL");
                Assert.NotSame(m, again);
                // so does an event of the steel subsystem
                Assert.Equal(1, napaapi_stub_FireEvent(240004, 0));
                Assert.NotSame(again, sm.GetModelByName("STR*STEEL"));
            }
        }

        [Fact]
        public void MainObjectsByNameCriteriaBoxAndPlane()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IMainObject deck = m.GetMainObjectByName("DECK1");
                // An empty criterion selects all main objects, in the order of the STR*STEEL list.
                Assert.Equal(new[] { "DECK1", "BHD2", "LINE3", "DECK4", "WEB5", "DECK6" }, m.GetMainObjects("").Select(o => o.Name).ToArray());
                Assert.Equal(new[] { "DECK1", "DECK4", "DECK6" }, m.GetMainObjects("ORNT=Z").Select(o => o.Name).ToArray());
                // Only DECK1's x range 0..20 holds x = 10; DECK4 ends at 4, DECK6 at 6, and BHD2
                // sits at 12.
                Assert.Equal(new[] { deck }, m.GetMainObjects(Plane.GetXNormalInstance(10), "").ToArray());
                // The box reaches z 1..9, which BHD2 (z 0..10) crosses and DECK1 at z 10 does not.
                Assert.Equal(new[] { "BHD2" }, m.GetMainObjects(new Box(11, 13, -1, 1, 1, 9), "").Select(o => o.Name).ToArray());
                // Only planes normal to a principal axis are accepted; the normal (1, 1, 0)
                // throws.
                Assert.Throws<ArgumentException>(() => m.GetMainObjects(Plane.GetInstance(new Point3D(0, 0, 0), new Vector3D(1, 1, 0)), ""));
                // S:5/DECK1 is not stored, yet the main object is found from the name after the
                // slash.
                Assert.Same(deck, m.GetRelatedMainObject("S:5/DECK1"));
                Assert.Same(deck, m.GetSteelObject("DECK1"));
                Assert.Null(m.GetMainObjectByName("NONE"));
                // The box encloses DECK1, whose brackets B:1 and B:2 come back as a tripping and a
                // docking bracket.
                var brackets = m.GetBrackets(new Box(-1, 21, -6, 6, -1, 11), BracketType.TRIPPING_BRACKET, BracketType.DOCKING_BRACKET);
                Assert.Equal(new[] { "B:1/DECK1", "B:2/DECK1" }, brackets.Select(b => b.ID).ToArray());
                Assert.IsAssignableFrom<ITrippingBracket>(brackets[0]);
                Assert.IsAssignableFrom<IDockingBracket>(brackets[1]);
            }
        }

        [Fact]
        public void MainObjectPropertiesAndConnections()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IMainObject deck = m.GetMainObjectByName("DECK1"), bhd = m.GetMainObjectByName("BHD2");
                Assert.Equal("Z", deck.Orientation);
                Near(bhd.OrientationAsVector, 0, 1, 0);
                Assert.Equal(20.0, deck.BoundingBox.XLimits.Max);
                Assert.Equal(10.02, deck.BoundingBox.ZLimits.Max);
                // DECK1's own MAT AH36, looked up in STMAT.
                Assert.Equal("high tensile", deck.Material.Description);
                Assert.Equal("WT", deck.StructureType.Tightness);
                // a quantity the host does not give comes from the main object's row of the current table
                Assert.Equal("D-B", bhd.GetQuantity("DESIGN"));
                Assert.Null(bhd.GetQuantity("NOSUCH"));
                // The connection type comes from the CONN/<other> pair stored on the asking
                // object, so swapping the objects changes side and boundary.
                ConnectionType c = deck.GetConnectionType(bhd);
                Assert.Equal(ConnectionType.Side.INTERSECTS, c.GetSide());
                Assert.Equal(ConnectionType.Boundary.OUTER_BOUNDARY, c.BoundaryType);
                c = bhd.GetConnectionType(deck);
                Assert.Equal(ConnectionType.Side.SAME_PLANE, c.GetSide());
                Assert.Equal(ConnectionType.Boundary.INNER_BOUNDARY, c.BoundaryType);
                // An object has no CONN record under its own name and counts as not connected to
                // itself.
                Assert.Equal(ConnectionType.Side.NOT_CONNECTED, bhd.GetConnectionType(bhd).GetSide());
                Assert.Null(deck.GetConnectionLine(bhd));

                // section curves are cached per principal plane until a steel table changes
                var legacy = (GartaVia.Steel.Legacy.NMainObject)deck;
                ICurve section = legacy.GetPrincipalPlaneSectionCached(Plane.GetXNormalInstance(1));
                // Planes 0.00001 apart share one cache entry.
                Assert.Same(section, legacy.GetPrincipalPlaneSectionCached(Plane.GetXNormalInstance(1.00001)));
                // Creating STR*SECTIONS is the steel-table change that empties the section cache.
                NTable change = NTable.Create("STR*SECTIONS");
                change.Columns.Add("ID", NColumnType.String);
                change.Rows.Add("A");
                change.Dispose();
                Assert.NotSame(section, legacy.GetPrincipalPlaneSectionCached(Plane.GetXNormalInstance(1)));
            }
        }

        [Fact]
        public void MaterialsAndStructureTypesFromTheirTables()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                // Material names are matched without regard to case.
                IMaterial ah = m.GetMaterial("ah36");
                Assert.Equal("AH36", ah.Name);
                Assert.Equal(7.80, ah.Density.Value);
                Assert.Equal("high tensile", ah.Description);
                Assert.Equal("mild", m.GetMaterial("S235").Description);
                // An unknown name throws ArgumentException with the name in its message.
                Assert.Contains("Unknown material: X", Assert.Throws<ArgumentException>(() => m.GetMaterial("X")).Message);
                // The stored 2.06e8 comes back as 206000 MPa, a factor of 1000 below the stored
                // number.
                Assert.Equal(206000, ah.ModulusOfElasticity.Value, 6);
                Assert.Equal(Soldemex.Util.Measure.Unit.MPa, ah.ModulusOfElasticity.Unit);
                // STMAT has no shear-modulus column, and asking for one throws.
                Assert.Throws<SoldemexRuntimeException>(() => ah.ShearModulus);

                // the materials are read again after a change of their table
                Assert.Same(ah, m.GetMaterial("ah36"));
                NTable table = m.ProjectVersion.GetTable("STMAT");
                // Row 1 is AH36 (S235 is row 0), the row whose material is asked for next.
                table[1, "DES"] = "higher tensile";
                IMaterial changed = m.GetMaterial("ah36");
                // The description is read before the row is put back, so the value checked is the
                // edited one.
                string description = changed.Description;
                table[1, "DES"] = "high tensile";
                Assert.NotSame(ah, changed);
                Assert.Equal("higher tensile", description);

                IStructureType st = m.GetMainObjectByName("DECK1").StructureType;
                Assert.Equal("deck plating", st.Description);
            }
        }

        [Fact]
        public void ProfilesFromTheProfileTableAndTheHost()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IProfile p = m.GetStiffenerProfile("FB100X10");
                // Profiles are cached by name.
                Assert.Same(p, m.GetStiffenerProfile("FB100X10"));
                Assert.Equal("FB*100*10", p.ProfileId);
                Assert.Equal(2, p.ParameterCount);
                // ProfileId FB*100*10 splits at '*' into Id FB and the parameters 100 and 10.
                Assert.Equal("FB", p.Id);
                Assert.Equal(new[] { 100.0, 10 }, p.Parameters);
                Assert.Contains("Profile not found, X", Assert.Throws<SoldemexRuntimeException>(() => m.GetStiffenerProfile("X")).Message);
                // Property names are matched without regard to case.
                Assert.Equal("FB*100*10", ((GartaVia.Steel.Legacy.NStiffenerProfile)p).GetProperty("profid"));
                // A profile built directly from a lowercase name also maps through STPROF.
                Assert.Equal("FB*100*10", new GartaVia.Steel.Legacy.NStiffenerProfile("fb100x10", m).ProfileId);
                // Opening profiles go through STOPEN instead, and their FORM cell is the profile
                // id.
                IProfile o = m.GetMainObjectByName("DECK1").GetOpening("O:1/DECK1").Profile;
                Assert.Equal("MH*600*400", o.ProfileId);
                Assert.Equal("MH*600*400", ((GartaVia.Steel.Legacy.NOpeningProfile)o).GetProperty("FORM"));

                // From CSPROP of FB*100*10: Iu 4, Iv 2 and Iuv 0 mean no rotation, so the minimum
                // is 2 and the maximum 4.
                CrossSectionProperties cs = p.GetProperties(0, 0);
                Assert.Equal(24, cs.SectionArea);
                Assert.Equal(0.05, cs.CenterOfGravity.V, 6);
                Near(2, cs.MomentOfInertiaMin);
                Near(4, cs.MomentOfInertiaMax);
                // Arguments 0.00004 apart return the same cached object.
                Assert.Same(cs, p.GetProperties(0.00004, 0));
                Assert.Equal(Soldemex.Util.Measure.Unit.CENTIMETER_4, p.MomentOfInertiaU.Unit);
            }
        }
        /// <summary>
        /// Quad element 1 in the z = 0 plane, with nodes numbered 1 to 4 in the order of the (x, y)
        /// pairs.
        /// </summary>
        private static NQuadElement Quad(params double[] xy)
        {
            var nodes = new INode[4];
            for (int i = 0; i < 4; i++) nodes[i] = new NNode(xy[2 * i], xy[2 * i + 1], 0, i + 1);
            return new NQuadElement(1, nodes);
        }

        private static void Near(double expected, double actual)
        {
            // Absolute tolerance of 1e-6; the message shows both values.
            Assert.True(Math.Abs(expected - actual) < 1e-6, "expected " + expected + ", got " + actual);
        }

        private static void Near(Vector3D v, double x, double y, double z)
        {
            Near(x, v.Nx);
            Near(y, v.Ny);
            Near(z, v.Nz);
        }

        [Fact]
        public void QuadElementGeometryOfSquareAndConcaveQuad()
        {
            var sq = Quad(0, 0, 1, 0, 1, 1, 0, 1);
            // The corners are listed counter-clockwise in x-y, and the expected normals point to
            // -z.
            foreach (var cn in sq.CornerNormals) Near(cn, 0, 0, -1);
            Near(sq.PrincipalAxes[0], 2, 0, 0);
            Near(sq.PrincipalAxes[1], 0, -2, 0);
            Near(sq.CenterNormal, 0, 0, -4);
            // Each alpha matches the cross product of (next − corner) and (previous − corner); at
            // corner 0 of the square, (1, 0) × (0, 1) = 1.
            Assert.Equal(new[] { 1.0, 1, 1, 1 }, sq.CornerAlphas.ToArray());
            foreach (var a in sq.CornerAngles) Near(90, a * 180 / Math.PI);
            Near(sq.Diagonals[0], 1, 1, 0);
            Near(sq.Diagonals[1], -1, 1, 0);

            // Corner 3 at (1.5, 0.5) is reflex.
            var concave = Quad(0, 0, 2, 0, 2, 2, 1.5, 0.5);
            var alphas = concave.CornerAlphas.ToArray();
            // Traced with the same cross product: corner 1 gives (0, 2) × (−2, 0) = 4 and corner 3
            // gives (−1.5, −0.5) × (0.5, 1.5) = −2. Corners 0 and 2 have angle atan(0.5 / 1.5) =
            // 18.43°, and the four angles sum to 360.
            double[] expectAlpha = { 1, 4, 1, -2 }, expectAngle = { 18.4349488, 90, 18.4349488, 233.1301024 };
            for (int i = 0; i < 4; i++)
            {
                Near(expectAlpha[i], alphas[i]);
                Near(expectAngle[i], concave.CornerAngles[i] * 180 / Math.PI);
            }
        }

        [Fact]
        public void PrincipalMomentsAndAngleOfCrossSection()
        {
            // Each row agrees with mean ∓ radius, where mean = (Iu + Iv) / 2 and radius = √(((Iu −
            // Iv) / 2)² + Iuv²), and with an angle of ½·atan(2·Iuv / (Iv − Iu)). Row three gives 3
            // ∓ √8 and ½·atan(4 / −4) = −π/8. Row four divides by zero, and ½·atan(+∞) = π/4.
            double[][] rows =
            {
                // Iu, Iv, Iuv, Min, Max, angle
                new[] { 4, 2, 0, 2, 4, -0.0 },
                new[] { 2, 4, 1, 1.5857864, 4.4142136, Math.PI / 8 },
                new[] { 5, 1, 2, 0.1715729, 5.8284271, -Math.PI / 8 },
                new[] { 3, 3, 1, 2, 4, Math.PI / 4 },
            };
            foreach (var r in rows)
            {
                // Only the three moments change between rows; V 0.05 and area 24 match the CSPROP
                // of FB*100*10.
                var p = new CrossSectionProperties(0, 0.05, 24, r[0], r[1], r[2], Soldemex.Util.Measure.Unit.CENTIMETER_4);
                Near(r[3], p.MomentOfInertiaMin);
                Near(r[4], p.MomentOfInertiaMax);
                Near(r[5], p.AngleOfPrincipalAxis);
            }
            // Iu = Iv with Iuv = 0 gives 0 / 0, so there is no principal direction and the angle
            // is NaN.
            Assert.True(double.IsNaN(new CrossSectionProperties(0, 0, 1, 3, 3, 0, Soldemex.Util.Measure.Unit.CENTIMETER_4).AngleOfPrincipalAxis));
        }

        [Fact]
        public void BasicSettingsByNameOverValues()
        {
            var values = new ArrayList<double>();
            values.AddAll(new[] { 1.0, 2, 3, 4 });
            // For 1, 2, 3, 4: count 4, mean 2.5, maximum 4, minimum 1, and population variance
            // (2.25 + 0.25 + 0.25 + 2.25) / 4 = 1.25, whose root is 1.1180340.
            var expected = new[] { 4, 2.5, 4, 1, 1.1180340, 1.25 };
            // All lists the settings in the order of the names asserted next.
            var all = BasicSetting.All.ToArray();
            Assert.Equal(new[] { "ITEMCOUNT", "AVERAGE", "MAXIMUM", "MINIMUM", "STD_DEV", "VARIANCE" }, all.Select(b => b.Name).ToArray());
            for (int i = 0; i < all.Length; i++)
            {
                Near(expected[i], all[i].Evaluate(values));
                // Every setting gives NaN on an empty list, the item count included.
                Assert.True(double.IsNaN(all[i].Evaluate(new ArrayList<double>())));
            }
        }

        /// <summary>
        /// Triangle element 1 in the z = 0 plane, with nodes numbered 1 to 3.
        /// </summary>
        private static NTriElement Tri(params double[] xy)
        {
            return new NTriElement(1, new NNode(xy[0], xy[1], 0, 1), new NNode(xy[2], xy[3], 0, 2), new NNode(xy[4], xy[5], 0, 3));
        }

        [Fact]
        public void EveryMetricOnUnitSquareAndRightIsoscelesTriangle()
        {
            var square = new System.Collections.Generic.Dictionary<MetricType, double>
            {
                { MetricType.ANGLE, 90 }, { MetricType.MAX_ANGLE, 90 }, { MetricType.MIN_ANGLE, 90 }, { MetricType.SHAPE, 1 },
                { MetricType.AREA, 1 }, { MetricType.ASPECT_RATIO, 1 }, { MetricType.SCALED_JACOBIAN, 1 }, { MetricType.WARPING, 0 },
                { MetricType.QUAD_AREA, 1 }, { MetricType.QUAD_ASPECT_RATIO, 1 }, { MetricType.QUAD_CONDITION, 1 },
                { MetricType.QUAD_DISTORTION, 1 }, { MetricType.QUAD_EDGE_RATIO, 1 }, { MetricType.QUAD_JACOBIAN, 1 },
                { MetricType.QUAD_SCALED_JACOBIAN, 1 }, { MetricType.QUAD_MAX_EDGE_RATIO, 1 }, { MetricType.QUAD_ODDY, 0 },
                { MetricType.QUAD_RADIUS_RATIO, 11.3137085 }, { MetricType.QUAD_SHAPE, 1 }, { MetricType.QUAD_SHEAR, 1 },
                { MetricType.QUAD_SKEW, 1 }, { MetricType.QUAD_STRETCH, 1 },
            };
            // Right isosceles triangle with legs of 1: area 0.5, angles 45 and 90, longest to
            // shortest edge √2.
            var triangle = new System.Collections.Generic.Dictionary<MetricType, double>
            {
                { MetricType.ANGLE, 45 }, { MetricType.MAX_ANGLE, 90 }, { MetricType.MIN_ANGLE, 45 }, { MetricType.SHAPE, 0.8660254 },
                { MetricType.AREA, 0.5 }, { MetricType.ASPECT_RATIO, 1.3938469 }, { MetricType.SCALED_JACOBIAN, 0.8164966 },
                { MetricType.WARPING, 0 }, { MetricType.TRI_AREA, 0.5 }, { MetricType.TRI_ASPECT_RATIO, 1.3938469 },
                { MetricType.TRI_ASPECT_FROBENIUS, 1.1547005 }, { MetricType.TRI_CONDITION, 1.1547005 },
                { MetricType.TRI_EDGE_RATIO, 1.4142136 }, { MetricType.TRI_SCALED_JACOBIAN, 0.8164966 },
                { MetricType.TRI_RADIUS_RATIO, 1.2071068 }, { MetricType.TRI_SHAPE, 0.8660254 },
            };
            using (new Engine())
            {
                // Every MetricType is checked, so an enum member missing from the matching
                // dictionary makes the lookup throw.
                foreach (MetricType t in Enum.GetValues(typeof(MetricType)))
                {
                    IMetric m = MetricFactory.GetMetric(t);
                    Assert.Equal(t, m.Type);
                    // A metric not meant for quads must refuse a quad with ArgumentException.
                    if (t.IsForType(TypeofElement.QUAD))
                        Near(square[t], Quad(0, 0, 1, 0, 1, 1, 0, 1).GetQuality(m));
                    else
                        Assert.Throws<ArgumentException>(() => m.Value(Quad(0, 0, 1, 0, 1, 1, 0, 1)));
                    if (t.IsForType(TypeofElement.TRI))
                        Near(triangle[t], Tri(0, 0, 1, 0, 0, 1).GetQuality(m));
                }
                IMetric area = MetricFactory.GetMetric(MetricType.QUAD_AREA);
                Limits allowable = new Limits(0.9, 1.1), warning = new Limits(0.5, 1.5);
                // Area 1 lies inside the allowable range 0.9..1.1.
                Assert.Equal(MetricStatus.OK, area.GetStatus(Quad(0, 0, 1, 0, 1, 1, 0, 1), allowable, warning));
                // Area 1.3 misses the allowable range but stays inside the warning range 0.5..1.5.
                Assert.Equal(MetricStatus.WARNING, area.GetStatus(Quad(0, 0, 1, 0, 1, 1.3, 0, 1.3), allowable, warning));
                // Area 2 lies outside both ranges.
                Assert.Equal(MetricStatus.FAILED, area.GetStatus(Quad(0, 0, 2, 0, 2, 1, 0, 1), allowable, warning));
                // A 2 by 1 rectangle: longest edge over shortest is 2.
                Near(2, Quad(0, 0, 2, 0, 2, 1, 0, 1).GetQuality(MetricFactory.GetMetric(MetricType.QUAD_MAX_EDGE_RATIO)));
                // a shape of 1 is best, so the worst shapes are the small ones, as for SHAPE
                Assert.Equal(MetricSortedMethod.MIN, MetricType.TRI_SHAPE.GetSortingMethod());
                Assert.Equal(MetricSortedMethod.MIN, MetricType.QUAD_SHAPE.GetSortingMethod());
            }
        }

        /// <summary>FEM model M1 (four nodes) with object P1: a quad and a triangle.</summary>
        private static IFEMModel FemModel()
        {
            // Stored only once; later calls just make M1 active again.
            if (NDescription.Find("FEMMODEL*M1") == null)
            {
                NDescription model = NDescription.Create("FEMMODEL*M1");
                // Four nodes as x, y, z triples: (0, 0, 0), (1, 0, 0), (1, 1, 0), (0, 1, 0).
                model.CreateDoubleRecord(600).Values = new[] { 0.0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0 };
                model.CreateStringRecord(201).Values = new[] { "P1" };
                // Node lists separated by -1: 1 2 3 4 makes the quad and 1 2 3 the triangle,
                // numbered 1 and 2.
                NDescription.Create("FEMOBJ*P1").CreateInt32Record(400).Values = new[] { -1, 1, 2, 3, 4, -1, 1, 2, 3, -1 };
            }
            // Makes M1 the active model before the FEM manager is read.
            FEM.GetModel("M1");
            return Ship().SteelManager.FemManager.FEMModel;
        }

        [Fact]
        public void FemModelNodesObjectsAndElements()
        {
            using (new Engine())
            {
                // After an unknown model is activated there is no active model, and FEMModel
                // throws.
                FEM.GetModel("NONE");
                var none = Assert.Throws<SoldemexRuntimeException>(() => Ship().SteelManager.FemManager.FEMModel);
                Assert.Equal("No active FEM model", none.Message);
                IFEMModel model = FemModel();
                // Nodes are indexed from 1, so slot 0 stays null and four nodes give a count of 5.
                Assert.Null(model.Nodes[0]);
                Assert.Equal(5, model.Nodes.Count);
                Near(1, model.Nodes[3].Location().Y);
                Assert.Equal(new[] { "P1" }, model.FEMObjects.Select(o => o.Name).ToArray());
                // An empty selection counts every object.
                Assert.Empty(Ship().SteelManager.FemManager.Selection);
                var selection = (NStringRecord)NDescription.Find("FEM*SELECTION").GetRecordByNumber(1);
                // Selecting an object that does not exist hides P1; the finally block empties the
                // selection for the calls that follow.
                selection.Values = new[] { "P9" };
                try
                {
                    Assert.Empty(model.FEMObjects);
                }
                finally
                {
                    selection.Values = new string[0];
                }
                Assert.Equal(new[] { "P1" }, model.FEMObjects.Select(o => o.Name).ToArray());
                GartaVia.Steel.Fem.IElement[] e = model.Elements.ToArray();
                Assert.Equal(2, e.Length);
                Assert.IsType<NQuadElement>(e[0]);
                // The quad is the node list before the first inner -1.
                Assert.Equal(new[] { 1, 2, 3, 4 }, e[0].Nodes.Select(n => n.Number).ToArray());
                Assert.Equal(TypeofElement.TRI, e[1].Type);
                Assert.Equal(2, e[1].Number);
                Assert.Equal(new[] { 1, 2, 3 }, e[1].Nodes.Select(n => n.Number).ToArray());
                // ElementMap finds elements by number.
                Assert.Equal(TypeofElement.TRI, model.ElementMap.Get(2).Type);

                // the model is kept until a FEM table changes
                IFEMManager fm = Ship().SteelManager.FemManager;
                IFEMModel kept = fm.FEMModel;
                Assert.Same(kept, fm.FEMModel);
                // Creating FEMDEF*CHANGE drops the kept model; the check comes after M2 is
                // activated.
                NTable change = NTable.Create("FEMDEF*CHANGE");
                change.Columns.Add("ID", NColumnType.String);
                change.Rows.Add("A");
                change.Dispose();
                // an element of two nodes is refused, not left out
                NDescription m2 = NDescription.Create("FEMMODEL*M2");
                m2.CreateDoubleRecord(600).Values = new[] { 0.0, 0, 0, 1, 0, 0 };
                m2.CreateStringRecord(201).Values = new[] { "P2" };
                // Element list 1 2 has only two nodes.
                NDescription.Create("FEMOBJ*P2").CreateInt32Record(400).Values = new[] { -1, 1, 2, -1 };
                FEM.GetModel("M2");
                // Reading Elements throws instead of skipping the two-node element.
                Assert.Throws<SoldemexRuntimeException>(() => fm.FEMModel.Elements);
                Assert.NotSame(kept, fm.FEMModel);
            }
        }

        [Fact]
        public void MeshEvaluationAndStatistics()
        {
            using (new Engine())
            {
                IFEMModel model = FemModel();
                var evaluator = new MeshEvaluator(MetricType.AREA, model);
                // Area 1 for the unit square and 0.5 for the half triangle.
                Assert.Equal(new[] { 1.0, 0.5 }, evaluator.Values.ToArray());
                // (1 + 0.5) / 2 = 0.75.
                Near(0.75, evaluator.Evaluate(BasicSetting.All.First(b => b.Name == "AVERAGE")));
                // QUAD_AREA skips the triangle.
                Assert.Equal(new[] { 1.0 }, new MeshEvaluator(MetricType.QUAD_AREA, model).Values.ToArray());
                Assert.Equal(0, new MeshEvaluator(MetricType.QUAD_AREA, model).GetFailed(new Limits(0.9, 1.1)));
                // The decorator exposes only the quad.
                var quads = new ElementMaskDecorator(model, TypeofElement.QUAD);
                Assert.Equal(1, quads.Elements.Count);
                // Area 1 lies above the upper limit 0.9 and counts as failed.
                Assert.Equal(1, new MeshEvaluator(MetricType.AREA, quads).GetFailed(new Limits(0, 0.9)));
                // 1.0 is OK; 0.5 misses 0.9..1.1 but lies inside 0.4..1.5, which makes it a
                // warning.
                var byStatus = new MeshEvaluator(MetricType.AREA, model).GetElementByStatus(new Limits(0.9, 1.1), new Limits(0.4, 1.5));
                Assert.Equal(1, byStatus.Get(MetricStatus.OK).Count);
                Assert.Equal(1, byStatus.Get(MetricStatus.WARNING).Count);
                Assert.Equal(0, byStatus.Get(MetricStatus.FAILED).Count);

                // Two buckets over the range 0.5..1 are 0.25 wide, centred at 0.625 and 0.875, and
                // each holds one of the two values, or 50 percent.
                var buckets = new MeshStatistics(model, MetricType.AREA).GetValues(2).ToArray();
                Near(0.625, buckets[0][0]);
                Near(50, buckets[0][1]);
                Near(0.875, buckets[1][0]);
                Near(50, buckets[1][1]);
                // Zero buckets throws; the exception type is left open.
                Assert.ThrowsAny<Exception>(() => new MeshStatistics(model, MetricType.AREA).GetValues(0));
            }
        }

        [Fact]
        public void ChildObjectsOfAMainObject()
        {
            using (new Engine())
            {
                IMainObject deck = Model().GetMainObjectByName("DECK1");
                IStiffener s1 = deck.GetStiffener("S:1/DECK1");
                Assert.Equal(new[] { "S:1/DECK1", "S:2/DECK1" }, deck.GetStiffeners("").Select(s => s.ID).ToArray());
                // GetStiffeners returns the same cached object that GetStiffener gave.
                Assert.Same(s1, deck.GetStiffeners("")[0]);
                // x = 7 lies inside S:2 (x 6..9) only.
                Assert.Equal(new[] { "S:2/DECK1" }, deck.GetStiffeners(Plane.GetXNormalInstance(7), "").Select(s => s.ID).ToArray());
                // The box x -1..5.5 holds S:1 (0..5) but not S:2.
                Assert.Equal(new[] { "S:1/DECK1" }, deck.GetStiffeners(new Box(-1, 5.5, -1, 1, 9, 11), "").Select(s => s.ID).ToArray());
                Assert.Null(deck.GetStiffener("S:9/DECK1"));
                // The point lies inside S:2's box, within the 0.01 tolerance.
                Assert.Equal(new[] { "S:2/DECK1" }, deck.GetStiffenersByPoint(new Point3D(7, 0.05, 10.05), 0.01).Select(s => s.ID).ToArray());
                // x = 5.5 lies in the gap between S:1 and S:2.
                Assert.Empty(deck.GetStiffenersByPoint(new Point3D(5.5, 0.05, 10.05), 0.01));
                // z = 10.01 lies within P:1's range 10..10.02.
                Assert.Equal(new[] { "P:1/DECK1" }, deck.GetPlates(Plane.GetZNormalInstance(10.01)).Select(p => p.ID).ToArray());
                Assert.Empty(deck.GetPlates(new Box(30, 40, -1, 1, 9, 11)));
                Assert.Same(deck.GetPlate("P:1/DECK1"), deck.GetPlates("")[0]);
                Assert.Equal("O:1/DECK1", deck.GetOpenings("").Single().ID);
                Assert.Equal("V:1/DECK1", deck.GetSeams("").Single().ID);
                Assert.Equal("C:1/DECK1", ((GartaVia.Steel.Legacy.NMainObject)deck).GetCutouts("").Single().ID);
                Assert.Equal("C:1/DECK1", deck.GetCutout(s1).ID);
                // No cutout names S:2 in STID/P.
                Assert.Null(deck.GetCutout(deck.GetStiffener("S:2/DECK1")));
                Assert.Equal(new[] { "B:1/DECK1", "B:2/DECK1" }, deck.GetBrackets("").Select(b => b.ID).ToArray());
                Assert.Equal(new[] { "B:2/DECK1" }, deck.GetBrackets("GEOMT=3").Select(b => b.ID).ToArray());

                // two plates on one main object: each panel between the seams goes to the plate that holds it
                IMainObject deck6 = Model().GetMainObjectByName("DECK6");
                // P:2 spans x 2.5..6 and y 0..3: 3.5 × 3 = 10.5.
                Near(10.5, deck6.GetPlate("P:2/DECK6").SeamBoundPanels.Single().Area.Value);
                Assert.Equal(new[] { 0.01, 0.012 }, deck6.SubPlates.Select(p => p.Plate.Thickness).ToArray());
            }
        }

        [Fact]
        public void AttributesOfSteelObjects()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IMainObject deck = m.GetMainObjectByName("DECK1");
                IPlate p = deck.GetPlate("P:1/DECK1");
                Assert.Equal(0.012, p.Thickness);
                Assert.Equal(100, p.Area.Value);
                Assert.Equal(9.42, p.Weight.Value);
                Assert.Equal("mild", p.Material.Description);
                Assert.Equal(10, p.CG.X);
                Assert.Equal(SteelObjectType.PLATE, p.ObjectType);

                IStiffener s = (IStiffener)m.GetSteelObject("S:1/DECK1");
                Assert.Equal(5.0, s.Length.Value);
                Assert.Equal(Soldemex.Util.Measure.Unit.METRE, s.Length.Unit);
                Assert.Equal(0.39, s.Weight.Value);
                Assert.Equal(Axis.X, s.Axis);
                Assert.Equal("FB*100*10", s.Profile.ProfileId);
                // PSIDE/A and PSIDE/I, stored as -2.0 and 1.0, read back as MINUS_Y and OUTSIDE.
                Assert.Equal(StiffenerASide.MINUS_Y, s.ASide);
                Assert.Equal(StiffenerISide.OUTSIDE, s.ISide);
                Assert.Equal(SteelObjectType.STIFFENER, s.ObjectType);
                Assert.True(s.FacePlate);
                Assert.Contains("PROFILE", s.AvailableQuantities.Select(q => q.Symbol));
                // HasQuantity reports what the description holds: PROFILE yes, PLTH no.
                Assert.True(((GartaVia.Steel.Legacy.NSteelObject)s).HasQuantity("PROFILE"));
                Assert.False(((GartaVia.Steel.Legacy.NSteelObject)s).HasQuantity("PLTH"));
                // NODE1 BHD2 becomes the lower connection; no upper connection is stored.
                Assert.Same(m.GetMainObjectByName("BHD2"), s.ConnectionsLower);
                Assert.Null(s.ConnectionsUpper);
                IStiffener s2 = deck.GetStiffener("S:2/DECK1");
                Assert.False(s2.FacePlate);
                // S:2 has no MAT, so STDEF*D1 maps its ID L2 to AH36.
                Assert.Equal("high tensile", s2.Material.Description);
                Assert.Equal(new[] { "O:1/DECK1" }, p.Openings.Select(x => x.ID).ToArray());

                IOpening o = deck.GetOpening("O:1/DECK1");
                Assert.Equal(0.5, o.Area);
                Assert.Equal(3, o.Location.X);
                Near(o.NormalVector, 0, 0, 1);
                ISeam v = deck.GetSeams("").Single();
                Assert.Equal("BUTT", v.SeamType);
                Assert.Equal(10, v.WeldingLength);
                ICutout c = deck.GetCutout("C:1/DECK1");
                // STID/P resolves to the same cached S:1.
                Assert.Same(s, c.GenStiffener);
                Assert.Equal(30, c.Angle);

                IBracket b = deck.GetBrackets("GEOMT=1").Single();
                Assert.Equal("G2X3", b.ShortId);
                Assert.Equal(new[] { 1.0, 2.0 }, b.Parameters);
                Assert.Equal(0.05, b.Area);
                var docking = (IDockingBracket)deck.GetBrackets("GEOMT=3").Single();
                Assert.Equal("", docking.BracketName);
                Assert.Same(s, docking.LimitingStiffener1);
                Assert.Same(deck.GetStiffener("S:2/DECK1"), docking.LimitingStiffener2);
                Assert.Equal(new[] { "DECK1", "BHD2" }, docking.Neighbours.Select(x => x.Name).ToArray());
            }
        }

        [Fact]
        public void PanelsOfAMainObjectAndTheirEdges()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IMainObject deck = m.GetMainObjectByName("DECK1");
                IStiffenerBoundPanel p = deck.StiffenerBoundPanels.Single();
                // DECK1's surface is the rectangle 0..2 by 0..1 at z 10, so the area is 2.
                Near(2, p.Area.Value);
                Assert.StartsWith("DECK1/", p.ID);
                Assert.Same(p, deck.GetStiffenerBoundPanel(new Point3D(1.5, 0.5, 10)));
                // x = 5 lies outside that rectangle.
                Assert.Null(deck.GetStiffenerBoundPanel(new Point3D(5, 0.5, 10)));
                INeighbourBoundPanel n = deck.NeighbourBoundPanels.Single();
                Near(2, n.Area.Value);
                ISeamBoundPanel sb = deck.SeamBoundPanels.Single();
                Assert.Same(deck.GetPlate("P:1/DECK1"), sb.Plate);
                // Thickness and material come from P:1.
                Assert.Equal(0.012, sb.Thickness);
                Assert.Equal("mild", sb.Material.Description);
                Assert.Same(sb, deck.GetSeamBoundPanel(new Point3D(1.5, 0.5, 10)));
                Assert.Same(deck.GetPlate("P:1/DECK1"), deck.GetPlate(new Point3D(1.5, 0.5, 10)));
                Assert.Same(deck.GetPlate("P:1/DECK1"), deck.SubPlates.Single().Plate);
                // the zero-length segment inside the first side does not start a side of its own
                Assert.Equal(new[] { 2.0, 1, 2, 1 }, p.Edges.Select(e => e.Length).ToArray());
                Assert.Equal(new Point3D(1, 0, 10), p.Edges[0].MidPointOfChord);
                // its segments joined into one curve: the middle of that side, and a plane across its second segment
                Assert.Equal(new Point3D(1, 0, 10), p.Edges[0].MidPoint);
                // The cut meets the bottom side and the top side from (2, 1) to (0, 1).
                Assert.Equal(2, p.GetEdges(Plane.GetXNormalInstance(1.5)).Count);

                // the last side continues into the first one: both become one edge
                IPanel q = m.GetMainObjectByName("BHD2").StiffenerBoundPanels.Single();
                Assert.Equal(new[] { 2.0, 1, 2, 1 }, q.Edges.Select(e => e.Length).ToArray());
                // The merged side runs from (12, 0, 0) to (12, 2, 0), with its chord midpoint at
                // (12, 1, 0).
                Assert.Equal(new Point3D(12, 1, 0), q.Edges[0].MidPointOfChord);
                // y = 1 cuts the two sides that run along y at z 0 and z 1.
                Assert.Equal(2, q.GetEdges(Plane.GetYNormalInstance(1)).Count);

                // a panel of one side keeps that side once
                IPanel line = m.GetMainObjectByName("LINE3").NeighbourBoundPanels.Single();
                Assert.Equal(new[] { 2.0 }, line.Edges.Select(e => e.Length).ToArray());
                // BHD2 lies in the plane x = 12, so its normal is along x in either sense.
                Assert.Equal(1, Math.Abs(q.Normal.Nx), 6);
                Assert.Equal(2, q.BoundingBox.YLimits.Max, 6);

                // DECK4: the stiffener-bound element of 0.00016 m2 gives no panel; of the seam-bound ones
                // 0.0001 and 0.00016 m2 are dropped and 0.03 m2 is kept inside its stiffener-bound panel
                IMainObject deck4 = m.GetMainObjectByName("DECK4");
                // Strips 0..1, 1..2 and 2..3.99992 give 2, 2 and 3.99984; the strip 3.99992..4
                // gives 0.00016.
                Assert.Equal(new[] { 2, 2, 3.99984 }, Areas(deck4.StiffenerBoundPanels));
                // 0.01505 − 0.00005 = 0.015 wide gives 0.03, and 1 − 0.01505 = 0.98495 wide gives
                // 1.9699.
                Assert.Equal(new[] { 0.03, 1.9699, 2, 3.99984 }, Areas(deck4.SeamBoundPanels));
                // The box x 1.5..2.5 reaches the panels on both sides of the web at x = 2.
                Assert.Equal(new[] { 2, 3.99984 }, Areas(deck4.GetStiffenerBoundPanels(new Box(1.5, 2.5, -1, 3, 19, 21))));
                Assert.Equal(new[] { 2.0 }, Areas(deck4.GetStiffenerBoundPanels(Plane.GetXNormalInstance(1.5))));
                Assert.Equal(new[] { 4.0, 4 }, Areas(deck4.NeighbourBoundPanels));

                // a flat panel has an infinite radius, and no section at a plane that misses it; its section at
                // a plane of any direction, its compartments on either side
                IStiffenerBoundPanel left = deck4.GetStiffenerBoundPanel(new Point3D(0.5, 1, 20));
                // The plane y = 1 crosses the strip x 0..1.
                Assert.True(double.IsPositiveInfinity(left.GetRadius(Plane.GetYNormalInstance(1)).Value));
                // x = 3 misses the strip, and the call throws rather than returning null.
                Assert.Throws<SoldemexRuntimeException>(() => left.GetRadius(Plane.GetXNormalInstance(3)));
                // The plane x + y = 1.5 cuts the strip from (0, 1.5) to (1, 0.5), a length of √2.
                Near(Math.Sqrt(2), left.GetSection(Plane.GetInstance(new Point3D(0.5, 1, 20), new Vector3D(1, 1, 0))).Length());
                Near(1, left.GetSection(Plane.GetYNormalInstance(1)).Length());
                // The compartments come from this arrangement; the finally block clears it for the
                // calls that follow.
                napaapi_stub_SetArrangement("ARR*STEEL", "R*UP,R*LOW");
                try
                {
                    Assert.Equal(new[] { "R*UP", "R*LOW" }, left.AdjacentCompartments.Select(c => c.Name).ToArray());
                }
                finally
                {
                    napaapi_stub_ClearArrangements();
                }
            }
        }

        /// <summary>
        /// Rounding to six places and sorting ascending keeps the comparisons free of panel order
        /// and tiny floating errors, so 3.99984 can be asserted exactly.
        /// </summary>
        private static double[] Areas<T>(System.Collections.Generic.IEnumerable<T> panels) where T : IPanel
        {
            return panels.Select(p => Math.Round(p.Area.Value, 6)).OrderBy(a => a).ToArray();
        }

        [Fact]
        public void StiffenerGeometryAlongItsTrace()
        {
            using (new Engine())
            {
                IStiffener s = Model().GetMainObjectByName("DECK1").GetStiffener("S:1/DECK1");
                // the host is asked at the middle parameter of the stiffener, (2 + 4) / 2
                Assert.Equal(30, s.AngleAtMidpoint.Value, 6);
                Assert.Equal(Soldemex.Util.Measure.Unit.Degree, s.AngleAtMidpoint.Unit);
                // The stiffener covers the trace points from x = 1 to x = 3.
                Assert.Equal(new Point3D(1, 0, 10), s.StartPoint);
                Assert.Equal(new Point3D(3, 0, 10), s.EndPoint);
                Assert.Equal(new Point3D(2, 0, 10), s.MiddlePoint);
                // x = 2.5 falls inside x 1..3; WEB was stored as (0, 0, 1) and FLANGE as (0, 1,
                // 0).
                Near(s.GetDirectionOfWeb(Plane.GetXNormalInstance(2.5)), 0, 0, 1);
                Near(s.GetDirectionOfFlange(Plane.GetXNormalInstance(2.5)), 0, 1, 0);
                // x = 8 lies past the end at x = 3, so the flange direction query throws.
                Assert.Throws<SoldemexRuntimeException>(() => s.GetDirectionOfFlange(Plane.GetXNormalInstance(8)));

                // the panels left and right of a stiffener at a plane across it
                IStiffener s4 = Model().GetMainObjectByName("DECK4").GetStiffener("S:1/DECK4");
                Plane across = Plane.GetYNormalInstance(1);
                // Across S:1/DECK4 at x = 1 the left panel is the strip 0..1 and the right one
                // 1..2.
                Assert.Equal(0, s4.GetStiffenerBoundPanelLeft(across).BoundingBox.XLimits.Min);
                Assert.Equal(2, s4.GetStiffenerBoundPanelRight(across).BoundingBox.XLimits.Max);
                // Seam-bound panels: 0.01505..1 on the left (1.9699) and 1..2 on the right (2).
                Near(1.9699, s4.GetSeamBoundPanelLeft(across).Area.Value);
                Near(2, s4.GetSeamBoundPanelRight(across).Area.Value);
                // y = 3 lies beyond DECK4's width of 2; the result is null, not an exception.
                Assert.Null(s4.GetStiffenerBoundPanelLeft(Plane.GetYNormalInstance(3)));
                Assert.Equal(new[] { "S:1/DECK4", "S:2/DECK4" }, Model().GetMainObjectByName("DECK4").GetPlate("P:1/DECK4").Stiffeners.Select(x => x.ID).ToArray());
            }
        }

        [Fact]
        public void BeamsOfAMainObject()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                var beams = m.GetMainObjectByName("DECK1").GetBeams(new BeamControl());
                // Two beams, one per span in record 320.
                Assert.Equal(2, beams.Count);
                Assert.Equal(4.0, ((GartaVia.Geometry.Legacy.NBeam)beams[1]).Span.Value);
                Assert.Equal(new Point3D(6, 2, 10), ((GartaVia.Geometry.Legacy.NBeam)beams[1]).StartPoint);
                Assert.Equal(new[] { "BHD2" }, beams[0].Connections.Select(c => c.Name).ToArray());
                // BHD2 has no UNSSPAN description and gives an empty list.
                Assert.Empty(m.GetMainObjectByName("BHD2").GetBeams(new BeamControl()));

                // the stiffeners within a beam's contour, and the panels of the object it meets beside it
                IMainObject web = m.GetMainObjectByName("WEB5");
                ISteelBeam frame = web.GetBeams(new BeamControl()).Single();
                Assert.Equal(new[] { "S:1/WEB5" }, frame.Stiffeners.Select(s => s.ID).ToArray());
                Assert.IsType<GartaVia.Steel.Legacy.NPartialStiffener>(frame.FacePlate);
                // The beam's own list leaves the main object's stiffeners unchanged.
                Assert.Equal(2, web.GetStiffeners("").Count);
                // DECK4's stiffener-bound panels 1..2 and 2..3.99992 lie against the web at x = 2.
                Assert.Equal(new[] { 2, 3.99984 }, Areas(frame.AttachedPanels));
            }
        }

        [Fact]
        public void TopologyAtAPlaneAndLimitedModels()
        {
            using (new Engine())
            {
                IProjectVersion pv = Ship();
                ISteelModel m = pv.SteelManager.GetModelByName("STR*STEEL");
                // Topology at x = 10 with stiffeners added; the test fixes the count at four
                // items.
                ITopology t = m.GetTopology(Plane.GetXNormalInstance(10), ObjectsToAdd.STIFFENERS);
                Assert.Equal(4, t.Select("", "").Count());
                // Oblique planes are refused here as well.
                Assert.Throws<ArgumentException>(() => m.GetTopology(Plane.GetInstance(new Point3D(0, 0, 0), new Vector3D(1, 1, 0)), ObjectsToAdd.NONE));

                ISteelModelLimited lim = m.GetLimitedModel(new Box(1.2, 3.45, -1, 1, 9, 11));
                // Limited models are cached by box.
                Assert.Same(lim, m.GetLimitedModel(new Box(1.2, 3.45, -1, 1, 9, 11)));
                IMainObject deck = lim.GetMainObjects("").Single();
                Assert.IsAssignableFrom<IMainObjectLimited>(deck);
                // The box x 1.2..3.45 meets only DECK1's surface, and its plate P:1 comes with it.
                Assert.Equal("P:1/DECK1", deck.GetPlates("").Single().ID);
                // DECK1 is selected for the box, but its surface lies outside: no main object, no null
                Assert.Empty(m.GetLimitedModel(new Box(14, 16, -1, 1, 9, 11)).GetMainObjects(""));
                // A lookup on the empty limited model gives null.
                Assert.Null(m.GetLimitedModel(new Box(14, 16, -1, 1, 9, 11)).GetSteelObject("P:1/DECK1"));
                // the limits reach the host with decimal points under any culture
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // de-DE writes decimals with a comma; the culture is restored in finally so the
                // change does not leak to other code on this thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try
                {
                    Assert.Empty(m.GetMainObjects(new Box(100.5, 101.5, -1, 1, 9, 11), ""));
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }

                // a change of a steel table resets the limited main objects with all they cache
                IStiffener s = deck.GetStiffener("S:1/DECK1");
                // Limited main objects cache their stiffeners.
                Assert.Same(s, deck.GetStiffener("S:1/DECK1"));
                // Creating STR*LIMITS is the change that resets them.
                NTable change = NTable.Create("STR*LIMITS");
                change.Columns.Add("ID", NColumnType.String);
                change.Rows.Add("A");
                change.Dispose();
                Assert.NotSame(s, deck.GetStiffener("S:1/DECK1"));
            }
        }

        [Fact]
        public void CrossSectionOfAStiffener()
        {
            using (new Engine())
            {
                IStiffener s = Model().GetMainObjectByName("DECK1").GetStiffener("S:1/DECK1");
                // S:1's CSPROP equals row two of the constructor test: 3 ∓ √2 and ½·atan(2 / 2) =
                // π/8.
                CrossSectionProperties cs = s.CrossSectionProperties;
                Assert.Equal(12, cs.SectionArea);
                Near(1.5857864, cs.MomentOfInertiaMin);
                Near(4.4142136, cs.MomentOfInertiaMax);
                Near(Math.PI / 8, cs.AngleOfPrincipalAxis);
                Assert.Equal(Soldemex.Util.Measure.Unit.CENTIMETER_4, cs.Unit);
            }
        }
    }
}
