// The supply, steam and return header commands run from their ribbon buttons on a model made here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Builds a model once per test instance, queues an insertion point, presses a header ribbon
    /// button and fills its dialog through DialogDriver, then checks the header instance, pipes,
    /// valves and gauges that the command left in the document. Run creates the runner only on its
    /// first call, so a test can change plan, point or failed before that call, and later calls
    /// reuse the same document. Every length check converts Revit's internal feet to millimetres
    /// before comparing. The licence is switched on by the LicensedTest base constructor.
    /// </summary>
    public class HeaderTests : LicensedTest
    {
        /// <summary>
        /// Set by Run when the runner is made, and read by All, Instances and LevelMm, so those
        /// helpers only work after a first Run.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Read only when runner is null, so changing it after a Run has effect only once runner is
        /// reset as well.
        /// </summary>
        private string plan = "1F plan";
        private Runner runner;
        /// <summary>
        /// When false, Run queues no insertion point, so the command's point prompt finds nothing
        /// to take; the Esc test relies on this to get a cancellation.
        /// </summary>
        private bool point = true;
        /// <summary>
        /// Given to DialogDriver.Answer as its then handler: by default any further dialog throws
        /// with its message text and fails the test.
        /// </summary>
        private Action<Form> failed = box => throw new Exception("the command failed: " + DialogDriver.Message(box));

        /// <summary>Runs a header button on <see cref="plan"/> (1F at 0, 2F at 12 ft): branch bores on a header bore, header 800 / valve 1300 mm; closes with OK, Enter or Cancel.</summary>
        private RunResult Run(string button, string close, string headDia, params string[] bores)
        {
            // The model is built on the first call only; level 2F sits at 12 ft (12 × 304.8 =
            // 3657.6 mm), and the schedule view lets a test start with a view that is not a plan.
            if (runner == null)
            {
                var model = TestModel.Basic().Add(new JObject { ["id"] = 5, ["class"] = "Level", ["name"] = "2F", ["elevation"] = 12.0 })
                    .Add(new JObject { ["id"] = 6, ["class"] = "ViewPlan", ["name"] = "2F plan", ["level"] = 5 })
                    .Add(new JObject { ["id"] = 7, ["class"] = "ViewSchedule", ["name"] = "Schedule" });
                // Chooses which view is active when the model starts; this must be set before
                // Start.
                model.ActiveView = plan;
                runner = model.Start();
                doc = runner.Document;
            }
            // The insertion point (10, 5, 0) is in feet and is consumed by the command's point
            // prompt.
            if (point) runner.QueuePoint(10, 5, 0);
            return DialogDriver.Answer(() => runner.Run(button), form =>
            {
                DialogDriver.Find<ComboBox>(form, "cmb_headdia").SelectedItem = headDia;
                DialogDriver.Find<TextBox>(form, "txt_headhgt").Text = "800";
                DialogDriver.Find<TextBox>(form, "txt_valveHgt").Text = ".";   // the digits of "1." deleted: an entry not yet a number
                DialogDriver.Find<TextBox>(form, "txt_valveHgt").Text = "1300";
                // Each bore becomes a branch by selecting it in the pipe list and then pressing
                // add.
                foreach (var b in bores)
                {
                    DialogDriver.Find<ComboBox>(form, "cmb_pipedia").SelectedItem = b;
                    DialogDriver.Click(form, "btn_add");
                }
                // OnKeyDown is protected on Control, so reflection raises it on the form as a
                // Return keypress, which lets the dialog's own key handling close it. Any other
                // close value is clicked as a button name; in these tests button5 places the
                // header and button6 leaves the model untouched.
                if (close == "Enter")
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(Keys.Return) });
                else
                    DialogDriver.Click(form, close);
            }, then: failed);
        }

        /// <summary>
        /// There are 304.8 mm in one foot, Revit's internal length unit.
        /// </summary>
        private static double FeetToMM(double feet) => feet * 304.8;
        /// <summary>
        /// Queries the document again on each call, so it also sees elements added by a later Run.
        /// </summary>
        private List<T> All<T>() where T : Element => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();
        /// <summary>
        /// Matches on the family name, so every type of that family counts.
        /// </summary>
        private List<FamilyInstance> Instances(string family) => All<FamilyInstance>().Where(f => f.Symbol.Family.Name == family).ToList();
        /// <summary>
        /// LookupParameter returns null for a name the element lacks, so a missing parameter throws
        /// here.
        /// </summary>
        private double Mm(Element e, string name) => FeetToMM(e.LookupParameter(name).AsDouble());
        /// <summary>
        /// The 0.01 mm tolerance absorbs the rounding from the feet conversion.
        /// </summary>
        private int Pipes(double boreMm) => All<Pipe>().Count(p => Math.Abs(FeetToMM(p.Diameter) - boreMm) < 0.01);

        /// <summary>
        /// For 1F this is 0, and for 2F it is 3657.6. The cast fails if the active view is not a
        /// plan.
        /// </summary>
        private double LevelMm => FeetToMM(((ViewPlan)doc.ActiveView).GenLevel.Elevation);

        /// <summary>Every valve sits at the valve height with both ends joined to its branch pieces and of their size.</summary>
        private void ValvesAtValveHeight(List<FamilyInstance> valves, int count)
        {
            Assert.Equal(count, valves.Count);
            foreach (var v in valves)
            {
                // For example, on 2F the valve Z must be 3657.6 + 1300 = 4957.6 mm, compared to 3
                // decimals.
                Assert.Equal(LevelMm + 1300, FeetToMM(((LocationPoint)v.Location).Point.Z), 3);
                // Each connector must be joined, and its radius must equal that of the first
                // connector it references, so the valve is the size of the pipe it sits on.
                Assert.All(v.MEPModel.ConnectorManager.Connectors.Cast<Connector>(), c =>
                {
                    Assert.True(c.IsConnected);
                    Assert.Equal(c.AllRefs.Cast<Connector>().First().Radius, c.Radius, 6);
                });
            }
        }

        /// <summary>The header sits on the plan's level and its parts make its whole length; each bore's branch leaves it at the header height, so many mm along it, from a connector of its bore.</summary>
        private void BranchesAt(double[] alongMm, params double[] bores)
        {
            // Single throws unless the run left exactly one header.
            var header = Instances("new Steam Header").Single();
            var at = ((LocationPoint)header.Location).Point;
            // Mm throws on a missing parameter, so the header family must define every part_1 to
            // part_40.
            Assert.Equal(Mm(header, "Totaldistance"), Enumerable.Range(1, 40).Sum(i => Mm(header, "part_" + i)), 3);   // the parts, the 250 mm tail too, make the whole length
            Assert.Equal(LevelMm, FeetToMM(at.Z), 3);
            // For each bore, the branch foot is the lowest start point among the pipes of that
            // bore; on a branch split around a valve, this is the piece that leaves the header.
            var feet = bores.Select(b => All<Pipe>().Where(p => Math.Abs(FeetToMM(p.Diameter) - b) < 0.01)
                .Select(p => ((LocationCurve)p.Location).Curve.GetEndPoint(0)).OrderBy(q => q.Z).First()).ToList();
            // The offsets are measured along +X from the header's location point, rounded to 3
            // decimals, and must match alongMm in bore order.
            Assert.Equal(alongMm, feet.Select(q => Math.Round(FeetToMM(q.X - at.X), 3)));
            Assert.All(feet, q => Assert.Equal(LevelMm + 800, FeetToMM(q.Z), 3));
            var cons = header.MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
            // Each foot must coincide with exactly one header connector, whose diameter (twice its
            // radius) equals that bore.
            Assert.Equal(bores, feet.Select(q => Math.Round(FeetToMM(cons.Single(c => c.Origin.IsAlmostEqualTo(q)).Radius * 2), 3)));
        }

        [Fact]
        public void SupplyHeaderPlacesHeaderBranchesValvesStubsAndGauges()
        {
            // The header bore is 200, with three branches of 50, 65 and 100.
            var run = Run("공급헤더", "button5", "200", "50", "65", "100");

            Assert.Equal(Result.Succeeded, run.Result);
            var header = Instances("new Steam Header").Single();
            Assert.Equal("Hot Water Header (Supply)", header.Symbol.Name);
            Assert.Equal(200, Mm(header, "HeaderDia"), 3);
            // The six part diameters of the header, in order.
            Assert.Equal(new double[] { 32, 32, 50, 65, 100, 32 }, Enumerable.Range(1, 6).Select(i => Math.Round(Mm(header, "part" + i + "_dia"), 3)));
            BranchesAt(new double[] { 550, 820, 1120 }, 50, 65, 100);   // HEAD.csv: 150 + 150 + 250 (32-50) + 270 (50-65) + 300 (65-100)
            Assert.Equal(1, Pipes(50));                    // no valve on a 50 branch: one piece
            Assert.Equal(2, Pipes(65));                    // split around its valve
            Assert.Equal(2, Pipes(100));
            Assert.Equal(2, Pipes(32));                    // riser and outlet stubs
            // Two valves, one on the 65 branch and one on the 100 branch.
            ValvesAtValveHeight(Instances("KS_Butterfly Valve -Lever"), 2);
            var gauges = Instances("KS_Pressure Gauge").Concat(Instances("KS_Temperature Gauge")).ToList();
            Assert.Equal(2, gauges.Count);
            // Each gauge has a single connector, and that connector must be joined.
            Assert.All(gauges, g => Assert.True(g.MEPModel.ConnectorManager.Connectors.Cast<Connector>().Single().IsConnected));
            Assert.Equal(200, Mm(Instances("KS_Pressure Gauge")[0], "Pressure Gaug_Length"), 3);
        }

        /// <summary>A second header in the same project uses the header family that the first one loaded.</summary>
        [Theory, InlineData("공급헤더"), InlineData("스팀헤더"), InlineData("환수헤더")]
        public void ASecondHeaderUsesTheFamilyTheFirstLoaded(string button)
        {
            // The first run loads the header family into the project.
            Assert.Equal(Result.Succeeded, Run(button, "button5", "200", "65").Result);
            // This run reuses the same runner and document, so it meets the family that is already
            // loaded.
            Assert.Equal(Result.Succeeded, Run(button, "button5", "200", "65").Result);
            // Both instances must belong to the one family name.
            Assert.Equal(2, Instances("new Steam Header").Count);
        }

        /// <summary>Esc at the insertion point cancels; on a schedule, not a plan, the header fails (supply shows the error); neither changes the model.</summary>
        [Theory, InlineData("공급헤더"), InlineData("스팀헤더"), InlineData("환수헤더")]
        public void EscAtThePointCancelsAndOffAPlanTheHeaderFails(string button)
        {
            // With no point queued, the point prompt ends the command as Esc would.
            point = false;
            var esc = Run(button, "button5", "200", "65");
            Assert.Equal(Result.Cancelled, esc.Result);
            Assert.Empty(esc.Added);

            (plan, runner, point, failed) = ("Schedule", null, true, box => box.DialogResult = DialogResult.OK);
            var off = Run(button, "button5", "200", "65");
            Assert.Equal(Result.Failed, off.Result);
            Assert.Empty(off.Added);
        }

        [Fact]
        public void SupplyHeaderCancelChangesNothing()
        {
            // The button6 close path leaves the dialog without placing anything.
            var run = Run("공급헤더", "button6", "200", "50");

            // Cancelling the dialog still reports Succeeded, so only the empty Added and Changed
            // lists show that nothing happened.
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Empty(run.Added);
            Assert.Empty(run.Changed);
        }

        [Fact]
        public void SteamHeaderOn150On2FPutsGlobeValvesOnEveryBranchAndATrapStub()
        {
            // Moving to 2F makes every height check relative to 3657.6 mm instead of 0.
            plan = "2F plan";
            var run = Run("스팀헤더", "button5", "150", "65", "100", "125");

            Assert.Equal(Result.Succeeded, run.Result);
            var header = Instances("new Steam Header").Single();
            Assert.Equal(new double[] { 65, 100, 125, 32 }, Enumerable.Range(1, 4).Select(i => Math.Round(Mm(header, "part" + i + "_dia"), 3)));
            BranchesAt(new double[] { 250, 600, 980 }, 65, 100, 125);   // STEAM.csv: 250 + 350 (65-100) + 380 (100-125)
            // The trap part's visibility flag must read 1.
            Assert.Equal(1, header.LookupParameter("PartVisible_trap").AsInteger());
            Assert.Equal(2, Pipes(65));
            Assert.Equal(2, Pipes(100));
            Assert.Equal(2, Pipes(125));
            Assert.Equal(3, Pipes(32));                    // riser, outlet and trap stubs
            // Three globe valves, one on each branch, including the 65 branch.
            ValvesAtValveHeight(Instances("PV_Globe Valve - 40-200mm-Flanged"), 3);
            // The steam header gets no pressure gauge.
            Assert.Empty(Instances("KS_Pressure Gauge"));
        }

        [Fact]
        public void ReturnHeaderClosedWithEnterBuildsBranchesAndPressureGauge()
        {
            // Closes the dialog through the Return key path instead of a button.
            var run = Run("환수헤더", "Enter", "200", "50", "65", "80");

            Assert.Equal(Result.Succeeded, run.Result);
            var header = Instances("new Steam Header").Single();
            Assert.Equal(new double[] { 32, 50, 65, 80, 32 }, Enumerable.Range(1, 5).Select(i => Math.Round(Mm(header, "part" + i + "_dia"), 3)));
            BranchesAt(new double[] { 400, 670, 950 }, 50, 65, 80);     // HEAD.csv: 150 + 250 (32-50) + 270 (50-65) + 280 (65-80)
            Assert.Equal(1, Pipes(50));
            Assert.Equal(2, Pipes(65));
            Assert.Equal(2, Pipes(80));
            Assert.Equal(2, Pipes(32));
            ValvesAtValveHeight(Instances("KS_Butterfly Valve -Lever"), 2);
            // The return header gets one pressure gauge and no temperature gauge.
            Assert.Single(Instances("KS_Pressure Gauge"));
            Assert.Empty(Instances("KS_Temperature Gauge"));
        }
    }
}
