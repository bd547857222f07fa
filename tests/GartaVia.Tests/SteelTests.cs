using System;
using System.Linq;
using C5;
using GartaVia.Geometry;
using GartaVia.Steel;
using GartaVia.Steel.Fem;
using GartaVia.Steel.Fem.Impl;
using Xunit;

namespace GartaVia.Tests
{
    public class SteelTests
    {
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
