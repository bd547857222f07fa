using System;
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
    }
}
