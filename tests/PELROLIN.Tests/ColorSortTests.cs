// 색상 지정 (PELROLIN.ColorSort + ColorSortForm): each pipe of the active view gets the colour of its diameter, or of the range holding it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools.Cmd.ColorSort;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Runs 색상 지정 on FilterTests' model and reads the colours the run set as line overrides in the
    /// active view.
    /// </summary>
    public class ColorSortTests : LicensedTest
    {
        private static string Colour(Runner runner, int id)
        {
            // Reads the element's projection line colour override; the tests take "0,0,0" as an
            // element left uncoloured.
            var c = runner.Document.ActiveView.GetElementOverrides(new ElementId(id)).ProjectionLineColor;
            return c.Red + "," + c.Green + "," + c.Blue;
        }

        private static void PickPipesDiameter(Form form)
        {
            // Pipes and Diameter are clicked as a user would, which fills the value grid with one
            // row per diameter.
            DialogDriver.ClickCell(form, "dgv_Category", "Pipes");
            DialogDriver.ClickCell(form, "dgv_Parameter", "Diameter");
        }

        /// <summary>Mono's file dialog: types the file name and clicks Open/Save.</summary>
        internal static void AnswerFile(Form dialog, string path)
        {
            // The dialog form's private owner field holds the FileDialog, and Field reads
            // FileDialog's private controls from that object, which follows Mono's dialog layout.
            var owner = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            object Field(string name) => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
            ((ComboBox)Field("fileNameComboBox")).Text = path;
            ((Button)Field("openSaveButton")).PerformClick();
        }

        /// <summary>A click on the row's colour cell opens the colour picker; <paramref name="answer"/> answers it.</summary>
        private static void Pick(Form form, string gridName, int row, Action<Form> answer)
        {
            var grid = DialogDriver.Find<DataGridView>(form, gridName);
            // Column 0 of the row is made current first, as a real click would.
            grid.CurrentCell = grid.Rows[row].Cells[0];
            DialogDriver.Answer(() =>
            {
                // Invokes the grid's protected mouse-up handler for column 0 of the row; the
                // opening action returns 0 because only the dialog it opens matters.
                typeof(DataGridView).GetMethod("OnCellMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                    new object[] { new DataGridViewCellMouseEventArgs(0, row, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)) });
                return 0;
            }, answer);
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with Cancel.
        /// </summary>
        private static void Cancel(Form dialog) => dialog.DialogResult = DialogResult.Cancel;

        [Fact]
        public void ByValueEachDiameterGetsItsOwnColourAndImportRestoresTheRules()
        {
            // A GUID keeps each run's file apart from others in the temp folder.
            var file = Path.Combine(Path.GetTempPath(), "pelrolin-colour-" + Guid.NewGuid().ToString("N") + ".kins");
            var first = FilterTests.Start();
            var run = DialogDriver.Answer(() => first.Run("색상 지정"), form =>
            {
                PickPipesDiameter(form);
                foreach (var f in new[] { file + "1", file }) // a second export holds only the current rules
                {
                    // btn_Random gives new colours before each export, so the two files hold
                    // different colours.
                    DialogDriver.Click(form, "btn_Random");
                    DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_Export"); return 0; }, d => AnswerFile(d, f));
                }
                Pick(form, "dgv_SelectColorByValue", 0, Cancel); // keeps 25's colour
                DialogDriver.Click(form, "btn_Confirm");
            });
            Assert.Equal(Result.Succeeded, run.Result);
            // Diameters 25, 65 and 100 mm are distinct, so three distinct colours are expected,
            // none black.
            var colours = new[] { 101, 102, 103 }.Select(id => Colour(first, id)).ToList();
            Assert.Equal(3, colours.Distinct().Count());
            Assert.DoesNotContain("0,0,0", colours);
            // The duct is not in the Pipes category and is left uncoloured.
            Assert.Equal("0,0,0", Colour(first, 201));

            // A fresh model, so any colour found afterwards can only come from the imported rules.
            var second = FilterTests.Start();
            DialogDriver.Answer(() => second.Run("색상 지정"), form =>
            {
                PickPipesDiameter(form);
                DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_Import"); return 0; }, d => AnswerFile(d, file));
                // One row per diameter: 25, 65 and 100.
                Assert.Equal(3, DialogDriver.Find<DataGridView>(form, "dgv_SelectColorByValue").Rows.Count);
                DialogDriver.Click(form, "btn_Confirm");
            });
            // The same colours pipe by pipe, in order.
            Assert.Equal(colours, new[] { 101, 102, 103 }.Select(id => Colour(second, id)).ToList());
        }

        [Fact]
        public void ByRangeColoursEachPipeByItsRangeAndEveryDismissalChangesNothing()
        {
            // One runner serves all four runs, so the final check also shows the dismissed runs
            // left nothing behind.
            var runner = FilterTests.Start();
            // Switches to the range tab, adds the ranges 0–60 and 60–200 and picks red and blue
            // for them.
            void Ranges(Form form)
            {
                PickPipesDiameter(form);
                DialogDriver.Find<TabControl>(form, "tc_SelectMod").SelectedIndex = 1;
                var grid = DialogDriver.Find<DataGridView>(form, "dgv_SelectColorByRange");
                grid.AllowUserToAddRows = false; // Mono's new-row placeholder breaks when rows are added; the rows are added to the grid's list as typing does
                var rows = (BindingSource)grid.DataSource;
                // Rows go straight into the grid's BindingSource.
                rows.Add(new SelectColorByRange { Down = 0, Up = 60 });
                rows.Add(new SelectColorByRange { Down = 60, Up = 200 });
                foreach (var (row, colour) in new[] { (0, System.Drawing.Color.Red), (1, System.Drawing.Color.Blue) })
                    Pick(form, "dgv_SelectColorByRange", row, d =>
                    {
                        ((ColorDialog)d.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)).Color = colour;
                        // The ColorDialog's Color is set before OK so the row takes it.
                        d.DialogResult = DialogResult.OK;
                    });
            }

            // 취소, the window's close box and Esc, after colours were given
            foreach (var dismiss in new Action<Form>[] { f => DialogDriver.Click(f, "btn_Close"), f => f.Close(),
                f => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { new KeyEventArgs(Keys.Escape) }) })
            {
                // Each dismissal must end Cancelled with no element changed, even after btn_Random
                // gave colours.
                var cancelled = DialogDriver.Answer(() => runner.Run("색상 지정"), form => { PickPipesDiameter(form); DialogDriver.Click(form, "btn_Random"); dismiss(form); });
                Assert.Equal(Result.Cancelled, cancelled.Result);
                Assert.Empty(cancelled.Changed);
            }

            // a cancelled colour picker keeps the row's red
            var run = DialogDriver.Answer(() => runner.Run("색상 지정"), form => { Ranges(form); Pick(form, "dgv_SelectColorByRange", 0, Cancel); DialogDriver.Click(form, "btn_Confirm"); });
            Assert.Equal(Result.Succeeded, run.Result);
            // 25 mm falls in 0–60 and is red; 65 and 100 mm fall in 60–200 and are blue.
            Assert.Equal(new[] { "255,0,0", "0,0,255", "0,0,255" }, new[] { 101, 102, 103 }.Select(id => Colour(runner, id)));
        }

        [Fact]
        public void AnAngleIsListedInDegreesAndAMultilineTextIsNotOffered()
        {
            // Bend holds π/6, π/4 and π/2 radians on pipes 101–103; only pipe 101 gets the
            // multiline Remarks.
            var runner = FilterTests.With(FilterTests.With(FilterTests.Start(), "Bend", StorageType.Double, SpecTypeId.Angle, Math.PI / 6, Math.PI / 4, Math.PI / 2),
                "Remarks", StorageType.String, new ForgeTypeId("spec:string.multilineText"), "line 1\nline 2");
            DialogDriver.Answer(() => runner.Run("색상 지정"), form =>
            {
                DialogDriver.ClickCell(form, "dgv_Category", "Pipes");
                Assert.DoesNotContain("Remarks", DialogDriver.Find<DataGridView>(form, "dgv_Parameter").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                DialogDriver.ClickCell(form, "dgv_Parameter", "Bend");
                // Radians are listed as degrees: π/6 as 30, π/4 as 45, π/2 as 90.
                Assert.Equal(new[] { "30", "45", "90" }, DialogDriver.Find<DataGridView>(form, "dgv_SelectColorByValue").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                DialogDriver.Click(form, "btn_Close");
            });
        }
    }
}
