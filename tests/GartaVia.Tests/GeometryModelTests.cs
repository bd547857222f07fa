/*
 * Tests for geometry lookup and measurement, curves and surfaces, rooms, topology segments and
 * elements, frame and reference systems, projects with their versions, tables and variables, and
 * arrangements. Pure value tests (filters, connection codes) need no host; every other test opens
 * an Engine for its body and uses the imported napaapi functions to set what the host will report
 * before reading it back through the .NET classes. Stored geometry uses GMT-prefixed names, and
 * most tests that create curves, topologies, project versions or arrangements remove, close or
 * clear them before the engine closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Misc;
using GartaVia.Misc.Legacy;
using GartaVia.Project;
using GartaVia.Project.Legacy;
using GartaVia.Shipmodel;
using GartaVia.Referencesystem;
using GartaVia.Referencesystem.Legacy;
using GartaVia.Topology;
using GartaVia.Topology.Legacy;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;
using Soldemex.TableProcessing;
using Soldemex.TableProcessing.Legacy;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>
    /// Geometry objects, topology, reference system, ship model and projects, joined to the
    /// stand-in host. Each object is stored as the host stores it: a description of that name and
    /// type with its points in the records 1001, 1002, 1003.
    /// </summary>
    public class GeometryModelTests
    {
        /// <summary>
        /// These imports set what the host reports afterwards: the program id, the spacing of a
        /// frame system, registered projects with their comma-separated version names, arrangements
        /// with their compartment lists, and reference variables.
        /// </summary>
        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetProgramId(string id);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetFrameSpacing(int system, double spacing);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_AddProject(string name, string path, string versions);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetArrangement(string name, string compartments);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_ClearArrangements();

        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetRefVariable(string name, int type, int group, string description, string value);

        /// <summary>
        /// Writes a description of the given name and type and spreads the coordinates over records
        /// 1001, 1002 and 1003, so the numbers are read as consecutive x, y, z triples; the handle
        /// lets a test add further records.
        /// </summary>
        private static long Store(string name, int type, params double[] xyz)
        {
            long handle = DMExt.CreateDescription(name, type);
            NDescription d = new NDescription(handle);
            NDoubleRecord[] r =
            {
                d.CreateDoubleRecord(1001, 0, NRecordPosition.Last),
                d.CreateDoubleRecord(1002, 0, NRecordPosition.Last),
                d.CreateDoubleRecord(1003, 0, NRecordPosition.Last)
            };
            // Round-robin by i % 3: for Store("GMT*R1", 4, 10, 0, 0, 20, 8, 6) record 1001 gets 10
            // and 20, 1002 gets 0 and 8, and 1003 gets 0 and 6, which is the box x 10..20, y 0..8,
            // z 0..6.
            for (int i = 0; i < xyz.Length; i++)
                r[i % 3].Add(xyz[i]);
            return handle;
        }

        private static Point3D P(double x, double y, double z)
        {
            return new Point3D(x, y, z);
        }

        [Fact]
        public void FilterBecomesTheHostSelectionText()
        {
            Filter f = Filter.Create(Filter.ObjectType.STIFFENER, "L1*");
            f.AddNameRule(Filter.ObjectType.STIFFENER, "L2*");
            f.AddNameRule(Filter.ObjectType.STIFFENER, "L1*");
            // The repeated L1* rule shows up only once, and rules are joined by '|'. A filter made
            // from a type alone gives a wildcard name, and a filter with no rules gives an empty
            // string.
            Assert.Equal("S:L1*|S:L2*", FilterConverter.Convert(f));
            Assert.Equal("V:*", FilterConverter.Convert(Filter.Create(Filter.ObjectType.SEAM)));
            Assert.Equal("", FilterConverter.Convert(Filter.Create()));
        }

        [Fact]
        public void ConnectionCodesDecodeToSideAndBoundary()
        {
            // Each constructor pair is decoded into both a side and a boundary kind; the four
            // pairs give four different sides.
            ConnectionType outside = new ConnectionType(-1, 105), same = new ConnectionType(2, 0);
            ConnectionType apart = new ConnectionType(5, 50), inside = new ConnectionType(1, 100);
            Assert.Equal(ConnectionType.Side.OUTSIDE, outside.GetSide());
            Assert.Equal(ConnectionType.Boundary.INNER_BOUNDARY, outside.BoundaryType);
            Assert.Equal(ConnectionType.Side.SAME_PLANE, same.GetSide());
            Assert.Equal(ConnectionType.Boundary.NOT_BOUNDARY, same.BoundaryType);
            Assert.Equal(ConnectionType.Side.NOT_CONNECTED, apart.GetSide());
            Assert.Equal(ConnectionType.Boundary.OUTER_BOUNDARY, apart.BoundaryType);
            Assert.Equal(ConnectionType.Side.INSIDE, inside.GetSide());
            Assert.Equal(ConnectionType.Boundary.NOT_CONNECTED, inside.BoundaryType);
        }

        [Fact]
        public void ProgramIdIsReadFromTheHost()
        {
            using (new Engine())
            {
                // ProgramInfo is reached by reflection; passing true to Activator.CreateInstance
                // lets the test use a non-public constructor, and each property is read by
                // invoking the method named in m with no arguments.
                Type t = typeof(NCurve).Assembly.GetType("GartaVia.Util.ProgramInfo");
                object info = Activator.CreateInstance(t, true);
                Func<string, object> call = m => t.GetMethod(m).Invoke(info, null);
                // The same instance is read after each SetProgramId, so the values must come from
                // the host on every call rather than from the moment of construction. The id
                // splits into product name, build and release, and the release 12.3-4 gives the
                // versions 12, 3 and 4.
                napaapi_stub_SetProgramId("SOLDEMEX Release B1234 12.3-4");
                Assert.Equal("SOLDEMEX", call("ProductName"));
                Assert.Equal("B1234", call("BuildNumber"));
                Assert.Equal("12.3-4", call("Release"));
                Assert.Equal(new object[] { 12, 3, 4 }, new[] { call("MajorVersion"), call("MinorVersion"), call("PatchVersion") });
                Assert.Equal(true, call("IsReleaseProgram"));
                // An id that cannot be parsed yields "Unknown" and version 0 rather than throwing
                // an exception.
                napaapi_stub_SetProgramId("no id");
                Assert.Equal("Unknown", call("ProductName"));
                Assert.Equal(0, call("MajorVersion"));
            }
        }

        [Fact]
        public void ProgressGoesToTheHostAsEventsEndingWithTheFinish()
        {
            using (new Engine())
            {
                List<string> seen = new List<string>();
                // Records each event as its number plus, if present, its first parameter, so
                // "100012:50" means event 100012 carrying 50.
                EventHandler<SoldemexNativeEventArgs> h = (o, e) =>
                    seen.Add(e.EventNumber + (e.EventParameters.Count > 0 ? ":" + e.EventParameters[0] : ""));
                NativeEventDispatcher.RegisterHandler(h, 100012, 100013);
                try
                {
                    NProgressListener a = new NProgressListener();
                    // Listener a raises 100012 for 50, nothing for 50.5, and only 100013 for 100,
                    // so reaching 100 sends the finish event in place of a progress event.
                    a.Update(50.0);
                    a.Update(50.5);
                    a.Update(100.0);
                    Assert.Equal(new[] { "100012:50", "100013" }, seen);
                    seen.Clear();
                    NProgressListener b = new NProgressListener();
                    // Listener b shows that 99.5 is still reported as progress and that a second
                    // 100 sends no second finish.
                    b.Update(99.5);
                    b.Update(100.0);
                    b.Update(100.0);
                    Assert.Equal(new[] { "100012:99.5", "100013" }, seen);
                }
                finally
                {
                    // The dispatcher is static, so the handler is removed in finally; otherwise a
                    // failed assert would leave it registered and it would keep collecting events.
                    NativeEventDispatcher.RemoveHandler(new List<int> { 100012, 100013 }, h);
                }
            }
        }

        [Fact]
        public void GeometryIsLookedUpByName()
        {
            using (new Engine())
            {
                Store("GMT*DECK1", 3, 0, 0, 5, 10, 0, 5, 10, 8, 5);
                Store("GMT*SOBJ", 5, 0, 0, 0, 1, 0, 0);
                Store("GMT*R1", 4, 10, 0, 0, 20, 8, 6);
                Store("GMT*R2", 402, 0, 0, 0, 1, 1, 1);
                // Unknown names give null from GetSurface and GetObject instead of an exception,
                // and GetObject picks NRoom or NSurface according to the stored type, with types 4
                // and 402 both giving NRoom.
                NGeometryManager mgr = new NGeometryManager(null);
                ISurface deck = mgr.GetSurface("GMT*DECK1");
                // Surfaces are handed out as the same instance on every lookup, whereas rooms are
                // built anew on each GetRoom call, as the NotSame assertion below shows.
                Assert.Same(deck, mgr.GetSurface("GMT*DECK1"));
                Assert.Equal("GMT*DECK1", deck.Name);
                Assert.NotNull(mgr.GetSurface("GMT*SOBJ"));
                Assert.Null(mgr.GetSurface("GMT*NONE"));
                Assert.Null(mgr.GetObject("GMT*NONE"));
                Assert.NotSame(mgr.GetRoom("GMT*R1"), mgr.GetRoom("GMT*R1"));
                Assert.IsType<NRoom>(mgr.GetObject("GMT*R1"));
                Assert.IsType<NRoom>(mgr.GetObject("GMT*R2"));
                Assert.IsType<NSurface>(mgr.GetObject("GMT*DECK1"));
                // R1 was stored with x values 10 and 20, so its box ends at x 20.
                Assert.Equal(20.0, mgr.GetRoom("GMT*R1").BoundingBox.XMax);
            }
        }

        [Fact]
        public void CurveMadeFromPointsKeepsThemAndIsMeasuredFromThem()
        {
            using (new Engine())
            {
                NGeometryManager mgr = new NGeometryManager(null);
                // CreateCurve keeps the given points in order, and the measurements below are
                // taken from them.
                NCurve c = (NCurve)mgr.CreateCurve(new[] { P(0, 0, 0), P(1, 0, 0), P(2, 1, 0) });
                Assert.Equal(new[] { P(0, 0, 0), P(1, 0, 0), P(2, 1, 0) }, c.Points);
                Assert.Equal(3, c.NumberOfPoints());
                // Length is the sum of the segments: 1 from (0,0,0) to (1,0,0) and √2 from there
                // to (2,1,0).
                Assert.Equal(1 + Math.Sqrt(2), c.Length(), 5);
                Assert.Equal(new Box(0, 2, 0, 1, 0, 0), c.BoundingBox);
                Assert.Equal(P(2, 1, 0), c.EndPoint);
                // The second PointParameter value counts points from 1, so 2.5 lies halfway
                // between the second point (1,0,0) and the third (2,1,0), which is (1.5, 0.5, 0).
                Assert.Equal(P(1.5, 0.5, 0), c.GetPoint(new PointParameter(1, 2.5)));
                Assert.False(c.Closed);
                // The largest y, 1, is at the third point, and the smallest x, 0, is at the first
                // point, so the parameters are 3 and 1.
                Assert.Equal(new PointParameter(1, 3).Value, c.GetExtremePointMax(Axis.Y).Value);
                Assert.Equal(1.0, c.GetExtremePointMin(Axis.X).Value);
                c.Remove();

                // Each inner point lies 0.1 from the point before it, which is less than the
                // tolerance 0.15, so GetPoints drops 0.1 and 0.2 and keeps both end points.
                NCurve close = (NCurve)mgr.CreateCurve(new C5.ArrayList<Point3D> { P(0, 0, 0), P(0.1, 0, 0), P(0.2, 0, 0), P(1, 0, 0) });
                Assert.Equal(new[] { P(0, 0, 0), P(1, 0, 0) }, close.GetPoints(0.15));
                close.Remove();
            }
        }

        [Fact]
        public void CurveAreaTangentsAndKnuckles()
        {
            using (new Engine())
            {
                NGeometryManager mgr = new NGeometryManager(null);
                ICurve square = mgr.CreateCurve(new[] { P(0, 0, 0), P(1, 0, 0), P(1, 1, 0), P(0, 1, 0) });
                // The unit square is given counterclockwise when seen along Z, so its signed area
                // about Z is +1. Axis.NONE is rejected with the message "bad axis".
                Assert.Equal(1.0, square.GetSignedArea(Axis.Z), 6);
                Assert.Equal("bad axis", Assert.Throws<SoldemexRuntimeException>(() => square.GetSignedArea(Axis.NONE)).Message);
                square.Remove();

                NCurve line = (NCurve)mgr.CreateCurve(new[] { P(0, 0, 0), P(1, 0, 0), P(2, 0, 0) });
                // At a whole parameter on an inner point, GetTangents returns two tangents, one
                // for each adjoining segment. Between points or at the two ends it returns one.
                Vector3D[] at2 = line.GetTangents(new PointParameter(1, 2.0));
                Assert.Equal(2, at2.Length);
                Assert.Equal(1.0, at2[1].Nx);
                Assert.Equal(1.0, line.GetTangents(new PointParameter(1, 2.4))[0].Nx);
                Vector3D[] atStart = line.GetTangents(new PointParameter(1, 1.0));
                Assert.Equal(new[] { 1.0, 0, 0 }, new[] { atStart[0].Nx, atStart[0].Ny, atStart[0].Nz });
                Assert.Equal(1.0, Assert.Single(line.GetTangents(new PointParameter(1, 3.0))).Nx);
                Assert.True(line.IsKnuckle(1));
                Assert.False(line.IsKnuckle(2));
                line.Remove();
            }
        }

        [Fact]
        public void SurfaceSectionsArePrincipalOrByAPlane()
        {
            using (new Engine())
            {
                // BHD5 lies in the plane x = 5 and spans y 0..10 and z 0..6.
                Store("GMT*BHD5", 3, 5, 0, 0, 5, 10, 0, 5, 10, 6, 5, 0, 6);
                NGeometryManager mgr = new NGeometryManager(null);
                ISurface bhd = mgr.GetSurface("GMT*BHD5");
                ICurve atZ3 = bhd.GetSection(Plane.GetZNormalInstance(3));
                // The cut at z = 3 crosses the two vertical edges. The points come out as (5,10,3)
                // and then (5,0,3), and the assertion checks that order.
                Assert.Equal(new[] { P(5, 10, 3), P(5, 0, 3) }, atZ3.Points);
                // When the section's handle is wrapped as a surface, its OwnerSurface resolves to
                // the very bulkhead object held by the manager.
                Assert.Same(bhd, new NSurface(((NCurve)atZ3).Handle, mgr).OwnerSurface);
                // z = 9 is above the surface's top at 6, so there is no section and null is
                // returned.
                Assert.Null(bhd.GetSection(Plane.GetZNormalInstance(9)));
                ICurve oblique = bhd.GetSection(Plane.GetInstance(P(5, 5, 3), new Vector3D(0, 1, 1)));
                Assert.Equal(2, oblique.Points.Length);
                // The plane through (5,5,3) with normal (0,1,1) contains every point with y + z =
                // 5 + 3 = 8.
                foreach (Point3D p in oblique.Points)
                    Assert.Equal(8.0, p.Y + p.Z, 5);
                Assert.Equal(Orientation.X, ((NSurface)bhd).Orientation);
                Plane at = ((NSurface)bhd).LocationPlane;
                Assert.True(at.XPlane);
                Assert.Equal(0.0, at.SignedDistance(P(5, 3, 3)), 6);
                Assert.True(bhd.GetNormal(P(7, 3, 3)).IsParallel(Vector3D.X_UNIT_VECTOR));
                // The closest point on the plane x = 5 to (7,3,3) is its projection (5,3,3), and
                // the normal there runs along X.
                Assert.Equal(P(5, 3, 3), ((NSurface)bhd).GetClosestPoint(P(7, 3, 3)));
            }
        }

        [Fact]
        public void RoomSectionAreaAndSubSpaceComeFromItsBox()
        {
            using (new Engine())
            {
                // ROOM is the box x 10..20, y 0..8, z 0..6.
                Store("GMT*ROOM", 4, 10, 0, 0, 20, 8, 6);
                IRoom room = new NGeometryManager(null).GetRoom("GMT*ROOM");
                NRoom r = (NRoom)room;
                // x = 5 lies outside the room, so the area is 0. At x = 15 the expected 24 equals
                // the box width 8 times the second argument 3.
                Assert.Equal(0.0, r.GetSectionArea(5, 3));
                Assert.Equal(24.0, r.GetSectionArea(15, 3), 6);
                Assert.Null(r.GetSubSpace(new Box(30, 40, 0, 1, 0, 1)));
                // A box outside the room gives null. The box x 10..15 inside it gives volume 5 × 8
                // × 6 = 240 with centre (12.5, 4, 3).
                Space s = r.GetSubSpace(new Box(10, 15, 0, 8, 0, 6));
                Assert.Equal(240.0, s.Volume, 6);
                Assert.Equal(P(12.5, 4, 3), s.CenterOfGravity);
                Assert.Equal(6.0, room.GetTopPoint(0, 0).Z);
                Assert.Equal(0.0, room.GetLowestPoint(0, 0).Z);
            }
        }

        [Fact]
        public void EnvelopeNeedsAPrincipalPlaneAndAnAxis()
        {
            using (new Engine())
            {
                NGeometryManager mgr = new NGeometryManager(null);
                C5.IList<ICurve> none = new C5.ArrayList<ICurve>();
                // With no curves the result is null. A plane that is not principal and an axis of
                // None are rejected with SystemException.
                Assert.Null(mgr.GetEnvelopeCurveMax(none, Plane.XOY_PLANE, Axis.Y));
                Assert.Throws<SystemException>(() => mgr.GetEnvelopeCurveMin(none, Plane.GetInstance(P(0, 0, 0), new Vector3D(1, 1, 0)), Axis.Y));
                Assert.StartsWith("bad axis", Assert.Throws<SystemException>(() => mgr.GetEnvelopeCurveMax(none, Plane.XOY_PLANE, Axis.None)).Message);
                C5.IList<ICurve> two = new C5.ArrayList<ICurve> { mgr.CreateCurve(new[] { P(0, 0, 0), P(10, 0, 0) }), mgr.CreateCurve(new[] { P(0, 2, 0), P(10, -2, 0) }) };
                // The line from (0,2) to (10,-2) is y = 2 - 0.4x and crosses y = 0 at x = 5. The
                // upper envelope therefore follows it to (5,0) and then the first line, while the
                // lower envelope does the reverse.
                Assert.Equal(new[] { P(0, 2, 0), P(5, 0, 0), P(10, 0, 0) }, mgr.GetEnvelopeCurveMax(two, Plane.XOY_PLANE, Axis.Y).Points);
                Assert.Equal(new[] { P(0, 0, 0), P(5, 0, 0), P(10, -2, 0) }, mgr.GetEnvelopeCurveMin(two, Plane.XOY_PLANE, Axis.Y).Points);
            }
        }

        [Fact]
        public void FramesAndCoordinatesGoThroughTheirFrameSystem()
        {
            using (new Engine())
            {
                // Frame system 1 gets spacing 0.5 and system 3 gets spacing 2.0. The asserts show
                // system 1 feeding the transversal frames and system 3 the longitudinal ones.
                napaapi_stub_SetFrameSpacing(1, 0.5);
                napaapi_stub_SetFrameSpacing(3, 2.0);
                try
                {
                    IFrameSystem frames = new NReferenceSystem().FrameSystem;
                    // Frame number = coordinate / spacing: 12.5 / 0.5 = 25 and 12.5 / 2 = 6.25.
                    // Going the other way, frame 10 × 2 = 20.
                    Assert.Equal(25.0, frames.TransversalFrameSystem.GetFrameNumber(12.5));
                    Assert.Equal(6.25, frames.LongitudinalFrameSystem.GetFrameNumber(12.5));
                    Assert.Equal(20.0, frames.LongitudinalFrameSystem.GetCoordinate(10));
                    Assert.Equal(7.5, frames.GetCoordinateFromString("7.5"));
                    Assert.True(double.IsNaN(frames.GetCoordinateFromString("nowhere")));
                }
                finally
                {
                    // The spacings are reset in finally so that later tests do not inherit them.
                    napaapi_stub_SetFrameSpacing(1, 0);
                    napaapi_stub_SetFrameSpacing(3, 0);
                }
            }
        }

        [Fact]
        public void ReferenceDimensionsAreCachedUntilTheHostChangesThem()
        {
            using (new Engine())
            {
                napaapi_stub_SetRefVariable("LREF", 2, 1, "reference length", "123.4");
                IReferenceDimensionSet dims = new NReferenceSystem().ReferenceDimensionSet;
                // The first read caches 123.4, so the host's change to 130 is not seen on the next
                // read.
                Assert.Equal(123.4, dims.ReferenceLength);
                napaapi_stub_SetRefVariable("LREF", 2, 1, "reference length", "130");
                Assert.Equal(123.4, dims.ReferenceLength);
                // Event 200002 naming LREF drops the cached value, and the next read fetches 130
                // from the host.
                MN.Genevent(200002, "LREF");
                Assert.Equal(130.0, dims.ReferenceLength);
                // An undefined dimension reads as NaN and is not kept, so AP set later is read at
                // once, with no event needed.
                Assert.True(double.IsNaN(dims.AftPerpendicular));
                napaapi_stub_SetRefVariable("AP", 2, 1, "aft perpendicular", "-1.5");
                Assert.Equal(-1.5, dims.AftPerpendicular);
            }
        }

        [Fact]
        public void ReferenceVariablesAndBackgroundInformation()
        {
            using (new Engine())
            {
                napaapi_stub_SetRefVariable("XV1", 2, 6, "a number", "3.5");
                napaapi_stub_SetRefVariable("SNAM", 1, 5, "ship name", "ARGO");
                IReferenceSystem rs = new NReferenceSystem();
                IVariableSet vars = rs.ReferenceVariables;
                Assert.Throws<ArgumentException>(() => vars.GetValue("LONGKEY"));
                // A variable of type 2 reports double, while the type-1 SNAM reports null.
                Assert.Equal(typeof(double), vars.GetType("XV1"));
                Assert.Null(vars.GetType("SNAM"));
                Assert.Equal("a number", vars.GetDescription("XV1"));
                // An undefined name gives group -1.
                Assert.Equal(-1, ADExt.GetReferenceSystemVariableGroup("XV9"));
                // XV2 is still missing here. Unlike the NaN dimension, its absence is kept:
                // defining it in the host changes nothing until event 200001 names it.
                Assert.Null(vars.GetValue("XV2"));
                napaapi_stub_SetRefVariable("XV2", 1, 6, "added later", "text");
                Assert.Null(vars.GetValue("XV2"));
                MN.Genevent(200001, "XV2");
                Assert.Equal("text", vars.GetValue("XV2"));
                Assert.Equal("ARGO", rs.BackgroundInfo.ShipName);
            }
        }
        [Fact]
        public void TopologySegmentsOfAPlate()
        {
            using (new Engine())
            {
                // PL1 is the rectangle x 0..10, z -1..1 in the plane y = 0, and its four edges
                // become segments 1 to 4.
                Store("GMT*PL1", 3, 0, 0, -1, 10, 0, -1, 10, 0, 1, 0, 0, 1);
                NTopology top = new NTopology(null, "GMT*PL1", "");
                ISegmentList list = top.Select("", "");
                Assert.Equal(4, list.Count());
                Assert.Equal(new Box(0, 10, 0, 0, -1, 1), list.BoundingBox);
                // Segment 2 is the edge at x = 10, which runs from z -1 to 1 with length 2 and
                // crosses z = 0. Segment 1 lies at z = -1 and does not cross it.
                ISegment side = list.Get(2);
                Assert.Equal(P(10, 0, -1), side.StartPoint);
                Assert.Equal(P(10, 0, 1), side.EndPoint);
                Assert.Equal(2.0, side.Length, 6);
                Assert.True(side.IsIntesectedBy(Plane.XOY_PLANE));
                Assert.False(list.Get(1).IsIntesectedBy(Plane.XOY_PLANE));
                // The plane x = 5 cuts the two edges that run along x (1 and 3), and the plane z =
                // 0 cuts the two that run along z (2 and 4).
                Assert.Equal(new[] { 1, 3 }, ((NSegmentList)list).GetSegments(Plane.GetXNormalInstance(5)).Select(g => ((NSegment)g).Index));
                Assert.Equal(new[] { 2, 4 }, ((NSegmentList)list).GetSegments(Plane.GetInstance(P(5, 0, 0), new Vector3D(0, 0, 1))).Select(g => ((NSegment)g).Index));
                top.Remove();

                // A description with no points gives a topology whose Select returns null, while
                // an unknown name makes the constructor throw.
                Store("GMT*EMPTY", 3);
                Assert.Null(new NTopology(null, "GMT*EMPTY", "").Select("", ""));
                Assert.Throws<SystemException>(() => new NTopology(null, "GMT*NONE", ""));
            }
        }

        [Fact]
        public void TopologyElementsOfAPlate()
        {
            using (new Engine())
            {
                // PL2 is the rectangle x 0..10, y 0..2 at z = 0, so its single element has area 20
                // and centre (5,1,0).
                Store("GMT*PL2", 3, 0, 0, 0, 10, 0, 0, 10, 2, 0, 0, 2, 0);
                NTopology top = new NTopology(null, "GMT*PL2", "");
                IElementCollection plain = top.GetElements("", "", "AB");
                Assert.IsType<NElementCollection>(plain);
                Assert.Equal(1, plain.Count());
                IElement e = plain.Get(1);
                Assert.Equal(20.0, e.Area, 6);
                Assert.Equal(P(5, 1, 0), e.CenterOfGravity);
                // Only the size of the normal's z part is checked, because the test allows either
                // sign.
                Assert.Equal(1.0, Math.Abs(e.Normal.Nz), 6);
                // Adding G to the options switches the result to NElementCollectionG, which gives
                // the same area.
                IElementCollection legacy = top.GetElements("", "", "ABG");
                Assert.IsType<NElementCollectionG>(legacy);
                Assert.Equal(20.0, legacy.Get(1).Area, 6);
                Assert.NotNull(plain.FindElement(P(5, 1, 0)));
                Assert.Null(plain.FindElement(P(50, 1, 0)));
                top.Remove();
            }
        }
        /// <summary>
        /// Writes an empty .prj file of the given name into the temp folder and returns its path
        /// for registering a project.
        /// </summary>
        private static string ProjectFile(string name)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name + ".prj");
            System.IO.File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void ProjectsAndTheirVersions()
        {
            using (new Engine())
            {
                string path = ProjectFile("gmtdemo");
                napaapi_stub_AddProject("GMTDEMO", path, "A,B");
                // Project names are upper-cased, so "gmtdemo" finds GMTDEMO, and the error for a
                // missing project quotes the upper-cased name.
                NProject demo = new NProject("gmtdemo");
                Assert.Equal("GMTDEMO", demo.Name);
                Assert.Equal("A project named GMTNONE does not exist", Assert.Throws<ProjectException>(() => new NProject("gmtnone")).Message);
                // Version lookup ignores case and returns the same cached object. An empty name,
                // and a project file that does not exist, throw ArgumentException.
                Assert.Same(demo.GetVersion("a"), demo.GetVersion("A"));
                Assert.Equal("A", demo.GetVersion("a").Name);
                Assert.Throws<ArgumentException>(() => demo.GetVersion(""));
                Assert.Throws<ArgumentException>(() => new NProject(new System.IO.FileInfo("/nope/none.prj")));
                Assert.Equal(new[] { "A", "B" }, demo.VersionNames.ToArray());
                Assert.Equal("GMTDEMO", new NProject(new System.IO.FileInfo(path)).Name);

                NProjectVersion b = (NProjectVersion)demo.GetVersion("B");
                Assert.False(demo.Open);
                Assert.Equal("A", demo.DefaultVersion.Name);
                // Opening version B also opens the project and makes B the current version,
                // although A stays the default. Closing the project closes it again.
                b.OpenVer();
                Assert.True(demo.Open);
                Assert.True(b.Open);
                Assert.False(b.DefaultVersion);
                Assert.Same(b, demo.CurrentVersion);
                demo.Close();
                Assert.False(demo.Open);
            }
        }

        [Fact]
        public void VersionTablesAndVariables()
        {
            using (new Engine())
            {
                napaapi_stub_AddProject("GMTDATA", ProjectFile("gmtdata"), "A");
                NProjectVersion v = (NProjectVersion)new NProject("GMTDATA").GetVersion("A");
                // Tables can only be read once the version is open; before that the read throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => v.GetTable("X"));
                v.OpenVer();
                NTable x = NTable.Create("TAB*GMTX");
                // GetTable adds the TAB* prefix to the name, so "GMTX" finds TAB*GMTX and the
                // missing GMTY gives null.
                Assert.Equal("TAB*GMTX", v.GetTable("GMTX").Name);
                Assert.Null(v.GetTable("GMTY"));
                Assert.Equal(new[] { "TAB*GMTX" }, v.SelectFromDataBase("TAB*", "GMT*", "", "").ToArray());
                // GetVariableMap("GMT") reads the table VARDEF*GMT, whose rows are found by the
                // key column ID and whose TYPE and VALUE columns give each variable's value.
                NTable t = NTable.Create("VARDEF*GMT");
                t.Columns.Add("ID", NColumnType.String);
                t.Columns.KeyName = "ID";
                t.Columns.Add("TYPE", NColumnType.String);
                t.Columns.Add("VALUE", NColumnType.String);
                t.Rows.Add("L", "N", "3.5");
                t.Rows.Add("N", "N", "3");
                t.Rows.Add("S", "S", "text");
                C5.IDictionary<string, IVariable> vars = v.GetVariableMap("GMT");
                Assert.Equal(3.5, vars.Get("L").Value);
                Assert.Equal(3, vars.Get("N").Value);
                Assert.Equal("text", vars.Get("S").Value);
                // With no VARDEF table for the name, MissingTableException is thrown, and its
                // message names the table it looked for.
                Assert.Equal("No backing table exist, VARDEF*GMTNONE", Assert.Throws<MissingTableException>(() => v.GetVariableMap("GMTNONE")).Message);
            }
        }

        [Fact]
        public void ArrangementAndItsCompartments()
        {
            using (new Engine())
            {
                napaapi_stub_AddProject("GMTSHIP", ProjectFile("gmtship"), "A");
                NProjectVersion v = (NProjectVersion)new NProject("GMTSHIP").GetVersion("A");
                v.OpenVer();
                // With the arrangements cleared, the version has no default arrangement and
                // returns null.
                napaapi_stub_ClearArrangements();
                Assert.Null(v.DefaultArrangement);
                long tank = Store("GMT*TANK1", 4, 0, 0, 0, 10, 4, 3);
                // Record 104 of TANK1 holds 120, the value that GetQuantity("VOL") returns below
                // and also the box volume 10 × 4 × 3.
                new NDescription(tank).CreateDoubleRecord(104).Add(120.0);
                Store("GMT*TANK2", 4, 10, 0, 0, 20, 4, 3);
                napaapi_stub_SetArrangement("GMTARR", "GMT*TANK1,GMT*TANK2");
                IArrangement arr = v.DefaultArrangement;
                Assert.Equal("GMTARR", arr.Name);
                Assert.Equal(new[] { "GMT*TANK1", "GMT*TANK2" }, ((GartaVia.Shipmodel.Legacy.NArrangement)arr).CompartmentNames.ToArray());
                // (15,2,1) lies in TANK2's box x 10..20, so TANK2 is found. A point outside every
                // box gives null for both the compartment and its name.
                ICompartment c = arr.GetCompartment(P(15, 2, 1));
                Assert.Equal("GMT*TANK2", c.Name);
                Assert.Null(arr.GetCompartment(P(50, 2, 1)));
                Assert.Null(arr.GetCompartmentName(P(50, 2, 1)));
                Assert.Equal(3.0, c.GetHighestPoint(0, 0).Z);
                Assert.Equal(80.0, c.GetNetVolume(2), 6);
                Assert.Equal(120.0, arr.GetCompartment("GMT*TANK1").GetQuantity("VOL"));
                // The arrangements are cleared again so that later tests start without one.
                napaapi_stub_ClearArrangements();
                v.Close();
            }
        }
    }
}
