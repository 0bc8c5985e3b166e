// 가대, 버팀대, 묶음: the rack, brace and valve commands run from the ribbon on pipes made here.
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using RevitHost;
using WELBENO.Utils;
using Xunit;

namespace PELROLIN.Tests
{
    public class PipeRackTests
    {
        /// <summary>
        /// Keeps every family instance in the document whose family name matches exactly. The order
        /// is whatever AllElements yields, so callers either sort the result or call Single on it.
        /// </summary>
        private static FamilyInstance[] Instances(Document doc, string family)
            => doc.AllElements.OfType<FamilyInstance>().Where(f => f.Symbol.Family.Name == family).ToArray();
        /// <summary>
        /// LookupParameter returns null for a name the element lacks, so a misspelt name throws
        /// here instead of failing an assert. Lengths come back in feet, which is why the asserts
        /// divide millimetre values by 304.8.
        /// </summary>
        private static double Param(Element e, string name) => e.LookupParameter(name).AsDouble();

        /// <summary>Picks the pipes, answers the dialog (level base unless given, given type, 100 mm margin; 배치 or Enter), then clicks pipe 101 at x = 5.</summary>
        private static RunResult Rack(Runner runner, string typeRadio, bool enter = false, string baseRadio = "radioButtonInstallTypeLevel")
        {
            // The first queued pick answers the command's pipe selection (both pipes). The second
            // gives the placement pick: pipe 101 and the point (5, 0, 3), which lies on that
            // pipe's axis.
            runner.QueuePick(101, 102);
            runner.QueuePick(new[] { new ElementId(101) }, new XYZ(5, 0, 3));
            return DialogDriver.Answer(() => runner.Run("가대"), form =>
            {
                // The base radio is set explicitly, so whatever base a previous run stored is
                // overridden by the dialog choice.
                DialogDriver.Find<RadioButton>(form, baseRadio).Checked = true;
                DialogDriver.Find<RadioButton>(form, typeRadio).Checked = true;
                DialogDriver.Find<TextBox>(form, "txt_RackMarginDist").Text = ".";   // the digits of "1." deleted: an entry not yet a number
                // The 100 mm margin appears in the asserts as 100 / 304.8 ≈ 0.328084 ft.
                DialogDriver.Find<TextBox>(form, "txt_RackMarginDist").Text = "100";
                // OnKeyDown is protected on Control, so it is called through reflection to press
                // Enter on the form instead of clicking the placement button.
                if (enter) typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(Keys.Enter) });
                else DialogDriver.Click(form, "buttonPlacement");
            });
        }

        [Fact]
        public void RackGoesUnderBothPipesWithAShoeOrUBoltOnEachAndEscChangesNothing()
        {
            // 50 mm pipe at y = 0 and 100 mm pipe at y = 1, both 3 ft over level 1F
            var model = TestModel.Basic()
                .Pipe(101, new XYZ(0, 0, 3), new XYZ(10, 0, 3), diameter: 0.164)
                .Pipe(102, new XYZ(0, 1, 3), new XYZ(10, 1, 3), diameter: 0.328);
            // Each Start() opens a fresh runner on the same model, so the shoe run, the U-bolt run
            // and the cancelled run never see one another's instances.
            var runner = model.Start();
            var run = Rack(runner, "rad_guideShoe");

            Assert.Equal(Result.Succeeded, run.Result);
            var doc = runner.Document;
            var rack = Instances(doc, "Chanel_Support_lower").Single();
            var shoes = Instances(doc, "Guide_Shoe");
            Assert.Equal(2, shoes.Length);
            // There is one shoe per pipe, each at that pipe's own Y of 0 or 1.
            Assert.Equal(new[] { 0.0, 1.0 }, shoes.Select(s => ((LocationPoint)s.Location).Point.Y).OrderBy(y => y).ToArray());
            Assert.Equal(1, rack.LookupParameter("First_Chanel").AsInteger());
            // The expected width is the two diameters, plus the 1 ft spacing between the pipe
            // axes, plus the margin: 0.164 + 0.328 + 1 + 0.328084 = 1.820084 ft.
            Assert.Equal(0.164 + 0.328 + 1 + 100 / 304.8, Param(rack, "Support_Width"), 6);
            // under the larger pipe's bottom by the shoe stack (cover 5 mm + plate + shoe height)
            var stack = 5 / 304.8 + 0.0197 + 0.328;
            var rackPt = ((LocationPoint)rack.Location).Point;
            // The larger pipe's bottom is 3 − 0.164 = 2.836. Taking away the stack (0.016404 +
            // 0.0197 + 0.328 = 0.364104) gives 2.471896 ft.
            Assert.Equal(3 - 0.328 / 2 - stack, rackPt.Z, 6);
            // The rack sits midway between the pipe axes at y = 0 and y = 1.
            Assert.Equal(0.5, rackPt.Y, 6);
            // Support_Height1 equals the absolute Z here because it is measured from level 1F.
            Assert.Equal(3 - 0.328 / 2 - stack, Param(rack, "Support_Height1"), 6);
            // the smaller pipe's shoe is taller by the radius difference
            var small = shoes.Single(s => ((LocationPoint)s.Location).Point.Y < 0.5);
            // The radii are 0.164 and 0.082, so the smaller pipe's shoe height is 0.328 + 0.082 =
            // 0.41 ft.
            Assert.Equal(0.328 + 0.082, Param(small, "SupportHeight"), 6);
            Assert.Equal(0.082, Param(small, "GuideShoeCoverInRad"), 6);

            var ubolts = model.Start();
            Assert.Equal(Result.Succeeded, Rack(ubolts, "rad_Ubolt").Result);
            var bolts = Instances(ubolts.Document, "U_bolt");
            Assert.Equal(2, bolts.Length);
            Assert.Empty(Instances(ubolts.Document, "Guide_Shoe"));
            // The U-bolt on the 100 mm pipe (y = 1) takes a 16 mm bolt. The next test expects 12
            // mm for a 60 mm outer diameter.
            Assert.Equal(16 / 304.8, Param(bolts.Single(b => ((LocationPoint)b.Location).Point.Y > 0.5), "Bolt_Diameter"), 6);

            // This run queues no picks and answers no dialog. The test name calls this Esc, and it
            // must leave no added or changed elements.
            var esc = model.Start().Run("가대");
            Assert.Empty(esc.Added);
            Assert.Empty(esc.Changed);
        }

        [Fact]
        public void RackOnAnUpperLevelClosedWithEnterMeetsTheLowestPipeAndEachUBoltTakesItsOwnPipe()
        {
            // on 2F (12 ft), 3 ft over it: a bare 50 mm pipe and a 40 mm pipe with 10 mm insulation; a floor on 1F
            var runner = TestModel.Basic()
                .Add(new JObject { ["id"] = 5, ["class"] = "Level", ["name"] = "2F", ["elevation"] = 12.0 })
                .Add(new JObject { ["id"] = 6, ["class"] = "Floor", ["level"] = 1, ["outline"] = new JArray(new JArray(-5, -5, 0), new JArray(20, -5, 0), new JArray(20, 5, 0), new JArray(-5, 5, 0)) })
                .Add(new JObject { ["id"] = 7, ["class"] = "PipeInsulationType", ["name"] = "보온" })
                .Add(new JObject { ["id"] = 8, ["class"] = "PipeInsulation", ["host"] = 102, ["type"] = 7, ["thickness"] = 10 / 304.8 })
                .Pipe(101, new XYZ(0, 0, 15), new XYZ(10, 0, 15), diameter: 0.164, level: 5)
                .Pipe(102, new XYZ(0, 1, 15), new XYZ(10, 1, 15), diameter: 40 / 304.8, level: 5).Start();
            // The registry still says Structure, yet Rack checks the level radio. A structure base
            // would measure from the 1F floor, so heights measured from 2F show that the dialog
            // choice won.
            Reg.setReg("PipeRackInstallBase", EnumPipeRackInstallBase.Structure.ToString()); // an earlier run's base
            Assert.Equal(Result.Succeeded, Rack(runner, "rad_Ubolt", enter: true).Result);

            // the rack top meets the larger insulated pipe's underside; offset and legs measured from 2F
            var rack = Instances(runner.Document, "Chanel_Support_lower").Single();
            // The insulated 40 mm pipe's underside is 3 − 0.065617 − 0.032808 = 2.901575 ft above
            // 2F. That is lower than the bare 50 mm pipe's 3 − 0.082 = 2.918, and with U-bolts
            // there is no shoe stack under it.
            var top = 3 - 20 / 304.8 - 10 / 304.8;
            // The absolute Z adds 2F's elevation of 12 ft to the offset.
            Assert.Equal(12 + top, ((LocationPoint)rack.Location).Point.Z, 6);
            Assert.Equal(top, Param(rack, "Support_Height1"), 6);
            var bolts = Instances(runner.Document, "U_bolt").OrderBy(b => ((LocationPoint)b.Location).Point.Y).ToArray();
            // Sorting by Y puts pipe 101 (y = 0) first. Its bare outer diameter is its 0.164 ft
            // diameter.
            Assert.Equal(0.164, Param(bolts[0], "OutDiameter"), 6);
            // Pipe 102's bolt spans the insulation: 40 + 2·10 = 60 mm.
            Assert.Equal(60 / 304.8, Param(bolts[1], "OutDiameter"), 6);
            Assert.Equal(12 / 304.8, Param(bolts[1], "Bolt_Diameter"), 6);
        }

        [Fact]
        public void RackOnTheStructureStandsOnTheFloorUnderThePipesAndFailsWithoutOne()
        {
            // pipes 3 ft over 2F (12 ft); a floor on 2F elsewhere in plan, and (first run) one on 1F under the pipes
            JObject Floor(int id, int level, double x, double z) => new JObject { ["id"] = id, ["class"] = "Floor", ["level"] = level,
                ["outline"] = new JArray(new JArray(x, -5, z), new JArray(x + 25, -5, z), new JArray(x + 25, 5, z), new JArray(x, 5, z)) };
            // Each call builds a new model. Floor 9 lies on 2F at x 30..55, which is outside the
            // pipes' plan extent of x 0..10. The pipes keep the default diameter, which the assert
            // below takes as 0.164 ft.
            TestModel Model() => TestModel.Basic().Add(new JObject { ["id"] = 5, ["class"] = "Level", ["name"] = "2F", ["elevation"] = 12.0 })
                .Add(Floor(9, 5, 30, 12)).Pipe(101, new XYZ(0, 0, 15), new XYZ(10, 0, 15), level: 5).Pipe(102, new XYZ(0, 1, 15), new XYZ(10, 1, 15), level: 5);
            // Floor 6 on 1F covers x −5..20 at z = 0, directly under both pipes.
            var runner = Model().Add(Floor(6, 1, -5, 0)).Start();
            Assert.Equal(Result.Succeeded, Rack(runner, "rad_Ubolt", baseRadio: "radioButtonInstallTypeStructure").Result);
            // From the floor top at z 0 to the pipe bottom is 15 − 0.082 = 14.918 ft.
            Assert.Equal(15 - 0.164 / 2, Param(Instances(runner.Document, "Chanel_Support_lower").Single(), "Support_Height1"), 6);   // from 1F's floor

            // Without floor 6 there is no floor under the pipes, so the structure base finds
            // nothing, the run fails and nothing is added.
            var none = Rack(Model().Start(), "rad_Ubolt", baseRadio: "radioButtonInstallTypeStructure");
            Assert.Equal(Result.Failed, none.Result);
            Assert.Empty(none.Added);
        }

        [Fact]
        public void BraceIsPlacedOnAPlaneAtThePickWithItsParameters()
        {
            var runner = TestModel.Basic().Pipe(101, new XYZ(0, 0, 3), new XYZ(10, 0, 3), diameter: 0.328).Start();
            // The pick is 2 ft off the pipe in Y. The brace is expected at (4, 0, 3), the pick's X
            // on the pipe axis.
            runner.QueuePick(new[] { new ElementId(101) }, new XYZ(4, 2, 3));
            Assert.Equal(Result.Succeeded, runner.Run("버팀대").Result);

            var brace = Instances(runner.Document, "횡방향버팀대").Single();
            Assert.True(((LocationPoint)brace.Location).Point.IsAlmostEqualTo(new XYZ(4, 0, 3)));
            Assert.IsType<ReferencePlane>(brace.Host);
            // BCoverInRad is the pipe's radius: 0.328 / 2.
            Assert.Equal(0.164, Param(brace, "BCoverInRad"), 6);
            Assert.Equal(System.Math.PI / 4, Param(brace, "PipeAngle"), 6);
            // 1000 mm is 3.280840 ft.
            Assert.Equal(1000 / 304.8, Param(brace, "Totaldist"), 6);
        }

        [Fact]
        public void ValveGoesOnTheNearerEndConnectedWithA200mmPipeOut()
        {
            var runner = TestModel.Basic().Pipe(101, new XYZ(0, 0, 3), new XYZ(10, 0, 3)).Start();
            // A pick at x = 8 is nearer the x = 10 end than the x = 0 end, which selects the end
            // that gets the valve.
            runner.QueuePick(new[] { new ElementId(101) }, new XYZ(8, 0, 3));
            Assert.Equal(Result.Succeeded, runner.Run("묶음").Result);

            var doc = runner.Document;
            var valve = Instances(doc, "KS_Butterfly Valve -Lever").Single();
            var pipe = (Pipe)doc.GetElement(new ElementId(101));
            // The connector with X > 5 is the picked end; the other end stays at x = 0.
            var end = pipe.ConnectorManager.Connectors.Cast<Connector>().Single(c => c.Origin.X > 5);
            double half = 0.082021; // half the length of the valve family in src/Libraries/Header/family/2019
            // The end is pulled back by half the valve: 10 − 0.082021 = 9.917979.
            Assert.True(end.Origin.IsAlmostEqualTo(new XYZ(10 - half, 0, 3)), "pipe end pulled back to the valve: " + end.Origin);
            Assert.True(end.AllRefs.Cast<Connector>().Any(c => c.Owner.Id == valve.Id));
            // The only pipe other than 101 is the one the command adds.
            var outPipe = doc.AllElements.OfType<Pipe>().Single(p => p.Id.IntegerValue != 101);
            var line = (Line)((LocationCurve)outPipe.Location).Curve;
            // The outgoing pipe starts at the valve's far face, 10.082021. Being 200 mm (0.656168
            // ft) long, it ends near x = 10.738189.
            Assert.True(line.GetEndPoint(0).IsAlmostEqualTo(new XYZ(10 + half, 0, 3)));
            Assert.Equal(200 / 304.8, line.Length, 6);
            Assert.Equal(pipe.Diameter, outPipe.Diameter, 6);
        }
    }
}
