/*
 * Integration tests that open the host through Engine, register and open a stored project version,
 * and write host-side descriptions directly as numbered records. The tests then read those records
 * back through the grain, criteria, loading condition and lightweight APIs. Helpers write each
 * kind of stored data: Room writes a box-shaped room, StoreLoadingCondition writes the quantities
 * and righting lever curve of a loading condition, and StoreCriterion writes a GM criterion. Each
 * test works inside one using block, so the host is open while records are written and read, and
 * closed afterwards.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using GartaVia.Geometry;
using GartaVia.Grain;
using GartaVia.Grain.Legacy;
using GartaVia.Intactstability.Criteria;
using GartaVia.Loadingconditions;
using GartaVia.LoadingConditions.Lightweight;
using GartaVia.LoadingConditions.Lightweight.Legacy;
using GartaVia.Project;
using GartaVia.Project.Legacy;
using Soldemex.Legacy;
using Soldemex.Util.Measure;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>Grain cargo spaces, intact stability criteria, loading conditions and lightweight.</summary>
    public class GrainTests
    {
        /// <summary>
        /// Native entry point of the test's host library. Version calls it to add project GRAIN,
        /// with the temp folder as its path and the single version A, before opening that version.
        /// </summary>
        [DllImport("napaapi")]
        private static extern void napaapi_stub_AddProject(string name, string path, string versions);

        /// <summary>The project version of a stored project, as the program opens it.</summary>
        private static IProjectVersion Version()
        {
            napaapi_stub_AddProject("GRAIN", System.IO.Path.GetTempPath(), "A");
            return new NProject("GRAIN").GetVersion("A");
        }

        /// <summary>Stores room R1, the box x 0..30, y -10..10, z 0..15, as the host holds it.</summary>
        private static IRoom Room(IProjectVersion pv)
        {
            NDescription d = NDescription.Create("R1", (NDescriptionType)4, NDescriptionCreateOptions.Overwrite);
            d.CreateInt32Record(1000, 1, NRecordPosition.Last).Set(1, 2);
            d.CreateDoubleRecord(1001, 2, NRecordPosition.Last).Values = new[] { 0.0, 30 };
            d.CreateDoubleRecord(1002, 2, NRecordPosition.Last).Values = new[] { -10.0, 10 };
            d.CreateDoubleRecord(1003, 2, NRecordPosition.Last).Values = new[] { 0.0, 15 };
            // The room is looked up by name, so the records above must be written first.
            return pv.GeometryManager.GetRoom("R1");
        }

        /// <summary>Stores a loading condition as the host holds it: quantities and righting levers.</summary>
        private static void StoreLoadingCondition(string name, double grm)
        {
            NDescription d = NDescription.Create("LC*" + name, NDescriptionCreateOptions.Overwrite);
            NStringRecord symbols = d.CreateStringRecord(1, 0, NRecordPosition.Last);
            NDoubleRecord values = d.CreateDoubleRecord(2, 0, NRecordPosition.Last);
            // Symbols in record 1 and values in record 2 pair up by position, so both arrays must
            // keep the same length and order: GM 1.2, GMCORR -0.05, KMT 9.0 and so on, with GRM
            // taken from the argument.
            string[] s = { "GM", "GMCORR", "KMT", "XCG", "YCG", "ZCG", "T", "TRIM", "HEEL", "DISP", "GRM" };
            double[] v = { 1.2, -0.05, 9.0, 60, 0.1, 7.8, 7.5, 0.01, 0, 10000, grm };
            foreach (string x in s) symbols.Add(x);
            values.Values = v;
            // Records 3 and 4 form the righting lever curve: angles 0 to 60 in steps of 10, and
            // the lever at each angle, peaking at 0.50 at 40.
            d.CreateDoubleRecord(3, 0, NRecordPosition.Last).Values = new[] { 0.0, 10, 20, 30, 40, 50, 60 };
            d.CreateDoubleRecord(4, 0, NRecordPosition.Last).Values = new[] { 0.0, 0.17, 0.34, 0.45, 0.50, 0.48, 0.40 };
        }

        [Fact]
        public void GrainCargoSpaceIsDefinedAndReadBack()
        {
            using (new Engine())
            {
                IProjectVersion pv = Version();
                IGrainManager gm = pv.GrainManager;
                // The room top at z 15 becomes deck 0, and decks 12 and 8 are added as decks 1 and
                // 2. The hatches go on deck 0 and the girder on deck 2, at height 8.
                IGrainCargoSpace gcs = gm.CreateGrainCargoSpace("HOLD1", Room(pv), true);
                gcs.AddDeck(1, Plane.GetZNormalInstance(12));
                gcs.AddDeck(2, Plane.GetZNormalInstance(8));
                IHatch a = gcs.Decks[0].AddHatch(new Limits(10, 20), new Limits(-5, 5), 1.5);
                a.AftBeam.GrainFeedingHoles = "H-A";
                IHatch b = gcs.Decks[0].AddHatch(new Limits(22, 28), new Limits(-4, 4), 1.0);
                b.AftBeam.GrainFeedingHoles = "H-B";
                a.AddHatchCoverGirder(3, 0.5, true, new Limits(10, 20));
                gcs.Decks[2].AddGirder(4, 0.8, new Limits(5, 25));
                gcs.AddDivision(0, new Limits(5, 25), new Limits(0, 15), true);
                gcs.ReferenceHeightForUllage = 14.5;
                gcs.DescriptiveText = "No. 1 hold";

                // The lookup uses lower case, so names match without regard to case.
                IGrainCargoSpace read = gm.GetGrainCargoSpace("hold1");
                Assert.Equal(new[] { 15.0, 12, 8 }, read.Decks.Select(d => d.Height).ToArray());
                Assert.True(read.HatchIncluded);
                Assert.Equal("No. 1 hold", read.DescriptiveText);
                Assert.Equal(new[] { 0.0, 14.5 }, new[] { read.ReferenceHeightForHoldBottom, read.ReferenceHeightForUllage });
                IHatch hatch = read.Decks[0].Hatches[0];
                Assert.Equal(1.5, hatch.CoverHeight, 5);
                // The hatch top is the deck height plus the cover height: 15 + 1.5 = 16.5.
                Assert.Equal(16.5, hatch.BoundingBox.ZMax, 5);
                // A hatch cover girder added at 3 with the flag set reads back as a mirrored pair
                // at 3 and -3. Setting one side to -4 moves the other to 4.
                Assert.Equal(new[] { 3.0, -3 }, hatch.HatchCoverGirders.Select(g => g.YCoordinate).ToArray());
                hatch.HatchCoverGirders[1].YCoordinate = -4;
                Assert.Equal(new[] { 4.0, -4 }, hatch.HatchCoverGirders.Select(g => g.YCoordinate).ToArray());
                Assert.True(read.Division.Conditional);
                Assert.Equal(25, read.Division.XLimits.Max, 5);
                Assert.Null(gm.GetGrainCargoSpace("HOLD2"));

                // Removing hatch A leaves hatch B with its own grain feeding holes intact.
                read.Decks[0].RemoveHatch(hatch);
                Assert.Equal("H-B", read.Decks[0].Hatches.Single().AftBeam.GrainFeedingHoles);
                // Removing deck 1 (height 12) shifts the deck at 8 to index 1, and its girder at y
                // 4 moves with it.
                read.RemoveDeck(1);
                Assert.Equal(new[] { 15.0, 8 }, read.Decks.Select(d => d.Height).ToArray());
                Assert.Equal(4, read.Decks[1].Girders.Single().YCoordinate, 5);
                read.RemoveDeck(1);
                // Once both added decks are gone, record 3600 of the stored description holds no
                // values.
                Assert.Empty(((NDoubleRecord)((NGrainCargoSpace)read).Description.GetRecordByNumber(3600)).Values);
                read.Delete();
                Assert.Null(gm.GetGrainCargoSpace("HOLD1"));
            }
        }

        [Fact]
        public void GrainLoadsReadTheHostResults()
        {
            using (new Engine())
            {
                IProjectVersion pv = Version();
                IGrainCargoSpace gcs = pv.GrainManager.CreateGrainCargoSpace("HOLD3", Room(pv), false);
                // the results the host writes after the end-of-definition record: code, q, then
                // load height, volume, mx, myi, myr, mzi, mzr and volume for weight
                NDescription d = ((NGrainCargoSpace)gcs).Description;
                // Values are read by position. From record 340, the test expects the partial load
                // for volume 500 to give load height 8.2, transverse moment 300 (sixth value) and
                // volume for weight 480 (last value). From record 999, it expects the filled and
                // trimmed load to give volume 4500 and resulting Z moment 30100.
                d.CreateDoubleRecord(340, 9, NRecordPosition.Last).Values = new[] { 500.0, 8.2, 499, 1000, 0, 300, 2000, 2100, 480 };
                d.CreateDoubleRecord(999, 9, NRecordPosition.Last).Values = new[] { 0.0, 15, 4500, 9000, 0, 50, 30000, 30100, 4400 };

                IGrainLoad partial = gcs.GetPartialLoadByVolume(500);
                Assert.Equal(500, partial.Volume, 5);
                Assert.Equal(8.2, partial.LoadHeight, 5);
                Assert.Equal(300, partial.TransverseVolumetricMoment.Value, 5);
                Assert.Equal(480, partial.VolumeForWeightCalculation, 5);
                Assert.Equal(4500, gcs.FilledAndTrimmedLoad.Volume, 5);
                Assert.Equal(30100, gcs.FilledAndTrimmedLoad.ResultingMomentZ, 5);
                // No record is written for the filled untrimmed load, and its volume is expected
                // to be 0.
                Assert.Equal(0, gcs.FilledAndUntrimmedLoad.Volume, 5);
            }
        }

        [Fact]
        public void CalculationMethodIsKeptPerLoadType()
        {
            using (new Engine())
            {
                IGrainManager gm = Version().GrainManager;
                // Before anything is set, the filled and trimmed type gives FILLED_DEFAULT.
                Assert.Equal(CalculationMethodConstants.FILLED_DEFAULT, gm.GetCalculationMethod(GrainLoadType.FILLED_AND_TRIMMED));
                gm.SetCalculationMode(GrainLoadType.FILLED_UNTRIMMED, CalculationMethodConstants.FILLED_VERTICAL_GRM);
                gm.SetCalculationMode(GrainLoadType.PARTIAL_LOAD, CalculationMethodConstants.PARTIAL_DEFAULT);
                ICalculationMethod partial = gm.GetCalculationMethod(GrainLoadType.PARTIAL_LOAD);
                Assert.Equal(CalculationMethodConstants.PARTIAL_DEFAULT, partial);
                // The namespace is spelled out because both imported namespaces, GartaVia.Grain
                // and GartaVia.LoadingConditions.Lightweight, have a CenterOfGravity.
                Assert.Equal(GartaVia.Grain.CenterOfGravity.CARGO, partial.VerticalCenterOfGravity);
                Assert.True(gm.GetCalculationMethod(GrainLoadType.FILLED_UNTRIMMED).UseVerticalGrainShiftCorrection);
                Assert.NotEqual(CalculationMethodConstants.PARTIAL_DEFAULT, CalculationMethodConstants.FILLED_DEFAULT);
                gm.SetCalculationMode(GrainLoadType.FILLED_UNTRIMMED, CalculationMethodConstants.UNTRIMMED_DEFAULT);
            }
        }

        [Fact]
        public void GrainCriteriaPassAndFail()
        {
            using (new Engine())
            {
                IProjectVersion pv = Version();
                // The two conditions differ only in grain shift moment: 1500 for GR1 and 3500 for
                // GR2.
                StoreLoadingCondition("GR1", 1500);
                StoreLoadingCondition("GR2", 3500);
                IGrainCriteria criteria = pv.GrainManager.GrainCriteria;

                IGrainCriteriaResult ok = criteria.Check(pv.LoadingConditionManager.GetLoadingCondition("GR1"), Side.PORT);
                // GM0 is GM plus its correction: 1.2 - 0.05 = 1.15. No deck edge, flooding angle
                // or opening is stored, so those come back as NaN and null.
                Assert.InRange(ok.ResultingHeelAngle, 8.4, 8.5);
                Assert.InRange(ok.ResidualArea, 0.075, 0.3);
                Assert.Equal(1.15, ok.GM0, 5);
                Assert.True(ok.Passed);
                Assert.True(double.IsNaN(ok.DeckEdgeImmersionAngle));
                Assert.True(double.IsNaN(ok.FloodingAngle));
                Assert.Null(ok.RelevantOpening);

                IGrainCriteriaResult heeled = criteria.Check(pv.LoadingConditionManager.GetLoadingCondition("GR2"), Side.PORT);
                // GR2's larger moment fails the heel criterion while GM still passes, yet the
                // overall result fails. So Passed requires every part to pass.
                Assert.False(heeled.HeelCriteriaPassed);
                Assert.True(heeled.MetacentricHeightCriteriaPassed);
                Assert.False(heeled.Passed);
            }
        }

        [Fact]
        public void IntactCriteriaAreListedAndEvaluated()
        {
            using (new Engine())
            {
                IProjectVersion pv = Version();
                StoreLoadingCondition("LC2", 0);
                StoreCriterion("GM015", "GM at least 0.15 m", 0.15);
                StoreCriterion("GM2", "GM at least 2 m", 2.0);
                ICriteriaManager cm = pv.CriteriaManager;
                // Names are sorted before comparing, so the listing order of AvailableCriteria
                // does not matter.
                Assert.Equal(new[] { "GM015", "GM2" }, cm.AvailableCriteria.Select(c => c.Name).OrderBy(n => n).ToArray());
                ILoadingCondition lc = pv.LoadingConditionManager.GetLoadingCondition("LC2");

                ICriteriaEvaluationResult r = cm.GetCriteria("GM015").Evaluate(lc);
                Assert.True(r.Passed);
                Assert.Equal(0.15, r.RequiredValue.Value, 5);
                Assert.Equal(Unit.METRE, r.RequiredValue.Unit);
                Assert.Equal(1.2, r.AttainedValue.Value, 5);
                // Maximum KG is KM minus the required GM: 9.0 - 0.15 = 8.85. The attained value
                // 1.2 is the stored GM.
                Assert.Equal(8.85, r.MaximumKG.Value, 5);
                Assert.Equal(0.15, r.MinimumGM.Value, 5);
                // The same condition fails a 2 m requirement because 1.2 < 2.
                Assert.False(cm.GetCriteria("GM2").Evaluate(lc).Passed);
            }
        }

        private static void StoreCriterion(string code, string text, double required)
        {
            // Criteria are stored under CRIT* plus the code. Record 1 holds the text, 2 the
            // quantity symbol, 3 the required value and 4 the unit, and the test expects "m" to
            // read back as Unit.METRE.
            NDescription d = NDescription.Create("CRIT*" + code, NDescriptionCreateOptions.Overwrite);
            d.CreateStringRecord(1, 0, NRecordPosition.Last).Add(text);
            d.CreateStringRecord(2, 0, NRecordPosition.Last).Add("GM");
            d.CreateDoubleRecord(3, 1, NRecordPosition.Last).Set(1, required);
            d.CreateStringRecord(4, 0, NRecordPosition.Last).Add("m");
        }

        [Fact]
        public void LoadingConditionIsReadFromTheHost()
        {
            using (new Engine())
            {
                ILoadingConditionManager lcm = Version().LoadingConditionManager;
                StoreLoadingCondition("LC1", 1500);
                // Each property is read from its stored symbol: GM 1.2, KMT 9.0 as KM, GRM as the
                // grain shift moment, ZCG 7.8, and T, TRIM and HEEL as the floating position.
                ILoadingCondition lc = lcm.GetLoadingCondition("LC1");
                Assert.Equal("LC1", lc.Name);
                Assert.Equal(1.2, lc.GM.Value, 5);
                Assert.Equal(Unit.METRE, lc.GM.Unit);
                Assert.Equal(9.0, lc.KM.Value, 5);
                Assert.Equal(1500, lc.GrainShiftMoment.Value, 5);
                Assert.Equal(7.8, lc.CenterOfGravity.Z, 5);
                FloatingPosition fp = lc.FloatingPosition;
                Assert.Equal(7.5, fp.Draught, 5);
                Assert.Equal(0.01, fp.Trim, 5);
                Assert.Equal(0, fp.Heel, 5);
                // An unknown name gives null, not an exception.
                Assert.Null(lcm.GetLoadingCondition("NOPE"));
            }
        }

        [Fact]
        public void LightweightKeepsElementsWeightAndCentreOfGravity()
        {
            using (new Engine())
            {
                var lw = (ILightweightDefinition)LightweightFactory.CreateLightweight("LW1");
                // The totals are weight-averaged. X = (100·50 + 300·70) / 400 = 65, Y = 300·2 /
                // 400 = 1.5, and Z = (100·8 + 300·10) / 400 = 9.5.
                lw.AddElement("E1", 100, 50, 0, 8, 40, 60, 20, "hull");
                lw.AddElement("E2", 300, 70, 2, 10, 60, 80, 20, "deckhouse");
                Assert.Equal(400, lw.Weight, 5);
                Assert.Equal(65, lw.CenterOfGravity.X, 5);
                Assert.Equal(1.5, lw.CenterOfGravity.Y, 5);
                Assert.Equal(9.5, lw.CenterOfGravity.Z, 5);

                // Setting weight and centre directly replaces the totals but leaves each element's
                // own values unchanged.
                lw.Weight = 2500;
                lw.CenterOfGravity = new GartaVia.LoadingConditions.Lightweight.CenterOfGravity(60, 0, 9);
                // A second lookup by name sees the same stored data, so deletions made through it
                // show up in lw below.
                ILightweightDefinition again = LightweightFactory.GetLightweight("LW1");
                Assert.Equal(2500, again.Weight, 5);
                Assert.Equal(9, again.CenterOfGravity.Z, 5);
                ILightweightElement[] elements = again.Elements;
                Assert.Equal(2, elements.Length);
                Assert.Equal("E1", elements[0].Name);
                Assert.Equal(100, elements[0].Weight, 5);
                Assert.Equal(8, elements[0].CenterOfGravity.Z, 5);
                Assert.Equal("deckhouse", ((NLightweightElement)elements[1]).Description);

                again.DeleteElement("E1");
                Assert.Equal(new[] { "E2" }, Array.ConvertAll(lw.Elements, e => e.Name));
                again.DeleteAllElements();
                Assert.Empty(lw.Elements);
            }
        }
    }
}
