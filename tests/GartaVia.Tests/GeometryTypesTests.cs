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
            var list = new List<PointParameter> { new PointParameter(2, 1), new PointParameter(1, 3), PointParameter.END, new PointParameter(1, 2) };
            list.Sort();
            Assert.Same(PointParameter.END, list[0]);
            Assert.Equal(new[] { 2.0, 3.0, 1.0 }, new[] { list[1].Value, list[2].Value, list[3].Value });
            Assert.Equal(2, list[3].Branch);
        }

        [Fact]
        public void RectangleFromCornersGivesSizeCentreAndContainment()
        {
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
            Assert.Equal(-2, new Rectangle(new Point2D(0, 0), 5, 2).MinV);
            Assert.Throws<ArgumentException>(() => new Rectangle(3, 4, 1, 2));
        }

        [Fact]
        public void GeomConverterWritesAndReadsTheHostArrays()
        {
            Assert.Equal(new double[] { 0, 0, 1, 3 }, GeomConverter.GetArr4(GeomConverter.GetPlane(3, 3.0)));
            Assert.Equal(new double[] { 0, 0, 1, 3 }, GeomConverter.GetArr4(GeomConverter.GetPlane4(new double[] { 0, 0, 2, 6 })));
            Assert.Equal(new double[] { 0, 0, 1, -3 }, GeomConverter.GetArr4_2(new Plane(new Vector3D(0, 0, 2), 6)));
            double[] box = { 0, 1, 2, 3, 4, 5 };
            Assert.Equal(box, GeomConverter.GetArr6(GeomConverter.GetBox(box)));
            Assert.Equal(2, GeomConverter.GetCoordinate(GeomConverter.GetPlane(Axis.Y, 2)));
            Assert.Null(GeomConverter.GetPlane(7, 1));
            Plane oblique = GeomConverter.GetPlane6(new double[] { 0, 0, 0, 1, 1, 0 });
            Assert.Equal(Axis.None, GeomConverter.GetAxis(oblique));
            Assert.Equal(4, GeomConverter.GetAxis2(oblique));
            Assert.Throws<ArgumentException>(() => GeomConverter.GetCoordinate(oblique));
            Assert.Throws<ArgumentException>(() => GeomConverter.GetAxisNumber(Axis.NONE));
        }

        [Fact]
        public void SpaceHoldsTheVolumeAndTheCentreOfTheMoments()
        {
            var irt = new IntegralResultTransporter(10, 20, 30, 40, 0, 0, 0, 0, 0);
            var s = new Space(irt.Volume, irt.CenterOfGravity);
            Assert.Equal(10, s.Volume);
            Assert.Equal(new Point3D(2, 3, 4), s.CenterOfGravity);
        }
    }
}
