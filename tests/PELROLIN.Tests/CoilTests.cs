// Heating coil layouts (코일): each layout draws pipes and elbows inside a picked room outline.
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

namespace PELROLIN.Tests
{
    /// <summary>
    /// Each test builds a fresh model, queues four picked corners, answers the command's dialogs
    /// from a timer, then inspects what the 코일 run left in the document.
    /// </summary>
    public class CoilTests : LicensedTest
    {
        /// <summary>
        /// Elevation is in feet and OffsetMm in millimetres, so pipes are expected at 10 + 300 /
        /// 304.8 ≈ 10.984 ft.
        /// </summary>
        private const double Elevation = 10, OffsetMm = 300;
        /// <summary>
        /// Set by Draw and read by AssertCoilDrawn, so a test must call Draw first.
        /// </summary>
        private Runner runner;
        /// <summary>
        /// Type names of the modal forms the timer answered, in the order met; tests check that
        /// certain dialogs appeared.
        /// </summary>
        private readonly List<string> forms = new List<string>();
        /// <summary>
        /// Text of lblCoilLength, read from FormCoilZone before the zone count is changed.
        /// </summary>
        private string coilLength;

        /// <summary>A level at 10 ft, its plan view with a work plane, an elbow family, a pipe type using it, a piping system type.</summary>
        private static TestModel Model() => new TestModel()
            .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "1F", ["elevation"] = Elevation })
            .Add(new JObject { ["id"] = 5, ["class"] = "SketchPlane", ["name"] = "1F", ["origin"] = new JArray(0, 0, Elevation), ["normal"] = new JArray(0, 0, 1) })
            .Add(new JObject { ["id"] = 2, ["class"] = "ViewPlan", ["name"] = "1F plan", ["level"] = 1, ["sketchPlane"] = 5 })
            .Add(new JObject { ["id"] = 10, ["class"] = "Family", ["name"] = "Elbow", ["category"] = "OST_PipeFitting", ["partType"] = "Elbow",
                ["connectors"] = new JArray(new JObject { ["origin"] = new JArray(0.1, 0, 0), ["direction"] = new JArray(1, 0, 0) },
                                            new JObject { ["origin"] = new JArray(0, 0.1, 0), ["direction"] = new JArray(0, 1, 0) }) })
            .Add(new JObject { ["id"] = 11, ["class"] = "FamilySymbol", ["name"] = "Standard", ["family"] = 10 })
            .Add(new JObject { ["id"] = 3, ["class"] = "PipeType", ["name"] = "Standard", ["fittings"] = new JObject { ["Elbows"] = 11 } })
            .Add(new JObject { ["id"] = 4, ["class"] = "PipingSystemType", ["name"] = "Hydronic Supply" });

        /// <summary>Runs 코일 with the given layout on a room of w × h mm picked as 4 corners and the given zone count; every dialog is answered OK.</summary>
        private RunResult Draw(int layout, double w, double h, int zones = 1)
        {
            runner = Model().Start();
            // Millimetres to feet: 6000 × 4000 mm gives about 19.685 × 13.123 ft.
            double x = w / 304.8, y = h / 304.8;
            // The corners go counter-clockwise from the origin; the command consumes the queued
            // points in this order.
            runner.QueuePoint(0, 0, 0); runner.QueuePoint(x, 0, 0); runner.QueuePoint(x, y, 0); runner.QueuePoint(0, y, 0);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Takes the topmost visible modal form on each tick, with no check for forms
                // answered before.
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (form == null) return;
                forms.Add(form.GetType().Name);
                // Layout indexes 0, 1 and 2 are the round coil, coil 2 and coil 3 of the tests
                // below.
                if (form.GetType().Name == "FormCoil")
                {
                    DialogDriver.Find<ListBox>(form, "lstLayout").SelectedIndex = layout;
                    DialogDriver.Find<TextBox>(form, "txtCoilOffset").Text = OffsetMm.ToString();
                }
                if (form.GetType().Name == "FormCoilZone")
                {
                    coilLength = DialogDriver.Find<Label>(form, "lblCoilLength").Text;
                    DialogDriver.Find<TextBox>(form, "txtZoneCount").Text = zones.ToString();
                }
                // Every form met, including ones such as FormCoilOutAir2, is closed with its
                // btnOK.
                DialogDriver.Click(form, "btnOK");
            };
            timer.Start();
            // The finally block disposes the timer so it cannot answer dialogs of a later run.
            try { return runner.Run("코일"); }
            finally { timer.Dispose(); }
        }

        /// <summary>Checks the drawn coil and returns its length in m.</summary>
        private double AssertCoilDrawn(RunResult run, double w, double h)
        {
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Null(run.Exception);
            var doc = runner.Document;
            var pipes = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Cast<Pipe>().ToList();
            // The model holds no family instances before the run, so every one found is counted as
            // an elbow the run placed.
            var elbows = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            Assert.True(pipes.Count >= 8, "pipes: " + pipes.Count);
            // One chain of pipes joined end to end: n pipes need n − 1 elbows.
            Assert.Equal(pipes.Count - 1, elbows.Count);
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(ModelLine)).ToElements());
            double z = Elevation + OffsetMm / 304.8, x = w / 304.8, y = h / 304.8;
            foreach (var p in pipes)
                foreach (var end in new[] { ((LocationCurve)p.Location).Curve.GetEndPoint(0), ((LocationCurve)p.Location).Curve.GetEndPoint(1) })
                {
                    Assert.Equal(z, end.Z, 6);
                    // The 1e-6 margin lets ends lie on the room outline itself.
                    Assert.True(end.X > -1e-6 && end.X < x + 1e-6 && end.Y > -1e-6 && end.Y < y + 1e-6, "outside the room: " + end);
                }
            // 15 mm in feet, about 0.04921.
            Assert.True(Math.Abs(pipes[0].Diameter - 15 / 304.8) < 1e-9, "diameter " + pipes[0].Diameter);
            Assert.Contains("FormCoilZone", forms);
            // Curve lengths are in feet; multiplying by 0.3048 gives metres.
            return pipes.Sum(p => ((LocationCurve)p.Location).Curve.Length) * 0.3048;
        }

        [Fact]
        public void RoundCoilDrawsADoubleSpiralAndReportsItsLength()
        {
            var run = Draw(0, 6000, 4000);
            var length = AssertCoilDrawn(run, 6000, 4000);
            // The result message and the zone label both carry the length rounded to two decimals,
            // so 123.456 m appears as 123.46.
            Assert.Contains("TaskDialog: 결과: 코일 길이 : " + Math.Round(length, 2) + "m ", run.Dialogs);
            Assert.Equal(Math.Round(length, 2).ToString(), coilLength);
        }

        [Fact]
        public void Coil2DrawsADoubleSpiralAndReportsItsLength()
        {
            var run = Draw(1, 6000, 4000);
            var length = AssertCoilDrawn(run, 6000, 4000);
            Assert.Contains("TaskDialog: 결과: 코일 길이 : " + Math.Round(length, 2) + "m ", run.Dialogs);
        }

        [Fact]
        public void Coil3DrawsASerpentineBand()
        {
            var run = Draw(2, 6000, 4000);
            var length = AssertCoilDrawn(run, 6000, 4000);
            // Coil 3's label need only be within 0.5 m of the drawn length.
            Assert.InRange(double.Parse(coilLength), length - 0.5, length + 0.5);
            Assert.Contains("FormCoilOutAir2", forms);
        }

        /// <summary>A later zone (5 zones in 3200 mm) or the first one (10 zones in 6000 mm) too narrow for the band.</summary>
        [Theory]
        [InlineData(3200, 5)]
        [InlineData(6000, 10)]
        public void Coil3StopsWithAWarningWhenAZoneNoLongerFits(double width, int zones)
        {
            // Neither case fits, yet the run still ends Succeeded, with only the warning message
            // shown.
            var run = Draw(2, width, 4000, zones);
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Null(run.Exception);
            Assert.Contains("TaskDialog: 오류: 지정된 방의 크기가 작아서 작도할 수 없습니다.", run.Dialogs);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        public void ASmallRoomIsRefusedWithNothingDrawn(int layout)
        {
            // 500 mm is about 1.64 ft a side; the run must add no element at all.
            var run = Draw(layout, 500, 500);
            Assert.Contains("TaskDialog: 오류: 지정된 방의 크기가 작아서 작도할 수 없습니다.", run.Dialogs);
            Assert.Empty(run.Added);
        }
    }
}
