// Drain branches to plumbing fixtures (배수 연결), duct S-offset (덕트 옵셋) and pipe interval (배관 간격), run from the ribbon.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using RevitHost;
using Xunit;
using static WELBENO.Utils.Unit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Builds models with TestModel, queues picks on the runner and answers dialogs, then checks
    /// the elements that 배수 연결, 배관 간격 and 덕트 옵셋 added, changed or deleted.
    /// </summary>
    public class DrainTests : LicensedTest
    {
        /// <summary>
        /// A point as the JSON array the model file uses.
        /// </summary>
        private static JArray P(double x, double y, double z) => new JArray(x, y, z);

        /// <summary>Answers the dialogs a run opens, in order; the texts of message boxes go to <paramref name="messages"/>.</summary>
        internal static T Dialogs<T>(Func<T> run, List<string> messages, params Action<Form>[] answers)
        {
            // Index of the next answer, used only for forms that are not message boxes.
            int next = 0;
            // Forms already handled; an answered form can still be open on the next tick and must
            // not be answered twice.
            var seen = new HashSet<Form>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !seen.Contains(f));
                if (form == null) return;
                seen.Add(form);
                // Message gives null for forms that are not message boxes; a message box's text is
                // kept and the box closed with OK.
                var text = DialogDriver.Message(form);
                if (text != null) { messages.Add(text); form.DialogResult = DialogResult.OK; return; }
                // A form beyond the given answers is cancelled, so a run never waits on an
                // unexpected dialog.
                if (next < answers.Length) answers[next++](form); else form.DialogResult = DialogResult.Cancel;
            };
            timer.Start();
            // The timer is stopped and disposed even when the run throws.
            try { return run(); } finally { timer.Stop(); timer.Dispose(); }
        }

        /// <summary>A drain main (100 mm) along X at z 0, fixtures with a 50 mm outlet 1.5 ft up beside it at x 5, 12 and 25 (past its end).</summary>
        private static Runner DrainModel(string yFamily = null)
        {
            // Pipe type 3 maps its elbows and junctions to the Elbow and Tee symbols; the basin's
            // one connector lies 0.5 ft below the instance point, points down and has a 25 mm
            // radius, a 50 mm outlet.
            var m = new TestModel()
                .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "1F", ["elevation"] = 0.0 })
                .Add(new JObject { ["id"] = 2, ["class"] = "ViewPlan", ["name"] = "1F plan", ["level"] = 1 })
                .Add(new JObject { ["id"] = 3, ["class"] = "PipeType", ["name"] = "Drain", ["fittings"] = new JObject { ["Elbows"] = 21, ["Junctions"] = 23 } })
                .Add(new JObject { ["id"] = 4, ["class"] = "PipingSystemType", ["name"] = "Sanitary" })
                .Add(new JObject { ["id"] = 20, ["class"] = "Family", ["name"] = "Elbow", ["category"] = "OST_PipeFitting", ["partType"] = "Elbow" })
                .Add(new JObject { ["id"] = 21, ["class"] = "FamilySymbol", ["name"] = "Elbow", ["family"] = 20 })
                .Add(new JObject { ["id"] = 22, ["class"] = "Family", ["name"] = "Tee", ["category"] = "OST_PipeFitting", ["partType"] = "Tee" })
                .Add(new JObject { ["id"] = 23, ["class"] = "FamilySymbol", ["name"] = "Tee", ["family"] = 22 })
                .Add(new JObject
                {
                    ["id"] = 30, ["class"] = "Family", ["name"] = "Basin", ["category"] = "OST_PlumbingFixtures",
                    ["connectors"] = new JArray(new JObject { ["origin"] = P(0, 0, -0.5), ["direction"] = P(0, 0, -1), ["radius"] = MMToFeet(25) }),
                })
                .Add(new JObject { ["id"] = 31, ["class"] = "FamilySymbol", ["name"] = "Basin", ["family"] = 30, ["active"] = true })
                .Pipe(100, new XYZ(0, 0, 0), new XYZ(20, 0, 0), MMToFeet(100));
            // Fixture ids 101, 102 and 103.
            int id = 101;
            // A fixture at (x, 2, 2) has its outlet at z 1.5, 2 ft off the main; the main runs
            // from x 0 to 20, so the fixture at x 25 cannot be reached.
            foreach (var x in new[] { 5.0, 12.0, 25.0 })
                m.Add(new JObject { ["id"] = id++, ["class"] = "FamilyInstance", ["type"] = 31, ["level"] = 1, ["point"] = P(x, 2, 2) });
            var runner = m.Start();
            var doc = runner.Document;
            // The Y family is loaded after the model starts, from the library folder unless a test
            // passes its own file.
            using (doc.Loading()) doc.LoadFamily(yFamily ?? WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\DrainConnect") + "\\Drain_Y.rfa");
            return runner;
        }

        private static void Drain(int layout, string fitting, string unreached)
        {
            var runner = DrainModel();
            var (run, messages) = RunDrain(runner, layout);
            var doc = runner.Document;

            Assert.Equal(Result.Succeeded, run.Result);
            var added = run.Added.Select(i => doc.GetElement(new ElementId(i))).ToList();
            var fittings = added.OfType<FamilyInstance>().Where(f => f.Symbol.FamilyName == fitting).ToList();
            // Two fittings, for the fixtures at x 5 and 12; the one at x 25 gets none.
            Assert.Equal(2, fittings.Count);
            // Single requires each fitting connector to be joined to exactly one connector, and
            // its radius must equal half that pipe's diameter.
            foreach (var c in fittings.SelectMany(f => WELBENO.Utils.Util.GetElementConnectors(f)))   // each joined to a pipe of its size
                Assert.Equal(((Pipe)c.AllRefs.Cast<Connector>().Single().Owner).Diameter / 2, c.Radius, 9);
            var pipes = added.OfType<Pipe>().ToList();
            Assert.Equal(2, pipes.Count(p => Math.Abs(p.Diameter - MMToFeet(100)) < 1e-9));                       // the main's new pieces
            // Every other added pipe is a 50 mm branch.
            Assert.True(pipes.Where(p => Math.Abs(p.Diameter - MMToFeet(100)) > 1e-9).All(p => Math.Abs(p.Diameter - MMToFeet(50)) < 1e-9));
            // Counts distinct owners, so an element joined to both fittings counts once.
            Assert.Equal(5, fittings.SelectMany(f => WELBENO.Utils.Util.GetElementConnectors(f)).Select(c => c.AllRefs.Cast<Connector>().Single().Owner.Id).Distinct().Count());
            // Exactly one message, naming the one fixture left unreached.
            Assert.Contains(unreached, Assert.Single(messages));
        }

        /// <summary>Picks the main and the fixtures and runs 배수 연결 with the layout; the dialog's default Y family.</summary>
        private static (RunResult, List<string>) RunDrain(Runner runner, int layout)
        {
            // The first pick is the main, then the three fixtures together.
            runner.QueuePick(100);
            runner.QueuePick(101, 102, 103);
            var messages = new List<string>();
            var run = Dialogs(() => runner.Run("배수 연결"), messages, f =>
            {
                // Layouts 0–3 check rad1–rad4.
                DialogDriver.Find<RadioButton>(f, "rad" + (layout + 1)).Checked = true;
                DialogDriver.Click(f, "btnOK");
            });
            return (run, messages);
        }

        /// <summary>
        /// Layouts 0 and 1 use tees, 2 and 3 the Drain_Y family; each expects its own message for
        /// the unreached fixture.
        /// </summary>
        [Fact] public void DrainT1FacingTees() => Drain(0, "Tee", "1개의 위생기기와 메인배관이 교차하지 않습니다.");
        [Fact] public void DrainT2RightAngleTees() => Drain(1, "Tee", "1개의 파이프와 메인배관이 교차하지 않습니다.");
        [Fact] public void DrainY1FacingWyes() => Drain(2, "Drain_Y", "1개의 45도 파이프가 메인관에 교차하지 않습니다.");
        [Fact] public void DrainY2RightAngleWyes() => Drain(3, "Drain_Y", "1개의 45도 파이프와 메인배관이 교차하지 않습니다.");

        /// <summary>The shipped Drain_Y.rfa as <paramref name="edit"/> leaves it, in a file of its own.</summary>
        private static string YFamily(Action<JObject> edit)
        {
            // The family file is parsed as JSON, so parts of it can be removed before the copy is
            // written.
            var y = JObject.Parse(System.IO.File.ReadAllText(WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\DrainConnect") + "\\Drain_Y.rfa"));
            edit(y);
            // A fresh GUID folder keeps the file name Drain_Y.rfa and keeps copies from different
            // runs apart.
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelrolin-" + Guid.NewGuid().ToString("N"), "Drain_Y.rfa");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            System.IO.File.WriteAllText(file, y.ToString());
            return file;
        }

        /// <summary>A Y family without the NomRad1/NomRad2 parameters keeps its own sizes, and both reached fixtures still get their Y.</summary>
        [Theory, InlineData(2), InlineData(3)]
        public void DrainYFamilyWithoutSizeParameters(int layout)
        {
            var runner = DrainModel(YFamily(y =>
            {
                // Without the parameters and connector formulas, the connector sizes stay fixed.
                y.Remove("parameters");
                foreach (JObject c in y["connectors"]) c.Remove("formulas");
            }));

            var (run, _) = RunDrain(runner, layout);
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal(2, run.Added.Select(i => runner.Document.GetElement(new ElementId(i))).OfType<FamilyInstance>().Count(f => f.Symbol.FamilyName == "Drain_Y"));
        }

        /// <summary>A Y family without its branch connector fails Y2 at the first fixture, after its pipes and Y are drawn: the run keeps none of them.</summary>
        [Fact]
        public void DrainY2FailingPartwayKeepsNothing()
        {
            // Removes the third connector, index 2, and runs layout 3 (Y2); after the failure
            // partway no added element may remain.
            var (run, _) = RunDrain(DrainModel(YFamily(y => ((JArray)y["connectors"]).RemoveAt(2))), 3);
            Assert.Empty(run.Added);
        }
        /// <summary>Reference pipe 100 (100 mm) along X; pipes 101-103 (50, 65, 80 mm; 102 with 20 mm insulation) beside and above it, unevenly.</summary>
        [Fact]
        public void PipeIntervalHorizontalThenVertical()
        {
            // Pipe 102 gets 20 mm of insulation through PipeInsulation 110.
            var m = TestModel.Basic()
                .Add(new JObject { ["id"] = 5, ["class"] = "PipeInsulationType", ["name"] = "Glass wool" })
                .Pipe(100, new XYZ(0, 0, 10), new XYZ(20, 0, 10), MMToFeet(100))
                .Pipe(101, new XYZ(0, 1.0, 11.2), new XYZ(20, 1.0, 11.2), MMToFeet(50))
                .Pipe(102, new XYZ(0, 1.7, 12.1), new XYZ(20, 1.7, 12.1), MMToFeet(65))
                .Pipe(103, new XYZ(0, 3.1, 12.9), new XYZ(20, 3.1, 12.9), MMToFeet(80))
                .Add(new JObject { ["id"] = 110, ["class"] = "PipeInsulation", ["host"] = 102, ["type"] = 5, ["thickness"] = MMToFeet(20) });
            var runner = m.Start();
            var doc = runner.Document;
            Func<int, Line> line = id => (Line)((LocationCurve)doc.GetElement(new ElementId(id)).Location).Curve;
            // Outer diameters and insulation thicknesses in mm for pipes 100–103, in that order;
            // 103's 25 mm is typed in the dialog during the first pass.
            double[] od = { 100, 50, 65, 80 }, ins = { 0, 0, 20, 25 };
            // The horizontal pass runs first; the vertical pass starts from the pipes it moved, on
            // the same model.
            foreach (var vertical in new[] { false, true })
            {
                runner.QueuePick(vertical ? new[] { 100, 101, 102, 103 } : new[] { 101, 102, 103 });   // the reference among the pipes to move, or not
                // Then the reference pipe on its own.
                runner.QueuePick(100);
                var run = DialogDriver.Answer(() => runner.Run("배관 간격"), f =>
                {
                    DialogDriver.Find<TextBox>(f, "txt_Offset").Text = "100";
                    DialogDriver.Find<RadioButton>(f, vertical ? "rad_Vertical" : "rad_Horizontal").Checked = true;
                    var grid = DialogDriver.Find<DataGridView>(f, "grid_Insulation");
                    // Only in the horizontal pass is pipe 103's insulation, column 2 of its row,
                    // set to 25 mm; the vertical pass relies on it being kept.
                    if (!vertical) grid.Rows.Cast<DataGridViewRow>().Single(r => ((string)r.Cells[0].Value).StartsWith("103 ")).Cells[2].Value = "25";
                    DialogDriver.Click(f, "btnOK");
                });
                Assert.Equal(Result.Succeeded, run.Result);
                // Checks each neighbour pair (100,101), (101,102) and (102,103), along Y or, in
                // the vertical pass, along Z.
                for (int i = 1; i < 4; i++)
                {
                    XYZ a = line(99 + i).GetEndPoint(0), b = line(100 + i).GetEndPoint(0);
                    double centres = vertical ? b.Z - a.Z : b.Y - a.Y;
                    // Clear gap = centre distance − half of both diameters − both insulations =
                    // 100 mm; for 102 and 103 the centres end up 100 + 72.5 + 20 + 25 = 217.5 mm
                    // apart.
                    Assert.Equal(100, centres * 304.8 - (od[i - 1] + od[i]) / 2 - ins[i - 1] - ins[i], 6);
                }
            }
            // The 25 mm typed in the grid is written to pipe 103's insulation thickness.
            Assert.Equal(MMToFeet(25), doc.GetElement(new ElementId(103)).get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS).AsDouble(), 9);
        }
        /// <summary>Two 400x200 ducts along X, the upper one ending 5 ft before the lower one starts and 1 m higher.</summary>
        [Fact]
        public void DuctOffsetJoinsTwoDuctsAtFortyFiveDegrees()
        {
            // The upper duct's height: 10 ft + 1000 mm ≈ 13.281 ft.
            double z1 = 10 + MMToFeet(1000);
            var runner = TestModel.Basic().DuctTypes(6, 7)
                .Duct(200, new XYZ(0, 0, z1), new XYZ(10, 0, z1), MMToFeet(400), MMToFeet(200), 6, 7)
                .Duct(201, new XYZ(15, 0, 10), new XYZ(25, 0, 10), MMToFeet(400), MMToFeet(200), 6, 7)
                .Start();
            var doc = runner.Document;
            // Each pick point lies near the end facing the other duct: x 9 on the upper duct,
            // which ends at 10, and x 16 on the lower, which starts at 15.
            runner.QueuePick(new[] { new ElementId(200) }, new XYZ(9, 0, z1));
            runner.QueuePick(new[] { new ElementId(201) }, new XYZ(16, 0, 10));
            var run = DialogDriver.Answer(() => runner.Run("덕트 옵셋"), f =>
            {
                DialogDriver.Find<TextBox>(f, "txt_Angle").Text = "45";
                DialogDriver.Click(f, "btnOK");
            });

            Assert.Equal(Result.Succeeded, run.Result);
            var fi = Assert.Single(run.Added.Select(i => doc.GetElement(new ElementId(i))).OfType<FamilyInstance>());   // with its loaded family
            // Sorted by height, so the lower connector comes first.
            var cons = WELBENO.Utils.Util.GetElementConnectors(fi).OrderBy(c => c.Origin.Z).ToList();
            Assert.Equal(new[] { 201, 200 }, cons.Select(c => c.AllRefs.Cast<Connector>().Single().Owner.Id.IntegerValue));
            // The lower duct's start at x 15 stays put; the upper duct is the one adjusted.
            Assert.True(cons[0].Origin.IsAlmostEqualTo(new XYZ(15, 0, 10), 1e-9), "lower end stays: " + cons[0].Origin);
            var rise = cons[1].Origin - cons[0].Origin;
            Assert.Equal(MMToFeet(1000), rise.Z, 9);
            // Equal horizontal and vertical runs make 45°; the negative X sends the rise back
            // toward the upper duct, to x ≈ 15 − 3.281 = 11.719 ft.
            Assert.Equal(-rise.Z, rise.X, 9);                                               // 45 degrees
            Assert.Equal(MMToFeet(400), cons[1].Width, 9);
            // Duct 200's end now meets the fitting's upper connector, reaching past its old end at
            // x 10.
            Assert.True(((LocationCurve)doc.GetElement(new ElementId(200)).Location).Curve.GetEndPoint(1).IsAlmostEqualTo(cons[1].Origin, 1e-9));

            // No picks are queued, which the run treats as Esc; nothing may be added, changed or
            // deleted.
            var esc = runner.Run("덕트 옵셋");                                           // Esc at the first pick
            Assert.Equal(Result.Succeeded, esc.Result);
            Assert.Empty(esc.Added.Concat(esc.Changed).Concat(esc.Deleted));
        }
    }
}
