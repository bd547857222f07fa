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
    public class SteelTests
    {
        [DllImport("napaapi")]
        private static extern void napaapi_stub_AddProject(string name, string path, string versions);

        /// <summary>
        /// Opens project SHIP through the program and stores, once, the steel model the stand-in
        /// answers from: main objects DECK1 and BHD2 with their children, tables and common area.
        /// </summary>
        private static IProjectVersion Ship()
        {
            napaapi_stub_AddProject("SHIP", "/tmp/SHIP", "A");
            IProjectVersion pv = new GartaVia.Project.Legacy.NProject("SHIP").DefaultVersion;
            pv.OpenVer();
            if (NDescription.Find("STR*STEEL") != null)
                return pv;
            NDescription.Create("STR*STEEL").CreateStringRecord(1).Values = new[] { "DECK1", "BHD2" };
            Store("ST*COMMON", "CURRENT/M", "STMAT", "CURRENT/P", "STPROF", "STPDEL", "*");
            Store("ST:DECK1", "ORNT", "Z", "STYPE", "DECK", "MAT", "AH36", "XMIN", 0.0, "XMAX", 20.0, "YMIN", -5.0,
                "YMAX", 5.0, "ZMIN", 10.0, "ZMAX", 10.02, "CONN/BHD2", new[] { 0, 5 });
            Store("ST:BHD2", "ORNT", "y", "XMIN", 12.0, "XMAX", 12.02, "YMIN", -5.0, "YMAX", 5.0, "ZMIN", 0.0, "ZMAX", 10.0,
                "CONN/DECK1", new[] { 2, 150 });
            Store("ST:S:1/DECK1", "XMIN", 0.0, "XMAX", 5.0, "YMIN", 0.0, "YMAX", 0.1, "ZMIN", 10.0, "ZMAX", 10.1,
                "L", 5.0, "MAT", "S235", "PROFILE", "FB100X10", "PSIDE/A", -2.0, "PSIDE/I", 1.0);
            Store("ST:S:2/DECK1", "XMIN", 6.0, "XMAX", 9.0, "YMIN", 0.0, "YMAX", 0.1, "ZMIN", 10.0, "ZMAX", 10.1);
            Store("ST:B:1/DECK1", "GEOMT", 1, "BRID", "G2X3*1.0*2.0");
            Store("ST:B:2/DECK1", "GEOMT", 3);
            Store("ST:FB*100*10", "CSPROP", new[] { 0, 0.05, 24, 4, 2, 0 });
            Table("STMAT", new[] { "MAT", "RHO", "DES" }, "S235", 7.85, "mild", "AH36", 7.80, "high tensile");
            Table("STPROF", new[] { "NAME", "PROFID" }, "HP200X10", "HP*200*10", "FB100X10", "FB*100*10");
            Table("STT*STD", new[] { "STYPE", "DES", "TGH" }, "DECK", "deck plating", "WT");
            return pv;
        }

        /// <summary>Stores a description holding each quantity (symbol, value) under its record number.</summary>
        private static void Store(string name, params object[] qv)
        {
            NDescription d = NDescription.Create(name);
            for (int i = 0; i < qv.Length; i += 2)
            {
                int nr = ADExt.GetRecordNumberOfQuantity((string)qv[i]);
                object v = qv[i + 1];
                if (v is string) d.CreateStringRecord(nr).Value = (string)v;
                else if (v is int) d.CreateInt32Record(nr).Value = (int)v;
                else if (v is int[]) d.CreateInt32Record(nr).Values = (int[])v;
                else if (v is double[]) d.CreateDoubleRecord(nr).Values = (double[])v;
                else d.CreateDoubleRecord(nr).Value = (double)v;
            }
        }

        /// <summary>A table keyed by its first column; a column is text when its first value is.</summary>
        private static void Table(string name, string[] columns, params object[] cells)
        {
            NTable t = NTable.Create(name);
            for (int c = 0; c < columns.Length; c++)
                t.Columns.Add(columns[c], cells[c] is string ? NColumnType.String : NColumnType.Double);
            t.Columns.KeyName = columns[0];
            for (int i = 0; i < cells.Length; i += columns.Length)
                t.Rows.Add(cells.Skip(i).Take(columns.Length).ToArray());
        }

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
                ISteelModel m = sm.GetModelByName("str*steel");
                Assert.Equal("STR*STEEL", m.ModelName);
                Assert.Same(m, sm.GetModelByName("STR*STEEL"));
                Assert.Same(m, sm.DefaultModel);
                Assert.Null(sm.GetModelByName("STR*NONE"));

                NTable t = NTable.Create("STR*PARTS");
                t.Columns.Add("ID", NColumnType.String);
                t.Rows.Add("A");
                t.Dispose();
                Assert.NotSame(m, sm.GetModelByName("STR*STEEL"));
            }
        }

        [Fact]
        public void MainObjectsByNameCriteriaBoxAndPlane()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IMainObject deck = m.GetMainObjectByName("DECK1");
                Assert.Equal(new[] { "DECK1", "BHD2" }, m.GetMainObjects("").Select(o => o.Name).ToArray());
                Assert.Equal(new[] { "DECK1" }, m.GetMainObjects("ORNT=Z").Select(o => o.Name).ToArray());
                Assert.Equal(new[] { deck }, m.GetMainObjects(Plane.GetXNormalInstance(10), "").ToArray());
                Assert.Equal(new[] { "BHD2" }, m.GetMainObjects(new Box(11, 13, -1, 1, 1, 9), "").Select(o => o.Name).ToArray());
                Assert.Throws<ArgumentException>(() => m.GetMainObjects(Plane.GetInstance(new Point3D(0, 0, 0), new Vector3D(1, 1, 0)), ""));
                Assert.Same(deck, m.GetRelatedMainObject("S:5/DECK1"));
                Assert.Same(deck, m.GetSteelObject("DECK1"));
                Assert.Null(m.GetMainObjectByName("NONE"));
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
                Assert.Equal("high tensile", deck.Material.Description);
                Assert.Equal("WT", deck.StructureType.Tightness);
                ConnectionType c = deck.GetConnectionType(bhd);
                Assert.Equal(ConnectionType.Side.INTERSECTS, c.GetSide());
                Assert.Equal(ConnectionType.Boundary.OUTER_BOUNDARY, c.BoundaryType);
                c = bhd.GetConnectionType(deck);
                Assert.Equal(ConnectionType.Side.SAME_PLANE, c.GetSide());
                Assert.Equal(ConnectionType.Boundary.INNER_BOUNDARY, c.BoundaryType);
                Assert.Equal(ConnectionType.Side.NOT_CONNECTED, bhd.GetConnectionType(bhd).GetSide());
            }
        }

        [Fact]
        public void MaterialsAndStructureTypesFromTheirTables()
        {
            using (new Engine())
            {
                ISteelModel m = Model();
                IMaterial ah = m.GetMaterial("ah36");
                Assert.Equal("AH36", ah.Name);
                Assert.Equal(7.80, ah.Density.Value);
                Assert.Equal("high tensile", ah.Description);
                Assert.Equal("mild", m.GetMaterial("S235").Description);
                Assert.Contains("Unknown material: X", Assert.Throws<ArgumentException>(() => m.GetMaterial("X")).Message);
                Assert.Throws<SoldemexRuntimeException>(() => ah.ModulusOfElasticity);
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
                Assert.Same(p, m.GetStiffenerProfile("FB100X10"));
                Assert.Equal("FB*100*10", p.ProfileId);
                Assert.Equal(2, p.ParameterCount);
                Assert.Equal("FB", p.Id);
                Assert.Equal(new[] { 100.0, 10 }, p.Parameters);
                Assert.Contains("Profile not found, X", Assert.Throws<SoldemexRuntimeException>(() => m.GetStiffenerProfile("X")).Message);

                CrossSectionProperties cs = p.GetProperties(0, 0);
                Assert.Equal(24, cs.SectionArea);
                Assert.Equal(0.05, cs.CenterOfGravity.V, 6);
                Near(2, cs.MomentOfInertiaMin);
                Near(4, cs.MomentOfInertiaMax);
                Assert.Same(cs, p.GetProperties(0.00004, 0));
                Assert.Equal(Soldemex.Util.Measure.Unit.CENTIMETER_4, p.MomentOfInertiaU.Unit);
            }
        }
        private static NQuadElement Quad(params double[] xy)
        {
            var nodes = new INode[4];
            for (int i = 0; i < 4; i++) nodes[i] = new NNode(xy[2 * i], xy[2 * i + 1], 0, i + 1);
            return new NQuadElement(1, nodes);
        }

        private static void Near(double expected, double actual)
        {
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
            foreach (var cn in sq.CornerNormals) Near(cn, 0, 0, -1);
            Near(sq.PrincipalAxes[0], 2, 0, 0);
            Near(sq.PrincipalAxes[1], 0, -2, 0);
            Near(sq.CenterNormal, 0, 0, -4);
            Assert.Equal(new[] { 1.0, 1, 1, 1 }, sq.CornerAlphas.ToArray());
            foreach (var a in sq.CornerAngles) Near(90, a * 180 / Math.PI);
            Near(sq.Diagonals[0], 1, 1, 0);
            Near(sq.Diagonals[1], -1, 1, 0);

            var concave = Quad(0, 0, 2, 0, 2, 2, 1.5, 0.5);
            var alphas = concave.CornerAlphas.ToArray();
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
                var p = new CrossSectionProperties(0, 0.05, 24, r[0], r[1], r[2], Soldemex.Util.Measure.Unit.CENTIMETER_4);
                Near(r[3], p.MomentOfInertiaMin);
                Near(r[4], p.MomentOfInertiaMax);
                Near(r[5], p.AngleOfPrincipalAxis);
            }
            Assert.True(double.IsNaN(new CrossSectionProperties(0, 0, 1, 3, 3, 0, Soldemex.Util.Measure.Unit.CENTIMETER_4).AngleOfPrincipalAxis));
        }

        [Fact]
        public void BasicSettingsByNameOverValues()
        {
            var values = new ArrayList<double>();
            values.AddAll(new[] { 1.0, 2, 3, 4 });
            var expected = new[] { 4, 2.5, 4, 1, 1.1180340, 1.25 };
            var all = BasicSetting.All.ToArray();
            Assert.Equal(new[] { "ITEMCOUNT", "AVERAGE", "MAXIMUM", "MINIMUM", "STD_DEV", "VARIANCE" }, all.Select(b => b.Name).ToArray());
            for (int i = 0; i < all.Length; i++)
            {
                Near(expected[i], all[i].Evaluate(values));
                Assert.True(double.IsNaN(all[i].Evaluate(new ArrayList<double>())));
            }
        }
    }
}
