// 간섭 회피: a pipe crossing under a duct is rerouted over it through the modeless form and its external event.
using System;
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
    /// Deriving from LicensedTest turns the add-in's licence on before each test and off after it,
    /// so the command gets past its validity check.
    /// </summary>
    public class AvoidObstructionTests : LicensedTest
    {
        // duct 201 (2 ft wide, 1 ft high, centre z 10) along Y at x = 10; pipe 101 along X at z 9.45, just under it
        private static Runner Start(double pipeY = 0)
            => TestModel.Basic()
                .Add(new JObject { ["id"] = 10, ["class"] = "Family", ["name"] = "Elbow", ["category"] = "OST_PipeFitting", ["partType"] = "Elbow",
                    ["connectors"] = new JArray(new JObject { ["origin"] = new JArray(-0.1, 0, 0), ["direction"] = new JArray(-1, 0, 0) }, new JObject { ["origin"] = new JArray(0, 0.1, 0), ["direction"] = new JArray(0, 1, 0) }) })
                .Add(new JObject { ["id"] = 11, ["class"] = "FamilySymbol", ["name"] = "Standard", ["family"] = 10 })
                .Add(new JObject { ["id"] = 12, ["class"] = "PipeType", ["name"] = "Elbowed", ["fittings"] = new JObject { ["Elbows"] = 11 } })
                .DuctTypes(20, 21)
                .Duct(201, new XYZ(10, -10, 10), new XYZ(10, 10, 10), 2.0, 1.0, 20, 21)
                .Pipe(101, new XYZ(0, pipeY, 9.45), new XYZ(20, pipeY, 9.45), type: 12)
                .Start();

        /// <summary>Runs the button; while the modeless form is open, picks the duct and then the pipe in the given mode, then closes it.</summary>
        private static RunResult Avoid(Runner runner, string modeRadio, Action queueAvoiderPicks)
        {
            // Counts the ticks that found the form visible: the first fills and drives the form
            // and the next closes it, so there is at least one 100 ms interval between the clicks
            // and the close.
            int step = 0;
            // An exception thrown inside the Tick handler would not reach the test, so it is kept
            // here and rethrown once Run returns.
            Exception failure = null;
            // A WinForms timer runs its Tick handler on the thread that pumps messages, the one
            // that owns the form, so controls are set directly, without Invoke.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Only a visible instance counts; before the command shows the form, and after the
                // form is closed, the tick does nothing.
                var form = Application.OpenForms.OfType<Revit.Tools.AvoidObstruction.FormAvoidObstruction>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Post-increment: only the first visible tick sees 0 and drives the form, and
                // every later tick falls to the else, which belongs to this if and not to the try.
                if (step++ == 0) try
                {
                    // These values are the ones the tests check: 50 mm of clearance gives a pipe
                    // bottom of 10.5 + 50/304.8 ft, and 45° gives a rise slope of 1.
                    DialogDriver.Find<RadioButton>(form, modeRadio).Checked = true;
                    DialogDriver.Find<NumericUpDown>(form, "numericUpDownFreeSpaceHeight").Value = 50;
                    DialogDriver.Find<NumericUpDown>(form, "numericUpDownAngle").Value = 45;
                    DialogDriver.Find<CheckBox>(form, "checkBoxLinkModel").Checked = false;
                    // Each pick is queued before the button whose selection consumes it is
                    // clicked: duct 201 for the obstruction, then whatever queueAvoiderPicks adds
                    // for the avoider.
                    runner.QueuePick(201);
                    DialogDriver.Click(form, "buttonSelectObstructionElement");
                    queueAvoiderPicks();
                    DialogDriver.Click(form, "buttonSelectAvoidElement");
                }
                catch (Exception ex) { failure = ex; }
                else { timer.Stop(); form.Close(); }
            };
            // Started before Run, so it is already ticking when the command opens its form.
            timer.Start();
            // The finally stops the timer even when Run throws, and a failure recorded by the
            // handler replaces the normal return with an exception that wraps it.
            try { return runner.Run("간섭 회피"); }
            finally { timer.Stop(); timer.Dispose(); if (failure != null) throw new Exception("driving the form failed", failure); }
        }

        /// <summary>
        /// Reads an element's location line by id; the casts throw if the element has no
        /// LocationCurve or its curve is not a Line.
        /// </summary>
        private static Line Axis(Document doc, int id) => (Line)((LocationCurve)doc.GetElement(new ElementId(id)).Location).Curve;

        [Fact]
        public void UpDownLiftsThePipeOverTheDuctAndBringsItBack()
        {
            var runner = Start();
            // UpDn mode with a plain pick of pipe 101.
            var run = Avoid(runner, "radioButtonUpDn", () => runner.QueuePick(101));

            Assert.Equal(Result.Succeeded, run.Result);
            var doc = runner.Document;
            // Sorting the pieces by the X of their start points puts them in order along the run,
            // so index 1 is the rise and index 2 is the piece over the duct.
            var pipes = doc.AllElements.OfType<Pipe>().OrderBy(p => ((LocationCurve)p.Location).Curve.GetEndPoint(0).X).ToList();
            // Five pieces joined by four elbows: the start piece, the rise, the top, the drop and
            // the end piece back at z 9.45.
            Assert.Equal(5, pipes.Count);
            // Symbol 11 is the elbow type named by pipe type 12, so only fittings the command
            // placed are counted.
            var elbows = doc.AllElements.OfType<FamilyInstance>().Where(f => f.Symbol.Id.IntegerValue == 11).ToList();
            Assert.Equal(4, elbows.Count);
            // Every connector of every elbow must be connected, which means each elbow joins two
            // pieces.
            Assert.All(elbows, f => Assert.True(f.MEPModel.ConnectorManager.Connectors.Cast<Connector>().All(c => c.IsConnected)));
            var top = Axis(doc, pipes[2].Id.IntegerValue);
            // pipe bottom 50 mm over the duct top (10.5 ft), the middle piece spans the duct (x 9..11)
            Assert.Equal(10.5 + 50 / 304.8, top.GetEndPoint(0).Z - 0.164 / 2, 6);
            // The duct is 2 ft wide and centred on x = 10, so it spans x 9..11.
            Assert.True(top.GetEndPoint(0).X < 9 && top.GetEndPoint(1).X > 11);
            // ends stay where they were; the rise is at 45°
            Assert.True(Axis(doc, 101).GetEndPoint(0).IsAlmostEqualTo(new XYZ(0, 0, 9.45)));
            Assert.True(Axis(doc, pipes[4].Id.IntegerValue).GetEndPoint(1).IsAlmostEqualTo(new XYZ(20, 0, 9.45)));
            var rise = Axis(doc, pipes[1].Id.IntegerValue);
            // A dz/dx of 1 is a 45° rise.
            Assert.Equal(1.0, (rise.GetEndPoint(1).Z - rise.GetEndPoint(0).Z) / (rise.GetEndPoint(1).X - rise.GetEndPoint(0).X), 6);
        }

        [Fact]
        public void UpKeepsTheRaisedHeightToThePickedEndAndAMissChangesNothing()
        {
            var runner = Start();
            // The pick carries a point at x = 18, nearer the x = 20 end, and that end is the one
            // expected to stay raised.
            var run = Avoid(runner, "radioButton_Up", () => runner.QueuePick(new[] { new ElementId(101) }, new XYZ(18, 0, 9.45)));

            Assert.Equal(Result.Succeeded, run.Result);
            var pipes = runner.Document.AllElements.OfType<Pipe>().ToList();
            // Three pieces, so Up mode makes no drop back to z 9.45.
            Assert.Equal(3, pipes.Count);
            Assert.True(Axis(runner.Document, 101).GetEndPoint(0).IsAlmostEqualTo(new XYZ(0, 0, 9.45)));
            // Single throws unless exactly one piece ends past x = 19.9, which is the far end of
            // the original pipe.
            var high = pipes.Select(p => Axis(runner.Document, p.Id.IntegerValue)).Single(l => l.GetEndPoint(1).X > 19.9);
            // The far end sits at the raised axis height: duct top 10.5 + 50 mm clearance + half
            // the 0.164 ft diameter.
            Assert.True(high.GetEndPoint(1).IsAlmostEqualTo(new XYZ(20, 0, 10.5 + 50 / 304.8 + 0.164 / 2)), "end stays raised: " + high.GetEndPoint(1));

            // At y = 15 the pipe crosses x = 10 beyond the duct, which runs from y -10 to 10, so
            // there is nothing to avoid.
            var miss = Start(pipeY: 15); // passes beyond the duct's end
            var none = Avoid(miss, "radioButtonUpDn", () => miss.QueuePick(101));
            // The command still succeeds, but it adds and changes no element.
            Assert.Equal(Result.Succeeded, none.Result);
            Assert.Empty(none.Added);
            Assert.Empty(none.Changed);
        }
    }
}
