/*
 * Unit tests for the geometry value types and point selectors, run without the host: ordering of
 * point parameters, rectangle sizes and containment, conversion between planes or boxes and the
 * flat double arrays the host uses, the angular point comparator, and two selectors. The selectors
 * run against TestCurve, a small in-memory curve whose parameter k is its k-th point. That lets
 * each expected point be traced by hand from the listed coordinates.
 */
using System;
using System.Collections.Generic;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using Xunit;

namespace GartaVia.Tests
{
    public class GeometryTypesTests
    {
        [Fact]
        public void PointParametersSortByBranchThenValueWithEndFirst()
        {
            // Expected order is END, then branch 1 with values 2 and 3, then branch 2 with value
            // 1. So branch outranks value, and END sorts before every real parameter.
            var list = new List<PointParameter> { new PointParameter(2, 1), new PointParameter(1, 3), PointParameter.END, new PointParameter(1, 2) };
            list.Sort();
            Assert.Same(PointParameter.END, list[0]);
            Assert.Equal(new[] { 2.0, 3.0, 1.0 }, new[] { list[1].Value, list[2].Value, list[3].Value });
            Assert.Equal(2, list[3].Branch);
        }

        [Fact]
        public void RectangleFromCornersGivesSizeCentreAndContainment()
        {
            // Corners (1,4) and (3,2) give width and height 2, area 4 and centre (2,3). The corner
            // (3,2) counts as inside, so the edges are included.
            var r = new Rectangle(1, 4, 3, 2);
            Assert.Equal(2, r.Width);
            Assert.Equal(2, r.Height);
            Assert.Equal(4, r.Area);
            Assert.True(r.Square);
            Assert.Equal(1, r.TopLeftPoint.U);
            Assert.Equal(4, r.TopLeftPoint.V);
            Assert.Equal(2, r.CenterPoint.U);
            Assert.Equal(3, r.CenterPoint.V);
            Assert.True(r.IsIncluding(new Point2D(3, 2)));
            Assert.False(r.IsIncluding(new Point2D(0, 3)));
            // Built from a corner and a size, V runs downward from the corner: top at 0 and height
            // 2 give MinV -2.
            Assert.Equal(-2, new Rectangle(new Point2D(0, 0), 5, 2).MinV);
            // A first corner to the right of the second is rejected.
            Assert.Throws<ArgumentException>(() => new Rectangle(3, 4, 1, 2));
        }

        [Fact]
        public void GeomConverterWritesAndReadsTheHostArrays()
        {
            // Axis number 3 is Z here, so plane Z = 3 becomes normal (0,0,1) with constant 3.
            // GetPlane4 scales (0,0,2,6) to the same unit normal.
            Assert.Equal(new double[] { 0, 0, 1, 3 }, GeomConverter.GetArr4(GeomConverter.GetPlane(3, 3.0)));
            Assert.Equal(new double[] { 0, 0, 1, 3 }, GeomConverter.GetArr4(GeomConverter.GetPlane4(new double[] { 0, 0, 2, 6 })));
            // GetArr4_2 writes the constant with the opposite sign: normal (0,0,2) at 6 gives
            // (0,0,1,-3).
            Assert.Equal(new double[] { 0, 0, 1, -3 }, GeomConverter.GetArr4_2(new Plane(new Vector3D(0, 0, 2), 6)));
            double[] box = { 0, 1, 2, 3, 4, 5 };
            Assert.Equal(box, GeomConverter.GetArr6(GeomConverter.GetBox(box)));
            Assert.Equal(2, GeomConverter.GetCoordinate(GeomConverter.GetPlane(Axis.Y, 2)));
            // An axis number outside the known axes gives null rather than an exception.
            Assert.Null(GeomConverter.GetPlane(7, 1));
            Plane oblique = GeomConverter.GetPlane6(new double[] { 0, 0, 0, 1, 1, 0 });
            // A plane not normal to any axis gives Axis.None, axis code 4 from GetAxis2, and no
            // single coordinate.
            Assert.Equal(Axis.None, GeomConverter.GetAxis(oblique));
            Assert.Equal(4, GeomConverter.GetAxis2(oblique));
            Assert.Throws<ArgumentException>(() => GeomConverter.GetCoordinate(oblique));
            Assert.Throws<ArgumentException>(() => GeomConverter.GetAxisNumber(Axis.NONE));
        }

        [Fact]
        public void PointComparatorOrdersSectionPointsByAngleFromStraightDown()
        {
            var c = new PointComparator(new Point3D(0, 0, 0));
            // Angles are measured from straight down about the origin. (0,1,-1) lies at 45° and
            // (0,-2,-1) at about 63°, so the first sorts lower. Mirror points at 45° on either
            // side compare equal, and straight up (180°) sorts after straight down (0°).
            Assert.Equal(-1, c.Compare(new Point3D(0, 1, -1), new Point3D(0, -2, -1)));
            Assert.Equal(0, c.Compare(new Point3D(0, -1, -1), new Point3D(0, 1, -1)));
            Assert.Equal(1, c.Compare(new Point3D(0, 0, 3), new Point3D(0, 0, -1)));
        }

        [Fact]
        public void LowPointSelectorPrefersTheSmallestAbsoluteYWithinTheTolerance()
        {
            // The tolerance 0.1 applies to height. In the first curve only z = -1 lies within 0.1
            // of the lowest point, so it wins despite |y| = 3. In the second, both z = 0 and z =
            // 0.02 qualify, and |y| = 0.5 beats 1.
            var low = new LowAndCloseToCenterLineSelector(0.1);
            Assert.Equal(new[] { new Point3D(0, 3, -1) }, low.GetPoints(new TestCurve(new Point3D(0, 2, 0), new Point3D(0, 1, 0.05), new Point3D(0, 3, -1))));
            Assert.Equal(new[] { new Point3D(0, 0.5, 0.02) }, low.GetPoints(new TestCurve(new Point3D(0, -1, 0), new Point3D(0, 0.5, 0.02))));
        }

        [Fact]
        public void HighestPointSelectorTakesThePartInRangeAndRemovesIt()
        {
            var curve = new TestCurve(new Point3D(-5, 0, 9), new Point3D(0, 0, 0), new Point3D(5, 0, 3), new Point3D(10, 0, 1), new Point3D(12, 0, 8));
            // The X range 0..10 keeps (0,0,0), (5,0,3) and (10,0,1). The higher points at x = -5
            // and x = 12 fall outside it, so (5,0,3) is chosen, and the part curve is removed
            // afterwards.
            Assert.Equal(new[] { new Point3D(5, 0, 3) }, new HighestPointWithinRangeSelector(Axis.X, new Limits(0, 10)).GetPoints(curve));
            Assert.True(curve.Part.Removed);
        }

        /// <summary>A one-branch curve of straight segments: parameter k is point k.</summary>
        private class TestCurve : ICurve
        {
            public readonly Point3D[] Pts;
            public TestCurve Part;
            public bool Removed;
            public TestCurve(params Point3D[] points) { Pts = points; }
            public Point3D[] Points { get { return Pts; } }
            /// <summary>
            /// Parameters are 1-based: value k maps to Pts[k-1].
            /// </summary>
            public Point3D GetPoint(PointParameter p) { return Pts[(int)p.Value - 1]; }
            public PointParameter GetExtremePointMax(Axis axis)
            {
                int best = 0;
                for (int i = 1; i < Pts.Length; i++)
                    if (Pts[i].GetCoordinate(axis) > Pts[best].GetCoordinate(axis)) best = i;
                // Reports branch 1 and the 1-based index of the first point with the greatest
                // coordinate.
                return new PointParameter(1, best + 1);
            }
            public ICurve GetCurvePart(Axis axis, double c1, double c2)
            {
                var l = new Limits(c1, c2);
                // Keeps the points whose coordinate lies within the limits, and stores the part so
                // the test can check whether it was removed.
                Part = new TestCurve(Array.FindAll(Pts, p => l.IsIncluding(p.GetCoordinate(axis))));
                return Part;
            }
            public void Remove() { Removed = true; }
            /// <summary>
            /// The remaining members throw, so a selector that reaches any of them makes its test
            /// fail.
            /// </summary>
            public Box BoundingBox { get { throw new NotSupportedException(); } }
            public ICurve GetCurvePart(PointParameter p1, PointParameter p2) { throw new NotSupportedException(); }
            public C5.IList<Point3D> GetIntersections(Plane plane) { throw new NotSupportedException(); }
            public PointParameter[] GetParametersOfIntersections(Plane plane) { throw new NotSupportedException(); }
            public PointParameter GetParameterByFraction(double fraction) { throw new NotSupportedException(); }
            public double GetSignedArea(Axis axis) { throw new NotSupportedException(); }
            public Point3D[] Intersection(ICurve cur, double tol) { throw new NotSupportedException(); }
            public double Length() { throw new NotSupportedException(); }
            public Vector3D DirectionAtPoint(PointParameter p) { throw new NotSupportedException(); }
            public Circle FitCircle(Point3D p, double step) { throw new NotSupportedException(); }
        }
    }
}
