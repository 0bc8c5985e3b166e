// Copy / paste parameters, match properties and insulation, run from the ribbon behind the licence check.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using PELROLIN.Revit.Tools;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Each test starts its own model through Open, queues picks for the command's selection
    /// prompts, presses a ribbon button and answers the parameter dialog or message box through
    /// DialogDriver. It then reads parameter values, insulation thickness or the run's Added,
    /// Changed and Deleted lists. The copied element lives on the object returned by
    /// WorkMain.GetInstance(), so the constructor and Dispose clear it; within one test, a copy run
    /// and a later paste run share it. The insulation tests depend on settings.kins in the library
    /// folder, which is deleted before each insulation model starts and after each test, so the
    /// first run always starts from the command's defaults.
    /// </summary>
    public class ParamsTests : LicensedTest
    {
        /// <summary>
        /// Set by Open; tests queue picks on it before each Run.
        /// </summary>
        private Runner runner;

        /// <summary>
        /// Clears any copy left by an earlier test, so a paste without a copy really finds nothing.
        /// </summary>
        public ParamsTests() => WorkMain.GetInstance().CopiedParametersElement = null;

        public override void Dispose()
        {
            // The base Dispose switches the licence off again.
            base.Dispose();
            WorkMain.GetInstance().CopiedParametersElement = null;
            // Removing the settings file means the next test's first insulation run writes
            // defaults again.
            if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
        }

        private static JArray P(double x, double y, double z) => new JArray(x, y, z);
        /// <summary>
        /// Unlike Mm in HeaderTests, this converts millimetres to feet; for example, 800 mm becomes
        /// 800 / 304.8 ≈ 2.6247 ft.
        /// </summary>
        private static double Mm(double mm) => mm / 304.8;
        private Document Open(TestModel model) => (runner = model.Start()).Document;
        /// <summary>
        /// AsValueString gives the value formatted in project units, for example "800 mm"; a
        /// missing parameter makes LookupParameter return null and this throws.
        /// </summary>
        private static string Par(Document doc, int id, string name) => doc.GetElement(new ElementId(id)).LookupParameter(name).AsValueString();

        /// <summary>Checks the dialog's parameters whose "group/name" is listed, then OK.</summary>
        private static Action<Form> Choose(params string[] keys) => form =>
        {
            var list = DialogDriver.Find<CheckedListBox>(form, "lstParameters");
            for (int i = 0; i < list.Items.Count; i++)
                if (keys.Any(k => list.Items[i].ToString().StartsWith(k + " = "))) list.SetItemChecked(i, true);
            DialogDriver.Click(form, "btnOK");
        };

        /// <summary>Reads the message box's text and closes it.</summary>
        private static Action<Form> ReadMessage(Action<string> seen) => form =>
        {
            seen(DialogDriver.Message(form));
            // Setting DialogResult closes the modal box, which returns control to the command.
            form.DialogResult = DialogResult.OK;
        };

        [Fact]
        public void CopyThenPasteWritesCommentsAndMarkOntoTwoPipesAndACancelledMatchChangesNothing()
        {
            // Only pipe 101 carries Comments and Mark; pipes 102 and 103 start bare.
            var doc = Open(TestModel.Basic()
                .Pipe(101, new XYZ(0, 0, 10), new XYZ(10, 0, 10), 0.1, parameters: new JObject { ["Comments"] = "온수 공급", ["Mark"] = "P-7" })
                .Pipe(102, new XYZ(0, 5, 10), new XYZ(10, 5, 10)).Pipe(103, new XYZ(0, 9, 10), new XYZ(10, 9, 10)));

            // The copy command takes one pick, its source element.
            runner.QueuePick(101);
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("파라미터 복사"), Choose("Identity Data/Comments", "Identity Data/Mark")).Result);
            // 속성 일치 from 102, 취소 in its dialog: nothing of the copy above reaches 103
            runner.QueuePick(102);
            // The match command consumes the queued picks in order: source 102, then target 103.
            runner.QueuePick(103);
            var match = DialogDriver.Answer(() => runner.Run("속성 일치"), form => DialogDriver.Click(form, "btnCancel"));
            Assert.Equal(Result.Cancelled, match.Result);
            // An empty Changed list proves that 103 took nothing from the cancelled match.
            Assert.Empty(match.Changed);
            runner.QueuePick(102);
            runner.QueuePick(103);
            // Paste is not wrapped in Answer, so it must finish without opening any dialog.
            var paste = runner.Run("파라미터 붙여넣기");

            Assert.Equal(Result.Succeeded, paste.Result);
            foreach (var id in new[] { 102, 103 })
            {
                Assert.Equal("온수 공급", Par(doc, id, "Comments"));
                Assert.Equal("P-7", Par(doc, id, "Mark"));
            }
        }

        [Fact]
        public void PasteWithoutACopySaysSoAndFails()
        {
            // The constructor cleared the copied element, so paste has nothing to write.
            Open(TestModel.Basic().Pipe(102, new XYZ(0, 5, 10), new XYZ(10, 5, 10)));
            string text = null;
            runner.QueuePick(102);
            var paste = DialogDriver.Answer(() => runner.Run("파라미터 붙여넣기"), ReadMessage(t => text = t));

            Assert.Equal(Result.Failed, paste.Result);
            // The command reports the missing copy in a message box and returns Failed.
            Assert.Contains("이 명령을 실행하기 전에 매개변수를 복사해야 합니다.", text);
        }

        [Fact]
        public void MatchPropertiesSizesADuctAndPushesWidthAndHeightIntoAnElbow()
        {
            // The elbow family exposes its size as the instance parameters 덕트 폭 and 덕트 높이, with
            // two rectangular connectors; 203 and 204 are two instances of it. Duct 201 is 800 ×
            // 400 mm and duct 202 is 300 × 200 mm.
            var model = TestModel.Basic().DuctTypes(7, 8)
                .Add(new JObject
                {
                    ["id"] = 30, ["class"] = "Family", ["name"] = "각형 엘보", ["category"] = "OST_DuctFitting", ["partType"] = "Elbow",
                    ["instanceParameters"] = new JObject { ["덕트 폭"] = new JObject { ["storage"] = "Double", ["value"] = 0.5 }, ["덕트 높이"] = new JObject { ["storage"] = "Double", ["value"] = 0.5 } },
                    ["connectors"] = new JArray(
                        new JObject { ["origin"] = P(0, 0, 0), ["direction"] = P(-1, 0, 0), ["shape"] = "Rectangular", ["width"] = 0.5, ["height"] = 0.5, ["domain"] = "DomainHvac" },
                        new JObject { ["origin"] = P(0, 0, 0), ["direction"] = P(0, 1, 0), ["shape"] = "Rectangular", ["width"] = 0.5, ["height"] = 0.5, ["domain"] = "DomainHvac" }),
                })
                .Add(new JObject { ["id"] = 31, ["class"] = "FamilySymbol", ["name"] = "표준", ["family"] = 30, ["active"] = true })
                .Add(new JObject { ["id"] = 203, ["class"] = "FamilyInstance", ["type"] = 31, ["level"] = 1, ["point"] = P(20, 20, 10) })
                .Add(new JObject { ["id"] = 204, ["class"] = "FamilyInstance", ["type"] = 31, ["level"] = 1, ["point"] = P(30, 20, 10) })
                .Duct(201, new XYZ(0, 0, 10), new XYZ(10, 0, 10), Mm(800), Mm(400), 7, 8)
                .Duct(202, new XYZ(0, 5, 10), new XYZ(10, 5, 10), Mm(300), Mm(200), 7, 8);
            // Names gives the localised names for the category and the built-in width and height
            // parameters, so the dialog lists them as Dimensions/폭 and Dimensions/높이.
            model.Names = new JObject { ["OST_DuctFitting"] = "덕트 부속류", ["RBS_CURVE_WIDTH_PARAM"] = "폭", ["RBS_CURVE_HEIGHT_PARAM"] = "높이" };
            var doc = Open(model);

            runner.QueuePick(201);
            // Duct 202 and elbow 203 are both answered at the one target prompt.
            runner.QueuePick(202, 203);
            var run = DialogDriver.Answer(() => runner.Run("속성 일치"), Choose("Dimensions/폭", "Dimensions/높이"));

            Assert.Equal(Result.Succeeded, run.Result);
            // The duct's own width and height take the source's 800 and 400 mm.
            Assert.Equal("800 mm", Par(doc, 202, "폭"));
            Assert.Equal("400 mm", Par(doc, 202, "높이"));
            // The elbow's parameters are checked in feet: 800 mm is about 2.6247 ft, compared to 9
            // decimals.
            Assert.Equal(Mm(800), doc.GetElement(new ElementId(203)).LookupParameter("덕트 폭").AsDouble(), 9);
            Assert.Equal(Mm(400), doc.GetElement(new ElementId(203)).LookupParameter("덕트 높이").AsDouble(), 9);

            runner.QueuePick(201);
            runner.QueuePick(204);   // a fitting alone takes the source's sizes
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("속성 일치"), Choose("Dimensions/폭", "Dimensions/높이")).Result);
            // Elbow 204 alone also gets the 800 mm width.
            Assert.Equal(Mm(800), doc.GetElement(new ElementId(204)).LookupParameter("덕트 폭").AsDouble(), 9);
        }

        [Fact]
        public void MatchPropertiesCopiesCommentsOntoAnOrdinaryFamilyInstance()
        {
            // a box: a generic model family, without connectors
            var doc = Open(TestModel.Basic()
                .Pipe(101, new XYZ(0, 0, 10), new XYZ(10, 0, 10), Mm(100), parameters: new JObject { ["Comments"] = "온수 공급" })
                .Add(new JObject { ["id"] = 30, ["class"] = "Family", ["name"] = "Box", ["category"] = "OST_GenericModel" })
                .Add(new JObject { ["id"] = 31, ["class"] = "FamilySymbol", ["name"] = "1200", ["family"] = 30, ["active"] = true })
                .Add(new JObject { ["id"] = 301, ["class"] = "FamilyInstance", ["type"] = 31, ["level"] = 1, ["point"] = P(20, 20, 0) }));

            runner.QueuePick(101);
            runner.QueuePick(301);
            // Only Comments is chosen, so the box family instance gets nothing else from the pipe.
            var run = DialogDriver.Answer(() => runner.Run("속성 일치"), Choose("Identity Data/Comments"));

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal("온수 공급", Par(doc, 301, "Comments"));
        }

        [Fact]
        public void MatchPropertiesFromAPipeStopsAtADuctAndLeavesThePipeTargetAsItWas()
        {
            var doc = Open(TestModel.Basic().DuctTypes(7, 8)
                .Pipe(101, new XYZ(0, 0, 10), new XYZ(10, 0, 10), Mm(100)).Pipe(102, new XYZ(0, 5, 10), new XYZ(10, 5, 10), Mm(50))
                .Duct(201, new XYZ(0, 9, 10), new XYZ(10, 9, 10), Mm(300), Mm(200), 7, 8));
            // Filled by whichever dialog turns out to be the message box.
            string text = null;
            // the parameter dialog, then the message box on reaching the duct (either timer may take either)
            Action<Form> answer = form => { if (DialogDriver.Message(form) != null) ReadMessage(t => text = t)(form); else Choose("Mechanical/Diameter")(form); };

            runner.QueuePick(101);
            runner.QueuePick(102, 201);
            // Two nested Answer calls cover two forms in either order; the shared handler tells
            // them apart by whether DialogDriver.Message finds text.
            var run = DialogDriver.Answer(() => DialogDriver.Answer(() => runner.Run("속성 일치"), answer), answer);

            // Meeting the duct still ends the run as Succeeded.
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Contains("파이프 특성을 덕트에 매치할 수 없습니다.", text);
            // Pipe 102 keeps its 50 mm even though Diameter was chosen from the 100 mm source.
            Assert.Equal("50 mm", Par(doc, 102, "Diameter"));
            // Nothing was written to either target.
            Assert.Empty(run.Changed);
        }

        // ---- insulation ------------------------------------------------------------------

        private static string SettingsFile => Path.Combine(WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\Insulation"), "settings.kins");

        /// <summary>Pipe types 3 "Standard" and 5 "강관" (segment 20: 50A, outer 60.5 mm) and 22 "PVC" (segment 21: outer 165 mm, which comes back from feet as 164.99999… mm), duct type 7, insulation types 9/10 (unless left out), pipe 101 (50A "강관"), duct 201.</summary>
        private Document OpenInsulationModel(bool pipeInsulationType = true, params JObject[] more)
        {
            var m = TestModel.Basic()
                .Add(new JObject { ["id"] = 20, ["class"] = "PipeSegment", ["name"] = "강관 - KS D 3507", ["sizes"] = new JArray { new JArray(Mm(50), Mm(52.9), Mm(60.5)) } })
                .Add(new JObject { ["id"] = 5, ["class"] = "PipeType", ["name"] = "강관", ["segment"] = 20, ["wallThickness"] = Mm(5.25) })
                .Add(new JObject { ["id"] = 21, ["class"] = "PipeSegment", ["name"] = "PVC", ["sizes"] = new JArray { new JArray(Mm(150), Mm(155), Mm(165)) } })
                .Add(new JObject { ["id"] = 22, ["class"] = "PipeType", ["name"] = "PVC", ["segment"] = 21 })
                .DuctTypes(7, 8)
                .Add(new JObject { ["id"] = 10, ["class"] = "DuctInsulationType", ["name"] = "덕트 보온" })
                .Pipe(101, new XYZ(0, 0, 10), new XYZ(10, 0, 10), Mm(50), type: 5)
                .Duct(201, new XYZ(0, 5, 10), new XYZ(10, 5, 10), Mm(600), Mm(300), 7, 8);
            // Left out only by the test that expects the missing-type message.
            if (pipeInsulationType) m.Add(new JObject { ["id"] = 9, ["class"] = "PipeInsulationType", ["name"] = "글라스울" });
            // Extra elements such as existing insulation or another duct are added after the base
            // ones, so they can refer to the base ids.
            foreach (var e in more) m.Add(e);
            // Deleted before Start so that the command finds no saved settings.
            if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
            return Open(m);
        }

        /// <summary>Sets the bore thickness of "강관" 60 mm and the duct thickness in the dialog, then OK.</summary>
        private static Action<Form> Thickness(string pipeMm, string ductMm) => form =>
        {
            if (pipeMm != null)
                DialogDriver.Find<DataGridView>(form, "gridBore").Rows.Cast<DataGridViewRow>()
                    .Single(r => (string)r.Cells["colType"].Value == "강관").Cells["colThickness"].Value = pipeMm;
            // A null thickness leaves the grid's value as the command filled it.
            if (ductMm != null) DialogDriver.Find<DataGridView>(form, "gridDuct").Rows[0].Cells["colThickness"].Value = ductMm;
            DialogDriver.Click(form, "btnOK");
        };

        private static double InsulationMm(Document doc, int host)
            => doc.GetElement(InsulationLiningBase.GetInsulationIds(doc, new ElementId(host)).Single()) is InsulationLiningBase i ? Math.Round(i.Thickness * 304.8, 3) : -1;

        [Fact]
        public void InsulationFirstRunWritesDefaultsAndInsulatesThenAChangedThicknessResizes()
        {
            var doc = OpenInsulationModel();

            // Both hosts are answered at one selection prompt.
            runner.QueuePick(101, 201);
            // Pressing OK with no edits accepts the defaults the command wrote.
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("보온재"), Thickness(null, null)).Result);
            // The file holds a JSON string whose text is itself a JSON object, so it is parsed
            // twice.
            var saved = JObject.Parse((string)JToken.Parse(File.ReadAllText(SettingsFile)));
            // Ordinal order puts the Latin names before the Hangul one, since Hangul code points
            // are higher.
            Assert.Equal(new[] { "PVC", "Standard", "강관" }, saved["기본"]["pipe"].Select(r => (string)r["strType"]).OrderBy(s => s, StringComparer.Ordinal));
            // The PVC bore is stored as the whole number 165, even though its outer diameter reads
            // back from feet as 164.99999… mm.
            Assert.Equal(165, (int)saved["기본"]["pipe"].Single(r => (string)r["strType"] == "PVC")["BoreList"].Single()["nDiameter"]);
            Assert.Equal(25.0, (double)saved["기본"]["pipe"].Single(r => (string)r["strType"] == "강관")["BoreList"].Single()["dblThickness"]);
            Assert.Equal(25.0, (double)saved["기본"]["duct"].Single()["dblLaggingThickness"]);
            // Both hosts get the 25 mm default.
            Assert.Equal(25, InsulationMm(doc, 101));
            Assert.Equal(25, InsulationMm(doc, 201));

            runner.QueuePick(101, 201);
            // A second run with new thicknesses resizes the existing insulation rather than adding
            // more.
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("보온재"), Thickness("40", "50")).Result);
            Assert.Equal(40, InsulationMm(doc, 101));
            Assert.Equal(50, InsulationMm(doc, 201));
        }

        [Fact]
        public void InsulationKeepLeavesItAndInsulatesOnlyBareRunsThenThicknessZeroDeletesIt()
        {
            // Hosts 101 and 201 already carry 25 mm insulation (301 and 302); duct 202 is bare.
            var doc = OpenInsulationModel(true,
                new JObject { ["id"] = 301, ["class"] = "PipeInsulation", ["host"] = 101, ["type"] = 9, ["thickness"] = Mm(25) },
                new JObject { ["id"] = 302, ["class"] = "DuctInsulation", ["host"] = 201, ["type"] = 10, ["thickness"] = Mm(25) },
                new JObject { ["id"] = 202, ["class"] = "Duct", ["type"] = 7, ["system"] = 8, ["level"] = 1, ["width"] = Mm(600), ["height"] = Mm(300), ["curve"] = new JArray(P(0, 9, 10), P(10, 9, 10)) });

            // 기존 보온재 유지: 101 and 201 keep their 25 mm, only the bare duct 202 is insulated
            runner.QueuePick(101, 201, 202);
            // With chkKeep checked, the 20 and 50 mm entries reach only the bare run.
            var keep = DialogDriver.Answer(() => runner.Run("보온재"), form => { DialogDriver.Find<CheckBox>(form, "chkKeep").Checked = true; Thickness("20", "50")(form); });
            Assert.Equal(Result.Succeeded, keep.Result);
            Assert.Equal(new[] { 25.0, 25, 50 }, new[] { 101, 201, 202 }.Select(id => InsulationMm(doc, id)));

            runner.QueuePick(101, 201);
            // A thickness of zero removes the insulation instead of resizing it.
            var run = DialogDriver.Answer(() => runner.Run("보온재"), Thickness("0", "0"));

            Assert.Equal(Result.Succeeded, run.Result);
            // Exactly the two insulation elements on the picked hosts are deleted.
            Assert.Equal(new[] { 301, 302 }, run.Deleted.OrderBy(i => i));
        }

        [Fact]
        public void InsulationTypesRenamedSinceTheSettingsWereSavedAreSkipped()
        {
            var doc = OpenInsulationModel();
            runner.QueuePick(101, 201);
            // The first run saves settings under insulation type names 9 and 10.
            DialogDriver.Answer(() => runner.Run("보온재"), Thickness(null, null));
            // The rename runs in its own transaction directly on the document, outside any
            // command.
            using (var t = new Transaction(doc))   // the types renamed in the project after the settings were saved
            {
                t.Start("rename");
                doc.GetElement(new ElementId(9)).Name = "암면";
                doc.GetElement(new ElementId(10)).Name = "덕트 암면";
                t.Commit();
            }

            runner.QueuePick(101, 201);
            var run = DialogDriver.Answer(() => runner.Run("보온재"), Thickness("40", "50"));
            Assert.Equal(Result.Succeeded, run.Result);
            // Both hosts keep 25 mm, so the 40 and 50 entries were not applied under the new
            // names.
            Assert.Equal(new[] { 25.0, 25 }, new[] { 101, 201 }.Select(id => InsulationMm(doc, id)));
        }

        [Fact]
        public void InsulationWithoutAPipeInsulationTypeSaysSoAndFails()
        {
            OpenInsulationModel(pipeInsulationType: false);
            string text = null;
            // No picks are queued; the run fails with the message and no selection is needed.
            var run = DialogDriver.Answer(() => runner.Run("보온재"), ReadMessage(t => text = t));

            Assert.Equal(Result.Failed, run.Result);
            Assert.Contains("파이프 보온재 타입이 없습니다.", text);
        }
    }
}
