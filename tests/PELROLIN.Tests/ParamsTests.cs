// Copy / paste parameters, match properties and insulation, run from the ribbon behind the licence check.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
    public class ParamsTests : IDisposable
    {
        private static readonly FieldInfo Valid = typeof(WorkMain).GetField("m_bValid", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly Runner runner = new Runner();

        public ParamsTests()
        {
            Valid.SetValue(WorkMain.GetInstance(), true);
            WorkMain.GetInstance().CopiedParametersElement = null;
            runner.Start();
        }

        public void Dispose()
        {
            Valid.SetValue(WorkMain.GetInstance(), false);
            WorkMain.GetInstance().CopiedParametersElement = null;
            if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
        }

        private static JArray P(double x, double y, double z) => new JArray(x, y, z);
        private static JObject Curve(int id, string cls, int type, int system, double y, JObject size, JObject parameters = null)
        {
            var j = new JObject { ["id"] = id, ["class"] = cls, ["type"] = type, ["system"] = system, ["level"] = 1, ["curve"] = new JArray(P(0, y, 10), P(10, y, 10)) };
            j.Merge(size);
            if (parameters != null) j["parameters"] = parameters;
            return j;
        }
        private static double Mm(double mm) => mm / 304.8;
        private static string Par(Document doc, int id, string name) => doc.GetElement(new ElementId(id)).LookupParameter(name).AsValueString();

        /// <summary>Checks the dialog's parameters whose "group/name" is listed, then OK.</summary>
        private static Action<Form> Choose(params string[] keys) => form =>
        {
            var list = DialogDriver.Find<CheckedListBox>(form, "lstParameters");
            for (int i = 0; i < list.Items.Count; i++)
                if (keys.Any(k => list.Items[i].ToString().StartsWith(k + " = "))) list.SetItemChecked(i, true);
            DialogDriver.Click(form, "btnOK");
        };

        /// <summary>The text of a message box (Mono's message box form keeps it in a field).</summary>
        private static Action<Form> ReadMessage(Action<string> seen) => form =>
        {
            seen(string.Join("|", form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form) as string)));
            form.DialogResult = DialogResult.OK;
        };

        [Fact]
        public void CopyThenPasteWritesCommentsAndMarkOntoTwoPipes()
        {
            var doc = runner.Open(TestModel.Basic()
                .Add(Curve(101, "Pipe", 3, 4, 0, new JObject { ["diameter"] = 0.1 }, new JObject { ["Comments"] = "온수 공급", ["Mark"] = "P-7" }))
                .Pipe(102, new XYZ(0, 5, 10), new XYZ(10, 5, 10)).Pipe(103, new XYZ(0, 9, 10), new XYZ(10, 9, 10)).WriteTempFile());

            runner.QueuePick(101);
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("파라미터 복사"), Choose("Identity Data/Comments", "Identity Data/Mark")).Result);
            runner.QueuePick(102);
            runner.QueuePick(103);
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
            runner.Open(TestModel.Basic().Pipe(102, new XYZ(0, 5, 10), new XYZ(10, 5, 10)).WriteTempFile());
            string text = null;
            runner.QueuePick(102);
            var paste = DialogDriver.Answer(() => runner.Run("파라미터 붙여넣기"), ReadMessage(t => text = t));

            Assert.Equal(Result.Failed, paste.Result);
            Assert.Contains("이 명령을 실행하기 전에 매개변수를 복사해야 합니다.", text);
        }

        [Fact]
        public void MatchPropertiesSizesADuctAndPushesWidthAndHeightIntoAnElbow()
        {
            var model = TestModel.Basic()
                .Add(new JObject { ["id"] = 7, ["class"] = "DuctType", ["name"] = "각형 덕트", ["shape"] = "Rectangular" })
                .Add(new JObject { ["id"] = 8, ["class"] = "MechanicalSystemType", ["name"] = "급기" })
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
                .Add(Curve(201, "Duct", 7, 8, 0, new JObject { ["width"] = Mm(800), ["height"] = Mm(400) }))
                .Add(Curve(202, "Duct", 7, 8, 5, new JObject { ["width"] = Mm(300), ["height"] = Mm(200) }));
            var json = JObject.Parse(model.ToJson());
            json["names"] = new JObject { ["OST_DuctFitting"] = "덕트 부속", ["RBS_CURVE_WIDTH_PARAM"] = "폭", ["RBS_CURVE_HEIGHT_PARAM"] = "높이" };
            var path = Path.GetTempFileName();
            File.WriteAllText(path, json.ToString());
            var doc = runner.Open(path);

            runner.QueuePick(201);
            runner.QueuePick(202, 203);
            var run = DialogDriver.Answer(() => runner.Run("속성 일치"), Choose("Dimensions/폭", "Dimensions/높이"));

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal("800 mm", Par(doc, 202, "폭"));
            Assert.Equal("400 mm", Par(doc, 202, "높이"));
            Assert.Equal(Mm(800), doc.GetElement(new ElementId(203)).LookupParameter("덕트 폭").AsDouble(), 9);
            Assert.Equal(Mm(400), doc.GetElement(new ElementId(203)).LookupParameter("덕트 높이").AsDouble(), 9);
        }

        // ---- insulation ------------------------------------------------------------------

        private static string SettingsFile => Path.Combine(WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\Insulation"), "settings.kins");

        /// <summary>Pipe types 3 "Standard" and 5 "강관" (segment 20: 50A, outer 60.5 mm), duct type 7, insulation types 9/10 (unless left out), pipe 101 (50A "강관"), duct 201.</summary>
        private Document OpenInsulationModel(bool pipeInsulationType = true, params JObject[] more)
        {
            var m = TestModel.Basic()
                .Add(new JObject { ["id"] = 20, ["class"] = "PipeSegment", ["name"] = "강관 - KS D 3507", ["sizes"] = new JArray { new JArray(Mm(50), Mm(52.9), Mm(60.5)) } })
                .Add(new JObject { ["id"] = 5, ["class"] = "PipeType", ["name"] = "강관", ["segment"] = 20, ["wallThickness"] = Mm(5.25) })
                .Add(new JObject { ["id"] = 7, ["class"] = "DuctType", ["name"] = "각형 덕트", ["shape"] = "Rectangular" })
                .Add(new JObject { ["id"] = 8, ["class"] = "MechanicalSystemType", ["name"] = "급기" })
                .Add(new JObject { ["id"] = 10, ["class"] = "DuctInsulationType", ["name"] = "덕트 보온" })
                .Add(Curve(101, "Pipe", 5, 4, 0, new JObject { ["diameter"] = Mm(50) }))
                .Add(Curve(201, "Duct", 7, 8, 5, new JObject { ["width"] = Mm(600), ["height"] = Mm(300) }));
            if (pipeInsulationType) m.Add(new JObject { ["id"] = 9, ["class"] = "PipeInsulationType", ["name"] = "글라스울" });
            foreach (var e in more) m.Add(e);
            if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
            return runner.Open(m.WriteTempFile());
        }

        /// <summary>Sets the bore thickness of "강관" 60 mm and the duct thickness in the dialog, then OK.</summary>
        private static Action<Form> Thickness(string pipeMm, string ductMm) => form =>
        {
            if (pipeMm != null)
                DialogDriver.Find<DataGridView>(form, "gridBore").Rows.Cast<DataGridViewRow>()
                    .Single(r => (string)r.Cells["colType"].Value == "강관").Cells["colThickness"].Value = pipeMm;
            if (ductMm != null) DialogDriver.Find<DataGridView>(form, "gridDuct").Rows[0].Cells["colThickness"].Value = ductMm;
            DialogDriver.Click(form, "btnOK");
        };

        private static double InsulationMm(Document doc, int host)
            => doc.GetElement(InsulationLiningBase.GetInsulationIds(doc, new ElementId(host)).Single()) is InsulationLiningBase i ? Math.Round(i.Thickness * 304.8, 3) : -1;

        [Fact]
        public void InsulationFirstRunWritesDefaultsAndInsulatesThenAChangedThicknessResizes()
        {
            var doc = OpenInsulationModel();

            runner.QueuePick(101, 201);
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("보온재"), Thickness(null, null)).Result);
            var saved = JObject.Parse((string)JToken.Parse(File.ReadAllText(SettingsFile)));
            Assert.Equal(new[] { "Standard", "강관" }, saved["기본"]["pipe"].Select(r => (string)r["strType"]).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal(25.0, (double)saved["기본"]["pipe"].Single(r => (string)r["strType"] == "강관")["BoreList"].Single()["dblThickness"]);
            Assert.Equal(25.0, (double)saved["기본"]["duct"].Single()["dblLaggingThickness"]);
            Assert.Equal(25, InsulationMm(doc, 101));
            Assert.Equal(25, InsulationMm(doc, 201));

            runner.QueuePick(101, 201);
            Assert.Equal(Result.Succeeded, DialogDriver.Answer(() => runner.Run("보온재"), Thickness("40", "50")).Result);
            Assert.Equal(40, InsulationMm(doc, 101));
            Assert.Equal(50, InsulationMm(doc, 201));
        }

        [Fact]
        public void InsulationThicknessZeroDeletesIt()
        {
            var doc = OpenInsulationModel(true,
                new JObject { ["id"] = 301, ["class"] = "PipeInsulation", ["host"] = 101, ["type"] = 9, ["thickness"] = Mm(25) },
                new JObject { ["id"] = 302, ["class"] = "DuctInsulation", ["host"] = 201, ["type"] = 10, ["thickness"] = Mm(25) });

            runner.QueuePick(101, 201);
            var run = DialogDriver.Answer(() => runner.Run("보온재"), Thickness("0", "0"));

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal(new[] { 301, 302 }, run.Deleted.OrderBy(i => i));
        }

        [Fact]
        public void InsulationWithoutAPipeInsulationTypeSaysSoAndFails()
        {
            OpenInsulationModel(pipeInsulationType: false);
            string text = null;
            var run = DialogDriver.Answer(() => runner.Run("보온재"), ReadMessage(t => text = t));

            Assert.Equal(Result.Failed, run.Result);
            Assert.Contains("파이프 보온재 타입이 없습니다.", text);
        }
    }
}
