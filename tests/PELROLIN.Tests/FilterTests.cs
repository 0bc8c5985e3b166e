// 필터 (PELROLIN.VisibleFilter + FilterForm): rules built in the dialog select the matching elements of the active view.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using PELROLIN.Revit.Tools.Cmd.Filter;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Runs 필터 on a small model of three pipes and a duct and checks which element ids the run
    /// leaves selected.
    /// </summary>
    public class FilterTests : LicensedTest
    {
        /// <summary>
        /// An integer parameter named Count, in the form the model file writes parameters.
        /// </summary>
        private static JObject Count(int n) => new JObject { ["Count"] = new JObject { ["storage"] = "Integer", ["value"] = n } };

        /// <summary>Pipes 101-103 of 25, 65 and 100 mm (systems 4, 4, 7; integer Count 2, 1, 2) and a 300 x 200 mm duct 201, all in the active plan.</summary>
        public static Runner Start() => TestModel.Basic()
            .Add(new JObject { ["id"] = 7, ["class"] = "PipingSystemType", ["name"] = "Hydronic Return" })
            .Pipe(101, new XYZ(0, 0, 10), new XYZ(20, 0, 10), 25 / 304.8, parameters: Count(2))
            .Pipe(102, new XYZ(0, 5, 10), new XYZ(20, 5, 10), 65 / 304.8, parameters: Count(1))
            .Pipe(103, new XYZ(0, 9, 10), new XYZ(20, 9, 10), 100 / 304.8, system: 7, parameters: Count(2))
            .DuctTypes()
            .Duct(201, new XYZ(0, 20, 10), new XYZ(20, 20, 10), 300 / 304.8, 200 / 304.8)
            .Start();

        /// <summary>규칙 추가 in the given row (the root's panel1 or a set), then category, parameter, comparison and value of the new rule.</summary>
        private static void Rule(Form form, Control addIn, string category, string parameter, int comparison, string value)
        {
            // The new rule row appears in the container whose button is clicked: panel1 for the
            // root, or a set's control.
            DialogDriver.Click(addIn, "btn_AddRule");
            // Mono's grid fails to rebind a shorter list while its old position is past the end
            ((BindingSource)form.GetType().GetField("ParamInfoBindingSource", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Position = 0;
            // The category row is clicked before the parameter row, as a user would.
            DialogDriver.ClickCell(form, "grd_Category", category);
            DialogDriver.ClickCell(form, "grd_Parameter", parameter);
            // The newest UserControlValue in tablePanel1 is the rule just added.
            var rule = DialogDriver.Find<Control>(form, "tablePanel1").Controls.OfType<UserControlValue>().Last();
            DialogDriver.Find<ComboBox>(rule, "cb_Comparison").SelectedIndex = comparison;
            // A null value leaves the value box empty.
            if (value != null) rule.cb_Values.SelectedItem = value;
        }

        /// <summary>
        /// A first choice of Pipes and Diameter, made before any rule is added.
        /// </summary>
        private static void FirstPick(Form form)
        {
            DialogDriver.ClickCell(form, "grd_Category", "Pipes");
            DialogDriver.ClickCell(form, "grd_Parameter", "Diameter");
        }

        /// <summary>Gives pipes 101, 102, ... in turn the values of a parameter of a kind of data the model file doesn't name (a multiline text, an angle).</summary>
        public static Runner With(Runner runner, string name, StorageType storage, ForgeTypeId spec, params object[] values)
        {
            // Value i goes to pipe 101 + i, so fewer values than pipes leave the later pipes
            // without the parameter.
            for (int i = 0; i < values.Length; i++)
                runner.Document.GetElement(new ElementId(101 + i)).AddParameter(name, storage, values[i], dataType: spec);
            return runner;
        }

        /// <summary>
        /// Depth first, each control before its own children.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// Sorted, so expected arrays can be written in id order.
        /// </summary>
        private static int[] Selected(Runner runner) => runner.UIDocument.Selection.GetElementIds().Select(i => i.IntegerValue).OrderBy(i => i).ToArray();

        /// <summary>
        /// With 65, comparison 3 keeps the 65 and 100 mm pipes; System Type compares the system's
        /// element id 4; Count compares integers.
        /// </summary>
        [Theory]
        [InlineData("Diameter", 3, "65", new[] { 102, 103 })]
        [InlineData("System Type", 0, "4", new[] { 101, 102 })] // element id
        [InlineData("Count", 0, "2", new[] { 101, 103 })] // integer
        public void PipeRuleSelectsTheMatchingPipes(string parameter, int comparison, string value, int[] expected)
        {
            var runner = Start();
            var run = DialogDriver.Answer(() => runner.Run("필터"), form =>
            {
                FirstPick(form);
                Rule(form, DialogDriver.Find<Panel>(form, "panel1"), "Pipes", parameter, comparison, value);
                DialogDriver.Click(form, "btn_Confirm");
            });
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal(expected, Selected(runner));
        }

        [Fact]
        public void RuleWithoutANumberShowsTheMessageAndFiltersNothing()
        {
            var runner = Start();
            // Text of the message box that btn_Confirm opens.
            string message = null;
            var run = DialogDriver.Answer(() => runner.Run("필터"), form =>
            {
                FirstPick(form);
                // Reference Level with no value, a rule the dialog refuses.
                Rule(form, DialogDriver.Find<Panel>(form, "panel1"), "Pipes", "Reference Level", 0, null);
                // A nested Answer handles the message box that Confirm opens while the outer
                // answer is still running.
                DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_Confirm"); return 0; }, box =>
                {
                    message = DialogDriver.Message(box);
                    box.DialogResult = DialogResult.OK;
                });
                Assert.True(form.Visible, "the dialog stays open");
                // Closing cancels the run, so nothing is selected.
                DialogDriver.Click(form, "btn_Close");
            });
            Assert.Equal("해당 카테고리는 조건으로 사용 할 수 없습니다.", message);
            Assert.Equal(Result.Cancelled, run.Result);
            Assert.Empty(Selected(runner));
        }

        [Fact]
        public void RuleWithoutAComparisonShowsItsMessageOnceAndFiltersNothing()
        {
            var runner = Start();
            // Counts the message boxes shown.
            int boxes = 0;
            // One handler for every form: message boxes are counted and closed, and any other form
            // is the filter dialog.
            Action<Form> answer = form =>
            {
                if (DialogDriver.Message(form) != null) { boxes++; form.DialogResult = DialogResult.OK; return; }
                FirstPick(form);
                Rule(form, DialogDriver.Find<Panel>(form, "panel1"), "Pipes", "Diameter", 0, "65");
                DialogDriver.Find<Control>(form, "tablePanel1").Controls.OfType<UserControlValue>().Last().cb_Comparison.SelectedIndex = -1;   // the operator erased from its box
                DialogDriver.Click(form, "btn_Confirm");
            };
            // the dialog, then a message for each of the three pipes at most
            var run = DialogDriver.Answer(() => DialogDriver.Answer(() => DialogDriver.Answer(() => DialogDriver.Answer(() => runner.Run("필터"), answer), answer), answer), answer);
            // Four nested Answers stand ready for the dialog and up to three boxes; a single box
            // in all shows the message comes once, and the spare timers give up after their
            // timeout.
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal(1, boxes);
            Assert.Empty(Selected(runner));
        }

        [Fact]
        public void OrSetAddsItsRulesToTheRootRuleAndImportInANewRunRestoresThem()
        {
            var runner = Start();
            // The export file is named from the document title in the temp folder; deleting it
            // first keeps an earlier run's file from passing the checks.
            var file = Path.Combine(Path.GetTempPath(), runner.Document.Title + "_settings.ftr");
            File.Delete(file);
            var run = DialogDriver.Answer(() => runner.Run("필터"), form =>
            {
                // Width = 300 or (Diameter < 65 or System Type = 7)
                FirstPick(form);
                // Index 1 is "or", so the root holds when any of its rules does.
                DialogDriver.Find<ComboBox>(DialogDriver.Find<Panel>(form, "panel1"), "cb_Logic").SelectedIndex = 1;
                Rule(form, DialogDriver.Find<Panel>(form, "panel1"), "Ducts", "Width", 0, "300");
                DialogDriver.Click(DialogDriver.Find<Panel>(form, "panel1"), "btn_AddSet");
                var set = DialogDriver.Find<Control>(form, "tablePanel1").Controls.OfType<UserControlSet>().Last();
                set.cb_Logic.SelectedIndex = 1;
                // Comparison 4 is less than, so the 25 mm pipe matches.
                Rule(form, set, "Pipes", "Diameter", 4, "65");
                Rule(form, set, "Pipes", "System Type", 0, "7");
                DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_Export"); return 0; }, save =>
                {
                    // The save dialog's name box arrives holding a name ending in .ftr; prefixing
                    // the temp folder makes it the path the test reads back.
                    var name = All(save).OfType<ComboBox>().First(c => c.Text.EndsWith(".ftr"));
                    name.Text = Path.Combine(Path.GetTempPath(), name.Text);
                    All(save).OfType<Button>().First(b => b.Text.Contains("Save")).PerformClick();
                });
                DialogDriver.Click(form, "btn_Confirm");
            });
            Assert.Equal(Result.Succeeded, run.Result);
            // Width 300 selects 201, Diameter < 65 selects 101, and System Type 7 selects 103.
            Assert.Equal(new[] { 101, 103, 201 }, Selected(runner));
            // Parsing twice reads the file whether it holds the JSON object itself or that object
            // encoded as a JSON string.
            var json = JToken.Parse(JToken.Parse(File.ReadAllText(file)).ToString());
            // The root's first child holds the duct rule, with the comparison stored as the text
            // "0".
            var rule = json["child"][0]["data"];
            Assert.Equal(new[] { "Ducts", "Width", "300", "0" }, new[] { (string)rule["category"], (string)rule["parameter"], (string)rule["value"], (string)rule["comparison"] });

            // A fresh model, so the selection can only come from the imported rules.
            var second = Start();
            run = DialogDriver.Answer(() => second.Run("필터"), form =>
            {
                // The open dialog is answered the same way as ColorSortTests' import.
                DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_Import"); return 0; }, open => ColorSortTests.AnswerFile(open, file));
                // the rows shown: root logic, then each rule's value and comparison and each set's logic
                var shown = DialogDriver.Find<Control>(form, "tablePanel1").Controls.Cast<Control>().SelectMany(r => All(r).OfType<ComboBox>().Select(c => c.Text));
                Assert.Equal(new[] { "또는(일부 규칙을 만족해야 함)", "300", "같음", "또는(일부 규칙을 만족해야 함)", "65", "보다 작음", "7", "같음" }, shown);
                DialogDriver.Click(form, "btn_Confirm");
            });
            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal(new[] { 101, 103, 201 }, Selected(second));
        }

        [Fact]
        public void EachParameterOfferedListsItsValuesAlsoBesideAMultilineText()
        {
            // Remarks, a multiline text, goes to pipe 101 only.
            var runner = With(Start(), "Remarks", StorageType.String, new ForgeTypeId("spec:string.multilineText"), "line 1\nline 2");
            var run = DialogDriver.Answer(() => runner.Run("필터"), form =>
            {
                DialogDriver.ClickCell(form, "grd_Category", "Pipes");
                // A snapshot, since each click can refill the parameter grid.
                foreach (var row in DialogDriver.Find<DataGridView>(form, "grd_Parameter").Rows.Cast<DataGridViewRow>().ToList())
                    DialogDriver.ClickCell(form, "grd_Parameter", (string)row.Cells[0].Value);
                DialogDriver.Click(form, "btn_Close");
            });
            // Close ends the run Cancelled; the test passes when no click throws, because Answer
            // rethrows any failure.
            Assert.Equal(Result.Cancelled, run.Result);
        }

        [Fact]
        public void AnAngleRuleListsAndComparesDegrees()
        {
            // Bend of 30°, 45° and 90°, held in radians.
            var runner = With(Start(), "Bend", StorageType.Double, SpecTypeId.Angle, Math.PI / 6, Math.PI / 4, Math.PI / 2);
            var run = DialogDriver.Answer(() => runner.Run("필터"), form =>
            {
                DialogDriver.ClickCell(form, "grd_Category", "Pipes");
                DialogDriver.ClickCell(form, "grd_Parameter", "Bend");
                Rule(form, DialogDriver.Find<Panel>(form, "panel1"), "Pipes", "Bend", 3, "45");
                // The values are listed in degrees, not radians.
                Assert.Equal(new[] { "30", "45", "90" }, DialogDriver.Find<Control>(form, "tablePanel1").Controls.OfType<UserControlValue>().Last().cb_Values.Items.Cast<string>());
                DialogDriver.Click(form, "btn_Confirm");
            });
            Assert.Equal(Result.Succeeded, run.Result);
            // Comparison 3 with 45 keeps 45° and 90°, so pipes 102 and 103.
            Assert.Equal(new[] { 102, 103 }, Selected(runner));
        }
    }
}
