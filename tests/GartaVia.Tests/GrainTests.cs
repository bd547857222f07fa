using System;
using GartaVia.LoadingConditions.Lightweight;
using GartaVia.LoadingConditions.Lightweight.Legacy;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>Grain cargo spaces, intact stability criteria, loading conditions and lightweight.</summary>
    public class GrainTests
    {
        [Fact]
        public void LightweightKeepsElementsWeightAndCentreOfGravity()
        {
            using (new Engine())
            {
                var lw = (ILightweightDefinition)LightweightFactory.CreateLightweight("LW1");
                lw.AddElement("E1", 100, 50, 0, 8, 40, 60, 20, "hull");
                lw.AddElement("E2", 300, 70, 2, 10, 60, 80, 20, "deckhouse");
                Assert.Equal(400, lw.Weight, 9);
                Assert.Equal(65, lw.CenterOfGravity.X, 9);
                Assert.Equal(1.5, lw.CenterOfGravity.Y, 9);
                Assert.Equal(9.5, lw.CenterOfGravity.Z, 9);

                lw.Weight = 2500;
                lw.CenterOfGravity = new CenterOfGravity(60, 0, 9);
                ILightweightDefinition again = LightweightFactory.GetLightweight("LW1");
                Assert.Equal(2500, again.Weight, 9);
                Assert.Equal(9, again.CenterOfGravity.Z, 9);
                ILightweightElement[] elements = again.Elements;
                Assert.Equal(2, elements.Length);
                Assert.Equal("E1", elements[0].Name);
                Assert.Equal(100, elements[0].Weight, 9);
                Assert.Equal(8, elements[0].CenterOfGravity.Z, 9);
                Assert.Equal("deckhouse", ((NLightweightElement)elements[1]).Description);

                again.DeleteElement("E1");
                Assert.Equal(new[] { "E2" }, Array.ConvertAll(lw.Elements, e => e.Name));
                again.DeleteAllElements();
                Assert.Empty(lw.Elements);
            }
        }
    }
}
