// Sleeves where runs cross linked walls and floors, and the schedules made of them.
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RevitHost;
using Xunit;
using static WELBENO.Utils.Unit;

namespace PELROLIN.Tests
{
    public class SleeveTests : LicensedTest
    {
        private static JArray P(double x, double y, double z) => new JArray(x, y, z);
        private static JArray Line(JArray a, JArray b) => new JArray(a, b);

        /// <summary>
        /// settings.kins lives in the shared library folder. The constructor keeps its contents and
        /// Dispose puts them back, or deletes a file the test created.
        /// </summary>
        private readonly string _settings = Path.Combine(WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"\Libraries\Insulation"), "settings.kins");
        private readonly string _saved;

        public SleeveTests() => _saved = File.Exists(_settings) ? File.ReadAllText(_settings) : null;

        public override void Dispose()
        {
            base.Dispose();
            // base.Dispose runs first, then the settings file is restored.
            if (_saved != null) File.WriteAllText(_settings, _saved);
            else if (File.Exists(_settings)) File.Delete(_settings);
        }

        /// <summary>The linked model: a 200 mm wall along Y at x = 10 (0..20 ft up) and a 0.5 ft slab whose top is at z = 10.</summary>
        private static string LinkModel() => new TestModel()
            .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "L1", ["elevation"] = 0.0 })
            .Add(new JObject { ["id"] = 2, ["class"] = "ViewPlan", ["name"] = "1F plan", ["level"] = 1 })
            .Add(new JObject { ["id"] = 3, ["class"] = "WallType", ["name"] = "Generic 200", ["width"] = MMToFeet(200) })
            .Add(new JObject { ["id"] = 4, ["class"] = "Wall", ["type"] = 3, ["level"] = 1, ["height"] = 20.0, ["curve"] = Line(P(10, -10, 0), P(10, 30, 0)) })
            .Add(new JObject { ["id"] = 5, ["class"] = "FloorType", ["name"] = "Slab" })
            .Add(new JObject { ["id"] = 6, ["class"] = "Floor", ["type"] = 5, ["level"] = 1, ["outline"] = new JArray(P(0, 0, 10), P(8, 0, 10), P(8, 8, 10), P(0, 8, 10)) })
            .WriteTempFile();

        /// <summary>Levels 1F (0) and 2F (10), pipe types 3 on segment 6 and 13 "SGP" (50A, outer 60.5 mm); pipes 101, 104 (165 mm, which comes back from feet as 164.99999… mm), 105 (SGP 50A) through the wall and 102 up through the slab,
        /// rectangular duct 103 through the wall, insulation types unless left out; the link, named by a path relative to this model's file, moved 2 ft in x (wall at x = 12).</summary>
        private static TestModel HostModel(bool pipeInsulationType = true)
        {
            // The link sits 2 ft along x, so its 200 mm wall is centred on x = 12 with faces at 12
            // ± 0.328. The slab spans x 2..10 and y 0..8, so it lies under the vertical pipe 102
            // at (5, 5).
            var m = new TestModel()
                .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "1F", ["elevation"] = 0.0 })
                .Add(new JObject { ["id"] = 2, ["class"] = "ViewPlan", ["name"] = "1F plan", ["level"] = 1 })
                .Add(new JObject { ["id"] = 3, ["class"] = "PipeType", ["name"] = "Standard", ["segment"] = 6 })
                .Add(new JObject { ["id"] = 4, ["class"] = "PipingSystemType", ["name"] = "Hydronic Supply" })
                .Add(new JObject { ["id"] = 5, ["class"] = "Level", ["name"] = "2F", ["elevation"] = 10.0 })
                .Add(new JObject { ["id"] = 6, ["class"] = "PipeSegment", ["name"] = "Steel", ["sizes"] = new JArray(new[] { 50, 100, 150, 200, 250, 300 }.Select(s => new JArray(MMToFeet(s)))) })
                .DuctTypes(7, 8)
                .Add(new JObject { ["id"] = 10, ["class"] = "DuctInsulationType", ["name"] = "Duct Ins" })
                .Add(new JObject { ["id"] = 11, ["class"] = "RevitLinkType", ["name"] = "Arch" })
                .Add(new JObject { ["id"] = 12, ["class"] = "RevitLinkInstance", ["type"] = 11, ["model"] = Path.GetFileName(LinkModel()), ["origin"] = P(2, 0, 0) })
                .Add(new JObject { ["id"] = 13, ["class"] = "PipeType", ["name"] = "SGP", ["segment"] = 14, ["wallThickness"] = MMToFeet(5.25) })
                .Add(new JObject { ["id"] = 14, ["class"] = "PipeSegment", ["name"] = "SGP", ["sizes"] = new JArray { new JArray(MMToFeet(50), MMToFeet(50), MMToFeet(60.5)) } })
                .Pipe(101, new XYZ(0, 0, 5), new XYZ(20, 0, 5), MMToFeet(100))
                .Pipe(102, new XYZ(5, 5, 2), new XYZ(5, 5, 15), MMToFeet(100))
                .Duct(103, new XYZ(0, 10, 5), new XYZ(20, 10, 5), 1.0, 0.5, 7, 8)
                .Pipe(104, new XYZ(0, 3, 5), new XYZ(20, 3, 5), MMToFeet(165))
                .Pipe(105, new XYZ(0, 6, 5), new XYZ(20, 6, 5), MMToFeet(50), type: 13);
            // The pipe insulation type is optional so that the failure test can leave it out.
            if (pipeInsulationType) m.Add(new JObject { ["id"] = 9, ["class"] = "PipeInsulationType", ["name"] = "Glass Fiber" });
            return m;
        }

        /// <summary>settings.kins: one JSON string holding the table; category "기본" gives pipes Glass Fiber by outer diameter: Standard 100 → 25 mm, 165 → 40 mm, SGP 60 → 20 mm,
        /// and ducts Duct Ins 25 mm; a <paramref name="lagging"/> name takes the place of both insulation types.</summary>
        private void WriteSettings(string lagging = null)
        {
            // A lagging name replaces both the pipe and the duct insulation types; without one,
            // each keeps its own type.
            var pipeLagging = lagging ?? "Glass Fiber";
            var table = new JObject
            {
                ["기본"] = new JObject
                {
                    ["pipe"] = new JArray(new JObject { ["strType"] = "Standard", ["strLaggingType"] = pipeLagging, ["dblLaggingThickness"] = 25.0, ["BoreList"] = new JArray(new JObject { ["nDiameter"] = 100, ["dblThickness"] = 25.0 }, new JObject { ["nDiameter"] = 165, ["dblThickness"] = 40.0 }) },
                        new JObject { ["strType"] = "SGP", ["strLaggingType"] = pipeLagging, ["dblLaggingThickness"] = 25.0, ["BoreList"] = new JArray(new JObject { ["nDiameter"] = 60, ["dblThickness"] = 20.0 }) }),
                    ["duct"] = new JArray(new JObject { ["strType"] = "Rect", ["strLaggingType"] = lagging ?? "Duct Ins", ["dblLaggingThickness"] = 25.0, ["BoreList"] = new JArray() }),
                },
            };
            // Creates the library folder in case it does not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(_settings));
            // Serializing the already serialized text stores the table as a single JSON string
            // literal.
            File.WriteAllText(_settings, JsonConvert.SerializeObject(table.ToString(Formatting.None)));
        }

        /// <summary>Runs 슬리브 on 101–105 with forced insulation on pipes (gaps 25 mm / 50 mm), and on ducts too with <paramref name="ducts"/>; settings.kins as <see cref="WriteSettings"/> writes it.</summary>
        private RunResult PlaceSleeves(Runner runner, string lagging = null, bool ducts = false)
        {
            // The settings are written before the run so the command reads this table.
            WriteSettings(lagging);
            runner.QueuePick(101, 102, 103, 104, 105);
            return DialogDriver.Answer(() => runner.Run("슬리브"), form =>
            {
                // chkInsulation forces insulation on the pipes, and chkApplyDuct decides whether
                // the ducts get it too.
                DialogDriver.Find<CheckBox>(form, "chkInsulation").Checked = true;
                DialogDriver.Find<CheckBox>(form, "chkApplyDuct").Checked = ducts;
                DialogDriver.Click(form, "btnOK");
            });
        }

        private static double D(Element e, string name) => e.LookupParameter(name).AsDouble();
        private static string S(Element e, string name) => e.LookupParameter(name).AsString();

        [Fact]
        public void SleevesStandWhereRunsCrossTheLinkedWallAndSlab()
        {
            var runner = HostModel().Start();
            var doc = runner.Document;

            var run = PlaceSleeves(runner);

            Assert.Equal(Result.Succeeded, run.Result);
            // The host model has no family instances of its own, so every instance here is a
            // sleeve.
            var sleeves = doc.AllElements.OfType<FamilyInstance>().ToList();
            // There are five crossings: pipes 101, 104 and 105 and duct 103 through the wall, and
            // pipe 102 through the slab.
            Assert.Equal(5, sleeves.Count);
            // Each expected origin must match exactly one sleeve to within 1e-6 ft.
            FamilyInstance At(XYZ p) => sleeves.Single(s => s.GetTransform().Origin.IsAlmostEqualTo(p, 1e-6));
            // A wall sleeve's origin is on the wall's near face: 12 − 100 mm.
            var wallPipe = At(new XYZ(12 - MMToFeet(100), 0, 5));
            // The slab sleeve sits at the slab's top, z = 10, the same height as 2F.
            var slabPipe = At(new XYZ(5, 5, 10));
            var wallDuct = At(new XYZ(12 - MMToFeet(100), 10, 5));

            // forced insulation first: each pipe its row's thickness from settings.kins, and the pipe sleeves grow by it (100 + 2·25 + 2·25 → 200)
            foreach (var (id, mm) in new[] { (101, 25), (102, 25), (104, 40), (105, 20) })
                Assert.Equal(MMToFeet(mm), doc.AllElements.OfType<PipeInsulation>().Single(i => i.HostElementId.IntegerValue == id).Thickness, 9);
            // 165 + 2·40 + 2·25 → 300; SGP 50A: 50 + 2·20 + 2·25 = 140, above its sizes → 140 + 50
            foreach (var (y, outer, ins, size) in new[] { (3.0, 165.0, 40.0, 300.0), (6.0, 60.5, 20.0, 190.0) })
            {
                // Diameter is the outer diameter, so the SGP pipe gives 60.5 mm from its segment
                // rather than its nominal 50.
                var s = At(new XYZ(12 - MMToFeet(100), y, 5));
                Assert.Equal(MMToFeet(outer), D(s, "Diameter"), 9);
                Assert.Equal(MMToFeet(ins), D(s, "InsulationThickness"), 9);
                // Radius is half the sleeve size: 300 → 150 mm and 190 → 95 mm. Pipe 104's
                // 164.99999… mm must still match the 165 row.
                Assert.Equal(MMToFeet(size / 2), D(s, "Radius"), 9);
            }
            foreach (var (s, type, level, thick) in new[] { (wallPipe, "Wall", "1F", MMToFeet(200)), (slabPipe, "Floor", "2F", 0.5) })
            {
                Assert.Equal("PELROLIN - Pipe Sleeve", s.Symbol.FamilyName);
                // 100 + 2·25 + 2·25 = 200 mm, so the Radius is 100 mm.
                Assert.Equal(MMToFeet(100), D(s, "Diameter"), 9);
                Assert.Equal(MMToFeet(25), D(s, "InsulationThickness"), 9);
                Assert.Equal(MMToFeet(100), D(s, "Radius"), 9);
                // Thickness and length come from the element crossed: 200 mm for the wall, 0.5 ft
                // for the slab.
                Assert.Equal(thick, D(s, "Thickness"), 9);
                Assert.Equal(thick, D(s, "Slv_Slv_Length"), 9);
                Assert.Equal(type, S(s, "Slv_Slv_Type"));
                // The slab sleeve at z = 10 reports 2F, and the wall sleeve at z = 5 reports 1F.
                Assert.Equal(level, S(s, "Slv_Slv_Level"));
                Assert.Equal("관통형", S(s, "Slv_Slv_InstallType"));
            }

            Assert.Equal("PELROLIN - Rectangular Duct Sleeve", wallDuct.Symbol.FamilyName);
            // The duct sleeve keeps the duct's own 1.0 by 0.5 ft, since ducts is false in this
            // run.
            Assert.Equal(1.0, D(wallDuct, "Width"), 9);
            Assert.Equal(0.5, D(wallDuct, "Height"), 9);
            Assert.Equal(MMToFeet(200), D(wallDuct, "Thickness"), 9);
            Assert.Equal("Wall", S(wallDuct, "Slv_Slv_Type"));
            Assert.Equal("1F", S(wallDuct, "Slv_Slv_Level"));
        }

        [Fact]
        public void EachLinkOfTheSameModelPlacesItsSleevesThroughItsOwnTransform()
        {
            // the same model linked a second time, moved 8 ft in x: its wall (the same id 4) at x = 18, its slab over x 8..16, clear of pipe 102
            var runner = HostModel()
                .Add(new JObject { ["id"] = 15, ["class"] = "RevitLinkInstance", ["type"] = 11, ["model"] = Path.GetFileName(LinkModel()), ["origin"] = P(8, 0, 0) })
                .Start();
            var doc = runner.Document;

            var run = PlaceSleeves(runner);

            Assert.Equal(Result.Succeeded, run.Result);
            var origins = doc.AllElements.OfType<FamilyInstance>().Select(s => s.GetTransform().Origin).ToList();
            // Two links at x 12 and 18, each crossed at y 0, 3, 6 and 10, give eight wall sleeves.
            // Only the first link's slab is over pipe 102, which adds one more for nine in all.
            var expected = new[] { 12.0, 18.0 }.SelectMany(x => new[] { 0.0, 3.0, 6.0, 10.0 }.Select(y => new XYZ(x - MMToFeet(100), y, 5))).Append(new XYZ(5, 5, 10)).ToList();
            Assert.Equal(expected.Count, origins.Count);
            foreach (var p in expected)
                Assert.Single(origins, o => o.IsAlmostEqualTo(p, 1e-6));
        }

        [Fact]
        public void InsulationTypesOfSettingsMissingFromTheModelAreSkippedAndTheSleevesStillPlaced()
        {
            // pipe 101 already insulated (Glass Fiber 30 mm); settings.kins names "Old Ins", which the model does not have, for pipes and ducts
            var runner = HostModel()
                .Add(new JObject { ["id"] = 20, ["class"] = "PipeInsulation", ["host"] = 101, ["type"] = 9, ["thickness"] = MMToFeet(30) })
                .Start();
            var doc = runner.Document;

            // "Old Ins" is not an insulation type in the model, for pipes or ducts.
            var run = PlaceSleeves(runner, "Old Ins", ducts: true);

            Assert.Equal(Result.Succeeded, run.Result);
            // The sleeves are still placed: the same five as the first test.
            Assert.Equal(5, doc.AllElements.OfType<FamilyInstance>().Count());
            // No insulation is added, and pipe 101's existing 30 mm Glass Fiber keeps its id, type
            // and thickness.
            var insulation = Assert.Single(doc.AllElements.OfType<InsulationLiningBase>());
            Assert.Equal(20, insulation.Id.IntegerValue);
            Assert.Equal(9, insulation.GetTypeId().IntegerValue);
            Assert.Equal(MMToFeet(30), insulation.Thickness, 9);
        }

        [Fact]
        public void NoPipeInsulationTypeGivesTheMessageAndFails()
        {
            var runner = HostModel(pipeInsulationType: false).Start();

            string text = null;
            // The first form the command shows is the message box, so it is read and closed.
            var run = DialogDriver.Answer(() => runner.Run("슬리브"), form =>
            {
                text = DialogDriver.Message(form);
                form.Close();
            });

            Assert.Equal(Result.Failed, run.Result);
            Assert.Contains("파이프 보온재 타입이 없습니다", text);
            // Nothing is added before the failure.
            Assert.Empty(run.Added);
        }
        /// <summary>
        /// The field names in the order of the schedule definition.
        /// </summary>
        private static string[] Fields(ViewSchedule v) => Enumerable.Range(0, v.Definition.GetFieldCount()).Select(i => v.Definition.GetField(i).GetName()).ToArray();

        [Fact]
        public void SleeveScheduleListsTheSleevesWithTheParametersTheCommandWrites()
        {
            var runner = HostModel().Start();
            var doc = runner.Document;
            PlaceSleeves(runner);

            var run = runner.Run("슬리브 일람표");

            Assert.Equal(Result.Succeeded, run.Result);
            // The schedule is the only element the run adds.
            var schedule = (ViewSchedule)doc.GetElement(new ElementId(run.Added.Single()));
            Assert.Equal("슬리브 일람표", schedule.Name);
            Assert.Equal(new ElementId(BuiltInCategory.OST_GenericModel), schedule.Definition.CategoryId);
            // The fields are the four Slv_Slv_ parameters the sleeve command writes, followed by
            // the size parameters.
            Assert.Equal(new[] { "Slv_Slv_Type", "Slv_Slv_Level", "Slv_Slv_InstallType", "Slv_Slv_Length", "Diameter", "Width", "Height" }, Fields(schedule));
        }

        [Fact]
        public void BomMakesAPipeScheduleWithTheFieldsInTheOrderChosenAndCancelMakesNothing()
        {
            var runner = TestModel.Basic().Pipe(101, new XYZ(0, 0, 5), new XYZ(20, 0, 5)).Start();
            var doc = runner.Document;

            // Cancelling still reports Succeeded but adds no schedule.
            var cancelled = DialogDriver.Answer(() => runner.Run("BOM 일람표"), form => DialogDriver.Click(form, "btnCancel"));
            Assert.Equal(Result.Succeeded, cancelled.Result);
            Assert.Empty(cancelled.Added);

            var run = DialogDriver.Answer(() => runner.Run("BOM 일람표"), form =>
            {
                var cats = DialogDriver.Find<CheckedListBox>(form, "clbCategories");
                // Pipes is selected before it is checked, so the field list is read after Pipes is
                // selected.
                cats.SelectedIndex = cats.Items.IndexOf("Pipes");
                cats.SetItemChecked(cats.SelectedIndex, true);
                var fields = DialogDriver.Find<CheckedListBox>(form, "clbFields");
                fields.SetItemChecked(fields.Items.IndexOf("Length"), true);
                fields.SetItemChecked(fields.Items.IndexOf("Diameter"), true);
                DialogDriver.Click(form, "btnOK");
            });

            Assert.Equal(Result.Succeeded, run.Result);
            var schedule = (ViewSchedule)doc.GetElement(new ElementId(run.Added.Single()));
            Assert.Equal(new ElementId(BuiltInCategory.OST_PipeCurves), schedule.Definition.CategoryId);
            // Length was checked before Diameter, and the fields keep that order.
            Assert.Equal(new[] { "Length", "Diameter" }, Fields(schedule));
        }
    }
}
