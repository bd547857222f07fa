using System;
using Soldemex;
using Soldemex.Util.Measure;
using Xunit;

namespace GartaVia.Tests
{
    public class SharedTypesTests
    {
        [Fact]
        public void MeasureConvertsWithinAKindOnly()
        {
            // NMaterial: E in the program's unit, read in MPa
            Assert.Equal(206000.0, new Measure(2.06e8, Unit.MODULUS_OF_ELASTICITY).To(Unit.MPa).Value, 6);
            Assert.Equal(1.5, new Measure(1500, Unit.MILLIMETER).To(Unit.METRE).Value, 12);
            Assert.Equal(180.0, new Measure(Math.PI, Unit.RADIAN).To(Unit.Degree).Value, 9);
            Assert.Throws<ArgumentException>(() => new Measure(1, Unit.METRE).To(Unit.METRIC_TON));
            // NStabilityCriteria: the unit named by the host, the fallback when none matches
            Assert.Same(Unit.TONNE_PER_CUBIC_METRE, UnitExtensions.FindUnit(Unit.NONE, " t/m3"));
            Assert.Same(Unit.NONE, UnitExtensions.FindUnit(Unit.NONE, "mrad"));
        }

        [Fact]
        public void PiledMapTakesEachKeyFromTheFirstLayerHoldingIt()
        {
            // TransferManager: call options over mapping over link (null until set) over defaults
            var call = new C5.HashDictionary<string, object>();
            call.Add("schema", null);
            var defaults = new C5.HashDictionary<string, object>();
            defaults.Add("schema", "dbo");
            defaults.Add("varchar-length", 80);
            var piled = new Soldemex.Util.PiledMap<string, object>(call, null, defaults);
            Assert.True(piled.Contains("schema"));
            Assert.Null(piled.Get("schema"));
            Assert.Equal(80, piled.Get("varchar-length"));
            Assert.Equal(2, new C5.HashDictionary<string, object>(piled).Count);
        }

        [Fact]
        public void ScriptListArithmeticIsElementWise()
        {
            Assert.Equal(new[] { 4.0, 6.0 }, new NDoubleList { 1, 2 } + new NDoubleList { 3, 4 });
            Assert.Equal(new[] { 3, -3 }, new NIntegerList { 7, -7 } / 2);
            Assert.Equal(new[] { "ax", "bx" }, new NStringList { "a", "b" } + "x");
            Assert.Throws<NotSupportedException>(() => new NDoubleList { 1 } - new NDoubleList { 1, 2 });
            Assert.Throws<ArgumentException>(() => new NDoubleList { 1 } / 0.0);
            Assert.Throws<NotSupportedException>(() => new NStringList { "a" } * "b");
            Assert.Throws<NotImplementedException>(() => new NList<int> { 1 } + 1);
        }

        [Fact]
        public void DmListHelpers()
        {
            var part = new NDoubleList();
            new NDoubleList { 0, 10, 20 }.DMRpart(part, 0.5, 1.5);
            Assert.Equal(new[] { 5.0, 10, 15 }, part);
            Assert.Equal(0.25, new NDoubleList { 0, 10 }.DMLocate(2.5, 0, DMLocateStrOption.Contains));
            var moved = new NStringList { "a", "b", "c", "d" };
            moved.DMMove(1, 3);
            Assert.Equal(new[] { "a", "c", "d", "b" }, moved);
            // the key is sorted too, the other list follows it (core M5)
            var key = new NIntegerList { 3, 1, 2 };
            var other = new NStringList { "c", "a", "b" };
            key.DMSort(other);
            Assert.Equal(new[] { 1, 2, 3 }, key);
            Assert.Equal(new[] { "a", "b", "c" }, other);
            // a value is compared only with the values kept (core M6)
            var near = new NDoubleList { 1.0, 1.000008, 1.000016 };
            near.DMRemoveDupl();
            Assert.Equal(new[] { 1.0, 1.000016 }, near);
            Assert.Equal(2, new NIntegerList { 1, 2, 3 }.DMDiff(new NIntegerList { 1, 2, 4 }));
            var padded = new NList<int>();
            padded[3] = 7;
            Assert.Equal(new[] { 0, 0, 0, 7 }, padded);
        }
    }
}
