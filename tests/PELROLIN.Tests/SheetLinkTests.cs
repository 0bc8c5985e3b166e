// 카테고리별 물량산출 (Form_SheetLink): parameters of a category exported to an .xlsx, run from the host's ribbon.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Each test drives the same dialog through its named controls, and the Runner keeps its
    /// document between runs within a test. The pipes are 10, 20 and 5 ft long; the rows below
    /// check those lengths in millimetres.
    /// </summary>
    public class SheetLinkTests : LicensedTest
    {
        /// <summary>Two pipes on 1F (10 ft, 20 ft; 50 mm, 10 ft up), one on 2F, all of type 8 ("steel pipe"), and a duct, started the host's way.</summary>
        private static Runner Start() => TestModel.Basic()
            .Add(new JObject { ["id"] = 8, ["class"] = "PipeType", ["name"] = "Steel", ["parameters"] = new JObject { ["Type Comments"] = "steel pipe" } })
            .Pipe(101, new XYZ(0, 0, 10), new XYZ(10, 0, 10), 50 / 304.8, type: 8)
            .Pipe(102, new XYZ(0, 5, 10), new XYZ(20, 5, 10), 50 / 304.8, type: 8)
            .Add(new JObject { ["id"] = 7, ["class"] = "Level", ["name"] = "2F", ["elevation"] = 20.0 })
            .Pipe(103, new XYZ(0, 0, 30), new XYZ(5, 0, 30), 50 / 304.8, type: 8, level: 7)
            .DuctTypes()
            .Duct(201, new XYZ(0, 10, 10), new XYZ(10, 10, 10), 1.0, 0.5)
            .Start();

        /// <summary>The scope radio, check the category, then move the named parameters to the chosen list.</summary>
        private static void Choose(Form form, string radio, string category, params string[] parameters)
        {
            DialogDriver.Find<RadioButton>(form, radio).Checked = true;
            var cats = DialogDriver.Find<CheckedListBox>(form, "chkLst_SL_Category");
            // IndexOf gives −1 for a category that is not listed, and SetItemChecked then throws,
            // so the category has to be visible under the current scope and search.
            int idx = cats.Items.IndexOf(category);
            cats.SetItemChecked(idx, true);
            // Checking and selecting are separate in a CheckedListBox. The category is also
            // selected before the parameter list is read.
            cats.SelectedIndex = idx;
            foreach (ListViewItem item in DialogDriver.Find<ListView>(form, "listView_SL_Parameter").Items)
                item.Selected = parameters.Contains(item.Text);
            // Add moves the selected parameters into listView_SL_SelParameter.
            DialogDriver.Click(form, "btn_SL_Add");
        }

        /// <summary>Clicks 저장 and answers the dialog it opens.</summary>
        private static void Export(Form form, Action<Form> answer, Action<Form> then = null)
            => DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_SL_Export"); return 0; }, answer, then: then);

        /// <summary>Runs the job: Choose the Pipes parameters in that scope, then <paramref name="arrange"/>, then 저장 to a new file, whose path it returns.</summary>
        private static string Save(Runner runner, string radio, Action<Form> arrange, params string[] parameters)
        {
            // A fresh GUID name keeps runs from reading one another's workbooks.
            string path = Path.Combine(Path.GetTempPath(), "sheetlink-" + Guid.NewGuid().ToString("N") + ".xlsx");
            var run = DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                Choose(form, radio, "Pipes", parameters);
                arrange?.Invoke(form);
                // ColorSortTests.AnswerFile fills the save dialog. Any box that appears after it
                // is treated as a failure, and its text is thrown.
                Export(form, save => ColorSortTests.AnswerFile(save, path), box => throw new Exception("저장 failed: " + DialogDriver.Message(box)));
                // The main form is closed with Cancel after saving, and the command must still
                // report Succeeded.
                form.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(Result.Succeeded, run.Result);
            return path;
        }

        /// <summary>The element ids of a saved workbook's rows, in order.</summary>
        private static int[] Ids(string path)
        {
            using (var wb = new XLWorkbook(path))
                return wb.Worksheet("Pipes").RowsUsed().Skip(1).Select(r => int.Parse(r.Cell(1).GetString())).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void ExportWritesOneSheetPerCategoryWithARowPerElementOfTheScopeInMillimetres()
        {
            var runner = Start();
            runner.UIDocument.Selection.SetElementIds(new[] { new ElementId(101), new ElementId(103) });
            string[] listed = null;
            // Only 101 and 103 are selected and the duct is not, so the selection scope lists only
            // Pipes.
            string selected = Save(runner, "Rad_SL_SelElem", form => listed = DialogDriver.Find<CheckedListBox>(form, "chkLst_SL_Category").Items.Cast<string>().ToArray(), "Length");
            Assert.Equal(new[] { "Pipes" }, listed);
            Assert.Equal(new[] { 101, 103 }, Ids(selected));
            // The current view leaves out 103, the pipe on 2F.
            Assert.Equal(new[] { 101, 102 }, Ids(Save(runner, "rad_SL_CurView", null, "Length")));

            // 전체; Comments and Diameter moved down together keep their order
            string path = Save(runner, "rad_SL_Total", form =>
            {
                // Selects Comments and Diameter in the chosen list. Moving the block down once
                // puts it below Length, giving Length, Comments, Diameter in columns 2 to 4.
                foreach (ListViewItem item in DialogDriver.Find<ListView>(form, "listView_SL_SelParameter").Items)
                    item.Selected = item.Text != "Length";
                DialogDriver.Click(form, "btn_SL_Down");
            }, "Comments", "Diameter", "Length");
            using (var wb = new XLWorkbook(path))
            {
                var ws = Assert.Single(wb.Worksheets);
                Assert.Equal("Pipes", ws.Name);
                // Each header cell holds the parameter name, its storage type, and Instance or
                // Type on separate lines.
                Assert.Equal("Element ID\nCustom Parameter", ws.Cell(1, 1).GetString());
                Assert.Equal("Length\nDouble\nInstance", ws.Cell(1, 2).GetString());
                Assert.Equal("Comments\nString\nInstance", ws.Cell(1, 3).GetString());
                Assert.Equal("Diameter\nDouble\nInstance", ws.Cell(1, 4).GetString());
                // The header plus one row for each of the three pipes ends at row 4.
                Assert.Equal(4, ws.LastRowUsed().RowNumber());
                // The id cell is read through Value and parsed as a double.
                var rows = Enumerable.Range(2, 3).Select(r => (id: double.Parse(ws.Cell(r, 1).Value.ToString()), l: ws.Cell(r, 2).GetDouble(), d: ws.Cell(r, 4).GetDouble()))
                    .OrderBy(x => x.id).ToList();
                Assert.Equal(new[] { 101.0, 102, 103 }, rows.Select(x => x.id));
                // The diameter 50 / 304.8 ft is written back as 50 mm.
                Assert.Equal(50, rows[0].d, 6);
                // The lengths are 10 ft × 304.8 = 3048 and 20 ft × 304.8 = 6096.
                Assert.Equal(3048, rows[0].l, 6);
                Assert.Equal(6096, rows[1].l, 6);
            }
        }

        [Fact]
        public void OpenSetsTheEditedValuesOfASavedWorkbookBackIntoTheModel()
        {
            var runner = Start();
            // a sheet of Type parameters only: a row per pipe with its type's value
            using (var wb = new XLWorkbook(Save(runner, "rad_SL_Total", null, "Type Comments")))
            {
                var ws = wb.Worksheet("Pipes");
                Assert.Equal("Type Comments\nString\nType", ws.Cell(1, 2).GetString());
                // A Type parameter is repeated on every row of an element of that type.
                Assert.Equal(new[] { "steel pipe", "steel pipe", "steel pipe" }, ws.RowsUsed().Skip(1).Select(r => r.Cell(2).GetString()));
            }

            string path = Save(runner, "rad_SL_Total", null, "Comments", "Length", "Offset", "Type Comments");
            using (var wb = new XLWorkbook(path))
            {
                var ws = wb.Worksheet("Pipes");
                // Finds a row by matching its id text in column 1.
                IXLRow Row(int id) => ws.RowsUsed().First(r => r.Cell(1).GetString() == id.ToString());
                Assert.Equal("Comments\nString\nInstance|Length\nDouble\nInstance|Offset\nDouble\nInstance|Type Comments\nString\nType", string.Join("|", ws.Row(1).Cells(2, 5).Select(c => c.GetString())));
                Row(101).Cell(2).Value = "edited";
                Row(101).Cell(3).Value = 1000; // Length: read-only
                Row(103).Cell(4).Value = 2500; // Offset, mm
                // The pipe type is shared, so 102's and 103's rows keep "steel pipe" while 101's
                // row changes it.
                Row(101).Cell(5).Value = "copper"; // the type's other rows still say "steel pipe"
                wb.Save();
            }

            string shown = null;
            var run = DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_SL_Import"); return 0; }, d => ColorSortTests.AnswerFile(d, path), then: box =>
                {
                    shown = DialogDriver.Message(box);
                    box.DialogResult = DialogResult.OK;
                });
                form.DialogResult = DialogResult.Cancel;
            });

            Assert.Equal(Result.Succeeded, run.Result);
            // Three cells take effect: Comments, Offset and Type Comments. The read-only Length
            // does not count. The unchanged "steel pipe" cells are not applied either, otherwise
            // they would overwrite "copper".
            Assert.Equal("3개의 값을 적용했습니다.", shown); // only the changed cells, not the unchanged ones written back
            Assert.Equal("copper", runner.Document.GetElement(new ElementId(8)).LookupParameter("Type Comments").AsString());
            Parameter P(int id, string name) => runner.Document.GetElement(new ElementId(id)).LookupParameter(name);
            Assert.Equal(new[] { "edited", "", "" }, new[] { 101, 102, 103 }.Select(id => P(id, "Comments").AsString()));
            // 103 sits at z 30 on 2F (elevation 20), so its offset was 10 ft. The edit makes it
            // 2500 / 304.8 ≈ 8.202100 ft.
            foreach (var (id, offset) in new[] { (101, 10.0), (102, 10.0), (103, 2500 / 304.8) })
                Assert.Equal(offset, P(id, "Offset").AsDouble(), 9);
            // Length stays 10 ft because the read-only cell is not applied.
            Assert.Equal(10, P(101, "Length").AsDouble(), 9);
        }

        /// <summary>A second category checked, found by the category search, keeps the chosen parameters for their search; the category search keeps the checks; hide-unchecked after a switch of scope lists the new scope.</summary>
        [Fact]
        public void SearchesAndScopeKeepTheListsInStep()
        {
            var runner = Start();
            runner.UIDocument.Selection.SetElementIds(new[] { new ElementId(101) });
            string[] chosen = null, checkedCats = null, listed = null;
            DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                var cats = DialogDriver.Find<CheckedListBox>(form, "chkLst_SL_Category");
                Choose(form, "rad_SL_Total", "Pipes", "Comments", "Length");
                // The category search "Du" narrows the list so that Ducts can be found, checked
                // and selected with no parameters chosen.
                DialogDriver.Find<TextBox>(form, "txt_SL_CatSearch").Text = "Du";
                Choose(form, "rad_SL_Total", "Ducts");
                // After the switch to Ducts, the chosen list still holds Comments and Length, and
                // the "Co" search filters it to Comments.
                DialogDriver.Find<TextBox>(form, "txt_SL_SelParamSearch").Text = "Co";
                chosen = DialogDriver.Find<ListView>(form, "listView_SL_SelParameter").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                // Clearing the search lists every category again, and both checks must survive the
                // filtering.
                DialogDriver.Find<TextBox>(form, "txt_SL_CatSearch").Text = "";
                checkedCats = cats.CheckedItems.Cast<string>().OrderBy(c => c).ToArray();
                // With only 101 selected, switching scope and toggling hide-unchecked on and off
                // leaves just the selection's category, Pipes.
                DialogDriver.Find<RadioButton>(form, "Rad_SL_SelElem").Checked = true;
                var hide = DialogDriver.Find<CheckBox>(form, "chk_SL_HideUnChk");
                hide.Checked = true;
                hide.Checked = false;
                listed = cats.Items.Cast<string>().ToArray();
                form.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(new[] { "Comments" }, chosen);
            Assert.Equal(new[] { "Ducts", "Pipes" }, checkedCats);
            Assert.Equal(new[] { "Pipes" }, listed);
        }

        [Fact]
        public void AllCategoriesBoxChecksThemAllAndUnchecksThemAll()
        {
            var runner = Start();
            int listed = 0, on = -1, off = -1;
            DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                DialogDriver.Find<RadioButton>(form, "rad_SL_Total").Checked = true;
                var all = DialogDriver.Find<CheckBox>(form, "chk_SL_TotalCategory");
                var cats = DialogDriver.Find<CheckedListBox>(form, "chkLst_SL_Category");
                listed = cats.Items.Count;
                // Checking the all-categories box must check every listed item, and unchecking it
                // must clear them all.
                all.Checked = true;
                on = cats.CheckedItems.Count;
                all.Checked = false;
                off = cats.CheckedItems.Count;
                form.DialogResult = DialogResult.Cancel;
            });
            Assert.True(listed > 0);
            Assert.Equal(listed, on);
            Assert.Equal(0, off);
        }

        [Fact]
        public void SavingWithNoParameterChosenGivesTheCodesMessage()
        {
            var runner = Start();
            string shown = null;
            DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                // No parameters are named, so Add moves nothing and the chosen list stays empty
                // when 저장 is clicked.
                Choose(form, "rad_SL_Total", "Pipes");
                Export(form, box =>
                {
                    // If DialogDriver.Message returns null, the box's Text is used instead.
                    shown = DialogDriver.Message(box) ?? box.Text;
                    box.DialogResult = DialogResult.OK;
                });
                form.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal("선택된 데이터가 없습니다.", shown);
        }
    }
}
